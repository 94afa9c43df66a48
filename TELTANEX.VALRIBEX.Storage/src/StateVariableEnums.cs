using System;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Why a state variable's listeners are told about it. Value, SvValueChange, ValueChanged,
    /// SetValue, PersistentRead and the other value kinds say the value changed; IMin/IMax and
    /// the other min/max kinds say a range limit changed; AccessLevel and ReadOnlyChanged say
    /// whether it may be read or written changed; ControlLinked says the variable went away.
    /// </summary>
    public enum eSvChangeType
    {
        Value = 0,
        SvValueChange,
        ValueChanged,
        SetValue,
        PersistentRead,
        DataChange,
        Changed,
        UserInput,
        Local,
        Set,
        File,
        Reset,
        NEW,
        All,
        APP_VALUE_SET,
        APP_UPDATE,
        APP_FLAGMASK_CHANGED,
        AppNotification,
        ActiveChangeType,
        eSubtype,
        eStatusChange,
        scDescription,
        IMin,
        IMax,
        MINVAL,
        MAXVAL,
        DefaultMinChanged,
        DefaultMaxChanged,
        SV_CHANGE_VALUE_MIN_MAX,
        Relative,
        Absolute,
        AccessLevel,
        enAccessRights,
        ReadOnlyChanged,
        ControlLinked,
    }

    /// <summary>
    /// How a state variable's value is stored, and so which type Value holds.
    /// </summary>
    public enum eSvValueTypes : byte
    {
        /// <summary>No value.</summary>
        Null = 0,
        /// <summary>byte</summary>
        SV_DT_UINT8 = 1,
        /// <summary>byte; the same as SV_DT_UINT8</summary>
        SET_TYPE_BYTE = SV_DT_UINT8,
        /// <summary>ushort</summary>
        SV_DT_UINT16 = 2,
        /// <summary>int</summary>
        SV_DT_INT = 3,
        /// <summary>uint</summary>
        SV_DT_UNSIGNED = 4,
        /// <summary>float</summary>
        SV_DT_FLOAT = 5,
        /// <summary>string</summary>
        SV_DT_STRING = 6,
        /// <summary>byte[]</summary>
        SvTypeBlob = 7,
        /// <summary>bool</summary>
        VT_BOOL = 8,
        /// <summary>byte, the index of one of a fixed set of entries</summary>
        Enumeration = 9,
        /// <summary>uint, a set of bits</summary>
        Bitmap = 10,
        /// <summary>double</summary>
        PARAM = 11,
        /// <summary>float, a value whose control steps through set entries (the graphs' stand-in
        /// frequency and gain)</summary>
        eEnumerated = 12,
    }

    /// <summary>
    /// Engineering units a value is shown in. A variable's UnitsSet combines the units it can be
    /// shown in.
    /// </summary>
    [Flags]
    public enum eSvUnits
    {
        None = 0,
        DB = 0x0001,
        DBU = 0x0002,
        DBLAP_MODEL = 0x0004,
        HZ = 0x0008,
        TIME = 0x0010,
        VOLTAGE = 0x0020,
        CURRENT = 0x0040,
        Percent = 0x0080,
        /// <summary>The distance sound travels in a time (a delay shown as a distance).</summary>
        FEET = 0x0100,
        METERS = 0x0200,
    }

    /// <summary>
    /// Why an object's listeners are told about it (the type argument of ObjectChanged). 4 is
    /// an object that was deleted.
    /// </summary>
    public enum EventType : ulong
    {
        /// <summary>A control must be made for the object.</summary>
        CreateControl = 1,
        AddressChanged = 2,
        /// <summary>The object's node was taken out of the venue.</summary>
        Removed = 3,
        /// <summary>The node's data was loaded and its objects can be linked.</summary>
        LinkedDownload = 5,
        AddedNewObjects = 6,
    }

    /// <summary>
    /// How a control moves through a variable's values.
    /// </summary>
    public enum eSvControlLaw
    {
        eNonControls = 0,
        SV_Increment,
        SV_IncrementFirst,
        Enum,
    }

    /// <summary>
    /// Flag word of a state variable.
    /// </summary>
    [Flags]
    public enum SVFLAGS : ushort
    {
        None = 0,
        /// <summary>The variable may not be written, for example while its channel is bridged.</summary>
        READONLY = 0x0001,
        /// <summary>The value came from a recalled preset.</summary>
        PRESET_TYPE_SV = 0x0002,
    }

    /// <summary>
    /// Named flag values for callers that test a variable's Flags.
    /// </summary>
    public static class StateVariableFlags
    {
        /// <summary>The variable is shown as a segmented meter.</summary>
        public const SVFLAGS SegMeter = (SVFLAGS)0x0004;
    }
}
