using System;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;

using CrownControlLibrary;
using GarveFen;

namespace PrineRio
{
    /// <summary>
    /// Object type the node creates for every object it holds. It picks the panel forms and the
    /// limiter buddy setup, and hands everything else to the base class.
    /// </summary>
    public class PrineRioObj : GarveFenObj
    {
        public PrineRioObj(ushort classid, uint address, object parent)
            : base(classid, address, parent)
        {
        }

        /// <summary>
        /// Constructor and initializer for populating object structure with Deserialized object
        /// </summary>
        public PrineRioObj(TELTANEX.VALRIBEX.Storage.Object o)
            : base(o)
        {
        }

        /// <summary>
        /// Creates a custom Form to display control's information.
        /// Will override base class and use <panel>, <objclass> and <chnnel> to
        /// determine which customForm to instantiate.
        /// </summary>
        /// <remarks>
        /// The basic Form only provides the tools necessary to monitor and control
        /// the device.  Other information and control widgets may not be shown.
        /// Use this only prior to utilizing <see cref="SetupSVBuddies"/>
        /// </remarks>
        protected override void SetControlForm(byte panel, byte objClass, byte channel)
        {
            // The panel byte is read as a panel enum. Panels not listed here fall through to the
            // base class's form choice.
            switch ((GarveFen.CQPanels)panel)
            {
                case GarveFen.CQPanels.INPUT_METERS:
                    controlForm = new XTi2InputForm(Node);
                    break;
                case GarveFen.CQPanels.BRIDGE:
                    // On the bridge panel, object class 0x8C gets the advanced monitor form and
                    // every other class gets the bridge form.
                    if (objClass == (byte)0x8C)
                    {
                        controlForm = new XTi2AdvMonitor(Node);
                    }
                    else
                    {
                        controlForm = new XTi2BridgeForm(Node);
                    }
                    break;
                case GarveFen.CQPanels.INPUT_EQUALIZE:
                    // One panel serves two object classes: class 0x32 opens the input EQ form and
                    // any other class opens the sub-synth form.
                    if (objClass == (byte)0x32)
                    {
                        controlForm = new XTi2InputEQForm(Node, channel);
                    }
                    else
                    {
                        controlForm = new XTi2SubSynthForm(Node, channel);
                    }
                    break;
                case GarveFen.CQPanels.CROSSOVER:
                    controlForm = new XTi2XOverForm(Node);
                    break;
                case GarveFen.CQPanels.OUTPUT_EQUALIZE:
                    controlForm = new XTi2OutputEQForm(Node, channel);
                    break;
                case GarveFen.CQPanels.DELAY:
                    controlForm = new XTi2DelayForm(Node);
                    break;
                case GarveFen.CQPanels.LIMITER:
                    controlForm = new XTi2LimiterForm(Node, channel);
                    break;
                default:
                    base.SetControlForm(panel, objClass, channel);
                    break;
            }
        }

        /// <summary>
        /// Overridden in device object classes.  Use this method to setup buddy
        /// variables for any State Variables.
        /// </summary>
        public override void SetupSVBuddies()
        {
            //Must override buddies for limiter.... can't use specific buddies
            if (ClassID == (byte)0x6E)
            {
                // For class 0x6E, every state variable goes into the channel buddy group and is
                // buddied with IDs 0, 1 and 2. Changing any one of the three limiter settings
                // therefore processes all three together. Variables with other IDs keep their
                // BudType but still get this buddy list.
                foreach (CrownBaseSV sv in StateVariables.Collection)
                {
                    sv.BuddyGroup = BuddyProcessingGroups.CHANNEL;

                    switch (sv.ID)
                    {
                        case 0:
                            sv.BudType = BuddyType.LimiterATXGlobal;
                            break;

                        case 1:
                            sv.BudType = BuddyType.LimiterRelease;
                            break;

                        case 2:
                            sv.BudType = BuddyType.LimiterHoldTime;
                            break;
                    }

                    sv.Buddies = new int[3] { 0, 1, 2 };
                }

            }
            else
            {
                base.SetupSVBuddies();
            }
        }

        /// <summary>
        /// Handles State Variables that have been changed while a live block is 
        /// being adjusted
        /// </summary>
        public override void ReceiveMultiSvSet(SV_DATA_VAL[] SVs)
        {
            bool firstTime = true;
            StateVariable sv;

            foreach (SV_DATA_VAL s in SVs)
            {
                try
                {
                    // A failure on one entry is logged and the loop goes on to the next entry.
                    sv = StateVariables[s.ID];

                    if (!sv.IsSensor)
                    {
                        if (firstTime)
                        {
                            firstTime = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    Raize.CodeSiteLogging.CodeSite.SendException("PrineRioObj.ReceiveMultiSVSet", e);
                }
            }

            // The base class always gets the whole array, including entries that failed above.
            base.ReceiveMultiSvSet(SVs);
        }
    }
}
