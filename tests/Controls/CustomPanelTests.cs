using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Networking;

namespace TELTANEX.VALRIBEX.Tests.Controls
{
    /// <summary>
    /// Custom and master panels as a user builds them: saved and read back, a region that mutes
    /// a channel, a system LED's device states, the alert dialog and a master panel over a group
    /// of devices.
    /// </summary>
    [TestFixture]
    public class CustomPanelTests : DeviceTests
    {
        /// <summary>
        /// A device whose channel mutes are recorded, as a device model's would be sent.
        /// </summary>
        private class MutingNode : Node
        {
            public int MutedChannel;

            public MutingNode(ushort address) : base(address, true, null)
            {
            }

            public override bool Mute(int number, eChannelType type)
            {
                MutedChannel = number;
                return true;
            }
        }

        /// <summary>
        /// A device whose firmware does not report its faults by itself, with a fan fault, that
        /// counts the requests for its initial fault state.
        /// </summary>
        private class FanFaultNode : Node
        {
            public int InitialStateRequests;

            public FanFaultNode(ushort address) : base(address, true, null)
            {
                ClassName = "Amp";
                VirtualDevices.Add(new NodeManager(1, this));
                Faults = new[] { new NodeFaultAttribute(7, "Fan fault") };
            }

            public override void SendDeviceEventInitialState()
            {
                System.Threading.Interlocked.Increment(ref InitialStateRequests);
            }
        }

        private static T Add<T>(Control parent, string name, T c) where T : Control
        {
            c.Name = name;
            parent.Controls.Add(c);
            return c;
        }

        // A panel with a tab control of two pages, a region that mutes a channel, a system LED
        // and a preset bar is written to XML and read into a new panel with the same names and
        // children; its start point comes back, and clicking the region mutes the channel.
        [Test]
        public void ASavedPanelReadsBackWithItsNamesChildrenAndRegionFunction()
        {
            MutingNode amp = new MutingNode(4100);
            NodeCollectionManager.Instance.AddNode(amp);
            try
            {
                string xml;
                using (CustomControlPanel panel = new CustomControlPanel())
                {
                    panel.FormId = new FormId(0, 0, 7);
                    panel.StartLocation = new Point(20, 30);
                    TeltaNexTabControl2 tabs = Add(panel, "tabs", new TeltaNexTabControl2());
                    Add(Add(tabs, "mainPage", new TeltaNexTabPage2()), "gainText", TestDevice.Bind(new TeltaNexLabel(), TestDevice.GainId));
                    Add(tabs, "sparePage", new TeltaNexTabPage2());
                    TeltaNexRegionButton region = Add(panel, "muteRegion", new TeltaNexRegionButton());
                    region.Location = new Point(0, 100);
                    region.SystemFunctions = new List<SystemFunction> { new MuteChannelFunction(4100, 2, SystemFunctionType.MuteChannel) };
                    Add(panel, "faultLed", new TeltaNexSystemLed()).Location = new Point(200, 0);
                    Add(panel, "presets", new TeltaNexPresetSetupControl()).Location = new Point(200, 50);
                    xml = panel.ToStringData();
                }

                using (CustomControlPanel copy = new CustomControlPanel())
                {
                    copy.FromStringData(xml);
                    Assert.AreEqual(new Point(20, 30), copy.StartLocation);
                    CollectionAssert.AreEqual(new[] { "tabs", "muteRegion", "faultLed", "presets" },
                        new List<Control>(Controls(copy)).ConvertAll(c => c.Name));
                    TabControl tabs = (TabControl)copy.FindChildControl("tabs");
                    Assert.AreEqual("mainPage", tabs.TabPages[0].Name);
                    Assert.AreEqual("sparePage", tabs.TabPages[1].Name);
                    Assert.IsInstanceOf<TeltaNexLabel>(tabs.TabPages[0].Controls["gainText"]);

                    copy.Show();
                    Control region = copy.FindChildControl("muteRegion");
                    ControlHost.Mouse(region, "OnMouseMove", 50, 50);
                    ControlHost.Mouse(region, "OnMouseClick", 50, 50);
                    Assert.AreEqual(2, amp.MutedChannel);
                }
            }
            finally
            {
                NodeCollectionManager.Instance.RemoveNode(amp.Address);
            }
        }

        // A running panel draws its controls; on screen each control's window shows that drawing
        // and follows it: a meter on the panel is dark at the bottom of its range and lights its
        // green segments when the level rises.
        [Test]
        public void ARunningPanelsMeterIsOnScreenAndRisesWithItsLevel()
        {
            TeltaNexSegMeter2 meter = TestDevice.Bind(new TeltaNexSegMeter2(), TestDevice.MeterId);
            using (CustomControlPanel panel = new CustomControlPanel())
            {
                panel.StartPosition = FormStartPosition.Manual;
                panel.Location = Point.Empty;
                panel.Controls.Add(meter);
                panel.Show();
                Assert.IsFalse(ScreenShowsGreen(meter, false));
                _device[TestDevice.MeterId].SetValue(this, -10f);
                Assert.IsTrue(ScreenShowsGreen(meter, true));
            }
            TeltaNexMeterBase.StopMeters();
        }

        /// <summary>
        /// Whether the screen shows lit green segments where c stands, waiting up to three seconds
        /// for it to show as expected.
        /// </summary>
        private static bool ScreenShowsGreen(Control c, bool expected)
        {
            bool green = !expected;
            for (int i = 0; i < 60 && green != expected; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
                Rectangle r = c.RectangleToScreen(c.ClientRectangle);
                using (Bitmap grab = new Bitmap(r.Width, r.Height))
                {
                    using (Graphics g = Graphics.FromImage(grab))
                    {
                        g.CopyFromScreen(r.Location, Point.Empty, r.Size);
                    }
                    green = false;
                    for (int x = 0; x < r.Width && !green; x++)
                    {
                        for (int y = 0; y < r.Height && !green; y++)
                        {
                            Color p = grab.GetPixel(x, y);
                            green = p.G > 200 && p.R < 60 && p.B < 60;
                        }
                    }
                }
            }
            return green;
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
            }
        }

        // A system LED watching a device for a fault lists the device in its menu with the LED
        // drawn in its on colour while the device reports the fault.
        [Test]
        public void ASystemLedMenuShowsTheDevicesFaultInItsOnColour()
        {
            TeltaNexSystemLed led = new TeltaNexSystemLed();
            led.OnColor = Color.Red;
            DeviceStateLogic logic = new DeviceStateLogic();
            logic.Nodes.Add(DeviceStateLogic.GetNodeString(_device.Node));
            logic.NodeEventList.Add(DeviceStateLogic.FAULT_STR);
            led.DeviceStateLogic = logic;
            _device.Node.UpdateDeviceState(DeviceStates.FAULT);
            using (ControlHost.Show(led))
            {
                ControlHost.Mouse(led, "OnMouseDown", 5, 5, MouseButtons.Right);
                ToolStripItem item = led.ContextMenuStrip.Items[0];
                StringAssert.EndsWith(DeviceStateLogic.FAULT_STR, item.Text);
                Bitmap image = (Bitmap)item.Image;
                Assert.AreEqual(Color.Red.ToArgb(), image.GetPixel(image.Width / 2, image.Height / 2).ToArgb());
            }
        }

        // A system LED watching a device's own fault, on a device whose firmware does not report
        // its faults by itself, asks the device for its fault state shortly after it goes live.
        [Test]
        public void ASystemLedAsksItsDeviceForItsFaultStateWhenItGoesLive()
        {
            FanFaultNode amp = new FanFaultNode(4101);
            NodeCollectionManager.Instance.AddNode(amp);
            try
            {
                TeltaNexSystemLed led = new TeltaNexSystemLed();
                DeviceStateLogic logic = new DeviceStateLogic();
                logic.Nodes.Add(DeviceStateLogic.GetNodeString(amp));
                logic.NodeEventList.Add("Fan fault");
                led.DeviceStateLogic = logic;
                using (ControlHost.Show(led))
                {
                    NetworkFormsTests.Pump(() => amp.InitialStateRequests > 0, 2);
                }
            }
            finally
            {
                NodeCollectionManager.Instance.RemoveNode(amp.Address);
            }
        }

        // The alert item of a control whose device is missing opens the alert dialog with the
        // control's alert text.
        [Test]
        public void TheAlertItemOpensADialogWithTheControlsAlert()
        {
            TeltaNexLabel label = new TeltaNexLabel();
            label.StateVariableItems = new[] { new StateVariableItem(new IQNetAddress(999, 0, 1), 1, 0) };
            label.Attach();
            string shown = null;
            Timer closer = new Timer();
            closer.Interval = 50;
            closer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is AttachAlertForm)
                    {
                        closer.Stop();
                        shown = f.Controls[0].Controls[0].Text;
                        f.Close();
                        return;
                    }
                }
            };
            using (ControlHost.Show(label))
            {
                ControlHost.Mouse(label, "OnMouseDown", 5, 5, MouseButtons.Right);
                closer.Start();
                label.ContextMenuStrip.Items[0].PerformClick();
            }
            StringAssert.Contains("999", shown);
        }

        // A master panel binds each control to the same parameter on every device of its group:
        // one click mutes both.
        [Test]
        public void AMasterPanelBindsItsButtonToEveryDeviceOfTheGroup()
        {
            using (TestDevice second = new TestDevice(4002))
            using (MasterControlPanel panel = new MasterControlPanel(new List<PanelNode> {
                new PanelNode("Amp", _device.Node.ClassName, 0, TestDevice.Address),
                new PanelNode("Amp", second.Node.ClassName, 0, 4002) }))
            {
                TeltaNexOnOffButton mute = new TeltaNexOnOffButton();
                mute.StateVariableItems = new[] { TestDevice.ItemFor(TestDevice.MuteId) };
                panel.Controls.Add(mute);
                panel.AttachNodeSVsToControls();
                panel.Show();
                ControlHost.Mouse(mute, "OnMouseDown", 5, 5);
                Assert.AreEqual((byte)1, _device[TestDevice.MuteId].Value);
                Assert.AreEqual((byte)1, second[TestDevice.MuteId].Value);
            }
        }

        // A device without a form of its own opens the default editor: a row per parameter, each
        // with a text box bound to that parameter and showing its value.
        [Test]
        public void TheDefaultObjectEditorsTextBoxesShowTheirOwnParametersValues()
        {
            FieldInfo shown = typeof(TeltaNexTextBox).GetField("_textBox", BindingFlags.Instance | BindingFlags.NonPublic);
            using (DefaultObjectEditor editor = new DefaultObjectEditor(_device.Obj))
            {
                editor.Show();
                Application.DoEvents();
                List<string> texts = new List<string>();
                foreach (Control c in editor.Controls)
                {
                    if (c is TeltaNexTextBox)
                    {
                        Assert.AreSame(_device[(ushort)((c.Top - 15) / 25)], ((TeltaNexTextBox)c).GetPrimarySV());
                        texts.Add(((TextBoxComp)shown.GetValue(c)).Text);
                    }
                }
                Assert.AreEqual(5, texts.Count);
                CollectionAssert.Contains(texts, "0 dB");
                CollectionAssert.Contains(texts, "Stage left");
            }
        }
    }
}
