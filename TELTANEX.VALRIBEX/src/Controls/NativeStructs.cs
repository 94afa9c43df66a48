// ABSTRACT:  This file contains native structures used for icon and bitmap handling.
using System;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Icon information structure
    /// </summary>
    public struct ICONINFO
    {
        /// <summary>
        /// C# structs get sequential layout by default, so the field order here is the memory order
        /// native code sees. Reordering the fields changes the layout.
        /// </summary>
        public int fIcon;
        public int xHotspot;
        public int yHotspot;
        public IntPtr hbmMask;
        public IntPtr hbmColor;
        public int width;
    }

    /// <summary>
    /// Color entry of a bitmap palette
    /// </summary>
    internal struct RGBQUAD
    {
        /// <summary>
        /// Blue comes first, then green, red and reserved, one byte each, four bytes per entry.
        /// </summary>
        public byte rgbBlue;
        public byte rgbGreen;
        public byte rgbRed;
        public byte rgbReserved;
    }
}
