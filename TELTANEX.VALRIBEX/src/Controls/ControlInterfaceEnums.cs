/*
 * Groups small enumerations for control behaviour, custom panel scaling and Win32 window
 * attributes; members without explicit values are numbered from 0 in declaration order.
 */
using System;

namespace TELTANEX.VALRIBEX.Controls
{
    #region Controls

    public enum ControlAttachMode { Unattached, Detached, Attached }

    /// <summary>
    /// Reserved for Future Use, will not be used by Design Studio
    /// </summary>
    public enum ControlConvertCustom { Convert, Skip, Custom };

    public enum ControlType { BINARY, SENSOR, BINARY_SENSOR, RANGE, STRING };

    public enum AddressMode { REGULAR_ADDRESS, CHANNEL_ACTIVE_ADDRESS }

    public enum ArrowLoc { Right, TopBottom }

    public enum ClickAction { OnDown, OnUp, OnBoth }

    #endregion //Controls

    #region Custom Panels

    /// <summary>
    /// Enum representing the three allowable scaling modes. Real values denote scaling in the original units. Arbitrary scaling is for "user" units.
    /// </summary>
    public enum CustomScaleMode
    {
        None /* no scaling */,
        RealValues/* keeps things scaled in "real/physical units" */,
        Arbitrary /* scales according to arbitrary max values */
    }
    #endregion //Custom Panels

    #region WinAPI

    //See: http://msdn.microsoft.com/en-us/library/aa969541.aspx for a description of these options.
    public enum DWMWINDOWATTRIBUTE : uint
    {
        /// <summary>
        /// The explicit numbers match the Desktop Window Manager attribute identifiers, so they
        /// must not be renumbered.
        /// </summary>
        DWMWA_NCRENDERING_ENABLED = 1,
        DWMWA_NCRENDERING_POLICY = 2,
        DWMWA_TRANSITIONS_FORCEDISABLED = 3,
        DWMWA_ALLOW_NCPAINT = 4,
        DWMWA_CAPTION_BUTTON_BOUNDS = 5,
        DWMWA_NONCLIENT_RTL_LAYOUT = 6,
        DWMWA_FORCE_ICONIC_REPRESENTATION = 7,
        DWMWA_FLIP3D_POLICY = 8,
        DWMWA_EXTENDED_FRAME_BOUNDS = 9,
        DWMWA_HAS_ICONIC_BITMAP = 10,
        DWMWA_DISALLOW_PEEK = 11,
        DWMWA_EXCLUDED_FROM_PEEK = 12,
        /// <summary>
        /// Has no explicit value and so follows the member before it, taking 13; adding a member
        /// above it changes that number.
        /// </summary>
        DWMWA_LAST
    }

    #endregion //WinAPI
}
