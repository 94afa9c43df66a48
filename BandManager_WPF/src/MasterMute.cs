/*
 * Drives a master mute over a set of state variables: pressing it saves the current value of each
 * variable and sets it to true, and releasing it writes the saved values back. It subscribes to
 * the change events of each variable it is given. When a value changes from elsewhere while the
 * mute is on, it drops the saved values and raises MuteAbortedEvent so the UI can show the mute as
 * off. The _changingStates flag keeps its own writes from counting as such outside changes.
 */
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace BandManager_WPF
{
    public class MasterMute : System.IDisposable
    {
        public delegate void MuteAborted();

        public event MuteAborted MuteAbortedEvent;

        private List<StateVariableItem> _sviList = new List<StateVariableItem>();
        private bool _currentlyOn;
        /// <summary>
        /// Values saved at the last press, keyed by item; cleared on each press and on an abort, so
        /// a release that follows an abort restores nothing.
        /// </summary>
        private Dictionary<StateVariableItem, object> _sviValueSet;
        private bool _changingStates;
        bool disposing;

        public MasterMute()
        {
            _sviValueSet = new Dictionary<StateVariableItem, object>();
        }

        public void AssignSVToMasterMute(StateVariable sv)
        {
            StateVariableItem svi = new StateVariableItem(sv);
            _sviList.Add(svi);
            svi.SubscribeSvChangedEvents(new SvChangeHandler(svChanged));
        }

        public void MasterMutePressed(bool on)
        {
            // NOTE: if the _sviList is empty on MasterMutePressed, the Mute All button does not function

            if (on)     // master mute button pressed
            {
                _changingStates = true;
                _sviValueSet.Clear();
                foreach (StateVariableItem svi in _sviList)
                {
                    _sviValueSet.Add(svi, svi.SV.Value);    // store previous state value for restoration when this mute is turned off
                    svi.SV.SetValue(this, true);            // set state var value to true
                }
                _changingStates = false;
                _currentlyOn = true;
            }
            else        // master mute button unpressed
            {
                _changingStates = true;
                foreach (KeyValuePair<StateVariableItem, object> svToValue in _sviValueSet)
                {
                    if (svToValue.Key.SV != null)
                        svToValue.Key.SV.SetValue(this, svToValue.Value);    // restore previous value state var
                }
                _changingStates = false;
                _currentlyOn = false;
            }
        }

        /// <summary>
        /// Ignores change types other than value changes, and any change made while the mute is
        /// off.
        /// </summary>
        void svChanged(object Sender, StateVariable sv, eSvChangeType type)
        {
            if (_changingStates) return;

            if (type ==  eSvChangeType.Value)
            {
                if (_currentlyOn) MasterMuteAborted();      // force update of UI
            }
        }

        void MasterMuteAborted()
        {
            _sviValueSet.Clear();
            _currentlyOn = false;
            if (MuteAbortedEvent != null)
            {
                MuteAbortedEvent();
            }
        }

        public void Cleanup()
        {
            _sviValueSet.Clear();

            foreach (StateVariableItem svi in _sviList)
            {
                svi.UnsubscribeSvChangedEvents(new SvChangeHandler(svChanged));
            }

            _sviList.Clear();

            MuteAbortedEvent = null;
        }

        /* IDisposable implementation */
        public void Dispose()
        {
            // The flag makes any second Dispose call do nothing.
            if (!disposing)
            {
                disposing = true;
                Cleanup();
            }
        }

        public void RemoveSVFromMasterMute(StateVariableItem svi)
        {
            _sviList.Remove(svi);
            svi.UnsubscribeSvChangedEvents(new SvChangeHandler(svChanged));
        }
    }
}
