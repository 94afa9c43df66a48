namespace RenvaTra
{
    partial class ChannelPickingGrid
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._dataGridViewIO = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IO_1 = new RenvaTra.DataGridViewChannelColumn();
            this.IO_2 = new RenvaTra.DataGridViewChannelColumn();
            this.IO_3 = new RenvaTra.DataGridViewChannelColumn();
            this.IO_4 = new RenvaTra.DataGridViewChannelColumn();
            this.IO_5 = new RenvaTra.DataGridViewChannelColumn();
            this.IO_6 = new RenvaTra.DataGridViewChannelColumn();
            this.IO_7 = new RenvaTra.DataGridViewChannelColumn();
            this.IO_8 = new RenvaTra.DataGridViewChannelColumn();
            ((System.ComponentModel.ISupportInitialize)(this._dataGridViewIO)).BeginInit();
            this.SuspendLayout();
            // 
            // _dataGridViewIO
            // 
            this._dataGridViewIO.AllowUserToAddRows = false;
            this._dataGridViewIO.AllowUserToDeleteRows = false;
            this._dataGridViewIO.AllowUserToResizeColumns = false;
            this._dataGridViewIO.AllowUserToResizeRows = false;
            this._dataGridViewIO.BackgroundColor = System.Drawing.SystemColors.Window;
            this._dataGridViewIO.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridViewIO.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.IO_1,
            this.IO_2,
            this.IO_3,
            this.IO_4,
            this.IO_5,
            this.IO_6,
            this.IO_7,
            this.IO_8});
            this._dataGridViewIO.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dataGridViewIO.Location = new System.Drawing.Point(0, 0);
            this._dataGridViewIO.MultiSelect = false;
            this._dataGridViewIO.Name = "_dataGridViewIO";
            this._dataGridViewIO.RowHeadersVisible = false;
            this._dataGridViewIO.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._dataGridViewIO.Size = new System.Drawing.Size(431, 177);
            this._dataGridViewIO.TabIndex = 22;
            this._dataGridViewIO.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this._dataGridViewIO_CellContentClick);
            this._dataGridViewIO.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this._dataGridViewIO_CellClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "ID";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.Width = 65;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Device";
            this.dataGridViewTextBoxColumn2.MinimumWidth = 100;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Width = 198;
            // 
            // IO_1
            // 
            this.IO_1.HeaderText = "1";
            this.IO_1.Name = "IO_1";
            this.IO_1.Width = 20;
            // 
            // IO_2
            // 
            this.IO_2.HeaderText = "2";
            this.IO_2.Name = "IO_2";
            this.IO_2.Width = 20;
            // 
            // IO_3
            // 
            this.IO_3.HeaderText = "3";
            this.IO_3.Name = "IO_3";
            this.IO_3.Width = 20;
            // 
            // IO_4
            // 
            this.IO_4.HeaderText = "4";
            this.IO_4.Name = "IO_4";
            this.IO_4.Width = 20;
            // 
            // IO_5
            // 
            this.IO_5.HeaderText = "5";
            this.IO_5.Name = "IO_5";
            this.IO_5.Width = 20;
            // 
            // IO_6
            // 
            this.IO_6.HeaderText = "6";
            this.IO_6.Name = "IO_6";
            this.IO_6.Width = 20;
            // 
            // IO_7
            // 
            this.IO_7.HeaderText = "7";
            this.IO_7.Name = "IO_7";
            this.IO_7.Width = 20;
            // 
            // IO_8
            // 
            this.IO_8.HeaderText = "8";
            this.IO_8.Name = "IO_8";
            this.IO_8.Width = 20;
            // 
            // ChannelPickingGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dataGridViewIO);
            this.Name = "ChannelPickingGrid";
            this.Size = new System.Drawing.Size(431, 177);
            ((System.ComponentModel.ISupportInitialize)(this._dataGridViewIO)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView _dataGridViewIO;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewChannelColumn IO_1;
        private DataGridViewChannelColumn IO_2;
        private DataGridViewChannelColumn IO_3;
        private DataGridViewChannelColumn IO_4;
        private DataGridViewChannelColumn IO_5;
        private DataGridViewChannelColumn IO_6;
        private DataGridViewChannelColumn IO_7;
        private DataGridViewChannelColumn IO_8;

    }
}
