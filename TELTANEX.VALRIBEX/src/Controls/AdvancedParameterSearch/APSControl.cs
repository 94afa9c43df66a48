/*
 * Hosts three filtered lists side by side (devices, object addresses, parameters), each paired
 * with its own search box, and wires them all to one AdvParameterSearchEngine built in Initialize.
 * Typing in a box disables the lists and passes the box's identity and text to the engine. The
 * engine answers through SearchResultsChanged, and OnSearchResultsChanged refreshes the affected
 * lists and re-enables them. Initialize must succeed before any of this works: until then
 * _initialzeCalled stays false, and Dispose, the parent form's closing handler and the
 * SearchCurveType setter skip every step that touches the engine.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls.Interfaces;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    public class APSControl : UserControl
    {
        /// <summary>
        /// Set only after Initialize got past its null check and wired the engine; every later
        /// engine access in this class is guarded by it.
        /// </summary>
        private bool _initialzeCalled;
        protected AdvParameterSearchEngine _searchEngine;
        private bool _alreadyDisposing;
        /// <summary>
        /// Copied into the engine only inside Initialize, so changing Addressmode afterwards does
        /// not reach an existing engine.
        /// </summary>
        protected AddressMode _addressmode;

        private IContainer components;

        protected ObjectAddressListView _objectAddressListView;

        protected StateVariableListView _stateVariableListView;

        protected DeviceListView _deviceListView;
        private Label _hiQnetAddrLabel;
        private Label _objectAddrLabel;
        private Label _paramLabel;
        private APSTextBox _deviceSearchBox;
        private APSTextBox _objAddrSearchBox;
        private APSTextBox _parameterSearchBox;
        private Label deviceSearchLabel;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Int32.MaxValue means "not set". Initialize passes the curve type to the engine only when
        /// it differs from this value; otherwise the engine keeps whatever curve type it already
        /// has.
        /// </summary>
        protected BuddyProcessingGroups _searchCurveType = (BuddyProcessingGroups)Int32.MaxValue;

        public APSControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Engine cleanup runs only when disposing after a successful Initialize, because before
        /// that no handlers are attached and _searchEngine is null. The search is flagged to stop
        /// before handlers are removed. The results handler is detached before the engine is
        /// disposed, so the engine can no longer call back into this control. _alreadyDisposing
        /// turns every later call into an immediate return.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (_alreadyDisposing)
            {
                return;
            }

            if (isDisposing && _initialzeCalled)
            {
                _searchEngine.KillSearch = true;
                if (_searchEngine.UserChoices != null)
                {
                    _searchEngine.UserChoices.UserChoiceChanged -= _searchEngine.OnCombinedQueryChange;
                }

                _deviceSearchBox.SearchTextChanged -= _searchText_TextChanged;
                _objAddrSearchBox.SearchTextChanged -= _searchText_TextChanged;
                _parameterSearchBox.SearchTextChanged -= _searchText_TextChanged;

                var owner = Parent as Form;
                if (owner != null)
                {
                    owner.FormClosing -= ParentFormClosing;
                }

                if (_searchEngine != null)
                {
                    _searchEngine.SearchResultsChanged -= OnSearchResultsChanged;
                    _searchEngine.Dispose(isDisposing);
                }

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(isDisposing);
            _alreadyDisposing = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AddressMode Addressmode
        {
            get { return _addressmode; }
            set { _addressmode = value; }
        }

        /// <summary>
        /// Builds and wires the engine under a lock shared by all APSControl instances, then starts
        /// the first collection. If NodeCollectionManager.Instance is null, it returns at once:
        /// _initialzeCalled stays false and nothing is selected.
        /// </summary>
        public void Initialize(bool isLaunchedFromRuleWizard = false)
        {
            lock (_syncRoot)
            {
                var nodeCollectionManager = NodeCollectionManager.Instance;
                if (nodeCollectionManager == null)
                {
                    return;
                }

                // Subscribed before CollectResults, so results from the very first collection
                // already reach OnSearchResultsChanged.
                _searchEngine = new AdvParameterSearchEngine();
                _searchEngine.SearchResultsChanged += OnSearchResultsChanged;

                if ((int)_searchCurveType != Int32.MaxValue)
                {
                    _searchEngine.SearchCurveType = _searchCurveType;
                }

                _searchEngine.AddressMode = _addressmode;

                _deviceSearchBox.SearchTextChanged += _searchText_TextChanged;
                _objAddrSearchBox.SearchTextChanged += _searchText_TextChanged;
                _parameterSearchBox.SearchTextChanged += _searchText_TextChanged;

                _deviceListView.SearchEngine = _searchEngine;
                _objectAddressListView.SearchEngine = _searchEngine;
                _stateVariableListView.SearchEngine = _searchEngine;

                // Pairing each list with its own box also lets that list empty itself when the box
                // reports bad input.
                _deviceListView.SearchTextBox = _deviceSearchBox;
                _objectAddressListView.SearchTextBox = _objAddrSearchBox;
                _stateVariableListView.SearchTextBox = _parameterSearchBox;

                // Choices are cleared before the change handler is attached, so the clear itself
                // never reaches OnCombinedQueryChange.
                _searchEngine.UserChoices.Clear();

                var UserChoicesChanged = new AdvSearchUserChoiceChangedHandler(_searchEngine.OnCombinedQueryChange);
                _searchEngine.UserChoices.UserChoiceChanged += UserChoicesChanged;

                // Only a Form that is the immediate parent gets the closing hook; inside any other
                // container no hook is made.
                var owner = Parent as Form;
                if (owner != null)
                {
                    owner.FormClosing += ParentFormClosing;
                }

                _searchEngine.CollectResults(isLaunchedFromRuleWizard);
            }

            _initialzeCalled = true;

            SelectFirstDeviceAndObject();
        }

        /// <summary>
        /// Selects row 0 of the device list and of the object list, each only when it has rows,
        /// clearing any earlier selection first. The parameter list keeps its current selection.
        /// </summary>
        internal void SelectFirstDeviceAndObject()
        {
            if (_deviceListView.Items.Count > 0)
            {
                _deviceListView.SelectedIndices.Clear();
                _deviceListView.SelectedIndices.Add(0);
            }

            if (_objectAddressListView.Items.Count > 0)
            {
                _objectAddressListView.SelectedIndices.Clear();
                _objectAddressListView.SelectedIndices.Add(0);
            }
        }

        /// <summary>
        /// Flags the engine and all three lists to stop searching, then waits 3 ms before the form
        /// goes on closing. Does nothing if Initialize never completed.
        /// </summary>
        private void ParentFormClosing(object sender, FormClosingEventArgs e)
        {
            if (_initialzeCalled)
            {
                _searchEngine.KillSearch = true;
                _deviceListView.KillSearch = true;
                _objectAddressListView.KillSearch = true;
                _stateVariableListView.KillSearch = true;
                Thread.Sleep(3);
            }
        }

        /// <summary>
        /// Clears the stop flag so the new search can run. Disables all lists until the engine
        /// reports back through OnSearchResultsChanged, then tells the engine which box changed. A
        /// sender that is none of the three boxes is reported as WhichSearchTextChanged.none.
        /// </summary>
        private void _searchText_TextChanged(object sender, string searchText)
        {
            _searchEngine.KillSearch = false;

            DisableListBoxes();

            var which = WhichSearchTextChanged.none;
            if (sender == _deviceSearchBox)
            {
                which = WhichSearchTextChanged.deviceText;
            }
            else if (sender == _objAddrSearchBox)
            {
                which = WhichSearchTextChanged.objText;
            }
            else if (sender == _parameterSearchBox)
            {
                // An emptied parameter box is a parameter search too, so the parameter engine
                // drops its old text and lists every parameter again.
                which = WhichSearchTextChanged.svText;
            }
            
            _searchEngine.OnSearchTextChanged(which, searchText);
        }

        /// <summary>
        /// Refreshes from the changed level downward. DeviceResults and DeviceObjSVResults refresh
        /// all three lists, ObjSVResults refreshes the object and parameter lists, SVResults
        /// refreshes only the parameter list, and ClearedNodes empties all three. Any other value
        /// refreshes nothing, but the lists are re-enabled in every case.
        /// </summary>
        public void OnSearchResultsChanged(WhichSearchResultChanged which)
        {
            switch (which)
            {
                case WhichSearchResultChanged.DeviceResults:
                    _deviceListView.OnSearchResultsChanged();
                    _objectAddressListView.OnSearchResultsChanged();
                    _stateVariableListView.OnSearchResultsChanged();
                    break;
                case WhichSearchResultChanged.DeviceObjSVResults:
                    _deviceListView.OnSearchResultsChanged();
                    _objectAddressListView.OnSearchResultsChanged();
                    _stateVariableListView.OnSearchResultsChanged();
                    break;
                case WhichSearchResultChanged.ObjSVResults:
                    _objectAddressListView.OnSearchResultsChanged();
                    _stateVariableListView.OnSearchResultsChanged();
                    break;
                case WhichSearchResultChanged.SVResults:
                    _stateVariableListView.OnSearchResultsChanged();
                    break;
                case WhichSearchResultChanged.ClearedNodes:
                    _deviceListView.Empty();
                    _objectAddressListView.Empty();
                    _stateVariableListView.Empty();
                    break;
            }

            EnableListBoxes();
        }

        /// <summary>
        /// Before Initialize, the value is only stored for Initialize to pass on. Afterwards, each
        /// set pushes it to the engine and reruns the collection with isLaunchedFromRuleWizard
        /// false.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual BuddyProcessingGroups SearchCurveType
        {
            get { return _searchCurveType; }
            set
            {
                _searchCurveType = value;
                if (_initialzeCalled)
                {
                    _searchEngine.SearchCurveType = _searchCurveType;
                    _searchEngine.CollectResults(false);
                }
            }
        }

        /// <summary>
        /// Returns the Text of a TextBox sender, and an empty string for any other sender,
        /// including null.
        /// </summary>
        private string GetText(object sender)
        {
            var searchText = "";
            if (sender is TextBox)
            {
                var textBox = (TextBox)sender;
                searchText = textBox.Text;
            }

            return searchText;
        }

        private void DisableListBoxes()
        {
            _deviceListView.Enabled = false;
            _objectAddressListView.Enabled = false;
            _stateVariableListView.Enabled = false;
        }

        private void EnableListBoxes()
        {
            _deviceListView.Enabled = true;
            _objectAddressListView.Enabled = true;
            _stateVariableListView.Enabled = true;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(APSControl));
            this._hiQnetAddrLabel = new System.Windows.Forms.Label();
            this._objectAddrLabel = new System.Windows.Forms.Label();
            this._paramLabel = new System.Windows.Forms.Label();
            this.deviceSearchLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._deviceSearchBox = new TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch.APSTextBox();
            this._deviceListView = new TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch.DeviceListView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._objAddrSearchBox = new TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch.APSTextBox();
            this._objectAddressListView = new TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch.ObjectAddressListView();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._parameterSearchBox = new TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch.APSTextBox();
            this._stateVariableListView = new TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch.StateVariableListView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _hiQnetAddrLabel
            // 
            resources.ApplyResources(this._hiQnetAddrLabel, "_hiQnetAddrLabel");
            this._hiQnetAddrLabel.Name = "_hiQnetAddrLabel";
            // 
            // _objectAddrLabel
            // 
            resources.ApplyResources(this._objectAddrLabel, "_objectAddrLabel");
            this._objectAddrLabel.Name = "_objectAddrLabel";
            // 
            // _paramLabel
            // 
            resources.ApplyResources(this._paramLabel, "_paramLabel");
            this._paramLabel.Name = "_paramLabel";
            // 
            // deviceSearchLabel
            // 
            resources.ApplyResources(this.deviceSearchLabel, "deviceSearchLabel");
            this.deviceSearchLabel.Name = "deviceSearchLabel";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.deviceSearchLabel);
            this.groupBox1.Controls.Add(this._deviceSearchBox);
            this.groupBox1.Controls.Add(this._deviceListView);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.MinimumSize = new System.Drawing.Size(269, 276);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _deviceSearchBox
            // 
            resources.ApplyResources(this._deviceSearchBox, "_deviceSearchBox");
            this._deviceSearchBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this._deviceSearchBox.Name = "_deviceSearchBox";
            this._deviceSearchBox.StopSearch = null;
            // 
            // _deviceListView
            // 
            resources.ApplyResources(this._deviceListView, "_deviceListView");
            this._deviceListView.BackColor = System.Drawing.Color.WhiteSmoke;
            this._deviceListView.FullRowSelect = true;
            this._deviceListView.HideSelection = false;
            this._deviceListView.KillSearch = false;
            this._deviceListView.Name = "_deviceListView";
            this._deviceListView.SearchEngine = null;
            this._deviceListView.SearchTextBox = null;
            this._deviceListView.UseCompatibleStateImageBehavior = false;
            this._deviceListView.View = System.Windows.Forms.View.Details;
            this._deviceListView.VirtualMode = true;
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this._objectAddrLabel);
            this.groupBox2.Controls.Add(this._objAddrSearchBox);
            this.groupBox2.Controls.Add(this._objectAddressListView);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _objAddrSearchBox
            // 
            resources.ApplyResources(this._objAddrSearchBox, "_objAddrSearchBox");
            this._objAddrSearchBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this._objAddrSearchBox.Name = "_objAddrSearchBox";
            this._objAddrSearchBox.StopSearch = null;
            // 
            // _objectAddressListView
            // 
            resources.ApplyResources(this._objectAddressListView, "_objectAddressListView");
            this._objectAddressListView.BackColor = System.Drawing.Color.WhiteSmoke;
            this._objectAddressListView.FullRowSelect = true;
            this._objectAddressListView.HideSelection = false;
            this._objectAddressListView.KillSearch = false;
            this._objectAddressListView.Name = "_objectAddressListView";
            this._objectAddressListView.SearchEngine = null;
            this._objectAddressListView.SearchTextBox = null;
            this._objectAddressListView.UseCompatibleStateImageBehavior = false;
            this._objectAddressListView.View = System.Windows.Forms.View.Details;
            this._objectAddressListView.VirtualMode = true;
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.Transparent;
            this.groupBox3.Controls.Add(this._paramLabel);
            this.groupBox3.Controls.Add(this._parameterSearchBox);
            this.groupBox3.Controls.Add(this._stateVariableListView);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // _parameterSearchBox
            // 
            resources.ApplyResources(this._parameterSearchBox, "_parameterSearchBox");
            this._parameterSearchBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this._parameterSearchBox.Name = "_parameterSearchBox";
            this._parameterSearchBox.StopSearch = null;
            // 
            // _stateVariableListView
            // 
            resources.ApplyResources(this._stateVariableListView, "_stateVariableListView");
            this._stateVariableListView.AssignedItems = null;
            this._stateVariableListView.BackColor = System.Drawing.Color.WhiteSmoke;
            this._stateVariableListView.FullRowSelect = true;
            this._stateVariableListView.HideSelection = false;
            this._stateVariableListView.KillSearch = false;
            this._stateVariableListView.Name = "_stateVariableListView";
            this._stateVariableListView.SearchEngine = null;
            this._stateVariableListView.SearchTextBox = null;
            this._stateVariableListView.UseCompatibleStateImageBehavior = false;
            this._stateVariableListView.View = System.Windows.Forms.View.Details;
            this._stateVariableListView.VirtualMode = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox3, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // APSControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(828, 322);
            this.Name = "APSControl";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Static, so Initialize calls on different APSControl instances run one at a time.
        /// </summary>
        static object _syncRoot = new object();
    }
}
