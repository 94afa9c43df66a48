using System.Xml;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Recalls a venue preset (a preset recall on every device of the venue preset at once).
    /// </summary>
    public class RecallVenuePresetFunction : SystemFunction
    {
        public RecallVenuePresetFunction(ushort venuePresetNumber)
        {
            _type = SystemFunctionType.RecallVenuePreset;
            _presetNumber = venuePresetNumber;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new RecallVenuePresetFunction(_presetNumber);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        public override bool HasPresetNumber
        {
            get { return true; }
        }

        public override void Execute()
        {
            Storage.Presets.VenuePresetRecall.RecallVenuePreset(_presetNumber);
        }

        /// <summary>
        /// For example "Recall Venue Preset -> 4".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + SEPARATOR_STR + _presetNumber;
        }

        protected override void WriteXmlAttributes(XmlTextWriter w)
        {
            base.WriteXmlAttributes(w);
            w.WriteAttributeString(PRESET_NUMBER_TAG, _presetNumber.ToString());
        }
    }
}
