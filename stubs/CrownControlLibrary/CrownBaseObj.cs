// Stand-in for CrownControlLibrary's object base: an object of a device model, addressed by
// panel, class and channel, that can open its panel and exchange its values with the device.
using System;
using System.Xml;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace CrownControlLibrary
{
    public class CrownBaseObj : Object
    {
        /// <summary>
        /// The state variable attribute that holds its flags.
        /// </summary>
        public const ushort SV_FLAGS_ATTRIBUTE = 1;

        public CrownBaseObj(ushort classID, uint address, object parent)
            : base(classID, address, parent)
        {
        }

        /// <summary>
        /// Takes over an object read elsewhere: its name, state variables and child objects.
        /// </summary>
        public CrownBaseObj(Object o)
            : base(o.ClassID, o.Address, o.Parent)
        {
            Name = o.Name;
            foreach (StateVariable sv in o.StateVariables)
            {
                StateVariables.Add(sv);
            }
            foreach (Object child in o.Objects)
            {
                Objects.Add(child);
            }
        }

        /// <summary>
        /// The channel the object belongs to (the low byte of its address); 0 for a node-wide
        /// object.
        /// </summary>
        public byte Channel
        {
            get
            {
                byte panel, objectClass, channel;
                CrownUtils.SplitObjectAddress(Address, out panel, out objectClass, out channel);
                return channel;
            }
        }

        /// <summary>
        /// Asks the online device for the flags of each of the object's state variables; the
        /// answers come back through ReceiveSVAttributes.
        /// </summary>
        public void SendGetSVAttributes()
        {
            Node node = Node;
            if (node == null || !node.Online || node.Messaging == null)
            {
                return;
            }
            foreach (StateVariable sv in StateVariables)
            {
                node.Messaging.SendGetSVAttributes(sv.ID, new ATTRIB_DATA[] { FlagsAttribute(0) }, IQAddress);
            }
        }

        /// <summary>
        /// Gives the online device the flags of each of the object's state variables, unless the
        /// node keeps its flags to itself (CrownBaseNode.SendFlagsToDevice).
        /// </summary>
        public void SendSetSVAttributes()
        {
            Node node = Node;
            CrownBaseNode crownNode = node as CrownBaseNode;
            if (node == null || !node.Online || node.Messaging == null || (crownNode != null && !crownNode.SendFlagsToDevice))
            {
                return;
            }
            foreach (StateVariable sv in StateVariables)
            {
                node.Messaging.SendSetSVAttributes(sv.ID, new ATTRIB_DATA[] { FlagsAttribute((ushort)sv.Flags) }, IQAddress);
            }
        }

        /// <summary>
        /// Takes a state variable's flags the device reported and tells its listeners.
        /// </summary>
        public override void ReceiveSVAttributes(ushort svID, ATTRIB_DATA[] attributes)
        {
            StateVariable sv = StateVariables[svID];
            if (sv == null)
            {
                return;
            }
            foreach (ATTRIB_DATA a in attributes)
            {
                if (a.ID == SV_FLAGS_ATTRIBUTE && a.Val != null)
                {
                    sv.Flags = (SVFLAGS)Convert.ToUInt16(a.Val);
                    sv.FireChangeNotification(this, eSvChangeType.APP_FLAGMASK_CHANGED);
                }
            }
        }

        private static ATTRIB_DATA FlagsAttribute(ushort flags)
        {
            ATTRIB_DATA a = new ATTRIB_DATA();
            a.ID = SV_FLAGS_ATTRIBUTE;
            a.Type = eSvValueTypes.SV_DT_UINT16;
            a.Val = flags;
            return a;
        }

        /// <summary>
        /// Reads saved values; a reader that was not read yet (a document of its own, like a
        /// product's factory presets) is first moved to its top element.
        /// </summary>
        public override void FromXml(XmlTextReader r)
        {
            if (r.ReadState == ReadState.Initial)
            {
                r.MoveToContent();
            }
            base.FromXml(r);
        }
    }
}
