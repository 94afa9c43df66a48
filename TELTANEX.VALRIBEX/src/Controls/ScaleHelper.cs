using System.Drawing;
using TELTANEX.VALRIBEX.Storage;


namespace TELTANEX.VALRIBEX.Controls
{
    public class ScaleHelper
    {
        /// <summary>
        /// Draws a scale with tick marks and text labels.
        /// </summary>
        /// <param name="dc">The drawing context to paint with.</param>
        /// <param name="scaleData">An array of data specifying what to draw</param>
        /// <param name="scaleSpace">The margin offset on the top or bottom of the meter</param>
        /// <param name="maxPosition"></param>
        /// <param name="minPosition"></param>
        /// <param name="orientation">Specifies the orientation of the parent control</param>
        /// <param name="scalePosition">Specifies whether the scale is drawn on top/right of the owner or on the bottom/left</param>
        public static void DrawScale(Graphics dc, TeltaNexMeterBase meter, TickData[] scaleData,
            int scaleSpace, double maxPosition, double minPosition, MeterOrientation orientation, 
            ScaleLoc scalePosition, Color tickColor)
        {
            bool isVertical = (orientation == MeterOrientation.Bottom_to_Top || orientation == MeterOrientation.Top_to_Bottom);
            // size runs along the meter's travel direction; scaleLength is the cross dimension the
            // scale sits in.
            int size = isVertical ? meter.Height : meter.Width;
            int scaleLength = isVertical ? meter.Width : meter.Height;
            double range = maxPosition - minPosition;

            // Need to resize the size to make room for the text
            int fontMargin = GetFontMargin(dc, meter, scaleData, isVertical);
            // Shrinks the travel length so the last label at the far end still fits inside the
            // control.
            size -= fontMargin;
            
            foreach (TickData tickData in scaleData)
            {
                // Maps a tick to 0..1 of the range; e.g. min -60, max 0, tick -30 gives 0.5. A
                // zero range puts every tick at the start.
                double percent = range == 0 ? 0 : (tickData.position - minPosition) / range;

                float x = 0;
                float y = 0;

                switch (orientation)
                {
                    case MeterOrientation.Bottom_to_Top:
                        x = scalePosition == ScaleLoc.LEFT_OR_TOP ? scaleLength - scaleSpace : 0;
                        // Bottom-to-top meters grow upward, so 1 - percent places the maximum at y
                        // = 0 (top).
                        y = (float)((1d - percent) * size);

                        break;
                    case MeterOrientation.Top_to_Bottom:
                        x = scalePosition == ScaleLoc.LEFT_OR_TOP ? scaleLength - scaleSpace : 0;
                        y = (float)(percent * size);

                        break;
                    case MeterOrientation.Left_to_Right:
                        x = (float)(percent * size);
                        // Horizontal labels are placed at half the scale space from the chosen
                        // edge; integer division drops the remainder, e.g. 15/2 is 7.
                        y = scalePosition == ScaleLoc.LEFT_OR_TOP ? scaleLength - scaleSpace/2 : scaleSpace/2;
                        break;
                    case MeterOrientation.Right_to_Left:
                        x = (float)((1d -percent) * size);
                        y = scalePosition == ScaleLoc.LEFT_OR_TOP ? scaleLength - scaleSpace / 2 : scaleSpace / 2;
                        break;
                }

                // A new brush is created for every label and never disposed.
                dc.DrawString(tickData.label, meter.Font, new SolidBrush(tickColor), new PointF(x, y));
                
            }
        }

        /// <summary>
        /// get the amount required to draw the scale text correctly inside the meter area
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="meter"></param>
        /// <param name="scaleData"></param>
        /// <param name="isVertical"></param>
        /// <returns>an integer that represents how much offset the scale text needs to make sure the correctly fits in the meter area</returns>
        private static int GetFontMargin(Graphics dc, TeltaNexMeterBase meter, TickData [] scaleData, bool isVertical)
        {
            if (isVertical)
            {
                // Vertical meters reserve one text line so a label at the bottom is not clipped.
                return meter.Font.Height;
            }
            else
            {
                int textWidth = 0;

                foreach (TickData td in scaleData)
                {
                    textWidth += (int)dc.MeasureString(td.label, meter.Font).Width;
                }

                // Horizontal meters reserve the average label width; e.g. widths 20, 30 and 40
                // give 30. An empty array reserves nothing.
                return scaleData.Length > 0 ? textWidth / scaleData.Length : 0;
            }
        }
    }

}
