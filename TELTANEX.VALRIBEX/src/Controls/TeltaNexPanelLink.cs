/*
 * A link-label control that, when clicked at run time, opens a custom control panel identified by
 * a stored FormId. The panel can be chosen by name through PanelLink, through
 * ControlGenerationText, or by dropping a panel toolbox item. Names and ids are translated through
 * Presets.CustomPanels on every access. Each paint overlays an alert icon and refreshes the attach
 * mode and alert text according to whether the link is unset, no longer resolves, or is valid.
 * ToXml writes attributes, complex properties and a ControlProperties element built by
 * WriteProperties. FromXml reads those back, collecting child element text into a hashtable that
 * ReadProperties turns into the link and appearance settings.
 */
using System;
using System.Xml;
using System.Data;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Controls.Interfaces;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using Object = System.Object;
using Presets = TELTANEX.VALRIBEX.Storage.Presets;


namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Most inherited members below are re-declared only to hide them from the property grid or to
	/// give them a category, display name or default. The link target itself lives in _formId, not
	/// in the text.
	/// </summary>
	[ToolboxName("Panel - Link")]
	[TeltaNexControl]
	[Designer(typeof(TeltaNexLinkLabelDesigner))]
	[TypeConverter(typeof(PropertiesTypeConverter))]
	[ToolboxOrder(71)]
	[ToolboxBitmap(typeof(resfinder),"TELTANEX.VALRIBEX.Controls.Images.LinkPanel.bmp")]
	public class TeltaNexPanelLink : System.Windows.Forms.LinkLabel, IXMLSerializableControl, IDrawControl, IControlInfo, IImageInfoItem, IControlAttachMode, TELTANEX.VALRIBEX.Controls.Interfaces.IGenerateControlFromPanel, IAlignable<Point>
	{
		/// <summary>
		/// The linked panel's id, or null when there is no link. It drives the PanelLink getter,
		/// the underline style, click handling and the FormId entry written by WriteProperties.
		/// </summary>
		private FormId _formId;

		/// <summary>
		/// Only stored here and round-tripped through the TeltaNexLocked XML attribute.
		/// </summary>
		private bool	   _teltanexLocked;
		/// <summary>
		/// Set only by Draw, so it reflects the link state as of the last paint.
		/// </summary>
		private string	   alertString;
		/// <summary>
		/// Draw overwrites this on every paint, so a value assigned through the ControlAttachMode
		/// setter lasts only until the next repaint.
		/// </summary>
		ControlAttachMode _controlAttachMode;

		/// <summary>
		/// Static, so all instances share one bitmap per icon. The AlertIcon and AlertIconRed
		/// getters load them on first use.
		/// </summary>
		public static Image alertIcon;
		public static Image alertIconRed;
		/// <summary>
		/// Kept non-null by the constructor and the BackImage setter. A handle of -1 means the
		/// image has not been registered with ImageLibrarian yet.
		/// </summary>
		private ImageInfoItem		m_ImageInfo = new ImageInfoItem();

		/// <summary>
		/// Sentinel for PanelLink. Assigning exactly this string clears the link, and a Text equal
		/// to it counts as placeholder text that may be replaced.
		/// </summary>
		string noLinkString = "No Link";

		public TeltaNexPanelLink()
		{
			this.LinkBehavior = LinkBehavior.NeverUnderline;
			this.TextAlign = ContentAlignment.MiddleCenter;
			this.ImageAlign = ContentAlignment.MiddleCenter;
			this.BackColor = Color.Transparent;
			this.BorderStyle = BorderStyle.None;
			this.TabStop = false;

			// A static flag decides which defaults apply. Controls created for a custom control
			// panel get a compact 100x12 size, light link colors and starting text. Others get the
			// 100x23 size that matches the DefaultValue on Size.
			if ( TeltaNexControl.CreatingControlOnCCPanel )
			{
				this.Size = new System.Drawing.Size(100, 12);
				this.LinkColor = Color.WhiteSmoke;
				this.ActiveLinkColor = Color.FromArgb(255, 128, 0);
				this.Font = new System.Drawing.Font("Estrangelo Edessa", 9);
				this.Text = "Panel Link";
			}
			else
			{
				this.Size = new System.Drawing.Size(100, 23);
				this.LinkColor = Color.Blue;
				this.ActiveLinkColor = Color.Red;
			}

			this.Cursor = System.Windows.Forms.Cursors.Hand;
		}

		protected override void Dispose( bool disposing )
		{
			// Only the reference to the image info is dropped; the image it holds is not disposed
			// here.
			if( disposing && m_ImageInfo != null)
			{
				m_ImageInfo = null;
			}
			base.Dispose( disposing );
		}

		#region Control Tool box and easy access properties

		//***********************************************************************
		// Control Toolbox and easy access properties
		//***********************************************************************
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string HappyClassName
		{
			get
			{
				return "Panel Link";
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		public double Version
		{
			get
			{
				return 1.2;
			}
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string CtrlType
		{
			// This is the last dot-separated part of the full type name. For example,
			// "TELTANEX.VALRIBEX.Controls.TeltaNexPanelLink" gives "TeltaNexPanelLink".
			get
			{
				string type = this.GetType().ToString();
				string[] parts = type.Split('.');
				if (parts.Length > 0)
					return parts[parts.Length - 1];
				else
					return "";
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		public string CtrlName
		{
			get
			{
				// Inside a designer the site name is the one the designer shows, so it takes
				// precedence over Name.
				if (this.Site != null)
					return this.Site.Name;
				else
					return this.Name;
			}
			set
			{
				// Both names are updated so CtrlName and ToXml see the same value whichever one
				// they read.
				if (this.Site != null)
					this.Site.Name = value;
				this.Name = value;
			}
		}

		#endregion


		#region Control Behavior Properties

		//***********************************************************************
		// Control Behavior Properties
		//***********************************************************************
		[Category("\t\t\t\t\t\t\tGeneral")]
		[TypeConverter(typeof(ControlInfoConverter))]
		[System.ComponentModel.DisplayName("Control Info")]
		[PropertyOrder(100)]
		[System.ComponentModel.Description("Control Information")]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor("TELTANEX.VALRIBEX.Controls.ControlInfoEditor", typeof(UITypeEditor))]
		public IControlInfo ControlInfo
		{
			get
			{
				// The control itself is the IControlInfo, so the converter and editor attached to
				// this property work on the control's own members. Assignments through the setter
				// are ignored.
				return this;
			}
			set
			{
			}
		}


		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string AlertString
		{ 
			get 
			{
				return alertString;
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		public ControlAttachMode ControlAttachMode
		{	get
			{
				return this._controlAttachMode;
			}
			set
			{
				this._controlAttachMode = value;
			}
		}



		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool OverrideAlert
		{
			get
			{
				return false;
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		public bool CanResize
		{ 
			get 
			{
				return true;
			}
		}

		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		public string ControlGenerationText
		{
			set
			{
				// PanelLink goes first because its setter may itself rewrite Text. The following
				// assignment then guarantees Text ends up equal to the given value, whether or not
				// that value names a panel.
				this.PanelLink = value;
				this.Text = value;
			}
		}
	
		#endregion


		#region Appearance Properties

		//***********************************************************************
		// Appearance
		//***********************************************************************
		[Description("The background color for the Link Label.")]
		[Category("Appearance")]
		[System.ComponentModel.DefaultValue(typeof(Color), "Transparent")]
		[System.ComponentModel.DisplayName("Background Color")]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		[Category("Appearance")]
		[System.ComponentModel.DefaultValue(typeof(Color), "Red")]
		[System.ComponentModel.DisplayName("Active Link Color")]
		[System.ComponentModel.Description("The color of the hyperlink when the user clicks the link")]
		public new Color ActiveLinkColor
		{
			get { return base.ActiveLinkColor; }
			set { base.ActiveLinkColor = value; }
		}
	
		[Category("Appearance")]
		[System.ComponentModel.DefaultValue(typeof(Color), "Blue")]
		[System.ComponentModel.DisplayName("Link Color")]
		[System.ComponentModel.Description("The color of the hyperlink in its default state")]
		public new Color LinkColor
		{
			get { return base.LinkColor; }
			set { base.LinkColor = value; }
		}
		
		[Category("Appearance")]
		[System.ComponentModel.DefaultValue(typeof(Font), "Microsoft Sans Serif")]
		[System.ComponentModel.Editor(typeof(System.Drawing.Design.FontEditor),
					  typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(TeltaNexFontContverter))]
		[System.ComponentModel.Description("The font of the text.")]
		public override Font Font
		{
			get { return base.Font; }
			set { base.Font = value; }
		}

		[Category("Appearance")]
		[System.ComponentModel.DefaultValue((string)null)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(ImageInfoConverter))]
		[System.ComponentModel.DisplayName("Background Image")]
		[System.ComponentModel.Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.Description("The image that will be displayed on the control.")]
		public ImageInfoItem BackImage
		{
			get
			{
				return m_ImageInfo;
			}
			set
			{
				// A null image info is replaced with an empty one so the getters and ToXml can
				// dereference m_ImageInfo without checks. base.Image is kept in step so the label
				// paints the new image.
				if (value == null)
					m_ImageInfo = new ImageInfoItem();
				else
					m_ImageInfo = value;
				base.Image = m_ImageInfo.Image;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[System.ComponentModel.Browsable(false)]
		public new Image Image
		{
			get
			{
				return m_ImageInfo.Image;
			}
			set
			{
				// The wrapper is created with handle -1, so the image counts as unregistered.
				// ToXml and MarkImages later obtain a real handle for it through
				// ImageLibrarian.LookupResource.
				base.Image = value;
				// Create new ImageInfoItem from new Image
				m_ImageInfo = new ImageInfoItem(-1, (string)null,
								value, false, ResType.FILE);
			}
		}

		[Category("Appearance")]
		[System.ComponentModel.Description("Text to display on the label")]
		public new string Text
		{
			get { return base.Text; }
			set 
			{ 
				base.Text = value;
			}
		}

		#endregion
	
		#region Behavior Properties


		//***********************************************************************
		// Label properties
		//***********************************************************************		

		[Category("Panel")]
		[TypeConverter(typeof(PanelConverter))]
		[System.ComponentModel.Description("The name of the Custom Control Panel to be activated when this link is clicked.")]
		[DisplayName("Panel Link")]
		[TeltaNexRefreshPropertyGridOnChanged()]
		public string PanelLink
		{
			get
			{
				// The name is looked up from the id on every read, so a renamed panel shows its
				// current name. With no link this returns an empty string.
				if( _formId != null )
				{
					return GetCustomPanelName( _formId );
				}
				else
				{
					return "";
				}
			}
			set
			{
                // Only an exact match with "No Link" clears the link explicitly. Any other value
                // is looked up, and a lookup that returns null also leaves the link cleared.
                if (value == noLinkString)
                {
                    _formId = null;
                }
                else
                {
                    _formId = GetCustomPanelFormId(value);
                    // The text is replaced only when it still looks like a placeholder: the
                    // control's name, "No Link", or the name of some panel. For example, with Text
                    // "Setup" naming a panel, setting PanelLink to "Audio" changes Text to
                    // "Audio", but Text "Press here" is kept. The replacement happens even when
                    // the new value did not resolve to a panel.
                    FormId textPanel = GetCustomPanelFormId(this.Text);

                    if ((this.Text == CtrlName) || (this.Text == noLinkString) || (textPanel != null))
                    {
                        this.Text = value;
                    }
                }
				// Underlining signals whether a link was actually resolved, matching what
				// ReadProperties does after loading.
				if( _formId != null )
				{
					LinkBehavior = LinkBehavior.AlwaysUnderline;
				}
				else
				{
					LinkBehavior = LinkBehavior.NeverUnderline;
				}
				Invalidate();
			}
		}

		//***********************************************************************
		// Accessibility properties
		//***********************************************************************		
		[Browsable(false)]
		[System.ComponentModel.Category("Accessibility")]
		public new string AccessibleDescription
		{
			// This and the forwarding properties that follow only pass through to the base member
			// and exist to carry attributes. Because they use new rather than override, code
			// holding a LinkLabel or Control reference goes straight to the base member; both
			// routes read the same underlying value.
			get
			{
				return base.AccessibleDescription;
			}
			set
			{
				base.AccessibleDescription = value;
			}
		}

		[Category("Accessibility")]
		[Browsable(false)]
		public new string AccessibleName
		{
			get
			{
				return base.AccessibleName;
			}
			set
			{
				base.AccessibleName = value;
			}
		}

		[Category("Accessibility")]
		[Browsable(false)]
		public new AccessibleRole AccessibleRole
		{
			get
			{
				return base.AccessibleRole;
			}
			set
			{
				base.AccessibleRole = value;
			}
		}

		//***********************************************************************
		// Appearance properties
		//***********************************************************************
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Category("Appearance")]
		public new Cursor Cursor
		{
			get
			{
				return base.Cursor;
			}
			set
			{
				base.Cursor = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Category("Appearance")]
		public new Color DisabledLinkColor
		{
			get
			{
				return base.DisabledLinkColor;
			}
			set
			{
				base.DisabledLinkColor = value;
			}
		}

		[Browsable(false)]
		[System.ComponentModel.Category("Appearance")]
		public new FlatStyle FlatStyle
		{
			get
			{
				return base.FlatStyle;
			}
			set
			{
				base.FlatStyle = value;
			}
		}

		//***********************************************************************
		// Appearance properties
		//***********************************************************************
		[Category("Appearance")]
		[Browsable(false)]
		public new Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}
		
		[Category("Appearance")]
		[System.ComponentModel.Browsable(false)]
		public new int ImageIndex
		{
			get
			{
				return base.ImageIndex;
			}
			set
			{
				base.ImageIndex = value;
			}
		}

		[Category("Appearance")]
		[Browsable(false)]
		public new string ImageKey
		{
			get
			{
				return base.ImageKey;
			}
			set
			{
				base.ImageKey = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Category("Appearance")]
		public new ImageList ImageList
		{
			get
			{
				return base.ImageList;
			}
			set
			{
				base.ImageList = value;
			}
		}

		[Category("Appearance")]
		[Browsable(false)]
		public new bool LinkVisited
		{
			get
			{
				return base.LinkVisited;
			}
			set
			{
				base.LinkVisited = value;
			}
		}

		[Browsable(false)]
		[System.ComponentModel.Category("Appearance")]
		public new RightToLeft RightToLeft
		{
			get
			{
				return base.RightToLeft;
			}
			set
			{
				base.RightToLeft = value;
			}
		}

		[Category("Appearance")]
		[Browsable(false)]
		public new bool UseMnemonic
		{
			get
			{
				return base.UseMnemonic;
			}
			set
			{
				base.UseMnemonic = value;
			}
		}

		[Category("Appearance")]
		[Browsable(false)]
		public new bool UseWaitCursor
		{
			get
			{
				return base.UseWaitCursor;
			}
			set
			{
				base.UseWaitCursor = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Category("Appearance")]
		public new Color VisitedLinkColor
		{
			get
			{
				return base.VisitedLinkColor;
			}
			set
			{
				base.VisitedLinkColor = value;
			}
		}

		//***********************************************************************
		// Behavior properties
		//***********************************************************************
		[Category("Behavior")]
		[Browsable(false)]
		public new bool AllowDrop
		{
			get
			{
				return base.AllowDrop;
			}
			set
			{
				base.AllowDrop = value;
			}
		}

		[Category("Behavior")]
		[Browsable(false)]
		public new bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
				base.AutoSize = value;
			}
		}

		[Browsable(false)]
		[System.ComponentModel.Category("Behavior")]
		public new bool AutoEllipsis
		{
			get
			{
				return base.AutoEllipsis;
			}
			set
			{
				base.AutoEllipsis = value;
			}
		}

		[Category("Behavior")]
		[Browsable(false)]
		public new ContextMenu ContextMenu
		{
			get
			{
				return base.ContextMenu;
			}
			set
			{
				base.ContextMenu = value;
			}
		}

		[Category("Behavior")]
		[Browsable(false)]
		public new ContextMenuStrip ContextMenuStrip
		{
			get
			{
				return base.ContextMenuStrip;
			}
			set
			{
				base.ContextMenuStrip = value;
			}
		}

		[Category("Behavior")]
		[Browsable(false)]
		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}

		[Category("Behavior")]
		[Browsable(false)]
		public new LinkArea LinkArea
		{
			get
			{
				return base.LinkArea;
			}
			set
			{
				base.LinkArea = value;
			}
		}

		/// <summary>
		/// Hidden because PanelLink, ReadProperties and the constructor set the underline style
		/// from link state, and a manual value would be overwritten there.
		/// </summary>
		[Browsable(false)]
		[System.ComponentModel.Category("Behavior")]
		public new LinkBehavior LinkBehavior
		{
			get
			{
				return base.LinkBehavior;
			}
			set
			{
				base.LinkBehavior = value;
			}
		}

		[Browsable(false)]
		[System.ComponentModel.Category("Behavior")]
		public new int TabIndex
		{
			get
			{
				return base.TabIndex;
			}
			set
			{
				base.TabIndex = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Category("Behavior")]
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
			}
		}

		[System.ComponentModel.Category("Behavior")]
		[Browsable(false)]
		public new bool UseCompatibleTextRendering
		{
			get
			{
				return base.UseCompatibleTextRendering;
			}
			set
			{
				base.UseCompatibleTextRendering = value;
			}
		}


		#endregion

		#region TeltaNexControl Properties
		/// <summary>
		/// The getter and setter only store the flag; nothing in this class reads it except ToXml.
		/// </summary>
		[PropertyOrder(110)]
		[Category("General")]
		[DisplayName("Locked")]
		[Description("Lock the control from movement and resizing.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TeltaNexLocked
		{
			get
			{
				return this._teltanexLocked;
			}
			set
			{
				this._teltanexLocked = value;
			}
		}
		#endregion

		#region Data binding properties
		[Category("Data")]
		[Browsable(false)]
		public new ControlBindingsCollection DataBindings
		{
			get
			{
				return base.DataBindings;
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Category("Data")]
		public new object Tag
		{
			get
			{
				return base.Tag;
			}

			set
			{
				base.Tag = value;
			}
		}		

		//***********************************************************************
		// Focus properties
		//***********************************************************************
		[Browsable(false)]
		[Category("Focus")]
		public new bool CausesValidation
		{
			get
			{
				return base.CausesValidation;
			}
			set
			{
				base.CausesValidation = value;
			}
		}

		//***********************************************************************
		// Layout properties
		//***********************************************************************
		[Category("Layout")]
		[Browsable(false)]
		public new AnchorStyles Anchor
		{
			get
			{
				return base.Anchor;
			}
			set
			{
				base.Anchor = value;
			}
		}
		
		[Browsable(false)]
		[Category("Layout")]
		public new DockStyle Dock
		{
			get
			{
				return base.Dock;
			}
			set
			{
				base.Dock = value;
			}
		}

		[Category("Layout")]
		[Browsable(false)]
		public new Padding Margin
		{
			get
			{
				return base.Margin;
			}
			set
			{
				base.Margin = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Category("Layout")]
		public new Size MaximumSize
		{
			get
			{
				return base.MaximumSize;
			}
			set
			{
				base.MaximumSize = value;
			}
		}

		[Category("Layout")]
		[Browsable(false)]
		public new Size MinimumSize
		{
			get
			{
				return base.MinimumSize;
			}
			set
			{
				base.MinimumSize = value;
			}
		}

		[Category("Layout")]
		[Browsable(false)]
		public new Padding Padding
		{
			get
			{
				return base.Padding;
			}
			set
			{
				base.Padding = value;
			}
		}

		/// <summary>
		/// Unlike the hidden layout members, Location and Size stay visible and are ordered first
		/// in the grid through PropertyOrder.
		/// </summary>
		[Description("The location of the control.")]
		[PropertyOrder(100)]
		[Category("Appearance")]
		public new Point Location
		{
			get
			{
				return base.Location;
			}
			set
			{
				base.Location = value;
			}
		}

		
		[PropertyOrder(110)]
		[DefaultValue(typeof(Size), "100, 23")]
		[Description("The size of the control.")]
		[Category("Appearance")]
		public new Size Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public Image AlertIcon
		{
			get
			{
				// Loaded on first use from an embedded resource stream and cached in the static
				// field for all instances.
				if( alertIcon == null )
				{
					alertIcon = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.Alert60.png"));
				}
				return alertIcon;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public Image AlertIconRed
		{
			get
			{
				if( alertIconRed == null )
				{
					alertIconRed = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.AlertRed.png"));
				}
				return alertIconRed;
			}
		}

		#endregion

		#region Drawing and mouse handling
		//***********************************************************************
		// Drawing and mouse handling
		//***********************************************************************
		protected override void OnPaint( System.Windows.Forms.PaintEventArgs e )
		{
			// The base paints the text and link first, so the alert icon drawn by Draw lands on
			// top of them.
			base.OnPaint (e);
			this.Draw (e.Graphics);
		}

		public void Draw (Graphics gr)
		{
			// An empty name covers both a null _formId and an id whose name lookup yields nothing.
			// The icon's left edge is Width minus the icon width minus 2, so a 100-pixel-wide
			// control with a 16-pixel icon draws it at x = 82, two pixels from the top.
			if( this.PanelLink == null || this.PanelLink.Length == 0 )
			{
				gr.DrawImage(AlertIcon, this.Width - AlertIcon.Width - 2, 2 );
				this._controlAttachMode = ControlAttachMode.Unattached;
				this.alertString = "Panel link not set";
			}
			else if( GetCustomPanelFormId(this.PanelLink) == null )
			{
				gr.DrawImage(AlertIconRed, this.Width - AlertIcon.Width - 2, 2 );
				this._controlAttachMode = ControlAttachMode.Detached;
				this.alertString = "Link to panel has been lost";
			}
			else
			{
				this._controlAttachMode = ControlAttachMode.Attached;
				this.alertString = "";
			}

		}

		protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e) 
		{
			// base.OnLinkClicked is not called, so handlers attached to the LinkClicked event are
			// not raised. Clicking only opens the linked panel.
			if( _formId != null )
			{
				this.DisplayCustomPanel( _formId );
			}
		}

		protected override void OnMouseClick (MouseEventArgs e)
		{
			base.OnMouseClick(e);

			// Outside design mode a click anywhere on the control opens the panel, not only a
			// click on the link area. In the designer, clicks only reach the base handler.
			if ( this.DesignMode == false )
			{
				if( _formId != null )
				{
					this.DisplayCustomPanel( _formId );
				}
			}
		}

		protected override void OnDragEnter(DragEventArgs e) 
		{
			base.OnDragEnter(e);

			// Refusing by default means only toolbox items that launch a custom panel can be
			// dropped. Any other data shows the no-drop cursor.
			e.Effect = DragDropEffects.None;

			if ( e.Data.GetDataPresent("TELTANEX.VALRIBEX.Controls.PanelToolboxItem"))
			{
				PanelToolboxItem tbi = e.Data.GetData("TELTANEX.VALRIBEX.Controls.PanelToolboxItem") as PanelToolboxItem;

				if (tbi.SystemFunctionType == SystemControlFunctions.SystemFunctionType.LaunchCustomPanel)
				{
					e.Effect = DragDropEffects.Copy;
				}
			}
		}

		protected override void OnDragDrop(DragEventArgs drgevent) 
		{			
			base.OnDragDrop(drgevent);

			PanelToolboxItem tbi = drgevent.Data.GetData("TELTANEX.VALRIBEX.Controls.PanelToolboxItem") as PanelToolboxItem;
			// Only the first name in ControlPanelNames is used. Unlike the PanelLink setter, the
			// drop replaces only the id and leaves Text and the underline style unchanged.
			_formId  = GetCustomPanelFormId(tbi.ControlPanelNames[0]);
			Invalidate();
		}

		protected override void OnParentChanged (EventArgs e)
		{
			base.OnParentChanged (e);

			// Container is a designer host only when the control is sited in a designer. At run
			// time nothing is added.
			IDesignerHost host = this.Container as IDesignerHost;
			if ( host != null)
			{
				IDesigner designer = host.GetDesigner(this) as IDesigner;
				if ( designer != null )
				{
					// The parent can change many times while designing, so the verb list is
					// scanned first to keep a single Help verb.
					bool alreadyHas = false;

					foreach ( DesignerVerb verb in designer.Verbs )
					{
						if ( verb.Text == "Help" )
						{
							alreadyHas = true;
							break;
						}
					}

					if ( !alreadyHas )
					{
						designer.Verbs.Add( new DesignerVerb("Help", 
							new EventHandler(this.ControlHelp)) );
					}
				}
			}
		}


		//***********************************************************************
		// Mouse enter & leave interceptors
		//***********************************************************************
        protected System.Windows.Forms.Form ParentForm
        {
            get
            {
                // Walks up the parent chain to the nearest enclosing Form, which may be several
                // containers above. Returns null when the control is not on a form.
                Control parent = Parent;

                while (parent != null)
                {
                    if (parent is Form)
                        return (Form)parent;
                    else
                        parent = parent.Parent;
                }
                return null;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Hiding and showing the cursor are counted by the system, so each hide here is
            // matched by the show in OnMouseLeave. The panel's HideCursorCount records how many
            // hides are outstanding.
            if ((ParentForm is CustomControlPanel) 
                && ((CustomControlPanel)ParentForm).HideCursor)
            {
                ((CustomControlPanel)ParentForm).HideCursorCount++;
                Cursor.Hide();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Mirrors OnMouseEnter. It checks HideCursor again on the way out, so the matching
            // show and decrement happen only if the flag is still set when the mouse leaves.
            if ((ParentForm is CustomControlPanel)
                && ((CustomControlPanel)ParentForm).HideCursor)
            {
                ((CustomControlPanel)ParentForm).HideCursorCount--;
                Cursor.Show();
            }
        }
		      
      
        private void ControlHelp(Object sender, EventArgs e)
        {
            // Opens the Panel_Link topic in the compiled help file, using the application's help
            // namespace as the help URL.
            System.Windows.Forms.Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace,
                "SA_Help.chm::/Panel_Link.htm");
        }


        protected void DisplayCustomPanel(FormId formId)
        {
            // Any exception, including one from a missing display service, is logged with its
            // message instead of propagated, so a click never throws out of the event handler.
            try
            {
                IDisplayPanel   iDisplayPanel;
                iDisplayPanel = TeltaNexApplication.IDisplayPanel;
                iDisplayPanel.DisplayPanel(formId); 
            }
            catch( Exception ex )
            {
                TeltaNexLog.Log
                    (
                    (ushort)0,
                    logType.General, 
                    logCategory.Error, 
                    logPriority.None,
                    DateTime.Now,
                    "Custom Control Panel", 
                    ex.Message
                );
            }
        }

		#endregion

		#region Custom panel control methods

		//***********************************************************************
		// Custom panel control helper methods
		//***********************************************************************
		protected FormId GetCustomPanelFormId( string formName )
		{
			// These helpers are thin wrappers over the shared custom panel registry. They are
			// protected so derived controls resolve names and ids the same way.
			return Presets.CustomPanels.PanelIdFromName( formName );
		}
		
		protected string GetCustomPanelName( FormId formId )
		{
			return Presets.CustomPanels.PanelNameFromId( formId );
		}

		protected string[] GetCustomPanelNames()
		{
			return Presets.CustomPanels.GetCustomPanelNames();
		}
		
		#endregion

		#region IXMLSerializable Members
		//***********************************************************************
		// IXMLSerializable interface implementation
		//***********************************************************************
		public virtual void ToXml(XmlTextWriter w)
		{	
			// Only attributes are written directly, onto an element the caller has already opened.
			// The caller also closes it, and FromXml stops at its closing "Control" tag.
			if ( this.Site != null )
				w.WriteAttributeString("Name", this.Site.Name);
			else
				w.WriteAttributeString("Name", this.Name);
			
			w.WriteAttributeString("Type", this.GetType().ToString());
			w.WriteAttributeString("Assembly", PublicKeyModifier.NullifyPublicToken(this.GetType().Assembly.FullName) );
			w.WriteAttributeString("Text", this.Text);
			w.WriteAttributeString("BackColor", Safe.FromColor(this.BackColor));
			w.WriteAttributeString("Location", Safe.FromPoint(this.Location));
			w.WriteAttributeString("Size", Safe.FromSize(this.Size));
			w.WriteAttributeString("TeltaNexLocked", this.TeltaNexLocked.ToString());
			// An unregistered image is registered before writing, and m_ImageInfo is replaced by
			// the librarian's entry. Serializing therefore changes the control's state, and later
			// saves reuse the handle. With no image, no ImageHandle attribute is written.
			if ( m_ImageInfo.Handle != -1 )
				w.WriteAttributeString( "ImageHandle", m_ImageInfo.Handle.ToString());
			else if ( m_ImageInfo.Image != null )
			{
				this.m_ImageInfo = ImageLibrarian.Instance.LookupResource(this.m_ImageInfo.Image, ResType.FILE);
				w.WriteAttributeString( "ImageHandle", m_ImageInfo.Handle.ToString());
			}

			// Complex properties are written after every attribute because an XmlWriter cannot add
			// attributes once a child element has started.
			WriteComplexProperties( w );
			
			// Hashtable enumeration order is not defined, so child elements under
			// ControlProperties may appear in any order. FromXml reads them by name, so the order
			// does not matter.
			Hashtable h = new Hashtable();
			WriteProperties(h);

			w.WriteStartElement("ControlProperties");
			foreach(string key in h.Keys)
			{
				w.WriteElementString(key, (string)h[key]);
			}
			w.WriteEndElement();

		}

		public virtual void CopyFromXml(XmlTextReader r)
		{
			this.FromXml( r );
		}
		
		/// <summary>
		/// Attributes that are missing keep their current values, except TeltaNexLocked, which falls
		/// back to false.
		/// </summary>
		public virtual void FromXml(XmlTextReader r)
		{
			// Text goes through the overridden Text property, not PanelLink, so loading never
			// triggers the placeholder-replacement logic.
			this.Text = Safe.ToString(r.GetAttribute("Text"), this.Text);
			this.BackColor = Safe.ToColor(r.GetAttribute("BackColor"), this.BackColor);
			this.Location = Safe.ToPoint(r.GetAttribute("Location"), this.Location);
			this.Size = Safe.ToSize(r.GetAttribute("Size"), this.Size);
			this.TeltaNexLocked = Safe.ToBool(r.GetAttribute("TeltaNexLocked"), false);
			// ImageHandle is preferred, and BackgroundHandle is read only when ImageHandle is
			// absent. In both cases the stored handle passes through GetForwardingHandle before
			// the lookup, and an unparsable value becomes -1 first.
			if ( r.GetAttribute("ImageHandle") != null )
			{
				int handle = Safe.ToInt(r.GetAttribute("ImageHandle"), -1);
				handle = ImageLibrarian.Instance.GetForwardingHandle( handle);
				this.m_ImageInfo = ImageLibrarian.Instance.LookupResource(handle);
				base.Image = this.m_ImageInfo.Image;
			}
			else if ( r.GetAttribute("BackgroundHandle") != null )
			{
				int handle = Safe.ToInt(r.GetAttribute("BackgroundHandle"), -1);
				handle = ImageLibrarian.Instance.GetForwardingHandle( handle);
				this.m_ImageInfo = ImageLibrarian.Instance.LookupResource(handle);
				base.Image = this.m_ImageInfo.Image;
			}

			Hashtable h = new Hashtable();

			string elementName = "";

			// Reads nodes until the closing "Control" tag. Each element start records its name and
			// the next text node is stored under it, so element text becomes an entry in h. Empty
			// elements are skipped entirely. A name that appears twice makes Hashtable.Add throw.
			while( r.Read() ) 
			{
				if(! r.IsEmptyElement )
				{
					if(r.NodeType == XmlNodeType.Element)
					{
						if(r.Name == "ComplexProperties")
						{
							// The element's Tag attribute is passed to the virtual hook, which
							// this class leaves empty. Any text inside that element is still
							// collected by this loop.
							string strTag = r.GetAttribute("Tag");
							this.ReadComplexProperties(r, strTag);
						}
						else
						{
							elementName = r.Name;
						}
					}
					else if(r.NodeType == XmlNodeType.Text)
					{
						h.Add(elementName, r.Value);
						elementName = "";
					}
					else if(r.NodeType == XmlNodeType.EndElement)
					{
						if(r.Name == "Control")
						{
							break;
						}
					}
				}
			}

			// Properties are applied only after the whole element is read, so ReadProperties sees
			// every collected value at once.
			this.ReadProperties(h);
		}

		public virtual void ReadProperties(Hashtable h)
		{			
			string formIdString = (string)h["FormId"];
			string formName = (string)h["FormName"];
			// "None" is the value WriteProperties writes when there is no link, and it maps back
			// to a null id.
			if( formIdString != "None" )
			{
				this._formId = FormId.FromString(formIdString);
			}
			else
			{
				this._formId = null;
			}

			// Sets the same underline rule as the PanelLink setter, so a loaded control looks the
			// same as one linked by hand.
			if ( this._formId != null )
			{
				LinkBehavior = LinkBehavior.AlwaysUnderline;
			}
			else
			{
				LinkBehavior = LinkBehavior.NeverUnderline;
			}

			this.BorderStyle = (BorderStyle)Safe.ToEnum(typeof(BorderStyle), h["BorderStyle"], this.BorderStyle);
			this.LinkColor = Safe.ToColor(h["LinkColor"], this.LinkColor);
			this.ActiveLinkColor = Safe.ToColor(h["ActiveLinkColor"], this.ActiveLinkColor);
			this.Font = Safe.ToFont(h["Font"], this.Font);
			// TextAlign is preferred. When that key is absent the "Alignment" key is tried, and if
			// neither parses the current alignment is kept.
			if(h["TextAlign"] != null)
			{
				this.TextAlign = (ContentAlignment)Safe.ToEnum(typeof(ContentAlignment), h["TextAlign"], this.TextAlign);
			}
			else
			{
				this.TextAlign = (ContentAlignment)Safe.ToEnum(typeof(ContentAlignment), h["Alignment"], this.TextAlign);
			}
			this.ImageAlign = (ContentAlignment)Safe.ToEnum(typeof(ContentAlignment), h["ImageAlign"], this.ImageAlign);
		}

		public virtual void WriteProperties(Hashtable h)
		{
			// FormName is written next to the id only when a link exists. The keys written here
			// must match those ReadProperties looks up.
			if( this._formId != null )
			{
				h.Add("FormId", this._formId.ToString());
				h.Add("FormName", GetCustomPanelName( this._formId ));
			}
			else
			{
				h.Add("FormId", "None");
			}
            // Adding a key that is already present throws, so a derived class that calls this and
            // then adds one of these keys itself would fail.
            h.Add( "BorderStyle", this.BorderStyle.ToString() );
			h.Add("LinkColor", Safe.FromColor(this.LinkColor));
			h.Add("ActiveLinkColor", Safe.FromColor(this.ActiveLinkColor));
			h.Add("Font", Safe.FromFont(this.Font));
			h.Add("TextAlign", this.TextAlign.ToString());
			h.Add("ImageAlign", this.ImageAlign.ToString());
		}

		/// <summary>
		/// Empty hooks for derived controls. ToXml calls the writer after all attributes, and
		/// FromXml calls the reader when it meets a ComplexProperties element.
		/// </summary>
		public virtual void ReadComplexProperties(XmlTextReader r, string tag)
		{
		}

		public virtual void WriteComplexProperties(XmlTextWriter w)
		{
		}

        public void MarkImages()
        {
            // An unregistered image is registered first, which replaces m_ImageInfo with the
            // librarian's entry. Any valid handle is then marked in ImageLibrarian.
            if (this.m_ImageInfo != null && this.m_ImageInfo.Handle == -1)
            {
                this.m_ImageInfo = ImageLibrarian.Instance.LookupResource(this.m_ImageInfo.Image, ResType.FILE);
            }
            if (this.m_ImageInfo.Handle != -1)
            {
                ImageLibrarian.Instance.MarkItem(this.m_ImageInfo.Handle);
            }
        }

		#endregion

		#region IAlignable<Point> Members

		public int Compare(IAlignable<Point> other, LayoutAxis axis, LayoutOrder order, 
			bool useAnchorPoints)
		{
			// With anchor points, ordering is decided relative to the designer's primary selection
			// through the selection service. Otherwise the two controls' Location points are
			// compared along the requested axis and order.
			if (useAnchorPoints)
			{
				ISelectionService selSvc = this.GetService(typeof(
					ISelectionService)) as ISelectionService;
				return TeltaNexControl.SelectionCompare(selSvc.PrimarySelection,
					this, other, axis, order);
			}
			return TeltaNexControl.PointCompare(this.Location, 
				other.Location, axis, order);
		}

		#endregion

		#region IDrawControl Members

		/// <summary>
		/// The explicit IDrawControl members map directly onto the control's bounds, so setting
		/// them moves or resizes the control.
		/// </summary>
		int IDrawControl.Left
		{
			get
			{
				return this.Left;
			}
			set
			{
				this.Left = value;
			}
		}

		int IDrawControl.Top
		{
			get
			{
				return this.Top;
			}
			set
			{
				this.Top = value;
			}
		}

		int IDrawControl.Width
		{
			get
			{
				return this.Width;
			}
			set
			{
				this.Width = value;
			}
		}

		int IDrawControl.Height
		{
			get
			{
				return this.Height;
			}
			set
			{
				this.Height = value;
			}
		}

		#endregion

		#region IAlignable<Point> Members


		int IAlignable<Point>.Width
		{
			get { return this.Width; }
		}

		int IAlignable<Point>.Height
		{
			get { return this.Height; }
		}

		/// <summary>
		/// A zero origin offset and a size equal to the full width and height make alignment use
		/// the control's outer rectangle, measured from its top-left corner.
		/// </summary>
		Point IAlignable<Point>.AlignmentOriginOffset
		{
			get { return Point.Empty; }
		}

		Point IAlignable<Point>.AlignmentSize
		{
			get { return new Point(this.Width, this.Height); }
		}

		#endregion

	}
}
