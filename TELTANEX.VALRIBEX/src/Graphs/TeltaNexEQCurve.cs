/*
 * An abstract Windows Forms control stands for one EQ curve that a parent TeltaNexEQGraph draws,
 * rather than a curve that paints itself. Once it is parented to a graph, it hides and disables
 * itself, paints nothing, and passes its mouse events to the graph with coordinates shifted by the
 * graph's margins. Setters that change appearance or identity call InvalidateHelper, which
 * repaints the graph and marks the parent channel's summed curve stale. Four static color
 * matrices, built once, set saturation and alpha by selected and active state. Subclasses supply
 * the gain math, parameters, nubs and labels; ReadProperties and WriteProperties persist the
 * identifying fields through a hashtable.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
	[Designer(typeof(TeltaNexEQCurveDesigner))]
	public abstract class TeltaNexEQCurve : TeltaNexSVControl
	{		
		/// <summary>
		/// Marks a curve that has no index yet; _curveIndex starts at this value until CurveIndex
		/// or ReadProperties sets it.
		/// </summary>
		public const int BogusCurveIndex = -1;

		protected int _curveIndex = BogusCurveIndex;            //index of a curve within a channel.
		protected bool _active = true;                          //IsActive of this filter.

		protected TeltaNexEQGraph _parentGraph = null;              //the graph to which this curve belongs.
		protected EQChannel _parentChannel = null;              //the channel to which this curve belongs

		protected int _bandNumber;								//the band number to which this curve belongs.
		protected int _channelNumber;							//the channel number to which this curve belongs.
		
		protected TeltaNexCurveType _curveType;						//the type of this curve.

		protected bool _isSelected;       						//whether this curve is selected right now.
		protected bool _isVisible = true;							//whether this curve is visible right now.

		protected System.Drawing.PointF[] _points;

		protected Color _color;									//the color of this curve.
		protected string _curveLabel;							//Seen by user in header widget.		
		protected string _blockLabel = string.Empty;			//Hidden from user; not stored persistently used for special labeling
		private bool _drawBlockLabel = true;					//Indicates whether block label has been drawn for this curve.

		/////////////////////////COLOR STUFF////////////////////////////

		protected static System.Drawing.Imaging.ColorMatrix	_SelectedActiveMatrix;		// the color matrix for transform to draw selected and active curves.
		/// <summary>
		/// The four matrices are static, so every curve shares them; the static constructor fills
		/// them before any instance exists.
		/// </summary>
		protected static System.Drawing.Imaging.ColorMatrix	_UnselectedActiveMatrix;	// the color matrix for transform to draw unselected and active curves.
		protected static System.Drawing.Imaging.ColorMatrix	 _SelectedInactiveMatrix;	// the color matrix for transform to draw selected and inactive curves.
		protected static System.Drawing.Imaging.ColorMatrix	_UnselectedInactiveMatrix;	// the color matrix for transform to draw unselected and inactive curves.
		/////////////////////////COLOR STUFF////////////////////////////


		///////////////////////////////METHODS/////////////////////////


		public TeltaNexEQCurve()
		{
			// SupportsTransparentBackColor must be set before BackColor becomes Transparent on the
			// line below, because Windows Forms rejects a transparent back color on a control
			// without this style.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			// The curve is not selectable, so clicking it does not move focus to it.
			SetStyle(ControlStyles.Selectable, false);
			this.BackColor = Color.Transparent;
		}

        /// <summary>
        /// Saturation and alpha fall from full color to faint: selected active is 1.0/1.0,
        /// unselected active 0.6/0.75, selected inactive 0.3/0.5 and unselected inactive 0.1/0.5.
        /// </summary>
        static TeltaNexEQCurve()
		{
			Single saturation;
			Single alpha;

			saturation = 1.0f;
			alpha = 1.0f;
			MakeColorMatrix(saturation , alpha, ref _SelectedActiveMatrix);

			saturation = 0.6f;
			alpha = 0.75f;
			MakeColorMatrix(saturation , alpha, ref _UnselectedActiveMatrix);

			saturation = 0.3f;
			alpha = 0.5f;
			MakeColorMatrix(saturation , alpha, ref _SelectedInactiveMatrix);

			saturation = 0.1f;
			alpha = 0.5f;
			MakeColorMatrix(saturation , alpha, ref _UnselectedInactiveMatrix);
		}

		/// <summary>
		/// Each output color channel is saturation times the input channel, plus (1 - saturation)
		/// times the luma of the input, with luma weighted 0.299/0.587/0.114. With saturation 1 the
		/// color part is the identity, and with 0 every pixel turns gray. Example with saturation
		/// 0.6 and pure red (1,0,0): redWeight = 0.4*0.299 = 0.1196, so the output is R 0.7196, G
		/// 0.1196, B 0.1196.
		/// </summary>
		private static void MakeColorMatrix(Single saturation, Single alpha, ref System.Drawing.Imaging.ColorMatrix matrix)
		{
			Single redWeight = (1.0f - saturation) * 0.299f;
			Single greenWeight = (1.0f - saturation) * 0.587f;
			Single blueWeight = (1.0f - saturation) * 0.114f;

			float[][] elements = new float[][]
			{
				new float[] {redWeight + saturation, redWeight, redWeight, 0, 0},
				new float[] {greenWeight, greenWeight + saturation, greenWeight, 0, 0},
				new float[] {blueWeight, blueWeight, blueWeight + saturation, 0, 0},
				new float[] {0, 0, 0, alpha, 0},
				new float[] {0, 0, 0, 0, 1}
			};

			// The fourth row scales only alpha. The fifth row keeps the translation terms at zero,
			// so colors are scaled and never offset.
			matrix = new System.Drawing.Imaging.ColorMatrix(elements);
		}

		protected override void Dispose( bool disposing )
		{

			// Clearing the graph, channel and point references stops a disposed curve from keeping
			// those objects reachable.
			if( disposing )
			{
                _parentGraph = null;
                _parentChannel = null;
				_points = null;
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Returns an amplitude ratio. ComputeGainDB turns it into decibels with 20*log10.
		/// </summary>
		public abstract double ComputeGain(double frequency);

		public abstract GraphParamBase[] Parameters
		{
			get;
			set;
		}

		public abstract WidgetCollaborationType CollaborationType
		{
			get;
		}

		#region Properties
        [Browsable(false)]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
       	public bool Stale
        {
            // Stale always reads false, and the setter discards the value it is given.
            get { return false;}
            set {}
        }

		#region Appearance Properties

		[PropertyOrder(50)]
		[Category("Filter Property")]
		[Browsable(false)]
		[DisplayName("Index")]
		[Description("The index of a curve within a channel.")]
		public int CurveIndex
		{
			get {return _curveIndex;}
			set
			{
				// This setter, like the BandNumber, ChannelNumber, IsVisible, Active, IsSelected
				// and CurveLabel setters, calls InvalidateHelper so the graph repaints and the
				// channel's summed curve is rebuilt.
				_curveIndex = value;
				InvalidateHelper();
			}
		}

		[PropertyOrder(55)]
		[Category("Filter Property")]
		[DisplayName("Band Number")]
		[Description("The band number of a curve within a channel.")]
		[Browsable(false)]
		public virtual int BandNumber
		{
			get {return _bandNumber;}
			set
			{
				_bandNumber = value;
				InvalidateHelper();
			}
		}

		[PropertyOrder(60)]
		[Category("Filter Property")]
		[DisplayName("Channel Number")]
		[Description("The channel number that this curve belongs to.")]
		[Browsable(false)]
		public virtual int ChannelNumber
		{
			get {return _channelNumber;}
			set
			{
                _channelNumber = value; 
				InvalidateHelper();
			}
		}

		[Browsable(false)]
		public virtual bool InSelector
		{
			// Reports true and ignores assignment; subclasses may override both.
			get {return true;}
			set {}
		}
		#endregion

		[Browsable(false)]
		[DefaultValue(true)]
		public bool IsVisible
		{
			get {return _isVisible;}
			set
			{
				_isVisible = value;
				InvalidateHelper();
			}
		}

		[Browsable(false)]
		public TeltaNexCurveType CurveType
		{get{return _curveType;}}

		[Browsable(false)]
		public bool DrawBlockLabel
		{
			get { return _drawBlockLabel; }
			// Unlike most setters here, this one does not invalidate, so nothing repaints when it
			// changes.
			set { _drawBlockLabel = value; }
		}

		public virtual bool  Active
		{
			get 
            {
		        return _active;
            }    
               
			set 
            { 
               _active = value;
               InvalidateHelper();
		     }
		}

		[Browsable(false)]
		public bool IsSelected
		{
			get {return _isSelected;}
			set
			{
				_isSelected = value;
				InvalidateHelper();
			}
		}

		[Browsable(false)]
		public Color	Color
		{
			get {return _color;}
			set
            {
                // The color is stored without invalidating, so the new color appears only at the
                // next repaint.
                _color = value;
            }
		}

		[PropertyOrder(80)]
		[Category("Filter Property")]
		[DisplayName("Label")]
		[Description("Label for the curve.")]
		public string CurveLabel
		{
			get {return _curveLabel;}
			set
			{
				_curveLabel = value;
				InvalidateHelper();
			}
		}

		[Browsable(false)]
		public string BlockLabel
		{
			get {return _blockLabel;}
			set { _blockLabel = value; }
		}

		[Browsable(false)]
		public System.Drawing.Imaging.ColorMatrix ColorMatrix
		{
			get
			{
                // Check if the curve or the channel is active, always active for crossovers.
                bool channelActive = _active;
                if (_parentChannel != null)
                {

                    // The curve counts as active only if its own flag is set and, for curves other
                    // than crossovers, the parent channel is active too. Example: a selected,
                    // active filter curve on an inactive channel gets _SelectedInactiveMatrix
                    // (saturation 0.3, alpha 0.5). With no parent channel, only _active counts.
                    channelActive = channelActive && (this is TeltaNexCrossoverCurve || _parentChannel.Active);
                }
				if ( channelActive )
				{
					if ( _isSelected )
						return _SelectedActiveMatrix;
					else
						return _UnselectedActiveMatrix;
				}
				else
				{
					if ( _isSelected )
						return _SelectedInactiveMatrix;
					else
						return _UnselectedInactiveMatrix;
				}
			}
		}

		[Browsable(false)]
		public System.Drawing.Imaging.ColorMatrix UnselectedColorMatrix
		{
			// Always returns the unselected active matrix, whatever the curve's state.
			get {return _UnselectedActiveMatrix;}
		}
			
		[Browsable(false)]
		public TeltaNexEQGraph ParentGraph
		{
			get {return _parentGraph;}
			set {_parentGraph = value;}
		}

		[Browsable(false)]
		public EQChannel ParentChannel
		{
			get {return _parentChannel;}
			set
			{
				_parentChannel = value;
				if (_parentChannel != null)
				{
					// The field is assigned before the resize, so the OnSizeChanged that a resize
					// raises marks the new channel's sum stale. A null channel leaves the size
					// unchanged.
					base.Size = _parentChannel.Size;
				}
			}
		}
		
		/// <summary>
		/// A curve of a graph is bound to the parameters it is given, as the graph's own curves
		/// are when a panel is loaded.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override StateVariableItem[] StateVariableItems
		{
			get { return base.StateVariableItems; }
			set
			{
				base.StateVariableItems = value;
				// Attach runs only when the curve already belongs to a graph; otherwise only the
				// items are stored.
				if (_parentGraph != null)
					Attach();
			}
		}

		[Browsable(false)]
		public virtual bool IsFilterUsed
		{
			// IsFilterUsed and IsWorthDrawing use the same test here: the curve must be readable
			// and visible.
			get {return this.IsReadable && _isVisible;}
		}
		
		[Browsable(false)]
		public virtual bool IsWorthDrawing
		{
			get { return this.IsReadable && _isVisible; }
		}

        [Browsable(false)]
        public bool ParentGraphInDesignMode
        {
            get
            {
                // Delegates to the graph; a curve outside any graph reports false.
                if (_parentGraph != null)
					return _parentGraph.ParentGraphInDesignMode;
                
				return false;
            }
        }


		[Browsable(false)]
		public override ArrayList HiddenProperties
		{
			get
			{
				ArrayList	properties;

				// Appends the names of the properties this curve hides to the list that the base
				// class returns.
				properties = base.HiddenProperties;

				properties.Add("StateVariableItems");
				properties.Add("ControlLocation");
				properties.Add("ControlSize");
				properties.Add("BackColor");
				properties.Add("BackgroundImageInfo");
				properties.Add("BackgroundImage");
				properties.Add("ToolTipText");
				properties.Add("TabIndex");
				properties.Add("TabStop");
				properties.Add("AccessibleDescription");
				properties.Add("AccessibleName");
				properties.Add("AccessibleRole");
				properties.Add("Cursor");
				properties.Add("Font");
				properties.Add("RightToLeft");
				properties.Add("AllowDrop");
				properties.Add("ContextMenu");
				properties.Add("Enabled");
				properties.Add("ImeMode");
				properties.Add("Visible");
				properties.Add("DataBindings");
				properties.Add("Tag");
				properties.Add("DrawGrid");
				properties.Add("GridSize");
				properties.Add("Locked");
				properties.Add("SnapToGrid");
				properties.Add("CausesValidation");
				properties.Add("Anchor");
				properties.Add("AutoScroll");
				properties.Add("AutoScrollMargin");
				properties.Add("AutoScrollMinSize");
				properties.Add("Dock");
				properties.Add("DockPadding");
				properties.Add("SeeFocus");
				properties.Add("ThisSVObject");

				return properties;
			}
		}

		[Browsable(false)]
		public override ArrayList FactoryHiddenProperties
		{
			get
			{
				ArrayList	properties;

				// Appends names to the base factory-hidden list in the same way.
				properties = base.FactoryHiddenProperties;

				properties.Add("BackColor");
				properties.Add("BackgroundImageInfo");
				properties.Add("BackgroundImage");
				properties.Add("StateVariableItems");
				properties.Add("StateVariableItemsInfo");
				properties.Add("ThisSVObject");

				return properties;
			}
		}
		#endregion

		#region Methods

		public abstract void DrawNubs (Graphics graphGr);
		public abstract void DrawLabels (Graphics graphGr);
		public abstract void ResetCurve ();
		/// <summary>
		/// A gain of 0 gives negative infinity. Example: a gain of 2 gives about 6.02 dB.
		/// </summary>
		public virtual double ComputeGainDB (double frequency) { return 20 * System.Math.Log10(this.ComputeGain(frequency)); }

		/// <summary>
		/// This computes the sample delay to steps our analysis of the curve.
		/// In general, we would like to base this off of the rate of change in the gain as it relates to the rate of change of the filter frequency.
		/// </summary>
		/// <param name="x">The delta in rail units of the frequency</param>
		/// <returns>The best delta in samples of the frequency which we will use to sample the curve.</returns>
		public virtual int ComputeSampleDelta(int x) { return _parentGraph == null ? 1 : _parentGraph.SampleRate; }
		
		#endregion

		#region Generic Event Handling Methods

		public override void  ObjectChanged(object Sender, Storage.Object obj, ulong type)
		{
			base.ObjectChanged(Sender, obj, type);
			if (_parentGraph != null)
			{
                // After the base handling, the graph reassesses how its controls attach.
                _parentGraph.AssessControlAttachMode();
			}
		}
		
		public override void SvChanged (object Sender, StateVariable sv, eSvChangeType type)
		{
			base.SvChanged (Sender, sv, type);
			// Only the Changed kind of state-variable notification makes the graph reassess; other
			// kinds stop after the base call.
			if (type == eSvChangeType.Changed)
            {
				if (_parentGraph != null)
				{
                    _parentGraph.AssessControlAttachMode();
				}
            }
		
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			// Moving or resizing the curve changes what the graph draws, so the graph is
			// invalidated before the base raises its event.
			InvalidateHelper();
			base.OnSizeChanged(e);
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			InvalidateHelper();
			base.OnLocationChanged(e);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			// Inside a graph, the curve records the graph as its parent graph and hides and
			// disables itself, because the graph does the drawing and hit-testing; the graph is
			// then repainted. Under any other parent, the control is shown and enabled.
			if (this.Parent != null && this.Parent is TeltaNexEQGraph)
			{
				_parentGraph = (TeltaNexEQGraph) this.Parent;
				this.Enabled = false;
				this.Visible = false;
                _parentGraph.InvalidateEx();
			}
			else
			{
				this.Enabled = true;
				this.Visible = true;
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			// While a graph is recorded, any attempt to show or enable the control is undone at
			// once. The base handler is not called here.
			if (_parentGraph != null)
			{
				if (this.Visible)
					this.Visible = false;
				if (this.Enabled)
					this.Enabled = false;
			}
		}

		/// <summary>
		/// Both paint overrides are empty, so the control never erases or draws its own surface.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {}
		
		protected override void OnPaint(PaintEventArgs e) {}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (_parentGraph != null)
			{
				// Mouse coordinates are converted to graph coordinates by adding the graph's
				// margins. Example: a press at (10,20) with margins 30 and 15 reaches the graph as
				// (40,35). Without a graph, the event is dropped and the base handler does not
				// run.
				MouseEventArgs shifted = new MouseEventArgs(e.Button, e.Clicks, e.X + _parentGraph.MarginWidth, e.Y + _parentGraph.MarginHeight, e.Delta);
				_parentGraph.OnMouseDownBackdoor(shifted);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_parentGraph != null)
			{
				MouseEventArgs shifted = new MouseEventArgs(e.Button, e.Clicks, e.X + _parentGraph.MarginWidth, e.Y + _parentGraph.MarginHeight, e.Delta);
				_parentGraph.OnMouseMoveBackdoor(shifted);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (_parentGraph != null)
			{
				MouseEventArgs shifted = new MouseEventArgs(e.Button, e.Clicks, e.X + _parentGraph.MarginWidth, e.Y + _parentGraph.MarginHeight, e.Delta);
				_parentGraph.OnMouseUpBackdoor(shifted);
			}
		}

		#endregion

		#region Workhorse Methods

		protected void InvalidateHelper()
		{
			// Either target may be missing; each one is updated only if present.
			if(_parentGraph != null)
				_parentGraph.InvalidateEx();
			if (_parentChannel != null)
				_parentChannel.SumCurveStale = true;
		}
		
		public virtual bool PointOnNubs(int x, int y, bool latch)
		{
			// The default hit tests find nothing and Drag does nothing; subclasses override them
			// to add interaction.
			return false;
		}

		public virtual bool PointOnCurve(int x, int y)
		{
			return false;
		}

		public virtual void Drag(int X, int Y)
		{
            
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);

            // Each key matches the one that WriteProperties writes, and the current field value is
            // passed as the second argument.
            _curveIndex = Safe.ToInt(h["CurveIndex"], _curveIndex);
			_bandNumber = Safe.ToInt(h["BandNumber"], _bandNumber);
			_channelNumber = Safe.ToInt(h["ChannelNumber"], _channelNumber);
		    _curveType = (TeltaNexCurveType) Safe.ToEnum (typeof(TeltaNexCurveType), h["CurveType"], _curveType);
           _color = Safe.ToColor(h["Color"], _color);

			_curveLabel = Safe.ToString(h["CurveLabel"], _curveLabel);
            
			// Unlike the other keys, IsActive is read without the current value passed in.
			_active = Safe.ToBool(h["IsActive"]);
		}

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);

			// Hashtable.Add throws if a key is already present, so the base WriteProperties must
			// not write any of these keys.
			h.Add("CurveIndex", _curveIndex.ToString());
			h.Add("BandNumber", _bandNumber.ToString());
			h.Add("ChannelNumber", _channelNumber.ToString());
			h.Add("CurveType", this._curveType.ToString());
			h.Add("Color", Safe.FromColor(_color));
            
			h.Add("CurveLabel", _curveLabel);
			h.Add("IsActive", _active.ToString());
		}

		//This exists, so that Filter curves can copy the values from one curve to another
		//without the nastiness of commander issuing notifications etc...
		public void CopySVValues(TeltaNexEQCurve src)
		{
			//Type equivalence test
			if (this.GetType() != src.GetType())
				return;
			
			//Items equivalence test
			if (this.StateVariableItems != null && src.StateVariableItems != null && this.StateVariableItems.Length == src.StateVariableItems.Length)
			{
				// Values are copied only when both curves have the same runtime type and item
				// arrays of equal length. Each position also needs the same NubID, non-null state
				// variables on both sides and the same state-variable type; positions that fail
				// this are skipped without notice.
				for (int i = 0; i < this.StateVariableItems.Length; i++)
				{
					//ID equivalence test
					//SV Type test
					//SV Null test
					if (this.StateVariableItems[i].NubID == src.StateVariableItems[i].NubID &&
						this.StateVariableItems[i].SV != null && src.StateVariableItems[i].SV != null &&
						this.StateVariableItems[i].SV.GetType() == src.StateVariableItems[i].SV.GetType())
					{
						// The copy writes through this curve's state variable, passing the source
						// item's OBJ and the source state variable's current value.
						this.StateVariableItems[i].SV.SetValue(src.StateVariableItems[i].OBJ, src.StateVariableItems[i].SV.Value);
					}
				}
			}
		}

		#endregion
	}
}
