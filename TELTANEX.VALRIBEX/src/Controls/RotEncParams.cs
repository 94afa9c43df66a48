/*
 * Holds one rotary-encoder binding: a network address plus two parameter IDs. The address is split
 * into Node, VD and a dotted Object string so a property grid can edit each part. Node, VD and
 * Object read and write through whichever IQNetAddress iAddr currently references.
 */
using System;
using System.ComponentModel;
using TELTANEX.VALRIBEX.Networking;

namespace TELTANEX.VALRIBEX.Controls
{
	public class RotEncParams
	{
		private IQNetAddress m_iAddr;
		private ushort m_Rotary_SVID;
		private ushort m_Meter_SVID;
		public RotEncParams()
		{
			m_iAddr = new IQNetAddress();
		}
		public RotEncParams(RotEncParams rhs)
		{
			// Builds its own IQNetAddress from rhs's address instead of sharing rhs's reference.
			m_iAddr = new IQNetAddress(rhs.m_iAddr);
			m_Rotary_SVID = rhs.m_Rotary_SVID;
			m_Meter_SVID = rhs.m_Meter_SVID;
		}
		[Browsable(false)]
		public IQNetAddress iAddr
		{
			get { return m_iAddr;}
			set { m_iAddr = value;}
		}
		[DisplayName("a. Device Address")]
		[Description("The parameter's device address")]
		public ushort Node
		{
			get { return m_iAddr.node;}
			set { m_iAddr.node=value;}
		}
		[DisplayName("b. Virtual Device Index")]
		[Description("This is the device's virtual device index")]
		public byte VD
		{
			get { return m_iAddr.vd;}
			set {m_iAddr.vd=value;}
		}
		[DisplayName("c. Object Address")]
		[Description("This is the object address")]
		public string Object
		{
			get 
			{
				FourByte fb = new FourByte(this.m_iAddr.Obj);
				// Shows the low three bytes from high to low; for example b2=1, b1=2, b0=3 gives
				// "1.2.3".
				return fb.b2.ToString() + "." + fb.b1.ToString() + "." + fb.b0.ToString();
			}
			set
			{
				try
				{
					string[] s = value.Split('.');
					// Text without exactly three parts is ignored. A part that is not a number or
					// is outside 0-255 makes byte.Parse throw before Obj is assigned, so Obj keeps
					// its old value and the exception is logged.
					if(s.Length == 3)
					{
						FourByte fb = new FourByte(0);
						fb.b0 = byte.Parse(s[2]);
						fb.b1 = byte.Parse(s[1]);
						fb.b2 = byte.Parse(s[0]);
						this.m_iAddr.Obj = fb.uval;
					}
				}
				catch(Exception ex)
				{
					TeltaNexEventLog.TeltaNexLog.Log(ex);
				}
			}
		}
		[DisplayName("d. Rotary Parameter ID")]
		public ushort Rotary_Param
		{
			get { return m_Rotary_SVID; }
			set { m_Rotary_SVID = value; }
		}
		[DisplayName("e. Meter Parameter ID")]
		public ushort Meter_Param
		{
			get { return m_Meter_SVID; }
			set { m_Meter_SVID = value; }
		}
	}
}
