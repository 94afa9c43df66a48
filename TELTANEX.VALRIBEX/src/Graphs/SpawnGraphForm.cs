using System;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// The "Channel Setup" dialog of the EQ graph setup: the number of channels, how many curves
	/// of each kind every channel has, whether crossover bands show in selector panels and how
	/// the curves are coloured.
	/// </summary>
	public partial class SpawnGraphForm : Form
	{
		public SpawnGraphForm()
		{
			InitializeComponent();
			foreach (object scheme in Enum.GetValues(typeof(CurveColorScheme)))
			{
				this.colorSchemeCombo.Items.Add(scheme);
			}
			this.colorSchemeCombo.SelectedIndex = 0;
		}

		/// <summary>Channels, from 1 to 16.</summary>
		public int ChannelCount
		{
			get { return (int)channelUpDown.Value; }
			set { channelUpDown.Value = Clamp(channelUpDown, value); }
		}

		public int ParametricCount
		{
			get { return (int)parametricUpDown.Value; }
			set { parametricUpDown.Value = Clamp(parametricUpDown, value); }
		}

		public int CrossoverCount
		{
			get { return (int)crossoverUpDown.Value; }
			set { crossoverUpDown.Value = Clamp(crossoverUpDown, value); }
		}

		public int DeEsserCount
		{
			get { return (int)deEsserUpDown.Value; }
			set { deEsserUpDown.Value = Clamp(deEsserUpDown, value); }
		}

		public int FIRCount
		{
			get { return (int)firUpDown.Value; }
			set { firUpDown.Value = Clamp(firUpDown, value); }
		}

		public bool BandpassInSelector
		{
			get { return bandpassInSelectorCheckBox.Checked; }
			set { bandpassInSelectorCheckBox.Checked = value; }
		}

		public CurveColorScheme CurveColorScheme
		{
			get { return (CurveColorScheme)colorSchemeCombo.SelectedItem; }
			set { colorSchemeCombo.SelectedItem = value; }
		}

		private static decimal Clamp(NumericUpDown upDown, int value)
		{
			return Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, value));
		}
	}
}
