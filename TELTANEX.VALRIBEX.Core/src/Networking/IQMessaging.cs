using System.Collections;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// The channel the device models and dialogs use to talk to the devices. Each Send* builds
    /// one message (see eIQMessageType for the kinds and the payload classes for their layout)
    /// and hands it to the network (Router); without a network nothing is sent.
    /// Messages from the devices come in on the network's receiving thread (Receive):
    /// parameter values are queued and put into their state variables on the UI thread by
    /// ProcessSVsIntoStorage; attribute values, venue tables and parameter attributes go to
    /// their node or object on the UI thread; the rest is passed to the Receive* listeners.
    /// </summary>
    public class IQMessaging
    {
        /// <summary>
        /// The node address this program uses when it has none of its own.
        /// </summary>
        public const ushort DEFAULT_NODE = 0xFFFE;

        public delegate void ReceiveCableDiagInfoHandler(IQNetHeader Header, cableDiag_data[] diag, GUID_BLOCK_TYPE guid);
        public delegate void ReceiveGetNetworkInfoHandler(GUID_BLOCK_TYPE Guid, ArrayList NetworkInfoData, IQNetAddress Dest, IQNetAddress Src, ushort Flags);
        public delegate void ReceiveDiscoInfoHandler(IQFRAME frame, M_IQINFO_DISCO info);
        public delegate void ReceiveAttributesHandler(IQNetHeader header, ATTRIB_DATA[] attributes);

        private static IQMessaging _globalMessaging;

        private Router _network;
        private ushort _myNode = DEFAULT_NODE;
        private readonly Queue<KeyValuePair<StateVariable, object>> _received = new Queue<KeyValuePair<StateVariable, object>>();
        private bool _processingPosted;

        /// <summary>
        /// Every message that comes in, before it is handled.
        /// </summary>
        public event FrameReceivedHandler ReceiveFrame;
        /// <summary>
        /// A device's answer to SendCableDiagRequest.
        /// </summary>
        public event ReceiveCableDiagInfoHandler ReceiveCableDiagInfo;
        /// <summary>
        /// A device's answer to SendGetNetworkInfoRequest: its interfaces as NetworkInfoInterfaceData.
        /// </summary>
        public event ReceiveGetNetworkInfoHandler ReceiveGetNetworkInfo;
        /// <summary>
        /// A device telling who it is.
        /// </summary>
        public event ReceiveDiscoInfoHandler ReceiveDiscoInfo;
        /// <summary>
        /// Attribute values from a device (after its node got them).
        /// </summary>
        public event ReceiveAttributesHandler ReceiveAttributes;

        /// <summary>
        /// A channel with no network: sends go nowhere.
        /// </summary>
        public IQMessaging()
        {
        }

        /// <summary>
        /// A channel over a network; what the network receives is handled here.
        /// </summary>
        public IQMessaging(Router network)
        {
            Network = network;
        }

        /// <summary>
        /// The program's messaging channel, or null while the program runs without a network.
        /// </summary>
        public static IQMessaging GlobalMessaging
        {
            get { return _globalMessaging; }
            set { _globalMessaging = value; }
        }

        /// <summary>
        /// The network sent over and received from; null while there is none (sends go nowhere).
        /// </summary>
        public Router Network
        {
            get { return _network; }
            set
            {
                if (_network != null)
                {
                    _network.FrameReceived -= new FrameReceivedHandler(Receive);
                }
                _network = value;
                if (value != null)
                {
                    value.FrameReceived += new FrameReceivedHandler(Receive);
                }
            }
        }

        /// <summary>
        /// This program's node address, the source of its messages.
        /// </summary>
        public ushort MyNode
        {
            get { return _myNode; }
            set { _myNode = value; }
        }

        /// <summary>
        /// This program's address (its node, object 0); a new copy each time.
        /// </summary>
        public IQNetAddress MyAddress
        {
            get { return new IQNetAddress(_myNode); }
        }

        #region Sending

        /// <summary>
        /// Hands a message to the network.
        /// </summary>
        protected virtual void Send(IQFRAME frame)
        {
            Router network = _network;
            if (network != null)
            {
                network.Send(frame);
            }
        }

        private void Send(eIQMessageType type, IQNetAddress dest, IQNetAddress src, ushort flags, byte[] payload)
        {
            Send(new IQFRAME(new IQNetHeader(type, dest, src, flags), payload));
        }

        private void Send(eIQMessageType type, IQNetAddress dest, byte[] payload)
        {
            Send(type, dest, MyAddress, 0, payload);
        }

        /// <summary>
        /// Asks every device (dest node 0xFFFF) or one device to tell who it is.
        /// </summary>
        public void SendDiscover(IQNetAddress dest)
        {
            Send(eIQMessageType.Discover, dest, null);
        }

        /// <summary>
        /// Asks a device for the values of attributes; the device answers with their values.
        /// Nothing is sent when no attribute is given.
        /// </summary>
        /// <param name="attributes">The attributes asked for (ID and value type)</param>
        /// <param name="dest">The device (node address) asked</param>
        public void SendGetAttributesInfo(ATTRIB_DATA[] attributes, IQNetAddress dest)
        {
            if (attributes == null || attributes.Length == 0 || dest == null)
            {
                return;
            }
            Send(eIQMessageType.GetAttributes, dest, new M_IQINFO_GETATTRIBUTES(attributes).ToByteArray());
        }

        /// <summary>
        /// Asks a device for all its attributes.
        /// </summary>
        public void SendGetAllAttributes(IQNetAddress dest)
        {
            Send(eIQMessageType.GetAttributes, dest, new M_IQINFO_GETATTRIBUTES().ToByteArray());
        }

        /// <summary>
        /// Asks a device for its software version (attribute eSvAttributes.SoftwareVersion).
        /// </summary>
        public void SendGetSoftwareVersion(IQNetAddress dest)
        {
            ATTRIB_DATA[] attributes = new ATTRIB_DATA[1];
            attributes[0].ID = (ushort)eSvAttributes.SoftwareVersion;
            attributes[0].Type = eSvValueTypes.SV_DT_STRING;
            SendGetAttributesInfo(attributes, dest);
        }

        /// <summary>
        /// Sets attribute values on a device (0xFFFF: on every device).
        /// </summary>
        public void SendSetAttributes(ATTRIB_DATA[] attributes, IQNetAddress dest, IQNetAddress src, ushort flags)
        {
            Send(eIQMessageType.SetAttributes, dest, src, flags, new M_IQINFO_GETATTRIBUTES(attributes).ToByteArray());
        }

        /// <summary>
        /// Sets parameter values of the object dest addresses.
        /// </summary>
        public void SendMultiSvSet(SV_DATA_VAL[] svs, IQNetAddress dest)
        {
            Send(eIQMessageType.MultiSvSet, dest, EncodeSvValues(svs));
        }

        /// <summary>
        /// Subscribes to parameters of the object dest addresses.
        /// </summary>
        public void SendMultiSvSubscribe(SUBSCRIBE_DATA[] subscriptions, IQNetAddress dest)
        {
            IQWriter w = new IQWriter();
            w.Write((ushort)subscriptions.Length);
            foreach (SUBSCRIBE_DATA s in subscriptions)
            {
                w.Write(s.SubscriberAddr);
                w.Write(s.SubscriberID);
                w.Write(s.SubscribeeID);
                w.Write(s.Rate);
            }
            Send(eIQMessageType.MultiSvSubscribe, dest, w.ToArray());
        }

        /// <summary>
        /// Ends a subscriber's subscriptions to parameters of the object dest addresses.
        /// </summary>
        /// <param name="svs">Pairs of subscriber's and device's parameter IDs</param>
        public void SendMultiSvUnSubscribe(IQNetAddress subscriber, ushort[] svs, IQNetAddress dest)
        {
            IQWriter w = new IQWriter();
            w.Write(subscriber);
            w.Write((ushort)svs.Length);
            foreach (ushort id in svs)
            {
                w.Write(id);
            }
            Send(eIQMessageType.MultiSvUnsubscribe, dest, w.ToArray());
        }

        /// <summary>
        /// Subscribes a subscriber to every parameter of a device (or ends that with unsubscribe);
        /// the device answers with the current values.
        /// </summary>
        /// <param name="type">What is subscribed: 5 includes the parameters' attributes</param>
        /// <param name="rate">Milliseconds between updates; 0 for the device's own rate</param>
        public void SendSvSubscribeAll(IQNetAddress subscriber, byte type, ushort rate, bool unsubscribe,
                                       IQNetAddress dest, IQNetAddress src, ushort flags)
        {
            IQWriter w = new IQWriter();
            w.Write(subscriber);
            w.Write(type);
            w.Write(rate);
            w.Write(unsubscribe);
            Send(eIQMessageType.SvSubscribeAll, dest, src, flags, w.ToArray());
        }

        /// <summary>
        /// Asks for attributes of one parameter of the object dest addresses.
        /// </summary>
        public void SendGetSVAttributes(ushort svID, ATTRIB_DATA[] attributes, IQNetAddress dest)
        {
            Send(eIQMessageType.GetSVAttributes, dest, EncodeSvAttributes(svID, attributes));
        }

        /// <summary>
        /// Sets attributes of one parameter of the object dest addresses.
        /// </summary>
        public void SendSetSVAttributes(ushort svID, ATTRIB_DATA[] attributes, IQNetAddress dest)
        {
            Send(eIQMessageType.SetSVAttributes, dest, EncodeSvAttributes(svID, attributes));
        }

        /// <summary>
        /// Gives the device with a GUID a new node address (0: the device picks one) and the
        /// settings of one of its interfaces.
        /// </summary>
        public void SendSetAddress(byte[] guid, ushort newAddress, NETWORK_ID networkID, NetworkInfo netInfo,
                                   IQNetAddress dest, IQNetAddress src, ushort flags)
        {
            IQWriter w = new IQWriter();
            w.WriteBytes(new GUID_BLOCK_TYPE(guid).Guid);
            w.Write(newAddress);
            w.Write((byte)networkID);
            (netInfo ?? new NetworkInfo((byte)networkID)).Write(w);
            Send(eIQMessageType.SetAddress, dest, src, flags, w.ToArray());
        }

        /// <summary>
        /// Restarts the device with a GUID.
        /// </summary>
        public void SendReset(IQNetAddress dest, IQNetAddress src, GUID_BLOCK_TYPE guid)
        {
            Send(eIQMessageType.Reset, dest, src, 0, (guid ?? new GUID_BLOCK_TYPE()).Guid);
        }

        /// <summary>
        /// Runs a recall on a device.
        /// </summary>
        public void SendRecall(byte action, ushort recallNumber, byte vdIndex, IQNetAddress dest)
        {
            IQWriter w = new IQWriter();
            w.Write(action);
            w.Write(recallNumber);
            w.Write(vdIndex);
            Send(eIQMessageType.Recall, dest, w.ToArray());
        }

        /// <summary>
        /// Asks a device for its venue table.
        /// </summary>
        public void SendGetVenuTable(IQNetAddress dest)
        {
            Send(eIQMessageType.GetVenueTable, dest, null);
        }

        /// <summary>
        /// Gives a device its venue table: the number of entries, then per entry its recall
        /// number, virtual device, action and the name of what is recalled.
        /// </summary>
        public void SendSetVenueTable(VenueActionTable table, IQNetAddress dest)
        {
            Send(eIQMessageType.SetVenueTable, dest, EncodeVenueTable(table));
        }

        public static byte[] EncodeVenueTable(VenueActionTable table)
        {
            IQWriter w = new IQWriter();
            w.Write((ushort)table.Count);
            foreach (Action a in table.Actions)
            {
                w.Write(a.RecallNumber);
                w.Write(a.VdIndex);
                w.Write((byte)a.LocalAction);
                w.Write(a.sLocalRecall);
            }
            return w.ToArray();
        }

        public static void DecodeVenueTable(byte[] data, VenueActionTable table)
        {
            IQReader r = new IQReader(data);
            table.Clear();
            for (int count = r.ReadUInt16(); count > 0; count--)
            {
                ushort recallNumber = r.ReadUInt16();
                byte vdIndex = r.ReadByte();
                eAction action = (eAction)r.ReadByte();
                table.Add(new Action(r.ReadString(), recallNumber, vdIndex, action));
            }
        }

        /// <summary>
        /// Asks the device with a GUID for the settings of its network interfaces.
        /// </summary>
        public void SendGetNetworkInfoRequest(GUID_BLOCK_TYPE guid, IQNetAddress dest, IQNetAddress src, ushort flags)
        {
            Send(eIQMessageType.GetNetworkInfo, dest, src, flags, guid.Guid);
        }

        /// <summary>
        /// Asks the device with a GUID to run the cable tests given by a bit mask (see
        /// cableDiag_data.tests) on each port listed.
        /// </summary>
        public void SendCableDiagRequest(IQNetAddress dest, IQNetAddress src, GUID_BLOCK_TYPE guid, byte[] ports, uint[] tests)
        {
            IQWriter w = new IQWriter();
            w.WriteBytes(guid.Guid);
            w.Write((byte)ports.Length);
            for (int i = 0; i < ports.Length; i++)
            {
                w.Write(ports[i]);
                w.Write(tests[i]);
            }
            Send(eIQMessageType.CableDiag, dest, src, 0, w.ToArray());
        }

        /// <summary>
        /// Turns a device's locate indication on or off.
        /// </summary>
        public void SendLocate(bool on, IQNetAddress dest)
        {
            IQWriter w = new IQWriter();
            w.Write(on);
            Send(eIQMessageType.Locate, dest, w.ToArray());
        }

        /// <summary>
        /// Subscribes to a device's event log entries of the categories given by a bit mask.
        /// </summary>
        public void SendSubscribeEventLog(ushort maxEntries, uint categories, IQNetAddress dest)
        {
            IQWriter w = new IQWriter();
            w.Write(maxEntries);
            w.Write(categories);
            Send(eIQMessageType.SubscribeEventLog, dest, w.ToArray());
        }

        /// <summary>
        /// Sends one block of a firmware image; the last block names the version the device
        /// then runs. The device answers with FlashWriteReply.
        /// </summary>
        public void SendFlashWrite(ushort blockIndex, ushort blockCount, string version, byte[] data, IQNetAddress dest)
        {
            IQWriter w = new IQWriter();
            w.Write(blockIndex);
            w.Write(blockCount);
            w.Write(version);
            w.WriteBlock(data);
            Send(eIQMessageType.FlashWrite, dest, w.ToArray());
        }

        /// <summary>
        /// Parameter values: their number, then each one's ID and typed value.
        /// </summary>
        public static byte[] EncodeSvValues(SV_DATA_VAL[] svs)
        {
            IQWriter w = new IQWriter();
            w.Write((ushort)svs.Length);
            foreach (SV_DATA_VAL s in svs)
            {
                w.Write(s.ID);
                w.WriteValue(s.Type, s.Val);
            }
            return w.ToArray();
        }

        public static SV_DATA_VAL[] DecodeSvValues(byte[] data)
        {
            IQReader r = new IQReader(data);
            SV_DATA_VAL[] svs = new SV_DATA_VAL[r.ReadUInt16()];
            for (int i = 0; i < svs.Length; i++)
            {
                svs[i].ID = r.ReadUInt16();
                svs[i].Val = r.ReadValue(out svs[i].Type);
            }
            return svs;
        }

        /// <summary>
        /// A parameter's ID followed by attributes as in M_IQINFO_GETATTRIBUTES.
        /// </summary>
        public static byte[] EncodeSvAttributes(ushort svID, ATTRIB_DATA[] attributes)
        {
            IQWriter w = new IQWriter();
            w.Write(svID);
            w.WriteBytes(new M_IQINFO_GETATTRIBUTES(attributes).ToByteArray());
            return w.ToArray();
        }

        public static ATTRIB_DATA[] DecodeSvAttributes(byte[] data, out ushort svID)
        {
            IQReader r = new IQReader(data);
            svID = r.ReadUInt16();
            return DecodeAttributes(r.ReadBytes(r.Remaining));
        }

        public static ATTRIB_DATA[] DecodeAttributes(byte[] data)
        {
            M_IQINFO_GETATTRIBUTES m = new M_IQINFO_GETATTRIBUTES();
            m.FromByteArray(data);
            m.Twiddle();
            return m.Attributes;
        }

        #endregion

        #region Receiving

        /// <summary>
        /// Handles one message from a device (called on the network's receiving thread).
        /// </summary>
        public void Receive(IQFRAME frame)
        {
            FrameReceivedHandler frameHandler = ReceiveFrame;
            if (frameHandler != null)
            {
                frameHandler(frame);
            }
            IQNetHeader header = frame.Header;
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(header.Src.node);
            switch (header.MessageType)
            {
                case eIQMessageType.MultiSvSet:
                    Object obj = FindObject(node, header.Src);
                    if (obj != null)
                    {
                        obj.ReceiveMultiSvSet(DecodeSvValues(frame.Payload));
                        PostProcessing();
                    }
                    break;
                case eIQMessageType.GetAttributesReply:
                    ATTRIB_DATA[] attributes = DecodeAttributes(frame.Payload);
                    RunOnUIThread(delegate
                    {
                        if (node != null && node.NodeManager != null)
                        {
                            node.NodeManager.ReceiveAttributes(attributes);
                        }
                        ReceiveAttributesHandler handler = ReceiveAttributes;
                        if (handler != null)
                        {
                            handler(header, attributes);
                        }
                    });
                    break;
                case eIQMessageType.SVAttributesReply:
                    Object svObj = FindObject(node, header.Src);
                    if (svObj != null)
                    {
                        ushort svID;
                        ATTRIB_DATA[] svAttributes = DecodeSvAttributes(frame.Payload, out svID);
                        RunOnUIThread(delegate { svObj.ReceiveSVAttributes(svID, svAttributes); });
                    }
                    break;
                case eIQMessageType.VenueTableReply:
                    if (node != null && node.NodeManager != null)
                    {
                        RunOnUIThread(delegate { DecodeVenueTable(frame.Payload, node.NodeManager.VenueTable); });
                    }
                    break;
                case eIQMessageType.NetworkInfoReply:
                    ReceiveGetNetworkInfoHandler netInfoHandler = ReceiveGetNetworkInfo;
                    if (netInfoHandler != null)
                    {
                        IQReader r = new IQReader(frame.Payload);
                        GUID_BLOCK_TYPE guid = new GUID_BLOCK_TYPE(r.ReadBytes(GUID_BLOCK_TYPE.SIZE));
                        ArrayList interfaces = new ArrayList();
                        for (int count = r.ReadByte(); count > 0; count--)
                        {
                            interfaces.Add(new NetworkInfoInterfaceData(NetworkInfo.Read(r)));
                        }
                        netInfoHandler(guid, interfaces, header.Dest, header.Src, header.Flags);
                    }
                    break;
                case eIQMessageType.CableDiagReply:
                    ReceiveCableDiagInfoHandler cableHandler = ReceiveCableDiagInfo;
                    if (cableHandler != null)
                    {
                        IQReader r = new IQReader(frame.Payload);
                        GUID_BLOCK_TYPE guid = new GUID_BLOCK_TYPE(r.ReadBytes(GUID_BLOCK_TYPE.SIZE));
                        cableDiag_data[] diag = new cableDiag_data[r.ReadByte()];
                        for (int i = 0; i < diag.Length; i++)
                        {
                            diag[i] = cableDiag_data.Read(r);
                        }
                        cableHandler(header, diag, guid);
                    }
                    break;
                case eIQMessageType.DiscoInfo:
                    ReceiveDiscoInfoHandler discoHandler = ReceiveDiscoInfo;
                    if (discoHandler != null)
                    {
                        M_IQINFO_DISCO info = new M_IQINFO_DISCO();
                        info.FromByteArray(frame.Payload);
                        discoHandler(frame, info);
                    }
                    break;
            }
        }

        /// <summary>
        /// The object a message came from: the virtual device itself for object address 0.
        /// </summary>
        private static Object FindObject(Node node, IQNetAddress address)
        {
            if (node == null)
            {
                return null;
            }
            if (address.Obj == 0)
            {
                return node.VirtualDevices[address.vd];
            }
            return node.FindObjectByAddress(address);
        }

        /// <summary>
        /// Runs work on the UI thread (NodeCollectionManager.Synchronizer) without waiting, or
        /// here when there is none.
        /// </summary>
        internal static void RunOnUIThread(VoidFunctionDelegate work)
        {
            if (NodeCollectionManager.Synchronizer != null)
            {
                NodeCollectionManager.Synchronizer.BeginInvoke(work, new object[0]);
            }
            else
            {
                work();
            }
        }

        /// <summary>
        /// Has ProcessSVsIntoStorage run once on the UI thread for the values queued so far.
        /// </summary>
        private void PostProcessing()
        {
            lock (_received)
            {
                if (_processingPosted)
                {
                    return;
                }
                _processingPosted = true;
            }
            RunOnUIThread(new VoidFunctionDelegate(ProcessSVsIntoStorage));
        }

        /// <summary>
        /// Queues a value received for a state variable.
        /// </summary>
        protected internal void QueueReceivedValue(StateVariable sv, object value)
        {
            lock (_received)
            {
                _received.Enqueue(new KeyValuePair<StateVariable, object>(sv, value));
            }
        }

        /// <summary>
        /// Puts the received values into their state variables and tells the listeners that the
        /// value was read from the device.
        /// </summary>
        public void ProcessSVsIntoStorage()
        {
            while (true)
            {
                KeyValuePair<StateVariable, object> item;
                lock (_received)
                {
                    if (_received.Count == 0)
                    {
                        _processingPosted = false;
                        return;
                    }
                    item = _received.Dequeue();
                }
                item.Key.Value = item.Value;
                item.Key.FireChangeNotification(this, eSvChangeType.PersistentRead);
            }
        }

        #endregion
    }
}
