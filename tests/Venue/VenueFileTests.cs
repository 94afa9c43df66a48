/*
 * Round-trip tests for venue files: each test writes sections with VenueFileWriter into a fresh
 * temporary file, reads them back with VenueFileReader, and checks the shared models that reading
 * fills, such as NodeCollectionManager, CustomPanelModel, MasterControlPanelManager and
 * ImageLibrarian. A writer is given its number of table-of-contents entries up front, usually
 * writes the header first, and is closed before anything reads the file. Several tests read
 * sections in a different order from the one they were written in, so the reader finds each
 * section through the table of contents. The models are process-wide, so each test removes what it
 * added, and TearDown clears the three device addresses and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using NUnit.Framework;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Components.VenueFileIO;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Tests.Catalogue;
using TELTANEX.VALRIBEX.Tests.Graphs;
using TELTANEX.VALRIBEX.Tests.Panels;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Tests.Venue
{
    /// <summary>
    /// Venue files: a venue saved with VenueFileWriter and opened with VenueFileReader, with
    /// devices of the test product (see CatalogueAmp).
    /// </summary>
    [TestFixture]
    public class VenueFileTests
    {
        /// <summary>
        /// Device addresses used by all tests. Amp derives LocationHint.X as address - 7000, so
        /// Left (7101) sits at X 101, which the first test expects back.
        /// </summary>
        private const ushort Left = 7101, Right = 7102, Centre = 7103;
        /// <summary>
        /// A new Guid per test keeps files apart; CloseTheVenue deletes the file even when a test
        /// never wrote it, since File.Delete ignores a missing file.
        /// </summary>
        private string _file;

        [SetUp]
        public void MakeTheProductKnown()
        {
            // Registration runs before any CatalogueAmp is built or read back from a file.
            CatalogueAmp.Register();
            // The two panel models are built before each test; the tests then reach them through
            // their Instance properties.
            new CustomPanelModel();
            new MasterControlPanelManager();
            _file = Path.Combine(Path.GetTempPath(), "venue-" + Guid.NewGuid() + ".venue");
        }

        [TearDown]
        public void CloseTheVenue()
        {
            // Removal is unconditional because tests leave devices at these addresses, either
            // added directly or created by reading a file.
            NodeCollectionManager.Instance.RemoveNode(Left);
            NodeCollectionManager.Instance.RemoveNode(Right);
            NodeCollectionManager.Instance.RemoveNode(Centre);
            File.Delete(_file);
        }

        /// <summary>
        /// Builds a device in the root workgroup without adding it to NodeCollectionManager, with
        /// gain and mute set through their parameter ids so the file carries changed values.
        /// </summary>
        private static CatalogueAmp Amp(ushort address, string name, float gain, byte mute)
        {
            CatalogueAmp amp = new CatalogueAmp(address, false, null);
            amp.Name = name;
            amp.GroupPath = TeltaNexStrings.ROOT_WORKGROUP;
            amp.LocationHint = new Point(address - 7000, 40);
            amp[CatalogueAmp.GainId].Value = gain;
            amp[CatalogueAmp.MuteId].Value = mute;
            return amp;
        }

        /// <summary>
        /// Returns a 3x3 picture of one colour that has gone through PNG encoding, so its centre
        /// pixel (1,1) can be compared with the colour later.
        /// </summary>
        private static Image Png(Color color)
        {
            using (Bitmap bm = new Bitmap(3, 3))
            {
                using (Graphics g = Graphics.FromImage(bm))
                {
                    g.Clear(color);
                }
                // The stream stays open because a Bitmap decoded from a stream needs that stream
                // for the bitmap's lifetime.
                MemoryStream ms = new MemoryStream();
                bm.Save(ms, ImageFormat.Png);
                // Rewinds after Save, which leaves the position at the end, so decoding starts at
                // the first byte.
                ms.Position = 0;
                return new Bitmap(ms);
            }
        }

        /// <summary>
        /// A custom panel of the venue with a picture of one colour.
        /// </summary>
        private static CustomControlPanel AddPanel(string name, uint id, Color color)
        {
            CustomControlPanel panel = new CustomControlPanel();
            panel.Name = name;
            panel.FormId = new FormId(0, 0, id);
            // The picture is registered with ImageLibrarian, and the panel keeps the returned
            // info; WriteImageLibrarian later saves the library's pictures.
            panel.BackgroundImageInfo = ImageLibrarian.Instance.LookupResource(Png(color), ResType.FILE);
            // The panel is added under its name, which GetCustomPanel and RemovePanel(string) use
            // later.
            CustomPanelModel.Instance.AddPanel(panel.Name, panel, false);
            return panel;
        }

        /// <summary>
        /// Saves the two devices, as a venue of six sections with a custom panel and its image and
        /// a master panel of both devices.
        /// </summary>
        private void SaveVenue()
        {
            // Six entries: header, one per device (two), custom panels, master panels and the
            // image library.
            CustomControlPanel panel = AddPanel("Front", 71, Color.Olive);
            MasterControlPanelManager.Instance.AddPanel(new MasterControlPanelItem(typeof(CatalogueMonitor).FullName, typeof(CatalogueMonitor).Assembly.Location,
                "Amps", new List<PanelNode> { new PanelNode("Left", "TestAmp", 9001, Left), new PanelNode("Right", "TestAmp", 9001, Right) }));
            using (VenueFileWriter writer = new VenueFileWriter(_file, 6))
            {
                writer.WriteVenueHeader();
                writer.WriteDevices(new List<IVenueDevice> { Amp(Left, "Left", -12.5f, 1), Amp(Right, "Right", 3f, 0) }, false);
                writer.WriteCustomControlPanels(new List<FormId> { panel.FormId });
                writer.WriteMasterControlPanels(new List<string> { "Amps" });
                writer.WriteImageLibrarian();
                writer.Close();
            }
            // Once written, the panel, the pictures and the master panels are cleared from memory,
            // so what OpenVenue finds has to come from the file.
            CustomPanelModel.Instance.RemovePanel(panel.FormId);
            panel.Dispose();
            ImageLibrarian.Instance.Clear();
            new MasterControlPanelManager();
        }

        /// <summary>
        /// Reads the image library before the custom panels that use its pictures, although the
        /// file stores it last; the returned list holds the devices ReadDevices set aside as
        /// address conflicts.
        /// </summary>
        private List<DeviceConflictData> OpenVenue()
        {
            List<DeviceConflictData> conflicts = new List<DeviceConflictData>();
            VenueFileReader reader = new VenueFileReader(_file);
            reader.ReadImageLibrarian(false);
            reader.ReadDevices(TeltaNexStrings.ROOT_WORKGROUP, Rectangle.Empty, conflicts);
            reader.ReadCustomControlPanels(false);
            reader.ReadMasterControlPanels(false);
            reader.Close();
            return conflicts;
        }

        // A venue with two devices whose values were changed, a custom panel and its image and a
        // master panel is saved and opened into the same devices, values, panels and image.
        [Test]
        public void ASavedVenueOpensWithItsDevicesValuesPanelAndImage()
        {
            SaveVenue();

            // An empty list means no device clashed; SaveVenue never adds its devices to
            // NodeCollectionManager.
            Assert.IsEmpty(OpenVenue());

            CatalogueAmp left = (CatalogueAmp)NodeCollectionManager.Instance.GetNodeByAddress(Left);
            CatalogueAmp right = (CatalogueAmp)NodeCollectionManager.Instance.GetNodeByAddress(Right);
            // The point (101, 40) is the one Amp derived from address 7101.
            Assert.AreEqual(new object[] { "Left", -12.5f, (byte)1, new Point(101, 40) },
                new object[] { left.Name, left[CatalogueAmp.GainId].Value, left[CatalogueAmp.MuteId].Value, left.LocationHint });
            Assert.AreEqual(new object[] { "Right", 3f, (byte)0 },
                new object[] { right.Name, right[CatalogueAmp.GainId].Value, right[CatalogueAmp.MuteId].Value });
            CustomControlPanel panel = CustomPanelModel.Instance.GetCustomPanel("Front");
            // Pixel (1,1) is the centre of the 3x3 picture from Png.
            Assert.AreEqual(Color.Olive.ToArgb(), ((Bitmap)panel.BackgroundImageInfo.Image).GetPixel(1, 1).ToArgb());
            // Removed here because TearDown clears only devices and the file.
            CustomPanelModel.Instance.RemovePanel(panel.FormId);
            // The master panel keeps its nodes in saved order: Left, then Right.
            CollectionAssert.AreEqual(new ushort[] { Left, Right }, MasterControlPanelManager.Instance.GetPanel("Amps").Nodes.Select(n => n.Address));
        }

        // The main window's Save: the venue's devices, as the header and one section per device,
        // with the writer told of every section; all three devices open again.
        [Test]
        public void AVenueOfThreeDevicesSavedAsTheMainWindowSavesItOpensWithAllThree()
        {
            foreach (CatalogueAmp amp in new[] { Amp(Left, "Left", 0f, 0), Amp(Centre, "Centre", 0f, 0), Amp(Right, "Right", 0f, 0) })
            {
                NodeCollectionManager.Instance.AddNode(amp);
            }
            // Cast throws if any root node is not an IVenueDevice; the section count grows with
            // whatever the root holds, so with only these three it is 4.
            List<IVenueDevice> devices = NodeCollectionManager.Instance.RootNodeCollection.Cast<IVenueDevice>().ToList();
            using (VenueFileWriter writer = new VenueFileWriter(_file, 1 + devices.Count))
            {
                writer.WriteVenueHeader();
                writer.WriteDevices(devices, false);
                writer.Close();
            }
            // The devices are removed so that reading adds them again instead of setting them
            // aside as conflicts.
            NodeCollectionManager.Instance.RemoveNode(Left);
            NodeCollectionManager.Instance.RemoveNode(Centre);
            NodeCollectionManager.Instance.RemoveNode(Right);

            VenueFileReader reader = new VenueFileReader(_file);
            reader.ReadDevices(TeltaNexStrings.ROOT_WORKGROUP, Rectangle.Empty, new List<DeviceConflictData>());
            reader.Close();

            // IsSubsetOf lets other root nodes exist; only these three names must be back.
            CollectionAssert.IsSubsetOf(new[] { "Left", "Centre", "Right" }, NodeCollectionManager.Instance.RootNodeCollection.Select(n => n.Name));
        }

        // A device of the file whose address the open venue already uses is set aside, with its
        // path and venue data, instead of being added.
        [Test]
        public void ADeviceAtAnAddressTheVenueUsesIsSetAsideAsAConflict()
        {
            SaveVenue();
            // Takes Left's address before the file is opened, so the file's Left device clashes.
            CatalogueAmp existing = Amp(Left, "Existing", 0f, 0);
            NodeCollectionManager.Instance.AddNode(existing);

            // Single requires exactly one conflict: Right's address is free.
            DeviceConflictData conflict = OpenVenue().Single();

            Assert.AreEqual("Left", conflict.device.Name);
            Assert.AreEqual(TeltaNexStrings.ROOT_WORKGROUP, conflict.Path);
            Assert.IsNotNull(conflict.VenueData);
            // The device already in the venue stays; the file's Left is only recorded in the
            // conflict.
            Assert.AreSame(existing, NodeCollectionManager.Instance.GetNodeByAddress(Left));
            Assert.AreEqual("Right", NodeCollectionManager.Instance.GetNodeByAddress(Right).Name);
            // OpenVenue also read the custom panel, which is removed here by name.
            CustomPanelModel.Instance.RemovePanel("Front");
        }

        // A venue imported into a workgroup of the open one: a device whose address is taken
        // moves to a free address, and the devices go into the workgroup with their values.
        [Test]
        public void ImportedDevicesMoveToFreeAddressesInTheWorkgroup()
        {
            SaveVenue();
            NodeCollectionManager.Instance.AddNode(Amp(Left, "Existing", 0f, 0));
            VenueFileReader reader = new VenueFileReader(_file);
            // With IsImporting set, a clash at Left moves the file's device instead of reporting a
            // conflict.
            reader.IsImporting = true;
            List<DeviceConflictData> conflicts = new List<DeviceConflictData>();

            reader.ReadDevices(@"\Room", Rectangle.Empty, conflicts);
            reader.Close();

            // The device already at Left is named "Existing", so only the imported device is named
            // "Left".
            CatalogueAmp moved = (CatalogueAmp)NodeCollectionManager.Instance.RootNodeCollection.Single(n => n.Name == "Left");
            // Removed before asserting because its new address is none that TearDown clears.
            NodeCollectionManager.Instance.RemoveNode(moved.Address);
            Assert.IsEmpty(conflicts);
            Assert.AreNotEqual(Left, moved.Address);
            Assert.AreEqual(new object[] { @"\Room", -12.5f }, new object[] { moved.GroupPath, moved[CatalogueAmp.GainId].Value });
            Assert.AreEqual(@"\Room", NodeCollectionManager.Instance.GetNodeByAddress(Right).GroupPath);
        }

        // A venue imported into an open one whose pictures have the handles of the file's: the
        // file's pictures get free handles, and every panel keeps its own picture.
        [Test]
        public void ImportedPicturesAtTakenHandlesLeaveTheOpenVenuesPictures()
        {
            // Four entries: header, one per panel (two), and the image library.
            using (VenueFileWriter writer = new VenueFileWriter(_file, 4))
            {
                writer.WriteVenueHeader();
                writer.WriteCustomControlPanels(new List<FormId> { AddPanel("Front", 71, Color.Olive).FormId, AddPanel("Back", 72, Color.Teal).FormId });
                writer.WriteImageLibrarian();
                writer.Close();
            }
            // Clearing the models leaves the file as the only copy of Front and Back, and the next
            // two panels register new pictures in the emptied library.
            CustomPanelModel.Instance.ClearAll();
            ImageLibrarian.Instance.Clear();
            AddPanel("Stage", 73, Color.Red);
            AddPanel("Bar", 74, Color.Blue);
            DesignerHost host = new DesignerHost();
            // The presenter is created for the import and destroyed right after reading.
            CustomPanelsPresenter.CreateInstance(null, CustomPanelModel.Instance, host, host);
            VenueFileReader reader = new VenueFileReader(_file);
            reader.IsImporting = true;
            reader.ReadImageLibrarian(true);
            reader.ReadCustomControlPanels(true);
            reader.Close();
            CustomPanelsPresenter.DestoryInstance();

            string[] names = { "Stage", "Bar", "Front", "Back" };
            // Colours follow the order of names: each panel's handle must still lead to its own
            // picture.
            CollectionAssert.AreEqual(new[] { Color.Red, Color.Blue, Color.Olive, Color.Teal }.Select(c => c.ToArgb()),
                names.Select(n => ((Bitmap)ImageLibrarian.Instance.GetImage(CustomPanelModel.Instance.GetCustomPanel(n).BackgroundImageInfo.Handle, false)).GetPixel(1, 1).ToArgb()));
            CustomPanelModel.Instance.ClearAll();
        }

        // The header says how many sections follow, the file version and the venue file mark;
        // the table of contents points at each section's compressed data in turn.
        [Test]
        public void TheHeaderAndTableOfContentsDescribeTheSections()
        {
            // Two entries: header and window sets.
            using (VenueFileWriter writer = new VenueFileWriter(_file, 2))
            {
                writer.WriteVenueHeader();
                writer.WriteWindowSets(new List<FormStateCollection> { new FormStateCollection("Show") });
                writer.Close();
            }

            VenueFileHeader header = VenueFileReader.ReadVenueFileHeader(_file);
            // The header reports the entry count, the version number and the mark value that the
            // writer stores.
            Assert.AreEqual(new object[] { 2, 2.3f, 0xDEADBEEFu }, new object[] { header.NumberOfEntries, header.Version, header.Magic });
            Assert.IsTrue(VenueFileReader.ReadingNewFileFormat(_file));
            Assert.IsTrue(VenueFileReader.IsCurrentVenueFileVersion(_file));
            byte[] bytes = File.ReadAllBytes(_file);
            // The header takes 12 bytes and each table entry 33, so entry one spans 12..44, entry
            // two starts at 45, and data starts at 12 + 2 × 33 = 78.
            VenueFileEntry first = VenueFileEntry.FromByteArray(bytes.Skip(12).Take(33).ToArray());
            VenueFileEntry second = VenueFileEntry.FromByteArray(bytes.Skip(45).Take(33).ToArray());
            // The second section's data follows the first's directly and ends exactly at the end
            // of the file.
            Assert.AreEqual(new object[] { EntryType.Header, 78L, EntryType.WindowSets, 78 + first.DataSize, bytes.Length },
                new object[] { first.Type, first.DataIndex, second.Type, second.DataIndex, (int)(second.DataIndex + second.DataSize) });
            VenueFileReader reader = new VenueFileReader(_file);
            // One, although the table holds two entries.
            Assert.AreEqual(1, reader.CountStreamsForProgressBar);
            reader.Close();
        }

        // Sections go through compression and come back, including those the writer and the
        // reader name differently: window sets, logic statements (one with no parameters, which
        // is saved again and runs, and a new one whose parameter list was never set),
        // composite groupings with the band mapping, and the access-control settings.
        [Test]
        public void SectionsReadBackThroughCompression()
        {
            LogicStatement statement = new LogicStatement();
            statement.Name = "Clip";
            statement.Threshold = 4;
            // One parameter pointing at Left's gain, so the read rule can be checked by its svID.
            statement.StateVariableItems = new List<StateVariableItem> { new StateVariableItem(new IQNetAddress(Left, 0, CatalogueAmp.ObjectAddress), CatalogueAmp.GainId, 0) };
            // A rule as the rule editor makes it, with no parameters.
            LogicStatement noParameters = new LogicStatement();
            noParameters.Name = "Note";
            noParameters.StateVariableItems = new List<StateVariableItem>();
            Guid group = Guid.NewGuid();
            CompositeBandMapping.ClearAll();
            // The mapping is set up under a new group Guid; band 2 is mapped to the parameters of
            // band 1.
            CompositeBandMapping.Initialize(group);
            CompositeBandMapping.Add(2, new GraphParamBase[] { GraphDevice.BandParams(1) });
            SAUser operatorUser = new SAUser("stage manager", new MD5HashPassword("pw"));
            // The user has the insert menu turned off, which must survive the round trip.
            operatorUser.SetGuiFunction(GuiFunctionIndexes.InsertMenu, false);
            AccessControlManager.CurrentSession.AddUser(operatorUser);
            try
            {
                // Four entries with no header: window sets, logic statements, composite tree and
                // access control.
                using (VenueFileWriter writer = new VenueFileWriter(_file, 4))
                {
                    writer.WriteWindowSets(new List<FormStateCollection> { new FormStateCollection("Show"), new FormStateCollection("Rehearsal") });
                    writer.WriteLogicStatements(new List<LogicStatement> { noParameters, statement, new LogicStatement { Name = "Blank" } });
                    writer.WriteCompositeTree();
                    writer.WriteAccessControl();
                    writer.Close();
                }
                // Clearing the mapping and removing the user means the later lookups can only
                // succeed through reading.
                CompositeBandMapping.ClearAll();
                AccessControlManager.CurrentSession.RemoveUser(operatorUser);

                VenueFileReader reader = new VenueFileReader(_file);
                List<LogicStatement> statements = new List<LogicStatement>();
                reader.ReadLogicStatements(ref statements);
                reader.ReadGroupingTree();
                reader.ReadAccessControl();
                // Window sets are read last although written first.
                CollectionAssert.AreEqual(new[] { "Show", "Rehearsal" }, reader.ReadWindowSets().Select(s => s.Name));
                reader.Close();

                // Rules keep their saved order.
                CollectionAssert.AreEqual(new[] { "Note", "Clip", "Blank" }, statements.Select(s => s.Name));
                Assert.AreEqual(4, statements[1].Threshold);
                Assert.AreEqual(CatalogueAmp.GainId, statements[1].StateVariableItems.Single().svID);
                // The rule with no parameters is saved again and runs.
                Assert.IsEmpty(statements[0].StateVariableItems);
                // "Blank" never had its list set, yet it reads back as an empty list.
                Assert.IsEmpty(statements[2].StateVariableItems);
                // Rewriting the rules as they were read must not throw on the empty parameter
                // lists.
                using (VenueFileWriter writer = new VenueFileWriter(_file, 1))
                {
                    writer.WriteLogicStatements(statements);
                    writer.Close();
                }
                // The engine must accept all three rules, including the two with no parameters.
                RuleEngine engine = new RuleEngine();
                engine.SetRuleStatements(statements);
                Assert.AreEqual(3, engine.RuleStatements.Count);
                engine.Dispose();
                // Initializing again with the same Guid brings back the mapping read from the
                // file.
                CompositeBandMapping.Initialize(group);
                // Band 2's single parameter set comes back as PEQ_Params.
                Assert.IsInstanceOf<PEQ_Params>(CompositeBandMapping.GetParameters(2).Single());
                SAUser read = AccessControlManager.CurrentSession.FindUser("stage manager");
                Assert.IsTrue(read.UserPassword.Matches("pw"));
                Assert.IsFalse(read.IsAllowedGuiFunction(GuiFunctionIndexes.InsertMenu));
            }
            finally
            {
                // Runs even when an assertion fails, so other tests do not see the mapping or the
                // user.
                CompositeBandMapping.ClearAll();
                // Removes by name, which catches both the original user and the one read from the
                // file.
                AccessControlManager.CurrentSession.UserList.RemoveAll(u => u.UserName == "stage manager");
            }
        }

        // A device saved as a venue model item reads its values back into a device.
        [Test]
        public void AVenueModelItemReadsBackItsValues()
        {
            using (VenueFileWriter writer = new VenueFileWriter(_file, 1))
            {
                // One entry holding a single device with gain -6 and mute 1.
                writer.WriteVenueModel(Amp(Left, "Left", -6f, 1));
                writer.Close();
            }
            // A device at a different address with its own values, not added to the venue,
            // receives the saved values.
            CatalogueAmp copy = new CatalogueAmp(Right, false, null);

            VenueFileReader reader = new VenueFileReader(_file);
            reader.ReadVenueModel(copy, TeltaNexStrings.ROOT_WORKGROUP);
            reader.Close();

            Assert.AreEqual(new object[] { -6f, (byte)1 }, new object[] { copy[CatalogueAmp.GainId].Value, copy[CatalogueAmp.MuteId].Value });
        }

        // A file that is not a venue file is refused with the reader's message.
        [Test]
        public void AFileThatIsNotAVenueFileIsRefused()
        {
            // Text with no venue header or table of contents.
            File.WriteAllText(_file, "This is a plain text file and not a venue.");

            // The constructor itself refuses the file.
            InvalidDataException refused = Assert.Throws<InvalidDataException>(delegate { new VenueFileReader(_file); });

            Assert.AreEqual("The venue file table of contents does not match the file length.", refused.Message);
            // The format check reports false without throwing.
            Assert.IsFalse(VenueFileReader.ReadingNewFileFormat(_file));
        }
    }
}
