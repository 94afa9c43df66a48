namespace TELTANEX.VALRIBEX.Storage.Presets
{
    /// <summary>
    /// A preset action of a device-state rule, kept as the three texts the rule editor fills in:
    /// Action (the kind, an ActionEvents name such as "Panel Preset"), Qualifier (the panel, device
    /// or venue preset it is about) and Event (the preset within it, such as "2 Preset 2").
    /// </summary>
    public class PresetInformation
    {
        private string _action;
        private string _event;
        private string _qualifier;

        public PresetInformation()
        {
        }

        public PresetInformation(PresetInformation rhs)
        {
            if (rhs != null)
            {
                _action = rhs._action;
                _event = rhs._event;
                _qualifier = rhs._qualifier;
            }
        }

        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        public string Event
        {
            get { return _event; }
            set { _event = value; }
        }

        public string Qualifier
        {
            get { return _qualifier; }
            set { _qualifier = value; }
        }

        /// <summary>
        /// Equal when all three texts are equal (case-sensitive; null equals only null).
        /// </summary>
        public override bool Equals(object obj)
        {
            PresetInformation rhs = obj as PresetInformation;
            if (rhs == null)
            {
                return false;
            }
            return _action == rhs._action && _event == rhs._event && _qualifier == rhs._qualifier;
        }

        public override int GetHashCode()
        {
            return (_action ?? "").GetHashCode() ^ ((_event ?? "").GetHashCode() << 1) ^ ((_qualifier ?? "").GetHashCode() << 2);
        }
    }
}
