using System.Text;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Text conversions.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// The bytes as text, one character per byte; "" for null.
        /// </summary>
        public static string ByteArrayToString(byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }
            StringBuilder text = new StringBuilder(bytes.Length);
            foreach (byte b in bytes)
            {
                text.Append((char)b);
            }
            return text.ToString();
        }
    }
}
