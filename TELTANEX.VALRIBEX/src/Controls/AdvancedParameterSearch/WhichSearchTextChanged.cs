/// ControlFilters -- this file utilized to hold any filtering mechamism
/// of interest.

using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// Since we are dealing with two vastly different aspects of the search,
    /// we must designate what they are to make the changes based on UI
    /// controls meaningful.
    /// </summary>
    public enum WhichSearchTextChanged : uint
    {
        /// <summary>
        /// none is 0 and the others count up from 1 to 4. This is not a Flags enum, so one value
        /// names one text source.
        /// </summary>
        none = 0x00,
        deviceText,
        hiqnetText,
        objText,
        svText
    }
}
