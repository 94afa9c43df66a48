using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Base of every control bound to device parameters. It holds the control's
    /// StateVariableItems; Attach resolves each item to its state variable, registers the control
    /// with the ControlLinkManager and subscribes to the variable's changes, then calls Attached.
    /// A change of a variable reaches the control, on its own thread, as StateVariableValueChanged,
    /// StateVariableMinMaxChanged or StateVariableAccessChanged. What the user sets (SVString,
    /// SVValue, SVPosition) is written to every attached variable and announced to its listeners.
    /// </summary>
    public class TeltaNexSVControl : TeltaNexControl, IHProSVControl, IObjectChangedControl, IHProReaddressable, IHProAddressBumpable
    {
        /// <summary>Control point (nub) index of a rotary encoder's shaft parameter.</summary>
        public const ushort RTRY_IDX = 1;
        /// <summary>Control point (nub) index of a rotary encoder's indicator parameter.</summary>
        public const ushort METR_IDX = 2;

        /// <summary>Shared scratch buffer for building alert texts on the UI thread.</summary>
        protected static StringBuilder s_alertBuilder = new StringBuilder(256);

        protected List<StateVariableItem> _StateVariableItems = new List<StateVariableItem>();

        /// <summary>
        /// Called after the user changed the value through this control.
        /// </summary>
        public EventHandler ValueChanged;

        private readonly SvChangeHandler _svChangedHandler;
        private readonly SessionChangedEvent _userChangedHandler;
        private QBandwidthConvertHandler _bandwidthHandler;
        private bool _subscribed;
        private bool _isReadable = true;
        private bool _isWriteable = true;
        private string _format = "0.##";
        private string _resetParamString;
        private bool _displayUnits = true;
        private eSvUnits _valueUnit = eSvUnits.None;
        private int _svid;
        private bool _exceptionThrown;

        public TeltaNexSVControl()
        {
            _svChangedHandler = new SvChangeHandler(SvChanged);
            _userChangedHandler = delegate { CurrentUserChanged(); };
            _controlAttachMode = ControlAttachMode.Unattached;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Detach();
                DetachBandwidthHandler();
            }
            base.Dispose(disposing);
        }

        #region Parameter items

        /// <summary>
        /// The parameters the control is bound to. Setting them detaches the control from the
        /// previous ones; Attach binds the new ones.
        /// </summary>
        [Browsable(false)]
        [TypeConverter(typeof(StateVariableItemsConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual StateVariableItem[] StateVariableItems
        {
            get { return _StateVariableItems.ToArray(); }
            set
            {
                if (_subscribed)
                {
                    Detach();
                }
                _StateVariableItems = value == null ? new List<StateVariableItem>() : new List<StateVariableItem>(value);
            }
        }

        /// <summary>
        /// The parameter ID used when the control is attached to an object or address.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(0)]
        public int SVID
        {
            get { return _svid; }
            set { _svid = value; }
        }

        [Browsable(false)]
        public ushort[] SVIDList
        {
            get
            {
                ushort[] ids = new ushort[_StateVariableItems.Count];
                for (int i = 0; i < ids.Length; i++)
                {
                    ids[i] = _StateVariableItems[i] == null ? (ushort)0xFFFF : _StateVariableItems[i].svID;
                }
                return ids;
            }
        }

        /// <summary>
        /// The object of the primary parameter, or null.
        /// </summary>
        [Browsable(false)]
        public TELTANEX.VALRIBEX.Storage.Object Object
        {
            get
            {
                StateVariableItem svi = GetPrimarySVItem();
                return svi == null ? null : svi.OBJ;
            }
        }

        /// <summary>
        /// The parameters the control is bound to as text, one line each ("device: object:
        /// parameter"), or null when it is bound to none.
        /// </summary>
        [Browsable(false)]
        public string StateVariableItemsInfo
        {
            get
            {
                List<string> lines = new List<string>();
                foreach (StateVariableItem item in _StateVariableItems)
                {
                    if (item != null && item.SV != null && item.OBJ != null)
                    {
                        lines.Add(item.OBJ.Node.Name + ": " + item.OBJ.Name + ": " + item.SV.Name);
                    }
                }
                return lines.Count == 0 ? null : string.Join("\n", lines.ToArray());
            }
        }

        /// <summary>
        /// True when the control can show the parameter: the control's type has every flag of the
        /// parameter's compatibility.
        /// </summary>
        public bool SVIsCompatable(StateVariable sv)
        {
            eControlCompatibility needed = StateVariableItem.ComputeControlCompatibility(sv);
            return (ControlType & needed) == needed;
        }

        /// <summary>
        /// Binds the control to these parameters in place of the ones it had.
        /// </summary>
        public virtual void AddStateVariables(List<StateVariableItem> items)
        {
            StateVariableItems = items.ToArray();
            Attach();
        }

        /// <summary>
        /// The items, for callers that work on a list.
        /// </summary>
        public virtual List<StateVariableItem> GetSVIList()
        {
            return _StateVariableItems;
        }

        [Browsable(false)]
        protected virtual bool HasStateVariables
        {
            get { return _StateVariableItems.Count > 0; }
        }

        [Browsable(false)]
        public bool HasMultipleParameters
        {
            get { return _StateVariableItems.Count > 1; }
        }

        /// <summary>
        /// The first item, whose parameter the control shows.
        /// </summary>
        public StateVariableItem GetPrimarySVItem()
        {
            return GetPrimarySVItem(0);
        }

        /// <summary>
        /// The first item with the given control point index; index 0 takes the first item.
        /// </summary>
        public virtual StateVariableItem GetPrimarySVItem(ushort nubIdx)
        {
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                if (svi != null && (nubIdx == 0 || svi.nubIdx == nubIdx))
                {
                    return svi;
                }
            }
            return null;
        }

        /// <summary>
        /// The primary parameter, or null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StateVariable SV
        {
            get { return GetPrimarySV(); }
        }

        public StateVariable GetPrimarySV()
        {
            return GetPrimarySV(0);
        }

        public StateVariable GetPrimarySV(ushort nubIdx)
        {
            StateVariableItem svi = GetPrimarySVItem(nubIdx);
            return svi == null ? null : svi.SV;
        }

        /// <summary>
        /// The primary item's state cache, or def when there is no item.
        /// </summary>
        public float GetPrimaryStateCache(float def)
        {
            StateVariableItem svi = GetPrimarySVItem();
            return svi == null ? def : svi.stateCache;
        }

        /// <summary>
        /// The key of the primary parameter: its object address and parameter ID.
        /// </summary>
        public virtual ulong PrimarySVKey
        {
            get
            {
                StateVariableItem svi = GetPrimarySVItem();
                return svi == null || svi.iAddr == null ? 0 : ((ulong)svi.iAddr.Obj << 16) | svi.svID;
            }
        }

        /// <summary>
        /// The value a state cache holds while no value has been shown.
        /// </summary>
        protected virtual float StateCacheUnused
        {
            get { return float.MinValue; }
        }

        /// <summary>
        /// Whether the control can show a variable; by default any variable.
        /// </summary>
        protected virtual bool StateVariableIsCompatible(StateVariable newSV)
        {
            return newSV != null;
        }

        /// <summary>
        /// Prepares an item the control makes itself before it is attached.
        /// </summary>
        protected void InitStateVariableItem(StateVariableItem svi)
        {
            if (svi != null)
            {
                svi.stateCache = StateCacheUnused;
            }
        }

        #endregion

        #region Attach and detach

        /// <summary>
        /// Binds the control to the parameters of its items.
        /// </summary>
        public void Attach()
        {
            AttachItems();
        }

        public void Attach(StateVariableItem stateVariableItem)
        {
            Attach(new List<StateVariableItem>(new StateVariableItem[] { stateVariableItem }));
        }

        public void Attach(StateVariableItem[] stateVariableArray)
        {
            Attach(new List<StateVariableItem>(stateVariableArray));
        }

        public virtual void Attach(List<StateVariableItem> stateVariableList)
        {
            Detach();
            _StateVariableItems = new List<StateVariableItem>(stateVariableList);
            AttachItems();
        }

        /// <summary>
        /// Binds the items to the parameters of an object: SVID's parameter when there are no
        /// items, else each item's parameter ID.
        /// </summary>
        public void Attach(TELTANEX.VALRIBEX.Storage.Object obj)
        {
            List<StateVariableItem> items = new List<StateVariableItem>();
            if (_StateVariableItems.Count == 0)
            {
                items.Add(new StateVariableItem(obj, (ushort)_svid, 0));
            }
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                items.Add(new StateVariableItem(obj, svi.svID, svi.nubIdx));
            }
            Attach(items);
        }

        /// <summary>
        /// Binds the items to the parameters at an object address, as Attach(Object) does.
        /// </summary>
        public void Attach(IQNetAddress addr)
        {
            List<StateVariableItem> items = new List<StateVariableItem>();
            if (_StateVariableItems.Count == 0)
            {
                items.Add(new StateVariableItem(addr, (ushort)_svid, 0));
            }
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                items.Add(new StateVariableItem(addr, svi.svID, svi.nubIdx));
            }
            Attach(items);
        }

        private void AttachItems()
        {
            if (_subscribed)
            {
                Detach();
            }
            // The link table is made when the first control attaches; it finds the objects by
            // address and tells the controls when devices come and go.
            ControlLinkManager.CreateInstance();
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                if (svi == null)
                {
                    continue;
                }
                svi.Attach();
                if (svi.SV != null && !StateVariableIsCompatible(svi.SV))
                {
                    TeltaNexLog.Log(svi.NodeAddr, logType.Warning, logCategory.Controls, logPriority.Low, DateTime.Now,
                        "Control Attach", "Parameter " + svi.svID + " cannot be shown by " + CtrlName + ".");
                    svi.Detach();
                }
                svi.stateCache = StateCacheUnused;
                svi.AddToCLM(this);
            }
            SubscribeItems();
            AttachBandwidthHandler();
            Attached();
        }

        /// <summary>
        /// Shows the values again when filter widths switch between Q and bandwidth.
        /// </summary>
        private void AttachBandwidthHandler()
        {
            if (_bandwidthHandler == null)
            {
                _bandwidthHandler = new QBandwidthConvertHandler(BandwidthDisplayChanged);
                QBandwidthConversion.QBandwidthCovertEvent += _bandwidthHandler;
            }
        }

        /// <summary>
        /// Stops following the Q/bandwidth display, as when the control goes away.
        /// </summary>
        protected void DetachBandwidthHandler()
        {
            if (_bandwidthHandler != null)
            {
                QBandwidthConversion.QBandwidthCovertEvent -= _bandwidthHandler;
                _bandwidthHandler = null;
            }
        }

        private void BandwidthDisplayChanged(object sender)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new QBandwidthConvertHandler(BandwidthDisplayChanged), new object[] { sender });
                }
                return;
            }
            ValueUnitChanged();
            StateVariableValueChanged();
        }

        /// <summary>
        /// Runs after the items are bound: works out the attach mode, access and units, then shows
        /// the current values.
        /// </summary>
        public virtual void Attached()
        {
            AssessControlAttachMode();
            StateVariableAccessChanged();
            ValueUnitChanged();
            StateVariableValueChanged();
        }

        /// <summary>
        /// Unbinds the control from its parameters; the items keep their addresses, so Attach
        /// binds them again.
        /// </summary>
        public virtual void Detach()
        {
            ReleaseItems(true);
            if (!IsDisposed)
            {
                AssessControlAttachMode();
                InvalidateEx();
            }
        }

        /// <summary>
        /// Starts taking the parameters' change notifications, and a log-in of another user, whose
        /// rights on them may differ. The rights and values are read again, as they may have
        /// changed while the control took no notifications (as on a hidden tab page).
        /// </summary>
        public void Subscribe()
        {
            if (!_subscribed)
            {
                SubscribeItems();
                CurrentUserChanged();
            }
        }

        /// <summary>
        /// Subscribes without showing the values again, as Attach does before Attached shows them.
        /// </summary>
        private void SubscribeItems()
        {
            if (!_subscribed)
            {
                foreach (StateVariableItem svi in _StateVariableItems)
                {
                    if (svi != null)
                    {
                        svi.SubscribeSvChangedEvents(_svChangedHandler);
                    }
                }
                AccessControlManager.CurrentSession.CurrentUserChanged += _userChangedHandler;
                _subscribed = true;
            }
        }

        /// <summary>
        /// Reads the rights on the parameters again, then shows their values, which a control
        /// the user could not read did not follow.
        /// </summary>
        private void CurrentUserChanged()
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(CurrentUserChanged));
                }
                return;
            }
            StateVariableAccessChanged();
            StateVariableValueChanged();
        }

        /// <summary>
        /// Stops taking the parameters' change notifications, as while the control is hidden.
        /// </summary>
        public void Unsubscribe()
        {
            if (_subscribed)
            {
                foreach (StateVariableItem svi in _StateVariableItems)
                {
                    if (svi != null)
                    {
                        svi.UnsubscribeSvChangedEvents(_svChangedHandler);
                    }
                }
                AccessControlManager.CurrentSession.CurrentUserChanged -= _userChangedHandler;
                _subscribed = false;
            }
        }

        /// <summary>
        /// Unattached when the control has no parameter, Detached when none of its parameters
        /// is found, and Attached otherwise; the parameters that are not found are named in the
        /// alert text.
        /// </summary>
        public override void AssessControlAttachMode()
        {
            base.AssessControlAttachMode();
            int attached = 0;
            int total = 0;
            s_alertBuilder.Length = 0;
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                if (svi == null)
                {
                    continue;
                }
                total++;
                if (svi.isAttached)
                {
                    attached++;
                }
                else
                {
                    s_alertBuilder.Append("Parameter not found: device ").Append(svi.NodeAddr).Append(" object ")
                        .Append(svi.ObjectAddrStr).Append(" parameter ").Append(svi.svID).Append(Environment.NewLine);
                }
            }
            if (total == 0)
            {
                _controlAttachMode = ControlAttachMode.Unattached;
            }
            else if (attached == 0)
            {
                _controlAttachMode = ControlAttachMode.Detached;
            }
            else
            {
                _controlAttachMode = ControlAttachMode.Attached;
            }
            AlertString = s_alertBuilder.ToString();
        }

        /// <summary>
        /// Stops the change notifications and unbinds the items, which keep their addresses;
        /// unlinked, they also leave the link table.
        /// </summary>
        private void ReleaseItems(bool unlink)
        {
            Unsubscribe();
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                if (svi == null)
                {
                    continue;
                }
                if (unlink)
                {
                    svi.RemoveFromCLM(this);
                }
                svi.Detach();
            }
        }

        /// <summary>
        /// A device or object of one of the items went away or appeared: a removed one is let go
        /// while the link table keeps the control, so it binds again when the device comes back;
        /// otherwise the same items are bound again, those of a device given a new address (Sender
        /// is its old one) at that address. The control's own Detach, which clears what was set on
        /// it for good (limits, scales), is not called.
        /// </summary>
        public virtual void ObjectChanged(System.Object Sender, TELTANEX.VALRIBEX.Storage.Object obj, ulong type)
        {
            if (IsDisposed)
            {
                return;
            }
            bool removed = type == (ulong)EventType.Removed || type == 4 /* Object was deleted */;
            ReleaseItems(!removed);
            if (removed)
            {
                AssessControlAttachMode();
                InvalidateEx();
            }
            else
            {
                if (type == (ulong)EventType.AddressChanged && Sender is ushort && obj.Node != null)
                {
                    foreach (StateVariableItem svi in _StateVariableItems)
                    {
                        if (svi != null && svi.iAddr != null && svi.iAddr.node == (ushort)Sender)
                        {
                            svi.iAddr.node = obj.Node.Address;
                        }
                    }
                }
                AttachItems();
            }
        }

        #endregion

        #region Change notifications

        /// <summary>
        /// Takes a parameter's change notification and passes it on, on the control's thread, to
        /// the method for its kind.
        /// </summary>
        public virtual void SvChanged(object Sender, StateVariable sv, eSvChangeType type)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new SvChangeHandler(SvChanged), new object[] { Sender, sv, type });
                }
                return;
            }
            switch (type)
            {
                case eSvChangeType.ControlLinked:
                    AssessControlAttachMode();
                    InvalidateEx();
                    break;
                case eSvChangeType.IMin:
                case eSvChangeType.IMax:
                case eSvChangeType.MINVAL:
                case eSvChangeType.MAXVAL:
                case eSvChangeType.DefaultMinChanged:
                case eSvChangeType.DefaultMaxChanged:
                case eSvChangeType.SV_CHANGE_VALUE_MIN_MAX:
                    StateVariableMinMaxChanged(type);
                    break;
                case eSvChangeType.AccessLevel:
                case eSvChangeType.enAccessRights:
                case eSvChangeType.ReadOnlyChanged:
                case eSvChangeType.APP_FLAGMASK_CHANGED:
                    StateVariableAccessChanged();
                    break;
                default:
                    StateVariableValueChanged(sv.Parent as TELTANEX.VALRIBEX.Storage.Object, sv.ID);
                    break;
            }
        }

        /// <summary>
        /// Older form of the value notification.
        /// </summary>
        public void StateVariableChanged(System.Object sender, TELTANEX.VALRIBEX.Storage.Object o, ushort svid)
        {
            StateVariableValueChanged(o, svid);
        }

        /// <summary>
        /// Shows the current value of every parameter.
        /// </summary>
        public void StateVariableValueChanged()
        {
            foreach (StateVariableItem svi in _StateVariableItems.ToArray())
            {
                if (svi != null && svi.SV != null)
                {
                    StateVariableValueChanged(svi.OBJ, svi.svID);
                }
            }
        }

        /// <summary>
        /// A parameter's value changed; controls override this to show it.
        /// </summary>
        public virtual void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
        {
        }

        /// <summary>
        /// A parameter's range changed; controls override this to rescale.
        /// </summary>
        public virtual void StateVariableMinMaxChanged(eSvChangeType type)
        {
            InvalidateEx();
        }

        /// <summary>
        /// Works out whether the control may read and write its parameters: it may when every
        /// attached parameter allows it.
        /// </summary>
        public virtual void StateVariableAccessChanged()
        {
            bool readable = true;
            bool writeable = true;
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                if (svi != null && svi.SV != null)
                {
                    readable &= svi.SV.IsReadable;
                    writeable &= svi.SV.IsWriteable;
                }
            }
            _isReadable = readable;
            _isWriteable = writeable;
            InvalidateEx();
        }

        /// <summary>
        /// Narrows the control's access to what one parameter allows.
        /// </summary>
        protected void CheckSVAccess(StateVariable sv)
        {
            if (sv != null)
            {
                _isReadable &= sv.IsReadable;
                _isWriteable &= sv.IsWriteable;
            }
        }

        /// <summary>
        /// The shown unit or format changed: every value is shown again.
        /// </summary>
        protected virtual void ValueUnitChanged()
        {
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                if (svi != null)
                {
                    svi.stateCache = StateCacheUnused;
                }
            }
        }

        #endregion

        #region Access and display settings

        [Browsable(false)]
        public bool IsReadable
        {
            get { return _isReadable; }
            set { _isReadable = value; }
        }

        [Browsable(false)]
        public bool IsWriteable
        {
            get { return _isWriteable && !InDevStudioMode; }
            set { _isWriteable = value; }
        }

        /// <summary>
        /// True when the parameters do not all show the same value.
        /// </summary>
        [Browsable(false)]
        public virtual bool MixedState
        {
            get
            {
                float first = float.NaN;
                foreach (StateVariableItem svi in _StateVariableItems)
                {
                    if (svi == null || svi.SV == null || svi.stateCache == StateCacheUnused)
                    {
                        continue;
                    }
                    if (float.IsNaN(first))
                    {
                        first = svi.stateCache;
                    }
                    else if (svi.stateCache != first)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The value text a reset puts back on the control's parameters; empty for their default.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public string ResetParamString
        {
            get { return _resetParamString; }
            set { _resetParamString = value; }
        }

        /// <summary>
        /// Number format of the shown values.
        /// </summary>
        [DefaultValue("0.##")]
        [Category("Text Attributes")]
        [DisplayName("Value Format")]
        public virtual string Format
        {
            get { return _format; }
            set
            {
                _format = value;
                ValueUnitChanged();
                StateVariableValueChanged();
            }
        }

        /// <summary>
        /// Whether the unit is shown after a value.
        /// </summary>
        [DefaultValue(true)]
        [Category("Text Attributes")]
        [DisplayName("Display Units")]
        public bool DisplayUnits
        {
            get { return _displayUnits; }
            set
            {
                _displayUnits = value;
                ValueUnitChanged();
                StateVariableValueChanged();
            }
        }

        /// <summary>
        /// The unit values are shown in; None shows each parameter's own unit.
        /// </summary>
        [DefaultValue(eSvUnits.None)]
        [Category("Text Attributes")]
        [DisplayName("Value Unit")]
        public eSvUnits ValueUnit
        {
            get { return _valueUnit; }
            set
            {
                _valueUnit = value;
                ValueUnitChanged();
                StateVariableValueChanged();
            }
        }

        /// <summary>
        /// The unit a parameter's value is shown in.
        /// </summary>
        public eSvUnits GetSVUnits(StateVariable sv)
        {
            if (_valueUnit != eSvUnits.None)
            {
                return _valueUnit;
            }
            return sv == null ? eSvUnits.None : sv.UnitType;
        }

        [Browsable(false)]
        public eSvUnits SVUnits
        {
            get { return GetSVUnits(GetPrimarySV()); }
        }

        /// <summary>
        /// Set when writing a typed value failed.
        /// </summary>
        [Browsable(false)]
        public bool ExceptionThrown
        {
            get { return _exceptionThrown; }
            set { _exceptionThrown = value; }
        }

        #endregion

        #region Values

        /// <summary>
        /// The primary parameter's value as text; setting it writes the text to every parameter.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SVString
        {
            get
            {
                StateVariable sv = GetPrimarySV();
                return sv == null ? "" : sv.GetUnitString(GetSVUnits(sv), Format, DisplayUnits);
            }
            set { SetSVValue(value); }
        }

        /// <summary>
        /// Writes a value text to every attached parameter and announces the change.
        /// </summary>
        public virtual void SetSVValue(string sVal)
        {
            if (!IsWriteable)
            {
                return;
            }
            try
            {
                foreach (StateVariableItem svi in _StateVariableItems.ToArray())
                {
                    if (svi != null && svi.SV != null && svi.SV.IsWriteable)
                    {
                        svi.SV.SetUnitString(GetSVUnits(svi.SV), sVal);
                        svi.SV.FireChangeNotification(this, eSvChangeType.SvValueChange);
                    }
                }
                _exceptionThrown = false;
            }
            catch (svException x)
            {
                _exceptionThrown = true;
                TeltaNexLog.Log(0, logType.General, logCategory.SV_ERROR, logPriority.Low, DateTime.Now, "Parameter Set Error", x.Message);
            }
            OnValueChanged();
        }

        /// <summary>
        /// The primary parameter's value in its unit; setting it writes every parameter.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double SVValue
        {
            get
            {
                StateVariable sv = GetPrimarySV();
                return sv == null ? 0 : sv.UnitValue;
            }
            set
            {
                StateVariableItem svi = GetPrimarySVItem();
                if (svi != null && svi.SV != null && IsWriteable)
                {
                    svi.SV.UnitValue = value;
                    UpdateShadowSVs(svi);
                }
            }
        }

        /// <summary>
        /// The primary parameter's position in its range, from 0 to 1; setting it writes every
        /// parameter.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double SVPosition
        {
            get
            {
                StateVariable sv = GetPrimarySV();
                return sv == null ? 0 : sv.UnitPosition;
            }
            set
            {
                StateVariableItem svi = GetPrimarySVItem();
                if (svi != null && svi.SV != null && IsWriteable)
                {
                    svi.SV.UnitPosition = value;
                    UpdateShadowSVs(svi);
                }
            }
        }

        /// <summary>
        /// Setting it moves the primary parameter by that amount, as its nudge does.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double SVBump
        {
            set
            {
                StateVariable sv = GetPrimarySV();
                if (sv != null)
                {
                    SVValue = sv.UnitBumpToUnitValue(value);
                }
            }
        }

        /// <summary>
        /// Announces a change written to one item's parameter and gives the other parameters of
        /// the same control point the same position.
        /// </summary>
        protected void UpdateShadowSVs(StateVariableItem changed)
        {
            if (changed == null || changed.SV == null)
            {
                return;
            }
            changed.SV.FireChangeNotification(this, eSvChangeType.SvValueChange);
            foreach (StateVariableItem svi in _StateVariableItems.ToArray())
            {
                if (svi != null && svi != changed && svi.nubIdx == changed.nubIdx && svi.SV != null && svi.SV != changed.SV && svi.SV.IsWriteable)
                {
                    svi.SV.UnitPosition = changed.SV.UnitPosition;
                    svi.SV.FireChangeNotification(this, eSvChangeType.SvValueChange);
                }
            }
            OnValueChanged();
        }

        private void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Checks a value text against the primary parameter and returns it in the control's
        /// format; throws svException for text that is no value. Without a parameter the text is
        /// returned as it is.
        /// </summary>
        public string SVStringValidate(string s)
        {
            StateVariable sv = GetPrimarySV();
            return sv == null ? s : sv.ValidateUnitString(s, GetSVUnits(sv), Format);
        }

        /// <summary>
        /// Rewrites a value text in the control's unit and format.
        /// </summary>
        public string SVStringConvert(string s)
        {
            StateVariable sv = GetPrimarySV();
            return sv == null ? s : sv.ConvertUnitStringTo(s, GetSVUnits(sv), Format);
        }

        /// <summary>
        /// The unit value a text stands for; 0 without a parameter.
        /// </summary>
        public double SVStrToVal(string s)
        {
            StateVariable sv = GetPrimarySV();
            return sv == null ? 0 : sv.UnitStringToValueAttributed(s, GetSVUnits(sv));
        }

        /// <summary>
        /// The position of a unit value in the primary parameter's range.
        /// </summary>
        public double SVValToPos(double value)
        {
            StateVariable sv = GetPrimarySV();
            return sv == null ? 0 : sv.UnitValToPos(value);
        }

        public static bool CharIsNumeric(char c)
        {
            return char.IsDigit(c) || c == '.' || c == ',' || c == '-' || c == '+';
        }

        #endregion

        #region Addresses

        public virtual List<ushort> GetReaddressableDeviceAddrs()
        {
            List<ushort> addrs = new List<ushort>();
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                if (svi != null && svi.iAddr != null && !addrs.Contains(svi.iAddr.node))
                {
                    addrs.Add(svi.iAddr.node);
                }
            }
            return addrs;
        }

        public bool IsLooseReaddressable()
        {
            return false;
        }

        /// <summary>
        /// The device class of the items at a device address, or 0.
        /// </summary>
        public virtual ushort GetClassIDFromAddress(ushort addr)
        {
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                if (svi != null && svi.iAddr != null && svi.iAddr.node == addr)
                {
                    return svi.nodeClassID;
                }
            }
            return 0;
        }

        /// <summary>
        /// Moves the items to other devices, as the map says, and binds them again.
        /// </summary>
        public virtual void Readdress(Dictionary<ushort, ushort> addressMap)
        {
            bool subscribed = _subscribed;
            bool bound = subscribed || _controlAttachMode == ControlAttachMode.Attached;
            ReleaseItems(true);
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                ushort newAddr;
                if (svi != null && svi.iAddr != null && addressMap.TryGetValue(svi.iAddr.node, out newAddr))
                {
                    svi.iAddr.node = newAddr;
                }
            }
            Rebind(bound, subscribed);
        }

        /// <summary>
        /// Binds the items again at their rewritten addresses when they were bound, and leaves a
        /// control that was not taking notifications (as on a hidden tab page) without them.
        /// </summary>
        private void Rebind(bool bound, bool subscribed)
        {
            if (bound)
            {
                AttachItems();
                if (!subscribed)
                {
                    Unsubscribe();
                }
            }
        }

        /// <summary>
        /// Adds an amount to the device address, object address or parameter ID of every item.
        /// </summary>
        public virtual void BumpAddress(int bumpAmount, BumpType type)
        {
            bool subscribed = _subscribed;
            bool bound = subscribed || _controlAttachMode == ControlAttachMode.Attached;
            ReleaseItems(true);
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                if (svi == null || svi.iAddr == null)
                {
                    continue;
                }
                switch (type)
                {
                    case BumpType.Node:
                        svi.iAddr.node = (ushort)(svi.iAddr.node + bumpAmount);
                        break;
                    case BumpType.Object:
                        svi.iAddr.Obj = (uint)(svi.iAddr.Obj + bumpAmount);
                        break;
                    case BumpType.Parameter:
                        svi.svID = (ushort)(svi.svID + bumpAmount);
                        break;
                }
            }
            Rebind(bound, subscribed);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Writes the items as a StateVariableItems element.
        /// </summary>
        public override void WriteComplexProperties(XmlTextWriter w)
        {
            base.WriteComplexProperties(w);
            w.WriteStartElement("StateVariableItems");
            // The count leads, as in a logic statement's items; the designer's Paste As reads it
            // from the copied controls.
            List<StateVariableItem> items = _StateVariableItems.FindAll(delegate(StateVariableItem svi) { return svi != null; });
            w.WriteAttributeString("Length", items.Count.ToString());
            foreach (StateVariableItem svi in items)
            {
                w.WriteStartElement("Item");
                svi.ToXml(w);
                SerializeSVITag(svi, w);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Reads the items written by WriteComplexProperties; the control is attached to them
        /// afterwards with Attach.
        /// </summary>
        public override void ReadComplexProperties(XmlTextReader r, string tag)
        {
            base.ReadComplexProperties(r, tag);
            if (r.Name != "StateVariableItems" || r.IsEmptyElement)
            {
                return;
            }
            List<StateVariableItem> items = new List<StateVariableItem>();
            StateVariableItem current = null;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    if (r.Name == "StateVariableItem")
                    {
                        current = StateVariableItem.FromXml(r);
                        items.Add(current);
                    }
                    else if (current != null && r.Name != "Item")
                    {
                        DeserializeSVITag(current, r, r.Name);
                    }
                }
                else if (r.NodeType == XmlNodeType.EndElement && r.Name == "StateVariableItems")
                {
                    break;
                }
            }
            StateVariableItems = items.ToArray();
        }

        /// <summary>
        /// Writes an item's per-control data after the item; nothing by default.
        /// </summary>
        public virtual void SerializeSVITag(StateVariableItem item, XmlTextWriter w)
        {
        }

        /// <summary>
        /// Reads an element written by SerializeSVITag.
        /// </summary>
        public virtual void DeserializeSVITag(StateVariableItem item, XmlTextReader r, string tag)
        {
        }

        #endregion

        /// <summary>
        /// Asks which parameters a new control gets; the default has no dialog.
        /// </summary>
        protected virtual DialogResult ShowParameterAddForm()
        {
            return DialogResult.OK;
        }
    }
}
