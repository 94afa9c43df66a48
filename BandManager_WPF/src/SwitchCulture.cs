using System.Globalization;
using System.Threading;

namespace BandManager_WPF
{
    public static class SwitchCulture
    {
        // Gets the current thread culture in IETF language tag format.
        public static string CurrentLocale { get { return Thread.CurrentThread.CurrentCulture.IetfLanguageTag; } }

        /// <summary>
        /// The single saved culture that Revert and ToEnglish(false) restore. Null means nothing is
        /// saved. It is static, so it is shared across threads.
        /// </summary>
        private static CultureInfo oldCulture;

        public static void ToEnglish(bool setToEnglish)
        {
            if (setToEnglish)
            {
                // Returns early so a repeated call does not overwrite the saved culture when a
                // culture is already saved and the current culture is en-US.
                if (oldCulture != null && Thread.CurrentThread.CurrentCulture.IetfLanguageTag == "en-US")
                    return;
                oldCulture = Thread.CurrentThread.CurrentCulture;
                // Only CurrentCulture (formatting) changes; CurrentUICulture, which picks
                // resources, is left as is.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            }
            else if (oldCulture != null)
            {
                Thread.CurrentThread.CurrentCulture = oldCulture;
                oldCulture = null;
            }
        }

        public static void ToSpecified(string newLocale)
        {
            if (oldCulture != null && Thread.CurrentThread.CurrentCulture.IetfLanguageTag == newLocale)
                return;
            oldCulture = Thread.CurrentThread.CurrentCulture;
            // An unknown tag throws CultureNotFoundException here. By then oldCulture already
            // holds the unchanged current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(newLocale);
        }

        public static void Revert()
        {
            if (oldCulture != null)
            {
                Thread.CurrentThread.CurrentCulture = oldCulture;
                oldCulture = null;
            }
        }
    }
}
