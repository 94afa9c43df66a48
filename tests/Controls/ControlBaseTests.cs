/*
 * Tests run against the shared test device from DeviceTests. They cover round-tripping a control
 * through panel XML, morphing a control into another type, the Ctrl+drag ghost window, pasting
 * properties as one undo step, drawing helpers, locale number text and alignment sorting. They
 * also cover linking controls to device objects by address, parameter items, the image library,
 * the control factory and panel recycling. Tests that touch shared static state restore it in
 * finally blocks so later tests see the device, image library, drag form and preferences
 * unchanged: the device address, the library contents, TeltaNexControl._formDrag and
 * TeltaNexApplication.Preferences.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Utils;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Tests.Controls
{
    /// <summary>
    /// The control base (TeltaNexControl) and what it rests on: saving and loading a control as
    /// panel XML, morphing, the Ctrl+drag ghost, pasting properties, drawing helpers, locale and
    /// alignment helpers; the link table, parameter items, image library and control factory;
    /// panel window recycling.
    /// </summary>
    [TestFixture]
    public class ControlBaseTests : DeviceTests
    {
        /// <summary>
        /// Builds a solid square image of one colour that has been through PNG encoding and
        /// decoding, so the library sees it as a file image would arrive.
        /// </summary>
        private static Image Png(Color color, int size)
        {
            using (Bitmap bm = new Bitmap(size, size))
            {
                using (Graphics g = Graphics.FromImage(bm))
                {
                    g.Clear(color);
                }
                // The stream is left open because a GDI+ Bitmap built from a stream needs that
                // stream for the bitmap's whole life.
                MemoryStream ms = new MemoryStream();
                bm.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                return new Bitmap(ms);
            }
        }

        /// <summary>
        /// Wraps the control's own ToXml output in a Control element, so the Type and Assembly
        /// attributes it writes land on the root that Reader later positions on.
        /// </summary>
        private static string ControlXml(TeltaNexControl c)
        {
            StringBuilder sb = new StringBuilder();
            using (XmlTextWriter w = new XmlTextWriter(new StringWriter(sb)))
            {
                w.WriteStartElement("Control");
                c.ToXml(w);
                w.WriteEndElement();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns a reader already on the root element, so callers can read its attributes at once
        /// or hand it to a FromXml method.
        /// </summary>
        private static XmlTextReader Reader(string xml)
        {
            XmlTextReader r = new XmlTextReader(new StringReader(xml));
            // Whitespace nodes are dropped so FromXml methods walking child elements do not meet
            // text nodes between them.
            r.WhitespaceHandling = WhitespaceHandling.None;
            r.MoveToContent();
            return r;
        }

        // Saving and loading a control as panel XML; Creating a control from its saved type.
        [Test]
        public void ASavedControlLoadsBackWithItsSettingsParametersAndImage()
        {
            // The label is bound to the gain parameter, so the round trip also has to carry its
            // parameter items.
            TeltaNexLabel label = TestDevice.Bind(new TeltaNexLabel(), TestDevice.GainId);
            label.Text = "Level";
            label.BorderColor = Color.Red;
            label.ToolTipText = "Output gain";
            label.Location = new Point(12, 34);
            label.Size = new Size(80, 20);
            // Registers a 4-pixel teal image in the library; the copy is expected to come back
            // with the same handle, not a new image.
            label.BackgroundImageInfo = ImageLibrarian.Instance.LookupResource(Png(Color.Teal, 4), ResType.FILE);

            XmlTextReader r = Reader(ControlXml(label));
            // The factory builds an empty control of the saved type; FromXml then fills it and
            // Attach links it to the live parameter again.
            TeltaNexLabel copy = (TeltaNexLabel)SerializationControlFactory.CreateControl(r.GetAttribute("Type"), r.GetAttribute("Assembly"));
            copy.FromXml(r);
            // Without Attach the copy would only hold the saved address, and GetPrimarySV would
            // not return the device's parameter object.
            copy.Attach();

            Assert.AreEqual("Level", copy.Text);
            Assert.AreEqual(Color.Red.ToArgb(), copy.BorderColor.ToArgb());
            Assert.AreEqual("Output gain", copy.ToolTipText);
            Assert.AreEqual(new Rectangle(12, 34, 80, 20), copy.Bounds);
            Assert.AreSame(_device[TestDevice.GainId], copy.GetPrimarySV());
            Assert.AreEqual(label.BackgroundImageInfo.Handle, copy.BackgroundImageInfo.Handle);
            Assert.IsNotNull(copy.BackgroundImage);

            // A fresh tag followed by MarkImages must stamp the copy's image with that tag, which
            // is how the library knows which images a save still needs.
            ImageLibrarian.Instance.SetNextGarbageCollectionTag();
            copy.MarkImages();
            Assert.AreEqual(ImageLibrarian.Instance.GarbageCollectionTag,
                ImageLibrarian.Instance.LookupResource(copy.BackgroundImageInfo.Handle).GarbageCollectionTag);
            label.Dispose();
            copy.Dispose();
        }

        // Morphing a control into another type.
        [Test]
        public void AMorphedControlTakesTheOldOnesSettingsPlaceAndParameters()
        {
            // The box sits between two labels so the test can check the replacement keeps the same
            // index in the panel's control list.
            TeltaNexTextBox box = TestDevice.Bind(new TeltaNexTextBox(), TestDevice.GainId);
            box.BackColor = Color.Maroon;
            box.ForeColor = Color.Yellow;
            TeltaNexControlForm panel = new TeltaNexControlForm();
            panel.Controls.Add(new TeltaNexLabel());
            panel.Controls.Add(box);
            panel.Controls.Add(new TeltaNexLabel());
            box.Location = new Point(30, 40);
            using (panel)
            {
                // After morphing, index 1 must hold the new slider, the old box must be disposed
                // and the control count must stay 3.
                panel.MorphControl(box, typeof(TeltaNexSliderV));

                TeltaNexSliderV fader = (TeltaNexSliderV)panel.Controls[1];
                Assert.IsTrue(box.IsDisposed);
                Assert.AreEqual(3, panel.Controls.Count);
                Assert.AreEqual(Color.Maroon.ToArgb(), fader.BackColor.ToArgb());
                Assert.AreEqual(Color.Yellow.ToArgb(), fader.ForeColor.ToArgb());
                Assert.AreEqual(new Point(30, 40), fader.Location);
                // Colours, location and parameters carry over, but the size is the new type's
                // default rather than the text box's.
                Assert.AreEqual(new TeltaNexSliderV().Size, fader.Size);
                Assert.AreSame(_device[TestDevice.GainId], fader.GetPrimarySV());
            }
        }

        // Ctrl+drag copying a control or its group.
        [Test]
        public void CtrlDragShowsInertCopiesOfTheWholeGroupInAGhostWindow()
        {
            // Two grouped labels: a spans x 10 to 60 and y 10 to 30; b spans x 100 to 130 and y 20
            // to 60.
            TeltaNexLabel a = new TeltaNexLabel();
            TeltaNexLabel b = new TeltaNexLabel();
            a.Text = "A";
            a.Bounds = new Rectangle(10, 10, 50, 20);
            b.Bounds = new Rectangle(100, 20, 30, 40);
            // Grouping matters because the ghost must hold copies of every member, not just the
            // control under the mouse.
            GroupOwner.MakeNewGroup(new IGroupable[] { a, b });
            // What OnMouseDown does with Ctrl held before DoDragDrop (which needs a real mouse).
            typeof(TeltaNexControl).GetMethod("CreateDragForm", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(a, new object[] { new List<TeltaNexControl> { a, b } });
            // The ghost form is kept in a static field, so the finally block closes it and clears
            // the field for later tests.
            Form ghost = TeltaNexControl._formDrag;
            try
            {
                // The ghost covers the union of both bounds: x from 10 to 130 gives width 120, and
                // y from 10 to 60 gives height 50.
                Assert.AreEqual(new Size(120, 50), ghost.Size);
                Assert.AreEqual(2, ghost.Controls.Count);
                TeltaNexLabel copy = (TeltaNexLabel)ghost.Controls[0];
                Assert.AreNotSame(a, copy);
                Assert.AreEqual("A", copy.Text);
                Assert.IsFalse(copy.LiveControl);
                Assert.AreEqual(new Point(0, 0), copy.Location);
                // Copies are placed relative to the union's top-left corner (10, 10), so b at
                // (100, 20) lands at (90, 10) and a at (0, 0).
                Assert.AreEqual(new Point(90, 10), ghost.Controls[1].Location);
            }
            finally
            {
                ghost.Close();
                TeltaNexControl._formDrag = null;
            }
        }

        /// <summary>
        /// Stands in for the designer's undo service and records only multi-property changes, which
        /// is the single call PasteProperties is expected to make.
        /// </summary>
        private class UndoRecorder : IUndoControl
        {
            public readonly List<PropertyChangedItem[]> Steps = new List<PropertyChangedItem[]>();
            public void CreateRemoveControlsAction(List<Control> ctrls) { }
            public void CreatePropertyChangedAction(Control ctrl, string propertyName, object oldValue, object newValue) { }
            /// <summary>
            /// Each call becomes one entry, so the count of Steps is the number of undo steps the
            /// paste produced.
            /// </summary>
            public void CreatePropertiesChangedAction(Control ctrl, PropertyChangedItem[] items) { Steps.Add(items); }
            public void ChangeUndoProcessingFlag(bool on) { }
        }

        // Copying and pasting visual properties.
        [Test]
        public void TickedPropertiesArePastedOntoAnotherControlAsOneUndoStep()
        {
            // The source label is given a size that differs from the default, so pasting
            // ControlSize shows up as a change on the target.
            TeltaNexLabel source = new TeltaNexLabel();
            source.ControlSize = new Size(60, 30);
            List<CopyPropertiesInfo> props = source.FindPastyProperties();
            // FindPastyProperties may leave a CopyPropertiesForm open; any such form is disposed
            // so nothing stays on screen. The list is copied first because disposing a form
            // changes Application.OpenForms during the loop.
            foreach (Form f in new List<Form>(Application.OpenForms.Cast<Form>()))
            {
                if (f is CopyPropertiesForm)
                {
                    f.Dispose();
                }
            }
            // Properties come back unticked, so the test ticks ControlSize alone; only ticked
            // properties should be pasted.
            CopyPropertiesInfo size = props.Find(p => p.Info.Name == "ControlSize");
            Assert.IsFalse(size.IsSelected);
            size.IsSelected = true;

            // The designer's host supplies the change and undo services.
            Type surfaceType = Type.GetType("System.ComponentModel.Design.DesignSurface, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
            // A real DesignSurface, loaded by type name from System.Design, gives the target a
            // designer host, so the paste goes through the host's services.
            using (IDisposable surface = (IDisposable)Activator.CreateInstance(surfaceType, typeof(UserControl)))
            {
                IDesignerHost host = (IDesignerHost)((IServiceProvider)surface).GetService(typeof(IDesignerHost));
                UndoRecorder undo = new UndoRecorder();
                // The recorder is added as the host's IUndoControl service so the paste reports
                // its undo step there.
                host.AddService(typeof(IUndoControl), undo);
                TeltaNexLabel target = (TeltaNexLabel)host.CreateComponent(typeof(TeltaNexLabel));

                // Only ControlSize is ticked, so one undo step with one item is expected.
                target.PasteProperties(props, source);

                Assert.AreEqual(new Size(60, 30), target.Size);
                Assert.AreEqual(1, undo.Steps.Count);
                Assert.AreEqual(size.PropName, undo.Steps[0][0].PropertyName);
                // The old value is the label's default size of 100 by 23, taken before the paste.
                Assert.AreEqual(new Size(100, 23), undo.Steps[0][0].OldValue);
            }
        }

        // Drawing helpers and fast-draw batching.
        [Test]
        public void BackgroundHelpersFillHighlightAndGrey()
        {
            // An 8 by 8 label fills the bitmap, so pixel (4, 4) is inside whatever a helper
            // paints.
            TeltaNexLabel label = new TeltaNexLabel();
            label.Size = new Size(8, 8);
            label.BackColor = Color.FromArgb(100, 50, 200);
            using (Bitmap bm = new Bitmap(8, 8))
            using (Graphics g = Graphics.FromImage(bm))
            {
                label.DrawFastBackground(g);
                Assert.AreEqual(Color.FromArgb(100, 50, 200).ToArgb(), bm.GetPixel(4, 4).ToArgb());
                // A 0.1 highlight on (100, 50, 200) is expected to give (110, 55, 220), each
                // channel raised by a tenth.
                label.DrawFastBackgroundHighlighted(g, 0.1f);
                Assert.AreEqual(Color.FromArgb(110, 55, 220).ToArgb(), bm.GetPixel(4, 4).ToArgb());
                // On white the expected result is (240, 250, 255), so the highlight is not a plain
                // scale up that would clip at 255.
                label.BackColor = Color.White;
                label.DrawFastBackgroundHighlighted(g, 0.1f);
                Assert.AreEqual(Color.FromArgb(240, 250, 255).ToArgb(), bm.GetPixel(4, 4).ToArgb());

                // Drawn while not greyed, the image's red must reach the bitmap unchanged.
                Image red = Png(Color.Red, 2);
                label.DrawGreyedImage(g, red, new Rectangle(0, 0, 8, 8));
                Assert.AreEqual(Color.Red.ToArgb(), bm.GetPixel(4, 4).ToArgb());
                // Once Greyed is set, the same red image must come out as a dark grey: equal
                // channels, above 0 and below 60. The bitmap is cleared to black first so the
                // result is not mixed with the earlier red.
                label.Greyed = true;
                g.Clear(Color.Black);
                label.DrawGreyedImage(g, red, new Rectangle(0, 0, 8, 8));
                Color grey = bm.GetPixel(4, 4);
                Assert.IsTrue(grey.R == grey.G && grey.G == grey.B && grey.R > 0 && grey.R < 60, grey.ToString());
            }
        }

        // Drawing helpers and fast-draw batching.
        [Test]
        public void FastDrawnControlsArePaintedAndInvalidatedThroughTheirPanel()
        {
            // A 100 by 60 blue panel holding a red label at x 20 to 50 and y 10 to 30 checks that
            // the panel, not the label, paints and invalidates it.
            TeltaNexControlForm panel = new TeltaNexControlForm();
            panel.BackColor = Color.Blue;
            panel.ClientSize = new Size(100, 60);
            TeltaNexLabel label = new TeltaNexLabel();
            label.Text = "";
            label.BackColor = Color.Red;
            label.Bounds = new Rectangle(20, 10, 30, 20);
            panel.Controls.Add(label);
            using (panel)
            {
                panel.Show();
                Application.DoEvents();
                Rectangle invalid = Rectangle.Empty;
                // InvalidateEx on the label is expected to invalidate exactly the label's bounds
                // on the panel.
                panel.Invalidated += delegate(object sender, InvalidateEventArgs e) { invalid = e.InvalidRect; };
                label.InvalidateEx();
                Assert.AreEqual(label.Bounds, invalid);

                using (Bitmap bm = new Bitmap(100, 60))
                using (Graphics g = Graphics.FromImage(bm))
                {
                    // The panel's OnPaint is called directly through ControlHost; point (25, 15)
                    // is inside the label, so it must be red.
                    ControlHost.Invoke(panel, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 100, 60)));
                    Assert.AreEqual(Color.Red.ToArgb(), bm.GetPixel(25, 15).ToArgb());
                }

                // The label's own paint shows what the panel draws over the label.
                Rectangle painted = Rectangle.Empty;
                // When the label paints itself, the panel's Paint must run with the label's bounds
                // as its clip. In this way the panel draws what lies under the label.
                panel.Paint += delegate(object sender, PaintEventArgs e) { painted = e.ClipRectangle; };
                using (Bitmap bm = new Bitmap(30, 20))
                using (Graphics g = Graphics.FromImage(bm))
                {
                    ControlHost.Invoke(label, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 30, 20)));
                    Assert.AreEqual(label.Bounds, painted);
                    Assert.AreEqual(Color.Red.ToArgb(), bm.GetPixel(5, 5).ToArgb());
                }

                // A see-through control is drawn over the panel's background behind it.
                label.BackColor = Color.FromArgb(128, Color.Red);
                using (Bitmap bm = new Bitmap(30, 20))
                using (Graphics g = Graphics.FromImage(bm))
                {
                    // With half-transparent red over the blue panel, DrawBackground must give an
                    // opaque mix with strong red and blue and no green.
                    label.DrawBackground(bm, g);
                    Color mixed = bm.GetPixel(5, 5);
                    Assert.IsTrue(mixed.A == 255 && mixed.R > 100 && mixed.B > 100 && mixed.G == 0, mixed.ToString());
                }
            }
        }

        // Base helpers: locale number text and alignment order.
        [Test]
        public void NumberTextIsWrittenWithTheLocalesSeparators()
        {
            // Both cultures are saved and set to German, and restored in finally, because the
            // thread culture is shared with every later test.
            TeltaNexLabel label = new TeltaNexLabel();
            CultureInfo saved = Thread.CurrentThread.CurrentCulture, savedUI = Thread.CurrentThread.CurrentUICulture;
            // Application.CurrentCulture is the thread's culture; under Mono it is the UI culture.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            try
            {
                // German uses a comma as the decimal point, so "-12.5" becomes "-12,5". Text
                // already in German form, "1.000,5", is left as it is.
                Assert.AreEqual("-12,5 dB", label.FormatInCurrentLocale("-12.5 dB"));
                Assert.AreEqual("1.000,5", label.FormatInCurrentLocale("1.000,5"));
                // LocalizeUnitString swaps both separators, "1,234.5" to "1.234,5", and keeps the
                // trailing dot of the unit text. A number that starts with a bare dot, ".5", is
                // left unchanged.
                Assert.AreEqual("1.234,5 dB.", label.LocalizeUnitString("1,234.5 dB."));
                Assert.AreEqual(".5 dB", label.LocalizeUnitString(".5 dB"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
                Thread.CurrentThread.CurrentUICulture = savedUI;
            }
        }

        // Base helpers: locale number text and alignment order.
        [Test]
        public void ControlsSortByPositionForAlignment()
        {
            // a and b share x 10 and differ in y; c lies further right but highest, which makes
            // the two sorts differ.
            TeltaNexLabel a = new TeltaNexLabel(), b = new TeltaNexLabel(), c = new TeltaNexLabel();
            a.Location = new Point(10, 50);
            b.Location = new Point(10, 20);
            c.Location = new Point(40, 5);
            List<TeltaNexLabel> list = new List<TeltaNexLabel> { a, b, c };
            // Sorting on X ascending puts the x 10 pair first with b (y 20) before a (y 50), then
            // c at x 40.
            list.Sort((x, y) => x.Compare(y, LayoutAxis.X, LayoutOrder.Ascending, false));
            CollectionAssert.AreEqual(new[] { b, a, c }, list);
            // Sorting on Y descending gives a (50), b (20), c (5).
            list.Sort((x, y) => x.Compare(y, LayoutAxis.Y, LayoutOrder.Descending, false));
            CollectionAssert.AreEqual(new[] { a, b, c }, list);
            // SelectionCompare with the same control as both first arguments is expected to return
            // -1 here.
            Assert.AreEqual(-1, TeltaNexControl.SelectionCompare(c, c, a, LayoutAxis.X, LayoutOrder.Ascending));
        }

        /// <summary>
        /// Puts one more object, holding a float parameter with ID 7, into the test device.
        /// </summary>
        private StateVariable AddObject(uint address)
        {
            // The new object lives in the device's node manager so the link table can find it by
            // node and object address.
            Object obj = new Object(11, address, _device.Node.NodeManager);
            StateVariable sv = new StateVariable(7, obj);
            sv.ID = 7;
            sv.DataType = eSvValueTypes.SV_DT_FLOAT;
            // A float with a maximum of 10, so the object carries a usable numeric parameter.
            sv.Max = 10;
            obj.StateVariables.Add(sv);
            _device.Node.NodeManager.Objects.Add(obj);
            return sv;
        }

        /// <summary>
        /// A label bound, as a panel binds it, to a parameter at an address.
        /// </summary>
        private static TeltaNexLabel LabelAt(ushort node, uint obj, ushort svId)
        {
            // A label given only a parameter address, not an object, as a loaded panel gives it;
            // Attach then tries to find the object.
            TeltaNexLabel label = new TeltaNexLabel();
            label.StateVariableItems = new StateVariableItem[] { new StateVariableItem(new IQNetAddress(node, 0, obj), svId, 0) };
            label.Attach();
            return label;
        }

        // Linking controls to device objects by address.
        [Test]
        public void AControlWaitingForItsObjectLinksWhenTheDeviceHasLoadedIt()
        {
            // No object exists at 0x010299 yet, so the label starts detached.
            TeltaNexLabel label = LabelAt(TestDevice.Address, 0x010299, 7);
            Assert.AreEqual(ControlAttachMode.Detached, label.ControlAttachMode);

            // The object is added while the node is busy, as during loading. Clearing Busy is when
            // waiting controls are expected to link, so the label must then be attached to the new
            // parameter.
            _device.Node.Busy = true;
            StateVariable late = AddObject(0x010299);
            _device.Node.Busy = false;

            Assert.AreEqual(ControlAttachMode.Attached, label.ControlAttachMode);
            Assert.AreSame(late, label.GetPrimarySV());
            label.Dispose();
        }

        // Linking controls to device objects by address.
        [Test]
        public void ControlsFollowTheirDeviceToANewAddress()
        {
            // Two objects and two labels pointing at them, so the readdressing is checked on more
            // than one link.
            StateVariable first = AddObject(0x010204);
            StateVariable second = AddObject(0x010205);
            TeltaNexLabel a = LabelAt(TestDevice.Address, 0x010204, 7);
            TeltaNexLabel b = LabelAt(TestDevice.Address, 0x010205, 7);
            // The device has loaded (the link table then holds its objects), then is readdressed.
            _device.Node.Busy = true;
            _device.Node.Busy = false;
            // After the node's address changes to 4002, both labels must keep the same parameter
            // objects and show the new node address in their items.
            Assert.IsTrue(NodeCollectionManager.Instance.ChangeNodeAddress(TestDevice.Address, 4002));
            try
            {
                Assert.AreSame(first, a.GetPrimarySV());
                Assert.AreSame(second, b.GetPrimarySV());
                Assert.AreEqual(4002, a.StateVariableItems[0].NodeAddr);
                Assert.AreEqual(4002, b.StateVariableItems[0].NodeAddr);
            }
            finally
            {
                // The device goes back to its old address in finally, so later tests still find it
                // where TestDevice.Address says.
                NodeCollectionManager.Instance.ChangeNodeAddress(4002, TestDevice.Address);
                a.Dispose();
                b.Dispose();
            }
        }

        // Binding a control to a parameter.
        [Test]
        public void AParameterItemGivesItsAddressTextKindAndXml()
        {
            // An item built from the gain parameter takes its node address and "1.2.3" object
            // address from that parameter.
            StateVariableItem item = new StateVariableItem(_device[TestDevice.GainId]);
            Assert.AreEqual(TestDevice.Address, item.NodeAddr);
            Assert.AreEqual("1.2.3", item.ObjectAddrStr);
            // The converter's text form combines the object address in brackets with the parameter
            // ID in angle brackets.
            Assert.AreEqual(" [1.2.3]<1>", new StateVariableItemsConverter().ConvertTo(new StateVariableItem[] { item }, typeof(string)));
            Assert.AreEqual(eControlCompatibility.Numeric, item.ControlCompatibility);
            Assert.AreEqual(eControlCompatibility.Text, new StateVariableItem(_device[TestDevice.NameId]).ControlCompatibility);
            // Compatibility follows the parameter: numeric for the gain, text for the name, and
            // numeric with ReadOnly once the meter is not writable.
            _device[TestDevice.MeterId].DeveloperIsWritable = false;
            Assert.AreEqual(eControlCompatibility.Numeric | eControlCompatibility.ReadOnly,
                new StateVariableItem(_device[TestDevice.MeterId]).ControlCompatibility);

            // The item is changed before saving, so reading it back proves the saved values are
            // the changed ones.
            item.ObjectAddrStr = "1.2.9";
            item.nubIdx = 2;
            StringBuilder sb = new StringBuilder();
            using (XmlTextWriter w = new XmlTextWriter(new StringWriter(sb)))
            {
                item.ToXml(w);
            }
            // The saved XML is read back both through an XmlReader and through an XElement, and
            // both paths must give the same address, ID and index.
            foreach (StateVariableItem back in new StateVariableItem[] { StateVariableItem.FromXml(Reader(sb.ToString())), StateVariableItem.FromXml(XElement.Parse(sb.ToString())) })
            {
                Assert.AreEqual(TestDevice.Address, back.NodeAddr);
                Assert.AreEqual("1.2.9", back.ObjectAddrStr);
                Assert.AreEqual(TestDevice.GainId, back.svID);
                Assert.AreEqual(2, back.nubIdx);
            }
        }

        /// <summary>
        /// Saves the whole library under an ImageLibrarian root element, so XElement parsing can
        /// read its Index attribute and item entries.
        /// </summary>
        private static string LibrarianXml()
        {
            StringBuilder sb = new StringBuilder();
            using (XmlTextWriter w = new XmlTextWriter(new StringWriter(sb)))
            {
                w.WriteStartElement("ImageLibrarian");
                ImageLibrarian.Instance.ToXml(w);
                w.WriteEndElement();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads the top-left pixel; images in these tests are one colour, so one pixel tells which
        /// image came back.
        /// </summary>
        private static Color Pixel(Image image)
        {
            return ((Bitmap)image).GetPixel(0, 0);
        }

        /// <summary>
        /// The whole image library as saved XML, so that a test which clears it, as opening a venue
        /// does, can put the images other controls hold back under their handles.
        /// </summary>
        private static string WholeLibrary()
        {
            // Only marked images are saved, so every handle from 1 up to the saved Index is marked
            // with a fresh tag first. That way the XML holds every image.
            ImageLibrarian lib = ImageLibrarian.Instance;
            // Index is read as the last handle given out; handles are numbered from 1, as the
            // library test shows after Clear.
            int last = int.Parse(XElement.Parse(LibrarianXml()).Attribute("Index").Value);
            lib.SetNextGarbageCollectionTag();
            for (int handle = 1; handle <= last; handle++)
            {
                lib.MarkItem(handle);
            }
            return LibrarianXml();
        }

        /// <summary>
        /// Clears the library and loads the saved one, putting images back under their old handles
        /// for controls that still hold them.
        /// </summary>
        private static void RestoreLibrary(string library)
        {
            // Integrating is switched off first so loading keeps the saved handles instead of
            // forwarding them to new ones.
            ImageLibrarian.Instance.Integrating = false;
            ImageLibrarian.Instance.Clear();
            ImageLibrarian.Instance.FromXml(Reader(library));
        }

        // The image library.
        [Test]
        public void TheImageLibraryNumbersImagesOnceAndSavesAndLoadsTheMarkedOnes()
        {
            ImageLibrarian lib = ImageLibrarian.Instance;
            string before = WholeLibrary();
            lib.Clear();
            try
            {
                // After Clear, handles start at 1 and go up by one per new image.
                ImageInfoItem red = lib.LookupResource(Png(Color.Red, 3), ResType.FILE);
                ImageInfoItem blue = lib.LookupResource(Png(Color.Blue, 3), ResType.FILE);
                Assert.AreEqual(new int[] { 1, 2 }, new int[] { red.Handle, blue.Handle });
                // An image with the same content is found again rather than given a new handle.
                Assert.AreSame(red, lib.LookupResource(Png(Color.Red, 3), ResType.FILE));

                // Only blue is marked with the new tag, so the saved XML must hold exactly one
                // entry, with handle 2.
                lib.SetNextGarbageCollectionTag();
                lib.MarkItem(blue.Handle);
                string xml = LibrarianXml();
                // The image data in an entry is Base64 PNG, so decoding it must give the blue
                // pixel back.
                List<XElement> entries = new List<XElement>(XElement.Parse(xml).Element("Items").Elements("ItemEntry"));
                Assert.AreEqual(1, entries.Count);
                Assert.AreEqual("2", (string)entries[0].Attribute("Handle"));
                Assert.AreEqual(blue.ImageHash, (string)entries[0].Attribute("ImageHash"));
                byte[] data = Convert.FromBase64String(entries[0].Element("Image").Value);
                Assert.AreEqual(Color.Blue.ToArgb(), Pixel(new Bitmap(new MemoryStream(data))).ToArgb());

                // Loading into an empty library restores blue under handle 2.
                lib.Clear();
                lib.FromXml(Reader(xml));
                Assert.AreEqual(Color.Blue.ToArgb(), Pixel(lib.GetImage(2, false)).ToArgb());
                // The next new image gets handle 3, so the counter continues after the loaded
                // handle and does not reuse it.
                Assert.AreEqual(3, lib.LookupResource(Png(Color.Red, 3), ResType.FILE).Handle);
            }
            finally
            {
                RestoreLibrary(before);
            }
        }

        // The image library.
        [Test]
        public void ImportedImagesGetFreeHandlesAndTheSavedHandlesAreForwarded()
        {
            ImageLibrarian lib = ImageLibrarian.Instance;
            string before = WholeLibrary();
            lib.Clear();
            try
            {
                // Green is the only image, so it gets handle 1 and the export holds just that
                // entry.
                ImageInfoItem green = lib.LookupResource(Png(Color.Green, 5), ResType.FILE);
                lib.SetNextGarbageCollectionTag();
                lib.MarkItem(green.Handle);
                string exported = LibrarianXml();

                // Another venue, whose own image has the exported image's number.
                lib.Clear();
                // After Clear the yellow image also gets handle 1, the same number the exported
                // green image was saved under.
                ImageInfoItem local = lib.LookupResource(Png(Color.Yellow, 5), ResType.FILE);
                Assert.AreEqual(green.Handle, local.Handle);
                // Integrating makes the import give clashing images free handles and remember a
                // forwarding from the saved handle to the new one.
                lib.Integrating = true;
                lib.FromXml(Reader(exported));
                // The forwarded handle must differ from yellow's, point at green, and leave yellow
                // in place under its own handle.
                int forwarded = lib.GetForwardingHandle(green.Handle);
                Assert.AreNotEqual(local.Handle, forwarded);
                Assert.AreEqual(Color.Green.ToArgb(), Pixel(lib.GetImage(forwarded, false)).ToArgb());
                Assert.AreEqual(Color.Yellow.ToArgb(), Pixel(lib.GetImage(local.Handle, false)).ToArgb());

                // The same file imported again finds its image already there.
                lib.Integrating = true;
                // A second import of the same file must forward to the same handle, because green
                // is found already there by its content.
                lib.FromXml(Reader(exported));
                Assert.AreEqual(forwarded, lib.GetForwardingHandle(green.Handle));
            }
            finally
            {
                RestoreLibrary(before);
            }
        }

        // Creating a control from its saved type.
        [Test]
        public void ControlsAreMadeFromTheirSavedTypeAndOldTypeNamesAreMapped()
        {
            // The assembly name is passed through NullifyPublicToken before it is given to the
            // factory.
            string asm = PublicKeyModifier.NullifyPublicToken(typeof(TeltaNexLabel).Assembly.FullName);
            Assert.IsInstanceOf<TeltaNexSliderV>(SerializationControlFactory.CreateControl("TELTANEX.VALRIBEX.Controls.TeltaNexSliderV", asm));
            // An older type name is mapped to the current type, here TeltaNexLinkPanel to
            // TeltaNexPanelLink.
            Assert.IsInstanceOf<TeltaNexPanelLink>(SerializationControlFactory.CreateControl("TELTANEX.VALRIBEX.Controls.TeltaNexLinkPanel", asm));
            // The old tab control name yields TeltaNexTabControl2 with UpConverting set, so it can
            // read settings saved by the old type.
            TeltaNexTabControl2 tabs = (TeltaNexTabControl2)SerializationControlFactory.CreateControl("TELTANEX.VALRIBEX.Controls.TeltaNexTabControl", asm);
            Assert.IsTrue(tabs.UpConverting);
            // An unknown type in a known assembly gives null; a type that is not a control gives
            // InvalidCastException; an unknown assembly gives a plain Exception.
            Assert.IsNull(SerializationControlFactory.CreateControl("TELTANEX.VALRIBEX.Controls.NoSuchControl", asm));
            Assert.Throws<InvalidCastException>(() => SerializationControlFactory.CreateControl("TELTANEX.VALRIBEX.Controls.ImageLibrarian", asm));
            Assert.Throws<Exception>(() => SerializationControlFactory.CreateControl("Other.Control", "NoSuchLibrary, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"));
        }

        /// <summary>
        /// Every preference starts false or null, so panels are not recycled until a test sets
        /// RecycleControlPanel.
        /// </summary>
        private class Preferences : IApplicationPreferences
        {
            public bool RecycleControlPanel { get; set; }
            public bool RecycleDevicePanel { get; set; }
            public FormTypes DevicePanel_DefaultMode { get; set; }
            public bool EnableControlTransparency { get; set; }
            public string DefaultStartDirectory { get; set; }
            public bool EnableHiQExportParameterClipboards { get; set; }
        }

        /// <summary>
        /// Shows a panel with its own form ID; each is added to the list so the test can dispose
        /// all of them in finally.
        /// </summary>
        private static TeltaNexControlForm ShowPanel(uint id, List<Form> shown)
        {
            TeltaNexControlForm panel = new TeltaNexControlForm();
            panel.FormId = new FormId(TestDevice.Address, 0, id);
            panel.StartPosition = FormStartPosition.Manual;
            // Each ID gets its own x position, 20 plus 30 per ID, so id 3 sits at (110, 40), which
            // makes a taken-over position detectable.
            panel.Location = new Point(20 + 30 * (int)id, 40);
            shown.Add(panel);
            panel.Show();
            Application.DoEvents();
            return panel;
        }

        // Panel window recycling.
        [Test]
        public void ANewPanelTakesTheWindowOfARecyclablePanelWhenThePreferenceSaysSo()
        {
            // The application-wide preferences are swapped for the test's own and put back in
            // finally.
            IApplicationPreferences saved = TeltaNexApplication.Preferences;
            Preferences prefs = new Preferences();
            TeltaNexApplication.Preferences = prefs;
            List<Form> shown = new List<Form>();
            try
            {
                TeltaNexControlForm kept = ShowPanel(1, shown);
                // With recycling off, opening panel 2 must leave panel 1 open.
                ShowPanel(2, shown);
                Assert.IsFalse(kept.IsDisposed);

                // From here on recycling is on, so panel 3, opened now, can be reused.
                prefs.RecycleControlPanel = true;
                TeltaNexControlForm recycled = ShowPanel(3, shown);
                Point place = recycled.Location;
                // Panel 4 takes panel 3's window: panel 3 is disposed, panel 4 opens where panel 3
                // was, and panel 1 stays open.
                TeltaNexControlForm next = ShowPanel(4, shown);
                Assert.IsTrue(recycled.IsDisposed);
                Assert.AreEqual(place, next.Location);
                Assert.IsFalse(kept.IsDisposed);
            }
            finally
            {
                TeltaNexApplication.Preferences = saved;
                // Every panel shown is disposed, including any already closed; disposing an
                // already disposed form does nothing.
                foreach (Form f in shown)
                {
                    f.Dispose();
                }
            }
        }
    }
}
