// ABSTRACT:  This file contains miscellaneous control-related enums. 
using System.ComponentModel;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// Description type for graphing system enumeration depicting how channels are selected (or not) for display
	/// </summary>
	public enum ChannelVisibility : int
	{ 
		/// <summary>
		/// Explicit values 0 and 1. SINGLE_VISIBLE is the default.
		/// </summary>
		SINGLE_VISIBLE = 0, 
		ALL_VISIBLE = 1
	}
}
