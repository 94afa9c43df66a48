/*
 * Tests three panel controls by what they draw and how they react: the TeltaNexAnnotation text
 * label, TeltaNexNote with its PopupNote form, and the TeltaNexTickMarker scale. Render draws a
 * control through its own Draw into a white bitmap. Runs then scans the rows or columns of that
 * bitmap for groups of matching pixels, so most assertions count bands of text or ticks rather
 * than compare exact pixels. The Fit to Text verb is run on a real design surface with an
 * UndoRecorder registered as the undo service. Because QBandwidthConversion.ConvertQtoBandwidth is
 * static, the teardown resets it after every test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Tests.Controls
{
    /// <summary>
    /// The text label, the pop-up note and the tick-marker scale: what they draw and how they react to the designer verb, the Q/BW setting and the mouse.
    /// </summary>
    [TestFixture]
    public class AnnotationNoteTickTests
    {
        [TearDown]
        public void TearDown()
        {
            // The setting is process-wide. Left on, it would change the title of any Q/BW label in
            // later tests.
            QBandwidthConversion.ConvertQtoBandwidth = false;
        }

        /// <summary>
        /// Draws the control with its own Draw into a white bitmap of its size.
        /// </summary>
        private static Bitmap Render(TeltaNexControl c)
        {
            // Clearing to white first gives a background that IsRed, IsBlue and IsDark all reject,
            // so only pixels the control drew are counted.
            Bitmap bmp = new Bitmap(c.Width, c.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                c.Draw(g);
            }
            return bmp;
        }

        /// <summary>
        /// The rows (byRow) or columns holding at least one pixel that passes the test, grouped
        /// into runs of neighbours; returns the first row or column of each run.
        /// </summary>
        private static List<int> Runs(Bitmap bmp, bool byRow, Func<Color, bool> test, Rectangle area)
        {
            List<int> runs = new List<int>();
            // last starts at -2 so the first hit can never look like the continuation of a run.
            // For example, a hit at index 0 compares 0 with -1 and opens a new run.
            int last = -2;
            int outer = byRow ? area.Bottom : area.Right;
            for (int i = byRow ? area.Top : area.Left; i < outer; i++)
            {
                bool hit = false;
                // The inner loop stops at the first matching pixel, because one hit is enough to
                // mark the whole row or column.
                for (int j = byRow ? area.Left : area.Top; j < (byRow ? area.Right : area.Bottom) && !hit; j++)
                {
                    // GetPixel takes (x, y). When scanning by row, i is y and j is x; when
                    // scanning by column, it is the other way round.
                    hit = test(byRow ? bmp.GetPixel(j, i) : bmp.GetPixel(i, j));
                }
                if (hit)
                {
                    // Any empty line ends a run. For example, hits on rows 5, 6, 7 and 10 give the
                    // runs [5, 10].
                    if (i != last + 1)
                    {
                        runs.Add(i);
                    }
                    last = i;
                }
            }
            return runs;
        }

        /// <summary>
        /// The thresholds are loose so that antialiased edges of coloured or text pixels still
        /// count, while the white background fails all three tests.
        /// </summary>
        private static bool IsRed(Color c) { return c.R > 200 && c.G < 170 && c.B < 170; }
        private static bool IsBlue(Color c) { return c.B > 200 && c.R < 170 && c.G < 170; }
        private static bool IsDark(Color c) { return c.R < 100 && c.G < 100 && c.B < 100; }

        private static PopupNote OpenPopup()
        {
            // The note shows its text in a separate form, so the test searches the application's
            // open forms. A hidden form is treated as closed and gives null.
            foreach (Form f in Application.OpenForms)
            {
                if (f is PopupNote && f.Visible)
                {
                    return (PopupNote)f;
                }
            }
            return null;
        }

        // A text label.
        [Test]
        public void TheLabelDrawsEachTextLineOnItsFillInsideItsBorder()
        {
            TeltaNexAnnotation label = new TeltaNexAnnotation();
            label.Size = new Size(120, 60);
            label.BackColor = Color.Yellow;
            label.BorderColor = Color.Red;
            label.TextLines = new string[] { "WWWW", "WWWW", "WWWW" };
            using (ControlHost.Show(label))
            using (Bitmap bmp = Render(label))
            {
                // Two opposite corners are checked, so the border is known to run round the whole
                // 120 by 60 control.
                Assert.IsTrue(IsRed(bmp.GetPixel(0, 0)) && IsRed(bmp.GetPixel(119, 59)), "border");
                Assert.AreEqual(Color.Yellow.ToArgb(), bmp.GetPixel(3, 30).ToArgb(), "fill");
                // The scan area is inset by 2 pixels on every side, so the border is left out and
                // only text rows are counted.
                List<int> lines = Runs(bmp, true, IsDark, new Rectangle(2, 2, 116, 56));
                Assert.AreEqual(3, lines.Count, "one band of text per line");
                // With three lines in a 60-pixel height, a first text row below row 5 shows that
                // the block does not start at the top.
                Assert.Greater(lines[0], 5, "the block of lines is centred");
            }
        }

        // A text label.
        [Test]
        public void FitToTextSizesTheLabelToItsLinesAndKeepsItsCentre()
        {
            // The panel editor's design surface (System.Design, which the tests do not reference).
            Type surfaceType = Type.GetType("System.ComponentModel.Design.DesignSurface, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", true);
            // The surface is created with Form as its root type, so host.RootComponent is a form
            // the label can be added to.
            IServiceProvider surface = (IServiceProvider)Activator.CreateInstance(surfaceType, typeof(Form));
            using ((IDisposable)surface)
            {
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                UndoRecorder undo = new UndoRecorder();
                // The recorder is registered before the verb runs so that the designer's undo step
                // is reported into it.
                host.AddService(typeof(IUndoControl), undo);
                TeltaNexAnnotation label = (TeltaNexAnnotation)host.CreateComponent(typeof(TeltaNexAnnotation));
                label.TextLines = new string[] { "One", "A much longer line" };
                label.Location = new Point(50, 50);
                ((Form)host.RootComponent).Controls.Add(label);

                // Verbs are matched by their displayed text. If no verb is named Fit to Text,
                // nothing runs and the size assertions fail.
                foreach (DesignerVerb verb in host.GetDesigner(label).Verbs)
                {
                    if (verb.Text == "Fit to Text")
                    {
                        verb.Invoke();
                    }
                }
                // The expected size is measured with the label's own Graphics and Font, so it
                // matches the verb's measurement on the same display.
                int width, lineHeight;
                using (Graphics g = label.CreateGraphics())
                {
                    width = (int)Math.Ceiling(g.MeasureString("A much longer line", label.Font).Width);
                    // The height of one line is taken from a sample string; two lines give 2 *
                    // lineHeight.
                    lineHeight = (int)Math.Ceiling(g.MeasureString("Sample", label.Font).Height);
                }
                Assert.AreEqual(new Size(width, 2 * lineHeight), label.Size);
                // The new location keeps the old centre, which implies an old size of 100 by 22:
                // the centre is at (50 + 50, 50 + 11). For example, a new width of 120 gives a
                // left edge of 100 - 60 = 40.
                Assert.AreEqual(new Point(50 + 50 - width / 2, 50 + 11 - lineHeight), label.Location);
                // The verb must record the size change before the location change, and nothing
                // else.
                Assert.AreEqual(new string[] { "Size", "Location" }, undo.Names);
            }
        }

        // A text label.
        [Test]
        public void TheQBandwidthTitleFollowsTheSettingUntilTurnedOffOrDisposed()
        {
            // Handlers are counted before the label exists, so the test measures only the
            // subscription this label adds.
            int handlers = Handlers();
            TeltaNexAnnotation label = new TeltaNexAnnotation();
            // With DisplayQBandwidth on, the first line follows the static setting: "Q" while it
            // is off and "BW" while it is on.
            label.DisplayQBandwidth = true;
            Assert.AreEqual("Q", label.TextLines[0]);
            QBandwidthConversion.ConvertQtoBandwidth = true;
            Assert.AreEqual("BW", label.TextLines[0]);

            label.DisplayQBandwidth = false;
            // Turning the option off restores the default title, and later changes to the setting
            // no longer alter it.
            Assert.AreEqual("Text Label", label.TextLines[0]);
            QBandwidthConversion.ConvertQtoBandwidth = false;
            Assert.AreEqual("Text Label", label.TextLines[0]);

            label.DisplayQBandwidth = true;
            // After being turned on, off and on again, the label holds exactly one subscription,
            // so turning it off removed the earlier one.
            Assert.AreEqual(handlers + 1, Handlers());
            label.Dispose();
            Assert.AreEqual(handlers, Handlers(), "a disposed label no longer listens");
        }

        private static int Handlers()
        {
            QBandwidthConvertHandler h = QBandwidthConversion.QBandwidthCovertEvent;
            // A null delegate means there are no subscribers; otherwise the length of the
            // invocation list is the number of handlers.
            return h == null ? 0 : h.GetInvocationList().Length;
        }

        // A pop-up note.
        [Test]
        public void PressingTheNotePopsItsTextUpInTheChosenDirection()
        {
            TeltaNexNote note = new TeltaNexNote();
            note.TextLines = new string[] { "Check the", "limiter" };
            note.Direction = PopupDirection.Right;
            using (Form form = ControlHost.Show(note))
            {
                // The form is moved and messages are pumped so its screen position settles before
                // the note's bounds are converted to screen coordinates.
                form.Location = new Point(300, 300);
                Application.DoEvents();
                Rectangle icon = form.RectangleToScreen(note.Bounds);

                // The handler is called directly through ControlHost with a point inside the note,
                // and the popup must already be showing when the call returns.
                ControlHost.Mouse(note, "OnMouseDown", 8, 8);
                PopupNote popup = OpenPopup();
                Assert.IsNotNull(popup, "shown while pressed");
                // For Right, the popup's left edge meets the icon's right edge, and the popup is
                // centred vertically on the icon.
                Assert.AreEqual(icon.Right, popup.Left);
                Assert.AreEqual(icon.Top + (icon.Height - popup.Height) / 2, popup.Top);
                using (Bitmap bmp = new Bitmap(popup.Width, popup.Height))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // The popup is painted onto its own background colour, so only text passes
                        // IsDark. The 4-pixel inset keeps the edges out of the count.
                        g.Clear(popup.BackColor);
                        ControlHost.Invoke(popup, "OnPaint", new PaintEventArgs(g, popup.ClientRectangle));
                    }
                    // Two text bands are expected, one for each entry in TextLines.
                    Assert.AreEqual(2, Runs(bmp, true, IsDark, new Rectangle(4, 4, popup.Width - 8, popup.Height - 8)).Count);
                }

                ControlHost.Mouse(note, "OnMouseUp", 8, 8);
                Assert.IsNull(OpenPopup(), "hidden on release");
            }
        }

        // A pop-up note.
        [Test]
        public void AnAutoNoteFollowsTheDragDirection()
        {
            TeltaNexNote note = new TeltaNexNote();
            note.Direction = PopupDirection.Auto;
            using (Form form = ControlHost.Show(note))
            {
                form.Location = new Point(300, 300);
                Application.DoEvents();
                Rectangle icon = form.RectangleToScreen(note.Bounds);

                // Centre (8, 8); the popup goes the way the pointer lies from the centre.
                ControlHost.Mouse(note, "OnMouseDown", 0, 9);
                // The press at (0, 9) lies left of the centre, so the popup's right edge meets the
                // icon's left edge.
                Assert.AreEqual(icon.Left, OpenPopup().Right, "left");
                ControlHost.Mouse(note, "OnMouseMove", 16, 9);
                // At (16, 9) the pointer is right of the centre and one pixel low. That small
                // offset still counts as straight right, so the popup stays vertically centred.
                Assert.AreEqual(icon.Right, OpenPopup().Left, "right, a little low");
                Assert.AreEqual(icon.Top + (icon.Height - OpenPopup().Height) / 2, OpenPopup().Top);
                ControlHost.Mouse(note, "OnMouseMove", 9, 0);
                // At (9, 0) the pointer is above the centre and one pixel right, so the popup sits
                // on top of the icon, centred horizontally.
                Assert.AreEqual(icon.Top, OpenPopup().Bottom, "up, a little right");
                Assert.AreEqual(icon.Left + (icon.Width - OpenPopup().Width) / 2, OpenPopup().Left);
                ControlHost.Mouse(note, "OnMouseMove", 16, 0);
                // At (16, 0) the pointer is equally far right and up, so the popup takes the
                // diagonal: its bottom-left corner meets the icon's top-right corner.
                Assert.AreEqual(new Point(icon.Right, icon.Top), new Point(OpenPopup().Left, OpenPopup().Bottom), "upper right");
                // Releasing closes the popup so that no form stays open after the test.
                ControlHost.Mouse(note, "OnMouseUp", 16, 0);
            }
        }

        // The tick-marker scale.
        [Test]
        public void AVerticalScaleDrawsMajorAndMinorTicksOnItsSideWithLabelsBesideThem()
        {
            TeltaNexTickMarker ticks = new TeltaNexTickMarker();
            ticks.Size = new Size(40, 150);
            ticks.Alignment = TeltaNexTickMarker.TickAlignment.Left;
            ticks.MajorTickColor = Color.Red;
            ticks.MinorTickColor = Color.Blue;
            using (ControlHost.Show(ticks))
            using (Bitmap bmp = Render(ticks))
            {
                Rectangle all = new Rectangle(0, 0, 40, 150);
                // Red rows are major ticks and blue rows are minor ticks; each tick forms one run
                // of rows.
                List<int> major = Runs(bmp, true, IsRed, all);
                Assert.AreEqual(5, major.Count, "five major ticks down the scale");
                // A 2-pixel delta allows for rounding. The last major tick sits half a font height
                // above the bottom edge, which leaves room for its label.
                Assert.AreEqual(150 - ticks.Font.Height / 2, major[4], 2, "the last at the end of the scale");
                // The first and last gaps must be equal within 2 pixels.
                Assert.AreEqual(major[4] - major[3], major[1] - major[0], 2, "even gaps");
                // Five major ticks leave four gaps, and three minor ticks in each gap make 12 blue
                // runs.
                Assert.AreEqual(3 * 4, Runs(bmp, true, IsBlue, all).Count, "three minor ticks in each gap");
                // The red columns form a single run that starts at column 0, so the ticks lie
                // against the left edge.
                Assert.AreEqual(0, Runs(bmp, false, IsRed, all)[0]);
                Assert.Less(Runs(bmp, false, IsRed, all).Count, 2);
                List<int> labelColumns = Runs(bmp, false, IsDark, all);
                // The first dark column must be no nearer than MajorTickLength, so the labels
                // never overlap the ticks.
                Assert.GreaterOrEqual(labelColumns[0], ticks.MajorTickLength, "labels right of the ticks");
                List<int> labelRows = Runs(bmp, true, IsDark, all);
                Assert.AreEqual(5, labelRows.Count, "one label per major tick");
                // The last label's first dark row must lie within one font height of its tick.
                Assert.Less(Math.Abs(labelRows[4] - major[4]), ticks.Font.Height);
            }
        }

        // The tick-marker scale.
        [Test]
        public void TurningTheScaleHorizontalOrRightAlignedMovesTheTicks()
        {
            TeltaNexTickMarker ticks = new TeltaNexTickMarker();
            ticks.Size = new Size(40, 150);
            ticks.Alignment = TeltaNexTickMarker.TickAlignment.Right;
            ticks.MajorTickColor = Color.Red;
            // A MinorTickCount of 0 removes the minor ticks, so only red ticks are drawn.
            ticks.MinorTickCount = 0;
            using (ControlHost.Show(ticks))
            {
                using (Bitmap bmp = Render(ticks))
                {
                    Rectangle all = new Rectangle(0, 0, 40, 150);
                    Assert.AreEqual(5, Runs(bmp, true, IsRed, all).Count);
                    // The first red column must lie within MajorTickLength + 1 of the right edge
                    // of the 40-pixel-wide control.
                    Assert.GreaterOrEqual(Runs(bmp, false, IsRed, all)[0], 40 - ticks.MajorTickLength - 1, "right side");
                }

                ticks.MarkerOrientation = TeltaNexTickMarker.TickOrientation.Horizontal;
                ticks.Alignment = TeltaNexTickMarker.TickAlignment.Left;
                // Changing the orientation swaps width and height, so 40 by 150 becomes 150 by 40.
                Assert.AreEqual(new Size(150, 40), ticks.Size);
                using (Bitmap bmp = Render(ticks))
                {
                    Rectangle all = new Rectangle(0, 0, 150, 40);
                    Assert.AreEqual(5, Runs(bmp, false, IsRed, all).Count, "five ticks along the top");
                    // When horizontal, Left alignment puts the ticks along the top: the red rows
                    // start at row 0 and form one run.
                    Assert.AreEqual(0, Runs(bmp, true, IsRed, all)[0]);
                    Assert.AreEqual(1, Runs(bmp, true, IsRed, all).Count);
                    // The first text row lies below the tick length, so the labels sit under the
                    // ticks.
                    Assert.Greater(Runs(bmp, true, IsDark, all)[0], ticks.MajorTickLength, "labels under the ticks");
                }
            }
        }

        /// <summary>
        /// Records the property names of the undo step a designer verb makes.
        /// </summary>
        private class UndoRecorder : IUndoControl
        {
            /// <summary>
            /// The names are kept in the order the designer reports them, which the Fit to Text
            /// test compares.
            /// </summary>
            public List<string> Names = new List<string>();

            /// <summary>
            /// Only property changes are recorded, so the other members do nothing.
            /// </summary>
            public void CreateRemoveControlsAction(List<Control> ctrls) { }
            public void CreatePropertyChangedAction(Control ctrl, string propertyName, object oldValue, object newValue) { Names.Add(propertyName); }
            /// <summary>
            /// A step that changes several properties adds each name in the order of its items.
            /// </summary>
            public void CreatePropertiesChangedAction(Control ctrl, PropertyChangedItem[] items)
            {
                foreach (PropertyChangedItem item in items)
                {
                    Names.Add(item.PropertyName);
                }
            }
            public void ChangeUndoProcessingFlag(bool on) { }
        }
    }
}
