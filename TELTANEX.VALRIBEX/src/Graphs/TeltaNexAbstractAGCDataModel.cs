using System;
using System.Collections.Generic;

using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// The values of an automatic gain control (AGC) and their change events. A model binds
    /// them to the device's parameters (see TeltaNexAGCDataModel) and raises the event of a
    /// value when its parameter changes; an AGC curve draws from the values.
    /// </summary>
    public abstract class TeltaNexAbstractAGCDataModel : TeltaNexComplexDataModel
    {
        public event BoolDataChangeHandler ActiveChanged;
        public event DoubleDataChangeHandler TargetChanged;
        public event DoubleDataChangeHandler GainChanged;
        public event DoubleDataChangeHandler WindowChanged;
        public event DoubleDataChangeHandler LowThresholdChanged;
        public event DoubleDataChangeHandler LimiterThresholdChanged;

        public abstract bool Active { get; set; }
        public abstract bool ActiveIsWriteable { get; }
        public abstract double Target { get; set; }
        public abstract bool TargetIsWriteable { get; }
        public abstract double Gain { get; set; }
        public abstract bool GainIsWriteable { get; }
        public abstract double Window { get; set; }
        public abstract bool WindowIsWriteable { get; }
        public abstract double LowThreshold { get; set; }
        public abstract bool LowThresholdIsWriteable { get; }
        public abstract bool hasLimiter { get; }
        public abstract double LimiterThreshold { get; set; }
        public abstract bool LimiterThresholdIsWriteable { get; }

        /// <summary>Subscribes the value handlers to the parameters' change notifications.</summary>
        protected abstract void AttachSviHandlers();

        /// <summary>Removes what AttachSviHandlers subscribed.</summary>
        protected abstract void DetachSviHandlers();

        /// <summary>
        /// Stops the model taking its parameters' change notifications.
        /// </summary>
        public override void Detach()
        {
            DetachSviHandlers();
        }

        protected void FireActiveChanged(bool value)
        {
            if (ActiveChanged != null)
                ActiveChanged(this, value);
        }

        protected void FireTargetChanged(double value)
        {
            if (TargetChanged != null)
                TargetChanged(this, value);
        }

        protected void FireGainChanged(double value)
        {
            if (GainChanged != null)
                GainChanged(this, value);
        }

        protected void FireWindowChanged(double value)
        {
            if (WindowChanged != null)
                WindowChanged(this, value);
        }

        protected void FireLowThresholdChanged(double value)
        {
            if (LowThresholdChanged != null)
                LowThresholdChanged(this, value);
        }

        protected void FireLimiterThresholdChanged(double value)
        {
            if (LimiterThresholdChanged != null)
                LimiterThresholdChanged(this, value);
        }
    }
}
