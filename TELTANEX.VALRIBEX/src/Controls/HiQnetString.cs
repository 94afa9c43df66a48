using System.Collections.Generic;
using System.Text;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The message that sets parameters to their current values, exactly as the program sends it
    /// when a parameter changes (IQMessaging.SendMultiSvSet, from this program's address), as
    /// text another controller can send as it is: the message bytes as two-digit hexadecimal
    /// numbers separated by commas. All parameters go into one message addressed to the object of
    /// the first item, so the items should all be parameters of that object; items without a
    /// state variable are left out. The program sends no percentage message, so asking for
    /// percent gives the same message.
    /// </summary>
    public class HiQnetString
    {
        /// <summary>
        /// The program's messaging channel, keeping the message it is asked to send.
        /// </summary>
        private class MessageCapture : IQMessaging
        {
            public IQFRAME Frame;

            protected override void Send(IQFRAME frame)
            {
                Frame = frame;
            }
        }

        private readonly byte[] _message;

        /// <param name="items">The parameters to set, all of one object</param>
        /// <param name="percent">A percentage message; the program has none, so it is ignored</param>
        public HiQnetString(List<StateVariableItem> items, bool percent)
        {
            List<SV_DATA_VAL> values = new List<SV_DATA_VAL>();
            IQNetAddress destination = null;
            foreach (StateVariableItem svi in items)
            {
                StateVariable sv = svi == null ? null : svi.SV;
                if (sv == null)
                {
                    continue;
                }
                if (destination == null)
                {
                    destination = svi.iAddr;
                }
                values.Add(new SV_DATA_VAL(svi.svID, sv.DataType, sv.Value));
            }

            MessageCapture capture = new MessageCapture();
            if (IQMessaging.GlobalMessaging != null)
            {
                capture.MyNode = IQMessaging.GlobalMessaging.MyNode;
            }
            capture.SendMultiSvSet(values.ToArray(), destination ?? new IQNetAddress());
            _message = capture.Frame.ToByteArray();
        }

        /// <summary>
        /// The message as two-digit hexadecimal bytes separated by commas, such as "00,06,00".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(_message.Length * 3);
            for (int i = 0; i < _message.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                sb.Append(_message[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
