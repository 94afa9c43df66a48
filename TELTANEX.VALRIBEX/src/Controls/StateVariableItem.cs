using System;
using System.Xml;
using System.Xml.Linq;
using System.ComponentModel;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using System.ComponentModel.Design.Serialization;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Controls
{
	[TypeConverterAttribute(typeof(SVIConverter))]
	public class StateVariableItem : IDisposable
	{
		/// <summary>
		/// Fields
		/// </summary>
		StateVariable _sv;
		SvChangeHandler di;

		IQNetAddress	_iAddr;
		Object		_obj;
		ushort		_svID;	
		ushort		_svClassID;
		ushort		_nodeClassID;
		ushort		_nubIdx;
		float		_stateCache;
		object		_tag = null;
		CacheLEDMinMax 	[]_cacheLEDMinMax;

		private event SvChangeHandler _svChanged
		{
			add
			{
				SvChangeHandler save;
				SvChangeHandler newv;

				// Lock-free add: the compare-exchange only succeeds if no other thread replaced di
				// since it was read, otherwise the loop retries, so concurrent subscribers are
				// never lost.
				do
				{
					save = di;

					newv = (SvChangeHandler)System.Delegate.Combine(save,  value);
				} 
					while ((object)save != (object)System.Threading.Interlocked.CompareExchange(ref di, newv, save));
			}
			remove
			{
				SvChangeHandler save;
				SvChangeHandler newv;

				// Same retry loop as add, so a concurrent add or remove is not overwritten.
				do
				{
					save = di;

					newv = (SvChangeHandler)System.Delegate.Remove(save, value);
				} 
					while ((object)save != (object)System.Threading.Interlocked.CompareExchange(ref di, newv, save));
			}
		}

	
        public StateVariableItem()
		{
			// Ten fixed LED min/max slots, handed out by reference through the CacheLEDMinMax
			// property.
			_cacheLEDMinMax = new CacheLEDMinMax[10] ;
			InitializeMembersToDefault();
		}

		
		private void CopyMembers( StateVariableItem rhs)
		{
		}


		public StateVariableItem(StateVariableItem rhs)
		{
			_cacheLEDMinMax = new CacheLEDMinMax[10] ;
			InitializeMembersToDefault();

			// The SV is assigned first. The copied address and IDs below then overwrite whatever
			// it pulled in, so rhs's stored values win.
			SV = rhs.SV;
			
			if (rhs.iAddr != null)
			{
				// The address is copied, so editing NodeAddr or VDAddr on this item leaves rhs
				// unchanged.
				iAddr = new IQNetAddress( rhs.iAddr);
			}
			else
			{
				iAddr = new IQNetAddress();
			}
			
			// copy the local members now
			OBJ = rhs.OBJ;
			svID = rhs.svID;
			svClassID = rhs.svClassID;
			nodeClassID = rhs.nodeClassID;
			nubIdx = rhs.nubIdx;
		}
		
		// use if you have a pointer to the sv already and you don't want to search
		// for it through the DeviceModel
		public StateVariableItem(StateVariable sv)
		{
			_cacheLEDMinMax = new CacheLEDMinMax[10] ;
			InitializeMembersToDefault();
			SV = sv; // this will trigger the search
		}


		public StateVariableItem(IQNetAddress addr, ushort svid, ushort nubIndex)
		{
			_cacheLEDMinMax = new CacheLEDMinMax[10] ;
			InitializeMembersToDefault();

			if (addr != null)
			{
				iAddr = new IQNetAddress(addr);
			}
			svID = svid;
			nubIdx = nubIndex;
		}

		public StateVariableItem(Object obj, ushort svid, ushort nubIndex)
		{
			_cacheLEDMinMax = new CacheLEDMinMax[10] ;
			InitializeMembersToDefault();
			
			// The SV is set before OBJ, so the obj passed in replaces the sv's parent as the
			// stored object.
			if (obj != null)
				SV = obj.StateVariables[svid];

			OBJ = obj;
			svID = svid;
			nubIdx = nubIndex;
		}
 
		public void Dispose()
		{
			if (_sv != null)
			{
				// dont really need this if the garbage collection will do it,
				// but in the interest of completeness
				_sv.SvChanged -= 
					new SvChangeHandler( SvChangedEventHandler);
			}
		}

		/// <summary>
		/// An _svID of 0xffff marks "no parameter"; the converters print "XX" or
		/// "&lt;disconnected&gt;" for any ID of 65534 or more. _nubIdx and _stateCache are not
		/// reset here.
		/// </summary>
		private void InitializeMembersToDefault()
		{
			_iAddr = new IQNetAddress();
			_obj = null;
			_sv = null;
			_svID = (ushort)0xffff;
			svClassID = 0;
			nodeClassID = 0;
		}

		/// <summary>
		/// Requires _sv to be non-null. It overwrites the address, node class, sv ID and sv class
		/// from the variable so that serialized values match it. The cast throws if Parent is a
		/// non-null type other than Object.
		/// </summary>
		private void InitializeMembersFromSV()
		{
			_obj = (Object)_sv.Parent;
			if (_obj != null)
			{
				_iAddr = new IQNetAddress(_obj.IQAddress);
			}
			else
			{
				_iAddr = new IQNetAddress();
			}

			if ((_obj != null) && (_obj.Node != null))
			{
				_nodeClassID = _obj.Node.ClassID;
			}
			else
			{
				_nodeClassID = 0;
			}

			_svID = _sv.ID;
			_svClassID = (ushort)_sv.ClassID;
		}


		#region States

		// StateVariable is the base class.  The member variables are used for the 
		// DeviceModel version, but the SV is delegated to for the ControlEngine version

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public StateVariable SV
		{
			get
			{
				return _sv;
			}
			set
			{
				// the following test is necessary because the .net forms serializer
				// deserializes out of order, serializing the iAddr first.  This
				// creates a new sv with the works, then it (sv) gets assigned
				// with itself
				if (_sv == value)
				{
					if (_sv != null)
					{
						InitializeMembersFromSV();
					}
					return;
				}
				
				// The handler is removed from the old variable before switching. A new variable is
				// never subscribed here; only SubscribeSvChangedEvents attaches the handler.
				if (_sv != null)
				{
					_sv.SvChanged -= 
						new SvChangeHandler( SvChangedEventHandler);
				}
	
				_sv = value;
				
				if (_sv != null)
				{
					// Refresh everything from the _sv to insure that the internal
					// values for things like iAddr write back the same thing
					InitializeMembersFromSV();
				}
			}	
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SvChangeHandler SvChanged
		{
			get
			{
				return di;
			}
		}

		// since we can't subscribe just to SVValueChanged, (because revert
		// also needs to cause a refresh of the control), we have to do our own
		// subscription stuff
		public void SubscribeSvChangedEvents( SvChangeHandler controlSvChangedEventHandler)
		{
			if (_sv != null)
			{
				_sv.SvChanged += 
					new SvChangeHandler( SvChangedEventHandler);
			}
			_svChanged += 
				new SvChangeHandler( controlSvChangedEventHandler.Invoke);
		}

		public void UnsubscribeSvChangedEvents( SvChangeHandler controlSvChangedEventHandler)
		{
			_svChanged -= 
				new SvChangeHandler( controlSvChangedEventHandler.Invoke);

			if (_sv != null)
			{
				_sv.SvChanged -= 
					new SvChangeHandler( SvChangedEventHandler);
			}
		}

	
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public IQNetAddress iAddr
		{
			get
			{
				return _iAddr;
			}
			set
			{
				// This test is needed because we don't know the order in which
				// the form designer will deserialize things.  We don't want to
				// allow the iAddr to come in after the SV and destroy it.
				if (iAddr == null)
				{
					return;
				}
	
				_iAddr = value;
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Object OBJ // we prolly dont need this, only used for SV attach and detach
		{
			get
			{
				return _obj;
			}
			set
			{
				_obj = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ushort svID
		{
			get
			{
				return _svID;
			}
			set
			{
				_svID = value;
			}
		}
		

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public ushort svClassID
		{
			get
			{
				return _svClassID;
			}
			set
			{
				_svClassID = value;
			}
		}


		// Needed for the DevStudio environment when it breaks loose from the OBJ
		// member
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		[Browsable(false)]
		public ushort nodeClassID
		{
			get
			{
				return _nodeClassID;
			}
			set
			{
				_nodeClassID = value;
			}
		}


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ushort nubIdx
		{
			get
			{
				return _nubIdx;
			}
			set
			{
				_nubIdx = value;
			}
		}

		/// <summary>
		/// The nub indexes of a parametric EQ band's items, as constants of nubIdx's type (the
		/// numbers of Graphs.ParameterIndex).
		/// </summary>
		public static class NubIndex
		{
			public const ushort ACTIVE = (ushort)Graphs.ParameterIndex.ACTIVE;
			public const ushort FREQUENCY = (ushort)Graphs.ParameterIndex.FREQUENCY;
			public const ushort GAIN = (ushort)Graphs.ParameterIndex.GAIN;
			public const ushort Q = (ushort)Graphs.ParameterIndex.Q;
			public const ushort SLOPE = (ushort)Graphs.ParameterIndex.SLOPE;
			public const ushort FILTER = (ushort)Graphs.ParameterIndex.FILTER;
		}

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public eControlCompatibility ControlCompatibility
		{
			get
			{
				if (_sv == null)
				{
					return eControlCompatibility.None;
				}
				
				return ComputeControlCompatibility(_sv);
			}
		}

		/// <summary>
		/// The result combines a data kind with the ReadOnly flag. For example, a writable numeric
		/// variable gives Numeric with the flag cleared, and a read-only string gives Text with the
		/// flag set.
		/// </summary>
		public static eControlCompatibility ComputeControlCompatibility(StateVariable sv)
		{
			// First portion is the data type that they produce :
			// Numeric, Text, or None
			eControlCompatibility	ctrlType;
			switch(sv.DataType)
			{
				case eSvValueTypes.SV_DT_STRING:
					ctrlType = eControlCompatibility.Text;
					break;
					
				case eSvValueTypes.Enumeration:
				case eSvValueTypes.Bitmap:
				case eSvValueTypes.Null:
					ctrlType = eControlCompatibility.None;
					break;
					
				default:
					ctrlType = eControlCompatibility.Numeric;
					break;
			}
		
			// Second half is the access permission: AccessWriteAbility or ReadOnly
			if (sv.DeveloperIsWritable)
			{
				// Clears the ReadOnly bit whatever the data kind was.
				ctrlType = (eControlCompatibility)((byte)ctrlType & ~(byte)eControlCompatibility.ReadOnly);
				
			}
			else
			{
				ctrlType = (eControlCompatibility)((byte)ctrlType | (byte)eControlCompatibility.ReadOnly);
			}
			
			return ctrlType;
		}


		[Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public float stateCache
		{
			get
			{
				return _stateCache;
			}
			set
			{
				_stateCache = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag = value;
			}
		}

		public CacheLEDMinMax[] CacheLEDMinMax
		{
			get
			{
				return _cacheLEDMinMax;
			}
		}

		/// <summary>
		/// If no object is known, it is looked up by address first; the parameter is then taken
		/// from that object by _svID. If no object is found, the item stays unattached.
		/// </summary>
		public void Attach()
		{
			if ( _obj == null )
			{
				_obj = RetrieveObjectFromCLM();
			}
			
			if (_obj != null)
			{
				Attach( _obj.StateVariables[_svID]);
			}
		}

		public void Attach( StateVariable sv)
		{
			SV = sv; // sets the _sv, which will suck the other attributes into place
		}

		public void Detach()
		{
			SV = null;
			OBJ = null;
		}

		Object RetrieveObjectFromCLM()
		{
			ControlLinkManager clm = ControlLinkManager.Instance;
			if (clm == null)
			{
				return null;
			}

			Object obj = null;
			if (iAddr != null)
			{
				// An all-zero address means the item was never configured, so no lookup is made
				// and no warning is logged.
				if (iAddr.Obj == 0 && iAddr.vd == 0 && iAddr.node == 0)
				{
					// no need to attach since nothing has been previously configured.
				}
				else
				{
					obj = clm.Object(iAddr);
					if (obj == null)
					{
						TeltaNexLog.Log(0, logType.Warning,
							logCategory.FILE_PROCESSING, logPriority.Medium, 
							DateTime.Now, "Control Attach", "Failed to attach control to device with address " + NodeAddr +
							" at parameter " + ObjectAddrStr + ".  The control will not modify device values. ");
					}
				}
			}

			return obj;
		}

		public void AddToCLM(TeltaNexControl control)
		{
			ControlLinkManager clm = ControlLinkManager.Instance;
			if (clm != null)
			{
				// An item is registered under its object only when both the object and the
				// variable are present, otherwise under its address.
				if (isAttached)
				{
					clm.AddControl(OBJ, control);
				}
				else 
				{
					clm.AddControl(iAddr, control);
				}
			}
		}

		public void RemoveFromCLM(TeltaNexControl control)
		{
			ControlLinkManager clm = ControlLinkManager.Instance;
			if (clm != null)
			{
				// Removal keys on OBJ alone, so the key used here depends on the item's state at
				// removal time.
				if (OBJ != null)
				{
					clm.RemoveControl(OBJ, control);
				}
				else
				{
					clm.RemoveControl(iAddr, control);
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool isAttached
		{
			get
			{
				return ((OBJ != null) && (SV != null));
			}
		}

		public void SetSvToDefault()
		{
			if (SV != null)
			{
				SV.SetToDefault();
			}				
		}
		
		// If an attached state variable changes values or state,
		// we update the cache and underlying properties so that any
		// serialization will be consistent with what is on the device or 
		// the appropriate control defaults.
		protected void SvChangedEventHandler(object sender, StateVariable sv, eSvChangeType changeType)
		{
			// Only notifications for the currently bound state variable are handled. Once
			// ControlLinked has cleared _sv, later notifications from the old variable are ignored
			// here.
			if (sv != _sv)
			{
				return;
			}

			// As of March 22, 2004 we disconnect here.  In the past we left
			// ourselves connected to the sv for possible reconnect through the
			// OBJ if the Node reloaded.  This is to handle the MC addressing
			// issue where the control can be ANY parameter of a device with NO
			// prior backing.
			switch (changeType)
			{
				// ControlLinked drops both the object and the state variable. This handler stays
				// on the old variable's event list, and control subscribers still receive this
				// notification after the clear.
				case eSvChangeType.ControlLinked:
				
					_obj = null;
					_sv = null;

					break;
			}

			if (di != null)
			{
				// Subscribers receive the original sender, not this item.
				di(sender, sv, changeType);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public double UnitValue
		{
			// Reading throws while unattached.
			get
			{
				if (_sv == null)
				{
					throw new Exception( "SV is not attached");
				}
				return _sv.UnitValue;
			}
			set
			{
				// Equal values return early, so no change notification is fired for them.
				if (SV.UnitValue == value)
				{
					return;
				}
				
				SV.UnitValue = value;

				// For it's children
				SV.FireChangeNotification(this, eSvChangeType.SvValueChange);
			}
		}

		#endregion

		#region Externalization
		/// <summary>
		/// Attribute names must match both FromXml overloads.
		/// </summary>
		public void ToXml( XmlTextWriter w)
		{
			w.WriteStartElement("StateVariableItem");

			w.WriteAttributeString("NodeID", iAddr.node.ToString());
			w.WriteAttributeString("VdIndex", iAddr.vd.ToString());
			w.WriteAttributeString("ObjID", iAddr.Obj.ToString());
			w.WriteAttributeString("svID", svID.ToString());
			w.WriteAttributeString("nubIdx", nubIdx.ToString());
			w.WriteAttributeString("NodeClassID", nodeClassID.ToString());
			w.WriteAttributeString("SVClassID", svClassID.ToString());

			w.WriteEndElement();
		}

		public static StateVariableItem FromXml( XmlTextReader r)
		{
			StateVariableItem sv = new StateVariableItem();

			// VdIndex is parsed as a byte, so values above 255 throw OverflowException. A missing
			// NodeID, VdIndex, ObjID, svID or nubIdx makes Parse throw.
			sv.iAddr = new IQNetAddress( UInt16.Parse(r.GetAttribute("NodeID")), 
				Byte.Parse(r.GetAttribute("VdIndex")), 
				(UInt32)(UInt32.Parse(r.GetAttribute("ObjID"))));
			sv.svID = (UInt16)UInt16.Parse(r.GetAttribute("svID"));
			sv.nubIdx = UInt16.Parse(r.GetAttribute("nubIdx"));			
			// The class IDs fall back to 0 when they are absent or unparsable.
			sv.nodeClassID = Safe.ToUShort(r.GetAttribute("NodeClassID"), 0);
			sv.svClassID = Safe.ToUShort(r.GetAttribute("SVClassID"), 0);

			return sv;
		}

		public static StateVariableItem FromXml( XElement element)
		{
			StateVariableItem sv = new StateVariableItem();

			// Element.Attribute returns null for a missing attribute, so reading .Value on it
			// throws NullReferenceException, including for the two class IDs.
			sv.iAddr = new IQNetAddress( UInt16.Parse(element.Attribute("NodeID").Value), 
				Byte.Parse(element.Attribute("VdIndex").Value), 
				(UInt32)(UInt32.Parse(element.Attribute("ObjID").Value)));
			sv.svID = (UInt16)UInt16.Parse(element.Attribute("svID").Value);
			sv.nubIdx = UInt16.Parse(element.Attribute("nubIdx").Value);			
			sv.nodeClassID = Safe.ToUShort(element.Attribute("NodeClassID").Value, 0);
			sv.svClassID = Safe.ToUShort(element.Attribute("SVClassID").Value, 0);

			return sv;
		}
		#endregion

		#region Addresses
		
		[Category("\t\t\t\t\t\tHiQnet Address")]
		[DisplayName("Device Address")]
		[PropertyOrder(100)]
		public ushort NodeAddr
		{
			get
			{
				if (iAddr == null) return 0;
				return iAddr.node;
			}
			set
			{
				if (iAddr != null) iAddr.node = value;
			}
		}

		[Category("\t\t\t\t\t\tHiQnet Address")]
		[DisplayName("Virtual Device Index")]
		[PropertyOrder(110)]
		public byte VDAddr
		{
			get
			{
				if (iAddr == null) return 0;
				return iAddr.vd;
			}
			set
			{
				if (iAddr != null) iAddr.vd = value;
			}
		}

		[Category("\t\t\t\t\t\tHiQnet Address")]
		[DisplayName("Object Address")]
		[PropertyOrder(120)]
		public string ObjectAddrStr
		{
			// Shows the low three bytes as b2.b1.b0.
			get
			{
				if (iAddr != null)
				{
					FourByte fb = new FourByte(iAddr.Obj);
				
					return 
						fb.b2.ToString() + "." +
						fb.b1.ToString() + "." +
						fb.b0.ToString();
				}
				
				return "0.0.0";
			}
			// For example, "1.2.3" sets b2=1, b1=2 and b0=3, and the top byte is always 0. A
			// single number is accepted only in the range 0 to 65535. On any parse failure the
			// address is left unchanged, and the error is shown in a message box or, during code
			// generation, written to the log.
			set
			{
				// Verify how the address is set.  Human readable must be converted
				// to 32 bit object address.
				//
				// Value is thrown out as bad if it is NOT 3 bytes (###.###.###) in length
				// or is not all decimal digits
				if (iAddr != null)
				{
					try
					{
						string[] tLocation = value.Split(new char[] {'.'});
						if (tLocation.Length == 3)
						{
							FourByte fb = new FourByte(0);
							fb.b2 = byte.Parse(tLocation[0]);
							fb.b1 = byte.Parse(tLocation[1]);
							fb.b0 = byte.Parse(tLocation[2]);
							
							iAddr.Obj = fb.uval;
						}
						else if (tLocation.Length == 1)
						{
							// For example, "300" stores 300 directly, unlike "0.1.44".
							iAddr.Obj = (UInt32)UInt16.Parse(value);
						}
						else 
						{
							throw new Exception();
						}
					}
					catch
					{
						if (!TeltaNexApp.TeltaNexApplication.InCodeDom)
						{
							System.Windows.Forms.MessageBox.Show("Invalid Object Address");
						}
						else
						{
							TeltaNexLog.Log(0, TeltaNexEventLog.logType.Error, TeltaNexEventLog.logCategory.FILE_PROCESSING,
								TeltaNexEventLog.logPriority.High, DateTime.Now, "Invalid Object Address", "");
						}
					}
				}
			}
		}

		[Category("\t\t\t\t\t\tHiQnet Address")]
		[DisplayName("Parameter ID")]
		[PropertyOrder(130)]
		public ushort ParamID
		{
			get
			{
				return svID;
			}
			set
			{
				svID = value;
			}
		}

		[Category("\t\t\t\t\t\tHiQnet Address")]
		[DisplayName("Control Point ID")]
		[PropertyOrder(140)]
		public ushort NubID
		{
			get
			{
				return nubIdx;
			}
			set
			{
				nubIdx = value;
			}
		}

		[Browsable(false)]
		[DisplayName("Tag")]
		[DefaultValue(null)]
		public object Adjunct
		{
			get
			{
				return Tag;
			}
			set
			{
				Tag = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string InfoLabel
		{
			get
			{
				if (OBJ != null)
				{
					string devName = null;
					// One static builder is shared by all items and cleared on each call. The
					// result is, for example, "address device : vd : object : parameter", with
					// names skipped where they equal the device name.
					sb.Remove( 0, sb.Length);
					
					// node name and address if On a vd
					if (OBJ.Parent is VirtualDevice)
					{
						VirtualDevice vd = (VirtualDevice)OBJ.Parent;
						Node node = (Node)vd.Parent;
						
						sb.Append( node.Address);
						sb.Append( " ");
						sb.Append( node.DeviceName);
						devName = node.DeviceName;

						if (node.DeviceName != vd.Name)
						{
							sb.Append( " : ");
							sb.Append( vd.Name);
						}

					}
					else if (OBJ.Parent is Node)
					{
						Node node = (Node)OBJ.Parent;
						
						sb.Append( node.Address);
						sb.Append( " ");
						sb.Append( node.DeviceName);
						devName = node.DeviceName;
					}
					
					if (OBJ.Name != devName)
					{
						sb.Append( " : ");
						sb.Append( OBJ.Name);
					}

					// The separator is appended even when no variable is bound, so the string then
					// ends in " : ".
					sb.Append( " : ");
					if (SV != null)
					{
						sb.Append( SV.Name);
					}
					
					return sb.ToString();
				}
				
				return null;
			}
		}

		static System.Text.StringBuilder sb = new System.Text.StringBuilder(64);

		#endregion
	}

	public class SVIConverter : PropertiesTypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context,
			System.Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				string s = (string)value;

				// Any text gives a fresh unbound item; the text itself is ignored.
				return new StateVariableItem();
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context,
			System.Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value,
			System.Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				StateVariableItem sv = (StateVariableItem)value;
				// IDs 65534 and 65535 are shown as "XX".
				string s = (sv.svID < 65534) ? sv.svID.ToString() : "XX";
				
				// Hack for the DStudio
				if (sv.iAddr != null)
				{
					FourByte fb = new FourByte(sv.iAddr.obj);
					// Format is node:vd:b0.b1.b2:svID:nubIdx. The byte order here is the reverse
					// of ObjectAddrStr.
					string t = sv.iAddr.node.ToString() + ":" + sv.iAddr.vd.ToString() + ":" + 
						fb.b0.ToString() + "." +
						fb.b1.ToString() + "." +
						fb.b2.ToString() + ":" +
						s + ":" + sv.nubIdx.ToString();

					return t;
				}
				return s;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public static eControlCompatibility _controlType = eControlCompatibility.None;
	}

	public class StateVariableItemsConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context,
			System.Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value)
		{
			if (value == null)
			{
				// create an empty
				return new StateVariableItem[0];
			}
			else if (value is string)
			{
				// Any text gives an empty array, which ConvertTo shows as "<disconnected>".
				return new StateVariableItem[0];
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context,
			System.Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value,
			System.Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				StateVariableItem[] svis = (StateVariableItem[])value;
				if (svis == null)
				{
					return "<disconnected>";
				}
				else if (svis.Length == 0)
				{
					return "<disconnected>";
				}
				else if (svis.Length == 1)
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder(64);

					StateVariableItem sv = svis[0];
					if (sv.iAddr != null)
					{
						// A single item shows as " [b2.b1.b0]<svID>".
						FourByte fb = new FourByte(sv.iAddr.Obj);
						sb.Append( " [" );
						sb.Append( fb.b2.ToString());
						sb.Append( "." );
						sb.Append( fb.b1.ToString());
						sb.Append( "." );
						sb.Append( fb.b0.ToString());
						sb.Append( "]" );
					}
					sb.Append( "<");
					if (sv.svID < 65534)
					{
						sb.Append( sv.svID.ToString());
					}
					else
					{
						sb.Append( "<disconnected>");
					}
					sb.Append( ">");

					return sb.ToString();
				}
				else
				{
					// For two or more items, only the count is shown.
					return svis.Length.ToString() + " Addresses";
				}
			}

			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				// This is sorta assuming a lot, much as I hate to say it
				System.Type t = value.GetType();
				// Builds the instance from the runtime type's public parameterless constructor, so
				// the designer recreates it with no state.
				System.Reflection.ConstructorInfo ci = t.GetConstructor(System.Type.EmptyTypes);
				
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, null, false);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	public class ThisSVObjectConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context,
			System.Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return false;
			}

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value)
		{
			// anything that isnt the right type is the This Object scratch pad
			if (value is string)
			{
				// Text never converts back; it yields null.
				return null;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context,
			System.Type destinationType)
		{
			// Do not go with the default conversion to a string (no telling what
			// the default conversion from address to string might do.  In the
			// interest of keeping this settable, we return what normally gets
			// sent down for a POD that doesnt have a type converter, or the address
			// of the This Object pod as a string

			if (destinationType == typeof(string))
			{
				return true;
			}
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value,
			System.Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				TeltaNexSVControl hsvc = (TeltaNexSVControl)value;
				StateVariableItem[] svis = hsvc.StateVariableItems;
				
				if (svis == null)
				{
					return "<disconnected>";
				}
				else if (svis.Length == 0)
				{
					return "<disconnected>";
				}
				else if (svis.Length == 1)
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder(64);

					StateVariableItem sv = svis[0];

					// In designer mode only the parameter ID is shown.
					if ( hsvc.InDevStudioMode )
					{
						// Add trivial info
						if (sv.svID < 65534)
						{
							sb.Append("[");
							sb.Append( sv.svID);
							sb.Append("]");
						}
						else
						{
							sb.Append( "<disconnected>");
						}

						return sb.ToString();
					}

					if (sv.OBJ != null)
					{
						sb.Append( sv.iAddr.node.ToString());
						sb.Append( " ");
						sb.Append( sv.iAddr.vd.ToString());
						// The object bytes come from OBJ.Address, not from iAddr.
						FourByte fb = new FourByte ( sv.OBJ.Address );
						sb.Append( " [" );
						sb.Append( fb.b2.ToString() );
						sb.Append( "." );
						sb.Append( fb.b1.ToString() );
						sb.Append( "." );
						sb.Append( fb.b0.ToString() );
						sb.Append( "] " );
						if (sv.SV != null)
						{
							sb.Append( sv.svID );
						}
						return sb.ToString();
					}
					// An item with no object shows as "<invalid>".
					return "<invalid>";
				}
				else
				{
					return svis.Length.ToString() + " Addresses";
				}
			}

			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				// This is sorta assuming a lot, much as I hate to say it
				System.Type t = value.GetType();
				// Same parameterless-constructor rule as StateVariableItemsConverter.
				System.Reflection.ConstructorInfo ci = t.GetConstructor(System.Type.EmptyTypes);
				
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, null, false);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
