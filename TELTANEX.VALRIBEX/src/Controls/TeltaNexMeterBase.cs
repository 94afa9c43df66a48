/*
 * Drives periodic repainting for all meter controls and holds each meter's display range and value
 * equation. Every loaded meter registers in a shared static list. One shared 50 ms thread timer
 * walks a snapshot of that list. Each tick it pushes pending state-variable data into storage,
 * measures the elapsed time with the high-resolution counter, and asks each meter to redraw. A
 * meter redraws itself or, when it can, leaves the drawing to its parent. State-variable callbacks
 * record a peak-held value in each item's cache and raise a shared change flag, which the timer
 * consumes. The min/max limits are kept both as numbers and as unit strings, and are re-resolved
 * against the primary state variable whenever it, its units or the limits change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Utils;


namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Summary description for TeltaNexMeterBase.
	/// </summary>
	public abstract class TeltaNexMeterBase : TeltaNexSVControl
    {
        /// <summary>
        /// Change flag shared between the state-variable callback thread and the timer thread. 1
        /// means a new value arrived since the last tick; it is accessed only through Interlocked
        /// in DidValueChange.
        /// </summary>
        private int m_myValueChanged = 0;

        protected bool m_valueChanged
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Reading this property consumes the flag. CompareExchange swaps 1 for 0 and returns the
        /// old value, so the first read after a set returns true and later reads return false until
        /// the next set.
        /// </summary>
        protected bool DidValueChange
        {
            get { return (0 != Interlocked.CompareExchange(ref m_myValueChanged, 0, 1)); }
            set { Interlocked.Exchange(ref m_myValueChanged, (value == true ? 1 : 0)); }
        }

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);

        /// <summary>
        /// Every meter that has loaded outside design mode is listed here. The list also serves as
        /// the lock object for the timer field, the time-step setup and LockUpdate/UnlockUpdate.
        /// </summary>
        private static ArrayList m_Instances;
        private static long m_timerFreq;
        /// <summary>
        /// Counter value at the previous tick. Only the timer callback writes it after the static
        /// constructor, and the m_inTimerFunc guard keeps those writes from overlapping.
        /// </summary>
        private static long m_timerLastCount;

        /// <summary>
        /// Reentrancy guard for MeterTimerCallback. It is 1 while a tick is running, so a tick that
        /// fires during a slow one returns at once instead of stacking up.
        /// </summary>
        private static int m_inTimerFunc = 0;
        private static System.Threading.Timer m_meterTimerLoop = null;

        private static PerformanceCounter cpuCounter = null;
        /// <summary>
        /// Time step in seconds. OnLoad replaces it once from the network meter subscription rate.
        /// </summary>
        private static double timeStep = 0.05;
        private static bool timeStepCalculated = false;

        /// <summary>
        /// Set when size or limits change, as a signal to subclasses to rebuild their cached meter
        /// image.
        /// </summary>
        protected bool m_redrawMeterImage = true;
        /// <summary>
        /// Lets ShouldUpdateControl detect the first tick after the parent form is restored from
        /// minimized.
        /// </summary>
        protected FormWindowState m_lastWindowState = FormWindowState.Normal;

        /// <summary>
        /// True only while this instance is in m_Instances, so Dispose removes only what OnLoad
        /// added.
        /// </summary>
        protected bool m_addedToThread = false;

        protected VEQSelect   m_ValueEquationSelection = VEQSelect.none;
        protected ValueEquationAssem m_ValueAssem = null;
        protected string      m_ValueEquation = "";

        protected bool        m_MinOverride = false;
        protected bool        m_MaxOverride = false;
        protected double      m_MinValue = 0;
        protected double      m_MaxValue = 0;

        protected double      m_MinPosition = 0;
        protected double      m_MaxPosition = 0;

        protected string      m_svMinStr = null;
        protected string      m_svMaxStr = null;

        protected bool        m_GainReduction = false;

        public TeltaNexMeterBase()
        {
        }

        protected override void Dispose( bool disposing )
        {
            // Unregisters under the list lock so a tick that is taking its snapshot never sees a
            // half-removed list.
            if (m_addedToThread)
            {
                lock (m_Instances)
                {
                    m_Instances.Remove(this);
                    m_addedToThread = false;
                }
            }
          
            base.Dispose(disposing);
        }

        static TeltaNexMeterBase()
        {
            try
            {
                // The counter is optional: if the category is unavailable, the exception is
                // swallowed and cpuCounter stays null.
                cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total", true);
            }
            catch (Exception)
            {
            }

            // Seeds the tick baseline so the first tick's deltaSecs covers the time since class
            // load, not since zero.
            QueryPerformanceFrequency(out m_timerFreq);
            QueryPerformanceCounter(out m_timerLastCount);

            m_Instances = new ArrayList();
        }

        /// <summary>
        /// Holding the instance lock stalls the timer's snapshot step, meter registration and timer
        /// start/stop until UnlockUpdate is called on the same thread. Calls must be paired.
        /// </summary>
        public static void LockUpdate()
        {
            if (m_Instances != null)
                 Monitor.Enter(m_Instances);
        }

        public static void UnlockUpdate()
        {
            if (m_Instances != null)
                Monitor.Exit(m_Instances);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged (e);
            // A new size makes the cached meter image stale.
            m_redrawMeterImage = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Meters on a design surface are never registered, so the timer never drives them.
            if (!DesignMode)
            {
                lock (m_Instances)
                {
                    if (!m_Instances.Contains(this))
                    {
                        m_Instances.Add(this);
                        m_addedToThread = true;
                    }

                    // The subscription rate is read only once, by the first meter to load. It is
                    // accepted only within 50–500 ms and is converted to seconds; for example, 200
                    // becomes 0.2. Any failure keeps the 0.05 default.
                    if (!timeStepCalculated) {
                        timeStepCalculated = true;

				        NodeCollectionManager ncm = NodeCollectionManager.Instance;

                        try {
		                    if (ncm != null) { 
			                    DiscoveryManager dm = ncm.DiscoveryManager;
			                    if (dm != null) {
				                    INetworkPreferences np = dm.NetworkPrefs;
				                    if (np != null && np.MeterSubscriptionRate >= 50 && np.MeterSubscriptionRate <= 500)
				                    {
					                    timeStep = np.MeterSubscriptionRate / 1000.0;
				                    }
			                    }
		                    }
                        } catch {
                        }
                    }

                    // Starts the shared timer if it is not running. Loading a meter therefore also
                    // resumes metering after StopMeters.
                    RestartMeters();
                }
            }
        }

        /// <summary>
        /// Stops all meter updates by disposing the shared timer. Registered instances stay listed,
        /// so RestartMeters resumes them.
        /// </summary>
        public static void StopMeters()
        {
            lock (m_Instances)
            {
                if (m_meterTimerLoop != null)
                {
                    m_meterTimerLoop.Dispose();
                    m_meterTimerLoop = null;
                }
            }
        }

        public static void RestartMeters()
        {
            lock (m_Instances)
            {
                // Only one timer exists. It fires first after 50 ms and then every 50 ms,
                // independent of timeStep.
                if (m_meterTimerLoop == null) {
                    m_meterTimerLoop = new System.Threading.Timer(new TimerCallback(MeterTimerCallback), null,
                                                                   50, 50);
                }
            }
        }

        /// <summary>
        /// Debug text: the type name, then each item's address and current value, such as "XMeter
        /// SVs: [3] 0.5".
        /// </summary>
        public override string ToString()
        {
            StringBuilder buf = new StringBuilder();

            buf.Append(GetType().Name);

            if (StateVariableItems != null) {
                buf.Append(" SVs:");

                foreach (StateVariableItem svI in StateVariableItems) {
                    buf.Append(" [");
                    buf.Append(svI.iAddr);
                    buf.AppendFormat("] {0}", svI.SV.Value);
                }
            }

            return buf.ToString();
        }

        private static void MeterTimerCallback(object state)
        {
            // Enters only when the guard goes from 0 to 1. Otherwise another tick is still running
            // and this one is dropped.
            if (0 == Interlocked.CompareExchange(ref m_inTimerFunc, 1, 0))
            {
                try
                {
                    try {
                        // Invoke runs the storage update on the synchronizer's thread and waits
                        // for it, so meters read fresh values below.
                        if (IQMessaging.GlobalMessaging != null && NodeCollectionManager.Synchronizer != null) {
					        NodeCollectionManager.Synchronizer.Invoke(
                                new TELTANEX.VALRIBEX.Storage.VoidFunctionDelegate(IQMessaging.GlobalMessaging.ProcessSVsIntoStorage), new object[0]);
				        }

				        ArrayList meterInstancesClone;
                        lock (m_Instances) {
						    // Iterates over a copy, so meters can register or dispose during the
						    // loop without holding the lock for the whole tick.
						    meterInstancesClone = new ArrayList(m_Instances);
				        }

				        // Used as a set: each parent that repaints fast-drawing children is
				        // collected once, however many of its meters changed.
				        Dictionary<Control, Control> parentControls = new Dictionary<Control, Control>(); 
				        long newCount;
				        QueryPerformanceCounter(out newCount);

				        long diffCount = newCount - m_timerLastCount;
				        m_timerLastCount = newCount;

				        // Seconds since the last tick. For example, 500000 counts at a frequency
				        // of 10000000 gives 0.05 s.
				        double deltaSecs = (diffCount) / (double) m_timerFreq;

				        foreach (TeltaNexMeterBase meterInstance in meterInstancesClone) {
					        // Disposed meters and meters whose form is minimized, or was just
					        // restored, are skipped for this tick.
					        if (meterInstance.Disposing || meterInstance.IsDisposed ||
					            !meterInstance.ShouldUpdateControl())
						        continue;

					        // This is a "did the thread try to update it" marker.
					        bool didValueChange = meterInstance.DidValueChange;

					        if (meterInstance.PrepareControlForInvalidateEx(deltaSecs) ||
						        didValueChange) {
						        // Parent drawing is used only when the meter implements
						        // IDrawFastControl, is not in design mode, and sits in an
						        // IDrawControl or TeltaNexFormBase parent. The parent must also
						        // not be one of the listed container types, and no enclosing
						        // CustomControlPanel may be in edit state. Otherwise the meter
						        // updates itself.
						        bool parentIsDrawController = 
							        (meterInstance.Parent is IDrawControl || meterInstance.Parent is TeltaNexFormBase);
						        bool parentIsntDrawFastController = 
							        (meterInstance.Parent == null ||
							         meterInstance.Parent is TeltaNexControl ||
							         meterInstance.Parent is IVenueItem ||
							         meterInstance.Parent is TeltaNexProductForm ||
							         meterInstance.Parent is MasterControlPanel);

						        if (!(meterInstance is IDrawFastControl) || 
							        meterInstance.DesignMode ||
							        !parentIsDrawController ||
							        parentIsntDrawFastController ||
							        IsMeterParentDesignMode(meterInstance.Parent)) {
							        meterInstance.UpdateControl(deltaSecs);
						        } else {
							        // The value is unused; assigning the key adds the parent or
							        // leaves it in place without throwing on duplicates.
							        parentControls[meterInstance.Parent] = null;
						        }
					        }
				        }

				        foreach (Control parent in parentControls.Keys) {
					        parent.Invalidate();

					        // When called off the UI thread, the synchronous Update is queued onto
					        // the parent's own thread to paint the invalidated area.
					        if (parent.InvokeRequired) {
						        parent.BeginInvoke(new VoidFunctionDelegate(parent.Update));
					        }
				        }
                    } catch {
                    }
                }
                finally
                {
                    // Always clears the guard, including after an exception, or every later tick
                    // would be skipped.
                    Interlocked.Exchange(ref m_inTimerFunc, 0);
                }
            }
        }

        /// <summary>
        /// Walks up the parent chain to the first CustomControlPanel and treats it as design state
        /// when it is not running active. It returns false if the chain ends without such a panel.
        /// </summary>
        private static bool IsMeterParentDesignMode(Control parent) {
            if (parent == null)
                return false;

            CustomControlPanel ccp = parent as CustomControlPanel;
            if (ccp != null)
                return !ccp.IsRunningActive;

            return IsMeterParentDesignMode(parent.Parent);
        }

        /// <summary>
        /// Hook that subclasses override to redraw with the elapsed seconds; the base does nothing.
        /// </summary>
        protected virtual void UpdateControl(double deltaSecs)
        {
        }

        /// <summary>
        /// Hook that returns whether the meter needs redrawing this tick. The base always asks for
        /// a redraw.
        /// </summary>
        protected virtual bool PrepareControlForInvalidateEx(double deltaSecs) {
		    return true;
	    }

	    /// <summary>
	    /// Returns false while the form is minimized. On the first tick after a restore it also
	    /// returns false, but refreshes the control through OnVisibleChanged and InvalidateEx and
	    /// resets the stored state, so normal ticks resume on the next call.
	    /// </summary>
	    protected bool ShouldUpdateControl() {
		    if (ParentForm != null) {
			    if (ParentForm.WindowState == FormWindowState.Minimized) {
				    m_lastWindowState = FormWindowState.Minimized;
				    return false;
			    } else if (m_lastWindowState == FormWindowState.Minimized &&
					    ParentForm.WindowState != FormWindowState.Minimized) {
				    m_lastWindowState = FormWindowState.Normal;
				    OnVisibleChanged(null);
				    InvalidateEx();
				    return false;
			    }
		    }

		    return true;
	    }

        [Category("\t\t\t\t\t\tParameters")]
        [Description("The maximum displayable value for the meter")]
        [PropertyOrderAttribute(200)]
        [DisplayName ("Maximum(F)")]
        public double MaxValue
        {
            // In gain-reduction mode the limit is always negative; setting 12 stores and returns
            // -12.
            get { if (m_GainReduction) {
                       return -Math.Abs(m_MaxValue);
                   } else {
                       return m_MaxValue;
                   }
            }
            set { m_MaxOverride = true;
                  if (m_GainReduction) {
                      m_MaxValue = -Math.Abs(value);
                  } else {
                      m_MaxValue = value;
                  }
                  // Clearing the string makes StateVariableMinMaxChanged take the numeric-override
                  // branch and rebuild the string from this value.
                  m_svMaxStr = null;
                  m_redrawMeterImage = true;
                  StateVariableMinMaxChanged(eSvChangeType.IMax);
                  InvalidateEx();
                }
        }

        [Category("\t\t\t\t\t\tParameters")]
        [Description("The maximum displayable value for the meter")]
        [PropertyOrderAttribute(200)]
        [DisplayName("Maximum")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SVMax
        {
            // Gain-reduction limits are stored with a leading "-" but shown without it; for
            // example, a stored "-12" displays as "12".
            get { if (m_GainReduction && !String.IsNullOrEmpty(m_svMaxStr)
                                           && m_svMaxStr.StartsWith("-")) {
                      return m_svMaxStr.Remove(0, 1);
                  } else {
                      return m_svMaxStr;
                  }
            }
            set { if (NeedsLocalization) value = LocalizeUnitString(value);

                  // Restores the sign the getter stripped, so a user entry of "12" is stored as
                  // "-12".
                  if (m_GainReduction && !String.IsNullOrEmpty(value) && !value.StartsWith("-")) {
                      value = "-" + value;
                  }

				    try {
					    StateVariable sv = GetPrimarySV() as StateVariable;
					    if (sv != null) {
						    eSvUnits unitType = this.GetSVUnits(sv);

						    // Both limits are parsed in the state variable's units. The new
						    // maximum is accepted only when it is above the current minimum;
						    // otherwise the value is silently ignored.
						    double maxU = sv.UnitStringToValueAttributed(value, unitType);
						    double minU = sv.UnitStringToValueAttributed(m_svMinStr, unitType);

						    if (maxU > minU) {
							    m_svMaxStr = sv.ValidateUnitString(value, unitType, Format);

							    m_MaxOverride = true;
							    StateVariableMinMaxChanged(eSvChangeType.IMax);
							    InvalidateEx();
						    }
					    } else {
						    m_svMaxStr = value;
						    m_MaxOverride = true;
					    }
				    } catch (Exception e) {
					    // Errors appear in a dialog on a design surface and go to the system log
					    // at run time.
					    if (DesignMode) {
						    MessageBox.Show(e.Message, "Parameter Max set error.",
							    MessageBoxButtons.OK, MessageBoxIcon.Error);
					    } else {
						    TeltaNexLog.Log(0, logType.System, logCategory.Hard, logPriority.High, DateTime.Now,
							    "Parameter Max set error.", e.Message);
					    }
				    }
                }
        }

        [Category("\t\t\t\t\t\tParameters")]
        [Description("The minimum displayable value for the meter")]
        [PropertyOrderAttribute(210)]
        [DisplayName ("Minimum(F)")]
        public double MinValue
        {
            // Same sign rule as MaxValue: in gain-reduction mode both the stored and the returned
            // minimum are negative.
            get { if (m_GainReduction) {
                       return -Math.Abs(m_MinValue);
                   } else {
                       return m_MinValue;
                   }
            }
            set { m_MinOverride = true;
                  if (m_GainReduction) {
                      m_MinValue = -Math.Abs(value);
                  } else {
                      m_MinValue = value;
                  }
                  // Makes StateVariableMinMaxChanged rebuild the minimum string from the number.
                  m_svMinStr = null;
                  m_redrawMeterImage = true;
                  StateVariableMinMaxChanged(eSvChangeType.IMin);
                  InvalidateEx();
                }
        }

        [Category("\t\t\t\t\t\tParameters")]
        [Description("The minimum displayable value for the meter")]
        [PropertyOrderAttribute(210)]
        [DisplayName("Minimum")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SVMin
        {
            // Strips the leading "-" added in gain-reduction mode, mirroring SVMax.
            get { if (m_GainReduction && !String.IsNullOrEmpty(m_svMinStr)
                                           && m_svMinStr.StartsWith("-")) {
                      return m_svMinStr.Remove(0, 1);
                  } else {
                      return m_svMinStr;
                  }
            }
            set { if (NeedsLocalization) value = LocalizeUnitString(value);

                  if (m_GainReduction && !String.IsNullOrEmpty(value) && !value.StartsWith("-")) {
                      value = "-" + value;
                  }

				    try {
					    StateVariable sv = GetPrimarySV() as StateVariable;
					    if (sv != null) {
						    eSvUnits unitType = this.GetSVUnits(sv);

						    // The new minimum must be strictly below the current maximum or it is
						    // dropped without a message.
						    double minU = sv.UnitStringToValueAttributed(value, unitType);
						    double maxU = sv.UnitStringToValueAttributed(m_svMaxStr, unitType);

						    if (maxU > minU) {
							    m_svMinStr = sv.ValidateUnitString(value, unitType, Format);

							    m_MinOverride = true;
							    StateVariableMinMaxChanged(eSvChangeType.IMin);
							    InvalidateEx();
						    }
					    } else {
						    m_svMinStr = value;
						    m_MinOverride = true;
					    }
				    } catch (Exception e) {
					    if (DesignMode) {
						    MessageBox.Show(e.Message, "Parameter Max set error.",
							    MessageBoxButtons.OK, MessageBoxIcon.Error);
					    } else {
						    TeltaNexLog.Log(0, logType.System, logCategory.Hard, logPriority.High, DateTime.Now,
							    "Parameter Max set error.", e.Message);
					    }
				    }
                }
        }

        [Category("\t\t\t\t\t\tParameters")]
        [DisplayName ("Value Equation")]
        [Description ("When specified this equation combines the attached parameter's values and returns the value the control will display.")]
        [PropertyOrderAttribute(220)]
        [DefaultValue(typeof(VEQSelect), "none")]
        [TypeConverter(typeof(EnumDescConverter))]
        public VEQSelect VEQSelection
        {
            get { return m_ValueEquationSelection; }
            set { m_ValueEquationSelection = value;

                  // Maps each preset to an equation string over the parameters P. The assignment
                  // goes through ValueEquation, so the compiled equation is looked up too. An enum
                  // value with no case leaves the equation unchanged.
                  switch (m_ValueEquationSelection) {
                  case VEQSelect.none:
                      ValueEquation = "";
                      break;
                  case VEQSelect.Average:
                      ValueEquation = "Avg(P)";
                      break;
                  case VEQSelect.Maximum:
                      ValueEquation = "Max(P)";
                      break;
                  case VEQSelect.Minimum:
                      ValueEquation = "Min(P)";
                      break;
				  case VEQSelect.MaxAbsValue:
					  ValueEquation = "MaxAbsValue(P)";
					  break;
                  }

                  InvalidateEx();
                }
        }

        [Category("\t\t\t\t\t\tParameters")]
        [DisplayName ("Value Equation")]
        [Description ("When specified this equation combines the attached parameter's values and returns the value the control will display.")]
        [PropertyOrderAttribute(230)]
        [DefaultValue("")]
        [Browsable(false)]
        public string ValueEquation
        {
            get { return m_ValueEquation; }
            // A non-empty equation is resolved through the shared cache. An empty or null equation
            // clears m_ValueAssem, which switches value tracking back to unit positions.
            set { m_ValueEquation = value;
                  if (!String.IsNullOrEmpty(m_ValueEquation)) {
                      m_ValueAssem = ValueEquationCache.Instance.LookupValueEquation(m_ValueEquation);
                  } else {
                      m_ValueAssem = null;
                  }
                  InvalidateEx();
                }
        }

        [Category("\t\t\t\t\t\tParameters")]
        [DisplayName("Gain Reduction")]
        [Description("Is this meter a gain-reduction style.  The negative dB gains are reported as increasing positive gains.")]
        [PropertyOrderAttribute(300)]
        [DefaultValue(false)]
        public bool GainReduction {
            get { return m_GainReduction; }
            // Changing the mode does not rewrite the stored limits; the sign rules apply on the
            // next get or set.
            set { m_GainReduction = value;
                  InvalidateEx();
                }
        }

        protected override float StateCacheUnused
        {
            get
            {
                // Sentinel cache value. No real reading equals float.MinValue, so the first update
                // after Attached is never skipped as unchanged.
                return float.MinValue;
            }
        }

        [Category("\t\t\t\t\t\tParameters")]
        [PropertyOrderAttribute(100)]
        [DisplayName("State Variable Items")]
        public override StateVariableItem[] StateVariableItems
        {
            get { return base.StateVariableItems; }
            set {

                // Override state is captured before the base assignment and then replayed through
                // the property setters. This way the user's limits are re-parsed and validated
                // against the new primary state variable, and a stored string wins over a stored
                // number.
                bool maxOver = m_MaxOverride;
                bool minOver = m_MinOverride;

                string maxStr = m_svMaxStr;
                string minStr = m_svMinStr;

                double maxVal = m_MaxValue;
                double minVal = m_MinValue;

                base.StateVariableItems = value;

                if (maxOver) {
                    if (!String.IsNullOrEmpty(maxStr)) {
                        SVMax = maxStr;
                    } else {
                        MaxValue = maxVal;
                    }
                }

                if (minOver) {
                    if (!String.IsNullOrEmpty(minStr)) {
                        SVMin = minStr;
                    } else {
                        MinValue = minVal;
                    }
                }
            }
        }

        public override void Attached()
        {
            // Resolves both limits against the now attached state variable before values start
            // arriving.
            StateVariableMinMaxChanged(eSvChangeType.IMax);
            StateVariableMinMaxChanged(eSvChangeType.IMin);

            foreach (StateVariableItem sv in _StateVariableItems)
            {
                // Tag false marks "no value seen yet", so StateVariableValueChanged takes the
                // first reading unconditionally.
                sv.stateCache = StateCacheUnused;
                sv.Tag = false;
            }

            base.Attached();
        }

        protected override void ValueUnitChanged()
        {
            base.ValueUnitChanged ();

            // Re-renders the stored limit strings in the new display units.
            m_svMaxStr = SVStringConvert(m_svMaxStr);
            m_svMinStr = SVStringConvert(m_svMinStr);

            // Only a custom panel being edited shows these properties, so only then does the grid
            // need refreshing.
            if (InCustomControlPanel && DesignMode) {
				RefreshPropertyGrid("SVMax");
				RefreshPropertyGrid("SVMin");
			}
        }

        public override void Detach()
        {
            base.Detach ();

            // Drops all limit overrides, so after the next attach the limits default to the state
            // variable's full range.
            m_MaxValue = 0;
            m_MinValue = 0;
            m_svMaxStr = null;
            m_svMinStr = null;

            m_MaxOverride = false;
            m_MinOverride = false;

            // Null takes the empty branch of the setter and clears the compiled equation.
            ValueEquation = null;
        }

        public override void StateVariableMinMaxChanged(eSvChangeType type)
        {
            base.StateVariableMinMaxChanged (type);

            StateVariable sv = GetPrimarySV() as StateVariable;
            if (sv == null)
                return;
            
            // There are three cases per limit. A string override is parsed to a value and
            // re-rendered in normalized form. A numeric override keeps the number and rebuilds the
            // string. With no override, the limit is the state variable's value at position 1 for
            // the maximum or 0 for the minimum. Each case also stores the matching position for
            // UnitPosToRelativePos.
            if (type == eSvChangeType.IMax) {
                if (!String.IsNullOrEmpty(m_svMaxStr) && m_MaxOverride) {
                    m_MaxValue = sv.UnitStringToValueAttributed(m_svMaxStr, GetSVUnits(sv));
                    m_MaxPosition = sv.UnitValToPos(m_MaxValue);
                    m_svMaxStr = sv.ValueToUnitStringAttributed(m_MaxValue, GetSVUnits(sv), Format, DisplayUnits);
                } else if (m_MaxOverride) {
                    m_MaxPosition = sv.UnitValToPos(m_MaxValue);
                    m_svMaxStr = sv.ValueToUnitStringAttributed(m_MaxValue, GetSVUnits(sv), Format, DisplayUnits);
                } else {
                    m_MaxValue = sv.UnitPosToVal(1);
                    m_MaxPosition = 1;
                    m_svMaxStr = sv.ValueToUnitStringAttributed(m_MaxValue, GetSVUnits(sv), Format, DisplayUnits);
                }
            } else if (type == eSvChangeType.IMin) {
                if (!String.IsNullOrEmpty(m_svMinStr) && m_MinOverride) {
                    m_MinValue = sv.UnitStringToValueAttributed(m_svMinStr, GetSVUnits(sv));
                    m_MinPosition = sv.UnitValToPos(m_MinValue);
                    m_svMinStr = sv.ValueToUnitStringAttributed(m_MinValue, GetSVUnits(sv), Format, DisplayUnits);
                } else if (m_MinOverride) {
                    m_MinPosition = sv.UnitValToPos(m_MinValue);
                    m_svMinStr = sv.ValueToUnitStringAttributed(m_MinValue, GetSVUnits(sv), Format, DisplayUnits);
                } else {
                    m_MinValue = sv.UnitPosToVal(0);
                    m_MinPosition = 0;
                    m_svMinStr = sv.ValueToUnitStringAttributed(m_MinValue, GetSVUnits(sv), Format, DisplayUnits);
                }
            }

            InvalidateEx();
        }

		public override void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid) {
            // Only the first item matching this object and state variable id is updated; the break
            // below ends the search.
            if (IsReadable) {
			    foreach (StateVariableItem si in _StateVariableItems)
			    {
				    if (si == null || si.OBJ != obj || 
                        si.svID != svid || si.SV == null)
					    continue;

                    // Without an equation the cache holds the 0..1 unit position; with one it
                    // holds the unit value, which the equation combines.
                    float newValue = (float) (m_ValueAssem == null ?
					    si.SV.UnitPosition : si.SV.UnitValue);

				    if (newValue == si.stateCache)
					    continue;

                    // Peak hold: after the first reading, lower values are ignored unless the
                    // meter returns to rest or is in gain-reduction mode. Rest is a position of 0
                    // without an equation, or the state variable at its minimum with one. For
                    // example, a cache of 0.6 and a new 0.4 keeps 0.6, while 0.8 replaces it.
                    if (!((bool) si.Tag)) {
                        si.stateCache = newValue;
                        si.Tag = true;
                    } else if (m_ValueAssem == null && newValue == 0) {
                        si.stateCache = newValue;
                    } else if (m_ValueAssem != null &&
                               si.SV.ValuesEqual(si.SV.Min)) {
                        si.stateCache = newValue;
                    } else if (m_GainReduction) {
                        si.stateCache = newValue;
                    } else if (newValue > si.stateCache) {
                        si.stateCache = newValue;
                    }

                    // Set even when the cache kept its old peak, so the timer still redraws on any
                    // changed reading.
                    DidValueChange = true;
				    break;
			    }
            }

            base.StateVariableValueChanged (obj, svid);
		}

		/// <summary>
		/// Maps a unit position into 0..1 between the limit positions. With minimum 0.2 and maximum
		/// 0.8, a position of 0.5 gives 0.5 and 0.9 gives about 1.17, which is clamped to 1. If the
		/// maximum is not above the minimum, the input is only clamped.
		/// </summary>
		protected double UnitPosToRelativePos(double rPos) {
            if (m_MaxPosition > m_MinPosition) {
                rPos = (rPos - m_MinPosition) / (m_MaxPosition -m_MinPosition);    
            }

            rPos = Math.Min(1, rPos);
            rPos = Math.Max(0, rPos);

            return rPos;
		}

        public override ArrayList HiddenProperties
        {
            get {
                ArrayList ret = base.HiddenProperties;
                // The numeric limit properties are hidden; users edit limits through the
                // unit-string properties.
                ret.Add("MaxValue");
                ret.Add("MinValue");
                ret.Add("ResetParamString");
                return ret;
            }
        }

        public override ArrayList FactoryHiddenProperties
        {
            get {
                ArrayList ret = base.FactoryHiddenProperties;
                // SVMax and SVMin are hidden in the factory view, in addition to the base list.
                ret.Add("SVMax");
                ret.Add("SVMin");
                return ret;
            }
        }

        public override void SetupContextMenu()
		{
            // The option appears only when several parameters feed one meter.
            if (_StateVariableItems.Count > 1) {
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = "Display Parameters Separately";
                item.Click += new EventHandler(MixedStateEditor);
                _contexMenuStrip.Items.Add(item);
            }

			base.SetupContextMenu();
		}

        private void MixedStateEditor(object sender, EventArgs e) {
            // Shows each attached parameter in its own meter in a modal dialog, which is disposed
            // when closed.
            PopupMVSliders mix = new PopupMVSliders();
            mix.StateVariableItems = StateVariableItems;
            mix.CallingControl = this;
            mix.ControlPreferrence = PreferredControl.METER;
            mix.Generate();
            mix.ShowDialog();
            mix.Dispose();
        }

        public override void WriteProperties(Hashtable h)
        {
            base.WriteProperties(h);

            // A preset is saved by name and takes precedence. A custom equation is saved only when
            // no preset is chosen.
            if (m_ValueEquationSelection != VEQSelect.none) {
                h.Add("VEQSelect", m_ValueEquationSelection.ToString());
            } else if (!String.IsNullOrEmpty(m_ValueEquation)) {
                h.Add("ValueEquation", m_ValueEquation);
            }

            // Both override flags are always written, and ReadProperties reads them before the
            // limits. Limits are saved as unit strings, only for overridden sides.
            h.Add("MinOverride", m_MinOverride.ToString());
            h.Add("MaxOverride", m_MaxOverride.ToString());

            if (m_MaxOverride) 
                h.Add("MaxValue", FormatInCurrentLocale(m_svMaxStr));
            if (m_MinOverride) 
                h.Add("MinValue", FormatInCurrentLocale(m_svMinStr));
            
            // Written only when true. ReadProperties treats the key's presence, not its value, as
            // on.
            if (m_GainReduction) {
                h.Add("GainReduction", "true");
            }
        }

        public override void ReadProperties(Hashtable h)
        {
            base.ReadProperties(h);

            // Flags come first because the MaxValue/MinValue keys below are honored only for
            // overridden sides.
            m_MinOverride = Safe.ToBool(h["MinOverride"], m_MinOverride);
            m_MaxOverride = Safe.ToBool(h["MaxOverride"], m_MaxOverride);

            // SVMax/SVMin keys are taken when present, but MaxValue/MinValue, which
            // WriteProperties writes, override them when the flag is set. The strings are stored
            // unparsed and resolved by StateVariableMinMaxChanged.
            if (h["SVMax"] != null)
            {
                m_svMaxStr = (string) h["SVMax"];
            }

            if (h["SVMin"] != null)
            {
                m_svMinStr = (string) h["SVMin"];
            }

            if (m_MaxOverride && h["MaxValue"] != null) 
                m_svMaxStr = (string) h["MaxValue"];
            if (m_MinOverride && h["MinValue"] != null) 
                m_svMinStr = (string) h["MinValue"];

            // A preset wins over a custom equation. Both go through the setters, so the compiled
            // equation is looked up at once.
            if (h["VEQSelect"] != null) {
                VEQSelection = (VEQSelect) Safe.ToEnum(typeof(VEQSelect), h["VEQSelect"]);
            } else if (h["ValueEquation"] != null) {
                ValueEquation = Safe.ToString(h["ValueEquation"], ValueEquation);
            }

            // A missing key leaves the current mode unchanged rather than turning it off.
            if (h["GainReduction"] != null) {
                GainReduction = true;
            }
        }
    }
}
