using System.Collections;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// Lengths in centimetres, one per wire pair of a cable.
    /// </summary>
    public struct cableDiag_length
    {
        public ushort[] len;
    }

    /// <summary>
    /// The result of the cable tests on one switch port. tests holds a bit per test asked for
    /// (0 revision, 1 cabling, 2 swap, 3 polarity, 4 skew, 5 unsupported); the arrays hold a
    /// value per wire pair. status indexes the cable check form's fault texts, rj11 its RJ11 texts.
    /// </summary>
    public struct cableDiag_data
    {
        public const int PAIRS = 4;
        public const int UNSUPPORTED_TESTS = 8;

        public byte port;
        public byte revision;
        public BitArray tests;
        public byte[] status;
        public ushort[] crosstalk;
        public cableDiag_length length;
        public byte rj11;
        public byte[] swap;
        public byte[] polarity;
        public cableDiag_length skew;
        public bool[] unsup_tests;

        public void Write(IQWriter w)
        {
            w.Write(port);
            w.Write(revision);
            int[] bits = new int[1];
            tests.CopyTo(bits, 0);
            w.Write((uint)bits[0]);
            w.WriteBytes(status);
            for (int i = 0; i < PAIRS; i++)
            {
                w.Write(crosstalk[i]);
                w.Write(length.len[i]);
                w.Write(skew.len[i]);
            }
            w.Write(rj11);
            w.WriteBytes(swap);
            w.WriteBytes(polarity);
            byte unsupported = 0;
            for (int i = 0; i < UNSUPPORTED_TESTS; i++)
            {
                if (unsup_tests[i])
                {
                    unsupported |= (byte)(1 << i);
                }
            }
            w.Write(unsupported);
        }

        public static cableDiag_data Read(IQReader r)
        {
            cableDiag_data d = new cableDiag_data();
            d.port = r.ReadByte();
            d.revision = r.ReadByte();
            d.tests = new BitArray(new int[] { r.ReadInt32() });
            d.status = r.ReadBytes(PAIRS);
            d.crosstalk = new ushort[PAIRS];
            d.length.len = new ushort[PAIRS];
            d.skew.len = new ushort[PAIRS];
            for (int i = 0; i < PAIRS; i++)
            {
                d.crosstalk[i] = r.ReadUInt16();
                d.length.len[i] = r.ReadUInt16();
                d.skew.len[i] = r.ReadUInt16();
            }
            d.rj11 = r.ReadByte();
            d.swap = r.ReadBytes(PAIRS);
            d.polarity = r.ReadBytes(PAIRS);
            byte unsupported = r.ReadByte();
            d.unsup_tests = new bool[UNSUPPORTED_TESTS];
            for (int i = 0; i < UNSUPPORTED_TESTS; i++)
            {
                d.unsup_tests[i] = (unsupported & (1 << i)) != 0;
            }
            return d;
        }
    }
}
