/*
 * Checks the messaging layer on its own, with no network: outgoing frames are captured, and
 * incoming ones are passed to Receive by hand. Setup builds one node at address 4101 with virtual
 * device 1, an object at 0x000102 and two state variables: a float with ID 1 and a string with ID
 * 2. It registers the node with the shared NodeCollectionManager, and teardown removes it again.
 * Every frame goes through its byte form in both directions, so the asserts cover encoding and
 * decoding as well as routing.
 */
using System.Collections.Generic;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Tests.Networking
{
    /// <summary>
    /// A messaging channel that keeps what it sends instead of sending it.
    /// </summary>
    public class CapturingMessaging : IQMessaging
    {
        /// <summary>
        /// Public and kept in send order; never cleared, since SetUp makes a new instance for each
        /// test.
        /// </summary>
        public readonly List<IQFRAME> Sent = new List<IQFRAME>();

        protected override void Send(IQFRAME frame)
        {
            // What goes out is what the network would carry: the frame read back from its bytes.
            Sent.Add(IQFRAME.FromByteArray(frame.ToByteArray()));
        }
    }

    [TestFixture]
    public class MessagingTests
    {
        private const ushort Address = 4101;
        private const uint ObjectAddress = 0x000102;
        private CapturingMessaging _messaging;
        private Node _node;
        private Object _obj;

        [SetUp]
        public void SetUp()
        {
            _messaging = new CapturingMessaging();
            // The node is bound to the capturing channel, so whatever it sends lands in Sent.
            _node = new Node(Address, true, _messaging);
            NodeManager nm = new NodeManager(1, _node);
            _node.VirtualDevices.Add(nm);
            _obj = new Object(10, ObjectAddress, nm);
            nm.Objects.Add(_obj);
            AddSv(1, eSvValueTypes.SV_DT_FLOAT, -80, 10, 0f);
            AddSv(2, eSvValueTypes.SV_DT_STRING, 0, 0, "Stage left");
            // The singleton outlives the test, so TearDown removes the node by its address.
            NodeCollectionManager.Instance.AddNode(_node);
        }

        [TearDown]
        public void TearDown()
        {
            NodeCollectionManager.Instance.RemoveNode(Address);
        }

        private void AddSv(ushort id, eSvValueTypes type, double min, double max, object value)
        {
            StateVariable sv = new StateVariable(id, _obj);
            sv.ID = id;
            sv.DataType = type;
            sv.Min = min;
            sv.Max = max;
            sv.Value = value;
            _obj.StateVariables.Add(sv);
        }

        // Moving a parameter of an online device sends its new value to the object, and the
        // message reads back to the same ID, type and value.
        [Test]
        public void AValueChangedHereGoesToTheDeviceAndReadsBack()
        {
            _obj.StateVariables[1].SetValue(this, -12.5f);

            // Exactly one frame: the change goes out as a single MultiSvSet.
            Assert.AreEqual(1, _messaging.Sent.Count);
            IQFRAME frame = _messaging.Sent[0];
            Assert.AreEqual(eIQMessageType.MultiSvSet, frame.Header.MessageType);
            // The destination is the device address, 0, then the object's address.
            Assert.AreEqual(new IQNetAddress(Address, 0, ObjectAddress), frame.Header.Dest);
            Assert.AreEqual(_messaging.MyAddress, frame.Header.Src);
            SV_DATA_VAL[] svs = IQMessaging.DecodeSvValues(frame.Payload);
            Assert.AreEqual(1, svs.Length);
            Assert.AreEqual(1, svs[0].ID);
            Assert.AreEqual(eSvValueTypes.SV_DT_FLOAT, svs[0].Type);
            Assert.AreEqual(-12.5f, svs[0].Val);
        }

        // Values a device sends land in the object's state variables as read from the device,
        // and are not sent back to it.
        [Test]
        public void ValuesFromTheDeviceReachTheStateVariables()
        {
            eSvChangeType seen = eSvChangeType.All;
            // seen starts at All, so the assert below shows both that the handler ran and which
            // change type it got.
            _obj.StateVariables[2].SvChanged += delegate(object sender, StateVariable sv, eSvChangeType type) { seen = type; };
            // ID 9 matches no state variable of the object; the test expects it to be passed over
            // while 1 and 2 are applied.
            byte[] payload = IQMessaging.EncodeSvValues(new SV_DATA_VAL[] {
                new SV_DATA_VAL(1, eSvValueTypes.SV_DT_FLOAT, -3f),
                new SV_DATA_VAL(2, eSvValueTypes.SV_DT_STRING, "Stage right"),
                new SV_DATA_VAL(9, eSvValueTypes.SV_DT_UINT8, (byte)1) });
            IQFRAME frame = new IQFRAME(new IQNetHeader(eIQMessageType.MultiSvSet, _messaging.MyAddress,
                new IQNetAddress(Address, 0, ObjectAddress), 0), payload);

            // Goes through bytes, as a frame received from the network would.
            _messaging.Receive(IQFRAME.FromByteArray(frame.ToByteArray()));

            Assert.AreEqual(-3f, _obj.StateVariables[1].Value);
            Assert.AreEqual("Stage right", _obj.StateVariables[2].Value);
            Assert.AreEqual(eSvChangeType.PersistentRead, seen);
            // Nothing was sent: values read from the device are not echoed back to it.
            Assert.AreEqual(0, _messaging.Sent.Count);
        }

        // Attribute messages carry strings, blobs and bytes both ways, and attribute values a
        // device reports reach its node manager.
        [Test]
        public void AttributesGoBothWaysAndReachTheNode()
        {
            // ATTRIB_DATA is a value type, since the array elements are filled in place without
            // new.
            ATTRIB_DATA[] attributes = new ATTRIB_DATA[3];
            attributes[0].ID = (ushort)eSvAttributes.DeviceName;
            attributes[0].Type = eSvValueTypes.SV_DT_STRING;
            attributes[0].Val = "Rack 1\\Amp";
            attributes[1].ID = (ushort)eSvAttributes.AdminPassword;
            attributes[1].Type = eSvValueTypes.SvTypeBlob;
            attributes[1].Val = new byte[] { 1, 2, 3 };
            attributes[2].ID = (ushort)eSvAttributes.SSDP_Addressing_Mode;
            attributes[2].Type = eSvValueTypes.SET_TYPE_BYTE;
            attributes[2].Val = (byte)eSvAddressingMode.SA_ADDR_SEQUENTIAL;

            _messaging.SendSetAttributes(attributes, _node.IQAddress, _messaging.MyAddress, 0);
            ATTRIB_DATA[] sent = IQMessaging.DecodeAttributes(_messaging.Sent[0].Payload);
            Assert.AreEqual(eIQMessageType.SetAttributes, _messaging.Sent[0].Header.MessageType);
            Assert.AreEqual("Rack 1\\Amp", sent[0].Val);
            CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, (byte[])sent[1].Val);
            // The addressing mode goes out as its byte value, 2 here.
            Assert.AreEqual((byte)2, sent[2].Val);

            // The captured payload is reused as a reply from the node, so the node manager should
            // take the device name it carries.
            IQFRAME reply = new IQFRAME(new IQNetHeader(eIQMessageType.GetAttributesReply, _messaging.MyAddress,
                _node.IQAddress, 0), _messaging.Sent[0].Payload);
            _messaging.Receive(reply);
            Assert.AreEqual("Rack 1\\Amp", _node.NodeManager.GetAttribute((ushort)eSvAttributes.DeviceName));
        }
    }
}
