using System.Windows.Forms;

using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// The "Address..." dialog of the EQ graph setup: a GraphAPSControl for one curve's
	/// parameter sets, with OK and Cancel.
	/// </summary>
	public partial class GraphAPSForm : Form
	{
		public GraphAPSForm()
		{
			InitializeComponent();
		}

		/// <summary>The processing group of the curve's kind.</summary>
		public BuddyProcessingGroups CurveType
		{
			get { return graphAPSControl.CurveType; }
			set { graphAPSControl.CurveType = value; }
		}

		/// <summary>The curve's parameter sets, as assigned.</summary>
		public GraphParamBase[] Params
		{
			get { return graphAPSControl.Params; }
			set { graphAPSControl.Params = value; }
		}

		private void GraphAPSForm_Load(object sender, System.EventArgs e)
		{
			graphAPSControl.SelectFirstDeviceAndObject();
		}
	}
}
