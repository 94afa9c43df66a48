/*
 * A user control for editing the read and write rights of device parameters for four roles, shown
 * as eight check boxes. InitializeControl copies the device list and fills _groupPrivileges with
 * editable TreeNodeSV entries keyed by packed parameter address. The same dictionary instance is
 * handed to the embedded explorer. The explorer raises device, object and parameter selection
 * events, and their handlers load the boxes from that table. Box clicks turn the boxes into one
 * rights byte and write it into the selected table entries. Apply or SetSVPrivileges then copies
 * changed entries onto the live device parameters, and the SharedStateVariableData getter reads
 * them back; ConfigSession must be set before any object is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.AccessControl;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// UI for editing the state variable access rights of the devices to manage.
    /// </summary>
    public class ManageDeviceAdvancedControl : UserControl
    {
      /// <summary>
      /// Wraps a device node so the drop-down list can show it and give it back on selection.
      /// </summary>
      protected class ComboBoxNodeItem
      {
        public ComboBoxNodeItem(Node n)
        {
          this.node = n;
        }

        public override string ToString()
        {
          // A node at address 12 named Main shows as "12 : Main".
          return string.Format("{0} : {1}", node.Address.ToString(), node.Name);
        }

        public Node DeviceNode
        {
          get { return this.node; }
        }

        private Node node;
      };

        /// <summary>
        /// Hidden keeps the designer from writing this property into InitializeComponent. Keys are
        /// packed parameter addresses and values are the eight rights bits; the getter needs
        /// InitializeControl or the setter to have run first, since it walks _groupPrivileges.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
      public Dictionary<ulong, uint> SharedStateVariableData
      {
        // Returns only entries whose HasChanged flag is set, so an unedited table reads back empty
        // even when entries were handed in.
        get
        {
          Dictionary<ulong, uint> tempList = new Dictionary<ulong, uint>();

          foreach (KeyValuePair<ulong, TreeNodeSV> kvp in _groupPrivileges)
          {
            TreeNodeSV tv = kvp.Value;

            if (tv.HasChanged)
            {
              tempList.Add(kvp.Key, (uint)tv.AccessRightsHelper);
            }
          }
          return tempList;
        }
        // Rebuilds the table from scratch; keys that do not resolve to a parameter on a known
        // device are dropped. Only the low byte of each value is kept by the cast to byte.
        set
        {
          // A fresh dictionary replaces the old one, so the explorer must be handed the new
          // instance at the end or it would keep showing the old table.
          _groupPrivileges = new Dictionary<ulong, TreeNodeSV>();
          StateVariable curSv;

          foreach (KeyValuePair<ulong, uint> kvp in value)
          {
            // The key is unpacked into a parameter address and looked up on the live devices, so
            // entries for devices that are not loaded are lost.
            curSv = GetRealSVFromAddress(new SVAddress(kvp.Key));

            if (curSv != null)
            {
              TreeNodeSV tNodeSv = new TreeNodeSV(curSv);
              tNodeSv.AccessRightsHelper = (byte)kvp.Value;
              _groupPrivileges.Add(kvp.Key, tNodeSv);
            }
          }
          _embeddedSystemExplorer.SharedStateVariableData = _groupPrivileges;
          // A freshly loaded table has no edits yet, so Apply is hidden until the caller shows it
          // again.
          _applyButton.Visible = false;
        }
      }

      /// <summary>
      /// Handles a parameter picked in the explorer. The boxes show the rights of the table entry,
      /// not of the live parameter. When the address has no table entry, the label and boxes keep
      /// whatever the previous selection left.
      /// </summary>
      private void StateVariableSelection(SVAddress svAddress)
      {
        if (svAddress == null)
        {
          return;
        }
        // Stored before the lookup for the same reason as in ObjectSelection.
        _currSelectedAddress = svAddress;
        StateVariable sv = GetSVFromAddress(svAddress);
        if (sv == null)
        {
          return;
        }

        lSvName.Text = sv.Name;

        // All boxes are enabled first; the next two calls set their states and then disable each
        // write box whose read box is clear, so this order matters.
        EnabledCheckBoxes(true);
        this.SetCheckboxesFromSV(sv);
        UpdateCheckboxesEnabledState();
      }

      /// <summary>
      /// The selection address is stored before the lookup, so a box click still targets this
      /// address even when the object is not found.
      /// </summary>
      private void ObjectSelection(IQNetAddress objAddress)
      {
        if (objAddress == null)
        {
          return;
        }
        _currSelectedAddress = objAddress;
        Object obj = this.GetObjectFromAddress(objAddress);
        if (obj == null)
        {
          return;
        }

        lSvName.Text = obj.Name;

        // Only table entries set the boxes, so an object with no parameter in the table leaves the
        // previous selection's box states in place.
        this.EnabledCheckBoxes(true);
        this.UpdateCheckboxes(obj);
        this.UpdateCheckboxesEnabledState();
        // Role labels for an object come from the session, replacing the node manager names set
        // when the device was chosen.
        this.SetAllRoleLabels(objAddress.node);
      }

      /// <summary>
      /// The device address is stored boxed as a ushort. Neither cast in AccessRightsCheckBoxClick
      /// matches it, so a click with only a device selected changes nothing; the boxes are also
      /// disabled here.
      /// </summary>
      private void DeviceSelection(ushort deviceAddress)
      {
        _currSelectedAddress = deviceAddress;

        this.ClearSelectedSv();
      }

      /// <summary>
      /// Optional host whose IsDirty flag is raised on every box edit.
      /// </summary>
      private ISimpleApplication _iSimpleApp = null;
      public ISimpleApplication ISimpleApp
      {
        set { _iSimpleApp = value; }
        get { return _iSimpleApp; }
      }

      /// <summary>
      /// The explorer seen through its selection events, kept so Dispose can unhook the same
      /// handlers.
      /// </summary>
      ISystemExplorerSelection _selectionInterface;
      AccessControlSystemExplorer _embeddedSystemExplorer;

      public ManageDeviceAdvancedControl()
      {

        InitializeComponent();

        // The explorer is created in InitializeComponent, so the handlers can only be attached
        // after that call.
        _selectionInterface = (ISystemExplorerSelection)_embeddedSystemExplorer;

        if (_selectionInterface != null)
        {
          _selectionInterface.DeviceSelection += new DeviceSelectionHandler(DeviceSelection);
          _selectionInterface.ObjectSelection += new ObjectSelectionHandler(ObjectSelection);
          _selectionInterface.StateVariableSelection += new StateVariableSelectionHandler(StateVariableSelection);
        }

        if (DeskTopCollection.Instance != null)
        {
          // The shared sort preferences are read only when the desktop collection exists;
          // otherwise the field stays null.
          this._sortPreferences = (SortedPreferences)DeskTopCollection.Instance["SortedPreferences"];
        }
      }

      /// <summary>
      /// Handlers are removed from the explorer before it is disposed.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
        // Handlers are removed here with new delegates; this works because delegates compare equal
        // when target and method match.
        if (disposing)
        {
          _iSimpleApp = null;

          this._cbDeviceList.SelectedIndexChanged -= new EventHandler(this._cbDeviceList_SelectedIndexChanged);

          if (components != null)
          {
            components.Dispose();
          }

          if (_selectionInterface != null)
          {
            _selectionInterface.DeviceSelection -= new DeviceSelectionHandler(DeviceSelection);
            _selectionInterface.ObjectSelection -= new ObjectSelectionHandler(ObjectSelection);
            _selectionInterface.StateVariableSelection -= new StateVariableSelectionHandler(StateVariableSelection);
          }

          if (_embeddedSystemExplorer != null)
          {
            _embeddedSystemExplorer.Dispose();
            _embeddedSystemExplorer = null;
          }
        }
        base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Label lSvName;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.Label label5;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label label6;
      private System.Windows.Forms.Label label7;
      private System.Windows.Forms.Label label8;
      private System.Windows.Forms.CheckBox cb2;
      private System.Windows.Forms.CheckBox cb4;
      private System.Windows.Forms.CheckBox cb7;
      private System.Windows.Forms.CheckBox cb8;
      private System.Windows.Forms.CheckBox cb1;
      private System.Windows.Forms.CheckBox cb6;
      private System.Windows.Forms.CheckBox cb3;
      private System.Windows.Forms.CheckBox cb5;

      private Label lR1;
      private Label lR2;
      private Label lR3;
      private Label lR4;

      /// <summary>
      /// Private copy of the devices given to InitializeControl; InitComboBox builds the drop-down
      /// list from it.
      /// </summary>
      private List<Node> _nodesToManage;
      private System.Windows.Forms.ImageList imageList;
      private System.Windows.Forms.ComboBox _cbDeviceList;
      private GroupBox groupBox2;
      private GroupBox groupBox1;

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageDeviceAdvancedControl));
        SortedPreferences sortedPreferences1 = new SortedPreferences();
        this.lR4 = new System.Windows.Forms.Label();
        this.lR3 = new System.Windows.Forms.Label();
        this.lR2 = new System.Windows.Forms.Label();
        this.lR1 = new System.Windows.Forms.Label();
        this.label8 = new System.Windows.Forms.Label();
        this.label7 = new System.Windows.Forms.Label();
        this.label6 = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.label5 = new System.Windows.Forms.Label();
        this.label4 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.label1 = new System.Windows.Forms.Label();
        this.cb2 = new System.Windows.Forms.CheckBox();
        this.cb4 = new System.Windows.Forms.CheckBox();
        this.cb7 = new System.Windows.Forms.CheckBox();
        this.cb8 = new System.Windows.Forms.CheckBox();
        this.cb1 = new System.Windows.Forms.CheckBox();
        this.cb6 = new System.Windows.Forms.CheckBox();
        this.cb3 = new System.Windows.Forms.CheckBox();
        this.cb5 = new System.Windows.Forms.CheckBox();
        this.lSvName = new System.Windows.Forms.Label();
        this.imageList = new System.Windows.Forms.ImageList(this.components);
        this._cbDeviceList = new System.Windows.Forms.ComboBox();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this._embeddedSystemExplorer = new TELTANEX.VALRIBEX.Components.AccessControl.AccessControlSystemExplorer();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this._applyButton = new System.Windows.Forms.Button();
        this.groupBox2.SuspendLayout();
        this.groupBox1.SuspendLayout();
        this.SuspendLayout();
        // 
        // lR4
        // 
        this.lR4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lR4.Location = new System.Drawing.Point(401, 13);
        this.lR4.Name = "lR4";
        this.lR4.Size = new System.Drawing.Size(88, 32);
        this.lR4.TabIndex = 27;
        this.lR4.Text = "Set 4";
        this.lR4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // lR3
        // 
        this.lR3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lR3.Location = new System.Drawing.Point(312, 13);
        this.lR3.Name = "lR3";
        this.lR3.Size = new System.Drawing.Size(88, 32);
        this.lR3.TabIndex = 26;
        this.lR3.Text = "Set 3";
        this.lR3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // lR2
        // 
        this.lR2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lR2.Location = new System.Drawing.Point(224, 13);
        this.lR2.Name = "lR2";
        this.lR2.Size = new System.Drawing.Size(88, 32);
        this.lR2.TabIndex = 25;
        this.lR2.Text = "Set 2";
        this.lR2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // lR1
        // 
        this.lR1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lR1.Location = new System.Drawing.Point(137, 13);
        this.lR1.Name = "lR1";
        this.lR1.Size = new System.Drawing.Size(88, 32);
        this.lR1.TabIndex = 24;
        this.lR1.Text = "Set 1";
        this.lR1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // label8
        // 
        this.label8.Location = new System.Drawing.Point(445, 48);
        this.label8.Name = "label8";
        this.label8.Size = new System.Drawing.Size(16, 16);
        this.label8.TabIndex = 23;
        this.label8.Text = "W";
        // 
        // label7
        // 
        this.label7.Location = new System.Drawing.Point(357, 48);
        this.label7.Name = "label7";
        this.label7.Size = new System.Drawing.Size(16, 16);
        this.label7.TabIndex = 22;
        this.label7.Text = "W";
        // 
        // label6
        // 
        this.label6.Location = new System.Drawing.Point(269, 48);
        this.label6.Name = "label6";
        this.label6.Size = new System.Drawing.Size(16, 16);
        this.label6.TabIndex = 21;
        this.label6.Text = "W";
        // 
        // label2
        // 
        this.label2.Location = new System.Drawing.Point(181, 48);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(16, 16);
        this.label2.TabIndex = 20;
        this.label2.Text = "W";
        // 
        // label5
        // 
        this.label5.Location = new System.Drawing.Point(429, 48);
        this.label5.Name = "label5";
        this.label5.Size = new System.Drawing.Size(16, 16);
        this.label5.TabIndex = 19;
        this.label5.Text = "R";
        // 
        // label4
        // 
        this.label4.Location = new System.Drawing.Point(341, 48);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(16, 16);
        this.label4.TabIndex = 18;
        this.label4.Text = "R";
        // 
        // label3
        // 
        this.label3.Location = new System.Drawing.Point(253, 48);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(16, 16);
        this.label3.TabIndex = 17;
        this.label3.Text = "R";
        // 
        // label1
        // 
        this.label1.Location = new System.Drawing.Point(165, 48);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(16, 16);
        this.label1.TabIndex = 15;
        this.label1.Text = "R";
        // 
        // cb2
        // 
        this.cb2.Enabled = false;
        this.cb2.Location = new System.Drawing.Point(182, 64);
        this.cb2.Name = "cb2";
        this.cb2.Size = new System.Drawing.Size(16, 16);
        this.cb2.TabIndex = 6;
        this.cb2.Click += new System.EventHandler(this.AccessRightsCheckBoxClick);
        // 
        // cb4
        // 
        this.cb4.Enabled = false;
        this.cb4.Location = new System.Drawing.Point(270, 64);
        this.cb4.Name = "cb4";
        this.cb4.Size = new System.Drawing.Size(16, 16);
        this.cb4.TabIndex = 8;
        this.cb4.Click += new System.EventHandler(this.AccessRightsCheckBoxClick);
        // 
        // cb7
        // 
        this.cb7.Enabled = false;
        this.cb7.Location = new System.Drawing.Point(430, 64);
        this.cb7.Name = "cb7";
        this.cb7.Size = new System.Drawing.Size(16, 16);
        this.cb7.TabIndex = 11;
        this.cb7.Click += new System.EventHandler(this.AccessRightsCheckBoxClick);
        // 
        // cb8
        // 
        this.cb8.Enabled = false;
        this.cb8.Location = new System.Drawing.Point(446, 64);
        this.cb8.Name = "cb8";
        this.cb8.Size = new System.Drawing.Size(16, 16);
        this.cb8.TabIndex = 12;
        this.cb8.Click += new System.EventHandler(this.AccessRightsCheckBoxClick);
        // 
        // cb1
        // 
        this.cb1.Enabled = false;
        this.cb1.Location = new System.Drawing.Point(166, 64);
        this.cb1.Name = "cb1";
        this.cb1.Size = new System.Drawing.Size(16, 16);
        this.cb1.TabIndex = 5;
        this.cb1.Click += new System.EventHandler(this.AccessRightsCheckBoxClick);
        // 
        // cb6
        // 
        this.cb6.Enabled = false;
        this.cb6.Location = new System.Drawing.Point(358, 64);
        this.cb6.Name = "cb6";
        this.cb6.Size = new System.Drawing.Size(16, 16);
        this.cb6.TabIndex = 10;
        this.cb6.Click += new System.EventHandler(this.AccessRightsCheckBoxClick);
        // 
        // cb3
        // 
        this.cb3.Enabled = false;
        this.cb3.Location = new System.Drawing.Point(254, 64);
        this.cb3.Name = "cb3";
        this.cb3.Size = new System.Drawing.Size(16, 16);
        this.cb3.TabIndex = 7;
        this.cb3.Click += new System.EventHandler(this.AccessRightsCheckBoxClick);
        // 
        // cb5
        // 
        this.cb5.Enabled = false;
        this.cb5.Location = new System.Drawing.Point(342, 64);
        this.cb5.Name = "cb5";
        this.cb5.Size = new System.Drawing.Size(16, 16);
        this.cb5.TabIndex = 9;
        this.cb5.Click += new System.EventHandler(this.AccessRightsCheckBoxClick);
        // 
        // lSvName
        // 
        this.lSvName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lSvName.Location = new System.Drawing.Point(13, 47);
        this.lSvName.Name = "lSvName";
        this.lSvName.Size = new System.Drawing.Size(136, 49);
        this.lSvName.TabIndex = 0;
        this.lSvName.Text = "Device or Parameter:";
        this.lSvName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // imageList
        // 
        this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
        this.imageList.TransparentColor = System.Drawing.Color.Transparent;
        this.imageList.Images.SetKeyName(0, "");
        this.imageList.Images.SetKeyName(1, "");
        this.imageList.Images.SetKeyName(2, "");
        this.imageList.Images.SetKeyName(3, "");
        this.imageList.Images.SetKeyName(4, "");
        this.imageList.Images.SetKeyName(5, "");
        this.imageList.Images.SetKeyName(6, "");
        this.imageList.Images.SetKeyName(7, "");
        this.imageList.Images.SetKeyName(8, "");
        this.imageList.Images.SetKeyName(9, "");
        this.imageList.Images.SetKeyName(10, "");
        this.imageList.Images.SetKeyName(11, "");
        this.imageList.Images.SetKeyName(12, "");
        this.imageList.Images.SetKeyName(13, "");
        this.imageList.Images.SetKeyName(14, "");
        this.imageList.Images.SetKeyName(15, "");
        this.imageList.Images.SetKeyName(16, "");
        this.imageList.Images.SetKeyName(17, "");
        this.imageList.Images.SetKeyName(18, "");
        this.imageList.Images.SetKeyName(19, "");
        this.imageList.Images.SetKeyName(20, "");
        this.imageList.Images.SetKeyName(21, "");
        this.imageList.Images.SetKeyName(22, "");
        this.imageList.Images.SetKeyName(23, "");
        this.imageList.Images.SetKeyName(24, "");
        this.imageList.Images.SetKeyName(25, "");
        this.imageList.Images.SetKeyName(26, "");
        this.imageList.Images.SetKeyName(27, "");
        this.imageList.Images.SetKeyName(28, "folder_16.gif");
        // 
        // _cbDeviceList
        // 
        this._cbDeviceList.BackColor = System.Drawing.Color.WhiteSmoke;
        this._cbDeviceList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._cbDeviceList.FormattingEnabled = true;
        this._cbDeviceList.Location = new System.Drawing.Point(152, 15);
        this._cbDeviceList.Name = "_cbDeviceList";
        this._cbDeviceList.Size = new System.Drawing.Size(248, 21);
        this._cbDeviceList.TabIndex = 26;
        this._cbDeviceList.SelectedIndexChanged += new System.EventHandler(this._cbDeviceList_SelectedIndexChanged);
        // 
        // groupBox2
        // 
        this.groupBox2.BackColor = System.Drawing.Color.Transparent;
        this.groupBox2.Controls.Add(this._cbDeviceList);
        this.groupBox2.Controls.Add(this._embeddedSystemExplorer);
        this.groupBox2.ForeColor = System.Drawing.Color.WhiteSmoke;
        this.groupBox2.Location = new System.Drawing.Point(16, 2);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new System.Drawing.Size(515, 347);
        this.groupBox2.TabIndex = 28;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = "Select a Device to Modify";
        // 
        // _embeddedSystemExplorer
        // 
        this._embeddedSystemExplorer.AllowDrop = true;
        this._embeddedSystemExplorer.BackColor = System.Drawing.Color.WhiteSmoke;
        this._embeddedSystemExplorer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this._embeddedSystemExplorer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this._embeddedSystemExplorer.ForeColor = System.Drawing.SystemColors.ControlText;
        this._embeddedSystemExplorer.IHostForm = null;
        this._embeddedSystemExplorer.Location = new System.Drawing.Point(16, 42);
        this._embeddedSystemExplorer.Name = "_embeddedSystemExplorer";
        this._embeddedSystemExplorer.Preferences = sortedPreferences1;
        this._embeddedSystemExplorer.SharedStateVariableData = null;
        this._embeddedSystemExplorer.Size = new System.Drawing.Size(482, 298);
        this._embeddedSystemExplorer.TabIndex = 2;
        // 
        // groupBox1
        // 
        this.groupBox1.BackColor = System.Drawing.Color.Transparent;
        this.groupBox1.Controls.Add(this._applyButton);
        this.groupBox1.Controls.Add(this.lR4);
        this.groupBox1.Controls.Add(this.lSvName);
        this.groupBox1.Controls.Add(this.lR3);
        this.groupBox1.Controls.Add(this.cb5);
        this.groupBox1.Controls.Add(this.lR2);
        this.groupBox1.Controls.Add(this.cb3);
        this.groupBox1.Controls.Add(this.lR1);
        this.groupBox1.Controls.Add(this.cb6);
        this.groupBox1.Controls.Add(this.label8);
        this.groupBox1.Controls.Add(this.cb1);
        this.groupBox1.Controls.Add(this.label7);
        this.groupBox1.Controls.Add(this.cb8);
        this.groupBox1.Controls.Add(this.label6);
        this.groupBox1.Controls.Add(this.cb7);
        this.groupBox1.Controls.Add(this.label2);
        this.groupBox1.Controls.Add(this.cb4);
        this.groupBox1.Controls.Add(this.label5);
        this.groupBox1.Controls.Add(this.cb2);
        this.groupBox1.Controls.Add(this.label4);
        this.groupBox1.Controls.Add(this.label1);
        this.groupBox1.Controls.Add(this.label3);
        this.groupBox1.ForeColor = System.Drawing.Color.WhiteSmoke;
        this.groupBox1.Location = new System.Drawing.Point(16, 355);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(515, 122);
        this.groupBox1.TabIndex = 27;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "Permissions";
        // 
        // _applyButton
        // 
        this._applyButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
        this._applyButton.Location = new System.Drawing.Point(220, 93);
        this._applyButton.Name = "_applyButton";
        this._applyButton.Size = new System.Drawing.Size(75, 23);
        this._applyButton.TabIndex = 0;
        this._applyButton.Text = "Apply";
        this._applyButton.UseVisualStyleBackColor = false;
        this._applyButton.Click += new System.EventHandler(this._applyButton_Click);
        // 
        // ManageDeviceAdvancedControl
        // 
        this.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
        this.Controls.Add(this.groupBox2);
        this.Controls.Add(this.groupBox1);
        this.ForeColor = System.Drawing.Color.WhiteSmoke;
        this.Name = "ManageDeviceAdvancedControl";
        this.Size = new System.Drawing.Size(551, 532);
        this.groupBox2.ResumeLayout(false);
        this.groupBox1.ResumeLayout(false);
        this.ResumeLayout(false);

      }
      #endregion

      #region interfaces

      /// <summary>
      /// Write-only; SetAllRoleLabels reads device roles from this session.
      /// </summary>
      public TELTANEX.VALRIBEX.AccessControl.SASession ConfigSession
      {
        set { _configSession = value; }
      }
        #endregion

      /// <summary>
      /// Wizard mode hides Apply, so changes stay in the group table until the caller reads or
      /// applies them.
      /// </summary>
      public bool SimpleACWizard
      {
        set 
        {
          // Setting false does not show Apply again; only the true case touches the button.
          _simpleWizarMode = value;
          if (_simpleWizarMode)
          {
            _applyButton.Visible = false;
          }
        }
        get 
        {
          return _simpleWizarMode;
        }
      }

      #region Public Functions

      /// <summary>
      /// The list is copied, so later changes to the caller's list do not affect the panel. A null
      /// table starts an empty one that the explorer shares by reference.
      /// </summary>
      public void InitializeControl(List<Node> nodeList, Dictionary<ulong,uint> rolePrivileges )
      {
          // AddRange throws on a null list, so a device list is required even when empty.
          _nodesToManage = new List<Node>();
          _nodesToManage.AddRange(nodeList);

          if (rolePrivileges != null)
          {
            SharedStateVariableData = rolePrivileges;  // implicit construction of tnSvs
          }
          else
          {
            _groupPrivileges = new Dictionary<ulong, TreeNodeSV>();
            _embeddedSystemExplorer.SharedStateVariableData = _groupPrivileges;
          }
          
          // The list is rebuilt from the copy, keeping only devices that pass the filter in
          // InitComboBox.
          InitComboBox();

          // Setting SelectedIndex raises the selection handler, which adds the first device again
          // and sets the role names; the boxes are cleared first so no stale state shows.
          if (_cbDeviceList.Items.Count > 0)
          {
            ComboBoxNodeItem node = _cbDeviceList.Items[0] as ComboBoxNodeItem;
            if (node != null)
            {
              _embeddedSystemExplorer.AddNode(node.DeviceNode);
            }

            this.lSvName.Text = "";
            this.EnabledCheckBoxes(false);
            this.ClearAllCheckBoxes();
            this._cbDeviceList.SelectedIndex = 0;
          }

          // With no eligible device the list is disabled, the explorer gets no device, and the
          // boxes keep their designer state.
          if (_cbDeviceList.Items.Count < 1)
          {
            _cbDeviceList.Enabled = false;
          }
      }

      /// <summary>
      /// Writes changed entries onto the device parameters and raises a change notice for each;
      /// entries not marked changed or not found on a device are skipped.
      /// </summary>
      public void SetSVPrivileges(Dictionary<ulong, TreeNodeSV> grpPrivileges)
      {
        // A null table does nothing.
        if (grpPrivileges != null)
        {
          SVAddress svAddress;
          StateVariable curSV;
          foreach (KeyValuePair<ulong, TreeNodeSV> kvPair in grpPrivileges)
          {
            svAddress = new SVAddress(kvPair.Key);
            // Unchanged entries are skipped, so rights that were only loaded are never written
            // back to the devices.
            if (kvPair.Value.HasChanged)
            {
              curSV = this.GetRealSVFromAddress(svAddress);
              if (curSV != null)
              {
                // The live parameter receives the edited rights and raises a change notification,
                // whereas box clicks raise only an app notification on the table copy.
                curSV.AccessRights = kvPair.Value.AccessRightsHelper;
                curSV.FireChangeNotification(this, eSvChangeType.enAccessRights);
              }
            }
          }                    
        }
      }
      #endregion

      #region private methods
      /// <summary>
      /// Apply stays disabled after use until the next box click enables it again.
      /// </summary>
      private void _applyButton_Click(object sender, EventArgs e)
      {
        SetSVPrivileges(_groupPrivileges);
        _applyButton.Enabled = false;
      }

      /// <summary>
      /// Looks the parameter up on the live device object, unlike GetSVFromAddress, which reads the
      /// editable copy in the group table.
      /// </summary>
      private StateVariable GetRealSVFromAddress(SVAddress svAddr)
      {
        // The object address is built from the node id and the object part of the parameter
        // address; null comes back when either the object or the parameter id is not found.
        IQNetAddress objAddr = new IQNetAddress(svAddr.NodeId, svAddr.IQAddress.obj);
        Object obj = GetObjectFromAddress(objAddr);
        StateVariable sv = null;
        if (obj != null && obj.StateVariables.Contains(svAddr.SVId))
        {
          sv = obj.StateVariables[svAddr.SVId];
        }
        return sv;
      }

      /// <summary>
      /// Clears and refills the device list; any previous selection is lost, so SelectedIndex
      /// returns to -1.
      /// </summary>
      private void InitComboBox( )
      {
        _cbDeviceList.Items.Clear();

        foreach (Node node in _nodesToManage)
        {
          // Only devices that are not busy, not locked, and for which the current user's role
          // index is 255 are offered.
          if ((node != null) && 
              (node.Busy == false) &&
              (false == NodeCollectionManager.Instance.IsDeviceLocked(node.Address)) &&
              ((int)AccessControlManager.CurrentSession.CurrentUser.GetAuthenticatedRoleIndex(node.Address) == 255))
          {
            _cbDeviceList.Items.Add(new ComboBoxNodeItem(node));
          }
        }        
      }

      /// <summary>
      /// Switching devices shows the new device in the explorer, resets the role labels and clears
      /// the boxes. Edits already made stay in _groupPrivileges even though Apply is disabled here.
      /// </summary>
      private void _cbDeviceList_SelectedIndexChanged(object sender, EventArgs e)
      {
        ComboBoxNodeItem nodeItem = _cbDeviceList.SelectedItem as ComboBoxNodeItem;

        if (nodeItem != null)
        {
          _embeddedSystemExplorer.AddNode(nodeItem.DeviceNode);
          this._applyButton.Enabled = false;
          SetRoleNames(nodeItem.DeviceNode.Address);
          ClearSelectedSv();
        }
      }

      /// <summary>
      /// Uses the node manager's names for roles A to D as labels 1 to 4; nothing changes when the
      /// device or its manager is not found.
      /// </summary>
      private void SetRoleNames(ushort device)
      {
        // Labels come from the node manager's user names; SetAllRoleLabels later replaces them
        // with session role names when an object is selected.
        Node node = NodeCollectionManager.Instance.GetNodeByAddress(device);
        if (node == null)
        {
          return;
        }

        NodeManager nm = node.NodeManager;
        if (nm == null)
        {
          return;
        }
        SetRoleLabels(nm.UserNameA, 1);
        SetRoleLabels(nm.UserNameB, 2);
        SetRoleLabels(nm.UserNameC, 3);
        SetRoleLabels(nm.UserNameD, 4);

      }

      /// <summary>
      /// Starts the merge with first set, so the first table entry found sets the boxes outright.
      /// </summary>
      private void UpdateCheckboxes(Object obj)
      {
        bool first = true;
        UpdateCheckboxes(obj, ref first);
      }

      /// <summary>
      /// The first parameter found in the group table sets the boxes outright and later ones can
      /// only push boxes to Indeterminate. The flag is passed by reference so the first match
      /// anywhere in the child tree counts, not one per level. Parameters absent from the table are
      /// skipped.
      /// </summary>
      private void UpdateCheckboxes(Object obj, ref bool first)
      {
        foreach (StateVariable sv in obj.StateVariables.Collection)
        {
          StateVariable rsv = GetSVFromAddress(new SVAddress(obj.IQAddress, sv.ID));
          if (rsv != null)
          {
            if (first)
            {
              SetCheckboxesFromSV(rsv);
              first = false;
              continue;
            }

            // Read bits 1, 2, 4 and 8 go to cb1, cb3, cb5 and cb7; write bits 16, 32, 64 and 128
            // go to cb2, cb4, cb6 and cb8.
            SetCheckState(cb1, rsv, 1);
            SetCheckState(cb3, rsv, 2);
            SetCheckState(cb5, rsv, 4);
            SetCheckState(cb7, rsv, 8);

            SetCheckState(cb2, rsv, 16);
            SetCheckState(cb4, rsv, 32);
            SetCheckState(cb6, rsv, 64);
            SetCheckState(cb8, rsv, 128);
          }
        }
        foreach (Object child in obj.Objects.Collection)
        {
          UpdateCheckboxes(child, ref first);
        }
      }

      /// <summary>
      /// Once a box is Indeterminate it stays so; otherwise it turns Indeterminate as soon as a
      /// parameter disagrees with the state already shown, so mixed rights across an object show as
      /// neither ticked nor clear.
      /// </summary>
      private void SetCheckState(CheckBox cb, StateVariable sv, byte bitMask)
      {
        // Example: cb1 is Checked from a first parameter with bit 1 clear; a second parameter with
        // bit 1 set reads as Unchecked, so cb1 becomes Indeterminate and stays so for the rest of
        // the walk.
        if (cb.CheckState != CheckState.Indeterminate)
        {
          if (IsCheckedFromRights(sv, bitMask) == CheckState.Checked)
          {
            if (cb.CheckState != CheckState.Checked)
            {
              cb.CheckState = CheckState.Indeterminate;
            }
          }
          else
          {
            if (cb.CheckState != CheckState.Unchecked)
            {
              cb.CheckState = CheckState.Indeterminate;
            }
          }
        }
      }

      /// <summary>
      /// Pressing a box while an object is selected overwrites every parameter under it with one
      /// value, which removes any Indeterminate mix. Changes go only to the group table here; the
      /// device parameters are changed by Apply or by the caller through SetSVPrivileges.
      /// </summary>
      private void AccessRightsCheckBoxClick(object sender, EventArgs e)
      {
        // Null until the explorer reports a selection.
        if (_currSelectedAddress != null)
        {

          IQNetAddress obj = _currSelectedAddress as IQNetAddress;
          SVAddress svaddr = _currSelectedAddress as SVAddress;

          // Computing the byte also enables or disables the write boxes and clears any write box
          // whose read box is not ticked, so the boxes are tidied before the rights are stored.
          byte ac = CalculateAccessRightsFromCheckBoxes();

          if (svaddr != null)
          {
            // A single parameter gets the rights even when it is not developer readable; only the
            // object path filters on that flag.
            SetSVAccessForStateVariable(svaddr, ac);
          }
          else if (obj != null)
          {
            SetAccesRightsforChildObjects(obj, ac);
          }
          _applyButton.Enabled = true;

          // The host is marked dirty even though nothing has reached the devices yet.
          if (_iSimpleApp != null)
            _iSimpleApp.IsDirty = true;
        }
      }

      /// <summary>
      /// Applies the same rights to every readable parameter of the object and of all its child
      /// objects; parameters not in the group table are left alone by the callee.
      /// </summary>
      private void SetAccesRightsforChildObjects(IQNetAddress objAddr, byte rights)
      {
        Object obj = GetObjectFromAddress(objAddr);
        if (obj == null)
        {
          return;
        }
        // Only developer-readable parameters of each object are changed; the rest keep their
        // rights in the table.
        foreach (StateVariable sv in obj.StateVariables.Collection)
        {
          if (sv.DeveloperIsReadable)
          {
            SVAddress svAddr = new SVAddress(obj.IQAddress, sv.ID);
            SetSVAccessForStateVariable(svAddr, rights);
          }
        }
        foreach (Object childObj in obj.Objects.Collection)
        {
          // Recursion follows the object tree, so every descendant object at any depth gets the
          // same rights.
          IQNetAddress childAddr = new IQNetAddress(childObj.IQAddress);
          SetAccesRightsforChildObjects(childAddr, rights);
        }
      }

      private void SetSVAccessForStateVariable(SVAddress svAddress, byte acBits)
      {
        // With no table entry for the address, nothing changes and no notification is raised.
        TreeNodeSV sv = GetSVFromAddress(svAddress);
        if (sv != null)
        {
          sv.AccessRightsHelper = acBits;
          sv.FireAppNotification(this, eSvChangeType.enAccessRights);
        }
      }

      /// <summary>
      /// Starts from 0 and sets or clears every one of the eight bits, so the result depends only
      /// on the boxes and not on the previous rights.
      /// </summary>
      private byte CalculateAccessRightsFromCheckBoxes()
      {
        // Every bit is decided below, so all boxes ticked gives 0x00 and no box ticked gives 0xFF.
        byte inputAc = 0;
        inputAc = SetACAccordingToCheckBox(cb1, cb2, 1, inputAc);
        inputAc = SetACAccordingToCheckBox(cb3, cb4, 2, inputAc);
        inputAc = SetACAccordingToCheckBox(cb5, cb6, 4, inputAc);
        inputAc = SetACAccordingToCheckBox(cb7, cb8, 8, inputAc); 
        return inputAc;
      }

      /// <summary>
      /// Bits 0-3 deny read for roles 1-4 and bits 4-7 deny write for the same roles, so each write
      /// mask is the read mask shifted left by four. Clearing a read box also clears and disables
      /// its write box, so write is never granted without read. Example: only role 1 read and write
      /// ticked gives 0xEE.
      /// </summary>
      private byte SetACAccordingToCheckBox(CheckBox cbRead, CheckBox cbWrite, byte bitMask, byte inputAC)
      {
        // Only Checked counts as granted. A read box still Indeterminate from an object merge
        // therefore denies read and clears its write box when any box is clicked.
        if (cbRead.CheckState == CheckState.Checked)
        {
          cbWrite.Enabled = true;
          inputAC &= (byte)~(bitMask);
        }
        else
        {
          cbWrite.Enabled = false;
          // Setting CheckState in code does not raise Click, so this does not call back into
          // AccessRightsCheckBoxClick.
          cbWrite.CheckState = CheckState.Unchecked;
          inputAC |= (bitMask);
        }
        // Example: read mask 2 for role 2 gives write mask 0x20.
        byte writeMask = (byte)(bitMask << 4);
        if (cbWrite.CheckState == CheckState.Checked)
        {
          inputAC &= (byte)~(writeMask);
        }
        else
        {
          inputAC |= (writeMask);
        }
        return inputAC;
      }

      private void SetCheckboxesFromSV(StateVariable sv)
      {        
        // Same bit-to-box mapping as UpdateCheckboxes, but every box is overwritten, which also
        // clears any Indeterminate state.
        cb1.CheckState = IsCheckedFromRights(sv, 1);
        cb3.CheckState = IsCheckedFromRights(sv, 2);
        cb5.CheckState = IsCheckedFromRights(sv, 4);
        cb7.CheckState = IsCheckedFromRights(sv, 8);

        cb2.CheckState = IsCheckedFromRights(sv, 16);
        cb4.CheckState = IsCheckedFromRights(sv, 32);
        cb6.CheckState = IsCheckedFromRights(sv, 64);
        cb8.CheckState = IsCheckedFromRights(sv, 128);  
      }

      private void EnabledCheckBoxes(bool enable)
      {
        // Write boxes are enabled too; callers that need read-before-write follow with
        // UpdateCheckboxesEnabledState.
        cb1.Enabled = enable;
        cb2.Enabled = enable;
        cb3.Enabled = enable;
        cb4.Enabled = enable;
        cb5.Enabled = enable;
        cb6.Enabled = enable;
        cb7.Enabled = enable;
        cb8.Enabled = enable;
      }

      private void ClearAllCheckBoxes()
      {
        // Setting Checked to false also turns an Indeterminate box back to Unchecked.
        cb1.Checked = false;
        cb2.Checked = false;
        cb3.Checked = false;
        cb4.Checked = false;
        cb5.Checked = false;
        cb6.Checked = false;
        cb7.Checked = false;
        cb8.Checked = false;
      }

      /// <summary>
      /// A set bit denies access, so a clear bit shows as Checked; for example rights 0x21 leave
      /// role 1 read and role 2 write unchecked and all others checked.
      /// </summary>
      private CheckState IsCheckedFromRights(StateVariable sv, uint bitMask)
      {
        if ((sv.AccessRights & bitMask) != 0)
        {
          return  CheckState.Unchecked;
        }
        return  CheckState.Checked;
      }

      /// <summary>
      /// A write box is enabled only when the matching read box is ticked; an Indeterminate read
      /// box counts as ticked here because Checked is true for it.
      /// </summary>
      private void UpdateCheckboxesEnabledState()
      {
        if (cb1.Checked == true)
        {
          this.cb2.Enabled = true;
        }
        else
        {
          this.cb2.Enabled = false;
        }

        if (this.cb3.Checked == true)
        {
          this.cb4.Enabled = true;
        }
        else
        {
          this.cb4.Enabled = false;
        }
        if (this.cb5.Checked == true)
        {
          this.cb6.Enabled = true;
        }
        else
        {
          this.cb6.Enabled = false;
        }

        if (this.cb7.Checked == true)
        {
          this.cb8.Enabled = true;
        }
        else
        {
          this.cb8.Enabled = false;
        }
      }

      /// <summary>
      /// The stored selection address is kept, but the boxes are disabled, so no click can reach it
      /// until a new selection enables them.
      /// </summary>
      private void ClearSelectedSv()
      {
        EnabledCheckBoxes(false);
        ClearAllCheckBoxes();
        lSvName.Text = string.Empty;
      }

      /// <summary>
      /// Role labels come from the session's role list; roles with other indexes leave the labels
      /// unchanged.
      /// </summary>
      private void SetAllRoleLabels(ushort deviceAddress)
      {
        // Requires ConfigSession to have been set; the role index decides which of the four labels
        // each role name goes to.
        List<DeviceRole> lstRoles = _configSession.GetDeviceRolesForDevice(deviceAddress);

        foreach (DeviceRole dr in lstRoles)
        {
          switch (dr.Index)
          {
            case AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_1:
              SetRoleLabels(dr.RoleName, 1);
              break;
            case AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2:
              SetRoleLabels(dr.RoleName, 2);
              break;
            case AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_3:
              SetRoleLabels(dr.RoleName, 3);
              break;
            case AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_4:
              SetRoleLabels(dr.RoleName, 4);
              break;
            default:
              break;
          }
        }
      }

      /// <summary>
      /// Empty names leave the label as it was, so a missing role keeps the previous device's name.
      /// </summary>
      private void SetRoleLabels(string roleName, uint roleNumber)
      {
        if (!String.IsNullOrEmpty(roleName) && (roleNumber >= 0))
        {
          switch (roleNumber)
          {
            case 1:
              lR1.Text = roleName;
              break;
            case 2:
              lR2.Text = roleName;
              break;
            case 3:
              lR3.Text = roleName;
              break;
            case 4:
              lR4.Text = roleName;
              break;
            default:
              break;
          }
        }

      }

      /// <summary>
      /// Returns null for a null address or an unknown device; otherwise returns whatever the
      /// device finds at that object address.
      /// </summary>
      Object GetObjectFromAddress(IQNetAddress addr)
      {
        if (addr != null)
        {
          Node node = NodeCollectionManager.Instance.GetNodeByAddress(addr.node);
          if (node != null)
          {
            return node.FindObjectByAddress(addr);
          }
        }
        return null;
      }

      /// <summary>
      /// Returns the editable copy from the group table, or null when the address is null or has no
      /// entry.
      /// </summary>
      TreeNodeSV GetSVFromAddress(SVAddress svaddr)
      {
        TreeNodeSV tsv;
        if (svaddr != null)
        {
          // Entries are keyed by the packed address, the same key used by the setter and
          // SetSVPrivileges.
          if (_groupPrivileges.ContainsKey(svaddr.Address))
          {
            if (_groupPrivileges.TryGetValue(svaddr.Address, out tsv))
            {
              return tsv;
            }
          }
        }
        return null;
      }
      #endregion
      
      #region private variables

      /// <summary>
      /// Holds a boxed ushort device address, an IQNetAddress or an SVAddress;
      /// AccessRightsCheckBoxClick branches on which one it is.
      /// </summary>
      private object _currSelectedAddress;
      private SortedPreferences _sortPreferences;
      private SASession _configSession;
      private Button _applyButton;
      private bool _simpleWizarMode = false;

      /// <summary>
      /// Edited rights per packed parameter address. The explorer holds this same instance, so
      /// whenever it is replaced the new one has to be handed to the explorer as well.
      /// </summary>
      private Dictionary<ulong, TreeNodeSV> _groupPrivileges;

      #endregion
    }
}
