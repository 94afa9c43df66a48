namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Whether a device channel carries a signal into or out of the device.
    /// </summary>
    public enum eChannelType
    {
        Input = 0,
        Output = 1
    }

    /// <summary>
    /// One audio channel of a device: its name, its 1-based number among the channels of its type,
    /// and its type. Channels are compared by reference; copy one with
    /// new Channel(c.Name, c.Number, c.Type).
    /// </summary>
    public class Channel
    {
        private string _name;
        private int _number;
        private eChannelType _type;

        public Channel(string name, int number, eChannelType type)
        {
            _name = name;
            _number = number;
            _type = type;
        }

        public string Name
        {
            get { return _name; }
        }

        public int Number
        {
            get { return _number; }
        }

        public eChannelType Type
        {
            get { return _type; }
        }
    }
}
