using System.ComponentModel;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.GraphicsControls
{
	/// <summary>
	/// Converts a 3-D border style to and from its name, as saved in panel XML.
	/// </summary>
	public class BorderStyleConverter : EnumConverter
	{
		public BorderStyleConverter()
			: base(typeof(Border3DStyle))
		{
		}

		/// <summary>
		/// The border style a name stands for.
		/// </summary>
		public new Border3DStyle ConvertFromString(string text)
		{
			return (Border3DStyle)base.ConvertFromString(text);
		}
	}
}
