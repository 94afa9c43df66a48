namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The role a state variable plays for a channel: its level view, delay, gain or mute.
    /// </summary>
    public enum eChannelSvType
    {
        VIEW = 0,
        Delay,
        GAIN,
        MUTE,
    }

    /// <summary>
    /// How a channel's state variable follows the channels it is grouped with: LinkNotFake links
    /// the real variable.
    /// </summary>
    public enum eLinkMode
    {
        LinkNotFake = 0,
    }

    /// <summary>
    /// A state variable of a channel (see Channel and ChannelTable.SetChannelSV), with the name
    /// it is shown under.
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
