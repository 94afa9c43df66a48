/*
 * A panel built on MasterControlPanel that records whether it works with output channels: each
 * node-list constructor sets that flag from the kind of nodes it receives, and derived panels
 * supply default channels by overriding GetDefaultChannels.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    public class MasterChannelPanel : MasterControlPanel
    {
        #region member vars

        private bool _supportsChannels = false;
        private System.ComponentModel.IContainer components;

        #endregion

        #region constructors

        /// <summary>
        /// Don't use this constructor !
        /// </summary>
        public MasterChannelPanel()
        {
            this.InitializeComponent();
            _supportsChannels = true;
        }

        /// <summary>
        /// Channel nodes are copied into a new List&lt;PanelNode&gt; because List&lt;T&gt; is not
        /// covariant, so the channel list cannot be stored as the base list directly.
        /// </summary>
        public MasterChannelPanel(List<PanelNodeChannel> nodes)
        {
            _supportsChannels = true;
            this.InitializeComponent();
            //
            // Copying the list from its original spot in
            // the Block object.
            //
            _NodeList = new List<PanelNode>();
            foreach (PanelNodeChannel node in nodes)
            {
                _NodeList.Add(node);
            }
        }

        /// <summary>
        /// Plain nodes go to the base constructor and the panel is marked as not supporting
        /// channels; this path does not call InitializeComponent.
        /// </summary>
        public MasterChannelPanel(List<PanelNode> nodes)
            : base(nodes)
        {
            _supportsChannels = false;
        }

        #endregion

        #region public member accessors

        public bool SupportsChannels
        {
            get { return _supportsChannels; }
            protected set { _supportsChannels = value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Each IStateVariableContainer capable form should
        /// provide a default grouping of state variable
        /// output channels.  This is used at initialization
        /// if no valid stored channels are available.
        /// </summary>
        /// <returns>A list of channels</returns>
        public virtual List<Channel> GetDefaultChannels()
        {
            // The base version always throws, so any panel reached through this method must
            // override it.
            throw new System.Exception("GetDefaultChannels is not implemented.");
        }

        #endregion

        #region methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        #endregion

    }
}
