using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Xml;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Presets = TELTANEX.VALRIBEX.Storage.Presets;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// TeltaNexControl is an encapsulated version of the UserControl
	/// class provided by the Microsoft .NET Framework.
	/// </summary>
	/// <remarks>
	/// This class provides some basic methods, properties, and events
	/// to support the normal XML serialization that is so integral to the system.	
	/// Derivation is very straight forward.  The user need only implement several abstract properties
	/// that describe the control and implement the abstract methods for serialization.
	/// </remarks>
	[TypeConverterAttribute(typeof(PropertiesTypeConverter))]
	public class TeltaNexControl : System.Windows.Forms.UserControl, IXMLSerializableControl, IDrawControl, IHiddenProperties, IControlInfo, ISupportConvertCustom, ISupportInitialize, IImageInfoItem, IControlAttachMode, IDiscreetGroupable, IGroupable, ILiveControl, IAlignable<Point>
	{
        protected Type[] _SupportedMorphTypes;
		
		protected System.Windows.Forms.ContextMenuStrip _contexMenuStrip;
		public bool _IsDragable = true;

		protected bool _inInitialization;
	
		public eControlCompatibility _controlType = eControlCompatibility.None;

        protected string _helpLink = "Controls.htm";
	
		protected ControlAttachMode _controlAttachMode;
        
        /// <summary>
        /// This doesn't actually say what the string is.  Use AlertString instead.
        /// If m_alertString contains text, the control is considered to be in an alert state.
        /// </summary>
        private string m_alertString = "";

		private bool m_overrideAlert;

		private bool m_SeeFocus = true;

		private bool _LiveControl = true;

		protected ControlConvertCustom _convertCustom;
		
		protected ConvertToCustom _convertCustomFunction = null;

		public static FormDrag _formDrag = null;

		protected bool dragDropActive = false;

		protected DragDropEffects dde;

		private System.ComponentModel.IContainer components;
		
		private bool _inCustomControlPanel = false;
		
		/// <summary>
		/// This member hold the tooltip text that is used when the mouse hovers over this control.
		/// The actual text will have to be written to the parent form.
		/// </summary>
		private string _toolTipText = null;
		
		/// <summary>
		/// This member is set true when the mouse enters the control and false when the
		/// mouse leaves.  This allows a control to act in a more "active" mode when the mouse is
		/// over the control.
		/// </summary>
		private bool _mouseHovering;
		
		/// <summary>
		/// This member provides for a "parent control to child control" communication mechanism.  When
		/// <paramref name="_highlight"/> is true, the control so-flagged is expected to draw itself in a
		/// slightly different form.
		/// </summary>
		private bool _highlight;
		
		/// <summary>
		/// When <paramref name="_teltanexLocked"/> is true, the control will not respond to attempts to
		/// move or resize it in the designer environment.
		/// </summary>
		private bool _teltanexLocked;
		
		/// <summary>
		/// When this static parameter is <c>true</c>, the currently selected control on the
		/// designer will be added to a custom control panel instead of appearing in the design window.
		/// </summary>
		private static bool _creatingControlOnCCPanel = false;
		
		private bool _undoTransparentDone = false;

        // The parent whose invalidations this control follows (see ParentInvalidated).
        private Control _invalidatingParent;

        private bool _inDispose = false;

        #region Color Matrix
        public static ColorMatrix greyMatrix;

        public static ImageAttributes greyAttr;
	
        static TeltaNexControl()
        {
            IPropertyCategoryRegistry pReg;

            alertIcon = null;
            alertIconRed = null;
            alertIconMixed = null;
            alertIconSlug = null;

            float[][] matrixItems = { 
			            new float[] {.30f, .30f, .30f, 0,0},
                        new float[] {.59f, .59f, .59f, 0,0},
                        new float[] {.11f, .11f, .11f, 0,0},
           			    new float[] {0, 0, 0, 1, 0,},
           			    new float[] {-.1f, -.1f, -.1f, -.4f, 1}};

            // Grey matrix: each output channel takes 0.30 R + 0.59 G + 0.11 B of the source, so
            // all three channels become the same luminance. The last row subtracts 0.1 from each
            // colour and 0.4 from alpha, so greyed images come out slightly darker and more
            // see-through than the original.
            greyMatrix = new ColorMatrix(matrixItems);
            greyAttr = new ImageAttributes();
            greyAttr.SetColorMatrix(greyMatrix);

            // Highlight matrix: unlike the grey matrix, this one mixes colours across channels and
            // adds 0.1 to each, so highlighted images are tinted and brightened rather than simply
            // lightened.
            float[][] matrixItemsH = { 
			            new float[] {1, .25f, .0f, 0,0},
                        new float[] {.75f, .75f, .0f, 0,0},
                        new float[] {.75f, .25f, 1, 0,0},
           			    new float[] {0, 0, 0, 1, 0,},
						new float[] {.1f, .1f, .1f, 0,0}};

            highlightMatrix = new ColorMatrix(matrixItemsH);
            highlightAttr = new ImageAttributes();
            highlightAttr.SetColorMatrix(highlightMatrix);

            pReg = TeltaNexApplication.IPropertyCategoryRegistry;

            // Categories are only registered when the application supplies a registry, so a
            // designer or test host without one still builds this type without failing.
            if (pReg != null)
            {
                // Register property categories with the property grid.
                pReg.RegisterCategory("General", 100);                                  // name, sort order
                pReg.RegisterCategory("Parameters", 200);

                pReg.RegisterCategory("Trigger", 400);
                pReg.RegisterCategory("State Indication", 420);
                pReg.RegisterCategory("System Functions", 440);
                pReg.RegisterCategory("Appearance", 500);								    // drawing and display
                pReg.RegisterCategory("Layout", 520);                                       // alignment and distribution
                pReg.RegisterCategory("Behavior", 600);

                pReg.RegisterCategory("Text Attributes", 1000);
                pReg.RegisterCategory("Backing Circle", 1100);
                pReg.RegisterCategory("Rotary", 1120);

                pReg.RegisterCategory("Meter", 1140);
                pReg.RegisterCategory("Graph", 1205);
                pReg.RegisterCategory("Curves", 1210);
                pReg.RegisterCategory("Arrows", 1250);
                pReg.RegisterCategory("Fader", 1255);
                pReg.RegisterCategory("Fader Cap", 1260);
                pReg.RegisterCategory("Channel", 1265);
                pReg.RegisterCategory("Knob", 1270);
                pReg.RegisterCategory("Scale", 1275);
                pReg.RegisterCategory("Nudge Buttons", 1280);
                pReg.RegisterCategory("Control Blocks", 1300);
                pReg.RegisterCategory("Control Point", 1305);
                pReg.RegisterCategory("Nubbins", 1310);
                pReg.RegisterCategory("Sum Curve", 1315);
				
                pReg.RegisterCategory("Button", 1400);
                pReg.RegisterCategory("Buttons", 1410);
                pReg.RegisterCategory("Combo Box", 1420);
                pReg.RegisterCategory("List Box", 1430);
                pReg.RegisterCategory("Spinner Attributes", 1440);
                pReg.RegisterCategory("Check Box", 1450);
                pReg.RegisterCategory("Ticks", 1500);
                pReg.RegisterCategory("Tick Labels", 1510);
                pReg.RegisterCategory("Margins", 1520);
                pReg.RegisterCategory("Note", 1600);
                pReg.RegisterCategory("Panel", 1650);
                pReg.RegisterCategory("Indication", 1700);
                pReg.RegisterCategory("TabControl", 1800);
                pReg.RegisterCategory("Popup Value", 1900);
            }
        }
        #endregion

        public TeltaNexControl()
		{
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
		}

        protected override void Dispose(bool disposing)
        {
            _inDispose = true;
            if (disposing)
            {
                if (m_backgroundInfo != null)
                {
                    m_backgroundInfo = null;
                }
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.Name = "TeltaNexControl";
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;

                // Controls that implement IDrawFastControl get WS_EX_TRANSPARENT, so whatever is
                // underneath shows through; their drawing is then done by the parent rather than
                // by their own OnPaint.
                if (this is IDrawFastControl)
                {
                    cp.ExStyle |= WS_EX_TRANSPARENT;
                }
                return cp;
            }
        }

        [DllImport("user32", EntryPoint = "GetAsyncKeyState")]
        protected static extern short GetAsyncKeyState(int vKey);

        protected void UndoExTransparentStyle()
        {
            // Runs at most once per instance, and only in the designer; the flag is set before the
            // window handle is read, so a failing call is not retried.
            if (!_undoTransparentDone)
            {
                if (this.DesignMode)
                {
                    _undoTransparentDone = true;
                    // Reading Handle forces the window to be created if it does not exist yet.
                    int exStyle = GetWindowLong(this.Handle, GWL_EXSTYLE);

                    exStyle &= ~WS_EX_TRANSPARENT;

                    SetWindowLong(this.Handle, GWL_EXSTYLE, exStyle);
                }
            }
        }

        #region Properties
        #region Category - General
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string HappyClassName
        {
            get
            {
                // Derived classes must override this; reading the base property always throws.
                throw new System.Exception("Must provide real user friendly class name.");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual double Version
        {
            get
            {
                // Derived classes must override this; reading the base property always throws.
                throw new System.Exception("Must provide derived class version number.");
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CtrlType
        {
            get
            {
                // The last dot-separated segment of the full type name, for example "A.B.Fader"
                // gives "Fader". A nested type keeps its "+" separator, because only dots are
                // split on.
                string fullName = this.GetType().ToString();
                string[] parts = fullName.Split(new char[] { '.' });

                if (parts.Length > 0)
                {
                    return parts[parts.Length - 1];
                }
                return "";
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CtrlName
        {
            get
            {
                // In the designer, the site name takes precedence over Name, so renames made in
                // the designer are the ones reported.
                if (Site != null)
                {
                    return Site.Name;
                }
                else
                {
                    return Name;
                }
            }

            set
            {
                if (Site != null)
                {
                    // Both the site and Name are updated, so CtrlName reads the same value back
                    // whether or not the control is sited.
                    Site.Name = value;
                }
                Name = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("General")]
        [PropertyOrder(100)]
        [DisplayName("Control Info")]
        [Editor("TELTANEX.VALRIBEX.Controls.ControlInfoEditor", typeof(UITypeEditor))]
        [TypeConverter(typeof(ControlInfoConverter))]
        [Description("Control Information")]
        public TeltaNexControl ControlInfo
        {
            get
            {
                return this;
            }

            set
            {
            }
        }

        [DefaultValue(null)]
        [Description("The location of the control.")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(100)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DisplayName("Location")]
        public Point ControlLocation
        {
            get
            {
                return base.Location;
            }

            set
            {
                bool updateProp = true;

                // Confine entire control to be within parent as long as it intersects boundary.
                if (DesignMode)
                {
                    // The centre point uses integer halves: a 101-pixel-wide control at X = 10
                    // gives a midX of 60.
                    float midX = value.X + Width / 2;
                    float midY = value.Y + Height / 2;

                    // In the designer, a move is refused outright once the control's centre would
                    // leave the parent; it is not clamped to the edge. So a control can hang
                    // partly outside the parent, but its centre always stays inside. Outside the
                    // designer, every location is accepted.
                    if ((midX < 0) || (midY < 0))
                    {
						updateProp = false;
					}
                    else if (this.Parent != null)
                    {
                        if ((midX > this.Parent.Width) || (midY > this.Parent.Height))
                        {
                            updateProp = false;
                        }
                    }
                }

                if (updateProp)
                {
                    base.Location = value;
                    InvalidateEx();
                }
            }
        }

        [Browsable(false)]
        new public Point Location
        {
            get
            {
                return base.Location;
            }

            set
            {
                bool updateProp = true;

                // Confine entire control to be within parent as long as it intersects boundary.
                if (DesignMode)
                {
                    // This is the same centre test as ControlLocation. Both setters must stay in
                    // step, because the property grid uses ControlLocation while code uses
                    // Location.
                    float midX = value.X + Width / 2;
                    float midY = value.Y + Height / 2;

                    if ((midX < 0) || (midY < 0))
                    {
						updateProp = false;
					}
                    else if (this.Parent != null)
                    {
                        if ((midX > this.Parent.Width) || (midY > this.Parent.Height))
                        {
                            updateProp = false;
                        }
                    }
                }

                if (updateProp)
                {
                    base.Location = value;
                    InvalidateEx();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(Size), "150,150")]
        [Description("The size of the control.")]
        [PropertyOrder(110)]
        [DisplayName("Size")]
        [TeltaNexCopyPasteProperty(false)]
        [Category("\t\t\t\t\tAppearance")]
        public virtual Size ControlSize
        {
            get
            {
                return base.Size;
            }

            set
            {
                // negative, zero size not allowed
                if ((value.Height > 0) && (value.Width > 0))
                {
                    // limited max size
                    if ((value.Height > 3000) || (value.Width > 3000))
                    {
                        MessageBox.Show("The size limit for this control has been" +
                            " exceeded.  It will be set to its maximum size.");
                        value.Height = Math.Min(3000, value.Height);
                        value.Width = Math.Min(3000, value.Width);
                    }

                    base.Size = value;
                    InvalidateEx();
                }
            }
        }

        [Browsable(false)]
        new public Size Size
        {
            get
            {
                return base.Size;
            }

            set
            {
                // negative, zero size not allowed
                if ((value.Height > 0) && (value.Width > 0))
                {
                    // limited max size
                    if ((value.Height > 3000) || (value.Width > 3000))
                    {
                        MessageBox.Show("The size limit for this control has been"
                            + " exceeded.  It will be set to its maximum size.");
                        value.Height = Math.Min(3000, value.Height);
                        value.Width = Math.Min(3000, value.Width);
                    }

                    base.Size = value;
                    InvalidateEx();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool MouseHovering
        {
            set
            {
                _mouseHovering = value;
                InvalidateEx();
            }

            get
            {
                return _mouseHovering;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        virtual public bool Highlight
        {
            set
            {
                _highlight = value;
                InvalidateEx();
            }

            get
            {
                return _highlight;
            }
        }
        #endregion Category - General

        #region Category - Appearance
        [PropertyOrder(120)]
        [DisplayName("Background Color")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The background color for the control.")]
        [Category("\t\t\t\t\tAppearance")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }

            set
            {
                base.BackColor = value;
                InvalidateEx();
            }
        }

		protected ImageInfoItem m_backgroundInfo = new ImageInfoItem();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DisplayName("BackgroundImage")]
        [Description("The background image for the control.")]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(UITypeEditor))]
        [Category("\t\t\t\t\tAppearance")] 
        [PropertyOrder(130)]
		public override Image BackgroundImage
		{
			get 
			{
				return base.BackgroundImage;
			}
			set 
			{
				base.BackgroundImage = value;
				// When running under the code-generation designer, the image is registered with
				// the librarian to get a handle. Everywhere else the info is reset to an empty
				// item, so a handle is not kept for an image it no longer describes.
				if (InDevStudioMode)
				{
					m_backgroundInfo = ImageLibrarian.Instance.LookupResource(value, ResType.FILE);	
				}
				else
				{
					m_backgroundInfo = new ImageInfoItem();
				}
				InvalidateEx();
			}
		}

        [Description("The background image for the control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        [PropertyOrder(135)]
        [DisplayName("Background Image")]
        [Category("\t\t\t\t\tAppearance")] 
        [Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(UITypeEditor))]
        [TypeConverter(typeof(ImageInfoConverter))]
		public virtual ImageInfoItem BackgroundImageInfo
		{
			get
			{
				return m_backgroundInfo;
			}
			set
			{
				// A null value is replaced with an empty item, so the other members can read
				// m_backgroundInfo.Handle without checking for null.
				if (value == null)
				{
					m_backgroundInfo = new ImageInfoItem();
				}
				else
				{
					m_backgroundInfo = value;
				}
                // The displayed image always follows the info item, so the two cannot drift apart.
                base.BackgroundImage = m_backgroundInfo.Image;
				InvalidateEx();
			}
        }
        #endregion Category - Appearance
        #endregion Properties

		#region Getters and Setters

        [Category("\t\t\t\t\tAppearance")]
        [DefaultValue(true)]
        [PropertyOrder(400)]
        [DisplayName("See Focus Effects")]
        [Description("Set this property to 'true' if you wish to see focus effects")]
        public bool SeeFocus
        {
            set
            {
                m_SeeFocus = value;
            }

            get
            {
                return m_SeeFocus;
            }
        }

		[Browsable(true)]
		[Category("\t\t\t\t\tAppearance")]
		[PropertyOrder(410)]
		[DisplayName("Tool Tip Text")]
		[Description("Tool tip text which appears when a mouse hovers over the control.")]
		public virtual string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}
		
		[Category("\t\t\t\t\tAppearance")]
		[DefaultValue(0)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[PropertyOrder(420)]
		[DisplayName("Tab Index")]
		[Description("If Tab Stop is set to True, determines the position of the control in the tab order.")]
		public int TabIndexUser
		{
			get { return TabIndex; }
			set { TabIndex = value; }
		}
		
		[Category("\t\t\t\t\tAppearance")]
		[DefaultValue(true)]
		[PropertyOrder(430)]
		[DisplayName("Tab Stop")]
		[Description("Specifies whether the control appears in the tab order")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TabStopUser
		{
			get { return TabStop; }
			set { TabStop = value; }
		}
		
		/// <summary>
		/// This function is used to adjust updates for controls which are on the
		/// current-form-being-edited (as opposed to controls that are on another form that
		/// is not currently being displayed in the designer window.
		/// </summary>
		/// <returns>true if on a supported display</returns>
		public bool IsCurrentlyDisplayed()
		{
			TeltaNexFormBase frm = ParentForm as TeltaNexFormBase;
			// Returns true when there is no TeltaNexFormBase parent, when the form is floating, or
			// when the form is visible. Only a hidden, docked TeltaNexFormBase counts as not
			// displayed.
			if(frm == null || frm.IsFloating || ParentForm.Visible)
			{
				return true;
			}
			return false;
		}
		#endregion Getters and Setters
		
		#region Grouping Information

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public System.Boolean IsGrouped
		{
		    // Grouping state comes only from GroupParent; GroupID below always reads as Guid.Empty
		    // and ignores writes.
		    get { return GroupParent == null ? false : true; }
		}

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid GroupID
        {
            get { return Guid.Empty; }
            set { }
        }

		/// <summary>
		/// This property is a read-only method to determine if a control is grouped or not.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Shows whether a control is grouped or not.")]
		[TypeConverter(typeof(ControlGroupingConverter))]
		[DefaultValue("Un-grouped")]
		public string Grouping
		{
			get
			{
				return GroupParent == null ? "Un-grouped" : "Grouped";
			}
			
			set { return; } // has to be here, but since it's designtime browsable only, no-op.
		}
		
		private ICollection GetSelectedControlsFromDesigner()
		{
			// Valid only while the control is sited in a designer. Container must be an
			// IDesignerHost that provides an ISelectionService, otherwise the casts or the call
			// fail.
			IDesignerHost host = (IDesignerHost)Container;
  			IServiceContainer Services = (IServiceContainer)host;
  			ISelectionService selectionService = (ISelectionService)Services.GetService(typeof(ISelectionService));
  			return selectionService.GetSelectedComponents();
		}
		#endregion Grouping Information


		#region Properties
		#region Category - General
		/// <summary>
		/// This parameter is used to control creation of controls on a Custom Control Panel.  When <c>true</c>,
		/// controls being dropped onto the design window are instead added to a custom control panel's design.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public static bool CreatingControlOnCCPanel
		{
			get { return _creatingControlOnCCPanel; }
			set { _creatingControlOnCCPanel = value; }
		}
		
		/// <summary>
		/// When true, the control understands that it is on a custom control panel (not a room panel).
		/// Once the parent form is found to be a custom control panel, the flag stays set.
		/// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public bool InCustomControlPanel
		{
			get
			{
				// The flag latches: once it is true, it stays true even if the control later moves
				// off a custom control panel, unless it is reset through the setter.
				if (_inCustomControlPanel)
				{
					return _inCustomControlPanel;
				}
				_inCustomControlPanel = (ParentForm as CustomControlPanel) != null;
				return _inCustomControlPanel;
			}
			set
			{
				_inCustomControlPanel = value;
			}
		}

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LiveControl
        {
            get
            {
                return _LiveControl;
            }
            set
            {
                _LiveControl = value;
            }
        }
		#endregion Category - General

		#region Category - Behavior
		[Category("General")]
		[DisplayName("Locked")]
		[PropertyOrder(500)]
		[Description("Lock the control from movement and resizing in the designer.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool TeltaNexLocked
		{
			set { _teltanexLocked = value; }
			get { return _teltanexLocked; }
		}
		#endregion Category - Behavior
		/// <summary>
		/// Some controls fall into a "show all" or "show changed" filtering category.  In this case,
		/// showing which are CVC controls and legacy controls.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public eControlCompatibility ControlType
		{
			set { _controlType = value; }
			get { return _controlType; }
		}

        [Browsable(false)]
        public bool InDevStudioMode
        {
            get
            {
                // True only in the designer, and only while the application reports InCodeDom.
                return DesignMode && TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.InCodeDom;
            }
        }

		public string FormatInCurrentLocale(string numberStr)
		{
			// Null, empty and single-character strings are returned unchanged, because the scan
			// needs a separator followed by a character.
			if (string.IsNullOrEmpty(numberStr))
			{
				return numberStr;
			}
			if (numberStr.Length < 2)
			{
				return numberStr;
			}
			string decimalSep = TeltaNexCulture.VenueCulture.NumberFormat.NumberDecimalSeparator;

			// Scans right to left for the last '.' or ',' that is followed by a digit, and treats
			// it as the decimal separator.
			for (int i = numberStr.Length - 2; i >= 0; i--)
			{
				char current = numberStr[i];
				char next = numberStr[i + 1];
				if (current == '.' || current == ',')
				{
					if (char.IsDigit(next))
					{
						// If that separator already matches the venue culture, the string is
						// returned unchanged.
						if (decimalSep == current.ToString())
						{
							break;
						}
                        // Every occurrence of the found character is replaced, not only the last
                        // one. For example, with a venue separator of ',', "1.5" becomes "1,5".
                        return numberStr.Replace(current.ToString(), decimalSep);
					}
				}
			}
			return numberStr;
		}

		/// <summary>
		/// Converts the '.' and ',' in the leading number of a value-with-units string to the
		/// current culture's decimal and group separators. The units after the number are left as
		/// they are.
		/// </summary>
		public string LocalizeUnitString(string strIn)
		{
            if (strIn == null || strIn.Length == 0)
            {
                return strIn;
            }

			char[] stringText = strIn.ToCharArray();
			int length = strIn.Length;
			int pos = 0;

			// Leading blank spaces, which may or may not precede a unary +/-
			for (; pos < length; pos++)
			{
				if (stringText[pos] == ' ' || stringText[pos] == '\t')
				{
				}
				else
				{
					break;
				}
			}

			if (pos < length)
			{
				if (stringText[pos] == '-' || stringText[pos] == '+')
				{
					// If it is a unary +/- in the front, skip it.
					pos++;
				}
			}

			bool digits = false;
			while (pos < length && Char.IsDigit(stringText[pos]))
			{
				pos++;
				digits = true;
			}

			// Rewriting happens only when at least one integer digit is directly followed by '.'
			// or ','. Strings such as ".5 dB" or "abc" come back unchanged.
			if (pos < length)
			{
				if (digits)
				{
					if (stringText[pos] == '.' || stringText[pos] == ',')
					{
						char[] chars = strIn.ToCharArray();
						// This uses Application.CurrentCulture, not the venue culture used by
						// FormatInCurrentLocale, so the two helpers can produce different
						// separators.
						char decimalSep = Application.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
						char groupSep = Application.CurrentCulture.NumberFormat.NumberGroupSeparator[0];
						// Rewriting stops at the first character that is not a digit or separator,
						// so the units that follow are never changed. For example, with decimal
						// ',' and group '.', "1.5dB" becomes "1,5dB".
						for (int i = pos; i < length; i++)
						{
							if (Char.IsDigit(chars[i]) || (chars[i] == '.' || strIn[i] == ','))
							{
								if (chars[i] == '.')
								{
									chars[i] = decimalSep;
								}
								else if (chars[i] == ',')
								{
									chars[i] = groupSep;
								}
							}
							else
							{
								break;
							}
						}
						string retVal = new string(chars);
						return retVal;
					}
				}
			}
			return strIn;
		}

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected bool NeedsLocalization
        {
            get
            {
                return TeltaNexCulture.NeedsTranslation;
            }
        }

		#region Category - Convert Custom
		[Browsable(false)]
		[DefaultValue(typeof(ControlConvertCustom), "Convert")]
		public ControlConvertCustom ConvertToCustomAction
		{
			get	{ return _convertCustom; }
			set	{ _convertCustom = value; }
		}
		
		[Browsable(false)]
		[DefaultValue(null)]
		public ConvertToCustom ConvertToCustomDelegate
		{
			get	{ return _convertCustomFunction; }
			set	{ _convertCustomFunction = value; }
		}
        #endregion Category - Convert Custom
        #endregion

        #region Help
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected string HelpLink
        {
            set
            {
                _helpLink = value;
            }

            get
            {
                return _helpLink;
            }
        }

        private void ControlHelp(object sender, EventArgs e)
        {
            // The help topic is _helpLink resolved inside SA_Help.chm, under the application's
            // help namespace.
            Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/" + this._helpLink);
        }
        #endregion Help

        public virtual void SetupContextMenu()
        {
            // The alert item is added only while an alert string is present and the alert is not
            // overridden. Derived classes that override this should call the base method to keep
            // the item.
            if (!string.IsNullOrEmpty(AlertString) && !OverrideAlert)
            {
                ToolStripMenuItem alert = new ToolStripMenuItem();
                alert.Text = "Alert Information";
                alert.Click += new EventHandler(AlertInformation);
                alert.Tag = this;
                _contexMenuStrip.Items.Add(alert);
            }
        }

        private void AlertInformation(object sender, System.EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            // The control is carried in the menu item's Tag, so the handler opens the alert form
            // for the control that built the menu.
            IControlAttachMode attachObj = item.Tag as IControlAttachMode;
            AttachAlertForm alert = new AttachAlertForm(attachObj);
            alert.ShowDialog();
            alert.Dispose();            
        }

		[DefaultValue(false)]
		public virtual bool OverrideAlert
		{
			get{ return m_overrideAlert; }
			set{ m_overrideAlert = value; }
		}

        #region IControlAttachMode implementation
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ControlAttachMode ControlAttachMode
        {
            get { return _controlAttachMode; }
            set { _controlAttachMode = value; }
        }

        public virtual void AssessControlAttachMode()
        {
            // The base assessment always clears the alert state. Derived controls set AlertString
            // to a non-empty value to raise an alert.
            m_alertString = "";
        }

        #endregion

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string AlertString
		{
			get
            {
                // Never returns null, so callers can test for alerts with IsNullOrEmpty or a
                // Length check.
                if (m_alertString == null)
                {
                    return "";
                }
                return m_alertString;
            }
            set { m_alertString = value; }
		}

		protected void DisplayCustomPanel(FormId formId)
		{
			try 
			{ 
				// A failure to open the panel is logged and swallowed, so a panel that cannot be
				// shown does not break the click that asked for it.
				TeltaNexApplication.IDisplayPanel.DisplayPanel(formId);
			}
			catch (Exception e)
			{
                TeltaNexLog.Log(0, logType.Error, logCategory.APP_ERRORS, logPriority.Medium, DateTime.Now, "Custom Control Panel", e.Message);
			}
		}
		
		protected FormId GetCustomPanelFormId(string formName)
		{
			// Custom panels are looked up first, then room panels. If a name exists in both, the
			// custom panel wins.
			FormId id = Presets.CustomPanels.PanelIdFromName(formName);
			if (id == null)
			{
				id = Presets.RoomPanels.PanelIdFromName(formName);
			}
			return id;
		}
		
		protected string GetCustomPanelName(FormId formId)
		{
			// Same order as GetCustomPanelFormId: custom panels first, then room panels.
			string s = Presets.CustomPanels.PanelNameFromId(formId);
			if (string.IsNullOrEmpty(s))
			{
				s = Presets.RoomPanels.PanelNameFromId(formId);				
			}
			return s;
		}

		protected string[] GetCustomPanelNames()
		{
			// Custom panel names come first, then room panel names. Duplicates are kept.
			List<string> nameList = new List<string>(Presets.CustomPanels.GetCustomPanelNames());
			foreach (string s in Presets.RoomPanels.GetCustomPanelNames())
			{
				nameList.Add(s);
			}
			return nameList.ToArray();
		}

		private const int GWL_EXSTYLE = -20;
		private const int WS_EX_TRANSPARENT = 32;

		#region P/Invokes

        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        
        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		/// <summary>
		/// This function returns a handle of the window at specified point.
		/// </summary>
		/// <param name="Point">Point to be examined.</param>
		/// <returns>Handle to the window which is displayed at the point being searched.</returns>
		[DllImport("user32.dll", EntryPoint = "WindowFromPoint")]
		public static extern IntPtr WindowFromPoint(POINT Point);

		#endregion P/Invokes

		#region Mouse Release Handling

        protected bool IsControlLeftClicked()
        {
            // Bit 0x8000 of GetAsyncKeyState means the key is down right now, not when the message
            // was queued. Despite its name, this checks only the Ctrl key, not the mouse button.
            if ((GetAsyncKeyState(VK_CONTROL) & 0x8000) == 0x8000)
            {
                return true;
            }
            return false;
        }

		protected bool IsControlLeftClicked_plus_C()
		{
			// Ctrl and the 'C' key must both be held at the moment of the call.
			if ((GetAsyncKeyState(VK_CONTROL) & 0x8000) == 0x8000 && (GetAsyncKeyState(0x43) & 0x8000) == 0x8000)
			{
				return true;
			}
			return false;
		}

		protected bool IsControlLeftClicked_plus_V()
		{
			// Ctrl and the 'V' key must both be held at the moment of the call.
			if ((GetAsyncKeyState(VK_CONTROL) & 0x8000) == 0x8000 && (GetAsyncKeyState(0x56) & 0x8000) == 0x8000)
			{
				return true;
			}
			return false;
		}

        public const int VK_CONTROL = 0x11;
        public const int VK_LCONTROL = 0xA2;
        public const int VK_LSHIFT = 0xA0;
        public const int VK_RCONTROL = 0xA3;
        public const int VK_RSHIFT = 0xA1;
        public const int VK_SHIFT = 0x10;

		#endregion Mouse Release Handling

        protected override void OnParentChanged(EventArgs e)
        {
            if (_invalidatingParent != null)
            {
                _invalidatingParent.Invalidated -= ParentInvalidated;
            }
            _invalidatingParent = Parent;
            if (_invalidatingParent != null)
            {
                _invalidatingParent.Invalidated += ParentInvalidated;
            }
            base.OnParentChanged(e);

			// When the panel hides the cursor, focus effects are turned off as well.
			if (InCustomControlPanel)
			{
				CustomControlPanel ccp = ParentForm as CustomControlPanel;
				if (ccp != null)
				{
					if (ccp.HideCursor)
					{
						SeeFocus = false;
					}
				}
			}
			
            // Adds a Help verb to this control's designer once. The existing verbs are checked
            // first, because the parent can change many times.
            IDesignerHost host = this.Container as IDesignerHost;
            if (host != null)
            {
                IDesigner designer = host.GetDesigner(this) as IDesigner;
                if (designer != null)
                {
                    bool helpPresent = false;
                    foreach (DesignerVerb v in designer.Verbs)
                    {
                        if (v.Text == "Help")
                        {
                            helpPresent = true;
                        }
                    }
                    if (!helpPresent)
                    {
                        designer.Verbs.Add(new DesignerVerb("Help", new EventHandler(this.ControlHelp)));
                    }
                }
            }
			if (!string.IsNullOrEmpty(_toolTipText))
			{
				if (!DesignMode)
				{
					// "$VALUE" is skipped here, so no fixed tooltip is registered on the form for
					// that text.
					if (_toolTipText.Equals("$VALUE"))
					{
					}
					else
					{
						TeltaNexFormBase baseForm = ParentForm as TeltaNexFormBase;			// only needed at creation time; 
						if (baseForm != null)
						{
							baseForm.SetToolTipText(this, _toolTipText);
						}
						else if (Parent != null)
						{
							// We are not on a form that will shortly be parented, so assign tooltip when the control has
							// it's parent ... which is it's direct parent, which could be another control (e.g., TeltaNexPanel).
							// in such a case, we need to go up the ancestry chain to get to ParentForm that will have been assigned.
							Parent.ParentChanged += new EventHandler(ancestor_ParentChanged);
						}
					}
				}
			}
		}

		private void ancestor_ParentChanged(object sender, EventArgs e)
		{
			Control directParent = (Control) sender;
			directParent.ParentChanged -= new EventHandler(ancestor_ParentChanged);

			TeltaNexFormBase baseForm = ParentForm as TeltaNexFormBase;
			if (baseForm != null)
			{
				baseForm.SetToolTipText(this, _toolTipText);
			}
			else if (directParent.Parent != null)
			{
				directParent.Parent.ParentChanged += new EventHandler(ancestor_ParentChanged);
			}
		}
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only start a drag when clicked with the Control key held.
			if (_IsDragable && IsControlLeftClicked())
			{
				dragDropActive = true;
                if (GroupParent != null)
                {
                    IEnumerable<TeltaNexControl> items = GetTopLevelGroup().GetDiscreteItems().OfType<TeltaNexControl>();

                    CreateDragForm(items);
                    // DoDragDrop blocks until the drop ends, so by the time the next check runs,
                    // the ghost form is no longer needed.
                    this.DoDragDrop(new TeltaNexGroupedToolboxItem(this), DragDropEffects.Copy);
                }
                else
                {
                    List<TeltaNexControl> items = new List<TeltaNexControl>();
                    items.Add(this);
                    CreateDragForm(items);
                    this.DoDragDrop(new TeltaNexControlToolboxItem(this), DragDropEffects.Copy);
                }

                // The shared ghost form is always closed and cleared after each drag, so the next
                // drag starts fresh.
                if (_formDrag != null)
				{
					_formDrag.Close();
					_formDrag = null;
				}
			}
			else
			{
				dragDropActive = false;
			}
			
			if (e.Button == MouseButtons.Right && !DesignMode)
			{					
				// A new menu is built on every right-click, so the items always reflect the
				// current alert state. Any exception while building it is logged, and whatever
				// items were already added are kept.
				_contexMenuStrip = new ContextMenuStrip();
					
				_contexMenuStrip.RenderMode = ToolStripRenderMode.Professional;
				
				try
				{
					SetupContextMenu();
				}
				catch (Exception ex)
				{
					TeltaNexLog.Log(ex);
				}

				// An empty menu is not attached, so no blank popup appears.
				if (_contexMenuStrip.Items.Count > 0)
				{
					this.ContextMenuStrip = _contexMenuStrip;
				}
				else
				{
					this.ContextMenuStrip = null;
				}
			}

			base.OnMouseDown(e);
		}

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContextMenuStrip TeltaNexContextMenu
        {
            get
            {
                return _contexMenuStrip;
            }
            set
            {
                _contexMenuStrip = value;
            }
        }
		
		private ToolboxItem ControlCreatorCallback(object serializedObject, string format)
		{
			DataObject dataObj = serializedObject as DataObject;
			if (dataObj != null)
			{
				string[] formats = dataObj.GetFormats();
				if(dataObj.GetDataPresent("TeltaNexControl", true))
				{
					return new TeltaNexControlToolboxItem(this);
				}
                if(dataObj.GetDataPresent("ControlGroup", true))
                {
                    return new TeltaNexGroupedToolboxItem(this);
                }
            }
            return null;
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver(drgevent);
			// Returns the effect recorded in OnDragEnter, which is always None, so nothing can be
			// dropped onto a TeltaNexControl.
			drgevent.Effect = dde;
		}
		
		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			if (DesignMode)
			{
				if (_formDrag != null)
				{
					// The ghost form is shown again when the drag leaves, and hidden while over a
					// control, so it does not cover the drop target.
					_formDrag.Visible = true;
				}
			}
		}
		
		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			e.Effect = DragDropEffects.None;
			dde = e.Effect;

			if (DesignMode)
			{
				if (_formDrag != null)
				{
					_formDrag.Visible = false;
				}
			}
        }
		
		protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
		{
			if (_formDrag != null)
			{
				// The ghost follows the cursor, offset by 2 pixels. base is not called, so the
				// default drag cursors are still used.
				_formDrag.Location = new Point(MousePosition.X + 2, MousePosition.Y + 2);
			}
		}
		
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			
			CustomControlPanel parent = ParentForm as CustomControlPanel;
			if (parent != null)
			{
				if (parent.HideCursor)
				{
					// The count and the Cursor.Hide calls must stay balanced with OnMouseLeave,
					// because Cursor.Show and Cursor.Hide are reference counted.
					++parent.HideCursorCount;
					Cursor.Hide();
				}
			}
			
			_mouseHovering = true;
			InvalidateEx();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			CustomControlPanel parent = ParentForm as CustomControlPanel;
			if (parent != null)
			{
				if (parent.HideCursor)
				{
					--parent.HideCursorCount;
					Cursor.Show();
				}
			}
			_mouseHovering = false;
			InvalidateEx();
		}

        private void CreateDragForm(IEnumerable<TeltaNexControl> ctrls)
        {
            _formDrag = new FormDrag();
			
            // These start at the int extremes, so the first control seen sets both the minimum and
            // the maximum.
            Point mins = new Point(int.MaxValue, int.MaxValue);
			Point maxes = new Point(int.MinValue, int.MinValue);
			
            // The bounding box covers every item of every group owner involved, not only the
            // controls passed in, so a group's ghost gets the full group size.
            IEnumerable<IGroupable> groupOwners = GroupOwner.GetGroupOwnersForSet(ctrls.OfType<IGroupable>());

            foreach (IGroupable gp in groupOwners)
            {
                IEnumerable<IGroupable> items = gp.GetDiscreteItems();

                foreach (IGroupable item in items)
                {
                    TeltaNexControl ctrl = item as TeltaNexControl;

                    if (ctrl != null)
                    {
                        mins.X = Math.Min(mins.X, ctrl.Location.X);
                        mins.Y = Math.Min(mins.Y, ctrl.Location.Y);
                        maxes.X = Math.Max(maxes.X, ctrl.Location.X + ctrl.Size.Width);
                        maxes.Y = Math.Max(maxes.Y, ctrl.Location.Y + ctrl.Size.Height);
                    }
                }
            }

			// The ghost size is the combined extent. For example, controls at (10,10) size 50×50
			// and at (100,20) size 30×30 give a ghost of 120×50.
			Size s = new Size(maxes.X - mins.X, maxes.Y - mins.Y);
			
            foreach (TeltaNexControl ctrl in ctrls)
            {
                Type ctrlType = ctrl.GetType();
                // Every derived control needs a public parameterless constructor, because the drag
                // ghost creates its copy through Activator.
                Control dupControl = (Control)Activator.CreateInstance(ctrlType);
                dupControl.CreateControl();

                ILiveControl ilive = dupControl as ILiveControl;
                if (ilive != null)
                {
                    // The copy is marked not live, so it does not act as a real control while it
                    // is shown in the ghost.
                    ilive.LiveControl = false;
                }

                try
                {
                    if (dupControl is IXMLSerializableControl)
                    {
                        TeltaNexControlHelper.CopySerializableControl(dupControl, (IXMLSerializableControl)ctrl, false);
                    }
                    else
                    {
                        TeltaNexControlHelper.CopyControl(dupControl, ctrl, false, null);
                    }
                }
                catch (Exception e)
                {
                    TeltaNexLog.Log(e);
                }

                // Grouped drags shift copies to positions relative to the bounding box. A single
                // control is placed at the ghost's origin.
                if (GroupParent != null)
                {
                    dupControl.Location = new Point(ctrl.Location.X - mins.X, ctrl.Location.Y - mins.Y);
                }
                else
                {
                    dupControl.Location = Point.Empty;
                }

                dupControl.Show();
                _formDrag.Controls.Add(dupControl);
            }
            // The size is set both before and after Show, so the final size is the one applied to
            // the created window.
            _formDrag.Size = s;
            _formDrag.Show();
            _formDrag.Size = s;
        }
		#region OnPaint functions

        #region Drawing Functions
        public virtual void Draw(Graphics g)
		{
		}
		#endregion Drawing Functions

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle ControlRectangle
        {
            get
            {
                return new Rectangle(Left, Top, Width, Height);
            }
        }
		#region Invalidation
		
		/// <summary>
		/// This function is the updater callback.
		/// </summary>
		public void UpdateOverlayingControls()
		{
			// Skipped during BeginInit/EndInit, so half-loaded controls do not trigger updates on
			// their neighbours.
			if (_inInitialization)
			{
				return;
			}
			
			Control p = Parent;			
			if (p != null)
			{
				if (p is TeltaNexControlForm)
				{
					TeltaNexControlForm dform = (TeltaNexControlForm) p;
					dform.UpdateOverlayingControls(this);
				}
				else if (p is TeltaNexPanel)
				{
					TeltaNexPanel phPanel = (TeltaNexPanel) p;
					phPanel.UpdateOverlayingControls(this);
				}
				else if (p is TeltaNexTabPage2)
				{
					TeltaNexTabPage2 tabPage = (TeltaNexTabPage2) p;
					tabPage.UpdateOverlayingControls(this);
				}
			}
		}
		
		/// <summary>
		/// Left empty on purpose, so the default background is never painted. Derived controls draw
		/// their background themselves with the DrawBackground helpers, which avoids flicker and
		/// keeps transparency.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		
		/// <summary>
		/// This class overrides the default <see cref="UserControl">UserControl</see> OnPaint
		/// function to provide a default implementation to all derived classes.
		/// </summary>
		/// <remarks>
		/// All derived classes must implement their own version of this function to support painting on screen.
		/// </remarks>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			
			if (_inInitialization)
			{
				return;
			}

			// Fast-drawn controls placed on a drawing parent are painted by that parent. OnPaint
			// draws them itself only in the designer or when there is no such parent, so they are
			// not drawn twice.
			bool umbrellaCtrl = Parent is IDrawControl || Parent is TeltaNexFormBase;
			if (DesignMode || !(this is IDrawFastControl) || !umbrellaCtrl)
			{
				Draw(e.Graphics);
			}
			else
			{
				// The parent's drawing of this control shows through its window where child windows
				// are see-through (WS_EX_TRANSPARENT). Where they are not, it would stay hidden
				// behind the window, so the parent draws this area into the window too.
				System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
				e.Graphics.TranslateTransform(-Left, -Top);
				Rectangle area = e.ClipRectangle;
				area.Offset(Location);
				using (PaintEventArgs parentArea = new PaintEventArgs(e.Graphics, area))
				{
					InvokePaintBackground(Parent, parentArea);
					InvokePaint(Parent, parentArea);
				}
				e.Graphics.Restore(state);
			}
		}
	
		/// <summary>
		/// This function fills the client area with the background color (unless transparent)
		/// and then draws the background image, if any.
		/// </summary>
		public void DrawFastBackground(Graphics dc)
		{
			if (_inInitialization)
			{
				return;
			}
			if (BackColor != Color.Transparent)
			{
				SolidBrush sb = new SolidBrush(BackColor);
				dc.FillRectangle(sb, ClientRectangle);
				sb.Dispose();
			}
			if (BackgroundImage != null)
			{
				dc.DrawImage(BackgroundImage, 0, 0, Width, Height);
			}
		}
		
		public void DrawFastBackgroundHighlighted(Graphics dc, float highlight)
		{
			if (_inInitialization)
			{
				return;
			}

			ColorMatrix hMtrx;
			{
				float[][] codata = 
				{	new float[] {1, 0, 0, 0,0},
					new float[] {0, 1, 0, 0,0},
					new float[] {0, 0, 1, 0,0},
					new float[] {0, 0, 0, 1, 0,},
					new float[] {highlight, highlight, highlight, 0,0}
				};
				hMtrx = new ColorMatrix(codata);
			}
			if (BackColor == Color.Transparent)
			{
				// On a transparent background, the highlight becomes a white wash with alpha equal
				// to highlight × 765, capped at 255. For example, a highlight of 0.1 gives an
				// alpha of 76, and anything from about 0.334 upward gives a fully opaque white.
				int localHighlight = (int) (highlight * 255.0f * 3.0f);
				if (localHighlight > 255)
				{
					localHighlight = 255;
				}
				Color color = Color.FromArgb(localHighlight, 0xFF, 0xFF, 0xFF);
				SolidBrush sb = new SolidBrush(color);
				dc.FillRectangle(sb, ClientRectangle);
				sb.Dispose();
			}
			else if (BackColor == Color.White)
			{
				// A white background cannot get brighter, so a fixed pale blue is used as the
				// highlight colour instead.
				SolidBrush sb = new SolidBrush(Color.FromArgb(0xFF, 0xF0, 0xFA, 0xFF));
				dc.FillRectangle(sb, ClientRectangle);
				sb.Dispose();
			}
			else
			{
				// Any other colour is brightened through the matrix with its alpha kept. Because
				// AdjustColorNA scales each channel by the matrix's column sum, a highlight of h
				// multiplies the channel by (1 + h), capped at 255.
				Color adjustedColor = AdjustColorNA(BackColor, hMtrx);
				SolidBrush sb = new SolidBrush(adjustedColor);
				dc.FillRectangle(sb, ClientRectangle);
				sb.Dispose();
			}
			if (BackgroundImage != null)
			{
				ImageAttributes imageAtt = new ImageAttributes();
				imageAtt.SetColorMatrix(hMtrx);
				Rectangle destRect = new Rectangle(0, 0, Width, Height);
				dc.DrawImage(BackgroundImage, destRect, 0, 0, BackgroundImage.Width, BackgroundImage.Height, GraphicsUnit.Pixel, imageAtt);
			}
		}
		
		/// <summary>
		/// This function draws a transparent background together with the background image deeded by the control.
		/// </summary>
		/// <param name="bm">Bitmap passed on when painting the parent's background.</param>
		/// <param name="dc">Graphics object of the control being drawn.</param>
		public void DrawBackground(Bitmap bm, Graphics dc)
		{
			if (_inInitialization)
			{
				return;
			}

			// Any alpha below 255 first paints the parent's background, so partly transparent
			// colours blend over what lies behind the control.
			if (BackColor.A < 255)
			{	// We're transparent
				// bm is passed on to the parent's painter. The generic fallback ignores it and
				// renders the parent's background again.
				this.DrawParentBackground(bm,dc);
			}

			if (BackColor != Color.Transparent)
			{

				SolidBrush br = new SolidBrush(BackColor);
				dc.FillRectangle(br, ClientRectangle);
			}
			if (BackgroundImage != null)
			{
				dc.DrawImage(BackgroundImage, 0, 0, Width, Height);
			} 
		}



		/// <summary>
		/// If the background is transparent, then this function is called by DrawBackground
		/// to paint the background with the parent control's background thus giving it
		/// an appearance of total transparency.
		/// </summary>
		/// <param name="bm">Exact size image of parant's background combined with it's background image.</param>
		/// <param name="dc">Graphics of the control being drawn.</param>
		protected void DrawParentBackground(Bitmap bm, Graphics dc)
		{
			if (Parent == null)
			{
            	return;
            }
            if (this.Parent is TeltaNexFormBase)
            {
                TeltaNexFormBase myForm = (TeltaNexFormBase)this.Parent;
                myForm.PaintTransparentBackground(this, bm);
            }
            else if (this.Parent is IHProContainer)
            {
                IHProContainer myBase = (IHProContainer)this.Parent;
                myBase.PaintTransparentBackground(this, bm);
            }
            else
			{
				if (this.Parent != null)
				{
                    Control parCtrl = this.Parent;

                    if (parCtrl.BackColor != Color.Transparent)
                    {
                        SolidBrush br = new SolidBrush(parCtrl.BackColor);
                        dc.FillRectangle(br, this.ClientRectangle);
                    }
                    if (parCtrl.BackgroundImage != null)
                    {
                        Bitmap localbm = CreateParentBackgroundImage(parCtrl);
                        Rectangle cloneRect;
                        // The parent's image is sampled at the rectangle this control covers, so
                        // its background lines up with the parent's.
                        cloneRect = new Rectangle(Location.X, Location.Y, Width, Height);
                        dc.DrawImage(localbm, this.ClientRectangle, cloneRect, GraphicsUnit.Pixel);
                        localbm.Dispose();
                    }
                }
            }
        }

        public static Bitmap CreateParentBackgroundImage(Control parCtrl)
        {
            // Returns null while a TeltaNexControl parent is still initialising, so callers must
            // handle a null bitmap.
            if (parCtrl is TeltaNexControl && ((TeltaNexControl)parCtrl)._inInitialization)
            {
                return null;
            }

            Rectangle parentSize = parCtrl.DisplayRectangle;
            // The bitmap has the parent's display size and is first filled with the parent's
            // BackColor, so areas the image does not cover show that colour.
            Bitmap bm = new Bitmap(parentSize.Width, parentSize.Height, PixelFormat.Format32bppPArgb);
            Graphics localDC = Graphics.FromImage(bm);
            Rectangle fillRect = new Rectangle(0, 0, parentSize.Width, parentSize.Height);
            SolidBrush sb = new SolidBrush(parCtrl.BackColor);
            localDC.FillRectangle(sb, fillRect);
            if (parCtrl.BackgroundImage != null)
            {
                ImageAttributes ia = new ImageAttributes();
                if (parCtrl.BackgroundImageLayout == ImageLayout.Tile)
                {
                    ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);
                    localDC.DrawImage(parCtrl.BackgroundImage, fillRect, 0, 0, parentSize.Width, parentSize.Height, GraphicsUnit.Pixel, ia);
                }
                else if (parCtrl.BackgroundImageLayout == ImageLayout.Center)
                {
                    ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Clamp);
                    // Centring uses a negative source offset when the image is smaller than the
                    // parent. Clamp wrap mode keeps the uncovered edge pixels from tiling.
                    int xPos = (parCtrl.BackgroundImage.Width - parentSize.Width) / 2;
                    int yPos = (parCtrl.BackgroundImage.Height - parentSize.Height) / 2;
                    localDC.DrawImage(parCtrl.BackgroundImage, fillRect, xPos, yPos, parentSize.Width, parentSize.Height, GraphicsUnit.Pixel, ia);
                }
                else if (parCtrl.BackgroundImageLayout == ImageLayout.Stretch)
                {
                    ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Clamp);
                    localDC.DrawImage(parCtrl.BackgroundImage, fillRect, 0, 0, parCtrl.BackgroundImage.Width,
                        parCtrl.BackgroundImage.Height, GraphicsUnit.Pixel, ia);
                }
                else if (parCtrl.BackgroundImageLayout == ImageLayout.Zoom)
                {                     
                    ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Clamp);					
					
					float imageRatio = (float) parCtrl.BackgroundImage.Width / (float) parCtrl.BackgroundImage.Height;
					
					float aspectRatio = (float) parentSize.Width / (float) parentSize.Height;
					
					float newX = 0;
					float newY = 0;
					float newW = 0;
					float newH = 0;

					// An image wider than the parent fills the full width and is centred
					// vertically, and the reverse for taller images. For example, a 200×100 image
					// in a 100×100 parent is drawn at 100×50, starting at y = 25.
					if (imageRatio > aspectRatio)
					{
						newX = 0;
						newW = parentSize.Width;
						newH = newW / imageRatio;
						newY = (parentSize.Height - newH) / 2;
					}
					else
					{
						newY = 0;
						newH = parentSize.Height;
						newW = newH * imageRatio;
						newX = (parentSize.Width - newW) / 2;
					}
					
					fillRect = new Rectangle((int)newX, (int)newY, (int)newW, (int)newH);
                    localDC.DrawImage(parCtrl.BackgroundImage, fillRect, 0, 0, parCtrl.BackgroundImage.Width, parCtrl.BackgroundImage.Height, GraphicsUnit.Pixel, ia);
                }
                else // it must be ImageLayout.None
                {
                    localDC.DrawImage(parCtrl.BackgroundImage, fillRect, 0, 0, parentSize.Width, parentSize.Height, GraphicsUnit.Pixel, ia);
                }
            }
            localDC.Dispose();
            return bm;
        }
		
		public virtual void InvalidateEx()
		{
			InvalidateEx(this.ClientRectangle);
		}
		
		/// <summary>
		/// This function replaces the conventional invalidate to make sure that once a control is invalidated
		/// anything underneath it is then invalidated.
		/// This function is used to make the show overlapping controls.  The parent of all controls on a form
		/// is often set to be the form in the overlaying function.
		/// If InvalidateEx is called while the parent is not a form, then it could get called by the runtime
		/// before the parents are completely constructed.  This finally leads to an exception being thrown which
		/// eventually is handled in one way or another but which results in a serious (although invisible to
		/// the user at that time) system monitoring exception and possible logging.
		/// </summary>
		/// <param name="rect">A rectangle from which to start invalidation.</param>
		public virtual void InvalidateEx(Rectangle rect)
		{
			if (this.Parent == null)
            {
				return;
            }
			
            bool umbrellaCtrl = Parent is IDrawControl || Parent is TeltaNexFormBase;
            // The same split as in OnPaint. Ordinary controls invalidate themselves, while fast
            // controls pass the rectangle up to their parent in parent coordinates, because the
            // parent does the drawing.
            if (DesignMode || !(this is IDrawFastControl) || !umbrellaCtrl)
			{
				// Handle traditional invalidation logic.
				Invalidate(rect);
				UpdateOverlayingControls();
			}
			else
			{
				Rectangle r = new Rectangle(rect.Location, rect.Size);
				// The rectangle is moved by this control's location. For example, a client rect at
				// (0,0) on a control at (30,40) invalidates the parent at (30,40).
				r.Offset(this.Location);

				if (this.Parent != null)
				{
                    TeltaNexControl p = this.Parent as TeltaNexControl;
                    if (p != null)
                    {
                        p.InvalidateEx(r);
                    }
                    else
                    {
                        Parent.Invalidate(r);
                    }
				}
			}
		}

		/// <summary>
		/// A fast-drawn control on a drawing parent shows what the parent draws over it (see
		/// OnPaint), so the part of the parent invalidated over it is invalidated here too.
		/// </summary>
		private void ParentInvalidated(object sender, InvalidateEventArgs e)
		{
			Rectangle r = Rectangle.Intersect(e.InvalidRect, Bounds);
			if (!r.IsEmpty && !DesignMode && this is IDrawFastControl && (Parent is IDrawControl || Parent is TeltaNexFormBase))
			{
				r.Offset(-Left, -Top);
				Invalidate(r);
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
            // Repainting is skipped during Dispose, because the parent may already be half torn
            // down.
            if (!_inDispose)
            {
                InvalidateEx();
            }
			base.OnVisibleChanged(e);
		}
		#endregion Invalidation

		#endregion OnPaint functions
		#region Property Management Functions, Public and Virtual

		public virtual ArrayList HiddenProperties
		{
			get
			{
                // A new list is returned on each call, so callers may change their copy without
                // affecting other callers.
                return new ArrayList()
                {
                    "DisplayUnits", "SeeFocus","AutoValidate", "ContextMenuStrip", "AutoSize", "AutoSizeMode", "Margin",
                    "MaximumSize", "MinimumSize", "Padding", "UseWaitCursor", "TabStop", "TabIndex", "BorderStyle",
                    "BackgroundImageLayout", "HiddenProperties", "FactoryHiddenProperties", "DynamicHiddenProperties"
                };
			}
		}
		
		/// <summary>
		/// This hidden property list serves to remove properties from the
		/// property grid for all controls that implement IHiddenProperties.
		/// </summary>
		public virtual ArrayList FactoryHiddenProperties
		{
			get
			{
                return new ArrayList()
                {
                    "ControlInfo", "TabStopUser", "TabIndexUser", "HiddenProperties", "FactoryHiddenProperties", "DynamicHiddenProperties"
                };
			}
		}

		/// <summary>
		/// This hidden property list is maintained by controls, so it can be updated on a frequent basis due
		/// to changes in control state.  An example of dynamic hidden properties would be the behavior of a
		/// control which has one set of visible properties for momentary mode and another set of visible
		/// properties for latched mode.
		/// </summary>
		public virtual ArrayList DynamicHiddenProperties
		{
		    get
            {
                ArrayList myBrowsableProperties = new ArrayList();
    		    return myBrowsableProperties;
            }
        }
		#endregion Property Management Functions, Public and Virtual

		#region Additional Property Management Functions
		/// <summary>
		/// This function determines whether a specified named property is to be considered hidden.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns>true if yes it's on the hidden property list for this control, false if otherwise.</returns>
		public bool IsHiddenProperty(string propertyName)
		{
			foreach (string str in HiddenProperties)
			{
			    if (str == propertyName)
                {
                    return true;
                }
            }
            return false;
        }
		
		public bool IsHiddenProperty(string propertyName, ArrayList myHiddenProperties)
		{
			foreach (string str in myHiddenProperties)
			{
			    if (str == propertyName)
                {
                    return true;
                }
            }
            return false;
		}
		#endregion Additional Property Management Functions

		#region Serialization Members XML-based Functions
		public virtual void ToXml (XmlTextWriter w)
        {
			// Write common Control settings.
			ArrayList _hiddenProperties = HiddenProperties;
			
			// Name, Type and Assembly are always written, so the loader can recreate the concrete
			// type. The assembly name's public key token is written through NullifyPublicToken.
			w.WriteAttributeString("Name", this.CtrlName);
			w.WriteAttributeString("Type", this.GetType().ToString());
			w.WriteAttributeString("Assembly", PublicKeyModifier.NullifyPublicToken(this.GetType().Assembly.FullName));

			if (!IsHiddenProperty("Text", _hiddenProperties))
			{
				w.WriteAttributeString("Text", this.Text);
			}
			if (!IsHiddenProperty("BackColor", _hiddenProperties))
			{
				w.WriteAttributeString("BackColor", Safe.FromColor(this.BackColor));
			}
			if (!IsHiddenProperty("Cursor", _hiddenProperties))
			{
				w.WriteAttributeString("Cursor", Safe.FromCursor(this.Cursor));
			}
			if (!IsHiddenProperty("Font", _hiddenProperties))
			{
				if (this.Font != null)
				{
					w.WriteAttributeString("Font", Safe.FromFont(this.Font));
				}
			}
			if (!IsHiddenProperty("ForeColor", _hiddenProperties))
			{
				w.WriteAttributeString("ForeColor", Utils.Safe.FromColor(this.ForeColor));
			}

            if (GroupParent != null)
            {
                (GroupParent as GroupOwner).WriteGroupGuidToXmlAttribute(w, "ControlGroupIdentifier");
            }

			// TabIndex, TabStop and TeltaNexLocked are always written, whatever the hidden list
			// says.
			w.WriteAttributeString("TabIndex", this.TabIndex.ToString());
			w.WriteAttributeString("TabStop", this.TabStop.ToString());
			if (!IsHiddenProperty("Visible", _hiddenProperties))
			{
				w.WriteAttributeString("Visible", this.Visible.ToString());
			}
			if (!IsHiddenProperty("Dock", _hiddenProperties))
			{
				w.WriteAttributeString("Dock", this.Dock.ToString());
			}
			if (!IsHiddenProperty("DockPadding", _hiddenProperties))
			{
				w.WriteAttributeString("DockPadding", TELTANEX.VALRIBEX.Utils.DockPaddingConverter.ConvertToString(DockPadding));
			}
			if (!IsHiddenProperty("Location", _hiddenProperties))
			{
				w.WriteAttributeString("Location", Utils.Safe.FromPoint(Location));
			}
			if (!IsHiddenProperty("Size", _hiddenProperties))
			{
				w.WriteAttributeString("Size", Utils.Safe.FromSize(this.Size));
			}
			if (!IsHiddenProperty("ToolTip", _hiddenProperties))
			{
				if (!string.IsNullOrEmpty(_toolTipText))
				{
					w.WriteAttributeString("ToolTip", _toolTipText);
				}
            }
            w.WriteAttributeString("TeltaNexLocked", this.TeltaNexLocked.ToString());
            
			if (m_overrideAlert)
			{// read optionally by each control
				w.WriteAttributeString("OverrideAlert", this.m_overrideAlert.ToString());
			}

            // If the image has no librarian handle yet, it is registered at save time, so the
            // saved file always refers to it by a handle that can be resolved.
            if (m_backgroundInfo.Handle != -1)
            {
                w.WriteAttributeString("BackgroundHandle", m_backgroundInfo.Handle.ToString());
            }
            else if (BackgroundImage != null)
            {
                m_backgroundInfo = ImageLibrarian.Instance.LookupResource(this.BackgroundImage, ResType.FILE);
                w.WriteAttributeString("BackgroundHandle", m_backgroundInfo.Handle.ToString());
            }
            WriteComplexProperties(w);

			Hashtable h = new Hashtable();
			WriteProperties(h);
			// Simple properties from WriteProperties go into a ControlProperties element as
			// element text. FromXml reads them back into a table for ReadProperties.
			w.WriteStartElement("ControlProperties");
            foreach (string k in h.Keys)
            {
                w.WriteElementString(k, (string)h[k]);
            }
            w.WriteEndElement();
		}

        public virtual void CopyFromXml(XmlTextReader r)
        {
            FromXml(r);
        }

		/// <summary>
		/// This function is used to deserialize the control.  The class implementing this function
		/// will need to first call the base class <c>FromXML()</c>.
		/// </summary>
		/// <param name="r">The reader that is provided by the parser for deserialization.</param>
		/// <remarks>Note to the class implementor:  After deserialization is complete, but not before,
		/// your class must call UpdateControl.</remarks>
		public virtual void FromXml (XmlTextReader r)
		{
			// Every attribute keeps the current value when it is missing, so partial or older XML
			// loads without resetting defaults.
			this.Text = r.GetAttribute("Text") != null ? r.GetAttribute("Text") : this.Text;
            this.BackColor = Safe.ToColor(r.GetAttribute("BackColor"), this.BackColor);
            this.ForeColor = Safe.ToColor(r.GetAttribute("ForeColor"), this.ForeColor);
            this.Cursor = Safe.ToCursor(r.GetAttribute("Cursor"), this.Cursor);
            this.Font = Safe.ToFont(r.GetAttribute("Font"), this.Font);

            this._groupGuid = GroupOwner.ParseAttributeIntoGuid(r, "ControlGroupIdentifier");

			this.TabIndex = Safe.ToInt(r.GetAttribute("TabIndex"), this.TabIndex);
			this.TabStop = Safe.ToBool(r.GetAttribute("TabStop"), this.TabStop);
			this.Visible = Safe.ToBool(r.GetAttribute("Visible"), this.Visible);

			if (r.GetAttribute("Dock") != null)
			{
				this.Dock = new TELTANEX.VALRIBEX.Utils.DockStyleConverter().ConvertFromString(r.GetAttribute("Dock"));
			}
			
			if (r.GetAttribute("DockPadding") != null)
			{
				TELTANEX.VALRIBEX.Utils.DockPaddingConverter.ConvertFromString(r.GetAttribute("DockPadding"), this.DockPadding);
			}
			
            // Size goes through the size setter and its limits. Location writes base.Location
            // directly, so the designer's centre rule does not reject a saved position.
            Size = Safe.ToSize(r.GetAttribute("Size"), Size);
            base.Location = Safe.ToPoint(r.GetAttribute("Location"), Location);
			
			string tip = r.GetAttribute("ToolTip");
			if (!string.IsNullOrEmpty(tip))
			{
				ToolTipText = tip;
			}
            // A missing TeltaNexLocked attribute means unlocked, not the current value.
            TeltaNexLocked = Safe.ToBool(r.GetAttribute("TeltaNexLocked"), false);
            OverrideAlert = Safe.ToBool(r.GetAttribute("OverrideAlert"), this.m_overrideAlert);
            if (r.GetAttribute("BackgroundHandle") != null)
            {
                int newHandle = Safe.ToInt(r.GetAttribute("BackgroundHandle"), -1);

                // Old handles are first mapped through the librarian's forwarding table, so images
                // that were renumbered still resolve.
                newHandle = ImageLibrarian.Instance.GetForwardingHandle(newHandle);
                m_backgroundInfo = ImageLibrarian.Instance.LookupResource(newHandle);
                if (m_backgroundInfo != null)
                {
                    base.BackgroundImage = m_backgroundInfo.Image;
                }
                else
                {
                    MessageBox.Show("An image associated with this control could not be copied and will have to be reset");
                    m_backgroundInfo = new ImageInfoItem(); // Clear the bad image from the control
                }
            }

			Hashtable _properties = new Hashtable();
			string retrievedTag = "";

			while (r.Read())
			{
                // Empty elements are skipped, except ComplexProperties, which may carry all its
                // data in attributes.
                if (r.IsEmptyElement && r.Name != "ComplexProperties")
                {
                    continue;
                }
					
				if (r.NodeType == XmlNodeType.Element)
				{
                    // StateVariableItems is handed to ReadComplexProperties under a fixed tag.
                    if (r.Name == "StateVariableItems")
                    {
                        ReadComplexProperties(r, "TeltaNexControl_1.0");
                    }
                    else if (r.Name != "ComplexProperties")
                    {
                        retrievedTag = r.Name;
                    }
                    else
                    {
                        string tag = r.GetAttribute("Tag");
                        if (tag == null)
                        {
                            tag = "";
                        }
                        ReadComplexProperties(r, tag);
                    }
				}
				else if (r.NodeType == XmlNodeType.Text)
				{
					if (retrievedTag != "")
					{
						try
						{
							// Duplicate tags throw on Add; this is caught, so the first value
							// wins.
							_properties.Add(retrievedTag, r.Value);
						}
						catch {}
					}
					retrievedTag = "";
				}
				else if ((r.NodeType == XmlNodeType.EndElement) && (r.Name == "Control"))
				{  
					// this is the control element
					// end loop to exit this function.
					break;
				}
			}
 			// Derived classes get the simple properties only after all attributes and complex
 			// properties have been applied.
 			ReadProperties(_properties);
		}
		
		private void DumpProperties(Hashtable h)
		{
			foreach (string key in h.Keys)
			{
			    string value = (string)h[key];
            }
        }

		/// <summary>
		/// If been overridden by derived class and base.ReadProperties is called first then
		/// setting of "Text", "BackColor" and "ForeColor" will be overridden before they get set.
		/// </summary>
		/// <param name="h">Properties table (hash table)</param>
		public virtual void ReadProperties(Hashtable h)
		{
		}
		
		public virtual void WriteProperties(Hashtable h)
		{
		}

        public virtual void ReadComplexProperties(XmlTextReader r, string tag)
        {
        }

        public virtual void WriteComplexProperties(XmlTextWriter w)
        {
        }
		public virtual void MarkImages()
		{
            // Registers an unhandled image first, then marks its handle in the librarian. Without
            // a handle, nothing is marked.
            if (BackgroundImage != null && m_backgroundInfo.Handle == -1)
            {
                m_backgroundInfo = ImageLibrarian.Instance.LookupResource(this.BackgroundImage, ResType.FILE);
            }
            if (m_backgroundInfo.Handle != -1)
            {
                ImageLibrarian.Instance.MarkItem(m_backgroundInfo.Handle);
            }
		}
		#endregion Serialization Members XML-based Functions

		#region Experimental Functionality
		private void OnMorph(object sender, EventArgs args)
		{
			// The sender's Tag must hold the target Type; other Tag values cause an invalid cast.
			Type type = (Type) ((Control) sender).Tag;
			
			if (type != null)
			{
				if (Parent != null && Parent is TeltaNexFormBase)
				{
					((TeltaNexFormBase) Parent).MorphControl(this, type);
				}
			}
		}
		
		public bool IsMorphTypeSupported(Type type)
		{
			if (_SupportedMorphTypes != null)
			{
				foreach (Type supportedType in _SupportedMorphTypes)
				{
					if (supportedType == type)
					{
						return true;
					}
				}
			}
			return false;
		}
		
		[Browsable(false)]
		public Type[] SupportedMorphTypes
		{
			get { return _SupportedMorphTypes; }
		}
		#endregion Experimental Functionality

		#region Utility Methods
		/// <summary>
		/// Draw a clone of an image brightened by the given amount.
		/// </summary>
		/// <param name="image">Image to be highlighted.</param>
		/// <param name="highlight">Scale of highlight.</param>
		/// <returns>Image as a cloned image with highlight applied to it.</returns>
		/// <remarks>Provides no alpha support.</remarks>
        [Obsolete("Use DrawImageUsingDrawState() instead")]
		public Image ControlHighlight(Image image, float highlight)
		{
			Bitmap imageBitmap = new Bitmap(image.Width, image.Height);
			ImageAttributes imageAttributes = new ImageAttributes();
			{
				float[][] codata = 
					{
						new float[] {1, 0, 0, 0,0},
						new float[] {0, 1, 0, 0,0},
						new float[] {0, 0, 1, 0,0},
						new float[] {0, 0, 0, 1, 0,},
						new float[] {highlight, highlight, highlight, 0,0}
					};
				ColorMatrix colorMatrix = new ColorMatrix(codata);
				
				imageAttributes.SetColorMatrix(colorMatrix);
			}
			
			Graphics dc = Graphics.FromImage(imageBitmap);
			Rectangle destRect = new Rectangle(0, 0, image.Width, image.Height);
			dc.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
			
			return imageBitmap;
		}

		/// <summary>
		/// Apply current adjustment color matrix to a color that is already a
		/// transformation of the given color.
		/// </summary>
		/// <param name="c">Color that was already requested to be adjusted.</param>
		/// <param name="cm">Appropriate cm using colorMatrix._135 notation.</param>
		/// <returns>Color that has been adjusted by appropriate ARGB values of color
		/// matrix passed in.</returns>
		public Color AdjustColor(Color c, ColorMatrix cm)
		{
            // Returns the colour unchanged unless the control is greyed.
            if (!Greyed)
            {
                return c;
            }

			// Each channel is multiplied by the sum of its matrix column, so only the column
			// totals matter. Out-of-range results are not clamped here, and FromArgb throws when a
			// result is outside 0–255.
			float dblRed = cm[0,0] * c.R + cm[1,0] * c.R + cm[2,0] * c.R + cm[3,0] * c.R + cm[4,0] * c.R;
			float dblGreen = cm[0,1] * c.G + cm[1,1] * c.G + cm[2,1] * c.G + cm[3,1] * c.G + cm[4,1] * c.G;
			float dblBlue = cm[0,2] * c.B + cm[1,2] * c.B + cm[2,2] * c.B + cm[3,2] * c.B + cm[4,2] * c.B;
			float dblAlpha = cm[0,3] * c.A + cm[1,3] * c.A + cm[2,3] * c.A + cm[3,3] * c.A + cm[4,3] * c.A;

			return Color.FromArgb((int) dblAlpha, (int) dblRed, (int) dblGreen, (int) dblBlue);
		}

		public Color AdjustColorReguardless(Color c, ColorMatrix cm)
		{
			// The same column-sum arithmetic as AdjustColor, without the Greyed check, and also
			// unclamped.
			float dblRed = cm[0,0] * c.R + cm[1,0] * c.R + cm[2,0] * c.R + cm[3,0] * c.R + cm[4,0] * c.R;
			float dblGreen = cm[0,1] * c.G + cm[1,1] * c.G + cm[2,1] * c.G + cm[3,1] * c.G + cm[4,1] * c.G;
			float dblBlue = cm[0,2] * c.B + cm[1,2] * c.B + cm[2,2] * c.B + cm[3,2] * c.B + cm[4,2] * c.B;
			float dblAlpha = cm[0,3] * c.A + cm[1,3] * c.A + cm[2,3] * c.A + cm[3,3] * c.A + cm[4,3] * c.A;

			return Color.FromArgb((int) dblAlpha, (int) dblRed, (int) dblGreen, (int) dblBlue);
		}

		public Color AdjustColorNA(Color c, ColorMatrix cm)
		{
			// no alpha
			float dblRed = cm[0,0] * c.R + cm[1,0] * c.R + cm[2,0] * c.R + cm[3,0] * c.R + cm[4,0] * c.R;
			float dblGreen = cm[0,1] * c.G + cm[1,1] * c.G + cm[2,1] * c.G + cm[3,1] * c.G + cm[4,1] * c.G;
			float dblBlue = cm[0,2] * c.B + cm[1,2] * c.B + cm[2,2] * c.B + cm[3,2] * c.B + cm[4,2] * c.B;
            //
            // Ensure that the values are valid.
            //
            if (dblRed > 255f)
            {
                dblRed = 255f;
            }
            if (dblGreen > 255f)
            {
                dblGreen = 255f;
            }
            if (dblBlue > 255f)
            {
                dblBlue = 255f;
            }

			return Color.FromArgb(c.A , (int) dblRed, (int) dblGreen, (int) dblBlue);
		}

		/// <summary>
		/// Draw an image greyed on specified graphics target inside specified rectangle.
		/// </summary>
		/// <param name="gr">Graphics to draw to.</param>
		/// <param name="img">Image to be greyed.</param>
		/// <param name="rect">Location to place greyed image.</param>
        public void DrawGreyedImage(Graphics gr, Image img, Rectangle rect)
		{
            if (img == null)
            {
                return;
            }
            if (!m_Greyed)
            {
                gr.DrawImage(img, rect);
            }
            else
            {
                // The greyed path uses the shared static greyAttr, so all greyed images look the
                // same.
                gr.DrawImage(img, rect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, greyAttr);
            }
        }

        /// <summary>
        /// Draw an image highlighted on specified graphics target inside specified rectangle.
        /// </summary>
        /// <param name="gr">Graphics to draw to.</param>
        /// <param name="img">Image to be highlighted.</param>
        /// <param name="rect">Location to place highlighted image.</param>
		public void DrawHighlightImage(Graphics gr, Image img, Rectangle rect)
		{
            if (img == null)
            {
                return;
            }
			// Draws nothing when not highlighted; callers draw the normal image themselves.
			if (_highlight)
			{
				gr.DrawImage(img, rect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, highlightAttr);
			}
        }

        /// <summary>
        /// Draw this image using unified drawing attributes.
        /// </summary>
        /// <param name="gr">Graphics to draw to.</param>
        /// <param name="img">Image to be highlighted.</param>
        /// <param name="rect">Location to place highlighted image.</param>
        /// <param name="isGreyed">If true, draw image greyed out.</param>
        /// <param name="highlight">The level of highlight to use (1.0 is full highlighted).</param>
        public void DrawImageUsingDrawState(Graphics gr, Image img, Rectangle rect, bool isGreyed, float highlight)
        {
            if (img == null)
            {
                return;
            }
            if (isGreyed)
            {
                gr.DrawImage(img, rect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, greyAttr);
            }
            else
            {
                // A highlight tint is applied only while the mouse is over the control. Otherwise
                // the image is drawn as it is, whatever the highlight value.
                if (MouseHovering)
                {
                    ColorMatrix hMtrx;
                    {
                        float[][] codata = 
			            { 
			                new float[] {1, 0, 0, 0,0},
				            new float[] {0, 1, 0, 0,0},
				            new float[] {0, 0, 1, 0,0},
           			        new float[] {0, 0, 0, 1, 0,},
						    new float[] {highlight, highlight, highlight, 0, 0}
                        };
                        hMtrx = new ColorMatrix(codata);
                    }

                    ImageAttributes imageAttributes = new ImageAttributes();
                    imageAttributes.SetColorMatrix(hMtrx);

                    gr.DrawImage(img, rect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttributes);
                }
				else
				{
                    gr.DrawImage(img, rect);
				}
            }
        }

        /// <summary>
        /// Draw this image using unified drawing attributes.
        /// </summary>
        /// <param name="gr">Graphics to draw to.</param>
        /// <param name="img">Image to be highlighted.</param>
        /// <param name="rect">Location to place highlighted image.</param>
        /// <param name="isGreyed">If true, draw image greyed out.</param>
        /// <param name="highlight">The level of highlight to use (1.0 is full highlighted).</param>
        public void DrawImageUsingDrawState(Graphics gr, Image img, RectangleF rect, bool isGreyed, float highlight)
        {
            if (img == null)
            {
                return;
            }
			if (isGreyed)
			{
				// DrawImage with a parallelogram of three points (top-left, top-right,
				// bottom-left) is used because it accepts RectangleF destinations together with
				// ImageAttributes.
				PointF pt1 = new PointF(rect.X, rect.Y);
				PointF pt2 = new PointF(rect.X + rect.Width, rect.Y);
				PointF pt3 = new PointF(rect.X, rect.Y + rect.Height);
				PointF[] pts = { pt1, pt2, pt3 };
				
				gr.DrawImage(img, pts, new RectangleF(0, 0, img.Width, img.Height), GraphicsUnit.Pixel, greyAttr);
			}
			else
			{
				if (MouseHovering)
				{
					ColorMatrix hMtrx;
					{
						float[][] codata = 
						{ 
							new float[] {1, 0, 0, 0,0},
							new float[] {0, 1, 0, 0,0},
							new float[] {0, 0, 1, 0,0},
							new float[] {0, 0, 0, 1, 0,},
							new float[] {highlight, highlight, highlight, 0, 0}
						};
						hMtrx = new ColorMatrix(codata);
					}

					ImageAttributes imageAttributes = new ImageAttributes();
					imageAttributes.SetColorMatrix(hMtrx);
					
					PointF pt1 = new PointF(rect.X, rect.Y);
					PointF pt2 = new PointF(rect.X + rect.Width, rect.Y);
					PointF pt3 = new PointF(rect.X, rect.Y + rect.Height);
					PointF[] pts = { pt1, pt2, pt3 };
					
					gr.DrawImage(img, pts, new RectangleF(0, 0, img.Width, img.Height), GraphicsUnit.Pixel, imageAttributes);
				}
				else
				{
					gr.DrawImage(img, rect);
				}
			}
        }

        /// <summary>
        /// Draw this image using unified drawing attributes.
        /// </summary>
        /// <param name="gr">Graphics to draw to.</param>
        /// <param name="img">Image to be highlighted.</param>
        /// <param name="rect">Location to place highlighted image.</param>
        /// <param name="highlight">The level of highlight to use (1.0 is full highlighted).</param>
        public void DrawImageUsingDrawState(Graphics gr, Image img, RectangleF rect, float highlight)
        {
			// The control's own Greyed state decides whether the image is greyed.
			DrawImageUsingDrawState(gr, img, rect, Greyed, highlight);
        }
        /// <summary>
        /// Draw this image using unified drawing attributes.
        /// </summary>
        /// <param name="gr">Graphics to draw to.</param>
        /// <param name="img">Image to be highlighted.</param>
        /// <param name="rect">Location to place highlighted image.</param>
        /// <param name="highlight">The level of highlight to use (1.0 is full highlighted).</param>
        public void DrawImageUsingDrawState(Graphics gr, Image img, Rectangle rect, float highlight)
        {
            DrawImageUsingDrawState(gr, img, rect, Greyed, highlight);
        }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public bool Greyed
		{
			get{ return m_Greyed; }
			
			set
			{ 
				m_Greyed = value;
				InvalidateEx();
			}
		}
		
		#endregion Utility Methods
		
		#region Greying
		
		public static ColorMatrix highlightMatrix;
		public static ImageAttributes highlightAttr;
		
		private bool m_Greyed = false;
		
		#endregion Greying

		#region Alert Icons
		public static Image alertIcon = null;
		public static Image alertIconRed = null;
		public static Image alertIconMixed = null;
		public static Image alertIconSlug = null;

		[Browsable(false)]
		public Image AlertIcon
		{
			get
			{
				if (alertIcon == null)
				{
					// Alert icons are loaded once from embedded resources and cached in static
					// fields, so they are shared by all controls.
					alertIcon = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.Alert60.png"));
				}
				return alertIcon;
			}
		}

		[Browsable(false)]
		public Image AlertIconRed
		{
			get
			{
				if (alertIconRed == null)
				{
					alertIconRed = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.AlertRed.png"));
				}
				return alertIconRed;
			}
		}

		[Browsable(false)]
		public Image AlertIconMixed
		{
			get
			{
				if (alertIconMixed == null)
				{
					alertIconMixed = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.AlertMixed.png"));
				}
				return alertIconMixed;
			}
		}

		[Browsable(false)]
		public Image AlertIconSlug
		{
			get
			{
				if (alertIconSlug == null)
				{
					alertIconSlug = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.AlertSlug.png"));
				}
				return alertIconSlug;
			}
		}
		#endregion Alert Icons

		#region GUI Refresh Functions

        protected void RefreshPropertyGrid(string pname)
        {
            if (TeltaNexApplication.PropertyGrid != null)
            {
                TeltaNexApplication.PropertyGrid.RefreshProperty(this, pname);
            }
        }
        
        protected void RefreshPropertyGrid()
        {
            if (TeltaNexApplication.PropertyGrid != null)
            {
                TeltaNexApplication.PropertyGrid.RefreshProperty(this);
            }
        }

        #endregion GUI Refresh Functions

        public void BeginInit()
        {
            // While set, painting, invalidation cascades and parent-background capture are all
            // skipped.
            _inInitialization = true;
        }
        /// <summary>
        /// Ends the control's initialization.
        /// </summary>
        public void EndInit()
        {
            _inInitialization = false;
        }

		#region Backdoors to OnMouseXXX functions
		/// <summary>
		/// Allow invocation of OnMouseDown on TeltaNexControl; "protected" stifles cross-object invocation, normally.
		/// </summary>
		/// <param name="e">Mouse Event Arguments</param>
		internal void OnMouseDownBackdoor(MouseEventArgs e)
		{
			OnMouseDown(e);
		}
		/// <summary>
		/// Allow invocation of OnMouseUp on TeltaNexControl; "protected" stifles cross-object invocation, normally.
		/// </summary>
		/// <param name="e">Mouse Event Arguments</param>
		internal void OnMouseUpBackdoor(MouseEventArgs e)
		{
			this.OnMouseUp(e);
		}
		
		/// <summary>
		/// Allow invocation of OnMouseClick on TeltaNexControl; "protected" stifles cross-object invocation, normally.
		/// </summary>
		/// <param name="e">Mouse Event Arguments</param>
		internal void OnMouseClickBackdoor(MouseEventArgs e)
		{
			this.OnMouseClick(e);
		}
		
		/// <summary>
		/// Allow invocation of OnMouseDoubleClick on TeltaNexControl; "protected" stifles cross-object invocation, normally.
		/// </summary>
		/// <param name="e">Mouse Event Arguments</param>
		internal void OnMouseDoubleClickBackdoor(MouseEventArgs e)
		{
			this.OnMouseDoubleClick(e);
		}
		
		/// <summary>
		/// Allow invocation of OnMouseMove on TeltaNexControl; "protected" stifles cross-object invocation, normally.
		/// </summary>
		/// <param name="e">Mouse Event Arguments</param>
		internal void OnMouseMoveBackdoor(MouseEventArgs e)
		{
			this.OnMouseMove(e);
		}
		
		/// <summary>
		/// Allow invocation of OnMouseEnter on TeltaNexControl; "protected" stifles cross-object invocation, normally.
		/// Warning: This version was an empty function anyway.
		/// </summary>
		/// <param name="e">Standard Mouse Enter Event Arguments</param>
		internal virtual void OnMouseEnterBackdoor(EventArgs e)
		{
			// Does nothing, yet.
		}
		
		/// <summary>
		/// Allow invocation of OnMouseLeave on TeltaNexControl; "protected" stifles cross-object invocation, normally.
		/// Warning: This version was an empty function anyway.
		/// </summary>
		/// <param name="e"></param>
		internal virtual void OnMouseLeaveBackdoor(EventArgs e)
		{
			// Does nothing, yet.
		}
		#endregion Backdoors to OnMouseXXX functions
		
		#region Handling for Control Cut & Paste Properties
		
		/// <summary>
		/// This function is a helper function to morph controls; it takes an exemplar control (of the type being morphed to)
		/// and copies its serialized settings into this control, keeping this control's name and size.
		/// </summary>
		/// <param name="srcCtrl">The control of correct type (but new, default configuration) to morph this control to.</param>
		public virtual void MorphMe(TeltaNexControl srcCtrl)
		{
			// Takes the source's settings through an XML round trip. Name and size are saved first
			// and put back afterwards, because FromXml overwrites both.
			Size currSize = Size;
			
			System.Text.StringBuilder strBldr = new System.Text.StringBuilder();

			System.IO.TextWriter w = new System.IO.StringWriter(strBldr);
			XmlTextWriter xWriter = new XmlTextWriter(w);
			
			try
			{
				xWriter.Formatting = System.Xml.Formatting.Indented;
				xWriter.WriteStartElement("Control");
				srcCtrl.ToXml(xWriter);
				xWriter.WriteEndElement();
				xWriter.Flush();
			}
			catch (Exception ex)
			{
				TeltaNexLog.Log(ex);
				// If writing fails, this control is left unchanged.
				return;
			}
			finally
			{
				if (xWriter != null)
				{
					xWriter.Close();
				}
			}
			
			string tempCtrName = CtrlName;
			
			XmlTextReader xReader = null;
			
			try
			{
				string xmlString = strBldr.ToString();
				System.IO.TextReader tmpReader = new System.IO.StringReader(xmlString);
				xReader = new XmlTextReader(tmpReader);
				xReader.WhitespaceHandling = WhitespaceHandling.None;
				
				while (xReader.Read())
				{
					if (xReader.NodeType == XmlNodeType.Element)
					{
						if (xReader.Name == "Control")
						{	// this is the control element
							FromXml(xReader);
						}
					}
        			else if (xReader.NodeType == XmlNodeType.EndElement)
					{
						break;
					}
				}
			}
			catch (Exception ex)
			{
				TeltaNexLog.Log(ex);
				return;
			}
			finally
			{
				if (xReader != null)
				{
					xReader.Close();
				}
			}
			
			CtrlName = tempCtrName;
			// The location is taken from the source, and the Location setter's centre rule applies
			// in the designer.
			Location = srcCtrl.Location;
			Size = currSize;
		}

        /// <summary>
        /// This function collects the properties marked for control properties cut & paste
        /// and shows them in a dialog.
        /// </summary>
        /// <remarks>Presently, it derives from a list of properties generated by the custom attribute TeltaNexCopyPastProperty.</remarks>
        public List<CopyPropertiesInfo> FindPastyProperties()
        {
            List<CopyPropertiesInfo> properties = new List<CopyPropertiesInfo>();
            Type type = this.GetType();
            PropertyInfo[] props = type.GetProperties();
            foreach (PropertyInfo prop in props)
            {
                // Only the first matching attribute is used. MustBeNonNull leaves out properties
                // that currently hold null.
                object[] attrs = System.Attribute.GetCustomAttributes(prop, typeof(TeltaNexCopyPastePropertyAttribute), true);
                if (attrs != null && attrs.Length > 0)
                {
                    TeltaNexCopyPastePropertyAttribute attr = attrs[0] as TeltaNexCopyPastePropertyAttribute;
                    if (!attr.MustBeNonNull || prop.GetValue(this, null) != null)
                    {
                        CopyPropertiesInfo info = new CopyPropertiesInfo(prop);
                        info.IsSelected = attr.AutoSelect;
                        properties.Add(info);
                    }
                }
            }

            if(properties.Count > 0)
            {
                CopyPropertiesForm dlg = new CopyPropertiesForm();
                dlg.PropList = properties;
                // The dialog is modeless, so the returned list is live and can still be edited by
                // the user after this returns.
                dlg.Show();
            }
            else
            {
                MessageBox.Show("This control does not currently have properties that can participate in cut/paste properties.\nMore properties will be added in later releases.", "Warning");
            }

            return properties;
		}
		
		/// <summary>
		/// This function pastes the selected properties of a source control onto this control,
		/// notifying the designer and the undo manager of each change.
		/// </summary>
		/// <param name="props">The property list chosen by the user to paste into this control.</param>
		/// <param name="srcCont">This is the control to copy the properties from, using .NET PropertyInfo.GetValue()/SetValue()
		/// functions to do the actual work of what to copy over.</param>
        public void PasteProperties(List<CopyPropertiesInfo> props, TeltaNexControl srcCont)
        {
            // Needs a designer host that provides both the change service and IUndoControl; it is
            // not usable outside the designer.
            IDesignerHost dh = (IDesignerHost)this.Container;
			IComponentChangeService ccs = (IComponentChangeService) dh.GetService(typeof(IComponentChangeService));
            List<PropertyChangedItem> changedProps = new List<PropertyChangedItem>();
            Type ctrlType = this.GetType();
            PropertyDescriptorCollection propDescCol = TypeDescriptor.GetProperties(ctrlType);
            StringBuilder errMsg = new StringBuilder();

            foreach (CopyPropertiesInfo copyProp in props)
            {
                if (copyProp.IsSelected)
                {
                    // get the PropertyInfo from the control of the wrong type;
                    PropertyInfo info = ctrlType.GetProperty(copyProp.Info.Name);
                    // See if the same property is present on the right tye
                    if (info != null && info.PropertyType == copyProp.Info.PropertyType)
                    {
                        try
                        {
                            // now, transfer the old value to the new value
                            object oldv = info.GetValue(this, null);
                            object newv = copyProp.Info.GetValue(srcCont, null);
                            PropertyChangedItem chgRecord = new PropertyChangedItem(copyProp.PropName, oldv, newv);

                            info.SetValue(this, newv, null);

							// Add this change to the batch to be sent to undo/redo manager.
                            changedProps.Add(chgRecord);
							
							// Trigger a property grid refresh, so if the property pasted is shown, we can see the new value present.
							PropertyDescriptor pd = propDescCol.Find(copyProp.Info.Name, false);
							// OnComponentChanging is raised after SetValue has already run; only
							// the designer's view is refreshed this way.
							if (pd != null)
							{
								ccs.OnComponentChanging(this, pd);
								ccs.OnComponentChanged(this, pd, oldv, newv);
							}
                        }
                        catch (Exception)
                        {
                            if (errMsg.Length > 0)
                            {
                                errMsg.Append("\n");
                            }
                            errMsg.Append(copyProp.PropName);
                            errMsg.Append(" property on control ");
                            errMsg.Append(CtrlName);
                            errMsg.Append("\n");
                        }
                    }
                }
            }

            if (changedProps.Count > 0)
            {
                // All successful changes are recorded as one undo action.
                IUndoControl uc = (IUndoControl)dh.GetService(typeof(IUndoControl));
                uc.CreatePropertiesChangedAction(this, changedProps.ToArray());
            }

            if (errMsg.Length > 0)
            {
                MessageBox.Show(errMsg.ToString(), "Problem pasting properties");
            }
        }

        #endregion Handling for Control Cut & Paste Properties

        public static SizeF MeasureString(Graphics graphics, string text, Font font)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Empty text still reports one line of height, with zero width.
                return new SizeF(0, font.GetHeight());
            }
            StringFormat format = new StringFormat();
            // The measuring area is fixed at 1000×1000, so longer text is wrapped or cut off
            // before it is measured.
            RectangleF rect = new RectangleF(0, 0, 1000, 1000);

            CharacterRange[] ranges = 
			{ 
				new CharacterRange(0, text.Length) 
			};

            format.SetMeasurableCharacterRanges(ranges);
            format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
            Region[] regions = graphics.MeasureCharacterRanges(text, font, rect, format);

            rect = regions[0].GetBounds(graphics);

            // The width is the right edge of the measured range plus one pixel, with trailing
            // spaces included. The height is always the font's line height.
            return new SizeF(rect.Right + 1f, font.GetHeight());
        }

        protected void DrawButton(Graphics gr, Rectangle rect, ButtonState state)
		{
			Pen highlightPen = SystemPens.ButtonHighlight;
			Pen surfacePen = SystemPens.ButtonFace;
			Pen shadowPen = SystemPens.ButtonShadow;

			if (state == ButtonState.Normal)
			{
				gr.DrawLine(highlightPen, 0, 0, rect.Width - 2, 0);
				gr.DrawLine(highlightPen, 0, 0, 0, rect.Height - 2);

				gr.DrawLine(shadowPen, 0, rect.Height - 1, rect.Width - 1, rect.Height - 1);
				gr.DrawLine(surfacePen, 1, rect.Height - 2, rect.Width - 2, rect.Height - 2);

				gr.DrawLine(shadowPen, rect.Width - 1, 0, rect.Width - 1, rect.Height - 1);
				gr.DrawLine(surfacePen, rect.Width - 2, 1, rect.Width - 2, rect.Height - 2);
			}
			else if (state == ButtonState.Pushed)
			{
				gr.DrawLine(shadowPen, 0, 0, rect.Width - 1, 0);
				gr.DrawLine(surfacePen, 1, 1, rect.Width - 2, 1);
				gr.DrawLine(shadowPen, 0, 0, 0, rect.Height - 1);
				gr.DrawLine(surfacePen, 1, 1, 1, rect.Height - 2);

				gr.DrawLine(highlightPen, 1, rect.Height - 1, rect.Width - 1, rect.Height - 1);
				gr.DrawLine(highlightPen, rect.Width - 1, 1, rect.Width - 1, rect.Height - 1);
			}
		}

		protected void DrawButton(Graphics gr, Rectangle rect, System.Windows.Forms.ButtonState state, Color borderColor)
		{
			Pen highlight = new Pen(System.Drawing.Color.FromArgb(
				borderColor.A,borderColor.R,borderColor.G,borderColor.B));
			// Shades are derived from the border colour: the face uses 90% and the shadow 67% of
			// each channel, with alpha kept. For example, R 200 gives a face of 180 and a shadow
			// of 134.
			Pen face = new Pen(System.Drawing.Color.FromArgb( borderColor.A, 
				(byte)(borderColor.R*.9), (byte)(borderColor.G* .9), (byte)(borderColor.B*.9)) );	
			Pen shadow = new Pen(System.Drawing.Color.FromArgb( borderColor.A, 
				(byte)(borderColor.R*.67), (byte)(borderColor.G* .67), (byte)(borderColor.B*.67)) );	

			if (state == System.Windows.Forms.ButtonState.Normal)
			{
				gr.DrawLine(highlight, 0,0,rect.Width-2,0);
				gr.DrawLine(highlight, 0,0,0,rect.Height-2);

				gr.DrawLine(shadow, 0, rect.Height-1, rect.Width-1, rect.Height-1);
				gr.DrawLine(face, 1, rect.Height-2, rect.Width-2, rect.Height-2);

				gr.DrawLine(shadow, rect.Width-1, 0, rect.Width-1, rect.Height-1);
				gr.DrawLine(face, rect.Width-2, 1, rect.Width-2, rect.Height-2);
			}
			else if (state == System.Windows.Forms.ButtonState.Pushed)
			{				
				gr.DrawLine(shadow, 0,0,rect.Width-1,0);
				gr.DrawLine(face, 1, 1, rect.Width-2, 1);
				gr.DrawLine(shadow, 0,0,0,rect.Height-1);
				gr.DrawLine(face, 1,1, 1,rect.Height-2);

				gr.DrawLine(highlight, 1, rect.Height-1, rect.Width-1, rect.Height-1);
				gr.DrawLine(highlight, rect.Width-1, 1, rect.Width-1, rect.Height-1);
			}
		}
		#region Implementation of Grouping Interfaces
		
        Guid _groupGuid = Guid.Empty;
	
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		public Guid ParentGuid 
		{
		    get { return _groupGuid; }
		    set { _groupGuid = value; }
		}
		
	    public IGroupable GetTopLevelGroup()
	    {
	        return GroupOwner.GetTopLevelGroupOwner(this);
	    }

        public List<IGroupable> Ungroup()
        {
            return new List<IGroupable>();
        }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public IGroupable GroupParent
	    {
	        get { return m_parent as IGroupable; }
	        set { m_parent = value as GroupOwner; }
	    }

	    public IEnumerable<IGroupable> GetDiscreteItems()
	    {
	        return new IGroupable[] { this };
	    }

		GroupOwner m_parent = null;

	    #endregion

	    #region IAlignable<Point> Members
	    public int Compare(IAlignable<Point> other, LayoutAxis axis, LayoutOrder order, bool useAnchorPoints)
	    {
	        if (useAnchorPoints)
	        {
	            ISelectionService isel = (ISelectionService)GetService(typeof(ISelectionService));
	            // The primary selection always sorts first, so alignment uses it as the anchor.
	            return SelectionCompare(isel.PrimarySelection, this, other, axis, order);
	        }
	        else
	        {
	            return PointCompare(Location, other.Location, axis, order);
	        }
	    }

	    public static int SelectionCompare(object primarySelection, IAlignable<Point> element1, IAlignable<Point> element2, LayoutAxis axis, LayoutOrder order)
	    {
	        // Identical elements compare equal before the primary-selection rule is checked, which
	        // keeps the comparison consistent when an element is compared with itself.
	        if (element1 == element2)
	        {
	            return 0;
	        }
	        else if (element1 == primarySelection)
	        {
	            return -1;
	        }
	        else if (element2 == primarySelection)
	        {
	            return 1;
	        }
	        else
	        {
	            return PointCompare(element1.Location, element2.Location, axis, order);
	        }
	    }

	    public static int PointCompare(Point location1, Point location2, LayoutAxis axis, LayoutOrder order)
	    {
	        int rval;

	        if (order == LayoutOrder.Ascending)
	        {
	            // Sorts by the chosen axis and breaks ties with the other axis. Backwards order
	            // swaps the operands, which reverses both.
	            rval = (axis == LayoutAxis.X) ? Comparer<double>.Default.Compare(location1.X, location2.X) : Comparer<double>.Default.Compare(location1.Y, location2.Y);
	            if (rval == 0)
	            {
	                // Compare the other axis.
	                return (axis != LayoutAxis.X) ? Comparer<double>.Default.Compare(location1.X, location2.X) : Comparer<double>.Default.Compare(location1.Y, location2.Y);
	            }
	            else
	            {
	                return rval;
	            }
	        }
	        else
	        {
	            rval = (axis == LayoutAxis.X) ? Comparer<double>.Default.Compare(location2.X, location1.X) : Comparer<double>.Default.Compare(location2.Y, location1.Y);
	            if (rval == 0)
	            {
	                // Compare the other axis.
	                return (axis != LayoutAxis.X) ? Comparer<double>.Default.Compare(location2.X, location1.X) : Comparer<double>.Default.Compare(location2.Y, location1.Y);
	            }
	            else
	            {
	                return rval;
	            }
	        }
	    }
        #endregion
		#region Implementation of IDrawControl List Members
        int IDrawControl.Left
        {
            get { return Left; }
            set { Left = value; }
        }

        int IDrawControl.Top
		{
            get { return Top; }
            set { Top = value; }
		}

        int IDrawControl.Width
		{
            get { return Width; }
            set { Width = value; }
		}

        int IDrawControl.Height
		{
            get { return Height; }
            set { Height = value; }
        }

        int IAlignable<Point>.Width
        {
            get { return Width; }
        }

        int IAlignable<Point>.Height
        {
            get { return Height; }
        }

        Point IAlignable<Point>.AlignmentOriginOffset
        {
            get { return Point.Empty; }
        }

        Point IAlignable<Point>.AlignmentSize
        {
            get { return new Point(Width, Height); }
        }
		#endregion Implementation of IDrawControl List Members

		#region Win32 API functions

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			/// <summary>
			/// x coordinate value
			/// </summary>
			public int X;
			/// <summary>
			/// y coordinate value
			/// </summary>
			public int Y;
			public POINT(int x, int y)
			{
				this.X = x;
				this.Y = y;
			}
			public static implicit operator Point(POINT p)
			{
				return new Point(p.X, p.Y);
			}
			public static implicit operator POINT(Point p)
			{
				return new POINT(p.X, p.Y);
			}
		}
		#endregion Win32 API functions
		
		public class FormDrag : Form
		{
			private System.ComponentModel.Container components;

			public FormDrag()
			{
				InitializeComponent();
			}
			
			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					// The dragged copies are disposed together with the ghost form.
					IHProContainerHelper.DisposeChildren(Controls);
					
					if (components != null)
					{
						components.Dispose();	
					}
				}

				base.Dispose(disposing);
			}

			private void InitializeComponent()
			{
				components = new System.ComponentModel.Container();
				SuspendLayout();
				BackColor = System.Drawing.SystemColors.Control;
				Size = new System.Drawing.Size(300, 500);
				FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				Opacity = 0.3;
				ShowInTaskbar = false;
				ResumeLayout(false);
			}
		}
	}
}
