using System;
using System.Text;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// Asks whether a dropped processing block becomes a new channel of the graph or a new band
	/// of its selected channel; ButtonState tells which button was pressed.
	/// </summary>
	public partial class MyBuddyForm : Form
	{
		/// <summary>
		/// The user's answer: none (cancelled), a band or a channel.
		/// </summary>
		public enum ButtonPressed
		{
			None,
			Band,
			Channel
		}

		private ButtonPressed _buttonState = ButtonPressed.None;

		public MyBuddyForm(StringBuilder message)
		{
			InitializeComponent();
			this.messageLabel.Text = message.ToString();
		}

		/// <summary>
		/// The button the user pressed; callers that know the answer set it without showing the
		/// form.
		/// </summary>
		public ButtonPressed ButtonState
		{
			get { return _buttonState; }
			set { _buttonState = value; }
		}

		private void channelButton_Click(object sender, EventArgs e)
		{
			_buttonState = ButtonPressed.Channel;
			this.DialogResult = DialogResult.OK;
			Close();
		}

		private void bandButton_Click(object sender, EventArgs e)
		{
			_buttonState = ButtonPressed.Band;
			this.DialogResult = DialogResult.OK;
			Close();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			_buttonState = ButtonPressed.None;
			this.DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
