/*
 * Represents one processing object of the amplifier node and decides its explorer icon, its
 * state-variable buddy groups and the control form that edits it. The object's address is split
 * into panel, class and channel, and these pick the icon and the form. GarveFenBase.SetupSVBuddies
 * calls SetupSVBuddies on each object, and GarveFenBase.FormFactory calls Edit for any non-zero
 * object. Edit builds one form per object and reuses it until the form closes, when the Closed
 * handler clears it.
 */
using System;
using System.Windows.Forms;
using GalveVio;
using CrownControlLibrary;
using TELTANEX.VALRIBEX.Storage;
using Object = TELTANEX.VALRIBEX.Storage.Object;


namespace GarveFen
{
    public class GarveFenObj : CrownBaseObj
    {
        /// <summary>
        /// The open editor for this object, or null. SetControlForm sets it on the first Edit and
        /// ControlForm_Closed clears it, so at most one form exists per object.
        /// </summary>
        protected MelroTo controlForm;

        public GarveFenObj(ushort classid, UInt32 address, object parent)
            : base(classid, address, parent)
        {
        }

        public GarveFenObj(Object o)
            : base(o)
        {
        }

        public override Object.eObjectIcons ExplorerIcon
        {
            get
            {
                byte panel, objectClass, channel;
                // Splits the address into panel, class and channel. Only the class picks the icon,
                // and classes without a case get the base icon.
                CrownUtils.SplitObjectAddress(this.Address, out panel, out objectClass, out channel);
                switch ((CQObjects)objectClass)
                {
                    case CQObjects.Delay: return Object.eObjectIcons.Delay;
                    case CQObjects.FactorySubSynth: return Object.eObjectIcons.Synth;
                    case CQObjects.Input: return Object.eObjectIcons.Input;
                    case CQObjects.InputFilters: return Object.eObjectIcons.Equalizer;
                    case CQObjects.Limit: return Object.eObjectIcons.Limiter;
                    case CQObjects.Monitoring: return Object.eObjectIcons.Gain;
                    case CQObjects.Output: return Object.eObjectIcons.Feedback;
                    case CQObjects.OutputFilters: return Object.eObjectIcons.Equalizer;
                    case CQObjects.SubSynth: return Object.eObjectIcons.Synth;
                    case CQObjects.XOverFilters1: return Object.eObjectIcons.XOver;
                    case CQObjects.XOverFilters2: return Object.eObjectIcons.XOver;
                    default: return base.ExplorerIcon;
                }
            }
        }
        
        public virtual void SetupSVBuddies()
        {
            // Class 50 SVs form parametric EQ bands of five consecutive IDs, each band also tied
            // to SV 40. Class 200 uses the same bands without SV 40, and classes 60 and 70 link
            // crossover SVs. Other classes keep their buddy settings.
            if (this.ClassID == 50)
            {
                foreach (CrownBaseSV sv in this.StateVariables.Collection)
                {
                    // SV 40 is a band-wide control, set as SetAll with itself as its only buddy.
                    if (sv.ID == 40)
                    {
                        sv.BuddyGroup = BuddyProcessingGroups.PEQ;
                        sv.BudType = BuddyType.SetAll;
                        sv.Buddies = new int[]{40};            
                    }
                    else
                    {
                        sv.BuddyGroup = BuddyProcessingGroups.PEQ;
                        int base5 = sv.ID;
                        // Rounds the ID down to a multiple of five to find its band; e.g. ID 17
                        // gives 15, so its buddies are 15, 16, 17, 18, 19 and 40.
                        while ((base5 % 5) != 0)
                            base5--;
                        sv.Buddies = new int[6];
                        for (int i = 0; i < 5; i++)
                            sv.Buddies[i] = base5 + i;
                        sv.Buddies[5] = 40;
                        // The position within the band picks BudType: ID 17 is position 2, so it
                        // gets Index2.
                        switch (sv.ID % 5)
                        {
                            case 0:
                                sv.BudType = BuddyType.Index0;
                                break;
                            case 1:
                                sv.BudType = BuddyType.Index1;
                                break;
                            case 2:
                                sv.BudType = BuddyType.Index2;
                                break;
                            case 3:
                                sv.BudType = BuddyType.Index3;
                                break;
                            case 4:
                                sv.BudType = BuddyType.Index4;
                                break;
                        }
                    }
                }
            }
            else if (this.ClassID == 200)
            {
                foreach (CrownBaseSV sv in this.StateVariables.Collection)
                {
                    sv.BuddyGroup = BuddyProcessingGroups.PEQ;
                    // Same banding as class 50 but without SV 40; e.g. ID 7 gets buddies 5 through
                    // 9 and Index2.
                    int base5 = sv.ID;
                    while ((base5 % 5) != 0)
                        base5--;
                    sv.Buddies = new int[5];
                    for (int i = 0; i < 5; i++)
                        sv.Buddies[i] = base5 + i;
                    switch (sv.ID % 5)
                    {
                        case 0:
                            sv.BudType = BuddyType.Index0;
                            break;
                        case 1:
                            sv.BudType = BuddyType.Index1;
                            break;
                        case 2:
                            sv.BudType = BuddyType.Index2;
                            break;
                        case 3:
                            sv.BudType = BuddyType.Index3;
                            break;
                        case 4:
                            sv.BudType = BuddyType.Index4;
                            break;
                    }
                }
            }
            else if (this.ClassID == 60 || this.ClassID == 70)
            {
                foreach (CrownBaseSV sv in this.StateVariables.Collection)
                {
                    // Only IDs 0, 1, 5, 6 and 10 join BANDPASS and share one buddy list. Any other
                    // ID gets int.MaxValue as a marker and keeps the buddies it already had.
                    sv.BuddyGroup = BuddyProcessingGroups.BANDPASS;
                    switch (sv.ID)
                    {
                        case 0: sv.BudType = BuddyType.XOver0; break;
                        case 1: sv.BudType = BuddyType.XOver1; break;
                        case 5: sv.BudType = BuddyType.XOver5; break;
                        case 6: sv.BudType = BuddyType.XOver6; break;
                        case 10: sv.BudType = BuddyType.XOver10; break;
                        default: sv.BuddyGroup = (BuddyProcessingGroups)int.MaxValue; break;
                    }
                    if (sv.BuddyGroup != (BuddyProcessingGroups)int.MaxValue)
                    {
                        sv.Buddies = new int[5]{0,1,5,6,10};
                    }
                }
            }
        }

        protected virtual void SetControlForm(byte panel, byte objClass, byte channel)
        {
            // Panel and class pick the form class. A panel or class with no case, including
            // Presets, leaves controlForm null.
            switch ((CQPanels)panel)
            {
                case CQPanels.Global:
                    switch (objClass)
                    {
                        case 120:
                            controlForm = new CEquelBridgeForm(this.Node);
                            break;
                        default:
                            break;
                    }
                    break;
                case CQPanels.Main:
                    switch (objClass)
                    {
                        case 20:
                            controlForm = new CEquelInputForm(this.Node);
                            break;
                        case 30:
                            controlForm = new CEquelVoltageForm(this.Node);
                            break;
                        default:
                            break;
                    }
                    break;

                case CQPanels.InEQ:
                    // Node must be a GarveFenBase here, or the cast yields null and this line
                    // throws.
                    if((this.Node as GarveFenBase).IsXTi)
                        controlForm = new CEquelParagraphicEQForm(this.Node, channel);
                    else
                        controlForm = new CEquelEQForm(this.Node, channel);
                    break;
                case CQPanels.OutEQ:
                    controlForm = new CEquelOutputEQForm(this.Node, channel);
                    break;
                case CQPanels.XOver:
                    controlForm = new CEquelXOverForm(this.Node);
                    break;
                case CQPanels.Delay:
                    controlForm = new CEquelDelayForm(this.Node);
                    break;
                case CQPanels.Limit:
                    controlForm = new CEquelLimiterForm(this.Node);
                    break;
                case CQPanels.Presets:
                default:
                    break;
            }
        }

        public override FormProxy Edit(FormTypes formType)
        {
            byte panel, objClass, channel;
            CrownUtils.SplitObjectAddress(this.Address, out panel, out objClass, out channel);

            // A form is built only when none is open, and the Closed handler is attached just
            // once, on that build. If SetControlForm leaves it null, the proxy below still wraps a
            // null form.
            if (controlForm == null)
            {
                this.SetControlForm(panel, objClass, channel);
                if (controlForm != null)
                    controlForm.Closed += new EventHandler(this.ControlForm_Closed);
            }

            FormsAvailable types = new FormsAvailable((byte)FormTypes.View);
            // The form ID combines the node address, a fixed 1 and this object's address; only
            // View is offered.
            FormId formId = new FormId(this.Node.Address, 1, this.Address);
            FormProxy theProxy = new FormProxy(controlForm, formId, types, FormTypes.View);
            return theProxy;
        }

        private void ControlForm_Closed(object sender, EventArgs e)
        {
            ((MelroTo)sender).Closed -= new EventHandler(ControlForm_Closed);
            // Detaching and clearing let the next Edit build a fresh form instead of reusing a
            // closed one. Removing a newly created delegate works because delegates compare equal
            // by target and method.
            controlForm = null;
        }

    }
}
