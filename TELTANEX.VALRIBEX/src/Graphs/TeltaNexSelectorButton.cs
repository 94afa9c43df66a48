/*
 * Draws a square selector button for a selector panel. The face shows the selected or unselected
 * image, or, when no image is set, a pushed or normal button filled with a tinted color. An LED
 * image showing the active or inactive state, centered label text, alert icons and a focus
 * rectangle are drawn on top. A left click marks the button selected and tells the parent panel
 * which band or channel to select, depending on the selector type. The active flag is kept in step
 * with state variables both ways: incoming changes are read from the first matching active-capable
 * item, and setting IsActive writes the flag to every such item. The four image slots are saved
 * and loaded as image-librarian handles, and MarkImages registers the handles in use before a
 * save.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// This class is the Selector button control. It supports a color and/or user-supplied image in
    /// two selector states (selected/unselected) and two active states (active/inactive).
    /// </summary>
    [DesignerAttribute(typeof(TeltaNexBaseDesigner))]
    [Description("Selector Button")]
    public class TeltaNexSelectorButton : TeltaNexSVControl, IDrawFastControl
    {
        #region Constructor and Destructor
        /// <summary>
        /// Constructor for the selector button which picks up the default images
        /// from the image librarian.
        /// </summary>
        public TeltaNexSelectorButton()
        {
            // ResizeRedraw repaints the whole face on every resize, because the LED rectangle, the
            // centered text and the focus rectangle are all derived from Width and Height.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);

            _controlType = eControlCompatibility.Numeric | eControlCompatibility.Text;

            // A new button starts unselected and inactive and cannot be dragged; selection changes
            // later through a click or IsSelected, and activity through IsActive or a state
            // variable notification.
            _isSelected = false;
            _isActive = false;
            _IsDragable = false;
            ImageLibrarian lib = ImageLibrarian.Instance;
            // Picks one of two default image sets: one when the control is being created on a
            // custom control panel, the other otherwise. All four slots are looked up among
            // resources embedded in this assembly.
            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
               _selectedImageInfo = lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.SelectorUp3_AH.png", ResType.THIS_DLL);
               _unselectedImageInfo =lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.SelectorDown3_AH.png", ResType.THIS_DLL); 
               _activeImageInfo = lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.SelectorOn_AH.png", ResType.THIS_DLL);
               _inactiveImageInfo = lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.SelectorOff_AH.png", ResType.THIS_DLL);
            }
            else
            {
               _selectedImageInfo = lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.SelectorUp3.png", ResType.THIS_DLL);
               _unselectedImageInfo = lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.SelectorDown3.png", ResType.THIS_DLL);
               _activeImageInfo = lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.SelectorOn.png", ResType.THIS_DLL);
               _inactiveImageInfo = lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.SelectorOff.png", ResType.THIS_DLL);  
            }

            // The 50 x 50 size is the layout the LED and focus examples below are traced with. The
            // two colors fill behind the face image, or are tinted through AdjustColor when a slot
            // has no image.
            this.Size = new Size(50, 50);
            this.SelectedColor = Color.DarkGray;
            this.UnselectedColor = Color.Black;
            // TabStop lets the button take keyboard focus, which is what makes the focus rectangle
            // in DrawFast reachable.
            this.TabStop = true;
            this.Font = new Font("Estrangelo Edessa", 9f);
            this.HelpLink = "Selector_Buttons.htm";
        }
        /// <summary>
        /// Only drops references when disposing; the ImageInfoItem objects and their images are not
        /// disposed here. The links to curves, channels and the parent panel are cleared so this
        /// button no longer reaches them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_selectedImageInfo != null)
                {
                    _selectedImageInfo = null;
                }
                if (_unselectedImageInfo != null)
                {
                    _unselectedImageInfo = null;
                }
                if (_activeImageInfo != null)
                {
                    _activeImageInfo = null;
                }
                if (_inactiveImageInfo != null)
                {
                    _inactiveImageInfo = null;
                }
                _curve = null;
                _dynCurve = null;
                _channel = null;
                _dynChannel = null;
                _parentPanel = null;
            }
            // The base class is disposed last and is reached for both disposing and finalizer
            // calls.
            base.Dispose(disposing);
        }
        #endregion

        #region Protected Instance Variables
        /// <summary>
        /// Marker value for a state variable cache that holds no reading yet.
        /// StateVariableValueChanged only stores 0 or 1, so after Attached resets every cache to
        /// -1, the first notification for each item always differs from the cache and triggers a
        /// repaint.
        /// </summary>
        protected const float m_stateCacheUnused = -1f;
        #endregion

        #region Private Instance Variables
        /// <summary>
        /// Chooses what a click selects on the parent panel (a band for PageType, a channel
        /// otherwise) and which context menu items SetupContextMenu builds.
        /// </summary>
        private SelectorType _selectorType;
        /// <summary>
        /// Each slot pairs a librarian handle with an image. A handle of -1 means the image has not
        /// yet been registered with the librarian; WriteProperties and MarkImages register it on
        /// demand.
        /// </summary>
        private ImageInfoItem _selectedImageInfo;
        private ImageInfoItem _unselectedImageInfo;
        private ImageInfoItem _activeImageInfo;
        private ImageInfoItem _inactiveImageInfo;
        /// <summary>
        /// The curve and channel links are only read by SetupContextMenu and ResetCurve; when both
        /// curves are set, _curve takes precedence in ResetCurve.
        /// </summary>
        private TeltaNexEQCurve _curve;
        private TeltaNexDynProcessorCurve _dynCurve;
        /// <summary>
        /// Band and channel numbers are passed to the parent panel on a left click and are
        /// persisted in WriteProperties.
        /// </summary>
        private int _bandNumber;
        private EQChannel _channel;
        private TeltaNexDynChannel _dynChannel;
        private int _channelNumber;
        /// <summary>
        /// _isSelected chooses the face image or fallback button style; _isActive chooses the LED
        /// image.
        /// </summary>
        private bool _isSelected;
        private bool _isActive;
        private Color _selectedColor;
        private Color _unselectedColor;
        private string _text;
        private TeltaNexSelectorPanel _parentPanel;
        /// <summary>
        /// Stays at -1 until assigned, and is saved and restored as the CurveIndex key.
        /// </summary>
        private int _curveIndex = -1;
        #endregion

        #region Public Properties
        #region  Type and HAPPY information

        /// <summary>
        /// Get the ClassName used by HappyEdit 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string HappyClassName
        {
            // Fixed class name reported for this control type, whatever its settings.
            get { return "Selector Button"; }
        }

        /// <summary>
        /// Get the current version of this class 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override double Version
        {
            get { return 2; }
        }
        #endregion

        /// <summary>
        /// Indicates what the type the selector class is.
        /// </summary>
        [Browsable(false)]
        public SelectorType SelectorType
        {
            get { return _selectorType;}
            set { _selectorType = value; }
        }

        #region  Button Images
        /// <summary>
        /// Sets the user supplied image that is used in the selected state of the selector button. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]      
        [Category("\t\t\t\tButton")]
        [Description("USE ONLY in DevStudio Not in SystemArchitect.")]
        [DisplayName("Button Selected Image")]
        [PropertyOrder(200)]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(UITypeEditor))]
        public Image SelectedImage
        {
            // Returns null when the slot itself is null, so callers can test for a missing image
            // without catching an exception.
            get {    if (_selectedImageInfo != null)
                         return _selectedImageInfo.Image;

                     return null;
                 }
            set {
                    // Wraps a raw image as an unregistered item (handle -1, FILE type). It gets a
                    // real librarian handle the next time WriteProperties or MarkImages runs.
                    _selectedImageInfo = new ImageInfoItem(-1, null, value, false, ResType.FILE );
                    InvalidateEx();
                }
        }

        /// <summary>
        /// Sets the user supplied image(s) that are used in the selected state of the selector button.
        /// Since at any given time a control can have no more than one image, we are adding an
        /// ImageInfoItem object to store the forwarding info.
        /// </summary>
        [TeltaNexDefaultValueString("TELTANEX.VALRIBEX.Controls.Images.SelectorUp3_AH.png")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]        
        [Category("\t\t\t\tButton")]
        [Description("The image displayed as the button in its selected state. ")]
        [DisplayName("Button Selected Image")]
        [PropertyOrder(205)]
        [TypeConverter(typeof(ImageInfoConverter))]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(UITypeEditor))]
        public ImageInfoItem SelectedImageInfo
        {
            get { return _selectedImageInfo; }
            // An item with handle -1 is ignored here, so only librarian-registered items can
            // replace the slot through this property. The control repaints whether or not the slot
            // changed.
            set { if( value.Handle != -1 )
                    _selectedImageInfo = value; 
                InvalidateEx();
                }
        }

        /// <summary>
        /// Sets the user supplied image that is used in the unselected state of the selector button.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("\t\t\t\tButton")]
        [Description("USE ONLY in DevStudio Not in SystemArchitect.")]
        [DisplayName("Button Unselected Image")]
        [PropertyOrder(210)]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(UITypeEditor))]
        public Image UnselectedImage
        {
            // Same null handling as SelectedImage: a null slot reads as no image.
            get { if (_unselectedImageInfo != null)
                    return _unselectedImageInfo.Image;

                    return null;
                  }
            // Like SelectedImage, the stored item is unregistered until the next save or
            // MarkImages pass.
            set { _unselectedImageInfo = new ImageInfoItem(-1, null, value, false, ResType.FILE ); InvalidateEx(); }
        }

        /// <summary>
        /// Sets the user supplied image(s) that are used in the unselected state of the selector button.
        /// Since at any given time a control can have no more than one image, we are adding an
        /// ImageInfoItem object to store the forwarding info.
        /// </summary>
        [TeltaNexDefaultValueString("TELTANEX.VALRIBEX.Controls.Images.SelectorDown3_AH.png")]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Category("\t\t\t\tButton")]
        [TypeConverter(typeof(ImageInfoConverter))]
        [Description("The image displayed as the button in in unselected state. ")]
        [DisplayName("Button Unselected Image")]
        [PropertyOrder(215)]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(UITypeEditor))]
        public ImageInfoItem UnselectedImageInfo
        {
            get { return _unselectedImageInfo; }
            set { if( value.Handle != -1 )
                    _unselectedImageInfo = value; 
                InvalidateEx();}
        }

        /// <summary>
        /// Sets the user supplied image that is used in the active state of the selector button. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]        
        [Category("\t\t\t\tButton")]
        [Description("USE ONLY in DevStudio Not in SystemArchitect.")]
        [DisplayName("LED On Image")]
        [PropertyOrder(220)]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(UITypeEditor))]
        public Image ActiveImage
        {
            // Reads Image straight from the slot without a null check, so it relies on the
            // constructor or ReadProperties having filled the slot.
            get { return _activeImageInfo.Image; }
            // The new item has handle -1 until WriteProperties or MarkImages registers it with the
            // librarian.
            set { _activeImageInfo = new ImageInfoItem(-1, null, value, false, ResType.FILE); InvalidateEx(); }
        }

        /// <summary>
        /// Sets the user supplied image(s) that are used in the active state of the selector button. 
        /// </summary>
        [TeltaNexDefaultValueString("TELTANEX.VALRIBEX.Controls.Images.SelectorOn_AH.png")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("\t\t\t\tButton")]
        [TypeConverter(typeof(ImageInfoConverter))]
        [Description("The sub-image displayed as the button in its active state. ")]
        [DisplayName("LED On Image")]
        [PropertyOrder(225)]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(UITypeEditor))]
        public ImageInfoItem ActiveImageInfo
        {
            get { return _activeImageInfo; }
            // Items with handle -1 are ignored, as for the selected image slot; the repaint
            // happens regardless.
            set { if( value.Handle != -1 )
                    _activeImageInfo = value; 
                InvalidateEx();}
        }

        /// <summary>
        /// Sets the user supplied image that is used in the inactive state of the selector button.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]        
        [Category("\t\t\t\tButton")]
        [Description("USE ONLY in DevStudio Not in SystemArchitect.")]
        [DisplayName("LED Off Image")]
        [PropertyOrder(230)]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(UITypeEditor))]
        public Image InactiveImage
        {
            // Like ActiveImage, this expects the slot to be filled already.
            get { return _inactiveImageInfo.Image; }
            set { _inactiveImageInfo = new ImageInfoItem(-1, null, value, false, ResType.FILE); InvalidateEx(); }
        }

        /// <summary>
        /// Sets the user supplied image(s) that are used in the inactive state of the selector button.
        /// </summary>
        [TeltaNexDefaultValueString("TELTANEX.VALRIBEX.Controls.Images.SelectorOff_AH.png")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("\t\t\t\tButton")]
        [TypeConverter(typeof(ImageInfoConverter))]
        [Description("The sub-image displayed as the button in its inactive state. ")]
        [DisplayName("LED Off Image")]
        [PropertyOrder(235)]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(UITypeEditor))]
        public ImageInfoItem InactiveImageInfo
        {
            get { return _inactiveImageInfo; }
            // Same handle rule as the other ImageInfo setters: unregistered items are dropped.
            set { if( value.Handle != -1 )
                    _inactiveImageInfo = value; 
                InvalidateEx();}
        }
        #endregion

        /// <summary>
        /// Assign the TeltaNexEQCurve to this control
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TeltaNexEQCurve Curve
        {
            // Set by the owning code; a non-null curve enables the curve-related context menu
            // items in PageType mode.
            get {return _curve;}
            set { _curve = value;}
        }

        /// <summary>
        /// Assigns the TeltaNexDynProcessorCurve to this control
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TeltaNexDynProcessorCurve DynCurve
        {
            get { return _dynCurve; }
            set { _dynCurve= value; }
        }

        /// <summary>
        /// Index of curve within parent array.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurveIndex
        {
            // Stored and persisted only; nothing else in this control reads it.
            get { return _curveIndex; }
            set { _curveIndex = value; }
        }

        /// <summary>
        /// BandNumber that this button will be used to select. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BandNumber
        {
            get { return _bandNumber; }
            set { _bandNumber = value; }
        }

        /// <summary>
        /// Assign the EQChannel item to this control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EQChannel Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }

        /// <summary>
        /// Assign the TeltaNexDynChannel item to this control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TeltaNexDynChannel DynChannel
        {
            get { return _dynChannel; }
            set { _dynChannel = value; }
        }

        /// <summary>
        /// Sets the channel this control will represent on its selector panel.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ChannelNumber
        {
            get { return _channelNumber; }
            set { _channelNumber = value; }
        }      

        /// <summary>
        /// Sets button select state.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsSelected
        {
            // Only repaints. Unlike a mouse click, setting this does not notify the parent panel.
            set { _isSelected = value; InvalidateEx();}
            get { return _isSelected; }
        }

        /// <summary>
        /// Sets button active state.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsActive
        {
            // The value is written out to every active-capable state variable before the repaint.
            // StateVariableValueChanged writes the field instead of this property, so an incoming
            // change is not written back out.
            set { _isActive = value; UpdateSVState(value); InvalidateEx(); }
            get { return _isActive; }
        }

        /// <summary>
        /// Text Color.
        /// </summary>
        [PropertyOrder(240)]
        [Description("The color of the button text.")]
        [Category("\t\t\t\tButton")]
        [DisplayName("Text Color")]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            // Besides the text color, this value decides the shadow color in DrawFast.
            set { base.ForeColor = value; InvalidateEx(); }
        }

        /// <summary>
        /// Selected Color.
        /// </summary>
        [PropertyOrder(250)]
        [Description("The color of the button in its selected state.")]
        [Category("\t\t\t\tButton")]
        [DisplayName("Selected Color")]
        public Color SelectedColor
        {
            get { return _selectedColor; }
            // Repaints at once, since the color is used on every selected-state draw.
            set { _selectedColor = value; InvalidateEx(); }
        }

        /// <summary>
        /// Unselected Color.
        /// </summary>
        [PropertyOrder(250)]
        [Description("The color of the button in its unselected state.")]
        [Category("\t\t\t\tButton")]
        [DisplayName("Unselected Color")]
        public Color UnselectedColor
        {
            get { return _unselectedColor; }
            set { _unselectedColor = value; InvalidateEx(); }
        }

        /// <summary>
        /// Button Text.
        /// </summary>
        [DefaultValue(null)]
        [Category("\t\t\t\tButton")]
        [PropertyOrder(260)]
        [Description("The label text for the button.")]
        [DisplayName("Text")]
        public string ButtonText
        {
            get { return _text; }
            // Null or empty text draws no label and writes no Text key when saving.
            set { _text = value; InvalidateEx(); }
        }


        /// <summary>
        /// Most panel behaviour depends on this link: without it, left clicks select nothing and
        /// the LED, alert and mixed-state icons are not drawn, and the label falls back to the
        /// control's own Font.
        /// </summary>
        [Browsable(false)]
        public TeltaNexSelectorPanel ParentPanel
        {
            get { return _parentPanel; }
            set { _parentPanel = value; }
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// This is a override of the state variable cache 
        /// </summary>
        [Browsable(false)]
        protected override float StateCacheUnused
        {
            get
            {
                // Returns the -1 marker, so state caches that the base class resets use the same
                // "no reading yet" value as Attached.
                return m_stateCacheUnused;
            }
        }

        #endregion

        #region Public IHProPersist compliant
        /// <summary>
        /// Sets the appropriate properties that should not be shown in property pages.
        /// </summary>
        public override ArrayList HiddenProperties
        {
            get
            {
                // Extends the base list with the raw image and color properties, layout,
                // accessibility and docking properties, so the property pages show only the
                // ImageInfo slots, text and text color that this control exposes.
                ArrayList hidden = base.HiddenProperties;
                hidden.Add("ThisSVObject");
                hidden.Add("StateVariableItemsInfo");
                hidden.Add("ResetParamString");
                hidden.Add("SelectedColor");
                hidden.Add("UnselectedColor");
                hidden.Add("SelectedImage");
                hidden.Add("UnselectedImage");
                hidden.Add("ActiveImage");
                hidden.Add("InactiveImage");
                hidden.Add("ValueUnit");
                hidden.Add("ControlLocation");
                hidden.Add("ControlSize");
                hidden.Add("BackColor");
                hidden.Add("BackgroundImage");
                hidden.Add("BackgroundImageInfo");
                hidden.Add("Font");
                hidden.Add("AccessibleDescription");
                hidden.Add("AccessibleName");
                hidden.Add("AccessibleRole");
                hidden.Add("RightToLeft");
                hidden.Add("AllowDrop");
                hidden.Add("ContextMenu");
                hidden.Add("Enabled");
                hidden.Add("ImeMode");
                hidden.Add("Locked");
                hidden.Add("CausesValidation");
                hidden.Add("Modifiers");
                hidden.Add("AutoScroll");
                hidden.Add("AutoScrollMargin");
                hidden.Add("AutoScrollMinSize");
                hidden.Add("Cursor");
                hidden.Add("Visible");
                hidden.Add("DynamicProperties");
                hidden.Add("Tag");
                hidden.Add("DataBindings");
                hidden.Add("Anchor");
                hidden.Add("Dock");
                hidden.Add("DockPadding");
                return hidden;
            }
        }

        /// <summary>
        /// Append a list of protected properties to hide from the properties after the palette has been created.
        /// </summary>
        public override ArrayList FactoryHiddenProperties
        {
            get
            {
                // After the palette is created, the ImageInfo slots, fonts, layout and background
                // properties are hidden as well, leaving even fewer editable settings.
                ArrayList hidden = base.FactoryHiddenProperties;
                hidden.Add("StateVariableItems");
                hidden.Add("SelectedImageInfo");
                hidden.Add("UnselectedImageInfo");
                hidden.Add("ActiveImageInfo");
                hidden.Add("InactiveImageInfo");
                hidden.Add("Font");
                hidden.Add("ValueUnit");
                hidden.Add("ControlLocation");
                hidden.Add("BackgroundColor");
                hidden.Add("BackgroundImage");
                hidden.Add("BackgroundImageInfo");
                return hidden;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// If the control is attached, set the stateCache dependencies to the StateCacheUnused;
        /// </summary>
        public override void Attached()
        {
            // Every item's cache is reset to the unused marker before the base class attaches, so
            // the next value change for each item counts as new.
            foreach (StateVariableItem item in _StateVariableItems)
            {
                item.stateCache = StateCacheUnused;
            }
            base.Attached();
        }

        /// <summary>
        /// This is called by the storageManager when a state variable value changes.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="svid"></param>
        public override void StateVariableValueChanged(Storage.Object obj, ushort svid)
        {
            // Notifications are ignored unless the control is readable, so a non-readable button
            // keeps its cached state and appearance.
            if (IsReadable)
            {
                for (int i = 0; i < _StateVariableItems.Count; i++)
                {
                    StateVariableItem item = _StateVariableItems[i];

                    // An item matches only when both the storage object and the state variable id
                    // agree and its variable supports an Active flag; other items are skipped.
                    if (item.OBJ == obj && item.svID == svid && item.SV != null && 
                        item.SV is IHProActiveSV)
                    {
                        IHProActiveSV hPROS = ((IHProActiveSV)item.SV);

                        // Maps the flag to 1 or 0 so it can be compared with the float cache;
                        // equal values mean nothing changed and no repaint happens.
                        float newStateCache = (hPROS.Active ? 1f : 0f);

                        if (newStateCache != item.stateCache)
                        {
                            item.stateCache = newStateCache;

                            // Only the first item drives the LED state. For items [A, B], a change
                            // on B from inactive to active moves B's cache from 0 to 1 and
                            // repaints, but _isActive stays as A reported it.
                            if (i == 0)
                            {
                                _isActive = hPROS.Active;
                            }
                            InvalidateEx();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assign the value to the active parameter.
        /// </summary>
        /// <param name="value"></param>
        private void UpdateSVState(bool value)
        {
            // Writes happen only when the control is writeable, and they reach every
            // active-capable item, not just the first one. Each write fires a Set notification
            // with this button as the source.
            if (IsWriteable)
            {
                foreach (StateVariableItem item in _StateVariableItems)
                {
                    if (item.SV != null && item.SV is IHProActiveSV)
                    {
                        IHProActiveSV hPROS = ((IHProActiveSV)item.SV);
                        hPROS.Active = value;
                        item.SV.FireChangeNotification(this, eSvChangeType.Set);
                    }
                }
            }
        }

        /// <summary>
        /// If the parent is a selector panel, set the selected band or channel. 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Only left clicks with a parent panel select anything. The button marks itself
            // selected before calling the panel.
            if (e.Button == MouseButtons.Left && _parentPanel != null)
            {
                _isSelected = true;
                // PageType buttons select a band and pass both band and channel numbers; every
                // other selector type selects a channel by number only.
                if (_selectorType == SelectorType.PageType)
                {
                    _parentPanel.SetSelectedBand(_bandNumber, _channelNumber, null);
                }
                else
                {
                    _parentPanel.SetSelectedChannel(_channelNumber, null);
                }
                InvalidateEx();
            }
            // The base handler runs for every click, including ones ignored above, so Click
            // subscribers are still notified.
            base.OnMouseClick(e);
        }

        /// <summary>
        /// Repaints so the focus rectangle appears or disappears with focus.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            InvalidateEx();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            InvalidateEx();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Hides the cursor while over the control when the panel asks for it.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // The panel's HideCursorCount is raised on enter and lowered on leave under the same
            // condition, pairing each Cursor.Hide with a Cursor.Show.
            CustomControlPanel cc = this.ParentForm as CustomControlPanel;
            if (cc != null && cc.HideCursor == true)
            {
                cc.HideCursorCount += 1;
                Cursor.Hide();
            }
        }

        /// <summary>
        /// Shows the cursor again when leaving the control if the panel hides it.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            CustomControlPanel cc = this.ParentForm as CustomControlPanel;
            if (cc != null && cc.HideCursor == true)
            {
                cc.HideCursorCount -= 1;
                Cursor.Show();
            }
        }

        /// <summary>
        /// Adds items to the context menu strip held in _contexMenuStrip. A non-writeable control
        /// gets no items at all, not even the mixed-state editor.
        /// </summary>
        public override void SetupContextMenu()
        {
            if (!IsWriteable)
                return;
            // In PageType mode, the active toggle is offered only for parametric EQ curves that
            // have an ACTIVE primary state variable, and Reset Curve only when the curve reports
            // IsWorthDrawing.
            if (_selectorType == SelectorType.PageType )
            {
                if (this._curve != null )
                {
                    if( _curve is TeltaNexParametricEQCurve )
                    {
                        StateVariable activeSV = _curve.GetPrimarySV((ushort)ParameterIndex.ACTIVE);
                        if( activeSV != null )
                        {
                            ToolStripMenuItem addDymanicItem = new ToolStripMenuItem();
                            // The menu text shows the action that ToggleActive will perform from
                            // the current state.
                            addDymanicItem.Text = _isActive == true ? "Set Inactive" : "Set Active";
                            addDymanicItem.Click += new EventHandler(ToggleActive);
                            this._contexMenuStrip.Items.Add(addDymanicItem);
                        }
                    }
                    if ( _curve.IsWorthDrawing)
                    {
                        ToolStripMenuItem addDynamicItem = new ToolStripMenuItem();
                        addDynamicItem.Text = "Reset Curve";
                        addDynamicItem.Click += new EventHandler(ResetCurve);
                        this._contexMenuStrip.Items.Add(addDynamicItem);
                    }
                }
            }
            else
            {
                // For channel selectors, _channel is checked before _dynChannel. Only the dynamic
                // branch can add Reset Curve, and only when DynCurve is set and worth drawing.
                if (this._channel != null)
                {
                    if (_parentPanel != null && _parentPanel.DisplayActiveLed == true)
                    {
                        ToolStripMenuItem addDymanicItem = new ToolStripMenuItem();
                        addDymanicItem.Text = _isActive == true ? "Set Inactive" : "Set Active";
                        addDymanicItem.Click += new EventHandler(ToggleActive);
                        this._contexMenuStrip.Items.Add(addDymanicItem);
                    }
                }
                else if (this._dynChannel != null)
                {
                    if( _parentPanel != null && _parentPanel.DisplayActiveLed == true )
                    {
                        ToolStripMenuItem addDymanicItem = new ToolStripMenuItem();
                        addDymanicItem.Text = _isActive == true ? "Set Inactive" : "Set Active";
                        addDymanicItem.Click += new EventHandler(ToggleActive);
                        this._contexMenuStrip.Items.Add(addDymanicItem);
                    }
                    if( this.DynCurve != null && this.DynCurve.IsWorthDrawing )
                    {
                        ToolStripMenuItem addDynamicItem = new ToolStripMenuItem();
                        addDynamicItem.Text = "Reset Curve";
                        addDynamicItem.Click += new EventHandler(ResetCurve);
                        this._contexMenuStrip.Items.Add(addDynamicItem);
                    }
                }
            }

            // The mixed-state editor entry is added in every mode when the control has multiple
            // parameters.
            if (this.HasMultipleParameters == true)
            {
                ToolStripMenuItem aboutTELTANEXItem = new ToolStripMenuItem();
                aboutTELTANEXItem.Text = "Mixed State Editor";
                
                aboutTELTANEXItem.Click += new EventHandler(this.MixedStateEditor);
                _contexMenuStrip.Items.Add(aboutTELTANEXItem);
            }

        }

        /// <summary>
        /// Opens a modal slider popup with an on/off preference over this control's state variable
        /// items. It is disposed only after the dialog returns.
        /// </summary>
        void MixedStateEditor( object sender, EventArgs e)
        {
            PopupMVSliders mvs = new PopupMVSliders();
            mvs.StateVariableItems = StateVariableItems;
            mvs.CallingControl = this;
            mvs.ControlPreferrence = PreferredControl.ON_OFF;
            mvs.Generate();
            mvs.ShowDialog();
            mvs.Dispose();
        }

        /// <summary>
        /// Every drag over the button is refused. The None effect is also copied into dde.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            e.Effect = DragDropEffects.None;
            dde = e.Effect;
            return;

        }

        /// <summary>
        /// Goes through the IsActive property so the toggle is written to the state variables and
        /// repainted.
        /// </summary>
        void ToggleActive( object sender, EventArgs e)
        {
            IsActive = !IsActive;
        }

        /// <summary>
        /// Resets _curve when it is set; the dynamic curve is reset only when there is no EQ curve.
        /// </summary>
        void ResetCurve( object sender, EventArgs e)
        {
            if (_curve != null)
            {
                _curve.ResetCurve();
            }
            else if( _dynCurve != null )
            {
                _dynCurve.ResetCurve(false, false);
            }
        }

		/// <summary>
		/// Warns when the button is moved out of its selector panel while in the designer.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnParentChanged(EventArgs e )
		{
			// Warns only in the designer, when the new parent is not a selector panel but the
			// button is still linked to one. Removing the button entirely, with Parent null, does
			// not warn.
			base.OnParentChanged( e );
			TeltaNexSelectorPanel cp = this.Parent as TeltaNexSelectorPanel;
			if( DesignMode && Parent != null && cp == null && _parentPanel != null )
				MessageBox.Show("It is not allowed to remove selector buttons from their selector panel. Please UNDO this change with Edit|Undo menu.", "Invalid Operation");
		}

        /// <summary>
        /// Composes background, face and highlight into an off-screen bitmap the size of the
        /// control, then copies it to the target in one unscaled draw. The bitmap and its Graphics
        /// are disposed after the copy.
        /// </summary>
        public override void  Draw(Graphics gr)
        {
            UndoExTransparentStyle();

            Bitmap bmp = new Bitmap(Width, Height);
            Graphics dc = Graphics.FromImage(bmp);

            DrawBackground(bmp, dc);
            DrawFast(dc);
                DrawHighlightImage(dc, bmp, this.ClientRectangle);

            gr.DrawImageUnscaled(bmp, this.ClientRectangle);

            dc.Dispose();
            bmp.Dispose();
        }

        /// <summary>
        /// Layers are painted in order, each over the previous one: the runtime background, then
        /// the face, LED, shadowed text, alert icons, mixed-state icon and focus rectangle. The
        /// fast background is skipped in the designer.
        /// </summary>
        public void DrawFast(Graphics dc)
        {
			if( !DesignMode )
				DrawFastBackground( dc );

            if (_isSelected)
            {
                // With an image, the state color fills the whole client area first and the image
                // is drawn over it through DrawImageUsingDrawState. Without one, a pushed or
                // normal button border is drawn and the inside is filled with the color passed
                // through AdjustColor and greyMatrix.
                if (_selectedImageInfo != null && _selectedImageInfo.Image != null)
                {
                    dc.FillRectangle(new SolidBrush(_selectedColor), this.ClientRectangle);
                    DrawImageUsingDrawState(dc, _selectedImageInfo.Image, this.ClientRectangle, 0.15f);
                }
                else
                {
                    // The fill is inset 2 px on each side, leaving the button border visible; a 50
                    // x 50 control fills (2, 2, 46, 46).
                    Rectangle rect = new Rectangle(2, 2, Width - 4, Height - 4);
                    ControlPaint.DrawButton(dc, ClientRectangle, ButtonState.Pushed);
                    dc.FillRectangle(new SolidBrush(AdjustColor(_selectedColor, greyMatrix )), rect);
                }
            }
            else
            {
                if (_unselectedImageInfo != null && _unselectedImageInfo.Image != null)
                {
                    dc.FillRectangle(new SolidBrush(_unselectedColor), this.ClientRectangle);
                    DrawImageUsingDrawState(dc, _unselectedImageInfo.Image, this.ClientRectangle, 0.15f);
                }
                else
                {
                    // Same 2 px inset as the selected case, but the border is drawn in the normal,
                    // unpushed style.
                    Rectangle rect = new Rectangle(2, 2, Width - 4, Height - 4);
                    ControlPaint.DrawButton(dc, ClientRectangle, ButtonState.Normal);
                    dc.FillRectangle(new SolidBrush(AdjustColor(_unselectedColor, greyMatrix )), rect);
                }
            }


            // The LED is drawn only when the control is readable and the parent panel shows active
            // LEDs; it is sized from the active image.
            if (IsReadable && _parentPanel != null && _parentPanel.DisplayActiveLed == true)
            {
                Size imgSize = _activeImageInfo.Image.Size;
                // The LED starts one sixth in from the top-left corner, and each side is capped at
                // half the control. For a 50 x 50 control and a 32 x 32 image: the offset is 8,
                // the limit is min(50 - 16, 25) = 25, so the image is drawn at (8, 8) as 25 x 25.
                // A 12 x 12 image keeps its own size.
                int xOffset = this.Width / 6;
                int xWidth = imgSize.Width;

                int maxWidth = this.Width - (xOffset * 2);
                if (maxWidth > this.Width / 2)
                    maxWidth = this.Width / 2;
                if (xWidth > maxWidth)
                    xWidth = maxWidth;

                int yOffset = this.Height / 6;
                int yWidth = imgSize.Height;

                int maxHeight = this.Height - (yOffset * 2);
                if (maxHeight > this.Height / 2)
                    maxHeight = this.Height / 2;
                if (yWidth > maxHeight)
                    yWidth = maxHeight;

                // Skips drawing when a side shrinks to zero; for a control 1 px wide, the
                // half-width limit is 0, so xWidth becomes 0.
                if (xWidth > 0 && yWidth > 0)
                {
                    Rectangle rect = new Rectangle(xOffset, yOffset, xWidth, yWidth);
                    // The same rectangle is used for both states; only the image changes with
                    // _isActive.
                    if (_isActive)
                        dc.DrawImage(_activeImageInfo.Image, rect, 0, 0, imgSize.Width, imgSize.Height, GraphicsUnit.Pixel );
                    else
                        dc.DrawImage(_inactiveImageInfo.Image, rect, 0, 0, imgSize.Width, imgSize.Height, GraphicsUnit.Pixel );
                }

            }

            if (!string.IsNullOrEmpty(_text))
            {
                Color c = ForeColor; 
                SolidBrush oldBrush = new SolidBrush(c);
                // Picks a contrasting shadow from the sum of the RGB channels: white text (765)
                // gets a black shadow, while navy (0, 0, 128 sums to 128) gets a white one.
                int test = c.R + c.G + c.B;
                Color otherColor =  test > 192 ? Color.Black : Color.White;
                SolidBrush highlightBrush = new SolidBrush(otherColor);

                // The panel's LabelFont takes priority, so all buttons on one panel share a label
                // font.
                Font f = _parentPanel != null ? _parentPanel.LabelFont : Font;
                SizeF size = MeasureString(dc, _text, f);
                // Centers the measured text; 30 px of text on a 50 px button starts at x = 25 - 15
                // = 10.
                float x = this.ClientRectangle.Width / 2f - size.Width / 2f;
                float y = this.ClientRectangle.Height / 2f - size.Height / 2f;
                // The shadow is drawn 1 px right and down first, so the text in the real color
                // lands on top of it.
                dc.DrawString(_text, f, highlightBrush, x + 1, y + 1);
                dc.DrawString(_text, f, oldBrush, x, y);
            }

            // Alert icons follow the panel's LED setting and are suppressed whenever OverrideAlert
            // is set.
            if (OverrideAlert == false && _parentPanel != null && _parentPanel.DisplayActiveLed)
            {
                // The alert icon sits 2 px from the top right corner: the plain one when
                // unattached and the red one when detached, as on the graphs.
                if (_controlAttachMode == ControlAttachMode.Unattached)
                    dc.DrawImage(AlertIcon, this.Width - AlertIcon.Width - 2, 2);
                else if (_controlAttachMode == ControlAttachMode.Detached)
                    dc.DrawImage(AlertIconRed, this.Width - AlertIcon.Width - 2, 2);
            }

            // The mixed-state icon is drawn at (4, 4) at its natural size, only when the panel
            // shows LEDs.
            if (_parentPanel != null && _parentPanel.DisplayActiveLed == true && this.MixedState == true)
                dc.DrawImage(AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
            
            // The focus rectangle is inset 4 px on every side, for example (4, 4, 42, 42) on a 50
            // x 50 button. It is drawn only when SeeFocus is set and the control has focus.
            if (this.SeeFocus == true && this.Focused)
            {
                Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
                rect.Inflate(-4, -4);
                ControlPaint.DrawFocusRectangle(dc, rect);
            }
        }

        public void PaintTransparentBackground(Control c, Bitmap b)
        {
        }

        /// <summary>
        /// WriteProperties is the method that the panel will call to set the properties
        /// on the images that it has saved 
        /// </summary>
        /// <param name="h">
        /// This is a reference to the hash table that holds a set of
        /// key value pairs which indentify all of the properties that belong to this
        /// object
        /// </param>
        public override void WriteProperties(Hashtable h)
        {
            // First we let the base class write its properties, then we write our own.
            // this way any settings that are common to all classes can be written first
            base.WriteProperties(h);

            // The enum is saved by name; ReadProperties parses it back with Safe.ToEnum.
            h.Add("SelectorType", _selectorType.ToString());

            // A registered image saves its handle. An unregistered image is first registered with
            // the librarian as a FILE resource, and the returned item replaces the slot, so later
            // saves reuse that handle. A null slot or null image writes no key, and loading then
            // keeps the constructor default.
            if (_selectedImageInfo != null)
            {
                if (_selectedImageInfo.Handle != -1)
                {
                    h.Add("SelectedImageHandle", _selectedImageInfo.Handle.ToString());
                }
                else if (_selectedImageInfo.Image != null)
                {
                    _selectedImageInfo = ImageLibrarian.Instance.LookupResource(_selectedImageInfo.Image, ResType.FILE);
                        h.Add("SelectedImageHandle", _selectedImageInfo.Handle.ToString());
                }
            }

            if (_unselectedImageInfo != null)
            {
                if (_unselectedImageInfo.Handle != -1)
                {
                    h.Add("UnselectedImageHandle", _unselectedImageInfo.Handle.ToString());
                }
                else if (_unselectedImageInfo.Image != null)
                {
                    _unselectedImageInfo = ImageLibrarian.Instance.LookupResource(_unselectedImageInfo.Image, ResType.FILE);
                        h.Add("UnselectedImageHandle", _unselectedImageInfo.Handle.ToString());
                }

            }

            // The active and inactive slots go through the same register-then-save steps but are
            // read without a null check, relying on the slot being filled.
            if (_activeImageInfo.Handle != -1)
            {
                h.Add("ActiveImageHandle", _activeImageInfo.Handle.ToString());
            }
            else if (_activeImageInfo.Image != null)
            {
                _activeImageInfo = ImageLibrarian.Instance.LookupResource(_activeImageInfo.Image, ResType.FILE);
                    h.Add("ActiveImageHandle", _activeImageInfo.Handle.ToString());
            }

            if (_inactiveImageInfo.Handle != -1)
            {
                h.Add("InactiveImageHandle", _inactiveImageInfo.Handle.ToString());
            }
            else if (_inactiveImageInfo.Image != null)
            {
                _inactiveImageInfo = ImageLibrarian.Instance.LookupResource(_inactiveImageInfo.Image, ResType.FILE);
                    h.Add("InactiveImageHandle", _inactiveImageInfo.Handle.ToString());
            }

            // Numbers are written as strings and colors through Safe.FromColor; ReadProperties
            // reverses each one with the matching Safe conversion.
            h.Add("CurveIndex", _curveIndex.ToString());
            h.Add("BandNumber", _bandNumber.ToString());
            h.Add("ChannelNumber", _channelNumber.ToString());
            h.Add("SelectedColor", Safe.FromColor(_selectedColor));
            h.Add("UnselectedColor", Safe.FromColor(_unselectedColor));
            
            // The Text key exists only for non-empty labels, so loading a button saved without a
            // label keeps its current text.
            if (!string.IsNullOrEmpty(_text))
            {
                h.Add("Text", _text.ToString());
            }
            // TabIndex is stored so the panel's keyboard order survives a save and reload.
            h.Add("TabIndex", TabIndex.ToString());
        }

        /// <summary>
        /// ReadProperties is the method that the panel will call to get the properties
        /// on the images that it has saved.
        /// </summary>
        /// <param name="h">
        /// This is a reference to the hash table that holds a set of
        /// key value pairs which indentify all of the properties that belong to this
        /// object.
        /// </param>
        public override void ReadProperties(Hashtable h)
        {
            // First we let the base class read its properties, then we read our own.
            // this way any settings that are common to all classes can be read first
            base.ReadProperties(h);

            // Each Safe conversion is given the current field value as its fallback, so keys
            // absent from the table leave the constructed defaults in place.
            _selectorType = (SelectorType)Safe.ToEnum(typeof(SelectorType), h["SelectorType"], _selectorType);

            // A saved handle is parsed (falling back to -1), passed through GetForwardingHandle,
            // and then looked up. If nothing is found, the user is told and the slot gets a blank
            // 1 x 1 bitmap, so drawing and later saves still find a non-null item.
            if (h["SelectedImageHandle"] != null)
            {
                int handle = Safe.ToInt(h["SelectedImageHandle"], -1);
                handle = ImageLibrarian.Instance.GetForwardingHandle(handle);
                _selectedImageInfo = ImageLibrarian.Instance.LookupResource(handle);
            if (_selectedImageInfo == null)
            {
                MessageBox.Show("The Button Selected Image associated with this control has been lost and will have to be reset");
                _selectedImageInfo = new ImageInfoItem();
                _selectedImageInfo.Image = new Bitmap(1,1);

            }
            }


            // Same steps for the unselected slot: parse the handle, forward it, look it up, and
            // fall back to a 1 x 1 placeholder with a message.
            if (h["UnselectedImageHandle"] != null)
            {
                int handle = Safe.ToInt(h["UnselectedImageHandle"], -1);
                handle = ImageLibrarian.Instance.GetForwardingHandle(handle);
                _unselectedImageInfo = ImageLibrarian.Instance.LookupResource(handle);
                if (_unselectedImageInfo == null)
                {
                    MessageBox.Show("The Button Unselected Image associated with this control has been lost and will have to be reset");
                    _unselectedImageInfo = new ImageInfoItem();
                    _unselectedImageInfo.Image = new Bitmap(1,1);
                
                }
            }

            // The LED slots follow the same lookup and fallback, keeping ActiveImage and the LED
            // sizing in DrawFast supplied with an image.
            if (h["ActiveImageHandle"] != null)
            {
                int handle = Safe.ToInt(h["ActiveImageHandle"], -1);
                handle = ImageLibrarian.Instance.GetForwardingHandle(handle);
                _activeImageInfo = ImageLibrarian.Instance.LookupResource(handle);
                if (_activeImageInfo == null)
                {
                    MessageBox.Show("The LED Active Image associated with this control has been lost and will have to be reset");
                    _activeImageInfo = new ImageInfoItem();
                    _activeImageInfo.Image = new Bitmap(1, 1);
                }
            }

            if (h["InactiveImageHandle"] != null)
            {
                int handle = Safe.ToInt(h["InactiveImageHandle"], -1);
                handle = ImageLibrarian.Instance.GetForwardingHandle(handle);
                _inactiveImageInfo = ImageLibrarian.Instance.LookupResource(handle);
                if (_inactiveImageInfo == null)
                {
                    MessageBox.Show("The LED Inactive Image associated with this control has been lost and will have to be reset");
                    _inactiveImageInfo = new ImageInfoItem();
                    _inactiveImageInfo.Image = new Bitmap(1, 1);
                }

            }

            // Missing or unparsable numbers keep the current values passed in as fallbacks.
            _curveIndex = Safe.ToInt(h["CurveIndex"], _curveIndex);
            _bandNumber = Safe.ToInt(h["BandNumber"], _bandNumber);
            _channelNumber = Safe.ToInt(h["ChannelNumber"], _channelNumber);

            // Colors fall back to the current fields, which are DarkGray and Black unless changed.
            _selectedColor = Safe.ToColor(h["SelectedColor"], _selectedColor);
            _unselectedColor = Safe.ToColor(h["UnselectedColor"], _unselectedColor);
            _text = Safe.ToString(h["Text"], _text);
            // Restores tab order, keeping the current TabIndex when the key is missing.
            this.TabIndex = Safe.ToInt(h["TabIndex"], this.TabIndex);
        }

        /// <summary>
        /// This is called by the custom control panel just before save to cull out ImageInfoItems that are no longer
        /// being used.
        /// </summary>
        public override void MarkImages()
        {
            // After the base class marks its own images, each of the four slots is registered with
            // the librarian if needed and its handle is marked as in use. All four slots are read
            // without null checks.
            base.MarkImages();

            ImageLibrarian lib = ImageLibrarian.Instance;
            // Registering comes before marking, so an image assigned through SelectedImage since
            // the last save gets a handle and is marked in the same pass.
            if (_selectedImageInfo.Image != null && _selectedImageInfo.Handle == -1)
            {
                _selectedImageInfo = lib.LookupResource(_selectedImageInfo.Image, ResType.FILE);
            }
            if (_selectedImageInfo.Handle != -1)
            {
                lib.MarkItem(_selectedImageInfo.Handle);
            }

            // Same register-then-mark order for the unselected image.
            if (_unselectedImageInfo.Image != null && _unselectedImageInfo.Handle == -1)
            {
                _unselectedImageInfo = lib.LookupResource(_unselectedImageInfo.Image, ResType.FILE);
            }
            if (_unselectedImageInfo.Handle != -1)
            {
                lib.MarkItem(_unselectedImageInfo.Handle);
            }

            // The LED images follow the same two steps, so all four slots are marked whenever they
            // hold a valid handle.
            if (_activeImageInfo.Image != null && _activeImageInfo.Handle == -1)
            {
                _activeImageInfo = lib.LookupResource(_activeImageInfo.Image, ResType.FILE);
            }
            if (_activeImageInfo.Handle != -1)
            {
                lib.MarkItem(_activeImageInfo.Handle);
            }
            if (_inactiveImageInfo.Image != null && _inactiveImageInfo.Handle == -1)
            {
                _inactiveImageInfo = lib.LookupResource(_inactiveImageInfo.Image, ResType.FILE);
            }
            if (_inactiveImageInfo.Handle != -1)
            {
                lib.MarkItem(_inactiveImageInfo.Handle);
            }
        }
        #endregion
    }
}
