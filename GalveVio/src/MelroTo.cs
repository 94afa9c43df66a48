/*
 * Serves as a base form for editing one node. The constructor titles the form from the node's
 * address and name, looks up the shared link manager and help file name, and subscribes to
 * online-status changes. Outside the designer, OnLoad adds the form to the node's child window
 * list, marks the title if the node is offline, and hooks name and address handlers. It also
 * adjusts faders and label alerts and sizes the form from an optional background panel. OnClosed
 * undoes that registration and each subscription. Helpers bind SV controls to object state
 * variables and give EQ graphs standard ranges and fonts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace GalveVio
{   
    public partial class MelroTo : TELTANEX.VALRIBEX.Controls.TeltaNexControlForm
    {
        /// <summary>
        /// Pairs an object with one state variable ID, so the ObjectSV overload of
        /// InitializeControlMultipleSVs can bind a single control to SVs from several objects.
        /// </summary>
        protected struct ObjectSV
        {
            public TELTANEX.VALRIBEX.Storage.Object Obj;
            public ushort SVID;
            public ObjectSV(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
            {
                Obj = obj;
                SVID = svid;
            }
        }
        
        /// <summary>
        /// The node being edited. Every event handler this form adds is attached to it and later
        /// removed through it.
        /// </summary>
        protected TELTANEX.VALRIBEX.Storage.Node node;        
        protected TELTANEX.VALRIBEX.Controls.ControlLinkManager lm;
        protected TELTANEX.VALRIBEX.Storage.DeskTopCollection dc;
        /// <summary>
        /// Filled from the node in the constructor, but help is only set up in OnLoad when a
        /// derived form has also filled helpContents.
        /// </summary>
        protected string helpFileName;
        protected string helpContents;
        protected string titleText;
        /// <summary>
        /// Searched for and appended to Text. The leading space keeps it apart from the node name.
        /// </summary>
        private string OfflineStr = " [OFFLINE]";

        public MelroTo(TELTANEX.VALRIBEX.Storage.Node node)
        {
            InitializeComponent();            

            this.node = node;
            dc = TELTANEX.VALRIBEX.Storage.DeskTopCollection.Instance;
            // Example: address 5 and name Amp give the title "5 - Amp".
            Text = node.Address + " - " + node.Name;

            // Initialize link manager. Some of the shared controls need access to the 
            // link manager, and it needs to know itself.
            lm = (TELTANEX.VALRIBEX.Controls.ControlLinkManager)dc["LinkManager"];
            
            // Set defaults for Crown forms
            lblTitle.LeftColor = CrownControlLibrary.CrownColors.CrownBlue;
            lblTitle.RightColor = Color.Silver;

            // The node must be a CrownBaseNode here, as it must be again in OnLoad and OnClosed.
            helpFileName = (node as CrownControlLibrary.CrownBaseNode).GetHelpChmName();

            // This handler is removed in OnClosed, so the node does not keep a reference to the
            // form after it closes.
            this.node.NodeOnlineStatusChanged += new TELTANEX.VALRIBEX.Storage.Node.NodeOnlineStatusChangedHandler(node_NodeOnlineStatusChanged);
        }

        /// <summary>
        /// Keeps the title in step with the node without doubling the marker. Going offline appends
        /// it only if it is absent, and coming online cuts Text from the marker's position to the
        /// end. Example: "5 - Amp [OFFLINE]" becomes "5 - Amp".
        /// </summary>
        void node_NodeOnlineStatusChanged(TELTANEX.VALRIBEX.Storage.Node node)
        {
            int o = this.Text.IndexOf(OfflineStr);
            if (node.Online)
            {
                if (o != -1)
                    this.Text = this.Text.Remove(o);
            }
            else
            {
                if (o == -1)
                {
                    this.Text += OfflineStr;
                }
            }
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // If this is a live form, find all the webs with SVs in this form
            // and live link them
            if(!DesignMode)
            {
                (node as CrownControlLibrary.CrownBaseNode).ChildWindowList.Add(this);
                // Called directly so that a node already offline when the form opens is marked at
                // once, instead of waiting for the next status change.
                node_NodeOnlineStatusChanged(node);
                CrownControlLibrary.CrownUtils.AssignCrownIconToForm(this, node);
                this.InitializeChangeHandlers();
                // In tablet mode only top-level controls are passed here, whereas
                // EnableOverrideAlert walks the whole control tree.
                if (InTabletMode)
                {
                    foreach (Control c in this.Controls)
                    {
                        CrownControlLibrary.CrownUtils.ExtendFaderSensitivity(c);
                    }
                }
                // Enable alert override for labels and annotations.
                foreach (Control c in this.Controls)
                {
                    EnableOverrideAlert(c);
                }
                
                // Only a background panel named "pnlBackground" that is an TeltaNexPanel drives form
                // sizing and DPI adjustment. Without one, the form keeps its designer size.
                Control background = CrownControlLibrary.CrownUtils.FindControl("pnlBackground", this);
                if (background != null && background is TeltaNexPanel)
                {
                    CrownControlLibrary.CrownUtils.SetFormSize(this, background as TeltaNexPanel);
                    CrownControlLibrary.CrownUtils.AdjustSizesForDPI(background as TeltaNexPanel);
                }
                if(!string.IsNullOrEmpty(helpContents))
                    this.SetHelp(TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.HelpNameSpace, helpFileName,helpContents);
            }
        }
        /// <summary>
        /// Recurses through every nested control, so labels and annotations inside panels also get
        /// OverrideAlert set.
        /// </summary>
        private void EnableOverrideAlert(Control c)
        {
            if(c is TeltaNexLabel || c is TeltaNexAnnotation)
            {
                (c as TeltaNexControl).OverrideAlert = true;
            }

            foreach (Control cc in c.Controls)
            {
                EnableOverrideAlert(cc);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Focus is moved off a text box before the handlers are unhooked and the form leaves
            // the node's child window list.
            if (ActiveControl is TeltaNexTextBox)
                ActiveControl = null;

            this.UnInitializeChangeHandlers();
            (node as CrownControlLibrary.CrownBaseNode).ChildWindowList.Remove(this);
            // Removing a freshly created delegate works because delegates compare equal by target
            // and method, so this detaches the one added in the constructor.
            this.node.NodeOnlineStatusChanged -= new TELTANEX.VALRIBEX.Storage.Node.NodeOnlineStatusChangedHandler(node_NodeOnlineStatusChanged);
            base.OnClosed(e);
        }

        /// <summary>
        /// Sets a 20 Hz to 20 kHz range with 15 dB of cut or boost and blocks shown, then applies
        /// the shared fonts.
        /// </summary>
        protected void InitializeGraphDefaults15dBGain(TeltaNexEQGraph graph)
        {
            graph.MinFreq = 20;
            graph.MaxFreq = 20000;
            graph.MinGain = -15d;
            graph.MaxGain = 15d;
            graph.ShowBlocks = true;
            this.InitializeGraphFonts(graph);
        }

        private void InitializeGraphFonts(TeltaNexEQGraph graph)
        {
            // New Font objects are created on each call and replace whatever the graph had.
            graph.CurveFont = new Font("Arial", 8);
            graph.Font = new Font("Times New Roman", 7);
            graph.BlockFont = new Font("Arial", 7);
        }

        // These two methods are placed here because most of the traditional TeltaNexControlForms that
        // are used to edit things like eq will need to update their title if node name/address changes

        public virtual void InitializeChangeHandlers()
        {
            // OnLoad calls this, and OnClosed calls UnInitializeChangeHandlers. An override that
            // hooks more events should remove them in the matching override.
            if (node != null)
            {
                node.NodeNameChanged += new Node.NodeNameChangedHandler(Node_NodeNameChanged);
                node.NodeAddressChanged += new Node.NodeAddressChangedHandler(Node_NodeAddressChanged);
            }
        }
        public virtual void UnInitializeChangeHandlers()
        {
            if (node != null)
            {
                node.NodeNameChanged -= new Node.NodeNameChangedHandler(Node_NodeNameChanged);
                node.NodeAddressChanged -= new Node.NodeAddressChangedHandler(Node_NodeAddressChanged);
            }
        }
        /// <summary>
        /// Both are empty by default, so a form that does not override them keeps its old title
        /// after a rename or readdress.
        /// </summary>
        public virtual void Node_NodeNameChanged(Node nd, string oldName, string newName) { }
        public virtual void Node_NodeAddressChanged(Node nd) { }

        // Helper methods for dealing with SVControls
        protected void InitializeControl(TeltaNexSVControl ctrl, TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
        {
            // Detaching first drops any earlier binding before SVID changes, leaving the control
            // attached to obj with only the given ID.
            ctrl.Detach();
            ctrl.SVID = (int)svid;
            ctrl.Attach(obj);
        }
        /// <summary>
        /// Builds one StateVariableItem per ID, all on the same object, and attaches them to the
        /// control as one set.
        /// </summary>
        protected void InitializeControlMultipleSVs(TeltaNexSVControl ctrl, TELTANEX.VALRIBEX.Storage.Object obj, params ushort[] svids)
        {
            StateVariableItem[] items = new StateVariableItem[svids.Length];
            for (ushort i = 0; i < svids.Length; i++)
            {
                items[i] = new StateVariableItem(obj, svids[i], 0);
            }
            ctrl.Attach(items);
        }
        /// <summary>
        /// Works like the overload above, except that each item may come from a different object
        /// and the control is detached first.
        /// </summary>
        protected void InitializeControlMultipleSVs(TeltaNexSVControl ctrl, params ObjectSV[] objectSVs)
        {
            ctrl.Detach();
            StateVariableItem[] items = new StateVariableItem[objectSVs.Length];
            for (ushort i = 0; i < objectSVs.Length; i++)
            {
                items[i] = new StateVariableItem(objectSVs[i].Obj, objectSVs[i].SVID, 0);
            }
            ctrl.Attach(items);
        }

        /// <summary>
        /// Follows the current Text, offline marker included. Example: "5 - Amp [OFFLINE]" yields
        /// "Custom 5 - Amp [OFFLINE]".
        /// </summary>
        public override string FormName
        {
            get { return "Custom " + this.Text; }
        }

        // Title Text
        private string titleCh1, titleCh2, titleCh3, titleCh4, titleCh5, titleCh6, titleCh7, titleCh8;

        /// <summary>
        /// Plain get and set wrappers over per-channel title strings. Each one stays null until it
        /// is set.
        /// </summary>
        public string TitleCh1
        {
            get { return this.titleCh1; }
            set { this.titleCh1 = value; }
        }
        public string TitleCh2
        {
            get { return this.titleCh2; }
            set { this.titleCh2 = value; }
        }
        public string TitleCh3
        {
            get { return this.titleCh3; }
            set { this.titleCh3 = value; }
        }
        public string TitleCh4
        {
            get { return this.titleCh4; }
            set { this.titleCh4 = value; }
        }
        public string TitleCh5
        {
            get { return this.titleCh5; }
            set { this.titleCh5 = value; }
        }
        public string TitleCh6
        {
            get { return this.titleCh6; }
            set { this.titleCh6 = value; }
        }
        public string TitleCh7
        {
            get { return this.titleCh7; }
            set { this.titleCh7 = value; }
        }
        public string TitleCh8
        {
            get { return this.titleCh8; }
            set { this.titleCh8 = value; }
        }
    }
}
