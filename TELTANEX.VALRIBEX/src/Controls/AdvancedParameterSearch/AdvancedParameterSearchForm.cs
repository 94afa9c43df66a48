/*
 * Shows the results of a parameter search in three list views (devices, objects and state
 * variables), with a text box whose edits feed the search. The constructor builds the controls,
 * creates an AdvancedParameterSearchEngineII on the shared NodeCollectionManager, wires the text
 * box to it and starts the search. Each time the engine raises SearchResultsChanged, the form
 * rebuilds all three lists from the engine's DeviceList, ObjectList and StateVariableList. It
 * resolves addresses into nodes and objects through the same manager.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// Summary description for AdvancedParameterSearchForm.
    /// </summary>
    public class AdvancedParameterSearchForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView _deviceAddressView;
        private System.Windows.Forms.ListView _objectListView;
        private System.Windows.Forms.ListView _stateVariableView;
        private System.Windows.Forms.TextBox _searchDataText;
        private System.Windows.Forms.ColumnHeader _deviceName;
        private System.Windows.Forms.ColumnHeader _deviceClass;
        private System.Windows.Forms.ColumnHeader _deviceAddress;
        private System.Windows.Forms.ColumnHeader _objectName;
        private System.Windows.Forms.ColumnHeader _objectAddress;
        private System.Windows.Forms.ColumnHeader _stateVariable;
        private System.Windows.Forms.ColumnHeader _stateVariableId;
        private System.Windows.Forms.HelpProvider _apsHelpProvider;
        private System.Windows.Forms.Button _helpButton;
        /// <summary>
        /// Does the filtering; the form only reads its three result lists after each change.
        /// </summary>
        private AdvancedParameterSearchEngineII _searchEngine;
        /// <summary>
        /// Turns device and object addresses from the engine into the nodes and objects that are
        /// shown.
        /// </summary>
        private NodeCollectionManager nMgr;
        /// <summary>
        /// Its keys are the Address values of the rows now in the object list, with each object's
        /// name as the value.
        /// </summary>
        private Dictionary<uint, string> _svObjectDictionary;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private Dictionary<ushort, string> _svIdDictionary;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose; base.Dispose runs in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._deviceAddressView = new System.Windows.Forms.ListView();
            this._deviceName = new System.Windows.Forms.ColumnHeader();
            this._deviceClass = new System.Windows.Forms.ColumnHeader();
            this._deviceAddress = new System.Windows.Forms.ColumnHeader();
            this._objectListView = new System.Windows.Forms.ListView();
            this._objectName = new System.Windows.Forms.ColumnHeader();
            this._objectAddress = new System.Windows.Forms.ColumnHeader();
            this._stateVariableView = new System.Windows.Forms.ListView();
            this._stateVariable = new System.Windows.Forms.ColumnHeader();
            this._stateVariableId = new System.Windows.Forms.ColumnHeader();
            this._searchDataText = new System.Windows.Forms.TextBox();
            this._apsHelpProvider = new System.Windows.Forms.HelpProvider();
            this._helpButton = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _deviceAddressView
            // 
            this._deviceAddressView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._deviceName,
            this._deviceClass,
            this._deviceAddress});
            this._deviceAddressView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._deviceAddressView.FullRowSelect = true;
            this._deviceAddressView.GridLines = true;
            this._deviceAddressView.Location = new System.Drawing.Point(0, 0);
            this._deviceAddressView.Name = "_deviceAddressView";
            this._deviceAddressView.Size = new System.Drawing.Size(308, 287);
            this._deviceAddressView.TabIndex = 0;
            this._deviceAddressView.UseCompatibleStateImageBehavior = false;
            this._deviceAddressView.View = System.Windows.Forms.View.Details;
            // 
            // _deviceName
            // 
            this._deviceName.Text = "Name";
            this._deviceName.Width = 100;
            // 
            // _deviceClass
            // 
            this._deviceClass.Text = "Type";
            this._deviceClass.Width = 100;
            // 
            // _deviceAddress
            // 
            this._deviceAddress.Text = "Address";
            this._deviceAddress.Width = 100;
            // 
            // _objectListView
            // 
            this._objectListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._objectName,
            this._objectAddress});
            this._objectListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._objectListView.FullRowSelect = true;
            this._objectListView.GridLines = true;
            this._objectListView.Location = new System.Drawing.Point(0, 0);
            this._objectListView.Name = "_objectListView";
            this._objectListView.Size = new System.Drawing.Size(254, 287);
            this._objectListView.TabIndex = 1;
            this._objectListView.UseCompatibleStateImageBehavior = false;
            this._objectListView.View = System.Windows.Forms.View.Details;
            // 
            // _objectName
            // 
            this._objectName.Text = "Object Name";
            this._objectName.Width = 100;
            // 
            // _objectAddress
            // 
            this._objectAddress.Text = "Address";
            this._objectAddress.Width = 100;
            // 
            // _stateVariableView
            // 
            this._stateVariableView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._stateVariable,
            this._stateVariableId});
            this._stateVariableView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._stateVariableView.FullRowSelect = true;
            this._stateVariableView.GridLines = true;
            this._stateVariableView.Location = new System.Drawing.Point(0, 0);
            this._stateVariableView.Name = "_stateVariableView";
            this._stateVariableView.Size = new System.Drawing.Size(189, 287);
            this._stateVariableView.TabIndex = 2;
            this._stateVariableView.UseCompatibleStateImageBehavior = false;
            this._stateVariableView.View = System.Windows.Forms.View.Details;
            // 
            // _stateVariable
            // 
            this._stateVariable.Text = "Name";
            this._stateVariable.Width = 100;
            // 
            // _stateVariableId
            // 
            this._stateVariableId.Text = "Parameter Id";
            // 
            // _searchDataText
            // 
            this._searchDataText.Location = new System.Drawing.Point(439, 12);
            this._searchDataText.Name = "_searchDataText";
            this._searchDataText.Size = new System.Drawing.Size(333, 20);
            this._searchDataText.TabIndex = 3;
            // 
            // _helpButton
            // 
            this._helpButton.Location = new System.Drawing.Point(13, 12);
            this._helpButton.Name = "_helpButton";
            this._helpButton.Size = new System.Drawing.Size(75, 23);
            this._helpButton.TabIndex = 4;
            this._helpButton.Text = "Help";
            this._helpButton.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(13, 41);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._deviceAddressView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(759, 287);
            this.splitContainer1.SplitterDistance = 308;
            this.splitContainer1.TabIndex = 5;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this._objectListView);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this._stateVariableView);
            this.splitContainer2.Size = new System.Drawing.Size(447, 287);
            this.splitContainer2.SplitterDistance = 254;
            this.splitContainer2.TabIndex = 0;
            // 
            // AdvancedParameterSearchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(789, 340);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this._helpButton);
            this.Controls.Add(this._searchDataText);
            this.Name = "AdvancedParameterSearchForm";
            this.Text = "AdvancedParameterSearchForm";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Initializes the search form and starts the search.
        /// </summary>
        public AdvancedParameterSearchForm(NodeCollectionManager nodeMgr)
        {
            //Required for Windows Form Designer support
            InitializeComponent();
            // Collect dependencies
            nMgr = nodeMgr;

            // Collect dictionaries
            _svObjectDictionary = new Dictionary<uint, string>();
            _svIdDictionary = new Dictionary<ushort, string>();


            // Pass ui element into search -
            // The objects need to filter their results based upon that search
            _searchEngine = new AdvancedParameterSearchEngineII(nodeMgr);
            // Typed text goes straight to the engine, which filters its results by it.
            _searchDataText.TextChanged += new System.EventHandler(_searchEngine.SearchDataChanged);
            // The handler is attached before StartSearch so that the first results are not missed.
            _searchEngine.SearchResultsChanged += new SearchResultsHandler(_searchEngine_SearchResultsChanged);
            // Called last, after the controls and both dictionaries exist, so a refresh raised
            // during the call can already fill the views.
            _searchEngine.StartSearch();
        }

        /// <summary>
        /// Each of the three lists is emptied and filled again from the engine's matching list, so an
        /// empty result leaves an empty list.
        /// </summary>
        private void _searchEngine_SearchResultsChanged()
        {
            // Iterate through device list
            _deviceAddressView.Items.Clear();
            // An empty DeviceList skips BeginUpdate and EndUpdate, and the view was already
            // cleared above.
            if (_searchEngine.DeviceList.Count > 0)
            {
                _deviceAddressView.BeginUpdate();
                foreach (ushort val in _searchEngine.DeviceList)
                {
                    // Each DeviceList entry is a ushort node address, resolved to its Node through
                    // the manager.
                    Node n = nMgr.GetNodeByAddress(val);
                    // Addresses with no matching node are skipped, so the view can hold fewer rows
                    // than DeviceList.
                    if (n != null)
                    {
                        ListViewItem svItem = new ListViewItem(n.Name);
                        svItem.SubItems.Add(n.ClassName);
                        svItem.SubItems.Add(n.Address.ToString());
                        // Tag keeps the node address itself, while the Address column shows its
                        // text.
                        svItem.Tag = n.Address;
                        _deviceAddressView.Items.Add(svItem);
                    }
                }
                _deviceAddressView.EndUpdate();
            }

            // Iterate through object list
            _objectListView.Items.Clear();
            // The dictionary is cleared with the view, so duplicates are only detected within
            // one refresh.
            _svObjectDictionary.Clear();
            if (_searchEngine.ObjectList.Count > 0)
            {
                foreach (IQNetAddress val in _searchEngine.ObjectList)
                {
                    // The node is found from the address's node part, then the object from the
                    // full address. A missing node or object drops the hit without a row.
                    Node node = nMgr.GetNodeByAddress(val.node);
                    TELTANEX.VALRIBEX.Storage.Object obj = node != null ? node.FindObjectByAddress(val) : null;
                    if (obj != null)
                    {
                        ListViewItem svItem = new ListViewItem(obj.Name);
                        // The Tag and the second column both carry ObjectAddress, while duplicates
                        // are judged by the separate Address property.
                        svItem.Tag = obj.ObjectAddress;
                        svItem.SubItems.Add(obj.ObjectAddress);
                        // Several search hits can map to the same object. Only the first one with
                        // a given Address is listed.
                        if (!_svObjectDictionary.ContainsKey(obj.Address))
                        {
                            // The row is built before the check, and a duplicate's row is simply
                            // not added.
                            _objectListView.Items.Add(svItem);
                            _svObjectDictionary.Add(obj.Address, obj.Name);
                        }
                    }
                }
            }

            // Iterate through state variable list
            _stateVariableView.Items.Clear();
            if (_searchEngine.StateVariableList.Count > 0)
            {
                // State variables are not de-duplicated, so repeated entries each get a row.
                foreach (StateVariable val in _searchEngine.StateVariableList)
                {
                    // Null entries in the list are skipped.
                    if (val != null)
                    {
                        ListViewItem svItem = new ListViewItem(val.Name);
                        // Tag holds the ID as a string. The column shows it in brackets, so ID 12
                        // appears as "[12]".
                        svItem.Tag = val.ID.ToString();
                        svItem.SubItems.Add(string.Format("[{0}]", val.ID.ToString()));
                        _stateVariableView.Items.Add(svItem);
                    }
                }
            }
        }
    }
}
