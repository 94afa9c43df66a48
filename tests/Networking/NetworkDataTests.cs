/*
 * Checks network data that is built and read without sockets: a DHCP packet's round trip, the
 * troubleshooter's grouping of found devices by subnet, and the reading of the get-attributes
 * reply held for a discovered device. The troubleshooter is static, so its test starts and ends
 * with Clear. AddDisco fills its Discos dictionary directly with made-up devices, each keyed by a
 * new GUID.
 */
using System;
using System.Collections.Generic;
using System.Net;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Networking;

namespace TELTANEX.VALRIBEX.Tests.Networking
{
    [TestFixture]
    public class NetworkDataTests
    {
        // A DHCP packet built with options reads back to the same header fields and options.
        [Test]
        public void ADhcpPacketReadsBackAsBuilt()
        {
            DHCPMessage sent = new DHCPMessage();
            sent.op = 2;
            sent.htype = 1;
            sent.hlen = 6;
            sent.xid = 0x12345678;
            sent.secs = 3;
            sent.flags = 0x8000;
            sent.yiaddr = 0x0A00A8C0;
            // The three fixed-size arrays are created at the sizes the class gives.
            sent.chaddr = new byte[DHCPMessage.CHADDR_SIZE];
            sent.chaddr[0] = 0x02;
            sent.sname = new byte[DHCPMessage.SNAME_SIZE];
            sent.file = new byte[DHCPMessage.FNAME_SIZE];
            sent.magic = 0x63538263;
            DHCPOption type = new DHCPOption();
            // Option 53 carries one value byte and option 1 carries four; each one is written as
            // code, length and value.
            type.option = 53;
            type.length = 1;
            type.value = new byte[] { 5 };
            DHCPOption mask = new DHCPOption();
            mask.option = 1;
            mask.length = 4;
            mask.value = new byte[] { 255, 255, 255, 0 };
            sent.options = new DHCPOption[] { type, mask };

            byte[] bytes = sent.ToByteArray();
            DHCPMessage read = new DHCPMessage();
            read.FromByteArray(bytes);

            // After OPTIONS_START, the options take 2 + 1 = 3 and 2 + 4 = 6 bytes, and the packet
            // ends one byte beyond them.
            Assert.AreEqual(DHCPMessage.OPTIONS_START + 3 + 6 + 1, bytes.Length);
            Assert.AreEqual(2, read.op);
            Assert.AreEqual(0x12345678u, read.xid);
            Assert.AreEqual(0x8000, read.flags);
            Assert.AreEqual(0x0A00A8C0u, read.yiaddr);
            Assert.AreEqual(0x02, read.chaddr[0]);
            Assert.AreEqual(0x63538263u, read.magic);
            Assert.AreEqual(2, read.options.Length);
            Assert.AreEqual(53, read.options[0].option);
            CollectionAssert.AreEqual(new byte[] { 255, 255, 255, 0 }, read.options[1].value);
            // A buffer shorter than OPTIONS_START, here by one byte, is refused with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => read.FromByteArray(new byte[DHCPMessage.OPTIONS_START - 1]));
        }

        private static void AddDisco(string ip, string mask)
        {
            M_IQINFO_DISCO info = new M_IQINFO_DISCO();
            // Only the IP and mask matter to the grouping; the MAC is all zeros, the gateway is
            // Any and the frame is null.
            TCPIPNetworkInfo netInfo = new TCPIPNetworkInfo(new byte[6], false, IPAddress.Parse(ip), IPAddress.Parse(mask), IPAddress.Any);
            NetworkTroubleshooter.Discos.Add(Guid.NewGuid(), new DiscoTCPIPNetworkInfo(null, info, netInfo));
        }

        // The troubleshooter groups the devices found by subnet and tells how they are spread.
        [Test]
        public void TheTroubleshooterTellsHowDevicesSpreadOverSubnets()
        {
            NetworkTroubleshooter.Clear();
            // After Clear, Discos is null and no subnet type is reported.
            Assert.AreEqual(NetworkTroubleshooter.DeviceSubnet.None, NetworkTroubleshooter.DeviceSubnetType);
            // A new dictionary is needed before AddDisco, because Clear leaves Discos null.
            NetworkTroubleshooter.Discos = new Dictionary<Guid, DiscoTCPIPNetworkInfo>();
            AddDisco("192.168.1.10", "255.255.255.0");
            AddDisco("192.168.1.11", "255.255.255.0");
            // The type is read again after each add, so it reflects the devices present at that
            // moment.
            Assert.AreEqual(NetworkTroubleshooter.DeviceSubnet.Single, NetworkTroubleshooter.DeviceSubnetType);
            AddDisco("10.0.0.5", "255.0.0.0");
            Assert.AreEqual(NetworkTroubleshooter.DeviceSubnet.Random, NetworkTroubleshooter.DeviceSubnetType);
            AddDisco("10.1.0.5", "255.0.0.0");
            Assert.AreEqual(NetworkTroubleshooter.DeviceSubnet.Multiple, NetworkTroubleshooter.DeviceSubnetType);
            // Groups are keyed by network address, the IP masked by its mask.
            Assert.AreEqual(2, NetworkTroubleshooter.DiscosBySubnet[IPAddress.Parse("10.0.0.0")].Discos.Count);
            NetworkTroubleshooter.Clear();
            Assert.IsNull(NetworkTroubleshooter.Discos);
        }

        // A get-attributes reply read from its bytes holds each value as sent once twiddled.
        [Test]
        public void AnAttributesPayloadIsTwiddledIntoItsValues()
        {
            ATTRIB_DATA[] attributes = new ATTRIB_DATA[2];
            attributes[0].ID = 7;
            attributes[0].Type = TELTANEX.VALRIBEX.Storage.eSvValueTypes.SV_DT_UNSIGNED;
            // Four distinct bytes, so a value read back in another byte order would not compare
            // equal.
            attributes[0].Val = 0x01020304u;
            attributes[1].ID = 8;
            attributes[1].Type = TELTANEX.VALRIBEX.Storage.eSvValueTypes.PARAM;
            attributes[1].Val = -2.5;
            IQFRAME frame = new IQFRAME(new IQNetHeader(eIQMessageType.GetAttributesReply, new IQNetAddress(1),
                new IQNetAddress(2), 0), new M_IQINFO_GETATTRIBUTES(attributes).ToByteArray());

            DiscoTCPIPNetworkInfo disco = new DiscoTCPIPNetworkInfo(frame, new M_IQINFO_DISCO(), null);
            // The payload is parsed from the frame set here, after a trip through bytes; setting
            // null below clears it.
            disco.GetAttributesFrame = IQFRAME.FromByteArray(frame.ToByteArray());

            Assert.AreEqual(0x01020304u, disco.GetAttributesPayload.Attributes[0].Val);
            Assert.AreEqual(-2.5, disco.GetAttributesPayload.Attributes[1].Val);
            disco.GetAttributesFrame = null;
            Assert.IsNull(disco.GetAttributesPayload);
        }
    }
}
