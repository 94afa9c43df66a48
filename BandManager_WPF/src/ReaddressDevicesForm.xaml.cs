/*
 * A dialog that shows up to eight devices as buttons in a virtual rack, lets the user drag them
 * into a new order and rename them, and turns the new order into address changes. The constructor
 * sorts the nodes by address and keeps a copy as the reference order. The _buttons, _labels and
 * _nodes arrays stay index-aligned while the drag handlers swap their entries. On Finish, each
 * slot's original address goes to whichever node now sits in that slot. While the rename grid is
 * visible, the click, drag, finish and cancel handlers return at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using System.Drawing;

namespace BandManager_WPF
{
    /// <summary>
    /// Interaction logic for ReaddressDevicesForm.xaml
    /// </summary>
    public partial class ReaddressDevicesForm : Window
    {
        /// <summary>
        /// nodesList must hold at most this many nodes, because the constructor fills one slot per
        /// node.
        /// </summary>
        private const int MaxNumDevicesAllowed = 8;

        private Button[] _buttons = new Button[MaxNumDevicesAllowed];
        private Label[] _labels = new Label[MaxNumDevicesAllowed];
        /// <summary>
        /// The label background captured at construction, put back on the released label when a
        /// drag ends.
        /// </summary>
        private System.Windows.Media.SolidColorBrush _original;
        /// <summary>
        /// The nodes in their current rack order. Drags reorder this array, while originalNodeList
        /// keeps the sorted order and so the address each slot owns.
        /// </summary>
        private Node[] _nodes = new Node[MaxNumDevicesAllowed];
        /// <summary>
        /// Its Count is the number of occupied slots, which bounds most of the loops below.
        /// </summary>
        private List<Node> originalNodeList = null;
        private bool _devicesRenamed = false;
        public bool DevicesRenamed { get { return _devicesRenamed; } }
        private int _initialIndexOfMovingDevice;
        /// <summary>
        /// The slot the dragged device occupies now; it follows the pointer across slots.
        /// </summary>
        private int _movingIndex;
        /// <summary>
        /// The node grabbed at drag start, used at drag end to decide which label stays visible.
        /// </summary>
        private Node _movingNode = null;
        private Node _nodeBeingRenamed = null;
        /// <summary>
        /// One pending change from a node's current address to the address of the slot it was moved
        /// to.
        /// </summary>
        private struct ReaddressSet
        {
            public ushort oldAddress;
            public ushort newAddress;
        }

        public ReaddressDevicesForm(Window owner, List<Node> nodesList)
        {
            InitializeComponent();

            this.Owner = owner;

            // This sorts the caller's list in place, so slot 0 gets the lowest address; for
            // example, addresses 5, 2, 9 fill slots 0 to 2 as 2, 5, 9.
            nodesList.Sort(delegate(Node n1, Node n2) { return n1.Address.CompareTo(n2.Address); });
            originalNodeList = new List<Node>(nodesList.Count);
            // The copy has the same Node references in sorted order and is never reordered, so
            // slot i keeps its original address.
            originalNodeList.AddRange(nodesList);

            _buttons[0] = AmpButton1;
            _buttons[1] = AmpButton2;
            _buttons[2] = AmpButton3;
            _buttons[3] = AmpButton4;
            _buttons[4] = AmpButton5;
            _buttons[5] = AmpButton6;
            _buttons[6] = AmpButton7;
            _buttons[7] = AmpButton8;

            _labels[0] = _Device1Title;
            _labels[1] = _Device2Title;
            _labels[2] = _Device3Title;
            _labels[3] = _Device4Title;
            _labels[4] = _Device5Title;
            _labels[5] = _Device6Title;
            _labels[6] = _Device7Title;
            _labels[7] = _Device8Title;

            // The cast throws InvalidCastException if the XAML gives this label any brush type
            // other than SolidColorBrush.
            _original = (System.Windows.Media.SolidColorBrush)_labels[0].Background;
            // Every slot is cleared and hidden first, so slots past the node count stay empty and
            // invisible.
            for (int i = 0; i < MaxNumDevicesAllowed; ++i)
            {
                _nodes[i] = null;
                _buttons[i].Visibility = System.Windows.Visibility.Hidden;
            }

            for (int i = 0; i < nodesList.Count; ++i)
            {
                _nodes[i] = nodesList[i];
                _buttons[i].Visibility = System.Windows.Visibility.Visible;
                SetButtonImageForAmpType(_buttons[i], _nodes[i]);
                _labels[i].Content = _nodes[i].Name;
                // Names stay hidden until a device is selected or dragged.
                _labels[i].Visibility = System.Windows.Visibility.Hidden;
            }
            instructionLabel.Content =
            "When you select a device in the virtual" + Environment.NewLine +
            "rack on the left, the LCD on the real device" + Environment.NewLine +
            "will automatically flash to indicate which is" + Environment.NewLine +
            "which." + Environment.NewLine +
            Environment.NewLine +
            "Using this you should match the order of" + Environment.NewLine +
            "the devices in the virtual rack with the" + Environment.NewLine +
            "order of the devices in your physical rack." + Environment.NewLine +
            Environment.NewLine +
            "It’s best to 'locate' the top physical" + Environment.NewLine +
            "device first and move it to the top of" + Environment.NewLine +
            "the virtual rack, then do the same for" + Environment.NewLine +
            "a second device and so on." + Environment.NewLine +
            Environment.NewLine +
            "You can also double-click devices in" + Environment.NewLine +
            "the virtual rack to rename them. When" + Environment.NewLine +
            "you’re done, click Finish, otherwise" + Environment.NewLine +
            "click Cancel...";

        }
        #region private helpers
        private void SetButtonImageForAmpType(Button button, Node node)
        {
            // Unknown class names fall back to the XTi 2.0 style.
            switch (node.ClassName)
            {
            case "Crown XTi 2.0":
                button.Style = this.Resources["AmpButtonXTi2"] as Style;
                break;

            case "Crown XTi":
                button.Style = this.Resources["AmpButtonXTi"] as Style;
                break;

            default:
                button.Style = this.Resources["AmpButtonXTi2"] as Style;
                break;
            }
        }
        #endregion
        public void AmpButtonClicked(object sender, RoutedEventArgs e)
        {
            if (_renameGrid.Visibility == System.Windows.Visibility.Visible) return;
            // Locating stops on every device before it starts on the chosen one, so only one
            // physical device flashes at a time.
            for (int i = 0; i < originalNodeList.Count; ++i)
            {
                _labels[i].Visibility = System.Windows.Visibility.Hidden;
                _nodes[i].Locate(false);
            }

            int index;
            for (index = 0; index < originalNodeList.Count; ++index)
                if (sender == _buttons[index]) break;
            _labels[index].Visibility = System.Windows.Visibility.Visible;
            _nodes[index].Locate(true);
        }

        /// <summary>
        /// The "sender" will either be a label or a button, so we have to search
        /// both arrays.
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private int GetIndexOfSender(object sender)
        {
            // Only occupied slots are searched; -1 means the sender matched none of them.
            for (int i = 0; i < originalNodeList.Count; ++i)
                if (sender == _labels[i] || sender == _buttons[i]) return i;
            return -1;
        }
        /// <summary>
        /// Grabbing a device refreshes every label from the current node order, shows them all, and
        /// tints the grabbed slot's label semi-transparent blue (alpha 125) so it can be tracked.
        /// </summary>
        private void BeginRackMovement(object sender, MouseButtonEventArgs e)
        {
            if (_renameGrid.Visibility == System.Windows.Visibility.Visible) return;
            int movingIndex = GetIndexOfSender(sender);

            _movingNode = _nodes[movingIndex];
            _initialIndexOfMovingDevice = movingIndex;
            for (int i = 0; i < originalNodeList.Count; ++i)
            {
                _labels[i].Content = _nodes[i].Name;
                _labels[i].Visibility = System.Windows.Visibility.Visible;
            }
            _movingIndex = _initialIndexOfMovingDevice;
            _labels[_movingIndex].Background = new SolidColorBrush(
                System.Windows.Media.Color.FromArgb(125, 55, 75, 160));
        }
        /// <summary>
        /// This runs on mouse move and does nothing unless the left button is held. Each time the
        /// pointer reaches a new slot, that slot swaps label text, background, node and button
        /// style with the moving slot. Dragging from slot 0 over slots 1 and 2 swaps 0 with 1, then
        /// 1 with 2, so the device ends in slot 2 and the others shift up one.
        /// </summary>
        private void RackMovementUpdate(object sender, MouseEventArgs e)
        {
            if (_renameGrid.Visibility == System.Windows.Visibility.Visible) return;
            if (e.LeftButton == MouseButtonState.Released) return;
            int updatedIndex = GetIndexOfSender(sender);
            if (updatedIndex != _movingIndex)
            {
                // Change the Labels
                object temp = (sender as Label).Content;
                (sender as Label).Content = _labels[_movingIndex].Content;
                _labels[_movingIndex].Content = temp;
                
                System.Windows.Media.Brush tempBrush = (sender as Label).Background;
                (sender as Label).Background = _labels[_movingIndex].Background;
                _labels[_movingIndex].Background = tempBrush;

                // Change the nodes
                Node tempNode = _nodes[_movingIndex];
                _nodes[_movingIndex] = _nodes[updatedIndex];
                _nodes[updatedIndex] = tempNode;

                // Change the button images
                Style tempStyle = _buttons[_movingIndex].Style;
                _buttons[_movingIndex].Style = _buttons[updatedIndex].Style;
                _buttons[updatedIndex].Style = tempStyle;
            }
            // This is updated even when no swap happened, so the next move compares against the
            // slot under the pointer.
            _movingIndex = updatedIndex;
        }
        private void RackMovementEnd(object sender, MouseButtonEventArgs e)
        {
            if (_renameGrid.Visibility == System.Windows.Visibility.Visible) return;
            int index = GetIndexOfSender(sender);

            // Only the label under the pointer gets its original background back.
            _labels[index].Background = _original;
            for (int i = 0; i < originalNodeList.Count; ++i )
            {
                if (_nodes[i] != null) _buttons[i].Visibility = System.Windows.Visibility.Visible;
                // Only the dragged device's label stays visible, which shows where it landed.
                if (_nodes[i] != _movingNode)
                {
                    _labels[i].Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    _labels[i].Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Each slot whose node address differs from the address originally in that slot gets a
        /// change to the slot's address. With sorted addresses 2, 5, 9 and 9 dragged to the top,
        /// the order becomes 9, 2, 5 and the changes are 9→2, 2→5 and 5→9.
        /// </summary>
        private void Finished_Clicked(object sender, RoutedEventArgs e)
        {
            if (_renameGrid.Visibility == System.Windows.Visibility.Visible) return;
            // Stop locating & create a list of the addresses we're going to reassign
            List<ReaddressSet> readdressSets = new List<ReaddressSet>();

            for (int i = 0; i < originalNodeList.Count; ++i)
            {
                _nodes[i].Locate(false);
                if (_nodes[i].Address != originalNodeList[i].Address)
                {
                    ReaddressSet tmp = new ReaddressSet();
                    tmp.oldAddress = _nodes[i].Address;
                    tmp.newAddress = originalNodeList[i].Address;
                    readdressSets.Add(tmp);
                }
            }

            // Move the devices => an empty "readdressSets" is okay
            foreach (ReaddressSet set in readdressSets)
            {
                // Changes are sent one at a time in slot order.
                NodeCollectionManager.Instance.DiscoveryManager.ReaddressDevice(set.oldAddress, set.newAddress);
            }
            // The result is true only if an address changed; renames are reported through
            // DevicesRenamed instead.
            DialogResult = readdressSets.Count > 0;
            Close();
        }

        /// <summary>
        /// All eight slots are checked with a null test. No addresses are sent, but names changed
        /// through the rename box stay changed.
        /// </summary>
        private void Cancel_Clicked(object sender, RoutedEventArgs e)
        {
            if (_renameGrid.Visibility == System.Windows.Visibility.Visible) return;
            for (int i = 0; i < MaxNumDevicesAllowed; ++i)
            {
                if (_nodes[i] != null)
                {
                    _nodes[i].Locate(false);
                }
            }
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// A double-click opens the rename grid filled with the current name. The grid then blocks
        /// the other handlers until Return closes it.
        /// </summary>
        private void RenameDevice(object sender, MouseButtonEventArgs e)
        {
            if (_renameGrid.Visibility == System.Windows.Visibility.Visible) return;
            int index = GetIndexOfSender(sender);

            _nodeBeingRenamed = _nodes[index];
            _nameBox.Text = _nodeBeingRenamed.Name;
            _renameGrid.Visibility = System.Windows.Visibility.Visible;
            _nameBox.Focus();
        }

        private void DeviceRenamed(object sender, KeyEventArgs e)
        {
            // Only Return commits; the grid closes even if the name is unchanged.
            if (e.Key == Key.Return)
            {
                if (_nameBox.Text != _nodeBeingRenamed.Name)
                {
                   // The new name is sent only when the text differs from the current name.
                   NodeCollectionManager.Instance.ChangeNodeName(_nodeBeingRenamed.Address, _nameBox.Text);
                   // This flag is never reset, so one real rename during the dialog is enough.
                   _devicesRenamed = true;
                }
                _renameGrid.Visibility = System.Windows.Visibility.Hidden;
                for (int i = 0; i < originalNodeList.Count; ++i)
                {
                    // The node is found by reference because a drag may have moved it from the
                    // slot where the rename started.
                    if (_nodes[i] == _nodeBeingRenamed)
                    {
                        _labels[i].Content = _nodes[i].Name;
                    }
                }
                _nodeBeingRenamed = null;
                BandManager.ClearDeviceFormTitleBar();
            }
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Enable dragging the window (unless the mouse position is over the rack)
            System.Windows.Point pos = e.GetPosition(this);
            // This rectangle is the rack area in window coordinates. System.Drawing's Contains
            // covers x from 66 to 257 and y from 46 to 340, so a press at (100, 100) goes to the
            // rack handlers. A press at (20, 20) drags the window.
            System.Drawing.Point topLeft = new System.Drawing.Point(66, 46);
            System.Drawing.Size onTheRack = new System.Drawing.Size(192, 295);
            System.Drawing.Rectangle rackRect = new System.Drawing.Rectangle(topLeft, onTheRack);
            if (!rackRect.Contains((int)pos.X, (int)pos.Y)) this.DragMove();
        }
    }
}
