namespace TELTANEX.VALRIBEX.Controls
{
    partial class ScaleEditorForm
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
            this._modeLabel = new System.Windows.Forms.Label();
            this._modeComboBox = new System.Windows.Forms.ComboBox();
            this._rangeLabel = new System.Windows.Forms.Label();
            this._tickGrid = new System.Windows.Forms.DataGridView();
            this._positionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._labelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._majorColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this._addButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._defaultsButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this.background.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tickGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // background
            // 
            this.background.Controls.Add(this._modeLabel);
            this.background.Controls.Add(this._modeComboBox);
            this.background.Controls.Add(this._rangeLabel);
            this.background.Controls.Add(this._tickGrid);
            this.background.Controls.Add(this._addButton);
            this.background.Controls.Add(this._removeButton);
            this.background.Controls.Add(this._defaultsButton);
            this.background.Controls.Add(this._okButton);
            this.background.Controls.Add(this._cancelButton);
            this.background.Dock = System.Windows.Forms.DockStyle.Fill;
            this.background.Location = new System.Drawing.Point(0, 0);
            this.background.Name = "background";
            this.background.Size = new System.Drawing.Size(384, 341);
            this.background.TabIndex = 0;
            // 
            // _modeLabel
            // 
            this._modeLabel.AutoSize = true;
            this._modeLabel.BackColor = System.Drawing.Color.Transparent;
            this._modeLabel.Location = new System.Drawing.Point(12, 15);
            this._modeLabel.Name = "_modeLabel";
            this._modeLabel.Size = new System.Drawing.Size(67, 13);
            this._modeLabel.TabIndex = 0;
            this._modeLabel.Text = "Scale mode:";
            // 
            // _modeComboBox
            // 
            this._modeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._modeComboBox.FormattingEnabled = true;
            this._modeComboBox.Items.AddRange(new object[] {
            "Default ticks",
            "Ticks at values",
            "Ticks with own labels"});
            this._modeComboBox.Location = new System.Drawing.Point(85, 12);
            this._modeComboBox.Name = "_modeComboBox";
            this._modeComboBox.Size = new System.Drawing.Size(160, 21);
            this._modeComboBox.TabIndex = 1;
            this._modeComboBox.SelectedIndexChanged += new System.EventHandler(this.ModeComboBox_SelectedIndexChanged);
            // 
            // _rangeLabel
            // 
            this._rangeLabel.BackColor = System.Drawing.Color.Transparent;
            this._rangeLabel.Location = new System.Drawing.Point(12, 40);
            this._rangeLabel.Name = "_rangeLabel";
            this._rangeLabel.Size = new System.Drawing.Size(360, 16);
            this._rangeLabel.TabIndex = 2;
            this._rangeLabel.Text = "Range:";
            // 
            // _tickGrid
            // 
            this._tickGrid.AllowUserToAddRows = false;
            this._tickGrid.AllowUserToDeleteRows = false;
            this._tickGrid.AllowUserToResizeRows = false;
            this._tickGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tickGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._tickGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._positionColumn,
            this._labelColumn,
            this._majorColumn});
            this._tickGrid.Location = new System.Drawing.Point(12, 60);
            this._tickGrid.MultiSelect = false;
            this._tickGrid.Name = "_tickGrid";
            this._tickGrid.RowHeadersWidth = 24;
            this._tickGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._tickGrid.Size = new System.Drawing.Size(279, 230);
            this._tickGrid.TabIndex = 3;
            this._tickGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.TickGrid_CellEndEdit);
            this._tickGrid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.TickGrid_CellValidating);
            // 
            // _positionColumn
            // 
            this._positionColumn.HeaderText = "Position";
            this._positionColumn.Name = "_positionColumn";
            this._positionColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._positionColumn.Width = 100;
            // 
            // _labelColumn
            // 
            this._labelColumn.HeaderText = "Label";
            this._labelColumn.Name = "_labelColumn";
            this._labelColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._labelColumn.Width = 100;
            // 
            // _majorColumn
            // 
            this._majorColumn.HeaderText = "Major";
            this._majorColumn.Name = "_majorColumn";
            this._majorColumn.Width = 50;
            // 
            // _addButton
            // 
            this._addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._addButton.Location = new System.Drawing.Point(297, 60);
            this._addButton.Name = "_addButton";
            this._addButton.Size = new System.Drawing.Size(75, 23);
            this._addButton.TabIndex = 4;
            this._addButton.Text = "Add";
            this._addButton.UseVisualStyleBackColor = true;
            this._addButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // _removeButton
            // 
            this._removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._removeButton.Location = new System.Drawing.Point(297, 89);
            this._removeButton.Name = "_removeButton";
            this._removeButton.Size = new System.Drawing.Size(75, 23);
            this._removeButton.TabIndex = 5;
            this._removeButton.Text = "Remove";
            this._removeButton.UseVisualStyleBackColor = true;
            this._removeButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // _defaultsButton
            // 
            this._defaultsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._defaultsButton.Location = new System.Drawing.Point(297, 127);
            this._defaultsButton.Name = "_defaultsButton";
            this._defaultsButton.Size = new System.Drawing.Size(75, 23);
            this._defaultsButton.TabIndex = 6;
            this._defaultsButton.Text = "Defaults";
            this._defaultsButton.UseVisualStyleBackColor = true;
            this._defaultsButton.Click += new System.EventHandler(this.DefaultsButton_Click);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Location = new System.Drawing.Point(216, 306);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 7;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.CausesValidation = false;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(297, 306);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 8;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // ScaleEditorForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(384, 341);
            this.Controls.Add(this.background);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "ScaleEditorForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Custom Scale";
            this.background.ResumeLayout(false);
            this.background.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tickGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground background;
        private System.Windows.Forms.Label _modeLabel;
        private System.Windows.Forms.ComboBox _modeComboBox;
        private System.Windows.Forms.Label _rangeLabel;
        private System.Windows.Forms.DataGridView _tickGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn _positionColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn _labelColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn _majorColumn;
        private System.Windows.Forms.Button _addButton;
        private System.Windows.Forms.Button _removeButton;
        private System.Windows.Forms.Button _defaultsButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
    }
}
