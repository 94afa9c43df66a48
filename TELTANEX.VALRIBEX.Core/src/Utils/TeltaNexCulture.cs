using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// The culture numbers are read and written in. Venue and panel files are written in the fixed
    /// serialization culture, so they load the same on every machine; while one is read or
    /// written the caller pushes that culture, which becomes the thread's culture (so plain
    /// ToString and Parse calls use it), and pops it afterwards. Pushes nest: each pop puts back
    /// the culture that was in use before the matching push. Each thread has its own stack.
    /// </summary>
    public static class TeltaNexCulture
    {
        private static readonly CultureInfo _serializationCulture = CultureInfo.GetCultureInfo("en-US");

        [ThreadStatic]
        private static Stack<CultureInfo[]> _stack;

        /// <summary>
        /// The culture venue and panel files are written in (US English: '.' for decimals).
        /// </summary>
        public static CultureInfo SerializationCulture
        {
            get { return _serializationCulture; }
        }

        /// <summary>
        /// The culture numbers are currently shown and read in: the last one pushed, or the
        /// thread's culture when none is pushed.
        /// </summary>
        public static CultureInfo VenueCulture
        {
            get
            {
                if (_stack != null && _stack.Count > 0)
                {
                    return _stack.Peek()[0];
                }
                return Thread.CurrentThread.CurrentCulture;
            }
        }

        /// <summary>
        /// True when number text in the venue culture uses other separators than the serialization
        /// culture, so saved numbers have to be translated for display and entry.
        /// </summary>
        public static bool NeedsTranslation
        {
            get
            {
                NumberFormatInfo venue = VenueCulture.NumberFormat;
                NumberFormatInfo saved = _serializationCulture.NumberFormat;
                return venue.NumberDecimalSeparator != saved.NumberDecimalSeparator
                    || venue.NumberGroupSeparator != saved.NumberGroupSeparator;
            }
        }

        /// <summary>
        /// Makes culture the venue culture and the thread's culture until the matching
        /// PopVenueCulture. A null culture pushes the serialization culture.
        /// </summary>
        public static void PushVenueCulture(CultureInfo culture)
        {
            if (culture == null)
            {
                culture = _serializationCulture;
            }
            if (_stack == null)
            {
                _stack = new Stack<CultureInfo[]>();
            }
            Thread thread = Thread.CurrentThread;
            // The culture in use before the push is kept beside the pushed one, to put back on pop.
            _stack.Push(new CultureInfo[] { culture, thread.CurrentCulture });
            thread.CurrentCulture = culture;
        }

        /// <summary>
        /// Pushes the serialization culture, for reading or writing a file.
        /// </summary>
        public static void PushSerializationVenueCulture()
        {
            PushVenueCulture(_serializationCulture);
        }

        /// <summary>
        /// Ends the last push and puts back the culture that was in use before it. Does nothing
        /// when nothing is pushed.
        /// </summary>
        public static void PopVenueCulture()
        {
            if (_stack == null || _stack.Count == 0)
            {
                return;
            }
            CultureInfo[] entry = _stack.Pop();
            Thread.CurrentThread.CurrentCulture = entry[1];
        }
    }
}
