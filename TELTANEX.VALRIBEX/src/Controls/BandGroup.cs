/*
 * Tracks equalizer bands. Each EqBand pairs a band number and its parameter set with a gain state
 * variable, and reports whether the band is reserved, in use or free. BandGroup gathers bands and
 * filters them by those states. BandGroupIndex keys a group by device and channel. Gain changes
 * pass from the state variable's SvChanged event through EqBand to its own GainChanged event.
 * IsInUse, IsAvailable and Clear read the gain directly, so SetGainParameter must come first.
 */
namespace TELTANEX.VALRIBEX.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using TELTANEX.VALRIBEX.Graphs;
    using TELTANEX.VALRIBEX.Storage;

    public class EqBand : IDisposable
    {
        /// <summary>
        /// Gain state variable set by SetGainParameter. Its UnitValue decides IsInUse, and Clear
        /// writes zero into it, which marks the band as not in use.
        /// </summary>
        private StateVariable _gainParameter;

        public EqBand(int bandNumber)
        {
            this.BandNumber = bandNumber;

            this.Parameters = new PEQ_Params();
        }

        public int BandNumber { get; private set; }

        public PEQ_Params Parameters { get; private set; }

        public bool IsReserved
        {
            // Bands numbered 6 or below are reserved and never count as available. For example,
            // band 6 is reserved and band 7 is not.
            get { return this.BandNumber <= 6; }
        }

        public bool IsInUse
        {
            // A band counts as in use when its gain is nonzero, so a gain of exactly 0 frees it.
            get { return this._gainParameter.UnitValue != 0; }
        }

        public bool IsAvailable
        {
            get { return !this.IsReserved && !this.IsInUse; }
        }

        public event GainChangedDelegate GainChanged;

        public void Clear()
        {
            this._gainParameter.UnitValue = 0;
        }

        public void SetGainParameter(StateVariable gain)
        {
            this._gainParameter = gain;

            // Each call adds a handler to the given variable. Dispose removes the handler only
            // from the last variable set.
            this._gainParameter.SvChanged += this.Gain_SvChanged;
        }

        public void Dispose()
        {
            if (this._gainParameter is StateVariable)
            {
                this._gainParameter.SvChanged -= this.Gain_SvChanged;

                this._gainParameter = null;
            }
        }

        private void Gain_SvChanged(object sender, StateVariable sv, eSvChangeType type)
        {
            // Only value sets are forwarded, and other change types are ignored. Nothing is raised
            // when no handler is attached.
            if (this.GainChanged != null && type == eSvChangeType.SetValue)
            {
                this.GainChanged(this.BandNumber, sv.UnitValue);
            }
        }

        public delegate void GainChangedDelegate(int bandNumber, double unitValue);
    }

    public class BandGroup : Collection<EqBand>
    {
        public BandGroup() 
            : base()
        {
            this.BypassParameters = new List<StateVariable>();
        }

        public List<StateVariable> BypassParameters { get; private set; }

        public List<EqBand> AvailableBands
        {
            get
            {
                // Each read builds a new list from the current band states.
                return (from band in this
                        where band.IsAvailable
                        select band).ToList();
            }
        }

        public List<EqBand> UsedBands
        {
            get
            {
                return (from band in this
                        where band.IsInUse
                        select band).ToList();
            }
        }

        public int NumberOfBandsAvailable
        {
            get
            {
                return (from band in this
                        where band.IsAvailable
                        select band).Count();
            }
        }

        public List<EqBand> ReservedBands
        {
            get { return (from band in this where band.IsReserved select band).ToList(); }
        }

        public bool IsCompatibleWith(BandGroup other)
        {
            if (other != null && other.Count > 0 && this.Count > 0)
            {
                // The first band's filter-type class ID is the reference. The other group is
                // compatible only if every one of its bands has that ID. For example, with 3 bands
                // of which 2 match, the count is 2, not 3, so the result is false.
                var typeClassId = this[0].Parameters._FilterTypeSVI.svClassID;

                return (from band in other
                        where band.Parameters._FilterTypeSVI.svClassID == typeClassId
                        select band).Count() == other.Count;
            }

            // A null or empty group on either side counts as compatible.
            return true;
        }
    }

    public class BandGroupIndex
    {
        public BandGroupIndex(ChannelData channelData)
        {
            this.DeviceId = channelData.DeviceId;
            this.ChannelNumber = channelData.Number;
        }

        public ushort DeviceId { get; private set; }

        public int ChannelNumber { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as BandGroupIndex;

            if (other != null)
            {
                if (other.DeviceId.Equals(this.DeviceId))
                {
                    return other.ChannelNumber.Equals(this.ChannelNumber);
                }
            }

            return false;
        }

        public override int  GetHashCode()
        {
            // XOR of the two keys, so different pairs can collide. Device 1 channel 2 and device 2
            // channel 1 both give 3, and Equals still tells them apart.
            return (this.DeviceId ^ this.ChannelNumber);
        }

        public override string ToString()
        {
            return string.Format("Device {0} : Channel {1}", this.DeviceId, this.ChannelNumber);
        }
    }
}
