using System.Runtime.InteropServices;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// The same 32 bits seen as a float and as an unsigned integer, so a 32-bit pattern (such as a
    /// CRC) can be kept in a float field and read back unchanged.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct FloatUIntUnion
    {
        [FieldOffset(0)]
        public float _float;

        [FieldOffset(0)]
        public uint _uint32;
    }
}
