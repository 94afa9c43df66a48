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

    /// <summary>
    /// Kinds of form. A product ORs the kinds it offers into FormsAvailable, so those are single
    /// bits; products do not share sets of kinds, so bits of different products may coincide.
    /// The other kinds only tag a form and are never combined.
    /// </summary>
    public enum FormTypes : byte
    {
        TypeUnknown = 0x00,
        TypeNormal = 0x01,
        TypeTablet = 0x02,
        TypeSimple = 0x04,

        // Tags
        Navigation = 0x03,
        Control = 0x05,
        NoSetup = 0x06,
        DeviceFormNum = 0x07,
        Custom = 0x09,
        productForm = 0x0A,
        CrownProductDefault = 0x0B,

        // Forms of the two-channel amplifier products
        View = 0x08,
        productFormAdvanced = 0x10,

        // Forms of the second generation amplifier products
        CrownProduct = 0x08,
        CrownUtilityMonitor = 0x10,
        CrownSoftLimitOnline = 0x20,
        CrownPresets = 0x40,
        CrownLevelsAndClipsQuickView = 0x80,
    }
}
