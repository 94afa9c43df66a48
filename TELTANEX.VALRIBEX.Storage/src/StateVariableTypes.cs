using System;

namespace TELTANEX.VALRIBEX.Storage
{
    public delegate void SvChangeHandler(object sender, StateVariable sv, eSvChangeType type);

    /// <summary>
    /// Implemented by what can own state variables.
    /// </summary>
    public interface ISVParent
    {
    }

    /// <summary>
    /// One entry of a variable's list of values: the text shown and the value text written back.
    /// </summary>
    public class StringData
    {
        private string _label;
        private string _unitString;

        public StringData(string label, string unitString)
        {
            _label = label;
            _unitString = unitString;
        }

        public string Label
        {
            get { return _label; }
        }

        public string UnitString
        {
            get { return _unitString; }
        }
    }

    /// <summary>
    /// One tick of a scale: its position in unit values, its label and whether it is a major tick.
    /// </summary>
    public struct TickData
    {
        public bool major;
        public double position;
        public string label;
    }

    /// <summary>
    /// Thrown when text cannot be read as a value of a state variable.
    /// </summary>
    public class svException : Exception
    {
        public svException(string message)
            : base(message)
        {
        }
    }
}
