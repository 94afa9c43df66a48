using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Tests.Networking
{
    [TestFixture]
    public class NetworkFormsTests : StandInFixture
    {
        private IApplicationPreferences _savedPreferences;
        private NetworkWizardForm _wizard;

        [SetUp]
        public void OpenWizard()
        {
            // NUnit runs the base fixture's SetUp first, so _dm already exists; the cast works
            // because TestPreferences implements both interfaces.
            _savedPreferences = TeltaNexApplication.Preferences;
            TeltaNexApplication.Preferences = (IApplicationPreferences)_dm.NetworkPrefs;
            _wizard = new NetworkWizardForm(_dm);
            _wizard.Show();
            Pump(() => _wizard.lvDevices.Items.Count == 2);
        }

        [TearDown]
        public void CloseWizard()
        {
            // NUnit runs this TearDown before the base one, so the wizard is gone before
            // networking stops.
            _wizard.Dispose();
            TeltaNexApplication.Preferences = _savedPreferences;
        }

        public static T Field<T>(object owner, string name)
        {
            // Private fields are found only where the owner's runtime type declares them; a wrong
            // name makes GetField return null, which throws here.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>
        /// Waits for a condition while the UI thread handles its messages.
        /// </summary>
        public static void Pump(Func<bool> condition, int seconds = 20)
        {
            // DoEvents before each check lets timers and queued work on this thread run between
            // polls.
            StandInFixture.WaitFor(() => { Application.DoEvents(); return condition(); }, seconds);
        }

        /// <summary>
        /// Clicks the button with a text on the next dialog that opens (a message box included)
        /// and gives the texts the dialog showed: its title, then its controls' texts.
        /// </summary>
        public static List<string> AnswerNextDialog(string button)
        {
            // Forms already open before arming; the first visible form not in this list is taken
            // as the new dialog.
            List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            List<string> shown = new List<string>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!before.Contains(f) && f.Visible)
                    {
                        // Disposed first, so the timer cannot tick again while the click's
                        // handlers run.
                        timer.Dispose();
                        shown.Add(f.Text);
                        // The title comes first, then every descendant's text in depth-first
                        // order.
                        foreach (Control c in Descendants(f))
                        {
                            shown.Add(c.Text);
                        }
                        // Throws if the dialog has no button with that text.
                        Descendants(f).OfType<Button>().First(b => b.Text == button).PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
            // Filled only when the dialog opens, so read it after the click that opened it has
            // returned.
            return shown;
        }

        private static IEnumerable<Control> Descendants(Control c)
        {
            // Pre-order: each control comes before its own children.
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control d in Descendants(child))
                {
                    yield return d;
                }
            }
        }

        private NetworkWizardForm.NetworkNodeInfo Row(ushort address)
        {
            // Each row's Tag holds the wizard's node info; First throws if no row has the address.
            return _wizard.lvDevices.Items.Cast<ListViewItem>().Select(i => (NetworkWizardForm.NetworkNodeInfo)i.Tag)
                .First(n => n.NodeAddress == address);
        }

        // The cable check asks the device for its port tests and lists one row per port.
        [Test]
        public void CableCheckListsTheDevicesPortStates()
        {
            using (NetworkWizardCableCheckForm form = new NetworkWizardCableCheckForm(_dm.Network, _dm.Messaging,
                _dm.Messaging.MyAddress, Row(11).Guid))
            {
                form.Show();
                // All ports are checked with 2 in the port box; two result rows are expected.
                Field<CheckBox>(form, "cAllCBox").Checked = true;
                Field<NumericUpDown>(form, "cPortTextBox").Value = 2;
                Field<Button>(form, "testBegin").PerformClick();

                ListView results = Field<ListView>(form, "resultsListView");
                Pump(() => results.Items.Count == 2);
                ListViewItem second = results.Items[1];
                Assert.AreEqual("1", second.SubItems[0].Text);
                Assert.AreEqual("1", second.SubItems[1].Text);
                // StartsWith, since these cells may hold more text after the part checked.
                StringAssert.StartsWith("No fault No fault", second.SubItems[2].Text);
                StringAssert.StartsWith(" 400 cm", second.SubItems[3].Text);
                Assert.AreEqual("A B C D", second.SubItems[5].Text);
                Assert.AreEqual("No RJ11 detected", second.SubItems[8].Text);
            }
        }

        // Configuring a device refuses an address another device holds and sets a free one;
        // the device then answers there.
        [Test]
        public void ConfigureNodeSetsAFreeAddressAndRefusesOneInUse()
        {
            using (NetworkWizardConfigureNodeForm form = new NetworkWizardConfigureNodeForm(_wizard, _dm.Messaging, Row(11)))
            {
                form.Show();
                Button ok = Field<Button>(form, "bOkay");
                // The device is asked every five seconds.
                Pump(() => ok.Enabled, 8);
                // The first MAC offered is the device's own, as dash-separated text from its
                // network info.
                Assert.AreEqual(MacAddress.FormatMacAddress(((TCPIPNetworkInfo)Row(11).NetInfo).MacAddr, '-'),
                    Field<ComboBox>(form, "cbMacAddr").Items[0].ToString());

                Field<TextBox>(form, "tbAddress").Text = "12";
                // Armed before the click whose refusal opens a message box.
                List<string> refusal = AnswerNextDialog("OK");
                ok.PerformClick();
                Assert.AreEqual("Device Address Error", refusal[0]);
                // Gives any readdress that went out time to land before checking that device 11
                // kept its address.
                Thread.Sleep(200);
                Assert.AreEqual(11, _first.Address);

                Field<TextBox>(form, "tbAddress").Text = "31";
                ok.PerformClick();
                // A free address brings no dialog; the device then answers at 31.
                Pump(() => NodeOnline(31));
                Assert.AreEqual(31, _first.Address);
            }
        }

        // Readdressing the venue in sequential mode makes every device take the lowest free
        // addresses.
        [Test]
        public void ReaddressVenueRenumbersEveryDevice()
        {
            using (NetworkWizardReaddressVenueForm form = new NetworkWizardReaddressVenueForm(_dm.Messaging, _wizard))
            {
                form.Show();
                Field<RadioButton>(form, "rbSequentialAddressing").Checked = true;
                // The dialog that OK opens is answered with OK.
                AnswerNextDialog("OK");
                Field<Button>(form, "bOkay").PerformClick();

                Pump(() => NodeOnline(1) && NodeOnline(2));
                // Either device may get either address, so only the set of addresses is compared.
                CollectionAssert.AreEquivalent(new ushort[] { 1, 2 }, new ushort[] { _first.Address, _second.Address });
            }
        }

        // Updating firmware flashes every online device whose version differs from the newest
        // bundle for its class, counts the successes and restarts the devices.
        [Test]
        public void FirmwareUpdateFlashesEveryOnlineDevice()
        {
            // A unique temporary directory, so bundles from other runs are never seen.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fw" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            // Saved so finally can restore it and delete the directory even when an assert fails.
            string savedDirectory = FirmwareUpdate.FirmwareUpdate.BundleDirectory;
            try
            {
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(dir, "amp.bin"), new byte[2500]);
                // The 1.1.0 bundle names the 2500-byte image; the 1.0.5 one names no file and is
                // older, so 1.1.0 is the newest and both devices at 1.0.0 differ from it.
                System.IO.File.WriteAllLines(System.IO.Path.Combine(dir, "amp.bundle"), new string[] {
                    "version=1.1.0", "class=Crown XTi 2.0", "file=amp.bin", "hiqnet=true" });
                System.IO.File.WriteAllLines(System.IO.Path.Combine(dir, "old.bundle"), new string[] {
                    "version=1.0.5", "class=Crown XTi 2.0", "hiqnet=true" });
                FirmwareUpdate.FirmwareUpdate.BundleDirectory = dir;
                int resets = 0;
                // Counts offline events from any device; the two restarts after flashing should
                // give 2.
                _dm.NodeOffline += delegate { resets++; };

                using (FWSimple form = new FWSimple())
                {
                    form.Show();
                    // Allows up to 10 seconds for the form to report completion.
                    Pump(() => Field<Control>(form, "_pleaseWait").Text.StartsWith("Completed"), 10);
                    Assert.AreEqual("2", Field<Control>(form, "_devicesSucceeded").Text);
                    Assert.AreEqual("0", Field<Control>(form, "_devicesFailed").Text);
                }
                Assert.AreEqual("1.1.0", _first.GetAttribute(eSvAttributes.SoftwareVersion));
                Assert.AreEqual("1.1.0", _second.GetAttribute(eSvAttributes.SoftwareVersion));
                WaitFor(() => resets == 2);
            }
            finally
            {
                FirmwareUpdate.FirmwareUpdate.BundleDirectory = savedDirectory;
                System.IO.Directory.Delete(dir, true);
            }
        }
    }
}
