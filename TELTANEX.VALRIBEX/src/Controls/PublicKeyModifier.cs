using System;
using System.Text;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Works on assembly display names such as "Lib, Version=1.0.0.0, Culture=neutral,
    /// PublicKeyToken=0123456789abcdef". Saved panels name the assembly of each control; with the
    /// key token set to null the name still loads when the assembly has been rebuilt or re-signed.
    /// </summary>
    public static class PublicKeyModifier
    {
        private const string TOKEN_KEY = "PublicKeyToken";

        /// <summary>
        /// The assembly name with its PublicKeyToken part set to "null"; every other part is kept
        /// as it was. A name without a token, or null or empty text, is returned unchanged.
        /// </summary>
        public static string NullifyPublicToken(string assemblyName)
        {
            if (string.IsNullOrEmpty(assemblyName))
            {
                return assemblyName;
            }
            string[] parts = assemblyName.Split(',');
            StringBuilder sb = new StringBuilder(assemblyName.Length);
            bool changed = false;
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i];
                string trimmed = part.Trim();
                int eq = trimmed.IndexOf('=');
                if (eq > 0 && string.Equals(trimmed.Substring(0, eq).Trim(), TOKEN_KEY, StringComparison.OrdinalIgnoreCase))
                {
                    // The leading space of the part is kept, so the rest of the name keeps its layout.
                    string lead = part.Substring(0, part.Length - part.TrimStart().Length);
                    part = lead + TOKEN_KEY + "=null";
                    changed = true;
                }
                if (i > 0)
                {
                    sb.Append(',');
                }
                sb.Append(part);
            }
            return changed ? sb.ToString() : assemblyName;
        }
    }
}
