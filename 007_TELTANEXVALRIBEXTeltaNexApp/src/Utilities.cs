using System;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    //This delegate is used when a property value changes within the property sheet
    //ie - PropertyWindow
    public delegate void MultiPropertyChangedEventHandler( object sender, MultiPropertyChangeEventArgs args );

    /// <summary>Used to identify containers used by the TeltaNexApp.</summary>
    public enum PanelContainerType : uint
    {
        /// <summary>
        /// Values are explicit and skip 3, so they are not a dense sequence and must not be used as
        /// indexes.
        /// </summary>
        None = 0,
        Room = 1,
        Rack = 2,
        Array = 4,
        GroundStack = 5
    }
}

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Values are single bits, but no Flags attribute is applied, so combined states have no named
    /// member.
    /// </summary>
    public enum FormStates : byte
    {
        None = 0,
        Floating = 0x01,
        Docked = 0x02,
    }

    public enum FormTypes : byte
    {
        TypeUnknown = 0x00,
        TypeNormal = 0x01,
        TypeTablet = 0x02,
        TypeSimple = 0x04,
    }
}
