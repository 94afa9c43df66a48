// Stand-in for CrownControlLibrary's helpers: object addresses, number texts of product
// definitions, and the common set-up of the device windows (title, size, icon, dragging).
using System;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace CrownControlLibrary
{
    public static class CrownUtils
    {
        private static Icon _crownIcon;

        /// <summary>
        /// The address of an object: panel in bits 16 to 23, object class in bits 8 to 15 and
        /// channel in bits 0 to 7 (channel 0 for a node-wide object).
        /// </summary>
        public static uint MakeObjectAddress(byte panel, byte objectClass, byte channel)
        {
            return (uint)((panel << 16) | (objectClass << 8) | channel);
        }

        public static void SplitObjectAddress(uint address, out byte panel, out byte objectClass, out byte channel)
        {
            panel = (byte)(address >> 16);
            objectClass = (byte)(address >> 8);
            channel = (byte)address;
        }

        /// <summary>
        /// A number written with a decimal comma becomes one with a decimal point, so that it
        /// reads the same in every culture.
        /// </summary>
        public static string FixupFloatString(string text)
        {
            return text == null ? null : text.Trim().Replace(',', '.');
        }

        /// <summary>
        /// Titles a device window: the title label shows the title, the window "address - name -
        /// title", tagged " [OFFLINE]" while the device is offline.
        /// </summary>
        public static void SetupTitles(Node node, Form form, TeltaNexLabel lblTitle, string title)
        {
            lblTitle.Text = title;
            form.Text = node.Address + " - " + node.Name + " - " + title + (node.Online ? "" : " [OFFLINE]");
        }

        /// <summary>
        /// Titles a window of one channel; channel 0 stands for the whole device.
        /// </summary>
        public static void SetupTitles(Node node, Form form, TeltaNexLabel lblTitle, string title, int channel)
        {
            SetupTitles(node, form, lblTitle, channel > 0 ? title + " - Channel " + channel : title);
        }

        /// <summary>
        /// Finds a control by name anywhere below a control, or null.
        /// </summary>
        public static Control FindControl(string name, Control parent)
        {
            Control[] found = parent.Controls.Find(name, true);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// Sizes a window so that its background panel just fits below the controls above it.
        /// </summary>
        public static void SetFormSize(Form form, TeltaNexPanel background)
        {
            form.ClientSize = new Size(Math.Max(background.Right, form.ClientSize.Width), background.Bottom);
        }

        /// <summary>
        /// Scales the panel and its controls when the screen does not have 96 dots per inch.
        /// </summary>
        public static void AdjustSizesForDPI(TeltaNexPanel background)
        {
            float factor;
            using (Graphics g = background.CreateGraphics())
            {
                factor = g.DpiX / 96f;
            }
            if (Math.Abs(factor - 1f) > 0.01f)
            {
                background.Scale(new SizeF(factor, factor));
            }
        }

        /// <summary>
        /// Gives a device window the maker's icon.
        /// </summary>
        public static void AssignCrownIconToForm(Form form, Node node)
        {
            if (_crownIcon == null)
            {
                using (Bitmap bmp = new Bitmap(16, 16))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.Clear(CrownColors.CrownBlue);
                        g.FillRectangle(Brushes.White, 4, 6, 8, 4);
                    }
                    _crownIcon = Icon.FromHandle(bmp.GetHicon());
                }
            }
            form.Icon = _crownIcon;
        }

        /// <summary>
        /// Makes the faders below a control answer to a touch anywhere along them, not only on
        /// their cap, for touch screens.
        /// </summary>
        public static void ExtendFaderSensitivity(Control control)
        {
            TeltaNexSlider slider = control as TeltaNexSlider;
            if (slider != null)
            {
                slider.ExtendedSensitivity = FaderHotSpot.EntireSlider;
            }
            foreach (Control child in control.Controls)
            {
                ExtendFaderSensitivity(child);
            }
        }

        /// <summary>
        /// Lets the user drag the window by its background panel.
        /// </summary>
        public static void SetIsDragable(TeltaNexPanel panel)
        {
            Point grab = Point.Empty;
            panel.MouseDown += delegate(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    grab = e.Location;
                }
            };
            panel.MouseMove += delegate(object sender, MouseEventArgs e)
            {
                Form form = panel.FindForm();
                if (e.Button == MouseButtons.Left && form != null)
                {
                    form.Location = new Point(form.Left + e.X - grab.X, form.Top + e.Y - grab.Y);
                }
            };
        }
    }
}
