using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Networking
{
    [TestFixture]
    public class HiQnetExplorerTests : StandInFixture
    {
        /// <summary>
        /// Types a first address into the readdress dialog when it opens and presses OK; gives
        /// the dialog's error text, or null while it has not opened.
        /// </summary>
        private static string[] AnswerReaddressDialog(params string[] addresses)
        {
            string[] errors = new string[addresses.Length];
            int step = 0;
            // A Windows Forms timer ticks on this thread's message loop, which keeps running while
            // the dialog opened by the click is shown.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Readdress HiQnet Addresses");
                if (dialog == null)
                {
                    // Ticks before the dialog opens do nothing and do not advance the step.
                    return;
                }
                dialog.Controls["start"].Text = addresses[step];
                dialog.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                // Read right after OK: a refused address leaves the dialog open with its message,
                // so the next tick answers with the next address; an accepted one leaves the text
                // empty.
                errors[step] = dialog.Controls["error"].Text;
                if (++step == addresses.Length)
                {
                    // Disposing after the last answer stops the ticks; the array is filled after
                    // it is returned, so callers read it only once the click is done.
                    timer.Dispose();
                }
            };
            timer.Start();
            return errors;
        }

        // The device explorer lists the online devices of known products; readdressing one to an
        // address another device holds is refused, to a free one it moves there.
        [Test]
        public void TheExplorerListsDevicesAndReaddressesOne()
        {
            NodeCollectionManager.Instance.Products.Add(new ProductInfo("Crown XTi 2.0", 143, "Crown XTi 2.0"));
            using (Form form = new Form())
            {
                HiQnetExplorer explorer = new HiQnetExplorer();
                explorer.Dock = DockStyle.Fill;
                form.Controls.Add(explorer);
                form.Show();
                explorer.Initialize(NodeCollectionManager.Instance.Products);
                ListView list = NetworkFormsTests.Field<ListView>(explorer, "listView");
                NetworkFormsTests.Pump(() => explorer.Count == 2);
                Assert.AreEqual("2 Devices", NetworkFormsTests.Field<ToolStripLabel>(explorer, "_deviceCountLabel").Text);
                ListViewItem row = list.Items.Cast<ListViewItem>().First(i => i.Text == "11");
                Assert.AreEqual("Crown XTi 2.0", row.SubItems[1].Text);
                Assert.AreEqual("Stage\\Left", row.SubItems[2].Text);

                row.Selected = true;
                ToolStripButton readdress = NetworkFormsTests.Field<ToolStripButton>(explorer, "readdressHiQnetButton");
                Assert.IsTrue(readdress.Enabled);
                string[] errors = AnswerReaddressDialog("12", "21");
                // Returns only after both answers, which is why errors can be read straight after
                // it.
                readdress.PerformClick();

                Assert.AreEqual("The address is already in use by device 12.", errors[0]);
                Assert.AreEqual("", errors[1]);
                NetworkFormsTests.Pump(() => row.Text == "21" && NodeOnline(21));
                Assert.AreEqual(21, _first.Address);
                // The test waits for the explorer to clear its DeviceAddresser once the readdress
                // is over.
                NetworkFormsTests.Pump(() => NetworkFormsTests.Field<DeviceAddresser>(explorer, "_deviceAddresser") == null);
            }
        }
    }
}
