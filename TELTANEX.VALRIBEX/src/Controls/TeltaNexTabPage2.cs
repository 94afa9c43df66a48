/*
 * Turns a tab page into a container that paints itself from one cached background bitmap (back
 * color plus an optional library image), saves itself and its child controls to XML and reads them
 * back, and passes container work (attaching, searching, walking, mouse routing, address bumping,
 * image marking) down to its children. Appearance setters set a dirty flag and invalidate both the
 * page and its parent. The bitmap is then rebuilt lazily by DrawFast or PaintTransparentBackground
 * on the next draw. BeginInit/EndInit stop those rebuilds while initialization is in progress.
 * FromXml reads the page's attributes and then consumes the reader up to the closing TabPage
 * element, creating each child. CopyFromXml runs the same path with _copying set, so children get
 * new names.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Controls.Interfaces;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
	[TypeConverter(typeof(PropertiesTypeConverter))]
	[TeltaNexContainer]
	[Designer(typeof(TeltaNexTabPageDesigner))]
	public class TeltaNexTabPage2 : TabPage, IHProContainer, ILiveControl, IXMLSerializableControl, IDrawControl, IDrawFastControl, IHiddenProperties, IControlInfo, ISupportInitialize, IImageInfoItem, IHProRegionButtonParent, IHProAddressBumpable, IAcceptsImportOrPaste
	{
        /// <summary>
        /// Required for design support.
        /// </summary>
        private System.ComponentModel.Container components;


        /// <summary>
        /// Library entry for the background image; a Handle of -1 means the image has no library
        /// handle, and ToXml then writes no BackgroundHandle attribute.
        /// </summary>
        private ImageInfoItem _backgroundInfo = new ImageInfoItem();
        /// <summary>
        /// The image exactly as supplied; it is the source that CreateBackgroundImage draws into
        /// the cached bitmap.
        /// </summary>
        private Image _backgroundImageOrig;
        /// <summary>
        /// Set by every change that alters the cached bitmap (back color, image, layout, size,
        /// parent); DrawFast and PaintTransparentBackground clear it just before calling
        /// CreateBackgroundImage.
        /// </summary>
        private bool _backgroundImageDirty = false;
        /// <summary>
        /// Cached composite of back color and image at the page's client size; this control owns
        /// it, disposes it when a different size is needed, and disposes it in Dispose.
        /// </summary>
        private Image _backgroundImageFixed;
        private Color _tabBackColor;
        /// <summary>
        /// Clip rectangle of the latest OnPaint; DrawFast passes it to the child-drawing helper, so
        /// a call through Draw uses whatever clip the last paint left here.
        /// </summary>
        private Rectangle _paintClipRect;
        /// <summary>
        /// Stored, invalidated on change and written to and read from XML as a point.
        /// </summary>
        private Point _textPadding = new Point(0);
        /// <summary>
        /// -1 means no image; TabImageIndex and ImageIndex both read and write this one field.
        /// </summary>
        private int _imageIndex = -1;
        /// <summary>
        /// True between BeginInit and EndInit; while true, CreateBackgroundImage and
        /// PaintTransparentBackground return without drawing.
        /// </summary>
        private bool _inInitialization = false;
        /// <summary>
        /// True only while CopyFromXml runs; FromXml and DeserializeControl then create unnamed
        /// components and leave child names unset.
        /// </summary>
        private bool _copying = false;
        /// <summary>
        /// Passed by reference to the helper so mouse-move and mouse-leave routing share which
        /// child was last under the pointer.
        /// </summary>
        private TeltaNexControl _lastCtrlUnderRegionControl = null;

		public TeltaNexTabPage2()
		{
			InitializeComponent();
            // Each instance gets a fresh ID; FromXml replaces it with the saved one, so
            // FindChildContainer matches the same string after a reload.
            ParentID = Guid.NewGuid();
			LiveControl = true;
            // UserPaint with AllPaintingInWmPaint puts all drawing in OnPaint, which goes with the
            // empty OnPaintBackground override further down.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            // When created on the control panel, the page gets the same dark palette, font and
            // text that SetNewDefaultProperties applies; otherwise it gets a light grey back and
            // tab color.
            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                BackColor = Color.FromArgb(70, 70, 70);
                TabBackColor = Color.FromArgb(70, 70, 70);
                TabForeColor = Color.WhiteSmoke;
                Font = new Font("Estrangelo Edessa", 9F);
                Text = "TAB";
            }
            else
            {
                BackColor = Color.FromArgb(255, 155, 155, 155);
                TabBackColor = Color.FromArgb(255, 155, 155, 155);
            }
		}

        public TeltaNexTabPage2(System.ComponentModel.IContainer container)
		{
			// Registers with the container before initialization; this constructor always uses the
			// grey palette and never checks CreatingControlOnCCPanel.
			container.Add(this);
			InitializeComponent();
            ParentID = Guid.NewGuid();
			LiveControl = true;
            BackColor = Color.FromArgb(255, 155, 155, 155);
            TabBackColor = Color.FromArgb(255, 155, 155, 155);
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
		}

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                // Children are disposed through the helper before this page releases its own
                // bitmap.
                IHProContainerHelper.DisposeChildren(Controls);
                if (_backgroundInfo != null)
                {
                    _backgroundInfo = null;
                }
                // Only the cached composite is disposed here; _backgroundImageOrig came from a
                // caller or the image library and is left alone.
                if (_backgroundImageFixed != null)
                {
                    _backgroundImageFixed.Dispose();
                }
			}
			base.Dispose(disposing);
		}


		#region Colors

		/// <summary>
		/// The background color
		/// </summary>
		[
		Browsable(true),
		Description("The background color."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance"),
		DisplayName("Background Color"),
		PropertyOrder(10)
		]
		public override Color BackColor
		{
			get	{ return base.BackColor; }

			set	
			{
				base.BackColor = value;
				// The back color is painted into the cached bitmap, so the cache must be rebuilt.
				this._backgroundImageDirty = true;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// The background color of the tab area
		/// </summary>
		[
		DisplayName("Tab Background Color"),
		Category("Appearance"),
		PropertyOrder(20),
		Description("The background color of the tab area.")
		]
		public Color TabBackColor
		{
			get	{ return this._tabBackColor; }

            set
            {
                // The tab color is not part of the cached bitmap, so a repaint is enough and the
                // dirty flag stays as it is.
                this._tabBackColor = value;
                this.InvalidateEx();
            }
		}

		/// <summary>
		/// The foreground color
		/// </summary>
		[
		Category("Appearance"),
		Description("The color of the tab's text."),
		DisplayName("Tab Foreground Color"),
		PropertyOrder(30)
		]
		public Color TabForeColor
		{
			// Reads and writes ForeColor, so ToXml writes the same color under both ForeColor and
			// TabForeColor.
			get	{ return this.ForeColor; }
			set	{ this.ForeColor = value; this.InvalidateEx(); }
		}

		#endregion


		#region Text, Image, Font

		/// <summary>
		/// The header text for this tab
		/// </summary>
		[
		PropertyOrder(40),
		DisplayName("Text"),
		Category("Appearance"),
		Description("The header text for this tab.")
		]
		public override string Text
		{
			get { return base.Text; }

			set
			{
				base.Text = value;
				this.InvalidateEx();
			}
		}
        /// <summary>
        /// Tab's Font
        /// </summary>
        [
        TypeConverter(typeof(TeltaNexFontContverter)),
        Description("The font used for this tab's text."),
        Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor)),
        DisplayName("Font"),
        PropertyOrder(50),
        DefaultValue(typeof(Font), "Microsoft Sans Serif"),
        Category("Appearance")
        ]
		public Font TabFont
		{
			// Reads and writes the inherited Font; FromXml restores the TabFont attribute through
			// Font.
			get	{ return base.Font; }
			set	
			{
				base.Font = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// The background image displayed in the control.
		/// </summary>
		[
		Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof (System.Drawing.Design.UITypeEditor)),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Description("USE ONLY in DevStudio Not in SystemArchitect."),
		Category("Appearance"),
		DisplayName("Background Image"),
		PropertyOrder(60)
		]
		public override Image BackgroundImage
		{
			get	{ return this._backgroundImageOrig; }

			set	
			{
				this._backgroundImageOrig = value;
				// Registers the new image with the image library as a file resource, which gives
				// it the handle that ToXml and MarkImages use.
				this._backgroundInfo =	ImageLibrarian.Instance.LookupResource(_backgroundImageOrig, ResType.FILE);
				this._backgroundImageDirty = true;
				this.InvalidateEx();
			}
		}

        /// <summary>
        /// The background image displayed in the control.
        /// </summary>
        [
        Category("Appearance"),
        DisplayName("Background Image"),
        PropertyOrder(70),
        Description("The image to display in the background."),
        Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(ImageInfoConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(null)
        ]
        public ImageInfoItem BackgroundImageInfo
        {
            get { return this._backgroundInfo; }

            set
            {
                // A null value becomes an empty item, so the reads of Image here and of Handle in
                // ToXml and MarkImages have an object to work with.
                if (value == null)
                {
                    this._backgroundInfo = new ImageInfoItem();
                }
                else
                {
                    this._backgroundInfo = value;
                }

                // Keeps the source image in step with the library item, so the next rebuild draws
                // the new image.
                this._backgroundImageOrig = _backgroundInfo.Image;

                this._backgroundImageDirty = true;

                this.InvalidateEx();
            }
        }

		/// <summary>
		/// Gets or sets the BackgroundImageLayout.
		/// </summary>
		[
		Category("Appearance"),
		PropertyOrder(80),
		Description("The way to draw the background image."),
		DisplayName("Background Image Layout")
		]
		public override ImageLayout BackgroundImageLayout
		{
			get	{ return base.BackgroundImageLayout; }
			
			set	
			{
				base.BackgroundImageLayout = value;
				// The layout decides how the image is drawn into the cached bitmap, so the cache
				// is rebuilt.
				this._backgroundImageDirty = true;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// The amount of white space to add around the text in each TabPage, in pixels. The default is (0, 0).
		/// </summary>
		[
		Description("The amount of space around the text for this tab page."),
		Category("Appearance"),
		DisplayName("Text Padding"),
        PropertyOrder(90)
		]
		public Point TextPadding
		{
			get { return this._textPadding; }
			set
			{
				this._textPadding = value;
				this.InvalidateEx(); 
			}
		}

		/// <summary>
		/// The index of the image in the control's ImageList to display on the tab.
		/// </summary>
		[
		Category("Appearance"),
		DisplayName("Image Index"),
		PropertyOrder(100),
		Description("The index of the image to use from the tab control's ImageList.")
		]
		public int TabImageIndex
		{
			get	{ return this._imageIndex; }

			set	
			{
				this._imageIndex = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Uses the same field as TabImageIndex but does not invalidate, so setting it alone does
		/// not repaint the page.
		/// </summary>
		[Browsable(false)]
		public int ImageIndex
		{
			get	{ return _imageIndex; }
			set { _imageIndex = value; }
		}


		#endregion


        /// <summary>
        /// Sets this control's properties when newly-created
        /// </summary>
        public void SetNewDefaultProperties()
        {
            // Same dark palette, font and text as the panel-creation branch of the parameterless
            // constructor.
            BackColor = Color.FromArgb(70, 70, 70);
            TabBackColor = Color.FromArgb(70, 70, 70);
            TabForeColor = Color.WhiteSmoke;
            Font = new Font("Estrangelo Edessa", 9F);
            Text = "TAB";
        }
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // A new parent can change what the page composites against, so the cached bitmap is
            // rebuilt on the next draw.
            _backgroundImageDirty = true;
            IDesignerHost host = Container as IDesignerHost;
            if (host != null)
            {
                IDesigner designer = host.GetDesigner(this);
                if (designer != null)
                {
                    // The verb list is searched by text first, so reparenting several times adds
                    // only one Help verb to the designer.
                    bool found = false;
                    foreach (DesignerVerb verb in designer.Verbs)
                    {
                        if (verb.Text == "Help")
                        {
                            found = true; break;
                        }
                    }
                    if (!found)
                    {
                        designer.Verbs.Add(new DesignerVerb("Help", new EventHandler(ControlHelp)));
                    }
                }
            }
        }

        private void ControlHelp(object sender, EventArgs e)
        {
            // Opens the tab panel topic inside the compiled help file under the application's help
            // namespace.
            Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Tab_Panel.htm");
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The cached bitmap's size no longer matches, so the next rebuild allocates a new
            // bitmap of the new size.
            _backgroundImageDirty = true;
        }

		#region IHProContainer

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid ParentID
		{
			get;
			private set;
		}

		/// <summary>
		/// Nested containers recurse through their own AttachControls, IHProSVControl children
		/// attach directly, and any other child is ignored.
		/// </summary>
		public void AttachControls(TELTANEX.VALRIBEX.Storage.Object obj)
		{
			foreach (Control c in Controls)
			{
				if (c is IHProContainer)
				{
					IHProContainer container = (IHProContainer)c;
					container.AttachControls(obj);
				}
				else if (c is IHProSVControl)
				{
					IHProSVControl walker = (IHProSVControl)c;
					walker.Attach(obj);
				}
			}
		}

        /// <summary>
        /// Finds the child control.
        /// </summary>
        /// <param name="name">The name.</param>
		public Control FindChildControl(string name)
		{
			// Depth-first and in Controls order: the site name is checked before Name, and a child
			// that matches is returned before its own children are searched.
			foreach (Control ctrl in this.Controls)
			{
                if (ctrl.Site != null && ctrl.Site.Name == name)
                {
                    return ctrl;
                }
                else if (ctrl.Name == name)
                {
                    return ctrl;
                }
				if (ctrl is IHProContainer)
				{
					IHProContainer container = (IHProContainer)ctrl;
					Control foundCtrl = container.FindChildControl(name);
					if (foundCtrl != null)
					{
						return foundCtrl;
					}
				}
                
			}

			return null;
		}

        /// <summary>
        /// Finds the child container.
        /// </summary>
        /// <param name="parentID">The parent ID.</param>
        public IHProContainer FindChildContainer(string parentID)
        {
            // Only container children are compared, by the string form of their ParentID, and the
            // page itself is never matched; a null parentID throws as soon as a container child is
            // reached.
            foreach (Control ctrl in this.Controls)
            {
                if(ctrl is IHProContainer)
                {
                    IHProContainer container = (IHProContainer)ctrl;
                    if(parentID.Equals(container.ParentID.ToString()))
                    {
                        return container;
                    }
                    else
                    {
                        container = container.FindChildContainer(parentID);
                        if (container != null)
                        {
                            return container;
                        }
                    }
                }
            }

            return null;
        }

		/// <summary>
		/// A child calls this to fill bitmap b with the part of the page behind it, so the child
		/// can draw as if it were transparent.
		/// </summary>
		public void PaintTransparentBackground(Control c, Bitmap b)
		{
            if (_inInitialization)
			{
				return;
			}

			int cindex = Controls.IndexOf(c);
            // -1 means c is not a direct child; b is left as it is.
            if (cindex == -1)
            {
                return;
            }

			// Rebuilds the cache if it is dirty before copying from it, so a child never copies a
			// stale background.
			if (_backgroundImageDirty)
			{
				_backgroundImageDirty = false;
				CreateBackgroundImage(_backgroundImageOrig);
			}

			Graphics g = Graphics.FromImage(b);


			if (this._backgroundImageFixed != null)
			{
				Rectangle src = new Rectangle(0, 0, b.Width, b.Height);
				Rectangle dest = new Rectangle(c.Left, c.Top, b.Width, b.Height);
				// DrawImage takes the destination rectangle first, so the area of the cache at the
				// child's position is copied to b's origin; for a child at (40,20) with a 100x30
				// bitmap, cache pixels 40–139 by 20–49 fill b.
				g.DrawImage(_backgroundImageFixed, src, dest, GraphicsUnit.Pixel);
			}

			// Overlapping siblings are drawn into b only when the panel preferences enable control
			// transparency; cindex lets the helper tell which siblings relate to c.
			if (TeltaNexApplication.Preferences != null && ((ICustomControlPanelPreferences)TeltaNexApplication.Preferences).EnableControlTransparency)
            {
                IHProContainerHelper.DrawChildControlsDesignTime(g, c, cindex, Controls);
			}

            g.Dispose();
		}

		/// <summary>
		/// Called by a parent container when its own background changes (this page does the same
		/// for its children in CreateBackgroundImage).
		/// </summary>
		public void CreateBackgroundImage_Reset()
		{
			_backgroundImageDirty = true;
            InvalidateEx();
		}

        public void WalkForm(FormWalkerCallback cb, object args)
        {
            IHProContainerHelper.WalkForm(Controls, cb, args);
        }

		public void UpdateOverlayingControls(Control c)
		{
            IHProContainerHelper.UpdateOverlayingControls(Controls, c);
		}
		#endregion


		#region ILiveControl

		/// <summary>
		/// Whether this control is enabled while the system is running
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool LiveControl
		{
			get; set;
		}


		#endregion


		#region IXMLSerialzableControl

		/// <summary>
		/// Writes a TabPage element whose attribute names match what FromXml and
		/// ReadImageAttributes read, followed by a Controls element holding one Control element per
		/// saved child.
		/// </summary>
		public void ToXml(XmlTextWriter w)
		{
			w.WriteStartElement("TabPage");

			w.WriteAttributeString("Name", this.CtrlName);
			w.WriteAttributeString("Type", this.GetType().ToString());
			// The assembly name is written with its public key token nulled by PublicKeyModifier.
			w.WriteAttributeString("Assembly", PublicKeyModifier.NullifyPublicToken(this.GetType().Assembly.FullName));

			w.WriteAttributeString("Text", this.Text);
			w.WriteAttributeString("BackColor", Safe.FromColor(this.BackColor));
			w.WriteAttributeString("ForeColor", Safe.FromColor(this.ForeColor));
			w.WriteAttributeString("BorderStyle", this.BorderStyle.ToString());
			w.WriteAttributeString("ImageIndex", this.TabImageIndex.ToString());

			w.WriteAttributeString("TabBackColor", Safe.FromColor(this.TabBackColor));
			w.WriteAttributeString("TabForeColor", Safe.FromColor(this.TabForeColor));
			w.WriteAttributeString("TabFont", Safe.FromFont(this.TabFont));
			w.WriteAttributeString("TextPadding", Safe.FromPoint(this.TextPadding));
			w.WriteAttributeString("ParentID", this.ParentID.ToString());

			// With no library handle the attribute is left out; ReadImageAttributes then keeps the
			// current background.
			if (this._backgroundInfo.Handle != -1)
			{
				w.WriteAttributeString("BackgroundHandle", this._backgroundInfo.Handle.ToString());
			}

			w.WriteAttributeString("BackgroundImageLayout", this.BackgroundImageLayout.ToString());

			w.WriteStartElement("Controls");

			this.SerializeControls(w);

			w.WriteEndElement();

			w.WriteEndElement();
		}

		/// <summary>
		/// Expects the reader on the TabPage start element, since attributes are read before any
		/// Read call; each Safe conversion receives the current value as its fallback.
		/// </summary>
		public void FromXml(XmlTextReader r)
		{
			this.Text = r.GetAttribute("Text");
			this.BackColor = Safe.ToColor(r.GetAttribute("BackColor"), this.BackColor);
			this.ForeColor = Safe.ToColor(r.GetAttribute("ForeColor"), this.ForeColor);
			this.BorderStyle = (BorderStyle)Safe.ToEnum(typeof (BorderStyle), r.GetAttribute("BorderStyle"), this.BorderStyle);
			this.TabImageIndex = Safe.ToInt(r.GetAttribute("ImageIndex"), this.TabImageIndex);

			this.TabBackColor = Safe.ToColor(r.GetAttribute("TabBackColor"), this.TabBackColor);
			this.TabForeColor = Safe.ToColor(r.GetAttribute("TabForeColor"), this.TabForeColor);
			this.Font = Safe.ToFont(r.GetAttribute("TabFont"), this.Font);
			this.TextPadding = Safe.ToPoint(r.GetAttribute("TextPadding"), this.TextPadding);
			// Restoring the saved ID keeps lookups that use it pointing at this page after a
			// reload.
			this.ParentID = Safe.ToGuid(r.GetAttribute("ParentID"), this.ParentID);

			this.ReadImageAttributes(r);

			// Reads forward until the closing TabPage; the Controls wrapper element is not named
			// Control and is passed over, and empty elements are skipped, so an empty Control
			// element creates nothing.
			while (r.Read())
			{
				if (r.NodeType == XmlNodeType.Element)
				{
					if (r.IsEmptyElement)
					{
						continue;
					}
					if (r.Name == "Control")
					{
						// create control type
						string typeName = r.GetAttribute("Type");
						string assemblyName = r.GetAttribute("Assembly");
						string controlName = r.GetAttribute("Name");
						// The factory builds the child from its type and assembly names; under a
						// designer host it is replaced by a host-created component of the same
						// type, unnamed when copying so the host assigns the name.
						Control ctrl = SerializationControlFactory.CreateControl(typeName, assemblyName);

						IDesignerHost host = this.Container as IDesignerHost;
						if (host != null)
						{
							Type t = ctrl.GetType();
							if (this._copying)
							{
								ctrl = host.CreateComponent(t) as Control;
							}
							else
							{
								ctrl = host.CreateComponent(t, controlName) as Control;
							}
						}

						ILiveControl lctrl = ctrl as ILiveControl;
						if (lctrl != null)
						{
							// Each child takes this page's live setting.
							lctrl.LiveControl = this.LiveControl;
						}

						// read instance data including complex IXMLSerializableControl types
						IHProSVControl isv = ctrl as IHProSVControl;
						IHProContainer isc = ctrl as IHProContainer;
						IXMLSerializableControl ixmlc = ctrl as IXMLSerializableControl;

						// Value controls are deserialized and then attached, containers are
						// deserialized (calling their own FromXml or CopyFromXml), and other
						// serializable controls read themselves with FromXml regardless of copy
						// mode.
						if (isv != null)
						{
							this.DeserializeControl(ctrl, r, controlName);
							isv.Attach();
						}
						else if (isc != null)
						{
							this.DeserializeControl(ctrl, r, controlName);
						}
						else if (ixmlc != null)
						{
							ixmlc.FromXml(r);
						}

						IControlInfo ici = ctrl as IControlInfo;
						// When copying, the saved name is not reused, so the child keeps the name
						// it was created with.
						if (!this._copying && ici != null)
						{
							ici.CtrlName = controlName;
						}

						// The child is added only after its data has been read.
						this.Controls.Add(ctrl);
						ctrl.Show();
					}
				}

				// Returning here leaves the reader on the page's end tag; if the stream ends
				// first, the loop ends without reaching it.
				if (r.NodeType == XmlNodeType.EndElement && r.Name == "TabPage")
				{
					// we've reached the end of the TabPage element so we're done.
					return;
				}
			}
		}

		/// <summary>
		/// Copy the element from a Tab Panel instance
		/// </summary>
		public void CopyFromXml(XmlTextReader r)
		{
			// The flag is set around FromXml so every nested child follows the copy path;
			// afterwards CtrlName = Name copies this page's Name to its site.
			this._copying = true;
			FromXml(r);
			this._copying = false;
			CtrlName = this.Name;
		}

		/// <summary>
		/// Only children implementing IXMLSerializableControl are saved; ISupportConvertCustom lets
		/// a child be skipped, or saved as whatever its conversion delegate returns.
		/// </summary>
		private void SerializeControls(XmlTextWriter w)
		{
            foreach (Control c in Controls)
            {
                IXMLSerializableControl isc = c as IXMLSerializableControl;
                if (isc != null)
                {
                    ISupportConvertCustom iscc = c as ISupportConvertCustom;
                    if (iscc != null)
                    {
                        if (iscc.ConvertToCustomAction == ControlConvertCustom.Skip)
                        {
                            continue;
                        }
                        else if (iscc.ConvertToCustomAction == ControlConvertCustom.Custom)
                        {
                            if (iscc.ConvertToCustomDelegate == null)
                            {
                                // With no conversion delegate, a warning is logged and the child
                                // is left out of the output.
                                TeltaNexLog.Log(0, logType.Information, logCategory.Warning, logPriority.urgent, DateTime.Now, "Convert To Custom", "The Convert To Custom delegate was not provided by the dll.");
                                continue;
                            }
                            // The converted control's XML is written in place of the original
                            // child.
                            isc = iscc.ConvertToCustomDelegate(c) as IXMLSerializableControl;
                        }
                    }
                    w.WriteStartElement("Control");
                    isc.ToXml(w);
                    w.WriteEndElement();
                }
            }
		}

		/// <summary>
		/// Copy mode picks CopyFromXml so nested containers also copy; otherwise FromXml.
		/// </summary>
		private void DeserializeControl(Control ctrl, XmlTextReader r, string ctrlName)
		{
			IXMLSerializableControl nctrl = ctrl as IXMLSerializableControl;
			if (nctrl != null)
			{
				if (this._copying)
				{
					nctrl.CopyFromXml(r);
				}
				else
				{
					nctrl.FromXml(r);
				}
			}

			IControlInfo ici = ctrl as IControlInfo;
			if (!this._copying && ici != null)
			{
				ici.CtrlName = ctrlName;
			}
		}

		private void ReadImageAttributes(XmlTextReader r)
		{
			// When the attribute is missing, the current background is kept; only the layout below
			// is always read.
			if (r.GetAttribute("BackgroundHandle") != null)
			{
				// A non-numeric handle falls back to -1 before forwarding.
				int newhandle = Safe.ToInt(r.GetAttribute("BackgroundHandle"), -1);
				// The saved handle is passed through the library's forwarding map, and the
				// resulting handle is looked up.
				newhandle = ImageLibrarian.Instance.GetForwardingHandle(newhandle);
				this._backgroundInfo = ImageLibrarian.Instance.LookupResource(newhandle);

				if (this._backgroundInfo == null)
				{
					// A handle with no library entry shows a message and leaves the page with an
					// empty image item.
					MessageBox.Show("An image associated with this control has been lost and will have to be reset.");
					this._backgroundInfo = new ImageInfoItem();
				}

				this._backgroundImageOrig = _backgroundInfo.Image;
			}

			// Defaults to None when missing; the setter also marks the cache dirty.
			this.BackgroundImageLayout = (ImageLayout)Safe.ToEnum(typeof (ImageLayout), r.GetAttribute("BackgroundImageLayout"), ImageLayout.None);
		}

		public void WriteProperties(Hashtable h)
		{
			// Hashtable.Add throws if the table already has a Version key.
			h.Add("Version", this.Version.ToString());
		}

		public void ReadProperties(Hashtable h)
		{
		}

		public void WriteComplexProperties(XmlTextWriter w)
		{
		}

		public void ReadComplexProperties(XmlTextReader r, string tag)
		{
		}

		#endregion


		#region IDrawControl Members

		/// <summary>
		/// Renders into a temporary premultiplied bitmap at the page's size and copies it out
		/// unscaled, so g receives one finished image.
		/// </summary>
		public void Draw(Graphics g)
		{
            Bitmap bitmap = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			Graphics g2 = Graphics.FromImage(bitmap);
			DrawFast(g2);

			g.DrawImageUnscaled(bitmap, 0, 0, this.Width, this.Height);

			g2.Dispose();
			bitmap.Dispose();
		}

        /// <summary>
        /// Rebuilds the cache if dirty, draws it at the client rectangle, and outside design mode
        /// also draws the children through the helper, limited by the last paint clip.
        /// </summary>
        public void DrawFast(Graphics gr)
        {
            if (_backgroundImageDirty)
            {
                _backgroundImageDirty = false;
                CreateBackgroundImage(_backgroundImageOrig);
            }
 
            if (_backgroundImageFixed != null)
            {
                gr.DrawImageUnscaled(_backgroundImageFixed, this.ClientRectangle);
            }

            if (!DesignMode)
            {
                IHProContainerHelper.DrawChildControls(gr, _paintClipRect, Controls);
            }
        }
        #endregion


		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint(pevent);

			// Stored before DrawFast, because DrawFast reads the clip from this field rather than
			// from its arguments.
			_paintClipRect = pevent.ClipRectangle;

			this.DrawFast(pevent.Graphics);
		}

	
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public Rectangle ControlRectangle
		{
			get
			{
				return new Rectangle(Left, Top, Width, Height);
			}
		}

		public void InvalidateEx()
		{
			// The parent is invalidated as well, so a parent that draws this page's area also
			// repaints.
			this.Invalidate();
			if (this.Parent != null)
			{
				this.Parent.Invalidate();
			}
		}

        /// <summary>
        /// Builds the cached composite: back color (unless Transparent) and then the image laid out
        /// per BackgroundImageLayout, at the current client size.
        /// </summary>
        private void CreateBackgroundImage(Image img)
        {
            if (_inInitialization)
            {
                return;
            }

            // At zero width or height no bitmap can be made; base.BackgroundImage is cleared and
            // the existing cache is left as it is.
            if (this.Height == 0 || this.Width == 0)
            {
                base.BackgroundImage = null;
                return;
            }
            Bitmap b;
            // The existing bitmap is reused when the size still matches, avoiding a new allocation
            // on every colour or image change; otherwise a fresh bitmap of the current size
            // replaces it, and the old one is disposed.
            if (this._backgroundImageFixed != null && _backgroundImageFixed.Height == this.Height && _backgroundImageFixed.Width == this.Width)
            {
                b = (Bitmap)_backgroundImageFixed;
            }
            else
            {
                if (this._backgroundImageFixed != null)
                {
                    this._backgroundImageFixed.Dispose();
                }
                b = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            }

            Graphics g = Graphics.FromImage(b);

			if (this.BackColor != Color.Transparent)
			{
				SolidBrush br = new SolidBrush(this.BackColor);
				g.FillRectangle(br, ClientRectangle);
			}

            if (img != null)
            {
                IHProContainerHelper.DrawBackgroundImageIntoGraphic(g, img, this.BackgroundImageLayout, this.ClientRectangle);
            }
            // The cache is stored before the children are reset, so their rebuilds copy from the
            // new background.
            this._backgroundImageFixed = b;
            g.Dispose();

			foreach (Control c in this.Controls)
			{
				// Child containers are told to rebuild, since their backgrounds are copied from
				// this one.
				IHProContainer container = c as IHProContainer;
				if (container != null)
				{
					container.CreateBackgroundImage_Reset();
				}
			}
		}

		/// <summary>
		/// Left empty because the background comes from the cached bitmap drawn in OnPaint; default
		/// erasing would overdraw it.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

        /// <summary>
        /// A new list is built on every read; IsHiddenProperty searches only this list, not the
        /// factory or dynamic lists.
        /// </summary>
        public ArrayList HiddenProperties
        {
            get
            {
                return new ArrayList()
                {
                    "AccessibleDescription",
                    "AccessibleName",
                    "AccessibleRole",
                    "ImageIndex",
                    "TabImageIndex",
                    "ImageKey",
                    "ImeMode",
                    "Cursor",
                    "Enabled",
                    "Font",
                    "ForeColor",
                    "RightToLeft",
                    "AllowDrop",
                    "CausesValidation",
                    "DataBindings",
                    "Tag",
                    "AutoScroll",
                    "AutoScrollMargin",
                    "AutoScrollMinSize",
                    "Margin",
                    "Padding",
                    "UseWaitCursor",
                    "ContextMenuStrip",
                    "Tab",
                    "ToolTipText",
                    "UseVisualStyleBackColor",
                    "HiddenProperties",
                    "FactoryHiddenProperties",
                    "DynamicHiddenProperties"
                };
            }
        }

        public ArrayList FactoryHiddenProperties
        {
            get
            {
                return new ArrayList()
                {
                    "DrawGrid",
                    "SnapToGrid",
                    "GridSize",
                    "HiddenProperties",
                    "FactoryHiddenProperties",
                    "BackgroundImageInfo"
                };
            }
        }

        public ArrayList DynamicHiddenProperties
        {
            get
            {
                ArrayList pl = new ArrayList();
                return pl;
            }
        }

        public virtual bool IsHiddenProperty(string propertyName)
        {
            foreach (string property in HiddenProperties)
            {
                if (property == propertyName)
                {
                    return true;
                }
            }

            return false;
        }

		#region IControlInfo

		/// <summary>
		/// Redeclared with new only to attach Browsable(false); both accessors pass straight to the
		/// base.
		/// </summary>
		[Category("Layout"), Browsable(false)]
		public new Size Size
		{
			set { base.Size = value; }
			get { return base.Size; }
		}

		[Browsable(false), Category("Layout")]
		public new Point Location
		{
			set { base.Location = value; }
			get { return base.Location; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public string HappyClassName
		{ 
			get { return "Tab Page"; } 
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public string CtrlType
		{ 
			get 
			{
				string s = this.GetType().ToString();
				// Keeps only the text after the last dot of the full type name, e.g.
				// "TeltaNexTabPage2".
				string[] names = s.Split(new char[] { '.' });
				if (names.Length > 0)
				{
					return names[names.Length - 1];
				}
				return string.Empty;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public string CtrlName
		{
			// The site name wins when sited; the setter updates both the site name and Name, so
			// the two stay equal.
			get 
			{
				if (this.Site != null)
				{
					return this.Site.Name;
				}
				return this.Name;
			}
			set 
			{
				if (this.Site != null)
				{
					this.Site.Name = value;
				}
				this.Name = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public double Version
		{
			get
			{
				return 1.0;
			}
		}

		#endregion


		#region ISupportInitialize Members

		/// <summary>
		/// Marks the start of batch initialization; background building is suspended until EndInit.
		/// </summary>
		public void BeginInit()
		{
			this._inInitialization = true;
		}

		public void EndInit()
		{
			this._inInitialization = false;
		}

		#endregion


		#region IImageInfoItem Members

		/// <summary>
		/// Registers a background image that has no handle yet, marks the handle in the library,
		/// then asks children to do the same.
		/// </summary>
		public void MarkImages()
		{
			if (_backgroundImageOrig != null && this._backgroundInfo.Handle == -1)
			{
				this._backgroundInfo = ImageLibrarian.Instance.LookupResource(this._backgroundImageOrig, ResType.FILE);
			}

			if (this._backgroundInfo.Handle != -1)
			{
				ImageLibrarian.Instance.MarkItem(this._backgroundInfo.Handle);
			}

			// Every child that implements IImageInfoItem marks its images; other children are
			// skipped.
			foreach (Control c in this.Controls)
			{
				IImageInfoItem imageItem = c as IImageInfoItem;
				if (imageItem != null)
				{
					imageItem.MarkImages();
				}
			}
		}

		#endregion


        #region IHProRegionButtonParent Members

        /// <summary>
        /// The helper dispatches the event over this page's children.
        /// </summary>
        public void RouteMouseEvent(IHProRegionButton sender, MouseEventArgs e, RoutedMouseEvent eventType)
        {
            IHProContainerHelper.RouteMouseEvent(Controls, sender, e, eventType);
        }

        public void RouteMouseMove(IHProRegionButton sender, MouseEventArgs e)
        {
            // The shared field lets RouteMouseLeave know which child last received a routed move.
            IHProContainerHelper.RouteMouseMove(Controls, sender, e, ref _lastCtrlUnderRegionControl);
        }

        public void RouteMouseLeave(EventArgs e)
        {
            IHProContainerHelper.RouteMouseLeave(e, ref _lastCtrlUnderRegionControl);
        }

        #endregion


        #region IHProAddressBumpable Members

        /// <summary>
        /// The page has no address of its own; each bumpable child receives the same amount and
        /// type.
        /// </summary>
        public virtual void BumpAddress(int bumpAmount, BumpType type)
        {
            foreach (Control c in Controls)
            {
                IHProAddressBumpable bumpable = c as IHProAddressBumpable;
                if (bumpable != null)
                {
                    bumpable.BumpAddress(bumpAmount, type);
                }
            }
        }

        #endregion


        /// <summary>
        /// Explicit interface members map straight onto the inherited Controls, Left, Top, Width
        /// and Height.
        /// </summary>
        Control.ControlCollection IHProContainer.Controls
        {
            get { return Controls; }
        }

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

    }	
}
