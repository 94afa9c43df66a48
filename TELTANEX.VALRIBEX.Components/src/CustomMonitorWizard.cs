/*
 * A three-page Windows Forms wizard lets the user pick devices, choose monitoring functions for
 * each device type, and then name and sort the devices before it builds a custom monitor panel in
 * the panel designer. Page 1 lists the idle, unlocked nodes. Page 2 collapses the checked rows
 * into one row per device type, and page 3 gives every device of a type that row's function boxes.
 * Going back from page 3 rebuilds the type rows and marks boxes where devices disagree as mixed,
 * and isFirstTime decides whether the next page 3 rebuilds or merges. On finish, the page-3 rows
 * are read back as Device objects, and the labels, buttons and LEDs for each device are created
 * through the designer host. They are collected in one list and added to the new panel together,
 * unless the user cancels from the progress bar.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using GlacialComponents.Controls;
using TELTANEX.VALRIBEX;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Gui.Wizard;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Presets;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components
{
	public partial class CustomMonitorWizard : System.Windows.Forms.Form
	{
		/// <summary>
		/// Ascending compares the first value with the second, and Descending swaps the two in
		/// CheckSort.
		/// </summary>
		public enum SortDirection
		{
			Ascending = 1,
			Descending = 2
		}

		/// <summary>
		/// Each member lists the Device properties compared, in order. Type compares ClassName, and
		/// Address compares the numeric address, so 10 sorts after 9.
		/// </summary>
		public enum SortOrder
		{
			Name = 0,
			Type = 1,
			Address = 2,
			NameType = 3,
			NameAddress = 4,
			NameTypeAddress = 5,
			TypeName = 6,
			TypeAddress = 7,
			TypeNameAddress = 8
		}


		/// <summary>
		/// Holds one device's function choices as GenerateDeviceList reads them from a page-3 row
		/// and as the panel generators test them. GenerateDeviceList fills the five bool members.
		/// </summary>
		public class DeviceFunctions
		{
			/// <summary>
			/// The uint flags become check states through Convert.ToBoolean, where any nonzero
			/// value is true.
			/// </summary>
			uint normal;
			uint clipping;
			uint fault;
			uint warning;
			bool locate;
			bool online;
			bool inputSignal;
			bool outputSignal;
			bool mute;

			public DeviceFunctions()
			{
			}
			public uint Normal
			{
				get { return normal; }
				set { normal = value; }
			}
			public uint Clipping
			{
				get { return clipping; }
				set { clipping = value; }
			}
			public uint Fault
			{
				get { return fault; }
				set { fault = value; }
			}
			public uint Warning
			{
				get { return warning; }
				set { warning = value; }
			}
			public bool Locate
			{
				get { return locate; }
				set { locate = value; }
			}
			public bool Online
			{
				get { return online; }
				set { online = value; }
			}
			public bool InputSignal
			{
				get { return inputSignal; }
				set { inputSignal = value; }
			}
			public bool OutputSignal
			{
				get { return outputSignal; }
				set { outputSignal = value; }
			}
			public bool Mute
			{
				get { return mute; }
				set { mute = value; }
			}
		}

		/// <summary>
		/// One page-3 row turned into an object. It holds the name, a PanelNode carrying the
		/// address and type, the function flags, and the channel list that GeneratePanel fills from
		/// the matching live node before any control is generated.
		/// </summary>
		public class Device
		{
			string name;
			DeviceFunctions deviceFunctions;
			PanelNode node;
			System.Drawing.Image image;
			/// <summary>
			/// Starts as an empty collection, so it is not null before GeneratePanel replaces it.
			/// </summary>
			ChannelCollection channelCollection = new ChannelCollection();

			public Device()
			{
			}
			public PanelNode Node
			{
				get { return node; }
				set { node = value ; }
			}
			public string Name
			{
				get { return name; }
				set { name = value; }
			}
			/// <summary>
			/// Address and ClassName go through Node, so Node must be set first or these throw
			/// NullReferenceException.
			/// </summary>
			public ushort Address
			{
				get { return node.Address; }
				set { node.Address = value; }
			}
			public string ClassName
			{
				get { return node.ClassName; }
				set { node.ClassName = value; }
			}
			public System.Drawing.Image DeviceImage
			{
				get { return image; }
				set { image = value; }
			}
			public ChannelCollection ChannelCollection
			{
				get { return channelCollection; }
				set { channelCollection = value; }
			}
			public DeviceFunctions DeviceFunctions
			{
				get { return deviceFunctions; }
				set { deviceFunctions = value; }
			}
			/// <summary>
			/// Needs DeviceFunctions to be set first.
			/// </summary>
			public bool InputSignal 
			{
				get { return deviceFunctions.InputSignal; }
				set { deviceFunctions.InputSignal = value; }
			}
		}

		/// <summary>
		/// IComparer for ArrayList.Sort over Device objects. SortClasses holds SortContainer
		/// entries that are tried in order, and the first is the primary key.
		/// </summary>
		public class ObjectSorter : IComparer
		{
			ArrayList sortClasses;

			public ArrayList SortClasses
			{
				get { return sortClasses; } 
			}

			public ObjectSorter() 
			{
				sortClasses = new ArrayList();
			}

			/// <summary>
			/// Keeps the passed list itself rather than a copy, so later changes to that list
			/// change the sort.
			/// </summary>
			public ObjectSorter(ArrayList SortClasses) 
			{
				this.sortClasses = SortClasses;
			}

			public ObjectSorter(string SortColumn, SortDirection SortDirection) 
			{
				sortClasses = new ArrayList();
				sortClasses.Add(new SortContainer(SortColumn, SortDirection));
			}

			public int Compare(object x, object y) 
			{
				// ArrayList.Sort is not stable, so items that compare equal may still change
				// places.
				if (this.SortClasses.Count == 0) 
				{
					return 0;
				}
				return this.CheckSort(0, x, y);
			}

			/// <summary>
			/// Compares by the column at SortLevel and falls to the next level only on a tie. Past
			/// the last level the pair counts as equal. For example, with Name then Address, two
			/// devices named "Amp" at addresses 5 and 2 come out as 2, 5.
			/// </summary>
			int CheckSort(int SortLevel, object Object1, object Object2) 
			{
				int CompareObjects = 0;
				if (this.SortClasses.Count - 1 >= SortLevel) 
				{	
					// Values are read by reflection, so each SortColumn must name a public
					// property of Device. An unknown name makes GetProperty return null and the
					// call throw. Address is a ushort, so it sorts numerically rather than as
					// text.
					object Value1 = Object1.GetType().GetProperty(((SortContainer)this.SortClasses[SortLevel]).SortColumn).GetValue(Object1, null);
					object Value2 = Object2.GetType().GetProperty(((SortContainer)this.SortClasses[SortLevel]).SortColumn).GetValue(Object2, null);
					if(((SortContainer)this.SortClasses[SortLevel]).SortDirection == SortDirection.Ascending) 
					{
						// Strings compare through String.CompareTo, which uses the current
						// culture. The ushort address compares by value.
						CompareObjects = ((IComparable)Value1).CompareTo(Value2);
					} 
					else 
					{
						CompareObjects = ((IComparable)Value2).CompareTo(Value1);
					}
					if(CompareObjects == 0) 
					{ 
						CompareObjects = this.CheckSort(SortLevel + 1, Object1, Object2);
					}
				}
				return CompareObjects;
			}
		}

		/// <summary>
		/// One sort level: the name of the Device property read by reflection, and its direction.
		/// </summary>
		public class SortContainer
		{
			private string sortColumn;
			private SortDirection sortDirection;
 
			public SortContainer(string SortColumn, SortDirection SortDirection) 
			{
				this.SortColumn = SortColumn;
				this.SortDirection = SortDirection;
			}

			public string SortColumn
			{
				get { return sortColumn; }
				set { sortColumn = value; }
			}

			public SortDirection SortDirection
			{
				get { return sortDirection; }
				set { sortDirection = value; }
			}
		}

		/// <summary>
		/// Vertical pixels per device row on the generated panel. The panel height in WizardFinish
		/// and every generated control's y position both use it.
		/// </summary>
		readonly int SPACING = 89;
		/// <summary>
		/// Extra height added once to the panel height, on top of the device rows.
		/// </summary>
		readonly int OVERHEAD = 38;
		/// <summary>
		/// TYPE_COLUMN 3 and ADDRESS_COLUMN 1 match the column order of all three lists.
		/// </summary>
		readonly int TYPE_COLUMN = 3;
		readonly int ADDRESS_COLUMN = 1;
		/// <summary>
		/// Columns 0 to 3 are check, address, name and type in generalFuncDeviceList and
		/// deviceSortedList, and function checkboxes start here.
		/// </summary>
		const int NON_CHECKBOX_ITEMS = 4;
		/// <summary>
		/// While true, the next entry to page 3 rebuilds deviceSortedList from the page-1 checks.
		/// Back from page 2 sets it, and a rebuild or Back from page 3 clears it. It starts true,
		/// so the first visit always rebuilds.
		/// </summary>
		bool isFirstTime = true;

		/// <summary>
		/// A Point used as a width and height pair. It is the panel size at 7 or more devices, and
		/// fewer devices use its width less 18 with a computed height.
		/// </summary>
		readonly System.Drawing.Point WINDOWSIZE = new System.Drawing.Point(870,570);

		/// <summary>
		/// The address-ordered nodes given to page 1, kept so GetNode can map a row's address back
		/// to its live Node.
		/// </summary>
		IList<Node> nodes;
		/// <summary>
		/// Used after generation to show the new designer tab, or to close that designer when the
		/// run is cancelled.
		/// </summary>
		ISupportCustomPanels panelSupport;
		/// <summary>
		/// Creates the panel, opens it in the designer and registers it once generation succeeds.
		/// </summary>
		CustomPanelsPresenter _presenter;
		/// <summary>
		/// Receives every control the generators create, for the single AddRange in GeneratePanel.
		/// </summary>
		List<Control> controls = new List<Control>();
		/// <summary>
		/// Set from the constructor's selected argument. When true, page 1 starts with every row
		/// checked and WizardLoad moves straight to page 2.
		/// </summary>
		private bool viewNodeSelected;
		/// <summary>
		/// Holds 1 to 3 and is read only to pick the help topic.
		/// </summary>
		private int _currentPage = 1;
		private int CurrentPage
		{
			get
			{
				return this._currentPage;
			}
			set
			{
				this._currentPage = value;
			}
		}

		/// <summary>
		/// Never assigned, so it keeps the default 0, which is the checkbox column of each list.
		/// </summary>
		private readonly int CHECK_COLUMN;
		#region Designer fields
		/// <summary>
		/// Created anew on each GeneratePanel run, with a range from 0 to the device count.
		/// </summary>
		private TeltaNexProgressBar progressBar;
		private int deviceSelectedCount;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Page-1 list with columns check, address, name and type.
		/// </summary>
		private GlacialComponents.Controls.GlacialList deviceSelectListView;

		/// <summary>
		/// Page-2 list with one row per device type. Its rows are added from the page-1 list, or
		/// from the page-3 list after Back from page 3.
		/// </summary>
		private GlacialComponents.Controls.GlacialList generalFuncDeviceList;
		private GlacialComponents.Controls.GlacialList specificFuncDeviceList;


		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox nameTextBox;

		private TELTANEX.VALRIBEX.Gui.Wizard.Header Page1Header;
		private TELTANEX.VALRIBEX.Gui.Wizard.Header Page2Header;
		private System.Windows.Forms.ComboBox sortOrderComboBox;
		private System.Windows.Forms.Label sortOrderLabel;
		/// <summary>
		/// Page-3 list with one row per selected device plus the five function columns.
		/// GenerateDeviceList reads it at finish and on every sort.
		/// </summary>
		private GlacialComponents.Controls.GlacialList deviceSortedList;
		private TELTANEX.VALRIBEX.Gui.Wizard.Wizard wizard;
		private TELTANEX.VALRIBEX.Gui.Wizard.WizardPage wizardPage1;
		private TELTANEX.VALRIBEX.Gui.Wizard.WizardPage wizardPage3;
		private TELTANEX.VALRIBEX.Gui.Wizard.WizardPage wizardPage2;
		private System.Windows.Forms.Label warningLabel;
		private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		#endregion
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.CheckBox _fastMeterCheckBox;

		/// <summary>
		/// nodes may come in any order. LoadPage1 receives the SortedList's Values, so page 1 and
		/// GetNode see the nodes by ascending address.
		/// </summary>
		public CustomMonitorWizard(List<Node> nodes, ISupportCustomPanels iPanelSupport, CustomPanelsPresenter p, bool selected)
		{
			// Must run first, because LoadPage1 fills the lists it creates.
			InitializeComponent();
			panelSupport = iPanelSupport;
			_presenter = p;
			viewNodeSelected = selected;

			// Orders nodes by address for page 1. SortedList.Add throws ArgumentException if two
			// nodes share an address.
			SortedList<ushort, Node> nodeList = new SortedList<ushort, Node>();
			foreach (Node node in nodes)
			{
				nodeList.Add(node.Address, node);
			}

			LoadPage1(nodeList.Values);
		}

		/// <summary>
		/// Fills page 1 and keeps the node list. On the first load the unsubscribe finds nothing,
		/// because generalFuncDeviceList is still empty.
		/// </summary>
		private void LoadPage1(IList<Node> nodes)
		{
			PopulateDeviceSelectList(nodes);
			this.nodes = nodes;
			this.CurrentPage = 1;
			UnSubscribeSubItemEvent();
		}

		/// <summary>
		/// Runs each time Next leaves page 1, so page 2 is rebuilt from the current checks.
		/// </summary>
		private void LoadPage2Event(object sender, PageEventArgs e)
		{
			LoadPage2();
		}

		/// <summary>
		/// Page 1 may change after this, so the next page 3 must rebuild rather than merge.
		/// </summary>
		private void WizardPage2Back(object sender, PageEventArgs e)
		{
			this.isFirstTime = true;
		}

		/// <summary>
		/// Next starts disabled on page 2, and AreItemsChecked turns it on only if a type row
		/// already has a function box checked.
		/// </summary>
		private void wizardPage2_ShowFromNext(object sender, System.EventArgs e)
		{
			this.wizard.NextEnabled = false;
			this.AreItemsChecked();
		}

		/// <summary>
		/// Page-1 rows whose address is listed on page 2 are checked again. Rows are never
		/// unchecked here.
		/// </summary>
		private void wizardPage1_ShowFromBack(object sender, System.EventArgs e)
		{
			// Collects the address text of every page-2 row, one per device type.
			List<string> listviewItems = new List<string>();
			for (int i = 0; i < this.generalFuncDeviceList.Count; i++)
			{
				listviewItems.Add(this.generalFuncDeviceList.Items[i].SubItems[ADDRESS_COLUMN].Text);
			}

			for (int i = 0; i < this.deviceSelectListView.Count; i++)
			{
				string itemToCheck = this.deviceSelectListView.Items[i].SubItems[ADDRESS_COLUMN].Text;
				if (listviewItems.Contains(itemToCheck))
				{
					this.deviceSelectListView.Items[i].SubItems[0].Checked = true;
				}
			}

			// Next is reset here and then enabled only if some page-1 row is checked.
			this.CurrentPage = 1;
			this.wizard.NextEnabled = false;

			IsDeviceCheckedOnPage1();
		}

		/// <summary>
		/// Builds one row per distinct device type from the checked page-1 rows, and the first
		/// checked device of a type stands for it. deviceSelectedCount counts every checked device.
		/// For example, three devices of one type and one of another give 2 rows and a count of 4.
		/// </summary>
		private void LoadPage2()
		{
			this.CurrentPage = 2;
			this.generalFuncDeviceList.Items.Clear();
			deviceSelectedCount = 0;
			for(int i=0;i<deviceSelectListView.Count;i++)
			{		
				if(deviceSelectListView.Items[i].SubItems[0].Checked)
				{
					deviceSelectedCount++;
					if(generalFuncDeviceList.Count==0)
					{					
						generalFuncDeviceList.Items.Add(deviceSelectListView.Items[i]);
					}
					else
					{
						bool foundMatch = false;
						for(int j=0;j<generalFuncDeviceList.Count;j++)
						{
							// Types match on the exact text of the type column, so type names that
							// differ only in case give separate rows.
							if(deviceSelectListView.Items[i].SubItems[TYPE_COLUMN].Text == generalFuncDeviceList.Items[j].SubItems[TYPE_COLUMN].Text)
							{
								foundMatch = true;
								break;
							}
						}
						if (foundMatch==false)
						{
							generalFuncDeviceList.Items.Add(deviceSelectListView.Items[i]);
						}
					}
				}			
			}

			// Subscribe to event after items are added to prevent triggering event
			for (int i = 0; i < generalFuncDeviceList.Count; i++)
				generalFuncDeviceList.Items[i].SubItems.ChangedEvent += new ChangedEventHandler(SubItems_ChangedEvent);

			// Page 2 shares page 1's image list, and page 3 later takes the same one from here.
			generalFuncDeviceList.ImageList = deviceSelectListView.ImageList;
		}

		/// <summary>
		/// Next is cleared first because AreItemsChecked can only set it true. It ends true when
		/// this box or any other function box is checked.
		/// </summary>
		private void SubItems_ChangedEvent(object source, ChangedEventArgs e)
		{
			GLSubItem item = source as GLSubItem;
			this.wizard.NextEnabled = false;
			if (item.Checked)
				this.wizard.NextEnabled = true;
			else
				AreItemsChecked();
		}

		/// <summary>
		/// This only ever enables Next, so callers must clear it beforehand. The break leaves just
		/// the inner loop.
		/// </summary>
		private void AreItemsChecked()
		{
			GlacialList g = generalFuncDeviceList;
			for (int i = 0; i < g.Items.Count; i++)
			{
				for (int j = NON_CHECKBOX_ITEMS; j < g.Items[i].SubItems.Count; j++)
				{
					if (g.Items[i].SubItems[j].Checked)
					{
						this.wizard.NextEnabled = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Removing with a new delegate still detaches the handler, because delegates compare equal
		/// by target and method. This keeps edits made off page 2 from toggling Next.
		/// </summary>
		private void UnSubscribeSubItemEvent()
		{		
			if (generalFuncDeviceList.Count > 0)
			{
				for (int i = 0; i < generalFuncDeviceList.Count; i++)
					generalFuncDeviceList.Items[i].SubItems.ChangedEvent -= new ChangedEventHandler(SubItems_ChangedEvent);
			}
		}

		/// <summary>
		/// Runs when Next leaves page 2. Next is about to go to the finish page, so Back is
		/// enabled, and the page-2 handlers are removed so later changes to shared rows do not
		/// toggle Next.
		/// </summary>
		private void LoadPage3(object sender, PageEventArgs e)
		{
			this.wizard.BackEnabled = true;
			this.CurrentPage = 3;
			UnSubscribeSubItemEvent();

			// Back from page 2 sets isFirstTime, so a possibly new device selection rebuilds this
			// list from the checked page-1 rows. Each device then takes the function boxes of its
			// type's row. Coming back from page 2 after page 3 merges instead, in the else branch.
			if(this.isFirstTime)
			{				
				// The outer loop runs over page-1 rows, and types are unique on page 2, so each
				// checked device is added exactly once and in page-1 order. For example, checking
				// devices 3, 5 and 9, where 3 and 9 share a type, gives two type rows and three
				// page-3 rows.
				deviceSortedList.Items.Clear();
				foreach(GLItem item in deviceSelectListView.Items)
				{
					foreach(GLItem genItem in generalFuncDeviceList.Items)
					{
						if(genItem.SubItems[TYPE_COLUMN].Text==item.SubItems[TYPE_COLUMN].Text && item.SubItems[CHECK_COLUMN].Checked == true)
							deviceSortedList.Items.Add(item);
					}
				}
				foreach(GLItem item in deviceSortedList.Items)
				{
					foreach(GLItem genItem in generalFuncDeviceList.Items)
					{
						if(genItem.SubItems[TYPE_COLUMN].Text==item.SubItems[TYPE_COLUMN].Text)
						{
							// The five function checkboxes sit at indexes NON_CHECKBOX_ITEMS to
							// NON_CHECKBOX_ITEMS + 4, that is 4 to 8.
							for(int i=NON_CHECKBOX_ITEMS; i< NON_CHECKBOX_ITEMS + 5; i++)
							{
								item.SubItems[i].Checked = genItem.SubItems[i].Checked;
							}
						}
					}
				}
				this.deviceSortedList.ImageList = generalFuncDeviceList.ImageList;
				// Cleared so a later visit that skips page 1 merges page-2 changes instead of
				// losing page-3 edits.
				isFirstTime=false;
			}
			else
			{
				foreach(GLItem item in deviceSortedList.Items)
				{
					foreach(GLItem genItem in generalFuncDeviceList.Items)
					{
						if(genItem.SubItems[TYPE_COLUMN].Text==item.SubItems[TYPE_COLUMN].Text)
						{
							for(int i=NON_CHECKBOX_ITEMS; i< NON_CHECKBOX_ITEMS + 5; i++)
							{
								// A box left in the mixed state keeps each device's own value.
								// WizardPage3Back sets that state when devices of one type
								// disagree. Only a plain checked or unchecked state overwrites
								// every device of that type.
								if(genItem.SubItems[i].Checked==true && genItem.SubItems[i].CheckMixed==false)
								{
									item.SubItems[i].Checked = genItem.SubItems[i].Checked;
								}
								else
									if(genItem.SubItems[i].Checked==false && genItem.SubItems[i].CheckMixed==false)
									item.SubItems[i].Checked = genItem.SubItems[i].Checked;
							}
						}
					}
				}				
			}	
			// Index 2 is SortOrder.Address, the default named in the sort label. This runs on
			// every entry to page 3 and replaces the rows with freshly built items.
			this.SortDevices(2);
			// Panels with more than 50 devices are still generated; the label is only advice.
			if (deviceSortedList.Count>50)
				this.warningLabel.Visible = true;
			else
				this.warningLabel.Visible = false;
		}

		/// <summary>
		/// Rebuilds the per-type rows from the page-3 devices. A function box is marked mixed when
		/// a device of that type differs from the row for its type. Clearing isFirstTime makes the
		/// next visit to page 3 merge rather than rebuild.
		/// </summary>
		private void WizardPage3Back(object sender, PageEventArgs e)
		{	
			generalFuncDeviceList.Items.Clear();
			for(int i=0;i<deviceSortedList.Count;i++)
			{				
				if(generalFuncDeviceList.Count==0)
				{					
					generalFuncDeviceList.Items.Add(deviceSortedList.Items[i]);
				}
				else
				{
					bool foundMatch = false;
					for(int j=0;j<generalFuncDeviceList.Count;j++)
					{
						if(deviceSortedList.Items[i].SubItems[TYPE_COLUMN].Text == generalFuncDeviceList.Items[j].SubItems[TYPE_COLUMN].Text)
						{
							foundMatch = true;
							break;
						}
					}
					if (foundMatch==false)
					{
						generalFuncDeviceList.Items.Add(deviceSortedList.Items[i]);
					}
				}					
			}
			// Compares every device with its type row, and a single device that differs is enough
			// to mark the box mixed. For example, if the row has Online checked and one of three
			// devices of its type was unchecked on page 3, Online becomes mixed, and the next page
			// 3 keeps each device's own Online value.
			foreach(GLItem item in generalFuncDeviceList.Items)
			{
				for(int i=0;i<deviceSortedList.Count;i++)
				{
					if(item.SubItems[TYPE_COLUMN].Text==deviceSortedList.Items[i].SubItems[TYPE_COLUMN].Text)
					{
						for(int k=NON_CHECKBOX_ITEMS; k<(NON_CHECKBOX_ITEMS + 5); k++)
						{
							if(item.SubItems[k].Checked != deviceSortedList.Items[i].SubItems[k].Checked)
							{
								item.SubItems[k].CheckMixed = true;
							}
						}
					}
				}
			}

			// Subscribe to event after items are added to prevent triggering event
			for (int i = 0; i < generalFuncDeviceList.Count; i++)
				generalFuncDeviceList.Items[i].SubItems.ChangedEvent += new ChangedEventHandler(SubItems_ChangedEvent);

			// Back from page 3 lands on page 2, so the help topic follows.
			this.CurrentPage = 2;
			this.isFirstTime=false;
		}

		/// <summary>
		/// Closes the form without generating anything, since no panel exists before WizardFinish.
		/// </summary>
		private void WizardCancel(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.Close();
		}


		private void WizardHelp(object sender, HelpEventArgs hlpevent)
		{
			// The help topic follows CurrentPage, and any other value shows nothing.
			switch (CurrentPage)
			{
				case 1:
					Help.ShowHelp(this, TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Custom_Monitor_Wizard.htm");
					break;
				case 2:
					Help.ShowHelp(this, TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Custom_Monitor_Wizard_-_Function_Selection.htm");
					break;
				case 3:
					Help.ShowHelp(this, TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Custom_Monitor_Wizard_-_Panel_Name.htm");
					break;
			}
		}

		/// <summary>
		/// F1 on the form opens the same topic as the wizard's help button.
		/// </summary>
		private void CustomMonitorWizard_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			WizardHelp(sender, hlpevent);
		}

		/// <summary>
		/// Runs when the wizard control loads. With a node preselected, every page-1 row is already
		/// checked, so page 2 is built and shown at once.
		/// </summary>
		private void WizardLoad(object sender, EventArgs e)
		{
			if(this.viewNodeSelected)
			{
				LoadPage2();
				wizard.Next();
				// Cleared after advancing, so page 2 waits for a function box before Next works.
				this.wizard.NextEnabled = false;
			}
			else
				this.wizard.NextEnabled = false;
		}

		// When the wizard completes, generate a panel with the options specified.
		private void WizardFinish(object sender, PageEventArgs e)
		{
			// Runs as Next closes the finish page. Disabling the wizard keeps its buttons out of
			// use while the panel is built.
			this.wizard.Enabled = false;
			if(this.deviceSortedList.Count==0)
			{
				MessageBox.Show("Cannot generate Custom Monitor, no devices were selected.","Custom Monitor Wizard");
				return;
			}

			// Passes the typed text and a fallback prefix, and every later step uses the result as
			// the panel's name.
			string uniqueName = CustomPanelModel.Instance.GenerateUniqueName(this.nameTextBox.Text, "Custom Monitor Panel ", false, true, false);

			// Warn only when a typed name had to change to stay unique. An empty name gets a
			// generated one without a message.
			if (uniqueName != this.nameTextBox.Text && !string.IsNullOrEmpty(this.nameTextBox.Text))
			{
				MessageBox.Show("There is already a panel named " + this.nameTextBox.Text + ".  The panel name will be changed from " + this.nameTextBox.Text + " to " + uniqueName + ".", "Custom Monitoring Panel.");
			}

			// Writing the unique name back lets customPanel.Text below pick it up.
			this.nameTextBox.Text = uniqueName;

			// The panel is created and opened in the designer before any control exists, so a
			// cancel later must undo both.
			CustomControlPanel customPanel = _presenter.PanelFactory(uniqueName);

			// Set to false to prevent generating tabs
			ControlPanelForm mdi = _presenter.LoadInDesigner(customPanel, true);
			customPanel.GroupingWizardGenerated = false;

			customPanel.Text = this.nameTextBox.Text;

			// Each device row takes SPACING pixels, plus OVERHEAD for the form. For example, 3
			// devices give 3*89+38 = 305 high and 852 wide. At 7 devices the height would be 661,
			// more than 570, so the fixed window size is used.
			if(this.deviceSortedList.Count<7)
			{
				mdi.CustomForm.Size = new System.Drawing.Size(WINDOWSIZE.X-18,Convert.ToInt32(SPACING*this.deviceSortedList.Count+OVERHEAD));//Change the sizes here
			}
			else
			{
				mdi.CustomForm.Size = new System.Drawing.Size(WINDOWSIZE.X,WINDOWSIZE.Y);
			}

			mdi.CustomForm.BackColor = System.Drawing.Color.DimGray;
			IDesignerHost host = mdi.Host;
			// The host passed on here creates every generated component, so the designer tracks
			// them all.
			GeneratePanel(mdi, host);
		}

		//Sorts Devices + Functions List
		private void SortOrderChanged(object sender, System.EventArgs e)
		{
			// Re-sorts from the rows' current state, so function checks made on page 3 survive a
			// change of sort.
			this.SortDevices(this.sortOrderComboBox.SelectedIndex);
		}

		#region Methods section

		//Sorts Devices + Functions List
		private void SortDevices(int selectedSort)
		{
			// The rows are read into Device objects before the list is cleared, because the new
			// rows are built from these objects.
			ArrayList deviceList = this.GenerateDeviceList();
			// Case values follow the combo box item order, so SortOrder and the combo list must
			// stay aligned. SelectedIndex -1 matches no case and keeps the current row order.
			switch(selectedSort)
			{
				case (int)SortOrder.Name:
					{
						ObjectSorter objSort1 = new ObjectSorter();
						objSort1.SortClasses.Add(new SortContainer("Name", SortDirection.Ascending));
						deviceList.Sort(objSort1);
						break;
					}
				case (int)SortOrder.Type:
					{
						ObjectSorter objSort2 = new ObjectSorter();
						objSort2.SortClasses.Add(new SortContainer("ClassName", SortDirection.Ascending));
						deviceList.Sort(objSort2);
						break;
					}
				case (int)SortOrder.Address:
					{
						ObjectSorter objSort3 = new ObjectSorter();
						objSort3.SortClasses.Add(new SortContainer("Address", SortDirection.Ascending));
						deviceList.Sort(objSort3);
						break;
					}
				case (int)SortOrder.NameType:
					{
						ObjectSorter objSort4 = new ObjectSorter();
						objSort4.SortClasses.Add(new SortContainer("Name", SortDirection.Ascending));
						objSort4.SortClasses.Add(new SortContainer("ClassName", SortDirection.Ascending));
						deviceList.Sort(objSort4);
						break;
					}
				case (int)SortOrder.NameAddress:
					{
						ObjectSorter objSort5 = new ObjectSorter();
						objSort5.SortClasses.Add(new SortContainer("Name", SortDirection.Ascending));
						objSort5.SortClasses.Add(new SortContainer("Address", SortDirection.Ascending));
						deviceList.Sort(objSort5);
						break;
					}
				case (int)SortOrder.NameTypeAddress:
					{
						ObjectSorter objSort6 = new ObjectSorter();
						objSort6.SortClasses.Add(new SortContainer("Name", SortDirection.Ascending));
						objSort6.SortClasses.Add(new SortContainer("ClassName", SortDirection.Ascending));
						objSort6.SortClasses.Add(new SortContainer("Address", SortDirection.Ascending));
						deviceList.Sort(objSort6);
						break;
					}
				case (int)SortOrder.TypeName:
					{
						ObjectSorter objSort7 = new ObjectSorter();
						objSort7.SortClasses.Add(new SortContainer("ClassName", SortDirection.Ascending));
						objSort7.SortClasses.Add(new SortContainer("Name", SortDirection.Ascending));
						deviceList.Sort(objSort7);
						break;
					}
				// For example, devices (Amp, 7), (Amp, 3) and (Mic, 1) sort by type and then
				// address to Amp 3, Amp 7, Mic 1.
				case (int)SortOrder.TypeAddress:
					{
						ObjectSorter objSort8 = new ObjectSorter();
						objSort8.SortClasses.Add(new SortContainer("ClassName", SortDirection.Ascending));
						objSort8.SortClasses.Add(new SortContainer("Address", SortDirection.Ascending));
						deviceList.Sort(objSort8);
						break;
					}
				case (int)SortOrder.TypeNameAddress:
					{
						ObjectSorter objSort9 = new ObjectSorter();
						objSort9.SortClasses.Add(new SortContainer("ClassName", SortDirection.Ascending));
						objSort9.SortClasses.Add(new SortContainer("Name", SortDirection.Ascending));
						objSort9.SortClasses.Add(new SortContainer("Address", SortDirection.Ascending));
						deviceList.Sort(objSort9);
						break;
					} 
			}
			// The old rows are replaced by new items built from the sorted devices, in the same
			// column layout.
			deviceSortedList.Items.Clear();
			foreach(Device dev in deviceList)
			{
				GLItem deviceList1 = new GLItem();
				deviceList1.Text = "";
				deviceSortedList.Items.Add(deviceList1);
				GLSubItem devAddress = new GLSubItem();
				devAddress.Text = dev.Address.ToString();
				GLSubItem devClassName = new GLSubItem();
				devClassName.Text = dev.ClassName;
				GLSubItem devName = new GLSubItem();
				devName.Text = dev.Name;
				GLSubItem inputSignal = new GLSubItem();
				inputSignal.Checked = Convert.ToBoolean(dev.DeviceFunctions.InputSignal);
				GLSubItem outputSignal = new GLSubItem();
				outputSignal.Checked = Convert.ToBoolean(dev.DeviceFunctions.OutputSignal);
				GLSubItem clipping = new GLSubItem();
				clipping.Checked = Convert.ToBoolean(dev.DeviceFunctions.Clipping);
				GLSubItem mute = new GLSubItem();
				mute.Checked = Convert.ToBoolean(dev.DeviceFunctions.Mute);
				GLSubItem locate = new GLSubItem();
				locate.Checked = Convert.ToBoolean(dev.DeviceFunctions.Locate);
				GLSubItem online = new GLSubItem();
                online.Checked = Convert.ToBoolean(dev.DeviceFunctions.Online);

				// The item's own first subitem is the empty checkbox cell, so these eight land at
				// indexes 1 to 8 and match what GenerateDeviceList reads back.
				deviceList1.SubItems.AddRange(new GLSubItem[] { devAddress, devName, devClassName, inputSignal, outputSignal, mute, online, locate });
			}
		}

		/// <summary>
		/// Each page-3 row becomes a fresh Device. The address text was written from a ushort, so
		/// Convert.ToInt32 and the cast give back the same value.
		/// </summary>
		private ArrayList GenerateDeviceList()
		{
			ArrayList devList = new ArrayList();

			foreach(GLItem item in this.deviceSortedList.Items)
			{
				Device device = new Device();
				// Column order in deviceSortedList is check, address, name, type, then input,
				// output, mute, online and locate at indexes 4 to 8. These indexes and the
				// AddRange in SortDevices must stay in step. The name text is passed before the
				// type text.
				device.Node = new PanelNode(item.SubItems[2].Text, item.SubItems[3].Text, 0, (ushort)Convert.ToInt32(item.SubItems[1].Text));
				device.Name = item.SubItems[2].Text;
				device.DeviceFunctions = new DeviceFunctions();
				device.DeviceFunctions.InputSignal = item.SubItems[4].Checked;
				device.DeviceFunctions.OutputSignal = item.SubItems[5].Checked;
				device.DeviceFunctions.Mute = item.SubItems[6].Checked;
				device.DeviceFunctions.Online = item.SubItems[7].Checked;
				device.DeviceFunctions.Locate = item.SubItems[8].Checked;
				devList.Add(device);
			}
			return devList;
		}

		//Generates the list of devices
		private void PopulateDeviceSelectList(IList<Node> nodes)
		{				
			// Page-1 rows hold an empty checkbox cell followed by address, name and type, which is
			// why ADDRESS_COLUMN is 1 and TYPE_COLUMN is 3. The new 112 by 42 image list gets no
			// images here, and pages 2 and 3 later share it.
			this.deviceSelectListView.ImageList = new ImageList();
			this.deviceSelectListView.ImageList.ImageSize = new System.Drawing.Size( 112, 42 );

		    // If no lock check is registered, the test below fails for every node and page 1 stays
		    // empty.
		    IsNodeLocked IsDeviceLocked = NodeCollectionManager.Instance.IsDeviceLocked;

			foreach (Node node in nodes)
			{			
				// Node must not be locked or busy
				if(IsDeviceLocked != null && !IsDeviceLocked(node.Address))
				{
					// Busy nodes are left off page 1, as are nodes the lock check reports as
					// locked.
					if (!node.Busy)
					{
						GLItem tempGLItem = new GLItem();
						tempGLItem.Text = "";
						this.deviceSelectListView.Items.Add(tempGLItem);
					
						GLSubItem address = new GLSubItem();
						address.Text = node.Address.ToString();
						GLSubItem deviceType = new GLSubItem();
						deviceType.Text = node.ClassName;
					
						GLSubItem deviceName = new GLSubItem();
						deviceName.Text = node.Name;
						tempGLItem.SubItems.AddRange(new GLSubItem[] { address, deviceName, deviceType });
					}
				 }
			}
			// When opened with a node selected, every listed device starts checked, and WizardLoad
			// then jumps straight to page 2.
			if(viewNodeSelected)
			{
				foreach(GLItem item in this.deviceSelectListView.Items)
				{
					item.SubItems[0].Checked = true;
				}
			}

			// Subscribe to event after items are added to prevent triggering event
			for (int i = 0; i < this.deviceSelectListView.Count; i++)
				this.deviceSelectListView.Items[i].SubItems[0].ChangedEvent += new ChangedEventHandler(DeviceSelectListViewCheckBox_ChangedEvent);
		}

		/// <summary>
		/// On page 1, a newly checked box enables Next at once, and an unchecked one leads to a
		/// scan of all rows, because another row may still be checked.
		/// </summary>
		private void DeviceSelectListViewCheckBox_ChangedEvent(object source, ChangedEventArgs e)
		{
			this.wizard.NextEnabled = false;
			if (e.Item.SubItems[0].Checked)
				this.wizard.NextEnabled = true;
			else
				IsDeviceCheckedOnPage1();
		}

		/// <summary>
		/// This only ever enables Next, so callers clear it first. The loop stops at the first
		/// checked row.
		/// </summary>
		private void IsDeviceCheckedOnPage1()
		{
			for (int i = 0; i < this.deviceSelectListView.Count; i++)
			{
				if(this.deviceSelectListView.Items[i].SubItems[0].Checked)
				{
					this.wizard.NextEnabled = true;
					break;
				}
			}
		}

		//the node at the position denoted by the address
		Node GetNode(ushort nodeAddress)
		{
			// Linear search over the page-1 node list. It returns null when no node has the
			// address.
			foreach(Node curNode in nodes)
			{
				if(curNode.Address == nodeAddress)
				{
					return curNode;
				}
			}
			return null;
		}

		// A list of channels given a node.
		ChannelCollection GetChannelsForDevice(Node node)
		{
			// Wraps the node's channel table in a new collection for the device, so node must not
			// be null.
			return new ChannelCollection(node.NodeManager.ChannelTable);
		}

		/// <summary>
		/// Builds an item from the address of the object that owns the channel's state variable and
		/// that variable's ID. The parent must be a Storage Object or the cast throws.
		/// </summary>
		private StateVariableItem GetStateVariableItem(ChannelSV channelSV)
		{
			StateVariable sv = channelSV.Sv;
			IQNetAddress iQNetAddress = ((TELTANEX.VALRIBEX.Storage.Object)sv.Parent).IQAddress;
			return new StateVariableItem(iQNetAddress, sv.ID, 0);
		}

		#region CustomPanelOperations
		//Generates the Panel
		private void GeneratePanel(ControlPanelForm mdi, IDesignerHost host)
		{
			// The page-3 rows are read once more, so the current list order sets the order of the
			// devices down the panel. The device at index count takes the row band starting at
			// SPACING times count.
			ArrayList devList = this.GenerateDeviceList();
			IDesignerHost designer = host;
			int count = 0;
			// Each finished device moves the bar one step, so it is full after the last one.
			this.progressBar = new TeltaNexProgressBar(0, devList.Count);
			progressBar.Show();
			// Called once with count 0, before any device.
			GenerateBackground(mdi, designer, count);
			Node node;
			System.Windows.Forms.DialogResult dResult;

			foreach(Device d in devList)
			{
				// GetNode returns null for an address not in nodes. Every row here comes from page
				// 1, which lists only those nodes.
				node = GetNode(d.Address); 
				d.ChannelCollection = GetChannelsForDevice(node);

				// Every generator gets the same count, so all of one device's controls share its
				// row band.
				GenerateNameAndIDLabel(mdi, designer, d, count);
				GenerateGenericControls(mdi, designer, d, count);
				GenerateInputControls(mdi, designer, d, count);
				GenerateOutputControls(mdi, designer, d, count);
				GenerateCustomLED(mdi, designer, d, count);
				GenerateClearButton(mdi, designer, count);
				count++;
				// Generation runs inside a form event, so the pause and DoEvents let the progress
				// bar repaint and notice a close click between devices.
				System.Threading.Thread.Sleep(50);
				progressBar.UpdateProgress(count);
				progressBar.Update();
				Application.DoEvents();

				// Answering No resets UserClosed and carries on with the next device. Yes breaks
				// out with UserClosed still true, which selects the discard branch below.
				if(progressBar.UserClosed == true)
				{
					progressBar.TopMost = false;
					dResult = MessageBox.Show(this,"Do you wish to cancel?", "Custom Monitor Panel", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if(dResult == System.Windows.Forms.DialogResult.Yes)
					{
						break;
					}
					progressBar.TopMost = true;
					progressBar.UserClosed = false;
					continue;
				}

			}
			// Generated controls wait in the controls list and reach the form in one AddRange
			// here, so a cancelled run adds none of them.
			if(progressBar.UserClosed == false)
			{

				#region Add controls to the form

				mdi.CustomForm.Controls.AddRange(controls.ToArray());
				
				// Marks stored data as changed, so the new panel counts as unsaved.
				TeltaNexStorage.IsDirty = true;

				// Set just around the size change notice below and set back to false right after.
				mdi.ChangeUndoProcessingFlag(true);

				// The size set in WizardFinish is reported through the component change service,
				// so the designer sees it as a change to the form.
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(mdi.CustomForm.GetType());
				PropertyDescriptor sizePropertyDescript = props.Find("Size", false);

				if(sizePropertyDescript != null)
				{
					IComponentChangeService changeSvc = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
					changeSvc.OnComponentChanging(mdi.CustomForm, sizePropertyDescript);
					changeSvc.OnComponentChanged(mdi.CustomForm, sizePropertyDescript, null, mdi.CustomForm.Size);
				}

				mdi.ChangeUndoProcessingFlag(false);

				// Selecting the form leaves the designer focused on the new panel rather than on
				// one of its controls.
				ISelectionService selSvc = (ISelectionService)host.GetService(typeof(ISelectionService));
				selSvc.SetSelectedComponents(new Control[] { mdi.CustomForm });


				// The new designer tab is shown before the panel is registered with the presenter.
				panelSupport.SelectTabbedPane(mdi);
				this._presenter.AddCustomControlPanel(mdi.CustomForm, true, false);

				#endregion
			}
			else
			{
				// Cancelling discards the panel made in WizardFinish: its designer is closed, it
				// is removed from the panel model and the form component is destroyed.
				FormId panelToDelete = mdi.CustomForm.FormId;
				mdi.CloseWithNoUpdate = true;
				panelSupport.CloseDesigner(panelToDelete);
				CustomPanelModel.Instance.RemovePanel(panelToDelete);
				host.DestroyComponent(mdi);
			}

			// Closed on both paths, after the panel is either added or discarded.
			progressBar.Close();
		}

		/// <summary>
		/// Creates the label through the host so the designer owns it, then puts it in controls
		/// rather than on the form. The text is centred in a 160-pixel box at x 12, so long names
		/// may be clipped.
		/// </summary>
		private void GenerateNameAndIDLabel(ControlPanelForm mdi, IDesignerHost host, Device d, int count)
		{
			TeltaNexLabel label = (TeltaNexLabel)host.CreateComponent(typeof(TeltaNexLabel));
			label.SuspendLayout();
			// Rows are SPACING pixels apart. For the third device (count 2), the label is at y
			// 205, the Locate button at 232, and the LEDs at 188 and 207.
			label.Location = new System.Drawing.Point(12, SPACING * count + 27);
			label.Size = new System.Drawing.Size(160,20);
			label.Font = new System.Drawing.Font("Arial",7F);
			label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			label.ForeColor = System.Drawing.Color.Black;
			// For example, "12:Amp" for address 12.
			label.Text = d.Address.ToString() + ":" + d.Name;
			label.BackColor = System.Drawing.Color.Transparent;
			label.Show();

			controls.Add(label);
			label.ResumeLayout();
		}

		
		// Generates the  control that has controls for the Locate on/off functions
		private void GenerateGenericControls(ControlPanelForm mdi, IDesignerHost host, Device d, int count)
		{
			// The button is made only when the Locate column was checked for this device. It sits
			// at x 24, 54 pixels into the device's row, with the same text for on and off and only
			// its colour changing.
			if (d.DeviceFunctions.Locate == true)
			{
				TeltaNexOnOffSystemButton button = (TeltaNexOnOffSystemButton)host.CreateComponent(typeof(TeltaNexOnOffSystemButton));
				button.SuspendLayout();
				button.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
				button.Font = new System.Drawing.Font("Arial",7F, System.Drawing.FontStyle.Bold);
				button.Location = new System.Drawing.Point(24, SPACING * count + 54);
				button.Size = new System.Drawing.Size(64,22);
				button.TextColor = System.Drawing.Color.White;
				button.OnText = "Locate";
				button.OffText = "Locate";
				button.OnColor = System.Drawing.Color.Blue;
				button.OffColor = System.Drawing.Color.Gray;
				DevicePreset.GetNodeString(GetNode(d.Address));
				button.CreateDefaultLocateFunctions(d.Address);

				controls.Add(button);
				button.ResumeLayout();
			}
		}

		// Generates custom Online and Clipping LED controls
		private void GenerateCustomLED(ControlPanelForm mdi, IDesignerHost host, Device d, int count)
		{
			// Made only when the Online column was checked. The LED is lime when on and red when
			// off, and its logic names this one node through DeviceStateLogic.GetNodeString and
			// listens for the online event. For the first device (count 0) it sits at y 10.
			if (d.DeviceFunctions.Online == true)
			{
				TeltaNexSystemLed led = (TeltaNexSystemLed)host.CreateComponent(typeof(TeltaNexSystemLed));
				led.SuspendLayout();
				led.Location = new System.Drawing.Point(728, SPACING * count + 10);
				led.Size = new System.Drawing.Size(15,15);
				led.OnColor = System.Drawing.Color.Lime;
				led.OffColor = System.Drawing.Color.Red;
				led.ShowLabel = true;
				led.LabelText = "Online";
				DeviceStateLogic deviceStateLogic = led.DeviceStateLogic;

				deviceStateLogic.NodeEventList.Add("online");
				deviceStateLogic.Logic = "one";
				Node node = GetNode(d.Address);
				deviceStateLogic.Nodes.Add(DeviceStateLogic.GetNodeString(node));

				// The LED is linked through its state logic before it joins controls and before
				// AssessControlAttachMode runs on it.
				deviceStateLogic.AddToControlLinkManager(led);
				controls.Add(led);

				led.AssessControlAttachMode();
				led.ResumeLayout();
			}

			// The Clipping LED is driven by the Output Sig column. Both LEDs sit at x 728, 10 and
			// 29 pixels into the device's row.
			if (d.DeviceFunctions.OutputSignal == true)
			{
				// Unlike the Online LED, no off colour is set here, so this LED keeps its
				// control's default off colour.
				TeltaNexSystemLed led = (TeltaNexSystemLed)host.CreateComponent(typeof(TeltaNexSystemLed));
				led.SuspendLayout();
				led.Location = new System.Drawing.Point(728, SPACING * count + 29);
				led.Size = new System.Drawing.Size(15, 15);
				led.OnColor = System.Drawing.Color.Red;
				led.ShowLabel = true;
				led.LabelText = "Clipping";
				DeviceStateLogic deviceStateLogic = led.DeviceStateLogic;

				deviceStateLogic.NodeEventList.Add("clip");
				deviceStateLogic.Logic = "one";
				Node node = GetNode(d.Address);
				deviceStateLogic.Nodes.Add(DeviceStateLogic.GetNodeString(node));

				deviceStateLogic.AddToControlLinkManager(led);
				controls.Add(led);

				led.AssessControlAttachMode();
				led.ResumeLayout();
			}
		}

		private void GenerateClearButton(ControlPanelForm mdi, IDesignerHost host, int count)
		{
		}

		/// <summary>
		/// Loads in the CMP background png
		/// </summary>
		private void GenerateBackground(ControlPanelForm mdi, IDesignerHost host, int count)
		{
			#region Background

			ImageLibrarian imgLib = ImageLibrarian.Instance;
			// Loads the image from a resource embedded in this assembly. GetManifestResourceStream
			// returns null when the name is absent, and the Bitmap constructor then throws.
			System.Drawing.Image background = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RenvaTra.Images.CMPBackground.PNG"));
			ImageInfoItem info = imgLib.LookupResource(background, ResType.FILE); // kept with its picture, as an imported image
			ImageInfoItem oldInfo = mdi.CustomForm.BackgroundImageInfo;
			mdi.CustomForm.BackgroundImageInfo = info;
			// Tile repeats the image to fill the panel, whatever height WizardFinish computed.
			mdi.CustomForm.BackgroundImageLayout = ImageLayout.Tile;

			// Passing both the old and new BackgroundImageInfo lets the designer record the
			// change.
			IComponentChangeService changeSvc = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
			System.Type formType = mdi.CustomForm.GetType();
			PropertyDescriptorCollection props = System.ComponentModel.TypeDescriptor.GetProperties(formType);
			PropertyDescriptor sizePropertyDescript = props.Find("BackgroundImageInfo", false);

			if(sizePropertyDescript != null)
			{
				changeSvc.OnComponentChanging(mdi.CustomForm, sizePropertyDescript);
				changeSvc.OnComponentChanged(mdi.CustomForm, sizePropertyDescript, oldInfo, mdi.CustomForm.BackgroundImageInfo);
			}

			#endregion
		}

		#endregion

		#endregion

		#region Windows Form Designer generated code

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generated Methods
		/// <summary>
		/// Designer-built layout. The column order given to each list here is what the index
		/// constants and the SubItems indexes in the code above depend on, so reordering columns
		/// means updating those indexes too.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomMonitorWizard));
			GlacialComponents.Controls.GLColumn glColumn3 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn11 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn4 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn6 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn7 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn8 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn12 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn10 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn14 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn15 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn16 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn17 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn20 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn21 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn22 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn23 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn24 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn25 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn26 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn27 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn18 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn13 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn1 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn2 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn19 = new GlacialComponents.Controls.GLColumn();
			this.specificFuncDeviceList = new GlacialComponents.Controls.GlacialList();
			this.Page2Header = new TELTANEX.VALRIBEX.Gui.Wizard.Header();
			this.Page1Header = new TELTANEX.VALRIBEX.Gui.Wizard.Header();
			this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
			this.wizard = new TELTANEX.VALRIBEX.Gui.Wizard.Wizard();
			this._fastMeterCheckBox = new System.Windows.Forms.CheckBox();
			this.wizardPage3 = new TELTANEX.VALRIBEX.Gui.Wizard.WizardPage();
			this.label6 = new System.Windows.Forms.Label();
			this.warningLabel = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.sortOrderComboBox = new System.Windows.Forms.ComboBox();
			this.sortOrderLabel = new System.Windows.Forms.Label();
			this.deviceSortedList = new GlacialComponents.Controls.GlacialList();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.wizardPage2 = new TELTANEX.VALRIBEX.Gui.Wizard.WizardPage();
			this.label4 = new System.Windows.Forms.Label();
			this.generalFuncDeviceList = new GlacialComponents.Controls.GlacialList();
			this.label5 = new System.Windows.Forms.Label();
			this.wizardPage1 = new TELTANEX.VALRIBEX.Gui.Wizard.WizardPage();
			this.label3 = new System.Windows.Forms.Label();
			this.deviceSelectListView = new GlacialComponents.Controls.GlacialList();
			this.label2 = new System.Windows.Forms.Label();
			this.teltaNexBackground1.SuspendLayout();
			this.wizard.SuspendLayout();
			this.wizardPage3.SuspendLayout();
			this.wizardPage2.SuspendLayout();
			this.wizardPage1.SuspendLayout();
			this.SuspendLayout();
			// 
			// specificFuncDeviceList
			// 
			this.specificFuncDeviceList.AllowColumnResize = true;
			this.specificFuncDeviceList.AllowMultiselect = false;
			this.specificFuncDeviceList.AlternateBackground = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.specificFuncDeviceList.AlternatingColors = true;
			this.specificFuncDeviceList.AutoHeight = true;
			this.specificFuncDeviceList.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.specificFuncDeviceList.BackgroundStretchToFit = true;
			glColumn3.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn3.BoxesChecked = false;
			glColumn3.CheckBoxes = false;
			glColumn3.ImageIndex = -1;
			glColumn3.Name = "address";
			glColumn3.NumericSort = false;
			glColumn3.Text = "ID";
			glColumn3.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn3.Width = 0;
			glColumn11.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn11.BoxesChecked = false;
			glColumn11.CheckBoxes = false;
			glColumn11.ImageIndex = -1;
			glColumn11.Name = "deviceName";
			glColumn11.NumericSort = false;
			glColumn11.Text = "Device Name";
			glColumn11.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn11.Width = 200;
			glColumn4.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn4.BoxesChecked = false;
			glColumn4.CheckBoxes = false;
			glColumn4.ImageIndex = -1;
			glColumn4.Name = "type";
			glColumn4.NumericSort = false;
			glColumn4.Text = "Device Type";
			glColumn4.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn4.Width = 0;
			this.specificFuncDeviceList.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
            glColumn3,
            glColumn11,
            glColumn4});
			this.specificFuncDeviceList.ControlStyle = GlacialComponents.Controls.GLControlStyles.Redmond;
			this.specificFuncDeviceList.FullRowSelect = true;
			this.specificFuncDeviceList.GridColor = System.Drawing.Color.LightGray;
			this.specificFuncDeviceList.GridLines = GlacialComponents.Controls.GLGridLines.None;
			this.specificFuncDeviceList.GridLineStyle = GlacialComponents.Controls.GLGridLineStyles.DashedHorizontal;
			this.specificFuncDeviceList.GridTypes = GlacialComponents.Controls.GLGridTypes.Default;
			this.specificFuncDeviceList.HeaderHeight = 15;
			this.specificFuncDeviceList.HeaderVisible = true;
			this.specificFuncDeviceList.HeaderWordWrap = false;
			this.specificFuncDeviceList.HotColumnTracking = false;
			this.specificFuncDeviceList.HotItemTracking = false;
			this.specificFuncDeviceList.HotTrackingColor = System.Drawing.Color.LightGray;
			this.specificFuncDeviceList.HoverEvents = false;
			this.specificFuncDeviceList.HoverTime = 1;
			this.specificFuncDeviceList.ImageList = null;
			this.specificFuncDeviceList.ItemHeight = 18;
			this.specificFuncDeviceList.ItemWordWrap = false;
			this.specificFuncDeviceList.Location = new System.Drawing.Point(12, 80);
			this.specificFuncDeviceList.Name = "specificFuncDeviceList";
			this.specificFuncDeviceList.Selectable = true;
			this.specificFuncDeviceList.SelectedTextColor = System.Drawing.Color.White;
			this.specificFuncDeviceList.SelectionColor = System.Drawing.Color.DarkBlue;
			this.specificFuncDeviceList.ShowBorder = true;
			this.specificFuncDeviceList.ShowFocusRect = false;
			this.specificFuncDeviceList.Size = new System.Drawing.Size(645, 306);
			this.specificFuncDeviceList.SortType = GlacialComponents.Controls.SortTypes.String;
			this.specificFuncDeviceList.SuperFlatHeaderColor = System.Drawing.Color.White;
			this.specificFuncDeviceList.TabIndex = 1;
			this.specificFuncDeviceList.Text = "glacialList1";
			// 
			// Page2Header
			// 
			this.Page2Header.BackColor = System.Drawing.SystemColors.Control;
			this.Page2Header.CausesValidation = false;
			this.Page2Header.Description = "Description";
			this.Page2Header.Image = ((System.Drawing.Image)(resources.GetObject("Page2Header.Image")));
			this.Page2Header.Location = new System.Drawing.Point(0, 0);
			this.Page2Header.Name = "Page2Header";
			this.Page2Header.Size = new System.Drawing.Size(324, 64);
			this.Page2Header.TabIndex = 0;
			this.Page2Header.Title = "Title";
			// 
			// Page1Header
			// 
			this.Page1Header.BackColor = System.Drawing.SystemColors.Control;
			this.Page1Header.CausesValidation = false;
			this.Page1Header.Description = "Description";
			this.Page1Header.Image = ((System.Drawing.Image)(resources.GetObject("Page1Header.Image")));
			this.Page1Header.Location = new System.Drawing.Point(0, 0);
			this.Page1Header.Name = "Page1Header";
			this.Page1Header.Size = new System.Drawing.Size(324, 64);
			this.Page1Header.TabIndex = 0;
			this.Page1Header.Title = "Title";
			// 
			// teltaNexBackground1
			// 
			this.teltaNexBackground1.Controls.Add(this.wizard);
			this.teltaNexBackground1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.teltaNexBackground1.Location = new System.Drawing.Point(0, 0);
			this.teltaNexBackground1.Name = "teltaNexBackground1";
			this.teltaNexBackground1.Size = new System.Drawing.Size(644, 451);
			this.teltaNexBackground1.TabIndex = 4;
			// 
			// wizard
			// 
			this.wizard.BackColor = System.Drawing.Color.Transparent;
			this.wizard.Controls.Add(this.wizardPage3);
			this.wizard.Controls.Add(this.wizardPage2);
			this.wizard.Controls.Add(this.wizardPage1);
			this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizard.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.wizard.Location = new System.Drawing.Point(0, 0);
			this.wizard.Name = "wizard";
			this.wizard.Pages.AddRange(new TELTANEX.VALRIBEX.Gui.Wizard.WizardPage[] {
            this.wizardPage1,
            this.wizardPage2,
            this.wizardPage3});
			this.wizard.Size = new System.Drawing.Size(644, 451);
			this.wizard.TabIndex = 3;
			this.wizard.CloseFromCancel += new System.ComponentModel.CancelEventHandler(this.WizardCancel);
			this.wizard.WizardHelp += new System.Windows.Forms.HelpEventHandler(this.WizardHelp);
			this.wizard.Load += new System.EventHandler(this.WizardLoad);
			// 
			// _fastMeterCheckBox
			// 
			this._fastMeterCheckBox.AutoSize = true;
			this._fastMeterCheckBox.Location = new System.Drawing.Point(10, 380);
			this._fastMeterCheckBox.Name = "_fastMeterCheckBox";
			this._fastMeterCheckBox.Size = new System.Drawing.Size(118, 17);
			this._fastMeterCheckBox.TabIndex = 1;
			this._fastMeterCheckBox.Text = "Enable Fast Meters";
			// 
			// wizardPage3
			// 
			this.wizardPage3.Controls.Add(this.label6);
			this.wizardPage3.Controls.Add(this.warningLabel);
			this.wizardPage3.Controls.Add(this.label7);
			this.wizardPage3.Controls.Add(this.sortOrderComboBox);
			this.wizardPage3.Controls.Add(this.sortOrderLabel);
			this.wizardPage3.Controls.Add(this.deviceSortedList);
			this.wizardPage3.Controls.Add(this.nameTextBox);
			this.wizardPage3.Controls.Add(this.label1);
			this.wizardPage3.Controls.Add(this._fastMeterCheckBox);
			this.wizardPage3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizardPage3.IsFinishPage = true;
			this.wizardPage3.Location = new System.Drawing.Point(0, 0);
			this.wizardPage3.Name = "wizardPage3";
			this.wizardPage3.Size = new System.Drawing.Size(644, 403);
			this.wizardPage3.TabIndex = 0;
			this.wizardPage3.Visible = false;
			this.wizardPage3.CloseFromBack += new TELTANEX.VALRIBEX.Gui.Wizard.PageEventHandler(this.WizardPage3Back);
			this.wizardPage3.CloseFromNext += new TELTANEX.VALRIBEX.Gui.Wizard.PageEventHandler(this.WizardFinish);
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.label6.Location = new System.Drawing.Point(10, 20);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(622, 47);
			this.label6.TabIndex = 7;
			this.label6.Text = "The Custom Monitor Panel will display all of the devices and selected functions b" +
				"elow on one panel. To modify these functions, go back one page.";
			// 
			// warningLabel
			// 
			this.warningLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.warningLabel.ForeColor = System.Drawing.Color.Red;
			this.warningLabel.Location = new System.Drawing.Point(13, 116);
			this.warningLabel.Name = "warningLabel";
			this.warningLabel.Size = new System.Drawing.Size(619, 13);
			this.warningLabel.TabIndex = 9;
			this.warningLabel.Text = "It is recommended that Custom Monitor Panels have fewer than 50 devices per panel" +
				".";
			this.warningLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.BackColor = System.Drawing.Color.Transparent;
			this.label7.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.label7.Location = new System.Drawing.Point(10, 5);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(159, 13);
			this.label7.TabIndex = 6;
			this.label7.Text = "Panel Name and Sort Order";
			// 
			// sortOrderComboBox
			// 
			this.sortOrderComboBox.BackColor = System.Drawing.Color.WhiteSmoke;
			this.sortOrderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.sortOrderComboBox.Items.AddRange(new object[] {
            "Name",
            "Type",
            "HiQnet Address",
            "Name, Type",
            "Name, HiQnet Address",
            "Name, Type, HiQnet Address",
            "Type, Name",
            "Type, HiQnet Address",
            "Type, Name, HiQnet Address"});
			this.sortOrderComboBox.Location = new System.Drawing.Point(360, 89);
			this.sortOrderComboBox.Name = "sortOrderComboBox";
			this.sortOrderComboBox.Size = new System.Drawing.Size(272, 21);
			this.sortOrderComboBox.TabIndex = 2;
			this.sortOrderComboBox.SelectedIndexChanged += new System.EventHandler(this.SortOrderChanged);
			// 
			// sortOrderLabel
			// 
			this.sortOrderLabel.AutoSize = true;
			this.sortOrderLabel.Location = new System.Drawing.Point(357, 73);
			this.sortOrderLabel.Name = "sortOrderLabel";
			this.sortOrderLabel.Size = new System.Drawing.Size(221, 13);
			this.sortOrderLabel.TabIndex = 6;
			this.sortOrderLabel.Text = "Advanced Sort Order (default is by Address)";
			// 
			// deviceSortedList
			// 
			this.deviceSortedList.AllowColumnResize = true;
			this.deviceSortedList.AllowMultiselect = false;
			this.deviceSortedList.AlternateBackground = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.deviceSortedList.AlternatingColors = true;
			this.deviceSortedList.AutoHeight = true;
			this.deviceSortedList.BackColor = System.Drawing.Color.WhiteSmoke;
			this.deviceSortedList.BackgroundStretchToFit = true;
			glColumn12.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn12.BoxesChecked = false;
			glColumn12.CheckBoxes = true;
			glColumn12.ImageIndex = -1;
			glColumn12.Name = "checkBox";
			glColumn12.NumericSort = false;
			glColumn12.Text = "";
			glColumn12.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn12.Width = 0;
			glColumn10.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn10.BoxesChecked = false;
			glColumn10.CheckBoxes = false;
			glColumn10.ImageIndex = -1;
			glColumn10.Name = "address";
			glColumn10.NumericSort = true;
			glColumn10.Text = "Address";
			glColumn10.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn10.Width = 50;
			glColumn14.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn14.BoxesChecked = false;
			glColumn14.CheckBoxes = false;
			glColumn14.ImageIndex = -1;
			glColumn14.Name = "name";
			glColumn14.NumericSort = false;
			glColumn14.Text = "Device Name";
			glColumn14.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn14.Width = 180;
			glColumn15.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn15.BoxesChecked = false;
			glColumn15.CheckBoxes = false;
			glColumn15.ImageIndex = -1;
			glColumn15.Name = "classType";
			glColumn15.NumericSort = false;
			glColumn15.Text = "Device Type";
			glColumn15.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn15.Width = 180;
			glColumn16.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn16.BoxesChecked = false;
			glColumn16.CheckBoxes = true;
			glColumn16.ImageIndex = -1;
			glColumn16.Name = "inputSignal";
			glColumn16.NumericSort = false;
			glColumn16.Text = "Input Sig";
			glColumn16.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn16.Width = 60;
			glColumn17.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn17.BoxesChecked = false;
			glColumn17.CheckBoxes = true;
			glColumn17.ImageIndex = -1;
			glColumn17.Name = "outputSignal";
			glColumn17.NumericSort = false;
			glColumn17.Text = "Ouput Sig";
			glColumn17.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn17.Width = 60;
			glColumn20.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn20.BoxesChecked = false;
			glColumn20.CheckBoxes = true;
			glColumn20.ImageIndex = -1;
			glColumn20.Name = "mute";
			glColumn20.NumericSort = false;
			glColumn20.Text = "Mute";
			glColumn20.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn20.Width = 0;
			glColumn21.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn21.BoxesChecked = false;
			glColumn21.CheckBoxes = true;
			glColumn21.ImageIndex = -1;
			glColumn21.Name = "online";
			glColumn21.NumericSort = false;
			glColumn21.Text = "Online";
			glColumn21.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn21.Width = 40;
			glColumn22.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn22.BoxesChecked = false;
			glColumn22.CheckBoxes = true;
			glColumn22.ImageIndex = -1;
			glColumn22.Name = "locate";
			glColumn22.NumericSort = false;
			glColumn22.Text = "Locate";
			glColumn22.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn22.Width = 45;
			this.deviceSortedList.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
            glColumn12,
            glColumn10,
            glColumn14,
            glColumn15,
            glColumn16,
            glColumn17,
            glColumn20,
            glColumn21,
            glColumn22});
			this.deviceSortedList.ControlStyle = GlacialComponents.Controls.GLControlStyles.Redmond;
			this.deviceSortedList.FullRowSelect = true;
			this.deviceSortedList.GridColor = System.Drawing.Color.LightGray;
			this.deviceSortedList.GridLines = GlacialComponents.Controls.GLGridLines.None;
			this.deviceSortedList.GridLineStyle = GlacialComponents.Controls.GLGridLineStyles.DashedHorizontal;
			this.deviceSortedList.GridTypes = GlacialComponents.Controls.GLGridTypes.Default;
			this.deviceSortedList.HeaderHeight = 15;
			this.deviceSortedList.HeaderVisible = true;
			this.deviceSortedList.HeaderWordWrap = false;
			this.deviceSortedList.HotColumnTracking = false;
			this.deviceSortedList.HotItemTracking = false;
			this.deviceSortedList.HotTrackingColor = System.Drawing.Color.LightGray;
			this.deviceSortedList.HoverEvents = false;
			this.deviceSortedList.HoverTime = 1;
			this.deviceSortedList.ImageList = null;
			this.deviceSortedList.ItemHeight = 18;
			this.deviceSortedList.ItemWordWrap = false;
			this.deviceSortedList.Location = new System.Drawing.Point(12, 135);
			this.deviceSortedList.Name = "deviceSortedList";
			this.deviceSortedList.Selectable = true;
			this.deviceSortedList.SelectedTextColor = System.Drawing.Color.White;
			this.deviceSortedList.SelectionColor = System.Drawing.Color.DarkBlue;
			this.deviceSortedList.ShowBorder = true;
			this.deviceSortedList.ShowFocusRect = false;
			this.deviceSortedList.Size = new System.Drawing.Size(620, 239);
			this.deviceSortedList.SortType = GlacialComponents.Controls.SortTypes.String;
			this.deviceSortedList.SuperFlatHeaderColor = System.Drawing.Color.White;
			this.deviceSortedList.TabIndex = 0;
			this.deviceSortedList.TabStop = false;
			this.deviceSortedList.Text = "glacialList1";
			// 
			// nameTextBox
			// 
			this.nameTextBox.BackColor = System.Drawing.Color.WhiteSmoke;
			this.nameTextBox.Location = new System.Drawing.Point(11, 89);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new System.Drawing.Size(240, 21);
			this.nameTextBox.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(10, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(102, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Monitor Panel Name";
			// 
			// wizardPage2
			// 
			this.wizardPage2.Controls.Add(this.label4);
			this.wizardPage2.Controls.Add(this.generalFuncDeviceList);
			this.wizardPage2.Controls.Add(this.label5);
			this.wizardPage2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizardPage2.IsFinishPage = false;
			this.wizardPage2.Location = new System.Drawing.Point(0, 0);
			this.wizardPage2.Name = "wizardPage2";
			this.wizardPage2.Size = new System.Drawing.Size(644, 403);
			this.wizardPage2.TabIndex = 0;
			this.wizardPage2.Visible = false;
			this.wizardPage2.CloseFromBack += new TELTANEX.VALRIBEX.Gui.Wizard.PageEventHandler(this.WizardPage2Back);
			this.wizardPage2.CloseFromNext += new TELTANEX.VALRIBEX.Gui.Wizard.PageEventHandler(this.LoadPage3);
			this.wizardPage2.ShowFromNext += new System.EventHandler(this.wizardPage2_ShowFromNext);
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.label4.Location = new System.Drawing.Point(10, 19);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(622, 70);
			this.label4.TabIndex = 7;
			this.label4.Text = "Select from the device functions below that each device is capable of. The device" +
				" functions chosen and the devices selected in Page 1 will be displayed on the cus" +
				"tom panel you will be creating. The next page will allow you to further define t" +
				"he custom panel.";
			// 
			// generalFuncDeviceList
			// 
			this.generalFuncDeviceList.AllowColumnResize = true;
			this.generalFuncDeviceList.AllowMultiselect = false;
			this.generalFuncDeviceList.AlternateBackground = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.generalFuncDeviceList.AlternatingColors = true;
			this.generalFuncDeviceList.AutoHeight = true;
			this.generalFuncDeviceList.BackColor = System.Drawing.Color.WhiteSmoke;
			this.generalFuncDeviceList.BackgroundStretchToFit = true;
			glColumn26.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn26.BoxesChecked = false;
			glColumn26.CheckBoxes = true;
			glColumn26.ImageIndex = -1;
			glColumn26.Name = "checkBox";
			glColumn26.NumericSort = false;
			glColumn26.Text = "";
			glColumn26.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn26.Width = 0;
			glColumn27.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn27.BoxesChecked = false;
			glColumn27.CheckBoxes = false;
			glColumn27.ImageIndex = -1;
			glColumn27.Name = "address";
			glColumn27.NumericSort = false;
			glColumn27.Text = "Address";
			glColumn27.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn27.Width = 0;
			glColumn18.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn18.BoxesChecked = false;
			glColumn18.CheckBoxes = false;
			glColumn18.ImageIndex = -1;
			glColumn18.Name = "name";
			glColumn18.NumericSort = false;
			glColumn18.Text = "Device Name";
			glColumn18.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn18.Width = 180;
			glColumn13.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn13.BoxesChecked = false;
			glColumn13.CheckBoxes = false;
			glColumn13.ImageIndex = -1;
			glColumn13.Name = "classType";
			glColumn13.NumericSort = false;
			glColumn13.Text = "Device Type";
			glColumn13.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn13.Width = 180;
			glColumn1.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn1.BoxesChecked = false;
			glColumn1.CheckBoxes = true;
			glColumn1.ImageIndex = -1;
			glColumn1.Name = "inputSignal";
			glColumn1.NumericSort = false;
			glColumn1.Text = "Input Sig";
			glColumn1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn1.Width = 65;
			glColumn2.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn2.BoxesChecked = false;
			glColumn2.CheckBoxes = true;
			glColumn2.ImageIndex = -1;
			glColumn2.Name = "outputSignal";
			glColumn2.NumericSort = false;
			glColumn2.Text = "Output Sig";
			glColumn2.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn2.Width = 65;
			glColumn19.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn19.BoxesChecked = false;
			glColumn19.CheckBoxes = true;
			glColumn19.ImageIndex = -1;
			glColumn19.Name = "mute";
			glColumn19.NumericSort = false;
			glColumn19.Text = "Mute";
			glColumn19.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn19.Width = 0;
			glColumn6.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn6.BoxesChecked = false;
			glColumn6.CheckBoxes = true;
			glColumn6.ImageIndex = -1;
			glColumn6.Name = "online";
			glColumn6.NumericSort = false;
			glColumn6.Text = "Online";
			glColumn6.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn6.Width = 65;
			glColumn7.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn7.BoxesChecked = false;
			glColumn7.CheckBoxes = true;
			glColumn7.ImageIndex = -1;
			glColumn7.Name = "locate";
			glColumn7.NumericSort = false;
			glColumn7.Text = "Locate";
			glColumn7.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn7.Width = 65;
			this.generalFuncDeviceList.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
            glColumn26,
            glColumn27,
            glColumn18,
            glColumn13,
            glColumn1,
            glColumn2,
            glColumn19,
            glColumn6,
            glColumn7});
			this.generalFuncDeviceList.ControlStyle = GlacialComponents.Controls.GLControlStyles.Redmond;
			this.generalFuncDeviceList.FullRowSelect = true;
			this.generalFuncDeviceList.GridColor = System.Drawing.Color.LightGray;
			this.generalFuncDeviceList.GridLines = GlacialComponents.Controls.GLGridLines.None;
			this.generalFuncDeviceList.GridLineStyle = GlacialComponents.Controls.GLGridLineStyles.DashedHorizontal;
			this.generalFuncDeviceList.GridTypes = GlacialComponents.Controls.GLGridTypes.Default;
			this.generalFuncDeviceList.HeaderHeight = 15;
			this.generalFuncDeviceList.HeaderVisible = true;
			this.generalFuncDeviceList.HeaderWordWrap = false;
			this.generalFuncDeviceList.HotColumnTracking = false;
			this.generalFuncDeviceList.HotItemTracking = false;
			this.generalFuncDeviceList.HotTrackingColor = System.Drawing.Color.LightGray;
			this.generalFuncDeviceList.HoverEvents = false;
			this.generalFuncDeviceList.HoverTime = 1;
			this.generalFuncDeviceList.ImageList = null;
			this.generalFuncDeviceList.ItemHeight = 18;
			this.generalFuncDeviceList.ItemWordWrap = false;
			this.generalFuncDeviceList.Location = new System.Drawing.Point(10, 92);
			this.generalFuncDeviceList.Name = "generalFuncDeviceList";
			this.generalFuncDeviceList.Selectable = true;
			this.generalFuncDeviceList.SelectedTextColor = System.Drawing.Color.White;
			this.generalFuncDeviceList.SelectionColor = System.Drawing.Color.DarkBlue;
			this.generalFuncDeviceList.ShowBorder = true;
			this.generalFuncDeviceList.ShowFocusRect = true;
			this.generalFuncDeviceList.Size = new System.Drawing.Size(622, 306);
			this.generalFuncDeviceList.SortType = GlacialComponents.Controls.SortTypes.String;
			this.generalFuncDeviceList.SuperFlatHeaderColor = System.Drawing.SystemColors.Window;
			this.generalFuncDeviceList.TabIndex = 0;
			this.generalFuncDeviceList.TabStop = false;
			this.generalFuncDeviceList.Text = "glacialList1";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.label5.Location = new System.Drawing.Point(10, 5);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(110, 13);
			this.label5.TabIndex = 6;
			this.label5.Text = "Function Selection";
			// 
			// wizardPage1
			// 
			this.wizardPage1.Controls.Add(this.label3);
			this.wizardPage1.Controls.Add(this.deviceSelectListView);
			this.wizardPage1.Controls.Add(this.label2);
			this.wizardPage1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizardPage1.IsFinishPage = false;
			this.wizardPage1.Location = new System.Drawing.Point(0, 0);
			this.wizardPage1.Name = "wizardPage1";
			this.wizardPage1.Size = new System.Drawing.Size(644, 403);
			this.wizardPage1.TabIndex = 0;
			this.wizardPage1.CloseFromNext += new TELTANEX.VALRIBEX.Gui.Wizard.PageEventHandler(this.LoadPage2Event);
			this.wizardPage1.ShowFromBack += new System.EventHandler(this.wizardPage1_ShowFromBack);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.label3.Location = new System.Drawing.Point(10, 23);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(377, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "Select from the list below the devices that will be in the Custom Monitor Panel";
			// 
			// deviceSelectListView
			// 
			this.deviceSelectListView.AllowColumnResize = true;
			this.deviceSelectListView.AllowMultiselect = false;
			this.deviceSelectListView.AlternateBackground = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.deviceSelectListView.AlternatingColors = true;
			this.deviceSelectListView.AutoHeight = true;
			this.deviceSelectListView.BackColor = System.Drawing.Color.WhiteSmoke;
			this.deviceSelectListView.BackgroundStretchToFit = true;
			glColumn23.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn23.BoxesChecked = false;
			glColumn23.CheckBoxes = true;
			glColumn23.ImageIndex = -1;
			glColumn23.Name = "checkBox";
			glColumn23.NumericSort = false;
			glColumn23.Text = "";
			glColumn23.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn23.Width = 25;
			glColumn24.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn24.BoxesChecked = false;
			glColumn24.CheckBoxes = false;
			glColumn24.ImageIndex = -1;
			glColumn24.Name = "address";
			glColumn24.NumericSort = true;
			glColumn24.Text = "Address";
			glColumn24.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn24.Width = 60;
			glColumn25.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn25.BoxesChecked = false;
			glColumn25.CheckBoxes = false;
			glColumn25.ImageIndex = -1;
			glColumn25.Name = "deviceName";
			glColumn25.NumericSort = false;
			glColumn25.Text = "Device Name";
			glColumn25.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn25.Width = 235;
			glColumn8.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn8.BoxesChecked = false;
			glColumn8.CheckBoxes = false;
			glColumn8.ImageIndex = -1;
			glColumn8.Name = "type";
			glColumn8.NumericSort = false;
			glColumn8.Text = "Device Type";
			glColumn8.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn8.Width = 238;
			this.deviceSelectListView.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
            glColumn23,
            glColumn24,
            glColumn25,
            glColumn8});
			this.deviceSelectListView.ControlStyle = GlacialComponents.Controls.GLControlStyles.Redmond;
			this.deviceSelectListView.FullRowSelect = true;
			this.deviceSelectListView.GridColor = System.Drawing.Color.LightGray;
			this.deviceSelectListView.GridLines = GlacialComponents.Controls.GLGridLines.None;
			this.deviceSelectListView.GridLineStyle = GlacialComponents.Controls.GLGridLineStyles.DashedHorizontal;
			this.deviceSelectListView.GridTypes = GlacialComponents.Controls.GLGridTypes.Default;
			this.deviceSelectListView.HeaderHeight = 15;
			this.deviceSelectListView.HeaderVisible = true;
			this.deviceSelectListView.HeaderWordWrap = false;
			this.deviceSelectListView.HotColumnTracking = false;
			this.deviceSelectListView.HotItemTracking = false;
			this.deviceSelectListView.HotTrackingColor = System.Drawing.Color.LightGray;
			this.deviceSelectListView.HoverEvents = false;
			this.deviceSelectListView.HoverTime = 1;
			this.deviceSelectListView.ImageList = null;
			this.deviceSelectListView.ItemHeight = 18;
			this.deviceSelectListView.ItemWordWrap = false;
			this.deviceSelectListView.Location = new System.Drawing.Point(41, 52);
			this.deviceSelectListView.Name = "deviceSelectListView";
			this.deviceSelectListView.Selectable = true;
			this.deviceSelectListView.SelectedTextColor = System.Drawing.Color.White;
			this.deviceSelectListView.SelectionColor = System.Drawing.Color.DarkBlue;
			this.deviceSelectListView.ShowBorder = true;
			this.deviceSelectListView.ShowFocusRect = false;
			this.deviceSelectListView.Size = new System.Drawing.Size(562, 333);
			this.deviceSelectListView.SortType = GlacialComponents.Controls.SortTypes.String;
			this.deviceSelectListView.SuperFlatHeaderColor = System.Drawing.Color.White;
			this.deviceSelectListView.TabIndex = 0;
			this.deviceSelectListView.TabStop = false;
			this.deviceSelectListView.Text = "glacialList1";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.label2.Location = new System.Drawing.Point(10, 5);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Device Selection";
			// 
			// CustomMonitorWizard
			// 
			this.ClientSize = new System.Drawing.Size(644, 451);
			this.Controls.Add(this.teltaNexBackground1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomMonitorWizard";
			this.Text = "Custom Monitor Wizard";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.CustomMonitorWizard_HelpRequested);
			this.teltaNexBackground1.ResumeLayout(false);
			this.wizard.ResumeLayout(false);
			this.wizard.PerformLayout();
			this.wizardPage3.ResumeLayout(false);
			this.wizardPage3.PerformLayout();
			this.wizardPage2.ResumeLayout(false);
			this.wizardPage2.PerformLayout();
			this.wizardPage1.ResumeLayout(false);
			this.wizardPage1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		#endregion
	}
}
