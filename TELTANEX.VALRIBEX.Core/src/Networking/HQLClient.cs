using System.Threading;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// The side of this program that would share the device network through a separate listener
    /// program. That program holds a named mutex while it runs.
    /// </summary>
    public static class HQLClient
    {
        public const string LISTENER_MUTEX_NAME = "TELTANEX.VALRIBEX.HiQnetListener";

        /// <summary>
        /// True while the listener program runs.
        /// </summary>
        public static bool IsHiQnetListenerRunning
        {
            get
            {
                Mutex mutex;
                if (Mutex.TryOpenExisting(LISTENER_MUTEX_NAME, out mutex))
                {
                    mutex.Dispose();
                    return true;
                }
                return false;
            }
        }
    }
}
