/*
 * A WinForms on/off toggle button that holds a list of system functions, each flagged as an "on"
 * or an "off" function, and runs one group or the other when clicked. A left mouse action, chosen
 * by Action, flips m_state between 0 and 1 and then executes the functions whose flag matches the
 * new state. Attach status (unattached, detached or attached) is recomputed by
 * AssessControlAttachMode whenever the list is replaced, loaded, readdressed or a function reports
 * a connection change, and DrawFast reads it to show an alert icon. Settings persist through
 * hashtable properties plus a ComplexProperties XML block with separate on and off groups. Older
 * files with one on and one off function are parsed into scratch functions and converted in
 * ReadProperties.
 */
using System;
using System.Collections;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Controls.Interfaces;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage.Presets;

namespace TELTANEX.VALRIBEX.Controls
	{
    /// <summary>
    /// Registers the control in the toolbox with its name, image and description, and uses the
    /// shared base designer.
    /// </summary>
    [ToolboxOrder(37), TeltaNexControl]
    [ToolboxName("Button - System Functions On/Off"), ToolboxBitmapAttribute(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.SystemButton.png")]
    [Description("On/Off System Button Control")]
    [Designer(typeof(TeltaNexBaseDesigner))]
    public class TeltaNexOnOffSystemButton : TeltaNexControl, IDrawFastControl, ISystemFunctionSupport, IHProReaddressable, 
        IHProAddressBumpable, IGenerateControlFromPanel
        {
        #region TeltaNexOnOffSystemButton members
        /// <summary>
        /// Static, so it is shared by every instance; each constructor writes 66 or 60 into it just
        /// before sizing, so it holds the width of the most recently created button.
        /// </summary>
        private static int m_DefaultWidth; // default values for the initial size of this control 
        /// <summary>
        /// Height used by both construction branches.
        /// </summary>
        private static int m_DefaultHeight = 20;
        private ImageInfoItem m_ImageInfo;      // default image to be displayed as the button
        private Color m_cOnColor;               // default color of the button in the "on" or pressed state
        private Color m_cOffColor;              // default color of the button in the "off" or unpressed state
        private string m_OnText = "";           // default text to be shown on the button in the "on" state
        private string m_OffText = "";          // default text to be shown on the button in the "off" state
        private string m_MixedText = "";        // default text to be shown on the button when the props are mixed
        /// <summary>
        /// Alert text used whenever no connected system function is attached, both at construction
        /// and when AssessControlAttachMode finds none.
        /// </summary>
        private static string s_unattachedString = "No system functions attached.";
        /// <summary>
        /// Selects which one of OnMouseDown, OnMouseUp or OnMouseClick toggles the state and runs
        /// functions; the other two only pass the event on to the base class.
        /// </summary>
        private OnOffAction m_ClickAction = OnOffAction.OnClick;    // default mechanism to recall the preset (OnUp or OnDown)
        /// <summary>
        /// Owned by the control: replacing it through SystemFunctions disposes dropped entries, and
        /// Dispose disposes every entry and sets the field to null.
        /// </summary>
        private List<SystemFunction> _systemFunctions;
        /// <summary>
        /// Hold arguments parsed from the older single-function XML tags until ReadProperties turns
        /// them into real functions; they stay null when no such tag was read.
        /// </summary>
        private SystemFunction _scratchSystemFunctionOn;
        private SystemFunction _scratchSystemFunctionOff;
        /// <summary>
        /// Within this class only 0 or 1 is ever written here, by the State setter, clicks and
        /// preset sync, while drawing still handles values in between.
        /// </summary>
        private float m_state;                  // "off" by default. 0 represents off, 1 represents on, anything inbetween represents mixed

        #region Constructors
        /// <summary>
        /// Picks one of two default looks: when CreatingControlOnCCPanel is set, a plain button
        /// image with "ON"/"OFF" text and a 66-wide body; otherwise the on/off image, single-space
        /// text and a 60-wide body.
        /// </summary>
        public TeltaNexOnOffSystemButton()
            {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            _controlType = eControlCompatibility.Numeric | eControlCompatibility.Text;
            // TeltaNexButton is the one morph type listed, and MorphMe recognizes it as a source
            // to copy from.
            _SupportedMorphTypes = new Type[]{typeof(TeltaNexButton)};

            // The image lookups below go through the shared ImageLibrarian instance.
            ImageLibrarian il = ImageLibrarian.Instance;
            // give this control a transparent backcolor, because it does not always fill up its entire rectangle
            this.BackColor = Color.Transparent;

            if (CreatingControlOnCCPanel)
                {
                m_ImageInfo = il.LookupResource("TELTANEX.VALRIBEX.Controls.Images.EmptyButton.png", ResType.THIS_DLL);
                m_OnText = "ON";
                m_OffText = "OFF";
                m_DefaultWidth = 66;
                m_cOnColor = Color.FromArgb(0, 192, 0);
                m_cOffColor = Color.FromArgb(100, 100, 100);
                this.Font = new Font("Estrangelo Edessa", 8, FontStyle.Bold);
                ForeColor = Color.WhiteSmoke;
                }
            else
                {
                m_ImageInfo = il.LookupResource("TELTANEX.VALRIBEX.Controls.Images.OnOffButton.png", ResType.THIS_DLL);
                m_OnText = " ";
                m_OffText = " ";
                m_DefaultWidth = 60;
                m_cOnColor = Color.Green;
                m_cOffColor = Color.DarkGray;
                }

            // Must follow the branch above, because m_DefaultWidth is only set there.
            Size = new Size(m_DefaultWidth, m_DefaultHeight);
            // The list starts empty, which is why the unattached alert text is set next.
            _systemFunctions = new List<SystemFunction>();

            AlertString = s_unattachedString;
            HelpLink = "System_Button_-_On_Off.htm";

            //enable drag drop
            AllowDrop = true;
            }
        #endregion

        /// <summary>
        /// Unhooks each function's ConnectionChanged before disposing it, so the function no longer
        /// calls back into this control; afterwards _systemFunctions is null.
        /// </summary>
        protected override void Dispose( bool disposing )
            {
            if( disposing )
            {
                if (_systemFunctions != null)
                {
                    foreach (SystemFunction sf in _systemFunctions)
                    {
                        sf.ConnectionChanged -= new ConnectionChangedDelegate(SystemFunction_ConnectionChanged);
                        sf.Dispose();
                    }
                    _systemFunctions.Clear();
                    _systemFunctions = null;
                }
            }
            base.Dispose( disposing );
            }

        #region Properties
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        override public double Version
            {
            // Written under the Version key by WriteProperties; ReadProperties does not read it
            // back.
            get { return 1.1; }
            }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        override public String HappyClassName
            {
            get { return "System Button - On/Off"; }
            }

        #region System Functions
        [PropertyOrder(200), Category("\t\t\t\t\t\tSystem Functions"), DefaultValue(null), DisplayName("System Functions")]
        [TypeConverter(typeof(SystemFunctionConverter))]
        [Description("Assigns specific system operations to be performed when the button is pressed.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Editor("TELTANEX.VALRIBEX.Controls.SystemControlFunctions.SystemFunctionEditor", typeof(UITypeEditor))]
        public List<SystemFunction> SystemFunctions
        {
            get
            {
                return _systemFunctions;
            }
            set
            {
                // Replacing the list disposes every function in the old list that is not also in
                // the new list; the new list is taken as is, not copied.
                foreach (SystemFunction sf in _systemFunctions)
                {
                    // Every old function is unhooked, including ones kept in the new list, because
                    // all kept functions are hooked again below.
                    sf.ConnectionChanged -= new ConnectionChangedDelegate(SystemFunction_ConnectionChanged);
                    // Example: old [A, B], new [B, C]: A is unhooked and disposed, B is unhooked
                    // but kept, then B and C are hooked. A null value disposes all old functions
                    // and leaves an empty list.
                    if (value == null || !value.Contains(sf))
                        sf.Dispose();
                }

                if (value == null)
                {
                    _systemFunctions = new List<SystemFunction>();
                }
                else
                {
                    _systemFunctions = value;
                }

                // Reassessment runs on the new list before hooking, and in live mode it also
                // resyncs the button with device presets.
                AssessControlAttachMode();
                foreach (SystemFunction sf in _systemFunctions)
                {
                    // Functions of type None are never hooked, so they never trigger reassessment.
                    if (sf.Type != SystemFunctionType.None)
                    {
                        sf.ConnectionChanged += new ConnectionChangedDelegate(SystemFunction_ConnectionChanged);
                    }
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<SystemFunction> OnSystemFunctions
            {
            get
                {
                // Builds a fresh list on every read, so adding to or removing from the result does
                // not change the control; together with OffSystemFunctions, each function lands in
                // exactly one group.
                List<SystemFunction> sfList = new List<SystemFunction>();
                foreach (SystemFunction sf in _systemFunctions)
                    {
                    if (sf.IsOnFunction)
                        {
                        sfList.Add(sf);
                        }
                    }
                return sfList;
                }
            }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<SystemFunction> OffSystemFunctions
            {
            get 
                {
                // Mirror of OnSystemFunctions for functions whose IsOnFunction is false, again as
                // a fresh copy per read.
                List<SystemFunction> sfList = new List<SystemFunction>();
                foreach (SystemFunction sf in _systemFunctions)
                    {
                    if (!sf.IsOnFunction)
                        {
                        sfList.Add(sf);
                        }
                    }
                return sfList;
                }
            }
        #endregion

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanResize
            {
            get { return true; }
            }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ControlGenerationText
            {
            set
                {
                // Write-only; the value becomes the control's Text, while DrawFast renders OnText,
                // OffText or MixedText instead.
                Text = (string) value;
                }
            }

        [DisplayName("Button Action"), Category("\t\t\t\tButton")]
        [Description("Determines when an event occurs when the button is clicked. OnClick is recommended.")]
        [PropertyOrder(400), DefaultValue(typeof(OnOffAction), "OnClick")]
        public OnOffAction Action
            {
            get { return m_ClickAction; }
            set { m_ClickAction = value;}
            }

        [PropertyOrder(410), DisplayName("Font"), Category("\t\t\t\tButton")]
        [Description("The font of the text.")]
        [Editor(typeof(FontEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(TeltaNexFontContverter))]
        [DefaultValue(typeof(Font), "Microsoft Sans Serif")]
        public Font LabelFont
            {
            // Alias for Font with its own grid entry; Font itself is listed in HiddenProperties,
            // so edits come through here and trigger a repaint. TextColor does the same for
            // ForeColor.
            get { return Font; }
            set
                {
                Font = value;
                InvalidateEx();
                }
            }

        [PropertyOrder(420), DisplayName("Text Color"), Category("\t\t\t\tButton")]
        [Description("The color of the text.")]
        [DefaultValue(typeof(Color), "Black")]
        public Color TextColor
            {
            get {return ForeColor;}
            set
                {
                ForeColor = value;
                InvalidateEx();
                }
            }

        [DisplayName("Button Image"), Category("\t\t\t\tButton")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("USE ONLY in DevStudio Not in SystemArchitect.")]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(UITypeEditor))]
        [PropertyOrder(430)]
        public Image Image
            {
            // The setter wraps any image as an unregistered file image with handle -1;
            // WriteProperties and MarkImages later register such images with the ImageLibrarian to
            // obtain a real handle.
            get { return m_ImageInfo.Image; }
            set
                {
                m_ImageInfo = new ImageInfoItem(-1, null, value, false, ResType.FILE);
                InvalidateEx();
                }
            }

        [PropertyOrder(435), DisplayName("Button Image"), Category("\t\t\t\tButton")]
        [Description("The image displayed as the button. ")]
        [Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor", typeof(UITypeEditor))]
        [TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexDefaultValueString("TELTANEX.VALRIBEX.Controls.Images.EmptyButton.png")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(ImageInfoConverter))]
        public ImageInfoItem ImageInfo
            {
            get { return m_ImageInfo; }
            set
                {
                // Items with handle -1 are ignored, so only library-registered images can be
                // assigned here, but the control repaints either way.
                if (value.Handle != -1)
                    m_ImageInfo = value;
                InvalidateEx();
                }
            }

        [PropertyOrder(450), DisplayName("On Color"), Category("\t\t\t\tButton")]
        [Description("The color of the button in the on state.")]
        public Color OnColor
            {
            get { return m_cOnColor; }
            set
                {
                m_cOnColor = value;
                InvalidateEx();
                }
            }

        [PropertyOrder(460), DisplayName("Off Color"), Category("\t\t\t\tButton")]
        [Description("The color of the button in the off state.")]
        public Color OffColor
            {
            get { return m_cOffColor; }
            set
                {
                m_cOffColor = value;
                InvalidateEx();
                }
            }

        [PropertyOrder(470), DefaultValue(""), DisplayName("On Text"), Category("\t\t\t\tButton")]
        [Description("The text on the button when in the on state.")]
        public string OnText
            {
            get { return m_OnText; }
            set
                {
                m_OnText = value;
                InvalidateEx();
                }
            }

        [PropertyOrder(480), DefaultValue(""), DisplayName("Off Text"), Category("\t\t\t\tButton")]
        [Description("The text on the button when in the off state.")]
        public string OffText
            {
            get { return m_OffText; }
            set 
                {
                m_OffText = value;
                InvalidateEx();
                }
            }

        [PropertyOrder(490), DefaultValue(""), DisplayName("Mixed Text"), Category("\t\t\t\tButton")]
        [Description("The text on the button when in a mixed state.")]
        public string MixedText
            {
            get { return m_MixedText; }
            set
                {
                m_MixedText = value;
                InvalidateEx();
                }
            }

        /// <summary>
        /// The declared default of 60,20 matches the non-panel size set in the constructor.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Size), "60,20")]
        [TeltaNexCopyPasteProperty(false)]
        public override Size ControlSize
            {
            get { return base.ControlSize; }
            set { base.ControlSize = value; }
            }

        public override System.Collections.ArrayList HiddenProperties
            {
            get
                {
                // Extends the base list with properties kept out of the grid, among them Font,
                // ForeColor and Image, which are edited through LabelFont, TextColor and ImageInfo
                // instead.
                System.Collections.ArrayList hiddenBaseProps = base.HiddenProperties;
                hiddenBaseProps.Add("AccessibleDescription");
                hiddenBaseProps.Add("AccessibleName");
                hiddenBaseProps.Add("AccessibleRole");
                hiddenBaseProps.Add("RightToLeft");
                hiddenBaseProps.Add("AllowDrop");
                hiddenBaseProps.Add("ContextMenu");
                hiddenBaseProps.Add("Enabled");
                hiddenBaseProps.Add("ImeMode");
                hiddenBaseProps.Add("Locked");
                hiddenBaseProps.Add("CausesValidation");
                hiddenBaseProps.Add("Modifiers");
                hiddenBaseProps.Add("AutoScroll");
                hiddenBaseProps.Add("AutoScrollMargin");
                hiddenBaseProps.Add("AutoScrollMinSize");
                hiddenBaseProps.Add("State");
                hiddenBaseProps.Add("BackColor");
                hiddenBaseProps.Add("Cursor");
                hiddenBaseProps.Add("Visible");
                hiddenBaseProps.Add("DynamicProperties");
                hiddenBaseProps.Add("Tag");
                hiddenBaseProps.Add("DataBindings");
                hiddenBaseProps.Add("Anchor");
                hiddenBaseProps.Add("Dock");
                hiddenBaseProps.Add("DockPadding");
                hiddenBaseProps.Add("BackgroundImage");
                hiddenBaseProps.Add("BackgroundImageInfo");
                hiddenBaseProps.Add("Font");
                hiddenBaseProps.Add("ForeColor");
                hiddenBaseProps.Add("Image");
                hiddenBaseProps.Add("ResetParamString");
                hiddenBaseProps.Add("ValueUnit");
                hiddenBaseProps.Add("ThisSVObject");
                hiddenBaseProps.Add("StateVariableItemsInfo");
                hiddenBaseProps.Add("OverrideAlert");

                return hiddenBaseProps;
                }
            }

        public override ArrayList FactoryHiddenProperties
            {
            get
                {
                // Adds names to the base factory hidden list, including ImageInfo, the image
                // property left visible by HiddenProperties.
                ArrayList factoryHiddenBaseProps = base.FactoryHiddenProperties;
                factoryHiddenBaseProps.Add("ImageInfo");
                factoryHiddenBaseProps.Add("OnValue");
                factoryHiddenBaseProps.Add("OffValue");
                factoryHiddenBaseProps.Add("ResetParamString");
                factoryHiddenBaseProps.Add("ValueUnit");
                factoryHiddenBaseProps.Add("ThisSVObject");
                factoryHiddenBaseProps.Add("StateVariableItemsInfo");

                return factoryHiddenBaseProps;
                }
            }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        [Obsolete("Use StateMixed instead.")]
        public bool State
            {
            get
                {
                // A value of 0.5 or above reads as true: 0.5 gives true and 0.49 gives false.
                if (StateMixed < 0.5f)
                    return false;
                else
                    return true;
                }
            set
                {
                // The setter stores exactly 1 or 0, never a mixed value, and repaints.
                if (value == true)
                    m_state = 1.0f;
                else
                    m_state = 0.0f;

                InvalidateEx();
                }
            }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public float StateMixed
            {
            // Read-only; the value changes only through State, through clicks via UserChangeState,
            // and through live preset sync.
            get { return m_state; }
            }

        #region Events
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
            {
            // Each mouse handler runs ExecuteFunction only for its own Action value, so one click
            // toggles exactly once; the state changes before the base call raises the event, so
            // subscribers already see the new state.
            if (m_ClickAction == OnOffAction.OnDown)
                ExecuteFunction(e);
            base.OnMouseDown(e);
            }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
            {
            if (m_ClickAction == OnOffAction.OnUp)
                ExecuteFunction(e);
            base.OnMouseUp(e);
            }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
            {
            base.OnMouseMove(e);
            // The hand cursor marks a usable button; an arrow is shown while Greyed.
            if (Greyed)
                {
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
                }
            else
                {
                this.Cursor = System.Windows.Forms.Cursors.Hand;
                }
            }

        protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
            {
            if (m_ClickAction == OnOffAction.OnClick)
                ExecuteFunction(e);
            base.OnMouseClick(e);
            }


        protected override void OnDragEnter(System.Windows.Forms.DragEventArgs e)
            {
            base.OnDragEnter(e);

            // Only PanelToolboxItem data is offered Copy; for other data the effect left by the
            // base call is kept and remembered in dde.
            if (e.Data.GetDataPresent("TELTANEX.VALRIBEX.Controls.PanelToolboxItem"))
                {
                AllowDrop = true;
                e.Effect = DragDropEffects.Copy;
                }

            dde = e.Effect;	//Remember the effect, so that other things, such as undo, can make sure Control.DoDragEffects is implemented
            }

        protected override void OnDragDrop(System.Windows.Forms.DragEventArgs drgevent)
            {
            base.OnDragDrop(drgevent);

            PanelToolboxItem pti = drgevent.Data.GetData("TELTANEX.VALRIBEX.Controls.PanelToolboxItem") as PanelToolboxItem;
            if (pti != null)
                {
                SystemFunction sfNew = null;
                // Only custom and master panel launch items produce a function; for any other type
                // the drop is ignored.
                if (pti.SystemFunctionType == SystemFunctionType.LaunchCustomPanel)
                    {
                    // Only the first panel name in the item is used; for a custom panel, the form
                    // id is looked up from that name.
                    sfNew = new LaunchCustomPanelFunction(GetCustomPanelFormId(pti.ControlPanelNames[0]), pti.ControlPanelNames[0]);
                    }
                else if (pti.SystemFunctionType == SystemFunctionType.LaunchMasterPanel)
                    {
                    sfNew = new LaunchMasterPanelFunction(pti.ControlPanelNames[0]);
                    }
                if (sfNew == null)
                    return;
                //set this systemfunction to the sf list so that it gets inserted into the undo/redo queue
                List<SystemFunction> lsfs = new List<SystemFunction>();
                lsfs.Add(sfNew);
                // Assigning a one-item list replaces the current functions rather than extending
                // them: the setter disposes every previously attached function and hooks the new
                // one.
                SystemFunctions = lsfs;
                }
            }
        #endregion

        #region support functions
        private void UserChangeState()
            {
            // Toggles around the midpoint: 1 becomes 0 and 0 becomes 1; a mixed value above 0.5
            // becomes 0, and one at or below 0.5 becomes 1 (0.7 gives 0, 0.5 gives 1).
            if (StateMixed > 0.5)
                m_state = 0.0f;
            else
                m_state = 1.0f;
            InvalidateEx();
            }

        private void ExecuteFunction(System.Windows.Forms.MouseEventArgs e)
            {
            // Only a left button outside design mode acts, so in the designer clicks never toggle
            // the state or run functions.
            if ((e.Button == MouseButtons.Left) && (this.DesignMode == false))
                {
                // The state is flipped first and the group matching the new state then runs: going
                // from off to on executes the on functions, going back executes the off functions.
                UserChangeState();
                if (m_state == 0)
                    {
                    // This is in the off state
                    ExecuteSystemFunctions(false);
                    }
                else
                    {
                    // This is in the on state
                    ExecuteSystemFunctions(true);
                    }
                }
            }

        protected override void OnParentChanged(System.EventArgs e)
            {
            // When hosted by an IDesignerHost, adds Remove Image and Reset Image verbs to this
            // control's designer; the text check keeps repeated parent changes from adding them
            // twice, and inserting at 0 and 1 puts them ahead of existing verbs.
            base.OnParentChanged (e);
            // Now put the remove image verb in
            IDesignerHost idh = this.Container as IDesignerHost;
            if (idh != null)
                {
                IDesigner id = idh.GetDesigner(this) as IDesigner;
                if (id != null)
                    {
                    bool vexists = false;
                    foreach (DesignerVerb dv in id.Verbs)
                        {
                        if ((dv.Text == "Remove Image") || (dv.Text == "Reset Image"))
                            {
                            vexists = true;
                            }
                        }
                    if (vexists == false)
                        {
                            id.Verbs.Insert(0, new DesignerVerb("Remove Image", new EventHandler(RemoveImage)));
                            id.Verbs.Insert(1, new DesignerVerb("Reset Image", new EventHandler(ResetImage)));
                        }
                    }
                }
            }


        private void RemoveImage(object sender, System.EventArgs e)
            {
            IDesignerHost idh = this.Container as IDesignerHost;
            IUndoControl iuc = idh.GetService(typeof(IUndoControl)) as IUndoControl;
            
            // Records an undo step from the current image to null before clearing it, then
            // refreshes the grid entry; with no image, DrawFast draws only the colour fill and
            // text.
            iuc.CreatePropertiesChangedAction(this, new PropertyChangedItem[] { new PropertyChangedItem("Button Image", Image, null) });
            Image = null;
            RefreshPropertyGrid("Image");
            }

        private void ResetImage(object sender, System.EventArgs e)
            {
            // Captures the current image, switches to the library's empty button image, and
            // records before and after as one undo step.
            Image before = Image;
            ImageLibrarian il = ImageLibrarian.Instance;
            ImageInfo = il.LookupResource("TELTANEX.VALRIBEX.Controls.Images.EmptyButton.png", ResType.THIS_DLL);

            IDesignerHost idh = this.Container as IDesignerHost;
            IUndoControl iuc = idh.GetService(typeof(IUndoControl)) as IUndoControl;
            iuc.CreatePropertyChangedAction(this, "Button Image", before, Image);
            RefreshPropertyGrid("Image");
            }

        protected override void OnGotFocus(System.EventArgs e)
            {
            // Repaints on focus changes because DrawFast draws the focus rectangle only while
            // SeeFocus is set and the control is focused.
            InvalidateEx();
            base.OnGotFocus(e);
            }

        protected override void OnLostFocus(System.EventArgs e)
            {
            InvalidateEx();
            base.OnLostFocus(e);
            }

        /// <summary>
        /// Assesses whether this control is unattached, detached or attached. First checks
        /// whether this control has any system functions attached or all system functions detached.
        /// Then it checks whether all system functions attached are connected.
        /// Note that the true status of the control attachment can only ever be assessed after 
        /// loading a file.
        /// </summary>
        public override void AssessControlAttachMode()
        {
            base.AssessControlAttachMode();

            // Outcome by case: any non-None function that is not connected gives Detached; no
            // connected non-None function (an empty list or only None entries) gives Unattached;
            // otherwise Attached. Example: [None, connected] is Attached, [connected, unconnected]
            // is Detached.
            bool badSystemFunctionFound = false;
            bool systemFunctionFound = false;
            if (_systemFunctions != null)
                {
                foreach (SystemFunction sf in _systemFunctions)
                    {
                    if (sf.Type != SystemFunctionType.None)
                        {
                        // Access control is checked on each function before its connection is
                        // read; the loop stops at the first unconnected function, so later
                        // functions are not checked.
                        sf.CheckAccessControl(this);
                        if (sf.IsConnected)
                            {
                            systemFunctionFound = true;
                            }
                        else
                            {
                            badSystemFunctionFound = true;
                            break;
                            }
                        }
                    }
                }

            if (badSystemFunctionFound)
                {
                AlertString = "System functions not configured properly";
                _controlAttachMode = ControlAttachMode.Detached;
                }
            else if (!systemFunctionFound)
                {
                AlertString = s_unattachedString;
                _controlAttachMode = ControlAttachMode.Unattached;
                }
            else
                {
                AlertString = "";
                _controlAttachMode = ControlAttachMode.Attached;
                }

            //this function will update the state of our button to reflect the state of the last recalled preset
            if (!DesignMode)
                {
                // In live operation the button is also resynced with device presets, so any
                // reassessment can flip m_state.
                if (LiveControl)
                    SetDevicePresetFunctionState();
                }

            InvalidateEx();
        }
        #endregion

        /// <summary>
        /// Sets the name of any Panel System Functions without a Panel ID.
        /// This is used with files made before Panel ID was implemented and will
        /// assign the Panel Id according to the name.
        /// </summary>
        public void UpdatePanelSystemFunctions()
            {
            foreach (SystemFunction sf in _systemFunctions)
                {
                // Only recall-panel-preset and launch-custom-panel functions that still carry a
                // name are converted.
                if (sf.Type == SystemFunctionType.RecallPanelPreset || sf.Type == SystemFunctionType.LaunchCustomPanel)
                    {
                    if (!string.IsNullOrEmpty(sf.PanelName))
                        {
                        sf.PanelId = PanelPreset.PanelIdFromName(sf.PanelName);
                        if (sf.PanelId == null)
                            {
                            TeltaNexLog.Log(0, logType.Warning, logCategory.Project, logPriority.Low, DateTime.Now, "File Load", "The Panel ID for Panel '" + sf.PanelName + "' was not found.");
                            }
                        // The name is cleared even when no ID was found (after the logged
                        // warning), so each function is converted at most once.
                        sf.PanelName = "";
                        }
                    }
                }
            }

        public void CreateDefaultLocateFunctions(ushort nodeAddress)
            {
            // Replaces all current functions with a pair for the given node: the on function
            // starts locating and the off function stops it. Going through the SystemFunctions
            // setter disposes the old functions and reassesses attach mode.
            List<SystemFunction> sfList = new List<SystemFunction>();
            SystemFunction sf = new LocateFunction(nodeAddress, true);     //Assume it starts locating
            sf.IsOnFunction = true;
            sfList.Add(sf);
            sf = new LocateFunction(nodeAddress, false);
            sf.IsOnFunction = false;
            sfList.Add(sf);
            SystemFunctions = sfList;
            }

        public void CreateDefaultMuteFunctions(ushort nodeAddress)
            {
            // Same pattern for muting: the on function mutes the node and the off function unmutes
            // it.
            List<SystemFunction> sfList = new List<SystemFunction>();
            SystemFunction sf = new MuteDeviceFunction(nodeAddress, SystemFunctionType.MuteDevice);
            sf.IsOnFunction = true;
            sfList.Add(sf);
            sf = new MuteDeviceFunction(nodeAddress, SystemFunctionType.UnmuteDevice);
            sf.IsOnFunction = false;
            sfList.Add(sf);
            SystemFunctions = sfList;
            }

        /// <summary>
        /// Should only be called in LiveControl mode when a new Absolute Device Preset
        /// has been recalled.  This function will update the status of any attached Recall Function
        /// Buttons associated with that preset.
        /// </summary>
        /// <param name="node">Node number</param>
        public void DevicePresetRecalled(Node node)
            {
            // Ignored in the designer; otherwise rechecks preset functions and repaints.
            if (DesignMode)
                return;

            SetDevicePresetFunctionState();
            InvalidateEx();
            }

        /* 
        * This function will take all of the RecallDevicePresetFunction and check to see
        * if the attributes match. 
        * - If a device is set to a different preset than the function targets, the function fails.
        * - If a device is set to the preset that the function targets, the function passes.
        * If all of functions pass, then the m_state of the button is set appropriately.
        * 
        * - NOTE: This only takes into account the state when the preset button is pressed
        * - If the button is disabled, the state is not checked.  Therefore you can recal the preset
        * - while the button is disabled, and have the button light up as enabled
        * - Or you can turn a button off in LiveControl because you recall another preset, but
        * - have the button not show as off because the button state did not get checked 
        * - the last time you pressed it.
        */
        private void SetDevicePresetFunctionState()
            {
            bool isOnState = false;

            // An off button (m_state 0) checks its on functions, and an on button checks its off
            // functions. Example: an off button with an on function for device 12 preset 3, while
            // node 12 is at preset 3, becomes on.
            if (m_state > 0) isOnState = true;

            List<RecallDevicePresetFunction> rdpList = GetRecallDevicePresetFunctions(!isOnState);
            // With no recall functions in the checked group, the state is left unchanged.
            if (rdpList != null && rdpList.Count != 0)
                {
                bool success = true;

                foreach (RecallDevicePresetFunction rdp in rdpList)
                    {
                    Node n = NodeCollectionManager.Instance.GetNodeByAddress(rdp.DeviceAddress);

                    // Devices with no known node are skipped, so if none of the targeted nodes is
                    // found the check still passes and the state flips.
                    if (n == null)
                        continue;

                    if (n.PresetNumber != rdp.PresetNumber)
                        {
                        success = false;
                        break;
                        }
                    }
                // A full match flips the state to the group's side: 0 becomes 1, any other value
                // becomes 0.
                if (success)
                    {
                    if (m_state == 0)
                        {
                        m_state = 1;
                        }
                    else
                        {
                        m_state = 0;
                        }
                    }
                }
            }

        /// <summary>
        /// Gets a list of all the RecallDevicePresetFunctions of the specified state.  Use this function when
        /// you want to see if a RecallDevicePreset Function will match what is already recalled
        /// </summary>
        /// <param name="areOnFunctions">True for On functions, false for off functions</param>
        /// <returns>List of all the RecallDevicePresetFunctions of the specified state</returns>
        private List<RecallDevicePresetFunction> GetRecallDevicePresetFunctions(bool areOnFunctions)
            {
            List<SystemFunction> sfList;
            // Filters the chosen on or off group down to RecallDevicePresetFunction instances;
            // when none exist, the result is an empty list, not null.
            if (areOnFunctions)
                sfList = OnSystemFunctions;
            else
                sfList = OffSystemFunctions;

            List<RecallDevicePresetFunction> rdpList = new List<RecallDevicePresetFunction>();
            foreach (SystemFunction sf in sfList)
                {
                RecallDevicePresetFunction rdp = sf as RecallDevicePresetFunction;
                if (rdp != null)
                    rdpList.Add(rdp);
                }

            return rdpList;
            }

        /// <summary>
        /// Function to be called when one of the contained system functions changes
        /// connection status
        /// </summary>
        /// <param name="connected">isconnected</param>
        private void SystemFunction_ConnectionChanged(bool connected)
            {
            // Reassesses the whole list, since one unconnected function is enough to make the
            // control Detached, and repaints here only when the mode actually changed.
            ControlAttachMode ca = _controlAttachMode;							// remember the value
            AssessControlAttachMode();
            if (_controlAttachMode != ca)
                    InvalidateEx();
            }

        #region Draw
        //Heavy handed approach, continue to supply for compatibility reasons
        public override void Draw(Graphics gr)
            {
            // Renders into an offscreen bitmap the size of the control (background, DrawFast
            // content, highlight), copies it unscaled onto the target, then disposes the temporary
            // bitmap and graphics.
            UndoExTransparentStyle();
            Bitmap bmpTemp = new System.Drawing.Bitmap(this.Width, this.Height);
            Graphics dc = Graphics.FromImage(bmpTemp);
            DrawBackground(bmpTemp, dc);
            DrawFast(dc);
            DrawHighlightImage(dc, bmpTemp, this.ClientRectangle);
            gr.DrawImageUnscaled(bmpTemp, this.ClientRectangle);
            dc.Dispose();
            bmpTemp.Dispose();
            }

        public void DrawFast(Graphics dc)
            {
            // The background is drawn only at run time; in the designer, painting starts directly
            // with the state colour.
            if (!DesignMode)
                {
                DrawFastBackground(dc);
                }

            Brush tBrush = new SolidBrush(AdjustColor(ForeColor, TeltaNexControl.greyMatrix));
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            float s = StateMixed;
            // A state of exactly 1 or exactly 0 gives a solid on or off fill; any other value
            // gives a left-to-right blend from the off colour to the on colour.
            if (s == 1.0f)
                dc.FillRectangle(new SolidBrush(AdjustColor(m_cOnColor, TeltaNexControl.greyMatrix)), this.ClientRectangle);
            else if (s == 0.0f)
                dc.FillRectangle(new SolidBrush(AdjustColor(m_cOffColor, TeltaNexControl.greyMatrix)), this.ClientRectangle);
            else
                {
                // Create an interpolation blend, so I can fill the color smoothly
                ColorBlend cb = new ColorBlend();
                cb.Colors = new Color[]{m_cOffColor, m_cOffColor, m_cOnColor, m_cOnColor};
                // Example: state 0.3 gives breakpoint 0.7 and edges 0.62 and 0.78, so the off
                // colour covers 62% of the width, blends until 78%, and the on colour fills the
                // rest. State 0.9 gives 0.1, clamped to 0.24, with edges 0.16 and 0.32, so a
                // higher state shows more on colour.
                float breakpoint = 1.0f - s;
                // Limit the breakpoint between two thresholds, so I make sure I can always see something
                if (breakpoint < 0.24f) breakpoint = 0.24f;
                if (breakpoint > 0.76f) breakpoint = 0.76f;
                float edge1 = breakpoint - 0.08f;
                float edge2 = breakpoint + 0.08f;
                cb.Positions = new float[]{0f, edge1, edge2, 1f};
                LinearGradientBrush lgb = new LinearGradientBrush(ClientRectangle, m_cOffColor, m_cOnColor, 0f);
                lgb.InterpolationColors = cb;
                dc.FillRectangle(lgb, ClientRectangle);
                lgb.Dispose();
                }

            // Paint order is fill, image, text, then alert icon and focus rectangle, each drawn
            // over the previous.
            if (m_ImageInfo.Image != null) DrawImageUsingDrawState(dc, m_ImageInfo.Image, this.ClientRectangle, 0.15f);
            // We draw the text on top of the image, because this is supposed to be text
            if (s == 1.0f)
                {
                if (m_OnText != "")
                    dc.DrawString(m_OnText, this.Font, tBrush, this.ClientRectangle, sf);
                }
            else if (s == 0.0f)
                {
                if (m_OffText != "")
                    dc.DrawString(m_OffText, this.Font, tBrush, this.ClientRectangle, sf);
                }
            else
                {
                if (m_MixedText != "")
                    dc.DrawString(m_MixedText, this.Font, tBrush, this.ClientRectangle, sf);
                }

            tBrush.Dispose();
            sf.Dispose();

            // Attached controls draw no icon; unattached and detached ones draw the normal or red
            // alert icon 2 pixels in from the top-right corner.
            if (_controlAttachMode == ControlAttachMode.Unattached)
            {
                dc.DrawImage(AlertIcon, this.Width - AlertIcon.Width - 2, 2);
            }
            else if (_controlAttachMode == ControlAttachMode.Detached)
            {
                dc.DrawImage(AlertIconRed, this.Width - AlertIcon.Width - 2, 2);
            }

            // If the control has the focus, then add an indicator to figure out
            if (SeeFocus)
                if (this.Focused)
                    {
                    Rectangle fr = new Rectangle(0, 0, this.Width, this.Height);
                    // The focus rectangle sits 4 pixels inside each edge.
                    fr.Inflate(-4, -4);
                    ControlPaint.DrawFocusRectangle(dc, fr);
                    }
            }
        #endregion

        #region Read/Write to XML
        public override void WriteProperties(Hashtable h)
            {
            base.WriteProperties(h);
            // Keys here match those read back in ReadProperties.
            h.Add("OnColor", Safe.FromColor(m_cOnColor));
            h.Add("OffColor", Safe.FromColor(m_cOffColor));
            h.Add("TextColor", Safe.FromColor(ForeColor));
            h.Add("LabelFont", Safe.FromFont(LabelFont));
            h.Add("OnText", m_OnText);
            h.Add("OffText", m_OffText);
            h.Add("MixedText", m_MixedText);
            h.Add("ClickAction", m_ClickAction.ToString());
            h.Add("Version", this.Version.ToString());
            // A registered handle with an image is written as is.
            if ((m_ImageInfo.Handle != -1) && (m_ImageInfo.Image != null))
                {
                h.Add("ImageHandle", m_ImageInfo.Handle.ToString());
                }
            else
                {
                ImageLibrarian il = ImageLibrarian.Instance;
                if (m_ImageInfo.Image != null)
                    {
                    // An unregistered image is registered with the ImageLibrarian as a file
                    // resource first, replacing m_ImageInfo, so writing has that side effect.
                    m_ImageInfo = il.LookupResource(m_ImageInfo.Image, ResType.FILE);
                    h.Add("ImageHandle", m_ImageInfo.Handle.ToString());
                    }
                else
                    {
                    // With no image, the current handle is written, which may be -1.
                    h.Add("ImageHandle", m_ImageInfo.Handle.ToString());
                    }
                }
            }

        public override void ReadProperties(System.Collections.Hashtable h)
            {
            base.ReadProperties(h);
            if (h["ImageHandle"] != null)
                {
                // An unreadable handle becomes -1, and the handle is mapped through
                // GetForwardingHandle before lookup; a failed lookup leaves an empty
                // ImageInfoItem.
                int nIH = Safe.ToInt(h["ImageHandle"], -1);
                nIH = ImageLibrarian.Instance.GetForwardingHandle(nIH);
                m_ImageInfo = ImageLibrarian.Instance.LookupResource(nIH);
                if (m_ImageInfo == null)
                    {
                    m_ImageInfo = new ImageInfoItem();
                    }
                }
            // Each value falls back to the current field when its key is missing, so constructor
            // defaults survive in files lacking a key such as MixedText.
            m_cOnColor = Safe.ToColor(h["OnColor"], m_cOnColor);
            m_cOffColor = Safe.ToColor(h["OffColor"], m_cOffColor);
            this.ForeColor = Safe.ToColor(h["TextColor"], this.ForeColor);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Font = Safe.ToFont(h["LabelFont"], this.Font);
            m_OnText = Safe.ToString(h["OnText"], m_OnText);
            m_OffText = Safe.ToString(h["OffText"], m_OffText);
            m_MixedText = Safe.ToString(h["MixedText"], m_MixedText);
            m_ClickAction = (OnOffAction) Safe.ToEnum(typeof(OnOffAction), h["ClickAction"], m_ClickAction);

            // Older files keep one on and one off function under these keys; each is converted
            // using the scratch arguments read from the older complex tags, or a fresh
            // SystemFunction when none were read.
            if (h["SystemFunctionOn"] != null)
                AddScratchSystemFunction((string) h["SystemFunctionOn"], _scratchSystemFunctionOn, true);
            if (h["SystemFunctionOff"] != null)
                AddScratchSystemFunction((string) h["SystemFunctionOff"], _scratchSystemFunctionOff, false);

            // Reassessed once all functions, converted ones included, are in the list.
            AssessControlAttachMode();
            }

        private void AddScratchSystemFunction(string functionType, SystemFunction scratchFunction, bool isOnFunction)
            {
            if (scratchFunction == null)
                {
                scratchFunction = new SystemFunction();
                }
            // CreateFunction builds a concrete function from the type name; null results and
            // results of type None are dropped.
            SystemFunction sf = scratchFunction.CreateFunction(functionType, this);
            if (sf != null && sf.Type != SystemFunctionType.None)
                {
                sf.IsOnFunction = isOnFunction;
                // Appends directly to the list, bypassing the SystemFunctions setter, so nothing
                // is disposed or reassessed here; ReadProperties reassesses afterwards.
                SystemFunctions.Add(sf);
                sf.ConnectionChanged += new ConnectionChangedDelegate(SystemFunction_ConnectionChanged);
                }
            scratchFunction = null;
            }

        public override void ReadComplexProperties(XmlTextReader r, string tag)
            {
            // Read in the system function
            if (tag == "TeltaNexOnOffSystemButton")
                {
                // For the current tag, an OnSystemFunctions group is expected, then an
                // OffSystemFunctions group; the single Read after the on group must land on the
                // off group, and either group may be absent.
                r.Read();
                if (r.Name == "OnSystemFunctions")
                    {
                    ReadSystemFunctionXml(r, true);
                    r.Read();
                    }
                if (r.Name == "OffSystemFunctions")
                    {
                    ReadSystemFunctionXml(r, false);
                    return;
                    }
                }
            else if (tag == "TeltaNexOnOffSystemButtonOn")
                {
                r.Read();
                // Each older tag carries one SystemFunctionArguments element, parsed into the
                // matching scratch function and flagged on or off; an empty element leaves the
                // scratch field untouched.
                if (r.Name == "SystemFunctionArguments" && !r.IsEmptyElement)
                    {
                    _scratchSystemFunctionOn = new SystemFunction();
                    _scratchSystemFunctionOn.IsOnFunction = true;
                    _scratchSystemFunctionOn.ReadOldXmlArguments(r);
                    }
                return;
                }
            else if (tag == "TeltaNexOnOffSystemButtonOff")
                {
                r.Read();
                if (r.Name == "SystemFunctionArguments" && !r.IsEmptyElement)
                    {
                    _scratchSystemFunctionOff = new SystemFunction();
                    _scratchSystemFunctionOff.IsOnFunction = false;
                    _scratchSystemFunctionOff.ReadOldXmlArguments(r);
                    }
                return;
                }
            else
                {
                base.ReadComplexProperties (r, tag);
                }
            }

        private void ReadSystemFunctionXml(XmlTextReader r, bool isOnFunction)
            {
            // Empty or misnamed group elements add nothing.
            if ((r.Name != "OnSystemFunctions" && r.Name != "OffSystemFunctions") || r.IsEmptyElement)
                {
                return;
                }

            r.Read();
            // Reads consecutive SystemFunction elements and stops at the first node with another
            // name; FromXml returns the concrete function, or null, which is skipped.
            while (r.Name == "SystemFunction")
                {
                SystemFunction sf = new SystemFunction();
                sf = sf.FromXml(r, this);
                if (sf != null)
                    {
                    sf.IsOnFunction = isOnFunction;
                    // Each result gets the group's on/off flag, is appended directly and is hooked
                    // for connection changes.
                    SystemFunctions.Add(sf);
                    sf.ConnectionChanged += new ConnectionChangedDelegate(SystemFunction_ConnectionChanged);
                    }
                r.Read();
                }
            }

        public override void WriteComplexProperties(XmlTextWriter w)
            {
            // The element layout written here is the one ReadComplexProperties expects for the
            // TeltaNexOnOffSystemButton tag: on functions, then off functions.
            w.WriteStartElement("ComplexProperties");
            w.WriteAttributeString("Tag", "TeltaNexOnOffSystemButton");

            // Both groups are always written, even when empty, and both are closed before the base
            // class writes its own complex properties after this element.
            w.WriteStartElement("OnSystemFunctions");
            foreach (SystemFunction sf in SystemFunctions)
                {
                if (sf.IsOnFunction)
                    {
                    sf.ToXml(w);
                    }
                }
            w.WriteEndElement();

            w.WriteStartElement("OffSystemFunctions");
            foreach (SystemFunction sf in SystemFunctions)
                {
                if (!sf.IsOnFunction)
                    {
                    sf.ToXml(w);
                    }
                }
            w.WriteEndElement();

            w.WriteEndElement();


            base.WriteComplexProperties (w);
            }
        #endregion

        #region MarkImages
        public override void MarkImages()
            {
            base.MarkImages();
            
            ImageLibrarian il = ImageLibrarian.Instance;
            
            // An image without a handle is registered first so that it can be marked; a handle of
            // -1 is never marked.
            if ((m_ImageInfo.Image != null) && (m_ImageInfo.Handle == -1))
                {
                // if image is still in memory, it is the one that does NOT have a
                // valid Handle anymore.  Otherwise m_ImageInfo would have been swapped
                // already for a different one.
                m_ImageInfo = il.LookupResource(m_ImageInfo.Image, ResType.FILE);
                }
            if (m_ImageInfo.Handle != -1)
                {
                il.MarkItem(m_ImageInfo.Handle);
                }
            }
        #endregion

        #region MorphMe
        public override void MorphMe(TeltaNexControl srcCtrl)
            {
            base.MorphMe(srcCtrl);
            if (srcCtrl is TeltaNexButton)
                {
                TeltaNexButton hib = (TeltaNexButton) srcCtrl;

                // Only a TeltaNexButton source copies functions and look; other sources get just
                // the base morph. The list is a new List, but it holds the same function instances
                // as the source button, and the button's Text becomes OnText.
                SystemFunctions = new List<SystemFunction>(hib.SystemFunctions);
                ForeColor = hib.ForeColor;
                BackColor = hib.BackColor;
                LabelFont = hib.Font;
                OnText = hib.Text;
                }
            }
        #endregion 

        #endregion
        #region Functions to execute system functions
        /// <summary>
        /// Executes the specified system functions if they are attached to the control
        /// </summary>
        /// <param name="isOnFunction"></param>
        private void ExecuteSystemFunctions(bool isOnFunction)
            {
            // Collects the matching functions into a separate list first, so Execute calls run in
            // list order without enumerating _systemFunctions itself.
            List<SystemFunction> sfList = new List<SystemFunction>();
            foreach (SystemFunction sf in _systemFunctions)
                {
                if (sf.IsOnFunction == isOnFunction)
                    {
                    sfList.Add(sf);
                    }
                }

            foreach (SystemFunction sf in sfList)
                {
                sf.Execute();
                }
            }
        #endregion


        public List<ushort> GetReaddressableDeviceAddrs()
            {
            // Collects distinct non-zero device addresses in first-seen order, skipping functions
            // without one; for example, addresses 5, 0, 5, 9 give [5, 9].
            List<ushort> retvals = new List<ushort>();
            foreach (SystemFunction sf in _systemFunctions)
                {
                if (!sf.HasDeviceAddress)
                    continue;
                if (sf.DeviceAddress == 0)
                    continue;
                if (!retvals.Contains(sf.DeviceAddress))
                    {
                    retvals.Add(sf.DeviceAddress);
                    }
                }
            return retvals;
            }

        public bool IsLooseReaddressable()
            {
            List<ushort> list = new List<ushort>();

            if (list.Count > 0)
                {
                return false;
                }

            // True only when every function has a loose device address; an empty function list
            // also yields true.
            foreach (SystemFunction sf in _systemFunctions)
                {
                if (sf.HasLooseDeviceAddress == false)
                    {
                    return false;
                    }
                }


            return true;
            }

        public ushort GetClassIDFromAddress(ushort addr)
            {
            // Returns the class ID of the node at addr when some function targets that address and
            // the node exists; otherwise 0.
            foreach (SystemFunction sf in _systemFunctions)
                {
                if (sf.DeviceAddress == addr)
                    {
                    Node n = NodeCollectionManager.Instance.GetNodeByAddress(addr);
                    if (n != null)
                        return n.ClassID;
                    }
                }
            return 0;
            }

        #region Implementation of IHProReaddressable
        public void Readdress(Dictionary<ushort, ushort> addressMap)
            {
            foreach (SystemFunction sf in _systemFunctions)
                {
                // A function changes only if its address is non-zero and in the map, it has a
                // device address, and the mapped value is different and non-zero. Example: a map
                // of 5 to 7 and 6 to 0 moves a function at 5 to 7 and leaves one at 6 unchanged.
                if (sf.DeviceAddress != 0 && addressMap.ContainsKey(sf.DeviceAddress))
                    {
                    ushort na = addressMap[sf.DeviceAddress];
                    if (sf.HasDeviceAddress && sf.DeviceAddress != na)
                        {
                        if (na != 0)
                            {
                            sf.DeviceAddress = na;
                            }
                        }
                    }
                }
            // Reassessment follows, since new addresses can change connectivity.
            AssessControlAttachMode();
            }
        #endregion
        #region Implementation of IHProAddressBumpable
        /// <summary>
        /// Increment/decrement all devices for all SystemFunctions by bumpAmount.
        /// </summary>
        /// <param name="bumpAmount">amount to increment the devices by, can be negative to decrement</param>
        /// <param name="type">the type of bumping to perform on this control. Act differently in incremetning node/fp vs sp except in certain instances in localoperation, RODM, thermostat</param>
        public void BumpAddress(int bumpAmount, BumpType type)
            {
            int numberOfErrors = 0;

            // Only BumpType.Node does anything; other bump types leave the functions untouched.
            if (type == BumpType.Node)
                {
                // First check all of the node numbers
                List<SystemFunction> success = new List<SystemFunction>();
                foreach (SystemFunction sf in _systemFunctions)
                    {
                    // A function whose current node is not found is counted as an error and
                    // dropped from the result.
                    Node n = NodeCollectionManager.Instance.GetNodeByAddress(sf.DeviceAddress);

                    if (n == null)
                        {
                        numberOfErrors++;
                        continue;
                        }

                    n = GetNewBumpedNode(n.Address, bumpAmount);
                    if (n != null)
                        {
                        sf.DeviceAddress = n.Address;                            // replace the node
                        success.Add(sf);
                        }
                    else
                        {
                        numberOfErrors++;
                        }
                    }

                // Assigning the survivors through the setter disposes the dropped functions but
                // keeps the moved instances. Example: functions at 10 and 20 bumped by 5, with
                // only node 15 existing: the first moves to 15, the second is removed and
                // disposed, and one warning is logged.
                SystemFunctions = success;
                // Now tell you if there were any errors
                if (numberOfErrors > 0)
                    {
                    TeltaNexLog.Log(0, logType.Warning, logCategory.Project, logPriority.Medium, DateTime.Now, "Custom Control Panel", "Duplicate was unable to assign the incremented/decremented device, because it does not exist or is invalid.  Check your device Indexing increment/decrement values.  ");
                    }
                }
            }
        /// <summary>
        /// returns a node from bumping the original node
        /// </summary>
        /// <param name="oldDeviceAddress"></param>
        /// <param name="bumpAmount"></param>
        /// <returns></returns>
        private Node GetNewBumpedNode(int oldDeviceAddress, int bumpAmount)
        {
            // Adds in int so negative or oversized results are caught before the ushort cast; only
            // 1 to 65534 are looked up. For example, 3 - 5 = -2 and 65530 + 10 = 65540 both give
            // null.
            int newDevice = oldDeviceAddress + bumpAmount;
            bool badAddress = newDevice <= 0 || newDevice >= 65535;
            if (badAddress)
            {
                return null;
            }
            return NodeCollectionManager.Instance.GetNodeByAddress((ushort)newDevice);
        }
        #endregion
        #endregion
    }
}
