using System.ComponentModel;
using System.Reflection;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// One row of the copy/paste properties dialog: a property marked with
    /// TeltaNexCopyPasteProperty, whether the user chose to paste it, and the names the dialog
    /// shows. The grid in CopyPropertiesForm binds to IsSelected, PropName and TypeString.
    /// </summary>
    public class CopyPropertiesInfo
    {
        private readonly PropertyInfo _info;
        private readonly string _propName;
        private bool _isSelected;

        /// <summary>
        /// Wraps info. The shown name is the property's DisplayName, or its code name when it has
        /// none, which is also the name the undo manager looks properties up by.
        /// </summary>
        public CopyPropertiesInfo(PropertyInfo info)
        {
            _info = info;
            _isSelected = false;
            _propName = info.Name;
            object[] attrs = info.GetCustomAttributes(typeof(DisplayNameAttribute), true);
            if (attrs != null && attrs.Length > 0)
            {
                string displayName = ((DisplayNameAttribute)attrs[0]).DisplayName;
                if (!string.IsNullOrEmpty(displayName))
                {
                    _propName = displayName;
                }
            }
        }

        /// <summary>
        /// Whether the property is pasted onto the target controls.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        /// <summary>
        /// The reflected property, used to read the source and write the target.
        /// </summary>
        public PropertyInfo Info
        {
            get { return _info; }
        }

        /// <summary>
        /// The name shown for the property (its DisplayName, else its code name).
        /// </summary>
        public string PropName
        {
            get { return _propName; }
        }

        /// <summary>
        /// The short name of the property's type, shown in the dialog's type column.
        /// </summary>
        public string TypeString
        {
            get { return _info.PropertyType.Name; }
        }
    }
}
