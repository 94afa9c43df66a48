// Stand-in: one device (amplifier) of the device stand-in program. It keeps what it is told and
// answers the program's messages the way their callers expect; it drives no audio hardware.
using System;
using System.Collections.Generic;
using System.Net;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace DeviceStandIn
{
    /// <summary>
    /// One device: its identity and node attributes, the parameter values it was given (by
    /// object), the parameter attributes, its venue table, and who subscribed to what.
    /// Parameters it was never given a value for are meters: their subscribers get a level
    /// that varies with time, as often as they asked for.
    /// </summary>
    public class StandInDevice
    {
        private class Subscription
        {
            public IPEndPoint To;
            public IQNetAddress Subscriber;
            public IQNetAddress Object;
            public ushort SubscriberID;
            public ushort SubscribeeID;
            public ushort Rate;
            public DateTime LastSent;
        }

        private readonly StandInNetwork _network;
        private readonly GUID_BLOCK_TYPE _guid;
        private readonly ushort _classID;
        private ushort _address;
        private TCPIPNetworkInfo _netInfo;
        private bool _locateOn;
        private byte[] _venueTable = IQMessaging.EncodeVenueTable(new VenueActionTable());
        private readonly SortedDictionary<ushort, ATTRIB_DATA> _attributes = new SortedDictionary<ushort, ATTRIB_DATA>();
        private readonly Dictionary<string, SortedDictionary<ushort, SV_DATA_VAL>> _values = new Dictionary<string, SortedDictionary<ushort, SV_DATA_VAL>>();
        private readonly Dictionary<string, ATTRIB_DATA[]> _svAttributes = new Dictionary<string, ATTRIB_DATA[]>();
        private readonly List<Subscription> _subscriptions = new List<Subscription>();
        private readonly Dictionary<IPEndPoint, IQNetAddress> _subscribeAll = new Dictionary<IPEndPoint, IQNetAddress>();
        private readonly List<byte[]> _flashBlocks = new List<byte[]>();

        public StandInDevice(StandInNetwork network, ushort address, ushort classID, string className, string name, string softwareVersion)
        {
            _network = network;
            _address = address;
            _classID = classID;
            // The identity comes from a new random GUID on every run, so a device here gets a
            // different GUID, serial number and MAC each time the program starts, where a real
            // unit keeps fixed ones.
            _guid = new GUID_BLOCK_TYPE(System.Guid.NewGuid().ToByteArray());
            byte[] mac = new byte[6];
            // The MAC is built rather than read from hardware: the first byte, 0x02, marks it as
            // locally administered, and the other five bytes copy the GUID's first five bytes.
            mac[0] = 0x02;
            Array.Copy(_guid.Guid, 0, mac, 1, 5);
            _netInfo = new TCPIPNetworkInfo(mac, false, network.LocalAddress, IPAddress.Parse("255.0.0.0"), IPAddress.Any);
            SetAttribute(eSvAttributes.ClassName, eSvValueTypes.SV_DT_STRING, className);
            SetAttribute(eSvAttributes.DeviceName, eSvValueTypes.SV_DT_STRING, name);
            SetAttribute(eSvAttributes.SerialNumber, eSvValueTypes.SV_DT_STRING, BitConverter.ToString(_guid.Guid, 0, 4).Replace("-", ""));
            SetAttribute(eSvAttributes.SoftwareVersion, eSvValueTypes.SV_DT_STRING, softwareVersion);
            SetAttribute(eSvAttributes.AdminPassword, eSvValueTypes.SvTypeBlob, new byte[0]);
            SetAttribute(eSvAttributes.SSDP_Addressing_Mode, eSvValueTypes.SV_DT_UINT8, (byte)eSvAddressingMode.SA_ADDR_RANDOM);
        }

        public ushort Address
        {
            get { return _address; }
        }

        public GUID_BLOCK_TYPE Guid
        {
            get { return _guid; }
        }

        public bool LocateOn
        {
            get { return _locateOn; }
        }

        public object GetAttribute(eSvAttributes id)
        {
            lock (this)
            {
                ATTRIB_DATA a;
                return _attributes.TryGetValue((ushort)id, out a) ? a.Val : null;
            }
        }

        /// <summary>
        /// The value the device holds for a parameter of an object, or null.
        /// </summary>
        public object GetValue(IQNetAddress obj, ushort svID)
        {
            lock (this)
            {
                SortedDictionary<ushort, SV_DATA_VAL> values;
                SV_DATA_VAL v;
                return _values.TryGetValue(Key(obj), out values) && values.TryGetValue(svID, out v) ? v.Val : null;
            }
        }

        private void SetAttribute(eSvAttributes id, eSvValueTypes type, object val)
        {
            ATTRIB_DATA a = new ATTRIB_DATA();
            a.ID = (ushort)id;
            a.Type = type;
            a.Val = val;
            _attributes[a.ID] = a;
        }

        private static string Key(IQNetAddress address)
        {
            return address.vd + ":" + address.Obj;
        }

        private static IQNetAddress FromKey(ushort node, string key)
        {
            string[] parts = key.Split(':');
            return new IQNetAddress(node, byte.Parse(parts[0]), uint.Parse(parts[1]));
        }

        /// <summary>
        /// What the device says when asked who it is.
        /// </summary>
        public M_IQINFO_DISCO DiscoInfo()
        {
            M_IQINFO_DISCO info = new M_IQINFO_DISCO();
            info.NodeAddress = _address;
            info.Guid = _guid;
            info.ClassID = _classID;
            info.ClassName = (string)GetAttribute(eSvAttributes.ClassName);
            info.Name = (string)GetAttribute(eSvAttributes.DeviceName);
            info.SerialNumber = (string)GetAttribute(eSvAttributes.SerialNumber);
            info.SoftwareVersion = (string)GetAttribute(eSvAttributes.SoftwareVersion);
            info.AdminPassword = (byte[])GetAttribute(eSvAttributes.AdminPassword);
            info.NetInfo = _netInfo;
            return info;
        }

        private void Send(IPEndPoint to, eIQMessageType type, IQNetAddress dest, IQNetAddress src, byte[] payload)
        {
            _network.Send(to, new IQFRAME(new IQNetHeader(type, dest, src, 0), payload));
        }

        private void Announce(IPEndPoint to, IQNetAddress dest)
        {
            Send(to, eIQMessageType.DiscoInfo, dest, new IQNetAddress(_address), DiscoInfo().ToByteArray());
        }

        private bool IsMe(byte[] guid)
        {
            return _guid.Equals(new GUID_BLOCK_TYPE(guid));
        }

        /// <summary>
        /// Handles a message addressed to this device (or to every device) from a program at
        /// the endpoint from.
        /// </summary>
        public void Handle(IQFRAME frame, IPEndPoint from)
        {
            IQNetHeader h = frame.Header;
            IQNetAddress me = new IQNetAddress(_address, h.Dest.vd, h.Dest.Obj);
            IQReader r = new IQReader(frame.Payload);
            lock (this)
            {
                switch (h.MessageType)
                {
                    case eIQMessageType.Discover:
                        Announce(from, h.Src);
                        break;
                    case eIQMessageType.GetAttributes:
                        List<ATTRIB_DATA> asked = new List<ATTRIB_DATA>();
                        ATTRIB_DATA[] list = IQMessaging.DecodeAttributes(frame.Payload);
                        if (list.Length == 0)
                        {
                            asked.AddRange(_attributes.Values);
                        }
                        foreach (ATTRIB_DATA a in list)
                        {
                            ATTRIB_DATA held;
                            if (_attributes.TryGetValue(a.ID, out held))
                            {
                                asked.Add(held);
                            }
                        }
                        Send(from, eIQMessageType.GetAttributesReply, h.Src, me, new M_IQINFO_GETATTRIBUTES(asked.ToArray()).ToByteArray());
                        break;
                    case eIQMessageType.SetAttributes:
                        foreach (ATTRIB_DATA a in IQMessaging.DecodeAttributes(frame.Payload))
                        {
                            _attributes[a.ID] = a;
                        }
                        Announce(from, h.Src);
                        break;
                    case eIQMessageType.MultiSvSet:
                        SortedDictionary<ushort, SV_DATA_VAL> values = Values(me);
                        SV_DATA_VAL[] svs = IQMessaging.DecodeSvValues(frame.Payload);
                        foreach (SV_DATA_VAL v in svs)
                        {
                            values[v.ID] = v;
                        }
                        Notify(from, me, svs);
                        break;
                    case eIQMessageType.MultiSvSubscribe:
                        for (int count = r.ReadUInt16(); count > 0; count--)
                        {
                            Subscription s = new Subscription();
                            s.To = from;
                            s.Object = me;
                            s.Subscriber = r.ReadAddress();
                            s.SubscriberID = r.ReadUInt16();
                            s.SubscribeeID = r.ReadUInt16();
                            s.Rate = r.ReadUInt16();
                            _subscriptions.RemoveAll(delegate(Subscription o) { return SameSubscription(o, s); });
                            _subscriptions.Add(s);
                        }
                        break;
                    case eIQMessageType.MultiSvUnsubscribe:
                        IQNetAddress subscriber = r.ReadAddress();
                        for (int count = r.ReadUInt16() / 2; count > 0; count--)
                        {
                            Subscription s = new Subscription();
                            s.To = from;
                            s.Object = me;
                            s.Subscriber = subscriber;
                            s.SubscriberID = r.ReadUInt16();
                            s.SubscribeeID = r.ReadUInt16();
                            _subscriptions.RemoveAll(delegate(Subscription o) { return SameSubscription(o, s); });
                        }
                        break;
                    case eIQMessageType.SvSubscribeAll:
                        IQNetAddress all = r.ReadAddress();
                        byte type = r.ReadByte();
                        r.ReadUInt16();
                        if (r.ReadBool())
                        {
                            _subscribeAll.Remove(from);
                            break;
                        }
                        _subscribeAll[from] = all;
                        foreach (KeyValuePair<string, SortedDictionary<ushort, SV_DATA_VAL>> o in _values)
                        {
                            SV_DATA_VAL[] current = new SV_DATA_VAL[o.Value.Count];
                            o.Value.Values.CopyTo(current, 0);
                            Send(from, eIQMessageType.MultiSvSet, all, FromKey(_address, o.Key), IQMessaging.EncodeSvValues(current));
                        }
                        if (type == 5)
                        {
                            foreach (KeyValuePair<string, ATTRIB_DATA[]> a in _svAttributes)
                            {
                                string[] parts = a.Key.Split('#');
                                Send(from, eIQMessageType.SVAttributesReply, all, FromKey(_address, parts[0]),
                                    IQMessaging.EncodeSvAttributes(ushort.Parse(parts[1]), a.Value));
                            }
                        }
                        break;
                    case eIQMessageType.GetSVAttributes:
                    case eIQMessageType.SetSVAttributes:
                        ushort svID;
                        ATTRIB_DATA[] svAttributes = IQMessaging.DecodeSvAttributes(frame.Payload, out svID);
                        string svKey = Key(me) + "#" + svID;
                        if (h.MessageType == eIQMessageType.SetSVAttributes)
                        {
                            _svAttributes[svKey] = svAttributes;
                        }
                        else if (_svAttributes.TryGetValue(svKey, out svAttributes))
                        {
                            Send(from, eIQMessageType.SVAttributesReply, h.Src, me, IQMessaging.EncodeSvAttributes(svID, svAttributes));
                        }
                        break;
                    case eIQMessageType.SetAddress:
                        if (IsMe(r.ReadBytes(GUID_BLOCK_TYPE.SIZE)))
                        {
                            ushort newAddress = r.ReadUInt16();
                            r.ReadByte();
                            TCPIPNetworkInfo netInfo = NetworkInfo.Read(r) as TCPIPNetworkInfo;
                            if (netInfo != null)
                            {
                                _netInfo = netInfo;
                            }
                            _address = newAddress != 0 ? newAddress : _network.FreeAddress(this,
                                (eSvAddressingMode)Convert.ToByte(GetAttribute(eSvAttributes.SSDP_Addressing_Mode)));
                            Announce(from, h.Src);
                        }
                        break;
                    case eIQMessageType.Reset:
                        if (IsMe(r.ReadBytes(GUID_BLOCK_TYPE.SIZE)))
                        {
                            _subscriptions.Clear();
                            _subscribeAll.Clear();
                            _locateOn = false;
                            Send(from, eIQMessageType.Goodbye, h.Src, new IQNetAddress(_address), null);
                            Announce(from, h.Src);
                        }
                        break;
                    // Preset recall and event-log subscription are taken and dropped. Nothing
                    // changes and no reply goes out, where a real amplifier's recall would change
                    // its settings.
                    case eIQMessageType.Recall:
                    case eIQMessageType.SubscribeEventLog:
                        break;
                    case eIQMessageType.GetVenueTable:
                        Send(from, eIQMessageType.VenueTableReply, h.Src, me, _venueTable);
                        break;
                    case eIQMessageType.SetVenueTable:
                        _venueTable = frame.Payload;
                        break;
                    case eIQMessageType.GetNetworkInfo:
                        if (IsMe(r.ReadBytes(GUID_BLOCK_TYPE.SIZE)))
                        {
                            IQWriter w = new IQWriter();
                            w.WriteBytes(_guid.Guid);
                            w.Write((byte)1);
                            _netInfo.Write(w);
                            Send(from, eIQMessageType.NetworkInfoReply, h.Src, new IQNetAddress(_address), w.ToArray());
                        }
                        break;
                    case eIQMessageType.CableDiag:
                        if (IsMe(r.ReadBytes(GUID_BLOCK_TYPE.SIZE)))
                        {
                            Send(from, eIQMessageType.CableDiagReply, h.Src, new IQNetAddress(_address), CableDiag(r));
                        }
                        break;
                    // Locate only records the flag read from the message, and nothing on a device
                    // lights up. The flag can only be read back through LocateOn, and Reset clears
                    // it.
                    case eIQMessageType.Locate:
                        _locateOn = r.ReadBool();
                        break;
                    // Firmware blocks are only kept in memory and nothing is programmed. When the
                    // last block arrives, the only effect is that the software version attribute
                    // becomes the version sent.
                    case eIQMessageType.FlashWrite:
                        ushort block = r.ReadUInt16();
                        ushort blocks = r.ReadUInt16();
                        string version = r.ReadString();
                        if (block == 0)
                        {
                            _flashBlocks.Clear();
                        }
                        _flashBlocks.Add(r.ReadBlock());
                        if (block + 1 == blocks)
                        {
                            SetAttribute(eSvAttributes.SoftwareVersion, eSvValueTypes.SV_DT_STRING, version);
                        }
                        IQWriter reply = new IQWriter();
                        reply.Write(block);
                        reply.Write(_flashBlocks.Count == block + 1);
                        Send(from, eIQMessageType.FlashWriteReply, h.Src, new IQNetAddress(_address), reply.ToArray());
                        break;
                }
            }
            Console.WriteLine("{0} {1} {2} from {3}", _address, h.MessageType, h.Dest, from);
        }

        private static bool SameSubscription(Subscription a, Subscription b)
        {
            return a.To.Equals(b.To) && a.Object.Equals(b.Object) && a.SubscriberID == b.SubscriberID && a.SubscribeeID == b.SubscribeeID;
        }

        private SortedDictionary<ushort, SV_DATA_VAL> Values(IQNetAddress obj)
        {
            SortedDictionary<ushort, SV_DATA_VAL> values;
            if (!_values.TryGetValue(Key(obj), out values))
            {
                values = new SortedDictionary<ushort, SV_DATA_VAL>();
                _values.Add(Key(obj), values);
            }
            return values;
        }

        /// <summary>
        /// Sends new values to everyone subscribed to them but the one who set them.
        /// </summary>
        private void Notify(IPEndPoint setter, IQNetAddress obj, SV_DATA_VAL[] svs)
        {
            foreach (KeyValuePair<IPEndPoint, IQNetAddress> s in _subscribeAll)
            {
                if (!s.Key.Equals(setter))
                {
                    Send(s.Key, eIQMessageType.MultiSvSet, s.Value, obj, IQMessaging.EncodeSvValues(svs));
                }
            }
            foreach (Subscription s in _subscriptions)
            {
                foreach (SV_DATA_VAL v in svs)
                {
                    if (!s.To.Equals(setter) && s.Object.Equals(obj) && s.SubscribeeID == v.ID)
                    {
                        Send(s.To, eIQMessageType.MultiSvSet, s.Subscriber, obj,
                            IQMessaging.EncodeSvValues(new SV_DATA_VAL[] { new SV_DATA_VAL(s.SubscriberID, v.Type, v.Val) }));
                    }
                }
            }
        }

        /// <summary>
        /// Sends the meter subscribers whose time has come a value that follows a slow wave, a
        /// different one per parameter: a level between -60 and +3 dB (over 0 the signal clips),
        /// or, for parameter 4 (an amplifier channel's temperature), between 20 and 100 degrees.
        /// </summary>
        public void SendMeters(DateTime now)
        {
            lock (this)
            {
                foreach (Subscription s in _subscriptions)
                {
                    SortedDictionary<ushort, SV_DATA_VAL> values;
                    bool isMeter = !_values.TryGetValue(Key(s.Object), out values) || !values.ContainsKey(s.SubscribeeID);
                    if (isMeter && (now - s.LastSent).TotalMilliseconds >= Math.Max((int)s.Rate, 1))
                    {
                        s.LastSent = now;
                        double phase = now.TimeOfDay.TotalSeconds * Math.PI * 2 / 3 + s.SubscribeeID;
                        float level = (float)(s.SubscribeeID == 4 ? 60 + 40 * Math.Sin(phase) : -28.5 + 31.5 * Math.Sin(phase));
                        Send(s.To, eIQMessageType.MultiSvSet, s.Subscriber, new IQNetAddress(_address, s.Object.vd, s.Object.Obj),
                            IQMessaging.EncodeSvValues(new SV_DATA_VAL[] { new SV_DATA_VAL(s.SubscriberID, eSvValueTypes.SV_DT_FLOAT, level) }));
                    }
                }
            }
        }

        /// <summary>
        /// Answers a cable test request: every pair of every port asked for is sound, its length
        /// growing with the port number, with pairs in order A to D and correct polarity.
        /// </summary>
        private byte[] CableDiag(IQReader r)
        {
            IQWriter w = new IQWriter();
            w.WriteBytes(_guid.Guid);
            int count = r.ReadByte();
            w.Write((byte)count);
            for (int i = 0; i < count; i++)
            {
                cableDiag_data d = new cableDiag_data();
                d.port = r.ReadByte();
                d.tests = new System.Collections.BitArray(new int[] { (int)r.ReadUInt32() });
                d.revision = 1;
                d.status = new byte[cableDiag_data.PAIRS];
                d.crosstalk = new ushort[cableDiag_data.PAIRS];
                d.length.len = new ushort[cableDiag_data.PAIRS];
                d.skew.len = new ushort[cableDiag_data.PAIRS];
                d.swap = new byte[] { 10, 11, 12, 13 };
                d.polarity = new byte[cableDiag_data.PAIRS];
                d.unsup_tests = new bool[cableDiag_data.UNSUPPORTED_TESTS];
                for (int pair = 0; pair < cableDiag_data.PAIRS; pair++)
                {
                    d.length.len[pair] = (ushort)(200 * (d.port + 1));
                }
                d.Write(w);
            }
            return w.ToArray();
        }
    }
}
