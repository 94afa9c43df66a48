namespace TELTANEX.VALRIBEX.Graphs
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Design;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Reflection;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml;

	using TeltaNexEventLog;
	using TELTANEX.VALRIBEX.Graphs;
	using TELTANEX.VALRIBEX.Controls;
	using TELTANEX.VALRIBEX.Utils;
	using TELTANEX.VALRIBEX.Networking;
	using TELTANEX.VALRIBEX.Storage;
	using TELTANEX.VALRIBEX.TeltaNexApp;

	// ======================================================================

	/// <summary>
	/// Summary description for TeltaNexEQGraph.
	/// </summary>
	[
	ToolboxName("Graph - Freq/Gain"),
	TeltaNexGraph(),
	Designer(typeof(TeltaNexEQGraphDesigner)),
	TypeConverter(typeof(Utils.PropertiesTypeConverter)),
	ToolboxOrder(1),
	ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.EQGraph.bmp"),
	System.ComponentModel.Description("Frequency/Gain Graph")
	]

	public class TeltaNexEQGraph : TeltaNexComplexSVControl, IHProContainer, ILiveControl, IDrawFastControl, IGraph
	{
	// ----------------------------------------------------------------------
		#region Constants & Data

	// ----------------------------------------------------------------------
		#region Parameter Variables
		// Drawing variables...
		protected bool _peqLabelCurves = true;
		protected bool _bpLabelCurves = true;
		protected int _marginWidth;
		protected int _marginHeight;
		protected Color _gridColor;
		protected Color _tickColor;
		protected Color _centerlineColor;
		protected Color[] _curveColors;
		protected CurveFillStyle _peqFillStyle;

		protected Font _curveFont;

		// Nubbin variables
		protected float _nubDiameter = 6.0f;
		protected float _nubDiameterEx = 8.0f;
		protected NubDrawWhen _nubDrawPeqWhen = NubDrawWhen.ACTIVE;
		protected NubDrawWhich _nubDrawPeqWhich = NubDrawWhich.ALL;
		protected NubDrawStyle _nubDrawStylePeqPrimary;
		protected NubDrawStyle _nubDrawStylePeqSecondary = NubDrawStyle.SQUARE;
		protected NubDrawWhen _nubDrawBpWhen = NubDrawWhen.ACTIVE;
		protected NubDrawWhich _nubDrawBpWhich = NubDrawWhich.ALL;
		protected NubDrawStyle _nubDrawStyleBpPrimary = NubDrawStyle.POINTER;
		protected NubDrawStyle _nubDrawStyleBpSecondary = NubDrawStyle.POINTER;
		protected NubDrawWhen _nubDrawDeWhen = NubDrawWhen.ACTIVE;
		protected NubDrawStyle _nubDrawStyleDePrimary;

		// Graph Limit variables
		protected bool _showGrid = true;
		protected double _minFreq = 19.7;
		protected double _maxFreq = 20200;
		protected double _minGain = -21.0;
		protected double _maxGain = 21.0;

		// Background image variables.  These two variables are set by the calculate
		// background method.
		protected bool _backgroundStale = true;
		protected Bitmap _backgroundImage;

		// Graph attribute variables
		protected double _vertGridsPerPow = 10.0; // Vertical Grids per decade
		protected double _vertTicksPerPow = 4.0; // Vertical Ticks per decade
		protected double _horizGridEachDb = 3.0;
		protected double _horizTickEachDb = 6.0;

		// Control Block variables
		private TeltaNexControlBlock[] _blocks;
		private bool _showBlocks = true;
		private int _blockHeight;
		private int _blockWidth;
		private Font _blockFont;

		// Channel and control variables
		protected EQChannel[] _channels = new EQChannel[0];
		protected int _numChannels;
		protected int _numParametricCurvesPerChannel;
		protected int _numCrossoverCurvesPerChannel;
		protected int _numDeEsserCurvesPerChannel;
		protected int _numFIRCurvesPerChannel;
		protected bool _bandpassInSelector;
		protected CurveColorScheme _curveColorScheme;
		protected ChannelVisibility _channelVisibility;
		protected bool _showSumCurves;
		protected bool _showCompositeCurve;
		protected bool _compositeCurveStale;
		protected float _sumCurveThickness;
		protected float _compositeCurveThickness;
		protected Color _sumCurveColor;
		protected Color _compositeCurveColor;
		protected int _sampleRate = 4;
		protected bool _interactionDisabled;

		// Control Linking variables
		protected GraphDragType _dragMode;
		protected EQChannel _selectedChannel;
		protected TeltaNexEQCurve _selectedCurve;
		protected TeltaNexControlBlock _selectedBlock;
		protected string _selectorPanelName;
		protected TeltaNexSelectorPanel _selectorPanel;
		protected string _channelSelectorName;
		protected TeltaNexSelectorPanel _channelSelector;
		protected string _widgetPanelName;
		protected TeltaNexWidgetPanel _widgetPanel;
		protected string _widgetPanelBName;
		protected TeltaNexWidgetPanel _widgetPanelB;

		public static StateVariable _bogusFreqSV = new BogusFreqSV();
		public static StateVariable _bogusGainSV = new BogusGainSV();

		private System.ComponentModel.Container components;
		#endregion

	// ----------------------------------------------------------------------
		#region EQCurve Info Strings

		private static double[] ord1 = new double[]{1.0};
		private static double[] ord2 = new double[]{1.0, 3.0};
		private static double[] ord3 = new double[]{1.0, 2.0, 5.0};
		private static double[] ord4 = new double[]{1.0, 2.0, 4.0, 7.0};
		private static double[] ord5 = new double[]{1.0, 2.0, 3.0, 5.0, 7.0};
		protected static string s_unattachedChString = "No channels in graph";

		#endregion

	// ----------------------------------------------------------------------
		#region IHProContainer Info Strings

		protected bool _isContainedInFormsHost;

		#endregion
		#endregion

	// ----------------------------------------------------------------------
		#region Constructor & Destructor
		/// <summary>
		/// Standard constructor.  Most of the work is done in the methods called below.
		/// 
		/// This function configures all of the parameters that need to be configured
		/// before the controls and the child components can be set up.
		/// </summary>
		public TeltaNexEQGraph() : base ()
		{
			// Must run first: it creates the components container and sets the defaults that the
			// branches below then override.
			InitializeComponent();

			this._controlType = eControlCompatibility.Numeric;

			SetStyle(ControlStyles.ContainerControl, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			this.Format = "0.##";

			this._curveColors = new Color[9];
			this._curveColors[0] = Color.FromArgb(200, 86, 86, 255);
			this._curveColors[1] = Color.FromArgb(200, 255, 86, 86);
			this._curveColors[2] = Color.FromArgb(200, 86, 255, 86);
			this._curveColors[3] = Color.FromArgb(200, 255, 86, 255);
			this._curveColors[4] = Color.FromArgb(200, 255, 255, 86);
			this._curveColors[5] = Color.FromArgb(200, 86, 255, 255);
			this._curveColors[6] = Color.FromArgb(200, 255, 85, 145);
			this._curveColors[7] = Color.FromArgb(200, 192, 0, 192);
			this._curveColors[8] = Color.FromArgb(200, 118, 73, 78);

			this.HelpLink = "Graph_-_Freq_Gain.htm";

			// Controls created on the panel get the darker, channel-coloured look; every other
			// creation path gets the plain look with band colours.
			if (TeltaNexControl.CreatingControlOnCCPanel == true)
			{
				this._marginWidth = 20;
				this._marginHeight = 15;
				this._gridColor = Color.FromArgb(34, 61, 111);
				this._tickColor = Color.FromArgb(222, 222, 225);
				this._centerlineColor = Color.FromArgb(169, 169, 200);
				this._peqFillStyle = CurveFillStyle.ZERO_FILL;

				this._blockHeight = 30;
				this._blockWidth = 42;
				this._curveColorScheme = CurveColorScheme.BY_CHANNEL;
				this._showSumCurves = true;
				this._showCompositeCurve = false;
				this._compositeCurveStale = true;
				this._sumCurveThickness = 2.0f;
				this._compositeCurveThickness = 2.0f;
				this._sumCurveColor = Color.FromArgb(200, 200, 255);
				this._compositeCurveColor = Color.White;

				base.Font = new Font("Microsoft Sans Serif", 7);
				this._curveFont = new Font("Estrangelo Edessa", 10);
				this._blockFont = new Font("Microsoft Sans Serif", 7);
				ForeColor = Color.FromArgb(172,172,220);
				BackColor = Color.FromArgb(9,9,42);
				Size = new Size(400,200);
			}
			else
			{
				this._marginWidth = 15;
				this._marginHeight = 15;
				this._gridColor = Color.DarkSlateGray;
				this._tickColor = Color.White;
				this._centerlineColor = Color.DarkGray;
				this._peqFillStyle = CurveFillStyle.BANDPASS_FILL;

				this._blockHeight = 40;
				this._blockWidth = 40;
				this._curveColorScheme = CurveColorScheme.BY_BAND;
				this._showSumCurves = true;
				this._showCompositeCurve = true;
				this._compositeCurveStale = true;
				this._sumCurveThickness = 1.0f;
				this._compositeCurveThickness = 2.0f;
				this._sumCurveColor = Color.LightGray;
				this._compositeCurveColor = Color.White;

				base.Font = new Font("Arial", 6.0f);
				this._curveFont = new Font("Arial", 7.0f);
				this._blockFont = new Font("Arial", 7);
			}

			IsHitTestVisible=true;

			this.AlertString = s_unattachedChString;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Children are disposed before the channels so that curves hosted in Controls go
			// before the channels that own them.
			if(disposing)
			{
				IHProContainerHelper.DisposeChildren(Controls);
				
				if (this._channels != null)
				{
					foreach (EQChannel channel in _channels)
					{
						// Each channel is detached before it is disposed, so it stops listening to
						// its parameters first.
						channel.Detach();
						channel.Dispose();
					}
					this._channels = null;
				}
				if (this._blocks != null)
				{
					foreach (TeltaNexControlBlock block in _blocks)
						block.Dispose();
					this._blocks = null;
				}
				if (this._backgroundImage != null)
				{
					this._backgroundImage.Dispose();
					this._backgroundImage = null;
				}
				// Clearing these references lets the linked panels and the selection be collected
				// even if something still holds the graph.
				this._curveColors = null;
				this._selectedChannel = null;
				this._selectedCurve = null;
				this._selectedBlock = null;
				this._selectorPanel = null;
				this._channelSelector = null;
				this._widgetPanel = null;
				this._widgetPanelB = null;
				if (components != null)
				{
					components.Dispose();
					this.components = null;
				}
			}
			base.Dispose( disposing );
		}
		#endregion

	// ----------------------------------------------------------------------
		#region Constructor Methods
		/// <summary>
		/// Remove all of the TELTANEX graph component from the graph.
		/// </summary>
		public void ResetGraphCurveHierarchy()
		{
			IHProContainerHelper.DisposeChildren(this.Controls);
		}

		/// <summary>
		/// Clears out all Blocks, Channels and Curves from the graph.
		/// This does not affect the parameters themselves...The
		/// are only responsible for the GUI, not the curve
		/// parameters.
		/// </summary>
		public void ClearAllParameters()
		{
			// Every curve and channel is detached first, so no parameter keeps calling back into
			// controls that are about to be removed.
			foreach (EQChannel eqChannel in this.Channels)
			{
				foreach (TeltaNexEQCurve curve in eqChannel.Curves)
				{
					curve.Detach();
				}
				eqChannel.Curves = null;
				eqChannel.Detach();
			}

			this.ResetGraphCurveHierarchy();
			// Assigning an empty array through the property also resets the channel count and
			// clears the selected channel.
			this.Channels = new EQChannel[0];
			this.SetChannelCount(0);

			this._numChannels = 0;
			// The per-channel counts drive SpawnGraphCurveHierarchy and WriteProperties, so they
			// must return to zero with the channels.
			this.SetNumParametricCurvesPerChannel(0);
			this.SetNumCrossoverCurvesPerChannel(0);
			this.SetNumDeEsserCurvesPerChannel(0);
			this.SetNumFIRCurvesPerChannel(0);

			this.AssessControlAttachMode();
			// Channel 0 no longer exists, so this only clears the selection and notifies the
			// linked panels and listeners.
			this.SetSelectedCurve(0, 0, null);
			this.InvalidateEx();
		}

		/// <summary>
		/// Removes the all of the parametric and crossover curves from the indcated
		/// channel (the selected one).  If the channel is null, it does nothing.
		/// </summary>
		/// <remarks>
		/// Setting any argument to 0 causes that curve type to not be deleted.  Setting
		/// any argument to < 0 causes the absolut value of that many curves of the type
		/// to be deleted.  Setting any argument > 0 causes this to be treated as if
		/// it were 0.
		/// </remarks>
		/// <param name="parametrics">The number of parametric curves to remove.</param>
		/// <param name="crossOvers">The number of crossover curves to remove.</param>
		/// <param name="deEssers">The number of deessers to remove.</param>
		/// <param name="FIRs">The number of FIRIIR curves to remove.</param>
		/// <param name="channel">The channel to remove the curves from.</param>
		public void RemoveCurves(int parametrics, int crossOvers, int deEssers, int FIRs, EQChannel channel)
		{
			if (channel == null)
				return;

			// Only negative counts remove curves; zero or positive counts become 0, so that type
			// is kept. For example, -2 removes two curves and 3 removes none.
			parametrics = parametrics < 0.0f ? Math.Abs(parametrics) : 0;
			crossOvers= crossOvers < 0.0f ? Math.Abs(crossOvers) : 0;
			deEssers = deEssers < 0.0f ? Math.Abs(deEssers) : 0;
			FIRs = FIRs < 0.0f ? Math.Abs(FIRs) : 0;

			List<TeltaNexEQCurve> newCurves = new List<TeltaNexEQCurve>();
			TeltaNexEQCurve curve = null;
			// The walk runs from the end, so the last curves of each type go first, and Insert(0,
			// ...) keeps the survivors in their first order.
			for (int i = channel.Curves.Length - 1; i >= 0; i--)
			{
				curve = channel.Curves[i];
				if (curve is TeltaNexParametricEQCurve && parametrics != 0)
				{
					parametrics--;
				}
				else if (curve is TeltaNexCrossoverCurve && crossOvers != 0)
				{
					crossOvers--;
				}
				else if (curve is TeltaNexDeEsserCurve && deEssers != 0)
				{
					deEssers--;
				}
				else if (curve is TeltaNexFIRCurve && FIRs != 0)
				{
					FIRs--;
				}
				else
				{
					newCurves.Insert(0, curve);
				}
			}

			// Control blocks are built from the selected channel's curve array, so they are
			// rebuilt after the array is replaced. Each kept curve's band number is its new
			// place in the array, which selection looks curves up by.
			channel.Curves = newCurves.ToArray();
			for (int i = 0; i < channel.Curves.Length; i++)
				channel.Curves[i].BandNumber = i;

			this.RedoControlBlocks();
		}

		/// <summary>
		/// Adds a number of PEQ and Crossover curves to the indicated channel.
		/// If channel is null, this does nothing.
		/// </summary>
		/// <param name="parametrics">The number of peq curves to add.</param>
		/// <param name="crossOvers">The number of crossover curves to add.</param>
		///<param name="deEssers">The number of deEssers to add.</param>
		///<param name="fIRs">The number of fIR curves to add.</param>
		/// <param name="channel">The channel to add them to.</param>
		public void AddNewCurves(int parametrics, int crossOvers, int deEssers, int fIRs, EQChannel channel)
		{
			// Negative counts are treated as zero, so a negative argument never shrinks the
			// channel here.
			if (parametrics < 0)    //checks parametrics value,corrects if negative
				parametrics = 0;

			if (crossOvers < 0)         //checks crossover value, corrects if negative
				crossOvers = 0;

			if (deEssers < 0)       //checks deesser value,corrects if negative
				deEssers = 0;

			if (fIRs < 0)       //checks fir value,corrects if negative
				fIRs = 0;

			int totalAddCurves = parametrics + crossOvers + deEssers + fIRs;		// calculate total number of new curves

			// The counts are clamped before this check; a null channel still leaves without doing
			// anything.
			if (channel == null)
				return;

			// This is just so we can add the components.
			IDesignerHost host = (IDesignerHost)this.Container;

			Point p = new Point(this._marginWidth, this._marginHeight);
			Size s = new Size(this.GraphWidth, this.GraphHeight);

			TeltaNexEQCurve[] curveHolder = new TeltaNexEQCurve[totalAddCurves];		// create big enough holder for all new curves
			int previousChannelCurvesLength = 0;								// length of holder from previous channel's curves
			// Existing curves keep their slots at the front; new curves are appended after them.
			if ((channel.Curves != null) && (channel.Curves.Length != 0))		// if any curves were in channel's array already
			{
				previousChannelCurvesLength = channel.Curves.Length;
				TeltaNexEQCurve[] tempCurveStorage = new TeltaNexEQCurve[channel.Curves.Length];
				tempCurveStorage = channel.Curves;
				curveHolder = new TeltaNexEQCurve[channel.Curves.Length + totalAddCurves];		// create new holder that's big enough for OLD curves + NEW curves
				for (int i = 0; i < tempCurveStorage.Length; i++)							//copy old curves back into holder
					curveHolder[i] = tempCurveStorage[i];
			}
			channel.Curves = curveHolder;		// passing back into channel.

			int otherCurves = 0;
			foreach (EQChannel other in this._channels)
			{
				if (other != channel && other.Curves != null)
					otherCurves += other.Curves.Length;
			}

			// New curves fill in a fixed order: parametrics, then crossovers, then de-essers, then
			// FIRs.
			for(int i=previousChannelCurvesLength; i < channel.Curves.Length; i++)
			{
				TeltaNexEQCurve curve = null;
				// Create the curve.
				if (parametrics != 0)
				{
					curve = CreateEQCurveComponent(host, typeof(TeltaNexParametricEQCurve), i);
					TeltaNexParametricEQCurve p1 = curve as TeltaNexParametricEQCurve;
					p1.GainDB = 10.0;
					// The default centre frequency doubles with the channel count. With 2 channels
					// it is 2^2 * 40 = 160 Hz.
					p1.CenterFreq = (float)(Math.Pow(2.0, (double)_numChannels) * 40.0);
					parametrics--;
				}
				else if (crossOvers != 0)
				{
					curve = CreateEQCurveComponent(host, typeof(TeltaNexCrossoverCurve), i);
					crossOvers--;
				}
				else if (deEssers != 0)
				{
					curve = CreateEQCurveComponent(host, typeof(TeltaNexDeEsserCurve), i);
					deEssers--;
				}
				else if (fIRs != 0)
				{
					curve = CreateEQCurveComponent(host, typeof(TeltaNexFIRCurve), i);
					curve.ParentGraph = this;
					fIRs--;
				}
				else
					break;


				
				curveHolder[i] = curve;
				
				// Set up its parameters.
				curve.ParentGraph = this;
				curve.ParentChannel = channel;
				// CurveIndex is unique across the whole graph, as SpawnGraphCurveHierarchy gives it:
				// the curves of the other channels come first.
				curve.CurveIndex = otherCurves + i;
				curve.BandNumber = i;
				curve.ChannelNumber = channel.ChannelNumber;
				
				// A scheme outside these three cases leaves the curve's color unchanged.
				switch (this._curveColorScheme)
				{
				case CurveColorScheme.BY_INDEX:
					curve.Color = CurveColors[curve.CurveIndex % CurveColors.Length];
					break;
				case CurveColorScheme.BY_CHANNEL:
					curve.Color = CurveColors[curve.ChannelNumber % CurveColors.Length];
					break;
				case CurveColorScheme.BY_BAND:
					curve.Color = CurveColors[curve.BandNumber % CurveColors.Length];
					break;
				}


				// Add it to the control.
				// Draws the curve... make it invisible and add it to the graph.
				curve.Enabled = false;
				curve.Visible = false;

				// Every curve is placed over the plot area inside the margins, so its own
				// coordinates match dX and dY in the mouse handlers.
				this.Controls.Add(curve);
				curve.Location = p;
				curve.Size = s;
			}
		}

		/// <summary>
		/// Creates one of the TeltaNexEQCurve types, adds it to graph's Controls
		/// collection, and returns it.  Note, this does NOT complete the process
		/// of adding a channel.
		/// </summary>
		/// <param name="host">The IDesignerHost for the graph... Generally should be this for the graph.</param>
		/// <param name="type">The type of the child component, either PEQ or CL.</param>
		/// <param name="counter">The integer value to use as the name for the component.</param>
		/// <returns>The AddNewCurveComponent that has been added.</returns>
		private TeltaNexEQCurve CreateEQCurveComponent(IDesignerHost host, Type type, int counter)
		{
			TeltaNexEQCurve component = null;

			// The curve type must have a public parameterless constructor, or the constructor is
			// null and Invoke throws.
			ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new Type[0], null);
			component = constructor.Invoke(new object[0]) as TeltaNexEQCurve;
			
			// Labels are 1-based, so band index 0 shows as "1".
			component.CurveLabel = (counter + 1).ToString();

			return component;
		}

		/// <summary>
		/// Adds a new channel, with the configured number of curves per channel,
		/// to the graph.
		/// </summary>
		public void AddNewChannel()
		{
			// This is just so we can add the components.
			IDesignerHost host = (IDesignerHost)this.Container;

			Point p = new Point(this._marginWidth, this._marginHeight);
			Size s = new Size(this.GraphWidth, this.GraphHeight);

			EQChannel channel = new EQChannel();
			channel.SuspendLayout();
			channel.ParentGraph = this;
			// The count must already include this channel, because both the number and the array
			// slot come from _numChannels - 1.
			channel.ChannelNumber = this._numChannels - 1;
			channel.SumCurveColor = this._sumCurveColor;
			channel.SumCurveThickness = this._sumCurveThickness;
			channel.ChannelColor = CurveColors[channel.ChannelNumber % CurveColors.Length];
			channel.ChannelLabel = "Ch. " + (channel.ChannelNumber + 1).ToString();
			// Curves are added before the channel goes into _channels, so ParentChannel and the
			// indices are set when it first appears.
			this.AddNewCurves(this._numParametricCurvesPerChannel, this._numCrossoverCurvesPerChannel, this._numDeEsserCurvesPerChannel, this._numFIRCurvesPerChannel, channel);

			EQChannel[] oldChannels = new EQChannel[_channels.Length];
			oldChannels = this._channels;
			// The new array is sized from _numChannels, not from the old length plus one, so
			// SetChannelCount must have been called first.
			this._channels = new EQChannel[_numChannels];
			int i;
			for (i = 0; i < oldChannels.Length; i++)
				this._channels[i] = oldChannels[i];
			channel.ResumeLayout(false);
			this._channels[_numChannels - 1] = channel;
		}

		/// <summary>
		/// Removes channels from the graph START FROM THE LOWEST INDEXED CHANNEL.
		/// </summary>
		/// <param name="numChannels">The number of channels removed.</param>
		public void RemoveChannels(int numChannels)
		{
			if (numChannels == 0)
				return;

			// This keeps the first Length - numChannels entries, so the channels removed are the
			// highest indexed ones. A count larger than the length makes the array size negative.
			EQChannel[] newChannels = new EQChannel[this.Channels.Length - numChannels];
			for (int i = 0; i < this.Channels.Length - numChannels; i++)
				newChannels[i] = this.Channels[i];
			this.Channels = newChannels;
			// The selection may point at a removed channel, so it is cleared before the blocks are
			// rebuilt.
			this._selectedChannel = null;
			this._selectedCurve = null;
			this._selectedBlock = null;
			this.RedoControlBlocks();
		}



		/// <summary>
		/// Spawns all of the children needed to run the EQ Graph.
		/// </summary>
		public void SpawnGraphCurveHierarchy()
		{
			IDesignerHost host = (IDesignerHost)this.Container;

			this.SuspendLayout();
			if (this._channels != null)
			{
				// Existing channels and curves are detached and disposed so that rebuilding does
				// not leave parameter links pointing at dead controls.
				foreach (EQChannel channel in _channels)
				{
					channel.Detach();
					if (channel.Curves != null)
					{
						foreach (TeltaNexEQCurve curve in channel.Curves)
						{
							curve.Detach();
							curve.Dispose();
						}
					}
					channel.Dispose();
				}
				this._channels = null;
			}

			// Controls.Clear removes the old curve controls from the graph; it does not dispose
			// them.
			this.Controls.Clear();

			Point p = new Point(this._marginWidth, this._marginHeight);
			Size s = new Size(this.GraphWidth, this.GraphHeight);
			this._channels = new EQChannel[this._numChannels];

			int curveNumber = 0;

			// Create the curve components
			for(int i=0; i < this._numChannels; i++)
			{
				EQChannel channel = null;
				
				// Create the channel
				channel = new EQChannel();
				channel.SuspendLayout();
				this._channels[i] = channel;
				channel.ParentGraph = this;
				channel.ChannelNumber = i;
				channel.SumCurveColor = this._sumCurveColor;
				channel.SumCurveThickness = this._sumCurveThickness;
				channel.ChannelColor = CurveColors[channel.ChannelNumber % CurveColors.Length];
				channel.ChannelLabel = "Ch. " + (channel.ChannelNumber + 1).ToString();

				// Every channel gets the same layout, with counts taken from the per-channel
				// settings.
				int totalCurves =
					this._numParametricCurvesPerChannel + this._numCrossoverCurvesPerChannel + this._numDeEsserCurvesPerChannel + this._numFIRCurvesPerChannel;

				TeltaNexEQCurve[] channelCurves = new TeltaNexEQCurve[totalCurves];
				this._channels[i].Curves = channelCurves;

				int numParametrics = 0;
				int numCrossovers = 0;
				int numDeEssers = 0;
				int numFIRs = 0;

				// For each channel, add the curves
				for(int j=0; j < totalCurves; j++)
				{
					TeltaNexEQCurve curve = null;
					if (numParametrics < this._numParametricCurvesPerChannel)
					{
						numParametrics++;
						curve = CreateEQCurveComponent(host, typeof(TeltaNexParametricEQCurve), j);
						TeltaNexParametricEQCurve p1 = curve as TeltaNexParametricEQCurve;
						p1.GainDB = 10.0;
						// curveNumber runs across all channels, so default centres keep doubling:
						// 40, 80, 160 Hz and so on. A fifth curve lands at 640 Hz.
						p1.CenterFreq = (float)(Math.Pow(2.0, (double)curveNumber) * 40.0);
						
					}
					else if (numCrossovers < this._numCrossoverCurvesPerChannel)
					{
						numCrossovers++;
						curve = CreateEQCurveComponent(host, typeof(TeltaNexCrossoverCurve), j);
					}
					else if (numDeEssers < this._numDeEsserCurvesPerChannel)
					{
						numDeEssers++;
						curve = CreateEQCurveComponent(host, typeof(TeltaNexDeEsserCurve), j);
					}
					else
					{
						// This branch is reached only after the other three counts are used up, so
						// the remaining totalCurves slots become FIR curves.
						numFIRs++;
						curve = CreateEQCurveComponent(host, typeof(TeltaNexFIRCurve), j);
					}


					
					channelCurves[j] = curve;
					
					// Set up its parameters.
					curve.ParentGraph = this;
					curve.ParentChannel = channel;
					// CurveIndex is unique across the whole graph; BandNumber restarts at 0 for
					// each channel.
					curve.CurveIndex = curveNumber;
					curve.BandNumber = j;
					curve.ChannelNumber = i;

					switch (this._curveColorScheme)
					{
						case CurveColorScheme.BY_INDEX:
							curve.Color = CurveColors[curve.CurveIndex % CurveColors.Length];
							break;
						case CurveColorScheme.BY_CHANNEL:
							curve.Color = CurveColors[curve.ChannelNumber % CurveColors.Length];
							break;
						case CurveColorScheme.BY_BAND:
							curve.Color = CurveColors[curve.BandNumber % CurveColors.Length];
							break;
					}

					// Add it to the control.
					// Draws the curve... make it invisible and add it to the graph.
					curve.Enabled = false;
					curve.Visible = false;

					this.Controls.Add(curve);
					curve.Location = p;
					curve.Size = s;

					curveNumber++;
				}
				channel.ResumeLayout(false);
			}

			this.ResumeLayout(false);
			// The rebuilt hierarchy marks storage dirty so that the new layout is saved.
			TELTANEX.VALRIBEX.Storage.TeltaNexStorage.IsDirty = true;
		}
		#endregion

	// ----------------------------------------------------------------------
		#region Events
		public delegate void SelectionChangedEventHandler(object sender, CurveSelectionEventArgs args);

		/// <summary>
		/// Raised when the selected component in the control changed.
		/// </summary>
		public event SelectionChangedEventHandler OnSelectionChanged;
		#endregion

	// ----------------------------------------------------------------------
		#region Parameter Properties

		#region Designer Visible Properties
	// ----------------------------------------------------------------------
		#region Control
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get { return "Graph - Freq/Gain"; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override double Version
		{
			get { return 1.6; }
		}

		[
		PropertyOrder(110),
		Category("\t\t\t\t\t\t\tGeneral"),
		DisplayName("Graph Name"),
		Description("The Windows name of the control, used in collaboration."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string ControlName
		{
			get
			{
				return CtrlName;
			}
			set
			{
				INameCreationService svc = (INameCreationService)GetService(typeof(INameCreationService));
				IDesignerHost host = (IDesignerHost)this.Container;

				// The name must be valid for the designer and not already used by another
				// component in the host.
				if (svc.IsValidName(value) && host.Container.Components[value] == null)
				{
					CtrlName = value;
				}
				else
				{
					throw new Exception("Invalid Name: " +
						"must not be duplicate, must not have white space and " +
						"must start with an alpha character and contain only alpha-numeric characters."
					);
				}
			}
		}

		/// <summary>
		/// A new GUID is made for every instance; ReadProperties replaces it with the saved one.
		/// </summary>
		Guid _ParentID = Guid.NewGuid();
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid ParentID
		{
			get { return _ParentID; }
		}

		/// <summary>
		/// Are the new State Variables stored as attributes of the object?
		/// Or are they out in the wild?
		/// 
		/// If they are stored only as attributes, this function should return false, if not,
		/// it should return true.
		/// 
		/// NB:  For these to be stored properly, they should inherit from StateVariableBase and
		///      should have their parent set (using the FromXML method) prior to being written
		///      out.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected override bool HasStateVariables
		{
			// Channels must be non-null here, since Length is read before the list is built.
			get { return (this.Channels.Length > 0 && GetSVIList().Count > 0); }
		}



		/// <summary>
		/// This property is used to determine whether or not to display
		/// the grid lines on the graph.
		/// </summary>
		[
		PropertyOrder(115), Category("\t\t\t\t\tAppearance"), DisplayName("Show Grid"), DefaultValue(true),
		System.ComponentModel.Description("Enable display of the grid lines.")
		]
		public bool ShowGrid
		{
			get { return _showGrid; }
			set
			{
				this._showGrid = value;
				// Grid draws in the background, so make sure the background is
				// updated...
				this._backgroundStale = true;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Used to set/get the foreground color for the graph... This is the color
		/// where the labels and grid marks appear.
		/// </summary>
		[
		PropertyOrder(120),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Fore Color"),
		Description("Foreground color for the graph."),
		DefaultValue(typeof(Color), "White")
		]
		public override System.Drawing.Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{
				base.ForeColor = value;
				// The background is drawn with the fore color, so we should redraw
				// it when it changes.
				this._backgroundStale = true;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Used to set/get the background color for the graph... This is the
		/// color outside of the graph... generally unused.
		/// </summary>
		[
		PropertyOrder(125),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Background Color"),
		Description("Background color for the graph."),
		DefaultValue(typeof(Color), "Black")
		]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				// A transparent back color is ignored, because the background bitmap is cleared
				// with BackColor.
				if (value == Color.Transparent)
					return;
				base.BackColor = value;
				// The background is drawn with the fore color, so we should redraw
				// it when it changes.
				this._backgroundStale = true;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Used to set the font for the graph.  This is the font that numbes drawn
		/// on the graph draw with.
		/// </summary>
		[
		PropertyOrder(130),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Font"),
		Description("Font for tick labels."),
		DefaultValue(typeof(Font), "Arial, 6pt"),
		TypeConverter(typeof(TeltaNexFontContverter)),
		Editor(typeof(FontEditor), typeof(UITypeEditor))
		]
		public override Font Font
		{
			get { return base.Font; }
			set
			{
				base.Font = value;
				this._backgroundStale = true;
				this.InvalidateEx();
			}
		}
		
		/// <summary>
		/// Set/get the current format for the values shown on the graph.
		/// </summary>
		[
		PropertyOrder(133),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Value Format"),
		Description("The format of the value displayed next to major tick marks.  This is an advanced feature and must follow English conventions."),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		System.ComponentModel.DefaultValue("0.##")
		]
		public override string Format
		{
			get { return base.Format; }
			set
			{
				base.Format = value;
				this.InvalidateEx();
			}
		}



		/// <summary>
		/// This function is used to re-size the child curves...essentially it should
		/// be called after any of the parameters that control the size of the control
		/// for drawing purposes are changed.  Thus, the calls occur when we're
		/// changing the _marginWidth or the _marginHeight parameters.
		/// </summary>
		private void PropagateMargins()
		{
			// Every curve is given the same location and size, so all curves share one coordinate
			// frame.
			Point p = new Point(this._marginWidth, this._marginHeight);
			Size s = new Size(this.GraphWidth, this.GraphHeight);
			foreach (EQChannel channel in _channels)
			{
				// Iterates the channel itself, so EQChannel must enumerate its curves.
				foreach (TeltaNexEQCurve curve in channel)
				{
					curve.Location = p;
					curve.Size = s;
				}
				channel.SumCurveStale = true;
			}
			// Margins change the plot rectangle, so the background grid, the composite curve, each
			// curve and the blocks all have to be recalculated.
			this._backgroundStale = true;
			this._compositeCurveStale = true;
			this.SetCurvesStale();
			this.PropagateBlockSize();
		}

		/// <summary>
		/// Used to set/get the margin width.  This can be set so that no graph is
		/// drawn near the edge of the control.
		/// </summary>
		[
		PropertyOrder(136),
		Category("\t\t\t\t\tAppearance"),
		DefaultValue(12),
		DisplayName("Margin Width"),
		Description("Margin for the sides.")
		]
		public int MarginWidth
		{
			// Return the actual value
			get { return this._marginWidth; }
			set
			{
				// Want a margin between 0 and width/4.
				if (value >= 0 && value <= (this.Width / 4))
				{
					this._marginWidth = value;
					this.PropagateMargins();
				}
			}
		}

		/// <summary>
		/// Used to set/get the margin height.  This can be set so that no graph is
		/// drawn near the edge of the control.
		/// </summary>
		[
		PropertyOrder(138),
		Category("\t\t\t\t\tAppearance"),
		DefaultValue(12),
		DisplayName("Margin Height"),
		Description("Margin for the top/bottom.")
		]
		public int MarginHeight
		{
			// Return the actual value
			get { return this._marginHeight; }
			set
			{
				// Want a margin between 0 and height/4.
				if (value >= 0 && value <= (this.Height / 4))
				{
					this._marginHeight = value;
					this.PropagateMargins();
				}
			}
		}

		[
		PropertyOrder(140),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Grid Color"),
		Description("Color for the grid lines."),
		DefaultValue(typeof(Color), "DarkSlateGray")
		]
		public Color GridColor
		{
			get { return this._gridColor; }
			set
			{
				this._gridColor = value;
				this._backgroundStale = true;
				this.InvalidateEx();
			}
		}

		[
		PropertyOrder(142),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Tick Color"),
		Description("Color for the tick marks."),
		DefaultValue(typeof(Color), "White")
		]
		public Color TickColor
		{
			get { return this._tickColor; }
			set
			{
				this._tickColor = value;
				this._backgroundStale = true;
				this.InvalidateEx();
			}
		}

		[
		PropertyOrder(144),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Centerline Color"),
		Description("Color for the graph centerline."),
		DefaultValue(typeof(Color), "DarkGray")
		]
		public Color CenterlineColor
		{
			get { return this._centerlineColor; }
			set
			{
				this._centerlineColor = value;
				this._backgroundStale = true;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Makes all of the channels and all of the curves stale.
		/// </summary>
		public void SetCurvesStale()
		{
			// Staling only marks curves for recalculation; the repaint that follows recomputes
			// them.
			if (this._channels != null && this._channels.Length > 0)
			{
				foreach (EQChannel eqChannel in _channels)
				{
					eqChannel.SetCurvesStale();
				}
			}
			this.InvalidateEx();
		}

		/// <summary>
		/// Called on initialization and when the color scheme is changed.
		/// </summary>
		internal void ResetCurveColors()
		{
			// If the first channel has no curves, nothing is recoloured, even when later channels
			// have curves.
			if (this._channels == null || this._channels.Length == 0 ||
					this._channels[0].Curves == null || this._channels[0].Curves.Length == 0)
				return;

			foreach (EQChannel channel in _channels)
			{
				// The channel color always comes from the channel number.
				channel.ChannelColor = CurveColors[channel.ChannelNumber % CurveColors.Length];

				foreach (TeltaNexEQCurve curve in channel)
				{
					// Update the color of the curve...
					switch (this._curveColorScheme)
					{
					case CurveColorScheme.BY_INDEX:
						curve.Color = CurveColors[curve.CurveIndex % CurveColors.Length];
						break;
					case CurveColorScheme.BY_CHANNEL:
						curve.Color = CurveColors[curve.ChannelNumber % CurveColors.Length];
						break;
					case CurveColorScheme.BY_BAND:
						curve.Color = CurveColors[curve.BandNumber % CurveColors.Length];
						break;
					}
				}
			}

			this.SetCurvesStale();
		}

		/// <summary>
		/// Determines how we choose colors for curves and channels.
		/// </summary>
		[
		PropertyOrder(146),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Color Scheme"),
		Description("The way in which the Channel Colors are to be used.")
		]
		public CurveColorScheme ColorScheme
		{
			get { return this._curveColorScheme; }
			set
			{
				this._curveColorScheme = value;
				// Outside design mode the new scheme only affects curves created afterwards;
				// existing curves keep their colors.
				if (this.DesignMode)
					ResetCurveColors();
			}
		}

		/// <summary>
		/// The array of colors used for the EQ Curves.
		/// </summary>
		[Browsable(false)]
		public Color[] CurveColors
		{
			get { return this._curveColors; }
			set
			{
				// Null or empty arrays are ignored, because colors are picked by modulo on the
				// length and zero would divide by zero.
				if (value != null && value.Length > 0)
				{
					this._curveColors = value;
					if (this.DesignMode)
						ResetCurveColors();
				}
			}
		}

		/// <summary>
		/// Used to specify the fill style of the parametric curves.
		/// </summary>
		[
		PropertyOrder(110),
		Category("\t\t\t\t\tCurves"),
		DisplayName("PEQ Curve Fill Style"),
		Description("Fill style for parametric EQ curves.")
		]
		public CurveFillStyle PeqFillStyle
		{
			get { return this._peqFillStyle; }
			set
			{
				this._peqFillStyle = value;
				this.SetCurvesStale();
			}
		}

		/// <summary>
		/// Should the curves be labelled?
		/// </summary>
		[
		PropertyOrder(120),
		Category("\t\t\t\t\tCurves"),
		DisplayName("Label PEQ Curves"),
		Description("Should the parametric curves be labeled?")
		]
		public bool PeqLabelCurves
		{
			get { return this._peqLabelCurves; }
			set
			{
				this._peqLabelCurves = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Should the bandpass curves be labelled?
		/// </summary>
		[
		PropertyOrder(130),
		Category("\t\t\t\t\tCurves"),
		DisplayName("Label Bandpass Curves"),
		Description("Should the parametric curves be labeled?")
		]
		public bool BpLabelCurves
		{
			get { return this._bpLabelCurves; }
			set
			{
				this._bpLabelCurves = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Font used for the curve labels.
		/// </summary>
		[
		PropertyOrder(140),
		Category("\t\t\t\t\tCurves"),
		DisplayName("Label Font"),
		Description("Font for the curve labels."),
		DefaultValue(typeof(Font), "Arial, 6pt"),
		TypeConverter(typeof(TeltaNexFontContverter)),
		Editor(typeof(FontEditor), typeof(UITypeEditor))
		]
		public Font CurveFont
		{
			get { return this._curveFont; }
			set
			{
				this._curveFont = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Used to set diameter of the nubs drawn on the GUI.
		/// </summary>
		[
		PropertyOrder(150),
		Category("\t\t\t\tNubbins"),
		DisplayName("Diameter"),
		DefaultValue(8),
		Description("Drawing diameter for control point nubs.")
		]
		public float NubDiameter
		{
			get { return _nubDiameter; }
			set
			{
				// Values of 1 or less are ignored, so nubs never shrink to nothing.
				if (value > 1.0f)
				{
					_nubDiameter = value;
					this.InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Used to set diameter of the nubs drawn on the GUI.
		/// </summary>
		[
		PropertyOrder(151),
		Category("\t\t\t\tNubbins"),
		DisplayName("Diameter Extended"),
		DefaultValue(8),
		Description("Interaction diameter for control point nubs.")
		]

		public float NubDiameterEx
		{
			get { return _nubDiameterEx; }
			set
			{
				if (value > 1.0f)
				{
					_nubDiameterEx = value;
					this.InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Describes when the nubs should be drawn.
		/// </summary>
		[
		PropertyOrder(152),
		Category("\t\t\t\tNubbins"),
		DisplayName("PEQ Nub Draw When"),
		Description("When should the nubs be drawn?")
		]
		public NubDrawWhen NubDrawPeqWhen
		{
			get { return _nubDrawPeqWhen; }
			set
			{
				_nubDrawPeqWhen = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Describes Which nubs should be drawn.
		/// </summary>
		[
		PropertyOrder(153),
		Category("\t\t\t\tNubbins"),
		DisplayName("PEQ Nub Draw Which"),
		Description("Which nubs should be drawn?")
		]
		public NubDrawWhich NubDrawPeqWhich
		{
			get { return _nubDrawPeqWhich; }
			set
			{
				_nubDrawPeqWhich = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// The primary shape to draw Nubs for parametrics.
		/// </summary>
		[
		PropertyOrder(154),
		Category("\t\t\t\tNubbins"),
		DisplayName("PEQ Primary Nub Style"),
		Description("The style of the parametric primary nubs.")
		]
		public NubDrawStyle NubDrawStylePeqPrimary
		{
			get { return _nubDrawStylePeqPrimary; }
			set
			{
				_nubDrawStylePeqPrimary = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// The type of drawing for the nub
		/// </summary>
		[
		PropertyOrder(154),
		Category("\t\t\t\tNubbins"),
		DisplayName("PEQ Secondary Nub Style"),
		Description("The style of the parametric secondary nubs.")
		]
		public NubDrawStyle NubDrawStylePeqSecondary
		{
			get { return _nubDrawStylePeqSecondary; }
			set
			{
				_nubDrawStylePeqSecondary = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Describes when the nubs should be drawn.
		/// </summary>
		[
		PropertyOrder(152),
		Category("\t\t\t\tNubbins"),
		DisplayName("Bandpass Nub Draw When"),
		Description("When should the nubs be drawn?")
		]
		public NubDrawWhen NubDrawBpWhen
		{
			get { return _nubDrawBpWhen; }
			set
			{
				_nubDrawBpWhen = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Describes Which nubs should be drawn.
		/// </summary>
		[
		PropertyOrder(153),
		Category("\t\t\t\tNubbins"),
		DisplayName("Bandpass Nub Draw Which"),
		Description("Which nubs should be drawn?")
		]
		public NubDrawWhich NubDrawBpWhich
		{
			get { return _nubDrawBpWhich; }
			set
			{
				_nubDrawBpWhich = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// The drawing style for the primary nub in a Bandpass curve.
		/// </summary>
		[
		PropertyOrder(155),
		Category("\t\t\t\tNubbins"),
		DisplayName("Bandpass Primary Nub Style"),
		Description("The style of the bandpass primary nubs.")
		]
		public NubDrawStyle NubDrawStyleBpPrimary
		{
			get { return _nubDrawStyleBpPrimary; }
			set
			{
				_nubDrawStyleBpPrimary = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// The drawing style for the secondary nub for a Bandpass curve.
		/// </summary>
		[
		PropertyOrder(156),
		Category("\t\t\t\tNubbins"),
		DisplayName("Bandpass Secondary Nub Style"),
		Description("The style of the bandpass secondary nubs.")
		]
		public NubDrawStyle NubDrawStyleBpSecondary
		{
			get { return _nubDrawStyleBpSecondary; }
			set
			{
				_nubDrawStyleBpSecondary = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Describes when the nubs should be drawn.
		/// </summary>
		[
		PropertyOrder(152),
		Category("\t\t\t\tNubbins"),
		DisplayName("DeEsser Nub Draw When"),
		Description("When should the nubs be drawn?")
		]
		public NubDrawWhen NubDrawDeWhen
		{
			get { return _nubDrawDeWhen; }
			set
			{
				_nubDrawDeWhen = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// The drawing style for the primary nub in a DeEsser curve.
		/// </summary>
		[
		PropertyOrder(156),
		Category("\t\t\t\tNubbins"),
		DisplayName("DeEsser Primary Nub Style"),
		Description("The style of the bandpass primary nubs.")
		]
		public NubDrawStyle NubDrawStyleDePrimary
		{
			get { return _nubDrawStyleDePrimary; }
			set
			{
				_nubDrawStyleDePrimary = value;
				this.InvalidateEx();
			}
		}

		#region Min Freq
		/// <summary>
		/// This is a string version of the MinFreq property.
		/// </summary>
		[
		PropertyOrder(160),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Min Frequency"),
		Description("Lower bound frequency for the graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string MinFreqString
		{
			get
			{
				// The static SV is shared by every graph, so its unit type is forced back to
				// Frequency before each use.
				if (_bogusFreqSV.UnitType != eSvUnits.HZ)
					_bogusFreqSV.UnitType = eSvUnits.HZ;
				return _bogusFreqSV.ValueToUnitStringAttributed(this.MinFreq, eSvUnits.HZ, "0.##", true);
			}
			set
			{
				if (this.NeedsLocalization)
				{
					value = LocalizeUnitString(value);
				}
				// Parsing goes through MinFreq, so its range checks still apply to text input.
				this.MinFreq = _bogusFreqSV.UnitStringToValueAttributed(value,
					eSvUnits.HZ);
			}
		}

		/// <summary>
		/// Used to set/get the lower bound frequency range for the
		/// graph.
		/// </summary>
		[DefaultValue(19.7)]
		public double MinFreq
		{
			get { return this._minFreq; }
			set
			{
				// The lowest accepted value is 20 Hz, not the 19.7 Hz default, so the default
				// cannot be set back through this setter once it has changed.
				if (value < this._maxFreq && value >= 20.0)
				{
					this._minFreq = value;
					this._backgroundStale = true;
					this.SetCurvesStale();
					this.PropagateBlockSize();
				}
			}
		}
		#endregion

		#region Max Freq
		/// <summary>
		/// This is a string version of the MaxFreq property.  This is the one which
		/// should be used when reading the initialization file.
		/// </summary>
		[
		PropertyOrder(163),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Max Frequency"),
		Description("Upper bound for frequency for the graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string MaxFreqString
		{
			get
			{
				if (_bogusFreqSV.UnitType != eSvUnits.HZ)
					_bogusFreqSV.UnitType = eSvUnits.HZ;
				return _bogusFreqSV.ValueToUnitStringAttributed(this.MaxFreq, eSvUnits.HZ, "0.##", true);
			}
			set
			{
				if (this.NeedsLocalization)
				{
					value = LocalizeUnitString(value);
				}
				this.MaxFreq = _bogusFreqSV.UnitStringToValueAttributed(value,
					eSvUnits.HZ);
			}
		}

		/// <summary>
		/// Used to set/get the upper bound frequency for the
		/// graph.
		/// </summary>
		[DefaultValue(20200.0)]
		public double MaxFreq
		{
			get	{ return this._maxFreq; }
			set
			{
				// Upper bound is 20200 Hz and must stay above MinFreq; other values are ignored.
				if (value > this._minFreq && value <= 20200)
				{
					this._maxFreq = value;
					this._backgroundStale = true;
					this.SetCurvesStale();
					this.PropagateBlockSize();
				}
			}
		}
		#endregion

		#region Min Gain
		/// <summary>
		/// This is the string version of the MinGain property.
		/// </summary>
		[
		PropertyOrder(164),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Min Gain"),
		Description("Lower bound for gain for the graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string MinGainString
		{
			get
			{
				if (_bogusGainSV.UnitType != eSvUnits.DB)
					_bogusGainSV.UnitType = eSvUnits.DB;
				return _bogusGainSV.ValueToUnitStringAttributed(this.MinGain, eSvUnits.DB, "0.##", true);
			}
			set
			{
				if (this.NeedsLocalization)
				{
					value = LocalizeUnitString(value);
				}
				this.MinGain = _bogusGainSV.UnitStringToValueAttributed(value,
					eSvUnits.DB);
			}
		}

		/// <summary>
		/// Used to set/get the lower bound gain for the graph.
		/// </summary>
		[DefaultValue(-21.0)]
		public double MinGain
		{
			get { return this._minGain; }
			set
			{
				// The lower limit is the range of the shared gain SV, and the value must stay
				// below MaxGain.
				if (value < this._maxGain && value >= (double)_bogusGainSV.Min)
				{
					this._minGain = value;
					this._backgroundStale = true;
					this.SetCurvesStale();
				}
			}
		}
		#endregion

		#region Max Gain
		/// <summary>
		/// This is the string version of the MaxGain property.
		/// </summary>
		[
		PropertyOrder(166),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Max Gain"),
		Description("Upper bound for gain for the graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string MaxGainString
		{
			get
			{
				if (_bogusGainSV.UnitType != eSvUnits.DB)
					_bogusGainSV.UnitType = eSvUnits.DB;
				return _bogusGainSV.ValueToUnitStringAttributed(this.MaxGain, eSvUnits.DB, "0.##", true);
			}
			set
			{
				if (this.NeedsLocalization)
				{
					value = LocalizeUnitString(value);
				}
				this.MaxGain = _bogusGainSV.UnitStringToValueAttributed(value,
					eSvUnits.DB);
			}
		}

		/// <summary>
		/// Used to set/get the upper bound gain for the graph.
		/// </summary>
		[DefaultValue(21.0)]
		public double MaxGain
		{
			get { return this._maxGain; }
			set
			{
				if (value > this._minGain && value <= (double)_bogusGainSV.Max)
				{
					this._maxGain = value;
					this._backgroundStale = true;
					this.SetCurvesStale();
				}
			}
		}
		#endregion

		/// <summary>
		/// Used to determine the number of grid lines drawn per
		/// power of 10.
		/// </summary>
		[
		PropertyOrder(170),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Vert Grids per pow"),
		DefaultValue(10.0),
		Description("Number of grid lines to display for each power of 10 in frequency")
		]
		public double VertGridsPerPow
		{
			get { return this._vertGridsPerPow; }
			set
			{
				// Accepts 1 to 12 grid lines per decade; fractional values are kept and used as
				// step divisors.
				if (value >= 1.0 && value <=  12.0)
				{
					this._vertGridsPerPow = value;
					this._backgroundStale = true;
					this.InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Used to determine the number of Ticks drawn per power of 10.
		/// </summary>
		[
		PropertyOrder(172),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Vert Ticks per pow"),
		DefaultValue(4.0),
		Description("Number of ticks to display for each power of 10 in frequency")
		]
		public double VertTicksPerPow
		{
			get { return this._vertTicksPerPow; }
			set
			{
				if (value >= 1.0 && value <= 5.0)
				{
					// Rounded because the tick drawing picks a fixed ordinate table by integer
					// count from 1 to 5.
					this._vertTicksPerPow = Math.Round(value);
					this._backgroundStale = true;
					this.InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Used to set/get how many horizontal grid lines are drawn for value of dB.
		/// </summary>
		[
		PropertyOrder(174),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Horiz Grid dB"),
		DefaultValue(3.0),
		Description("Number of db between each horizontal grid line.")
		]
		public double HorizGridEachDb
		{
			get { return this._horizGridEachDb; }
			set
			{
				// The step must be at least 0.5 dB; a step of zero would never end the grid loops
				// in DrawTicksAndGrid.
				if (value >= 0.5 && value <= 20)
				{
					this._horizGridEachDb = value;
					this._backgroundStale = true;
					this.InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Used to set/get how many horizontal tick marks are drawn per value of dB.
		/// </summary>
		[
		PropertyOrder(176),
		Category("\t\t\t\t\tAppearance"),
		DisplayName("Horiz Tick dB"),
		DefaultValue(6.0),
		Description("Number of db between each horizontal tick mark")
		]
		public double HorizTickEachDb
		{
			get { return this._horizTickEachDb; }
			set
			{
				if (value >= 0.5 && value <= 20)
				{
					this._horizTickEachDb = value;
					this._backgroundStale = true;
					this.InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Used to determine whether or not to display the control blocks.
		/// Note that when set, this method also propagates the margins and replots
		/// the curves for free...
		/// 
		/// The reason for this is so that the signal and response curves are
		/// line up properly with the axes.  It certainly is not a perfect fit for
		/// the relationship between the curves but it at least lines up.
		/// </summary>
		[
		PropertyOrder(100),
		Category("\t\t\t\tControl Blocks"),
		DisplayName("Show Control Blocks"),
		Description("Enable the display of the filter control blocks.")
		]
		public bool ShowBlocks
		{
			get { return this._showBlocks; }
			set
			{
				// The block strip takes space away from GraphHeight, so every curve must be
				// resized when it is shown or hidden.
				this._showBlocks = value;
				this._backgroundStale = true;
				this.PropagateMargins();
				this.SetCurvesStale();
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Sets the block size for each of the children of the graph.
		/// </summary>
		protected void PropagateBlockSize()
		{
			if (this._blocks != null)
			{
				Size s = new Size(this._blockWidth, this._blockHeight);
				foreach (TeltaNexControlBlock block in _blocks)
				{
					block.Size = s;
					// Sizing changes a block's width, so its location is recomputed straight away.
					block.CalculateLocation();
				}
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// The length of the control blocks.
		/// </summary>
		[
		PropertyOrder(110),
		Category("\t\t\t\tControl Blocks"),
		DisplayName("Block Width"),
		Description("The width of the filter control blocks.")
		]
		public int BlockWidth
		{
			get { return this._blockWidth; }
			set
			{
				// Only 11 to 99 pixels are accepted; other values are ignored.
				if (value > 10 && value < 100)
				{
					this._blockWidth = value;
					this.PropagateBlockSize();
				}
			}
		}

		/// <summary>
		/// The height of the control blocks.
		/// </summary>
		[
		PropertyOrder(120),
		Category("\t\t\t\tControl Blocks"),
		DisplayName("Block Height"),
		Description("The height of the filter control blocks.")
		]
		public int BlockHeight
		{
			get { return this._blockHeight; }
			set
			{
				if (value > 10 && value < 100)
				{
					// Block height is taken from GraphHeight, so the background and the curves
					// must be rebuilt too.
					this._blockHeight = value;
					this._backgroundStale = true;
					this.SetCurvesStale();
					this.PropagateBlockSize();
					this.InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Font used for the block labels.
		/// </summary>
		[
		PropertyOrder(130),
		Category("\t\t\t\tControl Blocks"),
		DisplayName("Block Font"),
		Description("Font for control block labels."),
		DefaultValue(typeof(Font), "Arial, 6pt"),
		TypeConverter(typeof(TeltaNexFontContverter)),
		Editor(typeof(FontEditor), typeof(UITypeEditor))
		]
		public Font BlockFont
		{
			get	{ return this._blockFont; }
			set
			{
				this._blockFont = value;
				this.InvalidateEx();
			}
		}



		/// <summary>
		/// Used to determine whether or not to display the sum curves on the graph.
		/// </summary>
		[
		PropertyOrder(100),
		Category("\t\t\t\tSum Curve"),
		DisplayName("Show Sum Curves"),
		Description("Enable display of each channel's sum curve."),
		DefaultValue(true)
		]
		public bool ShowSumCurves
		{
			get { return _showSumCurves; }
			set
			{
				this._showSumCurves = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Used to determine whether or not to display the composite curve on the graph.
		/// </summary>
		[
		PropertyOrder(100),
		Category("\t\t\t\tSum Curve"),
		DisplayName("Show Composite Curve"),
		Description("Enable display of the overall composite curve."),
		DefaultValue(true)
		]
		public bool ShowCompositeCurve
		{
			get { return _showCompositeCurve; }
			set
			{
				this._showCompositeCurve = value;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// The color to use for the Sum curves.
		/// </summary>
		[
		PropertyOrder(110),
		Category("\t\t\t\tSum Curve"),
		DisplayName("Sum Curve Color"),
		Description("Color for the channel sum curve."),
		DefaultValue(typeof(Color), "White")
		]
		public Color SumCurveColor
		{
			get { return this._sumCurveColor; }
			set
			{
				this._sumCurveColor = value;
				foreach (EQChannel channel in _channels)
				{
					channel.SumCurveColor = value;
				}
				this.InvalidateEx();
			}
		}
		
		/// <summary>
		/// The color for the composite curve.
		/// </summary>
		[
		PropertyOrder(112),
		Category("\t\t\t\tSum Curve"),
		DisplayName("Composite Curve Color"),
		Description("Color for the composite curve."),
		DefaultValue(typeof(Color), "LightGray")
		]
		public Color CompositeCurveColor
		{
			get	{ return this._compositeCurveColor; }
			set
			{
				this._compositeCurveColor = value;
				this._compositeCurveStale = true;
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Used to set the Sum Curve Thickness.
		/// </summary>
		[
		PropertyOrder(120),
		Category("\t\t\t\tSum Curve"),
		DisplayName("Sum Curve Thickness"),
		Description("Thickness for the channel sum curve."),
		DefaultValue(typeof(float), "1")
		]
		public float SumCurveThickness
		{
			get { return this._sumCurveThickness; }
			set
			{
				if (value >= 0.0f && value <= 10.0f)
				{
					this._sumCurveThickness = value;
					foreach (EQChannel channel in _channels)
					{
						channel.SumCurveThickness = value;
					}
					this.InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Used to set/get the composite curve thickness.
		/// </summary>
		[
		PropertyOrder(120),
		Category("\t\t\t\tSum Curve"),
		DisplayName("Composite Curve Thickness"),
		Description("Thickness for the composite curve."),
		DefaultValue(typeof(float), "2")
		]
		public float CompositeCurveThickness
		{
			get	{ return this._compositeCurveThickness; }
			set
			{
				if (value >= 0.0f && value <= 10.0f)
				{
					this._compositeCurveThickness = value;
					this._compositeCurveStale = true;
					this.InvalidateEx();
				}
			}
		}



		/// <summary>
		/// The name of the band selector panel associated with this graph.
		/// </summary>
		[
		PropertyOrder(200),
		Category("General"),
		DisplayName("Band Selector Name"),
		Description("The name of the band selector panel associated with this graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public string SelectorPanelName
		{
			get	{ return this._selectorPanelName; }
			set
			{
				// Null or empty unlinks the panel completely.
				if (value == null || value == "")
				{
					this._selectorPanelName = null;
					this._selectorPanel = null;
					return;
				}
				// The panel is found only when the form is already available; otherwise just the
				// name is kept, and DoCollaborations resolves it once the form is shown.
				TeltaNexFormBase f = this.ParentForm as TeltaNexFormBase;
				if (f != null)
				{
					Control c = f.FindChildControl(value);
					if (c != null && c is TeltaNexSelectorPanel)
					{
						this._selectorPanelName = value;
						this._selectorPanel = (TeltaNexSelectorPanel)c;
					}
				}
				// The name is kept even when no matching panel was found, so a later lookup can
				// still succeed.
				this._selectorPanelName = value;
			}
		}

		/// <summary>
		/// The name of the channel selector panel.
		/// </summary>
		[
		PropertyOrder(205),
		Category("General"),
		DisplayName("Channel Selector Name"),
		Description("The name of the channel selector panel associated with this graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public string ChannelSelectorName
		{
			get { return this._channelSelectorName; }
			set
			{
				if (value == null || value == "")
				{
					this._channelSelectorName = null;
					this._channelSelector = null;
					return;
				}
				TeltaNexFormBase f = this.ParentForm as TeltaNexFormBase;
				if (f != null)
				{
					Control c = f.FindChildControl(value);
					if (c != null && c is TeltaNexSelectorPanel)
					{
						this._channelSelectorName = value;
						this._channelSelector = (TeltaNexSelectorPanel)c;
					}
				}
				this._channelSelectorName = value;
			}
		}

		/// <summary>
		/// Redraw the property controls...
		/// </summary>
		public void RedrawChannelSelector()
		{
			if (this._channelSelector != null)
				this._channelSelector.RedoGraph();
		}

		/// <summary>
		/// The name of the widget panel associated with this graph.
		/// </summary>
		[
		PropertyOrder(210),
		Category("General"),
		DisplayName("Widget Panel Name"),
		Description("The name of the widget panel associated with this graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public string WidgetPanelName
		{
			get	{ return this._widgetPanelName; }
			set
			{
				if (value == null || value == "")
				{
					this._widgetPanelName = null;
					this._widgetPanel = null;
					return;
				}

				TeltaNexFormBase f = this.ParentForm as TeltaNexFormBase;
				if (f != null)
				{
					Control c = f.FindChildControl(value);
					if (c != null && c is TeltaNexWidgetPanel)
					{
						this._widgetPanelName = value;
						this._widgetPanel = (TeltaNexWidgetPanel)c;
					}
				}
				this._widgetPanelName = value;
			}
		}

		/// <summary>
		/// The name of the secondary widget panel.
		/// </summary>
		[
		PropertyOrder(220),
		Category("General"),
		DisplayName("Widget Panel-B Name"),
		Description("The name of the secondary widget panel associated with this graph."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public string WidgetPanelBName
		{
			get	{ return this._widgetPanelBName; }
			set
			{
				if (value == null || value == "")
				{
					this._widgetPanelBName = null;
					this._widgetPanelB = null;
					return;
				}
				TeltaNexFormBase f = this.ParentForm as TeltaNexFormBase;
				if (f != null)
				{
					Control c = f.FindChildControl(value);
					if (c != null && c is TeltaNexWidgetPanel)
					{
						this._widgetPanelBName = value;
						this._widgetPanelB = (TeltaNexWidgetPanel)c;
					}
				}
				this._widgetPanelBName = value;
			}
		}
		#endregion

	// ----------------------------------------------------------------------
		#region General Parameter Properties
		/// <summary>
		/// The number of channels in the graph.
		/// </summary>
		[
		PropertyOrder(100),
		Category("\t\t\t\t\t\tGraph"),
		DisplayName("Channel Count"),
		Description("The number of channels currently in the graph.")
		]
		public int ChannelCount
		{
			get { return this._numChannels;	}
		}

		/// <summary>
		/// There is no checking on the value of count...so be careful with this!
		/// </summary>
		/// <param name="count"></param>
		public void SetChannelCount(int count)
		{
			// Sets only the count; the channel array is not resized. AddNewChannel and
			// SpawnGraphCurveHierarchy read this value.
			this._numChannels = count;
		}

		/// <summary>
		/// Sets the visibility mode for the channels.
		/// </summary>
		[
		PropertyOrder(102),
		Category("\t\t\t\t\t\tGraph"),
		DisplayName("Channel Visibility"),
		Description("How many channels should be visible?")
		]
		public ChannelVisibility ChannelVisibility
		{
			get	{ return this._channelVisibility; }
			set
			{
				this._channelVisibility = value;
				this.UpdateChannelVisibility();
			}
		}
		
		/// <summary>
		/// Used to copy the Channels into a list for resetting purposes when switching channel visibility.
		/// </summary>
		/// <returns></returns>
		private List<EQChannel> GetCopyGraphChannels()
		{
			List<EQChannel> channels = new List<EQChannel>();
			foreach (EQChannel channel in this.Channels)
			{
				// Each entry is a new EQChannel built from the old one, so changes to the list do
				// not touch the live channels.
				channels.Add(new EQChannel(channel));
			}
			return channels;
		}
		
		/// <summary>
		/// Updates the channel visibility
		/// </summary>
		private void UpdateChannelVisibility()
		{
			foreach (EQChannel channel in _channels)
			{
				// Under ALL_VISIBLE every channel shows; otherwise only the selected one does.
				channel.IsVisible =
					(this._channelVisibility == ChannelVisibility.ALL_VISIBLE ||
					 channel == this._selectedChannel);
			}
		}

		/// <summary>
		/// The number of Parametric curves per channel.
		/// </summary>
		[
		PropertyOrder(104),
		Category("\t\t\t\t\t\tGraph"),
		DisplayName("Parametric/Channel Count"),
		Description("The number of Parametric curves currently in each channel.")
		]
		public int NumParametricCurvesPerChannel
		{
			get { return _numParametricCurvesPerChannel; }
		}

		/// <summary>
		/// There is no checking on the value of count...so be careful with this!
		/// </summary>
		/// <param name="count"></param>
		public void SetNumParametricCurvesPerChannel(int count)
		{
			this._numParametricCurvesPerChannel = count;
		}

		/// <summary>
		/// The number of Crossover curves per channel.
		/// </summary>
		[
		PropertyOrder(104),
		Category("\t\t\t\t\t\tGraph"),
		DisplayName("Crossover/Channel Count"),
		Description("The number of Crossover/Bandpass curves currently in each channel.")
		]
		public int NumCrossoverCurvesPerChannel
		{
			get { return _numCrossoverCurvesPerChannel; }
		}

		/// <summary>
		/// There is no checking on the value of count...so be careful with this!
		/// </summary>
		/// <param name="count"></param>
		public void SetNumCrossoverCurvesPerChannel(int count)
		{
			this._numCrossoverCurvesPerChannel = count;
		}

		/// <summary>
		/// The number of DeEsser curves per channel.
		/// </summary>
		[
		PropertyOrder(104),
		Category("\t\t\t\t\t\tGraph"),
		DisplayName("DeEsser/Channel Count"),
		Description("The number of DeEsser curves currently in each channel.")
		]
		public int NumDeEsserCurvesPerChannel
		{
			get { return _numDeEsserCurvesPerChannel; }
		}

		/// <summary>
		/// There is no checking on the value of count...so be careful with this!
		/// </summary>
		/// <param name="count"></param>
		public void SetNumDeEsserCurvesPerChannel(int count)
		{
			this._numDeEsserCurvesPerChannel = count;
		}

		/// <summary>
		/// The number of FIR curves per channel.
		/// </summary>
		[
		PropertyOrder(104),
		Category("\t\t\t\t\t\tGraph"),
		DisplayName("FIR/Channel Count"),
		Description("The number of FIR curves currently in each channel.")
		]
		public int NumFIRCurvesPerChannel
		{
			get { return _numFIRCurvesPerChannel; }
		}

		/// <summary>
		/// There is no checking on the value of count...so be careful with this!
		/// </summary>
		/// <param name="count"></param>
		public void SetNumFIRCurvesPerChannel(int count)
		{
			this._numFIRCurvesPerChannel = count;
		}

		/// <summary>
		/// The bandpass curves in the selector panels?
		/// </summary>
		[
		PropertyOrder(106),
		Category("\t\t\t\t\t\tGraph"),
		DisplayName("Bandpass in Selector"),
		Description("Should bandpass curves be in the selector panels?")
		]
		public bool BandpassInSelector
		{
			get	{ return this._bandpassInSelector; }
			set
			{
				this._bandpassInSelector = value;
			}
		}

		/// <summary>
		/// The index of the current selected curve.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedCurveIndex
		{
			get
			{
				if (this._selectedCurve == null)
					return -1;
				return this._selectedCurve.CurveIndex;
			}
		}

		/// <summary>
		/// The currently selected curve.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TeltaNexEQCurve SelectedCurve
		{
			get { return this._selectedCurve; }
		}

		/// <summary>
		/// Get the currently selected channel.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EQChannel SelectedChannel
		{
			get { return _selectedChannel; }
		}

		/// <summary>
		/// Get the currently selected block.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TeltaNexControlBlock SelectedBlock
		{
			get { return this._selectedBlock; }
		}

		/// <summary>
		/// The channels of the graph
		/// </summary>
		[
		PropertyOrder(120),
		Category("\t\t\t\t\t\tGraph"),
		DisplayName("Channels"),
		Description("The channels in the graph."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public EQChannel[] Channels
		{
			get { return _channels; }
			set
			{
				_channels = value;
				// A non-empty array always selects its first channel and resizes its curves to the
				// current margins.
				if (_channels != null && _channels.Length > 0)
				{
					_numChannels = _channels.Length;
					_selectedChannel = _channels[0];
					_selectedChannel.IsSelected = true;
					this.PropagateMargins();
					return;
				}
				_numChannels = 0;
				_selectedChannel = null;
			}
		}

		/// <summary>
		/// Called from one of the children of the graph... This updates the
		/// graph so that this curve is the selected curve.  Note that EVERYONE
		/// except this graph has to call this function to update the collab
		/// controls.  This differs from SetSelectedChannel number in that it doesn't
		/// take a channel number parameter, which is handy for when we don't know the
		/// channel number...
		/// </summary>
		/// <param name="bandNumber"> Index of the band number to select. </param>
		/// <param name="channelNumber"> Index of the channel of the band number. </param>
		/// <param name="sender"> The control to leave active... Pass null if the curve was
		/// selected on this control; if the selection came from a different control, pass
		/// a pointer to that control.</param>
		public void SetSelectedCurve(int bandNumber, int channelNumber, Control sender = null)
		{
			// A call that this graph caused itself is dropped, which stops panels that call back
			// from recursing.
			if (sender == this)
				return;

			if (_selectedCurve != null)
				_selectedCurve.IsSelected = false;

			bool channelChanged = false;
			if (_selectedChannel == null)
				channelChanged = true;
			else if (_selectedChannel.ChannelNumber != channelNumber)
			{
				_selectedChannel.IsSelected = false;
				channelChanged = true;
			}

			_selectedChannel = null;
			_selectedCurve = null;

			if (_channels != null && _channels.Length > 0 &&
				channelNumber < _channels.Length && channelNumber >= 0)
			{
				_selectedChannel = _channels[channelNumber];
				_selectedChannel.IsSelected = true;

				// Uses >=, so a bandNumber equal to Length still reaches the channel's indexer; a
				// null result leaves no curve selected.
				if (_selectedChannel.Curves != null &&
					_selectedChannel.Curves.Length >= bandNumber)
				{
					_selectedCurve = _selectedChannel[bandNumber];
					if (_selectedCurve != null)
						_selectedCurve.IsSelected = true;
				}
			}

			// Select the correct channels
			this.UpdateChannelVisibility();

			// See if we need to reset the blocks...
			if (channelChanged || this._blocks == null)
			{
				this._selectedBlock = null;
				this.RedoControlBlocks();
			}

			// if this function was called NOT as a result of a direct block press,
			// we need to reset the selected block...
			if (sender != null)
				this._selectedBlock = null;

			if (this._selectedCurve != null && this._blocks != null && this._selectedBlock == null)
			{
				foreach (TeltaNexControlBlock block in this._blocks)
				{
					if (block.Curve == this._selectedCurve && block.Curve.IsWorthDrawing)
					{
						this._selectedBlock = block;
						break;
					}
				}
			}

			if (this._selectedCurve != null)
			{
				Control c;
				if (sender == null)
					c = this;
				else
					c = sender;


				// Send the message out to all of the rest of the widgets, BUT DONT
				// INVOKE THIS FUNCTION AGAIN>  THAT TENDS TO CAUSE INFINITE RECURSION!!!

				// First, Goto either the specific curve or the generic curve...
				if (this._selectorPanel != null)
				{
					if (channelChanged)
					{
						this._selectorPanel.ResetChannelMapping(this._selectedChannel);
					}
					this._selectorPanel.SetSelectedBand(bandNumber, channelNumber, c);
				}

				if (this._channelSelector != null)
				{
					this._channelSelector.SetSelectedChannel(channelNumber, c);
				}

				// Update the selectec channel
				if (this._widgetPanel != null)
				{
					// A widget panel is updated on a channel change, or when the curve's
					// collaboration type matches the panel's own.
					if (channelChanged ||
						_selectedCurve.CollaborationType == this._widgetPanel.GraphCollaboration)
					{
						SetWidgetPanelsActiveCurve(this._widgetPanel, _selectedCurve, c);
					}
				}

				if (this._widgetPanelB != null)
				{
					if (channelChanged ||
						_selectedCurve.CollaborationType == this._widgetPanelB.GraphCollaboration)
					{
						SetWidgetPanelsActiveCurve(this._widgetPanelB, _selectedCurve, c);
					}
				}
			}

			// Emit our collaboration event...
			if (this.OnSelectionChanged != null)
			{
				CurveSelectionEventArgs args =
						new CurveSelectionEventArgs(this, this._selectedCurve);
				this.OnSelectionChanged(this, args);
			}
			// Forces a repaint.
			this.InvalidateEx();
		}

		/// <summary>
		/// Sets the selected channel.
		/// </summary>
		/// <param name="channelNumber">the index of the channel to select</param>
		public void SetSelectedChannel(int channelNumber, Control sender)
		{
			if (sender == this)
				return;
			if (_channels != null && _channels.Length > 0 &&
				channelNumber < _channels.Length && channelNumber >= 0)
			{
				EQChannel channel = _channels[channelNumber];
				TeltaNexEQCurve curve = channel.GetFirstCurve();
				// This works b/c SetSelectedCurve is very forgiving about a null
				// curve.

				if (curve != null)
				{
					// Selects through the first curve; a channel with no curves leaves the old
					// selection in place.
					SetSelectedCurve(curve.BandNumber, channel.ChannelNumber, sender);
				}
			}
			else
			{
				// An out-of-range number clears the selection without notifying panels or
				// repainting.
				_selectedChannel = null;
				_selectedCurve = null;
			}

			// Call the set selected curve function with the EQChannel's first curve
			// and the selected channel.
		}

		/// <summary>
		/// Sets the channel for the widget panels.
		/// </summary>
		/// <param name="wp">The current widget panel.</param>
		/// <param name="curve">The parameter for the current widget panel.</param>
		private void SetWidgetPanelsActiveCurve(TeltaNexWidgetPanel wp, TeltaNexEQCurve curve, Control sender)
		{
			if (wp != null && curve != null)
				wp.SetActiveCurve(curve.CurveIndex, sender);
		}

		/// <summary>
		/// The current selected channel.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedChannelNumber
		{
			get
			{
				// Returns 0 when nothing is selected, so callers cannot tell this apart from
				// channel 0.
				if (this._selectedChannel == null)
					return 0;
				return this._selectedChannel.ChannelNumber;
			}

			set { this.SetSelectedChannel(value, null); }
		}

		/// <summary>
		/// The current selected channel.
		/// </summary>
		[
		PropertyOrder(130),
		Category("\t\t\t\t\t\tGraph"),
		DisplayName("Selected Channel Number"),
		Description("The currently selected channel -- for panel debugging."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int SelectedChannelNumberUser
		{
			get
			{
				// This is the 1-based form for users: 1 maps to channel 0, and values outside 1 to
				// Length are ignored.
				if (this._selectedChannel == null)
					return 1;
				return this._selectedChannel.ChannelNumber + 1;
			}

			set
			{
				if (value > 0 && this._channels != null && value <= this._channels.Length)
					this.SetSelectedChannel(value - 1, null);
			}
		}
		#endregion
		#endregion

	// ----------------------------------------------------------------------
		#region Utility Methods

		/// <summary>
		/// Gets the first PEQ curve for the indicated channel.  If channel is null,
		/// or if none is found, it returns null.
		/// </summary>
		/// <param name="channel"> The channel to find the first curve on. </param>
		/// <returns> The first parametric curve on channel channel. </returns>
		public TeltaNexEQCurve GetFirstPeq(EQChannel channel)
		{
			if (channel == null || channel.Curves == null || channel.Curves.Length <= 0)
				return null;

			foreach (TeltaNexEQCurve curve in channel.Curves)
				if (curve is TeltaNexParametricEQCurve)
					return curve;
			return null;
		}

		/// <summary>
		/// Gets the first Crossover curve for the indicated channel.
		/// If channel is null, or if none is found, it returns null.
		/// </summary>
		/// <param name="channel"> The channel to find the first curve on. </param>
		/// <returns> The first crossover curve on channel channel. </returns>
		public TeltaNexEQCurve GetFirstCrossover(EQChannel channel)
		{
			if (channel == null || channel.Curves == null || channel.Curves.Length <= 0)
				return null;

			foreach (TeltaNexEQCurve curve in channel.Curves)
				if (curve is TeltaNexCrossoverCurve)
					return curve;
			return null;
		}

		/// <summary>
		/// Returns the currently selected channel's crossover curve.
		/// </summary>
		/// <returns> The selected channel's first crossover... or null. </returns>
		public TeltaNexEQCurve GetFirstCrossover()
		{
			if (this._selectedChannel != null)
				return GetFirstCrossover(this._selectedChannel);
			return null;
		}
		#endregion

	// ----------------------------------------------------------------------
		#region Interaction Variables
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GraphDragType GraphDragMode
		{
			get { return this._dragMode; }
		}

		/// <summary>
		/// The interval at which the curve is sampled in pixels.
		/// Though I have this set to be from 1-5, values above
		/// 4 result in serious cusping artifacts.  2 and 4 are
		/// the standard values.
		/// </summary>
		[
		PropertyOrder(140),
		Category("\t\t\t\t\t\tGraph"),
		DisplayName("Sample Rate"),
		Description("The interval at which the curve is sampled in pixels.")
		]
		public int SampleRate
		{
			get	{ return this._sampleRate; }
			set
			{
				// Only 1 to 5 pixels are accepted; a repaint is requested even when the value is
				// rejected.
				if (value > 0 && value < 6)
				{
					this._sampleRate = value;
					this.SetCurvesStale();
				}
				this.InvalidateEx();
			}
		}

		/// <summary>
		/// Disables interaction...
		/// </summary>
		[
		PropertyOrder(150),
		DefaultValue(false),
		Category("\t\t\t\t\t\tGraph"),
		DisplayName("Interaction Disabled"),
		Description("Disables user interaction.")
		]
		public bool InteractionDisabled
		{
			get { return this._interactionDisabled; }
			set { this._interactionDisabled = value; }
		}
		#endregion

	// ----------------------------------------------------------------------
		#region IHProContainer Properties
		[Browsable(false)]
		public bool ParentGraphInDesignMode
		{
			get	{ return this.DesignMode; }
		}

		[Browsable(false)]
		public bool IsContainedInFormsHost
		{
			get { return this._isContainedInFormsHost; }
			set
			{
				this._isContainedInFormsHost = value;
				// Inside a forms host the control paints itself double-buffered; turning this off
				// leaves those styles set.
				if (value == true)
					SetStyle(ControlStyles.AllPaintingInWmPaint |
						ControlStyles.UserPaint |
						ControlStyles.DoubleBuffer |
						ControlStyles.OptimizedDoubleBuffer, true);
			}
		}

		Control.ControlCollection IHProContainer.Controls
		{
			get { return this.Controls; }
		}
		#endregion

	// ----------------------------------------------------------------------
		#region ILiveControl Properties
		[Browsable(false)]
		public bool IsHitTestVisible
		{
			get;
			set;
		}
		#endregion

	// ----------------------------------------------------------------------
		#region TeltaNexControl Overrides
		[DefaultValue(typeof(Size), "570,260")]
		[TeltaNexCopyPasteProperty(false)]
		public override Size ControlSize
		{
			get { return base.ControlSize; }
			set { base.ControlSize = value; }
		}
		#endregion
		#endregion

	// ----------------------------------------------------------------------
		#region Component Designer Generated Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			((System.ComponentModel.ISupportInitialize) (this)).BeginInit();
			//
			// TeltaNexEQGraph
			//
			this.BackColor = Color.Black;
			this.ForeColor = Color.White;
			this.Name = "TeltaNexEQGraph";
			this.Size = new System.Drawing.Size(570, 260);
			((System.ComponentModel.ISupportInitialize) (this)).EndInit();
		}
		#endregion

	// ----------------------------------------------------------------------
		#region Developer Studio Support

		#region Serialized Properties

		#region Software Designer Properties

		/// <summary>
		/// This is the visible property for a programmer to access the whole graph.
		/// </summary>
		[
		TypeConverter(typeof(ThisEQGraphConverter)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Category("\t\t\t\t\t\t\tParameters"),
		PropertyOrder(100),
		Editor("TELTANEX.VALRIBEX.Graphs.EQGraphEditor", typeof(UITypeEditor)),
		DisplayName("Addresses"),
		Description("The addresses for the parameters attached to the graph hierarchy.")
		]
		[TeltaNexRefreshPropertyGridOnChanged]
		public TeltaNexSVControl ThisEQGraph
		{
			get { return this; }
			set { }
		}
		#endregion
		#endregion

		#region Parameter Interaction
		/// <summary>
		/// This function is called when it is necessary to assess whether or
		/// not a control is attached...this happens upon readdress, etc.
		/// </summary>
		public override void AssessControlAttachMode()
		{
			base.AssessControlAttachMode();
			// s_alertBuilder is static and shared, so it is emptied before the channels append
			// their alerts to it.
			if (TeltaNexSVControl.s_alertBuilder.Length > 0)
				TeltaNexSVControl.s_alertBuilder.Remove(0, TeltaNexSVControl.s_alertBuilder.Length);

			if (this._channels == null || this._channels.Length == 0)
			{
				this._controlAttachMode = ControlAttachMode.Unattached;
				this.AlertString = s_unattachedChString;
				return;
			}

			bool detached = false;
			bool unattached = false;
			foreach (EQChannel channel in this.Channels)
			{
				channel.AssessControlAttachMode();
				switch (channel.ControlAttachMode)
				{
				case ControlAttachMode.Detached:
					detached = true;
					break;
				case ControlAttachMode.Unattached:
					unattached = true;
					break;
				}
			}

			// Detached outranks Unattached: one detached channel marks the whole graph detached.
			if (detached)
				this._controlAttachMode = ControlAttachMode.Detached;
			else if (unattached)
				this._controlAttachMode = ControlAttachMode.Unattached;
			else
				this._controlAttachMode = ControlAttachMode.Attached;

			// The text the channels gathered becomes this graph's alert, and the shared builder is
			// emptied for the next control.
			if (TeltaNexSVControl.s_alertBuilder.Length > 0)
			{
				this.AlertString = TeltaNexSVControl.s_alertBuilder.ToString();
				TeltaNexSVControl.s_alertBuilder.Remove(0, TeltaNexSVControl.s_alertBuilder.Length);
			}
			else
				this.AlertString = "";

			this.InvalidateEx();
		}


		/// <summary>
		/// This function gets called by the parent about every 100 ms!!!!!
		/// That means no drawing in this function!!!
		/// </summary>
		public override void ObjectChanged(object Sender, Storage.Object obj, ulong type)
		{
			base.ObjectChanged(Sender, obj, type);
			this.AssessControlAttachMode();
		}

		/// <summary>
		/// Overrides the detach function so that the channels are detached, too.
		/// </summary>
		public override void Detach()
		{
			if (this._channels != null && this._channels.Length > 0)
			{
				// Channels are disposed and the per-channel counts zeroed before the base class
				// detaches the graph.
				foreach (EQChannel channel in _channels)
				{
					channel.Dispose();
				}
				_channels = new EQChannel[0];
			}
			_numParametricCurvesPerChannel = 0;
			_numCrossoverCurvesPerChannel = 0;
			_numDeEsserCurvesPerChannel = 0;
			_numFIRCurvesPerChannel = 0;
			base.Detach ();
		}

		/// <summary>
		/// Returns all of the state variable items which reference
		/// parameters stored in this one...
		/// </summary>
		/// <returns> a list of all SVI's... </returns>
		public override List<StateVariableItem> GetSVIList()
		{
			List<StateVariableItem> svis = new List<StateVariableItem>();
			foreach (EQChannel channel in Channels)
			{
				svis.AddRange(channel.StateVariableItems);
				foreach (TeltaNexEQCurve curve in channel)
				{
					svis.AddRange(curve.StateVariableItems);
				}
			}
			return svis;
		}

		/// <summary> Repaints all of the channel selector's labels. </summary>
		public void RedoChannelSelector()
		{
			if (this._channelSelector != null)
				this._channelSelector.RedoGraph();
		}

		/// <summary> Attach all of TELTANEX controls in the control to the graph hierarchy. </summary>
		/// <param name="obj"> The object being attached to (always 'this').</param>
		public void AttachControls(Storage.Object obj)
		{
			foreach (EQChannel channel in _channels)
				channel.Attach(obj);

			foreach (Control control in this.Controls)
			{
				if (control is IHProSVControl)
				{
					IHProSVControl hpc = (IHProSVControl)control;
					hpc.Attach(obj);
				}
			}
		}

		/// <summary>
		/// This function searches all of the controls WITHIN THIS CONTAINER
		/// IT WILL NOT CALL PARENT CONTROLS!!! for a control of name name.
		/// </summary>
		/// <param name="name">The name of the control to search for.</param>
		/// <returns>null is not found or the control, IF THE NAME MATCHES THE CONTROL"S SITE"!.</returns>
		public Control FindChildControl(string name)
		{
			foreach (Control control in this.Controls)
			{
				// The site name is matched first, then the control name, then nested containers,
				// depth first.
				if (control.Site != null && control.Site.Name == name)
				{
					return control;
				}
				else if (control.Name == name)
				{
					return control;
				}
				else if (control is IHProContainer)
				{
					IHProContainer container = (IHProContainer)control;
					Control c = container.FindChildControl(name);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// This function is dircetly analogous to FindChildControl.  It can be used to
		/// find a m_parent IHProContainer based upon the ParentID of a child.  This is
		/// needed for the export functionality (and not for anything else).
		/// </summary>
		/// <param name="parentID">The guid of the parent... see note above.</param>
		/// <returns>The IHProContainer with the ~same~ guid, or null.</returns>
		public IHProContainer FindChildContainer(string parentID)
		{
			foreach (Control control in this.Controls)
			{
				if (control is IHProContainer)
				{
					IHProContainer container = (IHProContainer)control;
					// IDs are compared as strings, so parentID must use the default Guid format.
					if (parentID.Equals(container.ParentID.ToString()))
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
		/// This method should be called on each control so that it can
		/// walk the Form and call the appropriate call backs.
		/// </summary>
		/// <param name="cb"> The call back function (methdo) for the control.</param>
		/// <param name="args">Completely unused... there to follow the parent class's metehods.</param>
		public void WalkForm(FormWalkerCallback cb, object args)
		{
			IHProContainerHelper.WalkForm(this.Controls, cb, args);
		}
		#endregion

		#region Control Metadata Properties
		public override System.Collections.ArrayList HiddenProperties
		{
			get
			{
				return new ArrayList()
				{
					"BackgroundImage",
					"BackgroundImageInfo",
					"BackgroundImageTiled",
					"Title",
					"AccessibleDescription",
					"AccessibleName",
					"AccessibleRole",
					"Cursor",
					"RightToLeft",
					"AllowDrop",
					"ContextMenu",
					"Enabled",
					"ImeMode",
					"Visible",
					"DataBindings",
					"Tag",
					"DrawGrid",
					"GridSize",
					"Locked",
					"SnapToGrid",
					"CausesValidation",
					"Anchor",
					"AutoScroll",
					"AutoScrollMargin",
					"AutoScrollMinSize",
					"Dock",
					"DockPadding",
					"AutoValidate",
					"ContextMenuStrip",
					"AutoSize",
					"AutoSizeMode",
					"Margin",
					"MaximumSize",
					"MinimumSize",
					"Padding",
					"UseWaitCursor",
					"BorderStyle",
					"BackgroundImageLayout",
					"SeeFocus",
					"HiddenProperties",
					"FactoryHiddenProperties",
					"DynamicHiddenProperties",
					"MinFreq",
					"MaxFreq",
					"MinGain",
					"MaxGain",
					"ValueUnit",
					"DisplayUnits",
					"ThisSVObject",
					"StateVariableItemsInfo",
					"ResetParamString",
					"InteractionDisabled",
					"StateVariableItems",
					"TabIndex",
					"TabStop"
				};
			}
		}

		public override System.Collections.ArrayList FactoryHiddenProperties
		{
			get
			{
				return new ArrayList()
					{
						"BackgroundImage",
						"BackgroundImageInfo",
						"BackgroundImageTiled",
						"AccessibleDescription",
						"AccessibleName",
						"AccessibleRole",
						"Cursor",
						"RightToLeft",
						"AllowDrop",
						"ContextMenu",
						"ImeMode",
						"DataBindings",
						"Dock",
						"DockPadding",
						"HiddenProperties",
						"FactoryHiddenProperties",
						"DynamicHiddenProperties",
						"MinFreqString",
						"MaxFreqString",
						"MinGainString",
						"MaxGainString",
						"ValueUnit",
						"DisplayUnits",
						"Parameters",
						"ThisEQGraph",
						"ResetParamString"
					};
			}
		}
		#endregion

		#region Context Menu Helpers
		/// <summary>
		/// Blocks are built only for the selected channel; with no curves the result is an empty
		/// array rather than null.
		/// </summary>
		internal void RedoControlBlocks()
		{
			if (this._selectedChannel == null || this._selectedChannel.Curves == null ||
				this._selectedChannel.Curves.Length == 0)
			{
				this._blocks = new TeltaNexControlBlock[0];
				return;
			}

			this.SuspendLayout();
			int numBlocks = 0;
			foreach (TeltaNexEQCurve curve in this._selectedChannel.Curves)
				numBlocks += (curve is TeltaNexCrossoverCurve || curve is TeltaNexFIRCurve) ? 2 : 1;

			TeltaNexControlBlock[] blocks = new TeltaNexControlBlock[numBlocks];

			Size bs = new Size(this._blockWidth, this._blockHeight);
			bool hp = false;
			int curveIndex = 0;

			int counter = 0;
			for (int i = 0; i < numBlocks; i++)
			{
				TeltaNexControlBlock block = new TeltaNexControlBlock();
				block.Size = bs;
				block.ParentGraph = this;
				TeltaNexEQCurve curve = this._selectedChannel.Curves[curveIndex];
				block.Curve = curve;
				if (curve is TeltaNexParametricEQCurve)
				{
					block.BlockType = BlockType.PEQ_CURVE;
					curveIndex++;
				}
				else if (curve is TeltaNexCrossoverCurve)
				{
					// The low-pass block comes first and the high-pass block moves on to the next
					// curve. hp is shared with the FIR branch, so the pairs must not be
					// interleaved.
					if (hp)
					{
						block.BlockType = BlockType.HIGHPASS_CROSSOVER;
						curveIndex++;
					}
					else
					{
						block.BlockType = BlockType.LOWPASS_CROSSOVER;
					}
					hp = !hp;
				}
				else if (curve is TeltaNexDeEsserCurve)
				{
					block.BlockType = BlockType.DEESSER_CURVE;
					curveIndex++;
				}
				else if (curve is TeltaNexFIRCurve)
				{
					if (hp)
					{
						block.BlockType = BlockType.FIR_HIGHPASS_CURVE;
					}
					else
					{
						block.BlockType = BlockType.FIR_LOWPASS_CURVE;
					}
					hp = !hp;
					counter++;
					// FIR curves get a block on each side, so move on to the next
					// curve only after every second block.
					if ((counter % 2) == 0)
						curveIndex++;
				}
				block.Enabled = false;
				block.Visible = false;
				blocks[i] = block;
			}	

			// Old blocks are disposed only after the new array is complete, and a failure there is
			// logged rather than stopping the swap.
			if (this._blocks != null)
			{
				try
				{
					foreach (TeltaNexControlBlock block in this._blocks)
						block.Dispose();
				}
				catch (Exception exc) {
					TeltaNexLog.Log((ushort)0, logType.Fault, logCategory.Unhandled, logPriority.Critical, System.DateTime.Now, "TeltaNexEQGraph", exc.ToString());
				}
			}
			this._blocks = blocks;
			this.ResumeLayout(false);
			this.InvalidateEx();
		}
		#endregion
		#endregion

	// ----------------------------------------------------------------------
		#region Drawing Methods
		/// <summary>
		/// This is a little botched...
		/// PaintTransparentBackground();
		/// 
		/// The transparent background call still has to be made on each pass
		/// but this one just stores it in a Bitmap.
		/// </summary>
		/// <param name="cont">The passed-in control.</param>
		/// <param name="bmp">My bitmap, NOT USED HERE.</param>
		public void PaintTransparentBackground(Control cont, Bitmap bmp)
		{
		}

		public void CreateBackgroundImage_Reset()
		{
		}

		/// <summary>
		/// Draws the graph
		/// </summary>
		/// <param name="dc">The device context to draw the graph on.</param>
		public override void Draw(Graphics dc)
		{
			// Have to clear AP flag for transparent controls.
			UndoExTransparentStyle();

			// Draw and DrawFast paint the same way; Draw first clears the transparent style.
			DrawFast(dc);
		}

		/// <summary> Draws the graph on the displayed. </summary>
		/// <param name="dc">The device context to draw the graph on.</param>
		public void DrawFast(Graphics dc)
		{
			// Make sure the graphic drawn looks as professional as possible.
			dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			dc.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			dc.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

			// Clear the device context.
			if (Highlight)
				dc.Clear(AdjustColorNA(this.BackColor, highlightMatrix));
			else
				dc.Clear(this.BackColor);

			// If the background is stale, we should recalculate it.
			if (this._backgroundImage == null || this._backgroundStale)
			{
				this.DrawTicksAndGrid();
			}

			// Draw the background.
			if (Highlight)
			{
				dc.DrawImage(this._backgroundImage,
					new Rectangle(new Point(0, 0), this._backgroundImage.Size),
					0, 0, this.Width, this.GraphAndMarginHeight,
					GraphicsUnit.Pixel,
					highlightAttr);
			}
			else
			{
				dc.DrawImageUnscaled(this._backgroundImage, 0, 0,
					this.Width, this.GraphAndMarginHeight);
			}

			// In the designer only the background and the alert icon are painted.
			if (!this.DesignMode)
			{
				// Draw the control blocks
				if (this._showBlocks && this._blocks != null)
				{
					// Block positions depend on curve positions, so they are worked out again on
					// every paint.
					CalculateBlockLocations();
					foreach (TeltaNexControlBlock block in this._blocks)
					{
						if (block.Curve.IsWorthDrawing)
							block.Draw(dc);
					}
				}

				// Draw the curves
				// Drawing not selected first means that it does not cover the
				// selected one.
				foreach (EQChannel channel in _channels)
				{
					if (!channel.IsSelected && channel.IsVisible)
						channel.Draw(dc);
				}

				if (_selectedChannel != null && _selectedChannel.IsVisible)
					_selectedChannel.Draw(dc);

				if (this._showSumCurves)
				{
					// Draw the sum curves...
					foreach (EQChannel channel in _channels)
					{
						if (!channel.IsSelected && channel.IsVisible)
							channel.DrawSumCurve(dc);
					}

					if (_selectedChannel != null && _selectedChannel.IsVisible)
						_selectedChannel.DrawSumCurve(dc);
				}

				// Nubs are handles for dragging, so they are hidden when interaction is disabled.
				if (!this._interactionDisabled)
				{
					// Draw the nubbins
					foreach (EQChannel channel in _channels)
					{
						if (!channel.IsSelected && channel.IsVisible)
							channel.DrawNubs(dc);
					}
				
					if (_selectedChannel != null && _selectedChannel.IsVisible)
						_selectedChannel.DrawNubs(dc);
				}

				foreach (EQChannel channel in _channels)
				{
					if (!channel.IsSelected && channel.IsVisible)
						channel.DrawLabels(dc);
				}

				if (_selectedChannel != null && _selectedChannel.IsVisible)
					_selectedChannel.DrawLabels(dc);
			}

			if (!OverrideAlert)
			{
				if (_controlAttachMode == ControlAttachMode.Unattached)
				{
					// Both alert icons are placed by the width of AlertIcon.
					dc.DrawImage(this.AlertIcon, this.Width - this.AlertIcon.Width - 2, 2);
				}
				else if (this._controlAttachMode == ControlAttachMode.Detached)
				{
					dc.DrawImage(this.AlertIconRed, this.Width - this.AlertIcon.Width - 2, 2);
				}
			}
		}

		/// <summary>
		/// Draws tick marks and the underlying grid on the background (the grid
		/// is not redrawn when curves are moved).  This function is based on
		/// a function in the old VALRIBEX Graph Class.
		/// </summary>
		private void DrawTicksAndGrid()
		{
			// Cleared first, so the flag stays false even if an exception cuts the drawing short.
			this._backgroundStale = false;
			// Create a blank image to draw the background to.
			if (this._backgroundImage == null ||
					this._backgroundImage.Height != this.GraphAndMarginHeight ||
					this._backgroundImage.Width != this.Width)
				this._backgroundImage = new Bitmap(this.Width, this.GraphAndMarginHeight,
					System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			// Get a graphics pointer
			Graphics g = Graphics.FromImage(this._backgroundImage);

			// Clear the image (necessary for changing margins because that might
			// confuse the background height!
			g.Clear(this.BackColor);

			// Create a grid pen and a tick pen (performance reasons).
			Pen gridPen = new Pen(_gridColor);
			Pen tickPen = new Pen(_tickColor);
			SolidBrush tickBrush = new SolidBrush(_tickColor);
			Pen cPen = new Pen(_centerlineColor);

			// Draw the verticle bars for the graph...
			double d = 0.0;
			if (this._showGrid)
			{
				// Steps are one tenth of a decade by default: 0,1,2,...,10,20,...,100,200,...
				// Lines below MinFreq are skipped.
				while(d <= this._maxFreq)
				{
					if (d >= this._minFreq)
					{
						int gridX = this._marginWidth + (int)(Math.Round((double)ConvertFreqToX(d)));
						g.DrawLine(gridPen, gridX, this._marginHeight, gridX, this.GraphHeight + this._marginHeight);
					}

					// THIS IS FOR THE GRID...
					if (d < 10.0)
						d += 10.0 / this._vertGridsPerPow;
					else if (d < 100.0)
						d += 100.0 / this._vertGridsPerPow;
					else if (d < 1000.0)
						d += 1000.0 / this._vertGridsPerPow;
					else if (d < 10000.0)
						d += 10000.0 / this._vertGridsPerPow;
					else if (d < 100000.0)
						d += 100000.0 / this._vertGridsPerPow;
				}

				// Draw the level lines on the graph... and the ticks
				d = this._minGain < 0.0 ? 0.0 : this._minGain;
				while (d <= this._maxGain)
				{
					int gridY = this._marginHeight + (int)(Math.Round((double)ConvertGainToY(d)));
					g.DrawLine(gridPen, this._marginWidth, gridY, this.GraphWidth + this._marginWidth, gridY);
					d += this._horizGridEachDb;
				}
				d = this._maxGain > 0.0 ? 0.0 : this._maxGain;
				while (d >= this._minGain)
				{
					int gridY = this._marginHeight + (int)(Math.Round((double)ConvertGainToY(d)));
					g.DrawLine(gridPen, this._marginWidth, gridY, this.GraphWidth + this._marginWidth, gridY);
					d -= this._horizGridEachDb;
				}
			}

			// Draw the X and Y axes on the graph, with small ticks...
			g.DrawLine(tickPen, this._marginWidth, this._marginHeight-3, this._marginWidth, this.GraphHeight + this._marginHeight + 3);
			g.DrawLine(tickPen, this._marginWidth-3, this.GraphAndMarginHeight, this.Width - this._marginWidth + 3, this.GraphAndMarginHeight);

			// Display the X Axis ticks at the appropriate places...
			double[] ordinates;
			switch ((int)this._vertTicksPerPow)
			{
				case 1:
					ordinates = ord1;
					break;
				case 2:
					ordinates = ord2;
					break;
				case 3:
					ordinates = ord3;
					break;
				case 4:
					ordinates = ord4;
					break;
				case 5:
					ordinates = ord5;
					break;
				default:
					ordinates = ord1;
					break;
			}

			// Ticks sit at ordinate times a power of ten. With ord4 this gives
			// 1,2,4,7,10,20,40,70,100,...
			int ordC = 0;
			double ordI = 1.0;
			d = ordinates[ordC] * ordI;
			double lastLine = 0.0;

			float dX;
			String ttlText;
			SizeF ttlSize;

			while (d <= this._maxFreq)
			{
				lastLine = d;
				if (d >= this._minFreq)
				{
					dX = this._marginWidth + (ConvertFreqToX(d));
					// Values of 1000 and above are shown in thousands. For example, 2000 becomes
					// "2K".
					if (d >= 1000.0)
						ttlText = ((d / 1000.0).ToString()) + "K";
					else
						ttlText = d.ToString();
					ttlSize = TeltaNexControl.MeasureString(g, ttlText, this.Font);

					g.DrawLine(tickPen, dX, this.GraphHeight + this._marginHeight, dX, this.GraphHeight + this._marginHeight + 2);
					g.DrawString(ttlText, Font, tickBrush, dX - ttlSize.Width/2, this.GraphHeight + this._marginHeight + 2);
				}

				// The ordinate index wraps at the tick count, and each wrap moves up one decade.
				ordC = (int)((ordC + 1) % this._vertTicksPerPow);
				if (ordC == 0) // No round off error...
				ordI *= 10.0;
				d = ordinates[ordC] * ordI;
			}

			// Without the grid, a box is drawn at the gain limits and at the last tick frequency.
			if (!this._showGrid)
				DrawBounds(g, gridPen, lastLine);

			// Display the Y Axis ticks at the appropriate places...
			d = this._minGain < 0.0 ? 0.0 : this._minGain;
			int dY;
			String levText;
			SizeF levSize;
			while (d <= this._maxGain)
			{
				dY = this._marginHeight + (int)Math.Round((double)ConvertGainToY(d));
				levText = d.ToString();
				levSize = TeltaNexControl.MeasureString(g, levText, this.Font);
				g.DrawLine(tickPen, this._marginWidth, dY, this._marginWidth - 2, dY);
				g.DrawString(levText, Font, tickBrush, this._marginWidth - levSize.Width - 3, dY - (levSize.Height)/2 - 2);
				d += this._horizTickEachDb;
			}
			d = this._maxGain > 0.0 ? 0.0 : this._maxGain;
			while (d >= this._minGain)
			{
				dY = this._marginHeight + (int)Math.Round((double)ConvertGainToY(d));
				levText = d.ToString();
				levSize = TeltaNexControl.MeasureString(g, levText, this.Font);
				g.DrawLine(tickPen, this._marginWidth, dY, this._marginWidth - 2, dY);
				g.DrawString(levText, Font, tickBrush, this._marginWidth - levSize.Width - 3, dY - (levSize.Height)/2 - 2);
				d -= this._horizTickEachDb;
			}

			// Draw the centerline...
			int centerline = this._marginHeight + (int)(Math.Round((double)ConvertGainToY(0.0)));
			g.DrawLine(cPen, this._marginWidth, centerline, this.GraphWidth + this._marginWidth,
				centerline);

			g.Dispose();
			gridPen.Dispose();
			tickPen.Dispose();
			tickBrush.Dispose();
			cPen.Dispose();
		}

		private void DrawBounds(Graphics g, Pen boundsPen, double rightmostFreq)
		{
			int dY = this._marginHeight + (int)Math.Round((double)ConvertGainToY(this._minGain));
			g.DrawLine(boundsPen, this._marginWidth, dY, this.GraphWidth + this._marginWidth, dY);
			dY = this._marginHeight + (int)Math.Round((double)ConvertGainToY(this._maxGain));
			g.DrawLine(boundsPen, this._marginWidth, dY, this.GraphWidth + this._marginWidth, dY);
			if (rightmostFreq >= this._minFreq)
			{
				int dX = this._marginWidth + (int)(Math.Round((double)ConvertFreqToX(rightmostFreq)));
				g.DrawLine(boundsPen, dX, this._marginHeight, dX, this.GraphHeight + this._marginHeight);
			}
		}
		
		/// <summary>
		/// This function sets up the block drawing for the potentially
		/// singular selected block.  The problem with hulling in blocks
		/// in order is its high-time complexity, but blocks aren't any use
		/// if they overlap so for small N we have a nice algorithm.  Ordering by
		/// distance from selected block O(n lg n), hulling them in O(n) so
		/// total is O(n lg n)...wonderful, probably faster than a hull from the
		/// side.
		/// </summary>
		private void CalculateBlockLocations()
		{
			// The selected block stays in place; every other block is pushed away from it.
			TeltaNexControlBlock firstBlock = (this._selectedBlock != null && this._selectedBlock.Curve.IsWorthDrawing) ? this._selectedBlock : null;
			int totalDrawn = 0;
			foreach (TeltaNexControlBlock block in _blocks)
			{
				if (block.Curve.IsWorthDrawing)
				{
					block.CalculateLocation();
					// Increment total drawn.
					totalDrawn++;
					if (firstBlock == null)
						firstBlock = block;
				}
			}

			if (totalDrawn > 0)
			{
				TeltaNexControlBlock[] temp = new TeltaNexControlBlock[totalDrawn];
				int[] dist = new int[totalDrawn];
				temp[0] = firstBlock;
				dist[0] = 0;
				int totalTemp = 1;
				// First do an Ob2 incert sort around the control block.  We don't
				// need the whole array b/c that isn't what we use, but we do need
				// about half so that we're guaranteed to have the first and last.
				foreach (TeltaNexControlBlock block in _blocks)
				{
					if (block.Curve.IsWorthDrawing && block != firstBlock && totalTemp < totalDrawn)
					{
						temp[totalTemp] = block;
						dist[totalTemp] = Math.Abs(firstBlock.DrawX - block.DrawX);
						// Incert sort!
						for (int i = 1; i < totalTemp; i++)
						{
							if (dist[totalTemp] < dist[i])
							{
								TeltaNexControlBlock tempBlock = temp[totalTemp];
								int tempInt = dist[totalTemp];
								for (int j = totalTemp; j > i; j--)
								{
									temp[j] = temp[j - 1];
									dist[j] = dist[j - 1];
								}
								temp[i] = tempBlock;
								dist[i] = tempInt;
								break;
							}
						}
						totalTemp++;
					}
				}

				// Go out from that one block incrementally for everyone else...
				int left = temp[0].DrawX;
				int right = left;
				int paintRight = right + BlockWidth;
				for (int i = 1; i < totalDrawn; i++)
				{
					// A block left of the anchor that overlaps the packed run is shifted left of
					// it; a block on the right is pushed past paintRight.
					if (temp[i].DrawX < left)
					{
						if (temp[i].DrawX + BlockWidth > right)
						{
							temp[i].DrawX = right - BlockWidth;
							right -= BlockWidth;
						}
						else
						{
							right = temp[i].DrawX;
						}
					}
					else if (temp[i].DrawX >= left)
					{
						if (temp[i].DrawX < paintRight)
						{
							temp[i].DrawX = paintRight;
							paintRight += BlockWidth;
						}
						else
						{
							paintRight = temp[i].DrawX + BlockWidth;
						}
					}
				}

				// Now do another n^2 incert sort, just in case...
				TeltaNexControlBlock[] temp2 = new TeltaNexControlBlock[totalDrawn];
				temp2[0] = temp[0];
				for (int i = 1; i < totalDrawn; i++)
				{
					temp2[i] = temp[i];
					for (int j = 0; j < i; j++)
					{
						if (temp2[i].DrawX < temp2[j].DrawX)
						{
							TeltaNexControlBlock tempBlock = temp2[i];
							for (int k = i; k > j; k--)
							{
								temp2[k] = temp2[k - 1];
							}
							temp2[j] = tempBlock;
							break;
						}
					}
				}
				temp = temp2;

				// Finally do one final check...
				right = 0;
				for (int i = 0; i < totalDrawn; i++)
				{
					TeltaNexControlBlock block = temp[i];
					if (block.DrawX < right)
						block.DrawX = right;
					right = block.DrawX + BlockWidth;
				}
				left = this.Width - BlockWidth;
				for (int i = totalDrawn - 1; i >= 0; i--)
				{
					TeltaNexControlBlock block = temp[i];
					if (block.DrawX > left)
						block.DrawX = left;
					left = block.DrawX - BlockWidth;
				}
			}
		}
		#endregion

	// ----------------------------------------------------------------------
		#region Drawing Utilities
		/// <summary>
		/// Gets the width of the raph, in pixels.
		/// </summary>
		[Browsable(false)]
		public int GraphWidth
		{
			get
			{
				int gw = this.Width - 2 * this._marginWidth;
				if (gw < 1)
					gw = 1;
				return gw;
			}
		}
	
		/// <summary>
		/// Gets the height of the graph, in pixels.
		/// </summary>
		[Browsable(false)] 
		public int GraphHeight
		{
			get
			{
				int gh = this.Height - 2 * this._marginHeight;
				// The block strip is taken from the plot height when blocks are shown; the result
				// is never below 1.
				if (this._showBlocks)
					gh -= this._blockHeight;
				if (gh < 1)
					gh = 1;
				return gh;
			}
		}

		[Browsable(false)] 
		public int GraphAndMarginHeight
		{
			get
			{
				int gmh = this.Height;
				if (this._showBlocks)
					gmh -= this._blockHeight;
				if (gmh < 1)
					gmh = 1;
				return gmh;
			}
		}
	
		/// <summary>
		/// Converts a frequency to an X value...based on the current
		/// parameters.	 Returns -1 if too small and GraphWidth + 1
		/// if too large...
		/// </summary>
		public float ConvertFreqToX(double freq)
		{
			// Out-of-range input is pinned just outside the plot, to -1 or GraphWidth + 1.
			if (freq < this._minFreq
				|| Double.IsNegativeInfinity(freq) || Double.IsNaN(freq))
				return -1;
			if (freq > this._maxFreq || Double.IsPositiveInfinity(freq))
				return this.GraphWidth + 1;
			// The scale is log10. With 20 to 20000 Hz and a width of 300, 200 Hz maps to 300 *
			// (2.301 - 1.301) / 3 = 100.
			return (float)(GraphWidth * (Math.Log10(freq) - Math.Log10(this._minFreq)) / (
				Math.Log10(this._maxFreq) - Math.Log10(this._minFreq)));
		}
	
		/// <summary>
		/// Converts a gain value to a y value...based on the current parameters.
		/// Returns -1 if the gain is too large, and GraphHeight if the
		/// gain is too small...
		/// </summary>
		public float ConvertGainToY(double gain)
		{
			if (gain < this._minGain || Double.IsNegativeInfinity(gain)
				|| Double.IsNaN(gain))
				return GraphHeight;
			if (gain > this._maxGain || Double.IsPositiveInfinity(gain))
				return -1;
			// Y grows downward. With ±21 dB and a height of 210, 0 dB maps to 105 and +21 dB maps
			// to 0.
			return (float)(GraphHeight - GraphHeight * (gain - this._minGain)
				/ (this._maxGain - this._minGain));
		}
	
		/// <summary>
		/// Converts a value in terms of X to a frequency.	 This is slightly
		/// confusing...A position in the X direction has a 1-1 relationship
		/// with freq, not a many-to-one.
		/// </summary>
		public double ConvertXToFreq(float x)
		{
			// This is the inverse of ConvertFreqToX, with no clamping; x = 0 gives MinFreq.
			return Math.Pow(10.0, x / GraphWidth * 
				(Math.Log10(this._maxFreq) - Math.Log10(this._minFreq)) +
				Math.Log10(this._minFreq));
		}

		/// <summary>
		/// Converts a value in termso f Y to a value of gain...A position in the
		/// Y direction has a 1-1 relationship with gain, not a many-to-one.
		/// </summary>
		/// <param name="y">The Y Value to convert.</param>
		/// <returns>The Gain Value in ConvertGainToY * y.</returns>
		public double ConvertYToGain(float y)
		{
			// This is the inverse of ConvertGainToY with no clamping; y = 0 gives MaxGain.
			return this._maxGain
				- (this._maxGain - this._minGain) * ((double)y/(double)GraphHeight);
		}
		#endregion

	// ----------------------------------------------------------------------
		#region Overridden Event Callbacks
		/// <summary>
		/// This is shown in this pattern for any other controls you wish to
		/// overload the size changed method for.
		/// </summary>
		/// <param name="e"> The arguments passed to the size changed callback. </param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this._backgroundStale = true;
			this._compositeCurveStale = true;
			Size s = ChildCurveSize;
			// Unlike PropagateMargins, this sizes curves from ChildCurveSize, which does not
			// subtract the block strip.
			foreach (EQChannel channel in _channels)
				channel.ResetChildCurveSize(s);
			this.PropagateBlockSize();
			this.InvalidateEx();
		}

		/// <summary>
		/// Returns the correct size for used by the child curve.
		/// </summary>
		[Browsable(false)]
		public Size ChildCurveSize
		{
			get { return new Size(this.Width - 2 * _marginWidth, this.Height - 2 * _marginHeight); }
		}

		/// <summary>
		/// If the mouse button is pressed down, check to see if we are hitting
		/// a curve... if so, start dragging it...
		/// 
		/// Bug Note:  It is important that all of the blocks get set to active states
		/// in a consistent manner, but also important that the blocks have a priority
		/// that allow me to verify that I hit the block and the curve...The reason for
		/// the first is that current active states mess up the ability to hit blocks,
		/// and the reason for the second is that my only indication that I hit the curve
		/// because AP messes it up...Really if I had UniqueHit working, it'd probably
		/// make more sense.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// This is reasonable with or w/o active works. No real active curves exist here...
			if (e.Button == MouseButtons.Left && (GetAsyncKeyState((int)Keys.ControlKey) & 0x8000) == 0 &&
				IsAValidChannel())
			{
				int dX = e.X - this._marginWidth;
				int dY = e.Y - this._marginHeight;
				this._selectedBlock = null;
				TeltaNexEQCurve curve = null;
				this._dragMode = GraphDragType.NONE;
				// Hit order: nubs first, then the 0 dB line for an unused parametric, then curve
				// lines, then blocks, then curves of other channels.
				foreach (TeltaNexEQCurve c in this._selectedChannel.Curves)
				{
					if (c.PointOnNubs(dX, dY, true))
					{
						curve = c;
						// In the designer or with interaction disabled a hit still selects, but no
						// drag starts.
						if (this.DesignMode || this._interactionDisabled)
						{
							break;
						}
						this._dragMode = GraphDragType.CURVE;
						break;
					}
				}

				if (curve == null)
				{
					// A click within NubDiameterEx of the 0 dB line takes the first unused
					// parametric and drags its centre nub from that point.
					int nubCenter = (int)(this.ConvertGainToY(0.0) + 0.5);
					if (dY > (nubCenter - NubDiameterEx) && dY < (nubCenter + NubDiameterEx))
					{
						foreach (TeltaNexEQCurve c in this._selectedChannel.Curves)
						{
							if (!c.IsFilterUsed && c is TeltaNexParametricEQCurve)
							{
								curve = c;
								// Always start out the center nub...
								TeltaNexParametricEQCurve peqs = (TeltaNexParametricEQCurve)c;
								peqs.SetCurrentNub(TeltaNexParametricEQCurve.SelectedNub.CENTER_NUB);
								peqs.Active = true;

								if (this.DesignMode || this._interactionDisabled)
								{
									break;
								}
								curve.Drag(dX, dY);
								this._dragMode = GraphDragType.CURVE;
								break;
							}
						}
					}
				}

				if (curve == null)
				{
					foreach (TeltaNexEQCurve c in _selectedChannel.Curves)
					{
						if (c.PointOnCurve(dX, dY) && c.IsVisible)
						{
							curve = c;
							if (this.DesignMode || this._interactionDisabled)
							{
								break;
							}
							// A hit on the line only selects the curve; it never starts a drag.
							this._dragMode = GraphDragType.NONE;
							break;
						}
					}
				}

				if (curve == null && this._blocks != null)
				{
					foreach (TeltaNexControlBlock block in this._blocks)
					{
						if (block.Curve.IsWorthDrawing && block.PointOnBlock(e.X, e.Y, true))
						{
							curve = block.Curve;
							if (!this.DesignMode && !this._interactionDisabled)
							{
								this._dragMode = GraphDragType.BLOCK;
							}
							_selectedBlock = block;
							break;
						}
					}
				}

				// Passing null as sender lets SetSelectedCurve keep the block chosen above.
				if (curve != null)
					SetSelectedCurve(curve.BandNumber, curve.ChannelNumber, null);

				if (curve == null)
				{
					//find if i clicked a curve for another channel
					foreach (EQChannel c in this.Channels)
					{
						foreach (TeltaNexEQCurve fc in c.Curves)
						{
							if (fc.PointOnCurve(dX, dY) && c.IsVisible)
							{
								this.SetSelectedChannel(c.ChannelNumber, null);
								break;
							}
						}
					}
				}

				// Under a designer host the clicked curve, or the graph itself, becomes the
				// designer selection.
				IDesignerHost dhost = (IDesignerHost)this.Container;
				if (dhost != null)
				{
					ISelectionService sel = (ISelectionService)dhost.GetService(typeof(ISelectionService));
					object[] pl = new object[1];
					pl[0] = curve == null ? this : (object)curve;
					sel.SetSelectedComponents(pl, SelectionTypes.Click);
				}
			}
			
			if(IsHitTestVisible)
			{
				this.SetTheCursor(e);
			}
			base.OnMouseDown (e);
		}

		/// <summary>
		/// CHeck to see if any of the drawing channels is invalid.  Channels can be pulled in this way,
		/// and there is no real way to stop it (since they are read-only).
		/// </summary>
		/// <returns></returns>
		private bool IsAValidChannel()
		{
			return (_selectedChannel != null &&
					this.Channels.Length > 0 &&
					_selectedChannel.Curves != null &&
					_selectedChannel.Curves.Length > 0 &&
					(this.SelectedChannelNumber < this.Channels.Length &&
					this.Channels[this.SelectedChannelNumber].Curves.Length > 0));
		}

		/// <summary>
		/// This is part of an insightless effort to make this control more and more
		/// transparent...seems like you should just be able to return false if you don't
		/// care about anything at that point...
		/// </summary>
		/// <param name="pnt"> The point being hit tested... If a child curve is present at
		/// this location, this method should return true. </param>
		/// <returns> If a child is at this point, return true.</returns>
		public bool CanIHitAChildControl(Point pnt)
		{
			if (_selectedChannel != null && 
				_selectedChannel.Curves != null && 
				_selectedChannel.Curves.Length > 0)
			{
				int dX = pnt.X - this._marginWidth;
				int dY = pnt.Y - this._marginHeight;
				foreach (TeltaNexEQCurve c in _selectedChannel.Curves)
				{
					if (c.PointOnCurve(dX, dY))
					{
						return true;
					}
				}
				if (_blocks != null)
				{
					foreach (TeltaNexControlBlock block in this._blocks)
					{
						if (block.Curve.IsWorthDrawing && block.PointOnBlock(pnt.X, pnt.Y, false))
						{
							return true;
						}
					}
				}
			}
			return false;							
		}

		/// <summary>
		/// Drags the selected curve or block while the mouse moves and updates
		/// the cursor.
		/// </summary>
		/// <param name="e">Information about the mouse event.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Drags follow _dragMode, which only OnMouseDown sets to CURVE or BLOCK.
			if (!IsHitTestVisible)
			{
				return;
			}

			if (_selectedCurve != null)
			{
				int dX = e.X - this._marginWidth;
				int dY = e.Y - this._marginHeight;

				if (this._dragMode == GraphDragType.CURVE)
				{
					_selectedCurve.Drag(dX, dY);
					this.InvalidateEx();
				}
				else if (this._dragMode == GraphDragType.BLOCK && this._selectedBlock != null)
				{
					this._selectedBlock.Drag(e.X, e.Y);
					this.InvalidateEx();
				}
				
			}
			SetTheCursor(e);
			base.OnMouseMove (e);
		}

		/// <summary>
		/// This function determines based upon the coordinates passed to it
		/// what the cursor should look like for the parametric/crossover curves.
		/// </summary>
		/// <param name="e">The coordinates of the mouse.</param>
		protected void SetTheCursor(MouseEventArgs e)
		{
			// _selectedChannel is dereferenced here, so a selected curve must always have a
			// selected channel.
			if (this._selectedCurve == null || 
				_selectedChannel.Curves == null ||
				_selectedChannel.Curves.Length == 0 ||
				this.DesignMode ||
				this._interactionDisabled)
			{
				return;
			}

			int dX = e.X - this._marginWidth;
			int dY = e.Y - this._marginHeight;

			bool hitAny = false;

			foreach (TeltaNexEQCurve curve in _selectedChannel.Curves)
			{
				if (curve.PointOnNubs(dX, dY, false))
				{
					if (curve is TeltaNexParametricEQCurve)
					{
						TeltaNexParametricEQCurve pcurve = (TeltaNexParametricEQCurve)curve;
						switch (pcurve.OverNub)
						{
							case TeltaNexParametricEQCurve.SelectedNub.NONE:
								Cursor.Current = Cursors.Default;
								break;
							case TeltaNexParametricEQCurve.SelectedNub.CENTER_NUB:
								Cursor.Current = Cursors.SizeAll;
								break;
							case TeltaNexParametricEQCurve.SelectedNub.LEFT_Q_NUB:
								Cursor.Current = Cursors.SizeWE;
								break;
							case TeltaNexParametricEQCurve.SelectedNub.RIGHT_Q_NUB:
								Cursor.Current = Cursors.SizeWE;
								break;
						}
					}

					if (curve is TeltaNexCrossoverCurve)
					{
						TeltaNexCrossoverCurve ccurve = (TeltaNexCrossoverCurve)curve;
						switch (ccurve.CurrentNub)
						{
							case TeltaNexCrossoverCurve.SelectedNub.NONE:
								Cursor.Current = Cursors.Default;
								break;
							case TeltaNexCrossoverCurve.SelectedNub.BANDPASS_GAIN_NUB:
								Cursor.Current = Cursors.SizeNS;
								break;
							case TeltaNexCrossoverCurve.SelectedNub.HIGHPASS_FREQ_NUB:
								Cursor.Current = Cursors.SizeWE;
								break;
							case TeltaNexCrossoverCurve.SelectedNub.LOWPASS_FREQ_NUB:
								Cursor.Current = Cursors.SizeWE;
								break;
						}
					}

					if (curve is TeltaNexDeEsserCurve)
					{
						TeltaNexDeEsserCurve ccurve = (TeltaNexDeEsserCurve)curve;
						switch (ccurve.CurrentNub)
						{
							case TeltaNexDeEsserCurve.SelectedNub.NONE:
								Cursor.Current = Cursors.Default;
								break;
							case TeltaNexDeEsserCurve.SelectedNub.FREQUENCY_NUB:
								Cursor.Current = Cursors.SizeWE;
								break;
						}
					}
					if (curve is TeltaNexFIRCurve)
					{
						TeltaNexFIRCurve ccurve = (TeltaNexFIRCurve)curve;
						switch (ccurve.CurrentNub)
						{
							case TeltaNexFIRCurve.SelectedNub.NONE:
								Cursor.Current = Cursors.Default;
								break;
							case TeltaNexFIRCurve.SelectedNub.BANDPASS_GAIN:
								Cursor.Current = Cursors.SizeNS;
								break;
							case TeltaNexFIRCurve.SelectedNub.BANDPASS_HIGH_FREQ:
							case TeltaNexFIRCurve.SelectedNub.BANDPASS_LOW_FREQ:
							case TeltaNexFIRCurve.SelectedNub.HIGH_FREQUENCY:
							case TeltaNexFIRCurve.SelectedNub.LOW_FREQUENCY:
								Cursor.Current = Cursors.SizeWE;
								break;
						}
					}

					return;
				}
				else if (!curve.IsWorthDrawing && !(curve is TeltaNexFIRCurve))
				{
					hitAny = true;
				}
			}

			if (_blocks != null)
			{
				// If the block wasn't hit, if any curves were hit, then
				// change the display to look like we can drag the center.
				// If that was also not the case, then do not change the
				// cursor...
				foreach (TeltaNexControlBlock block in this._blocks)
				{
					if (block.Curve.IsWorthDrawing && block.PointOnBlock(e.X, e.Y, false))
					{
						Cursor.Current = Cursors.SizeWE;
						return;
					}
				}
			}

			if (hitAny)
			{
				int nubCenter = (int)(this.ConvertGainToY(0.0) + 0.5);
				if (dY > (nubCenter - NubDiameterEx) && dY < (nubCenter + NubDiameterEx))
				{
					Cursor.Current = Cursors.SizeAll;
				}
			}
		}

		/// <summary>
		/// Finished with the user's mouse click...so cancel the mouse drag if
		/// one is currently active...
		/// </summary>
		/// <param name="e">Information about the mouse event.</param>
		protected override void OnMouseUp (MouseEventArgs e)
		{
			if (!IsHitTestVisible)
			{
				return;
			}

			if (_selectedCurve != null)
			{
				int dX = e.X - this._marginWidth;
				int dY = e.Y - this._marginHeight;
				if (this._dragMode == GraphDragType.CURVE)
				{
					// The mode is cleared before the final Drag, so that call is the last position
					// applied.
					this._dragMode = GraphDragType.NONE;
					_selectedCurve.Drag(dX, dY);
					this.InvalidateEx();
				}
				else if (this._dragMode == GraphDragType.BLOCK && this._selectedBlock != null)
				{
					this._dragMode = GraphDragType.NONE;
					this._selectedBlock.Drag(e.X, e.Y);
					this.InvalidateEx();
				}
			}
			base.OnMouseUp (e);
		}

		/// <summary>
		/// Sets up the control's from right-clicking.
		/// </summary>
		public override void SetupContextMenu()
		{
			if (this._selectedCurve != null && this._selectedCurve.IsWriteable)
			{
				if (this._selectedCurve is TeltaNexParametricEQCurve)
				{
					// The toggle is offered only when the parametric has a primary SV at index 1.
					StateVariable sv = _selectedCurve.GetPrimarySV(1);
					if (sv != null)
					{
						ToolStripMenuItem item = new ToolStripMenuItem();
						item.Text = this._selectedCurve.Active ? "Set Selected Inactive" : "Set Selected Active";
						item.Click += new EventHandler(ToggleActive);
						_contexMenuStrip.Items.Add(item);
					}
				}
				if (this._selectedCurve.IsWorthDrawing)
				{
					ToolStripMenuItem item = new ToolStripMenuItem();
					item.Text = "Reset Selected Curve";
					item.Click += new EventHandler(ResetCurve);
					_contexMenuStrip.Items.Add(item);
				}
			}
		}

		private void ToggleActive(object sender, EventArgs e)
		{
			if (this._selectedCurve != null)
				this._selectedCurve.Active = !this._selectedCurve.Active;
		}

		private void ResetCurve(object sender, EventArgs e)
		{
			if (this._selectedCurve != null)
				this._selectedCurve.ResetCurve();
		}
		#endregion

	// ----------------------------------------------------------------------
		#region Collab Callbacks
		/// <summary>
		/// See note below.  This method also calls the SetSelectedCurve
		/// method which ensures that RedoControlBlocks gets called.
		/// </summary>
		/// <param name="e">Parameters... unused.</param>
		protected override void OnParentChanged(EventArgs e)
		{
			// Collaboration needs the form; when there is none yet, the handler waits on ancestors
			// until one appears.
			if (this.Parent != null && this.LiveControl == true)
			{
				Form f = this.ParentForm;
				if (f != null)
				{
					AddCollaborationCallbacks(f);
				}
				else
				{
					this.Parent.ParentChanged += new EventHandler(ancestor_ParentChanged);
				}
			}
			base.OnParentChanged(e);
		}

		/// <summary>
		/// This will end up only being a callback called 1 time.
		/// </summary>
		/// <param name="sender">The parent that is changed.</param>
		/// <param name="e">Parameters... unused.</param>
		private void ancestor_ParentChanged(object sender, EventArgs e)
		{
			Control c = (Control)sender;
			// The handler unhooks itself and moves up one level at a time until a form is found.
			c.ParentChanged -= new EventHandler(ancestor_ParentChanged);
			Form f = this.ParentForm;
			if (f != null)
			{
				AddCollaborationCallbacks(f);
			}
			else
			{
				if (c.Parent != null)
				{
					c.Parent.ParentChanged += new EventHandler(ancestor_ParentChanged);
				}
			}
		}

		/// <summary>
		/// Adds the call backs to a form that we need for collab.
		/// </summary>
		/// <param name="parentForm"></param>
		private void AddCollaborationCallbacks(Form parentForm)
		{
			// The form just changed here really means that a flip has occurred, since
			// we are not dealing with a control that can get the form at design-time,
			// but rather only when running.
			if (!this.DesignMode)
			{
				// Outside design mode linking waits for Shown; in the designer it waits for the
				// form to be hosted.
				parentForm.Shown += new EventHandler(parentForm_Shown);
			}
			else
			{
				if (parentForm is TeltaNexFormBase)
				{
					TeltaNexFormBase f = (TeltaNexFormBase)parentForm;
					f.FormHosted += new TeltaNexFormBase.HostFormDelegate(teltanexParentForm_FormHosted);
				}
			}
		}

		/// <summary>
		/// This is called when the Form is Visible... The idea is that we don't do
		/// the collabing until the form is clearly up...
		/// </summary>
		/// <param name="sender">The ParentForm...</param>
		/// <param name="e">Event Parameters that are unused.</param>
		private void parentForm_Shown(object sender, EventArgs e)
		{
			DoCollaborations();
			Form f = (Form)sender;
			// Unhooked after the first run, so collaboration happens once per hookup.
			f.Shown -= new EventHandler(parentForm_Shown);
		}

		private void teltanexParentForm_FormHosted(TeltaNexFormBase frm)
		{
			DoCollaborations();
			frm.FormHosted -= new TeltaNexFormBase.HostFormDelegate(teltanexParentForm_FormHosted);
		}

		private void DoCollaborations()
		{
			// Resolves collaboration issues..
			if (this._selectorPanelName != null && this._selectorPanel == null)
				this.SelectorPanelName = this._selectorPanelName;
			if (this._channelSelectorName != null && this._channelSelector == null)
				this.ChannelSelectorName = this._channelSelectorName;
			if (this._widgetPanelName != null && this._widgetPanel == null)
				this.WidgetPanelName = this._widgetPanelName;
			if (this._widgetPanelBName != null && this._widgetPanelB == null)
				this.WidgetPanelBName = this._widgetPanelBName;
			if (_selectedCurve == null && _channels != null && _channels.Length > 0)
				this.SetSelectedCurve(0, 0, null);
			this.RedoControlBlocks();
		}
		#endregion

	// ----------------------------------------------------------------------
		#region File I/O

		/// <summary>
		/// This method gets called when copying and pasting a control.
		/// When this method is called, it is assumed that the name is already
		/// set to the correct (unique & copyparse'd) name, and that the site
		/// has already been declared.
		/// 
		/// When this method is called
		/// first parameter is an XmlTextReader along the lines of one we'll
		/// use in FromXml.
		/// </summary>
		/// <param name="r">The reader to read the control from.</param>
		public override void CopyFromXml(XmlTextReader r)
		{
			bool setName = false;
			String name = r.GetAttribute("Name");
			if (this.DesignMode)
			{
				INameCreationService svc = (INameCreationService)GetService(typeof(INameCreationService));
				IDesignerHost host = (IDesignerHost)this.Container;
				
				// The saved name is used only when it is valid and free; otherwise the control
				// keeps the name it already has.
				if (svc.IsValidName(name) && host.Container.Components[name] == null)
				{
					setName = true;
				}
			}

			this.FromXml(r);

			if (setName)
				this.CtrlName = name;
			else
				this.CtrlName = this.Name;
		}

		/// <summary>
		/// This function is used when writing each of the controls.
		/// It propagates the quantities from the parent type (i.e. from TeltaNexControl)
		/// as well as adding the quantities associated with this type.
		/// </summary>
		/// <param name="h">The hash table to write the properties to.</param>
		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties (h);

			if (this._selectorPanelName != null)
				h.Add("SelectorPanelName", this._selectorPanelName);
			if (this._channelSelectorName != null)
				h.Add("ChannelSelectorName", this._channelSelectorName);
			if (this._widgetPanelName != null)
				h.Add("WidgetPanelName", this._widgetPanelName);
			if (this._widgetPanelBName != null)
				h.Add("WidgetPanelBName", this._widgetPanelBName);
			h.Add("MarginWidth", this._marginWidth.ToString());
			h.Add("MarginHeight", this._marginHeight.ToString());
			h.Add("GridColor", Safe.FromColor(this._gridColor));
			h.Add("TickColor", Safe.FromColor(this._tickColor));
			h.Add("CenterlineColor", Safe.FromColor(this._centerlineColor));
			h.Add("PeqFillStyle", this._peqFillStyle.ToString());
			h.Add("PeqLabelCurves", this._peqLabelCurves.ToString());
			h.Add("BpLabelCurves", this._bpLabelCurves.ToString());
			h.Add("CurveFont", Safe.FromFont(this._curveFont));
			h.Add("NubDiameter", this._nubDiameter.ToString());
			h.Add("NubDiameterEx", this._nubDiameterEx.ToString());
			h.Add("NubDrawPeqWhen", this._nubDrawPeqWhen.ToString());
			h.Add("NubDrawPeqWhich", this._nubDrawPeqWhich.ToString());
			h.Add("NubPrimrayPeqStyle", this._nubDrawStylePeqPrimary.ToString());
			h.Add("NubSecondaryPeqStyle", this._nubDrawStylePeqSecondary.ToString());
			h.Add("NubDrawBpWhen", this._nubDrawBpWhen.ToString());
			h.Add("NubDrawBpWhich", this._nubDrawBpWhich.ToString());
			h.Add("NubPrimrayBpStyle", this._nubDrawStyleBpPrimary.ToString());
			h.Add("NubSecondaryBpStyle", this._nubDrawStyleBpSecondary.ToString());
			h.Add("NubDrawDeWhen", this._nubDrawDeWhen.ToString());
			h.Add("NubPrimaryDeStype", this._nubDrawStyleDePrimary.ToString());
			h.Add("ShowGrid", this._showGrid.ToString());
			h.Add("MinFreq", this._minFreq.ToString());
			h.Add("MaxFreq", this._maxFreq.ToString());
			h.Add("MinGain", this._minGain.ToString());
			h.Add("MaxGain", this._maxGain.ToString());
			h.Add("VertGrids", this._vertGridsPerPow.ToString());
			h.Add("VertTicks", this._vertTicksPerPow.ToString());
			h.Add("HorizGrids", this._horizGridEachDb.ToString());
			h.Add("HorizTicks", this._horizTickEachDb.ToString());
			h.Add("ShowBlocks", this._showBlocks.ToString());
			h.Add("BlockHeight", this._blockHeight.ToString());
			h.Add("BlockWidth", this._blockWidth.ToString());
			h.Add("BlockFont", Safe.FromFont(this._blockFont));
			// The count is taken from the array, not _numChannels, so it matches the channels
			// written in WriteComplexProperties.
			h.Add("ChannelCount", this._channels.Length.ToString());
			h.Add("ParametricPerChannel", this._numParametricCurvesPerChannel.ToString());
			h.Add("CrossoverPerChannel", this._numCrossoverCurvesPerChannel.ToString());
			h.Add("BandpassInSelector", this._bandpassInSelector.ToString());
			h.Add("DeEsserPerChannel", this._numDeEsserCurvesPerChannel.ToString());
			h.Add("FIRPerChannel", this._numFIRCurvesPerChannel.ToString());
			h.Add("ColorScheme", this._curveColorScheme.ToString());
			h.Add("ChannelVisibility", this._channelVisibility.ToString());
			h.Add("ShowSumCurve", this._showSumCurves.ToString());
			h.Add("ShowCompositeCurve", this._showCompositeCurve.ToString());
			h.Add("SumCurveThickness", this._sumCurveThickness.ToString());
			h.Add("CompositeCurveThickness", this._compositeCurveThickness.ToString());
			h.Add("SumCurveColor", Safe.FromColor(this._sumCurveColor));
			h.Add("CompositeCurveColor", Safe.FromColor(this._compositeCurveColor));
			h.Add("SampleRate", this._sampleRate.ToString());
			h.Add("InteractionDisabled", this._interactionDisabled.ToString());
			h.Add("SelChannel", this.SelectedChannelNumber.ToString());
			h.Add("ParentID", this._ParentID.ToString());
			h.Add("Version", this.Version.ToString());
		}

		/// <summary>
		/// Write the complex properties as their attributes to the given XmlTextWriter.
		/// </summary>
		/// <param name="w">The XmlTextWriter to write the complex properties to.</param>
		public override void WriteComplexProperties(XmlTextWriter w)
		{
			// The custom colors.
            w.WriteStartElement("ComplexProperties");
			w.WriteAttributeString("Tag", "CustomColors");
			int totalColors = this._curveColors.Length;
			w.WriteAttributeString("Count", totalColors.ToString());
			for (int i = 0; i < totalColors; i++)
			{
				string colorName = "Color" + i.ToString();
				w.WriteAttributeString(colorName, Safe.FromColor(this._curveColors[i]));
			}
			w.WriteEndElement();

			// The complex properties -- this includes all channels.
			// We have to write all of the channels in the list... I think... at least
			// the number of channels so we can handle computation.
			if (this._channels != null && this._channels.Length > 0)
			{
				w.WriteStartElement("ComplexProperties");
				w.WriteAttributeString("Tag", "Channels");
				int channelCount = this._channels.Length;
				w.WriteAttributeString("ChannelCount", channelCount.ToString());
				
				w.WriteStartElement("Channels");
				foreach (EQChannel channel in this._channels)
				{
					w.WriteStartElement("Control");
					channel.ToXml(w);
					w.WriteEndElement();
				}
				w.WriteEndElement();
				w.WriteEndElement();
			}

			base.WriteComplexProperties(w);
		}

		/// <summary>
		/// This function is used when reading each of the controls.
		/// It propagates the quantities to the parent type (i.e. TeltaNexControl)
		/// as well as adding the quantities associated with this type.
		/// </summary>
		/// <param name="h">The hash table to pull the properties from.</param>
		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties (h);

			// Names are set before the form exists, so only the name is kept until
			// DoCollaborations.
			this.SelectorPanelName = Safe.ToString(h["SelectorPanelName"]);
			this.ChannelSelectorName = Safe.ToString(h["ChannelSelectorName"]);
			this.WidgetPanelName = Safe.ToString(h["WidgetPanelName"]);
			this.WidgetPanelBName = Safe.ToString(h["WidgetPanelBName"]);
			// Margins, limits and block sizes are written straight to the fields, so the setters'
			// range checks do not apply to loaded values.
			this._marginWidth = Safe.ToInt(h["MarginWidth"], this._marginWidth);
			this._marginHeight = Safe.ToInt(h["MarginHeight"], this._marginHeight);
			this.GridColor = Safe.ToColor(h["GridColor"], this._gridColor);
			this.TickColor = Safe.ToColor(h["TickColor"], this._tickColor);
			this.CenterlineColor = Safe.ToColor(h["CenterlineColor"], this._centerlineColor);
			this._peqFillStyle = (CurveFillStyle)Safe.ToEnum(typeof(CurveFillStyle), h["PeqFillStyle"], this._peqFillStyle);
			this._peqLabelCurves = Safe.ToBool(h["PeqLabelCurves"], this._peqLabelCurves);
			this._bpLabelCurves = Safe.ToBool(h["BpLabelCurves"], this._bpLabelCurves);
			this._curveFont = Safe.ToFont(h["CurveFont"], this._curveFont);
			this._nubDiameter = Safe.ToFloat(h["NubDiameter"], this._nubDiameter);
			// The value missing from the file falls back to _nubDiameter, not _nubDiameterEx.
			this._nubDiameterEx = Safe.ToFloat(h["NubDiameterEx"], this._nubDiameter);
			this._nubDrawPeqWhen = (NubDrawWhen)Safe.ToEnum(typeof(NubDrawWhen), h["NubDrawPeqWhen"], this._nubDrawPeqWhen);
			this._nubDrawPeqWhich = (NubDrawWhich)Safe.ToEnum(typeof(NubDrawWhich), h["NubDrawPeqWhich"], this._nubDrawPeqWhich);
			this._nubDrawStylePeqPrimary = (NubDrawStyle)Safe.ToEnum(typeof(NubDrawStyle), h["NubPrimrayPeqStyle"], this._nubDrawStylePeqPrimary);
			this._nubDrawStylePeqSecondary = (NubDrawStyle)Safe.ToEnum(typeof(NubDrawStyle), h["NubSecondaryPeqStyle"], this._nubDrawStylePeqSecondary);
			this._nubDrawBpWhen = (NubDrawWhen)Safe.ToEnum(typeof(NubDrawWhen), h["NubDrawBpWhen"], this._nubDrawBpWhen);
			this._nubDrawBpWhich = (NubDrawWhich)Safe.ToEnum(typeof(NubDrawWhich), h["NubDrawBpWhich"], this._nubDrawBpWhich);
			this._nubDrawStyleBpPrimary = (NubDrawStyle)Safe.ToEnum(typeof(NubDrawStyle), h["NubPrimrayBpStyle"], this._nubDrawStyleBpPrimary);
			this._nubDrawStyleBpSecondary = (NubDrawStyle)Safe.ToEnum(typeof(NubDrawStyle), h["NubSecondaryBpStyle"], this._nubDrawStyleBpSecondary);
			this._nubDrawDeWhen = (NubDrawWhen)Safe.ToEnum(typeof(NubDrawWhen), h["NubDrawDeWhen"], this._nubDrawDeWhen);
			this._nubDrawStyleDePrimary = (NubDrawStyle)Safe.ToEnum(typeof(NubDrawStyle), h["NubPrimaryDeStype"], this._nubDrawStyleDePrimary);
			this._showGrid = Safe.ToBool(h["ShowGrid"], this._showGrid);
			this._minFreq = Safe.ToDouble(h["MinFreq"], this._minFreq);
			this._maxFreq = Safe.ToDouble(h["MaxFreq"], this._maxFreq);
			this._minGain = Safe.ToDouble(h["MinGain"], this._minGain);
			this._maxGain = Safe.ToDouble(h["MaxGain"], this._maxGain);
			// These four go through their setters, so out-of-range saved values keep the current
			// value.
			this.VertGridsPerPow = Safe.ToDouble(h["VertGrids"], this._vertGridsPerPow);
			this.VertTicksPerPow = Safe.ToDouble(h["VertTicks"], this._vertTicksPerPow);
			this.HorizGridEachDb = Safe.ToDouble(h["HorizGrids"], this._horizGridEachDb);
			this.HorizTickEachDb = Safe.ToDouble(h["HorizTicks"], this._horizTickEachDb);
			this._showBlocks = Safe.ToBool(h["ShowBlocks"], this._showBlocks);
			this._blockWidth = Safe.ToInt(h["BlockWidth"], this._blockWidth);
			this._blockHeight = Safe.ToInt(h["BlockHeight"], this._blockHeight);
			this._blockFont = Safe.ToFont(h["BlockFont"], this._blockFont);
			this._numChannels = Safe.ToInt(h["ChannelCount"], this._numChannels);
			this._numParametricCurvesPerChannel = Safe.ToInt(h["ParametricPerChannel"], this._numParametricCurvesPerChannel);
			this._numCrossoverCurvesPerChannel = Safe.ToInt(h["CrossoverPerChannel"], this._numCrossoverCurvesPerChannel);
			this._numDeEsserCurvesPerChannel = Safe.ToInt(h["DeEsserPerChannel"], this._numDeEsserCurvesPerChannel);
			this._numFIRCurvesPerChannel = Safe.ToInt(h["FIRPerChannel"], this._numFIRCurvesPerChannel);
			this._bandpassInSelector = Safe.ToBool(h["BandpassInSelector"], this._bandpassInSelector);

			this._curveColorScheme = (CurveColorScheme)Safe.ToEnum(typeof(CurveColorScheme), h["ColorScheme"], this._curveColorScheme);
			this.ChannelVisibility = (ChannelVisibility)Safe.ToEnum(typeof(ChannelVisibility), h["ChannelVisibility"], this._channelVisibility);
			this._showSumCurves = Safe.ToBool(h["ShowSumCurve"], this._showSumCurves);
			this._showCompositeCurve = Safe.ToBool(h["ShowCompositeCurve"], this._showCompositeCurve);
			this._sumCurveThickness = Safe.ToFloat(h["SumCurveThickness"], this._sumCurveThickness);
			this._compositeCurveThickness = Safe.ToFloat(h["CompositeCurveThickness"], this._compositeCurveThickness);
			this._sumCurveColor = Safe.ToColor(h["SumCurveColor"], this._sumCurveColor);
			this._compositeCurveColor = Safe.ToColor(h["CompositeCurveColor"], this._compositeCurveColor);
			
			this._sampleRate = Safe.ToInt(h["SampleRate"], this._sampleRate);
			this._interactionDisabled = Safe.ToBool(h["InteractionDisabled"], this._interactionDisabled);
			// Channels are read later in ReadComplexProperties, so this selection finds no channel
			// and that path selects channel 0 again.
			this.SelectedChannelNumber = Safe.ToInt(h["SelChannel"], this.SelectedChannelNumber);
			this._ParentID = Safe.ToGuid(h["ParentID"], this._ParentID);
		}

		public override void ReadComplexProperties(XmlTextReader r, string tag)
		{
			// Reads in the custom colors.
			if (tag == "CustomColors")
			{
				int totalColors = Safe.ToInt(r.GetAttribute("Count"), 0);
				// The color array is replaced with exactly Count entries; a Count of 0 leaves an
				// empty array.
				this._curveColors = new Color[totalColors];
				for (int i = 0; i < totalColors; i++)
				{
					string colorName = "Color" + i.ToString();
					this._curveColors[i] = Safe.ToColor(r.GetAttribute(colorName));
				}
				
			}

			// Reads in each of the channels.
			else if (tag == "Channels")
			{
				this._numChannels = Safe.ToInt(r.GetAttribute("ChannelCount"), 0);
				// Slots are sized from ChannelCount; more Control elements than that would overrun
				// the array.
				this._channels = new EQChannel[_numChannels];

				int nextChannelIndex = 0;

				// Reads until the Channels end element, so the reader is left on it for the Read
				// below.
				while (r.Read())
				{
					if (r.NodeType == XmlNodeType.Element)
					{
						if (!r.IsEmptyElement && (r.Name == "Control"))
						{
							string ty = r.GetAttribute("Type");
							string asm = r.GetAttribute("Assembly");
							string name = r.GetAttribute("Name");
							IDesignerHost host = (IDesignerHost)this.Container;

							Control c = SerializationControlFactory.CreateControl(ty, asm);
							IControlInfo info = c as IControlInfo;
							if (info != null)
							{
								if (host != null)
								{
									INameCreationService svc = (INameCreationService)host.GetService(typeof(INameCreationService));
									// Under a designer a saved name is used only if it is valid
									// and not already taken.
									if (svc.IsValidName(name) && host.Container.Components[name] == null)
										info.CtrlName = name;
								}
								else
									info.CtrlName = name;
							}
							if (c is EQChannel)
							{
								EQChannel channel = (EQChannel)c;
								_channels[nextChannelIndex++] = channel;
								channel.ParentGraph = this;
								channel.LiveControl = this.LiveControl;
								// FromXml runs before Attach, so the channel binds to the
								// parameters it just read.
								channel.FromXml(r);
								channel.Attach();
							}
						}
					}
					else if (r.NodeType == XmlNodeType.EndElement)
					{
						if (r.Name == "Channels")
							break;
					}
				}
				this.SetSelectedChannel(0, null);
				r.Read();
			}
			base.ReadComplexProperties(r, tag);
		}
	#endregion

	// ----------------------------------------------------------------------
		#region Connection To Golem

		public void ConnectGolem(IQNetAddress addr)
		{
			// Initializes the various other parameters.
			int channelCurveNum = 0;
			for (int channelNum = 0; channelNum < _numChannels; channelNum++)
			{
				EQChannel channel = _channels[channelNum];
				StateVariableItem[] svis = null;

				// Parametrics...
				for (int i = 0; i < _numParametricCurvesPerChannel; i++)
				{
					// Assumes the first _numParametricCurvesPerChannel curves of each channel are
					// parametrics, as the builders create them.
					TeltaNexParametricEQCurve peq = (TeltaNexParametricEQCurve)channel[i];
					PEQ_Params[] peqParams = new PEQ_Params[1];
					PEQ_Params peq0 = new PEQ_Params();
					peqParams[0] = peq0;
					// Each parametric gets six consecutive addresses, 10 per curve from 100. For
					// curve 3 they are 130 to 135.
					peq0._ActiveSVI = new StateVariableItem(
						addr,
						(ushort)(channelCurveNum * 10 + 100),
						(ushort)1
					);
					peq0._FrequencySVI = new StateVariableItem(
						addr,
						(ushort)(channelCurveNum * 10 + 101),
						(ushort)2
					);
					peq0._GainSVI = new StateVariableItem(
						addr,
						(ushort)(channelCurveNum * 10 + 102),
						(ushort)3
					);
					peq0._QSVI = new StateVariableItem(
						addr,
						(ushort)(channelCurveNum * 10 + 103),
						(ushort)4
					);
					peq0._SlopeSVI = new StateVariableItem(
						addr,
						(ushort)(channelCurveNum * 10 + 104),
						(ushort)5
					);
					peq0._FilterTypeSVI = new StateVariableItem(
						addr,
						(ushort)(channelCurveNum * 10 + 105),
						(ushort)6
					);

					// Should get repainted on the GUI whenever the first
					// SVI is.
					peq.Parameters = peqParams;
					// Gain alternates +10 and -10 dB between channels.
					peq.GainDB = 10 * (int)Math.Pow(-1, channelNum);
					// The default centre is 40 Hz times 2^(i mod 10). For i = 3 it is 320 Hz.
					peq.CenterFreq = (float)Math.Pow(2.0, (double)i % 10) * 40.0f;

					channelCurveNum++;
				}

				// crossovers...
				for (int i = this._numParametricCurvesPerChannel;
					i < this._numParametricCurvesPerChannel + this._numCrossoverCurvesPerChannel;
					i++)
				{
					TeltaNexCrossoverCurve cl = (TeltaNexCrossoverCurve)channel[i];
					// Each crossover curve is linked to the channel's struct passed in
					// from Golem.
					svis = new StateVariableItem[7];
					// Crossover parameters use 8 addresses per channel starting at 51. For channel
					// 1 they are 59 to 65.
					svis[0] = new StateVariableItem(
						addr,
						(ushort)(channelNum * 8 + 50 + 1),
						(ushort)21
					);
					svis[1] = new StateVariableItem(
						addr,
						(ushort)(channelNum * 8 + 50 + 2),
						(ushort)22
					);
					svis[2] = new StateVariableItem(
						addr,
						(ushort)(channelNum * 8 + 50 + 3),
						(ushort)24
					);
					svis[3] = new StateVariableItem(
						addr,
						(ushort)(channelNum * 8 + 50 + 4),
						(ushort)23
					);
					svis[4] = new StateVariableItem(
						addr,
						(ushort)(channelNum * 8 + 50 + 5),
						(ushort)25
					);
					svis[5] = new StateVariableItem(
						addr,
						(ushort)(channelNum * 8 + 50 + 6),
						(ushort)27
					);
					svis[6] = new StateVariableItem(
						addr,
						(ushort)(channelNum * 8 + 50 + 7),
						(ushort)26
					);

					cl.StateVariableItems = svis;

					cl.BandpassGain = 0.0;
					cl.HighpassFrequency = 20.0;
					cl.LowpassFrequency = 20000.0;

					// This should get repainted on the GUI whenever the first SVI
					// is (H/LP Gain).

					channelCurveNum++;
				}

				// Output...
				svis = new StateVariableItem[1];
				// Channel output sits at channelNum * 8 + 50, just below that channel's crossover
				// addresses.
				svis[0] = new StateVariableItem(
					addr,
					(ushort)(channelNum * 8 + 50),
					(ushort)1
				);
				channel.StateVariableItems = svis;
			}

			if (!this.InDevStudioMode)
				TeltaNexStorage.IsDirty = true;
		}
		#endregion

	// ----------------------------------------------------------------------
		#region Attachment Methods
		protected override void AttachSVBuddies(StateVariable selectedSV, ISVBuddiesBase svBuddies)
		{
			Storage.Object selectedObj = (Storage.Object)selectedSV.Parent;
			// Present user options...

			MyBuddyForm buddyForm = new MyBuddyForm(new System.Text.StringBuilder("Do you want to attach the Channel or just the Band? If you attach the channel, a new channel will be created. If you attach the band, a new band will be added to the channel that is currently selected."));

			ISVBuddies iSVcheckifOutput = selectedSV as ISVBuddies;

			// Node parents always mean a band and output SVs or forms hosting always mean a
			// channel; only the remaining cases ask the user.
			if (selectedObj.Parent != null)
			{
				if (selectedObj.Parent is Node && !(selectedObj.Parent is Storage.Object))
				{
					buddyForm.ButtonState = MyBuddyForm.ButtonPressed.Band;
				}
				else if (iSVcheckifOutput != null && ((ISVBuddiesBase)iSVcheckifOutput).MyBuddyType == BuddyType.OUTPUT ||
						this.IsContainedInFormsHost == true)
				{
					 buddyForm.ButtonState = MyBuddyForm.ButtonPressed.Channel;
				}
				else
				{
					 buddyForm.ShowDialog();
				}
			}

			// Check if either button was pressed.
			if (buddyForm.ButtonState == MyBuddyForm.ButtonPressed.Channel)
			{
				AddChannelToGraph(selectedObj);
			}
			else if (buddyForm.ButtonState == MyBuddyForm.ButtonPressed.Band)
			{
				AddBandToChannel(selectedSV, svBuddies, selectedObj);
			}
		}

		/// <summary>
		/// Add a channel to the graph.
		/// </summary>
		/// <param name="obj"></param>
		private void AddChannelToGraph(Storage.Object obj)
		{
			if (this.Channels.Length == 0)
			{
				this.SetChannelCount(1);
			}
			else
				this.SetChannelCount(this.ChannelCount + 1);
			
			var newStateVariables = new List<StateVariable>();
			// Insert(0, ...) reverses the collection order before the curves are built.
			foreach (StateVariable stateVar in obj.StateVariables.Collection)
			{
				newStateVariables.Insert(0, stateVar);
			}

			ConstructCurve(newStateVariables, this);
		}

		/// <summary>
		/// Add a band to a channel.
		/// </summary>
		/// <param name="selectedSV"></param>
		/// <param name="svBuddies"></param>
		/// <param name="obj"></param>
		private void AddBandToChannel(StateVariable selectedSV, ISVBuddiesBase svBuddies, Storage.Object obj)
		{
			// With no channels, one is built holding just the new band type, after all counts are
			// reset.
			if (this.Channels.Length < 1)
			{
				//Like in OnNewChannelLoad, create a first channel in the current graph TeltaNexEQGraph instance.
				//Then, add the band passed in.
				ResetCurvesPerChannel();

				if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.PEQ ||
					svBuddies.MyBuddyGroup == BuddyProcessingGroups.RATIO ||
					svBuddies.MyBuddyGroup == BuddyProcessingGroups.TRANSIENTALGO)
				{
					this.SetNumParametricCurvesPerChannel(1);
				}
				else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.BANDPASS)
				{
					this.SetNumCrossoverCurvesPerChannel(1);
				}
				else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.DEESSER)
				{
					this.SetNumDeEsserCurvesPerChannel(1);
				}
				else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.FIRIIR)
				{
					this.SetNumFIRCurvesPerChannel(1);
				}

				// The spawn creates one channel from the count set earlier, and AddNewChannel then
				// adds to it, with the count set to 1 again before.
				this.SpawnGraphCurveHierarchy();
				this.SetChannelCount(1);
				this.AddNewChannel();
				this.SetSelectedChannel(0, null);
			}
			else
			{
				if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.PEQ ||
					svBuddies.MyBuddyGroup == BuddyProcessingGroups.RATIO ||
					svBuddies.MyBuddyGroup == BuddyProcessingGroups.TRANSIENTALGO)
				{
					this.SetNumParametricCurvesPerChannel(this.NumParametricCurvesPerChannel + 1);
					this.AddNewCurves(1, 0, 0, 0, this.Channels[this.SelectedChannelNumber]);
				}
				else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.BANDPASS)
				{
					this.SetNumCrossoverCurvesPerChannel(this.NumCrossoverCurvesPerChannel + 1);
					this.AddNewCurves(0, 1, 0, 0, this.Channels[this.SelectedChannelNumber]);
				}
				else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.DEESSER)
				{
					this.SetNumDeEsserCurvesPerChannel(this.NumDeEsserCurvesPerChannel + 1);
					this.AddNewCurves(0, 0, 1, 0, this.Channels[this.SelectedChannelNumber]);
				}
				else if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.FIRIIR)
				{
					this.SetNumFIRCurvesPerChannel(this.NumFIRCurvesPerChannel + 1);
					this.AddNewCurves(0, 0, 0, 1, this.Channels[this.SelectedChannelNumber]);
				}
			}

			// Here is where you'd need to add some options for picking a different channel
			int curChannel = this.SelectedChannelNumber;
			// The new band is the last curve of the selected channel, so SetCurveParameters reads
			// index curveNumber - 1.
			int curveNumber = this.Channels[curChannel].Curves.Length;
			BuddyProcessingGroups buddyType = svBuddies.MyBuddyGroup;

			if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.PEQ ||
				svBuddies.MyBuddyGroup == BuddyProcessingGroups.RATIO ||
				svBuddies.MyBuddyGroup == BuddyProcessingGroups.TRANSIENTALGO)
			{

				int[] buddyIDs = selectedSV.GetBuddySVIDs();
				//For Range checking.
				for (int j = 0; j < selectedSV.GetBuddyCount(); j++)
				{
					StateVariable sv = obj.StateVariables[(ushort)buddyIDs[j]];
					// An OUTPUT buddy becomes the item of the last channel, not of the selected
					// one.
					if (sv is ISVBuddiesBase && ((ISVBuddiesBase)sv).MyBuddyType == BuddyType.OUTPUT)
					{
						// Create State Variable Item From that.
						StateVariableItem[] svis = new StateVariableItem[1];
						svis[0] = new StateVariableItem(sv);
						svis[0].iAddr = obj.IQAddress;
						svis[0].nubIdx = 1;
						this.Channels[this.Channels.Length - 1].StateVariableItems = svis;
						if (this.Channels.Length - 1 == 0)
							this.SetSelectedChannel(0, null);
						Attach(svis);
						this.RedrawChannelSelector();
					}
				}

				SetCurveParameters(new PEQ_Params(), selectedSV, curveNumber, curChannel, obj);
			}
			else if (buddyType == BuddyProcessingGroups.BANDPASS)
			{
				SetCurveParameters(new Bandpass_Params(), selectedSV, curveNumber, curChannel, obj);
			}
			else if (buddyType == BuddyProcessingGroups.DEESSER)
			{
				SetCurveParameters(new DeEsser_Params(), selectedSV, curveNumber, curChannel, obj);
			}
			else if (buddyType == BuddyProcessingGroups.FIRIIR)
			{
				SetCurveParameters(new FIRIIR_Params(), selectedSV, curveNumber, curChannel, obj);
			}
		}

		private void SetCurveParameters(GraphParamBase param, StateVariable sv, int curveNumber, int channelNumber, Storage.Object obj)
		{
			GraphParamBase[] parameters = new GraphParamBase[1];
			ISVBuddiesBase svBuddies = sv as ISVBuddiesBase;
			param.AttachBuddies(svBuddies, obj);
			parameters[0] = param;
			TeltaNexEQCurve curve = this.Channels[channelNumber].Curves[curveNumber - 1];
			curve.Parameters = parameters;
		}

		private void ResetCurvesPerChannel()
		{
			_numParametricCurvesPerChannel = 0;
			_numCrossoverCurvesPerChannel = 0;
			_numDeEsserCurvesPerChannel = 0;
			_numFIRCurvesPerChannel = 0;
		}

		protected override void AttachObjectOrNode(List<Storage.StateVariable> svList, bool isObject, bool isNode)
		{
			// No new effects are allowed to be created if the node was dragged and
			// there is no mode, so be sure to filter that out!
			if (isNode && !isObject)
			{
				// Look for groups of stretches with alternating OUTPUT and not OUTPUT
				// with the same address...
				Predicate<StateVariableItem> macPred  = null;

				List<StateVariableItem> newSVIList = new List<StateVariableItem>();
				// svList is split into runs of consecutive SVs sharing an object address; each run
				// is one candidate channel.
				for (int i = 0; i < svList.Count; /* Increment at end of block... */ )
				{
					newSVIList.Clear();
					StateVariableItem item1 = new StateVariableItem(svList[i]);
					newSVIList.Add(item1);

					int j;
					for (j = i + 1; j < svList.Count; j++)
					{
						StateVariableItem item2 = new StateVariableItem(svList[j]);
						if (item1.ObjectAddrStr != item2.ObjectAddrStr)
							break;

						newSVIList.Add(item2);
					}

					i = j;
					List<StateVariableItem> svis = GetSVIList();
					if (macPred == null) {
						// The predicate captures newSVIList, which is cleared and refilled each
						// round, so it always tests the current run's address.
						macPred = svisvi => svisvi.iAddr == newSVIList[0].iAddr;
					}
					// A run whose address is already bound to this graph does not add a channel.
					if (svis.Find(macPred) == null)
					{
						TeltaNexEQGraph newChannelGraph = SetupChannelsForGraph();
						ConstructCurve(newSVIList, newChannelGraph);
					}
				}
			}
			else	//if object
			{
				TeltaNexEQGraph newChannelGraph = SetupChannelsForGraph();
				ConstructCurve(svList, newChannelGraph);
			}
		}

		private TeltaNexEQGraph SetupChannelsForGraph()
		{
			TeltaNexEQGraph currentGraph = this;
			// Every attach switches the graph to single-channel view and band colours.
			currentGraph.ChannelVisibility = ChannelVisibility.SINGLE_VISIBLE;
			currentGraph.ColorScheme = CurveColorScheme.BY_BAND;

			// Only raises the count; the caller builds the channel from it.
			if (currentGraph.Channels.Length == 0)
				currentGraph.SetChannelCount(1);
			else
				currentGraph.SetChannelCount(currentGraph.ChannelCount + 1);

			return currentGraph;
		}

		private void ConstructCurve(List<StateVariableItem> sviList, TeltaNexEQGraph graph)
		{
			List<StateVariable> newSVList = new List<StateVariable>();
			foreach (StateVariableItem item in sviList)
			{
				newSVList.Add(item.SV);
			}
			ConstructCurve(newSVList, graph);
		}

		/// <summary>
		/// Whether a band's buddy IDs are already in the list: two bands are the same when their
		/// IDs, leaving out the exceptions (the channel's output), are the same.
		/// </summary>
		private static bool FindArrayInList(int[] buddyIDs, List<int[]> list, List<int> exceptionList)
		{
			List<int> ids = new List<int>(buddyIDs);
			ids.RemoveAll(exceptionList.Contains);
			ids.Sort();
			foreach (int[] other in list)
			{
				List<int> otherIds = new List<int>(other);
				otherIds.RemoveAll(exceptionList.Contains);
				otherIds.Sort();
				if (otherIds.Count == ids.Count && otherIds.TrueForAll(delegate(int id) { return ids.Contains(id); }))
					return true;
			}
			return false;
		}

		private void ConstructCurve(List<StateVariable> stateVariables, TeltaNexEQGraph graph)
		{
			List<int> exceptionList = new List<int>();

            // Only the first OUTPUT buddy found is used; its ID is kept out of the band grouping.
            int outputID = -1;
			//Find the Output buddy so it can be added to the channel that was selected from the buddyForm.
			foreach (StateVariable sv in stateVariables)
			{
				if (sv != null && sv.HasValidBuddies())
				{
					int[] buddyIDs = sv.GetBuddySVIDs();
					ISVBuddiesBase sVBuddies = sv as ISVBuddiesBase;
					if (sVBuddies.MyBuddyType == BuddyType.OUTPUT)
					{
						outputID = buddyIDs[0];
						break;
					}
				}
			}
			if (outputID != -1)
				exceptionList.Add(outputID);

			List<int[]> buddyIDsInFlow = new List<int[]>();
			foreach (StateVariable sv in stateVariables)
			{
				if (sv != null && sv.HasValidBuddies())
				{
					ISVBuddiesBase sVBuddies = sv as ISVBuddiesBase;
					//Add everying else.
					if (sVBuddies.MyBuddyType != BuddyType.OUTPUT)
					{
						int[] buddyIDs = sv.GetBuddySVIDs();
						if (buddyIDsInFlow.Count == 0)
						{
							buddyIDsInFlow.Add(buddyIDs);
						}
						else
						{
							// Buddy groups already seen are skipped, so the list length is the
							// number of distinct bands.
							if (!FindArrayInList(buddyIDs, buddyIDsInFlow, exceptionList))
                                buddyIDsInFlow.Add(buddyIDs);
						}
					}
				}
			}

			// Set the number of EQ's per Channel.
			this.ResetCurvesPerChannel();

			// The first SV with buddies decides the curve type; every band in the channel is
			// treated as that one type.
			foreach (StateVariable sv in stateVariables)
			{
				if (sv.HasValidBuddies())
				{
					ISVBuddiesBase stateVarBuddies = sv as ISVBuddiesBase;
					if (stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.PEQ ||
						stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.RATIO ||
						stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.TRANSIENTALGO)
						graph.SetNumParametricCurvesPerChannel(buddyIDsInFlow.Count);
					else if (stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.BANDPASS)
						graph.SetNumCrossoverCurvesPerChannel(buddyIDsInFlow.Count);
					else if (stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.DEESSER)
						graph.SetNumDeEsserCurvesPerChannel(buddyIDsInFlow.Count);
					else if (stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.FIRIIR)
						graph.SetNumFIRCurvesPerChannel(buddyIDsInFlow.Count);

					break;
				}
			}

			// We could check length here than have seperate case statements for creating more than one channels
			// but the way it is now seems to work perfectly fine so far.
			if (graph.Channels.Length < 1)
			{
				graph.SpawnGraphCurveHierarchy();
			}
			else
			{
				graph.AddNewChannel();
			}

			//Add Output buddy and add it to the channel that was selected from the buddyForm.
			if (outputID != -1)
			{
                StateVariable outputSV = null;
                foreach (StateVariable sv in stateVariables)
                {
                    if (sv.ID == outputID)
                        outputSV = sv;
                }
				if (outputSV != null && outputSV.HasValidBuddies())
				{
					ISVBuddiesBase sVBuddies = outputSV as ISVBuddiesBase;
					if (sVBuddies.MyBuddyType == BuddyType.OUTPUT)
					{	
						StateVariableItem[] svis = new StateVariableItem[1];

						svis[0] = new StateVariableItem(outputSV);
						// Without an object parent the output is not bound, and the band
						// parameters are not set either.
						Storage.Object obj = stateVariables[0].Parent as Storage.Object;
						if (obj == null)
							return;
						svis[0].iAddr = obj.IQAddress;
						svis[0].nubIdx = 1;
						graph.Channels[graph.Channels.Length - 1].StateVariableItems = svis;
						if (graph.Channels.Length - 1 == 0)
							graph.SetSelectedChannel(0, null);
						Attach(svis);
						graph.RedrawChannelSelector();
					}
				}
			}

			// Iterate thru the whole list of StateVariableItems
			//
			// This is now a LPA + GPA max 1 freq sel + 9 LPA's
			// Parametrics Should be first...
			this.BuddiesUnite(stateVariables, graph, exceptionList);
			graph.SetSelectedChannel(0, null);
			
		}

		private void BuddiesUnite(List<StateVariable> stateVariables, TeltaNexEQGraph graph, List<int> exceptionList)
		{
			// Reads the count after the channel was added, so channelIndex - 1 below is the new
			// channel.
			int channelIndex = graph.ChannelCount;
			int curveIndex = 0;
			Storage.Object obj = stateVariables[0].Parent as Storage.Object;
			if (obj == null)
				return;

			//Set EQCurve parameters.
			for (ushort i = 0; i < stateVariables.Count; i++)
			{
				StateVariable sv = stateVariables[i];
				if (sv.HasValidBuddies())
				{
					ISVBuddiesBase stateVarBuddies = sv as ISVBuddiesBase;
					if (stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.PEQ ||
						stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.RATIO ||
						stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.TRANSIENTALGO)
					{
						this.SetCurveParameters(new PEQ_Params(), sv, ref i, channelIndex, ref curveIndex, exceptionList.Count, obj);
					}
					else if (stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.BANDPASS)
					{
						this.SetCurveParameters(new Bandpass_Params(), sv, ref i, channelIndex, ref curveIndex, exceptionList.Count, obj);
					}
					else if (stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.DEESSER)
					{
						this.SetCurveParameters(new DeEsser_Params(), sv, ref i, channelIndex, ref curveIndex, exceptionList.Count, obj);
					}
					else if (stateVarBuddies.MyBuddyGroup == BuddyProcessingGroups.FIRIIR)
					{
						this.SetCurveParameters(new FIRIIR_Params(), sv, ref i, channelIndex, ref curveIndex, exceptionList.Count, obj);
					}
				}
			}
		}

		private void SetCurveParameters(GraphParamBase param, StateVariable sv, ref ushort counter, int channelIndex, ref int curveIndex, int numExceptions, Storage.Object obj)
		{
			ISVBuddiesBase stateVarBuddies = sv as ISVBuddiesBase;
			if (stateVarBuddies.MyBuddyType != BuddyType.OUTPUT)
			{
				param.AttachBuddies(stateVarBuddies, obj);

				// Groups beyond the channel's curve count are skipped without error.
				if (curveIndex < this.Channels[channelIndex - 1].Curves.Length)
				{
					// Moves the caller's index past the rest of this buddy group, less the output
					// exceptions, so each group fills one curve.
					counter += (ushort)((int)sv.GetBuddyCount() - 1 - numExceptions);
					this.Channels[channelIndex - 1].Curves[curveIndex++].Parameters = new GraphParamBase[] { param };
				}

			}
		}

		/// <summary>
		/// This function gets a list of all of the TELTANEX addresses on the 
		/// device that is represented in the current control.
		/// 
		/// The first implementation is specific to each control.  The second,
		/// later implementation will be generic to all TELTANEX controls, and
		/// will be inherited or compatibilityized.
		/// </summary>
		/// <returns>A list of all of the TELTANEX Addresses in the control.</returns>
		public override List<ushort> GetReaddressableDeviceAddrs()
		{
			// Puts all of my own addresses onto it.
			List<ushort> list = base.GetReaddressableDeviceAddrs();

			// Then put in each of the channels (and therefore the channels will put in
			// each of their curve info).
			foreach (EQChannel channel in this._channels)
			{
				List<ushort> nextList = channel.GetReaddressableDeviceAddrs();
				foreach (ushort addr in nextList)
				{
					// Duplicate addresses are added only once, so the list holds each address at
					// most once.
					if (!list.Contains(addr))
						list.Add(addr);
				}
			}
			return list;
		}

		public override ushort GetClassIDFromAddress(ushort addr)
		{
			// If the address is within myself...
			ushort result = base.GetClassIDFromAddress(addr);
			// The graph's own addresses are checked first; 0 means not found.
			if (result != 0)
				return result;

			foreach (EQChannel channel in this._channels)
			{
				result = channel.GetClassIDFromAddress(addr);
				if (result != 0)
					return result;
			}
			return 0;
		}

		/// <summary>
		/// Method to readdress the address...
		/// (right now this is the exact same as the old readdress
		/// method, but that is awkward from being overloaded that long,
		/// so we are going to rework it.
		/// </summary>
		/// <param name="addressMap">Mapping of old addresses to new addresses.</param>
		public override void Readdress(Dictionary<ushort, ushort> addressMap)
		{
			base.Readdress(addressMap);
			foreach (EQChannel channel in _channels)
			{
				channel.Readdress(addressMap);
			}
			this.AssessControlAttachMode();
		}

		/// <summary>
		/// Bumps the address by a specified amount...  Called from the disk object.
		/// 
		/// All 'override BumpImpl' implementations in all classes outside of
		/// TeltaNexControl (or inheriting from TeltaNexControl) *** MUST *** call base.BumpImpl().
		/// </summary>
		/// <param name="bumpAmount">The amount to bump by.</param>
		/// <param name="type">Unused.</param>
		public override void BumpAddress(int bumpAmount, BumpType type)
		{
			// Channels are bumped before the base class.
			foreach (EQChannel channel in _channels)
			{
				channel.BumpAddress(bumpAmount, type);
			}
			base.BumpAddress(bumpAmount, type);
		}
		#endregion

	// ----------------------------------------------------------------------
		#region Drag & Drop Helpers
		/// <summary>
		/// Makes the queue/load request.
		/// </summary>
		/// <param name="newNode"></param>
		protected override void DropNodeList(List<Node> newNode)
		{
			//gets new state variable list
			List<StateVariableItem> newSVList = GenNewObjectSVList(newNode, GetSVIList());
			this.AddStateVariables(newSVList);
		}

		/// <summary> Copies the state variable values from the source... </summary>
		/// <param name="src"> The control to copy the state variable values from. </param>
		public void CopySVValues(TeltaNexEQGraph src)
		{
			// Values are copied only when both graphs have the same channel count, channel by
			// channel by index.
			if (this.Channels.Length == src.Channels.Length)
			{
				for (int i = 0; i < src.Channels.Length; i++)
				{
					this.Channels[i].CopySVValues(src.Channels[i]);
				}
			}
		}
		#endregion
	}
}
