namespace TELTANEX.VALRIBEX.Controls
{
	partial class GraphAPSControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.deviceLabel = new System.Windows.Forms.Label();
			this.deviceList = new System.Windows.Forms.ListBox();
			this.objectLabel = new System.Windows.Forms.Label();
			this.objectList = new System.Windows.Forms.ListBox();
			this.parameterLabel = new System.Windows.Forms.Label();
			this.parameterList = new System.Windows.Forms.ListBox();
			this.slotList = new System.Windows.Forms.ListView();
			this.setColumn = new System.Windows.Forms.ColumnHeader();
			this.slotColumn = new System.Windows.Forms.ColumnHeader();
			this.assignedColumn = new System.Windows.Forms.ColumnHeader();
			this.assignButton = new System.Windows.Forms.Button();
			this.clearButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// deviceLabel
			// 
			this.deviceLabel.Location = new System.Drawing.Point(3, 3);
			this.deviceLabel.Name = "deviceLabel";
			this.deviceLabel.Size = new System.Drawing.Size(200, 16);
			this.deviceLabel.TabIndex = 0;
			this.deviceLabel.Text = "Device";
			// 
			// deviceList
			// 
			this.deviceList.IntegralHeight = false;
			this.deviceList.Location = new System.Drawing.Point(3, 21);
			this.deviceList.Name = "deviceList";
			this.deviceList.Size = new System.Drawing.Size(200, 120);
			this.deviceList.TabIndex = 1;
			this.deviceList.SelectedIndexChanged += new System.EventHandler(this.deviceList_SelectedIndexChanged);
			// 
			// objectLabel
			// 
			this.objectLabel.Location = new System.Drawing.Point(3, 147);
			this.objectLabel.Name = "objectLabel";
			this.objectLabel.Size = new System.Drawing.Size(200, 16);
			this.objectLabel.TabIndex = 2;
			this.objectLabel.Text = "Object";
			// 
			// objectList
			// 
			this.objectList.IntegralHeight = false;
			this.objectList.Location = new System.Drawing.Point(3, 165);
			this.objectList.Name = "objectList";
			this.objectList.Size = new System.Drawing.Size(200, 150);
			this.objectList.TabIndex = 3;
			this.objectList.SelectedIndexChanged += new System.EventHandler(this.objectList_SelectedIndexChanged);
			// 
			// parameterLabel
			// 
			this.parameterLabel.Location = new System.Drawing.Point(209, 3);
			this.parameterLabel.Name = "parameterLabel";
			this.parameterLabel.Size = new System.Drawing.Size(200, 16);
			this.parameterLabel.TabIndex = 4;
			this.parameterLabel.Text = "Parameter";
			// 
			// parameterList
			// 
			this.parameterList.IntegralHeight = false;
			this.parameterList.Location = new System.Drawing.Point(209, 21);
			this.parameterList.Name = "parameterList";
			this.parameterList.Size = new System.Drawing.Size(200, 294);
			this.parameterList.TabIndex = 5;
			// 
			// slotList
			// 
			this.slotList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.setColumn,
			this.slotColumn,
			this.assignedColumn});
			this.slotList.FullRowSelect = true;
			this.slotList.HideSelection = false;
			this.slotList.Location = new System.Drawing.Point(415, 21);
			this.slotList.MultiSelect = false;
			this.slotList.Name = "slotList";
			this.slotList.Size = new System.Drawing.Size(380, 294);
			this.slotList.TabIndex = 6;
			this.slotList.View = System.Windows.Forms.View.Details;
			// 
			// setColumn
			// 
			this.setColumn.Text = "Set";
			this.setColumn.Width = 35;
			// 
			// slotColumn
			// 
			this.slotColumn.Text = "Parameter";
			this.slotColumn.Width = 120;
			// 
			// assignedColumn
			// 
			this.assignedColumn.Text = "Assigned";
			this.assignedColumn.Width = 200;
			// 
			// assignButton
			// 
			this.assignButton.Location = new System.Drawing.Point(415, 321);
			this.assignButton.Name = "assignButton";
			this.assignButton.Size = new System.Drawing.Size(75, 23);
			this.assignButton.TabIndex = 7;
			this.assignButton.Text = "Assign";
			this.assignButton.Click += new System.EventHandler(this.assignButton_Click);
			// 
			// clearButton
			// 
			this.clearButton.Location = new System.Drawing.Point(496, 321);
			this.clearButton.Name = "clearButton";
			this.clearButton.Size = new System.Drawing.Size(75, 23);
			this.clearButton.TabIndex = 8;
			this.clearButton.Text = "Clear";
			this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
			// 
			// GraphAPSControl
			// 
			this.Controls.Add(this.deviceLabel);
			this.Controls.Add(this.deviceList);
			this.Controls.Add(this.objectLabel);
			this.Controls.Add(this.objectList);
			this.Controls.Add(this.parameterLabel);
			this.Controls.Add(this.parameterList);
			this.Controls.Add(this.slotList);
			this.Controls.Add(this.assignButton);
			this.Controls.Add(this.clearButton);
			this.Name = "GraphAPSControl";
			this.Size = new System.Drawing.Size(800, 350);
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.Label deviceLabel;
		private System.Windows.Forms.ListBox deviceList;
		private System.Windows.Forms.Label objectLabel;
		private System.Windows.Forms.ListBox objectList;
		private System.Windows.Forms.Label parameterLabel;
		private System.Windows.Forms.ListBox parameterList;
		private System.Windows.Forms.ListView slotList;
		private System.Windows.Forms.ColumnHeader setColumn;
		private System.Windows.Forms.ColumnHeader slotColumn;
		private System.Windows.Forms.ColumnHeader assignedColumn;
		private System.Windows.Forms.Button assignButton;
		private System.Windows.Forms.Button clearButton;
	}
}
