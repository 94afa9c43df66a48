// Stand-in for CrownControlLibrary's state variable base: a state variable read from a product
// definition (its range, default, unit and flags given as text), with the device's flags, unit
// texts built from its enumeration, attach and detach notices for device subscriptions, and the
// notices the application raises.
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;

namespace CrownControlLibrary
{
    /// <summary>
    /// Told when a listener comes to or leaves a state variable; count is the number of listeners
    /// after the change.
    /// </summary>
    public delegate void SvAttachHandler(object sender, StateVariable sv, int count);

    public class CrownBaseSV : StateVariable
    {
        /// <summary>
        /// The flag bit of a product definition that marks a value the device measures (a meter).
        /// </summary>
        public const SVFLAGS SENSOR = (SVFLAGS)0x0008;

        /// <summary>
        /// Filled by derived classes the first time their usable filters are asked for.
        /// </summary>
        protected FilterType[] usableFilters;

        private bool _includeInPreset;
        private bool _devParam;
        private bool _momentary;
        private bool _readOnly;
        private bool _serializable = true;
        private bool _isDeveloperOnly;
        private bool _crowndBType;
        private bool _dradetiaParam;
        private bool _clairParam;
        private double _stepSize;
        private double _zerodBfs;
        private ArrayList _enumValues;
        private int _listeners;
        private SvChangeHandler _svChanged;
        private SvAttachHandler _svAttached;

        // Unit settings of the class, kept by SaveClassUnitValues.
        private eSvUnits _classUnitType;
        private eSvUnits _classUnitsSet;
        private string[] _classUnitStrings;
        private double _classMin;
        private double _classMax;

        /// <summary>
        /// Raised when a listener comes. A handler added while listeners are already there is
        /// called at once with their count.
        /// </summary>
        public event SvAttachHandler SvAttached
        {
            add
            {
                _svAttached += value;
                if (_listeners > 0 && value != null)
                {
                    value(this, this, _listeners);
                }
            }
            remove { _svAttached -= value; }
        }

        public event SvAttachHandler SvDetached;

        public CrownBaseSV(ushort classID, ISVParent parent)
            : base(classID, parent)
        {
        }

        /// <summary>
        /// Copies everything but the listeners.
        /// </summary>
        public CrownBaseSV(StateVariable sv)
            : base(sv)
        {
            CrownBaseSV csv = sv as CrownBaseSV;
            if (csv != null)
            {
                _includeInPreset = csv._includeInPreset;
                _devParam = csv._devParam;
                _momentary = csv._momentary;
                _readOnly = csv._readOnly;
                _serializable = csv._serializable;
                _isDeveloperOnly = csv._isDeveloperOnly;
                _crowndBType = csv._crowndBType;
                _dradetiaParam = csv._dradetiaParam;
                _clairParam = csv._clairParam;
                _stepSize = csv._stepSize;
                _zerodBfs = csv._zerodBfs;
                _enumValues = csv._enumValues == null ? null : new ArrayList(csv._enumValues);
                _classUnitType = csv._classUnitType;
                _classUnitsSet = csv._classUnitsSet;
                _classUnitStrings = csv._classUnitStrings;
                _classMin = csv._classMin;
                _classMax = csv._classMax;
            }
        }

        #region Listeners

        /// <summary>
        /// A listener that comes or goes raises SvAttached or SvDetached with the new count.
        /// </summary>
        public override event SvChangeHandler SvChanged
        {
            add
            {
                base.SvChanged += value;
                _svChanged += value;
                _listeners++;
                SvAttachHandler handler = _svAttached;
                if (handler != null)
                {
                    handler(this, this, _listeners);
                }
            }
            remove
            {
                // A handler that was never added changes nothing.
                int before = _svChanged == null ? 0 : _svChanged.GetInvocationList().Length;
                _svChanged -= value;
                int after = _svChanged == null ? 0 : _svChanged.GetInvocationList().Length;
                if (before == after)
                {
                    return;
                }
                base.SvChanged -= value;
                _listeners--;
                SvAttachHandler handler = SvDetached;
                if (handler != null)
                {
                    handler(this, this, _listeners);
                }
            }
        }

        /// <summary>
        /// The number of listeners of SvChanged.
        /// </summary>
        public int ListenerCount
        {
            get { return _listeners; }
        }

        #endregion

        #region Product definition

        public byte SVDataType
        {
            get { return (byte)DataType; }
            set { DataType = (eSvValueTypes)value; }
        }

        public string MinString
        {
            set { Min = ParseNumber(value); }
        }

        public string MaxString
        {
            set { Max = ParseNumber(value); }
        }

        /// <summary>
        /// The default as text: a number, or the text itself for a string variable.
        /// </summary>
        public string DefaultValString
        {
            set
            {
                if (DataType == eSvValueTypes.SV_DT_STRING)
                {
                    DefaultValue = value;
                }
                else if (!String.IsNullOrEmpty(value))
                {
                    DefaultValue = ParseNumber(value);
                }
            }
        }

        public double StepSize
        {
            get { return _stepSize; }
            set { _stepSize = value; }
        }

        public string StepSizeString
        {
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _stepSize = ParseNumber(value);
                }
            }
        }

        /// <summary>
        /// The value that stands for 0 dB full scale.
        /// </summary>
        public double ZerodBfs
        {
            get { return _zerodBfs; }
            set { _zerodBfs = value; }
        }

        public string ZerodBfsString
        {
            set { _zerodBfs = ParseNumber(value); }
        }

        /// <summary>
        /// The unit by its name (for example "HZ"); an unknown name leaves the unit as it is.
        /// </summary>
        public string UnitTypeString
        {
            set
            {
                try
                {
                    UnitType = (eSvUnits)Enum.Parse(typeof(eSvUnits), value, true);
                }
                catch (ArgumentException)
                {
                }
            }
        }

        /// <summary>
        /// Whether the value is part of a preset.
        /// </summary>
        public bool IncludeInPreset
        {
            get { return _includeInPreset; }
            set { _includeInPreset = value; }
        }

        /// <summary>
        /// A parameter only the device's developers set.
        /// </summary>
        public bool DevParam
        {
            get { return _devParam; }
            set { _devParam = value; }
        }

        /// <summary>
        /// A value that only acts when set (a button press) and is never stored.
        /// </summary>
        public bool Momentary
        {
            get { return _momentary; }
            set { _momentary = value; }
        }

        /// <summary>
        /// A value the application may not change.
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                DeveloperIsWritable = !value;
            }
        }

        /// <summary>
        /// A value shown and sent only for developers.
        /// </summary>
        public bool IsDeveloperOnly
        {
            get { return _isDeveloperOnly; }
            set { _isDeveloperOnly = value; }
        }

        /// <summary>
        /// Whether the value is saved with the venue.
        /// </summary>
        public bool SVSerializable
        {
            get { return _serializable; }
            set { _serializable = value; }
        }

        public bool CrowndBType
        {
            get { return _crowndBType; }
            set { _crowndBType = value; }
        }

        public bool DRADETIAParam
        {
            get { return _dradetiaParam; }
            set { _dradetiaParam = value; }
        }

        public bool ClairParam
        {
            get { return _clairParam; }
            set { _clairParam = value; }
        }

        /// <summary>
        /// The entries of an enumerated variable as read from the product definition, until
        /// CreateUnitStrings has made unit texts of them.
        /// </summary>
        public ArrayList EnumValues
        {
            get { return _enumValues; }
            set { _enumValues = value; }
        }

        /// <summary>
        /// Finishes a variable after its definition was read (and again after its saved value was
        /// read): a sensor is known by its flag, enumeration entries become unit texts, and a
        /// variable without a value takes its default (a blob an empty one, its class header
        /// zero).
        /// </summary>
        public void LastCheck()
        {
            IsSensor = (Flags & SENSOR) != 0;
            if (_enumValues != null && _enumValues.Count > 0)
            {
                CreateUnitStrings();
            }
            if (Value == null)
            {
                if (DataType == eSvValueTypes.SvTypeBlob)
                {
                    Value = new byte[2];
                }
                else if (DefaultValue != null)
                {
                    Value = DefaultValue;
                }
                else if (DataType != eSvValueTypes.Null)
                {
                    Value = DataType == eSvValueTypes.SV_DT_STRING ? (object)"" : (object)Min;
                }
            }
        }

        /// <summary>
        /// Makes unit texts of the enumeration entries; the value is the index of one of them.
        /// </summary>
        protected virtual void CreateUnitStrings()
        {
            ControlLaw = eSvControlLaw.Enum;
            string[] texts = new string[_enumValues.Count];
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i] = Convert.ToString(_enumValues[i], CultureInfo.InvariantCulture);
            }
            UnitStrings = texts;
        }

        /// <summary>
        /// Keeps the variable's unit settings as its class defines them.
        /// </summary>
        public void SaveClassUnitValues()
        {
            _classUnitType = UnitType;
            _classUnitsSet = UnitsSet;
            _classUnitStrings = UnitStrings;
            _classMin = Min;
            _classMax = Max;
        }

        /// <summary>
        /// Puts back the unit settings kept by SaveClassUnitValues.
        /// </summary>
        public void RestoreClassUnitValues()
        {
            UnitType = _classUnitType;
            UnitsSet = _classUnitsSet;
            if (_classUnitStrings != null)
            {
                UnitStrings = _classUnitStrings;
            }
            Min = _classMin;
            Max = _classMax;
        }

        private static double ParseNumber(string text)
        {
            return Double.Parse(CrownUtils.FixupFloatString(text), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Value

        public new bool IsDefault()
        {
            return base.IsDefault;
        }

        /// <summary>
        /// The number of bytes the value takes in a message or a preset (see
        /// CrownBaseNode.CopySVDataToPresetBlob).
        /// </summary>
        public int DataLength
        {
            get { return CrownBaseNode.ValueLength(DataType, Value); }
        }

        /// <summary>
        /// A variable that is not saved with the venue writes nothing.
        /// </summary>
        public override void ToXml(XmlTextWriter w)
        {
            if (_serializable)
            {
                base.ToXml(w);
            }
        }

        #endregion
    }

    /// <summary>
    /// The notices the application raises on any state variable.
    /// </summary>
    public static class StateVariableNotices
    {
        /// <summary>
        /// Tells the listeners of a change the application made (rather than the user or the
        /// device).
        /// </summary>
        public static void FireAppNotification(this StateVariable sv, object sender, eSvChangeType type)
        {
            sv.FireChangeNotification(sender, type);
        }
    }
}
