/*
 * Dialog that asks how many devices to add and, for active devices, a start address and step, then
 * checks that address block with NodeCollectionManager before closing. Initialize must run before
 * the form is shown, because it sets _isActiveDevice, shows or hides the address controls and
 * seeds the start address. The OK handler validates input and sets DialogResult, while the
 * allowClose flag lets FormClosing keep the dialog open after a rejected entry. Callers read the
 * results through the IAddMultipleDevicesInfo properties, which read the controls directly.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components
{
	/// <summary>
	/// Summary description for AddDevicesForm.
	/// </summary>
	public class AddDevicesForm : System.Windows.Forms.Form, IAddMultipleDevicesInfo
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown nu_DeviceCount;
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numStartAddress;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown numToIncrementAddress;
		private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;

		/// <summary>
		/// Set by Initialize; when false, OK skips every address check and returns Yes.
		/// </summary>
		private bool _isActiveDevice = true;
		/// <summary>
		/// bu_OK has DialogResult.OK, so a click would close the modal form on its own; OK clears
		/// this flag on rejected input, and FormClosing then cancels the close.
		/// </summary>
		private bool allowClose = true;
		private readonly char[] illegalPathChars = { '\\', '?', ':', ';', '"', '{', '}', '|', ',', '`' , '~', '!', '@', '#', '$', '%', '^', '&', '*', '(', ')', '=' };
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AddDevicesForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Calls GetNewNodeAddrBlock with false, a count of 2 and a step of 1, using newAddr to
		/// seed the start address. The address controls show only for active devices.
		/// </summary>
		public void Initialize(string productName)
		{
			ushort newAddr = NodeCollection.ACTIVE_DEVICE_ADDRESS_START;
			if (NodeCollectionManager.Instance.IsActiveDevice(productName))
			{
				_isActiveDevice = true;
				NodeCollectionManager.Instance.GetNewNodeAddrBlock(false, ref newAddr, 2, 1);

				numStartAddress.Visible = true;
				label2.Visible = true;
				label3.Visible = true;
				numToIncrementAddress.Visible = true;
			}
			else
			{
				_isActiveDevice = false;
				numStartAddress.Visible = false;
				label2.Visible = false;
				label3.Visible = false;
				numToIncrementAddress.Visible = false;
			}
			// For non-active devices this stores the unchanged ACTIVE_DEVICE_ADDRESS_START in the
			// hidden control.
			numStartAddress.Value = newAddr;

			// Selects the count text so typing replaces it rather than appending.
			nu_DeviceCount.Select(0, nu_DeviceCount.Text.Length);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.nu_DeviceCount = new System.Windows.Forms.NumericUpDown();
			this.bu_OK = new System.Windows.Forms.Button();
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.numStartAddress = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.numToIncrementAddress = new System.Windows.Forms.NumericUpDown();
			this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
			((System.ComponentModel.ISupportInitialize)(this.nu_DeviceCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numStartAddress)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numToIncrementAddress)).BeginInit();
			this.teltaNexBackground1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(15, 11);
			this.label1.Name = "label1";
			this.label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.label1.Size = new System.Drawing.Size(151, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = "Device Count (1000 Max):";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nu_DeviceCount
			// 
			this.nu_DeviceCount.BackColor = System.Drawing.Color.WhiteSmoke;
			this.nu_DeviceCount.Location = new System.Drawing.Point(172, 15);
			this.nu_DeviceCount.Maximum = new System.Decimal(new int[] {
																		   1000,
																		   0,
																		   0,
																		   0});
			this.nu_DeviceCount.Minimum = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   0});
			this.nu_DeviceCount.Name = "nu_DeviceCount";
			this.nu_DeviceCount.Size = new System.Drawing.Size(58, 20);
			this.nu_DeviceCount.TabIndex = 0;
			this.nu_DeviceCount.Value = new System.Decimal(new int[] {
																		 2,
																		 0,
																		 0,
																		 0});
			// 
			// bu_OK
			// 
			this.bu_OK.BackColor = System.Drawing.Color.Gainsboro;
			this.bu_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bu_OK.Location = new System.Drawing.Point(42, 197);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.Size = new System.Drawing.Size(75, 23);
			this.bu_OK.TabIndex = 3;
			this.bu_OK.Text = "OK";
			this.bu_OK.UseVisualStyleBackColor = false;
			this.bu_OK.Click += new System.EventHandler(this.bu_OK_Click);
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.BackColor = System.Drawing.Color.Gainsboro;
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(123, 197);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.Size = new System.Drawing.Size(75, 23);
			this.bu_Cancel.TabIndex = 4;
			this.bu_Cancel.Text = "Cancel";
			this.bu_Cancel.UseVisualStyleBackColor = false;
			this.bu_Cancel.Click += new System.EventHandler(this.bu_Cancel_Click);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(15, 39);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(151, 24);
			this.label2.TabIndex = 2;
			this.label2.Text = "Start Address:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numStartAddress
			// 
			this.numStartAddress.BackColor = System.Drawing.Color.WhiteSmoke;
			this.numStartAddress.Location = new System.Drawing.Point(172, 43);
			this.numStartAddress.Maximum = new System.Decimal(new int[] {
																			65535,
																			0,
																			0,
																			0});
			this.numStartAddress.Minimum = new System.Decimal(new int[] {
																			1,
																			0,
																			0,
																			0});
			this.numStartAddress.Name = "numStartAddress";
			this.numStartAddress.Size = new System.Drawing.Size(58, 20);
			this.numStartAddress.TabIndex = 1;
			this.numStartAddress.Value = new System.Decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  0});
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Location = new System.Drawing.Point(15, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(151, 24);
			this.label3.TabIndex = 3;
			this.label3.Text = "Increment Address by:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numToIncrementAddress
			// 
			this.numToIncrementAddress.BackColor = System.Drawing.Color.WhiteSmoke;
			this.numToIncrementAddress.Location = new System.Drawing.Point(172, 72);
			this.numToIncrementAddress.Maximum = new System.Decimal(new int[] {
																				  65000,
																				  0,
																				  0,
																				  0});
			this.numToIncrementAddress.Minimum = new System.Decimal(new int[] {
																				  1,
																				  0,
																				  0,
																				  0});
			this.numToIncrementAddress.Name = "numToIncrementAddress";
			this.numToIncrementAddress.Size = new System.Drawing.Size(58, 20);
			this.numToIncrementAddress.TabIndex = 2;
			this.numToIncrementAddress.Value = new System.Decimal(new int[] {
																				1,
																				0,
																				0,
																				0});
			// 
			// teltaNexBackground1
			// 
			this.teltaNexBackground1.Controls.Add(this.label1);
			this.teltaNexBackground1.Controls.Add(this.numToIncrementAddress);
			this.teltaNexBackground1.Controls.Add(this.nu_DeviceCount);
			this.teltaNexBackground1.Controls.Add(this.label3);
			this.teltaNexBackground1.Controls.Add(this.numStartAddress);
			this.teltaNexBackground1.Controls.Add(this.bu_OK);
			this.teltaNexBackground1.Controls.Add(this.label2);
			this.teltaNexBackground1.Controls.Add(this.bu_Cancel);
			this.teltaNexBackground1.Location = new System.Drawing.Point(-1, -1);
			this.teltaNexBackground1.Name = "teltaNexBackground1";
			this.teltaNexBackground1.Size = new System.Drawing.Size(242, 230);
			this.teltaNexBackground1.TabIndex = 0;
			// 
			// AddDevicesForm
			// 
			this.AcceptButton = this.bu_OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(240, 228);
			this.ControlBox = false;
			this.Controls.Add(this.teltaNexBackground1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddDevicesForm";
			this.ShowInTaskbar = false;
			this.Text = "Add Devices";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddDevicesForm_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.nu_DeviceCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numStartAddress)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numToIncrementAddress)).EndInit();
			this.teltaNexBackground1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	
		#region IAddMultipleDevicesInfo interface
		public IAddMultipleDevicesInfo FormData
		{
			get
			{
				return (IAddMultipleDevicesInfo)this;
			}
		}

		public int DeviceCount 
		{
			get
			{
				return Decimal.ToInt32(nu_DeviceCount.Value);
			}
		}

		public UInt16 StartingAddress
		{
			get
			{
				// Rounds to a whole number, then parses its string form. For example, 12 gives
				// "12" and then 12. The control's 1 to 65535 range keeps the parse within UInt16.
				return UInt16.Parse(Decimal.Round(numStartAddress.Value, 0).ToString());
			}
		}
		public UInt16 IncrementAddress
		{
			get
			{
				return UInt16.Parse(Decimal.Round(numToIncrementAddress.Value, 0).ToString());
			}
		}
		#endregion

		private void bu_OK_Click(object sender, System.EventArgs e)
		{
			allowClose = true;
			// The count control tops out at 1000, so the cast to ushort cannot overflow.
			ushort writePosition = (ushort) nu_DeviceCount.Value;
			if (writePosition > 100)
			{
				DialogResult continueResult = MessageBox.Show(this, "Warning: Adding more than 100 devices at a time can take awhile. Continue anyway?", TeltaNexStrings.APP_NAME, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

				if (continueResult == DialogResult.No)
				{
					allowClose = false;
					return;
				}
			}

			if (this._isActiveDevice)
			{
				string convertValue = Decimal.Round(numStartAddress.Value, 0).ToString();
				// Attempt to convert the text to a number.
				if (convertValue == "")
				{
					MessageBox.Show("The starting address cannot be empty.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					allowClose = false;
					return;
				}

				int checkIntBounds = Convert.ToInt32(convertValue);
				if ( checkIntBounds < 1 || checkIntBounds > 65535 )
				{
					MessageBox.Show("The starting address must be between 1 and 65535.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					allowClose = false;
					return;
				}

				ushort startAddr = ushort.Parse( convertValue );

				// The sum is computed as int, so it cannot wrap. For example, 65000 + 600 = 65600
				// is rejected.
				if (startAddr + writePosition > 65535)
				{
					MessageBox.Show("The starting address plus number of devices must not exceed 65535.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					allowClose = false;
					return;
				}

				// Calls GetNewNodeAddrBlock with true and the chosen step. A false result leads to
				// a fallback offer or a refusal.
				if (NodeCollectionManager.Instance.GetNewNodeAddrBlock(true, ref startAddr, writePosition, IncrementAddress) == false)
				{
					// If the increment address is 1, then give the user the option to use the open
					//	addresses only.  If it's greater than 1, there's no way to Auto-Address with
					//	gaps.
					if (IncrementAddress == 1)
					{
						// Calls again with false and a step of 1, which updates startAddr to the
						// address suggested to the user.
						NodeCollectionManager.Instance.GetNewNodeAddrBlock(false, ref startAddr, writePosition, 1);

						// The message box answer becomes the form's result. Yes writes the
						// suggested start back into the control, so StartingAddress then returns
						// it.
						this.DialogResult = System.Windows.Forms.MessageBox.Show("There is a conflict with at least one address in the list. Would you like to start at address " + startAddr + " instead?", "Add Multiple Devices", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
						if(this.DialogResult == System.Windows.Forms.DialogResult.Yes)
						{
							numStartAddress.Text = startAddr.ToString();
						}
						else
						{
							this.DialogResult = System.Windows.Forms.DialogResult.No;
						}
					}
					else
					{
						MessageBox.Show("There is a conflict with at least one address in the list. No devices were added.", "Add Multiple Devices", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						this.DialogResult = System.Windows.Forms.DialogResult.No;
					}
				}
				else
					this.DialogResult = System.Windows.Forms.DialogResult.Yes;
			}
			else
			{
				this.DialogResult = System.Windows.Forms.DialogResult.Yes;
			}

			// allowClose is still true here, so the close goes through with DialogResult Yes or
			// No.
			this.Close();
		}

		private void bu_Cancel_Click(object sender, System.EventArgs e)
		{
			allowClose = true;
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Cancels any close, including the automatic close caused by bu_OK's DialogResult, while
		/// allowClose is false.
		/// </summary>
		private void AddDevicesForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (!allowClose)
			{
				e.Cancel = true;
			}
		}
	}
}
