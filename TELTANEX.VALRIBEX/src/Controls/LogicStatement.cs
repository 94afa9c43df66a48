/*
 * Holds one rule: a list of state variable items, a comparison condition with a threshold, and the
 * events, qualifiers, actions, log entries and audio settings used when the rule activates or
 * deactivates. Setting IsEnabled rebuilds a TeltaNexSVControl over a snapshot of the items. ToXML
 * and FromXML write and read the rule as nested XML elements; their attribute and element order
 * must stay in step. The virtual SerializeSVITag and DeserializeSVITag hooks let derived classes
 * add data for each item. Equals and GetHashCode cover the configuration fields but leave out
 * Threshold and the runtime flags Fired and Active.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Besides its settings, an instance carries runtime flags (Ready, Fired, Active) and may own a
    /// TeltaNexSVControl built from its items.
    /// </summary>
    public class LogicStatement : IEquatable<LogicStatement>
    {
        /// <summary>
        /// Comparison applied between the items and Threshold; a new instance starts with
        /// GREATER_THAN_OR_EQUAL_TO. FromXML restores it from the enum name that ToXML writes with
        /// ToString.
        /// </summary>
        public enum PresetCondition{GREATER_THAN,LESS_THAN,EQUAL_TO,NOT_EQUAL_TO,GREATER_THAN_OR_EQUAL_TO,LESS_THAN_OR_EQUAL_TO}
        public enum MomentaryStates { Store, Recall, None };

        /// <summary>
        /// May stay null when no list was ever set. The copy constructor keeps it null, ToXML
        /// writes it as Length 0, and Equals treats two null lists as equal.
        /// </summary>
        private List<StateVariableItem> _sviList;
        private PresetCondition _condition = PresetCondition.GREATER_THAN_OR_EQUAL_TO;
        private double _threshold;
        private string _activationEvent = String.Empty;
        private string _activationQualifier = String.Empty;
        private string _activationAction = String.Empty;
        private string _activationLogType = String.Empty;
        private string _activationLogPriority = String.Empty;
        private string _activationLogMsg = String.Empty;
        private string _deactivationLogType = String.Empty;
        private string _deactivationLogPriority = String.Empty;
        private string _deactivationLogMsg = String.Empty;
        private string _deactivationEvent = String.Empty;
        private string _deactivationQualifier = String.Empty;
        private string _deactivationAction = String.Empty;
        private string _activationAudioFile = String.Empty;
        private bool _activationPlayAudio;
        private bool _deactivationPlayAudio;
        private bool _momentaryPresetEnabled;

        private string _name = String.Empty;
        private string _text = String.Empty;
        /// <summary>
        /// New rules start single-shot and Active. Of these flags, only IsSingleShot is saved by
        /// ToXML.
        /// </summary>
        private bool _isSingleShot = true;
        private bool _isEnabled = true;
        private bool _ready;
        private bool _fired;
        private bool _active = true;
        private SoundItem _soundItem;

        /// <summary>
        /// Leaves the item list null and every string field empty.
        /// </summary>
        public LogicStatement()
        {
        }

        /// <summary>
        /// The list itself is copied, so adding or removing items on the copy does not change the
        /// source. The StateVariableItem objects, the SoundItem and BogusControl are still shared
        /// by reference.
        /// </summary>
        public LogicStatement(LogicStatement statement)
        {
            if (statement._sviList != null)
            {
                _sviList = new List<StateVariableItem>(statement._sviList);
            }
            else
            {
                // The source list is null here, so the copy's list is null too.
                _sviList = statement._sviList;
            }
            _condition = statement._condition;
            _threshold = statement._threshold;
            _activationEvent = statement._activationEvent;
            _activationQualifier = statement._activationQualifier;
            _activationAction = statement._activationAction;
            _deactivationEvent = statement._deactivationEvent;
            _deactivationQualifier = statement._deactivationQualifier;
            _deactivationAction = statement._deactivationAction;
            _isSingleShot = statement._isSingleShot;
            _isEnabled = statement._isEnabled;
            _ready = statement._ready;
            _activationPlayAudio = statement._activationPlayAudio;
            _activationAudioFile = statement._activationAudioFile;
            _deactivationPlayAudio = statement._deactivationPlayAudio;
            _name = statement._name;
            _text = statement._text;
            _fired = statement._fired;
            _active = statement._active;
            _soundItem = statement._soundItem;
            _activationLogType = statement._activationLogType;
            _activationLogPriority = statement._activationLogPriority;
            _activationLogMsg = statement._activationLogMsg;
            _deactivationLogType = statement._deactivationLogType;
            _deactivationLogPriority = statement._deactivationLogPriority;
            _deactivationLogMsg = statement._deactivationLogMsg;
            _momentaryPresetEnabled = statement._momentaryPresetEnabled;
            // Assigned directly rather than through IsEnabled, so the copy refers to the same
            // control instance as the source and no new control is built.
            BogusControl = statement.BogusControl;
        }

        /// <summary>
        /// Replacing the list does not touch BogusControl. The control picks up a new list only the
        /// next time IsEnabled is set.
        /// </summary>
        public List<StateVariableItem> StateVariableItems
        {
            get { return _sviList; }
            set { _sviList = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Text
        {
            get{ return _text; }
            set{ _text = value; }
        }

        public PresetCondition Condition
        {
            get{ return _condition; }
            set{ _condition = value; }
        }

        public double Threshold
        {
            get { return _threshold; }
            set { _threshold = value; }
        }

        public string ActivationEvent
        {
            get { return _activationEvent; }
            set { _activationEvent = value; }
        }

        public string ActivationQualifier
        {
            get { return _activationQualifier; }
            set { _activationQualifier = value; }
        }

        public string ActivationAction
        {
            get { return _activationAction; }
            set { _activationAction = value; }
        }

        public string ActivationLogType
        {
            get { return _activationLogType; }
            set { _activationLogType = value; }
        }

        public string ActivationLogPriority
        {
            get { return _activationLogPriority; }
            set { _activationLogPriority = value; }
        }

        public string ActivationLogMessage
        {
            get { return _activationLogMsg; }
            set { _activationLogMsg = value; }
        }

        public string DeactivationLogType
        {
            get { return _deactivationLogType; }
            set { _deactivationLogType = value; }
        }

        public string DeactivationLogPriority
        {
            get { return _deactivationLogPriority; }
            set { _deactivationLogPriority = value; }
        }

        public string DeactivationLogMessage
        {
            get { return _deactivationLogMsg; }
            set { _deactivationLogMsg = value; }
        }

        public string DeactivationEvent
        {
            get { return _deactivationEvent; }
            set { _deactivationEvent = value; }
        }

        public string DeactivationQualifier
        {
            get { return _deactivationQualifier; }
            set { _deactivationQualifier = value; }
        }

        public string DeactivationAction
        {
            get { return _deactivationAction; }
            set { _deactivationAction = value; }
        }

        public string ActivationAudioFile
        {
            get { return _activationAudioFile; }
            set { _activationAudioFile = value; }
        }

        public bool ActivationPlayAudio
        {
            get { return _activationPlayAudio; }
            set { _activationPlayAudio = value; }
        }

        public bool DeactivationPlayAudio
        {
            get { return _deactivationPlayAudio; }
            set { _deactivationPlayAudio = value; }
        }

        public bool MomentaryPresetEnabled
        {
            get { return _momentaryPresetEnabled; }
            set { _momentaryPresetEnabled = value; }
        }

        public bool IsSingleShot
        {
            get { return _isSingleShot; }
            set { _isSingleShot = value; }
        }

        /// <summary>
        /// The setter runs in full on every assignment, even when the value does not change, so
        /// each assignment throws away any existing control.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                if (this.BogusControl != null)
                {
                    // The old control is detached before the reference is dropped, and this
                    // happens whether the new value is true or false.
                    this.BogusControl.Detach();
                    this.BogusControl = null;
                }
                
                // A control is built only when the rule is enabled and has a list. If the value is
                // false or the list is null, BogusControl stays null.
                if (_isEnabled == true)
                {
                    if (StateVariableItems != null)
                    {
                        this.BogusControl = new TeltaNexSVControl();
                        // ToArray takes a snapshot. Items added to StateVariableItems later are
                        // not seen by this control until IsEnabled is set again.
                        this.BogusControl.StateVariableItems = this.StateVariableItems.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Saved and restored by ToXML/FromXML and compared in Equals, unlike Fired and Active.
        /// </summary>
        public bool Ready
        {
            get { return _ready; }
            set { _ready = value; }
        }

        public SoundItem SoundItem
        {
            get { return _soundItem; }
            set { _soundItem = value; }
        }

        /// <summary>
        /// Not written to XML and not part of Equals or GetHashCode, so two rules that differ only
        /// in Fired compare equal.
        /// </summary>
        public bool Fired
        {
            get { return _fired; }
            set { _fired = value; }
        }

        /// <summary>
        /// Like Fired, left out of serialization and equality. A new instance starts true.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        /// <summary>
        /// Written by the IsEnabled setter and the copy constructor.
        /// </summary>
        public TeltaNexSVControl BogusControl { get; set; }

        //
        // Serialization Methods
        //
        public void ToXML(XmlTextWriter w, bool writeStateVariables)
        {
            // The LogicStatement element is wrapped in a LogicStatementObject element. Both are
            // closed at the end, so each call writes one complete subtree.
            w.WriteStartElement("LogicStatementObject");
            w.WriteStartElement("LogicStatement");
            w.WriteAttributeString("Condition", Condition.ToString());
            // double.ToString uses the current culture's number format.
            w.WriteAttributeString("Threshold", Threshold.ToString());
            // Null or empty action, qualifier, event and audio-file strings are left out. On
            // reading, GetAttribute then returns null, so an empty ActivationAction comes back as
            // null and not as an empty string.
            if (string.IsNullOrEmpty(ActivationAction) == false)
            {
                w.WriteAttributeString("ActivationAction", ActivationAction);
            }
            if (string.IsNullOrEmpty(ActivationQualifier) == false)
            {
                w.WriteAttributeString("ActivationQualifier", ActivationQualifier);
            }
            if (string.IsNullOrEmpty(ActivationEvent) == false)
            {
                w.WriteAttributeString("ActivationEvent", ActivationEvent);
            }   
            if (string.IsNullOrEmpty(DeactivationAction) == false)
            {
                w.WriteAttributeString("DeactivationAction", DeactivationAction);
            }
            if (string.IsNullOrEmpty(DeactivationQualifier) == false)
            {
                w.WriteAttributeString("DeactivationQualifier", DeactivationQualifier);
            }
            if (string.IsNullOrEmpty(DeactivationEvent) == false)
            {
                w.WriteAttributeString("DeactivationEvent", DeactivationEvent);
            }
            if (string.IsNullOrEmpty(ActivationAudioFile) == false)
            {
                w.WriteAttributeString("ActivationAudioFile", ActivationAudioFile);
            }
            // bool.ToString writes "True" or "False".
            w.WriteAttributeString("ActivationPlayAudio", ActivationPlayAudio.ToString());
            w.WriteAttributeString("DeactivationPlayAudio", DeactivationPlayAudio.ToString());
            w.WriteAttributeString("Ready", Ready.ToString());
            w.WriteAttributeString("SingleShot", this.IsSingleShot.ToString());
            // Name, Text and the six log attributes are written unconditionally, unlike the
            // optional strings above.
            w.WriteAttributeString("Name", this.Name);
            w.WriteAttributeString("Text", this.Text);
            w.WriteAttributeString("ActivationLogMessage", this.ActivationLogMessage);
            w.WriteAttributeString("ActivationLogPriority", this.ActivationLogPriority);
            w.WriteAttributeString("ActivationLogType", this.ActivationLogType);
            w.WriteAttributeString("DeactivationLogMessage", this.DeactivationLogMessage);
            w.WriteAttributeString("DeactivationLogPriority", this.DeactivationLogPriority);
            w.WriteAttributeString("DeactivationLogType", this.DeactivationLogType);
            // SoundItem is not written. FromXML looks it up again from ActivationAudioFile.
            w.WriteAttributeString("IsEnabled", this.IsEnabled.ToString());
            w.WriteAttributeString("MomentaryPresetEnabled", this.MomentaryPresetEnabled.ToString());
            // When this is false, no StateVariableItems child is written. FromXML should then be
            // called with readStateVariables false as well, because only the true path consumes
            // the closing LogicStatement tag.
            if (writeStateVariables == true)
            {
                w.WriteStartElement("StateVariableItems");
                // FromXML sizes the list from this Length value and skips reading the items when
                // it is 0. A rule whose list was never set is written as one with no parameters.
                w.WriteAttributeString("Length", _sviList == null ? "0" : _sviList.Count.ToString());

                // A null list falls back to an empty list, so the loop runs zero times and only
                // the Length="0" element is written.
                foreach (StateVariableItem sv in _sviList ?? new List<StateVariableItem>())
                {
                    // Each item writes its own element first. The hook then writes any extra
                    // elements right after it, and FromXML hands those back to DeserializeSVITag
                    // with the item read just before them.
                    sv.ToXml(w);
                    if (sv.Tag != null)
                    {
                        SerializeSVITag(sv, w);
                    }
                }
                w.WriteEndElement(); // </ StateVariableItems >
            }
            w.WriteEndElement(); // </ LogicStatement >
            w.WriteEndElement(); // </ LogicStatementObject >
        }

        /// <summary>
        /// Reads attributes from the reader's current node, so the reader must be positioned on the
        /// LogicStatement start element and not on the LogicStatementObject wrapper.
        /// </summary>
        public void FromXML(XmlTextReader r, bool readStateVariables)
        {
            // These three are assigned straight from GetAttribute, so a missing attribute sets
            // them to null.
            ActivationAction = r.GetAttribute("ActivationAction");
            ActivationQualifier = r.GetAttribute("ActivationQualifier");
            ActivationEvent = r.GetAttribute("ActivationEvent");
            // Spaces are removed before comparing, so an event written as "Audio File" still
            // matches the AudioFile enum name. In that case the action string becomes the audio
            // file name and no SoundItem lookup is made.
            if (ActivationEvent != null && ActivationEvent.Replace(" ", "") == ActionEvents.AudioFile.ToString())
            {
                ActivationPlayAudio = true;
                ActivationAudioFile = ActivationAction;
            }
            else
            {
                ActivationPlayAudio = Safe.ToBool(r.GetAttribute("ActivationPlayAudio"));
                ActivationAudioFile = r.GetAttribute("ActivationAudioFile");
                // The lookup uses the file name just read, which may be null when the attribute is
                // absent.
                this.SoundItem = SoundLibrarian.Instance.LookupResource(ActivationAudioFile, ResType.FILE);
            }
            DeactivationEvent = r.GetAttribute("DeactivationEvent");
            // The deactivation side sets only the flag; no deactivation audio file or sound is
            // kept.
            if (DeactivationEvent != null &&
                DeactivationEvent.Replace(" ", "") == ActionEvents.AudioFile.ToString())
            {
                DeactivationPlayAudio = true;
            }
            else
            {
                DeactivationPlayAudio = Safe.ToBool(r.GetAttribute("DeactivationPlayAudio"));
            }
            Condition = (PresetCondition)Safe.ToEnum(typeof(PresetCondition), r.GetAttribute("Condition"));
            DeactivationAction = r.GetAttribute("DeactivationAction");
            DeactivationQualifier = r.GetAttribute("DeactivationQualifier");
            Threshold = Safe.ToDouble(r.GetAttribute("Threshold"));
            this.Ready = Safe.ToBool(r.GetAttribute("Ready"));
            this.IsSingleShot = Safe.ToBool(r.GetAttribute("SingleShot"));
            this.Name = Safe.ToString(r.GetAttribute("Name"));
            this.Text = Safe.ToString(r.GetAttribute("Text"));
            this.ActivationLogMessage = Safe.ToString(r.GetAttribute("ActivationLogMessage"));
            this.ActivationLogPriority = Safe.ToString(r.GetAttribute("ActivationLogPriority"));
            this.ActivationLogType = Safe.ToString(r.GetAttribute("ActivationLogType"));
            this.DeactivationLogMessage = Safe.ToString(r.GetAttribute("DeactivationLogMessage"));
            this.DeactivationLogPriority = Safe.ToString(r.GetAttribute("DeactivationLogPriority"));
            this.DeactivationLogType = Safe.ToString(r.GetAttribute("DeactivationLogType"));
            // This runs the IsEnabled setter, which rebuilds BogusControl from StateVariableItems
            // as they stand at this point, before the state variables below are read.
            this.IsEnabled = Safe.ToBool(r.GetAttribute("IsEnabled"));
            this.MomentaryPresetEnabled = Safe.ToBool(r.GetAttribute("MomentaryPresetEnabled"));
            // Moves from the LogicStatement start tag to its first child, which the block below
            // expects to be StateVariableItems.
            r.Read();
            if (readStateVariables == true)
            {
                // An absent StateVariableItems element leaves the existing list untouched; an
                // empty one (a rule with no parameters) gives an empty list.
                if (r.Name == "StateVariableItems" && r.IsEmptyElement == false)
                {
                    // Length only sets the starting capacity. The list ends up holding as many
                    // items as are actually read; for example, Length="3" followed by three item
                    // elements gives Count 3. int.Parse throws if the attribute is missing or not
                    // a number.
                    int len = int.Parse(r.GetAttribute("Length"));
                    _sviList = new List<StateVariableItem>(len);
                    if (len > 0)
                    {
                        // Reads until the closing StateVariableItems tag. Each StateVariableItem
                        // element becomes an attached item, and any other element is passed to
                        // DeserializeSVITag with the item read before it.
                        StateVariableItem currentItem = null;
                        while (r.Read())
                        {
                            if (r.Name == "StateVariableItem" && r.NodeType == XmlNodeType.Element)
                            {
                                // Each item read is attached before it is added to the list.
                                currentItem = StateVariableItem.FromXml(r);
                                currentItem.Attach();

                                _sviList.Add(currentItem);
                            }
                            else if (r.NodeType == XmlNodeType.Element)
                            {
                                // currentItem is still null when such an element comes before the
                                // first StateVariableItem, and the hook receives that null.
                                DeserializeSVITag(currentItem, r, r.Name);
                            }
                            else if (r.Name == "StateVariableItems" && r.NodeType == XmlNodeType.EndElement)
                            {
                                // Consumes the closing StateVariableItems tag, which leaves the
                                // reader on the closing LogicStatement tag for the ReadEndElement
                                // below.
                                r.ReadEndElement(); // </ StateVariableItems >
                                break;
                            }
                        }
                    }
                }
                else if (r.Name == "StateVariableItems")
                {
                    // A self-closing StateVariableItems element, which ToXML writes for a rule
                    // with no items, replaces any previous list with an empty one rather than
                    // null.
                    _sviList = new List<StateVariableItem>();
                    r.Read(); // past <StateVariableItems Length="0" />, a rule with no parameters
                }
                // Only this branch consumes the LogicStatement end tag, so the reader ends just
                // past this rule's subtree only when readStateVariables is true.
                r.ReadEndElement(); // </ LogicStatement >
            }
        }

        /// <summary>
        /// Empty in this class. A derived class can override it to write extra XML after an item
        /// whose Tag is non-null.
        /// </summary>
        public virtual void SerializeSVITag(StateVariableItem item, XmlTextWriter w)
        {
        }

        /// <summary>
        /// Empty in this class, so extra elements read inside StateVariableItems are ignored here.
        /// The item may be null; see the read loop above.
        /// </summary>
        public virtual void DeserializeSVITag(StateVariableItem item, XmlTextReader r, string tag)
        {
        }

        public override bool Equals(Object obj)
        {
            // Any object that is not a LogicStatement, null included, makes the 'as' cast return
            // null and the method return false.
            LogicStatement item = obj as LogicStatement;
            if (item == null)
                return false;
            return Equals(item);
        }

        /// <summary>
        /// Joins the compared fields into one string and hashes that. Field boundaries are lost, so
        /// Name "ab" with Text "c" and Name "a" with Text "bc" give the same string and the same
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_condition.ToString());
            sb.Append(_activationEvent);
            sb.Append(_activationQualifier);
            sb.Append(_activationAction);
            sb.Append(_activationLogType);
            sb.Append(_activationLogPriority);
            sb.Append(_activationLogMsg);
            sb.Append(_deactivationLogType);
            sb.Append(_deactivationLogPriority);
            sb.Append(_deactivationLogMsg);
            sb.Append(_deactivationEvent);
            sb.Append(_deactivationQualifier);
            sb.Append(_deactivationAction);
            sb.Append(_activationAudioFile);
            sb.Append(_name);
            sb.Append(_text);
            // Booleans append as "True" or "False".
            sb.Append(_activationPlayAudio);
            sb.Append(_deactivationPlayAudio);
            sb.Append(_isSingleShot);
            sb.Append(_isEnabled);
            sb.Append(_ready);
            sb.Append(_momentaryPresetEnabled);
            // A null SoundItem adds nothing rather than a placeholder.
            if (_soundItem != null)
            {
                sb.Append(_soundItem.GetHashCode());
            }
            // Items add their ToString text, while Equals compares them by NodeAddr, iAddr and
            // svID. Null entries are skipped.
            if (_sviList != null)
            {
                foreach (StateVariableItem sv in _sviList)
                {
                    if (sv != null)
                    {
                        sb.Append(sv.ToString());
                    }
                }
            }
            return sb.ToString().GetHashCode();
        }

        /// <summary>
        /// Compares the condition, every string and flag except Fired and Active, the SoundItem
        /// and the parameters of the items. Threshold is not part of the comparison.
        /// </summary>
        public bool Equals(LogicStatement other)
        {
            // A null argument returns false before any field is read.
            if (other == null)
                return false;
            // Fields are compared with ordinal string equality, and a null string equals only
            // another null. For example, an ActivationAction of null after FromXML does not equal
            // an empty one.
            if(_condition == other._condition &&
                string.Equals(_activationEvent, other._activationEvent) &&
                string.Equals(_activationQualifier, other._activationQualifier) &&
                string.Equals(_activationAction, other._activationAction) &&
                string.Equals(_activationLogType, other._activationLogType) &&
                string.Equals(_activationLogPriority, other._activationLogPriority) &&
                string.Equals(_activationLogMsg, other._activationLogMsg) &&
                string.Equals(_deactivationLogType, other._deactivationLogType) &&
                string.Equals(_deactivationLogPriority, other._deactivationLogPriority) &&
                string.Equals(_deactivationLogMsg, other._deactivationLogMsg) &&
                string.Equals(_deactivationEvent, other._deactivationEvent) &&
                string.Equals(_deactivationQualifier, other._deactivationQualifier) &&
                string.Equals(_deactivationAction, other._deactivationAction) &&
                string.Equals(_activationAudioFile, other._activationAudioFile) &&
                Object.Equals(_momentaryPresetEnabled, other._momentaryPresetEnabled) &&
                string.Equals(_name, other._name) &&
                string.Equals(_text, other._text) &&
                _activationPlayAudio == other._activationPlayAudio &&
                _deactivationPlayAudio == other._deactivationPlayAudio &&
                _isSingleShot == other._isSingleShot &&
                _isEnabled == other._isEnabled &&
                _ready == other._ready)
            {

                //Comparing SoundItem
                if ((_soundItem == null && other._soundItem == null))
                {
                    //Test Next Condition
                }
                else if (_soundItem != null && _soundItem.Equals(other._soundItem))
                {
                    //Test Next Condition
                }
                else 
                {
                    // SoundItems differ: only one of them is null, or Equals on this side's
                    // SoundItem returned false.
                    return false;
                }
                //Comparing List<StateVariableItem>
                if ((_sviList == null && other._sviList == null))
                {
                    // Two null lists count as equal, even though a null list and an empty list do
                    // not.
                    return true;
                }
                else if (_sviList != null && other._sviList != null && _sviList.Count == other._sviList.Count)
                {
                    // Items are compared in order by the parameter they point at.
                    for (int i = 0; i < _sviList.Count; i++)
                    {
                        // Entries are compared at the same position, so the same items in a
                        // different order make the rules unequal.
                        StateVariableItem a = _sviList[i], b = other._sviList[i];
                        // Two null entries, or the same entry on both sides, pass the a != b test.
                        // Otherwise both must be non-null and agree on NodeAddr, iAddr and svID.
                        // iAddr goes through Object.Equals, so it is compared by value.
                        if (a != b && (a == null || b == null || a.NodeAddr != b.NodeAddr || !Object.Equals(a.iAddr, b.iAddr) || a.svID != b.svID))
                            return false;
                    }
                    return true;
                }
                
            }
            // Reached when any field above differs, when only one list is null, or when the list
            // counts differ.
            return false;
        }
    }

}
