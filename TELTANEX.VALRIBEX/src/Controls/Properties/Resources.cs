using System.Drawing;

namespace TELTANEX.VALRIBEX.Controls.Properties
{
	/// <summary>
	/// The library's images that forms and dialogs show, loaded from the assembly.
	/// </summary>
	internal static class Resources
	{
		private static Bitmap s_saInstallerSmall;

		/// <summary>The wizard headers' image.</summary>
		internal static Bitmap SAInstallerSmall
		{
			get
			{
				if (s_saInstallerSmall == null)
				{
					s_saInstallerSmall = new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Properties.SAInstallerSmall.png"));
				}
				return s_saInstallerSmall;
			}
		}
	}
}
