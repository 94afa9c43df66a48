/*
 * A rotary knob control that paints a base image, a ring image rotated to match the current value,
 * a fixed shading overlay, tick marks with labels along an arc, and optional nudge buttons. It
 * also turns mouse drags into a new relative position. Draw assembles the layers in an off-screen
 * bitmap: DrawBackground first, then DrawFast, then the highlight image, and finally one blit.
 * Mouse down records the starting position and angle, mouse move converts pointer motion into a
 * position change, and mouse up ends the drag and applies single nudge steps. The angles
 * m_StartPos and m_EndPos map the 0..1 relative position onto the arc, and drawing and dragging
 * both use them. WriteProperties and ReadProperties persist the images as librarian handles and
 * the scale settings as strings in a Hashtable.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexApp;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TELTANEX.VALRIBEX.Controls
{
  [ToolboxOrderAttribute(91),
  TeltaNexControl,
  System.Drawing.ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.KnobPot.bmp"),
  System.ComponentModel.Designer(typeof(PotDesigner)),
  System.ComponentModel.Description("Rotary Control"),
  ToolboxName("Rotary - Knob")]
	public class TeltaNexPot : TeltaNexContinuousControl, IDrawFastControl
	{
		/// <summary>
		/// A size of (0,0) means "use the base image's own size"; the KnobSize getter and DrawFast
		/// both check for exactly this pair.
		/// </summary>
		Size				m_KnobSize = new Size(0, 0);
		/// <summary>
		/// True when the press landed inside m_InnerRadius. OnMouseMove then treats straight-line
		/// drag distance as the change instead of angle around the centre.
		/// </summary>
		bool				m_InteriorDownPoint = false;
		/// <summary>
		/// The ToAngle reading of the press point, in the range 0 to 360. Every drag delta in rim
		/// mode is measured from it.
		/// </summary>
		double				m_downAngle = 0;
		/// <summary>
		/// The last unwrapped angle seen while dragging. DetectZeroCrossings compares the next raw
		/// reading against it to spot a pass across the 0/360 seam.
		/// </summary>
		double				m_prevAngularPosition = 0;
		/// <summary>
		/// A multiple of 360 added to raw angles so a drag can continue across the seam. It is
		/// reset to 0 on each press.
		/// </summary>
		double				m_fullRotation = 0;
		/// <summary>
		/// Pixel distance from the centre to the inner end of the ticks. It also sets the interior
		/// hit-test circle and the scale of interior drags.
		/// </summary>
		int					m_InnerRadius = 0;
		int					m_LabelSep = 0;

		/// <summary>
		/// Static, so every instance shares one cursor object, loaded once by the static
		/// constructor below.
		/// </summary>
		static protected Cursor m_twistCursor = null;
		/// <summary>
		/// Holds the cursor captured on mouse enter so mouse leave can put it back.
		/// </summary>
		protected Cursor	m_currentCursor = null;

		static TeltaNexPot()
		{
			ResCursor x = new ResCursor("TELTANEX.VALRIBEX.Controls.Resources.Twisty3.cur");
			m_twistCursor = x.Cursor;
		}

		/// <summary>
		/// In this control an ImageInfoItem with Handle -1 holds an image not yet registered with
		/// ImageLibrarian. WriteProperties and MarkImages register such items on demand.
		/// </summary>
		private ImageInfoItem	m_KnobBaseInfo	= new ImageInfoItem();
		private ImageInfoItem	m_KnobRingInfo	= new ImageInfoItem();
		private ImageInfoItem	m_KnobShadingInfo	= new ImageInfoItem();

		/// <summary>
		/// Angles in degrees measured clockwise from straight up. The defaults give a 320-degree
		/// sweep with a 40-degree gap at the bottom.
		/// </summary>
		private double			m_StartPos		= -160;
		private double			m_EndPos		= 160;
		private bool			m_antiAliasing	= true;

		public TeltaNexPot()
		{
			// ResizeRedraw repaints the whole control on resize. SupportsTransparentBackColor is
			// required before BackColor can be set to Transparent below.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);

			_controlType = eControlCompatibility.Numeric;

			ImageLibrarian lib = ImageLibrarian.Instance;

   // Control types listed as morph-compatible with this one. MorphMe below adjusts settings
   // further when the source is a text box.
   _SupportedMorphTypes = new Type[]{
            typeof(TELTANEX.VALRIBEX.Controls.TeltaNexSliderH),
				typeof(TELTANEX.VALRIBEX.Controls.TeltaNexSliderV),
				typeof(TELTANEX.VALRIBEX.Controls.TeltaNexSpinner),
            typeof(TELTANEX.VALRIBEX.Controls.TeltaNexTextBox)
         };
			
			this.BackColor	= Color.Transparent;
         this.Font = new Font("Microsoft Sans Serif", 7);
			// Two presets chosen by a static flag. The panel preset uses a 104x104 size, light
			// ticks, 9 major ticks with one minor tick between each, and the Rotary* images. The
			// other preset uses dark ticks, a larger inner radius, label spacing and the
			// KnobBase/KnobRing7 images. Both share the same shading image.
			if (TeltaNexControl.CreatingControlOnCCPanel)
			{
				this.Size			= new Size(104, 104);
				m_majorTickColor	= Color.WhiteSmoke;
				m_minorTickColor	= Color.FromArgb(210, 210, 210);
				m_majorTickLen		= 3;
				m_minorTickLen		= 1;
				m_InnerRadius		= 20;
				m_LabelSep			= 0;
				MinorInterval		= 1;
				TickCount			= 9;
				m_KnobBaseInfo		= lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryBase.png", ResType.THIS_DLL);
				m_KnobRingInfo		= lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryRing.png", ResType.THIS_DLL);
				m_KnobShadingInfo	= lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryShade.png", ResType.THIS_DLL);
			}
			else
			{
				m_InnerRadius		= 25;
				m_LabelSep			= 4;
				m_majorTickColor	= Color.Black;
				m_minorTickColor	= Color.DarkBlue;
				m_KnobBaseInfo		= lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.KnobBase.png", ResType.THIS_DLL);
				m_KnobRingInfo		= lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.KnobRing7.png", ResType.THIS_DLL);
				m_KnobShadingInfo	= lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryShade.png", ResType.THIS_DLL);
			}

			// m_KnobSize is still (0,0) here, so this makes the base image's actual size explicit.
			// It relies on the lookup having returned an item with a non-null Image.
			KnobSize			= m_KnobBaseInfo.Image.Size;
			m_tickLabels		= true;
			HelpLink			= "Rotary.htm";
		}

    #region Properties

    /// <summary>
    /// This value is also written into the persisted table as "Version" by WriteProperties.
    /// </summary>
    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override double Version
    {
      get
      {
        return 1.1;
      }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override string HappyClassName
    {
      get
      {
        return "Rotary";
      }
    }

    #region Appearance

    #region Knob
    /// <summary>
    /// Wraps the raw image in an item with handle -1 and FILE type. It stays unregistered until
    /// WriteProperties or MarkImages looks it up.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		System.ComponentModel.Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(System.Drawing.Design.UITypeEditor)),
      System.ComponentModel.DisplayName("BaseImage"),
      PropertyOrder(100),
		System.ComponentModel.Description("USE ONLY in DevStudio Not in SystemArchitect."),
      Category("\t\t\t\tKnob")]
    public Image BaseImage
    {
      get
      {
        return m_KnobBaseInfo.Image;
      }
      set
      {
			m_KnobBaseInfo = new ImageInfoItem(-1, null, value, false, ResType.FILE);
			InvalidateEx();
      }
    }

    /// <summary>
    /// Designer-hidden companion to BaseImage that works in terms of librarian items.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      System.ComponentModel.Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(System.Drawing.Design.UITypeEditor)),
      System.ComponentModel.TypeConverter(typeof(ImageInfoConverter)),
      System.ComponentModel.DisplayName("Base Image"),
      PropertyOrder(105),
      TeltaNexDefaultValueString("TELTANEX.VALRIBEX.Controls.Images.RotaryBase.png"),
      Category("\t\t\t\tKnob"),
      System.ComponentModel.Description("The base image of the knob.")]
    public ImageInfoItem BaseImageInfo
    {
      get
      {
         return m_KnobBaseInfo;
      }
      set 
      {
         // An item whose Handle is -1 is ignored, but the control is invalidated either way. The
         // Ring and Shading setters accept any non-null item.
         if (value.Handle != -1)
            m_KnobBaseInfo = value;
			InvalidateEx();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		System.ComponentModel.Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(System.Drawing.Design.UITypeEditor)),
      System.ComponentModel.DisplayName("RingImage"),
      PropertyOrder(110),
		System.ComponentModel.Description("USE ONLY in DevStudio Not in SystemArchitect."),
      Category("\t\t\t\tKnob")]
    public Image KnobRing
    {
      get
      {
        return m_KnobRingInfo.Image;
      }
      set
      {
			m_KnobRingInfo = new ImageInfoItem(-1, null, value, false, ResType.FILE);
			InvalidateEx();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      System.ComponentModel.Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(System.Drawing.Design.UITypeEditor)),
      System.ComponentModel.TypeConverter(typeof(ImageInfoConverter)),
      System.ComponentModel.DisplayName("Ring Image"),
      PropertyOrder(115),
      TeltaNexDefaultValueString("TELTANEX.VALRIBEX.Controls.Images.RotaryRing.png", true),
      Category("\t\t\t\tKnob"),
      System.ComponentModel.Description("The image that displays the knob's position.")]
    public ImageInfoItem KnobRingInfo
    {
      get
      {
         return m_KnobRingInfo;
      }
      set 
      {
         // Null is replaced with an empty item so DrawFast and WriteProperties can always read
         // Handle and Image.
         if (value == null)
            m_KnobRingInfo = new ImageInfoItem();
         else
            m_KnobRingInfo = value;
			InvalidateEx();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		System.ComponentModel.Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(System.Drawing.Design.UITypeEditor)),
      System.ComponentModel.DisplayName("ShadingImage"),
      PropertyOrder(120),
		System.ComponentModel.Description("USE ONLY in DevStudio Not in SystemArchitect."),
      Category("\t\t\t\tKnob")]
    public Image KnobShading
	  {
		  get
        {
          return m_KnobShadingInfo.Image;
        }
        set
        {
			m_KnobShadingInfo = new ImageInfoItem(-1, null, value, false, ResType.FILE);
			InvalidateEx();
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
      System.ComponentModel.Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(System.Drawing.Design.UITypeEditor)),
      System.ComponentModel.TypeConverter(typeof(ImageInfoConverter)),
      System.ComponentModel.DisplayName("Shading Image"),
      PropertyOrder(125),
      TeltaNexDefaultValueString("TELTANEX.VALRIBEX.Controls.Images.KnobShading6.png", true),
      Category("\t\t\t\tKnob"),
      System.ComponentModel.Description("The image used to simulate lighting/shading effects for the knob.")]
    public ImageInfoItem KnobShadingInfo
    {
      get
      {
         return m_KnobShadingInfo;
      }
      set 
      {
         // Same null rule as KnobRingInfo.
         if (value == null)
         {
            m_KnobShadingInfo = new ImageInfoItem();
         }
         else
         {
            m_KnobShadingInfo = value;
         }
			InvalidateEx();
      }
    }

    [System.ComponentModel.Description("The size of the knob.  Set to 0,0 to reset to the actual image size.")]
    [System.ComponentModel.DisplayName("Knob Size")]
    [PropertyOrder(130)]
    [Category("\t\t\t\tKnob")]
    public Size KnobSize
    {
      get
      {
         Size knobSize;
         // Only the exact pair (0,0) selects the image size. A value such as (0,50) is returned
         // unchanged.
         if (m_KnobSize.Width == 0 && m_KnobSize.Height == 0)
            knobSize = new Size(m_KnobBaseInfo.Image.Width, m_KnobBaseInfo.Image.Height);
         else
            knobSize = new Size(m_KnobSize.Width, m_KnobSize.Height);
        return knobSize;
      }
      set
      {
			m_KnobSize = value;
			InvalidateEx();
      }
    }

    #endregion
    #region Scale
    [System.ComponentModel.Description("The angular starting point from vertical.")]
    [System.ComponentModel.DisplayName("Start Position")]
    [PropertyOrder(200)]
    [System.ComponentModel.DefaultValue(-160D)]
    [Category("\t\t\t\tKnob")]
    public double StartPos
    {
      get
      {
			return m_StartPos;
		}
		set
		{
         // The start must stay above -180 and below the end, and the end must stay below 180 and
         // above the start. Values that break this are silently ignored.
         if ((value < m_EndPos) && (value > -180))
         {
			   m_StartPos = value;
			   InvalidateEx();
         }
		}
    }

    [System.ComponentModel.DisplayName("End Position")]
    [System.ComponentModel.Description("The angular ending point from vertical.")]
    [PropertyOrder(210)]
    [System.ComponentModel.DefaultValue(160D)]
    [Category("\t\t\t\tKnob")]
    public double EndPos
    {
      get
      {
			return m_EndPos;
		}
		// Mirrors the StartPos check, so the two setters constrain each other and their order
		// matters. To move from (-160,160) to (-170,-165), set StartPos to -170 first; setting
		// EndPos to -165 first fails because -165 is not greater than -160.
		set
		{
			if ((value > m_StartPos) && (value < 180))
			{
				m_EndPos = value;
				InvalidateEx();
			}
		}
    }

    #endregion
    #region NudgeButtons
    [System.ComponentModel.DefaultValue(typeof(PotBumpLocation), "None"),
      DisplayName("Nudge Button Location"),
		Description("The location of the 'Nudge' buttons."),
      PropertyOrder(100),
		Category("\tNudge Buttons")]
    public PotBumpLocation BumpLocP
    {
      // Converts the inherited BumpLocation to the narrower public enum. Center is reported as
      // None, and DrawFast also draws no buttons for Center.
      get
      {
        PotBumpLocation bl = PotBumpLocation.None;
        switch (m_BumpLocation)
        {
          case BumpLocation.None:
            bl = PotBumpLocation.None;
            break;
          case BumpLocation.Left:
            bl = PotBumpLocation.Left;
            break;
          case BumpLocation.Right:
            bl = PotBumpLocation.Right;
            break;
          case BumpLocation.Center:
            bl = PotBumpLocation.None;
            break;
          case BumpLocation.Above:
            bl = PotBumpLocation.Above;
            break;
          case BumpLocation.Below:
            bl = PotBumpLocation.Below;
            break;
        }
        return (bl);
      }
      set
      {
         // Any unmatched value leaves bl at None.
         BumpLocation bl = BumpLocation.None;
         switch (value)
         {
            case PotBumpLocation.None:
               bl = BumpLocation.None;
               break;
            case PotBumpLocation.Left:
               bl = BumpLocation.Left;
               break;
            case PotBumpLocation.Right:
               bl = BumpLocation.Right;
               break;
            case PotBumpLocation.Above:
               bl = BumpLocation.Above;
               break;
            case PotBumpLocation.Below:
               bl = BumpLocation.Below;
               break;
         }
         m_BumpLocation = bl;
			InvalidateEx();
      }
    }

    #endregion
    #region Scale
    [PropertyOrder(490)]
    [System.ComponentModel.DisplayName("Inner Distance")]
    [System.ComponentModel.Description("The distance between the center of the knob and the inside end of the tick marks.")]
    [System.ComponentModel.DefaultValue(24)]
    [Category("\t\tScale")]
    public int InnerRadius
	  {
		  get
		  {
			  return m_InnerRadius;
		  }
		  // There is no range check. The value also changes the interior hit area used by
		  // IsInInterior and the drag scale in OnMouseMove.
		  set
		  {
			  m_InnerRadius = value;
			  InvalidateEx();
		  }
	  }


    [PropertyOrder(500),
    System.ComponentModel.DisplayName("Label Separation"),
    System.ComponentModel.Description("The distance between the outer end of the major tick marks and the edge of the labels in pixels."),
    System.ComponentModel.DefaultValue(4),
    Category("\t\tScale")]
    public int LabelSeparation
    {
      get
      {
			return m_LabelSep;
		}
		set
		{
			m_LabelSep = value;
			InvalidateEx();
		}
    }
    #endregion
    #endregion

    #region Behavior
    #region Appearance
    [PropertyOrder(220),
    System.ComponentModel.Description("The background color for the Rotary."),
    System.ComponentModel.DefaultValue(typeof(Color), "Transparent"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Category("\t\t\t\t\tAppearance"),
    DisplayName("Background Color")]
    public override Color BackColor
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

    [PropertyOrder(230),
    System.ComponentModel.DefaultValue(true),
    System.ComponentModel.Description("Whether or not to draw with anti-aliasing."),
    DisplayName("Anti-Aliasing"),
    Category("\t\t\t\t\tAppearance")]
    public bool AntiAliasing
	  {
		  get
		  {
			  return m_antiAliasing;
		  }
		  // Read by DrawFast, which switches SmoothingMode only for its own drawing and restores
		  // the previous mode at the end.
		  set
		  {
			  m_antiAliasing = value;
			  InvalidateEx();
		  }
    }
    #endregion
    #endregion
    #endregion

    #region Public methods
    /// <summary>
    /// Composes everything in a 32bpp premultiplied ARGB bitmap so the target receives the finished
    /// image in a single DrawImageUnscaled call. Layer order is background, then DrawFast content,
    /// then the highlight, which must stay on top.
    /// </summary>
    public override void Draw(Graphics gr)
    {
      UndoExTransparentStyle();

      Bitmap bmp = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			
      Graphics g = Graphics.FromImage(bmp);
      DrawBackground(bmp, g);

      DrawFast(g);

      //Draw the highlight image last - it shouldn't be covered
      DrawHighlightImage(g, bmp, this.ClientRectangle);

      gr.DrawImageUnscaled(bmp, 0, 0, Width, Height);

      // The bitmap and its Graphics are created per paint and disposed here.
      g.Dispose();
      bmp.Dispose();
    }
    #endregion
    /// <summary>
    /// Paints the layers in this order: run-time background, nudge buttons, ticks and labels, knob
    /// base, rotated ring, shading, status icons and focus rectangle. Draw calls it into a bitmap,
    /// and it can also be called directly with any Graphics.
    /// </summary>
    public void DrawFast(Graphics dc)
    {
      if (!DesignMode)
        DrawFastBackground(dc);

      SmoothingMode lastMode = dc.SmoothingMode;
      if (AntiAliasing)
         dc.SmoothingMode = SmoothingMode.AntiAlias;
      // Integer division truncates, so an odd width such as 105 puts the centre at 52.
      int xc = this.Width / 2;
      int yc = this.Height / 2;
      // The button rectangles are recalculated on every paint and stored for the mouse handlers to
      // hit-test. Until the first paint the handlers test whatever values the fields held before.
      if ((m_BumpLocation != BumpLocation.None) &&
         (m_BumpLocation != BumpLocation.Center))
      {
         Image img;
         // The pressed image is shown while its button is held down, as flagged by OnMouseDown.
         if (m_BumpUpDown)
            img = m_BumpUpPInfo.Image;
         else
            img = m_BumpUpInfo.Image;

         Image img2;
         if (m_BumpDnDown)
            img2 = m_BumpDnPInfo.Image;
         else
            img2 = m_BumpDnInfo.Image;

         // Below places the up button bottom-right and the down button bottom-left. Above uses the
         // two top corners. Left stacks both on the left edge, and Right stacks both on the right
         // edge.
         switch (m_BumpLocation)
         {
            case BumpLocation.Below:
               m_BumpUpRect = new Rectangle(this.Width - img.Width + 4,
                  this.Height - img.Height,
                  img.Width, img.Height);
               DrawGreyedImage(dc, img, m_BumpUpRect);
               m_BumpDnRect = new Rectangle(1,
                  this.Height - img.Height,
                  img2.Width, img2.Height);
               DrawGreyedImage(dc, img2, m_BumpDnRect);
               break;
            case BumpLocation.Above:
               m_BumpUpRect = new Rectangle(this.Width - img.Width + 4, 1,
                  img.Width, img.Height);
               DrawGreyedImage(dc, img, m_BumpUpRect);
               m_BumpDnRect = new Rectangle(1, 1,
                  img2.Width, img2.Height);
               DrawGreyedImage(dc, img2, m_BumpDnRect);
               break;
            case BumpLocation.Left:
               m_BumpUpRect = new Rectangle(1, 1,
                  img.Width, img.Height);
               DrawGreyedImage(dc, img, m_BumpUpRect);
               m_BumpDnRect = new Rectangle(4,
                  this.Height - img.Height,
                  img2.Width, img2.Height);
               DrawGreyedImage(dc, img2, m_BumpDnRect);
               break;
            case BumpLocation.Right:
               m_BumpUpRect = new Rectangle(this.Width - img.Width - 1, 1,
                  img.Width, img.Height);
               DrawGreyedImage(dc, img, m_BumpUpRect);
               m_BumpDnRect = new Rectangle(this.Width - img.Width + 4,
                  this.Height - img.Height,
                  img2.Width, img2.Height);
               DrawGreyedImage(dc, img2, m_BumpDnRect);
               break;
         }
      }

			if (m_dispTicks || m_tickLabels)
			{
				// At least two tick entries are required. With fewer, no ticks or labels are drawn
				// at all.
				if (m_tickData != null && m_tickData.Length >= 2)
				{
               double dpRange = (m_EndPos - m_StartPos);
               double radius = m_InnerRadius;
					double majorTickLen = m_majorTickLen;
					double minorTickLen = m_minorTickLen;
					SolidBrush fillMajorTickBrush;
               // When Greyed, both tick colours pass through AdjustColor with greyMatrix. Labels
               // use the major brush, so they grey out too.
               if (Greyed == false)
					   fillMajorTickBrush = new SolidBrush(m_majorTickColor);
               else
                  fillMajorTickBrush = new SolidBrush(AdjustColor(m_majorTickColor, greyMatrix));
					Pen fillMajorTickPen = new Pen(fillMajorTickBrush, 1.0f);
              SolidBrush fillMinorTickBrush;
               if (Greyed == false)
					   fillMinorTickBrush = new SolidBrush(m_minorTickColor);
               else
                  fillMinorTickBrush = new SolidBrush(AdjustColor(m_minorTickColor, greyMatrix));
					Pen fillMinorTickPen = new Pen(fillMinorTickBrush, 1.0f);

               // Converts degrees to radians (π/180).
               double toRads = (Math.PI * 2) / 360;
               double dataRange = m_MaxPos - m_MinPos;
					for (int i = 0; i < m_tickData.Length; i++)
					{
						double position = m_tickData[i].position;
                  double relativePos;
                  // A zero data range puts every tick at the start angle and avoids dividing by
                  // zero.
                  if (dataRange == 0)
                     relativePos = 0;
                  else
                     relativePos = (position - m_MinPos) / dataRange;
						// Example: Start -160, End 160, Min 0, Max 100 and a tick at 25 give
						// relative 0.25 and theta -80. With radius 20 and centre 52, x1 = 52 +
						// (int)(-19.7) = 33 and y1 = 52 - (int)(3.47) = 49.
						double theta = m_StartPos + dpRange * relativePos;
						int x1 = xc + (int)(radius * Math.Sin (theta * toRads));
						int y1 = yc - (int)(radius * Math.Cos (theta * toRads));
						// The outer end lies on the same ray at radius plus majorTickLen.
						int x2 = xc + (int)(majorTickLen * Math.Sin (theta * toRads) + radius * Math.Sin (theta * toRads));
						int y2 = yc - (int)(majorTickLen * Math.Cos (theta * toRads) + radius * Math.Cos (theta * toRads));
						if (m_dispTicks)
							dc.DrawLine(fillMajorTickPen, x1, y1, x2, y2);
						if (m_tickLabels)
						{
							SizeF labelSize = dc.MeasureString(m_tickData[i].label, Font);
							// This is half the label box's diagonal, so no corner of the box
							// reaches inward past the tick end plus the separation, whatever the
							// angle. For a 20x10 label the value is sqrt(100+25) ≈ 11.2.
							double labelDist = Math.Sqrt(Math.Pow(labelSize.Height/2.0, 2) + Math.Pow(labelSize.Width/2.0, 2));
							double offset = m_LabelSep;
							double tickLabelDist = majorTickLen + offset + labelDist + radius;
                     int labelx = xc + (int)(tickLabelDist * Math.Sin (theta * toRads));
                     int labely = yc - (int)(tickLabelDist * Math.Cos (theta * toRads));
							// Converts the label's centre point into the top-left corner that
							// DrawString expects.
							int x = labelx - (int)(labelSize.Width/2.0);
							int y = labely - (int)(labelSize.Height/2.0);
							dc.DrawString(m_tickData[i].label, Font, fillMajorTickBrush, x, y);
						}
						// Minor ticks split the angle between two consecutive major ticks into
						// m_minorInterval+1 equal steps. Example: ticks 0.25 apart over 320
						// degrees span 80 degrees, so one minor tick lands 40 degrees past the
						// current tick.
						if (m_dispTicks && i < m_tickData.Length-1 && m_minorInterval > 0 && dataRange != 0)
						{
							double nextP = (m_tickData[i+1].position-m_MinPos)/dataRange;
							double nowP = (m_tickData[i].position-m_MinPos)/dataRange;
							double totalSpread = ((nextP-nowP) * dpRange);
							double tickSpread = totalSpread/(m_minorInterval + 1);
							double minorTheta = theta + tickSpread;
							for (int j = 1; j <= m_minorInterval; j++)
							{
								double theta2 = minorTheta;
								x1 = xc + (int)(radius * Math.Sin (theta2 * toRads));
								y1 = yc - (int)(radius * Math.Cos (theta2 * toRads));
								x2 = xc + (int)(minorTickLen * Math.Sin (theta2 * toRads) + radius * Math.Sin (theta2 * toRads));
								y2 = yc - (int)(minorTickLen * Math.Cos (theta2 * toRads) + radius * Math.Cos (theta2 * toRads));
								dc.DrawLine(fillMinorTickPen, x1, y1, x2, y2);
								minorTheta += tickSpread;
							}
						}
					}
					// The brushes and pens are created per paint and released here.
					fillMajorTickBrush.Dispose();
					fillMajorTickPen.Dispose();
					fillMinorTickBrush.Dispose();
					fillMinorTickPen.Dispose();
				}
			}
      // The knob images are drawn only when IsReadable is true; ticks and labels above are drawn
      // either way.
      if (IsReadable)
      {
         Size knobSize;
         // Uses the same (0,0)-means-image-size rule as the KnobSize getter.
         if (m_KnobSize.Width == 0 && m_KnobSize.Height == 0)
            knobSize = new Size(m_KnobBaseInfo.Image.Width, m_KnobBaseInfo.Image.Height);
         else
            knobSize = new Size(m_KnobSize.Width, m_KnobSize.Height);

         int x0 = xc - knobSize.Width/2;
         int y0 = yc - knobSize.Height/2;
         Rectangle r = new Rectangle (x0, y0, knobSize.Width, knobSize.Height);
         // The base image is drawn unrotated and centred.
         DrawImageUsingDrawState(dc, m_KnobBaseInfo.Image, r, 0.15f);

         // The saved state limits the rotation to the ring image; Restore below undoes it before
         // shading is drawn.
         GraphicsState state = dc.Save();
         double dPos = m_EndPos - m_StartPos;
         // With the defaults, RelativePos 0.5 gives theta 0, pointing straight up. If RelativePos
         // is NaN, Min and Max pass NaN through, the check below skips the rotation, and the ring
         // is drawn unrotated.
         double theta = m_StartPos + dPos * RelativePos;
         theta = Math.Min(theta, m_EndPos);
         theta = Math.Max(theta, m_StartPos);
         PointF pRotate = new PointF((float)xc, (float)yc);
         if (!double.IsNaN(theta))
         {
            Matrix m = new Matrix();
            m.RotateAt((float)theta, pRotate);
            if (!DesignMode)
            {
               Matrix m2 = new Matrix();
               m2.Translate(Left,  Top);
               m.Multiply(m2, MatrixOrder.Append);
            }
            // Assigning Transform replaces dc's existing transform rather than combining with it.
            // Outside design mode, the translation by Left and Top is appended after the rotation.
            dc.Transform = m;
         }

				// The ring is drawn only when it has a librarian handle. An image set through
				// KnobRing keeps Handle -1 until it is registered, and until then it is not drawn.
				if (m_KnobRingInfo.Handle != -1)
				{
					x0 = xc - knobSize.Width/2;
					y0 = yc - knobSize.Height/2;
               r = new Rectangle (x0, y0, knobSize.Width, knobSize.Height);
               DrawImageUsingDrawState(dc, m_KnobRingInfo.Image, r, 0.15f);
				}
				dc.Restore(state);

				// Drawn after Restore, so the lighting stays fixed while the ring turns beneath
				// it.
				if (m_KnobShadingInfo.Handle != -1)
				{
					x0 = xc - knobSize.Width/2;
					y0 = yc - knobSize.Height/2;
            r = new Rectangle (x0, y0, knobSize.Width, knobSize.Height);
            DrawGreyedImage(dc, m_KnobShadingInfo.Image, r);
				}
			}

         if (!OverrideAlert)
         {
            // The icon is chosen by attach mode; in both cases it is positioned using AlertIcon's
            // width.
            if (_controlAttachMode == ControlAttachMode.Attached)
            {
               dc.DrawImage(AlertIcon, Width - AlertIcon.Width - 2, 2);
            }
            else if (_controlAttachMode == ControlAttachMode.Detached)
            {
               dc.DrawImage(AlertIconRed, Width - AlertIcon.Width - 2, 2);
            }
				}

				if (MixedState)
				{
					dc.DrawImage(AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
				}

				if (SeeFocus && Focused)
				{
					ControlPaint.DrawFocusRectangle(dc, ClientRectangle);
				}

			// Restores the mode saved at entry, so the caller's Graphics is left as it was.
			dc.SmoothingMode = lastMode;
		}

    /// <summary>
    /// Example: on a 104x104 control with radius 20, a click at (60,60) is about 11.3 pixels from
    /// the centre and counts as interior.
    /// </summary>
    private bool IsInInterior(MouseEventArgs e)
    {
      double x = e.X - Width/2;
      double y = e.Y - Height/2;
      double radius = Math.Sqrt((x*x)+(y*y));
      bool ret = radius < (m_InnerRadius);
      return ret;
    }

   /// <summary>
   /// Stores an explicit size rather than (0,0), so a base image changed later will not resize the
   /// knob automatically.
   /// </summary>
   public void ResetKnobSize()
   {
      KnobSize = new Size(m_KnobBaseInfo.Image.Width, m_KnobBaseInfo.Image.Height);
			InvalidateEx();
   }

   /// <summary>
   /// Writes the fields directly, bypassing the setters' mutual-ordering checks.
   /// </summary>
   public void ResetKnobSE()
   {
      m_StartPos = -160;
      m_EndPos   = 160;
		InvalidateEx();
   }

	/// <summary>
	/// Always restores the panel-preset images, whichever preset the constructor used. It then
	/// refreshes the grid entries for the three Info properties.
	/// </summary>
	public void ResetKnobImage()
	{
		ImageLibrarian lib = ImageLibrarian.Instance;

      m_KnobBaseInfo		= lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryBase.png", ResType.THIS_DLL);
      m_KnobRingInfo		= lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryRing.png", ResType.THIS_DLL);
      m_KnobShadingInfo	= lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryShade.png", ResType.THIS_DLL);
		InvalidateEx();

		RefreshPropertyGrid("KnobBaseInfo");
    RefreshPropertyGrid("KnobRingInfo");
    RefreshPropertyGrid("KnobShadingInfo");
	}

	/// <summary>
	/// Acts only at run time, when writable, on the left button and when no drag-drop is active.
	/// The start position and angle are recorded before the button hit-tests, so a drag always
	/// starts from the press point.
	/// </summary>
	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown (e);

      if (DesignMode == false && IsWriteable && e.Button == MouseButtons.Left && dragDropActive==false)
      {
			m_downPosition = RelativePos;
			m_fullRotation = 0;
			m_InteriorDownPoint = IsInInterior(e);
         m_downAngle = ToAngle(e.X - this.Width/2, e.Y - this.Height/2);
			m_prevAngularPosition = m_downAngle;
			if (m_InteriorDownPoint)
				m_downPt = new Point(e.X, e.Y);

         // A press on a nudge button starts the delay timer instead of a drag. OnMouseUp stops the
         // timers and applies a single step.
         if (m_BumpUpRect.Contains(e.X, e.Y))
			{
            m_BumpUpDown = true;
            InitializeBumpTimers();
            m_BumpDelay.Start();
			}
			else if (m_BumpDnRect.Contains(e.X, e.Y))
			{
            m_BumpDnDown = true;
            InitializeBumpTimers();
            m_BumpDelay.Start();
			}
			else
			{
				m_bControlling = true;
				// Capturing the mouse keeps move and up events arriving after the pointer leaves
				// the control.
				Capture = true;
				if (IsWriteable)
					Cursor.Current = m_InteriorDownPoint ? Cursors.SizeAll : m_twistCursor;
				if (m_displayPopupValue)
				{
					if (m_popupValue == null)
						m_popupValue = new PopupValue(this, m_autoValueLocation);
					else
						m_popupValue.PopupLocation = m_autoValueLocation;
					m_popupValue.UpdateValue();
					m_popupValue.Show();
				}
			}
		}

		InvalidateEx();
	}

  /// <summary>
  /// Atan2 takes x first, so the angle is measured from the downward axis in screen coordinates.
  /// Right of centre gives 90, above gives 180 and left gives 270. A clockwise drag therefore
  /// lowers the reading. Negative results are shifted into 0 to 360.
  /// </summary>
  public double ToAngle(double x, double y)
  {
    double angle = (Math.Atan2(x, y)*180/Math.PI);
    if (angle < 0)
      angle += 360;
    return angle;
  }

	/// <summary>
	/// Ends any drag and fades the value popup that OnMouseDown may have shown.
	/// </summary>
	protected override void OnMouseUp(MouseEventArgs e)
	{
		if (m_bControlling)
		{
			if (m_popupValue != null)
				m_popupValue.FadeOut();
		}

      if (DesignMode == false)
      {
         Capture = false;
			m_bControlling = false;
      }

		if (m_BumpUpDown)
		{
         m_BumpUpDown = false;
         m_BumpDelay.Stop();
         m_BumpRepeat.Stop();
			// One step is applied only if the release is still inside the pressed button; sliding
			// off before release cancels it.
			if (m_BumpUpRect.Contains(e.X, e.Y))
			{
				BumpControl(1);
            TempDisplayPopupValue();
			}
		}
		if (m_BumpDnDown)
		{
         m_BumpDnDown = false;
         m_BumpDelay.Stop();
         m_BumpRepeat.Stop();
			{
				if (m_BumpDnRect.Contains(e.X, e.Y))
				{
            BumpControl(-1);
            TempDisplayPopupValue();
				}
			}
		}
		base.OnMouseUp (e);
	}

	/// <summary>
	/// Unwraps the raw 0 to 360 reading into a continuous angle. Example: prev 10 and raw 350 means
	/// the seam was crossed backwards, so m_fullRotation becomes -360 and -10 is returned. If the
	/// next raw reading is 5, prev -10 matches the third branch and the result is 5 again. A wrap
	/// is recognised only when both readings lie within 30 degrees of the seam. The branches cover
	/// unwrapped values from -390 to 750.
	/// </summary>
	private double DetectZeroCrossings(double thisAngle)
	{
		if (m_prevAngularPosition >= 0		&&	m_prevAngularPosition < 30		&&	thisAngle < 360	&& thisAngle > 330)
		{
			m_fullRotation -= 360;
		}
		else if (m_prevAngularPosition < 360	&&	m_prevAngularPosition > 330	&&	thisAngle >= 0	&& thisAngle < 30)
		{
			m_fullRotation += 360;
		}
		else if (m_prevAngularPosition < 0		&&	m_prevAngularPosition > -30	&&	thisAngle >= 0	&& thisAngle < 30)
		{
			m_fullRotation += 360;
		}
		else if (m_prevAngularPosition >= 360	&&	m_prevAngularPosition < 390	&&	thisAngle < 360	&& thisAngle > 330)
		{
			m_fullRotation -= 360;
		}
		else if (m_prevAngularPosition >= -360	&&	m_prevAngularPosition < -330	&&	thisAngle < 360	&& thisAngle > 330)
		{
			m_fullRotation -= 360;
		}
		else if (m_prevAngularPosition < 720	&&	m_prevAngularPosition > 690	&&	thisAngle >= 0	&& thisAngle < 30)
		{
			m_fullRotation += 360;
		}
		else if (m_prevAngularPosition < -360	&&	m_prevAngularPosition > -390	&&	thisAngle >= 0	&& thisAngle < 30)
		{
			m_fullRotation += 360;
		}
		else if (m_prevAngularPosition >= 720	&&	m_prevAngularPosition < 750	&&     thisAngle < 360   && thisAngle > 330)
		{
			m_fullRotation -= 360;
		}
		return thisAngle + m_fullRotation;
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		// A pending drag-drop cancels any knob control and releases the mouse.
		if (dragDropActive)
		{
			dragDropActive = false;
			Capture = false;
			m_bControlling = false;
			this.Cursor = Cursors.Default;
		}
		if (m_bControlling)
      {
			double deltaN = 0;
         // Rim mode: the change is the unwrapped angle swept since the press, divided by the arc
         // span. Example: with a 320-degree span, a clockwise drag of 80 degrees gives d3 = 80 and
         // deltaN = 0.25, so position 0.5 becomes 0.75.
         if (m_InteriorDownPoint == false)
         {
				double d1 = ToAngle(e.X - this.Width/2, e.Y - this.Height/2);
				double d2 = DetectZeroCrossings(d1);
				// Storing the unwrapped value is what lets DetectZeroCrossings recognise the next
				// seam crossing.
				m_prevAngularPosition = d2;
				double d3 = m_downAngle - d2;
				deltaN = d3 / (m_EndPos - m_StartPos);
			}
			else
			{
				// Interior mode: one full range equals 1.25 times the inner circumference. With
				// radius 20 this is about 157 pixels, so dragging right 40 pixels adds about
				// 0.255.
				double effRadius = 2.0 * m_InnerRadius * Math.PI * 1.25; //pixels per trip around the circumference * 1.25
				double deltaX = e.X - m_downPt.X;
				double dX = deltaX / effRadius;

				double deltaY = m_downPt.Y - e.Y;
				double dY = deltaY / effRadius;

				// Only the larger axis counts; moving right or up increases the value.
				if (Math.Abs(dX) > Math.Abs(dY))
					deltaN = dX;
				else
					deltaN = dY;
			}
			double newPos = m_downPosition + deltaN;
			// The result is clamped to the relative range 0 to 1 before it is assigned.
			newPos = Math.Max(0, newPos);
			newPos = Math.Min(1.0, newPos);
			RelativePos = newPos;
			InvalidateEx();
		}
		else if (IsWriteable)
		{
			// When not dragging, the cursor shows what a press would do: default over a nudge
			// button, move arrows inside the inner radius, the twist cursor elsewhere.
			if (m_BumpLocation != BumpLocation.None && (m_BumpUpRect.Contains(e.X, e.Y) || m_BumpDnRect.Contains(e.X, e.Y)))
            Cursor.Current = Cursors.Default;
		   else
			if (IsInInterior(e))
				Cursor.Current = Cursors.SizeAll;
			else
				Cursor.Current = m_twistCursor;
		}
		base.OnMouseMove (e);
	}

	protected override void OnMouseEnter(System.EventArgs e)
	{
      if (DesignMode == false && IsWriteable)
      {
			// Saved here so OnMouseLeave can restore it after this control's custom cursors.
			m_currentCursor = Cursor.Current;
      }
		base.OnMouseEnter(e);
	}

	protected override void OnMouseLeave(System.EventArgs e)
	{
      if (DesignMode == false && IsWriteable)
		{
			Cursor.Current = m_currentCursor;
			m_currentCursor = null;
		}
		base.OnMouseLeave(e);
	}

   /// <summary>
   /// Extends the base list with this control's additions, including the raw Image properties
   /// BaseImage, KnobRing and KnobShading.
   /// </summary>
   public override ArrayList HiddenProperties
   {
      get
      {
         ArrayList al = base.HiddenProperties;
         al.Add("AccessibleDescription");
			al.Add("AccessibleName");
			al.Add("AccessibleRole");
			al.Add("RightToLeft");
			al.Add("ForeColor");
			al.Add("AllowDrop");
			al.Add("ContextMenu");
			al.Add("Enabled");
			al.Add("ImeMode");
			al.Add("Locked");
			al.Add("CausesValidation");
			al.Add("Modifiers");
			al.Add("AutoScroll");
			al.Add("AutoScrollMargin");
			al.Add("AutoScrollMinSize");
			al.Add("Position");
			al.Add("Cursor");
			al.Add("Visible");
			al.Add("DynamicProperties");
			al.Add("Tag");
			al.Add("DataBindings");
			al.Add("Anchor");
			al.Add("Dock");
			al.Add("DockPadding");
			al.Add("BumpSeperation");
         al.Add("BaseImage");
         al.Add("KnobRing");
         al.Add("KnobShading");
         al.Add("BaseImage");
         al.Add("KnobRing");
         al.Add("KnobShading");
         al.Add("BackgroundImage");

         return al;
      }
   }

    /// <summary>
    /// Adds the librarian-item versions of the three knob images and the background image to the
    /// base list.
    /// </summary>
    public override ArrayList FactoryHiddenProperties
    {
        get
        {
            ArrayList al = base.FactoryHiddenProperties;
            al.Add("BaseImageInfo");
            al.Add("KnobRingInfo");
            al.Add("KnobShadingInfo");
            al.Add("BackgroundImageInfo");

            return al;
        }
    }
   /// <summary>
   /// Images are persisted by librarian handle. An image that has no handle yet is registered
   /// first, and the returned item replaces the field so later calls reuse the handle.
   /// Hashtable.Add throws if the base call already added a key of the same name.
   /// </summary>
   public override void WriteProperties(Hashtable h)
   {
	   base.WriteProperties(h);
      if (m_KnobBaseInfo.Handle != -1)
         h.Add("BaseHandle", m_KnobBaseInfo.Handle.ToString());
      else if (m_KnobBaseInfo.Image != null)
      {
         m_KnobBaseInfo = ImageLibrarian.Instance.LookupResource(m_KnobBaseInfo.Image, ResType.FILE);
			h.Add("BaseHandle", m_KnobBaseInfo.Handle.ToString());
      }
      if (m_KnobRingInfo.Handle != -1)
         h.Add("RingHandle", m_KnobRingInfo.Handle.ToString());
      else if (m_KnobRingInfo.Image != null)
		{
         m_KnobRingInfo = ImageLibrarian.Instance.LookupResource(m_KnobRingInfo.Image, ResType.FILE);
			h.Add("RingHandle", m_KnobRingInfo.Handle.ToString());
		}
		if (m_KnobShadingInfo.Handle != -1)
			h.Add("ShadingHandle", m_KnobShadingInfo.Handle.ToString());
		else if (m_KnobShadingInfo.Image != null)
		{
         m_KnobShadingInfo = ImageLibrarian.Instance.LookupResource(m_KnobShadingInfo.Image, ResType.FILE);
			h.Add("ShadingHandle", m_KnobShadingInfo.Handle.ToString());
		}
		h.Add("StartPos", m_StartPos.ToString());
		h.Add("EndPos", m_EndPos.ToString());
		// The raw field is stored, so the (0,0) automatic-size setting survives a round trip.
		h.Add("KnobSize", Safe.FromSize(m_KnobSize));
		h.Add("InnerRadius", m_InnerRadius.ToString());
		h.Add("LabelSep", m_LabelSep.ToString());
		h.Add("AntiAliasing", m_antiAliasing.ToString());
      h.Add("Version", Version.ToString());
   }

   /// <summary>
   /// Each stored handle passes through GetForwardingHandle before lookup. A lookup that returns
   /// null shows a message and falls back to an empty item.
   /// </summary>
   public override void ReadProperties(Hashtable h)
   {
	   base.ReadProperties(h);
      if (h["BaseHandle"] != null)
      {
         int hand = ImageLibrarian.Instance.GetForwardingHandle(Safe.ToInt(h["BaseHandle"], -1));
         m_KnobBaseInfo = ImageLibrarian.Instance.LookupResource(hand);
         if (m_KnobBaseInfo == null)
         {
            MessageBox.Show("The Knob Base image associated with this control has been lost and will have to be reset.");
				m_KnobBaseInfo = new ImageInfoItem();
			}
      }
      // If the key is absent, ring and shading are cleared to empty items, while an absent base
      // key leaves the constructor's base image in place.
      if (h["RingHandle"] != null)
		{
         int hand = ImageLibrarian.Instance.GetForwardingHandle(Safe.ToInt(h["RingHandle"], -1));
         m_KnobRingInfo = ImageLibrarian.Instance.LookupResource(hand);
			if (m_KnobRingInfo == null)
			{
            MessageBox.Show("The Knob Ring image associated with this control has been lost and will have to be reset.");
				m_KnobRingInfo = new ImageInfoItem();
			}
		}
		else
			m_KnobRingInfo = new ImageInfoItem();
		if (h["ShadingHandle"] != null)
		{
         int hand = ImageLibrarian.Instance.GetForwardingHandle(Safe.ToInt(h["ShadingHandle"], -1));
         m_KnobShadingInfo = ImageLibrarian.Instance.LookupResource(hand);
			if (m_KnobShadingInfo == null)
			{
            MessageBox.Show("The Knob Shading image associated with this control has been lost and will have to be reset.");
				m_KnobShadingInfo = new ImageInfoItem();
			}
		}
		else
			m_KnobShadingInfo = new ImageInfoItem();
		// These assignments bypass the StartPos and EndPos ordering checks. Values that fail to
		// convert keep the current value through Safe's default argument.
		m_StartPos = Safe.ToDouble(h["StartPos"], m_StartPos);
		m_EndPos = Safe.ToDouble(h["EndPos"], m_EndPos);
		m_KnobSize = Safe.ToSize(h["KnobSize"], m_KnobSize);
		// These keys are not written by WriteProperties here, so each is read only when present.
		if (h["MajRadius"] != null)
			m_majorTickLen = Safe.ToInt(h["MajRadius"], m_majorTickLen);
		if (h["MinRadius"] != null)
         m_minorTickLen = Safe.ToInt(h["MinRadius"], m_minorTickLen);
      m_InnerRadius = Safe.ToInt(h["InnerRadius"], m_InnerRadius);
		m_LabelSep = Safe.ToInt(h["LabelSep"], m_LabelSep);
		if (h["SliderInterface"] != null)
			m_InterfaceType = (BumpInterface)Safe.ToEnum(typeof(BumpInterface), h["SliderInterface"], m_InterfaceType);
		if (h["Increment"] != null)
			m_Increment = Safe.ToDouble(h["Increment"], m_Increment);
		m_antiAliasing = Safe.ToBool(h["AntiAliasing"], m_antiAliasing);
	}

   /// <summary>
   /// Registers any image still holding Handle -1, then passes every handle it has to MarkItem.
   /// </summary>
   public override void MarkImages()
   {
      base.MarkImages();
      if (m_KnobBaseInfo.Image != null && m_KnobBaseInfo.Handle == -1)
         m_KnobBaseInfo = ImageLibrarian.Instance.LookupResource(m_KnobBaseInfo.Image, ResType.FILE);
      if (m_KnobBaseInfo.Handle != -1)
         ImageLibrarian.Instance.MarkItem(m_KnobBaseInfo.Handle);
      if (m_KnobRingInfo.Image != null && m_KnobRingInfo.Handle == -1)
         m_KnobRingInfo = ImageLibrarian.Instance.LookupResource(m_KnobRingInfo.Image, ResType.FILE);
      if (m_KnobRingInfo.Handle != -1)
         ImageLibrarian.Instance.MarkItem(m_KnobRingInfo.Handle);
      if (m_KnobShadingInfo.Image != null && m_KnobShadingInfo.Handle == -1)
         m_KnobShadingInfo = ImageLibrarian.Instance.LookupResource(m_KnobShadingInfo.Image, ResType.FILE);
      if (m_KnobShadingInfo.Handle != -1)
         ImageLibrarian.Instance.MarkItem(m_KnobShadingInfo.Handle);
   }

   /// <summary>
   /// After the base copy, resets the knob size, the ±160 angles, tick lengths 6 and 5, and the
   /// label gap, and removes the nudge buttons. A text-box source additionally gets a Percent
   /// interface stepping by 5.
   /// </summary>
   public override void MorphMe(TeltaNexControl srcCtrl)
   {
      base.MorphMe(srcCtrl);
      ResetKnobSize();
      ResetKnobSE();
      m_majorTickLen = 6;
      m_minorTickLen = 5;
      m_LabelSep     = 0;

      m_BumpLocation = BumpLocation.None;

      if (srcCtrl is TeltaNexTextBox)
      {
         InterfaceType  = BumpInterface.Percent;
         Increment      = 5;
      }
   }
  }
}
