namespace GalveVio
{
    /// <summary>
    /// One preset slot of the preset manager: its state variables, number, name, the label that
    /// shows it and its colour. A value type, so the slots of an array need no creating.
    /// </summary>
    public struct PresetObjects
    {
        public ushort presetNameID;
        public ushort presetDataID;
        public ushort presetNumber;
        public string presetName;
        public string presetLabelName;
        public byte presetColor;
    }
}
