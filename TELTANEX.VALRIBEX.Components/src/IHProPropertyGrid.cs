using System.Windows.Forms;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// The property grid of the host window, showing the properties of what is selected in the
    /// panel designer. It reports a change of one object, and of one property on several objects.
    /// </summary>
    public interface IHProPropertyGrid
    {
        object SelectedObject { get; set; }
        object[] SelectedObjects { get; set; }

        event PropertyValueChangedEventHandler PropertyValueChanged;
        event MultiPropertyChangedEventHandler MultiPropertyValueChanged;

        void Refresh();
        void RefreshProperty(object component);
    }
}
