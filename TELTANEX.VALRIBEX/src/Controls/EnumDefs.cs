// ABSTRACT:  This file contains miscellaneous control-related enums. 
using System;
using System.ComponentModel;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Perspective description for drawn right edge or bottom edge
	/// </summary>
	public enum ScaleLoc
	{
		/// <summary>
		/// Explicit values keep each member's number fixed even if members are reordered; the
		/// Description text is what a property grid or list shows.
		/// </summary>
		[Description("Right or Bottom")] RIGHT_OR_BOTTOM = 0,
		[Description("Left or Top")] LEFT_OR_TOP = 1,
		[Description("None")] NONE = 2
	}

	/// <summary>
	/// Description of radio button alignment
	/// </summary>
	public enum RadBtnAlignment
	{
		/// <summary>
		/// HORIZONTAL is 0, so a field that is never set reads as horizontal.
		/// </summary>
		[Description("Horizontal")] HORIZONTAL = 0, //Non groupable clips list alignment
		[Description("Vertical")] VERTICAL       = 1 //Groupable clips list alignment
	}

	/// <summary>
	/// Description of radio button nub style
	/// </summary>
	public enum RadBtnNubStyle
	{
		[Description("Normal")] NORMAL		= 0,//Normal Radio Button
		[Description("Blue")] FANCY_BLUE	= 1,//Fancy Radio Button - Blue
		[Description("Red")] FANCY_RED		= 2,//Fancy Radio Button - Red
		[Description("Green")] FANCY_GREEN	= 3,//Fancy Radio Button - Green
		[Description("Yellow")] FANCY_YELLOW	= 4,//Fancy Radio Button - Yellow
		[Description("Purple")] FANCY_PURPLE	= 5,//Fancy Radio Button - Purple
		[Description("Orange")] FANCY_ORANGE	= 6 //Fancy Radio Button - Orange

	}

	/// <summary>
	/// Description of volume equalization drawn bar drawn behind certain control types in certain scenarios
	/// </summary>
	public enum VEQSelect
	{
		[Description("None")]					none = 0,
		[Description("Maximum")]				Maximum = 1,
		[Description("Minimum")]				Minimum = 2,
		[Description("Average")]				Average = 3,
		[Description("Maximum Absolute Value")]	MaxAbsValue = 4,
		/// <summary>
		/// And is displayed as "All On" and Or as "Any On", so anything matching on the Description
		/// text must use those strings, not the member names.
		/// </summary>
		[Description("All On")]					And = 5,
		[Description("Any On")]					Or = 6
	};

	/// <summary>
	/// Description of possible ways a pot and its bump buttons can be arranged
	/// </summary>
	public enum PotBumpLocation
	{
		/// <summary>
		/// None is 0, so an unset field means no bump buttons are placed.
		/// </summary>
		None = 0,
		Left = 1,
		Right = 2,
		Above = 3,
		Below = 4
	} 

	/// <summary>
	/// Description of built in control presets
	/// </summary>
	public enum PreferredControl
	{
		FADER		= 0,
		SPINNER		= 1,
		COMBO		= 2,
		TEXTBOX		= 3,
		MULTI_BUTTON= 4,
		ON_OFF		= 5,
		METER		= 6,
		LED			= 7,
		COLORLED	= 8
	};

	/// <summary>
	/// Description of additional bitmask control for specifying what type of control an interface object can support
	/// </summary>
	[FlagsAttribute()]
	public enum eControlCompatibility : byte
	{
		/// <summary>
		/// None is a bit of its own (0x01), not zero. For example, None | ReadOnly is 0x09, and a
		/// value of 0 has no flag set, not even None.
		/// </summary>
		/// <summary>
		/// No flag: a control type that shows no parameter.
		/// </summary>
		NotApplicable = 0x00,
		None = 0x01,
		Numeric = 0x02,
		Text = 0x04,
		ReadOnly = 0x08
	}


	/// <summary>
	/// Without explicit values SolidBrush is 0 and GradientBrush is 1. GraphicsControls.PaintStyle
	/// is a separate type with an extra member, so moving a value between them needs a cast.
	/// </summary>
	public enum fPaintStyle
	{
		[Description("Solid Brush")] SolidBrush,
		[Description("Gradient Brush")] GradientBrush
	}
	/// <summary>
	/// Description of channel render type
	/// </summary>
	public enum channelStyle
	{ 
		/// <summary>
		/// Flat is 0 and so the default.
		/// </summary>
		Flat, Perspective, Beveled
	}
	/// <summary>
	/// Description of how slider should look visually
	/// </summary>
	public enum SliderOrientation
	{
		Horizontal,
		Vertical
	}
	

}
