// ABSTRACT:  This file contains miscellaneous control-related delegate declarations. 
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using FormId = TELTANEX.VALRIBEX.Storage.FormId;
using FormProxy = TELTANEX.VALRIBEX.Storage.FormProxy;
using MasterVenueRecallCollection = TELTANEX.VALRIBEX.Storage.MasterVenueRecallCollection;
using Node = TELTANEX.VALRIBEX.Storage.Node;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Definition of a typical form walker callback delegate
	/// </summary>
	public delegate void FormWalkerCallback(Control ctrl, Object args);

	/// <summary>
	/// Delegate for handler
	/// </summary>
	public delegate bool HasConflictingFormsDelegate(FormId formId);

	/// <summary>
	/// Delegate for locating a node
	/// </summary>
	public delegate void LocateNodeDelegate(ushort nodeAddress, bool isOn);
	/// <summary>
	/// Both the node and the preset are given as strings here, unlike the venue recall, which takes
	/// a ushort preset number.
	/// </summary>
	public delegate void RecallNodePreset(string node, string name);
	/// <summary>
	/// The preset is picked by panel id and an int preset number. No name string is passed,
	/// whatever the delegate is called.
	/// </summary>
	public delegate void RecallPanelPresetByName(FormId panelId, int presetNumber);	

	/// <summary>
	/// Delegate for determining if an FormBase is active or not. If they pass null, return false
	/// </summary>
	public delegate bool IsTeltaNexFormBaseActive(TeltaNexFormBase hbase);

	/// <summary>
	/// Delegate for retrieving the master panel names
	/// </summary>
	public delegate System.Collections.Generic.List<string> GetMasterPanelNames();

	/// <summary>
	/// Delegate for retrieving the venue preset names
	/// </summary>
	public delegate string[] GetVenuePresets();

	/// <summary>
	/// Delegate for retrieving whether to show the panel preset warning
	/// </summary>
	public delegate bool GetShowPanelPresetWarning();

	/// <summary>
	/// Delegate for setting whether to show the panel preset warning
	/// </summary>
	public delegate void SetShowPanelPresetWarning(bool showWarning);

	/// <summary>
	/// Delegate for retrieving the master panel name based on the specified form id
	/// </summary>
	public delegate string GetMasterPanelName(FormId formId);

	/// <summary>
	/// Delegate for retrieving the venue preset name
	/// </summary>
	public delegate string GetVenuePresetName(ushort presetNum);

	/// <summary>
	/// These delegates are named for their signature only. Any method with a matching parameter
	/// list can be passed, and the meaning comes from the caller.
	/// </summary>
	public delegate void VoidNoParameters();
	/// <summary>
	/// The single string parameter is called name, but the type places no limit on what it holds.
	/// </summary>
	public delegate void VoidStringParameter(string name);
	/// <summary>
	/// The two strings have no fixed meaning, so caller and handler must agree on which comes
	/// first.
	/// </summary>
	public delegate void VoidStringStringParamFunc(string str1, string str2);

	/// <summary>
	/// The preset number is a ushort, the same as in GetVenuePresetName, so a number taken from one
	/// fits the other without a cast.
	/// </summary>
	public delegate void RecallVenuePreset(ushort presetNum);

	/// <summary>
	/// Delegate for retrieving the form proxy for the specified form id
	/// </summary>
	public delegate FormProxy GetFormProxyDelegate(FormId formId);

	/// <summary>
	/// Delegate for retrieving the custom panel. Also launches the custom panel form if it isn't open
	/// </summary>
	public delegate CustomControlPanel GetCustomPanel(FormId formId);


	/// <summary>
	/// Delegate for retrieving the custom panel names
	/// </summary>
	public delegate string[] GetCustomPanelNames();

	/// <summary>
	/// Delegate for getting all venue presets and their information
	/// </summary>
	public delegate MasterVenueRecallCollection GetVenuePresetCollection();

	/// <summary>
	/// Delegate for getting all of the preset names for each custom panel
	/// </summary>
	public delegate string[] GetPresetCustomPanelNames();

	/// <summary>
	/// Delegate for retrieving a node by its string representation
	/// </summary>
	public delegate Node GetNode(string nodeStr);

	/// <summary>
	/// Delegate for retrieving the channel names of a node
	/// </summary>
	public delegate string[] GetNodeChannels(string node);

	/// <summary>
	/// Delegate for retrieving the list of nodes
	/// </summary>
	public delegate System.Collections.Generic.List<Node> GetNodeList();

	/// <summary>
	/// Delegate for retrieving the preset names of a node
	/// </summary>
	public delegate string[] GetNodePresets(string node);

	/// <summary>
	/// Delegate raised when the selected nodes change
	/// </summary>
	public delegate void NodeSelectionChangedHandler(System.Collections.Generic.List<Node> selectedNodes);

	/// <summary>
	/// Delegate for comparing two values
	/// </summary>
	public delegate bool Operator(double value1, double value2);

}
