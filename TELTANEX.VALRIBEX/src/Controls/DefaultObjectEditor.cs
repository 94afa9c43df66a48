/*
 * Builds a form with one editing row for each state variable of an Object, binding every row's
 * controls to that variable through a StateVariableItem with the variable's index. The File menu
 * writes the object as XML under an "Objects" root, or reads such a file back into the same object
 * and then refreshes the controls. Rows sit at fixed positions and move only when the scroll
 * handler shifts them, while size changes recompute the scroll range from the content height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;

using TELTANEX.VALRIBEX;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Controls;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// One row per state variable, 25 pixels apart from y=15: a segment meter for SegMeter-flagged
	/// variables, else a slider with a text box.
	/// </summary>
	public class DefaultObjectEditor : TeltaNexControlForm
	{
		/// <summary>
		/// Indexed by state variable. Slider and text box entries stay null for segment-meter rows,
		/// and meter entries stay null for slider rows.
		/// </summary>
		Label[] label;
		TeltaNexSliderH[] teltaNexSliderH;
		TeltaNexTextBox[] teltaNexTextBox;
		TeltaNexSegMeter[] teltaNexSegMeter2;		
		private System.Windows.Forms.VScrollBar vScrollBar1;
		/// <summary>
		/// The edited object. Loading a file writes into this same instance and replaces nothing.
		/// </summary>
		protected internal Object O;
		int svCount;
		/// <summary>
		/// Content height, svCount*25+30. With 30 variables that is 780, over the 530 cap, so the
		/// scroll bar maximum is 250.
		/// </summary>
		int cur;
		/// <summary>
		/// Vertical offset of the rows, zero or negative once scrolled.
		/// </summary>
		int pos;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;

		public DefaultObjectEditor(Object obj)
		{
			O=obj;
			// Must be set before InitializeComponent, which sizes the control arrays from it.
			svCount = O.StateVariables.Count;
			InitializeComponent();
			AttachControls(obj);
		}

		/// <summary>
		/// Builds every row, then sizes the form to the content height. A form taller than 530
		/// pixels is capped at 530 and gets the scroll bar.
		/// </summary>
		private void InitializeComponent() 
		{
			new System.Resources.ResourceManager(typeof(DefaultObjectEditor));
			label = new Label[svCount];
			teltaNexSliderH = new TeltaNexSliderH[svCount];
            teltaNexTextBox = new TeltaNexTextBox[svCount];
            teltaNexSegMeter2 = new TeltaNexSegMeter[svCount];
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem1});
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2,
																					  this.menuItem3});
			this.menuItem1.Text = "File";
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Save As...";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "Open...";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			this.SuspendLayout();
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.TabIndex = 30;
			for (ushort i = 0; i < svCount; i++)
			{
				this.label[i] = new System.Windows.Forms.Label();
				this.label[i].Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
				this.label[i].ForeColor = System.Drawing.Color.White;
				this.label[i].BackColor = System.Drawing.Color.DimGray;
				this.label[i].Location = new System.Drawing.Point(15, 15 + i * 25);
				this.label[i].Size = new System.Drawing.Size(85, 20);
				this.label[i].Name = "label1";
				this.label[i].TabIndex = i;
				if (O.StateVariables[i] != null)
				{
					this.label[i].Text = O.StateVariables[i].Name;
					if ((ushort)(O.StateVariables[i].Flags & StateVariableFlags.SegMeter) == (ushort)StateVariableFlags.SegMeter)
					{
						this.teltaNexSegMeter2[i] = new TeltaNexSegMeter();
						this.teltaNexSegMeter2[i].BackColor = System.Drawing.Color.Transparent;
						this.teltaNexSegMeter2[i].BottomBorder = 0;
						this.teltaNexSegMeter2[i].LeftBorder = 0;
						this.teltaNexSegMeter2[i].TopBorder = 0;
						this.teltaNexSegMeter2[i].RightBorder = 0;
						this.teltaNexSegMeter2[i].Location = new System.Drawing.Point(105, 15 + i * 25);
						this.teltaNexSegMeter2[i].Name = "teltaNexSegMeter2";
						this.teltaNexSegMeter2[i].OffColor = System.Drawing.Color.Black;
						this.teltaNexSegMeter2[i].Orientation = MeterOrientation.Left_to_Right;
                        this.teltaNexSegMeter2[i].Section1Color = System.Drawing.Color.Black;
                        this.teltaNexSegMeter2[i].Section2Color = System.Drawing.Color.Black;
                        this.teltaNexSegMeter2[i].Section3Color = System.Drawing.Color.Black;
						this.teltaNexSegMeter2[i].SegBorder = System.Drawing.Color.LightGray;
						this.teltaNexSegMeter2[i].SegmentCount = 20;
						this.teltaNexSegMeter2[i].SegmentSpacing = 2;
						this.teltaNexSegMeter2[i].Size = new System.Drawing.Size(305, 20);
						this.teltaNexSegMeter2[i].TabIndex = 83;
						this.teltaNexSegMeter2[i].ToolTipText = "";
						this.teltaNexSegMeter2[i].Attach(new StateVariableItem((Object)O, i, 0));
						this.Controls.Add(this.teltaNexSegMeter2[i]);
						this.Controls.Add(this.label[i]);
					}
					else
					{
						this.teltaNexSliderH[i] = new TeltaNexSliderH();
						this.teltaNexSliderH[i].BackColor = System.Drawing.Color.DimGray;
						this.teltaNexSliderH[i].ChannelCenter = 0.5F;
						this.teltaNexSliderH[i].ChannelColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(50)), ((System.Byte)(50)));
						this.teltaNexSliderH[i].InitialValue = 0.5;
						this.teltaNexSliderH[i].MajorTickLength = 6;
						this.teltaNexSliderH[i].MinorTickLength = 3;
						this.teltaNexSliderH[i].Location = new System.Drawing.Point(105, 15 + i * 25);
						this.teltaNexSliderH[i].MajorTickColor = System.Drawing.Color.Black;
						this.teltaNexSliderH[i].MinorTickColor = System.Drawing.Color.DarkBlue;
						this.teltaNexSliderH[i].Name = "teltaNexSliderH1";
						this.teltaNexSliderH[i].Size = new System.Drawing.Size(200, 20);
						this.teltaNexSliderH[i].TabIndex = i;
						this.teltaNexSliderH[i].TabStop = true;
						
						this.teltaNexSliderH[i].InterfaceType = TELTANEX.VALRIBEX.Controls.BumpInterface.Bump;
						this.teltaNexSliderH[i].Increment = 1;
						this.teltaNexSliderH[i].Attach(new StateVariableItem((Object)O, i, 0));
						this.teltaNexTextBox[i] = new TeltaNexTextBox();
						this.teltaNexTextBox[i].BackColor = System.Drawing.Color.Black;
						this.teltaNexTextBox[i].Font = new System.Drawing.Font("Arial", 7F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
						this.teltaNexTextBox[i].ForeColor = System.Drawing.Color.White;
						this.teltaNexTextBox[i].Border3DStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
						this.teltaNexTextBox[i].Location = new System.Drawing.Point(310, 15 + i * 25);
						this.teltaNexTextBox[i].Name = "teltaNexTextBox1";
						this.teltaNexTextBox[i].Size = new System.Drawing.Size(94, 20);
						this.teltaNexTextBox[i].TabIndex = i;
						this.teltaNexTextBox[i].TabStop = true;
						this.teltaNexTextBox[i].Text = "teltaNexTextBox1";
						this.teltaNexTextBox[i].TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
						this.teltaNexTextBox[i].Attach(new StateVariableItem((Object)O, i, 0));
						this.Controls.Add(this.teltaNexTextBox[i]);
						this.Controls.Add(this.teltaNexSliderH[i]);
						this.Controls.Add(this.label[i]);
					}
				}
			}
			this.Controls.Add(this.vScrollBar1);
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.MaximizeBox = false;
			this.BackColor = System.Drawing.Color.Gray;
			cur = svCount * 25 + 30;
            
			if (cur > 530)
			{
				this.ClientSize = new System.Drawing.Size(440, 530);
				this.vScrollBar1.Location = new System.Drawing.Point(425, 0);
				this.vScrollBar1.Size  = new Size(17, 530);
				this.vScrollBar1.Minimum = 0;
				this.vScrollBar1.SmallChange = 25;
				this.vScrollBar1.LargeChange = 50;
				this.vScrollBar1.Maximum = cur - 530 + this.vScrollBar1.LargeChange - 1;
			}
			else
			{
				this.ClientSize = new System.Drawing.Size(425, cur);
				vScrollBar1.Visible = false;
			}
			this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
			this.Name = "DefaultObjectEditor";
			this.Text = O.Name + " (" + O.Node.Address + "," + O.VirtualDevice.Index + "," +
				O.Address  + ")";
			this.ResumeLayout(false);
			this.SizeChanged += new EventHandler(this.DefaultObjectEditor_SizeChanged);
		}
		private	void menuItem2_Click(object sender, System.EventArgs e)
		{
			saveFileDialog1.Filter="Object File (*.hpo)|*.hpo";
			if (saveFileDialog1.ShowDialog() != DialogResult.OK) return;
			string filename=saveFileDialog1.FileName;
			if (filename.Length > 0)
			{
				// With a null encoding the writer uses UTF-8, and Formatting.None writes no
				// indentation.
				XmlTextWriter xmlWriter = new XmlTextWriter(filename, null);
				xmlWriter.Formatting = Formatting.None;
				try
				{
					// The "Objects" root matches the end tag that stops the load loop.
					xmlWriter.WriteStartElement("Objects");
					O.ToXml(xmlWriter);
					xmlWriter.WriteEndElement();
				}
				catch(Exception ex) 
				{
					// The partly written file is deleted, so a failed save leaves no file behind.
					TeltaNexLog.Log(ex);
					// The writer is closed before the delete so the file is no longer held open.
					xmlWriter.Close();
					FileInfo fi = new FileInfo(filename);
					if(fi.Exists)
						fi.Delete();
				}
				finally
				{
					if(xmlWriter != null)
						xmlWriter.Close();
				}
			}
		}

		private	void menuItem3_Click(object sender, System.EventArgs e)
		{
			openFileDialog1.Filter="Object File (*.hpo)|*.hpo";
			if (openFileDialog1.ShowDialog() != DialogResult.OK) return;
			string filename=openFileDialog1.FileName;
			if (filename.Length > 0)
			{
				XmlTextReader xmlReader = new XmlTextReader(filename);
				try
				{
					// External resources referenced by the file are not fetched.
					xmlReader.XmlResolver = null;
					xmlReader.WhitespaceHandling = WhitespaceHandling.None;
					// Moves to the root element. Reading then continues from there until the
					// "Objects" end tag or the end of input.
					xmlReader.MoveToContent();
					bool done = false;
					while (!done && xmlReader.Read())
					{
						// Empty elements are skipped, so an empty Object element never reaches
						// FromXml.
						if (xmlReader.IsEmptyElement) continue;
						switch(xmlReader.NodeType)
						{
							case XmlNodeType.Element: 
								switch (xmlReader.Name)
								{
									case "Object": 
										// Each Object element is loaded into the same object in
										// turn.
										O.FromXml(xmlReader);
										break;
								};
								break;
							case XmlNodeType.EndElement:
								switch(xmlReader.Name)
								{
									case "Objects":
										done = true;
										break;
								};
								break;
						}
					}
				}
				catch(Exception ex) 
				{
					TeltaNexLog.Log(ex);
				}
				finally
				{
					if(xmlReader != null)
						xmlReader.Close();
				}
				// Runs even after a failed load, showing whatever state the object then holds.
				UpdateControls();
			}
		}
		
		private void vScrollBar1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			System.Drawing.Point pt = this.AutoScrollPosition;
			pt.Y += e.Delta;
		}

		/// <summary>
		/// With NewValue 50, pos becomes -50, so row 0 moves to y=-35 and row 3 to y=40.
		/// </summary>
		private void vScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			// Negated so the rows move up as the bar moves down.
			pos = -e.NewValue;
			this.SuspendLayout();
			for (ushort i = 0; i < svCount; i++)
			{
				label[i].Location = new System.Drawing.Point(15, pos + 15 + i * 25);
				// Checks the same flag used at construction, so each row moves the controls it
				// actually has.
				if ((ushort)(O.StateVariables[i].Flags & StateVariableFlags.SegMeter) == (ushort)StateVariableFlags.SegMeter)
				{
					this.teltaNexSegMeter2[i].Location = new System.Drawing.Point(105, pos + 15 + i * 25);
				}
				else
				{
					this.teltaNexSliderH[i].Location = new System.Drawing.Point(105, pos + 15 + i * 25);
					this.teltaNexTextBox[i].Location = new System.Drawing.Point(310, pos + 15 + i * 25);
				}
			}
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Keeps the content's bottom from rising above the window's bottom edge and rebuilds the
		/// scroll range for the new height.
		/// </summary>
		private void DefaultObjectEditor_SizeChanged(object sender, System.EventArgs e)
		{
			int height = this.ClientRectangle.Height;
			// With cur 780, pos -300 and height 530, 830 > 780. pos becomes 250, and the handler
			// then sets it to -250, which aligns the last row with the bottom.
			if ((height - pos) > cur)
			{
				// This value becomes the bar position, which the scroll handler negates into the
				// row offset.
				pos = Math.Max(0, cur - height);
					this.vScrollBar1_Scroll(this,new ScrollEventArgs(ScrollEventType.EndScroll, pos));
			}
			if (cur > height)
			{
				// The width of 440 leaves room for the 17-pixel bar; 425 is used without it.
				this.ClientSize = new System.Drawing.Size(440, height);
				this.vScrollBar1.Size  = new Size(17, height);
				// A scroll bar reaches at most Maximum-LargeChange+1. At height 530 that is
				// 299-50+1, so it reaches 250, the hidden content height.
				this.vScrollBar1.Maximum = cur - height + this.vScrollBar1.LargeChange - 1;
				this.vScrollBar1.Visible = true;
			}
			else
			{
				this.ClientSize = new System.Drawing.Size(425, height);
				vScrollBar1.Visible = false;
			}
		}
	}
}
