/*
 * A Windows Forms window that hosts a user-built panel of controls, edited through a property grid
 * and saved through the storage layer. It can start blank, copy the look and child controls of any
 * TeltaNexFormBase, or duplicate another CustomControlPanel. Most appearance and window-style
 * setters set TeltaNexStorage.IsDirty, and many inherited members are re-declared with
 * Browsable(false) to hide them from the grid. Settings go out and back through
 * ReadProperties/WriteProperties hashtables and an XML string wrapped in a Panels element. At run
 * time it can hide the mouse cursor, keeping its own count of hides so every hide can be matched
 * by a show, and it discards mouse-wheel messages.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls.Interfaces;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Summary description for CustomControlPanel.
    /// </summary>
    public class CustomControlPanel : TeltaNexControlForm, IHProRegionButtonParent, IAcceptsImportOrPaste, IHiddenProperties, IDoPanelPresets
    {
        #region TeltaNexFormBase constructors

        #region Private Variables

        /// <summary>
        /// Backing value for HideCursor; OnMouseEnter only hides the cursor while this is true, and
        /// ShowMouseCursor only restores it while this is true.
        /// </summary>
        private bool hideCursor = false;
        /// <summary>
        /// How many Cursor.Hide calls this panel has made and not yet matched with Cursor.Show.
        /// OnMouseEnter raises it, and ShowMouseCursor or Alt+F4 lowers it. Windows keeps its own
        /// show/hide counter, so the two must stay in step or the pointer stays hidden.
        /// </summary>
        private int hideCursorCount = 0;

        public bool GroupingWizardGenerated = false;
        public bool IsDestroying = false;

        public bool _PanelChanged = false;
        public bool PanelImageUpdate = false;

        /// <summary>
        /// Size re-applied in OnLoad. InitializeCustomControlPanel sets it to the 600x450 it gives
        /// the form.
        /// </summary>
        public System.Drawing.Size loadSize = new Size();
        /// <summary>
        /// Screen position used by OnLoad when StartPosition is Manual. The StartLocation setter
        /// only stores points that fall inside the primary screen.
        /// </summary>
        public System.Drawing.Point startLoc = new Point();
        public PanelStartBehavior startBehavior = PanelStartBehavior.WindowsDefaultLocation;

        /// <summary>
        /// Shared by every panel and loaded once from the class resources by the first panel built;
        /// ClearStaticResources drops it so the next panel reloads it.
        /// </summary>
        private static Image _defaultBackgroundImage;
        private static ImageInfoItem _defaultImageInfo;

        private bool _isRunningActive = false;
        /// <summary>
        /// 522 is the Windows mouse-wheel message number (0x020A), compared against in WndProc.
        /// </summary>
        public static int WM_MOUSEWHEEL = 522;

        /// <summary>
        /// Remembered across RouteMouseMove and RouteMouseLeave calls; both pass it by ref, so the
        /// helper can see which control the pointer was last over.
        /// </summary>
        TeltaNexControl _lastCtrlUnderRegionControl = null;
        #endregion

        // Most general constructor.
        public CustomControlPanel()
        {
            // Sets up designer defaults, the shared background image, the 600x450 size and the
            // help handler.
            InitializeCustomControlPanel();
        }

        // Constructor for inputting TeltaNexFormBase
        public CustomControlPanel(TeltaNexFormBase formBase)
        {
            // The copy runs before InitializeCustomControlPanel here, so that method's settings
            // win. These are the designer Text, MaximizeBox and Icon, BackColor and background
            // image, 600x450 size and default start behaviour, and they replace the copied values.
            CopyTeltaNexFormBase(formBase);
            InitializeCustomControlPanel();
        }

        /// <summary>
        /// Copy Constructor for the CCP. Used when the copy command is called.
        /// </summary>
        /// <param name="inPanel"></param>
        public CustomControlPanel(CustomControlPanel inPanel)
        {
            // Defaults are applied first here, so the copied values and the fields below overwrite
            // them, the reverse of the TeltaNexFormBase constructor.
            InitializeCustomControlPanel();
            CopyTeltaNexFormBase(inPanel);
            hideCursor = inPanel.hideCursor;
            hideCursorCount = inPanel.hideCursorCount;
            GroupingWizardGenerated = inPanel.GroupingWizardGenerated;
            _PanelChanged = inPanel._PanelChanged;
            PanelImageUpdate = inPanel.PanelImageUpdate;
            loadSize = inPanel.loadSize;
            startLoc = inPanel.startLoc;
            // Set through the property, not the field, so StartPosition also follows. It overrides
            // the WindowsDefaultLocation that CopyTeltaNexFormBase just set.
            StartBehavior = inPanel.startBehavior;
            PanelPresets = inPanel.PanelPresets;
            _hasSystemFunctions = inPanel._hasSystemFunctions;

            FormId = inPanel.FormId;
            Name = inPanel.Name;
        }

        private void InitializeCustomControlPanel()
        {
            InitializeComponent();
            // Only the first panel created, or the first after ClearStaticResources, loads the
            // resource. Later panels reuse the static image and its ImageInfoItem.
            if (_defaultBackgroundImage == null)
            {
                System.ComponentModel.ComponentResourceManager resources = new
                    System.ComponentModel.ComponentResourceManager(typeof(CustomControlPanel));
                _defaultBackgroundImage = (Image)(resources.GetObject("$this.BackgroundImage"));
                _defaultImageInfo = ImageLibrarian.Instance.LookupResource("$CustomControlPanel:BackgroundImage", _defaultBackgroundImage, ResType.SPECIAL);
                _defaultImageInfo.Image = _defaultBackgroundImage;
            }
            // A static flag on TeltaNexControl chooses the scheme. When set, the panel gets a dark
            // grey back colour, a specific font and light text, and no background image. Otherwise
            // it gets mid-grey with the shared default image.
            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                BackColor = Color.FromArgb(40, 40, 40);
                Font = new System.Drawing.Font("Estrangelo Edessa", 9f);
                ForeColor = Color.WhiteSmoke;
            }
            else
            {
                BackColor = Color.FromArgb(155, 155, 155);
                SetBackgroundImage(_defaultImageInfo);
            }
            // This replaces the ClientSize from InitializeComponent. loadSize captures it so
            // OnLoad restores this size even if something resizes the form before it loads.
            Size = new System.Drawing.Size(600, 450);
            loadSize = Size;
            startLoc = new System.Drawing.Point(0, 0);
            startBehavior = PanelStartBehavior.WindowsDefaultLocation;
            // Goes through the property setter, so it also sets IsRecyclePoint, forces a frame
            // refresh and marks storage dirty.
            SupportWindowRecycling = true;
            AutoScaleMode = AutoScaleMode.None;
            HelpRequested += new System.Windows.Forms.HelpEventHandler(this.CustomControlPanel_HelpRequested);
        }

        /// <summary>
        /// Runs once per application domain, before the first use of the type. If the category
        /// registry is still null at that moment, the four categories are never registered by this
        /// class.
        /// </summary>
        static CustomControlPanel()
        {
            TELTANEX.VALRIBEX.TeltaNexApp.IPropertyCategoryRegistry categoryRegistry = TeltaNexApplication.IPropertyCategoryRegistry;
            if (categoryRegistry != null)
            {
                categoryRegistry.RegisterCategory("Appearance", 500);
                categoryRegistry.RegisterCategory("Design", 510);
                categoryRegistry.RegisterCategory("Layout", WM_MBUTTONUP);
                categoryRegistry.RegisterCategory("Window Style", 600);
            }
        }

        /// <summary>
        /// Copies form-level appearance, scrolling and size settings from formBase, then rebuilds
        /// its child controls as new instances on this panel. FormBorderStyle, Size and
        /// StartBehavior take this class's defaults rather than formBase's values.
        /// </summary>
        private void CopyTeltaNexFormBase(TeltaNexFormBase formBase)
        {
            BackColor = formBase.BackColor;
            BackgroundImage = formBase.BackgroundImage;
            BackgroundImageLayout = formBase.BackgroundImageLayout;
            Font = formBase.Font;
            ForeColor = formBase.ForeColor;
            FormBorderStyle = DefaultBorderStyle;

            MaximizeBox = formBase.MaximizeBox;
            MinimizeBox = formBase.MinimizeBox;
            Opacity = formBase.Opacity;
            ShowIcon = formBase.ShowIcon;
            Size = DefaultFormSize;
            SizeGripStyle = formBase.SizeGripStyle;
            StartBehavior = PanelStartBehavior.WindowsDefaultLocation;
            Text = formBase.Text;
            AutoScroll = formBase.AutoScroll;
            AutoScaleMode = formBase.AutoScaleMode;
            VScroll = formBase.VerticalScroll.Visible;
            HScroll = formBase.HorizontalScroll.Visible;
            AutoScrollMinSize = formBase.AutoScrollMinSize;
            AutoScrollMargin = formBase.AutoScrollMargin;

            AutoSize = formBase.AutoSize;
            AutoScrollPosition = formBase.AutoScrollPosition;

            // Uses RestoreBounds so a maximised or minimised source gives its normal width and
            // height. The location is pinned to 0,0.
            SetBounds(0, 0, formBase.RestoreBounds.Width, formBase.RestoreBounds.Height);

            MaximumSize = formBase.MaximumSize;
            MinimumSize = formBase.MinimumSize;
            MaximizedBounds = new Rectangle(new Point(0, 0), formBase.MaximumSize);

            //Vertical Scroll
            VerticalScroll.Enabled = formBase.VerticalScroll.Enabled;
            VerticalScroll.LargeChange = formBase.VerticalScroll.LargeChange;
            VerticalScroll.Maximum = formBase.VerticalScroll.Maximum;
            VerticalScroll.Minimum = formBase.VerticalScroll.Minimum;
            VerticalScroll.SmallChange = formBase.VerticalScroll.SmallChange;
            VerticalScroll.Visible = formBase.VerticalScroll.Visible;

            //Horizontal Scroll
            HorizontalScroll.Enabled = formBase.HorizontalScroll.Enabled;
            HorizontalScroll.LargeChange = formBase.HorizontalScroll.LargeChange;
            HorizontalScroll.Maximum = formBase.HorizontalScroll.Maximum;
            HorizontalScroll.Minimum = formBase.HorizontalScroll.Minimum;
            HorizontalScroll.SmallChange = formBase.HorizontalScroll.SmallChange;
            HorizontalScroll.Visible = formBase.HorizontalScroll.Visible;
            Padding = formBase.Padding;
            AutoSize = formBase.AutoSize;



            //Now copy TeltaNexControls over.

            PanelPresets = formBase.PanelPresets;
            // Each source control is rebuilt, not moved. A new instance of the same type is
            // created, its state copied, and it is added here, so formBase keeps its own controls.
            foreach (Control ctrl in formBase.Controls)
            {
                Type ctrlType = ctrl.GetType();
                Control newCtrl;
                try
                {
                    // Assembly.CreateInstance needs a public parameterless constructor. Types
                    // without one throw MissingMethodException and are skipped.
                    newCtrl = (Control)ctrlType.Assembly.CreateInstance(ctrlType.FullName);
                }
                catch (MissingMethodException)
                {
                    //Don't bother copying.
                    continue;
                }
                // Controls that implement ISupportConvertCustom choose their own fate. Skip drops
                // them, and Custom replaces the default new instance with whatever their delegate
                // returns. A Custom control with no delegate is logged and dropped.
                if (ctrl is ISupportConvertCustom)
                {
                    if (((ISupportConvertCustom)ctrl).ConvertToCustomAction == ControlConvertCustom.Skip)
                        continue;
                    if (((ISupportConvertCustom)ctrl).ConvertToCustomAction == ControlConvertCustom.Custom)
                    {
                        if (((ISupportConvertCustom)ctrl).ConvertToCustomDelegate == null)
                        {
                            TeltaNexLog.Log((ushort)0, logType.Error, logCategory.Application, logPriority.Medium, System.DateTime.Now, "Convert To Custom", "The Convert To Custom delegate was not provided by the dll.");
                            continue;
                        }
                        newCtrl = ((ISupportConvertCustom)ctrl).ConvertToCustomDelegate(ctrl);
                    }
                }
                try
                {
                    // The copy is switched out of live mode before its state is copied.
                    ILiveControl live = newCtrl as ILiveControl;
                    if (live != null) live.LiveControl = false;
                    // Only controls the source exposes as IXMLSerializableControl are copied and
                    // added. Any other control is created above and then dropped.
                    IXMLSerializableControl xml = ctrl as IXMLSerializableControl;
                    if (xml != null)
                    {
                        TeltaNexControlHelper.CopySerializableControl(newCtrl, (IXMLSerializableControl)ctrl);
                        // AutoScrollPosition is zero or negative when scrolled, so subtracting it
                        // moves the control down and right by the scroll offset. For example, with
                        // AutoScrollPosition (0,-50), a control at Y=10 is placed at Y=60.
                        newCtrl.Location = new Point(newCtrl.Location.X - AutoScrollPosition.X, newCtrl.Location.Y - AutoScrollPosition.Y);
                        Controls.Add(newCtrl);
                    }
                }
                catch (System.Exception e)
                {
                    // A failure on one control is logged and the loop moves on to the next, so one
                    // bad control does not stop the rest.
                    TeltaNexLog.Log(e);
                }
            }
        }

        #endregion

        #region base overrides

        protected override void Dispose(bool disposing)
        {
            // Removing a newly built delegate works because delegates compare equal on target and
            // method.
            HelpRequested -= new System.Windows.Forms.HelpEventHandler(this.CustomControlPanel_HelpRequested);
            // Passing true undoes at most one outstanding Cursor.Hide and then sets the count to
            // zero. For example, with a count of 2, one Show is made and the count ends at 0.
            ShowMouseCursor(true);
            base.Dispose(disposing);
        }

        // Needed to comply with interface
        [DisplayName("Support Window Recycling")]
        [Category("Window Style")]
        [Description("Determines whether or not the Custom Panel will use the window recycling feature. ")]
        public bool SupportWindowRecycling
        {
            // Recycling support is stored in the inherited DrawRecycleButton flag rather than a
            // field of its own.
            get { return DrawRecycleButton; }
            set
            {
                DrawRecycleButton = value;
                IsRecyclePoint = value;
                this.Invalidate();
                // Flipping ControlBox twice leaves its value unchanged. The effect is that the
                // form's ControlBox update runs twice, refreshing the window frame after the
                // recycle-button change.
                base.ControlBox = !base.ControlBox;
                base.ControlBox = !base.ControlBox;
                TeltaNexStorage.IsDirty = true;
            }
        }

        #endregion

        #region Properties to Expose to the Designer

        [Browsable(true)]
        [Description("When set to true will hide Mouse Cursor when over the Custom Control Panel.  This can be desirable when using touch screen monitors to display Custom Control Panels. ")]
        [Category("Window Style")]
        [DisplayName("Hide Cursor")]
        public bool HideCursor
        {
            get { return hideCursor; }
            set { hideCursor = value; }
        }

        [Browsable(true)]
        [Description("This is the name that uniquely identifies the Custom Control Panel.  This name must be unique among all Custom Control Panels. ")]
        [Category("Design")]
        [DisplayName("Panel Name")]
        public string PanelNameWithUpdate
        {
            // The setter compares against Name but assigns PanelName. The rename only goes ahead
            // when the application's CustomPanelNotification exists and RenamePanel accepts it.
            // Null, empty or unchanged names are ignored, and a refused rename leaves the name as
            // it was.
            get { return PanelName; }
            set
            {
                if (Name != value && !String.IsNullOrEmpty(value))
                {
                    if (TeltaNexApplication.CustomPanelNotification != null && TeltaNexApplication.CustomPanelNotification.RenamePanel(Name, value))
                        PanelName = value;
                }
            }
        }

        [DefaultValue(typeof(Font), "Microsoft Sans Serif")]
        [Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Appearance")]
        [Browsable(true)]
        [TypeConverter(typeof(TELTANEX.VALRIBEX.Utils.TeltaNexFontContverter))]
        [Description("The font for the text used by the form.")]
        public new Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        [DefaultValue(typeof(Size), "600,450")]
        [Category("Layout")]
        [Browsable(true)]
        [Description("The size of the form in pixels.")]
        public new Size Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        [DisplayName("Start Behavior")]
        [Category("Layout")]
        [Browsable(true)]
        [Description("Determines the location of the form when being launched.")]
        public PanelStartBehavior StartBehavior
        {
            // Each of the three known PanelStartBehavior values maps to the matching
            // FormStartPosition. Any other value is stored, but StartPosition is left unchanged.
            get { return startBehavior; }
            set
            {
                startBehavior = value;
                switch (startBehavior)
                {
                    case PanelStartBehavior.Manual:
                        StartPosition = FormStartPosition.Manual;
                        break;
                    case PanelStartBehavior.CenterScreen:
                        StartPosition = FormStartPosition.CenterScreen;
                        break;
                    case PanelStartBehavior.WindowsDefaultLocation:
                        StartPosition = FormStartPosition.WindowsDefaultLocation;
                        break;
                }
            }
        }

        [DefaultValue(typeof(Point), "0,0")]
        [Category("Layout")]
        [DisplayName("Start Location")]
        [Browsable(true)]
        [Description("The point on the screen in pixels that the form will appear at when the Start Behavior is set to Manual.")]

        public Point StartLocation
        {
            get { return startLoc; }
            set
            {
                // startLoc only takes points on the primary screen. For example, on a 1920x1080
                // screen, (1919,1079) is kept but (1920,0) is not. Outside design mode, Location
                // is still set to the value either way.
                Point point = (Point)value;
                if (point.X >= 0 && point.Y >= 0 &&
                    point.X < Screen.PrimaryScreen.Bounds.Width &&
                    point.Y < Screen.PrimaryScreen.Bounds.Height)
                {
                    startLoc = value;
                }
                if (!DesignMode)
                {
                    Location = value;
                }
            }
        }

        // this overrides Basehprocontrol.BackgroundImage
        // is needed so that the serializer only calls
        // BackgroundImageInfo.set
        [DisplayName("Background Image")]
        [Browsable(false)]
        [Category("Appearance")]
        public override System.Drawing.Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }

        [DisplayName("Background Image")]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageInfoConverter))]
        [Category("Appearance")]
        [TeltaNexDefaultValueString("$CustomControlPanel:BackgroundImage", true)]
        [Description("The background image for the form.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ImageInfoItem BackgroundImageInfo
        {
            // The backing fields are inherited.
            get { return m_backgroundInfo; }
            set
            {
                m_backgroundInfo = value;
                // The original image is kept apart from the built background, so
                // CreateBackgroundImage can rebuild from it later, for example when the back
                // colour changes. A null info clears the original.
                m_backgroundImageOrig = value != null ? m_backgroundInfo.Image : null;
                CreateBackgroundImage(m_backgroundImageOrig);
                Invalidate();
                TeltaNexStorage.IsDirty = true;
            }
        }

        [DisplayName("Background Image Layout")]
        public override System.Windows.Forms.ImageLayout BackgroundImageLayout
        {
            get
            {
                return base.BackgroundImageLayout;
            }
            set
            {
                base.BackgroundImageLayout = value;
                TeltaNexStorage.IsDirty = true;
            }
        }

        [DisplayName("Foreground Color")]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                TeltaNexStorage.IsDirty = true;
            }
        }

        [DisplayName("Background Color")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                TeltaNexStorage.IsDirty = true;
            }
        }
        /// <summary>
        /// Written to the hashtable by WriteProperties; ReadProperties does not read it back.
        /// </summary>
        [Browsable(false)]
        public double Version
        {
            get
            {
                return 1.0;
            }
        }

        // WO # 298056
        // Removing topmost from custom control panels
        [Browsable(false)]
        public new bool TopMost
        {
            get
            {
                return base.TopMost;
            }
            set
            {
                // Any attempt to make the panel topmost is logged when true is requested, and
                // TopMost is always forced back to false.
                if (value == true)
                {
                    TeltaNexLog.Log(0, logType.Information, logCategory.Application, logPriority.Low, System.DateTime.Now, "TopMost", "TopMost has been removed from the panel");
                }
                base.TopMost = false;
            }
        }

        #endregion

        #region Nonsupported Properties

        #region Accessibility

        /// <summary>
        /// The members from here to the Misc region pass straight through to the base form.
        /// Browsable(false) only hides them from the property grid, so code can still set them.
        /// </summary>
        [Browsable(false)]
        [Category("Accessibility")]
        public new String AccessibleDescription
        {
            get { return base.AccessibleDescription; }
            set { base.AccessibleDescription = value; }
        }

        [Category("Accessibility")]
        [Browsable(false)]
        public new string AccessibleName
        {
            get { return base.AccessibleName; }
            set { base.AccessibleName = value; }
        }

        [Browsable(false)]
        [Category("Accessibility")]
        public new AccessibleRole AccessibleRole
        {
            get { return base.AccessibleRole; }
            set { base.AccessibleRole = value; }
        }

        #endregion

        #region Appearence

        [Browsable(false)]
        [Category("Appearance")]
        public new RightToLeft RightToLeft
        {
            get { return base.RightToLeft; }
            set { base.RightToLeft = value; }
        }

        [Category("Appearance")]
        [Browsable(false)]
        public new bool RightToLeftLayout
        {
            get { return base.RightToLeftLayout; }
            set { base.RightToLeftLayout = value; }
        }

        [Category("Appearance")]
        [Browsable(false)]
        public new string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        [Category("Appearance")]
        [Browsable(false)]
        public new Cursor Cursor
        {
            get { return base.Cursor; }
            set { base.Cursor = value; }
        }

        [Browsable(false)]
        [Category("Appearance")]
        public new bool UseWaitCursor
        {
            get { return base.UseWaitCursor; }
            set { base.UseWaitCursor = value; }
        }

        #endregion

        #region Behavior

        [Category("Behavior")]
        [Browsable(false)]
        public new bool AllowDrop
        {
            get { return base.AllowDrop; }
            set { base.AllowDrop = value; }
        }

        [Browsable(false)]
        [Category("Behavior")]
        public new AutoValidate AutoValidate
        {
            get { return base.AutoValidate; }
            set { base.AutoValidate = value; }
        }

        [Browsable(false)]
        [Category("Behavior")]
        public new ContextMenu ContextMenu
        {
            get { return base.ContextMenu; }
            set { base.ContextMenu = value; }
        }

        [Browsable(false)]
        [Category("Behavior")]
        public new System.Windows.Forms.ContextMenuStrip ContextMenuStrip
        {
            get { return base.ContextMenuStrip; }
            set { base.ContextMenuStrip = value; }
        }

        [Category("Behavior")]
        [Browsable(false)]
        public new bool Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        [Category("Behavior")]
        [Browsable(false)]
        public new System.Windows.Forms.ImeMode ImeMode
        {
            get { return base.ImeMode; }
            set { base.ImeMode = value; }
        }

        [Category("Behavior")]
        [Browsable(false)]
        public new bool TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }

        [Browsable(false)]
        [Category("Behavior")]
        public new bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        #endregion

        #region Data

        [Category("Data")]
        [Browsable(false)]
        public new System.Windows.Forms.ControlBindingsCollection DataBindings
        {
            get { return base.DataBindings; }
        }

        [Browsable(false)]
        [Category("Data")]
        public new object Tag
        {
            get { return base.Tag; }
            set { base.Tag = value; }
        }

        #endregion

        #region Focus

        /// <summary>
        /// Hidden from the grid like the others, but declared without the new modifier.
        /// </summary>
        [Browsable(false)]
        [Category("Focus")]
        public bool CausesValidation
        {
            get { return base.CausesValidation; }
            set { base.CausesValidation = value; }
        }

        #endregion

        #region Layout

        [Category("Layout")]
        [Browsable(false)]
        public new AnchorStyles Anchor
        {
            get { return base.Anchor; }
            set { base.Anchor = value; }
        }

        [Browsable(false)]
        [Category("Layout")]
        public new Padding Padding
        {
            get { return base.Padding; }
            set { base.Padding = value; }
        }

        [Category("Layout")]
        [Browsable(false)]
        public new bool AutoScroll
        {
            get { return base.AutoScroll; }
            set { base.AutoScroll = value; }
        }

        [Category("Layout")]
        [Browsable(false)]
        public new System.Drawing.Size AutoScrollMargin
        {
            get { return base.AutoScrollMargin; }
            set { base.AutoScrollMargin = value; }
        }

        [Browsable(false)]
        [Category("Layout")]
        public new Size AutoScrollMinSize
        {
            get { return base.AutoScrollMinSize; }
            set { base.AutoScrollMinSize = value; }
        }

        [Browsable(false)]
        [Category("Layout")]
        public new bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        [Browsable(false)]
        [Category("Layout")]
        public new AutoSizeMode AutoSizeMode
        {
            get { return base.AutoSizeMode; }
            set { base.AutoSizeMode = value; }
        }

        [Category("Layout")]
        [Browsable(false)]
        public new DockStyle Dock
        {
            get { return base.Dock; }
            set { base.Dock = value; }
        }

        [Category("Layout")]
        [Browsable(false)]
        public new ScrollableControl.DockPaddingEdges DockPadding
        {
            get { return base.DockPadding; }
        }

        [Category("Layout")]
        [Browsable(false)]
        public new Point Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }

        [Category("Layout")]
        [Browsable(false)]
        public new System.Drawing.Size MaximumSize
        {
            get { return base.MaximumSize; }
            set { base.MaximumSize = value; }
        }

        [Category("Layout")]
        [Browsable(false)]
        public new System.Drawing.Size MinimumSize
        {
            get { return base.MinimumSize; }
            set { base.MinimumSize = value; }
        }

        [Browsable(false)]
        [Category("Layout")]
        public new FormStartPosition StartPosition
        {
            get { return base.StartPosition; }
            set { base.StartPosition = value; }
        }

        [Category("Layout")]
        [Browsable(false)]
        public new FormWindowState WindowState
        {
            get { return base.WindowState; }
            set { base.WindowState = value; }
        }


        #endregion

        #region Misc

        [Browsable(false)]
        [Category("Misc")]
        public new IButtonControl AcceptButton
        {
            get { return base.AcceptButton; }
            set { base.AcceptButton = value; }
        }

        [Browsable(false)]
        [Category("Misc")]
        public new IButtonControl CancelButton
        {
            get { return base.CancelButton; }
            set { base.CancelButton = value; }
        }

        [Category("Misc")]
        [Browsable(false)]
        public new bool KeyPreview
        {
            get { return base.KeyPreview; }
            set { base.KeyPreview = value; }
        }


        [Browsable(false)]
        [Category("WindowStyle")]
        public new bool HelpButton
        {
            get { return base.HelpButton; }
            set { base.HelpButton = value; }
        }

        [Browsable(false)]
        [Category("WindowStyle")]
        public new bool IsMdiContainer
        {
            get { return base.IsMdiContainer; }
            set { base.IsMdiContainer = value; }
        }

        [Category("WindowStyle")]
        [Browsable(false)]
        public new MainMenu Menu
        {
            get { return base.Menu; }
            set { base.Menu = value; }
        }

        [Category("WindowStyle")]
        [Browsable(false)]
        public new System.Windows.Forms.MenuStrip MainMenuStrip
        {
            get { return base.MainMenuStrip; }
            set { base.MainMenuStrip = value; }
        }

        [Browsable(false)]
        [Category("WindowStyle")]
        public new double Opacity
        {
            get { return base.Opacity; }
            set { base.Opacity = value; }
        }

        [Browsable(false)]
        [Category("WindowStyle")]
        public new Color TransparencyKey
        {
            get { return base.TransparencyKey; }
            set { base.TransparencyKey = value; }
        }

        [DisplayName("Form Border Style")]
        [Category("Window Style")]
        [Description("Determines the border style for this Custom Panel.")]
        public new FormBorderStyle FormBorderStyle
        {
            // Unlike the other Window Style setters, this one does not mark storage dirty.
            get { return base.FormBorderStyle; }
            set
            {
                base.FormBorderStyle = value;
            }
        }

        [Editor("System.Drawing.Design.IconEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [Category("WindowStyle")]
        [Browsable(true)]
        public new Icon Icon
        {
            get { return base.Icon; }
            set { base.Icon = value; }
        }

        [DisplayName("Show Icon")]
        [Category("Window Style")]
        [Description("Determines whether or not to show an icon for this Custom Panel.")]
        public new bool ShowIcon
        {
            get { return base.ShowIcon; }
            set
            {
                // The icon change alters the title bar and client area, so the form and every
                // nested child control are repainted.
                base.ShowIcon = value;
                this.Invalidate();
                InvalidateControls(this.Controls);
                TeltaNexStorage.IsDirty = true;
            }
        }

        /// <summary>
        /// Depth-first: each control's descendants are invalidated before the control itself.
        /// </summary>
        private void InvalidateControls(Control.ControlCollection controls)
        {
            foreach (Control ctrl in controls)
            {
                InvalidateControls(ctrl.Controls);
                ctrl.Invalidate();
            }
        }

        [DisplayName("Show Control Box")]
        [Category("Window Style")]
        [Description("Determines whether or not to show the minimize, maximize, and close buttons.")]
        public new bool ControlBox
        {
            get
            {
                return base.ControlBox;
            }
            set
            {
                base.ControlBox = value;
                TeltaNexStorage.IsDirty = true;
            }
        }

        [DisplayName("Show Maximize Box")]
        [Category("Window Style")]
        [Description("Determines whether or not this Custom Panel can be maximized.")]
        public new bool MaximizeBox
        {
            get { return base.MaximizeBox; }
            set
            {
                base.MaximizeBox = value;
                TeltaNexStorage.IsDirty = true;
            }
        }

        [DisplayName("Show Minimize Box")]
        [Category("Window Style")]
        [Description("Determines whether or not this Custom Panel can be minimized.")]
        public new bool MinimizeBox
        {
            get { return base.MinimizeBox; }
            set
            {
                base.MinimizeBox = value;
                TeltaNexStorage.IsDirty = true;
            }
        }

        [DisplayName("Show in Taskbar")]
        [Category("Window Style")]
        [Description("Determines whether or not to show this Custom Panel in the taskbar when it is active.")]
        public new bool ShowInTaskbar
        {
            get { return base.ShowInTaskbar; }
            set
            {
                base.ShowInTaskbar = value;
                TeltaNexStorage.IsDirty = true;
            }
        }

        [DisplayName("Size Grip Style")]
        [Category("Window Style")]
        [Description("Determines the size grip style for this Custom Panel.")]
        public new SizeGripStyle SizeGripStyle
        {
            get { return base.SizeGripStyle; }
            // Passes the value through without marking storage dirty.
            set { base.SizeGripStyle = value; }
        }

        #endregion

        #endregion

        #region Properties to support from IBaseTeltaNexControl

        [Browsable(false)]
        public bool PanelChanged
        {
            // Exposes _PanelChanged; the setter below keeps PanelImageUpdate in step with it.
            get
            {
                return _PanelChanged;
            }
            set
            {
                // Setting PanelChanged also sets PanelImageUpdate to the same value. Code that
                // only wants to clear the image flag must write PanelImageUpdate directly.
                _PanelChanged = value;
                PanelImageUpdate = value;
            }
        }

        [Browsable(false)]
        override public bool CanConvertToCustom
        {
            // Always false, so this panel is never itself offered for conversion.
            get { return false; }
        }

        #endregion

        #region IHProImportExport Members

        [Browsable(false)]
        public bool IsRunningActive
        {
            get { return _isRunningActive; }
            set { _isRunningActive = value; }
        }

        #endregion

        #region IHiddenProperties members
        [Browsable(false)]
        public System.Collections.ArrayList HiddenProperties
        {
            get
            {
                // A fresh list is built on every read, so changes made to the returned list are
                // not kept.
                return new System.Collections.ArrayList(){
                "ClientSize"
            };
            }
        }

        [Browsable(false)]
        public System.Collections.ArrayList FactoryHiddenProperties
        {
            get
            {
                return new System.Collections.ArrayList();
            }
        }

        [Browsable(false)]
        public System.Collections.ArrayList DynamicHiddenProperties
        {
            get
            {
                return new System.Collections.ArrayList();
            }
        }


        /// <summary>
        /// Checks only HiddenProperties, using case-sensitive string equality, so "clientsize" does
        /// not match. The factory and dynamic lists are not consulted.
        /// </summary>
        public bool IsHiddenProperty(string propertyName)
        {
            foreach (string s in HiddenProperties)
            {
                if (s == propertyName)
                    return true;
            }
            return false;
        }

        #endregion

        #region window recycling interface implementations

        /// <summary>
        /// A panel can only be reused for another CustomControlPanel. This one must be floating and
        /// a recycle point, and both panels must support recycling. A null or non-panel form
        /// returns false.
        /// </summary>
        public override bool CanRecycle(TeltaNexFormBase newForm)
        {
            if (newForm == null) return false;
            CustomControlPanel ccp = newForm as CustomControlPanel;
            return (ccp != null && IsFloating && IsRecyclePoint && SupportWindowRecycling && ccp.SupportWindowRecycling);
        }

        protected override void SetRecyclePoint()
        {
            // Takes the recycle preference from application preferences when they exist; otherwise
            // IsRecyclePoint keeps its current value.
            if (TeltaNexApplication.Preferences != null)
            {
                IsRecyclePoint = ((IPanelPreferences)TeltaNexApplication.Preferences).RecycleControlPanel;
            }
        }

        #endregion

        #region IDoPanelPresets Members

        [Browsable(false)]
        public bool DoPanelPresets
        {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// Clears the shared default image and its info so the next panel built reloads them from
        /// resources.
        /// </summary>
        public static void ClearStaticResources()
        {
            _defaultBackgroundImage = null;
            _defaultImageInfo = null;
        }

        /// <summary>
        /// This implements an architecture agnostic Cursor.Show. There can be situations where the parent window 
        /// will have focus but no control of the Cursor is returned. This script always returns control.
        /// </summary>
        /// <param name="closing"></param>
        private void ShowMouseCursor(Boolean closing)
        {
            // Matches a single earlier Cursor.Hide. Nothing happens once HideCursor is off or the
            // count is already zero, which stops extra Show calls from building up in the system
            // cursor counter.
            if (hideCursor && hideCursorCount > 0)
            {
                Cursor.Show();
                hideCursorCount--;
            }
            if (closing)
                hideCursorCount = 0;
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomControlPanel));
            SuspendLayout();
            //
            //CustomControlPanel
            //
            AutoScrollMinSize = new Size(120, 94);
            ClientSize = new Size(286, 260);
            Icon = (System.Drawing.Icon)(resources.GetObject("$this.Icon"));
            MaximizeBox = false;
            MinimizeBox = true;
            Name = "CustomControlPanel";
            Text = "Custom Control Panel";
            ResumeLayout(false);

        }
        #endregion

        #region Serialization, Copy, Paste support

        #region XML Serialization

        /// <summary>
        /// Reads custom properties from the hashtable and assigns them to the
        /// variables pointed to by the properties.
        /// </summary>
        /// <param name="h">Hashtable containing key value pairs of the property and its value</param>
        public override void ReadProperties(Hashtable h)
        {
            // The base reads its keys first. Each Safe conversion below receives the current value
            // as its second argument, except HideCursor, which receives false.
            base.ReadProperties(h);
            FormId = FormId.FromString((string)h["FormId"]);
            GroupingWizardGenerated = Safe.ToBool(h["GroupingWizardGenerated"], GroupingWizardGenerated);

            // StartBehavior is applied before StartLocation, so StartPosition is already set when
            // the location is used. Both go through their property setters, so the screen check
            // and the Location update run here too.
            StartBehavior = (PanelStartBehavior)Safe.ToEnum(StartBehavior.GetType(), h["StartBehavior"], StartBehavior);
            StartLocation = Safe.ToPoint(h["StartLocation"], StartLocation);
            hideCursor = Safe.ToBool(h["HideCursor"], false);
            ShowIcon = Safe.ToBool(h["ShowIcon"], ShowIcon);
        }

        /// <summary>
        /// Reads the complex properties from the XML data stream, assigning them
        /// to the complex properties as defined with the class.
        /// </summary>
        /// <param name="r">XML text reader which contains the data stream of the XML</param>
        public override void ReadComplexProperties(XmlTextReader r)
        {
            base.ReadComplexProperties(r);
        }

        /// <summary>
        /// Takes properties read from the current instance of CustomControlPanel and applies them
        /// to the hashtable that will be used by the storage classes to save the information
        /// </summary>
        /// <param name="h">A hashtable that receives key value pairs of properties and their values</param>
        public override void WriteProperties(Hashtable h)
        {
            // Hashtable.Add throws if the key already exists, so none of these keys may also be
            // written by the base class.
            base.WriteProperties(h);
            h.Add("FormId", FormId.ToString());
            h.Add("GroupingWizardGenerated", GroupingWizardGenerated.ToString());
            h.Add("Version", Version.ToString());

            h.Add("StartBehavior", StartBehavior.ToString());
            h.Add("StartLocation", Safe.FromPoint(StartLocation));
            h.Add("HideCursor", hideCursor.ToString());
            h.Add("ShowIcon", ShowIcon.ToString());
        }

        /// <summary>
        /// Writes any complex data to an XML stream.
        /// </summary>
        /// <param name="w">Current XML data stream instance</param>
        public override void WriteComplexProperties(XmlTextWriter w)
        {
            base.WriteComplexProperties(w);
        }

        #endregion

        /// <summary>
        /// Writes the current CCP to an XML string, which can be placed on the clipboard or inserted into
        /// XMLTables, or files.
        /// </summary>
        /// <returns></returns>
        public string ToStringData()
        {
            // The XmlTextWriter writes into sb through the StringWriter. Closing the writer in
            // finally does not lose the text already in sb.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.IO.StringWriter sw = new System.IO.StringWriter(sb);
            XmlTextWriter writer = new XmlTextWriter(sw);
            writer.Formatting = Formatting.Indented;

            try
            {
                // wrap the properties in a panel(s) top level so 
                // that the deserialize is the same for all objects
                writer.WriteStartElement("Panels");
                // If ToXml throws, the error is logged and whatever was written so far is still
                // returned, which may be incomplete XML.
                ToXml(writer);
                writer.WriteEndElement();

                sw.Flush();
            }
            catch (System.Exception err)
            {
                TeltaNexLog.Log(err);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }

            // return the cod we just created
            return sb.ToString();

        }

        /// <summary>
        /// This function reads the string data (xml) passed into it to set all the 
        /// properties of the CCP.  This is similar to the Read, but expects a string instead of a binary reader.
        /// </summary>
        /// <param name="data"></param>
        public void FromStringData(string data)
        {
            System.IO.StringReader sr = new System.IO.StringReader(data);
            XmlTextReader reader = new XmlTextReader(sr);
            // With no resolver, external entities and DTDs referenced by the XML are not fetched.
            reader.XmlResolver = null;

            try
            {
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // MoveToContent leaves the reader on the root element, normally Panels, and the
                // first Read moves inside it. A bare Panel root is therefore stepped over and
                // never passed to FromXml.
                reader.MoveToContent();

                // loop through all of the nodes in the list
                while (reader.Read())
                {
                    // if we hit a new element, it must be a panel
                    // element, so cycle through and create panels as appropriate
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Only Panel elements are read; any other element name is ignored. The
                        // loop ends at the first end element it meets itself.
                        switch (reader.Name)
                        {
                            case "Panel":
                                FromXml(reader);
                                break;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement)
                        break;
                }

            }
            catch (System.Exception err)
            {
                // Parse errors are logged rather than thrown, so properties already applied before
                // the error stay applied.
                TeltaNexLog.Log(err);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

        }

        #endregion

        #region ... event handlers ...

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Puts back the size captured in loadSize, undoing resizing between construction and
            // load.
            Size = loadSize; // WO#301981
            if (StartPosition == FormStartPosition.Manual)
                Location = startLoc;
        }

        protected override void WndProc(ref Message m)
        {
            // Wheel messages are dropped before the base sees them, so the wheel never scrolls the
            // panel.
            if (m.Msg == WM_MOUSEWHEEL)
                return;
            base.WndProc(ref m);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);

            // re-create the background image
            // in case we built it from the BackColor
            CreateBackgroundImage(m_backgroundImageOrig);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            //WO#301979 Hide option doesn't show cursor when freeze panel process is killed
            if (keyData == (Keys.F4 | Keys.Alt) && hideCursor && hideCursorCount > 0)
            {
                Cursor.Show();
                hideCursorCount--;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (hideCursor)
            {
                // Each mouse entry hides once and is counted. A matching leave, Alt+F4 or Dispose
                // shows it again.
                Cursor.Hide();
                hideCursorCount++;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Passing false undoes one hide without resetting the count.
            ShowMouseCursor(false);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int HideCursorCount
        {
            // Lets other code read or reset the hide count; a reset does not call Cursor.Show.
            get { return hideCursorCount; }
            set { hideCursorCount = value; }
        }

        #region IHProRegionButtonParent Members

        public void RouteMouseEvent(IHProRegionButton sender, System.Windows.Forms.MouseEventArgs e, RoutedMouseEvent eventType)
        {
            // Mouse events from region buttons are passed to the helper along with this panel's
            // own Controls collection.
            IHProContainerHelper.RouteMouseEvent(Controls, sender, e, eventType);
        }

        public void RouteMouseMove(IHProRegionButton sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The ref field lets the helper record which control is under the pointer so it can
            // detect changes between moves.
            IHProContainerHelper.RouteMouseMove(Controls, sender, e, ref _lastCtrlUnderRegionControl);
        }

        public void RouteMouseLeave(System.EventArgs e)
        {
            // Uses the control remembered by RouteMouseMove so the helper can send that control
            // its leave.
            IHProContainerHelper.RouteMouseLeave(e, ref _lastCtrlUnderRegionControl);
        }

        #endregion

        #endregion
        private void CustomControlPanel_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            // Opens the panel overview topic in the compiled help file under the application's
            // HelpNameSpace.
            System.Windows.Forms.Help.ShowHelp(this, TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Custom_Control_Panel_Overview.htm" );
        }
    }
}
