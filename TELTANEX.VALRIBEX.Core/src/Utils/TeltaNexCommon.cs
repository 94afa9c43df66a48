using System;
using System.ComponentModel;
using System.Reflection;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Small helpers shared across the program.
    /// </summary>
    public static class TeltaNexCommon
    {
        /// <summary>
        /// True for a device of the PCM family, named by its class name.
        /// </summary>
        public static bool IsPCMDevice(string className)
        {
            return className != null && className.StartsWith("PCM", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for a device of the BSS family, named by its class name.
        /// </summary>
        public static bool IsBssDevice(string className)
        {
            return className != null && className.StartsWith("BSS", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Brings a venue view zoom saved before version 2.2 up to date: positions are now stored
        /// three times as large, so the zoom that shows the venue as before is a third of the
        /// saved one, kept within min and max.
        /// </summary>
        public static void UpconvertScale(ref double scale, double min, double max)
        {
            scale = Math.Max(min, Math.Min(max, scale / 3));
        }

        /// <summary>
        /// The text of an enum member's Description attribute, or its name when it has none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                DescriptionAttribute[] attrs = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs.Length > 0)
                {
                    return attrs[0].Description;
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// The name with the number in brackets at its end, in place of a bracketed number it
        /// already ends with: "Panel" and 2 give "Panel (2)", and so does "Panel (1)".
        /// </summary>
        public static string SetNumberInBrackets(string name, int number)
        {
            string baseName = System.Text.RegularExpressions.Regex.Replace(name, @" ?\(\d+\)$", "");
            return string.Format("{0} ({1})", baseName, number);
        }
    }
}
