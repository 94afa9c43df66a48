/*
 * Draws a small labelled box under an EQ graph that tracks one frequency of one curve and lets the
 * user drag that frequency along the graph. The block type picks which frequency it follows: a
 * parametric center, a crossover highpass or lowpass, a de-esser frequency, or a FIR highpass or
 * lowpass. CalculateLocation reads that frequency and sets the box position, and Draw paints at
 * that position, so it must run first. PointOnBlock with latch set records a grab offset that Drag
 * then uses to turn mouse X back into a frequency it writes to the curve. Changes repaint the
 * parent graph, not this control, because the graph paints the block through Draw.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Graphs
{
	public class TeltaNexControlBlock : TeltaNexControl
	{
		/// <summary>
		/// Owning graph; it supplies the frequency-to-pixel mapping, the fonts, the format and the
		/// selected block. Without it, position, hit testing and dragging do nothing.
		/// </summary>
		TeltaNexEQGraph _parentGraph;
		BlockType _blockType;
		TeltaNexEQCurve _curve;
		/// <summary>
		/// Top-left corner of the box in the graph's drawing surface, set by CalculateLocation and
		/// used by hit testing and Draw.
		/// </summary>
		private int _drawX;
		private int _drawY;
		/// <summary>
		/// Pixel distance from the frequency's x to the mouse x at the moment of grabbing, kept so
		/// dragging does not make the frequency jump to the cursor.
		/// </summary>
		private int _offsetX;
		/// <summary>
		/// Frequency read from or written to the curve; if the curve does not match the block type,
		/// it keeps its previous value.
		/// </summary>
		private double _frequency;

		public TeltaNexControlBlock()
        {
			// Double buffering with all painting in WM_PAINT cuts flicker when the block is
			// painted as its own control.
			SetStyle(ControlStyles.UserPaint
				| ControlStyles.ResizeRedraw
				| ControlStyles.SupportsTransparentBackColor
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.DoubleBuffer,
				true);

			this.Size = new Size(50, 50);
			this.TabStop = true;

			// The event is static, so it holds a reference to this block until Dispose
			// unsubscribes it. Each conversion repaints the parent graph so the label text is
			// rebuilt.
			QBandwidthConversion.QBandwidthCovertEvent += new QBandwidthConvertHandler(ConvertingQBandwidth);
        }

		protected override void Dispose(bool disposing)
		{
			if (QBandwidthConversion.QBandwidthCovertEvent != null)
			{
				// A new delegate with the same target and method compares equal, so this removes
				// the handler added in the constructor.
				QBandwidthConversion.QBandwidthCovertEvent -= new QBandwidthConvertHandler(ConvertingQBandwidth);
			}
			base.Dispose(disposing);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override string HappyClassName
		{
			get
			{
				return "Control Block";
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override double Version
		{
			get
			{
				return 2;
			}
		}


		/// <summary>
		/// Invalidates the whole parent graph rather than this control, because the block's pixels
		/// come from Draw, which the graph calls with its own Graphics.
		/// </summary>
		public void InvalidateHelper()
		{
			if (_parentGraph != null)
			{
				_parentGraph.InvalidateEx();
			}
		}
		[Browsable(false)]
		public TeltaNexEQGraph ParentGraph
		{
			get
			{
				return _parentGraph;
			}
			set
			{
				_parentGraph = value;
			}
		}

		/// <summary>
		/// Hidden from the property grid, so its ordering and category attributes only matter if
		/// Browsable changes.
		/// </summary>
		[Browsable(false)]
		[PropertyOrderAttribute(140)]
		[DisplayName("Block Type")]
		[Category("Filter Values")]
		[Description("What is the block attached to.")]
		public BlockType BlockType
		{
			get
			{
				return _blockType;
			}
			set
			{
				// Changing the type changes which frequency and label lines are shown, hence the
				// repaint.
				_blockType = value;
				InvalidateHelper();
			}
		}

		[PropertyOrderAttribute(145)]
		[DisplayName("Curve")]
		[Category("Filter Values")]
		[Description("Corresponding Curve.")]
		[Browsable(false)]
		public TeltaNexEQCurve Curve
		{
			get
			{
				return _curve;
			}
			set
			{
				_curve = value;
				InvalidateHelper();
			}
		}

		[Browsable(false)]
		public int DrawX
		{
			get
			{
				return _drawX;
			}
			set
			{
				_drawX = value;
			}
		}

		/// <summary>
		/// Does nothing without both a graph and a curve. Any block type not listed keeps the
		/// previous frequency.
		/// </summary>
		public void CalculateLocation()
		{
			if (_parentGraph != null && _curve != null)
			{
				switch (_blockType)
				{
					case BlockType.PEQ_CURVE:
						TeltaNexParametricEQCurve parametricCurve = _curve as TeltaNexParametricEQCurve;
						if (parametricCurve != null)
						{
							_frequency = parametricCurve.CenterFreq;
						}
						break;

					case BlockType.HIGHPASS_CROSSOVER:
						TeltaNexCrossoverCurve HLcurve = _curve as TeltaNexCrossoverCurve;
						if (HLcurve != null)
						{
							_frequency = HLcurve.HighpassFrequency;
						}
						break;

					case BlockType.LOWPASS_CROSSOVER:
						TeltaNexCrossoverCurve LLcurve = _curve as TeltaNexCrossoverCurve;
						if (LLcurve != null)
						{
							_frequency = LLcurve.LowpassFrequency;
						}
						break;

					case BlockType.DEESSER_CURVE:
						TeltaNexDeEsserCurve deesserCurve = _curve as TeltaNexDeEsserCurve;
						if (deesserCurve != null)
						{
							_frequency = deesserCurve.Frequency;
						}
						break;

					case BlockType.FIR_HIGHPASS_CURVE:
						TeltaNexFIRCurve firCurveHP = _curve as TeltaNexFIRCurve;
						if (firCurveHP != null)
						{
							_frequency = firCurveHP.HighpassFrequency;
						}
						break;

					case BlockType.FIR_LOWPASS_CURVE:
						TeltaNexFIRCurve firCurveLP = _curve as TeltaNexFIRCurve;
						if (firCurveLP != null)
						{
							_frequency = firCurveLP.LowpassFrequency;
						}
						break;

				}

				// Example: if the frequency maps to x 300.6, BlockWidth is 50 and MarginWidth is
				// 40, then x = 300.6 - 25 + 40 = 315.6, and adding 0.5 before the truncating cast
				// gives 316. This centres the box on the frequency line, shifted right by the
				// margin.
				float x = _parentGraph.ConvertFreqToX( _frequency );
				x -= (_parentGraph.BlockWidth / 2f);
				x += _parentGraph.MarginWidth;
				_drawX = (int)(x + 0.5f);
				// The box sits at the bottom of the graph plus its margin, so every block lies in
				// one row under the curves.
				_drawY = _parentGraph.GraphAndMarginHeight;

			}
		}

		private void ConvertingQBandwidth(object sender)
		{
			InvalidateHelper();
		}

		/// <summary>
		/// Returns false while the graph hides blocks, so hidden blocks can't be grabbed. The
		/// strict comparisons leave the border pixels out of the hit area.
		/// </summary>
		public bool PointOnBlock(int X, int Y, bool latch)
		{
			if ( _parentGraph == null || _parentGraph.ShowBlocks == false )
			{
				return false;
			}

			bool onBlock = ( X > _drawX && Y > _drawY && X < (_drawX + this.Width) && Y < (_drawY + this.Height) );

			if ( onBlock )
			{
				if ( latch )
				{
					// The line x here is the raw mapped frequency, without the margin or
					// half-width shift used for drawing. Example: line at 300 and click at X 320
					// gives an offset of -20.
					int lineX = (int)( _parentGraph.ConvertFreqToX( _frequency ) + 0.5 );
					_offsetX = lineX - X;
				}
			}

			return onBlock;
		}

		/// <summary>
		/// Read-only curves are left unchanged. This only sets the curve's frequency; the box
		/// position changes only when CalculateLocation runs again.
		/// </summary>
		public void Drag(int X, int Y)
		{
			if ( _parentGraph == null || _curve == null)
			{
				return;
			}
			if (!_curve.IsWriteable)
			{
				return;
			}

			// reverse out offset
			_frequency = _parentGraph.ConvertXToFreq(X + _offsetX );

			switch ( _blockType )
			{
				case BlockType.PEQ_CURVE:
					TeltaNexParametricEQCurve parametricCurve = _curve as TeltaNexParametricEQCurve;
					if ( parametricCurve != null )
					{
						parametricCurve.CenterFreq = _frequency;
					}
					break;

				case BlockType.HIGHPASS_CROSSOVER:
					TeltaNexCrossoverCurve HLcurve = _curve as TeltaNexCrossoverCurve;
					if ( HLcurve != null )
					{
						HLcurve.HighpassFrequency = _frequency;
					}
					break;

				case BlockType.LOWPASS_CROSSOVER:
					TeltaNexCrossoverCurve LLcurve = _curve as TeltaNexCrossoverCurve;
					if ( LLcurve != null )
					{
						LLcurve.LowpassFrequency = _frequency;
					}
					break;

				case BlockType.DEESSER_CURVE:

					TeltaNexDeEsserCurve deesserCurve = _curve as TeltaNexDeEsserCurve;
					if (deesserCurve != null)
					{
						deesserCurve.Frequency = _frequency;
					}
					break;

				case BlockType.FIR_HIGHPASS_CURVE:
					TeltaNexFIRCurve firCurveHP  = _curve as TeltaNexFIRCurve;
					if ( firCurveHP != null )
					{
						firCurveHP.HighpassFrequency = _frequency;
					}
					break;

				case BlockType.FIR_LOWPASS_CURVE:
					TeltaNexFIRCurve firCurveLP  = _curve as TeltaNexFIRCurve;
					if ( firCurveLP != null )
					{
						firCurveLP.LowpassFrequency = _frequency;
					}
					break;
			}
		}

		/// <summary>
		/// Renders the box into an off-screen bitmap of this control's size, then copies it into
		/// the graph at the block position. Nothing is drawn if the curve has no block label.
		/// </summary>
		public override void Draw(Graphics g)
		{
			if ( _curve == null )
			{
				return;
			}

			if ( !_curve.DrawBlockLabel )
			{
				return;
			}

			Bitmap bitmap		= new Bitmap( Width, Height );
			Graphics bgb		= Graphics.FromImage( bitmap );

			// An inactive curve gets a gray frame instead of its own color.
			Color colFrame		= _curve.Active ? _curve.Color : Color.Gray;
			Color colFill;
			Color colLine;

			// The selected block is drawn inverted: white fill with black text, against black fill
			// with white text otherwise.
			if ( this == _parentGraph.SelectedBlock )
			{
				colLine		= Color.Black;
				colFill		= Color.White;
			}
			else
			{
				colFill		= Color.Black;
				colLine		= Color.White;
			}

			Rectangle r			= new Rectangle( 0, 0, Width - 1, Height -1 );

			SolidBrush fillBrush = new SolidBrush( colFill );
			bgb.FillRectangle( fillBrush, r );
			fillBrush.Dispose();

			// Curves in a mixed state get an alert icon in the top-left corner, under the frame
			// and the text.
			if (_curve.MixedState)
			{
				bgb.DrawImage(AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
			}

			Pen outlinePen = new Pen( colFrame, 1f );
			bgb.DrawRectangle( outlinePen, r );

			// Defaults used when the curve does not match the block type.
			FilterGenus genus	= FilterGenus.PARAMETRIC;
			double gain			= 0;

			string label		= "";

			TeltaNexParametricEQCurve pcurve	= null;
			TeltaNexCrossoverCurve crossCurve	= null;
			TeltaNexDeEsserCurve deCurve		= null;
			TeltaNexFIRCurve fcurve				= null;

			switch ( _blockType )
			{
				case BlockType.PEQ_CURVE:
					pcurve	= _curve as TeltaNexParametricEQCurve;
					if ( pcurve != null )
					{
						genus	= pcurve.CurveGenus;
						gain	= pcurve.GainDB;
						label	= pcurve.FilterTypeLabelShort;
					}
					break;

				case BlockType.HIGHPASS_CROSSOVER:
					crossCurve	= _curve as TeltaNexCrossoverCurve;
					if ( crossCurve != null )
					{
						genus	= crossCurve.HighpassCurveGenus;
						label	= crossCurve.HighpassSlopeTypeLabelShort;
						gain	= crossCurve.BandpassGain;
					}
					break;

				case BlockType.LOWPASS_CROSSOVER:
					crossCurve	= _curve as TeltaNexCrossoverCurve;
					if ( crossCurve != null )
					{
						genus	= crossCurve.LowpassCurveGenus;
						label	= crossCurve.LowpassSlopeTypeLabelShort;
						gain	= crossCurve.BandpassGain;
					}
					break;

				case BlockType.DEESSER_CURVE:
					deCurve	= _curve as TeltaNexDeEsserCurve;
					if ( deCurve != null )
					{
						genus	= FilterGenus.DEESSER;
						gain	= 0;
						label	= "DeEss";
					}
					break;

				case BlockType.FIR_HIGHPASS_CURVE:
					fcurve	= _curve as TeltaNexFIRCurve;
					if ( fcurve != null )
					{
						// A FIR block is drawn only when the FIR mode uses that side; otherwise it
						// returns early, disposing the off-screen objects, and nothing is copied
						// to the graph.
						if ( fcurve.Mode == FirMode.HIGHPASS || fcurve.Mode == FirMode.BANDPASS )
						{
							genus	= fcurve.HighpassCurve.CurveGenus;
							label	= fcurve.HighpassCurve.TypeLabel;
							gain	= fcurve.HighpassCurve.BandpassGain;
						}
						else
						{
							bgb.Dispose();
							bitmap.Dispose();
							return;
						}
					}
					break;

				case BlockType.FIR_LOWPASS_CURVE:
					fcurve	= _curve as TeltaNexFIRCurve;
					if ( fcurve != null )
					{
						if ( fcurve.Mode == FirMode.LOWPASS || fcurve.Mode == FirMode.BANDPASS )
						{
							genus	= fcurve.LowpassCurve.CurveGenus;
							label	= fcurve.LowpassCurve.TypeLabel;
							gain	= fcurve.LowpassCurve.BandpassGain;
						}
						else
						{
							bgb.Dispose();
							bitmap.Dispose();
							return;
						}
					}
					break;
			}

			ArrayList lines = new ArrayList();

			if ( !string.IsNullOrEmpty( _curve.BlockLabel) )
			{
				lines.Add( _curve.BlockLabel );
			}

			// Parametric and notch blocks show frequency, gain and Q, each formatted by the
			// curve's own state variable when it has one.
			if ( genus == FilterGenus.PARAMETRIC || genus == FilterGenus.NOTCH )
			{
				Storage.StateVariable sv = null;

				sv = pcurve.GetPrimarySV( HPRODATA_UID_SV.PEQ_TYPE_FREQUENCY );
				if (sv != null)
				{
					lines.Add(sv.ValueToUnitStringAttributed(_frequency, Storage.eSvUnits.HZ, _parentGraph.Format, true));
				}
				else
				{
					// The fallback formatter is a static object shared through the graph class, so
					// its unit is reset before each use in case another block left a different
					// unit on it.
					if (TeltaNexEQGraph._bogusFreqSV.UnitType != Storage.eSvUnits.HZ)
					{
						TeltaNexEQGraph._bogusFreqSV.UnitType = Storage.eSvUnits.HZ;
					}
					lines.Add(TeltaNexEQGraph._bogusFreqSV.ValueToUnitStringAttributed(_frequency, Storage.eSvUnits.HZ, _parentGraph.Format, true));
				}

				sv = pcurve.GetPrimarySV( HPRODATA_UID_SV.PEQ_TYPE_GAIN );
				if (sv != null)
				{
					lines.Add(sv.ValueToUnitStringAttributed(gain, Storage.eSvUnits.DB, _parentGraph.Format, true));
				}
				else
				{
					if (TeltaNexEQGraph._bogusGainSV.UnitType != Storage.eSvUnits.DB)
					{
						TeltaNexEQGraph._bogusGainSV.UnitType = Storage.eSvUnits.DB;
					}
					lines.Add(TeltaNexEQGraph._bogusGainSV.ValueToUnitString(gain));
				}

				sv = pcurve.GetPrimarySV( HPRODATA_UID_SV.PEQ_TYPE_Q );
				if (sv != null)
				{
					lines.Add(sv.ValueToUnitStringAttributed(pcurve.Q, Storage.eSvUnits.None, "0.###", false));
				}
				else
				{
					// Example: Q 1.23456 becomes 1234.56, rounds to 1235, and is shown as Q1.235.
					lines.Add("Q" + ((Math.Round(pcurve.Q * 1000) / 1000).ToString("0.###")));
				}
			}
			else if ( genus == FilterGenus.VARIABLE_Q )
			{
				Storage.StateVariable sv1 = null;

				sv1 = pcurve.GetPrimarySV( HPRODATA_UID_SV.PEQ_TYPE_FREQUENCY );
				if (sv1 != null)
				{
					lines.Add(sv1.ValueToUnitStringAttributed(_frequency, Storage.eSvUnits.HZ, _parentGraph.Format, true));
				}
				else
				{
					if (TeltaNexEQGraph._bogusFreqSV.UnitType != Storage.eSvUnits.HZ)
					{
						TeltaNexEQGraph._bogusFreqSV.UnitType = Storage.eSvUnits.HZ;
					}
					lines.Add(TeltaNexEQGraph._bogusFreqSV.ValueToUnitStringAttributed(_frequency, Storage.eSvUnits.HZ, _parentGraph.Format, true));
				}

				sv1 = pcurve.GetPrimarySV( HPRODATA_UID_SV.PEQ_TYPE_GAIN );
				if (sv1 != null)
				{
					lines.Add(sv1.ValueToUnitStringAttributed(gain, Storage.eSvUnits.DB, _parentGraph.Format, true));
				}
				else
				{
					if (TeltaNexEQGraph._bogusGainSV.UnitType != Storage.eSvUnits.DB)
					{
						TeltaNexEQGraph._bogusGainSV.UnitType = Storage.eSvUnits.DB;
					}
					lines.Add(TeltaNexEQGraph._bogusGainSV.ValueToUnitString(gain));
				}
			
				sv1 = pcurve.GetPrimarySV( HPRODATA_UID_SV.PEQ_TYPE_Q );
				if (sv1 != null)
				{
					// The Q shown is the curve's Q divided by 1.0322. Example: Q 2.0644 gives 200
					// after times 100 and divide, so Q2 is shown.
					lines.Add(sv1.ValueToUnitStringAttributed(pcurve.Q / 1.0322, Storage.eSvUnits.None, _parentGraph.Format, false));
				}
				else
				{
					lines.Add("Q" + ((Math.Round(pcurve.Q * 100 / 1.0322) / 100).ToString(_parentGraph.Format)));
				}
			}
			else if ( _blockType == BlockType.HIGHPASS_CROSSOVER || _blockType == BlockType.LOWPASS_CROSSOVER )
			{
				lines.Add( label );

				UInt16 uid;
				if (_blockType == BlockType.HIGHPASS_CROSSOVER)
				{
					uid = HPRODATA_UID_SV.CURVE_HIGHPASS_FREQUENCY;
				}
				else
				{
					uid = HPRODATA_UID_SV.CURVE_LOWPASS_FREQUENCY;
				}

				Storage.StateVariable sv2 = crossCurve.GetPrimarySV(uid);
				if (sv2 != null)
				{
					lines.Add(sv2.GetUnitString(Storage.eSvUnits.HZ, _parentGraph.Format, true));
				}
				else
				{
					if (TeltaNexEQGraph._bogusFreqSV.UnitType != Storage.eSvUnits.HZ)
					{
						TeltaNexEQGraph._bogusFreqSV.UnitType = Storage.eSvUnits.HZ;
					}
					lines.Add(TeltaNexEQGraph._bogusFreqSV.ValueToUnitString(_frequency));
				}

				if (TeltaNexEQGraph._bogusGainSV.UnitType != Storage.eSvUnits.DB)
				{
					TeltaNexEQGraph._bogusGainSV.UnitType = Storage.eSvUnits.DB;
				}
				lines.Add(TeltaNexEQGraph._bogusGainSV.ValueToUnitString(gain));
			}
			else
			{
				if (TeltaNexEQGraph._bogusGainSV.UnitType != Storage.eSvUnits.DB)
				{
					TeltaNexEQGraph._bogusGainSV.UnitType = Storage.eSvUnits.DB;
				}
				if (TeltaNexEQGraph._bogusFreqSV.UnitType != Storage.eSvUnits.HZ)
				{
					TeltaNexEQGraph._bogusFreqSV.UnitType = Storage.eSvUnits.HZ;
				}
				lines.Add(label);
				lines.Add(TeltaNexEQGraph._bogusFreqSV.ValueToUnitString(_frequency));
				lines.Add(TeltaNexEQGraph._bogusGainSV.ValueToUnitString(gain));

				// Only set for parametric blocks, so the delay line appears just for parametric
				// curves of other genera whose delay variable can be read.
				if (pcurve != null)
				{
					StateVariable sv = pcurve.GetPrimarySV(HPRODATA_UID_SV.PEQ_TYPE_DELAY);
					if (sv != null && sv.IsReadable)
					{
						lines.Add(sv.ValueToUnitStringAttributed(sv.UnitValue, sv.UnitsSet, _parentGraph.Format, true));
					}
				}
			}

			// Each line is centred across the box width. Text wider than the box starts at the
			// left edge instead of a negative x. Only the last measured height is kept and used
			// for all lines.
			ArrayList Xs = new ArrayList();
			float height = 0;
			foreach ( string line in lines)
			{
				SizeF size	= TeltaNexControl.MeasureString( bgb, line, _parentGraph.BlockFont );
				float X = (float)(Width - size.Width) / 2;
				Xs.Add( (float)Math.Max(X, 0) );

				height = size.Height;
			}

			// The inner height is split evenly among the lines, and each line is centred in its
			// slot. Example: height 50 and pen width 1 give 48; four lines give slots of 12; text
			// height 10 gives yAdj 1, so line i starts at i*12 + 2.
			float heightIs = this.Height - 2 * outlinePen.Width;
			float stepItIs = heightIs / lines.Count;
			float yAdj = stepItIs / 2 - height/2;
			
			SolidBrush brush = new SolidBrush( colLine );
			for(int i = 0; i < lines.Count; ++i )
			{
				string line		= (string)lines[ i ];
				float lfX		= (float)Xs[ i ];
				float lfY		= i * stepItIs + yAdj + outlinePen.Width;

				bgb.DrawString( line, _parentGraph.BlockFont, brush, lfX, lfY );
			}

			brush.Dispose();
			outlinePen.Dispose();

			// The offscreen graphics and the bitmap are disposed only after the copy.
			g.DrawImageUnscaled( bitmap, _drawX, _drawY, Width, Height);
			bgb.Dispose();
			bitmap.Dispose();
		}

        public void PaintTransparentBackground(Control c, Bitmap b) {}

		/// <summary>
		/// Adds property names to the list from the base class, which the property grid then hides.
		/// It changes whatever list the base returns.
		/// </summary>
		public override ArrayList HiddenProperties
		{
			get
			{
				ArrayList ret = base.HiddenProperties;
				ret.Add("ValueUnit");
				ret.Add("ControlLocation");
				ret.Add("ControlSize");
				ret.Add("BackColor");
				ret.Add("BackgroundImage");
				ret.Add("BackgroundImageInfo");
				ret.Add("AccessibleDescription");
				ret.Add("AccessibleName");
				ret.Add("AccessibleRole");
				ret.Add("RightToLeft");
				ret.Add("AllowDrop");
				ret.Add("ContextMenu");
				ret.Add("Enabled");
				ret.Add("ImeMode");
				ret.Add("Locked");
				ret.Add("CausesValidation");
				ret.Add("Modifiers");
				ret.Add("AutoScroll");
				ret.Add("AutoScrollMargin");
				ret.Add("AutoScrollMinSize");
				ret.Add("Font");
				ret.Add("ForeColor");
				ret.Add("Cursor");
				ret.Add("Visible");
				ret.Add("DynamicProperties");
				ret.Add("Tag");
				ret.Add("DataBindings");
				ret.Add("Anchor");
				ret.Add("Dock");
				ret.Add("DockPadding");
				ret.Add("ToolTipText");
				ret.Add("TabStop");
				ret.Add("TabIndex");

				return ret;
			}
		}

		/// <summary>
		/// Same as above for the factory-level hidden list, adding the image-info and appearance
		/// properties.
		/// </summary>
		public override ArrayList FactoryHiddenProperties
		{
			get
			{
				ArrayList ret = base.FactoryHiddenProperties;
				ret.Add("SelectedImageInfo");
				ret.Add("UnselectedImageInfo");
				ret.Add("ActiveImageInfo");
				ret.Add("InactiveImageInfo");
				ret.Add("ValueUnit");
				ret.Add("ControlLocation");
				ret.Add("ControlSize");
				ret.Add("BackgroundColor");
				ret.Add("BackgroundImage");
				ret.Add("BackgroundImageInfo");
				ret.Add("Font");
				ret.Add("ForeColor");
				return ret;
			}
		}
	}
}
