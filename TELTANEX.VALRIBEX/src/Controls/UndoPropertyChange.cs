/*
 * Undoable property edit. The constructor looks up the named property's descriptor on the
 * component's runtime type and keeps the old and new values. Execute applies the new value and
 * Unexecute restores the old one. Each then asks the application's property grid to refresh that
 * component so the grid shows the current value.
 */
using System.ComponentModel;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls
{
    public class UndoPropertyChange : ICommand
    {
        #region Private Data Members

        object _component = null;
        object _oldValue = null;
        object _newValue = null;
        PropertyDescriptor _descriptor = null;

        #endregion Private Data Members

        #region Constructor and Destructor

        public UndoPropertyChange(object component, string propertyName, object oldValue, object newValue)
        {
            PropertyDescriptorCollection properties = System.ComponentModel.TypeDescriptor.GetProperties(component.GetType());

            this._component = component;
            // With ignoreCase set to false, propertyName must match the property's case exactly.
            this._descriptor = properties.Find(propertyName, false);
            this._oldValue = oldValue;
            this._newValue = newValue;
        }

        #endregion Constructor and Destructor

        #region Public Interfaces

        public void Execute()
        {
            _descriptor.SetValue(this._component, this._newValue);
            TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.PropertyGrid.RefreshProperty(this._component);

        }

        /// <summary>
        /// Undos the action that this class supports
        /// </summary>
        public void Unexecute()
        {
            _descriptor.SetValue(this._component, this._oldValue);
            TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.PropertyGrid.RefreshProperty(this._component);
        }

        #endregion Public Interfaces
    }
}
