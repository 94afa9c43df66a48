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
    }
}
