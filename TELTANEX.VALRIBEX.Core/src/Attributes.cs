using System;

namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    /// <summary>
    /// The default of a text property, such as the name of the image resource a control shows
    /// when none is chosen. When refersToOtherProperty is true, the text names the property
    /// ("$Type:Property") whose value is the default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TeltaNexDefaultValueStringAttribute : Attribute
    {
        private string _value;
        private bool _refersToOtherProperty;

        public TeltaNexDefaultValueStringAttribute(string value)
            : this(value, false)
        {
        }

        public TeltaNexDefaultValueStringAttribute(string value, bool refersToOtherProperty)
        {
            _value = value;
            _refersToOtherProperty = refersToOtherProperty;
        }

        public string Value
        {
            get { return _value; }
        }

        public bool RefersToOtherProperty
        {
            get { return _refersToOtherProperty; }
        }
    }

    /// <summary>
    /// Marks a property whose change alters other shown properties, so the whole property sheet
    /// is refreshed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TeltaNexRefreshPropertyGridOnChangedAttribute : Attribute
    {
    }
}
