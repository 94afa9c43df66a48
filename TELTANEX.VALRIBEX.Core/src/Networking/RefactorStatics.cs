using System;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// Start-up facts the networking keeps for the whole program.
    /// </summary>
    public static class RefactorStatics
    {
        /// <summary>
        /// True when this copy of the program started while another one runs the listener and
        /// negotiates its own node address through it.
        /// </summary>
        public static bool SecondSAAttachingToHiQnetListener;
    }
}
