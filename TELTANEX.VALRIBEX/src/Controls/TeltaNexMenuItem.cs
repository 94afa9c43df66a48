/*
 * MenuItem subclass whose constructors all chain into the eight-argument base constructor, filling
 * in MenuMerge.Add, merge order 0, Shortcut.None and nulls for the arguments not given. It adds a
 * parameterless MenuPopup event that is raised only when code calls FireMenuPopup, separate from
 * the base popup handler.
 */
using System;
using System.Windows.Forms;


namespace TELTANEX.VALRIBEX.Controls
{
	public class TeltaNexMenuItem : System.Windows.Forms.MenuItem
	{
		public delegate void MenuPopupHandler();
		public event MenuPopupHandler MenuPopup;
		
		public TeltaNexMenuItem() : this( MenuMerge.Add, 0, Shortcut.None, null,null,null,null,null) 
		{
		}

		public TeltaNexMenuItem(string text) : this( MenuMerge.Add, 0, Shortcut.None, text,null,null,null,null) 
		{
		}

		public TeltaNexMenuItem(string text, MenuItem[] items) : this( MenuMerge.Add, 0, Shortcut.None, text,null,null,null,items) 
		{
		}

		public TeltaNexMenuItem(string text, EventHandler onClick) : this( MenuMerge.Add, 0, Shortcut.None, text,onClick,null,null,null) 
		{
		}

		public TeltaNexMenuItem(string text, EventHandler onClick, Shortcut shortcut) 
			: this( MenuMerge.Add, 0, shortcut, text,onClick,null,null,null) 
		{
		}
		
		public TeltaNexMenuItem(MenuMerge mergeType, int mergeOrder, Shortcut shortcut,
			string text, EventHandler onClick, EventHandler onPopup,
			EventHandler onSelect, MenuItem[] items) : 
			base(mergeType, mergeOrder, shortcut, text, onClick, onPopup, onSelect, items)
		{		
		}
		
		public void FireMenuPopup()
		{
			// With no subscribers the call does nothing.
			if( this.MenuPopup != null )
				MenuPopup();
		}
	}
}
