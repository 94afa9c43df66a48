// Stand-in for CrownControlLibrary's object base: an object of a device model, addressed by
// panel, class and channel, that can open its panel and exchange its values with the device.
using System;
using System.Xml;
using TELTANEX.VALRIBEX.Storage;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace CrownControlLibrary
{
    public class CrownBaseObj : Object
    {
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
        /// Opens the object's panel. A plain object has none.
        /// </summary>
        public virtual FormProxy Edit(FormTypes formType)
        {
            return null;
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
