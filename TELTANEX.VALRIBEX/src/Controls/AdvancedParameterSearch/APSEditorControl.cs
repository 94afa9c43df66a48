/*
 * Extends APSControl for editors: it exposes the current device, object and parameter selections
 * and marks assigned parameters in the parameter list. It also turns selection changes in the
 * object and parameter lists into its own ObjectSelectionChanged and ParameterSelectionChanged
 * events. For each of those lists, single-index and virtual-range selection events lead to the
 * same raiser, so subscribers hear of both kinds of change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Controls.Interfaces;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    public class APSEditorControl : APSControl, IAPSEditorInterface
    {
        protected List<StateVariableItem> _assignedSVI;
        private bool _isDisposed;

        /// <summary>
        /// The selection handlers are attached here rather than in Initialize, so relaying
        /// selection changes does not depend on the search engine existing.
        /// </summary>
        public APSEditorControl()
        {
            InitializeComponent();
            _stateVariableListView.SelectedIndexChanged += _stateVariableListView_SelectedIndexChanged;
            _stateVariableListView.VirtualItemsSelectionRangeChanged +=
                _stateVariableListView_VirtualItemsSelectionRangeChanged;

            _objectAddressListView.VirtualItemsSelectionRangeChanged +=
                _objectAddressListView_VirtualItemsSelectionRangeChanged;
            _objectAddressListView.SelectedIndexChanged += _objectAddressListView_SelectedIndexChanged;
        }

        /// <summary>
        /// Has its own guard in addition to the base one; once disposed, later calls skip
        /// base.Dispose entirely.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (_isDisposed)
            {
                return;
            }

            base.Dispose(isDisposing);
            _isDisposed = true;
        }

        public NodeDataObject SelectedNodes
        {
            get { return _deviceListView.GetSelectedNodes(); }
        }

        public ObjectDataObject SelectedObjects
        {
            get { return _objectAddressListView.GetSelectedObjects(); }
        }

        public event EventHandler ObjectSelectionChanged;

        public event EventHandler ParameterSelectionChanged;

        public List<StateVariable> SelectedParameters
        {
            get { return _stateVariableListView.GetSelectedSVs(); }
        }

        public SVDataObject CurrentlyAssigned
        {
            get { return null; }
            set { }
        }


        /// <summary>
        /// Acts only when the sender implements IAssignedSVClient and ignores any other sender. The
        /// client's items are copied into a new list and handed to the parameter list. The list's
        /// selection is then cleared and the list repainted.
        /// </summary>
        public void AssignmentChanged(object sender, EventArgs e)
        {
            var assignedSVClient = sender as IAssignedSVClient;
            if (assignedSVClient != null)
            {
                _assignedSVI = new List<StateVariableItem>(assignedSVClient.StateVariableItems);
                _stateVariableListView.AssignedItems = _assignedSVI;
                _stateVariableListView.SelectedIndices.Clear();
                _stateVariableListView.Invalidate();

            }
        }

        /// <summary>
        /// Raises nothing when there are no subscribers; otherwise passes the list view and its
        /// event args through unchanged.
        /// </summary>
        private void _objectAddressListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ObjectSelectionChanged != null)
            {
                ObjectSelectionChanged(sender, e);
            }

        }

        private void _objectAddressListView_VirtualItemsSelectionRangeChanged(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e)
        {
            _objectAddressListView_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Range changes are routed through the single-index handler, so ParameterSelectionChanged
        /// has exactly one raiser.
        /// </summary>
        private void _stateVariableListView_VirtualItemsSelectionRangeChanged(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e)
        {
            _stateVariableListView_SelectedIndexChanged(sender, e);
        }

        private void _stateVariableListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ParameterSelectionChanged != null)
            {
                ParameterSelectionChanged(sender, e);
            }
        }


        #region Component Designer generated code
        private IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
