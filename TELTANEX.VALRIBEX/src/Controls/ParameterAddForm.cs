using System;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Asks whether a parameter dropped on a control that already has parameters should be added
	/// to it, so that the control then moves all of them together. OK (the "Add" button) adds it,
	/// Cancel leaves the control as it is.
	/// </summary>
	public partial class ParameterAddForm : Form
	{
		public ParameterAddForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Words the question for a fader, whose parameters then all follow the one fader cap.
		/// </summary>
		public void UseFaderText()
		{
			Text = "Add Parameter to Fader";
			_messageLabel.Text = "Add this parameter to the fader?" + Environment.NewLine + Environment.NewLine +
				"The fader will then move all of its parameters together, keeping them at the same position in their ranges.";
		}
	}
}
