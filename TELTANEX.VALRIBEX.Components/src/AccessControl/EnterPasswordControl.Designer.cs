namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    partial class EnterPasswordControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label _label3;
        private System.Windows.Forms.TextBox _textBox3;
        private System.Windows.Forms.TextBox _textBox2;
        private System.Windows.Forms.TextBox _textBox1;
        private System.Windows.Forms.Label _label2;
        private System.Windows.Forms.Label _label1;
        private System.Windows.Forms.Panel _errPanel;
        private System.Windows.Forms.Label _errLabel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._label3 = new System.Windows.Forms.Label();
            this._textBox3 = new System.Windows.Forms.TextBox();
            this._textBox2 = new System.Windows.Forms.TextBox();
            this._textBox1 = new System.Windows.Forms.TextBox();
            this._label2 = new System.Windows.Forms.Label();
            this._label1 = new System.Windows.Forms.Label();
            this._errPanel = new System.Windows.Forms.Panel();
            this._errLabel = new System.Windows.Forms.Label();
            this._errPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _label3
            // 
            this._label3.BackColor = System.Drawing.Color.Transparent;
            this._label3.Location = new System.Drawing.Point(12, 85);
            this._label3.Name = "_label3";
            this._label3.Size = new System.Drawing.Size(150, 17);
            this._label3.TabIndex = 5;
            this._label3.Text = "label3";
            // 
            // _textBox3
            // 
            this._textBox3.Location = new System.Drawing.Point(168, 82);
            this._textBox3.Name = "_textBox3";
            this._textBox3.PasswordChar = '*';
            this._textBox3.Size = new System.Drawing.Size(132, 20);
            this._textBox3.TabIndex = 4;
            this._textBox3.MaxLength = 32;
            // 
            // _textBox2
            // 
            this._textBox2.Location = new System.Drawing.Point(168, 46);
            this._textBox2.Name = "_textBox2";
            this._textBox2.PasswordChar = '*';
            this._textBox2.Size = new System.Drawing.Size(132, 20);
            this._textBox2.TabIndex = 3;
            this._textBox2.MaxLength = 32;
            // 
            // _textBox1
            // 
            this._textBox1.Location = new System.Drawing.Point(168, 10);
            this._textBox1.Name = "_textBox1";
            this._textBox1.PasswordChar = '*';
            this._textBox1.Size = new System.Drawing.Size(132, 20);
            this._textBox1.TabIndex = 2;
            this._textBox1.MaxLength = 32;
            // 
            // _label2
            // 
            this._label2.BackColor = System.Drawing.Color.Transparent;
            this._label2.Location = new System.Drawing.Point(12, 49);
            this._label2.Name = "_label2";
            this._label2.Size = new System.Drawing.Size(150, 17);
            this._label2.TabIndex = 1;
            this._label2.Text = "label2";
            // 
            // _label1
            // 
            this._label1.BackColor = System.Drawing.Color.Transparent;
            this._label1.Location = new System.Drawing.Point(12, 13);
            this._label1.Name = "_label1";
            this._label1.Size = new System.Drawing.Size(150, 17);
            this._label1.TabIndex = 0;
            this._label1.Text = "label1";
            // 
            // _errPanel
            // 
            this._errPanel.Controls.Add(this._errLabel);
            this._errPanel.Location = new System.Drawing.Point(15, 106);
            this._errPanel.Name = "_errPanel";
            this._errPanel.Size = new System.Drawing.Size(285, 56);
            this._errPanel.TabIndex = 6;
            // 
            // _errLabel
            // 
            this._errLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._errLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._errLabel.ForeColor = System.Drawing.Color.Firebrick;
            this._errLabel.Location = new System.Drawing.Point(0, 0);
            this._errLabel.Name = "_errLabel";
            this._errLabel.Size = new System.Drawing.Size(285, 56);
            this._errLabel.TabIndex = 0;
            this._errLabel.Text = "";
            // 
            // EnterPasswordControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.CausesValidation = false;
            this.Controls.Add(this._errPanel);
            this.Controls.Add(this._label3);
            this.Controls.Add(this._textBox3);
            this.Controls.Add(this._textBox2);
            this.Controls.Add(this._textBox1);
            this.Controls.Add(this._label2);
            this.Controls.Add(this._label1);
            this.MaximumSize = new System.Drawing.Size(320, 180);
            this.MinimumSize = new System.Drawing.Size(310, 112);
            this.Name = "EnterPasswordControl";
            this.Size = new System.Drawing.Size(310, 165);
            this._errPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
