using System;
using System.Text;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Fills the macros ("slugs") in a label's text with the names of the parameter the label is
    /// bound to. The macros are:
    ///   $DEVICE    the device's name
    ///   $ADDRESS   the device's address
    ///   $VD        the virtual device's name
    ///   $OBJECT    the object's name
    ///   $PARAMETER the parameter's name
    /// For example "$DEVICE : $PARAMETER" on an output gain can read "Amp 3 : Gain". Macros are
    /// matched case-sensitively. A macro whose name is not known (the item is not attached, or the
    /// object has no virtual device) is left in the text as written.
    /// </summary>
    public static class SlugParser
    {
        public const string DEVICE = "$DEVICE";
        public const string ADDRESS = "$ADDRESS";
        public const string VD = "$VD";
        public const string OBJECT = "$OBJECT";
        public const string PARAMETER = "$PARAMETER";

        /// <summary>
        /// The text with every known macro replaced. Null text gives null; a null item, or text
        /// without a '$', gives the text unchanged.
        /// </summary>
        public static string Parse(string text, StateVariableItem svi)
        {
            if (string.IsNullOrEmpty(text) || svi == null || text.IndexOf('$') < 0)
            {
                return text;
            }

            TELTANEX.VALRIBEX.Storage.Object obj = svi.OBJ;
            Node node = (obj != null) ? obj.Node : null;
            VirtualDevice vd = (obj != null) ? obj.VirtualDevice : null;
            StateVariable sv = svi.SV;

            string deviceName = (node != null) ? node.DeviceName : null;
            string address = (node != null) ? node.Address.ToString() : (svi.iAddr != null ? svi.iAddr.node.ToString() : null);
            string vdName = (vd != null) ? vd.Name : null;
            string objectName = (obj != null) ? obj.Name : null;
            string parameterName = (sv != null) ? sv.Name : null;

            StringBuilder sb = new StringBuilder(text);
            // Longer macros are replaced first, so none is cut short by a shorter one that begins
            // the same way.
            Replace(sb, PARAMETER, parameterName);
            Replace(sb, ADDRESS, address);
            Replace(sb, DEVICE, deviceName);
            Replace(sb, OBJECT, objectName);
            Replace(sb, VD, vdName);
            return sb.ToString();
        }

        private static void Replace(StringBuilder sb, string macro, string value)
        {
            if (value != null)
            {
                sb.Replace(macro, value);
            }
        }
    }
}
