/*
 * Bundles what is known about one discovered device: the discovery frame, its decoded discovery
 * payload and its TCP/IP network details, all fixed at construction. A get-attributes frame can be
 * set later, and setting it rebuilds the decoded attributes payload, so GetAttributesFrame and
 * GetAttributesPayload always change together.
 */
using TELTANEX.VALRIBEX.Networking;

namespace TELTANEX.VALRIBEX.Components
{
    public class DiscoTCPIPNetworkInfo
    {
        IQFRAME _discoFrame;
        M_IQINFO_DISCO _discoPayload;
        TCPIPNetworkInfo _netInfo;
        IQFRAME _getAttributesFrame;
        M_IQINFO_GETATTRIBUTES _getAttributesPayload;

        public IQFRAME DiscoFrame { get { return _discoFrame; } }
        public M_IQINFO_DISCO DiscoPayload { get { return _discoPayload; } }
        public TCPIPNetworkInfo NetInfo { get { return _netInfo; } }
        public IQFRAME GetAttributesFrame
        {
            get { return _getAttributesFrame; }
            set
            {
                _getAttributesFrame = value;

                // A null frame clears the payload. A frame whose Payload is null still yields an
                // empty M_IQINFO_GETATTRIBUTES rather than null.
                if (_getAttributesFrame == null)
                {
                    _getAttributesPayload = null;
                }
                else
                {
                    _getAttributesPayload = new M_IQINFO_GETATTRIBUTES();

                    if (_getAttributesFrame.Payload != null)
                    {
                        _getAttributesPayload.FromByteArray(_getAttributesFrame.Payload);
                        // Twiddle runs only after FromByteArray has filled the object from the
                        // frame bytes.
                        _getAttributesPayload.Twiddle();
                    }
                }
            }
        }

        public M_IQINFO_GETATTRIBUTES GetAttributesPayload { get { return _getAttributesPayload; } }

        public DiscoTCPIPNetworkInfo(
            IQFRAME frame, M_IQINFO_DISCO payload, TCPIPNetworkInfo netInfo)
        {
            _discoFrame = frame;
            _discoPayload = payload;
            _netInfo = netInfo;
        }
    }
}
