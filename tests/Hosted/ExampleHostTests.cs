using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using DeviceStandIn;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Tests.Hosted
{
    /// <summary>
    /// The example host (example/Program.cs) run as a user runs it, against the device stand-in:
    /// in its own application domain, from its build folder, with its settings pointing at the
    /// stand-in.
    /// </summary>
    [TestFixture]
    public class ExampleHostTests
    {
        /// <summary>
        /// Made in the example's domain: closes its main window, as the user does, once the
        /// devices are online and the first one's windows are open.
        /// </summary>
        public class Closer : MarshalByRefObject
        {
            public bool DevicesWereOnline;

            public void CloseWhenOnline(string folder, int devices)
            {
                // The program's folder is its domain's, not the test runner's.
                TeltaNexApplication.CachedAssemblyFileName = Path.Combine(folder, "assembly.cache");
                TeltaNexApplication.AssemblyPreparserName = Path.Combine(folder, "AssemblyPreparseUtility.exe");
                Thread thread = new Thread(delegate()
                {
                    DateTime end = DateTime.Now.AddSeconds(30);
                    Form main = null;
                    while (DateTime.Now < end && !DevicesWereOnline)
                    {
                        Thread.Sleep(100);
                        main = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Example - Devices");
                        DevicesWereOnline = main != null && Application.OpenForms.Count > 2
                            && NodeCollectionManager.Instance.RootNodeCollection.Count(n => n.Online) == devices;
                    }
                    if (main != null)
                    {
                        main.BeginInvoke(new MethodInvoker(main.Close));
                    }
                });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        // The example with the stand-in's two devices online closes without an exception.
        [Test]
        public void TheExampleClosesWithDevicesOnline()
        {
            string folder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../example/bin/Debug"));
            string config = Path.Combine(Path.GetTempPath(), "Example-" + Guid.NewGuid() + ".config");
            using (StandInNetwork standIn = new StandInNetwork(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                standIn.AddDevice(1, 143, "XTi 2 Series", "Stage\\Left", "1.0.0");
                standIn.AddDevice(2, 143, "XTi 2 Series", "Stage\\Right", "1.0.0");
                standIn.Start();
                File.WriteAllText(config, "<configuration><appSettings><add key=\"DeviceNetworkPort\" value=\""
                    + standIn.Port + "\" /></appSettings></configuration>");
                AppDomainSetup setup = new AppDomainSetup();
                setup.ApplicationBase = folder;
                setup.ConfigurationFile = config;
                AppDomain example = AppDomain.CreateDomain("Example", null, setup);
                try
                {
                    Closer closer = (Closer)example.CreateInstanceFromAndUnwrap(typeof(Closer).Assembly.Location, typeof(Closer).FullName);
                    closer.CloseWhenOnline(folder, 2);
                    example.ExecuteAssembly(Path.Combine(folder, "Example.exe"));
                    Assert.IsTrue(closer.DevicesWereOnline);
                }
                finally
                {
                    AppDomain.Unload(example);
                    File.Delete(config);
                }
            }
        }
    }
}
