/*
 * Draws one quarter of an ellipse whose box is twice the control's size, so the visible arc runs
 * between two opposite corners of the control. CurveType picks the quadrant; LineBase supplies the
 * stroke width and color through Thickness and ForeColor. CurveType is saved and restored
 * alongside the base properties. The explicit IDrawControl members forward to the control's own
 * position and size.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.GraphicsControls;

namespace TELTANEX.VALRIBEX.GraphicsControls
{
	/// <summary>
	/// The curved line control draws a quarter circle arc. You can specify the quadrant,
	/// the thickness, and the color of the line as well.
	/// </summary>
	[ToolboxName("Curved Line")]
	[ToolboxOrder(3)]
	[ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.CurvedLine.bmp")]
	[TeltaNexGraphic()]
	[Designer(typeof(LineBaseDesigner))]
    public class CurvedLine : LineBase, IDrawControl, IDrawFastControl {
        #region MemberVariabels

        private CurvedLineTypes curveType;
        #endregion 
        #region Control Properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override double Version {
            get {
						return 1.1;
				}
		}

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string HappyClassName {
            get { return "Curved Line"; }
		}
        /// <summary>
        /// Gets or sets the quadrant the curved line occupies
        /// </summary>
        [DefaultValue(typeof(CurvedLineTypes), "UpperLeftQuarterCircle")]
        [Description("The quadrant the curved line occupies")]
        [Category("Line Properties")]
        [TypeConverter(typeof(EnumDescConverter))]
        public CurvedLineTypes CurveType {
				get { return curveType; }
				// Changing the quadrant triggers a redraw at once.
				set { curveType = value; InvalidateEx(); }
		}

		#endregion
		#region Construction and Destruction
		/// <summary>
		/// Default Constructor
		/// </summary>
        public CurvedLine() {
			curveType = CurvedLineTypes.UpperLeftQuarterCircle;
			this.Name = "CurvedLine";
			if (CreatingControlOnCCPanel) {
				this.Size = new Size(64, 64);
				this.ForeColor = Color.WhiteSmoke;
				Thickness = 2;
			}
			HelpLink = "Curved_Line.htm";
        }
		#endregion
		#region XML
        /// <summary>
        /// Overridden to also save the curve type.
        /// </summary>
        public override void WriteProperties(Hashtable h) {
            base.WriteProperties(h);

            h.Add("CurveType", CurveType.ToString());
            h.Add("Version", Version.ToString());
        }

		/// <summary>
		/// Overridden to also load the curve type.
		/// </summary>
        public override void ReadProperties(Hashtable h) {
            base.ReadProperties(h);

            // The current CurveType is passed to Safe.ToEnum as its second argument.
            CurveType = (CurvedLineTypes)Safe.ToEnum(typeof(CurvedLineTypes), h["CurveType"], CurveType);
        }

		#endregion
		#region Drawing Operations
        public override void Draw(Graphics gr) {
			UndoExTransparentStyle();
			Bitmap bm = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppPArgb);
			Graphics g2 = Graphics.FromImage(bm);

			DrawBackground(bm, g2);

			DrawFast(g2);

			gr.DrawImageUnscaled(bm, this.ClientRectangle);

			g2.Dispose();
			bm.Dispose();
		}

        public void DrawFast(Graphics dc) {
			// The ellipse box is twice the control size and shrunk by half the thickness on each
			// side, so the stroke stays inside the control. Example: 64 by 64 with Thickness 2
			// gives a box at 1,1 of size 126 by 126. The upper-left arc, 180 to 270 degrees, then
			// runs from the bottom-left corner to the top-right corner. Odd thicknesses lose their
			// half pixel to integer division.
			Rectangle rc = new Rectangle(0,0, Width *2, Height*2);
			rc.Inflate(-Thickness / 2, -Thickness / 2);
			Pen p = new Pen(ForeColor, (float)Thickness);
			dc.SmoothingMode = AntiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None; 
            switch (curveType)
            {
				case CurvedLineTypes.UpperLeftQuarterCircle:
					dc.DrawArc(p, rc, 180, 90);
					break;
				case CurvedLineTypes.UpperRightQuarterCircle:
					// Shifting the box left by Width puts the ellipse's center on the control's
					// left edge. Its upper-right quarter, 270 to 360 degrees, then lands inside
					// the control. The lower cases shift up by Height in the same way.
					rc.Offset(-Width, 0);
					dc.DrawArc(p, rc, 270, 90);
					break;
				case CurvedLineTypes.LowerLeftQuarterCircle:
					rc.Offset(0, -Height);
					dc.DrawArc(p, rc, 90, 90);
					break;
				case CurvedLineTypes.LowerRightQuarterCircle:
					rc.Offset(-Width, -Height);
					dc.DrawArc(p, rc, 0, 90);
					break;
				default:
					break;
			}
		}
		#endregion
		#region IDrawControl Members

        /// <summary>
        /// Each IDrawControl member reads and writes the matching Control property directly.
        /// </summary>
        int IDrawControl.Left {
            get { return this.Left; }
            set { this.Left = value; }
        }

        int IDrawControl.Top {
            get { return this.Top; }
            set { this.Top = value; }
        }

        int IDrawControl.Width {
            get { return this.Width; }
            set { this.Width = value; }
        }

        int IDrawControl.Height {
            get { return this.Height; }
            set { this.Height = value; }
        }
        #endregion
	}
}
