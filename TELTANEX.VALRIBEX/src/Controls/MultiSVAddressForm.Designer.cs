namespace TELTANEX.VALRIBEX.Controls
{
    partial class MultiSVAddressForm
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
            this._hintLabel = new System.Windows.Forms.Label();
            this._paramGrid = new System.Windows.Forms.DataGridView();
            this._deviceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._vdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._objectColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._addButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this.background.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._paramGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // background
            // 
            this.background.Controls.Add(this._hintLabel);
            this.background.Controls.Add(this._paramGrid);
            this.background.Controls.Add(this._addButton);
            this.background.Controls.Add(this._removeButton);
            this.background.Controls.Add(this._okButton);
            this.background.Controls.Add(this._cancelButton);
            this.background.Dock = System.Windows.Forms.DockStyle.Fill;
            this.background.Location = new System.Drawing.Point(0, 0);
            this.background.Name = "background";
            this.background.Size = new System.Drawing.Size(624, 291);
            this.background.TabIndex = 0;
            // 
            // _hintLabel
            // 
            this._hintLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._hintLabel.BackColor = System.Drawing.Color.Transparent;
            this._hintLabel.Location = new System.Drawing.Point(12, 9);
            this._hintLabel.Name = "_hintLabel";
            this._hintLabel.Size = new System.Drawing.Size(600, 30);
            this._hintLabel.TabIndex = 0;
            this._hintLabel.Text = "One row per set of parameters: the object they belong to and the parameter ID of each control point.";
            // 
            // _paramGrid
            // 
            this._paramGrid.AllowUserToAddRows = false;
            this._paramGrid.AllowUserToDeleteRows = false;
            this._paramGrid.AllowUserToResizeRows = false;
            this._paramGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._paramGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._paramGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._deviceColumn,
            this._vdColumn,
            this._objectColumn});
            this._paramGrid.Location = new System.Drawing.Point(12, 42);
            this._paramGrid.MultiSelect = false;
            this._paramGrid.Name = "_paramGrid";
            this._paramGrid.RowHeadersWidth = 24;
            this._paramGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._paramGrid.Size = new System.Drawing.Size(600, 200);
            this._paramGrid.TabIndex = 1;
            this._paramGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.ParamGrid_CellEndEdit);
            // 
            // _deviceColumn
            // 
            this._deviceColumn.HeaderText = "Device Address";
            this._deviceColumn.Name = "_deviceColumn";
            this._deviceColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._deviceColumn.Width = 70;
            // 
            // _vdColumn
            // 
            this._vdColumn.HeaderText = "Virtual Device";
            this._vdColumn.Name = "_vdColumn";
            this._vdColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._vdColumn.Width = 60;
            // 
            // _objectColumn
            // 
            this._objectColumn.HeaderText = "Object Address";
            this._objectColumn.Name = "_objectColumn";
            this._objectColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._objectColumn.Width = 80;
            // 
            // _addButton
            // 
            this._addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._addButton.Location = new System.Drawing.Point(12, 256);
            this._addButton.Name = "_addButton";
            this._addButton.Size = new System.Drawing.Size(75, 23);
            this._addButton.TabIndex = 2;
            this._addButton.Text = "Add";
            this._addButton.UseVisualStyleBackColor = true;
            this._addButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // _removeButton
            // 
            this._removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._removeButton.Location = new System.Drawing.Point(93, 256);
            this._removeButton.Name = "_removeButton";
            this._removeButton.Size = new System.Drawing.Size(75, 23);
            this._removeButton.TabIndex = 3;
            this._removeButton.Text = "Remove";
            this._removeButton.UseVisualStyleBackColor = true;
            this._removeButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Location = new System.Drawing.Point(456, 256);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 4;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(537, 256);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 5;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // MultiSVAddressForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(624, 291);
            this.Controls.Add(this.background);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(480, 240);
            this.Name = "MultiSVAddressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Parameter Addresses";
            this.background.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._paramGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground background;
        private System.Windows.Forms.Label _hintLabel;
        private System.Windows.Forms.DataGridView _paramGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn _deviceColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn _vdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn _objectColumn;
        private System.Windows.Forms.Button _addButton;
        private System.Windows.Forms.Button _removeButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
    }
}
