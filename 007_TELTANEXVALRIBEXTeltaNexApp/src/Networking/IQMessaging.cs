using System.Collections.Generic;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// The channel a device model uses to send messages to its device. Parameter values that
    /// arrive from devices are queued by the receiving thread and put into the state variables on
    /// the UI thread by ProcessSVsIntoStorage. Requests to devices are queued in the order they
    /// are made and taken out by the network layer (TryDequeueRequest), which sends them.
    /// </summary>
    public class IQMessaging
    {
        private static IQMessaging _globalMessaging;

        private readonly Queue<KeyValuePair<StateVariable, object>> _received = new Queue<KeyValuePair<StateVariable, object>>();
        private readonly Queue<IQRequest> _requests = new Queue<IQRequest>();

        /// <summary>
        /// The program's messaging channel, or null while the program runs without a network.
        /// </summary>
        public static IQMessaging GlobalMessaging
        {
            get { return _globalMessaging; }
            set { _globalMessaging = value; }
        }

        /// <summary>
        /// Asks a device for the values of attributes; the device answers with their values.
        /// The request is queued for the network layer.
        /// </summary>
        /// <param name="attributes">The attributes asked for (ID and value type)</param>
        /// <param name="dest">The device (node address) asked</param>
        public void SendGetAttributesInfo(ATTRIB_DATA[] attributes, IQNetAddress dest)
        {
            if (attributes == null || attributes.Length == 0 || dest == null)
            {
                return;
            }
            QueueRequest(new IQRequest(eIQRequestType.GetAttributes, dest, attributes));
        }

        /// <summary>
        /// Queues a request for the network layer.
        /// </summary>
        protected void QueueRequest(IQRequest request)
        {
            lock (_requests)
            {
                _requests.Enqueue(request);
            }
        }

        /// <summary>
        /// Takes the oldest request waiting to be sent; false when there is none.
        /// </summary>
        protected bool TryDequeueRequest(out IQRequest request)
        {
            lock (_requests)
            {
                if (_requests.Count == 0)
                {
                    request = null;
                    return false;
                }
                request = _requests.Dequeue();
                return true;
            }
        }

        /// <summary>
        /// Queues a value received for a state variable.
        /// </summary>
        protected void QueueReceivedValue(StateVariable sv, object value)
        {
            lock (_received)
            {
                _received.Enqueue(new KeyValuePair<StateVariable, object>(sv, value));
            }
        }

        /// <summary>
        /// Puts the received values into their state variables and tells the listeners that the
        /// value was read from the device.
        /// </summary>
        public void ProcessSVsIntoStorage()
        {
            while (true)
            {
                KeyValuePair<StateVariable, object> item;
                lock (_received)
                {
                    if (_received.Count == 0)
                    {
                        return;
                    }
                    item = _received.Dequeue();
                }
                item.Key.Value = item.Value;
                item.Key.FireChangeNotification(this, eSvChangeType.PersistentRead);
            }
        }
    }
}
