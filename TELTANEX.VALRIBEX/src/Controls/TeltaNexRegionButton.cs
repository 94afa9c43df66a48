/*
 * Fills a user-editable polygon with a color chosen by evaluating two device state logics, and
 * runs a list of system functions when the polygon is left-clicked. The on and partial logics are
 * evaluated on load and, once ActivateStateLogic has subscribed to them, on every
 * DeviceStateChanged; an on result overrides partial, and off is the fallback.
 * AssessControlAttachMode derives the attach mode and alert text from the logics' node lists and
 * each function's connection, and DrawFast paints the polygon and the matching alert icon. Mouse
 * events outside the polygon are handed to an IHProRegionButtonParent parent, and readdressing or
 * bumping rewrites node strings and function addresses. Simple values persist through a hashtable,
 * while vertices, logics and functions persist as XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;

using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Controls.Interfaces;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using System.Drawing.Drawing2D;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// A custom control that draws a polygon region indicating device state and performing system functions when pressed.
    /// </summary>
    [ToolboxOrder(81)]
    [ToolboxName("Region - Control")]
    [ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.RegionControl.png")]
    [Designer(typeof(TeltaNexRegionButtonDesigner))]
    [TeltaNexControlAttribute]
    public class TeltaNexRegionButton : TeltaNexControl, IHProRegionButton, IDeviceStateLogicSupport, IPartialDeviceStateLogicSupport, IDrawFastControl, ISystemFunctionSupport, IObjectChangedControl
                                    ,IHProReaddressable, IHProAddressBumpable, IGenerateControlFromPanel
    {
        /// <summary>
        /// Which logic produced the current color. EvaluateState sets it, and SetupContextMenu uses
        /// it to pick whose nodes to list; Off means neither logic matched or neither could be
        /// evaluated.
        /// </summary>
        public enum RegionState
        {
            On,
            Partial,
            Off
        }

        /// <summary>
        /// Shown while the control has no logic nodes and no connected functions.
        /// AssessControlAttachMode compares AlertString with this text to decide whether to replace
        /// it or append to it.
        /// </summary>
        private static string s_unattachedString = "Either system functions or state indication must be setup.";

        /// <summary>
        /// Polygon corners in client coordinates. The array stays null until DrawFast or
        /// WriteVertices builds a starting shape from Width and Height, or until
        /// ReadComplexProperties loads one.
        /// </summary>
        private Point[] _vertices;

        /// <summary>
        /// Pending vertex edit. GetVertexOperation fills these three fields and DoVertexOperation
        /// consumes them, so the two calls must come in that order with no other GetVertexOperation
        /// call between them.
        /// </summary>
        private VertexOperation _vertOp;
        private Point _vertOpPnt;
        private int _vertOpIdx;

        /// <summary>
        /// Percentages from 0 to 90. The setters ignore values outside that range, and DrawFast
        /// turns them into an alpha value.
        /// </summary>
        private float _transparency;
        private float _hoverTransparency;
        private Color _borderColor;
        private float _borderWidth;

        /// <summary>
        /// Set and cleared only by the backdoor enter and leave methods. DrawFast uses it to choose
        /// the hover look, and OnMouseClick runs functions only while it is true.
        /// </summary>
        private bool _mouseInRegion;

        /// <summary>
        /// Written by EvaluateState. In design mode DrawFast forces the color back to the off
        /// color.
        /// </summary>
        private RegionState _activeState;
        private Color _activeColor;
        private Color _onColor;
        private Color _partialColor;
        private Color _offColor;

        /// <summary>
        /// Replaced with new empty logics whenever a setter receives null, so the code outside
        /// Dispose reads these without null checks.
        /// </summary>
        private DeviceStateLogic _onStateLogic;
        private DeviceStateLogic _partialStateLogic;
        /// <summary>
        /// Holds the live list: the SystemFunctions setter adopts the caller's list instead of
        /// copying it, and ReadComplexProperties appends to it directly.
        /// </summary>
        private List<SystemFunction> _systemFunctions;

        /// <summary>
        /// Creates a new TeltaNexRegionButton control.
        /// </summary>
        public TeltaNexRegionButton()
        {
            // SupportsTransparentBackColor has to be set before the next line, because WinForms
            // rejects a transparent BackColor on controls without this style. ResizeRedraw
            // repaints the control whenever it is resized.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);

            BackColor = Color.Transparent;

            // These values go through the setters, so the same range checks apply as for user
            // edits.
            HoverTransparency = 80.0f;
            BorderWidth = 1.0f;
            _activeColor = OffColor;
            _activeState = RegionState.Off;

            // Both logics are created before any setter touches them, because each logic setter
            // copies its nodes into the other logic and dereferences it.
            _onStateLogic = new DeviceStateLogic();
            _partialStateLogic = new DeviceStateLogic();
            _systemFunctions = new List<SystemFunction>();

            _controlType = eControlCompatibility.None;
            Size = new Size(150, 150);
            // A control created on this kind of panel starts opaque (Transparency 0 gives alpha
            // 255) with an invisible border. Other controls start at 90% transparency with a black
            // border.
            if (CreatingControlOnCCPanel)
            {
                OnColor = Color.FromArgb(192, 0, 0);
                PartialColor = Color.FromArgb(235, 235, 0);
                OffColor = Color.FromArgb(70, 70, 70);
                Size = new Size(150, 150);
                Transparency = 0.0f;
                BorderColor = Color.Transparent;
            }
            else
            {
                OnColor = Color.Red;
                PartialColor = Color.Yellow;
                OffColor = Color.Green;
                Transparency = 90.0f;
                BorderColor = Color.Black;
            }

            // A new control has no nodes and no functions, so it begins with the unattached alert.
            AlertString = s_unattachedString;

            HelpLink = "Region_Control.htm";
        }

        protected override void Dispose(bool disposing)
        {
            // Each logic is unregistered and unsubscribed before it is deactivated and disposed,
            // so a late state change cannot call EvaluateState on a control that is being torn
            // down.
            if (disposing)
            {
                if (_onStateLogic != null)
                {
                    _onStateLogic.RemoveFromControlLinkManager(this);
                    _onStateLogic.DeviceStateChanged -= new DeviceStateLogic.DeviceStateChangedHandler(DeviceStateChanged);
                    _onStateLogic.Deactivate();
                    _onStateLogic.Dispose();
                    _onStateLogic = null;
                }
                if (_partialStateLogic != null)
                {
                    _partialStateLogic.RemoveFromControlLinkManager(this);
                    _partialStateLogic.DeviceStateChanged -= new DeviceStateLogic.DeviceStateChangedHandler(DeviceStateChanged);
                    _partialStateLogic.Deactivate();
                    _partialStateLogic.Dispose();
                    _partialStateLogic = null;
                }
                if (_systemFunctions != null)
                {
                    foreach (SystemFunction function in _systemFunctions)
                    {
                        // Matches the Type test used wherever the handler is added, so only
                        // functions that were subscribed are unsubscribed. All functions are
                        // disposed either way.
                        if (function.Type != SystemFunctionType.None)
                        {
                            function.ConnectionChanged -= new ConnectionChangedDelegate(SystemFunction_ConnectionChanged);
                        }
                        function.Dispose();
                    }
                    _systemFunctions.Clear();
                    _systemFunctions = null;
                }
            }
            base.Dispose(disposing);
        }

        #region --- Properties ---

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override double Version
        {
            get {return 1.0;}
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string HappyClassName
        {
            get {return "Region Control";}
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanResize
        {
            get {return false;}
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string ControlGenerationText
        {
            // Write-only hook that forwards generated text to Text.
            set
            {
                Text = value;
            }
        }

        #endregion

        #region --- Design Properties ---

        /// <summary>
        /// Gets or sets the logic for determining if the region is on. 
        /// </summary>
        [TypeConverter(typeof(DeviceStateLogicConverter))]
        [Editor("TELTANEX.VALRIBEX.Controls.DeviceStateLogicEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyOrder(100)]
        [DisplayName("On State Logic")]
        [Category("\t\t\t\t\t\tState Indication")]
        [Description("Links device state to the On state of the Region Button.")]
        [DefaultValue(null)]
        public DeviceStateLogic OnStateLogic
        {
            get {return _onStateLogic;}
            // The old logic is unregistered from the link manager first. Null becomes a new empty
            // logic. The partial logic then gets a copy of this logic's node list, so after the
            // call both logics list the same nodes but in separate lists that can be edited
            // independently.
            set
            {
                if (_onStateLogic != null)
                {
                    _onStateLogic.RemoveFromControlLinkManager(this);
                }
                if (value != null)
                {
                    _onStateLogic = value;
                }
                else
                {
                    _onStateLogic = new DeviceStateLogic();
                }
                _partialStateLogic.Nodes = new List<string>(_onStateLogic.Nodes);
                _onStateLogic.AddToControlLinkManager(this);
                AssessControlAttachMode();
            }
        }

        /// <summary>
        /// Gets or sets the color of the region when it is in the on state.
        /// </summary>
        [PropertyOrder(102)]
        [DisplayName("On Color")]
        [Category("\t\t\t\t\t\tState Indication")]
        [Description("The color of the Region when in the On state.")]
        [DefaultValue(typeof(Color), "Red")]
        public Color OnColor
        {
            get {return _onColor;}
            // Only repaints. _activeColor keeps the old color until the next EvaluateState copies
            // the new one in.
            set {_onColor = value; InvalidateEx();}
        }

        /// <summary>
        /// Gets or sets the logic for determining if the region is partially on. 
        /// </summary>
        [TypeConverter(typeof(DeviceStateLogicConverter))]
        [Editor("TELTANEX.VALRIBEX.Controls.DeviceStateLogicEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyOrder(104)]
        [DisplayName("Partial State Logic")]
        [Category("\t\t\t\t\t\tState Indication")]
        [Description("Links device state to the Partial state of the Region Button.")]
        [DefaultValue(null)]
        public DeviceStateLogic PartialStateLogic
        {
            get {return _partialStateLogic;}
            // Mirror of OnStateLogic: the on logic's node list is overwritten with a copy of this
            // logic's nodes. Whichever logic is set last decides the shared node set.
            set
            {
                if (_partialStateLogic != null)
                {
                    _partialStateLogic.RemoveFromControlLinkManager(this);
                }
                if (value != null)
                {
                    _partialStateLogic = value;
                }
                else
                {
                    _partialStateLogic = new DeviceStateLogic();
                }
                _onStateLogic.Nodes = new List<string>(_partialStateLogic.Nodes);
                _partialStateLogic.AddToControlLinkManager(this);
                AssessControlAttachMode();
            }
        }

        /// <summary>
        /// Gets or sets the color of the region when it is in the partial state.
        /// </summary>
        [PropertyOrder(106)]
        [DisplayName("Partial Color")]
        [Category("\t\t\t\t\t\tState Indication")]
        [Description("The color of the Region when in the Partial state.")]
        [DefaultValue(typeof(Color), "Yellow")]
        public Color PartialColor
        {
            get {return _partialColor;}
            set {_partialColor = value; InvalidateEx();}
        }

        /// <summary>
        /// Gets or sets the color of the region when it is in the default state.
        /// </summary>
        [PropertyOrder(110)]
        [DisplayName("Off Color")]
        [Category("\t\t\t\t\t\tState Indication")]
        [Description("The color of the Region when in the Off state.")]
        [DefaultValue(typeof(Color), "Green")]
        public Color OffColor
        {
            get {return _offColor;}
            set {_offColor = value; InvalidateEx();}
        }

        /// <summary>
        /// Shadow for InDevStudio mode to get the node handling.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DeviceStateLogic DeviceStateLogic
        {
            get {return _onStateLogic;}
            // Unlike OnStateLogic, this setter does not touch the control link manager, does not
            // copy nodes into the partial logic and does not reassess the attach mode.
            set
            {
                _onStateLogic = value;
                if (value == null)
                {
                    _onStateLogic = new DeviceStateLogic();
                }
            }
        }


        /// <summary>
        /// Shadow for partial state logic in InDevStudio mode.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DeviceStateLogic PartialDeviceStateLogic
        {
            get { return _partialStateLogic; }
            // Reassesses the attach mode, but leaves the link manager and the on logic's nodes
            // untouched, unlike PartialStateLogic.
            set
            {
                _partialStateLogic = value;
                if (value == null)
                {
                    _partialStateLogic = new DeviceStateLogic();
                }
                AssessControlAttachMode();
            }
        }

        /// <summary>
        /// Gets or sets the list of functions to perform when the region is pressed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [TypeConverter(typeof(TELTANEX.VALRIBEX.Controls.SystemControlFunctions.SystemFunctionConverter))]
        [Editor("TELTANEX.VALRIBEX.Controls.SystemControlFunctions.SystemFunctionEditor", typeof(System.Drawing.Design.UITypeEditor))]
        [PropertyOrder(100)]
        [DisplayName("System Functions")]
        [Category("\t\t\t\t\t\tSystem Functions")]
        [Description("Performs system functions when the Region Button is pressed.")]
        [DefaultValue(null)]
        public List<SystemFunction> SystemFunctions
        {
            get {return _systemFunctions;}
            // Example: if the old list is [A, B] and the new list is [B, C], the handlers on A and
            // B are removed, A is disposed, and B and C are subscribed. The attach mode is
            // reassessed before the new handlers are added, then the control repaints.
            set
            {
                // The old functions are disposed unless the new list holds them too.
                foreach (SystemFunction function in _systemFunctions)
                {
                    if (function.Type != SystemFunctionType.None)
                    {
                        function.ConnectionChanged -= new ConnectionChangedDelegate(SystemFunction_ConnectionChanged);
                    }
                    if (value == null || !value.Contains(function))
                        function.Dispose();
                }
                if (value == null)
                {
                    _systemFunctions = new List<SystemFunction>();
                }
                else
                {
                    _systemFunctions = value;
                }
                AssessControlAttachMode();
                foreach (SystemFunction function in _systemFunctions)
                {
                    if (function.Type != SystemFunctionType.None)
                    {
                        function.ConnectionChanged += new ConnectionChangedDelegate(SystemFunction_ConnectionChanged);
                    }
                }
                InvalidateEx();
            }
        }

        public void UpdatePanelSystemFunctions() { }

        #endregion

        #region --- IRegionButton ---

        /// <summary>
        /// Gets or sets the current active color for the region button.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color ActiveColor
        {
            // A direct assignment repaints, but the next EvaluateState overwrites it, and so does
            // DrawFast while in design mode.
            get {return _activeColor;}
            set {_activeColor = value; InvalidateEx();}
        }

        /// <summary>
        /// Gets or sets the array of points for the region of the button.
        /// </summary>
        [TeltaNexCopyPasteProperty(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point[] Vertices
        {
            // The array is stored as given, so later changes to its elements show up on the next
            // paint. Setting null makes the next DrawFast or WriteVertices build the starting
            // shape again.
            get {return _vertices;}
            set {_vertices = value; InvalidateEx();}
        }

        /// <summary>
        /// Gets or sets the transparency of the region.
        /// </summary>
        [Category("\t\t\t\t\tAppearance")]
        [Description("Percent Transparent, between 0 (opaque) and 90 (very transparent).")]
        [PropertyOrder(200)]
        [DisplayName("Transparency")]
        [DefaultValue(90.0f)]
        public float Transparency
        {
            get {return _transparency;}
            set
            {
                // An out-of-range value such as 95 is silently ignored and the old value stays.
                // This also applies to values loaded in ReadProperties.
                if (value >= 0.0f && value <= 90.0f)
                {
                    _transparency = value;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Gets or sets the transparency of the region when the mouse is over it.
        /// </summary>
        [Category("\t\t\t\t\tAppearance")]
        [Description("Percent transparent when the mouse is over the region.")]
        [PropertyOrder(225)]
        [DisplayName("Hover Transparency")]
        [DefaultValue(80.0f)]
        public float HoverTransparency
        {
            get {return _hoverTransparency;}
            set
            {
                if (value >= 0.0f && value <= 90.0f)
                {
                    _hoverTransparency = value;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color for the region.
        /// </summary>
        [Category("\t\t\t\t\tAppearance")]
        [Description("The color for the border. Set to transparent to turn off.")]
        [PropertyOrder(250)]
        [DisplayName("Border Color")]
        [DefaultValue(typeof(Color), "Black")]
        public Color BorderColor
        {
            get {return _borderColor;}
            set {_borderColor = value; InvalidateEx();}
        }

        /// <summary>
        /// Gets or sets the border width for the region.
        /// </summary>
        [Category("\t\t\t\t\tAppearance"), DefaultValue(1.0f), PropertyOrder(260), DisplayName("Border Width")]
        [Description("The width for the border in pixels.")]
        public float BorderWidth
        {
            get {return _borderWidth;}
            set
            {
                // Widths outside 0 to 20 pixels are ignored without any error.
                if (value >= 0 && value <= 20)
                {
                    _borderWidth = value;
                    InvalidateEx();
                }
            }
        }
        #endregion

        #region --- Implementation of IHProRegionButton ---

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TeltaNexControl DesignerControl
        {
            get { return this; }
        }

        public override ArrayList HiddenProperties
        {
            // Takes the list returned by the base and adds these property names to it.
            get
            {
                ArrayList hiddenProps = base.HiddenProperties;

                hiddenProps.Add("AccessibleDescription");
                hiddenProps.Add("AccessibleName");
                hiddenProps.Add("AccessibleRole");
                hiddenProps.Add("RightToLeft");

                hiddenProps.Add("AllowDrop");
                hiddenProps.Add("ContextMenu");
                hiddenProps.Add("Enabled");
                hiddenProps.Add("ImeMode");
                hiddenProps.Add("Locked");
                hiddenProps.Add("CausesValidation");
                hiddenProps.Add("Modifiers");
                hiddenProps.Add("AutoScroll");
                hiddenProps.Add("AutoScrollMargin");
                hiddenProps.Add("AutoScrollMinSize");
                hiddenProps.Add("Cursor");
                hiddenProps.Add("Visible");
                hiddenProps.Add("DynamicProperties");
                hiddenProps.Add("Tag");
                hiddenProps.Add("DataBindings");
                hiddenProps.Add("Anchor");
                hiddenProps.Add("Dock");
                hiddenProps.Add("DockPadding");
                hiddenProps.Add("BackgroundImage");
                hiddenProps.Add("BackgroundImageInfo");
                hiddenProps.Add("Font");
                hiddenProps.Add("OnValue");
                hiddenProps.Add("OffValue");
                hiddenProps.Add("TabStop");
                hiddenProps.Add("TabIndex");
                hiddenProps.Add("TabStopUser");
                hiddenProps.Add("TabIndexUser");
                hiddenProps.Add("ForeColor");
                hiddenProps.Add("BackColor");
                hiddenProps.Add("ToolTipText");
                hiddenProps.Add("OverrideAlert");

                return hiddenProps;
            }
        }

        /// <summary>
        /// Composes the frame in an offscreen bitmap of the control's size: background first, then
        /// the polygon and alerts through DrawFast, then the highlight. The bitmap is copied
        /// unscaled to the target, and the bitmap and its Graphics are disposed afterwards.
        /// </summary>
        public override void Draw(System.Drawing.Graphics gr)
        {
            UndoExTransparentStyle();

            Bitmap back = new Bitmap(Width, Height);
            Graphics gbutt = Graphics.FromImage((Image) back);

            DrawBackground(back, gbutt);
            DrawFast(gbutt);
            DrawHighlightImage(gbutt, back, ClientRectangle);
                        
            gr.DrawImageUnscaled(back, ClientRectangle);

            gbutt.Dispose();
            back.Dispose();
        }

        public void DrawFast(Graphics dc)
        {
            // At run time DrawFast paints its own background. In design mode the background is
            // skipped and the color is reset to off, so the designer always shows the off state.
            if (!DesignMode)
            {
                DrawFastBackground(dc);
            }
            else
            {
                _activeColor = _offColor;
            }

            // Builds the starting polygon on first use. HitTest and the vertex editing code read
            // this same array.
            if (_vertices == null)
            {
                RegionControl.CreateInitialVertices(ref _vertices, Width, Height);
            }

            Color actual;
            if (_mouseInRegion)
            {
                // Example with HoverTransparency 80: 255 - 204 = 51, so alpha is 51 unless the
                // active color's own alpha is lower. Each channel is brightened by 5% and clamped,
                // for example R 200 becomes 210 and R 250 becomes 262, which is clamped to 255.
                int a = (int) (255-255*_hoverTransparency/100f);
                if (a > _activeColor.A) a = _activeColor.A;
                int r = (int) (_activeColor.R * 1.05f); if (r > 255) r = 255;
                int g = (int) (_activeColor.G * 1.05f); if (g > 255) g = 255;
                int b = (int) (_activeColor.B * 1.05f); if (b > 255) b = 255;

                actual = Color.FromArgb(a, r, g, b);
            }
            else
            {
                // Example with Transparency 90: 255 - 229.5 = 25.5, which truncates to alpha 25.
                // Transparency 0 gives 255. Alpha is capped at the active color's alpha, so a
                // transparent color stays invisible.
                int a = (int) (255-255*Transparency/100f);
                if (a > _activeColor.A) a = _activeColor.A;
                actual = Color.FromArgb(a, (int)_activeColor.R, (int)_activeColor.G, (int)_activeColor.B);

            }

            // The smoothing mode is saved and restored because dc belongs to the caller. The
            // border is drawn after the fill so it sits on top, and a transparent border color
            // leaves nothing visible.
            SmoothingMode oldMode = dc.SmoothingMode;
            dc.SmoothingMode = SmoothingMode.AntiAlias;
            SolidBrush brush = new SolidBrush(actual);
            dc.FillPolygon(brush, _vertices);
            brush.Dispose();
            Pen pen = new Pen(_borderColor, _borderWidth);
            dc.DrawPolygon(pen, _vertices);
            pen.Dispose();
            dc.SmoothingMode = oldMode;

            // Alerts are drawn last so they stay on top of the polygon.
            DrawAlerts(dc);
        }

        private void DrawAlerts(Graphics dc)
        {
            // Detached shows the red icon and Unattached shows the normal icon, each placed at the
            // top right with an 8-pixel right margin and a 4-pixel top margin. Attached shows
            // nothing.
            if (OverrideAlert)
            {
                return;
            }
            if (_controlAttachMode == ControlAttachMode.Detached)
            {
                dc.DrawImage(AlertIconRed, Width - AlertIconRed.Width - 8, 4);
            }
            else if (_controlAttachMode == ControlAttachMode.Unattached)
            {
                dc.DrawImage(AlertIcon, Width - AlertIcon.Width - 8, 4);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // State is evaluated only at run time once the control has been created. In the
            // designer the region stays in the off state.
            if (!DesignMode && Created)
            {
                EvaluateState();
            }
        }

        /// <summary>
        /// One handler serves both logics, so a change in either one re-evaluates both.
        /// </summary>
        private void DeviceStateChanged()
        {
            EvaluateState();
        }

        public virtual void ObjectChanged(object Sender, TELTANEX.VALRIBEX.Storage.Object obj, ulong type)
        {
            // Reassesses for any object and change type, without looking at the arguments.
            AssessControlAttachMode();
            InvalidateEx();
        }

        /// <summary>
        /// Assesses the attached/detached status of the control.
        /// </summary>
        public override void AssessControlAttachMode()
        {
            // After the base call, the values set below replace whatever the base left in
            // _controlAttachMode and AlertString.
            base.AssessControlAttachMode();

            // Unattached only when neither logic has nodes. Otherwise both logics are dereferenced
            // directly, which relies on the setters replacing null with empty logics.
            if ((_onStateLogic == null || _onStateLogic.Nodes.Count == 0) &&
                (_partialStateLogic == null || _partialStateLogic.Nodes.Count == 0))
            {
                _controlAttachMode = ControlAttachMode.Unattached;
                AlertString = s_unattachedString;
            }
            else
            {
                if (_onStateLogic.IsAnyNodeMissing() ||
                    _partialStateLogic.IsAnyNodeMissing())
                {
                    _controlAttachMode = ControlAttachMode.Detached;
                    AlertString = "Invalid device in state logic";
                }
                else
                {
                    _controlAttachMode = ControlAttachMode.Attached;
                    AlertString = "";
                }
            }

            // Functions whose Type is None are skipped. The loop stops at the first
            // connected-but-false function, so allAttachedSystemFunctions only means "at least one
            // typed function connected before any unconnected one".
            bool unAttachedSystemFunctions = false;
            bool allAttachedSystemFunctions = false;
            if (_systemFunctions != null)
            {
                foreach (SystemFunction function in _systemFunctions)
                {
                    if (function.Type != SystemFunctionType.None)
                    {
                        // Called on every typed function visited, before its IsConnected is read.
                        function.CheckAccessControl(this);
                        if (function.IsConnected)
                        {
                            allAttachedSystemFunctions = true;
                        }
                        else
                        {
                            unAttachedSystemFunctions = true;
                            break;
                        }
                    }
                }
            }

            // Example: no logic nodes plus one unconnected function gives the alert "System
            // functions not configured properly" and Detached mode. A missing logic node plus an
            // unconnected function gives "Invalid device in state logic", a line break, then the
            // functions message.
            if (unAttachedSystemFunctions)
            {
                if (AlertString == s_unattachedString)
                {
                    AlertString = "";
                }
                else if (AlertString.Length > 0)
                {
                    AlertString += "\n";
                }
                AlertString += "System functions not configured properly";
                _controlAttachMode = ControlAttachMode.Detached;
            }
            else
            {
                // This branch means every typed function is connected and at least one exists.
                // Functions only lift Unattached to Attached; they never override a Detached
                // result from the logics.
                if (allAttachedSystemFunctions &&
                    _controlAttachMode == ControlAttachMode.Unattached)
                {
                    _controlAttachMode = ControlAttachMode.Attached;
                    AlertString = "";
                }
            }
        }

        public override void SetupContextMenu()
        {
            // Adds one item per node of the logic behind the current state. In the off state no
            // device items are added before the base menu setup runs.
            if (_activeState != RegionState.Off)
            {
                DeviceStateLogic logic = (_activeState == RegionState.On ? _onStateLogic : _partialStateLogic);

                Rectangle dot = new Rectangle(0, 0, 14, 14);
                Rectangle dotFill = new Rectangle(2, 2, 12, 12);
                // Each icon is a 16x16 bitmap: a 14-pixel gray circle with a 12-pixel inner fill.
                // The fill uses the active color when any of the node's states is true, and dark
                // gray otherwise.
                foreach (string node in logic.Nodes)
                {
                    Bitmap bmp = new Bitmap(16, 16);
                    Graphics dc = Graphics.FromImage((Image)bmp);
                    dc.SmoothingMode = SmoothingMode.AntiAlias;
                    // Events are joined with " or ". If no state has an event, events stays null
                    // and the string concatenation produces text ending in " - ".
                    String events = null;
                    int totalStates = 0;
                    List<DeviceStateLogic.DeviceState> states = logic.GetDeviceState(node);
                    for (int i = 0; i < states.Count; i++)
                    {
                        if (states[i].State) totalStates++;
                        if (states[i].Event != null)
                        {
                            events += states[i].Event;
                            if (i != states.Count - 1)
                                events += " or ";
                        }
                    }

                    if (totalStates > 0)
                    {
                        // lit
                        dc.FillEllipse(new SolidBrush(Color.Gray), dot);
                        dc.FillEllipse(new SolidBrush(_activeColor), dotFill);
                    }
                    else
                    {
                        // off
                        dc.FillEllipse(new SolidBrush(Color.Gray), dot);
                        dc.FillEllipse(new SolidBrush(Color.DarkGray), dotFill);
                    }
                    // GotoDevice later reads the node name back from this text, taking everything
                    // before the first " -".
                    _contexMenuStrip.Items.Add(node + " - " + events, (Image)bmp, new EventHandler(GotoDevice));
                }
            }

            base.SetupContextMenu();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The control's rectangle is larger than the polygon. A press outside the polygon is
            // passed to a parent that implements IHProRegionButtonParent, tagged with the event
            // kind; a press inside is handled only by the base.
            if (!HitTest(e.X, e.Y))
            {
                IHProRegionButtonParent buttonParent = Parent as IHProRegionButtonParent;
                if (buttonParent != null)
                {
                    TeltaNexRegionButton button = (TeltaNexRegionButton) this;
                    buttonParent.RouteMouseEvent(button, e, RoutedMouseEvent.OnMouseDown);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!HitTest(e.X, e.Y))
            {
                IHProRegionButtonParent buttonParent = Parent as IHProRegionButtonParent;
                if (buttonParent != null)
                {
                    TeltaNexRegionButton button = (TeltaNexRegionButton) this;
                    buttonParent.RouteMouseEvent(button, e, RoutedMouseEvent.OnMouseClick);
                }
            }
            else
            {
                // Functions run only for a left click inside the polygon while the hover flag is
                // set. Right and middle clicks run nothing.
                if (e.Button == MouseButtons.Left)
                {
                    if (_mouseInRegion)
                    {
                        //Clone the list to workaround the fact that performing a system function might change the _systemFunctions list while we are iterating
                        List<SystemFunction> cloneList = new List<SystemFunction>();
                        foreach (SystemFunction function in _systemFunctions)
                        {
                            cloneList.Add(function);
                        }
                        // Functions execute in list order from the snapshot, so any changes they
                        // make to the list do not affect this pass.
                        foreach (SystemFunction function in cloneList)
                        {
                            function.Execute();
                        }
                    }
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);


            // Unlike down, click and double-click, every move is forwarded to the parent, whether
            // or not it hits the polygon.
            IHProRegionButtonParent buttonParent = Parent as IHProRegionButtonParent;
            if (buttonParent != null)
            {
                buttonParent.RouteMouseMove(this, e);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (!HitTest(e.X, e.Y))
            {
                IHProRegionButtonParent buttonParent = Parent as IHProRegionButtonParent;
                if (buttonParent != null)
                {
                    TeltaNexRegionButton button = (TeltaNexRegionButton)this;
                    buttonParent.RouteMouseEvent(button, e, RoutedMouseEvent.OnMouseDoubleClick);
                }
            }
        }

        internal override void OnMouseEnterBackdoor(EventArgs e)
        {
            // Sets the hover flag that DrawFast and OnMouseClick read, then repaints with the
            // hover color.
            _mouseInRegion = true;
            InvalidateEx();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // The leave event is forwarded to the parent, but the hover flag is cleared only in
            // OnMouseLeaveBackdoor.
            IHProRegionButtonParent buttonParent = Parent as IHProRegionButtonParent;
            if (buttonParent != null)
            {
                buttonParent.RouteMouseLeave(e);
            }
        }

        internal override void OnMouseLeaveBackdoor(EventArgs e)
        {
            _mouseInRegion = false;
            InvalidateEx();
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            // Only panel toolbox items are accepted, as a copy. The resulting effect is recorded
            // in dde whether or not it was accepted.
            if (e.Data.GetDataPresent("TELTANEX.VALRIBEX.Controls.PanelToolboxItem"))
            {
                AllowDrop = true;
                e.Effect = DragDropEffects.Copy;
            }
            dde = e.Effect;
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            PanelToolboxItem dragging = drgevent.Data.GetData("TELTANEX.VALRIBEX.Controls.PanelToolboxItem") as PanelToolboxItem;
            if (dragging != null)
            {
                // Any dropped type other than the two launch functions leaves toFunction null, and
                // the drop is ignored. The first panel name is always used.
                SystemFunction toFunction = null;
                if (dragging.SystemFunctionType == SystemFunctionType.LaunchCustomPanel)
                {
                    toFunction = new LaunchCustomPanelFunction(GetCustomPanelFormId(dragging.ControlPanelNames[0]), dragging.ControlPanelNames[0]);
                }
                else if (dragging.SystemFunctionType == SystemFunctionType.LaunchMasterPanel)
                {
                    toFunction = new LaunchMasterPanelFunction(dragging.ControlPanelNames[0]);
                }
                if (toFunction == null)
                    return;
                // The whole function list is replaced by this one function through the setter.
                // Example: a region with three functions that receives a master panel drop ends up
                // with one launch function, and the other three are disposed.
                List<SystemFunction> functions = new List<SystemFunction>();
                functions.Add(toFunction);
                SystemFunctions = functions;
            }
        }

        public bool HitTest(int xx, int yy)
        {
            // Tests the point against the current vertex array in client coordinates.
            return RegionControl.IsPointWithinRegion(xx, yy, _vertices);
        }

        public VertexOperation GetVertexOperation(Point pnt)
        {
            // The operation, index and point are kept so that DoVertexOperation can apply exactly
            // what this hit test found.
            _vertOp = RegionControl.GetVertexOperation(pnt, _vertices, ref _vertOpIdx, ref _vertOpPnt);
            return _vertOp;
        }
        public void DoVertexOperation()
        {
            if (_vertOp == VertexOperation.NONE)
            {
                return;
            }

            Point[] origPoints = _vertices;
            Point[] newPoints = null;
            // ADD inserts the stored point right after the stored index. Example: [P0, P1, P2]
            // with index 1 becomes [P0, P1, Q, P2].
            if (_vertOp == VertexOperation.ADD)
            {
                newPoints = new Point[_vertices.Length + 1];
                int j = 0;
                for (int i = 0; i < _vertices.Length; i++)
                {
                    newPoints[j++] = _vertices[i];
                    if (i == _vertOpIdx)
                    {
                        newPoints[j++] = _vertOpPnt;
                    }
                }
            }
            else if (_vertOp == VertexOperation.DELETE)
            {
                newPoints = new Point[_vertices.Length - 1];
                int j = 0;
                for (int i = 0; i < _vertices.Length; i++)
                {
                    if (i != _vertOpIdx)
                    {
                        newPoints[j++] = _vertices[i];
                    }
                }
            }
            // A new array is built rather than editing the old one in place, so origPoints stays
            // intact for undo. The property setter repaints.
            Vertices = newPoints;

            MakeVertexChangeUndo(origPoints, newPoints);

        }

        public void MakeVertexChangeUndo(Point[] origVerts, Point[] newVerts)
        {
            // Undo is recorded only outside dev-studio mode.
            if (!InDevStudioMode)
            {
                RegionControl.MakeVertexChangeUndo(this, origVerts, newVerts);
            }
        }

        private void EvaluateState()
        {
            // The state starts as off. Partial is tested first and on second, so when both logics
            // are true the on state wins. A logic with no nodes or no node events is not evaluated
            // at all.
            _activeColor = _offColor;
            _activeState = RegionState.Off;

            // Find the state.
            if (_partialStateLogic.Nodes.Count > 0 && _partialStateLogic.NodeEventList.Count > 0)
            {
                if (_partialStateLogic.Evaluate() == true)
                {
                    _activeColor = _partialColor;
                    _activeState = RegionState.Partial;
                }
            }
            if (_onStateLogic.Nodes.Count > 0 && _onStateLogic.NodeEventList.Count > 0)
            {
                if (_onStateLogic.Evaluate() == true)
                {
                    _activeColor = _onColor;
                    _activeState = RegionState.On;
                }
            }
            
            InvalidateEx();
        }

        public void ActivateStateLogic()
        {
            // GoActive runs before the handler is attached, for each logic that exists. Dispose
            // later detaches the handlers and deactivates the logics.
            if (_onStateLogic != null)
            {
                _onStateLogic.GoActive();
                _onStateLogic.DeviceStateChanged += new DeviceStateLogic.DeviceStateChangedHandler(DeviceStateChanged);
            }
            if (_partialStateLogic != null)
            {
                _partialStateLogic.GoActive();
                _partialStateLogic.DeviceStateChanged += new DeviceStateLogic.DeviceStateChangedHandler(DeviceStateChanged);
            }
        }

        public void GotoDevice(object sender, EventArgs e)
        {
            // The wait cursor is restored at the end.
            Cursor defaultCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // The node name is everything before the first " -" in the menu item's text. The
            // lookup uses the on logic, whose node list the setters keep equal to the partial
            // logic's.
            ToolStripDropDownItem mitem = (ToolStripDropDownItem)sender;
            int idx = mitem.Text.IndexOf(" -");
            String nodestr = mitem.Text.Substring(0, idx);
            Node node = _onStateLogic.GetNode(nodestr);
            if (node != null)
            {
                FormId deviceFormID = new FormId(node.Address, 0, 0);
                FormProxy proxy = node.FormFactory(deviceFormID, TeltaNexApplication.DeviceFormDisplayMode);

                // When the node has no form of its own, a generic editor is built on the node's
                // first virtual device and wrapped in a no-setup proxy.
                if (proxy == null)
                {
                    DefaultObjectEditor dobjEdit = new DefaultObjectEditor(node.VirtualDevices[0]);
                    FormsAvailable formsAvailable = new FormsAvailable(1);
                    proxy = new FormProxy(dobjEdit, deviceFormID, formsAvailable, FormTypes.NoSetup);
                }
                TeltaNexApplication.IDisplayPanel.DisplayPanel(proxy);
            }
            Cursor.Current = defaultCursor;
        }

        void SystemFunction_ConnectionChanged(bool connected)
        {
            // Repaints only when the attach mode actually changed.
            ControlAttachMode oldMode = _controlAttachMode;
            AssessControlAttachMode();
            if (_controlAttachMode != oldMode)
            {
                InvalidateEx();
            }
        }

        /// <summary>
        /// Returns a list of the readdressable device addresses on the control.
        /// This is used when readdressing a panel.
        /// </summary>
        /// <returns>The list of readdressable device addresses.</returns>
        public List<ushort> GetReaddressableDeviceAddrs()
        {
            // Collects distinct, nonzero addresses in order of first appearance: on nodes, then
            // partial nodes, then functions that carry an address. Example: on nodes at 5 and 7, a
            // partial node at 5 and a function at 9 give [5, 7, 9].
            List<ushort> deviceAddresses = new List<ushort>();
            
            foreach (string nodeString in _onStateLogic.Nodes)
            {
                ushort address = DeviceStateLogic.GetAddressFromNodeString(nodeString);
                if (address != 0 && !deviceAddresses.Contains(address))
                {
                    deviceAddresses.Add(address);
                }
            }
            foreach (string nodeString in _partialStateLogic.Nodes)
            {
                ushort address = DeviceStateLogic.GetAddressFromNodeString(nodeString);
                if (address != 0 && !deviceAddresses.Contains(address))
                {
                    deviceAddresses.Add(address);
                }
            }
            foreach (SystemFunction function in _systemFunctions)
            {
                if (function.HasDeviceAddress && function.DeviceAddress != 0 && !deviceAddresses.Contains(function.DeviceAddress))
                {
                    deviceAddresses.Add(function.DeviceAddress);
                }
            }

            return deviceAddresses;
        }

        /// <summary>
        /// Returns true if the control is addressed to standard DSN IDs, like 1ch or 2ch, instead of a specific unit ID, like 3 or 101.
        /// </summary>
        /// <returns>True if the control is addressed to standard DSN IDs.</returns>
        public bool IsLooseReaddressable()
        {
            // True only if every function has a loose address and both logics report standard
            // device states. An empty function list passes the first check.
            foreach (SystemFunction function in _systemFunctions)
            {
                if (!function.HasLooseDeviceAddress)
                {
                    return false;
                }
            }

            if (!_onStateLogic.AreDeviceStatesStandard())
            {
                return false;
            }

            if (!_partialStateLogic.AreDeviceStatesStandard())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the class id of the device implied by the given address.
        /// </summary>
        /// <param name="addr">The address of the device for which to find the class ID.</param>
        /// <returns>The class ID of the device.</returns>
        public ushort GetClassIDFromAddress(ushort addr)
        {
            // The first match wins: on nodes, then partial nodes, then functions. Function
            // addresses are resolved through the node collection. The method returns 0 when
            // nothing matches.
            foreach (string nodeString in _onStateLogic.Nodes)
            {
                ushort address = DeviceStateLogic.GetAddressFromNodeString(nodeString);
                if (address == addr)
                {
                    return DeviceStateLogic.GetClassIDFromNodeString(nodeString);
                }
            }            
            foreach (string nodeString in _partialStateLogic.Nodes)
            {
                ushort address = DeviceStateLogic.GetAddressFromNodeString(nodeString);
                if (address == addr)
                {
                    return DeviceStateLogic.GetClassIDFromNodeString(nodeString);
                }
            }
            foreach (SystemFunction function in _systemFunctions)
            {
                if (function.DeviceAddress == addr)
                {
                    Node node = NodeCollectionManager.Instance.GetNodeByAddress(addr);
                    if (node != null)
                    {
                        return node.ClassID;
                    }
                }
            }
            
            return 0; // Found nothing!
        }

        /// <summary>
        /// Readdresses the control with the given map of the old address onto the new address.
        /// </summary>
        /// <param name="addressMap">The map of the old address onto the new address.</param>
        public void Readdress(Dictionary<ushort, ushort> addressMap)
        {
            // Each node string whose address is in the map is replaced in place by the string of
            // the new node. Example: with map {5 → 12}, a node at 5 becomes node 12's string, but
            // only if node 12 exists; otherwise the node is left as it was.
            for (int i = 0; i < _onStateLogic.Nodes.Count; i++)
            {
                string nodeString = _onStateLogic.Nodes[i];
                ushort address = DeviceStateLogic.GetAddressFromNodeString(nodeString);

                if (addressMap.ContainsKey(address))
                {
                    ushort newAddress = addressMap[address];
                    Node newNode = NodeCollectionManager.Instance.GetNodeByAddress(newAddress);
                    if (newNode != null)
                    {
                        string newNodeString = DeviceStateLogic.GetNodeString(newNode);

                        _onStateLogic.Nodes[i] = newNodeString;
                    }
                }
            }
            for (int i = 0; i < _partialStateLogic.Nodes.Count; i++)
            {
                string nodeString = _partialStateLogic.Nodes[i];
                ushort address = DeviceStateLogic.GetAddressFromNodeString(nodeString);

                if (addressMap.ContainsKey(address))
                {
                    ushort newAddress = addressMap[address];
                    Node newNode = NodeCollectionManager.Instance.GetNodeByAddress(newAddress);
                    if (newNode != null)
                    {
                        string newNodeString = DeviceStateLogic.GetNodeString(newNode);

                        _partialStateLogic.Nodes[i] = newNodeString;
                    }
                }
            }

            foreach (SystemFunction function in _systemFunctions)
            {
                // A function is moved only if it carries an address, the new address is nonzero,
                // and the new address differs from the current one.
                if (function.DeviceAddress != 0 && addressMap.ContainsKey(function.DeviceAddress))
                {
                    ushort newAddress = addressMap[function.DeviceAddress];
                    if (function.HasDeviceAddress && function.DeviceAddress != newAddress && newAddress != 0)
                    {
                        function.DeviceAddress = newAddress;
                    }
                }
            }

            // The attach mode is reassessed because the nodes that the logics point at may have
            // changed.
            AssessControlAttachMode();
        }

        private void BumpDeviceStateLogicAddress(DeviceStateLogic logic, int bumpAmount, out int errorReported)
        {
            // The integer before the first ':' in each node string is taken as the device address.
            // Nodes whose bumped address has no node are dropped rather than kept, and each
            // dropped node counts as one error. Example: address 10 bumped by 3 becomes node 13's
            // string if that node exists.
            int errorCount = 0;
            List<string> newNodes = new List<string>();
            for (int i = 0; i < logic.Nodes.Count; i++)
            {
                int oldDeviceAddress = int.Parse(logic.Nodes[i].Substring(0, logic.Nodes[i].IndexOf(":")));

                Node newNode = GetNewBumpedNode(oldDeviceAddress, bumpAmount);
                if (newNode != null)
                {
                    string nodeString = DeviceStateLogic.GetNodeString(newNode);                    
                    newNodes.Add(nodeString);
                }else
                {
                    errorCount++;
                }
            }
            logic.Nodes = new List<string>(newNodes);
            errorReported = errorCount;
        }

        public void BumpAddress(int bumpAmount, BumpType type)
        {
            int errorReported = 0;
            int partialErrorReported = 0;
            // Both logics are bumped separately, and their error counts are added together.
            BumpDeviceStateLogicAddress(_onStateLogic, bumpAmount, out errorReported);
            BumpDeviceStateLogicAddress(_partialStateLogic, bumpAmount, out partialErrorReported);
            errorReported += partialErrorReported;
            List<SystemFunction> systemFunctions = new List<SystemFunction>();
            // A function is kept only if both its current node and its bumped node exist; every
            // other function counts as an error and is left out of the new list.
            foreach (SystemFunction function in _systemFunctions)
            {
                Node originalNode = NodeCollectionManager.Instance.GetNodeByAddress(function.DeviceAddress);
                if (originalNode != null)
                {
                    Node newNode = GetNewBumpedNode(originalNode.Address, bumpAmount);
                    if (newNode != null)
                    {
                        function.DeviceAddress = newNode.Address;
                        systemFunctions.Add(function);
                    }
                    else
                    {
                        errorReported++;
                    }
                }
                else
                {
                    errorReported++;
                }
            }
            // This goes through the property, which disposes the functions in the old list that
            // were not moved into the new list.
            SystemFunctions = systemFunctions;
            // One error log entry is written no matter how many items failed.
            if(errorReported > 0)
                TeltaNexLog.Log(0, logType.Error, logCategory.Design, logPriority.Management, DateTime.Now, "Custom Control Panel", "Duplicate was unable to assign the incremented/decremented parameter, because it does not exist or is invalid.  Check your parameter Indexing increment/decrement values.");
        }

        private Node GetNewBumpedNode(int oldDeviceAddress, int bumpAmount)
        {
            
            // The bumped address must fall between 1 and 65534. Example: 2 bumped by -2 gives 0,
            // and 65530 bumped by 10 gives 65540; both return null.
            int newAddress = oldDeviceAddress+bumpAmount;
            bool valid = newAddress > 0 && newAddress < ushort.MaxValue;
            if (!valid)
            {
                return null;
            }
            return NodeCollectionManager.Instance.GetNodeByAddress((ushort)newAddress);
        }

        #endregion

        #region --- IXmlStorageSupport ---

        public override void WriteProperties(Hashtable h)
        {
            // Hashtable.Add throws on a duplicate key, so these keys must not already have been
            // added by the base. ReadProperties reads them back under the same names.
            base.WriteProperties(h);
            h.Add("Transparency", _transparency.ToString());
            h.Add("HoverTransparency", _hoverTransparency.ToString());
            h.Add("OnColor", Utils.Safe.FromColor(_onColor));
            h.Add("PartialColor", Utils.Safe.FromColor(_partialColor));
            h.Add("OffColor", Utils.Safe.FromColor(_offColor));
            h.Add("BorderColor", Utils.Safe.FromColor(_borderColor));
            h.Add("BorderWidth", _borderWidth.ToString());
        }

        public override void ReadProperties(Hashtable h)
        {
            base.ReadProperties(h);

            // Every value goes through its property setter, so the 0-90 and 0-20 range checks also
            // apply to stored data.
            Transparency     = Utils.Safe.ToFloat(h["Transparency"], _transparency);
            HoverTransparency = Utils.Safe.ToFloat(h["HoverTransparency"], _hoverTransparency);
            OnColor = Utils.Safe.ToColor(h["OnColor"], _onColor);
            PartialColor = Utils.Safe.ToColor(h["PartialColor"], _partialColor);
            OffColor = Utils.Safe.ToColor(h["OffColor"], _offColor);
            BorderColor = Utils.Safe.ToColor(h["BorderColor"], _borderColor);
            BorderWidth      = Utils.Safe.ToFloat(h["BorderWidth"], _borderWidth);

            // State is re-evaluated only once the control exists, and the attach mode is always
            // reassessed afterwards.
            if (Created)
            {
                EvaluateState();
            }

            AssessControlAttachMode();
        }

        public override void WriteComplexProperties(XmlTextWriter w)
        {
            // The region's own element is written before the base's element. ReadComplexProperties
            // recognises it by this Tag value and stops at its end tag.
            w.WriteStartElement("ComplexProperties");
            w.WriteAttributeString("Tag", "TeltaNexRegionButton");

            WriteVertices(w);
            WriteStateLogic(w);
            WriteSystemFunctions(w);

            w.WriteEndElement();

            base.WriteComplexProperties(w);
        }

        private void WriteVertices(XmlTextWriter w)
        {
            // A starting polygon is created if none exists yet, so a saved control always has
            // vertices. The Length attribute lets the reader size the array before reading the
            // Vert elements.
            if (_vertices == null)
            {
                RegionControl.CreateInitialVertices(ref _vertices, Width, Height);
            }

            
            w.WriteStartElement("Vertices");
            w.WriteAttributeString("Length", _vertices.Length.ToString());
            foreach (Point pnt in _vertices)
            {
                w.WriteStartElement("Vert");
                w.WriteAttributeString("X", pnt.X.ToString());
                w.WriteAttributeString("Y", pnt.Y.ToString());
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        private void WriteStateLogic(XmlTextWriter w)
        {
            w.WriteStartElement("OnStateLogic");
            _onStateLogic.ToXml().WriteTo(w);
            w.WriteEndElement();

            w.WriteStartElement("PartialStateLogic");
            _partialStateLogic.ToXml().WriteTo(w);
            w.WriteEndElement();
        }

        private void WriteSystemFunctions(XmlTextWriter w)
        {
            // Each function gets its own element. An empty list writes none.
            foreach (SystemFunction function in _systemFunctions)
            {
                w.WriteStartElement("SystemFunction");
                function.ToXml(w);
                w.WriteEndElement();
            }
        }

        public override void ReadComplexProperties(XmlTextReader r, string tag)
        {
            if (tag == "TeltaNexRegionButton")
            {
                int vertLength = 0;
                int vertCount = 0;

                // Steps past the starting node before the scan loop begins.
                r.Read();
                while (!r.EOF)
                {
                    // Default is to move to the next node at the end of the loop.
                    // This variable can be set to false to move manually.
                    bool moveNextAutomatically = true;

                    if (r.NodeType == XmlNodeType.Element)
                    {
                        if (r.Name == "Vertices")
                        {
                            // The array is sized from Length, and the following Vert elements fill
                            // it in the order they appear.
                            vertLength = int.Parse(r.GetAttribute("Length"));
                            _vertices = new Point[vertLength];
                        }
                        else if (r.Name == "Vert")
                        {
                            int x = int.Parse(r.GetAttribute("X"));
                            int y = int.Parse(r.GetAttribute("Y"));
                            _vertices[vertCount++] = new Point(x, y);
                        }
                        else if (r.Name == "OnStateLogic")
                        {
                            // XNode.ReadFrom consumes the whole element and leaves the reader on
                            // the node after it. That is why the automatic Read is turned off
                            // here, since it would skip a node.
                            System.Xml.Linq.XElement xmlElement = System.Xml.Linq.XNode.ReadFrom(r) as System.Xml.Linq.XElement;
                            _onStateLogic.FromXml(xmlElement);
                            // The stored logic is filled in place and registered again. No node
                            // copying between the logics happens here, so each logic keeps the
                            // nodes it was saved with.
                            _onStateLogic.AddToControlLinkManager(this);
                            moveNextAutomatically = false;
                        }
                        else if (r.Name == "PartialStateLogic")
                        {
                            System.Xml.Linq.XElement xmlElement = System.Xml.Linq.XNode.ReadFrom(r) as System.Xml.Linq.XElement;
                            _partialStateLogic.FromXml(xmlElement);
                            _partialStateLogic.AddToControlLinkManager(this);
                            moveNextAutomatically = false;
                        }
                        else if (r.Name == "SystemFunction")
                        {
                            // Moves into the SystemFunction element before FromXml parses it. The
                            // loaded functions are appended to the current list rather than
                            // replacing it.
                            r.Read();
                            SystemFunction function = new SystemFunction();
                            _systemFunctions.Add(function.FromXml(r, this));
                            if (function.Type != SystemFunctionType.None)
                            {
                                function.ConnectionChanged += new ConnectionChangedDelegate(SystemFunction_ConnectionChanged);
                            }
                        }
                    }
                    else if (r.NodeType == XmlNodeType.EndElement)
                    {
                        // The scan ends at the end of the ComplexProperties element, or at the end
                        // of the stream.
                        if (r.Name == "ComplexProperties")
                        {
                            break;
                        }
                    }

                    // Go next only as appropriate
                    if (moveNextAutomatically)
                    {
                        r.Read();
                    }
                }

                // The attach mode is assessed once everything has been loaded. The logics are
                // activated only on a live control at run time, which is what starts state change
                // events.
                AssessControlAttachMode();
                
                if (!DesignMode && LiveControl)
                {
                    ActivateStateLogic();
                }
            }
            else
            {
                // Elements with any other tag belong to the base class.
                base.ReadComplexProperties(r, tag);
            }  
        }
        #endregion
    }
}
