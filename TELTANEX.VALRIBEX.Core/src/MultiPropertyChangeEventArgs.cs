using System;
using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    /// <summary>
    /// One object's change of the property named in MultiPropertyChangeEventArgs.
    /// </summary>
    public class PropertyChangeData
    {
        public object Obj;
        public object OldValue;
        public object NewValue;

        public PropertyChangeData(object obj, object oldValue, object newValue)
        {
            Obj = obj;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    /// <summary>
    /// Raised when one property is changed on several selected objects at once in the property
    /// sheet.
    /// </summary>
    public class MultiPropertyChangeEventArgs : EventArgs
    {
        private string _propertyName;
        private List<PropertyChangeData> _changes;

        public MultiPropertyChangeEventArgs(string propertyName, List<PropertyChangeData> changes)
        {
            _propertyName = propertyName;
            _changes = changes;
        }

        public string PropertyName
        {
            get { return _propertyName; }
        }

        public List<PropertyChangeData> Changes
        {
            get { return _changes; }
        }
    }
}
