namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Text helpers.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// The bytes as text, one character a byte (so a binary block can be searched for the
        /// plain text it holds).
        /// </summary>
        public static string ByteArrayToString(byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }
            char[] chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                chars[i] = (char)bytes[i];
            }
            return new string(chars);
        }
    }
}
