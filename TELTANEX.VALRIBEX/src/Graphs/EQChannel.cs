using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// One channel of an EQ graph: the curves (bands) of one device channel, drawn together with
	/// their sum. Its own state variable items are the channel's (the output, whose active state
	/// is the channel's). The channel is drawn by its graph, never as a control of its own.
	/// </summary>
	public class EQChannel : GraphChannel, IEnumerable<TeltaNexEQCurve>
	{
		private TeltaNexEQCurve[] _curves = new TeltaNexEQCurve[0];
		private TeltaNexEQGraph _parentGraph;
		private Color _sumCurveColor = Color.LightGray;
		private float _sumCurveThickness = 1.0f;
		private bool _sumCurveStale = true;
		private PointF[] _sumPoints;
		private double _bandpassGain;
		private bool _active = true;

		public EQChannel()
		{
			ChannelColor = Color.Orange;
		}

		/// <summary>
		/// A copy of a channel and of each of its curves, for restoring the graph later: the
		/// curves are copied with their own copy constructors and belong to the copy.
		/// </summary>
		public EQChannel(EQChannel rhs)
			: this()
		{
			CopyChannel(rhs);
			_parentGraph = rhs._parentGraph;
			_sumCurveColor = rhs._sumCurveColor;
			_sumCurveThickness = rhs._sumCurveThickness;
			_bandpassGain = rhs._bandpassGain;
			_active = rhs._active;
			this.Size = rhs.Size;

			StateVariableItem[] items = new StateVariableItem[rhs.StateVariableItems.Length];
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = new StateVariableItem(rhs.StateVariableItems[i]);
			}
			this.StateVariableItems = items;

			if (rhs._curves != null)
			{
				TeltaNexEQCurve[] curves = new TeltaNexEQCurve[rhs._curves.Length];
				for (int i = 0; i < curves.Length; i++)
				{
					TeltaNexEQCurve source = rhs._curves[i];
					if (source == null)
					{
						continue;
					}
					curves[i] = CopyCurve(source);
					curves[i].ParentGraph = _parentGraph;
					curves[i].ParentChannel = this;
				}
				_curves = curves;
			}
		}

		#region Properties
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get { return "Channel"; }
		}

		/// <summary>
		/// The channel's curves (bands), in band order.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TeltaNexEQCurve[] Curves
		{
			get { return _curves; }
			set
			{
				_curves = value ?? new TeltaNexEQCurve[0];
				_sumCurveStale = true;
			}
		}

		/// <summary>
		/// The curve at an index, or null past the end.
		/// </summary>
		public TeltaNexEQCurve this[int index]
		{
			get
			{
				if (_curves == null || index < 0 || index >= _curves.Length)
				{
					return null;
				}
				return _curves[index];
			}
		}

		[Browsable(false)]
		public TeltaNexEQGraph ParentGraph
		{
			get { return _parentGraph; }
			set { _parentGraph = value; }
		}

		[Browsable(false)]
		public Color SumCurveColor
		{
			get { return _sumCurveColor; }
			set { _sumCurveColor = value; }
		}

		[Browsable(false)]
		public float SumCurveThickness
		{
			get { return _sumCurveThickness; }
			set { _sumCurveThickness = value; }
		}

		/// <summary>
		/// Set when a curve changed, so the sum curve is computed again at the next draw.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SumCurveStale
		{
			get { return _sumCurveStale; }
			set { _sumCurveStale = value; }
		}

		/// <summary>
		/// The gain of the channel's passband, set by its crossover curve; the parametric curves
		/// are drawn on top of it.
		/// </summary>
		[Browsable(false)]
		public double BandpassGain
		{
			get { return _bandpassGain; }
			set
			{
				_bandpassGain = value;
				_sumCurveStale = true;
			}
		}

		/// <summary>
		/// Whether the channel passes signal: its output parameter's active state when that
		/// parameter has one, else the value last set.
		/// </summary>
		[Browsable(false)]
		public bool Active
		{
			get
			{
				StateVariableItem svi = GetPrimarySVItem();
				IHProActiveSV activeSV = svi == null ? null : svi.SV as IHProActiveSV;
				return activeSV == null ? _active : activeSV.Active;
			}
			set
			{
				_active = value;
				StateVariableItem svi = GetPrimarySVItem();
				IHProActiveSV activeSV = svi == null ? null : svi.SV as IHProActiveSV;
				if (activeSV != null)
				{
					activeSV.Active = value;
					svi.SV.FireChangeNotification(this, eSvChangeType.ActiveChangeType);
				}
				Invalidate();
			}
		}

		#endregion

		#region Curves
		/// <summary>
		/// The first curve of the channel, or null when it has none.
		/// </summary>
		public TeltaNexEQCurve GetFirstCurve()
		{
			if (_curves != null)
			{
				foreach (TeltaNexEQCurve curve in _curves)
				{
					if (curve != null)
					{
						return curve;
					}
				}
			}
			return null;
		}

		public IEnumerator<TeltaNexEQCurve> GetEnumerator()
		{
			if (_curves != null)
			{
				foreach (TeltaNexEQCurve curve in _curves)
				{
					if (curve != null)
					{
						yield return curve;
					}
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Marks the sum curve for recomputing, as after a change of every curve.
		/// </summary>
		public void SetCurvesStale()
		{
			_sumCurveStale = true;
		}

		/// <summary>
		/// Gives the channel and each of its curves the size of the graph's plot area.
		/// </summary>
		public void ResetChildCurveSize(Size s)
		{
			this.Size = s;
			foreach (TeltaNexEQCurve curve in this)
			{
				curve.Size = s;
			}
			_sumCurveStale = true;
		}

		/// <summary>
		/// Copies the parameter values of another channel's curves into this channel's, curve by
		/// curve, when both have as many curves.
		/// </summary>
		public void CopySVValues(EQChannel src)
		{
			if (_curves == null || src._curves == null || _curves.Length != src._curves.Length)
			{
				return;
			}
			for (int i = 0; i < _curves.Length; i++)
			{
				if (_curves[i] != null && src._curves[i] != null)
				{
					_curves[i].CopySVValues(src._curves[i]);
				}
			}
		}

		/// <summary>
		/// The channel's response at a frequency in dB: the sum of its active, used curves.
		/// </summary>
		public double ComputeSumGainDB(double frequency)
		{
			double gainDB = 0;
			foreach (TeltaNexEQCurve curve in this)
			{
				if (curve.Active && curve.IsFilterUsed)
				{
					gainDB += curve.ComputeGainDB(frequency);
				}
			}
			return gainDB;
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Draws the filled shape of every curve worth drawing.
		/// </summary>
		public override void Draw(Graphics g)
		{
			foreach (TeltaNexEQCurve curve in this)
			{
				if (curve.IsWorthDrawing)
				{
					curve.Draw(g);
				}
			}
		}

		/// <summary>
		/// Draws the channel's sum curve across the plot area.
		/// </summary>
		public void DrawSumCurve(Graphics g)
		{
			if (_parentGraph == null)
			{
				return;
			}
			int width = _parentGraph.GraphWidth;
			if (width <= 0)
			{
				return;
			}
			int mw = _parentGraph.MarginWidth;
			int mh = _parentGraph.MarginHeight;
			if (_sumCurveStale || _sumPoints == null || _sumPoints.Length != width + 1)
			{
				_sumPoints = new PointF[width + 1];
				for (int x = 0; x <= width; x++)
				{
					double gainDB = ComputeSumGainDB(_parentGraph.ConvertXToFreq(x));
					// Keep far-off values (a pass filter's stop band) on the plot's edge.
					gainDB = Math.Max(_parentGraph.MinGain - 1, Math.Min(_parentGraph.MaxGain + 1, gainDB));
					_sumPoints[x] = new PointF(x + mw, _parentGraph.ConvertGainToY(gainDB) + mh);
				}
				_sumCurveStale = false;
			}
			using (Pen pen = new Pen(IsSelected ? _sumCurveColor : Color.FromArgb(160, _sumCurveColor), _sumCurveThickness))
			{
				g.DrawLines(pen, _sumPoints);
			}
		}

		public void DrawNubs(Graphics g)
		{
			foreach (TeltaNexEQCurve curve in this)
			{
				if (curve.IsWorthDrawing)
				{
					curve.DrawNubs(g);
				}
			}
		}

		public void DrawLabels(Graphics g)
		{
			foreach (TeltaNexEQCurve curve in this)
			{
				if (curve.IsWorthDrawing)
				{
					curve.DrawLabels(g);
				}
			}
		}
		#endregion

		#region Parameters
		public override void Readdress(Dictionary<ushort, ushort> addressMap)
		{
			base.Readdress(addressMap);
			_sumCurveStale = true;
		}

		public override void BumpAddress(int bumpAmount, BumpType type)
		{
			base.BumpAddress(bumpAmount, type);
			_sumCurveStale = true;
		}
		#endregion

		#region XML
		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			h.Add("SumCurveColor", Safe.FromColor(_sumCurveColor));
			h.Add("SumCurveThickness", _sumCurveThickness.ToString());
			h.Add("BandpassGain", _bandpassGain.ToString());
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			_sumCurveColor = Safe.ToColor(h["SumCurveColor"], _sumCurveColor);
			_sumCurveThickness = Safe.ToFloat(h["SumCurveThickness"], _sumCurveThickness);
			_bandpassGain = Safe.ToDouble(h["BandpassGain"], _bandpassGain);
		}

		protected override IEnumerable<TeltaNexSVControl> ChannelCurves
		{
			get
			{
				foreach (TeltaNexEQCurve curve in this)
				{
					yield return curve;
				}
			}
		}

		private List<TeltaNexEQCurve> _loadedCurves = new List<TeltaNexEQCurve>();

		protected override void AddLoadedCurve(Control c)
		{
			TeltaNexEQCurve curve = c as TeltaNexEQCurve;
			if (curve != null)
			{
				curve.ParentChannel = this;
				_loadedCurves.Add(curve);
			}
		}

		/// <summary>
		/// The curves read get their graph only now, once they have read their XML (reading,
		/// a curve with a graph walks the graph's channels, the later ones still empty), join the
		/// graph's controls over its plot area and are attached to their parameters.
		/// </summary>
		protected override void CurvesLoaded()
		{
			foreach (TeltaNexEQCurve curve in _loadedCurves)
			{
				curve.ParentGraph = _parentGraph;
				if (_parentGraph != null)
				{
					_parentGraph.Controls.Add(curve);
					curve.Location = new Point(_parentGraph.MarginWidth, _parentGraph.MarginHeight);
					curve.Size = new Size(_parentGraph.GraphWidth, _parentGraph.GraphHeight);
				}
				curve.Attach();
			}
			Curves = _loadedCurves.ToArray();
			_loadedCurves = new List<TeltaNexEQCurve>();
		}
		#endregion
	}
}
