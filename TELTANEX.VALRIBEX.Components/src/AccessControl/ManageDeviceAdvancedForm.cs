/*
 * Shows a titled panel that holds one ManageDeviceAdvancedControl. The constructor builds the list
 * of nodes to edit, gives the control the configuration session, and then initializes it with that
 * list. The ISimpleApp property is copied onto the inner control so both use the same application
 * object.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using static TELTANEX.VALRIBEX.AccessControl.AccessControlInfo;


namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    public class ManageDeviceAdvancedForm : UserControl
    {
        public const int TABSTOP1 = 30;
        ManageDeviceAdvancedControl manageDeviceAdvancedControl1;
        private System.Windows.Forms.Label label9;

        #region Construction and Disposal

        /// <summary>
        /// A null NodeToManage means every node in the root collection except PCM devices.
        /// Otherwise the list holds only the given node, and no PCM check is made on it.
        /// </summary>
        public ManageDeviceAdvancedForm(Node NodeToManage, TELTANEX.VALRIBEX.AccessControl.SASession configSession)
        {
            InitializeComponent();
            List<Node> nodesToManage = new List<Node>();
            if (NodeToManage != null)
            {
                nodesToManage.Add(NodeToManage);
            }
            else
            {
                foreach (Node n in NodeCollectionManager.Instance.RootNodeCollection.AllNodesList)
                {
                    // exclude nodes that are PCM PRO devices
                    if (!TeltaNexCommon.IsPCMDevice(n.ClassName))
                    {
                        nodesToManage.Add(n);
                    }
                }
            }
            // The session is assigned before InitializeControl, so it is already set on the inner
            // control when that control receives the node list.
            manageDeviceAdvancedControl1.ConfigSession = configSession;
            manageDeviceAdvancedControl1.InitializeControl(nodesToManage, null);
        }

        private ISimpleApplication _iSimpleApp = null;
        public ISimpleApplication ISimpleApp
        {
            get { return _iSimpleApp; }
            // Stores the application here and also passes it to the inner control, so both refer
            // to the same instance.
            set { _iSimpleApp = value; manageDeviceAdvancedControl1.ISimpleApp = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _iSimpleApp = null;
                // The null check and the reset to null let Dispose run more than once without
                // disposing the inner control twice.
                if (manageDeviceAdvancedControl1 != null)
                {
                    manageDeviceAdvancedControl1.Dispose();
                    manageDeviceAdvancedControl1 = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion Destruction

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.manageDeviceAdvancedControl1 = new TELTANEX.VALRIBEX.Components.AccessControl.ManageDeviceAdvancedControl();
            this.label9 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // manageDeviceAdvancedControl1
            // 
            this.manageDeviceAdvancedControl1.BackColor = System.Drawing.Color.Transparent;
            this.manageDeviceAdvancedControl1.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.manageDeviceAdvancedControl1.ISimpleApp = null;
            this.manageDeviceAdvancedControl1.Location = new System.Drawing.Point(7, 25);
            this.manageDeviceAdvancedControl1.Name = "manageDeviceAdvancedControl1";
            this.manageDeviceAdvancedControl1.SimpleACWizard = false;
            this.manageDeviceAdvancedControl1.Size = new System.Drawing.Size(551, 489);
            this.manageDeviceAdvancedControl1.TabIndex = 28;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(15, 9);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(219, 16);
            this.label9.TabIndex = 27;
            this.label9.Text = "Advanced: Device Parameters";
            // 
            // ManageDeviceAdvancedForm
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(83)))), ((int)(((byte)(83)))), ((int)(((byte)(83)))));
            this.Controls.Add(this.manageDeviceAdvancedControl1);
            this.Controls.Add(this.label9);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "ManageDeviceAdvancedForm";
            this.Size = new System.Drawing.Size(784, 507);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
