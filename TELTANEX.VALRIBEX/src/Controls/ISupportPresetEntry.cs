/*
 * Lets an object give the Panel Preset browse menu one entry, built for the panel passed in.
 */
using TELTANEX.VALRIBEX.Storage;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Interface that allows an object to add a menu entry to a Panel Preset 
	/// Browse Menu.  Normally implemented by a user control to add a command 
	/// to the browserMenu maintained by the parent custom panel.
	/// </summary>
	public interface ISupportPresetEntry
	{
		BrowserMenuEntry PresetMenuEntry( Panel panel );
	}
}
