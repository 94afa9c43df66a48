/*
 * Builds a band group from EQ bands 6 to 8 bound to the shared device's band gains and filter
 * types, and checks which bands count as reserved, available and used. The second test writes the
 * composite band mapping to XML, clears it, reads it back and checks that only the saved key is
 * restored.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Graphs
{
    /// <summary>
    /// The EQ band pool of a channel and the mapping of composite band controls to PEQ bands.
    /// </summary>
    [TestFixture]
    public class BandPoolTests : GraphDeviceTests
    {
        [Test]
        public void BandsAboveTheReservedSixAreFreeUntilTheirGainIsSet()
        {
            BandGroup group = new BandGroup();
            for (int number = 6; number <= 8; number++)
            {
                EqBand band = new EqBand(number);
                // Band numbers start at 6 while device bands start at 0, hence number - 6; on the
                // device, index 3 of a band is its gain and index 4 its filter type.
                band.SetGainParameter(_device.Band(number - 6, 3));
                band.Parameters._FilterTypeSVI = new StateVariableItem(_device.Band(number - 6, 4));
                group.Add(band);
            }
            // Bands 7 and 8 sit on the device's 1 kHz and 4 kHz bands, whose gains are set.
            Assert.AreEqual(1, group.ReservedBands.Count);
            Assert.AreEqual(0, group.NumberOfBandsAvailable);
            // Clearing the middle band zeroes its gain on the device, which moves it from used to
            // available while the other two stay used.
            group[1].Clear();
            Assert.AreEqual(0.0, _device.Band(1, 3).UnitValue);
            CollectionAssert.AreEqual(new EqBand[] { group[1] }, group.AvailableBands);
            CollectionAssert.AreEqual(new EqBand[] { group[0], group[2] }, group.UsedBands);
            Assert.IsTrue(group.IsCompatibleWith(group));
            // Two indexes over equal channel data are equal, and changing the second argument
            // makes them differ.
            Assert.AreEqual(new BandGroupIndex(new ChannelData(GraphDevice.Address, 2)), new BandGroupIndex(new ChannelData(GraphDevice.Address, 2)));
            Assert.AreNotEqual(new BandGroupIndex(new ChannelData(GraphDevice.Address, 2)), new BandGroupIndex(new ChannelData(GraphDevice.Address, 3)));
        }

        [Test]
        public void TheCompositeBandMappingIsSavedAndLoadedWithTheVenue()
        {
            Guid group = Guid.NewGuid();
            CompositeBandMapping.ClearAll();
            CompositeBandMapping.Initialize(group);
            CompositeBandMapping.Add(4, new GraphParamBase[] { GraphDevice.BandParams(1) });
            StringWriter text = new StringWriter();
            XmlTextWriter w = new XmlTextWriter(text);
            CompositeBandMapping.ToXml(w);
            w.Flush();

            CompositeBandMapping.ClearAll();
            CompositeBandMapping.FromXml(XElement.Parse(text.ToString()));
            // Initialize is called again with the same group id after loading, before lookups; key
            // 5 was never added, so it gives null.
            CompositeBandMapping.Initialize(group);
            PEQ_Params loaded = (PEQ_Params)CompositeBandMapping.GetParameters(4)[0];
            Assert.AreEqual(8, loaded._GainSVI.svID);
            Assert.AreEqual(GraphDevice.Address, loaded._FrequencySVI.NodeAddr);
            Assert.IsNull(CompositeBandMapping.GetParameters(5));
        }
    }
}
