namespace TELTANEX.VALRIBEX.Controls
{
    partial class APSEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.background = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this._apsControl = new TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch.APSEditorControl();
            this._currentAssignments = new TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch.ParameterListView();
            this._addButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._helpButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this.background.SuspendLayout();
            this.SuspendLayout();
            // 
            // background
            // 
            this.background.Controls.Add(this._apsControl);
            this.background.Controls.Add(this._addButton);
            this.background.Controls.Add(this._removeButton);
            this.background.Controls.Add(this._currentAssignments);
            this.background.Controls.Add(this._helpButton);
            this.background.Controls.Add(this._okButton);
            this.background.Controls.Add(this._cancelButton);
            this.background.Dock = System.Windows.Forms.DockStyle.Fill;
            this.background.Location = new System.Drawing.Point(0, 0);
            this.background.Name = "background";
            this.background.Size = new System.Drawing.Size(855, 605);
            this.background.TabIndex = 0;
            // 
            // _apsControl
            // 
            this._apsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._apsControl.BackColor = System.Drawing.Color.Transparent;
            this._apsControl.Location = new System.Drawing.Point(13, 13);
            this._apsControl.MinimumSize = new System.Drawing.Size(828, 322);
            this._apsControl.Name = "_apsControl";
            this._apsControl.Size = new System.Drawing.Size(828, 322);
            this._apsControl.TabIndex = 0;
            this._apsControl.ParameterSelectionChanged += new System.EventHandler(this._apsControl_ParameterSelectionChanged);
            // 
            // _addButton
            // 
            this._addButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._addButton.BackColor = System.Drawing.Color.Gainsboro;
            this._addButton.Enabled = false;
            this._addButton.Location = new System.Drawing.Point(344, 341);
            this._addButton.Name = "_addButton";
            this._addButton.Size = new System.Drawing.Size(64, 23);
            this._addButton.TabIndex = 1;
            this._addButton.Text = "Add";
            this._addButton.UseVisualStyleBackColor = true;
            this._addButton.Click += new System.EventHandler(this._addButton_Click);
            // 
            // _removeButton
            // 
            this._removeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._removeButton.BackColor = System.Drawing.Color.Gainsboro;
            this._removeButton.Enabled = false;
            this._removeButton.Location = new System.Drawing.Point(446, 341);
            this._removeButton.Name = "_removeButton";
            this._removeButton.Size = new System.Drawing.Size(64, 23);
            this._removeButton.TabIndex = 2;
            this._removeButton.Text = "Remove";
            this._removeButton.UseVisualStyleBackColor = true;
            this._removeButton.Click += new System.EventHandler(this._removeButton_Click);
            // 
            // _currentAssignments
            // 
            this._currentAssignments.AllowDrop = true;
            this._currentAssignments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._currentAssignments.Location = new System.Drawing.Point(13, 370);
            this._currentAssignments.Name = "_currentAssignments";
            this._currentAssignments.Size = new System.Drawing.Size(828, 176);
            this._currentAssignments.TabIndex = 3;
            this._currentAssignments.SVAssignmentsChanged += new System.EventHandler(this._currentAssignments_SVAssignmentsChanged);
            this._currentAssignments.SelectedItemsChanged += new TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch.ParameterListView.SelectedItemsChangedHandler(this._currentAssignments_SelectedItemsChanged);
            // 
            // _helpButton
            // 
            this._helpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._helpButton.BackColor = System.Drawing.Color.Gainsboro;
            this._helpButton.Location = new System.Drawing.Point(13, 564);
            this._helpButton.Name = "_helpButton";
            this._helpButton.Size = new System.Drawing.Size(64, 23);
            this._helpButton.TabIndex = 6;
            this._helpButton.Text = "Help";
            this._helpButton.UseVisualStyleBackColor = true;
            this._helpButton.Click += new System.EventHandler(this._helpButton_Click);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.BackColor = System.Drawing.Color.Gainsboro;
            this._okButton.Enabled = false;
            this._okButton.Location = new System.Drawing.Point(707, 564);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(64, 23);
            this._okButton.TabIndex = 4;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.BackColor = System.Drawing.Color.Gainsboro;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(779, 564);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(64, 23);
            this._cancelButton.TabIndex = 5;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // APSEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(855, 605);
            this.Controls.Add(this.background);
            this.MinimumSize = new System.Drawing.Size(861, 631);
            this.Name = "APSEditor";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Parameter Address Editor";
            this.Load += new System.EventHandler(this.APSEditor_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.APSEditor_HelpRequested);
            this.background.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground background;
        private TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch.APSEditorControl _apsControl;
        private TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch.ParameterListView _currentAssignments;
        private System.Windows.Forms.Button _addButton;
        private System.Windows.Forms.Button _removeButton;
        private System.Windows.Forms.Button _helpButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
    }
}
