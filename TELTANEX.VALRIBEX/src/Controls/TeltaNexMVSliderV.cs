/*
 * Vertical multi-parameter fader. It passes SliderOrientation.Vertical to TeltaNexMVSlider and
 * otherwise adds only toolbox metadata and fixed identity values. Version reports 1.1 and
 * HappyClassName reports "Fader MultiParameter". Both are hidden from the property grid and from
 * designer serialization.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// These attributes give the toolbox its display name, its position (42) and a bitmap loaded
    /// from an embedded resource.
    /// </summary>
    [TeltaNexControlAttribute]
    [Description("Multi-Variable Vertical Slider Control")]
    [ToolboxOrder(42)]
    [ToolboxName("Fader - MultiParameter")]
    [ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.SliderMV.bmp")]
    public class TeltaNexMVSliderV : TeltaNexMVSlider
    {
        /// <summary>
        /// Only fixes the orientation to vertical; all parameter handling lives in TeltaNexMVSlider.
        /// </summary>
        public TeltaNexMVSliderV()
            :
            base(SliderOrientation.Vertical)
        {
        }



        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override double Version
        {
            get { return 1.1; }
        }

        /// <summary>
        /// TeltaNexStudio_UID
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string HappyClassName
        {
            get { return "Fader MultiParameter"; }
        }
    }
}
