using System;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// Which warnings the user wants shown: the priority at or above which they are shown, their
    /// kinds and where they come from. The bits combine; the default of all kinds and sources at
    /// high priority is 0x3f8.
    /// </summary>
    [Flags]
    public enum WarningOptions : uint
    {
        WARNING_PRIORITY_DISABLE = 0x001,
        WARNING_PRIORITY_LOW = 0x002,
        WARNING_PRIORITY_MEDIUM = 0x004,
        WARNING_PRIORITY_HIGH = 0x008,
        WARNING_INFO = 0x010,
        WARNING_WARNN = 0x020,
        WARNING_ERROR = 0x040,
        WARNING_PROTOCOL = 0x080,
        WARNING_DEVICE = 0x100,
        WARNING_APPLICATION = 0x200
    }
}
