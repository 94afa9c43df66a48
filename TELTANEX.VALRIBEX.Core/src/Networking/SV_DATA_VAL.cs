using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// One parameter value in a MultiSvSet message: the state variable's ID, the type of the
    /// value and the value (boxed, of the type Type names).
    /// </summary>
    public struct SV_DATA_VAL
    {
        public ushort ID;
        public eSvValueTypes Type;
        public object Val;

        public SV_DATA_VAL(ushort id, eSvValueTypes type, object val)
        {
            ID = id;
            Type = type;
            Val = val;
        }
    }

    /// <summary>
    /// One subscription in a MultiSvSubscribe message: the device sends the value of its state
    /// variable SubscribeeID, as SubscriberID, to SubscriberAddr whenever it changes, at most
    /// once every Rate milliseconds.
    /// </summary>
    public class SUBSCRIBE_DATA
    {
        public IQNetAddress SubscriberAddr;
        public ushort SubscriberID;
        public ushort SubscribeeID;
        public ushort Rate;
    }
}
