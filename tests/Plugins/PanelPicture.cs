using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Tests.Plugins
{
    /// <summary>
    /// Saves a picture of a window as it would show. Under Mono the device controls, which leave
    /// their painting to their panel, show as black boxes on the screen, so each control is drawn
    /// here in turn: the device controls with their own drawing, the others as WinForms draws them.
    /// </summary>
    public static class PanelPicture
    {
        public static void Save(Form form, string file)
        {
            // A focused button draws its focus rectangle only when the entry assembly is known,
            // which it is not under a test runner, so the focus rests on a box off the picture.
            TextBox focusSink = new TextBox();
            focusSink.Location = new Point(-100, -100);
            form.Controls.Add(focusSink);
            form.ActiveControl = focusSink;
            using (Bitmap bmp = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(form.BackColor);
                    DrawChildren(g, form);
                }
                bmp.Save(file, ImageFormat.Png);
            }
            form.Controls.Remove(focusSink);
            focusSink.Dispose();
        }

        private static void DrawChildren(Graphics g, Control parent)
        {
            for (int i = parent.Controls.Count - 1; i >= 0; i--)
            {
                Control c = parent.Controls[i];
                if (!c.Visible || c.Width <= 0 || c.Height <= 0)
                {
                    continue;
                }
                g.TranslateTransform(c.Left, c.Top);
                using (Bitmap own = new Bitmap(c.Width, c.Height))
                {
                    TeltaNexControl device = c as TeltaNexControl;
                    if (device != null)
                    {
                        using (Graphics ownGraphics = Graphics.FromImage(own))
                        {
                            device.Draw(ownGraphics);
                        }
                    }
                    else
                    {
                        c.DrawToBitmap(own, new Rectangle(0, 0, c.Width, c.Height));
                    }
                    g.DrawImage(own, 0, 0, c.Width, c.Height);
                }
                DrawChildren(g, c);
                g.TranslateTransform(-c.Left, -c.Top);
            }
        }
    }
}
