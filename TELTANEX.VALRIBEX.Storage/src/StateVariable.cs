using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// One parameter of a device object: a value of a given data type with its range, default,
    /// engineering unit, unit texts, flags and access rights. Listeners subscribe to SvChanged;
    /// whoever changes the value tells them with FireChangeNotification, or changes it through
    /// SetValue, which does both.
    ///
    /// The value is stored in the type that DataType names (Value holds a byte for SV_DT_UINT8,
    /// a string for SV_DT_STRING, ...). UnitValue is the same value as a number in the variable's
    /// own unit (UnitType); an enumerated variable's unit value is the index of its unit string.
    /// UnitPosition is where the unit value lies between the range limits, from 0 to 1, on a
    /// logarithmic scale for frequencies.
    ///
    /// A variable may belong to a processing block together with other variables of its object,
    /// its buddies (see ISVBuddies): BuddyGroup names the block, BudType the variable's role in
    /// it and Buddies the parameter IDs of the block's variables.
    /// </summary>
    public class StateVariable : ISVBuddies
    {
        private const string SV_TAG = "StateVariable";
        private const string ID_TAG = "ID";
        private const string NAME_TAG = "Name";
        private const string VALUE_TAG = "Value";

        /// <summary>
        /// The BuddyGroup of a variable that belongs to no processing block.
        /// </summary>
        private const BuddyProcessingGroups NO_BUDDY_GROUP = (BuddyProcessingGroups)int.MaxValue;

        private ushort _id;
        private ushort _classID;
        private string _name = "";
        private ISVParent _parent;
        private eSvValueTypes _dataType = eSvValueTypes.SV_DT_FLOAT;
        private object _value;
        private object _defaultValue;
        private double _min;
        private double _max;
        private eSvUnits _unitType = eSvUnits.None;
        private eSvUnits _unitsSet = eSvUnits.None;
        private string _unitStringFormat = "0.##";
        private string[] _unitStrings;
        private eSvControlLaw _controlLaw = eSvControlLaw.SV_Increment;
        private SVFLAGS _flags = SVFLAGS.None;
        private byte _accessRights;
        private bool _developerIsReadable = true;
        private bool _developerIsWritable = true;
        private bool _isSensor;
        private int[] _buddies;
        private BuddyType _budType = BuddyType.None;
        private BuddyProcessingGroups _buddyGroup = NO_BUDDY_GROUP;

        /// <summary>
        /// Virtual so that a device model can tell when its first listener comes and its last
        /// one goes (to subscribe to the device's value only while someone shows it).
        /// </summary>
        public virtual event SvChangeHandler SvChanged;

        public StateVariable(ushort classID, ISVParent parent)
        {
            _classID = classID;
            _parent = parent;
        }

        /// <summary>
        /// A variable with no parent, for conversions that need no device.
        /// </summary>
        public StateVariable(ushort classID)
            : this(classID, null)
        {
        }

        /// <summary>
        /// Copies everything but the listeners.
        /// </summary>
        public StateVariable(StateVariable sv)
        {
            _id = sv._id;
            _classID = sv._classID;
            _name = sv._name;
            _parent = sv._parent;
            _dataType = sv._dataType;
            _value = sv._value;
            _defaultValue = sv._defaultValue;
            _min = sv._min;
            _max = sv._max;
            _unitType = sv._unitType;
            _unitsSet = sv._unitsSet;
            _unitStringFormat = sv._unitStringFormat;
            _unitStrings = sv._unitStrings;
            _controlLaw = sv._controlLaw;
            _flags = sv._flags;
            _accessRights = sv._accessRights;
            _developerIsReadable = sv._developerIsReadable;
            _developerIsWritable = sv._developerIsWritable;
            _isSensor = sv._isSensor;
            _buddies = sv._buddies == null ? null : (int[])sv._buddies.Clone();
            _budType = sv._budType;
            _buddyGroup = sv._buddyGroup;
        }

        #region Identity

        /// <summary>
        /// The parameter ID within its object.
        /// </summary>
        public ushort ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public ushort ClassID
        {
            get { return _classID; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The object that holds this variable; null for a variable that belongs to no device.
        /// </summary>
        public ISVParent Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// The device the variable belongs to, or null.
        /// </summary>
        public Node Node
        {
            get
            {
                Object obj = _parent as Object;
                return obj == null ? null : obj.Node;
            }
        }

        public eSvValueTypes DataType
        {
            get { return _dataType; }
            set
            {
                _dataType = value;
                _value = Coerce(_value);
                _defaultValue = Coerce(_defaultValue);
            }
        }

        public eSvControlLaw ControlLaw
        {
            get { return _controlLaw; }
            set { _controlLaw = value; }
        }

        public SVFLAGS Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <summary>
        /// The same flag word as Flags.
        /// </summary>
        public SVFLAGS SVFlags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <summary>
        /// Which permission sets may not read or change this variable: bits 0 to 3 deny sets 1 to
        /// 4 reading it, bits 4 to 7 deny them writing it (see AccessControlInfo); 0 lets every
        /// set do both.
        /// </summary>
        public byte AccessRights
        {
            get { return _accessRights; }
            set { _accessRights = value; }
        }

        #endregion

        #region Access

        public bool DeveloperIsReadable
        {
            get { return _developerIsReadable; }
            set { _developerIsReadable = value; }
        }

        public bool DeveloperIsWritable
        {
            get { return _developerIsWritable; }
            set { _developerIsWritable = value; }
        }

        /// <summary>
        /// A read-only value measured by the device, such as a meter.
        /// </summary>
        public bool IsSensor
        {
            get { return _isSensor; }
            set { _isSensor = value; }
        }

        /// <summary>
        /// True when the value may be read: the developer allows it and so do the access rights
        /// for the logged-in user (see AccessControlManager.HasParameterRight).
        /// </summary>
        public bool IsReadable
        {
            get { return _developerIsReadable && AccessControlManager.HasParameterRight(this, false); }
        }

        /// <summary>
        /// True when the value may be changed: the developer allows it, it is no sensor, the
        /// READONLY flag is clear and the access rights let the logged-in user change it.
        /// </summary>
        public bool IsWriteable
        {
            get { return _developerIsWritable && !_isSensor && (_flags & SVFLAGS.READONLY) == 0 && AccessControlManager.HasParameterRight(this, true); }
        }

        /// <summary>
        /// The picture the explorer shows beside the variable, an index into its image list: 0
        /// for a variable that may be changed, 1 for a read-only one.
        /// </summary>
        public int ExplorerIcon
        {
            get { return IsWriteable ? 0 : 1; }
        }

        #endregion

        #region Value and range

        /// <summary>
        /// The value as stored, in the type DataType names. A value set here is converted to that
        /// type and, for numbers, kept within Min and Max.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { _value = Coerce(value); }
        }

        public object DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = Coerce(value); }
        }

        /// <summary>
        /// Lower limit of the stored value. When Max is not above Min the value is not limited.
        /// </summary>
        public double Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public double Max
        {
            get { return _max; }
            set { _max = value; }
        }

        /// <summary>
        /// The value as a number in the variable's own unit.
        /// </summary>
        public double UnitValue
        {
            get { return ValueToUnitValue(_value); }
            set { Value = value; }
        }

        /// <summary>
        /// Where the value lies within its range, from 0 (Min) to 1 (Max).
        /// </summary>
        public double UnitPosition
        {
            get { return UnitValToPos(UnitValue); }
            set { UnitValue = UnitPosToVal(value); }
        }

        /// <summary>
        /// Turns a stored value into a number in the variable's own unit: true is 1, a string is
        /// read as a number or as one of the unit strings, a blob or nothing is 0.
        /// </summary>
        public virtual double ValueToUnitValue(object value)
        {
            if (value == null || value is byte[])
            {
                return 0;
            }
            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }
            string s = value as string;
            if (s != null)
            {
                double d;
                if (TryParseNumber(s, out d))
                {
                    return d;
                }
                int index = IndexOfUnitString(s);
                return index < 0 ? 0 : index;
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public bool ValuesEqual(object value)
        {
            object v = Coerce(value);
            if (v == null || _value == null)
            {
                return v == _value;
            }
            byte[] a = v as byte[];
            byte[] b = _value as byte[];
            if (a != null && b != null)
            {
                if (a.Length != b.Length)
                {
                    return false;
                }
                for (int i = 0; i < a.Length; i++)
                {
                    if (a[i] != b[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return v.Equals(_value);
        }

        public bool IsDefault
        {
            get { return ValuesEqual(_defaultValue); }
        }

        /// <summary>
        /// Sets the value and, when it changed, tells the listeners with eSvChangeType.Value.
        /// </summary>
        public void SetValue(object sender, object value)
        {
            if (ValuesEqual(value))
            {
                return;
            }
            Value = value;
            FireChangeNotification(sender, eSvChangeType.Value);
        }

        /// <summary>
        /// Puts the default value back and tells the listeners.
        /// </summary>
        public void SetToDefault()
        {
            SetValue(this, _defaultValue);
        }

        /// <summary>
        /// Tells every listener that this variable changed, and why.
        /// </summary>
        public void FireChangeNotification(object sender, eSvChangeType type)
        {
            SvChangeHandler handler = SvChanged;
            if (handler != null)
            {
                handler(sender, this, type);
            }
            // A value changed here (not one read from the device) goes to the online device.
            Object obj = _parent as Object;
            if (obj != null && IsValueSetHere(type))
            {
                obj.SendMultiSvSet(new ushort[] { _id });
            }
        }

        private static bool IsValueSetHere(eSvChangeType type)
        {
            switch (type)
            {
                case eSvChangeType.Value:
                case eSvChangeType.SvValueChange:
                case eSvChangeType.ValueChanged:
                case eSvChangeType.SetValue:
                case eSvChangeType.UserInput:
                case eSvChangeType.Local:
                case eSvChangeType.Set:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Tells the listeners about a change made in the program alone (such as edited access
        /// rights not yet applied).
        /// </summary>
        public void FireAppNotification(object sender, eSvChangeType type)
        {
            FireChangeNotification(sender, type);
        }

        /// <summary>
        /// Converts a value to the stored type, limited to the range for numbers.
        /// </summary>
        private object Coerce(object value)
        {
            if (value == null)
            {
                return null;
            }
            switch (_dataType)
            {
                case eSvValueTypes.Null:
                    return null;
                case eSvValueTypes.SV_DT_STRING:
                    return value.ToString();
                case eSvValueTypes.SvTypeBlob:
                    return value as byte[];
            }

            double d = Clamp(ValueToUnitValue(value));
            switch (_dataType)
            {
                case eSvValueTypes.SV_DT_UINT8:
                case eSvValueTypes.Enumeration:
                    return (byte)Limit(d, byte.MinValue, byte.MaxValue);
                case eSvValueTypes.SV_DT_UINT16:
                    return (ushort)Limit(d, ushort.MinValue, ushort.MaxValue);
                case eSvValueTypes.SV_DT_INT:
                    return (int)Limit(d, int.MinValue, int.MaxValue);
                case eSvValueTypes.SV_DT_UNSIGNED:
                case eSvValueTypes.Bitmap:
                    return (uint)Limit(d, uint.MinValue, uint.MaxValue);
                case eSvValueTypes.VT_BOOL:
                    return d != 0;
                case eSvValueTypes.PARAM:
                    return d;
                default:
                    return (float)d;
            }
        }

        private double Clamp(double d)
        {
            double min = UnitMin;
            double max = UnitMax;
            if (max > min)
            {
                d = Math.Max(min, Math.Min(max, d));
            }
            return d;
        }

        private static double Limit(double d, double min, double max)
        {
            return Math.Round(Math.Max(min, Math.Min(max, d)));
        }

        private double UnitMin
        {
            get { return ValueToUnitValue(_min); }
        }

        private double UnitMax
        {
            get { return ValueToUnitValue(_max); }
        }

        #endregion

        #region Positions

        /// <summary>
        /// Where a unit value lies within the range, from 0 to 1. Frequencies use a logarithmic
        /// scale, everything else a linear one.
        /// </summary>
        public double UnitValToPos(double value)
        {
            double min = UnitMin;
            double max = UnitMax;
            if (max <= min)
            {
                return 0;
            }
            double pos;
            if (IsLogarithmic)
            {
                pos = Math.Log(value / min) / Math.Log(max / min);
            }
            else
            {
                pos = (value - min) / (max - min);
            }
            if (double.IsNaN(pos))
            {
                return 0;
            }
            return Math.Max(0, Math.Min(1, pos));
        }

        /// <summary>
        /// The unit value at a position from 0 to 1 within the range.
        /// </summary>
        public double UnitPosToVal(double pos)
        {
            double min = UnitMin;
            double max = UnitMax;
            pos = Math.Max(0, Math.Min(1, pos));
            if (IsLogarithmic)
            {
                return min * Math.Pow(max / min, pos);
            }
            return min + pos * (max - min);
        }

        /// <summary>
        /// The unit value after a nudge by an amount in the variable's unit.
        /// </summary>
        public double UnitBumpToUnitValue(double bump)
        {
            return UnitValue + bump;
        }

        public string UnitPosToString(double pos, eSvUnits units, string format, bool appendAttribute)
        {
            return ValueToUnitStringAttributed(UnitPosToVal(pos), units, format, appendAttribute);
        }

        private bool IsLogarithmic
        {
            get { return _unitType == eSvUnits.HZ && UnitMin > 0 && UnitMax > UnitMin; }
        }

        /// <summary>
        /// Ticks for a scale from min to max: count major ticks spread evenly, each labelled with
        /// its value, and minorCount unlabelled ticks between each two.
        /// </summary>
        public TickData[] UnitTics(int count, int minorCount, double min, double max)
        {
            List<TickData> ticks = new List<TickData>();
            if (count < 2)
            {
                count = 2;
            }
            double step = (max - min) / (count - 1);
            for (int i = 0; i < count; i++)
            {
                TickData tick = new TickData();
                tick.major = true;
                tick.position = min + i * step;
                tick.label = ValueToUnitStringAttributed(tick.position, _unitType, _unitStringFormat, false);
                ticks.Add(tick);
                for (int j = 1; i < count - 1 && j <= minorCount; j++)
                {
                    TickData minor = new TickData();
                    minor.position = tick.position + j * step / (minorCount + 1);
                    minor.label = "";
                    ticks.Add(minor);
                }
            }
            return ticks.ToArray();
        }

        #endregion

        #region Units and unit strings

        public eSvUnits UnitType
        {
            get { return _unitType; }
            set { _unitType = value; }
        }

        /// <summary>
        /// The units the value can be shown in.
        /// </summary>
        public eSvUnits UnitsSet
        {
            get { return _unitsSet; }
            set { _unitsSet = value; }
        }

        /// <summary>
        /// Number format of the value texts, such as "0.##".
        /// </summary>
        public string UnitStringFormat
        {
            get { return _unitStringFormat; }
            set { _unitStringFormat = value; }
        }

        /// <summary>
        /// The texts of an enumerated variable; the value is the index of one of them.
        /// </summary>
        public string[] UnitStrings
        {
            get { return _unitStrings; }
            set
            {
                _unitStrings = value;
                if (value != null && value.Length > 0)
                {
                    _min = 0;
                    _max = value.Length - 1;
                }
            }
        }

        /// <summary>
        /// The unit values of the entries of an enumerated variable, one per unit string (the
        /// entry's index, which is how an enumerated value is kept); null for a variable without
        /// unit strings.
        /// </summary>
        public double[] UnitValues
        {
            get
            {
                if (_unitStrings == null || _unitStrings.Length == 0)
                {
                    return null;
                }
                double[] values = new double[_unitStrings.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = i;
                }
                return values;
            }
        }

        /// <summary>
        /// The current value as text in the variable's own unit.
        /// </summary>
        public string ParameterValue
        {
            get { return GetUnitString(_unitType); }
        }

        public string ParameterMin
        {
            get { return ValueToUnitString(UnitMin); }
        }

        public string ParameterMax
        {
            get { return ValueToUnitString(UnitMax); }
        }

        /// <summary>
        /// Converts a number between units. Decibels are taken relative to 1 V (dBV) and to
        /// 0.775 V (dBu); pairs with no known relation are left as they are.
        /// </summary>
        public virtual double UnitConvert(double value, eSvUnits from, eSvUnits to)
        {
            from = SingleUnit(from);
            to = SingleUnit(to);
            if (from == to || from == eSvUnits.None || to == eSvUnits.None)
            {
                return value;
            }
            if (IsDistance(from) || IsDistance(to))
            {
                return FromMeters(ToMeters(value, from), to);
            }
            double volts;
            switch (from)
            {
                case eSvUnits.VOLTAGE:
                    volts = value;
                    break;
                case eSvUnits.DB:
                    volts = Math.Pow(10, value / 20);
                    break;
                case eSvUnits.DBU:
                    volts = DBU_REFERENCE * Math.Pow(10, value / 20);
                    break;
                default:
                    return value;
            }
            switch (to)
            {
                case eSvUnits.VOLTAGE:
                    return volts;
                case eSvUnits.DB:
                    return 20 * Math.Log10(volts);
                case eSvUnits.DBU:
                    return 20 * Math.Log10(volts / DBU_REFERENCE);
                default:
                    return value;
            }
        }

        private const double DBU_REFERENCE = 0.7746;

        /// <summary>
        /// Sound travels 0.343 m in a millisecond, so a delay (TIME, in ms) is shown as the
        /// distance that takes.
        /// </summary>
        private const double METERS_PER_MS = 0.343;
        private const double FEET_PER_METER = 3.28084;

        private static bool IsDistance(eSvUnits unit)
        {
            return unit == eSvUnits.FEET || unit == eSvUnits.METERS;
        }

        private static double ToMeters(double value, eSvUnits unit)
        {
            switch (unit)
            {
                case eSvUnits.TIME:
                    return value * METERS_PER_MS;
                case eSvUnits.FEET:
                    return value / FEET_PER_METER;
                default:
                    return value;
            }
        }

        private static double FromMeters(double meters, eSvUnits unit)
        {
            switch (unit)
            {
                case eSvUnits.TIME:
                    return meters / METERS_PER_MS;
                case eSvUnits.FEET:
                    return meters * FEET_PER_METER;
                default:
                    return meters;
            }
        }

        /// <summary>
        /// Text of a unit value shown in the given unit: the unit string of an enumerated
        /// variable, else the converted number in the given format with the unit's abbreviation
        /// appended when asked. Frequencies of 1000 Hz and more are shown in kHz.
        /// </summary>
        public virtual string ValueToUnitStringAttributed(double value, eSvUnits unit, string format, bool appendAttribute)
        {
            if (_unitStrings != null && _unitStrings.Length > 0)
            {
                int index = (int)Math.Round(value);
                if (index >= 0 && index < _unitStrings.Length)
                {
                    return _unitStrings[index];
                }
            }
            unit = SingleUnit(unit == eSvUnits.None ? _unitType : unit);
            double shown = UnitConvert(value, _unitType, unit);
            string abbreviation = Abbreviation(unit);
            if (unit == eSvUnits.HZ && Math.Abs(shown) >= 1000)
            {
                shown /= 1000;
                abbreviation = "k" + abbreviation;
            }
            string text = shown.ToString(string.IsNullOrEmpty(format) ? _unitStringFormat : format, CultureInfo.CurrentCulture);
            if (appendAttribute && abbreviation.Length > 0)
            {
                text += " " + abbreviation;
            }
            return text;
        }

        public string ValueToUnitString(double value)
        {
            return ValueToUnitStringAttributed(value, _unitType, _unitStringFormat, true);
        }

        public string GetUnitString(eSvUnits units)
        {
            return GetUnitString(units, _unitStringFormat, true);
        }

        /// <summary>
        /// The current value as text in the given unit.
        /// </summary>
        public string GetUnitString(eSvUnits units, string format, bool appendAttribute)
        {
            if (_dataType == eSvValueTypes.SV_DT_STRING)
            {
                return _value == null ? "" : (string)_value;
            }
            return ValueToUnitStringAttributed(UnitValue, units, format, appendAttribute);
        }

        /// <summary>
        /// Sets the value from text in the given unit; see UnitStringToValueAttributed.
        /// </summary>
        public void SetUnitString(eSvUnits units, string text)
        {
            if (_dataType == eSvValueTypes.SV_DT_STRING)
            {
                Value = text;
            }
            else
            {
                UnitValue = UnitStringToValueAttributed(text, units);
            }
        }

        /// <summary>
        /// Reads text as a number in the variable's own unit, without limiting it to the range.
        /// The text is one of the unit strings, or a number optionally followed by a unit
        /// abbreviation ("-6 dB", "1.2 kHz"); a number without one is in the given unit.
        /// Throws svException when the text is neither.
        /// </summary>
        public double UnitStringToNumber(string text, eSvUnits units)
        {
            if (text == null)
            {
                throw new svException("No value given for " + _name);
            }
            string s = text.Trim();
            int index = IndexOfUnitString(s);
            if (index >= 0)
            {
                return index;
            }
            eSvUnits unit = FindUnit(s, units == eSvUnits.None ? _unitType : units);
            string abbreviation = Abbreviation(unit);
            double multiplier = 1;
            if (abbreviation.Length > 0 && s.EndsWith(abbreviation, StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(0, s.Length - abbreviation.Length).TrimEnd();
            }
            if (unit == eSvUnits.HZ && s.EndsWith("k", StringComparison.OrdinalIgnoreCase))
            {
                multiplier = 1000;
                s = s.Substring(0, s.Length - 1).TrimEnd();
            }
            double d;
            if (!TryParseNumber(s, out d))
            {
                throw new svException("\"" + text + "\" is not a value of " + _name);
            }
            return UnitConvert(d * multiplier, unit, _unitType);
        }

        /// <summary>
        /// Reads text as a unit value, as UnitStringToNumber does, limited to the range.
        /// </summary>
        public double UnitStringToValueAttributed(string text, eSvUnits units)
        {
            return Clamp(UnitStringToNumber(text, units));
        }

        /// <summary>
        /// Reads text as a value in the variable's own unit (UnitType), limited to the range, as
        /// UnitStringToValueAttributed does. Throws svException when the text is no value.
        /// </summary>
        public double UnitStringToValue(string text)
        {
            return UnitStringToValueAttributed(text, _unitType);
        }

        /// <summary>
        /// Returns the text of the value that the given text stands for, limited to the range;
        /// throws svException when the text is no value.
        /// </summary>
        public string ValidateUnitString(string text, eSvUnits units, string format)
        {
            return ValueToUnitStringAttributed(UnitStringToValueAttributed(text, units), units, format, true);
        }

        /// <summary>
        /// Rewrites a value text in another unit; text that is no value is returned as it is.
        /// </summary>
        public string ConvertUnitStringTo(string text, eSvUnits units, string format)
        {
            try
            {
                return ValueToUnitStringAttributed(UnitStringToNumber(text, _unitType), units, format, true);
            }
            catch (svException)
            {
                return text;
            }
        }

        /// <summary>
        /// The unit whose abbreviation ends the text, or def when none does.
        /// </summary>
        public eSvUnits FindUnit(string text, eSvUnits def)
        {
            eSvUnits found = def;
            int longest = 0;
            string s = text == null ? "" : text.Trim();
            foreach (KeyValuePair<eSvUnits, string> pair in _abbreviations)
            {
                if (pair.Value.Length > longest && s.EndsWith(pair.Value, StringComparison.OrdinalIgnoreCase))
                {
                    found = pair.Key;
                    longest = pair.Value.Length;
                }
            }
            return found;
        }

        /// <summary>
        /// The values a user can choose from: the unit strings of an enumerated variable, or
        /// every whole value of a whole-numbered variable with a range of at most 256 values.
        /// Other variables have no list.
        /// </summary>
        public virtual StringData[] GetList()
        {
            List<StringData> list = new List<StringData>();
            if (_unitStrings != null && _unitStrings.Length > 0)
            {
                foreach (string s in _unitStrings)
                {
                    list.Add(new StringData(s, s));
                }
            }
            else if (IsWholeNumbered && UnitMax > UnitMin && UnitMax - UnitMin < 256)
            {
                for (double v = Math.Ceiling(UnitMin); v <= UnitMax; v++)
                {
                    string s = ValueToUnitString(v);
                    list.Add(new StringData(s, s));
                }
            }
            return list.ToArray();
        }

        private bool IsWholeNumbered
        {
            get
            {
                switch (_dataType)
                {
                    case eSvValueTypes.SV_DT_UINT8:
                    case eSvValueTypes.SV_DT_UINT16:
                    case eSvValueTypes.SV_DT_INT:
                    case eSvValueTypes.SV_DT_UNSIGNED:
                    case eSvValueTypes.VT_BOOL:
                    case eSvValueTypes.Enumeration:
                        return true;
                }
                return false;
            }
        }

        private int IndexOfUnitString(string s)
        {
            if (_unitStrings != null)
            {
                for (int i = 0; i < _unitStrings.Length; i++)
                {
                    if (string.Compare(_unitStrings[i].Trim(), s.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        private static bool TryParseNumber(string s, out double d)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ||
                double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        /// <summary>
        /// The lowest unit of a set of units.
        /// </summary>
        private static eSvUnits SingleUnit(eSvUnits units)
        {
            int bits = (int)units;
            return (eSvUnits)(bits & -bits);
        }

        private static string Abbreviation(eSvUnits unit)
        {
            string s;
            return _abbreviations.TryGetValue(unit, out s) ? s : "";
        }

        private static readonly Dictionary<eSvUnits, string> _abbreviations = new Dictionary<eSvUnits, string>
        {
            { eSvUnits.DB, "dB" },
            { eSvUnits.DBU, "dBu" },
            { eSvUnits.DBLAP_MODEL, "dB" },
            { eSvUnits.HZ, "Hz" },
            { eSvUnits.TIME, "ms" },
            { eSvUnits.VOLTAGE, "V" },
            { eSvUnits.CURRENT, "A" },
            { eSvUnits.Percent, "%" },
            { eSvUnits.FEET, "ft" },
            { eSvUnits.METERS, "m" },
        };

        #endregion

        #region Buddies

        /// <summary>
        /// The parameter IDs of the variables of this variable's processing block, in its own
        /// object (usually including its own ID); null when it belongs to no block.
        /// </summary>
        public int[] Buddies
        {
            get { return _buddies; }
            set { _buddies = value; }
        }

        /// <summary>
        /// The role this variable plays within its processing block.
        /// </summary>
        public BuddyType BudType
        {
            get { return _budType; }
            set { _budType = value; }
        }

        /// <summary>
        /// The processing block this variable belongs to; (BuddyProcessingGroups)int.MaxValue,
        /// the value a new variable starts with, means none.
        /// </summary>
        public BuddyProcessingGroups BuddyGroup
        {
            get { return _buddyGroup; }
            set { _buddyGroup = value; }
        }

        /// <summary>
        /// True when one control can show both variables: same data type, range and unit.
        /// </summary>
        public bool IsStateVariablesCompatible(StateVariable sv)
        {
            return sv != null && sv.DataType == _dataType && sv.Min == _min && sv.Max == _max && sv.UnitType == _unitType;
        }

        /// <summary>
        /// True when the variable belongs to a known processing block and lists at least one
        /// buddy, all with IDs a parameter can have.
        /// </summary>
        public bool HasValidBuddies()
        {
            if (_buddies == null || _buddies.Length == 0)
            {
                return false;
            }
            if (!Enum.IsDefined(typeof(BuddyProcessingGroups), _buddyGroup))
            {
                return false;
            }
            foreach (int id in _buddies)
            {
                if (id < 0 || id > ushort.MaxValue)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The number of buddies the variable lists (0 when none).
        /// </summary>
        public int GetBuddyCount()
        {
            return _buddies == null ? 0 : _buddies.Length;
        }

        /// <summary>
        /// A copy of the buddies' parameter IDs, in the variable's own object; empty when none.
        /// </summary>
        public int[] GetBuddySVIDs()
        {
            return _buddies == null ? new int[0] : (int[])_buddies.Clone();
        }

        BuddyProcessingGroups ISVBuddiesBase.MyBuddyGroup
        {
            get { return _buddyGroup; }
        }

        BuddyType ISVBuddiesBase.MyBuddyType
        {
            get { return _budType; }
        }

        int[] ISVBuddies.MySVBuddies
        {
            get { return _buddies; }
        }

        #endregion

        #region XML

        /// <summary>
        /// Writes the variable's ID, name and current value as an empty "StateVariable" element.
        /// The value is written so that FromXml reads it back in any culture: numbers in the
        /// invariant culture, blobs in base 64.
        /// </summary>
        public virtual void ToXml(XmlTextWriter w)
        {
            w.WriteStartElement(SV_TAG);
            w.WriteAttributeString(ID_TAG, _id.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString(NAME_TAG, _name ?? "");
            if (_value != null)
            {
                w.WriteAttributeString(VALUE_TAG, ValueToXmlText(_value));
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Sets the value written by ToXml from the "StateVariable" element the reader is on, and
        /// tells the listeners when it changed. A variable that may not be written (a sensor or a
        /// read-only variable) keeps its value, as does one whose saved value cannot be read
        /// (which is logged). The reader is not moved.
        /// </summary>
        public virtual void FromXml(XmlTextReader r)
        {
            string text = r.GetAttribute(VALUE_TAG);
            if (text == null || !IsWriteable)
            {
                return;
            }
            try
            {
                SetValue(this, XmlTextToValue(text));
            }
            catch (FormatException ex)
            {
                TeltaNexLog.Log(ex, "Reading the saved value of " + _name);
            }
            catch (OverflowException ex)
            {
                TeltaNexLog.Log(ex, "Reading the saved value of " + _name);
            }
        }

        private static string ValueToXmlText(object value)
        {
            byte[] blob = value as byte[];
            if (blob != null)
            {
                return Convert.ToBase64String(blob);
            }
            if (value is float || value is double)
            {
                return ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private object XmlTextToValue(string text)
        {
            switch (_dataType)
            {
                case eSvValueTypes.SV_DT_STRING:
                    return text;
                case eSvValueTypes.SvTypeBlob:
                    return Convert.FromBase64String(text);
                case eSvValueTypes.VT_BOOL:
                    bool b;
                    if (bool.TryParse(text, out b))
                    {
                        return b;
                    }
                    break;
            }
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
