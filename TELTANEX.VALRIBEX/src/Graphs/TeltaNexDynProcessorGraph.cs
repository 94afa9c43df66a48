/*
 * Draws and edits the transfer curves of dynamics processors: output level in dB against input
 * level in dB, for one or more channels that each hold curves of one class chosen by DynGraphType.
 * State variables come in through AttachSVBuddies, AttachObjectOrNode or AttachComplexDataModel,
 * which call AddChannel, then SetupNewChannel builds hidden child curve controls, and
 * CreateInitParamList and AttachBuddies give those curves their parameters. DrawFast rebuilds a
 * cached grid bitmap, lets visible channels draw their curves, then stacks channel labels so they
 * do not overlap. Mouse handlers shift positions into plot coordinates and pass nub drags and
 * wheel moves to the selected curve. Selection is shared with a selector panel and a widget panel
 * that are found by name once the parent form exists, and settings persist through a property
 * table plus a Channels XML element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
    // ------------------------------------------------------------------
    /// <summary>
    /// The TeltaNexDynProcessorGraph is the graph that calculates its own 
    /// device connections/parameters and provides a visualization
    /// of dynamic processors. Dynamic processors include compressors, 
    /// limiters and automatic gain control (AGC) devices.  The 
    /// TeltaNexDynProcessorGraph is used by different devices, therefore, 
    /// the TeltaNexDynProcessorGraph implements how the various dynamic 
    /// processing is handled.
    /// </summary>
    [ToolboxOrder(2)]
    [Designer(typeof(TeltaNexDynGraphDesigner))]
    [TypeConverter(typeof(PropertiesTypeConverter))]
    [TeltaNexGraph]
    [Description("Dynamic Processor Graph")]
    [ToolboxName("Graph - Dynamic Processor")]
    [ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.DynGraph.bmp")]
    public class TeltaNexDynProcessorGraph : TeltaNexComplexSVControl, IHProContainer, ILiveControl, IDrawFastControl, IGraph
    {
        /// <summary>
        /// A flag used by DynamicProcessorGraph depending on Visual Studio debug mode
        /// </summary>
        [Browsable(false)]
        public bool ParentGraphInDesignMode
        {
            // Component.DesignMode is protected, so this getter exposes it to code outside the
            // class that needs to know whether the graph is being edited in the designer.
            get { return this.DesignMode; }
        }

        // --------------------------------------------------------------
        #region "j-value"
        /// <summary>
        /// Controls hidden property strings
        /// </summary>
        public override ArrayList HiddenProperties
        {
            // A new list is built on every read, so a caller may change the returned list without
            // affecting later reads. Entries are property names given as strings, so renaming a
            // property means updating its entry here as well.
            get { return new ArrayList() { "BackgroundImage", "BackgroundImageInfo", "BackgroundImageTiled", 
                "Title", "AccessibleDescription", "AccessibleName", "AccessibleRole", 
                "ForeColor","Cursor",
                "RightToLeft", "AllowDrop", "ContextMenu", "Enabled", "ImeMode", "Visible",
                "DataBindings", "Tag", "DrawGrid", "GridSize", "Locked", "SnapToGrid",
                "CausesValidation", "Anchor", "AutoScroll", "AutoScrollMargin", "AutoScrollMinSize",
                "Dock", "DockPadding",
                "AutoValidate", "ContextMenuStrip", "AutoSize", "AutoSizeMode",
                "Margin", "MaximumSize", "MinimumSize", "Padding", "UseWaitCursor",
                "BorderStyle", "BackgroundImageLayout", "SeeFocus",
                "HiddenProperties", "FactoryHiddenProperties", "DynamicHiddenProperties", "ValueUnit", 
                "DisplayUnits", "ThisSVObject", "StateVariableItemsInfo", "ResetParamString",
                "TabStop", "TabIndex", "StateVariableItems" }; }
        }

        /// <summary>
        /// Control hidden property strings for factory
        /// </summary>
        public override ArrayList FactoryHiddenProperties
        {
            // The factory list hides fewer names than HiddenProperties: it leaves Title, Enabled,
            // Visible and the tab settings visible, and hides TabStopUser and TabIndexUser
            // instead. Like the other list, it is built anew on each read.
            get { return new ArrayList() { "BackgroundImage", "BackgroundImageInfo", "BackgroundImageTiled", 
                "AccessibleDescription", "AccessibleName", "AccessibleRole",
                "Cursor",
                "RightToLeft", "AllowDrop", "ContextMenu", "ImeMode",
                "DataBindings", "Dock", "DockPadding",
                "HiddenProperties", "FactoryHiddenProperties", "DynamicHiddenProperties", "ValueUnit", 
                "DisplayUnits", "ResetParamString", "TabStopUser", "TabIndexUser" }; }
        }
        #endregion
        // --------------------------------------------------------------

        #region Public Facing Properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TeltaNexDynChannel SelectedChannel
        {
            // Plain field access: setting this does not clear IsSelected on the old channel, pick
            // a curve, notify peers or repaint. SetSelectedChannel does all of those.
            get { return this._selectedChannel; }
            set { this._selectedChannel = value; }
        }

        /// <summary>
        /// Picks the curve class that SetupNewChannel builds (compressor, limiter, gate or AGC) and
        /// the label that DrawGrid paints when the graph type label is on. Changing it does not
        /// rebuild existing curves; only channels set up afterwards get the new class.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DynGraphType DynGraphType
        {
            get { return _dynGraphType; }
            set { this._dynGraphType = value; }
        }

        /// <summary>
        /// The values go through the range-checked setters, so their limits still apply; for
        /// example, a min setter accepts a value only if it is below the current max. On both axes
        /// Min is set before Max, and that order can affect the outcome when the old bounds are far
        /// from these values.
        /// </summary>
        public void ResetGraphProperties()
        {
            this.MinInputValue = -60;
            this.MaxInputValue = 20;
            this.MinOutputValue = -60;
            this.MaxOutputValue = 20;

            this.InputGridDb = 10d;
            this.InputTicksDb = 10d;
            this.OutputGridDb = 10d;
            this.OutputTicksDb = 10d;
        }
        #endregion

        /// <summary>
        /// _backgroundStale is raised by changes to the font, tick color, grid and tick spacing,
        /// axis bounds and size. _marginWidthOffset and _marginHeightOffset are the extra margins
        /// set by the user, added to the base margins in MarginWidthOffset and MarginHeightOffset.
        /// The color fields start unset and the constructor fills them.
        /// </summary>
        protected bool _backgroundStale = true;
        protected int _marginWidthOffset = 0;
        protected int _marginHeightOffset = 0;
        protected Color _gridColor;
        protected Color _controlPointColor;
        protected Color _backColor;
        protected Color _tickColor;
        protected Color _labelColor;
        /// <summary>
        /// When true, _meterHeight and _meterWidth pixels are taken off in GraphAndMarginHeight and
        /// GraphAndMarginWidth.
        /// </summary>
        private bool _showMeters = false;

        /// <summary>
        /// _enableGraphLabel decides whether DrawGrid paints the graph type band at the bottom, and
        /// together with _enableAxisLabels it sets the base margins. _labelFont is exposed as
        /// FontLabel; it draws the axis titles and is also used to measure the tick labels.
        /// </summary>
        private bool _enableGraphLabel = false;
        private Font _labelFont;

        /// <summary>
        /// In this class _curveFont is only written and read under the CurveFont key.
        /// </summary>
        protected Font _curveFont;
        protected Color _guideLineColor;

        /// <summary>
        /// _selectedCurve receives drags, wheel moves and context menu commands. RecalcNumChannels
        /// and SetSelectedChannel keep it as the first curve of _selectedChannel, and it is null
        /// when no channel or curve is selected.
        /// </summary>
        protected TeltaNexDynProcessorCurve _selectedCurve = null;
        protected DynGraphType _dynGraphType = DynGraphType.NONE;

        /// <summary>
        /// _dragMode becomes POINT when a mouse press lands on a nub and goes back to NONE on
        /// release; OnMouseMove forwards moves only while it is POINT.
        /// </summary>
        protected NubDrawWhen _controlPointDrawDPGWhen = NubDrawWhen.SELECTED;
        protected NubDrawStyle _controlPointDrawDPGStylePrimary = NubDrawStyle.SQUARE;
        protected DynGraphDragType _dragMode = DynGraphDragType.NONE;

        /// <summary>
        /// Each peer panel is held twice. The name is what gets saved and loaded, while the control
        /// reference is looked up from that name on the parent form and can stay null until
        /// DoCollaborations finds it. _background is the grid bitmap this control owns; DrawGrid
        /// rebuilds it and Dispose releases it.
        /// </summary>
        protected string _channelSelectorName = null;
        protected TeltaNexSelectorPanel _channelSelector = null;
        protected string _widgetPanelName = null;
        protected TeltaNexWidgetPanel _widgetPanel = null;
        private Bitmap _background = null;

        /// <summary>
        /// _numChannels is the wanted channel count and can differ from _channels.Count for a
        /// while: SetChannelCount changes it without touching the list, and SpawnDynGraphHierarchy
        /// or InitializeCountChannels then build channels to match. _selectedChannelNumber is a
        /// zero-based index into _channels.
        /// </summary>
        private TeltaNexDynChannel _selectedChannel;
        protected int _numChannels = 0;
        protected int _selectedChannelNumber = 0;

        /// <summary>
        /// Whether or not to show grid.
        /// </summary>
        protected bool _showGrid = true;

        /// <summary>
        /// Width of the margin area.
        /// </summary>
        protected int _marginWidth = 35;

        /// <summary>
        /// Height of the margin area.
        /// </summary>
        protected int _marginHeight = 19;

        /// <summary>
        /// The color for the knees.
        /// </summary>
        protected Color _kneeColor = Color.DarkOrange;

        /// <summary>
        /// The grid resolution for the input in dB.
        /// </summary>
        protected double _inputGridDb = 10d;

        /// <summary>
        /// Ticks for the input in dB.
        /// </summary>
        protected double _inputTickDb = 10d;

        /// <summary>
        /// The grid resolution for the output in dB.
        /// </summary>
        protected double _outputGridDb = 10d;

        /// <summary>
        /// Ticks for the output in dB.
        /// </summary>
        protected double _outputTickDb = 10d;

        /// <summary>
        /// Pixels reserved for meters, taken off only while _showMeters is true.
        /// </summary>
        private int _meterHeight = 40;
        private int _meterWidth = 40;

        /// <summary>
        /// Shows the channel guid lines
        /// </summary>
        protected bool _showGuideLines = true;

        /// <summary>
        /// With these values IsOverlapping treats two labels whose Y values are closer than 8
        /// pixels (_tabBuffer - 2) as colliding. StackLabel then moves the colliding label by 15
        /// pixels, which takes it out of that band.
        /// </summary>
        private readonly int _tabSize = 15;   //THE AMOUNT BY WHICH THE CHANNEL LABELS ARE STACKED. ~20 for varying text sizes
        private readonly int _tabBuffer = 10; //THE THRESHHOLD FOR WHICH A TABSIZE MUST BE EXCEEDED BY TO BE SHOWN ON GRAPH DUE TO STACKING

        /// <summary>
        /// Shows the axis labels on the grid lines
        /// </summary>
        private bool _enableAxisLabels = true;

        /// <summary>
        /// Curve fill style for what should be filled in the limiter graph
        /// </summary>
        protected CurveFillStyle _fillStyle = CurveFillStyle.BANDPASS_FILL;

        /// <summary>
        /// Labels the curves in the graph
        /// </summary>
        protected bool _labelCurves = true;

        /// <summary>
        /// The width of the guide lines
        /// </summary>
        protected float _guildLineWidth = 1f;

        /// <summary>
        /// Whether to color by band or channel for the curve colors
        /// </summary>
        protected CurveColorScheme _curveColorScheme = CurveColorScheme.BY_BAND;

        /// <summary>
        /// How big the unselected control point is.
        /// </summary>
        protected int _controlPointDiameter = 6;

        /// <summary>
        /// How big the selected control point is.
        /// </summary>
        protected int _controlPointDiameterEx = 8;

        /// <summary>
        /// When to draw the control handles.
        /// </summary>
        protected NubDrawWhich _controlPointDrawDPGWhich = NubDrawWhich.ALL;

        /// <summary>
        /// The drawing style for the parametric primary (select controls).
        /// </summary>
        protected NubDrawStyle _controlPointDrawDPGStyleSecondary = NubDrawStyle.SQUARE;

        /// <summary>
        /// Where plots can start.
        /// </summary>
        private int _minInputValue = -60;

        /// <summary>
        /// The max input value.
        /// </summary>
        private int _maxInputValue = 20;

        /// <summary>
        /// Where plots can begin.
        /// </summary>
        private int _minOutputValue = -60;

        /// <summary>
        /// Where plots can end.
        /// </summary>
        private int _maxOutputValue = 20;
        /// <summary>
        /// UpdateChannelVisibility applies _channelVisibility to every channel.
        /// _numCurvesPerChannel is the number of curves SetupNewChannel builds for each new
        /// channel.
        /// </summary>
        protected ChannelVisibility _channelVisibility = ChannelVisibility.ALL_VISIBLE;
        protected int _numCurvesPerChannel = 1;
        /// <summary>
        /// _channels is the ordered channel list; after SetupNewChannel or BumpAddress, index i
        /// holds the channel numbered i + 1. _parentID is a fresh Guid for each instance, replaced
        /// by the saved value in ReadProperties and exposed as ParentID; FindChildContainer
        /// compares such IDs as strings.
        /// </summary>
        private List<TeltaNexDynChannel> _channels = new List<TeltaNexDynChannel>();
        private Guid _parentID = Guid.NewGuid();

        // --------------------------------------------------------------
        #region Constructors
        public TeltaNexDynProcessorGraph()
            : base()
        {
            // ResizeRedraw makes every resize repaint the whole control. The branches set palette,
            // size and nub mode: when TeltaNexControl.CreatingControlOnCCPanel is set the control
            // is 200 by 200 with nubs drawn only when selected, otherwise it is 300 by 300 with
            // nubs always drawn. _channels starts empty, so the ChannelColor assignment in the
            // first branch has no channel to color and only repaints.
            this.SetStyle(ControlStyles.ContainerControl | ControlStyles.ResizeRedraw, true);

            _controlType = eControlCompatibility.Numeric | eControlCompatibility.Text;
            this.HelpLink = "Graph_-_Dynamic_Processor.htm";

            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                _gridColor = Color.FromArgb(34, 61, 111);
                _controlPointColor = Color.FromArgb(190, 221, 221, 225);
                _tickColor = Color.FromArgb(221, 221, 225);
                _guideLineColor = Color.FromArgb(180, 221, 221, 225);
                _controlPointDrawDPGWhen = NubDrawWhen.SELECTED;
                this.Size = new Size(200, 200);
                base.Font = new Font("Microsoft Sans Serif", 7F);
                _labelFont = new Font("Estrangelo Edessa", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                _labelColor = Color.WhiteSmoke;
                this.ChannelColor = Color.FromArgb(222, 222, 225);
                this.BackColor = Color.FromArgb(9, 9, 42);
                this._enableGraphLabel = false;
                this._labelColor = Color.WhiteSmoke;
            }
            else
            {
                _gridColor = Color.FromArgb(255, 50, 57, 49);
                _controlPointColor = Color.FromArgb(190, 81, 91, 79);
                _tickColor = Color.White;
                _guideLineColor = Color.FromArgb(180, 81, 91, 79);
                _controlPointDrawDPGWhen = NubDrawWhen.ALWAYS;
                this.Size = new Size(300, 300);
                base.Font = new Font("Microsoft Sans Serif", 7F);
                _labelFont = new Font("Microsoft Sans Serif", 7F);
                _labelColor = Color.Yellow;
                this.BackColor = Color.FromArgb(9, 9, 42);
                this._enableGraphLabel = false;
                this._labelColor = Color.Yellow;
            }

            // Starts with the no-channels alert text, the same text AssessControlAttachMode sets
            // when it marks an empty graph Unattached.
            AlertString = s_unattachedChString;
        }

        /// <summary>
        /// Runs the default constructor for colors and size, then, if the source has a channel
        /// list, copies each channel through TeltaNexDynChannel's copy constructor. _channels is
        /// assigned as a field, so RecalcNumChannels does not run: _numChannels stays 0 and nothing
        /// is selected until Channels is set or SetSelectedChannel is called. The state variable
        /// list is a new List that holds the same item objects.
        /// </summary>
        public TeltaNexDynProcessorGraph(TeltaNexDynProcessorGraph graph) : this()
        {
            if (graph.Channels != null)
            {
                List<TeltaNexDynChannel> myChannels = new List<TeltaNexDynChannel>();
                foreach (TeltaNexDynChannel c in graph.Channels)
                {
                    TeltaNexDynChannel newChan = new TeltaNexDynChannel(c);
                    myChannels.Add(newChan);
                }
                this._channels = myChannels;
                this.DynGraphType = graph.DynGraphType;
                _StateVariableItems = new List<StateVariableItem>(graph._StateVariableItems);
            }
        }

        /// <summary>
        /// Only when disposing is true: children are disposed through IHProContainerHelper, each
        /// channel is detached and then disposed, selection and peer panel references are dropped,
        /// and the cached grid bitmap is released. The base call runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IHProContainerHelper.DisposeChildren(base.Controls);

                if (this._channels != null)
                {
                    foreach (TeltaNexDynChannel ch in this._channels)
                    {
                        ch.Detach();
                        ch.Dispose();
                    }
                }

                this._selectedCurve = null;
                this._channelSelector = null;
                this._widgetPanel = null;
                this._selectedChannel = null;

                if (this._background != null)
                {
                    this._background.Dispose();
                    this._background = null;
                }
            }

            base.Dispose(disposing);
        }
        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        #region Collaboration Properties
        /// <summary>
        /// Return the human readable class name.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override String HappyClassName
        {
            get { return "Dynamic Processor Graph"; }
        }

        /// <summary>
        /// Version of this control's serialized format.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override double Version
        {
            // Format version of the saved control; WriteProperties also stores it under the
            // Version key.
            get { return 1.6; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("\t\t\t\t\t\t\tGeneral")]
        [PropertyOrder(110)]
        [DisplayName("Graph Name")]
        [Description("The Windows name of the control, used in collaboration.")]
        public String ControlName
        {
            get { return this.CtrlName; }
            set
            {
                // Relies on designer services. The name must pass INameCreationService.IsValidName
                // and must not already belong to a component in the design container; otherwise an
                // exception is thrown and CtrlName keeps its old value.
                INameCreationService nameService = (INameCreationService)GetService(typeof(INameCreationService));
                IDesignerHost host = (IDesignerHost)Container;
                if (nameService.IsValidName(value) && host.Container.Components[value] == null)
                {
                    this.CtrlName = value;
                }
                else
                {
                    throw new Exception("Invalid Name: must not be duplicate, must not have white space and must start with an alpha character and contain only alpha-numeric characters.");
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid ParentID
        {
            get { return _parentID; }
        }

        /// <summary>
        /// See if this control has any state variables attached.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected override bool HasStateVariables
        {
            // Both checks are needed, because channels can exist whose curves carry no state
            // variable items, and then GetSVIList returns an empty list.
            get { return (this.Channels.Count > 0) && (this.GetSVIList().Count > 0); }
        }

        /// <summary>
        /// Returns _numChannels, which can differ from Channels.Count for a while (see
        /// SetChannelCount).
        /// </summary>
        [Browsable(false)]
        public int ChannelCount
        {
            get { return _numChannels; }
        }

        [Browsable(false)]
        public int NumCurvesPerChannel
        {
            get { return _numCurvesPerChannel; }
        }

        /// <summary>
        /// The channels displayed by this graph.
        /// </summary>
        [Browsable(false)]
        [Category("\t\t\t\t\t\tGraph")]
        [PropertyOrder(120)]
        [DisplayName("Channels")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<TeltaNexDynChannel> Channels
        {
            get { return _channels; }
            set
            {
                // Assigning a list runs RecalcNumChannels, which resets the selection to the first
                // channel and its first curve; BumpAddress relies on this after it filters the
                // channels.
                _channels = value;
                RecalcNumChannels();
            }
        }

        /// <summary>
        /// For a non-empty list, clears IsSelected on the previous channel and curve, then selects
        /// channel 0 and its first curve if it has one. For a null or empty list only _numChannels
        /// is set to zero, and the old _selectedChannel and _selectedCurve references stay as they
        /// are.
        /// </summary>
        private void RecalcNumChannels()
        {
            if (_channels != null && _channels.Count > 0)
            {
                _numChannels = _channels.Count;
                if (_selectedChannel != null)
                    _selectedChannel.IsSelected = false;
                if (_selectedCurve != null)
                    _selectedCurve.IsSelected = false;
                _selectedChannel = _channels[0];
                _selectedChannel.IsSelected = true;
                _selectedChannelNumber = 0;
                _selectedCurve = (_selectedChannel.Curves != null && _selectedChannel.Curves.Count > 0) ? _selectedChannel.Curves[0] : null;
                if (_selectedCurve != null)
                    _selectedCurve.IsSelected = true;
            }
            else
                _numChannels = 0;
        }

        /// <summary>
        /// Initial Set Channel count method used to set the min number of channels avaliable
        /// 
        /// Want to set this property before hooking up hierarchy
        /// </summary>
        /// <param name="count">value between 0 and 17</param>
        public void SetChannelCount(int count)
        {
            // Only values from 1 to 16 are stored; 0, negative numbers and anything from 17 up are
            // ignored without notice, leaving the old count. Nothing is built here:
            // SpawnDynGraphHierarchy builds the hierarchy from this count later.
            if (count > 0 && count < 17)
            {
                _numChannels = count;
            }
        }

        /// <summary>
        /// Set Channel Count and add/remove the channels depending on the 
        /// current value of _channels.Count and the new count passed into
        /// this method
        /// </summary>
        /// <param name="count"></param>
        internal void InitializeCountChannels(int count)
        {
            // Same 1 to 16 limit as SetChannelCount. If the list is empty, SpawnDynGraphHierarchy
            // first builds channels from the current _numChannels, and the list is then grown or
            // trimmed to count. Example: 2 channels and count 4 add two channels through
            // SetupNewChannel; 3 channels and count 1 remove the last two with RemoveRange and
            // keep the first.
            if (count > 0 && count < 17)
            {
                if (_channels.Count == 0)
                {
                    SpawnDynGraphHierarchy();
                }
                _numChannels = count;
                if (_channels.Count != _numChannels)
                {
                    if ((_channels.Count < _numChannels) && (_numChannels >= 0))
                    {
                        // SetupNewChannel numbers each new channel from the current list length,
                        // so the added channels continue the numbering.
                        int newChannelCount = _numChannels - Channels.Count;
                        for (int i = 0; i < newChannelCount; i++)
                        {
                            TeltaNexDynChannel myChannel;
                            myChannel = new TeltaNexDynChannel();
                            SetupNewChannel(null, myChannel);
                        }
                    }
                    else if ((_channels.Count > _numChannels) && (_numChannels > 0))
                    {
                        // Channels are removed only from the end, so the channels that remain keep
                        // their numbers. Example: 5 channels and count 2 remove 3 starting at
                        // index 2.
                        int removeChannelCount = Channels.Count - _numChannels;
                        if (removeChannelCount == 1)
                            Channels.RemoveAt(Channels.Count - 1);
                        else
                            Channels.RemoveRange(Channels.Count - removeChannelCount, removeChannelCount);
                    }
                }
            }
        }

        /// <summary>
        /// Stored without any check. It affects only channels created later by SetupNewChannel,
        /// which builds this many curves per channel.
        /// </summary>
        public void SetCurvePerChannelCount(int count)
        {
            _numCurvesPerChannel = count;
        }

        /// <summary>
        /// Shared by mouse clicks, loading and DoCollaborations, and other controls can call it
        /// passing themselves as sender. channelNumber is zero-based. The old selection is cleared
        /// first, so an out-of-range number leaves nothing selected; visibility is still updated
        /// and the control still repaints.
        /// </summary>
        public void SetSelectedChannel(int channelNumber, Control sender)
        {
            // Don't notify yourself.
            if (sender == this)
                return;

            if (_selectedCurve != null)
            {
                _selectedCurve.IsSelected = false;
            }

            if (_selectedChannel != null)
            {
                _selectedChannel.IsSelected = false;
            }

            _selectedChannel = null;
            _selectedCurve = null;

            if (_channels != null && _channels.Count > 0 && channelNumber < _channels.Count && channelNumber >= 0)
            {
                _selectedChannel = _channels[channelNumber];
                _selectedChannel.IsSelected = true;
                // ChannelNumber is one-based, so this yields the zero-based index; it equals
                // channelNumber as long as channels are numbered in list order.
                _selectedChannelNumber = _selectedChannel.ChannelNumber - 1;
                if (_selectedChannel.Curves != null && _selectedChannel.Curves.Count > 0)
                {
                    _selectedCurve = _selectedChannel.Curves[0];
                    _selectedCurve.IsSelected = true;
                }
            }

            UpdateChannelVisibility();


            // Peers are told only when a curve was selected. A null sender means the change
            // started here, so the sender becomes this graph; a call that comes back with this
            // graph as sender stops at the first check, so the graph and its peers do not keep
            // notifying one another.
            if (_selectedCurve != null)
            {
                if (sender == null)
                {
                    sender = this;
                }
                if (_channelSelector != null)
                {
                    _channelSelector.SetSelectedChannel(channelNumber, sender);
                }
                if (_widgetPanel != null)
                {
                    _widgetPanel.SetActiveCurve(channelNumber, sender);
                }
            }

            InvalidateEx();
        }
        #endregion

        // --------------------------------------------------------------
        #region Public Methods
        /// <summary>
        /// How many channels are visible at a time.
        /// </summary>
        [PropertyOrder(102)]
        [Category("\t\t\t\t\t\tGraph")]
        [DisplayName("Channel Visibility")]
        [Description("How many channels should be visible?")]
        public ChannelVisibility ChannelVisibility
        {
            get { return _channelVisibility; }
            set
            {
                _channelVisibility = value;
                UpdateChannelVisibility();
            }
        }

        /// <summary>
        /// With ALL_VISIBLE every channel is shown; with any other setting only the selected
        /// channel is shown, and if no channel is selected every channel is hidden.
        /// </summary>
        private void UpdateChannelVisibility()
        {
            foreach (TeltaNexDynChannel channel in _channels)
            {
                channel.IsVisible = (_channelVisibility == ChannelVisibility.ALL_VISIBLE)
                        || (channel == _selectedChannel);
            }
        }

        /// <summary>
        /// The setter ignores 0 and negative values, so it cannot choose the first channel;
        /// SelectedChannelNumberUser accepts that channel as 1.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedChannelNumber
        {
            get { return _selectedChannelNumber; }
            set { if (value > 0) _selectedChannelNumber = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TeltaNexDynProcessorCurve SelectedCurve
        {
            get { return _selectedCurve; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("\t\t\t\t\t\tChannel")]
        [PropertyOrder(125)]
        [Description("Sets the selected channel.")]
        [DisplayName("Selected Channel")]
        public int SelectedChannelNumberUser
        {
            // Presents the zero-based index as one-based: a stored 2 reads as 3.
            get { return _selectedChannelNumber + 1; }
            set
            {
                // Accepts 1 through Channels.Count and stores value - 1. Only the index changes:
                // _selectedChannel, the IsSelected flags and visibility stay as they are, but
                // ChannelColor reads and writes the channel at the new index from then on.
                if ((value > 0) && (_channels != null) && (value <= _channels.Count))
                    _selectedChannelNumber = value - 1;
            }
        }

        /// <summary>
        /// The color for the channel.
        /// </summary>
        [Category("\t\t\t\t\t\tChannel")]
        [PropertyOrder(200)]
        [Description("Color for the channel.")]
        [DefaultValue(typeof(Color), "DarkOrange")]
        [DisplayName("Channel Color")]
        public Color ChannelColor
        {
            get
            {
                // Reads the channel at the stored index. The fallback (222, 222, 225) is the same
                // color that SetupNewChannel gives every new channel.
                if (this._channels != null && _channels.Count > 0)
                {
                    return _channels[_selectedChannelNumber].ChannelColor;
                }

                return Color.FromArgb(222, 222, 225);
            }
            set
            {
                // With no channels, index 0 is not below Count 0, so nothing is stored and only a
                // repaint happens.
                if (_selectedChannelNumber < _channels.Count)
                {
                    _channels[_selectedChannelNumber].ChannelColor = value;
                }
                InvalidateEx();
            }
        }

        /// <summary>
        /// Get and set if the channel shows the guid lines
        /// </summary>
        [DefaultValue(typeof(bool), "True")]
        [PropertyOrder(210)]
        [Description("Channel Guide Lines.")]
        [Category("\t\t\t\t\t\tChannel")]
        [DisplayName("Channel Guide Lines")]
        public bool ShowGuideLines
        {
            get { return _showGuideLines; }
            set { _showGuideLines = value; InvalidateEx(); }
        }

        /// <summary>
        /// Color for the guid lines
        /// </summary>
        [Category("\t\t\t\t\t\tChannel")]
        [PropertyOrder(220)]
        [DisplayName("Channel Guide Line Color")]
        [Description("Guide line color.")]
        [DefaultValue(typeof(Color), "180, 81, 91, 79")]
        public Color GuideLineColor
        {
            get { return _guideLineColor; }
            set { _guideLineColor = value; InvalidateEx(); }
        }

        /// <summary>
        /// The width of the guide lines
        /// </summary>
        [DefaultValue(typeof(float), "1F")]
        [Browsable(false)]
        public float GuideLineWidth
        {
            get { return _guildLineWidth; }
            set { _guildLineWidth = value; InvalidateEx(); }
        }

        /// <summary>
        /// Clears all of the channels as well as all the curves in the graph
        /// </summary>
        public void ClearAllParameters()
        {
            // Each channel's curves are detached and removed by walking a copy of the list,
            // because removing from Curves while enumerating it would throw. After the loop the
            // channel list is emptied, so AssessControlAttachMode marks the graph Unattached and
            // shows the no-channels alert.
            for (int c = 0; c < Channels.Count; c++)
            {
                List<TeltaNexDynProcessorCurve> curvesToEliminate = new List<TeltaNexDynProcessorCurve>(Channels[c].Curves);
                foreach (TeltaNexDynProcessorCurve curve in curvesToEliminate)
                {
                    curve.Detach();
                    Channels[c].Curves.Remove(curve);
                }

                Channels[c].Detach();
            }
            ResetChannel();
            AssessControlAttachMode();
            InvalidateEx();
        }

        /// <summary>
        /// Resets the graph's channels
        /// </summary>
        public void ResetChannel()
        {
            // Empties the list and the count without detaching or disposing anything;
            // ClearAllParameters detaches the channels before calling this.
            _numChannels = 0;
            _channels.Clear();
        }

        /// <summary>
        /// Returns new channel objects made by the copy constructor, each with StateVariableItems
        /// filled from its source channel's GetSVIList; the graph's own channels are not changed.
        /// DropNodeList reads item 0 of each copy's array.
        /// </summary>
        public List<TeltaNexDynChannel> GetCopyGraphChannels()
        {
            List<TeltaNexDynChannel> myChannels = new List<TeltaNexDynChannel>();
            foreach (TeltaNexDynChannel oldChan in _channels)
            {
                TeltaNexDynChannel newChan = new TeltaNexDynChannel(oldChan);
                newChan.StateVariableItems = oldChan.GetSVIList().ToArray();
                myChannels.Add(newChan);
            }
            return myChannels;
        }

        /// <summary>
        /// The control's size.
        /// </summary>
        [TeltaNexCopyPasteProperty(false)]
        [DefaultValue(typeof(Size), "300,300")]
        public override Size ControlSize
        {
            // Overridden to attach the 300,300 default and to leave size out of copy-paste; the
            // value itself is still kept by the base.
            get { return base.ControlSize; }
            set { base.ControlSize = value; }
        }

        /// <summary>
        /// Whether or not the grid should be drawn.
        /// </summary>
        [DefaultValue(true)]
        [PropertyOrder(300)]
        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Show Grid")]
        [Description("Enable display of the grid lines.")]
        public bool ShowGrid
        {
            get { return _showGrid; }
            set
            {
                _showGrid = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// The font for the background.
        /// </summary>
        [DefaultValue(typeof(Font), "Microsoft Sans Serif, 8.25pt")]
        [Description("Font for tick labels.")]
        [PropertyOrder(305)]
        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Font")]
        [TypeConverter(typeof(TeltaNexFontContverter))]
        [Editor(typeof(FontEditor), typeof(UITypeEditor))]
        public override Font Font
        {
            get { return base.Font; }
            // Tick labels are drawn with this font, so the grid bitmap is marked stale.
            set { base.Font = value; _backgroundStale = true; InvalidateEx(); }
        }

        /// <summary>
        /// The font for the x-axis and y-axis labels
        /// </summary>
        [DefaultValue(typeof(Font), "Estrangelo Edessa, 9pt")]
        [Description("Font for Input[dB] and Output[dB] labels.")]
        [PropertyOrder(305)]
        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Axis Font")]
        [TypeConverter(typeof(TeltaNexFontContverter))]
        [Editor(typeof(FontEditor), typeof(UITypeEditor))]
        public Font FontLabel
        {
            // Draws the Input[dB] and Output[dB] titles and measures the tick labels, so it also
            // shifts how those labels are centered.
            get { return _labelFont; }
            set { _labelFont = value; InvalidateEx(); }
        }

        /// <summary>
        /// _labelColor paints only the Input[dB] and Output[dB] titles; the tick numbers use the
        /// tick color.
        /// </summary>
        [DefaultValue(typeof(Color), "WhiteSmoke")]
        [PropertyOrder(305)]
        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Axis Label Color")]
        [Description("Axis Label Color.")]
        public Color AxisLabelColor
        {
            get { return _labelColor; }
            set { _labelColor = value; InvalidateEx(); }
        }

        /// <summary>
        /// Axis Color.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        [PropertyOrder(305)]
        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Axis Color")]
        [Description("Axis Color.")]
        public Color AxisColor
        {
            // Shares _tickColor with TickColor, so setting either one changes the axis lines, tick
            // marks and tick numbers that DrawGrid draws.
            get { return _tickColor; }
            set { _tickColor = value; InvalidateEx(); }
        }

        /// <summary>
        /// The format string to use to label tick marks.
        /// </summary>
        [PropertyOrder(310)]
        [Category("\t\t\t\t\tAppearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("0.##")]
        [DisplayName("Value Format")]
        [Description("The format of the value displayed next to major tick marks. This is an advanced feature and must follow English conventions.")]
        [Browsable(true)]
        public override string Format
        {
            get { return base.Format; }
            set { base.Format = value; InvalidateEx(); }
        }

        /// <summary>
        /// A helper property used to compute points for drawing the curve.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GraphWidth
        {
            get
            {
                // The plot width is the control width minus the full side margin on each side.
                // Example: Width 300, base margin 35 and offset 0 give 300 - 70 = 230. The floor
                // of 1 keeps ConvertXToInput from dividing by zero on very narrow controls.
                int graphWidth = this.Width - (2 * MarginWidthOffset);

                if (graphWidth < 1)
                    graphWidth = 1;

                return graphWidth;
            }
        }

        /// <summary>
        /// The height of the graph, accounting for margins.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GraphHeight
        {
            get
            {
                // 2 * MarginHeightOffset is subtracted twice, four offsets in all. Example: Height
                // 300, base margin 19 and offset 0 give 300 - 76 = 224. The floor of 1 keeps
                // ConvertYToOutput from dividing by zero.
                int graphHeight = this.Height - (2 * MarginHeightOffset) - (2 * MarginHeightOffset);

                if (graphHeight < 1)
                    graphHeight = 1;

                return graphHeight;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GraphAndMarginHeight
        {
            get
            {
                // The full control height, less the meter strip when meters are shown, with a
                // floor of 1. It is the height of the grid bitmap and sets where the type band and
                // the label stacking limit fall.
                int graphHeight = this.Height;

                if (_showMeters)
                    graphHeight = graphHeight - _meterHeight;

                if (graphHeight < 1)
                    graphHeight = 1;

                return graphHeight;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int GraphAndMarginWidth
        {
            get
            {
                // Width counterpart of GraphAndMarginHeight; it centers Input[dB] and sets the
                // length of the graph type band.
                int graphWidth = this.Width;

                if (_showMeters) graphWidth = graphWidth - _meterWidth;

                if (graphWidth < 1)
                    graphWidth = 1;

                return graphWidth;
            }
        }

        /// <summary>
        /// The effective side margin is the base width from the label settings plus the user
        /// offset, for example 35 + 5 = 40. The grid, the curves and the mouse handling all shift
        /// by this amount.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MarginWidthOffset
        {
            get { return _marginWidth + _marginWidthOffset; }
        }

        /// <summary>
        /// The effective top margin is the base height plus the user offset; the mouse handlers
        /// subtract it from e.Y to get plot coordinates.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MarginHeightOffset
        {
            get { return _marginHeight + _marginHeightOffset; }
        }

        /// <summary>
        /// How wide to make the margin area, in units. (Optional) The graph's lines can't be dragged into the graph's margins.
        /// </summary>
        [DefaultValue(0)]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(325)]
        [DisplayName("Margin Width")]
        [Description("Margin for the sides.")]
        public int MarginWidth
        {
            get { return _marginWidthOffset; }
            set
            {
                // Accepted only from 0 up to a quarter of the control's Height, for example 0 to
                // 75 when Height is 300; other values are ignored without notice.
                if (value >= 0 && value <= this.Height / 4)
                {
                    _marginWidthOffset = value;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Height of the margin area.
        /// </summary>
        [DefaultValue(0)]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(330)]
        [DisplayName("Margin Height")]
        [Description("Margin for the top/bottom.")]
        public int MarginHeight
        {
            get { return _marginHeightOffset; }
            set
            {
                // Accepted only from 0 up to a quarter of the control's Width, for example 0 to 50
                // when Width is 200.
                if (value >= 0 && value <= this.Width / 4)
                {
                    _marginHeightOffset = value;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Label the grid lines of the plot.
        /// </summary>
        [DefaultValue(typeof(Color), "True")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(336)]
        [DisplayName("Enable Labels")]
        [Description("Display the graphs axis labels.")]
        public bool EnableLabels
        {
            get { return this._enableAxisLabels; }
            set
            {
                // Sets the base margins from both label flags. With labels on: width 35 and height
                // 19 when the type label is on, 13 when it is off. With labels off: width 27 and
                // height 15 or 10. EnableGraphTypeLabel uses its own table, so the final margins
                // depend on which of the two was set last.
                if (value)
                {
                    this._enableAxisLabels = value;
                    if (_enableGraphLabel)
                    {
                        _marginWidth = 35;
                        _marginHeight = 19;
                    }
                    else
                    {
                        _marginWidth = 35;
                        _marginHeight = 13;
                    }
                }
                else
                {
                    this._enableAxisLabels = value;
                    if (_enableGraphLabel)
                    {
                        _marginWidth = 27;
                        _marginHeight = 15;
                    }
                    else
                    {
                        _marginWidth = 27;
                        _marginHeight = 10;
                    }
                }

                InvalidateEx();
            }
        }

        [DefaultValue(typeof(Color), "True")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(336)]
        [DisplayName("Enable Graph Label")]
        [Description("Display the graphs type label.")]
        public bool EnableGraphTypeLabel
        {
            get { return this._enableGraphLabel; }
            set
            {
                // This table gives width 25 when axis labels are off and height 15 when the type
                // label is off. Example: turning axis labels off while the type label is off gives
                // 27 by 10 through EnableLabels, but setting the type label off again afterwards
                // gives 25 by 10.
                if (value)
                {
                    this._enableGraphLabel = value;
                    if (this._enableAxisLabels)
                    {
                        _marginWidth = 35;
                        _marginHeight = 19;
                    }
                    else
                    {
                        _marginWidth = 25;
                        _marginHeight = 13;
                    }
                }
                else
                {
                    this._enableGraphLabel = value;
                    if (this._enableAxisLabels)
                    {
                        _marginWidth = 35;
                        _marginHeight = 15;
                    }
                    else
                    {
                        _marginWidth = 25;
                        _marginHeight = 10;
                    }
                }


                InvalidateEx();
            }
        }


        /// <summary>
        ///	The background color for the graph.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(335)]
        [DisplayName("Background Color")]
        [Description("Background color for the graph.")]
        public override Color BackColor
        {
            get { return _backColor; }
            set
            {
                // Transparent is rejected and the previous color kept. This value is what DrawFast
                // clears the control to and what DrawGrid fills the bitmap with.
                if (value != Color.Transparent)
                {
                    _backColor = value;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// The color for the grid lines.
        /// </summary>
        [DefaultValue(typeof(Color), "50, 57, 49")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(340)]
        [DisplayName("Grid Color")]
        [Description("Color for the grid lines.")]
        public Color GridColor
        {
            get { return _gridColor; }
            set
            {
                _gridColor = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// The color for the tick marks on the grid lines, and any text.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(340)]
        [DisplayName("Tick Color")]
        [Description("Color for the tick marks.")]
        public Color TickColor
        {
            get { return _tickColor; }
            set
            {
                _tickColor = value;
                this._backgroundStale = true;
                InvalidateEx();
            }
        }

        /// <summary>
        /// The color for the parametric primaries active (non-select) nubs.
        /// </summary>
        [PropertyOrder(345)]
        [Category("\t\t\t\t\tAppearance")]
        [DefaultValue(typeof(Color), "190, 81, 91, 79")]
        [DisplayName("Control Point Color")]
        [Description("Color for the control points.")]
        public Color ControlPointColor
        {
            get { return _controlPointColor; }
            set
            {
                _controlPointColor = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// The resolution of the background in dB.
        /// </summary>
        [Category("\t\t\t\t\tAppearance")]
        [DefaultValue(10d)]
        [PropertyOrder(350)]
        [DisplayName("Input Grid Spacing (dB)")]
        [Description("Spacing (in dB) between each vertical grid line.")]
        public double InputGridDb
        {
            get { return _inputGridDb; }
            set
            {
                // Accepts 1 to 20 dB; other values are ignored. A line is drawn at every whole
                // input value divisible by this spacing, so a fractional spacing such as 2.5 gives
                // lines only at multiples of 5.
                if (value >= 1 && value <= 20)
                {
                    _inputGridDb = value;
                    _backgroundStale = true;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Ticks for on top of the grid marks.
        /// </summary>
        [PropertyOrder(360)]
        [DefaultValue(10d)]
        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Input Tick Spacing (dB)")]
        [Description("Spacing (in dB) between each vertical tick mark.")]
        public double InputTicksDb
        {
            get { return _inputTickDb; }
            set
            {
                // Accepts 1 to 40 and rounds to a whole dB, so 7.6 is stored as 8. The output
                // spacings are stored without rounding.
                if (value >= 1 && value <= 40)
                {
                    _inputTickDb = Math.Round(value);
                    _backgroundStale = true;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// The resolution for output grid marks in dB.
        /// </summary>
        [DefaultValue(10d)]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(370)]
        [DisplayName("Output Grid Spacing (dB)")]
        [Description("Spacing (in dB) between each horizontal grid line.")]
        public double OutputGridDb
        {
            get { return _outputGridDb; }
            set
            {
                // Accepts 1 to 40 dB, twice the upper limit of the input grid spacing.
                if (value >= 1 && value <= 40)
                {
                    _outputGridDb = value;
                    _backgroundStale = true;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Ticks on output grid marks.
        /// </summary>
        [PropertyOrder(380)]
        [Category("\t\t\t\t\tAppearance")]
        [DefaultValue(10d)]
        [DisplayName("Output Tick Spacing (dB)")]
        [Description("Spacing (in dB) between each horizontal tick mark.")]
        public double OutputTicksDb
        {
            get { return _outputTickDb; }
            set
            {
                if (value >= 1 && value <= 40)
                {
                    _outputTickDb = value;
                    _backgroundStale = true;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Lower bound on the input
        /// </summary>
        [Category("\t\t\t\t\tAppearance")]
        [DefaultValue(-60)]
        [PropertyOrder(390)]
        [DisplayName("Min Input (dB)")]
        [Description("Lower input bound for the graph.")]
        public int MinInputValue
        {
            get { return _minInputValue; }
            set
            {
                // Accepts -140 to 40. A value that is not below the current max is replaced by max
                // - 1, so with max 20, setting 30 stores 19. Both branches repaint.
                if (value >= -140 && value <= 40)
                {
                    if (value < _maxInputValue)
                    {
                        _minInputValue = value;
                        _backgroundStale = true;
                    }
                    else
                        this._minInputValue = this._maxInputValue - 1;

                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Upper bound on the input
        /// </summary>
        [PropertyOrder(395)]
        [DefaultValue(20)]
        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Max Input (dB)")]
        [Description("Upper input bound for the graph.")]
        public int MaxInputValue
        {
            get { return _maxInputValue; }
            set
            {
                // Accepts -100 to 40, a narrower range than the minimum allows. A value that is
                // not above the current min becomes min + 1, so with min -60, setting -80 stores
                // -59.
                if (value >= -100 && value <= 40)
                {
                    if (value > _minInputValue)
                    {
                        _maxInputValue = value;
                        _backgroundStale = true;
                    }
                    else
                        this._maxInputValue = this._minInputValue + 1;

                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Lower bound on the output.
        /// </summary>
        [DefaultValue(-60)]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(400)]
        [DisplayName("Min Output (dB)")]
        [Description("Lower output bound for the graph.")]
        public int MinOutputValue
        {
            get { return _minOutputValue; }
            set
            {
                // Same rules as MinInputValue, for the output axis: with max output 20, setting 25
                // stores 19.
                if (value >= -140 && value <= 40)
                {
                    if (value < _maxOutputValue)
                    {
                        _minOutputValue = value;
                        _backgroundStale = true;
                    }
                    else
                        this._minOutputValue = this._maxOutputValue - 1;

                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Upper bound on the output.
        /// </summary>
        [PropertyOrder(405)]
        [DefaultValue(20)]
        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Max Output (dB)")]
        [Description("Upper output bound for the graph.")]
        public int MaxOutputValue
        {
            get { return _maxOutputValue; }
            set
            {
                // Same rules as MaxInputValue, for the output axis: with min output -60, setting
                // -70 stores -59.
                if (value >= -100 && value <= 40)
                {
                    if (value > _minOutputValue)
                    {
                        _maxOutputValue = value;
                        _backgroundStale = true;
                    }
                    else
                        this._maxOutputValue = this._minOutputValue + 1;

                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Get and set the channel selector name and change the associated panel as well as the reference to the panel
        /// if the channel selector name is changed in the drop down
        /// </summary>
        [PropertyOrder(500)]
        [Description("The name of the channel selector panel associated with this graph.")]
        [Category("General")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DisplayName("Channel Selector Name")]
        public string ChannelSelectorName
        {
            get { return _channelSelectorName; }
            set
            {
                // Null or empty unlinks the selector. Any other name is always kept, even when
                // there is no parent form yet or no TeltaNexSelectorPanel has that name;
                // DoCollaborations assigns it again once the form is shown or hosted, and the
                // reference can be found then.
                if (value == null || value == "")
                {
                    this._channelSelectorName = null;
                    this._channelSelector = null;
                    return;
                }

                TeltaNexFormBase frm = this.ParentForm as TeltaNexFormBase;
                if (frm != null)
                {
                    Control ctrl = frm.FindChildControl(value);
                    if (ctrl != null)
                    {
                        if (ctrl is TeltaNexSelectorPanel)
                        {
                            _channelSelectorName = value;
                            this._channelSelector = (TeltaNexSelectorPanel)ctrl;
                        }
                    }
                }
                _channelSelectorName = value;
            }
        }

        /// <summary>
        /// Asks the linked selector panel to rebuild; does nothing while the reference is still
        /// unresolved.
        /// </summary>
        public void RedoChannelSelector()
        {
            if (this._channelSelector != null)
                this._channelSelector.RedoGraph();
        }

        /// <summary>
        /// Get and set the widget panel name and change the associated panel as well as the reference to the panel.
        /// </summary>
        [PropertyOrder(505)]
        [Description("The name of the widget panel associated with this graph.")]
        [Category("General")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DisplayName("Widget Panel Name")]
        public string WidgetPanelName
        {
            get { return _widgetPanelName; }
            set
            {
                // Same lookup rules as ChannelSelectorName, except the control found must be a
                // TeltaNexWidgetPanel.
                if (value == null || value == "")
                {
                    this._widgetPanelName = null;
                    this._widgetPanel = null;
                    return;
                }

                TeltaNexFormBase frm = this.ParentForm as TeltaNexFormBase;
                if (frm != null)
                {
                    Control ctrl = frm.FindChildControl(value);
                    if (ctrl != null)
                    {
                        if (ctrl is TeltaNexWidgetPanel)
                        {
                            _widgetPanelName = value;
                            this._widgetPanel = (TeltaNexWidgetPanel)ctrl;
                        }
                        
                    }
                }
                _widgetPanelName = value;
            }
        }

        /// <summary>
        /// Size for the control points in the graph for unselected channels
        /// </summary>
        [Description("Diameter for unselected control points.")]
        [DefaultValue(6)]
        [Category("\t\t\t\tControl Point")]
        [PropertyOrder(600)]
        [DisplayName("Diameter")]
        public int ControlPointDiameter
        {
            get { return _controlPointDiameter; }
            set
            {
                // Values of 1 or less are ignored and there is no upper bound, whereas the
                // selected diameter must be between 2 and 29.
                if (value > 1)
                {
                    _controlPointDiameter = value;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Size for the control points in the graph for selected channels
        /// </summary>
        [DefaultValue(8)]
        [PropertyOrder(605)]
        [Description("Diameter for selected control points.")]
        [Category("\t\t\t\tControl Point")]
        [DisplayName("Selected Diameter")]
        public int ControlPointDiameterEx
        {
            get { return _controlPointDiameterEx; }
            set
            {
                if (value > 1 && value < 30)
                {
                    _controlPointDiameterEx = value;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// When to draw the control point nubs.
        /// </summary>
        [DisplayName("Draw When")]
        [Description("When should the nubs be drawn?")]
        [Category("\t\t\t\tControl Point")]
        [PropertyOrder(610)]
        public NubDrawWhen ControlPointDrawDPGWhen
        {
            get { return _controlPointDrawDPGWhen; }
            set
            {
                _controlPointDrawDPGWhen = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// Which NubDrawWhich of nubs of the DPG's are drawn circles for operation.
        /// </summary>
        [PropertyOrder(615)]
        [Category("\t\t\t\tControl Point")]
        [Description("Which nubs should be drawn?")]
        [DisplayName("Draw Which")]
        public NubDrawWhich ControlPointDrawDPGWhich
        {
            get { return _controlPointDrawDPGWhich; }
            set
            {
                _controlPointDrawDPGWhich = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// Which NubDrawStyle for the control points in the graph.
        /// </summary>
        [PropertyOrder(620)]
        [Category("\t\t\t\tControl Point")]
        [DisplayName("Primary Style")]
        [Description("The style of the parametric primary nubs.")]
        public NubDrawStyle ControlPointDrawStyleDPGPrimary
        {
            get { return _controlPointDrawDPGStylePrimary; }
            set
            {
                _controlPointDrawDPGStylePrimary = value;
                InvalidateEx();
            }
        }
        #endregion

        // --------------------------------------------------------------
        #region Draw
        /// <summary>
        /// Standard
        ///		
        /// Normal
        /// </summary>
        /// <param name="gr"></param>
        public override void Draw(Graphics gr)
        {
            // All drawing is done in DrawFast; this entry first calls UndoExTransparentStyle.
            UndoExTransparentStyle();
            DrawFast(gr);
        }


        /// <summary>
        /// Fast graph renderer.
        /// </summary>
        /// <param name="dc">The fast drawing device context.</param>
        public void DrawFast(Graphics dc)
        {
            // The order is: clear the control, rebuild and copy the grid bitmap, let channels draw
            // their curves on top, draw the channel labels over the curves, and paint the alert
            // icons last so nothing covers them. The grid bitmap is rebuilt on every call.
            dc.SmoothingMode = SmoothingMode.HighQuality;
            dc.CompositingQuality = CompositingQuality.HighQuality;
            dc.CompositingMode = CompositingMode.SourceOver;

            //blit the grid bitmap

            if (Highlight)
            {
                // When highlighted, the clear color goes through the highlight color matrix and
                // the bitmap is drawn with highlightAttr, so the background and the grid shift
                // together.
                dc.Clear(AdjustColorNA(BackColor, highlightMatrix));
            }
            else
            {
                dc.Clear(BackColor);
            }

            DrawGrid(this._showGrid);

            if (Highlight)
            {
                dc.DrawImage(_background,
                                new Rectangle(new Point(0, 0), _background.Size),
                                0, 0, Width, GraphAndMarginHeight,
                            GraphicsUnit.Pixel, highlightAttr);
            }
            else
            {
                // The destination is Width by GraphAndMarginHeight, so the meter strip, when there
                // is one, is left uncovered.
                dc.DrawImageUnscaled(_background, 0, 0, Width, GraphAndMarginHeight);
            }

            DrawHighlightImage(dc, _background, ClientRectangle);

            // These placeholder brushes and the pen let the loop dispose the previous set at the
            // start of each pass without a null check; the last set is disposed after the loop.
            Color Wash = Color.Empty;
            Brush labelBrush = new SolidBrush(Color.Empty);
            Brush normalBrush = new SolidBrush(Wash);
            Pen normalPen = new Pen(normalBrush);
            Point label;
            Font myFont;
            int twoDigitAdjust;

            foreach (TeltaNexDynChannel channel in _channels)
            {
                // Curves are drawn only for channels that are both visible and readable, but label
                // positions are still restacked for every channel, hidden or not.
                if (channel.IsVisible && channel.IsReadable)
                {
                    channel.Draw(dc);
                }

                // New brushes, pens and a font are created for every channel, and the previous
                // ones are disposed before they are replaced.
                labelBrush.Dispose();
                normalBrush.Dispose();
                normalPen.Dispose();
                labelBrush = new SolidBrush(channel.ChannelColor);
                if (channel.IsSelected)
                {
                    // The label wash is the channel color at alpha 64 for the selected channel and
                    // 16 for the others, so the selected label box stands out. The outline uses
                    // the wash, and the text uses the full channel color.
                    Wash = Color.FromArgb(64, channel.ChannelColor.R, channel.ChannelColor.G, channel.ChannelColor.B);
                }
                else
                {
                    Wash = Color.FromArgb(16, channel.ChannelColor.R, channel.ChannelColor.G, channel.ChannelColor.B);
                }
                labelBrush.Dispose();
                labelBrush = new SolidBrush(channel.ChannelColor);
                normalBrush = new SolidBrush(Wash);
                normalPen = new Pen(normalBrush);
                {
                    // A new 9-point font is made for each channel and disposed at the end of that
                    // pass.
                    label = new Point((int)channel.ChannelLabelPos.X, (int)channel.ChannelLabelPos.Y);
                    myFont = new Font("Estrangelo Edessa", 9, FontStyle.Regular, GraphicsUnit.Point,
                                    ((byte)(0)));

                    // StackLabel's result is written back into ChannelLabelPos, so a moved label
                    // keeps its place on later paints, and OnMouseDown hit-tests that same
                    // position.
                    channel.ChannelLabelPos = StackLabel(label, channel, false);

                    if (channel.IsVisible && channel.Curves.Count > 0 && this._enableAxisLabels && channel.IsReadable)
                    {
                        // For channel numbers of 10 and up the box is widened 5 pixels to the
                        // left: for channel 12 the filled box starts at X - 5 and is 33 wide
                        // instead of 28, with the outline inset by 1 pixel. The 28 by 12 size
                        // matches the click area in OnMouseDown.
                        twoDigitAdjust = 0;
                        if (channel.ChannelNumber >= 10) twoDigitAdjust = 5;
                        dc.FillRectangle(normalBrush, channel.ChannelLabelPos.X - twoDigitAdjust,
                                channel.ChannelLabelPos.Y, 28 + twoDigitAdjust, 12);
                        dc.DrawRectangle(normalPen, channel.ChannelLabelPos.X + 1 - twoDigitAdjust,
                                channel.ChannelLabelPos.Y + 1, 26 + twoDigitAdjust, 10);
                        dc.DrawString(channel.ChannelLabel, myFont, labelBrush,
                                channel.ChannelLabelPos.X - twoDigitAdjust, channel.ChannelLabelPos.Y);
                    }
                    myFont.Dispose();
                }
            }
            labelBrush.Dispose();
            normalBrush.Dispose();
            normalPen.Dispose();

            if (!OverrideAlert)
            {
                // Unattached shows the normal icon, Detached the red one, and Attached shows
                // nothing. Both icons sit 2 pixels in from the top right corner, placed using
                // AlertIcon's width.
                if (_controlAttachMode == TELTANEX.VALRIBEX.Controls.ControlAttachMode.Unattached)
                    dc.DrawImage(AlertIcon, this.Width - AlertIcon.Width - 2, 2);
                else if (_controlAttachMode == TELTANEX.VALRIBEX.Controls.ControlAttachMode.Detached)
                {
                    dc.DrawImage(AlertIconRed, this.Width - AlertIcon.Width - 2, 2);
                }
            }

        }

        /// <summary>
        /// Moves pos in 15-pixel steps until no other label is inside the band IsOverlapping
        /// checks. Labels move down first; once a downward step would go past GraphAndMarginHeight
        /// - 60, backward becomes true and every later step goes up. Example: a label at Y 100 next
        /// to another at 105 moves to 115, which is clear, and that point is returned.
        /// </summary>
        private Point StackLabel(Point pos, TeltaNexDynChannel sortChannel, bool backward)
        {
            if (IsOverlapping(pos, sortChannel))
            {
                if ((pos.Y + _tabSize) > (GraphAndMarginHeight - 60) || backward)
                {
                    pos = new Point(pos.X, pos.Y - _tabSize);
                    backward = true;
                }
                else
                    pos = new Point(pos.X, pos.Y + _tabSize);

                if (IsOverlapping(pos, sortChannel))
                {
                    pos = StackLabel(pos, sortChannel, backward);
                }
            }

            return new Point(pos.X, pos.Y);
        }


        /// <summary>
        /// Only Y is compared, and the channel being placed is skipped. A label at Y collides when
        /// another label's Y lies strictly between Y - 8 and Y + 8. Example: at 100, a label at 107
        /// collides, but one at 108 does not, because 108 - 8 is not below 100.
        /// </summary>
        private bool IsOverlapping(Point pos, TeltaNexDynChannel sortChannel)
        {
            foreach (TeltaNexDynChannel channel in this._channels)
            {
                // Overlap is checked on the 'y' axis only, for Y stretched graphs (like AGC)
                if ((int)channel.ChannelLabelPos.Y + (_tabBuffer - 2) > pos.Y)
                    if (((int)channel.ChannelLabelPos.Y - (_tabBuffer - 2) < pos.Y) && (channel != sortChannel))
                        return true;
            }

            return false;
        }

        /// <summary>
        /// Draws the grid of the graph into the offscreen buffer.
        ///	
        /// Mainly draws lines over the (possible) labeled area
        /// </summary>
        private void DrawGrid(bool showGrid)
        {
            //Create the empty background
            if (_background == null || _background.Height != GraphAndMarginHeight || _background.Width != Width)
            {
                // The bitmap is replaced only when its height differs from GraphAndMarginHeight or
                // its width from Width. Its new width is GraphWidth + 70, which equals Width when
                // MarginWidthOffset is 35.
                if (_background != null)
                    _background.Dispose();
                _background = new Bitmap(GraphWidth + 70, GraphAndMarginHeight, PixelFormat.Format32bppArgb);
            }

            //background font
            Font myFont = FontLabel;
            
            //lines for the grid
            Pen gridColorPen = new Pen(_gridColor);

            //thin pen line for the ticks
            Pen tickMarkPen = new Pen(_tickColor);
            
            //solid brush for the tick marks
            SolidBrush tickSolidBrush = new SolidBrush(_tickColor);

            //solid brush for the grid
            SolidBrush gridColor = new SolidBrush(_gridColor);

            //solid brush for the labels
            SolidBrush labelSolidBrush = new SolidBrush(_labelColor);

            // All grid drawing goes into the cached bitmap, which is first cleared to BackColor;
            // DrawFast then copies it onto the control.
            Graphics g = Graphics.FromImage(_background);

            g.Clear(this.BackColor);
            for (int i = MinInputValue; i <= MaxInputValue; i++)
            {
                // Walks every whole dB from the min to the max input. A line goes where the value
                // divides evenly by InputGridDb; the % test also holds for negative values, since
                // -60 % 10 is 0 and -55 % 10 is -5. From -60 to 20 with spacing 10 this gives nine
                // lines. When showGrid is false the lines are skipped, but ticks and numbers are
                // still drawn.
                if ((double)i % this.InputGridDb == 0)
                {
                    if (showGrid)
                    {
                        int x = MarginWidthOffset + (int)Math.Round(ConvertInputToX(i));
                        g.DrawLine(gridColorPen, x,
                            MarginHeightOffset, x,
                            GraphHeight + MarginHeightOffset);
                    }
                }

                // Ticks extend 2 pixels below the bottom axis. Each number starts half its
                // measured width (plus 1) to the left of its tick and 5 pixels below the plot,
                // which roughly centers it.
                if ((double)i % this.InputTicksDb == 0)
                {
                    int x = MarginWidthOffset + (int)Math.Round(ConvertInputToX(i));
                    g.DrawLine(tickMarkPen,
                        x, MarginHeightOffset + GraphHeight,
                        x, MarginHeightOffset + GraphHeight + 2);
                    SizeF labelSize = TeltaNexControl.MeasureString(g, i.ToString(), myFont);
                    g.DrawString(i.ToString(), this.Font, tickSolidBrush,
                        x - (labelSize.Width / 2 + 1),
                        GraphHeight + MarginHeightOffset + 5);
                }
            }

            //draw output labels now

            for (int i = MaxOutputValue; i >= MinOutputValue; i--)
            {
                // The output values run from max down to min, using the same divisibility test
                // with OutputGridDb and OutputTicksDb. y comes from ConvertOutputToY, so larger
                // outputs sit higher.
                if ((double)i % this.OutputGridDb == 0)
                {
                    if (showGrid)
                    {
                        int y = MarginHeightOffset + (int)Math.Round(ConvertOutputToY(i));
                        g.DrawLine(gridColorPen,
                            MarginWidthOffset, y,
                            GraphWidth + MarginWidthOffset, y);
                    }
                }

                if ((double)i % this.OutputTicksDb == 0)
                {
                    // Output ticks extend 2 pixels left of the left axis. The number sits further
                    // left, by half its width plus 16, and is centered vertically on its tick.
                    int y = MarginHeightOffset + (int)Math.Round(ConvertOutputToY(i));
                    g.DrawLine(tickMarkPen,
                        MarginWidthOffset, y,
                        MarginWidthOffset - 2, y);
                    SizeF labelSize = TeltaNexControl.MeasureString(
                        g, i.ToString(), myFont);

                    g.DrawString(i.ToString(), this.Font, tickSolidBrush,
                        MarginWidthOffset - (labelSize.Width / 2 + 16),
                        y - (labelSize.Height / 2 + 2));
                }
            }

            myFont = FontLabel;

            if (_enableAxisLabels)
            {
                //output text width is the graph height - margin, over 2, 
                //plus half the size of the string if scalable
                SizeF labelSize = TeltaNexControl.MeasureString(g, "Output[dB]", myFont);

                // Centers the vertical Output[dB] title along the plot height. With
                // GraphAndMarginHeight 300 and margin 19, integer math gives (300 - 38) / 2 = 131,
                // minus half the measured text length. The title is placed 34 pixels left of the
                // plot edge.
                float outputX = ((GraphAndMarginHeight - MarginHeightOffset * 2) / 2) - (labelSize.Width / 2);

                StringFormat vertFormat = new StringFormat(StringFormatFlags.DirectionVertical);
                g.DrawString("Output[dB]", myFont, labelSolidBrush, MarginWidthOffset - 34, outputX, vertFormat);

                labelSize = TeltaNexControl.MeasureString(g, "Input[dB]", myFont);
                // Input[dB] is centered on the whole control width, less any meters, and placed 20
                // pixels below the plot.
                float inputX = (int)((GraphAndMarginWidth / 2) - (labelSize.Width / 2));
                g.DrawString("Input[dB]", myFont, labelSolidBrush, inputX, GraphHeight + MarginHeightOffset + 20);
            }

            // Only the four known types have a label, so NONE draws no band even when the graph
            // type label is enabled.
            if (_dynGraphType == DynGraphType.COMPRESSOR)
            {
                if (_enableGraphLabel)
                    DrawGraphType(g, "Compressor", this._gridColor);
            }
            else if (_dynGraphType == DynGraphType.LIMITER)
            {
                if (_enableGraphLabel)
                    DrawGraphType(g, "Limiter", this._gridColor);
            }
            else if (_dynGraphType == DynGraphType.GATE)
            {
                if (_enableGraphLabel)
                    DrawGraphType(g, "Gate", this._gridColor);
            }
            else if (_dynGraphType == DynGraphType.AGC)
            {
                if (_enableGraphLabel)
                    DrawGraphType(g, "AGC", this._gridColor);
            }

            //left axis
            g.DrawLine(tickMarkPen,
                                MarginWidthOffset, MarginHeightOffset,
                                MarginWidthOffset, GraphHeight + MarginHeightOffset);
            //bottom axis
            g.DrawLine(tickMarkPen,
                                MarginWidthOffset, MarginHeightOffset + GraphHeight,
                                MarginWidthOffset + GraphWidth, MarginHeightOffset + GraphHeight);

            // The Graphics object and every pen and brush created above are released. FontLabel is
            // not disposed, because it is the control's own font and was not created here.
            g.Dispose();
            gridColorPen.Dispose();
            tickMarkPen.Dispose();
            tickSolidBrush.Dispose();
            gridColor.Dispose();
            labelSolidBrush.Dispose();
        }

        /// <summary>
        /// Paints an 18-pixel band in the bottom 20 pixels: a vertical gradient from silver to the
        /// grid color behind the label and along the rest of the width, two half circles where the
        /// two parts meet, and the label in black bold text at the left edge.
        /// </summary>
        private void DrawGraphType(Graphics g, string label, Color gridColor)
        {
            Font myFont = new Font("Trebuchet MS", 10, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            SizeF labelSize = g.MeasureString(label, myFont);

            LinearGradientBrush grad =
                new LinearGradientBrush(new Rectangle((int)labelSize.Width + 15,
                    GraphAndMarginHeight - 20 - 1, 70, 18), Color.Silver, gridColor, LinearGradientMode.Vertical);

            g.FillRectangle(grad, 0, GraphAndMarginHeight - 20, labelSize.Width, 18);
            g.FillRectangle(grad, labelSize.Width,
                                GraphAndMarginHeight - 20, GraphAndMarginWidth - labelSize.Width, 18);

            //sort of blends the last rectangle together with the blue-to-left color gradient
            g.FillPie(new SolidBrush(Color.FromArgb(150, 255, 255, 0)), labelSize.Width - 5, GraphAndMarginHeight - 20, 20, 18, -90, 180);
            g.FillPie(grad, labelSize.Width - 10, GraphAndMarginHeight - 20, 20, 18, -90, 180);
            StringFormat noClipFormat = new StringFormat();
            g.DrawString(label, myFont, new SolidBrush(Color.Black), 1, GraphAndMarginHeight - 20, noClipFormat);
        }

        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        #region Conversions
        /// <summary>
        /// Converts input in dB to a point on the x-axis.
        /// </summary>
        public float ConvertInputToX(double input)
        {
            // Returns a pixel x measured from the plot's left edge; callers add MarginWidthOffset.
            // Values below the minimum, negative infinity and NaN give -1, and values above the
            // maximum give GraphWidth. Example: bounds -60 to 20 and GraphWidth 230 put -20 dB at
            // 230 * 40 / 80 = 115.
            if (input < this.MinInputValue || Double.IsNegativeInfinity(input) ||
                double.IsNaN(input))
                return -1;

            if (input > this.MaxInputValue || Double.IsPositiveInfinity(input))
                return GraphWidth;

            return (float)(GraphWidth * (input - this.MinInputValue) / (this.MaxInputValue - this.MinInputValue));
        }

        /// <summary>
        /// Converts output in dB to a point on the y-axis.
        /// </summary>
        public float ConvertOutputToY(double output)
        {
            // Screen y grows downward, so the scale is flipped and larger outputs get smaller y.
            // Values below the minimum and NaN give GraphHeight, and values above the maximum give
            // -1. Example: bounds -60 to 20 and GraphHeight 224 put -20 dB at 224 - 224 * 40 / 80
            // = 112.
            if (output < this.MinOutputValue || Double.IsNegativeInfinity(output) ||
                Double.IsNaN(output))
                return GraphHeight;

            if (output > this.MaxOutputValue || Double.IsPositiveInfinity(output))
                return -1;

            return (float)(GraphHeight - (GraphHeight *
                (output - this.MinOutputValue) / (this.MaxOutputValue - this.MinOutputValue)));
        }

        /// <summary>
        /// Converts x-coordinate to actual input level.
        /// </summary>
        public float ConvertXToInput(float x)
        {
            // Inverse of ConvertInputToX without clamping, so an x outside the plot gives a value
            // outside the bounds. Example: x 115 with width 230 and bounds -60 to 20 gives -60 +
            // 80 * 0.5 = -20.
            return this.MinInputValue + (this.MaxInputValue -
                this.MinInputValue) * (x / GraphWidth);
        }

        /// <summary>
        /// Forwards unchanged to ConvertYToOutput.
        /// </summary>
        [Obsolete("Droping ConvertYToOuput in favor of ConvertYToOutput")]
        public float ConvertYToOuput(float y)
        {
            return ConvertYToOutput(y);
        }

        /// <summary>
        /// Converts y-coordinate to actual output level.
        /// </summary>
        public float ConvertYToOutput(float y)
        {
            // Inverse of ConvertOutputToY without clamping: y 0 maps to the maximum output and y
            // GraphHeight to the minimum. Example: y 112 of 224 with bounds -60 to 20 gives 20 -
            // 80 * 0.5 = -20.
            return this.MaxOutputValue - (this.MaxOutputValue - MinOutputValue) * (y / GraphHeight);
        }


        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        #region Main Addresses
        /// <summary>
        /// Just a proxy to the addresses substitution property
        /// </summary>
        [Category("\t\t\t\t\t\t\tParameters")]
        [PropertyOrder(100)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DisplayName("Addresses")]
        [Description("Graph parameter information and the device wizard.")]
        [TypeConverter(typeof(DynProcessorGraphConverter))]
        [Editor("TELTANEX.VALRIBEX.Graphs.DynProcessorGraphEditor", typeof(UITypeEditor))]
        [TeltaNexRefreshPropertyGridOnChanged]
        public TeltaNexSVControl DynamicProcessorGraph
        {
            // Returns the graph itself, so the Addresses entry in the property grid can open
            // DynProcessorGraphEditor on it.
            get
            {
                return this;
            }
            set
            {
                //Assignment intentionally skipped
            }
        }
        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        #region Other
        protected static String s_unattachedChString = "No channels in graph";

        /// <summary>
        /// Aggregate all the attachment modes of the children and return a summary
        /// of how all of them are attached.  If one exists is unattached, then make
        /// note of it.  Call this if you want the information again.
        /// Typically done in loading a design file.
        /// </summary>
        public override void AssessControlAttachMode()
        {
            // The alert builder is emptied after the base call, so only text added during the
            // channel loop below reaches AlertString.
            base.AssessControlAttachMode();
            if (s_alertBuilder.Length > 0)
                s_alertBuilder.Remove(0, s_alertBuilder.Length);

            // With no channels the graph is Unattached with the fixed no-channels text, and the
            // method returns before the builder is read.
            if (_channels == null || _channels.Count == 0)
            {
                _controlAttachMode = TELTANEX.VALRIBEX.Controls.ControlAttachMode.Unattached;
                AlertString = s_unattachedChString;
                return;
            }
            bool isAnythingDetached = false;
            bool isAnythingUnattached = false;
            foreach (TeltaNexDynChannel channel in this.Channels)
            {
                channel.AssessControlAttachMode();
                switch (channel.ControlAttachMode)
                {
                    case TELTANEX.VALRIBEX.Controls.ControlAttachMode.Detached:
                        isAnythingDetached = true;
                        break;
                    case TELTANEX.VALRIBEX.Controls.ControlAttachMode.Unattached:
                        isAnythingUnattached = true;
                        break;
                }
            }
            
            // Detached takes precedence over Unattached, and Unattached over Attached: a single
            // detached channel makes the whole graph Detached even when other channels are
            // unattached.
            if (isAnythingDetached)
                _controlAttachMode = TELTANEX.VALRIBEX.Controls.ControlAttachMode.Detached;
            else if (isAnythingUnattached)
                _controlAttachMode = TELTANEX.VALRIBEX.Controls.ControlAttachMode.Unattached;
            else
                _controlAttachMode = TELTANEX.VALRIBEX.Controls.ControlAttachMode.Attached;

            // The collected text becomes the alert, and the builder is emptied again so that it
            // does not carry into the next assessment.
            if (s_alertBuilder.Length > 0)
            {
                AlertString = s_alertBuilder.ToString();
                s_alertBuilder.Remove(0, s_alertBuilder.Length);
            }
            else
                AlertString = "";

            InvalidateEx();
        }

        /// <summary>
        /// Creates a new channel
        /// </summary>
        /// <param name="host"></param>
        /// <param name="channel"></param>
        public void SetupNewChannel(IDesignerHost host, TeltaNexDynChannel channel)
        {
            // A missing host is taken from Container. The channel that gets added is the one
            // created here. It is appended with ChannelNumber equal to the current count + 1, a
            // label of the form "Ch. N" (the third channel is "Ch. 3") and the default channel
            // color.
            if (host == null)
                host = (IDesignerHost)Container;

            channel = new TeltaNexDynChannel();
            //position of the graph
            Point graphPos = new Point(MarginWidthOffset, MarginHeightOffset);
            //size of the visible graph area
            Size graphSize = new Size(GraphWidth, GraphHeight);
            //number of channels
            int channelNum = _channels.Count;

            channel.SuspendLayout();
            channel.ParentGraph = this;
            channel.ChannelNumber = channelNum + 1;
            channel.ChannelLabel = "Ch. " + channel.ChannelNumber;
            channel.ChannelColor = Color.FromArgb(222, 222, 225);

            _channels.Insert(channelNum, channel);

            // Builds _numCurvesPerChannel curves, each of the class chosen by _dynGraphType.
            // DynGraphType must be COMPRESSOR, LIMITER, GATE or AGC before this runs: with NONE no
            // curve object is made, and the next step dereferences null.
            int graphsCreated = _numCurvesPerChannel;
            List<TeltaNexDynProcessorCurve> vars = new List<TeltaNexDynProcessorCurve>(graphsCreated);

            //over-writing channel per a dynamics added to graph
            for (int i = 0; i < graphsCreated; i++)
            {
                TeltaNexDynProcessorCurve gfx = null;

                if (i < _numCurvesPerChannel)
                {
                    if (_dynGraphType == Graphs.DynGraphType.COMPRESSOR)
                        gfx = new TeltaNexCompressorCurve();
                    else if (_dynGraphType == Graphs.DynGraphType.LIMITER)
                        gfx = new TeltaNexDynLimiterCurve();
                    else if (_dynGraphType == Graphs.DynGraphType.GATE)
                        gfx = new TeltaNexGateCurve();
                    else if (_dynGraphType == Graphs.DynGraphType.AGC)
                        gfx = new TeltaNexAGCCurve();
                }

                // Each curve becomes a hidden, disabled child control placed at the margin offset
                // and sized to the plot area, so its coordinates match the plot-relative ones the
                // mouse handlers pass. The channel's Curves is set to the shared list on every
                // pass, so at the end it holds every curve.
                gfx.ParentGraph = this;
                gfx.ParentChannel = channel;
                vars.Insert(i, gfx);
                _channels[channelNum].Curves = vars;
                gfx.Enabled = false;
                gfx.Visible = false;
                this.Controls.Add(gfx);
                gfx.Location = graphPos;
                gfx.Size = graphSize;
                channel.ResumeLayout(false);
            }
        }

        /// <summary>
        /// starts up the channel's hierarchy of variables
        /// </summary>
        public void SpawnDynGraphHierarchy()	//dyngraph/processing container
        {
            // Rebuilds from scratch: every existing channel and curve is detached and disposed,
            // all child controls are removed, and then _numChannels new channels are created. The
            // count must be set beforehand through SetChannelCount; with 0 the list stays empty
            // and SetSelectedChannel finds nothing to select. Layout is suspended for the whole
            // rebuild.
            IDesignerHost host = (IDesignerHost)Container;

            SuspendLayout();

            if (_channels != null)
            {
                foreach (TeltaNexDynChannel channel in _channels)
                {
                    channel.Detach();
                    if (channel.Curves != null)
                    {
                        foreach (TeltaNexDynProcessorCurve curve in channel.Curves)
                        {
                            curve.Detach();
                            curve.Dispose();
                        }
                    }
                    channel.Dispose();
                }
                _channels = null;

            }

            this.Controls.Clear();

            {
                // Runs the 1 to 16 check again on the stored count; the value stays the same
                // whether or not it passes.
                SetChannelCount(_numChannels);
                _channels = new List<TeltaNexDynChannel>(_numChannels);

                for (int c = 0; c < this._numChannels; c++)
                {
                    TeltaNexDynChannel myChannel;
                    myChannel = new TeltaNexDynChannel();
                    SetupNewChannel(host, myChannel);
                }

                SetSelectedChannel(0, null);
                // Brings the count in line with the number of channels actually built.
                _numChannels = _channels.Count;
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// Populates each graph's parameter lists to establish each TeltaNexSVControl's list of NubIDs.
        /// </summary>
        public void CreateInitParamList()
        {
            // Requires at least one channel whose first curve exists, because the parameter set is
            // added to the first curve of the last channel; callers run AddChannel just before
            // this. Each slot gets a new StateVariableItem with a fixed NubID: active 1, gain 2,
            // knee 3, ratio 4, threshold 5, range 6.
            DynProcessorGraphParams channel0Params = new DynProcessorGraphParams();

            //creates the SVI
            channel0Params.ActiveSVI = new StateVariableItem();
            channel0Params.ActiveSVI.NubID = 1;

            //creates the threshold CP
            channel0Params.ThresholdSVI = new StateVariableItem();
            channel0Params.ThresholdSVI.NubID = 5;

            //creates the ratio CP
            channel0Params.RatioSVI = new StateVariableItem();
            channel0Params.RatioSVI.NubID = 4;

            //creates the gain CP
            channel0Params.GainSVI = new StateVariableItem();
            channel0Params.GainSVI.NubID = 2;

            //created the knee CP
            channel0Params.KneeSVI = new StateVariableItem();
            channel0Params.KneeSVI.NubID = 3;

            //creates the range CP
            channel0Params.RangeSVI = new StateVariableItem();
            channel0Params.RangeSVI.NubID = 6;

            _channels[_channels.Count - 1].Curves[0].ParameterList.Add(channel0Params);
        }

        /// <summary>
        /// Detaches the DPG's from the full design.
        /// </summary>
        public override void Detach()
        {
            // Empties the channel list, then runs the base detach. Afterwards Channels is empty,
            // so HasStateVariables is false and GetSVIList returns nothing.
            if (_channels.Count > 0)
            {
                _channels.Clear();
            }
            base.Detach();
        }

        /// <summary>
        /// Returns the list of state variables of this channel.
        /// </summary>
        public override List<StateVariableItem> GetSVIList()
        {
            // Flattens every item of every curve of every channel, in channel and then curve
            // order; the inner foreach treats each element of a channel as a curve. Duplicates are
            // not removed.
            List<StateVariableItem> svis = new List<StateVariableItem>();
            foreach (TeltaNexDynChannel channel in Channels)
            {
                foreach (TeltaNexDynProcessorCurve graph in channel)
                {
                    foreach (StateVariableItem svi in graph.StateVariableItems)
                    {
                        svis.Add(svi);
                    }
                }
            }
            return svis;
        }
        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        #region Window Overrides
        protected override void OnSizeChanged(System.EventArgs e)
        {
            // A resize changes GraphWidth and GraphHeight, so the grid must be drawn again;
            // DrawGrid replaces the bitmap when its size no longer matches.
            base.OnSizeChanged(e);
            _backgroundStale = true;
            InvalidateEx();
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // Acts only on left clicks made while the key tested through GetAsyncKeyState is up
            // (0x8000 is the key-down bit), and only when the first channel has at least one
            // curve.
            if (e.Button == MouseButtons.Left && ((TeltaNexControl.GetAsyncKeyState(17) & 0x8000) == 0) &&
                _channels != null && _channels.Count > 0 && this._channels[0].Curves != null && _channels[0].Curves.Count > 0)
            {
                // Shifts the mouse position into plot coordinates, the same space used by the
                // curve child controls and PointOnNubs.
                int eX = e.X - MarginWidthOffset;
                int eY = e.Y - MarginHeightOffset;
                TeltaNexDynProcessorCurve stateVariables = null;

                // A click inside a channel's 28 by 12 label box selects that channel. Labels are
                // tested against the unshifted coordinates because ChannelLabelPos is drawn in
                // control space.
                foreach (TeltaNexDynChannel channel in _channels)
                {
                    if (e.X > channel.ChannelLabelPos.X)
                        if (e.Y > channel.ChannelLabelPos.Y)
                            if (e.X < channel.ChannelLabelPos.X + 28)
                                if (e.Y < channel.ChannelLabelPos.Y + 12 && (channel.Curves.Count > 0))
                                {
                                    SetSelectedChannel(channel.ChannelNumber - 1, null);
                                }
                }

                // Nubs of the selected channel's first curve are checked first. Only if none is
                // hit are the other channels tried, and each hit there selects its channel and
                // starts a drag; the loop does not stop, so if several are hit the last one in
                // list order ends up selected.
                if (_selectedChannel != null && _selectedChannel.Curves[0].PointOnNubs(eX, eY, true))
                {
                    _dragMode = DynGraphDragType.POINT;
                }
                else
                {
                    foreach (TeltaNexDynChannel channel in _channels)
                    {
                        if (_selectedChannel != channel)
                        {
                            if (channel.Curves.Count > 0 && channel.Curves[0].PointOnNubs(eX, eY, true))
                            {
                                SetSelectedChannel(channel.ChannelNumber - 1, null);
                                _dragMode = DynGraphDragType.POINT;
                            }
                        }
                    }
                }

                {
                    // In the designer the graph itself becomes the selected component, so the
                    // property grid shows the graph.
                    IDesignerHost host = (IDesignerHost)Container;

                    if (host != null)
                    {
                        ISelectionService selectionService = (ISelectionService)host.GetService(typeof(ISelectionService));
                        object[] objArray = new object[1];
                        objArray[0] = stateVariables == null ? this : stateVariables;
                        selectionService.SetSelectedComponents(objArray, SelectionTypes.Click);
                    }
                }
            }

            SetTheCursor(e);

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            // Ends a drag only if one is active; the curve's StopDrag runs before the repaint.
            if (_selectedCurve != null)
            {
                int eX = e.X - MarginWidthOffset;
                int eY = e.Y - MarginHeightOffset;

                if (_dragMode == DynGraphDragType.POINT)
                {
                    _dragMode = DynGraphDragType.NONE;
                    _selectedCurve.StopDrag();
                    InvalidateEx();
                }
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // During a drag every move goes to the selected curve in plot coordinates, followed by
            // a repaint. The cursor is updated on every move, whether or not a drag is active.
            if (_selectedCurve != null)
            {
                int eX = e.X - MarginWidthOffset;
                int eY = e.Y - MarginHeightOffset;
                if (_dragMode == DynGraphDragType.POINT)
                {
                    _selectedCurve.Drag(eX, eY);
                    InvalidateEx();
                }
            }

            SetTheCursor(e);
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Passes mouse wheel movement on to the selected curve.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e)
        {
            // Zero deltas are skipped; otherwise the raw delta goes to the selected curve, which
            // needs a selected channel with a non-empty curve list.
            if (e.Delta != 0)
                if (_selectedChannel != null && _selectedChannel.Curves != null && _selectedCurve != null && _selectedChannel.Curves.Count > 0)
                {
                    _selectedCurve.Wheel(e.Delta);
                    InvalidateEx();
                }

            base.OnMouseWheel(e);
        }

        public override void SetupContextMenu()
        {
            // Adds items to the base menu strip only when a curve is selected: a toggle whose text
            // reflects the curve's current Active state, and a reset item when the curve reports
            // IsWorthDrawing.
            if (_selectedCurve != null)
            {
                if (_selectedCurve != null)
                {
                    ToolStripMenuItem tsmi = new ToolStripMenuItem();
                    tsmi.Text = _selectedCurve.Active ? "Set Selected Inactive" : "Set Selected Active";
                    tsmi.Click += new EventHandler(ToggleActive);
                    _contexMenuStrip.Items.Add(tsmi);
                }

                if (_selectedCurve.IsWorthDrawing)
                {
                    ToolStripMenuItem tsmi = new ToolStripMenuItem();
                    tsmi.Text = "Reset Selected Curve";
                    tsmi.Click += new EventHandler(ResetCurve);
                    _contexMenuStrip.Items.Add(tsmi);
                }
            }
        }

        void ToggleActive(object sender, EventArgs e)
        {
            // Flips Active on whichever curve is selected at click time, which may not be the
            // curve that was selected when the menu was built.
            if (_selectedCurve != null)
                _selectedCurve.Active = !_selectedCurve.Active;
        }

        void ResetCurve(object sender, EventArgs e)
        {
            if (_selectedCurve != null)
            {
                // The second flag is true only when the graph has exactly one channel.
                if (Channels.Count == 1)
                    _selectedCurve.ResetCurve(false, true);
                else
                    _selectedCurve.ResetCurve(false, false);
            }
        }

        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        #region Event Handlers
        protected override void OnParentChanged(EventArgs e)
        {
            // Only live controls set up collaboration. If the parent form can already be reached,
            // the callbacks go on it; otherwise the immediate parent's ParentChanged is watched,
            // and ancestor_ParentChanged climbs upward until a TeltaNexFormBase is found.
            if (this.Parent != null && LiveControl)
            {
                TeltaNexFormBase frm = this.ParentForm as TeltaNexFormBase;
                if (frm != null)
                {
                    this.AddCollaborationCallbacks(frm);
                }
                else
                {
                    this.Parent.ParentChanged += new EventHandler(ancestor_ParentChanged);
                }
            }

            base.OnParentChanged(e);
        }

        private void ancestor_ParentChanged(object sender, EventArgs e)
        {
            // Unsubscribes from the ancestor that fired; removing a new delegate works because
            // delegates with the same target and method compare equal. Then it either reaches the
            // form or moves the watch up to that ancestor's new parent; if the ancestor has no
            // parent, the chain stops.
            Control ctrl = (Control)sender;
            ctrl.ParentChanged -= new EventHandler(ancestor_ParentChanged);

            TeltaNexFormBase frm = this.ParentForm as TeltaNexFormBase;
            if (frm != null)
            {
                this.AddCollaborationCallbacks(frm);
            }
            else
            {
                if (ctrl.Parent != null)
                {
                    ctrl.Parent.ParentChanged += new EventHandler(ancestor_ParentChanged);
                }
            }
        }

        private void AddCollaborationCallbacks(Form parentForm)
        {
            // At run time collaboration waits for the form's Shown event, and in the designer for
            // FormHosted. Either way it runs once, because each handler unsubscribes itself after
            // calling DoCollaborations.
            if (!this.DesignMode)
            {
                parentForm.Shown += new EventHandler(parentForm_Shown);
            }
            else
            {
                if (parentForm is TeltaNexFormBase)
                {
                    TeltaNexFormBase hFrm = (TeltaNexFormBase)parentForm;
                    hFrm.FormHosted += new TeltaNexFormBase.HostFormDelegate(teltanexParentForm_FormHosted);
                }
            }
        }

        private void parentForm_Shown(object sender, EventArgs e)
        {
            this.DoCollaborations();
            Form frm = (Form)sender;
            frm.Shown -= new EventHandler(parentForm_Shown);
        }

        private void teltanexParentForm_FormHosted(TeltaNexFormBase frm)
        {
            this.DoCollaborations();
            frm.FormHosted -= new TeltaNexFormBase.HostFormDelegate(teltanexParentForm_FormHosted);
        }

        private void DoCollaborations()
        {
            // Assigning a saved name again reruns the setter's lookup now that the form and its
            // controls exist; names that are already resolved are skipped. If nothing is selected,
            // the first channel is then selected, which also notifies the linked peers when that
            // channel has a curve.
            if (this._channelSelectorName != null && this._channelSelector == null)
                this.ChannelSelectorName = this._channelSelectorName;
            if (this._widgetPanelName != null && this._widgetPanel == null)
                this.WidgetPanelName = this._widgetPanelName;

            if (this._selectedCurve == null && this._channels != null && this._channels.Count > 0)
                this.SetSelectedChannel(0, null);

        }
        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        #region Drag
        protected void SetTheCursor(System.Windows.Forms.MouseEventArgs e)
        {
            // Does nothing in the designer or when no curve is selected. Otherwise the first curve
            // of the selected channel that has a nub under the pointer sets the cursor, and the
            // search stops there.
            if (_selectedCurve == null || _selectedChannel == null || _selectedChannel.Curves == null || _selectedChannel.Curves.Count == 0 || DesignMode)
                return;

            int eX = e.X - MarginWidthOffset;
            int eY = e.Y - MarginHeightOffset;
            foreach (TeltaNexDynProcessorCurve dynCurve in _selectedChannel.Curves)
            {
                if (dynCurve.PointOnNubs(eX, eY, false))
                {
                    dynCurve.SetTheCursor();
                    return;
                }
            }
        }
        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        public void PaintTransparentBackground(Control cont, Bitmap bmp)
        {
        }

        public void CreateBackgroundImage_Reset()
        {
        }

        /// <summary>
        /// Circulate to all devices to attach/bind the passed device
        /// </summary>
        /// <param name="obj"></param>
        public void AttachControls(Storage.Object obj)
        {
            // Attaches the object to every channel first, then to every direct child control that
            // implements IHProSVControl.
            foreach (TeltaNexDynChannel c in _channels)
            {
                c.Attach(obj);
            }

            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is IHProSVControl)
                {
                    IHProSVControl x = (IHProSVControl)ctrl;
                    x.Attach(obj);
                }
            }
        }

        #region Other
        /// <summary>
        /// Find the control for the given name.  Name is dependent on
        /// running mode, hence passed as an argument to do this work.
        /// </summary>
        /// <param name="name">The name of the control of interest.  If running in design
        /// mode, name is the Visual Studio ID or Site name.  Otherwise, it is the
        /// windows form control name.</param>
        /// <returns></returns>
        public Control FindChildControl(String name)
        {
            // Depth-first over the direct children: a child matches on its designer Site name or
            // its Name, and a container child is searched before moving to the next sibling.
            // Returns the first match, or null if there is none.
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl.Site != null && ctrl.Site.Name == name)
                {
                    return ctrl;
                }

                if (ctrl.Name == name)
                {
                    return ctrl;
                }

                if (ctrl is IHProContainer)
                {
                    IHProContainer container = (IHProContainer)ctrl;
                    Control result = container.FindChildControl(name);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }

        public IHProContainer FindChildContainer(String parentID)
        {
            // Compares the given string with each child container's ParentID converted to a
            // string, then searches inside that container before moving on; returns the first
            // match or null.
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is IHProContainer)
                {
                    IHProContainer obj = (IHProContainer)ctrl;
                    if (parentID.Equals(obj.ParentID.ToString()))
                    {
                        return obj;
                    }

                    //second chance: depth-first search.
                    obj = obj.FindChildContainer(parentID);
                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walk the hierarchy and invoke the callback function on each control.
        /// </summary>
        /// <param name="cb">Callback delegate to be called at every control</param>
        /// <param name="args">Callback can have an parameter set - this is an opaque
        /// object for the caller.</param>
        public void WalkForm(FormWalkerCallback cb, object args)
        {
            IHProContainerHelper.WalkForm(this.Controls, cb, args);
        }
        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        #region XML
        public override void CopyFromXml(XmlTextReader r)
        {
            // The Name attribute is checked before FromXml loads the rest. In the designer it is
            // kept only if it is valid and unused; otherwise, and always outside the designer,
            // CtrlName falls back to the Windows Name as it stands after loading.
            bool useNewName = false;

            String newName = r.GetAttribute("Name");

            if (DesignMode)
            {
                INameCreationService nameService = (INameCreationService)GetService(typeof(INameCreationService));
                IDesignerHost host = (IDesignerHost)Container;
                if (nameService.IsValidName(newName) && host.Container.Components[newName] == null)
                {
                    useNewName = true;
                }
            }

            this.FromXml(r);

            if (useNewName)
            {
                this.CtrlName = newName;
            }
            else
                this.CtrlName = this.Name;
        }

        /// <summary>
        /// These keys must match the ones ReadProperties reads, spelling included, for example
        /// CPPrimrayDPGStyle. Hashtable.Add throws on a key that is already present, so no key here
        /// may also be written by the base.
        /// </summary>
        public override void WriteProperties(Hashtable h)
        {
            base.WriteProperties(h);

            if (_channelSelectorName != null)
                h.Add("ChannelSelectorName", this._channelSelectorName);

            if (_widgetPanelName != null)
                h.Add("WidgetPanelName", this._widgetPanelName);

            h.Add("MinInput", _minInputValue.ToString());
            h.Add("MaxInput", _maxInputValue.ToString());
            h.Add("MinOutput", _minOutputValue.ToString());
            h.Add("MaxOutput", _maxOutputValue.ToString());
            h.Add("MarginWidth", _marginWidth.ToString());
            h.Add("MarginHeight", _marginHeight.ToString());
            h.Add("MarginWidthOffset", _marginWidthOffset.ToString());
            h.Add("MarginHeightOffset", _marginHeightOffset.ToString());
            h.Add("GridColor", Safe.FromColor(_gridColor));
            h.Add("TickColor", Safe.FromColor(_tickColor));
            h.Add("GuideLineColor", Safe.FromColor(_guideLineColor));
            h.Add("ShowGuideLines", _showGuideLines.ToString());

            h.Add("ControlPointColor", Safe.FromColor(_controlPointColor));

            h.Add("DynGraphType", _dynGraphType.ToString());

            h.Add("EnableLabels", this._enableAxisLabels.ToString());
            h.Add("EnableGraphTypeLabel", this._enableGraphLabel.ToString());

            h.Add("FillStyle", _fillStyle.ToString());
            h.Add("LabelCurves", _labelCurves.ToString());

            h.Add("CurveFont", Safe.FromFont(this._curveFont));

            h.Add("CPDiameter", _controlPointDiameter.ToString());
            h.Add("CPDiameterEx", _controlPointDiameterEx.ToString());
            h.Add("CPDrawDPGWhen", _controlPointDrawDPGWhen.ToString());
            h.Add("CPDrawDPGWhich", _controlPointDrawDPGWhich.ToString());
            h.Add("CPPrimrayDPGStyle", _controlPointDrawDPGStylePrimary.ToString());
            h.Add("CPSecondaryDPGStyle", _controlPointDrawDPGStyleSecondary.ToString());

            h.Add("ShowGrid", _showGrid.ToString());
            h.Add("InputGrids", _inputGridDb.ToString());
            h.Add("InputTicks", _inputTickDb.ToString());
            h.Add("OutputGrids", _outputGridDb.ToString());
            h.Add("OutputTicks", _outputTickDb.ToString());

            // ChannelCount stores _numChannels, while the channels themselves go into the Channels
            // XML element written by WriteComplexProperties.
            h.Add("ChannelCount", _numChannels.ToString());
            h.Add("DynamicsPerChannel", _numCurvesPerChannel.ToString());

            h.Add("ChannelVisibility", _channelVisibility.ToString());
            h.Add("ParentID", _parentID.ToString());
            h.Add("Version", this.Version.ToString());
            h.Add("AxisLabelColor", Safe.FromColor(_labelColor));
        }

        /// <summary>
        /// Writes a ComplexProperties element tagged Channels with a ChannelCount attribute; inside
        /// it is a Channels element containing one Control element per channel, each filled by the
        /// channel's ToXml. Nothing is written when there are no channels. ReadComplexProperties
        /// reads this structure back when it receives the Channels tag.
        /// </summary>
        public override void WriteComplexProperties(XmlTextWriter w)
        {
            if (_channels != null && _channels.Count > 0)
            {
                w.WriteStartElement("ComplexProperties");
                w.WriteAttributeString("Tag", "Channels");
                {
                    int channelCount = _channels.Count;
                    w.WriteAttributeString("ChannelCount", channelCount.ToString());

                    w.WriteStartElement("Channels");
                    {
                        foreach (TeltaNexDynChannel item in _channels)
                        {
                            w.WriteStartElement("Control");
                            {
                                item.ToXml(w);
                            }
                            w.WriteEndElement();
                        }
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }

            base.WriteComplexProperties(w);
        }

        public override void ReadProperties(Hashtable h)
        {
            base.ReadProperties(h);
            // Most fields are assigned straight from the table, with their current values as
            // fallbacks, which bypasses the setters' range checks. The grid and tick spacings and
            // ChannelVisibility go through their setters, so an out-of-range spacing such as 50 is
            // ignored and the current one kept. Panel names are looked up now and, if not found,
            // kept for DoCollaborations.
            this.ChannelSelectorName = Safe.ToString(h["ChannelSelectorName"]);
            this.WidgetPanelName = Safe.ToString(h["WidgetPanelName"]);
            this._minInputValue = Safe.ToInt(h["MinInput"], _minInputValue);
            this._maxInputValue = Safe.ToInt(h["MaxInput"], _maxInputValue);
            this._minOutputValue = Safe.ToInt(h["MinOutput"], _minOutputValue);
            this._maxOutputValue = Safe.ToInt(h["MaxOutput"], _maxOutputValue);
            this._marginWidth = Safe.ToInt(h["MarginWidth"], _marginWidth);
            this._marginHeight = Safe.ToInt(h["MarginHeight"], _marginHeight);
            this._marginWidthOffset = Safe.ToInt(h["MarginWidthOffset"], _marginWidthOffset);
            this._marginHeightOffset = Safe.ToInt(h["MarginHeightOffset"], _marginHeightOffset);
            this._gridColor = Safe.ToColor(h["GridColor"], _gridColor);
            this._tickColor = Safe.ToColor(h["TickColor"], _tickColor);
            this._controlPointColor = Safe.ToColor(h["ControlPointColor"], _controlPointColor);
            this._guideLineColor = Safe.ToColor(h["GuideLineColor"], _guideLineColor);
            this._showGuideLines = Safe.ToBool(h["ShowGuideLines"], _showGuideLines);

            this._dynGraphType = (DynGraphType)Safe.ToEnum(typeof(DynGraphType),
                h["DynGraphType"], _dynGraphType);

            if (this._dynGraphType == DynGraphType.NONE)
            {
                //We are here because we have an old-style TeltaNexDynProcessorGraph
                //need to deduce the type from the Channels
                if (this.Channels != null && this.Channels.Count > 0 &&
                    this.Channels[0].Curves != null && this.Channels[0].Curves.Count > 0)
                {
                    // The other curves derive from the compressor's, so only a curve of exactly
                    // its type makes a compressor graph.
                    if (this.Channels[0].Curves[0].GetType() == typeof(TeltaNexCompressorCurve))
                    {
                        this._dynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.COMPRESSOR;
                    }
                    else if (this.Channels[0].Curves[0] is TeltaNexDynLimiterCurve)
                    {
                        this._dynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.LIMITER;
                    }
                    else if (this.Channels[0].Curves[0] is TeltaNexGateCurve)
                    {
                        this.DynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.GATE;
                    }
                    else if (this.Channels[0].Curves[0] is TeltaNexAGCCurve)
                    {
                        this.DynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.AGC;
                    }
                }
                else
                {
                    //No curves to deduce the type from, so the type stays unset
                    this._dynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.NONE;
                }
            }

            this._enableAxisLabels = Safe.ToBool(h["EnableLabels"], this._enableAxisLabels);
            this._enableGraphLabel = Safe.ToBool(h["EnableGraphTypeLabel"], this._enableGraphLabel);
            this._fillStyle = (CurveFillStyle)Safe.ToEnum(typeof(CurveFillStyle), h["FillStyle"], this._fillStyle);
            this._labelCurves = Safe.ToBool(h["LabelCurves"], _labelCurves);
            this._curveFont = Safe.ToFont(h["CurveFont"], _curveFont);

            this._controlPointDiameter = Safe.ToInt(h["CPDiameter"], _controlPointDiameter);
            this._controlPointDiameterEx = Safe.ToInt(h["CPDiameterEx"], _controlPointDiameterEx);
            this._controlPointDrawDPGWhen = (NubDrawWhen)Safe.ToEnum(typeof(NubDrawWhen),
                h["CPDrawDPGWhen"], _controlPointDrawDPGWhen);
            this._controlPointDrawDPGWhich = (NubDrawWhich)Safe.ToEnum(typeof(NubDrawWhich),
                h["CPDrawDPGWhich"], _controlPointDrawDPGWhich);
            this._controlPointDrawDPGStylePrimary = (NubDrawStyle)Safe.ToEnum(typeof(NubDrawStyle),
                h["CPPrimrayDPGStyle"], _controlPointDrawDPGStylePrimary);
            this._controlPointDrawDPGStyleSecondary = (NubDrawStyle)Safe.ToEnum(typeof(NubDrawStyle),
                h["CPSecondaryDPGStyle"], _controlPointDrawDPGStyleSecondary);

            this._showGrid = Safe.ToBool(h["ShowGrid"], _showGrid);
            this.InputGridDb = Safe.ToDouble(h["InputGrids"], _inputGridDb);
            this.InputTicksDb = Safe.ToDouble(h["InputTicks"], _inputTickDb);
            this.OutputGridDb = Safe.ToDouble(h["OutputGrids"], _outputGridDb);
            this.OutputTicksDb = Safe.ToDouble(h["OutputTicks"], _outputTickDb);

            // _numChannels is taken from the table, but ReadComplexProperties rebuilds the channel
            // list from XML and resets the count to the ChannelCount attribute found there.
            this._numChannels = Safe.ToInt(h["ChannelCount"], _numChannels);

            this._numCurvesPerChannel = Safe.ToInt(h["DynamicsPerChannel"], _numCurvesPerChannel);
            this.ChannelVisibility = (ChannelVisibility)Safe.ToEnum(typeof(ChannelVisibility), h["ChannelVisibility"], _channelVisibility);
            this._parentID = Safe.ToGuid(h["ParentID"], _parentID);
            this._labelColor = Safe.ToColor(h["AxisLabelColor"], _labelColor);
        }

        public override void ReadComplexProperties(XmlTextReader r, String tag)
        {
            if (tag == "Channels")
            {
                // Replaces the channel list with a new one sized from the ChannelCount attribute
                // (0 when missing), then reads elements until the closing Channels tag. Each
                // non-empty Control element is created from its Type and Assembly attributes, and
                // only TeltaNexDynChannel results are kept, in document order.
                this._numChannels = Safe.ToInt(r.GetAttribute("ChannelCount"), 0);
                this._channels = new List<TeltaNexDynChannel>(_numChannels);
                int idx = 0;
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        if (!r.IsEmptyElement)
                        {
                            if (r.Name == "Control")
                            {
                                string typeStr = r.GetAttribute("Type");
                                String assyStr = r.GetAttribute("Assembly");
                                String nameStr = r.GetAttribute("Name");
                                IDesignerHost host = (IDesignerHost)Container;
                                Control ctrl = SerializationControlFactory.CreateControl(typeStr, assyStr);

                                IControlInfo ctrlInfo = ctrl as IControlInfo;
                                // In the designer the saved name is used only if it is valid and
                                // unused, and is otherwise left unset here; outside the designer
                                // it is always used.
                                if (ctrlInfo != null)
                                {
                                    if (host != null)
                                    {
                                        INameCreationService nameService = (INameCreationService)host.GetService(typeof(INameCreationService));
                                        if (nameService.IsValidName(nameStr) && host.Container.Components[nameStr] == null)
                                        {
                                            ctrlInfo.CtrlName = nameStr;
                                        }
                                    }
                                    else
                                    {
                                        ctrlInfo.CtrlName = nameStr;
                                    }
                                }

                                if (ctrl is TeltaNexDynChannel)
                                {
                                    TeltaNexDynChannel newChannel = (TeltaNexDynChannel)ctrl;
                                    this._channels.Insert(idx++, newChannel);

                                    // Parent graph and live flag are set before FromXml and Attach
                                    // run on the channel.
                                    newChannel.ParentGraph = this;
                                    newChannel.LiveControl = this.LiveControl;

                                    newChannel.FromXml(r);
                                    newChannel.Attach();
                                }
                            }
                        }
                    }
                    else if (r.NodeType == XmlNodeType.EndElement)
                    {
                        if (r.Name == "Channels")
                            break;
                    }
                }

                // After loading, the first channel is selected, and linked peers are notified if
                // it has a curve. The extra Read moves the reader past the closing Channels tag
                // before returning to the caller.
                if (this._channels != null && this._channels.Count > 0)
                    this.SetSelectedChannel(0, null);

                r.Read();

                return;
            }
            base.ReadComplexProperties(r, tag);
        }

        /// <summary>
        /// Do duty of detecting which type of TeltaNexAudioControl the data model is.  Then add and invoke the
        /// proper parameters.
        /// </summary>
        /// <param name="model"></param>
        protected override void AttachComplexDataModel(TeltaNexComplexDataModel model)
        {
            // Only AGC data models are handled; any other model is ignored. The type is set to AGC
            // before AddChannel, so the new channel's first curve is a TeltaNexAGCCurve, which the
            // following cast requires.
            TeltaNexAbstractAGCDataModel agcModel = model as TeltaNexAbstractAGCDataModel;
            if (agcModel != null)
            {
                this.DynGraphType = DynGraphType.AGC;
                AddChannel();
                ((TeltaNexAGCCurve)(Channels[Channels.Count - 1].Curves[0])).AddModel(agcModel);
                return;
            }
        }
        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        #region Connecting
        protected override void AttachSVBuddies(StateVariable sv, ISVBuddiesBase svBuddies)
        {
            // The buddy group decides the curve class and must be set before AddChannel builds the
            // channel; a group that matches none of these keeps the current type. A parameter set
            // is then created on the new channel's first curve, its buddies are attached using the
            // state variable's parent object, and AssignParameters is called on that curve.
            TeltaNexDynProcessorGraph graph = this;
            if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.COMPRESSOR_LEVEL_PROCESSOR_CONTROLS)
                graph.DynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.COMPRESSOR;

            else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.TAILORED_LIMITER_OPTIMIZATIONS)
                graph.DynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.LIMITER;

            else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.GATE_CONTROLS)
                graph.DynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.GATE;

            else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.PROGRAM_LEVEL_BASED_CONTROL)
                graph.DynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.AGC;

            graph.AddChannel();
            graph.CreateInitParamList();
            DynProcessorGraphParams params0 = graph.Channels[graph.Channels.Count - 1].Curves[0].ParameterList[0];

            Storage.Object obj = (Storage.Object)sv.Parent;
            params0.AttachBuddies(svBuddies, obj);
            graph.Channels[graph.Channels.Count - 1].Curves[0].AssignParameters();
        }

        /// <summary>
        /// Attach State Variable, as they make their way through node = isObject is FALSE, isNode is TRUE, 
        /// isSVOpaque is FALSE,
        /// device graph = isObject is TRUE, isNode is TRUE, isSVOpaque is TRUE
        /// group = isObject is TRUE, isNode is FALSE, isSVOpaque is FALSE
        /// </summary>
        /// <param name="svList"></param>
        /// <param name="isObject"></param>
        /// <param name="isNode"></param>
        protected override void AttachObjectOrNode(List<StateVariable> svList, bool isObject, bool isNode)
        {
            TeltaNexDynProcessorGraph graph = this;
            // The first state variable decides the graph type unless it lacks valid buddies, in
            // which case the first one in the list that has them is used; if none has them, the
            // first is kept.
            StateVariable sv = svList[0];

            // first, check out if this SV is owned by a group (ro, rw, wo)
            if (!sv.HasValidBuddies())
            {
                foreach (StateVariable s in svList)
                {
                    if (s.HasValidBuddies())
                    {
                        sv = s;
                        break;
                    }
                }
            }

            
            ISVBuddiesBase svBuddies = sv as ISVBuddiesBase;

            if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.COMPRESSOR_LEVEL_PROCESSOR_CONTROLS)
                graph.DynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.COMPRESSOR;

            else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.TAILORED_LIMITER_OPTIMIZATIONS)
                graph.DynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.LIMITER;

            else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.GATE_CONTROLS)
                graph.DynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.GATE;

            else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.PROGRAM_LEVEL_BASED_CONTROL)
                graph.DynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.AGC;
            

            //node or device graphs
            if (isNode && !isObject)
            {
                // For nodes, each state variable with valid buddies whose address is not already
                // held by the graph gets a channel of its own. Example: of three such variables,
                // if the second has the same iAddr as an item already on the graph, two channels
                // are added.
                for (ushort s = 0; s < svList.Count; s++)
                {
                    sv = svList[s];
                    StateVariableItem newSvi = new StateVariableItem(sv);
                    if (this.GetSVIList().Find(delegate(StateVariableItem svItem){return svItem.iAddr == newSvi.iAddr;}) == null && sv.HasValidBuddies())
                    {
                        AddChannel();
                        graph.CreateInitParamList();
                        DynProcessorGraphParams params0 = graph.Channels[graph.Channels.Count - 1].Curves[0].ParameterList[0];

                        Storage.Object obj = sv.Parent as Storage.Object;
                        svBuddies = sv as ISVBuddiesBase;
                        params0.AttachBuddies(svBuddies, obj);
                        
                        graph.Channels[graph.Channels.Count - 1].Curves[0].ParameterList[0] = params0;
                        graph.Channels[graph.Channels.Count - 1].Curves[0].AssignParameters();
                    }
                }
            }

            // distributed object
            else
            {
                // Objects and groups get a single channel, and every state variable with valid
                // buddies is attached to that channel's one parameter set, using the parent of the
                // first variable as the object.
                AddChannel();
                graph.CreateInitParamList();
                DynProcessorGraphParams params0 = graph.Channels[graph.Channels.Count - 1].Curves[0].ParameterList[0];

                for (ushort s = 0; s < svList.Count; s++)
                {
                    sv = svList[s];
                    if (sv.HasValidBuddies())
                    {
                        Storage.Object obj = svList[0].Parent as Storage.Object;
                        svBuddies = sv as ISVBuddiesBase;
                        params0.AttachBuddies(svBuddies, obj);
                    }

                    // A variable that reports c buddies advances the index by c - 1 beyond the
                    // loop's own step, so its whole run of buddies is used up in one pass.
                    // Example: at s = 0 with c = 3, s becomes 2 and then 3 on the next pass.
                    int c = sv.GetBuddyCount();
                    if (c > 0)
                        s += (ushort)(c - 1);
                }
                graph.Channels[graph.Channels.Count - 1].Curves[0].AssignParameters();
            }
        }

        /// <summary>
        /// The first channel is made by rebuilding the hierarchy with a count of 1; later channels
        /// are appended by SetupNewChannel after the count is raised. Beyond 16 channels
        /// SetChannelCount ignores the raise, so _numChannels stays at 16 while the list keeps
        /// growing.
        /// </summary>
        private void AddChannel()
        {
            if (this.Channels.Count == 0)
            {
                this.SetChannelCount(1);
                this.SpawnDynGraphHierarchy();
            }
            else
            {
                this.SetChannelCount(this.ChannelCount + 1);
                TeltaNexDynChannel newCh = new TeltaNexDynChannel();
                this.SetupNewChannel(null, newCh);
            }
        }
        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        #region Transactions

        /// <summary>
        /// Circulate and add control(s) along with proper state variables.
        /// </summary>
        /// <param name="newNode"></param>
        protected override void DropNodeList(List<Storage.Node> newNode)
        {
            // Copies the channels together with their state variable items and takes the first
            // item of each, so every channel must have at least one. GenNewObjectSVList receives
            // these items with the dropped nodes, and its result goes to AddStateVariables.
            List<TeltaNexDynChannel> channels = GetCopyGraphChannels();
            List<StateVariableItem> items = new List<StateVariableItem>();

            foreach (TeltaNexDynChannel c in channels)
            {
                items.Add(c.StateVariableItems[0]);
            }

            this.AddStateVariables(this.GenNewObjectSVList(newNode, items));
        }

        /// <summary>
        /// Get back all addresses that are associated with this device graph.
        /// Collect them up, keeping the list free of duplicates.
        /// </summary>
        /// <returns></returns>
        public override List<ushort> GetReaddressableDeviceAddrs()
        {
            // Starts from the base list and appends each channel's addresses that are not yet
            // present, keeping the order in which they are first seen.
            List<ushort> rawResult = base.GetReaddressableDeviceAddrs();

            foreach (TeltaNexDynChannel channel in this._channels)
            {
                List<ushort> sublist = channel.GetReaddressableDeviceAddrs();
                foreach (ushort idSub in sublist)
                {
                    if (!rawResult.Contains(idSub))
                    {
                        rawResult.Add(idSub);
                    }
                }
            }

            return rawResult;
        }

        /// <summary>
        /// Return the class id of the addressed parameter.
        /// </summary>
        /// <param name="addr"></param>
        /// <returns></returns>
        public override ushort GetClassIDFromAddress(ushort addr)
        {
            // Zero means not found: the base is asked first, then each channel in order, and the
            // first nonzero class id is returned.
            ushort result = base.GetClassIDFromAddress(addr);
            if (result != 0)
                return result;    //Found, that was easy

            foreach (TeltaNexDynChannel channel in this._channels)
            {
                result = channel.GetClassIDFromAddress(addr);
                if (result != 0)
                    return result;
            }

            return 0;
        }

        public override void Readdress(Dictionary<ushort, ushort> addressMap)
        {
            // Base state variables are remapped first, then each channel, and the attach state is
            // reassessed so the alert reflects the new addresses.
            base.Readdress(addressMap);	//Readdress base state variables

            //Readdress the dynamic channels
            foreach (TeltaNexDynChannel channel in this._channels)
            {
                channel.Readdress(addressMap);
            }

            AssessControlAttachMode();
        }

        /// <summary>
        /// Bump devices without regard to what nodes they are in.
        /// This has the side-effect of only fixing point addresses.  If
        /// the devices are group addresses, then they must be fixed somewhere
        /// else and after this method is called.
        /// </summary>
        /// <param name="bumpAmount"></param>
        /// <param name="type"></param>
        public override void BumpAddress(int bumpAmount, BumpType type)
        {
            // After bumping, each channel keeps only curves whose IsValidated is true, channels
            // left without curves are dropped, and the rest are renumbered from 1 in list order.
            // Example: channels 1, 2 and 3, where channel 2 lost all its curves, become channels 1
            // and 2. ChannelLabel is not changed here, so the old third channel still reads "Ch.
            // 3".
            base.BumpAddress(bumpAmount, type);

            foreach (TeltaNexDynChannel channel in this._channels)
            {
                channel.BumpAddress(bumpAmount, type);

                List<TeltaNexDynProcessorCurve> curves = new List<TeltaNexDynProcessorCurve>();
                for (int i = 0; i < channel.Curves.Count; i++)
                {
                    if (channel.Curves[i].IsValidated)
                    {
                        curves.Add(channel.Curves[i]);
                    }
                }

                channel.Curves = curves;
            }

            List<TeltaNexDynChannel> chs = new List<TeltaNexDynChannel>();

            for (int i = 0; i < Channels.Count; i++)
            {
                if (Channels[i].Curves.Count != 0)
                {
                    Channels[i].ChannelNumber = chs.Count + 1;
                    chs.Add(Channels[i]);
                }
            }

            // Assigning through Channels runs RecalcNumChannels, which updates the count and
            // selects the first channel and its first curve.
            Channels = chs;
            AssessControlAttachMode();
        }

        #endregion
        // --------------------------------------------------------------

        // --------------------------------------------------------------
        //PUBLIC INTERFACE - Provisioning TeltaNexDynProcessorGraph to ASSDF Traversal
        System.Windows.Forms.Control.ControlCollection IHProContainer.Controls
        {
            // Explicit interface member that gives IHProContainer callers this control's child
            // collection.
            get { return this.Controls; }
        }
        // --------------------------------------------------------------
    }
}
