/*
 * Shows a single string on a panel, filling the background with a solid colour or a linear
 * gradient and drawing an optional border. At design time the raw Text is drawn. When attached,
 * the first state variable supplies the live value: either its formatted unit string, or Text with
 * its macros expanded by SlugParser when a macro is detected at attach. Each incoming value is
 * reduced to a CRC32, which is kept in that item's float stateCache, so the control repaints only
 * when the formatted string changes. MixedState compares those caches across all items to show an
 * alert icon when they disagree.
 */
#region Using Directives
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Storage;
#endregion

namespace TELTANEX.VALRIBEX.Controls
{
	[ToolboxName("Text - Text Display")]
	[Designer(typeof(TeltaNexBaseDesigner))]
	[ToolboxOrder(103)]
	[ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Control - Value Display.png")]
	[TeltaNexControlAttribute]
	public class TeltaNexLabel : TeltaNexSVControl, IDrawFastControl
	{
		#region Constructor
		public TeltaNexLabel ()
		{			
			SetStyle ( 
				ControlStyles.ResizeRedraw |
				ControlStyles.SupportsTransparentBackColor, true );

			// Two sets of defaults: a smaller 12-pixel-high left-aligned label with light text on
			// the panel, otherwise a 23-pixel-high centred black label. The second set matches the
			// MiddleCenter and "100,23" DefaultValue attributes.
			if ( CreatingControlOnCCPanel )
			{	
				_Alignment = ContentAlignment.MiddleLeft;
				this.Size = new System.Drawing.Size(100,12);
				this.ForeColor = Color.WhiteSmoke;
				this.BackColor = Color.Transparent;
				this.Font = new Font("Estrangelo Edessa", 9, FontStyle.Regular);
				this.Text = "Text Display";
			}
			else
			{
				_Alignment = ContentAlignment.MiddleCenter;
				this.Size = new System.Drawing.Size(100,23);
				this.ForeColor = Color.Black;
				this.BackColor = Color.Transparent;
			}
			
			// This control cannot accept focus.
			this.TabStop = false;

			// Declares the control as read-only, able to show both numeric and text state
			// variables.
			_controlType = eControlCompatibility.Numeric | eControlCompatibility.Text | eControlCompatibility.ReadOnly;
			
			HelpLink = "Text_Display.htm";
		}
		#endregion

		#region Constants, Enums, Variables and Properties
		/// <summary>
		/// Marker stored in every stateCache by Attached and treated by MixedState as "no value
		/// cached yet"; the cast to uint in MixedState turns it into 0.
		/// </summary>
		const float _stateCacheUnused = 0.0f;

		fPaintStyle _paintStyle;
		System.Drawing.Drawing2D.LinearGradientMode _linearGradientMode;

		ContentAlignment _Alignment;
		string _Text = "Text Display";
		/// <summary>
		/// Set by Attached only when expanding Text against the first item changes it; while true,
		/// value changes no longer overwrite SluggedText with the plain unit string.
		/// </summary>
		bool _isMacroPresent;

		Color _leftColor		 = Color.Transparent;
		Color _rightColor		 = Color.Transparent;

		Border3DStyle _BorderStyle = Border3DStyle.Flat;
		Color _BorderColor = Color.Transparent;
		
		/// <summary>
		/// The string drawn at run time. It holds Text while detached, the expanded or live value
		/// while attached, and null after an unreadable update.
		/// </summary>
		private string _sluggedText = String.Empty;

		/// <summary>
		/// Shared by every instance, so checksum work in StateVariableValueChanged goes through one
		/// object.
		/// </summary>
		private static Crc32 _crcObj = new Crc32 ();

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		override public double Version { get { return 1.2; } }
		
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName { get { return "Text Display"; } }

		/// <summary>
		/// Gets or sets the Text to display.
		/// </summary>
		[Browsable(true)]
		[Category("\tText Attributes")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Editor(typeof(OneUserTextEditor), typeof(UITypeEditor)), 
		DefaultValue( "Text Display" ), 
		PropertyOrder(100), 
		DisplayName( "Text" ), 
		Description( "The text to display." )]
		public override string Text 
		{
			get { return _Text; }
			set 
			{ 
				_Text = value;
				// Only a detached control, or one whose attach mode is still 0, copies the new
				// Text into SluggedText. While attached, the displayed string stays the live value
				// until the next value change or attach.
				if ( (_controlAttachMode == ControlAttachMode.Detached) || (_controlAttachMode == 0) )
				{
					SluggedText = _Text;
				}
				InvalidateEx (); 
			}
		}

		/// <summary>
		/// The text as lines, one per line of Text.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] TextLines
		{
			// Splits only on '\n', so text with "\r\n" endings keeps the '\r': "a\r\nb" gives
			// ["a\r", "b"]. The setter joins with '\n' alone.
			get { return Text.Split('\n'); }
			set { Text = string.Join("\n", value); }
		}

		/// <summary>
		/// Gets or sets the String with macros 'slugged' for display purposes.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue( "Text Display" )]
		public string SluggedText 
		{
			get 
			{ 
				return _sluggedText;
			}
			set
			{
				_sluggedText = value;
				InvalidateEx ();
			}
		}

		/// <summary>
		/// Gets or sets the text font.
		/// </summary>
		[TypeConverter(typeof(TeltaNexFontContverter))]
		[Category("\tText Attributes")]
		[PropertyOrder(102)]
		[DisplayName("Text Font")]
		[Description("The text font.")]
		[DefaultValue(typeof(System.Drawing.Font), "Microsoft Sans Serif")]
		[Editor(typeof( System.Drawing.Design.FontEditor ), typeof(System.Drawing.Design.UITypeEditor))]
		public override System.Drawing.Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				InvalidateEx ();
			}
		}

		/// <summary>
		/// Gets or sets the text color.
		/// </summary>
		[Category("\tText Attributes")]
		[PropertyOrder(105)]
		[DisplayName("Text Color")]
		[Description("The color of the text.")]
		[DefaultValue(typeof(System.Drawing.Color), "Black")]
		public override System.Drawing.Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
				InvalidateEx ();
			}
		}

		/// <summary>
		/// Gets or sets the text alignment.
		/// </summary>
		[Category("\tText Attributes")]
		[PropertyOrder(107)]
		[DisplayName("Text Alignment")]
		[Description("The position of the text within the control.")]
		[DefaultValue(typeof(System.Drawing.ContentAlignment), "MiddleCenter")]		
		public System.Drawing.ContentAlignment TextAlign 
		{ 
			get { return _Alignment; } 
			set { _Alignment = value; InvalidateEx (); } 
		}

		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(190)]
		[DisplayName("Background Color")]
		[Description("The background color for the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		public override System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the paint style.
		/// </summary>
		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(200)]
		[DisplayName("Paint Style")]
		[Description("The type of background fill.")]
		[DefaultValue(typeof(fPaintStyle), "SolidBrush")]
		public fPaintStyle PaintStyle { get { return _paintStyle; } 
			set { _paintStyle = value;
				InvalidateEx ();
			} 
		}

		/// <summary>
		/// Gets or sets the left gradient color.
		/// </summary>
		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(210)]
		[DisplayName("Gradient Color Start")]
		[Description("The starting color of a gradient fill.")]
		[DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		public Color LeftColor { get { return _leftColor; } 
			set { _leftColor = value; InvalidateEx (); } 
		}
		
		/// <summary>
		/// Gets or sets the right gradient color.
		/// </summary>
		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(220)]
		[DisplayName("Gradient Color End")]
		[Description("The ending color of a gradient fill.")]
		[DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		public Color RightColor { get { return _rightColor; } 
			set { _rightColor = value; InvalidateEx (); } 
		}

		/// <summary>
		/// Gets or sets the gradient mode.
		/// </summary>
		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(230)]
		[DisplayName("Gradient Mode")]
		[Description("The direction a color gradient will flow.")]
		[DefaultValue(typeof(System.Drawing.Drawing2D.LinearGradientMode), "Horizontal")]
		public System.Drawing.Drawing2D.LinearGradientMode GradientMode { get { return _linearGradientMode; } set { _linearGradientMode = value;
			InvalidateEx (); } }
		
		/// <summary>
		/// Gets or sets the Border Color.
		/// </summary>
		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(240)]
		[DisplayName("Border Color")]
		[Description("The border color.")]
		[DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		public Color BorderColor { get { return _BorderColor; } 
			set { _BorderColor = value; InvalidateEx (); } 
		}

		/// <summary>
		/// Gets or sets the Border Style.
		/// </summary>
		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(250)]
		[DisplayName("Border Style")]
		[Description("The border style.")]
		[DefaultValue(typeof(Border3DStyle), "Flat")]
		public Border3DStyle Border3DStyle { get { return _BorderStyle; } 
			set { _BorderStyle = value; InvalidateEx (); } 
		}

		/// <summary>
		/// The default matches the size the constructor gives outside the panel.
		/// </summary>
		[TeltaNexCopyPasteProperty(false)]
		[DefaultValue( typeof( Size ), "100,23" )]
		override public Size ControlSize
		{ 
			get
			{
				return base.ControlSize;
			}
			set
			{
				base.ControlSize = value;
			}
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Supplies the reset value Attached writes into each item's cache.
		/// </summary>
		[Browsable(false)]
		protected override float StateCacheUnused
		{
			get
			{
				return _stateCacheUnused;
			}
		}

		/// <summary>
		/// Renders into an off-screen 32-bit premultiplied bitmap, then copies it to the target in
		/// one call. Order matters: the parent and background first, then the border and text, then
		/// the highlight on top. The bitmap and its Graphics are released once the copy is done.
		/// </summary>
		override public void Draw (Graphics gr)
		{
			this.UndoExTransparentStyle ();
			Bitmap bm = new Bitmap (this.Width, this.Height, PixelFormat.Format32bppPArgb);
			Graphics g = Graphics.FromImage (bm);
			this.DrawBackground (g, bm);
			this.DrawFast (g);
			this.DrawHighlightImage (g, bm, this.ClientRectangle);
			gr.DrawImageUnscaled (bm, this.ClientRectangle);
			g.Dispose ();
			bm.Dispose ();
		}

		/// <summary>
		/// Used only by Draw, which passes the bitmap so any translucent fill can be blended over
		/// the parent's pixels.
		/// </summary>
		public void DrawBackground (Graphics dc, Bitmap bm)
		{
			if ( _paintStyle == fPaintStyle.GradientBrush )
			{
				// A colour with alpha below 255 needs the parent painted underneath first.
				// Color.Transparent has alpha 0, so the default gradient colours always trigger
				// this.
				if ((_leftColor.A < 255) || (_rightColor.A < 255)) 
				{
					DrawParentBackground (bm, dc);
				}
				// The fill is skipped only when both colours equal Color.Transparent itself. A
				// zero-alpha colour built from ARGB values does not compare equal to it and is
				// still filled.
				if ( (_leftColor != Color.Transparent) || (_rightColor != Color.Transparent) )
				{
					LinearGradientBrush brush = new LinearGradientBrush (this.ClientRectangle, _leftColor, _rightColor, _linearGradientMode);
					dc.FillRectangle(brush, this.ClientRectangle);
					brush.Dispose ();
				}
			}
			else 
			{
				if (this.BackColor.A < 255) 
				{
					DrawParentBackground (bm, dc);
				}
				if ( BackColor != Color.Transparent )
				{
					SolidBrush solidBrush = new SolidBrush(this.BackColor);
					dc.FillRectangle(solidBrush, this.ClientRectangle);
					solidBrush.Dispose ();
				}
			}
			// The background image is drawn over the fill in both paint styles, stretched to the
			// client rectangle.
			if (this.BackgroundImage != null) 
			{
				dc.DrawImage (this.BackgroundImage, this.ClientRectangle);
			}
		}

		/// <summary>
		/// Paints everything except the parent background. At run time it fills its own background
		/// first, so it also works when called alone through IDrawFastControl. In design mode that
		/// step is left to Draw.
		/// </summary>
		public void DrawFast (Graphics dc)
		{
			if (!this.DesignMode)
			{
				DrawBackgroundFast (dc);
			}
			Rectangle myRect = this.ClientRectangle;
			if ( _BorderColor != Color.Transparent )
			{
				// The border rectangle is one pixel smaller so the 1-pixel pen's right and bottom
				// edges stay inside the control. For 100x23 that is (0,0,99,22). Inflating by -1
				// then turns the text area into (1,1,98,21), so the 3D border and the text sit
				// inside that line.
				Rectangle borderRect = new Rectangle (0, 0, myRect.Width -1, myRect.Height -1);
				Pen borderPen = new Pen (AdjustColor (_BorderColor, greyMatrix), 1.0f);					
				dc.DrawRectangle (borderPen, borderRect);
				borderPen.Dispose ();
				System.Drawing.Size growBorderRect = new System.Drawing.Size (-1, -1);
				myRect.Inflate (growBorderRect);
			}
			if ( _BorderStyle != Border3DStyle.Flat )
			{
				ControlPaint.DrawBorder3D (dc, myRect, _BorderStyle);
			}

			// Both border and text colour go through AdjustColor with greyMatrix before drawing.
			SolidBrush textBrush = new SolidBrush (AdjustColor (this.ForeColor, greyMatrix));
			StringFormat StrpFmt = new StringFormat();

			// Maps the nine ContentAlignment values onto horizontal (Alignment) and vertical
			// (LineAlignment) placement. Any other value leaves the StringFormat at its Near/Near
			// default, i.e. top-left.
			if ( _Alignment == ContentAlignment.TopLeft )
			{
				StrpFmt.Alignment = StringAlignment.Near;
				StrpFmt.LineAlignment = StringAlignment.Near;
			}
			else if ( _Alignment == ContentAlignment.MiddleLeft )
			{
				StrpFmt.Alignment = StringAlignment.Near;
				StrpFmt.LineAlignment = StringAlignment.Center;
			}
			else if ( _Alignment == ContentAlignment.BottomLeft )
			{
				StrpFmt.Alignment = StringAlignment.Near;
				StrpFmt.LineAlignment = StringAlignment.Far;
			}
			else if ( _Alignment == ContentAlignment.TopCenter )
			{
				StrpFmt.Alignment = StringAlignment.Center;
				StrpFmt.LineAlignment = StringAlignment.Near;
			}
			else if ( _Alignment == ContentAlignment.MiddleCenter )
			{
				StrpFmt.Alignment = StringAlignment.Center;
				StrpFmt.LineAlignment = StringAlignment.Center;
			}
			else if ( _Alignment == ContentAlignment.BottomCenter )
			{
				StrpFmt.Alignment = StringAlignment.Center;
				StrpFmt.LineAlignment = StringAlignment.Far;
			}
			else if ( _Alignment == ContentAlignment.TopRight )
			{
				StrpFmt.Alignment = StringAlignment.Far;
				StrpFmt.LineAlignment = StringAlignment.Near;
			}
			else if ( _Alignment == ContentAlignment.MiddleRight )
			{
				StrpFmt.Alignment = StringAlignment.Far;
				StrpFmt.LineAlignment = StringAlignment.Center;
			}
			else if ( _Alignment == ContentAlignment.BottomRight )
			{
				StrpFmt.Alignment = StringAlignment.Far;
				StrpFmt.LineAlignment = StringAlignment.Far;
			}
			// The designer sees the unexpanded Text with its macros. At run time the slugged or
			// live string is drawn instead.
			if ( DesignMode )
			{
				dc.DrawString (_Text, this.Font, textBrush, myRect, StrpFmt);
			}
			else
			{
				dc.DrawString (_sluggedText, this.Font, textBrush, myRect, StrpFmt);
			}
			textBrush.Dispose ();
			StrpFmt.Dispose ();

			// With conflicting values, a macro label gets AlertIconSlug at the corner, and a plain
			// value label gets AlertIconMixed inset by 4 pixels.
			if (this.MixedState)
			{
				if ( !_isMacroPresent )
				{
					dc.DrawImage (AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
				}
				else
				{
					dc.DrawImage (AlertIconSlug, 0, 0);
				}
			}
		}

		/// <summary>
		/// Same fill rules as DrawBackground, but without painting the parent, so translucent
		/// colours blend only with whatever is already on the target.
		/// </summary>
		public void DrawBackgroundFast (Graphics dc)
		{
			if ( _paintStyle == fPaintStyle.GradientBrush )
			{
				if ( (_leftColor != Color.Transparent) || (_rightColor != Color.Transparent) )
				{
					LinearGradientBrush brush = new LinearGradientBrush (this.ClientRectangle, _leftColor, _rightColor, _linearGradientMode);
					dc.FillRectangle(brush, this.ClientRectangle);
					brush.Dispose ();
				}
			}
			else 
			{
				if ( BackColor != Color.Transparent )
				{
					SolidBrush solidBrush = new SolidBrush(this.BackColor);
					dc.FillRectangle(solidBrush, this.ClientRectangle);
					solidBrush.Dispose ();
				}
			}
			if (this.BackgroundImage != null) 
			{
				dc.DrawImage (this.BackgroundImage, this.ClientRectangle);
			}

		}
		#endregion
		
		#region StateVariable Handling
		/// <summary>
		/// Resets every item's cache to the marker so the first incoming value is treated as a
		/// change. Then it expands Text against the first item. If the result differs from Text, a
		/// macro is assumed and the expanded string becomes the display. With no items, or no
		/// change, SluggedText is left as the Text setter last set it. The base call comes last,
		/// after the caches are reset.
		/// </summary>
		public override void Attached()
		{
			// reset caches
			foreach ( StateVariableItem sv in this._StateVariableItems )
			{
				sv.stateCache = StateCacheUnused;
			}

			_isMacroPresent = false;
			if ( _StateVariableItems.Count > 0 )
			{
				string retVal = SlugText (_StateVariableItems[0]);
				if ( retVal != _Text )
				{
					SluggedText = retVal;
					_isMacroPresent = true;
				}
			}
			base.Attached();
		}

		/// <summary>
		/// The base detach runs first. Only when no state variable items remain is the display
		/// restored to the plain Text; otherwise the last shown value stays.
		/// </summary>
		public override void Detach()
		{
			base.Detach();

			if ( _StateVariableItems.Count == 0 )
			{
				SluggedText = _Text;
			}
		}

		/// <summary>
		/// For each item matching the object and id, the value is formatted with the control's
		/// units and format, and its CRC32 is carried into the float cache through FloatUIntUnion.
		/// An unchanged string gives the same checksum and no repaint. Only item 0 may replace the
		/// displayed text, and only without a macro; later items just update their cache for
		/// MixedState. When the control is not readable, the display string is cleared. The base
		/// handler runs in every case.
		/// </summary>
		public override void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
		{
			if ( IsReadable == true )
			{
				for (int index = 0; index < _StateVariableItems.Count; index++)
				{
					StateVariableItem sv = _StateVariableItems[index];
					if ( (sv.OBJ == obj) && (sv.svID == svid) )
					{
						if ( sv.SV != null )
						{
							string str = sv.SV.GetUnitString( this.GetSVUnits(sv.SV), 
								this.Format, DisplayUnits);
							
							uint crcValue = 0;
							// The checksum starts at 0 and is computed into crcValue by reference.
							_crcObj.StringCrc32 (str, ref crcValue);
							FloatUIntUnion cach = new FloatUIntUnion ();
							cach._uint32 = crcValue;
							if ( cach._float != sv.stateCache )
							{
								sv.stateCache = cach._float;

								if ( index == 0 )
								{
									if ( _isMacroPresent == false )
									{
										SluggedText = str;
									}
								}
								InvalidateEx ();
							}
						}
					}
				}
			}
			else
			{
				// Assigned to the field directly, so the setter's invalidate is not used; the
				// explicit call below repaints instead.
				_sluggedText = null;
				InvalidateEx ();
			}
			base.StateVariableValueChanged (obj, svid);
		}
		#endregion

		#region Mixed State Handling
		/// <summary>
		/// Only false in design mode, with a null list, or with fewer than two items. Otherwise the
		/// first non-zero cache found becomes the reference, and any later cache whose bits differ
		/// returns true. Example: caches with bits 0, A, A give false, while A, B give true. An
		/// item still at the 0 marker after a reference is set also counts as different.
		/// </summary>
		[Browsable(false)]
		override public bool MixedState
		{
			get
			{
				if ( (_StateVariableItems == null) || (_StateVariableItems.Count <= 1) || DesignMode )
				{
					return false;
				}
				else
				{
					uint firstCachedVal = (uint) _stateCacheUnused;
					FloatUIntUnion cach = new FloatUIntUnion ();
					foreach ( StateVariableItem sv in _StateVariableItems )
					{
						cach._float = sv.stateCache;
						if ( ((float)cach._uint32 != _stateCacheUnused) && ((float)firstCachedVal == _stateCacheUnused) )
						{
							firstCachedVal = cach._uint32;
						}
						else if ( cach._uint32 != firstCachedVal )
						{
							return true;
						}
					}
					return false;
				}
			}
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Expands the macros in the raw Text using the given item. Attached uses the result only
		/// to detect whether a macro is present and to build the initial display.
		/// </summary>
		string SlugText (StateVariableItem svi)
		{
			return SlugParser.Parse (this._Text, svi);
		}
		#endregion

		#region Overrides for Hiding properties and Serialization/Deserialization of properties of object
		/// <summary>
		/// Extends the base list with inherited properties that do not apply to a read-only
		/// display, such as focus, docking, data binding and the background image.
		/// </summary>
		public override ArrayList HiddenProperties
		{
			get
			{
				ArrayList list = base.HiddenProperties;
				// Hide inherited properties
				list.Add("AccessibleDescription");
				list.Add("AccessibleName");
				list.Add("AccessibleRole");
				list.Add("RightToLeft");
				list.Add("AllowDrop");
				list.Add("ContextMenu");
				list.Add("Enabled");
				list.Add("ImeMode");
				list.Add("Locked");
				list.Add("CausesValidation");
				list.Add("Modifiers");
				list.Add("AutoScroll");
				list.Add("AutoScrollMargin");
				list.Add("AutoScrollMinSize");
				list.Add("Value");
				list.Add("Visible");
				list.Add("Cursor");
				list.Add("Tag");
				list.Add("DataBindings");
				list.Add("DynamicProperties");
				list.Add("Anchor");
				list.Add("Dock");
				list.Add("DockPadding");
				list.Add("TabStop");
				list.Add("TabIndex");
				list.Add("TabStopUser");
				list.Add("TabIndexUser");
				list.Add("ToolTipText");
				list.Add("BackgroundImage");
				list.Add("ResetParamString");
				return list;
			}
		}
	
		/// <summary>
		/// Adds the background image info to the base list of properties hidden by the factory.
		/// </summary>
		public override ArrayList FactoryHiddenProperties
		{
			get
			{
				ArrayList list = base.FactoryHiddenProperties;
				list.Add("BackgroundImageInfo");
				return list;
			}
		}

		/// <summary>
		/// Base properties are written first. Hashtable.Add throws if a key is already present, so
		/// these keys must not clash with ones the base writes. Version is recorded so
		/// ReadProperties can tell whether the gradient keys exist.
		/// </summary>
		public override void WriteProperties(Hashtable h)
		{
            base.WriteProperties(h);

			h.Add("Text",					_Text);
			h.Add("Alignment",				_Alignment.ToString());
			h.Add("Border",					_BorderStyle.ToString());
			h.Add("BorderColor",			Safe.FromColor(_BorderColor));
			h.Add("PaintStyle",				_paintStyle.ToString());
			h.Add("LeftColor",				Safe.FromColor (_leftColor) );
			h.Add("RightColor",				Safe.FromColor (_rightColor) );
			h.Add("GradientMode",			_linearGradientMode.ToString());
			
			h.Add("Version",				this.Version.ToString ());
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);

			string version = (string)h["Version"];
			double parsedVersion = (version != null)? Safe.ToDouble (version) : 0;

			// Gradient settings are read only from version 1.1 or later. Older data, or data with
			// no Version key (parsed as 0), keeps the current values for paint style, gradient
			// colours and mode.
			if ( parsedVersion >= 1.1 )
			{
				this._paintStyle	= (fPaintStyle) TELTANEX.VALRIBEX.Utils.Safe.ToEnum (typeof(fPaintStyle), h["PaintStyle"], _paintStyle);
				this._leftColor		= TELTANEX.VALRIBEX.Utils.Safe.ToColor (h["LeftColor"], _leftColor);
				this._rightColor	= TELTANEX.VALRIBEX.Utils.Safe.ToColor (h["RightColor"], _rightColor);
				this._linearGradientMode = (System.Drawing.Drawing2D.LinearGradientMode) TELTANEX.VALRIBEX.Utils.Safe.ToEnum (typeof(System.Drawing.Drawing2D.LinearGradientMode), h["GradientMode"], _linearGradientMode);
			}

			string text = (string)h["Text"];
			// Written to the field directly, bypassing the Text setter, so SluggedText is not
			// updated here and no repaint is requested. A missing key gives an empty string.
			_Text = (text != null)? text : string.Empty;
			// Each enum and colour falls back to its current value when the key is absent or
			// cannot be converted.
			this._Alignment		= (ContentAlignment) TELTANEX.VALRIBEX.Utils.Safe.ToEnum (typeof(ContentAlignment), h["Alignment"], _Alignment);
			this._BorderStyle	= (Border3DStyle) TELTANEX.VALRIBEX.Utils.Safe.ToEnum (typeof(Border3DStyle), h["Border"], _BorderStyle);
			this._BorderColor	= TELTANEX.VALRIBEX.Utils.Safe.ToColor (h["BorderColor"], _BorderColor);
		}

		/// <summary>
		/// After the base copies from the source control, the background is forced to transparent
		/// and any tooltip is cleared.
		/// </summary>
		public override void MorphMe (TeltaNexControl srcCtrl)
		{
			base.MorphMe (srcCtrl);
			this.BackColor = Color.Transparent;
			this.ToolTipText = null;
		}
		#endregion
	}
}
