using System;

namespace TELTANEX.VALRIBEX.Utils
{
    public static class MacAddress
    {
        /// <summary>
        /// A hardware address as two hex digits a byte, with a separator between bytes, e.g.
        /// "00-1A-2B-3C-4D-5E".
        /// </summary>
        public static string FormatMacAddress(byte[] mac, char separator)
        {
            return BitConverter.ToString(mac ?? new byte[0]).Replace('-', separator);
        }
    }
}
