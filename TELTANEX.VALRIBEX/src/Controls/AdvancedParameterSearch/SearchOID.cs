/// 
/// OID = Object Identification.
/// 
using System;


namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    #region Public Types

    /// <summary>
    /// Bit flags to denote which item in the state variable was matched.
    /// </summary>
    [Flags]
    public enum EMatchType : ushort
    {
        /// <summary>
        /// Each level has one bit, from HQ through SV. Several matches OR together, so MatchVD |
        /// MatchSV is 0x42, and MatchNone is 0 with no bit set.
        /// </summary>
        MatchNone = 0x00,
        MatchHQ = 0x01,
        MatchVD = 0x02,
        MatchObjLvl1 = 0x04,
        MatchObjLvl2 = 0x08,
        MatchObjLvl3 = 0x10,
        MatchObjLvl4 = 0x20,
        MatchSV = 0x40,
    }

    /// <summary>
    /// This is a filter that is used to describe what specific part of an
    /// element is being searched for (which aspect of the filter criteria
    /// is being evaluated).
    /// </summary>
    [Flags]
    public enum TeltaNexAdvSrchFilterTypes : ulong
    {
        /// <summary>
        /// Each filter is a single bit, so filters combine with |. None is 0 and selects nothing.
        /// </summary>
        None					= 0x0,
        HiQnetAddress			= 0x00001,
        HiQnetClassName			= 0x00002,
        HiQnetClassId			= 0x00004,
        HiQnetName				= 0x00008,
        HiQnetProductName		= 0x00010,
        DeviceId				= 0x00020,
        HiQnetNodeAccessControl	= 0x00040,
        HiQnetDynamicDevice		= 0x00080,
        /// <summary>
        /// After DeletedDevice (0x00100), the bit 0x00200 has no member; the next flag is 0x00400.
        /// </summary>
        DeletedDevice			= 0x00100,
        //-------
        HiQnetVDAccessControl	= 0x00400,
        //-------
        HiQnetObjectName		= 0x00800,
        HiQnetObjAddress		= 0x01000,
        HiQnetObjectAccessControl = 0x02000,
        HiQnetObjType			= 0x04000,

        //-------
        HiQnetSVId				= 0x08000,
        HiQnetSVName			= 0x10000,
        HiQnetSVType			= 0x20000,
        HiQnetSVAccessControl	= 0x40000
    }

    /// <summary>
    /// Callback required to be registered by the Advanced searching mechanism.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public delegate bool APSSearchFilterHandler(object obj);

    /// <param name="matchType"></param>
    public delegate void AdvSearchUserChoiceChangedHandler(EMatchType matchType);
    #endregion
}
