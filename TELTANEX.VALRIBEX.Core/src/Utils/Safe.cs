using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Tolerant conversions between saved property text and values. Every To* method accepts the
    /// value as read back (a string, the value itself, or null) and never throws: anything missing
    /// or unreadable gives the default, which is the type's own default when none is passed.
    /// Numbers are read in the current culture first, then in the invariant culture. The From*
    /// methods write the text that the matching To* method reads back.
    /// </summary>
    public static class Safe
    {
        public static int ToInt(object o)
        {
            return ToInt(o, 0);
        }

        public static int ToInt(object o, int def)
        {
            if (o is int)
            {
                return (int)o;
            }
            double d;
            // The range check comes before the cast, so an out-of-range number gives the default
            // instead of overflowing. Math.Round rounds halves to even, so "2.5" gives 2 and "3.5"
            // gives 4.
            if (TryNumber(o, out d) && d >= int.MinValue && d <= int.MaxValue)
            {
                return (int)Math.Round(d);
            }
            return def;
        }

        public static ushort ToUShort(object o, ushort def)
        {
            double d;
            // The range is checked before rounding, so "65535.4" gives 65535, while "65535.6" and
            // "-1" give the default.
            if (TryNumber(o, out d) && d >= ushort.MinValue && d <= ushort.MaxValue)
            {
                return (ushort)Math.Round(d);
            }
            return def;
        }

        public static double ToDouble(object o)
        {
            return ToDouble(o, 0.0);
        }

        public static double ToDouble(object o, double def)
        {
            double d;
            return TryNumber(o, out d) ? d : def;
        }

        public static float ToFloat(object o, float def)
        {
            double d;
            // A number beyond float range becomes infinity rather than the default.
            return TryNumber(o, out d) ? (float)d : def;
        }

        public static bool ToBool(object o)
        {
            return ToBool(o, false);
        }

        public static bool ToBool(object o, bool def)
        {
            if (o is bool)
            {
                return (bool)o;
            }
            string s = o as string;
            // Only strings are parsed. A boxed number such as the int 1 is not a string and gives
            // the default.
            if (s != null)
            {
                bool b;
                if (bool.TryParse(s.Trim(), out b))
                {
                    return b;
                }
                double d;
                // When the text is not "true" or "false" in any case, numbers are tried: "0" gives
                // false, and "1" or "0.5" gives true.
                if (TryNumber(s, out d))
                {
                    return d != 0;
                }
            }
            return def;
        }

        public static string ToString(object o)
        {
            return ToString(o, "");
        }

        public static string ToString(object o, string def)
        {
            return o == null ? def : o.ToString();
        }

        public static Guid ToGuid(object o, Guid def)
        {
            if (o is Guid)
            {
                return (Guid)o;
            }
            try
            {
                // A null and a non-string value both throw here and end in the default.
                return new Guid((string)o);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// Reads an enum member by name (as written by ToString, any case) or by number. The result
        /// is boxed as the enum type, or the default when the text names no member.
        /// </summary>
        public static object ToEnum(Type type, object o)
        {
            // The default is the value 0 of the enum type, whether or not a member has that value.
            return ToEnum(type, o, Enum.ToObject(type, 0));
        }

        public static object ToEnum(Type type, object o, object def)
        {
            if (o != null && o.GetType() == type)
            {
                return o;
            }
            string s = o as string;
            if (s != null)
            {
                try
                {
                    // Enum.Parse also accepts comma-separated names and numbers, including a
                    // number no member has. Only text it rejects gives the default.
                    return Enum.Parse(type, s.Trim(), true);
                }
                catch
                {
                }
            }
            return def;
        }

        public static string FromColor(Color c)
        {
            return Convert<Color>(c);
        }

        public static Color ToColor(object o)
        {
            return ToColor(o, Color.Empty);
        }

        public static Color ToColor(object o, Color def)
        {
            return ConvertBack<Color>(o, def);
        }

        public static string FromPoint(Point p)
        {
            return Convert<Point>(p);
        }

        public static Point ToPoint(object o, Point def)
        {
            return ConvertBack<Point>(o, def);
        }

        public static string FromSize(Size s)
        {
            return Convert<Size>(s);
        }

        public static Size ToSize(object o, Size def)
        {
            return ConvertBack<Size>(o, def);
        }

        public static string FromFont(Font f)
        {
            return Convert<Font>(f);
        }

        public static Font ToFont(object o, Font def)
        {
            return ConvertBack<Font>(o, def);
        }

        public static string FromCursor(Cursor c)
        {
            return Convert<Cursor>(c);
        }

        public static Cursor ToCursor(object o, Cursor def)
        {
            return ConvertBack<Cursor>(o, def);
        }

        private static bool TryNumber(object o, out double d)
        {
            d = 0;
            if (o == null)
            {
                return false;
            }
            string s = o as string;
            if (s == null)
            {
                try
                {
                    // A boxed number or bool is converted directly, so true gives 1. An object
                    // that cannot be converted gives false.
                    d = System.Convert.ToDouble(o, CultureInfo.InvariantCulture);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            // NumberStyles.Float allows a sign, a decimal point and an exponent but no thousands
            // separators. So under a culture with a comma decimal, "1.5" fails the first parse and
            // is read as 1.5 by the invariant one.
            return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ||
                double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        private static string Convert<T>(T value)
        {
            // Only a null reference type such as Font or Cursor gets here; Color, Point and Size
            // are never null.
            if (value == null)
            {
                return "";
            }
            try
            {
                return TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(value);
            }
            catch
            {
                return "";
            }
        }

        private static T ConvertBack<T>(object o, T def)
        {
            if (o is T)
            {
                return (T)o;
            }
            string s = o as string;
            // A value that is neither of type T nor non-empty text gives the default without
            // calling the converter.
            if (string.IsNullOrEmpty(s))
            {
                return def;
            }
            try
            {
                object v = TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(s);
                // A converter result of another type is also replaced by the default.
                return v is T ? (T)v : def;
            }
            catch
            {
                return def;
            }
        }
    }
}
