/*
 * Each drawing control is rendered through its DrawFast onto a white bitmap, checked by probing
 * single pixels, and then passed through EQGraphUpkeepTests.Save and Load to check that its
 * settings survive. Render is shared by those tests: it owns the Graphics it draws with, but it
 * hands the bitmap to the caller, who disposes it. The checkbox-pair test feeds DRADETIASpcl
 * all-set, none-set and mixed input. The designer test builds a real design surface, registers
 * UndoSteps as its undo service and runs the "Size to Image" verb, so both the resize and the undo
 * record it leaves can be checked.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.GraphicsControls;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Graphs
{
    /// <summary>
    /// The drawing controls of a panel: an image, a quarter-circle line and an ellipse, drawn and
    /// saved; and the mixed-state equation of checkbox pairs.
    /// </summary>
    [TestFixture]
    public class GraphicsControlTests
    {
        /// <summary>
        /// The bitmap takes the size passed in, not the control's size, so callers pass the
        /// control's own Size. Clearing to white first means any pixel the control leaves untouched
        /// reads as white, which is what the negative probes compare against.
        /// </summary>
        private static Bitmap Render(IDrawFastControl control, Size size)
        {
            Bitmap bmp = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                control.DrawFast(g);
            }
            // The Graphics is disposed before returning, so drawing is finished when the caller
            // reads pixels; each test disposes the bitmap with using.
            return bmp;
        }

        [Test]
        public void AnImageIsStretchedOverTheControlAndSavedByItsLibraryHandle()
        {
            // The image goes to disk first because the librarian looks it up by path with
            // ResType.FILE; a rerun overwrites the same temp file.
            string file = Path.Combine(Path.GetTempPath(), "graphs-image-test.png");
            // A 4 by 2 source stretched onto the 40 by 40 control covers 10 by 20 pixels per
            // source pixel, so the probe at (20, 30) lies well inside one red block.
            using (Bitmap red = new Bitmap(4, 2))
            {
                using (Graphics g = Graphics.FromImage(red))
                    g.Clear(Color.Red);
                red.Save(file);
            }
            TeltaNexBitmap image = new TeltaNexBitmap();
            image.Size = new Size(40, 40);
            image.ImageInfo = ImageLibrarian.Instance.LookupResource(file, ResType.FILE);
            image.ImageLayout = ImageLayout.Stretch;
            image.TeltaNexBorderStyle = Border3DStyle.Flat;
            using (Bitmap shown = Render(image, image.Size))
            {
                // Stretching smooths the pixels a little: the middle is red, near enough.
                Color c = shown.GetPixel(20, 30);
                // The check allows a margin per channel rather than an exact ARGB match, because
                // interpolation can blend edges.
                Assert.IsTrue(c.R > 240 && c.G < 30 && c.B < 30, c.ToString());
            }

            TeltaNexBitmap loaded = EQGraphUpkeepTests.Load<TeltaNexBitmap>(EQGraphUpkeepTests.Save(image));
            // The loaded image is compared by its library Handle, so the round trip must hand back
            // the same librarian entry.
            Assert.AreEqual(image.ImageInfo.Handle, loaded.ImageInfo.Handle);
            Assert.AreEqual(ImageLayout.Stretch, loaded.ImageLayout);
            Assert.AreEqual(Border3DStyle.Flat, loaded.TeltaNexBorderStyle);
        }

        [Test]
        public void ACurvedLineDrawsItsQuadrantAndKeepsItsLineProperties()
        {
            CurvedLine line = new CurvedLine();
            line.Size = new Size(40, 40);
            line.CurveType = CurvedLineTypes.LowerRightQuarterCircle;
            line.ForeColor = Color.Blue;
            line.Thickness = 4;
            // With antialiasing off the stroke pixels are pure blue, which is what lets the exact
            // ARGB comparisons below hold.
            line.AntiAlias = false;
            using (Bitmap shown = Render(line, line.Size))
            {
                // The lower right quarter runs from the top right corner down to the bottom left.
                Assert.AreEqual(Color.Blue.ToArgb(), shown.GetPixel(38, 2).ToArgb());
                // The probes sit two pixels in from the top corners: on the 4-pixel stroke at the
                // right, clear of it at the left.
                Assert.AreEqual(Color.White.ToArgb(), shown.GetPixel(2, 2).ToArgb());
            }
            CurvedLine loaded = EQGraphUpkeepTests.Load<CurvedLine>(EQGraphUpkeepTests.Save(line));
            Assert.AreEqual(CurvedLineTypes.LowerRightQuarterCircle, loaded.CurveType);
            Assert.AreEqual(4, loaded.Thickness);
            // Colors are compared by ToArgb because Color equality also compares whether a color
            // is named, which a loaded value need not be.
            Assert.AreEqual(Color.Blue.ToArgb(), loaded.ForeColor.ToArgb());
            Assert.IsFalse(loaded.AntiAlias);
        }

        [Test]
        public void AnEllipseIsOutlinedAndFilledAsItsStyleSays()
        {
            EllipseGC ellipse = new EllipseGC();
            ellipse.Size = new Size(40, 30);
            ellipse.ForeColor = Color.Black;
            // With SolidBrush the inside is filled with GradientColorStart, not ForeColor, which
            // outlines it. The centre (20, 15) of the 40 by 30 ellipse reads lime, and the corner
            // (1, 1) lies outside it and stays white.
            ellipse.PaintStyle = PaintStyle.SolidBrush;
            ellipse.GradientColorStart = Color.Lime;
            using (Bitmap shown = Render(ellipse, ellipse.Size))
            {
                Assert.AreEqual(Color.Lime.ToArgb(), shown.GetPixel(20, 15).ToArgb());
                Assert.AreEqual(Color.White.ToArgb(), shown.GetPixel(1, 1).ToArgb());
            }
            // The same control is redrawn after the style change; with EmptyBrush only the outline
            // is drawn and the centre stays white.
            ellipse.PaintStyle = PaintStyle.EmptyBrush;
            using (Bitmap shown = Render(ellipse, ellipse.Size))
                Assert.AreEqual(Color.White.ToArgb(), shown.GetPixel(20, 15).ToArgb());
            EllipseGC loaded = EQGraphUpkeepTests.Load<EllipseGC>(EQGraphUpkeepTests.Save(ellipse));
            Assert.AreEqual(PaintStyle.EmptyBrush, loaded.PaintStyle);
            // GradientColorStart is still saved and loaded although the empty brush does not use
            // it.
            Assert.AreEqual(Color.Lime.ToArgb(), loaded.GradientColorStart.ToArgb());
        }

        [Test]
        public void CheckboxPairsAreAllSetNoneSetOrMixed()
        {
            // As asserted: four ones give 0, four zeros give 2, and a mix of ones and zeros gives
            // 1.
            Assert.AreEqual(0.0, DRADETIASpecial.DRADETIASpcl(new double[] { 1, 1, 1, 1 }));
            Assert.AreEqual(2.0, DRADETIASpecial.DRADETIASpcl(new double[] { 0, 0, 0, 0 }));
            Assert.AreEqual(1.0, DRADETIASpecial.DRADETIASpcl(new double[] { 1, 0, 1, 1 }));
        }
        [Test]
        public void TheImageDesignerSizesTheControlToItsImageWithAnUndoStep()
        {
            string file = Path.Combine(Path.GetTempPath(), "graphs-image-test-2.png");
            using (Bitmap image = new Bitmap(24, 16))
                image.Save(file);
            // A design surface rooted in a Form gives a real designer host, so the control gets
            // its designer and that designer's verbs.
            using (DesignSurface surface = new DesignSurface(typeof(Form)))
            {
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                UndoSteps undo = new UndoSteps();
                // Registered as the host's IUndoControl, so whatever the designer records lands in
                // undo.Names.
                host.AddService(typeof(IUndoControl), undo);
                TeltaNexBitmap bitmap = (TeltaNexBitmap)host.CreateComponent(typeof(TeltaNexBitmap));
                bitmap.ImageInfo = ImageLibrarian.Instance.LookupResource(file, ResType.FILE);
                ((Form)host.RootComponent).Controls.Add(bitmap);
                // Verbs are matched by display text; if none matches, nothing runs and both
                // asserts below fail.
                foreach (DesignerVerb verb in host.GetDesigner(bitmap).Verbs)
                {
                    if (verb.Text == "Size to Image")
                        verb.Invoke();
                }
                Assert.AreEqual(new Size(24, 16), bitmap.Size);
                // Exactly one property change, named "Size", must be recorded for the resize to 24
                // by 16.
                CollectionAssert.AreEqual(new string[] { "Size" }, undo.Names);
            }
        }

        /// <summary>The panel editor's undo list, as far as the names of the changes.</summary>
        private class UndoSteps : IUndoControl
        {
            /// <summary>
            /// Names keeps property names in call order; only CreatePropertyChangedAction adds to
            /// it, and the other members ignore their calls.
            /// </summary>
            public readonly List<string> Names = new List<string>();
            public void CreateRemoveControlsAction(List<Control> ctrls) { }
            public void CreatePropertyChangedAction(Control ctrl, string propertyName, object oldValue, object newValue) { Names.Add(propertyName); }
            public void CreatePropertiesChangedAction(Control ctrl, PropertyChangedItem[] items) { }
            public void ChangeUndoProcessingFlag(bool on) { }
        }
    }
}
