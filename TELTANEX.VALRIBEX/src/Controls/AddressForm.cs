/*
 * A dialog for building a list of parameter assignments. The user selects parameters in an APS
 * editor control and moves them into a list view of current assignments, then accepts with OK. The
 * editor's selection events enable Add when the list validates that selection, and list selection
 * enables Remove. Any change to the assignments enables OK and is passed back to the editor. Mode,
 * wrapper type and curve type set on the form are pushed into the child controls, and the caller
 * reads StateVariableItems after an OK result.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Summary description for AddressForm.
    /// </summary>
    public class AddressForm : System.Windows.Forms.Form
    {
        //tracks selecte addressing mode, regular or channel
        private AddressMode _addressMode = AddressMode.REGULAR_ADDRESS;

        //allows wrapper type to be fixed and overriden
        private eControlCompatibility _controlType = eControlCompatibility.None;

        //fix what curves are allowed for channel addressing
        private BuddyProcessingGroups _curveType = (BuddyProcessingGroups) Int32.MaxValue;
        ///<summary>Required designer variable.</summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button helpButton;
        private APSEditorControl _apsControl;
        private ParameterListView _currentAssignments;
        private TeltaNexBackground teltaNexBackground1;

        public AddressForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // The editor control is released directly because it is never added to the
                // components container; FormClosing may already have disposed it.
                _apsControl.Dispose();
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// Sets the parameters IN the list control that are selected/assigned
        /// </summary>
        public StateVariableItem[] StateVariableItems
        {
            set
            {
                // The form keeps no copy of the assignments, so the getter returns whatever the
                // list holds after the user's Add and Remove edits.
                _currentAssignments.StateVariableItems = value;
            }
            get
            {
                return _currentAssignments.StateVariableItems;
            }
        }

        /// <summary>
        /// Gets or sets what wrapper type to use
        /// </summary>
        public eControlCompatibility ControlType
        {
            get{return _controlType;}
            set
            {
                _controlType = value;
                // Keeps the form's field and the list's wrapper type in step.
                _currentAssignments.ControlType = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the mode of addressing that is used.
        /// </summary>
        public AddressMode AddressMode
        {
            get
            {	
                return  _addressMode;
            }
            set
            {
                _addressMode = value;
                // The same mode goes to both children so the editor's search and the list's
                // assignments work in one addressing mode.
                _currentAssignments.AddressMode = _addressMode;
                _apsControl.Addressmode = _addressMode;
            }
        }
        
        /// <summary>
        /// Gets or sets the curve types that are allows to be placed into control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BuddyProcessingGroups CurveType 
        {
            get{return _curveType;}
            set
            {   
 
                _curveType = value;
                // Setting a curve type forces only the editor into channel-active addressing;
                // _addressMode and the list keep their previous mode.
                _apsControl.Addressmode = AddressMode.CHANNEL_ACTIVE_ADDRESS;
                _apsControl.SearchCurveType = _curveType;       
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressForm));
            this.removeButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.helpButton = new System.Windows.Forms.Button();
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this._currentAssignments = new ParameterListView();
            this._apsControl = new APSEditorControl();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // removeButton
            // 
            this.removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
            this.removeButton.BackColor = System.Drawing.Color.Gainsboro;
            this.removeButton.Enabled = false;
            this.removeButton.Location = new System.Drawing.Point(446, 341);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(64, 23);
            this.removeButton.TabIndex = 3;
            this.removeButton.Text = "Remove";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // addButton
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
            this.addButton.BackColor = System.Drawing.Color.Gainsboro;
            this.addButton.Enabled = false;
            this.addButton.Location = new System.Drawing.Point(344, 341);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(64, 23);
            this.addButton.TabIndex = 2;
            this.addButton.Text = "Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.BackColor = System.Drawing.Color.Gainsboro;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(779, 564);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(64, 23);
            this.cancelButton.TabIndex = 20;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.BackColor = System.Drawing.Color.Gainsboro;
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(707, 564);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(64, 23);
            this.okButton.TabIndex = 19;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // helpButton
            // 
            this.helpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.helpButton.BackColor = System.Drawing.Color.Gainsboro;
            this.helpButton.Location = new System.Drawing.Point(13, 564);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(64, 23);
            this.helpButton.TabIndex = 60;
            this.helpButton.Text = "Help";
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this._currentAssignments);
            this.teltaNexBackground1.Controls.Add(this.cancelButton);
            this.teltaNexBackground1.Controls.Add(this.helpButton);
            this.teltaNexBackground1.Controls.Add(this.removeButton);
            this.teltaNexBackground1.Controls.Add(this.addButton);
            this.teltaNexBackground1.Controls.Add(this.okButton);
            this.teltaNexBackground1.Controls.Add(this._apsControl);
            this.teltaNexBackground1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teltaNexBackground1.Location = new System.Drawing.Point(0, 0);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(855, 605);
            this.teltaNexBackground1.TabIndex = 61;
            // 
            // _currentAssignments
            // 
            this._currentAssignments.AddressMode = TELTANEX.VALRIBEX.Controls.AddressMode.REGULAR_ADDRESS;
            this._currentAssignments.AllowDrop = true;
            this._currentAssignments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._currentAssignments.ControlType = TELTANEX.VALRIBEX.Controls.eControlCompatibility.None;
            this._currentAssignments.Location = new System.Drawing.Point(13, 370);
            this._currentAssignments.Name = "_currentAssignments";
            this._currentAssignments.Size = new System.Drawing.Size(828, 176);
            this._currentAssignments.StateVariableItems = new StateVariableItem[0];
            this._currentAssignments.TabIndex = 64;
            this._currentAssignments.UseSVBuddies = true;
            this._currentAssignments.SVAssignmentsChanged += new System.EventHandler(this._currentAssignments_AssignmentsChanged);
            this._currentAssignments.SelectedItemsChanged += new ParameterListView.SelectedItemsChangedHandler(this._currentAssignments_SelectedItemsChanged);
            // 
            // _apsControl
            // 
            this._apsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._apsControl.BackColor = System.Drawing.Color.Transparent;
            this._apsControl.CurrentlyAssigned = null;
            this._apsControl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._apsControl.Location = new System.Drawing.Point(13, 13);
            this._apsControl.MinimumSize = new System.Drawing.Size(828, 322);
            this._apsControl.Name = "_apsControl";
            this._apsControl.Size = new System.Drawing.Size(828, 322);
            this._apsControl.TabIndex = 61;
            this._apsControl.ParameterSelectionChanged += new System.EventHandler(this.APSControl_SVSelectionChanged);
            // 
            // AddressForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoSize = true;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(855, 605);
            this.Controls.Add(this.teltaNexBackground1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(861, 631);
            this.Name = "AddressForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Parameter Address Editor";
            this.Load += new System.EventHandler(this.AddressForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddressForm_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.AddressForm_HelpRequested);
            this.teltaNexBackground1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


        private void AddressForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // The editor is disposed on closing, and Dispose(true) disposes it again later.
            if (_apsControl != null)
                _apsControl.Dispose();
        }
        /// <summary>
        /// Initializes the list view controls
        /// </summary>
        private void AddressForm_Load(object sender, EventArgs e)
        {
            _apsControl.Initialize(false);
        }

        // This is the event called when assignments list is changed
        private void _currentAssignments_AssignmentsChanged(object sender, EventArgs e)
        {
            // OK starts disabled, so the dialog can only be accepted after at least one change to
            // the assignments.
            okButton.Enabled = true;
            EnableButton(addButton, false);
            EnableButton(removeButton, (_currentAssignments.SelectedItemCount > 0));
            // Forwards the change so the editor can react to the new assignment set.
            _apsControl.AssignmentChanged(sender, e);
        }
        private void APSControl_SVSelectionChanged(object sender, EventArgs e)
        {
            // A new editor selection turns Remove off even if rows are still selected in the list.
            EnableButton(removeButton, false);
            List<StateVariable> selectedParams = _apsControl.SelectedParameters;
            // Add needs a non-empty selection that the list accepts; with zero selected,
            // ValidateList is never called because && short-circuits.
            EnableButton(addButton, selectedParams.Count > 0 && _currentAssignments.ValidateList(selectedParams));
        }
        private void _currentAssignments_SelectedItemsChanged(object sender, int numOfItems)
        {            
            // numOfItems comes from the list's own event, so Remove follows the list's selection
            // count.
            EnableButton(removeButton, numOfItems > 0);
        }

        #region UI Button Event Handlers
        // This is the handler for Add Button
        private void addButton_Click(object sender, System.EventArgs e)
        {
            // Add is disabled right after, so the same selection cannot be added again until the
            // editor's selection changes.
            _currentAssignments.AddParameters(_apsControl.SelectedParameters);
            EnableButton(addButton, false);
        }
        // This is the event handler for Remove Button
        private void removeButton_Click(object sender, System.EventArgs e)
        {
            _currentAssignments.RemoveParameters();
            // Remove stays off until the list reports a new selection.
            EnableButton(removeButton, false);
        }
        // Ths is the event that is called when user hits OK button
        private void okButton_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult on a modal form already ends the dialog; Close also ends it
            // when the form is shown modelessly.
            DialogResult = DialogResult.OK;
            Close();
        }

        // Event handler for help button
        private void helpButton_Click(object sender, System.EventArgs e)
        {
            ShowHelp();
        }
        // This function is for showing help file
        private void AddressForm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            ShowHelp();
        }
        /// <summary>
        /// Both the Help button and F1 open the same fixed topic in the compiled help file under
        /// the application's help namespace.
        /// </summary>
        private void ShowHelp()
        {
            //This is different from other forms because it is used by many applications.
            System.Windows.Forms.Help.ShowHelp(this,TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Parameter_Address_Editor.htm");
        }
        /// <summary>
        /// This function will dim the button if it is not enabled
        /// </summary>
        private void EnableButton(Button btn, bool enable)
        {
            btn.Enabled = enable;
            // Enabled buttons are drawn bold and disabled ones regular, because the dimming alone
            // is not relied on to show state.
            FontStyle style = (enable) ? FontStyle.Bold : FontStyle.Regular;
            // A new Font is built from the button's current name and size, so only the style
            // changes.
            btn.Font = new Font(btn.Font.Name, btn.Font.Size, style);
        }
        #endregion

    }
}
