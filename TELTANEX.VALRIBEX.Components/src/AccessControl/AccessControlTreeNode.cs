/*
 * A tree entry for one state variable that shows its name, ID and access rights in a padded
 * column. It subscribes to the TreeNodeSV's SvChanged in the constructor and removes that
 * subscription in OnDispose, and it redraws its text only for access right changes.
 */
using System;
using Infragistics.Win.UltraWinTree;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    public class AccessControlTreeNode : TeltaNexTreeNode
    {
        /// <summary>
        /// The width that the name and ID characters are padded to before the access rights text.
        /// </summary>
        private const int TABSTOP1 = 30;
        TreeNodeSV _svToWatch;

        public AccessControlTreeNode(TeltaNexTreeNode o_tn, Node node, TreeNodeSV stateVar)
        {
            _svToWatch = stateVar;
            _svToWatch.SvChanged += new SvChangeHandler(sv_SvChanged);
            this.StorageRef = _svToWatch;
            this.NodeRef = node;

            SetText();

            o_tn.Nodes.Add(this);
        }

        protected override void OnDispose()
        {
            _svToWatch.SvChanged -= new SvChangeHandler(sv_SvChanged);
            _svToWatch = null;
            base.OnDispose();
        }

        private void sv_SvChanged(object Sender, StateVariable sv, eSvChangeType type)
        {
            if (type == eSvChangeType.enAccessRights)
                SetText();
        }

        private void SetText()
        {
            byte arbyte = _svToWatch.AccessRightsHelper;

            // The count covers only the name and ID digits. For "Gain" with ID 7, dirChars is 5
            // and 25 spaces are added. The brackets and space always add 3 more characters, so the
            // rights text starts at character 33 for every short name. Names and IDs of 30 or more
            // characters get no padding.
            int dirChars = _svToWatch.Name.Length + _svToWatch.ID.ToString().Length;
            String spaces = "";
            if (dirChars < TABSTOP1)
            {
                spaces = new string(' ', TABSTOP1 - dirChars);
            }

            Text = string.Format("{0} [{1}]{2}", _svToWatch.Name, _svToWatch.ID, spaces+AccessControlInfo.AccessRightsToString(arbyte));

            this.Update();
        }
    }
}
