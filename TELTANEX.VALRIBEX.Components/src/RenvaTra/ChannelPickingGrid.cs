/*
 * Lists each channel node of a panel as a row whose numbered columns stand for that node's channel
 * numbers, and lets the user switch those channels on or off. SetupGrid fills the rows and,
 * through SetDefaultChannels, marks each channel of the grid's ChannelType as OFF, or ON when the
 * panel node already holds it. Clicking a Device cell toggles the whole row, and clicking a
 * channel column header toggles that column, both through Toggle. BuildPanelChannelNodeLists then
 * reads the ON cells of one or more grids and writes them back to the panel nodes. ChannelType
 * must be set before SetupGrid, because the cells are filled by that type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Components;

namespace RenvaTra
{
    public partial class ChannelPickingGrid : System.Windows.Forms.UserControl
    {
        private string _panelName;
        private MasterChannelPanelItem _Panel;
        /// <summary>
        /// Only channels of this type are placed into cells, so set it before calling SetupGrid.
        /// </summary>
        private eChannelType _channelType;

        public ChannelPickingGrid()
        {
            InitializeComponent();
        }

        public eChannelType ChannelType
        {
            get { return _channelType; }
            set { _channelType = value; }
        }

        /// <summary>
        /// Rebuilds the grid from scratch on every call, with one row per PanelNodeChannel in the
        /// panel's Nodes, in the order they appear there.
        /// </summary>
        public void SetupGrid(MasterChannelPanelItem panel, string panelName)
        {
            _dataGridViewIO.Rows.Clear();
            _Panel = panel;
            _panelName = panelName;

            // List of all channel nodes in panel
            List<PanelNodeChannel> panelNodes = new List<PanelNodeChannel>();
            foreach (PanelNode node in _Panel.Nodes)
            {
                PanelNodeChannel channelNode = node as PanelNodeChannel;
                if (channelNode != null)
                {
                    panelNodes.Add(channelNode);
                 }
            }

            // get channels belonging to node already on panel
            foreach (PanelNode node in _Panel.Nodes)
            {
                PanelNodeChannel channelNode = node as PanelNodeChannel;
                if (channelNode != null)
                {
                    _dataGridViewIO.Rows.Add(new object[] { channelNode.Address, channelNode.Name});

                    int rowIndex = _dataGridViewIO.Rows.Count - 1;

                    // get actual node for this channel node
                    DataGridViewRow row = _dataGridViewIO.Rows[rowIndex];
                    // The panel node is kept in the row's Tag, where SetDefaultChannels and
                    // BuildPanelChannelNodeLists read it back.
                    row.Tag = channelNode;
                    Node storageNode = NodeCollectionManager.Instance.GetNodeByAddress(channelNode.Address);
                    // If no storage node has this address, the row's channel cells keep their
                    // column defaults and get no Channel in their Tag.
                    if (storageNode != null)
                    {
                        SetDefaultChannels(row, storageNode.NodeManager.ChannelTable.Collection);
                    }
                }
            }
        }

        /// <summary>
        /// Maps each channel to the cell for its Number. It first sets channel cells of the grid's
        /// type to OFF, then turns ON those the panel node already holds.
        /// </summary>
        private void SetDefaultChannels(DataGridViewRow row, System.Collections.ArrayList channelList)
        {
            int findex = 0;
            // find offset to cell channel columns by searching for first
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (row.Cells[i] is DataGridViewChannelCell)
                {
                    // The offset is one less than the first channel cell, so channel Number 1
                    // lands in that cell. With ID at 0 and Device at 1, findex is 1, and Number 3
                    // maps to cell 4, headed "3".
                    findex = i - 1;
                    break;
                }
            }

            // initially populate row with channels belonging to node (off)
            foreach (Channel channel in channelList)
            {
                if (channel.Type == _channelType)
                {
                    DataGridViewChannelCell cell = row.Cells[findex + channel.Number] as DataGridViewChannelCell;
                    cell.CellState = DataGridViewChannelCell.CellStates.OFF;
                    // The cell holds its own new Channel built from name, number and type.
                    // BuildPanelChannelNodeLists collects these objects.
                    cell.Tag = new Channel(channel.Name, channel.Number, channel.Type); 
                }
            }

            // fill in channels for this node that are already on panel (on)
            PanelNodeChannel ch = row.Tag as PanelNodeChannel;
            foreach (Channel c in ch.Channels)
            {
                if (c.Type == _channelType)
                {
                    DataGridViewChannelCell cell = row.Cells[findex + c.Number] as DataGridViewChannelCell;
                    // Only cells that the loop above set to OFF are switched ON. A panel channel
                    // that the storage node does not list leaves its cell unchanged.
                    if (cell.CellState == DataGridViewChannelCell.CellStates.OFF)
                    {
                        cell.CellState = DataGridViewChannelCell.CellStates.ON;

                    }
                }
            }
        }

        private void _dataGridViewIO_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;

            // Only a click on a data row of the Device column counts. The whole row goes to
            // Toggle, which skips the ID and Device cells.
            if (e.ColumnIndex >= 0 && dataGridView.Columns[e.ColumnIndex].HeaderText == "Device" && e.RowIndex != -1)
            {
                List<DataGridViewCell> cells = new List<DataGridViewCell>();
                foreach (DataGridViewCell c in dataGridView.Rows[e.RowIndex].Cells)
                {
                    cells.Add(c);
                }
                Toggle(cells.ToArray());
            }
        }

        private void _dataGridViewIO_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;

            // If column is channel and headerIndex, toggle column
            if (e.ColumnIndex >= 0 && dgv.Columns[e.ColumnIndex] is DataGridViewChannelColumn && e.RowIndex == -1)
            {
                List<DataGridViewCell> cells = new List<DataGridViewCell>();
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    DataGridViewChannelCell cell = row.Cells[e.ColumnIndex] as DataGridViewChannelCell;
                    cells.Add(cell);
                }
                Toggle(cells.ToArray());
            }
        }

        /// <summary>
        /// Counts only ON and OFF cells, then sets every non-DISABLED channel cell to a single
        /// state. It chooses ON when no cell is on, or when some but not all are on and ons is at
        /// least offs. Otherwise it chooses OFF. Examples: 0 on and 3 off gives ON; 2 on and 1 off
        /// gives ON; 1 on and 2 off gives OFF; 3 on and 0 off gives OFF.
        /// </summary>
        private static void Toggle(DataGridViewCell[] cells)
        {
            int ons = 0;
            int offs = 0;
            int valids = 0;

            // count ons and offs
            foreach (DataGridViewCell c in cells)
            {
                DataGridViewChannelCell dcc = c as DataGridViewChannelCell;
                if (dcc != null)
                {
                    if (dcc.CellState == DataGridViewChannelCell.CellStates.ON)
                    {
                        ons++;
                        valids++;
                    }
                    else if (dcc.CellState == DataGridViewChannelCell.CellStates.OFF)
                    {
                        offs++;
                        valids++;
                    }
                }

            }

            // if there were no ons and no offs, leave
            if (ons == 0 && offs == 0)
            {
                return;
            }


            // A set with no ON or OFF cell returned above. The default of OFF is therefore the
            // result only when the ON test below fails.
            DataGridViewChannelCell.CellStates onoff = DataGridViewChannelCell.CellStates.OFF;

            // if partial ons or all offs, switch to on
            if ((ons < valids && ons >= offs) || ons == 0)
            {
                onoff = DataGridViewChannelCell.CellStates.ON;
            }

            // switch all non-disabled cells to match on/off state
            foreach (DataGridViewCell c in cells)
            {
                DataGridViewChannelCell dcc = c as DataGridViewChannelCell;
                if (dcc != null && dcc.CellState != DataGridViewChannelCell.CellStates.DISABLED)
                {
                    dcc.CellState = onoff;
                }
            }
        }

        /// <summary>
        /// Gathers the ON channels of every row in every grid and merges them per panel node. A
        /// node shown in several grids, such as one grid per channel type, ends with the channels
        /// from all of them.
        /// </summary>
        public static void BuildPanelChannelNodeLists(ChannelPickingGrid[] grids)
        {
            Dictionary<PanelNodeChannel, List<Channel>> panelNodes = new Dictionary<PanelNodeChannel, List<Channel>>();

            foreach (ChannelPickingGrid grid in grids)
            {

                foreach (DataGridViewRow row in grid._dataGridViewIO.Rows)
                {
                    PanelNodeChannel panelNode = row.Tag as PanelNodeChannel;

                    List<Channel> newChans = new List<Channel>();

                    // get cells that are switched on
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        DataGridViewChannelCell dcc = cell as DataGridViewChannelCell;
                        if (dcc != null && dcc.CellState == DataGridViewChannelCell.CellStates.ON)
                        {
                            // The Tag is the Channel copy that SetDefaultChannels stored in the
                            // cell.
                            newChans.Add(dcc.Tag as Channel);
                        }
                    }

                    // add to dictionary if not exists, using panelNode (composite) and new channel list
                    if (!panelNodes.ContainsKey(panelNode))
                    {
                        panelNodes.Add(panelNode, newChans);
                    }
                    else
                    {
                        // otherwise, append channels
                        panelNodes[panelNode].AddRange(newChans);
                    }
                }
            }

            // go through dictionary and update panel nodes with lists
            foreach (KeyValuePair<PanelNodeChannel, List<Channel>> pair in panelNodes)
            {
                PanelNodeChannel node = pair.Key;
                List<Channel> channels = pair.Value;

                // Replaces the node's previous list outright. Only channels that were ON in some
                // grid remain, and a node that appears in no grid row is left untouched.
                node.Channels = channels;
            }

        }
    }
}
