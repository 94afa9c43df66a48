using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// A list of devices (address, name, kind) to pick from: one device, or with
    /// AllowMultipleSelected several, ticked in check boxes.
    /// </summary>
    public class DeviceListSelector : UserControl
    {
        private ListView _list;
        private bool _allowMultipleSelected;

        public DeviceListSelector()
        {
            _list = new ListView();
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.HideSelection = false;
            _list.MultiSelect = false;
            _list.Columns.Add("Address", 70);
            _list.Columns.Add("Name", 180);
            _list.Columns.Add("Device", 160);
            Controls.Add(_list);
        }

        /// <summary>
        /// True to tick any number of devices; false to pick one.
        /// </summary>
        public bool AllowMultipleSelected
        {
            get { return _allowMultipleSelected; }
            set
            {
                _allowMultipleSelected = value;
                _list.CheckBoxes = value;
            }
        }

        /// <summary>
        /// The devices offered, in the given order; nothing is picked.
        /// </summary>
        public void SetAllNodes(List<Node> nodes)
        {
            _list.BeginUpdate();
            _list.Items.Clear();
            foreach (Node node in nodes)
            {
                ListViewItem item = new ListViewItem(new string[] { node.Address.ToString(), node.Name, node.ClassName });
                item.Tag = node;
                _list.Items.Add(item);
            }
            _list.EndUpdate();
        }

        /// <summary>
        /// Picks these of the offered devices (only the first when one device is picked).
        /// </summary>
        public void SetSelectedNodes(List<Node> nodes)
        {
            foreach (ListViewItem item in _list.Items)
            {
                bool selected = nodes.Contains((Node)item.Tag);
                if (_allowMultipleSelected)
                {
                    item.Checked = selected;
                }
                else
                {
                    item.Selected = selected && _list.SelectedItems.Count == 0;
                }
            }
        }

        public List<Node> GetSelectedNodes()
        {
            List<Node> nodes = new List<Node>();
            foreach (ListViewItem item in _list.Items)
            {
                if (_allowMultipleSelected ? item.Checked : item.Selected)
                {
                    nodes.Add((Node)item.Tag);
                }
            }
            return nodes;
        }

        public void ClearNodes()
        {
            _list.Items.Clear();
        }
    }
}
