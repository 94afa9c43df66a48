namespace TELTANEX.VALRIBEX.Storage.Presets
{
    /// <summary>
    /// Names one panel preset by the panel's name and the preset's number, for example to store a
    /// reference to it in a device.
    /// </summary>
    public class PresetDescriptor
    {
        private string _panelName;
        private int _presetNumber;

        public PresetDescriptor(string panelName, int presetNumber)
        {
            _panelName = panelName;
            _presetNumber = presetNumber;
        }

        public string PanelName
        {
            get { return _panelName; }
        }

        public int PresetNumber
        {
            get { return _presetNumber; }
        }
    }
}
