/*
 * Shows a top-most, centered tool window with a progress bar and a Cancel button while other code
 * runs. The constructor sets the range and shows the window at once, so the caller drives it
 * afterwards: it pushes values through UpdateProgress and reads UserClosed to learn whether Cancel
 * was pressed. Pressing Cancel only raises that flag, and the window stays open until the caller
 * closes it.
 */
namespace TELTANEX.VALRIBEX.Components
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
	using Infragistics.Win;
    using Infragistics.Win.UltraWinProgressBar;

    public class TeltaNexProgressBar : Form
    {
        #region Member variable declarations

        /// <summary>
        /// Set only by the Cancel button or the public setter; nothing in this class clears it.
        /// </summary>
        private bool _userClosed;
        private System.ComponentModel.IContainer components;
        private UltraProgressBar progressBar1;
        private Button cancelButton;
        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;

        #endregion

        #region Public Properties

        public bool UserClosed
        {
            get { return _userClosed; }
            set { _userClosed = value; }
        }

        #endregion

        #region Constructor

        public TeltaNexProgressBar(int minimum, int maximum)
        {
            InitializeComponent();
            progressBar1.Minimum = minimum;
            progressBar1.Maximum = maximum;

            // Show is non-modal, so the constructor returns at once and the caller keeps control
            // of its own loop.
            Show();
        }

        #endregion

        #region Public API

        public void UpdateProgress(int progress)
        {
            progressBar1.Value = progress;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Cancel the transaction.
        /// </summary>
        /// <param name="sender">A reference to the object that originated the event.</param>
        /// <param name="e">An EventArgs object that contains the event data.</param>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Closes nothing here; a caller that never reads UserClosed will not notice the click.
            _userClosed = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">A Boolean that, if true, releases both managed and unmanaged resources; otherwise, releases only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
            this.cancelButton = new System.Windows.Forms.Button();
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
            appearance.BackColor = System.Drawing.Color.Gray;
            appearance.BackColor2 = System.Drawing.Color.Black;
            appearance.ForeColor = System.Drawing.Color.SteelBlue;
            this.progressBar1.Appearance = appearance;
            this.progressBar1.BorderStyle = Infragistics.Win.UIElementBorderStyle.Raised;
            this.progressBar1.Location = new System.Drawing.Point(20, 11);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(4);
            this.progressBar1.Name = "progressBar1";
            Infragistics.Win.UltraWinProgressBar.PercentSetting percentSetting1 = new Infragistics.Win.UltraWinProgressBar.PercentSetting();
            percentSetting1.Percent = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.progressBar1.PercentSettings.Add(percentSetting1);
            this.progressBar1.Size = new System.Drawing.Size(547, 26);
            this.progressBar1.TabIndex = 0;
            this.progressBar1.Text = "[Formatted]";
            this.progressBar1.UseWaitCursor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(240, 44);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(4);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 28);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.UseWaitCursor = true;
            this.cancelButton.Click += new System.EventHandler(cancelButton_Click);
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this.progressBar1);
            this.teltaNexBackground1.Controls.Add(this.cancelButton);
            this.teltaNexBackground1.Location = new System.Drawing.Point(-1, -1);
            this.teltaNexBackground1.Margin = new System.Windows.Forms.Padding(4);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(592, 101);
            this.teltaNexBackground1.TabIndex = 2;
            this.teltaNexBackground1.UseWaitCursor = true;
            // 
            // TeltaNexProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 101);
            this.ControlBox = false;
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TeltaNexProgressBar";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Creating Custom Panels";
            this.TopMost = true;
            this.UseWaitCursor = true;
            this.teltaNexBackground1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
        #endregion
    }
}
