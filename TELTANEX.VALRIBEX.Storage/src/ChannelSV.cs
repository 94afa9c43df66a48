namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// What a channel's state variable is for: the channel's level meter, its gain, delay or mute.
    /// </summary>
    public enum eChannelSvType
    {
        VIEW,
        GAIN,
        Delay,
        MUTE
    }

    /// <summary>
    /// How a channel state variable stands for the channel: LinkNotFake is the device's own
    /// state variable.
    /// </summary>
    public enum eLinkMode
    {
        LinkNotFake
    }

    /// <summary>
    /// A state variable that serves one channel of a device (ChannelTable.SetChannelSV).
    /// </summary>
    public class ChannelSV
    {
        private string _name;
        private StateVariable _sv;
        private eLinkMode _linkMode;

        public ChannelSV(string name, StateVariable sv, eLinkMode linkMode)
        {
            _name = name;
            _sv = sv;
            _linkMode = linkMode;
        }

        public string Name
        {
            get { return _name; }
        }

        public StateVariable Sv
        {
            get { return _sv; }
        }

        public eLinkMode LinkMode
        {
            get { return _linkMode; }
        }
    }
}
