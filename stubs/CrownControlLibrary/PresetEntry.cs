// Stand-in for CrownControlLibrary's preset entries: one value of a preset, as a preset blob or
// a preset file holds it, and a value kept to compare the settings with the last preset.
using System;
using TELTANEX.VALRIBEX.Storage;

namespace CrownControlLibrary
{
    /// <summary>
    /// One state variable value of a preset.
    /// </summary>
    public class PresetEntry
    {
        public int ObjAddress;
        public ushort SVID;
        public eSvValueTypes DataType;
        public object Value;
        /// <summary>
        /// The number of bytes the value takes in the blob.
        /// </summary>
        public ushort Length;
        /// <summary>
        /// The value's bytes as hex text.
        /// </summary>
        public string RawValue;
        public string ObjName;
        public string SVName;

        public override string ToString()
        {
            return String.Format("{0} ({1:X6}) {2} ({3}) = {4} [{5}]", ObjName, ObjAddress, SVName, SVID, Value, RawValue);
        }
    }

    /// <summary>
    /// The value a state variable had in the last recalled preset.
    /// </summary>
    public class CompareSV
    {
        public ushort ID;
        public object Value;

        public CompareSV(ushort id, object value)
        {
            ID = id;
            Value = value;
        }
    }
}
