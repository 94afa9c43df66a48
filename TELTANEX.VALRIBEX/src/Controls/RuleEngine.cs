/*
 * Holds a list of logic statements, each comparing one or more state variable values against a
 * threshold, and runs the statement's actions when that comparison changes. Evaluate() walks the
 * list under a lock and calls Evaluate(statement), which chooses between the activation side and
 * the deactivation side and passes the chosen event strings to EvaluateLogicStatement. That method
 * recalls panel, device or venue presets and drives momentary store or recall through
 * SetMomentaryPreset. It also plays or stops a sound and writes an optional log entry. A shared
 * count of fired statements decides the boolean results, and node removal events disable
 * statements that reference the removed node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using Presets = TELTANEX.VALRIBEX.Storage.Presets;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// This class defines the collection of LogicStatements and processes them with
    /// the action information contained in each LogicStatement.
    /// </summary>
    /// Rule Engine will hold a list of logical expressions to evaluate
    public class RuleEngine
    {
        #region Logic Operators
        /// <summary>
        /// Supplies the comparison methods that the Operator delegates wrap in the constructor.
        /// </summary>
        private Comparisions _comparisons = new Comparisions();

        // extracted as class members from RuleEngine.
        // This will save memory and processor time by not
        // doing a declaration and constructor call for these types
        // over and over
        private static Operator _greaterThan;
        private static Operator _lessThan;
        private static Operator _greaterThanOrEqualTo;
        private static Operator _lessThanOrEqualTo;
        private static Operator _equalTo;
        private static Operator _notEqualTo;

        #endregion

        /// <summary>
        /// constructor for RuleEngine. Inializes things
        /// </summary>
        public RuleEngine()
        {
            this._ruleStatements = new List<LogicStatement>();

            // These fields are static, so all RuleEngine instances share them, and every
            // constructor call reassigns them from its own Comparisions instance.
            _greaterThan = new Operator(_comparisons.GreaterThan);
            _lessThan = new Operator(_comparisons.LessThan);
            _greaterThanOrEqualTo = new Operator(_comparisons.GreaterThanOrEqualTo);
            _lessThanOrEqualTo = new Operator(_comparisons.LessThanOrEqualTo);
            _equalTo = new Operator(_comparisons.EqualTo);
            _notEqualTo = new Operator(_comparisons.NotEqualTo);

            this.Shutdown = false;
            // Subscribes to node removal so that rules referencing a removed node get disabled.
            // Dispose can remove the handler with a fresh delegate because delegates compare equal
            // by target and method.
            NodeCollectionManager.Instance.NodeRemoving += new NodeEventDelegate(NCM_NodeRemoved);
        }

        public void Dispose()
        {
            NodeCollectionManager.Instance.NodeRemoving -= new NodeEventDelegate(NCM_NodeRemoved);
            // Each statement's BogusControl is detached and dropped. SetRuleStatements creates
            // these controls again for enabled statements.
            foreach (LogicStatement statement in _ruleStatements)
            {
                if (statement.BogusControl != null)
                {
                    // we need to disconnect the device
                    statement.BogusControl.Detach();
                    statement.BogusControl = null;
                }
            }
        }

        // flag for if a single state variable has affected the system
        // we need to keep track of this if two rule statements triggers the
        // system at the same time.
        private int _activeCounter;
        /// <summary>
        /// True only when the list exists and holds at least one statement.
        /// </summary>
        public bool HasRuleStatements
        {
            get
            {
                if (_ruleStatements != null && _ruleStatements.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private List<LogicStatement> _ruleStatements;
        public List<LogicStatement> RuleStatements
        {
            get
            {
                List<LogicStatement> list = null;

                lock (this)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while
                    // SetRuleStatements or Evaluate work on the live list.
                    list = new List<LogicStatement>(this._ruleStatements);
                }

                return list;
            }
        }

        public void SetRuleStatements(List<LogicStatement> logicStatements)
        {
            // A null argument is treated as an empty list, so the call then only clears out the
            // current statements.
            if (logicStatements == null)
            {
                logicStatements = new List<LogicStatement>();
            }

            lock (this)
            {
                // clear out the current list of statements, and detach any bogus controls.
                foreach (LogicStatement ls in _ruleStatements)
                {
                    if (ls.BogusControl != null)
                    {
                        // we need to disconnect the device
                        ls.BogusControl.Detach();
                        ls.BogusControl = null;
                    }
                }

                if (_ruleStatements != null)
                {
                    _ruleStatements.Clear();
                }
                else
                {
                    _ruleStatements = new List<LogicStatement>();
                }

                // Add the new rule statements.
                foreach (LogicStatement logicStatement in logicStatements)
                {
                    // Contains uses the statements' equality, so a statement passed twice is added
                    // only once.
                    if (!_ruleStatements.Contains(logicStatement))
                    {
                        _ruleStatements.Add(logicStatement);
                    }
                }

                // The Logic Statements will not have their Bogus Controls
                // setup at this point, or they will be in error. We are going
                // to reset these now.
                foreach (LogicStatement ls in _ruleStatements)
                {
                    // Only enabled statements get a fresh TeltaNexSVControl here. Disabled ones
                    // are left untouched.
                    if (ls.IsEnabled)
                    {
                        ls.BogusControl = new TeltaNexSVControl();
                        // The control gets an array copy of the item list, so later additions to
                        // or removals from StateVariableItems do not reach it.
                        ls.BogusControl.StateVariableItems = ls.StateVariableItems.ToArray();
                    }
                }
            }
        }

        public bool Shutdown { get; set; }

        public void Clear()
        {
            // cancel any logic statements that are active
            foreach (LogicStatement ls in _ruleStatements)
            {
                // Each statement is disabled before the list is replaced with a new empty one.
                // Shutdown is also reset, so node removal handling resumes.
                ls.IsEnabled = false;
            }

            _ruleStatements = new List<LogicStatement>();
            this.Shutdown = false;
        }

        public void ResetEvents()
        {
            lock (this)
            {
                foreach (LogicStatement ls in _ruleStatements)
                {
                    // Clears the fired flag and marks each statement active again, so every rule
                    // can fire anew on its next evaluation, single-shot ones included.
                    ls.Fired = false;
                    ls.Active = true;
                }

                // With all statements reset, the fired count returns to zero, and Evaluate returns
                // false until something fires again.
                _activeCounter = 0;
            }
        }

        public void ResetEvent(LogicStatement statement)
        {
            lock (statement)
            {
                statement.Fired = false;
                statement.Active = true;
                // Although only one statement is reset, the shared fired count is zeroed for all
                // of them.
                _activeCounter = 0;
            }
        }

        private readonly SoundLibrarian _SLI = SoundLibrarian.Instance;
        /// <summary>
        /// Evaluates one statement and returns whether any statement is counted as fired. Nothing
        /// is evaluated unless the statement has items and is both Ready and IsEnabled; otherwise
        /// the current count decides the result unchanged.
        /// </summary>
        public bool Evaluate(LogicStatement statement)
        {
            // Counts the items whose value meets the condition against the statement's single
            // Threshold.
            int metCounter = 0;
            bool IfThisCondition = false;


            // evaluate the statement
            if (statement.StateVariableItems != null && statement.StateVariableItems.Count > 0 &&
                statement.Ready && statement.IsEnabled)
            {
                foreach (StateVariableItem sv_item in statement.StateVariableItems)
                {
                    if (sv_item != null && sv_item.SV != null)
                    {
                        // Each item's UnitValue is converted to double before comparison. Items
                        // that are null or have a null SV are skipped and never counted.
                        double value1 = Convert.ToDouble(sv_item.SV.UnitValue);
                        Operator opp = null;

                        if (statement.Condition == LogicStatement.PresetCondition.GREATER_THAN_OR_EQUAL_TO)
                        {
                            opp = _greaterThanOrEqualTo;
                        }
                        else if (statement.Condition == LogicStatement.PresetCondition.LESS_THAN_OR_EQUAL_TO)
                        {
                            opp = _lessThanOrEqualTo;
                        }
                        else if (statement.Condition == LogicStatement.PresetCondition.EQUAL_TO)
                        {
                            opp = _equalTo;
                        }
                        else if (statement.Condition == LogicStatement.PresetCondition.NOT_EQUAL_TO)
                        {
                            opp = _notEqualTo;
                        }
                        else if (statement.Condition == LogicStatement.PresetCondition.GREATER_THAN)
                        {
                            opp = _greaterThan;
                        }
                        else if (statement.Condition == LogicStatement.PresetCondition.LESS_THAN)
                        {
                            opp = _lessThan;
                        }

                        // Every item is compared against the same threshold; for example,
                        // GREATER_THAN with a value of 7.5 and a threshold of 5 counts as met.
                        if (Compare(value1, statement.Threshold, opp))
                        {
                            metCounter++;
                        }
                    }
                }

                // metCounter can never exceed the item count, so this is true only when every item
                // met the condition. With three items, 3 met gives 3 % 3 == 0, while 2 met gives 2
                // % 3 == 2 and the condition is false.
                if (metCounter > 0 && (metCounter % statement.StateVariableItems.Count) == 0)
                {
                    IfThisCondition = true;
                }
                else
                {
                    IfThisCondition = false;
                }

                // now that we have evaluated everything, we need to determine
                // if we are about to do something, or undo something

                if (IfThisCondition && !statement.Fired)
                {
                    // process the activation facet of the logic statement
                    statement.Active = false;
                    // Activation runs once per rising edge. Fired stays true until the condition
                    // turns false or a reset happens, so repeated evaluations with the condition
                    // still true do nothing.
                    statement.Fired = true;

                    // Determine if we should setup a momentary recall or store
                    LogicStatement.MomentaryStates momentaryState = LogicStatement.MomentaryStates.None;
                    // With momentary presets, the activation call first stores the momentary
                    // preset for the affected nodes and then recalls the configured preset.
                    if (statement.MomentaryPresetEnabled)
                    {
                        momentaryState = LogicStatement.MomentaryStates.Store;
                    }
            
                    EvaluateLogicStatement(statement.ActivationEvent, statement.ActivationQualifier, statement.ActivationAction, 
                        statement.ActivationPlayAudio, momentaryState, statement.IsSingleShot, statement.SoundItem, statement.ActivationLogPriority, 
                        statement.ActivationLogType, statement.ActivationLogMessage);
                    // Counts the fired statement, and the deactivation branch undoes this. Both
                    // Evaluate overloads return whether this count is above zero.
                    this._activeCounter++;
                }
                else if (!IfThisCondition && !statement.IsSingleShot && !statement.Active)
                {
                    // process the deactivation facet of the logic statement
                    statement.Active = true;
                    // Reached only after an earlier activation (Active false) and only for
                    // statements that are not single-shot. Single-shot statements stay fired until
                    // ResetEvents or ResetEvent.
                    statement.Fired = false;

                    LogicStatement.MomentaryStates momentaryState = LogicStatement.MomentaryStates.None;
                    string deactivationQualifier = statement.DeactivationQualifier;
                    string deactivationAction = statement.DeactivationAction;
                    string deactivationEvent = statement.DeactivationEvent;
                    // For momentary presets, the activation's event, qualifier and action are
                    // reused with Recall. EvaluateLogicStatement then skips the preset recall and
                    // instead recalls the momentary preset stored on activation.
                    if (statement.MomentaryPresetEnabled)
                    {
                        deactivationQualifier = statement.ActivationQualifier;
                        momentaryState = LogicStatement.MomentaryStates.Recall;
                        deactivationAction = statement.ActivationAction;
                        deactivationEvent = statement.ActivationEvent;
                    }
                    EvaluateLogicStatement(deactivationEvent, deactivationQualifier, deactivationAction,
                        !statement.DeactivationPlayAudio, momentaryState, statement.IsSingleShot, statement.SoundItem, 
                        statement.DeactivationLogPriority, statement.DeactivationLogType, statement.DeactivationLogMessage);
                    this._activeCounter--;
                }
            }

            return _activeCounter > 0;
        }

        /// <summary>
        /// evaluates all of the logic rule statments and sets the results
        /// in variable state objects so that they can be displayed by the logic rule monitor
        /// </summary>
        /// <returns>boolean for differentiating impactful change</returns>
        public bool Evaluate()
        {
            // The whole pass holds the same lock as SetRuleStatements, so the list cannot be
            // replaced partway through.
            lock (this)
            {
                foreach (LogicStatement tempStatement in _ruleStatements)
                {
                    this.Evaluate(tempStatement);
                }
            }

            return _activeCounter > 0;
        }


        /// <summary>
        /// A function to call the actionate on the panel.
        /// </summary>
        /// <param name="actionEvent">TThe action to send to the panel (mustt match event enum)</param>
        /// <param name="qualifier">An additional qualifier field for the actoin event</param>
        /// <param name="action">An additional action field for the action event</param>
        /// <param name="playAudio">A boolean representing if the SoundItem should be played</param>
        /// <param name="momentaryState">An enum describing the momentary state: none, store, or recall</param>
        /// <param name="isSingleShot">A boolean representing if the statement is single shot</param>
        /// <param name="soundItem">An optional SoundItem to be played or stopped</param>
        /// <param name="newLogPriority">An optional log priority</param>
        /// <param name="newLogType">An optional log type</param>
        /// <param name="newLogMessage">An optional message to log</param>
        private void EvaluateLogicStatement(string actionEvent, string qualifier, string action, 
            bool playAudio, LogicStatement.MomentaryStates momentaryState, bool isSingleShot, 
            SoundItem soundItem, string newLogPriority, string newLogType, string newLogMessage)
        {
            // The store runs before any recall below, so the momentary preset is stored before the
            // configured preset is applied.
            if (momentaryState == LogicStatement.MomentaryStates.Store)
            {
                SetMomentaryPreset(actionEvent, qualifier, action, MomentaryMode.Store);
            }

            // Preset recall runs only for a non-empty event outside Recall mode. In Recall mode
            // the else branch recalls the momentary preset instead.
            if (actionEvent != null &&  actionEvent.Length > 0 && momentaryState != LogicStatement.MomentaryStates.Recall)
            {
                // The event name is parsed with its spaces removed, and the same name is checked
                // in turn against PanelPreset, DevicePreset and VenueRecall.
                if (IsEqualToEnum(actionEvent, ActionEvents.PanelPreset))
                {
                    // Only the first space-separated token of action is used as the panel preset
                    // number; for example, "4 Stage" gives 4. If that token does not parse as an
                    // int, nothing is recalled.
                    string[] split = action.Split(' ');
                    int result;

                    if(int.TryParse(split[0],out result))
                    {
                        // The qualifier is looked up as a custom panel name first and then as a
                        // room panel name.
                        FormId form = Presets.CustomPanels.PanelIdFromName(qualifier);
                        if (form == null)
                        {
                            form = Presets.RoomPanels.PanelIdFromName(qualifier);
                        }

                        if (form == null)
                        {
                            // When neither lookup finds the form, the qualifier parsed as a number
                            // is logged as the form id and the method returns. This return also
                            // skips the sound and log steps below.
                            ushort formId = SystemFunction.ParseUShortFromString(qualifier);
                            TeltaNexLog.Log(formId,logType.Error,logCategory.Notice, logPriority.Normal, 
                                DateTime.Now, "Invalid form ID", "Unable to locate the form:" + qualifier);
                            return;
                        }

                        Presets.PanelPreset.RecallPanelPresetByName(form, result);
                    }
                }
                if (IsEqualToEnum(actionEvent, ActionEvents.DevicePreset))
                {
                    // For device presets, the qualifier holds the node address and the action
                    // holds the preset index; both are parsed as ushort.
                    ushort nodeAddr = SystemFunction.ParseUShortFromString(qualifier);
                    ushort presetIndex = SystemFunction.ParseUShortFromString(action);
                    Presets.DevicePreset.RecallNodePreset(nodeAddr, presetIndex);
                }
                if (IsEqualToEnum(actionEvent, ActionEvents.VenueRecall))
                {
                    // Venue recall uses only the action, as the venue index; the qualifier is
                    // ignored.
                    ushort venueIndex = SystemFunction.ParseUShortFromString(action);
                    Presets.VenuePresetRecall.RecallVenuePreset(venueIndex);
                }
            }
            else if (momentaryState != LogicStatement.MomentaryStates.None)
            {
                // Reached in Recall mode, where the momentary preset is recalled for the same
                // nodes that the Store covered.
                SetMomentaryPreset(actionEvent, qualifier, action, MomentaryMode.Recall);
            }

            // When playAudio is set, a single-shot statement plays the sound once, while any other
            // statement stops the sound and restarts it with Play(true). When playAudio is false,
            // a given sound is stopped.
            if (soundItem != null && playAudio != false)
            {
                if (isSingleShot == true)
                {
                    soundItem.Play();
                }
                else
                {
                    soundItem.Stop();
                    soundItem.Play(true);
                }
            }
            else if (!playAudio && soundItem != null)
            {
                soundItem.Stop();
            }
            

            // log this logic event if requested
            if (newLogPriority != null && newLogPriority.Length > 0 && 
                newLogType != null && newLogType.Length > 0 &&
                newLogMessage != null && newLogMessage.Length > 0)
            {
                // The priority and type strings must match logPriority and logType member names,
                // since Enum.Parse is used. Logging happens only when all three strings are
                // non-empty.
                logPriority lp = (logPriority)Enum.Parse(typeof(logPriority), newLogPriority);
                logType lt = (logType)Enum.Parse(typeof(logType), newLogType);
                TeltaNexLog.Log(0, lt, logCategory.System, lp, DateTime.Now, TeltaNexStrings.APP_NAME + " Event", newLogMessage);

            }
        }

        /// <summary>
        /// Selects whether SetMomentaryPreset stores or recalls the momentary preset for each
        /// affected node.
        /// </summary>
        private enum MomentaryMode { Store, Recall }
        /// <summary>
        /// Applies a momentary store or recall to the nodes an event touches: the node list of a
        /// panel preset, every root node for a venue recall, or the single addressed node for a
        /// device preset.
        /// </summary>
        private static void SetMomentaryPreset(string actionEvent, string qualifier, string action, MomentaryMode mode)
        {
            // set the momentary preset because the preset state is changing momentarily
            if (IsEqualToEnum(actionEvent, ActionEvents.PanelPreset))
            {
                FormId form = Presets.CustomPanels.PanelIdFromName(qualifier);
                if (form == null)
                {
                    form = Presets.RoomPanels.PanelIdFromName(qualifier);
                }
                // As in EvaluateLogicStatement, the first space-separated token of action is the
                // panel preset number.
                string[] split = action.Split(' ');
                int result;

                if (int.TryParse(split[0], out result) == true)
                {
                    List<ushort> nodeAddrs = new List<ushort>();
                    // The node list comes from the panel preset, so only the nodes that preset
                    // covers are stored or recalled. Unlike the other two cases, this one does not
                    // check whether nodes are busy.
                    nodeAddrs = Presets.PanelPreset.GetPanelPresetNodeList(form, result);

                    foreach (ushort nodeAddr in nodeAddrs)
                    {
                        if (mode == MomentaryMode.Recall)
                        {
                            Presets.MomentaryPreset.Recall(nodeAddr);
                        }
                        else
                        {
                            Presets.MomentaryPreset.Store(nodeAddr);
                        }
                    }
                }
            }
            if (IsEqualToEnum(actionEvent, ActionEvents.VenueRecall))
            {
                // Every non-null root node is stored or recalled. Busy nodes are logged as faults
                // and skipped, and the loop continues with the rest.
                foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection)
                {
                    
                    if (node != null)
                    {
                        if (node.Busy == true)
                        {
                            TeltaNexLog.Log(node.Address, logType.Fault, logCategory.System, logPriority.Normal,
                                DateTime.Now, "Node is busy", "An event was not executed because the node was busy");
                        }
                        else
                        {
                            if (mode == MomentaryMode.Recall)
                            {
                                Presets.MomentaryPreset.Recall(node.Address);
                            }
                            else
                            {
                                Presets.MomentaryPreset.Store(node.Address);
                            }
                        }
                    }
                }
            }
            if (IsEqualToEnum(actionEvent, ActionEvents.DevicePreset))
            {
                ushort nodeAddr = SystemFunction.ParseUShortFromString(qualifier);
                Node node = NodeCollectionManager.Instance.GetNodeByAddress(nodeAddr);
                // A busy device logs a fault and is skipped. A node not found by its address still
                // gets the store or recall for the parsed address.
                if (node != null && node.Busy == true)
                {
                    TeltaNexLog.Log(node.Address, logType.Fault, logCategory.System, logPriority.Normal,
                        DateTime.Now, "Node is busy", "An event was not executed because the node was busy");
                    return;
                }
                else
                {
                    if (mode == MomentaryMode.Recall)
                    {
                        Presets.MomentaryPreset.Recall(nodeAddr);
                    }
                    else
                    {
                        Presets.MomentaryPreset.Store(nodeAddr);
                    }
                }
            }
        }

        /// <summary>
        /// Removes spaces before parsing, so "Device Preset" matches DevicePreset. Enum.Parse here
        /// is case-sensitive and throws ArgumentException for names that are not members.
        /// </summary>
        private static bool IsEqualToEnum(string actionEvent, ActionEvents eventEnum)
        {
            return (ActionEvents)Enum.Parse(typeof(ActionEvents),actionEvent.Replace(" ","")) == eventEnum;
        }

        /// <summary>
        /// This function does the actual comparison given 2 values and an Operator (<, >, =)
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="opp"></param>
        /// <returns>boolean in respect to the commparison being evaluated</returns>
        private bool Compare(double value1, double value2, Operator opp)
        {
            // Invokes the chosen comparison delegate with value1 as the left operand and the
            // threshold as the right.
            return opp(value1, value2);
        }

        /// <summary>
        /// Handles NodeRemoving, subscribed in the constructor. The handler does nothing while
        /// Shutdown is true.
        /// </summary>
        private void NCM_NodeRemoved(Node n)
        {
            if (!this.Shutdown)
            {
                bool nodeRemoved = false;

                // loop through our rule statements
                foreach (LogicStatement statement in _ruleStatements)
                {
                    // A statement is disabled and made unready once any of its items uses the
                    // removed node's address. The break leaves only the item loop, so checking
                    // moves on to the next statement.
                    foreach (StateVariableItem item in statement.StateVariableItems)
                    {
                        if (item.NodeAddr == n.Address)
                        {
                            statement.IsEnabled = false;
                            statement.Ready = false;
                            nodeRemoved = true;
                            break;
                        }
                    }
                }

                // show messagebox if any were affected by removal
                if (nodeRemoved)
                {
                    // The warning is shown once per removal, however many rules were disabled.
                    System.Windows.Forms.MessageBox.Show("You have removed a device that is referenced by one or more Logic Rules.\nAny affected rules have been disabled.",
                        "Logic Rules", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
        }
    }
}
