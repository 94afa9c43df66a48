/*
 * Managed mirrors of Win32 bitmap and cursor-file structures, with fields declared in the same
 * order and widths as the native layouts.
 */
namespace TELTANEX.VALRIBEX.Controls
{
    internal struct BITMAPINFO
    {
        public BITMAPINFOHEADER bih;
        public RGBQUAD[] clrTab;
    }

    /// <summary>
    /// Field order and sizes follow the Win32 BITMAPINFOHEADER: nine 4-byte fields and two 2-byte
    /// fields, 40 bytes in all.
    /// </summary>
    internal struct BITMAPINFOHEADER
    {
        public int biSize;
        public int biWidth;
        public int biHeight;
        public short biPlanes;
        public short biBitCount;
        public int biCompression;
        public int biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public int biClrUsed;
        public int biClrImportant;
    }

    /// <summary>
    /// Matches one 16-byte entry of a .cur file directory, where the two short fields hold the
    /// cursor hotspot.
    /// </summary>
    internal struct CURSORDIRENTRY
    {
        public byte bWidth;
        public byte bHeight;
        public byte bColorCount;
        public byte bReserved;
        public short wXHotspot;
        public short wYHotspot;
        public int lBytesInRes;
        public int dwImageOffset;
    }
}
