namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// The payload of a message, or a part of one, that turns into bytes and back.
    /// </summary>
    public abstract class M_IQMESSAGE
    {
        public abstract byte[] ToByteArray();

        public abstract void FromByteArray(byte[] data);
    }
}
