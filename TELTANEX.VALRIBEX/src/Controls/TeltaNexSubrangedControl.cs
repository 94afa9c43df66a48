using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexEventLog;


namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Provides common implementation for all Subranged Controls.
	/// </summary>
	public abstract class TeltaNexSubrangedControl : TeltaNexSVControl
	{
		/// <summary>The state cache value that marks an unused cache.</summary>
		protected const float			m_stateCacheUnused = -1f;

		#region Bumper Setting Properties
        ///<summary>The increment parameter for the bumper</summary>
		protected double				m_Increment = 5;
		/// <summary>Get/Set the increment value for the bumper.</summary>
		[
		DisplayName("Increment Amount"),
		DefaultValue(5d),
		Category("\tNudge Buttons"),
		PropertyOrder(120),
		Description("Together with 'Nudge Type', determines the amount the control will increment/decrement when a Nudge Button is pressed.")]
		public double	Increment
		{
			get { return m_Increment;  }
			set 
			{
				//sanity check.
				if (value <= 0) return;
				m_Increment = value;
			}
		}

		/// <summary>The location of the bump buttons.</summary>
		protected BumpLocation			m_BumpLocation;

		///<summary>The interface type.</summary>
		protected BumpInterface			m_InterfaceType;
		/// <summary>Get/Set the BumperInterface.</summary>
		[
		DisplayName("Nudge Type"),
		DefaultValue(typeof(BumpInterface), "Percent"),
		Category("\tNudge Buttons"),
		PropertyOrder(110),
		Description("Together with 'Increment Amount', determines the amount the control will increment/decrement when a Nudge Button is pressed.")]
		public BumpInterface			InterfaceType
		{
			get { return m_InterfaceType; }
			set { m_InterfaceType = value; }
		}

		///<summary>The bump seperation parameter.</summary>
		protected int					m_BumpSeperation;
		/// <summary>Get/Set the BumpSeperation.</summary>
		[
		DisplayName("Nudge Button Separation"),
		DefaultValue(0),
		Category("\tNudge Buttons"),
		PropertyOrder(130),
		Description("Distance, in pixels from the edge to the Nudge button.")]
		public int						BumpSeperation
		{
			get { return m_BumpSeperation; }
			set { m_BumpSeperation = value; InvalidateEx(); }
		}

		/// <summary>Get/Set the BumpLocation.</summary>
		[
		DisplayName("Bump Location"),
		DefaultValue(typeof(BumpLocation), "None"),
		Category("\tNudge Buttons"),
		PropertyOrder(100),
		Description("The location for the 'Nudge' buttons."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public BumpLocation				BumpLoc
		{
			get { return m_BumpLocation; }
			set { m_BumpLocation = value; InvalidateEx(); }
		}
		#endregion

        #region Bump Stuff
		/// <summary>Vriable maintaining the up-bump status.</summary>
		protected bool					m_BumpUpDown;
		
		/// <summary>Vriable maintaining the down-bump status.</summary>
		protected bool					m_BumpDnDown;

		/// <summary>The rectangle that defines the up-bump buttton.</summary>
		protected System.Drawing.Rectangle			m_BumpUpRect;
		/// <summary>The rectangle that defines the down-bump buttton.</summary>
		protected System.Drawing.Rectangle			m_BumpDnRect;
		#endregion

        #region StateVariable Stuff

		#region Overridden StateVariableItems
        /// <summary>Get/Set the StateVariableItem.</summary>
		[
		Category("\t\t\t\t\t\tParameters"),
		DisplayName("State Variable Items"),
		PropertyOrder(100),
		]
		public override StateVariableItem[] StateVariableItems
		{
			get
			{
				return base.StateVariableItems;
			}
			set
			{
				//store current values on basically we're guessing that we're changing the
				// StateVariable and need to protect the override values.
				bool maxOr = m_MaxOverride;
				bool minOr = m_MinOverride;

				string stmax = m_MaxValStr;
				string stmin = m_MinValStr;

				base.StateVariableItems = value;

                //if the values were overridden restore them.
                //this was added incase a state variable gets overwritten.
				if (maxOr) SVMax = stmax;
				if (minOr) SVMin = stmin;
			}
		}
		#endregion

		///<summary>The string for the max unitstring value.</summary>
		protected string			m_MaxValStr;
		///<summary>Indicates whether or not the value has been overridden?</summary>
		protected bool				m_MaxOverride;
		///<summary>The actual real value of the max value</summary>
		protected double			m_MaxVal = 1;
		///<summary>the relative value of the max value</summary>
		protected double			m_MaxPos = 1;
		/// <summary>Get/Set the max value</summary>
		[
		Category("\t\t\t\t\t\tParameters"),
		DisplayName("Maximum"),
		DefaultValue((string)null),
		PropertyOrder(200),
		Description("The maximum value that a control may be set to.")]
		public string				SVMax
		{
			get { return m_MaxValStr; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					//then override is off.
					m_MaxOverride = false;
					m_MaxPos = 1;
					m_MaxVal = 1;
					m_MaxValStr = null;
					StateVariableMinMaxChanged(eSvChangeType.MAXVAL);
					InvalidateEx();
					return;
				}

				if (NeedsLocalization)
				{
					//if the id is negative, need to convert format
					//back to US format.
					value = LocalizeUnitString(value);
				}

				try
				{
					//if we have a valid state var the assume it's ok?
					StateVariable sv = GetPrimarySV();
					bool bSvOK = false;
					if (sv != null) 
					{
						eSvUnits units = GetSVUnits(sv);
						//convert to get a unit value.
						double tmaxval = sv.UnitStringToValueAttributed(value, units);
						//convert min value, which MIGHT be overridden.
						//sart by assuming the min is not really a string to convert.
						double tminval = sv.UnitStringToValueAttributed(m_MinValStr, units);

						//be sure we're bigger than the min value.
						if (tmaxval > tminval)
						{
							bSvOK = true;
						}
					}
					else
					{
						//if the state var doesn't exist, then save it away,
						// it might get resolved later.
						m_MaxValStr = value;
						m_MaxOverride = true;
					}

					if (bSvOK)
					{
						//SV is valid & max is larger. (or no SV) 
						//Format the string.
						m_MaxValStr = sv.ValidateUnitString(value, GetSVUnits(sv), Format);
						m_MaxOverride = true;
						StateVariableMinMaxChanged(eSvChangeType.MAXVAL);
						InvalidateEx();
					}
				}
				catch (Exception ex)
				{
					if (DesignMode) MessageBox.Show(ex.Message, "Parameter Max set error.", MessageBoxButtons.OK, MessageBoxIcon.Error);
					else TeltaNexLog.Log(0, logType.Warning, logCategory.USER_ERROR, logPriority.Normal, DateTime.Now, "Parameter Max set error.", ex.Message);
				}
			}
		}
		///<summary>The string for the min value.</summary>
		protected string			m_MinValStr;
		///<summary>Determines whether or not the min value is overridden.</summary>
		protected bool				m_MinOverride;
		///<summary>The actual min value.</summary>
		protected double			m_MinVal;
		///<summary>The relative min value.</summary>
		protected double			m_MinPos;
		/// <summary>Get/Set the min value</summary>
		[
		Category("\t\t\t\t\t\tParameters"),
		DisplayName("Minimum"),
		DefaultValue((string)null),
		PropertyOrder(210),
		Description("The minimum value that a control may be set to."),
		]
		public string				SVMin
		{
			get { return m_MinValStr; }
			set 
			{
                //clear this stuff out... if link broken.
				if (string.IsNullOrEmpty(value))
				{
					//then override is off.
					m_MinOverride = false;
					m_MinPos = 0;
					m_MinVal = 0;
					m_MinValStr = null;
					StateVariableMinMaxChanged(eSvChangeType.MINVAL);
					InvalidateEx();
					return;
				}

				if (NeedsLocalization)
				{
					//if the id is negative, need to convert format
					//back to US format.
					value = LocalizeUnitString(value);
				}

				try
				{
					StateVariable sv = GetPrimarySV();
					bool bSvOK = false;
					if (sv != null) 
					{
						eSvUnits units = GetSVUnits(sv);
						//convert min value.
						double tminval = sv.UnitStringToValueAttributed(value, units);
						//convert to get a unit value.  might be overridden, no choice but to assume it's no.
						double tmaxval = sv.UnitStringToValueAttributed(m_MaxValStr, units);

						//can the max value even handle this?
						if (tmaxval > tminval)
						{
							bSvOK = true;
						}
					}
					else
					{
						//the state var doesn't exist, save it away, it can be resolved later.
						m_MinValStr = value;
						m_MinOverride = true;
					}

					if (bSvOK)
					{
						//SV is valid & max is larger. (or no SV) 
						//format it.
						m_MinValStr = sv.ValidateUnitString(value, GetSVUnits(sv), Format);
						m_MinOverride = true;
						StateVariableMinMaxChanged(eSvChangeType.MINVAL);
						InvalidateEx();
					}
				}
				catch (Exception ex)
				{
					if (DesignMode) MessageBox.Show(ex.Message, "Parameter Min set error.", MessageBoxButtons.OK, MessageBoxIcon.Error);
					else TeltaNexLog.Log(0, logType.Warning, logCategory.USER_ERROR, logPriority.Normal, DateTime.Now, "Parameter Min set error.", ex.Message);
				}
			}
		}
		#endregion

		#region Property Helper Functions
        /// <summary>
		/// Code to execute when the value/unit has been adjusted.  
		/// Used to update the strings.
		/// </summary>
		protected override void ValueUnitChanged()
		{
			base.ValueUnitChanged();
			// The limit strings are re-expressed in the new units or format so that they match the
			// value display.
			m_MaxValStr = SVStringConvert(m_MaxValStr);
			m_MinValStr = SVStringConvert(m_MinValStr);

			if (InCustomControlPanel && DesignMode)
			{
				RefreshPropertyGrid("SVMax");
				RefreshPropertyGrid("SVMin");
			}	
		}
		#endregion

		#region AttachDetach
		/// <summary>
		/// Called when the object successfully attaches to the storage system.
		/// </summary>
		public override void Attached()
		{
			// The limits are resolved against the state variable before base attach runs, so any
			// string stored while no state variable existed is converted and checked now.
			StateVariableMinMaxChanged(eSvChangeType.MAXVAL);
			StateVariableMinMaxChanged(eSvChangeType.MINVAL);
			foreach (StateVariableItem svi in _StateVariableItems) 
			{
				// Marks each cache as unused (-1) so the next value notification always differs
				// from it and forces a repaint. While max is above min, a real relative position
				// is clamped to 0..1 and can never equal -1.
				svi.stateCache = StateCacheUnused;
			}

			base.Attached();
		}

		/// <summary>
		/// Called when the control plays a final disconnect.
		/// </summary>
		public override void Detach()
		{
			base.Detach();

			//reset the local overrides?
			m_MaxValStr = null;
			m_MinValStr = null;
			m_MaxOverride = false;
			m_MinOverride = false;
		}
		#endregion

		#region state variable notifications.
		/// <summary>
		/// Called when a parameter has changed that affects the min/max.
		/// </summary>
		/// <param name="type">Indicates what parameter has changed</param>
		public override void StateVariableMinMaxChanged(eSvChangeType type)
		{
			base.StateVariableMinMaxChanged (type);

			StateVariable sv = GetPrimarySV();
			if (sv == null) return;

			//set all combinations of the strings to none override or istr version.
			if (type == eSvChangeType.MAXVAL)
			{
				// Inside a custom control panel, only an explicit override is honoured. Elsewhere,
				// any stored string is used.
				if (!string.IsNullOrEmpty(m_MaxValStr) && (!InCustomControlPanel || m_MaxOverride))
				{
					try {	m_MaxVal = sv.UnitStringToValueAttributed(m_MaxValStr, GetSVUnits(sv)); }
					catch (Exception ee) { TeltaNexLog.Log(0, logType.Warning, logCategory.USER_ERROR, logPriority.Normal, DateTime.Now, "Parameter Set Error", ee.Message); m_MaxVal = sv.UnitPosToVal(1); } 
				}
				else
				{
					m_MaxVal = sv.UnitPosToVal(1);
				}

				m_MaxPos = sv.UnitValToPos(m_MaxVal);
				// The string is rewritten from the resolved value, so it always reflects the
				// format and display units.
				m_MaxValStr = sv.ValueToUnitStringAttributed(m_MaxVal, GetSVUnits(sv), Format, DisplayUnits);
			}

			else if (type == eSvChangeType.MINVAL)
			{
				if (!string.IsNullOrEmpty(m_MinValStr) && (!InCustomControlPanel || m_MinOverride))
				{
					try { m_MinVal = sv.UnitStringToValueAttributed(m_MinValStr, GetSVUnits(sv)); }
					catch (Exception ee) { TeltaNexLog.Log(0, logType.Warning, logCategory.USER_ERROR, logPriority.Normal, DateTime.Now, "Parameter Set Error", ee.Message); m_MinVal = sv.UnitPosToVal(0); } 
				}
				else
				{
					m_MinVal = sv.UnitPosToVal(0);
				}

				m_MinPos = sv.UnitValToPos(m_MinVal);
				m_MinValStr = sv.ValueToUnitStringAttributed(m_MinVal, GetSVUnits(sv), Format, DisplayUnits);
			}
			InvalidateEx();
		}


		/// <summary>
		/// Called when the state variable indicated by StateVariable.SVID has changed.
		/// </summary>
		/// <param name="obj">The Storage Object that contains the State Variable.</param>
		/// <param name="svid">The State Variable identifier.</param>
		public override void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object obj, UInt16 svid)
		{
			//if i'm not doing anything with pictures then this is a waste.
			bool reinval = false;
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi != null &&  svi.OBJ == obj && svi.svID == svid && svi.SV != null)
				{
					// The cache holds the relative position within the min/max subrange, not the
					// raw unit position. Narrowing the range therefore changes what is drawn even
					// when the value itself is unchanged.
					float nstatecache = (float)UnitPosToRelativePos(svi.SV.UnitPosition);
					if (nstatecache != svi.stateCache)
					{
						//state has changed
						svi.stateCache = nstatecache;
						reinval = true;
					}
				}
			}

			if (reinval)
			{
				InvalidateEx();
			}

            //do the actual call back SVCG
			base.StateVariableValueChanged(obj, svid);
		}

		/// <summary>
		/// The value of the state cache that marks it as unused.
		/// </summary>
		[Browsable(false)]
		protected override float StateCacheUnused
		{
			get { return m_stateCacheUnused; }
		}
		#endregion

		#region Bumper Stuff
		/// <summary>
		/// Do control bump as specified in the m_Increment, with the given multiple for scrolling.
		/// </summary>
		/// <param name="multiplier">The increment/decrement multipication factor.</param>
		protected void BumpControl(double multiplier)
		{
			StateVariableItem svi;
			svi = GetPrimarySVItem();
			
			//did I get a SVI?
			if (svi == null || svi.SV == null) return;

			// m_Increment is as %
			double ninc = multiplier * m_Increment;

			//Behavioral switching.  if the interface is in Percent mode I'm just	
			if (m_InterfaceType == BumpInterface.Percent)
			{
				// In Percent mode the increment is a percent of the subrange. For example, an
				// increment of 5 with multiplier 1 moves the relative position by 0.05, and the
				// result is clamped to 0..1.
				double nv = RelativePos;
				//increment ninc as a rVal
				nv += ninc / 100.0;
				//adjust it so it sits between 0 and 1.
				nv = Math.Max(0, nv);
				nv = Math.Min(1, nv);
				RelativePos = nv;
				return;
			}

			//in bump mode i'm just bumping the value.
			else if (m_InterfaceType == BumpInterface.Bump)
			{
				//this takes care of conversion between rel/ur values
				double nv = svi.SV.UnitBumpToUnitValue(ninc);
				//make sure nv is in range.
				if (nv > Math.Max(m_MaxVal, m_MinVal))	nv = Math.Max(m_MaxVal, m_MinVal);
				if (nv < Math.Min(m_MaxVal, m_MinVal))	nv = Math.Min(m_MaxVal, m_MinVal);
				SVValue = nv;
				return;
			}

			//if interface is in value mode i'll have to add m_increment to the current
			//value, take into account whether or not the min/max is inverted.
			else if (m_InterfaceType == BumpInterface.Value)
			{
				double nv = SVValue;
				// When max is below min the range is inverted, so the step is subtracted so that
				// an up nudge still moves toward max.
				if (m_MaxVal > m_MinVal)	nv += ninc;
				else nv -= ninc;

				if (nv > Math.Max(m_MaxVal, m_MinVal))	nv = Math.Max(m_MaxVal, m_MinVal);
				if (nv < Math.Min(m_MaxVal, m_MinVal))	nv = Math.Min(m_MaxVal, m_MinVal);
				SVValue = nv;
				return;
			}
		}

		/// <summary>
		/// Raises the OnMouseWheel event.
		/// </summary>
		/// <param name="e">A MouseEventArgs that contains the event data.</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// Wheel delta is divided as an integer, so one standard notch (120) gives a multiplier
			// of 1 and three notches give 3. A delta smaller than 120, as sent by fine-resolution
			// wheels, truncates to 0 and bumps nothing.
			if (IsWriteable) BumpControl(e.Delta / 120);
			base.OnMouseWheel (e);
		}

        /// <summary>
		/// Processes a dialog key.
		/// </summary>
		/// <param name="keyData">One of the Keys values that represents the key to process.</param>
		/// <returns>true if the key was processed by the control; otherwise, false.</returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// When the control is not writeable, arrow keys are not consumed here and are left
			// to base processing.
			if (!IsWriteable) return base.ProcessDialogKey(keyData);

			// Up and Right both increment, and Down and Left both decrement, so a single key press
			// moves by exactly one increment.
			if (keyData == Keys.Up || keyData == Keys.Right)
			{
				BumpControl(1);	//increment
				return true;
			}

			else if (keyData == Keys.Down || keyData == Keys.Left)
			{
				BumpControl(-1);	//decrement
				return true;
			}

			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Checks to see if a bump button is pressed and if so, bumps
		/// in the correct direction.
		/// </summary>
		/// <param name="sender">Indicates the sender.</param>
		/// <param name="e">The event data.</param>
		protected virtual void BumpRepeat(object sender, EventArgs e)
		{
			// This is called repeatedly while a button is held, and each call moves by one
			// increment.
			if(m_BumpUpDown) BumpControl(1);

			if(m_BumpDnDown) BumpControl(-1);
		}

		#region Derivative Access Methods
		/// <summary>
		/// The relative position for the primary statevariable.
		/// </summary>
		[Browsable(false)]
		public double RelativePos
		{
			get
			{
				//why is this here?
				if (DesignMode) return 0.5;

				//using the statecache on the primary SVI
				//return current value if not set.
				return GetPrimaryStateCache(0.5f);
			}
			//from value to svium
			set	{ SVPosition = RelativePosToUnitPos(value); }
		}

		/// <summary>
		/// Convert the trio of positions to a relative position.  May be null if
		/// SV is null.
		/// </summary>
		/// <param name="rPos">Value position.</param>
		/// <returns>Relative position</returns>
		protected double UnitPosToRelativePos(double rPos)
		{
			// With max not above min, the unit position is returned unscaled and unclamped. This
			// also avoids dividing by zero when max equals min.
			if (m_MaxPos > m_MinPos)
			{
				// For example, min position 0.2, max position 0.6 and unit position 0.4 give (0.4
				// - 0.2) / 0.4 = 0.5.
				rPos = (rPos - m_MinPos) / (m_MaxPos - m_MinPos);
				//bound it so it's between 0 & 1
				rPos = Math.Min(1, rPos);
				rPos = Math.Max(0, rPos);
			}
			return rPos;
		}

		/// <summary>
		/// Convert from relative position to svium space.
		/// </summary>
		/// <param name="unitPos">Relative position</param>
		/// <returns>svium postion.</returns>
		protected double RelativePosToUnitPos(double unitPos)
		{
			// This is the inverse of UnitPosToRelativePos but does not clamp. For example, min
			// 0.2, max 0.6 and relative 0.5 give 0.2 + 0.5 * 0.4 = 0.4.
			return m_MinPos + unitPos * (m_MaxPos - m_MinPos);
		}
		#endregion
		#endregion

		#region Registry storage
		/// <summary>
		/// Wrties the properties out to the registry.
		/// </summary>
		/// <param name="h">The hashtable for the properties.</param>
		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties (h);

			// Limits are saved in the current locale's format and must be written as strings
			// alongside their override flags. Hashtable.Add throws if a key is already present, so
			// the base class must not use these key names.
			h.Add("SVMax",FormatInCurrentLocale(m_MaxValStr));
			h.Add("SVMin",FormatInCurrentLocale(m_MinValStr));
			h.Add("MinOverride",m_MinOverride.ToString());
			h.Add("MaxOverride",m_MaxOverride.ToString());
			h.Add("BumpLocation",m_BumpLocation.ToString());
			h.Add("BumpSeperation",m_BumpSeperation.ToString());
			h.Add("InterfaceType", m_InterfaceType.ToString());
			h.Add("BumpIncrement",m_Increment.ToString());
		}

		/// <summary>
		/// Reads the properties back in from the registry.
		/// </summary>
		/// <param name="h">The hashtable for the properties.</param>
		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties (h);

            // Missing or unreadable keys keep the current field values. The strings are only
            // resolved into numbers by a later StateVariableMinMaxChanged call.
            m_MaxValStr = Safe.ToString(h["SVMax"], m_MaxValStr);
            m_MinValStr = Safe.ToString(h["SVMin"], m_MinValStr);

			m_MinOverride = Safe.ToBool(h["MinOverride"], m_MinOverride);
			m_MaxOverride = Safe.ToBool(h["MaxOverride"], m_MaxOverride);

			m_BumpLocation = (BumpLocation)Safe.ToEnum(typeof(BumpLocation),h["BumpLocation"],m_BumpLocation);
			m_BumpSeperation = Safe.ToInt(h["BumpSeperation"],m_BumpSeperation);

			m_InterfaceType = (BumpInterface)Safe.ToEnum(typeof(BumpInterface), h["InterfaceType"], m_InterfaceType);

			m_Increment = Safe.ToDouble(h["BumpIncrement"],m_Increment);
		}
		#endregion		
	}
}
