/*
 * A compressor curve whose ratio is fixed at positive infinity and exposed read-only, kept out of
 * the property grid and designer serialization. An X axis units setting chooses how the curve is
 * drawn: dB uses the base drawing, and other units use DrawCurve and DrawControlPoints here.
 * Hovering over a control point sets the matching resize cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using TELTANEX.VALRIBEX.Utils;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Graphs

{
    public class TeltaNexDynLimiterCurve : TeltaNexCompressorCurve
    {
        private LimiterXAxixUnits _xAxisUnits = LimiterXAxixUnits.dB;

        public TeltaNexDynLimiterCurve()
        {
           _ratio = Double.PositiveInfinity;
        }

        /// <summary>
        /// Builds a new parameter list whose entries are each made by the DynProcessorGraphParams
        /// copy constructor, while the parent graph reference is shared with the source.
        /// </summary>
        public TeltaNexDynLimiterCurve(TeltaNexDynLimiterCurve curve)
        {

            List<DynProcessorGraphParams> l = new List<DynProcessorGraphParams>();
            foreach(DynProcessorGraphParams gp in curve.ParameterList)
            {
                DynProcessorGraphParams ngp = new DynProcessorGraphParams(gp);
                l.Add(ngp);
            }

            this._parameterList = l;
            this._parentGraph = curve._parentGraph;
            this._parentChannel = curve._parentChannel;
            this._xAxisUnits = curve._xAxisUnits;
            // This constructor does not chain to the parameterless one, so the infinite ratio has
            // to be set again here.
            _ratio = Double.PositiveInfinity;

        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override double Ratio
        {
            get
            {
                return _ratio;
            }
        }

        [
            Category("Units"),
            Description("Set the X Axis Units"),
            DefaultValue(LimiterXAxixUnits.dB),
            PropertyOrder(150),
            DisplayName("X Axis Units")
        ]
        public LimiterXAxixUnits XAxisUnits
        {
            get { return _xAxisUnits; }
            set { _xAxisUnits = value; }
        }

        /// <summary>
        /// The threshold point gets a horizontal resize cursor and the overshoot point a vertical
        /// one. Ratio, range and any other point leave the current cursor unchanged.
        /// </summary>
        public override void SetTheCursor()
        {
            switch (this.HoverOverControlPoint)
            {
                case SelectedCP.NONE:
                    Cursor.Current = Cursors.Default;
                    break;

                case SelectedCP.THRESHOLD:
                    Cursor.Current = Cursors.SizeWE;
                    break;

                case SelectedCP.OVERSHOOT:
                    Cursor.Current = Cursors.SizeNS;
                    break;

                case SelectedCP.RATIO:
                case SelectedCP.RANGE:
                default:
                    break;
            }

        }

        public override void Draw(System.Drawing.Graphics g)
        {
            // All three conditions must hold. For example, with non-dB units but no parent graph,
            // the base compressor drawing runs.
            if ((_xAxisUnits != LimiterXAxixUnits.dB)
                && _parentGraph != null && IsReadable)
            {
                DrawCurve(g);
                DrawControlPoints(g);
            }
            else
                base.Draw(g);
        }
    }
}
