namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// One recorded property change of a control, handed to IUndoControl.CreatePropertiesChangedAction
    /// so that several changes undo as one step. PropertyName is the property's display name
    /// (its DisplayName attribute, else its code name), which is how the undo manager finds it.
    /// </summary>
    public class PropertyChangedItem
    {
        private readonly string _propertyName;
        private readonly object _oldValue;
        private readonly object _newValue;

        /// <summary>
        /// Records that propertyName changed from oldValue to newValue.
        /// </summary>
        public PropertyChangedItem(string propertyName, object oldValue, object newValue)
        {
            _propertyName = propertyName;
            _oldValue = oldValue;
            _newValue = newValue;
        }

        /// <summary>
        /// The display name of the changed property.
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
        }

        /// <summary>
        /// The value before the change; undo restores it.
        /// </summary>
        public object OldValue
        {
            get { return _oldValue; }
        }

        /// <summary>
        /// The value after the change; redo restores it.
        /// </summary>
        public object NewValue
        {
            get { return _newValue; }
        }
    }
}
