/*
 * Extends the Crown node manager so that a preset recall made while the node is offline is applied
 * to the local state variables before the base recall runs. That offline path checks the
 * recall-presets permission and has the node load the preset into its state variables. It then
 * notifies listeners for each preset-included state variable on the manager and on its objects,
 * and stores the preset number before rebuilding the compare values. CompareObj pairs an address
 * with a list of CompareSV entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TELTANEX.VALRIBEX.Storage;
using CrownControlLibrary;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using Raize.CodeSiteLogging;

namespace GalveVio
{
    public class BradeLinManager:CrownBaseNodeManager
    {
        public BradeLinManager(ushort classID, Node node): 
			base(classID, node){}

		public BradeLinManager(NodeManager nm): 
			base(nm){}

		/// <summary>
		/// The base recall is called whether the node is online or not. The offline branch only
		/// adds the local update ahead of it.
		/// </summary>
		public override bool SendRecall(byte action, ushort RecallNum, byte VdIndex)
		{
		    
            if (!this.Node.Online)
            {
                // Offline, so go ahead and update local values as if the xml
                // were processed 
                if (this.IsDoable(eNmPermissions.PERM_RECALL_PRESETS) == false)
                {
                    // When the permission is missing, the preset is not applied. The refusal goes
                    // to the audit log and to CodeSite, but the base call at the end still runs.
                    TeltaNexLog.Log((ushort)this.Address, logType.Audit, logCategory.Recall, logPriority.Low, DateTime.Now,
                        "Insufficient permissions to recall preset", "");
                    CodeSite.SendFmtMsg("Insufficient permissions to recall preset " + this.Address.ToString());
                }
                else
                {
                    (this.Node as BradeLin).PresetToSVs(RecallNum);

                    // Notifications are fired only after PresetToSVs has run, with change type
                    // File, so listeners see the recalled values. SVs whose IncludeInPreset is
                    // false are skipped.
                    foreach (CrownBaseSV sv in this.StateVariables.Collection)
                    {
                        if (sv.IncludeInPreset)
                        {
                            sv.FireAppNotification(null, eSvChangeType.File);
                        }
                    }

                    // State variables owned by each object get the same preset filter and
                    // notification as the manager's own.
                    foreach (CrownBaseObj o in this.Objects.Collection)
                    {
                        foreach (CrownBaseSV sv in o.StateVariables.Collection)
                        {
                            if (sv.IncludeInPreset)
                            {
                                sv.FireAppNotification(null, eSvChangeType.File);
                            }
                        }
                    }
                    (this.Node as CrownBaseNode).CurrentPresetNumber = RecallNum;
                    (this.Node as CrownBaseNode).CreatePresetCompareSvs();
                }
            }

            return base.SendRecall(action, RecallNum, VdIndex);
		}

        private string FloatToString(float f)
        {
            byte[] b = BitConverter.GetBytes(f);
            string ret = "[";
            for (int i = 0; i < 4; i++)
            {
                ret += b[i].ToString("X2");
                if (i != 3)
                    ret += " ";
            }
            ret += "]";
            return ret;
        }

    }

    struct CompareObj
    {
        // Object to deal with sending advanced recalls
        public uint Address;
        public List<CompareSV> SVList;

        /// <summary>
        /// Allocates the list. A default-constructed CompareObj leaves SVList null, so build it
        /// through this constructor before adding entries.
        /// </summary>
        public CompareObj(uint addr)
        {
            Address = addr;
            SVList = new List<CompareSV>();
        }
    }
}
