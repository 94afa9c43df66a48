using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Controls
{
    /// <summary>
    /// The parameter search window and search panes, and playing a sound file.
    /// </summary>
    [TestFixture]
    public class SearchAndSoundTests : DeviceTests
    {
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static List<string> Rows(ListView view)
        {
            List<string> rows = new List<string>();
            foreach (ListViewItem item in view.Items)
            {
                rows.Add(item.Text);
            }
            return rows;
        }

        // Typing a keyword in the search window keeps only what matches it, a parameter's
        // object included; a keyword nothing matches empties the lists, and emptying the box
        // lists everything again. With a second device of the same kind, a keyword lists the
        // matching parameter of each device.
        [Test]
        public void TheSearchWindowNarrowsByAKeywordAndWidensWhenEmptied()
        {
            using (AdvancedParameterSearchForm form = new AdvancedParameterSearchForm(NodeCollectionManager.Instance))
            {
                TextBox box = Field<TextBox>(form, "_searchDataText");
                ListView devices = Field<ListView>(form, "_deviceAddressView");
                ListView objects = Field<ListView>(form, "_objectListView");
                ListView parameters = Field<ListView>(form, "_stateVariableView");
                form.Show();

                box.Text = "Gain";
                CollectionAssert.IsEmpty(Rows(devices));
                CollectionAssert.AreEqual(new[] { "Output" }, Rows(objects));
                CollectionAssert.AreEqual(new[] { "Gain" }, Rows(parameters));

                box.Text = "Nothing";
                CollectionAssert.IsEmpty(Rows(objects));
                CollectionAssert.IsEmpty(Rows(parameters));

                box.Text = "";
                CollectionAssert.AreEqual(new[] { "Amp" }, Rows(devices));
                Assert.AreEqual(6, parameters.Items.Count);

                using (new TestDevice(4002))
                {
                    box.Text = "Gain";
                    CollectionAssert.AreEqual(new[] { "Gain", "Gain" }, Rows(parameters));
                }
            }
        }

        // Emptying the parameter box of the search panes lists every parameter of the picked
        // objects again.
        [Test]
        public void EmptyingTheParameterBoxListsEveryParameterAgain()
        {
            using (Form form = new Form())
            {
                APSControl search = new APSControl();
                form.Controls.Add(search);
                form.Show();
                search.Initialize();
                TextBox box = Field<TextBox>(search, "_parameterSearchBox");
                ListView parameters = Field<ListView>(search, "_stateVariableListView");

                box.Text = "Gain";
                Application.DoEvents();
                Assert.AreEqual(1, parameters.Items.Count);
                box.Text = "";
                Application.DoEvents();
                Assert.AreEqual(6, parameters.Items.Count);
            }
        }

        // A device search holding a character a search cannot take lists no device, not the
        // devices the search before it found.
        [Test]
        public void ADeviceSearchWithABadCharacterListsNoDevices()
        {
            using (Form form = new Form())
            {
                APSControl search = new APSControl();
                form.Controls.Add(search);
                form.Show();
                search.Initialize();
                TextBox box = Field<TextBox>(search, "_deviceSearchBox");
                ListView devices = Field<ListView>(search, "_deviceListView");

                box.Text = "Amp";
                Application.DoEvents();
                Assert.AreEqual(1, devices.Items.Count);
                box.Text = "Amp*";
                Application.DoEvents();
                Assert.AreEqual(0, devices.Items.Count);
            }
        }

        /// <summary>
        /// A silent 16-bit mono wave file of the given length at 8000 samples a second.
        /// </summary>
        private static string WaveFile(int milliseconds)
        {
            string path = Path.Combine(Path.GetTempPath(), "sound " + Guid.NewGuid().ToString("N") + ".wav");
            int data = 16 * milliseconds;
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                w.Write(36 + data);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(8000);
                w.Write(16000);
                w.Write((short)2);
                w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data"));
                w.Write(data);
                w.Write(new byte[data]);
            }
            return path;
        }

        // A play-sound function opens the file through the system's media player, which reads
        // its length, and plays it. Opening the file again keeps it open once, and it still
        // plays, stops and closes.
        [Test]
        public void APlaySoundFunctionOpensAndPlaysTheFile()
        {
            string file = WaveFile(1500);
            try
            {
                new PlayAudioFunction(file, true).Execute();
                TeltaNexSound sound = SoundLibrarian.Instance.LookupResource(file, ResType.FILE).Sound;
                StringAssert.Contains("MediaObject: " + file + ".1500", sound.ToString());
                sound.Stop(file);
                sound.Open(file);
                Assert.AreEqual(1, Regex.Matches(sound.ToString(), Regex.Escape(file)).Count);
                sound.Play(file, false);
                sound.Stop(file);
                sound.Close(file);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
