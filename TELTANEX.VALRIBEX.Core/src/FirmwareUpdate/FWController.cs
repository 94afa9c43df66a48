/*
 * Runs firmware updates for several devices, each on its own block by block. Updates are kept by
 * device address in _updates; BeginFirmwareUpdate sends each its block 0. Each FlashWriteReply
 * advances that device and sends its next block, and a timer ticking every second fails any device
 * silent longer than BLOCK_TIMEOUT. Finish removes an update and reports it once. Init must come
 * before BeginFirmwareUpdate so replies are heard; replies and timer ticks arrive on other
 * threads, so _updates is locked, and callbacks run outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TELTANEX.VALRIBEX.Networking;

namespace TELTANEX.VALRIBEX.FirmwareUpdate
{
    /// <summary>
    /// Sends firmware to devices: each device gets the blocks of its update one FlashWrite
    /// message at a time, the next once it answered that it took the last; a device that
    /// refuses a block or does not answer within BLOCK_TIMEOUT milliseconds fails. Progress,
    /// success and failure go to the update's callbacks, or to this controller's listeners.
    /// </summary>
    public class FWController
    {
        /// <summary>
        /// Measured from the last send; checked once a second, so a silent device is failed between
        /// 5 and about 6 seconds after it.
        /// </summary>
        public const int BLOCK_TIMEOUT = 5000;

        private readonly IQMessaging _messaging;
        private readonly Router _network;
        /// <summary>
        /// Keyed by device address; adding an update for the same address again replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<ushort, NodeFirmwareUpdate> _updates = new Dictionary<ushort, NodeFirmwareUpdate>();
        private Timer _timeoutTimer;

        public event AbortUpdateProcessDelegate abortUpdate;
        public event DeviceUpdateCompletedDelegate completeUpdate;
        public event UpdateDeviceStatusDelegate statusUpdate;

        public FWController(IQMessaging messaging, Router network)
        {
            _messaging = messaging;
            _network = network;
        }

        /// <summary>
        /// Starts listening for the devices' answers.
        /// </summary>
        public void Init()
        {
            _messaging.ReceiveFrame += new FrameReceivedHandler(Messaging_ReceiveFrame);
        }

        /// <summary>
        /// Stops: updates still running are dropped without further word.
        /// </summary>
        public void Term()
        {
            // A new delegate instance still removes the one added in Init, since delegates compare
            // equal by target and method.
            _messaging.ReceiveFrame -= new FrameReceivedHandler(Messaging_ReceiveFrame);
            if (_timeoutTimer != null)
            {
                _timeoutTimer.Dispose();
                _timeoutTimer = null;
            }
            lock (_updates)
            {
                _updates.Clear();
            }
        }

        public void AddFirmwareUpdateObject(ushort address, NodeFirmwareUpdate nfu)
        {
            lock (_updates)
            {
                _updates[address] = nfu;
            }
        }

        /// <summary>
        /// Sends every device its first block.
        /// </summary>
        public void BeginFirmwareUpdate()
        {
            List<NodeFirmwareUpdate> updates;
            lock (_updates)
            {
                // Copied under the lock so the sends happen outside it.
                updates = new List<NodeFirmwareUpdate>(_updates.Values);
            }
            foreach (NodeFirmwareUpdate nfu in updates)
            {
                SendBlock(nfu);
            }
            // Created only after all first blocks are out; first tick after 1 second, then every
            // second.
            _timeoutTimer = new Timer(new TimerCallback(CheckTimeouts), null, 1000, 1000);
        }

        private void SendBlock(NodeFirmwareUpdate nfu)
        {
            // Stamped before sending, so the timeout counts from the send.
            nfu.LastSent = DateTime.Now;
            // BlocksTaken, the number of blocks accepted so far, is also the index of the next
            // block to send; the index, total count, bundle version, block data and device address
            // go out.
            _messaging.SendFlashWrite((ushort)nfu.BlocksTaken, (ushort)nfu.Blocks.Count, nfu.Bundle.version,
                nfu.Blocks[nfu.BlocksTaken], new IQNetAddress(nfu.Address));
        }

        private void Messaging_ReceiveFrame(IQFRAME frame)
        {
            if (frame.Header.MessageType != eIQMessageType.FlashWriteReply)
            {
                return;
            }
            NodeFirmwareUpdate nfu;
            lock (_updates)
            {
                // Replies from devices with no running update, or one already finished, are
                // ignored.
                if (!_updates.TryGetValue(frame.Header.Src.node, out nfu))
                {
                    return;
                }
            }
            // The reply carries the block index as a UInt16, then whether the device accepted it.
            IQReader r = new IQReader(frame.Payload);
            ushort block = r.ReadUInt16();
            if (!r.ReadBool())
            {
                Finish(nfu, "The device refused firmware block " + block + ".");
                return;
            }
            // Progress follows the index the device reports: block 3 accepted gives BlocksTaken 4,
            // so Blocks[4] goes next.
            nfu.BlocksTaken = block + 1;
            // The update's own callback takes precedence over the controller's event; the same
            // holds for completion and abort below.
            UpdateDeviceStatusDelegate status = nfu.StatusCallback ?? statusUpdate;
            if (status != null)
            {
                status(nfu.Address, (ushort)nfu.CurrentProgressPercent);
            }
            // With 10 blocks, the reply for block 9 makes BlocksTaken 10, equal to the count, so
            // the update finishes as a success.
            if (nfu.BlocksTaken < nfu.Blocks.Count)
            {
                SendBlock(nfu);
            }
            else
            {
                Finish(nfu, null);
            }
        }

        private void CheckTimeouts(object state)
        {
            // Collected under the lock but finished outside it, because Finish takes the lock
            // itself and then calls callbacks.
            List<NodeFirmwareUpdate> late = new List<NodeFirmwareUpdate>();
            lock (_updates)
            {
                foreach (NodeFirmwareUpdate nfu in _updates.Values)
                {
                    if ((DateTime.Now - nfu.LastSent).TotalMilliseconds > BLOCK_TIMEOUT)
                    {
                        late.Add(nfu);
                    }
                }
            }
            foreach (NodeFirmwareUpdate nfu in late)
            {
                Finish(nfu, "The device did not answer.");
            }
        }

        /// <summary>
        /// Ends a device's update: a success without a reason, else a failure.
        /// </summary>
        private void Finish(NodeFirmwareUpdate nfu, string failure)
        {
            lock (_updates)
            {
                // Remove fails when the update already ended, e.g. a timeout racing a final reply,
                // so each update is reported exactly once.
                if (!_updates.Remove(nfu.Address))
                {
                    return;
                }
            }
            // A null failure reason means success.
            if (failure == null)
            {
                DeviceUpdateCompletedDelegate completed = nfu.CompletedCallback ?? completeUpdate;
                if (completed != null)
                {
                    completed(nfu.Address);
                }
            }
            else
            {
                AbortUpdateProcessDelegate abort = nfu.AbortCallback ?? abortUpdate;
                if (abort != null)
                {
                    abort(nfu.Address, failure);
                }
            }
        }
    }
}
