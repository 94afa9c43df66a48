/*
 * Shows each discovered online node as a row in a list view, with address, class name and path,
 * and keeps the rows in step with the discovery manager's events. Each event handler re-posts
 * itself with BeginInvoke when it is called off the UI thread. Initialize must run after
 * construction: it preloads device icons, subscribes to discovery, access and session events, and
 * replays nodes already online; Dispose removes those subscriptions. Selection changes feed
 * CheckReaddressability, which enables or disables the two readdress commands, and those commands
 * pass the selected addresses to a new DeviceAddresser. Rows are matched back to nodes by parsing
 * the address text in column 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Components
{
	public class HiQnetExplorer : UserControl
	{
		/// <summary>
		/// Indexes into imageList that match the first three keys set in InitializeComponent;
		/// StopProgressBar uses entry 3 of the same list.
		/// </summary>
		private const int unlockedDeviceIcon = 0;
		private const int lockedDeviceIcon = 1;
		private const int systemArchitectIcon = 2;

		// Private Class Variables
		private static bool _allowDrag = true;
		/// <summary>
		/// Static, so it is shared by every explorer instance: while one version-mismatch box is
		/// open, later mismatches are only logged.
		/// </summary>
		private static bool _showingVersionWarning = false;

        /// <summary>
        /// Taken from NodeCollectionManager in Initialize and null until then, so the handlers and
        /// readdress code that use it expect Initialize to have run.
        /// </summary>
        private DiscoveryManager _DiscoManager;
		/// <summary>
		/// The designer's progress image, captured in the constructor before StopProgressBar
		/// replaces it, so StartProgressBar can put it back.
		/// </summary>
		private Image _defaultProgressImage;
		/// <summary>
		/// The addresser for the current readdress. It is replaced on each launch and is disposed
		/// and cleared when it raises ReaddressFinished.
		/// </summary>
		private DeviceAddresser _deviceAddresser;
		/// <summary>
		/// The context-menu items mirror the toolbar buttons; EnableReaddressItems sets both pairs
		/// together.
		/// </summary>
		private ToolStripMenuItem _readdressHiQnetMenuItem;
		private ToolStripMenuItem _readdressIPMenuItem;

		#region Designer Variables
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader colAddress;
		private System.Windows.Forms.ColumnHeader colType;
		private System.Windows.Forms.ColumnHeader colDescription;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton readdressHiQnetButton;
		private System.Windows.Forms.ToolStripLabel progressLabel;
		private System.Windows.Forms.ToolStripButton readdressIPButton;
		private System.Windows.Forms.ToolStripLabel _deviceCountLabel;
		private System.Windows.Forms.SplitContainer splitContainer;
		#endregion Designer Variables

		#region AddressChangeItem
		/// <summary>
		/// Pairs a node's old address with either a new node address or a new IP address.
		/// </summary>
		public class AddressChangeItem
		{
			private ushort _oldAddress;
			private ushort _newAddress;

			/// <summary>
			/// IPAddress.None marks that no IP change is set; the node-address constructor leaves
			/// it unchanged.
			/// </summary>
			private IPAddress _newIPAddress = IPAddress.None;

			public AddressChangeItem(ushort oldAddress, ushort newAddress)
			{
				OldAddress = oldAddress;
				NewAddress = newAddress;
			}

			/// <summary>
			/// For an IP change the new node address is set to 0, so IsMatch also returns true for
			/// address 0.
			/// </summary>
			public AddressChangeItem(ushort oldAddress, IPAddress newIPAddress)
			{
				OldAddress = oldAddress;
				_newIPAddress = newIPAddress;
				NewAddress = 0;
			}

			public ushort OldAddress
			{
				get
				{
					return _oldAddress;
				}
				set
				{
					_oldAddress = value;
				}
			}

			public ushort NewAddress
			{
				get
				{
					return _newAddress;
				}
				set
				{
					_newAddress = value;
				}
			}

			public IPAddress NewIPAddress
			{
				get
				{
					return _newIPAddress;
				}
				set
				{
					_newIPAddress = value;
				}
			}

			/// <summary>
			/// Compares only against the new values. Example: an item built as (5, 10) gives
			/// IsMatch(10, null) true and IsMatch(5, null) false, because the old address is never
			/// compared.
			/// </summary>
			public bool IsMatch(ushort address, IPAddress ipAddress)
			{
				if ((ipAddress != null) && ipAddress.Equals(_newIPAddress))
				{
					return true;
				}

				if (address == _newAddress)
				{
					return true;
				}

				return false;
			}

			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("Old nodeid: ");
				sb.Append(OldAddress.ToString());
				sb.Append(" New nodeid: ");
				sb.Append(NewAddress.ToString());
				sb.Append(" New IPaddr: ");
				sb.Append(NewIPAddress.ToString());
				return sb.ToString();
			}
		}
		#endregion AddressChangeItem

		#region Constructor
		/// <summary>
		/// Builds the right-click menu on the same two handlers as the toolbar buttons.
		/// CheckReaddressability runs with nothing selected, so both commands start disabled. The
		/// designer progress image is saved before StopProgressBar swaps it out.
		/// </summary>
		public HiQnetExplorer()
		{
			InitializeComponent();

			ContextMenuStrip contextMenu = new ContextMenuStrip();

			_readdressHiQnetMenuItem = new ToolStripMenuItem("Readdress HiQnet Addresses...",
				null, new EventHandler(ClickReaddressHiQnet));

			_readdressIPMenuItem = new ToolStripMenuItem("Readdress IP Addresses...",
				null, new EventHandler(ClickReaddressIP));

			contextMenu.Items.Add(_readdressHiQnetMenuItem);
			contextMenu.Items.Add(_readdressIPMenuItem);

			listView.ContextMenuStrip = contextMenu;

			CheckReaddressability();

			_defaultProgressImage = progressLabel.Image;
			StopProgressBar();
		}

		private void EnableReaddressItems(bool allowHiQnetReaddress, bool allowIPReaddress)
		{
			readdressHiQnetButton.Enabled = allowHiQnetReaddress;
			readdressIPButton.Enabled = allowIPReaddress;
			_readdressHiQnetMenuItem.Enabled = allowHiQnetReaddress;
			_readdressIPMenuItem.Enabled = allowIPReaddress;
		}

		/// <summary>
		/// Loads a custom icon into imageList for each known product class, then hooks the
		/// discovery, node-access and session events. ColumnClick is hooked here rather than in the
		/// designer code.
		/// </summary>
		public void Initialize(ProductInfoCollection productInfo)
		{
			foreach (ProductInfo product in productInfo.Collection)
			{
				GetDeviceImage(product.NodeClassName, imageList);
			}

			_DiscoManager = NodeCollectionManager.Instance.DiscoveryManager;
			_DiscoManager.AddressChanged += new NodeAddressChangedHandler( _DiscoManager_AddressChanged );
			_DiscoManager.AdminPasswordChanged += new AdminPassordChangedHandler( _DiscoManager_AdminPasswordChanged );
			_DiscoManager.NameChanged += new NameChangedHandler( _DiscoManager_NameChanged );
			_DiscoManager.VenueDataChanged +=new VenueDataChangedHandler(_DiscoManager_VenueDataChanged);
			_DiscoManager.NodeOffline += new NodeOnlineOfflineHandler( _DiscoManager_NodeOffline );
			_DiscoManager.NodeOnline += new NodeOnlineOfflineHandler( _DiscoManager_NodeOnline );
			NodeCollectionManager.Instance.NodeAccessChanged += new NodeEventDelegate(NCM_NodeAccessChanged);
			AccessControlManager.ACSessionChanged += new SessionChangedEvent(UpdateOnlineNodes);
			this.listView.ColumnClick+=new ColumnClickEventHandler(HiQnetExplorer_ColumnClick);

			// this happens when HiQnetExplorer is created AFTER session discovery is complete
			foreach (OnlineNode node in _DiscoManager.OnlineNodeList)
			{
				// Replays nodes that came online before this control subscribed.
				// _DiscoManager_NodeOnline skips any address or serial number that is already
				// listed, so a node reported by both paths shows up once.
				_DiscoManager_NodeOnline(node);
			}

			// The default sort is the numeric comparer on column 0, the same one ColumnClick picks
			// for that column.
			this.listView.ListViewItemSorter = new NumericListViewItemComparer();
		}

		/// <summary>
		/// Refreshes the icon and command state for one node when its access changes; a node that
		/// is not online is ignored.
		/// </summary>
		private void NCM_NodeAccessChanged(Node n)
		{
			OnlineNode node = _DiscoManager.GetOnlineNode(n.Address);
			if (node != null)
			{
				UpdateOnlineNode(node);
			}
		}

		/// <summary>
		/// Removes every subscription Initialize added, including the one on the static
		/// ACSessionChanged, which would otherwise keep this control referenced. When Initialize
		/// never ran, _DiscoManager is null and its removals are skipped; removing a delegate that
		/// was never added to an event has no effect.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			if (_DiscoManager != null)
			{
				_DiscoManager.AddressChanged -= _DiscoManager_AddressChanged;
				_DiscoManager.AdminPasswordChanged -= _DiscoManager_AdminPasswordChanged;
				_DiscoManager.NameChanged -= _DiscoManager_NameChanged;
				_DiscoManager.VenueDataChanged -= _DiscoManager_VenueDataChanged;
				_DiscoManager.NodeOffline -= _DiscoManager_NodeOffline;
				_DiscoManager.NodeOnline -= _DiscoManager_NodeOnline;
			}
			if (NodeCollectionManager.Instance != null)
			{
				// if disposing is occuring *after* we tear down the NodeCollectionManager
				//    (which is easy to do even by accident) then the Unsubscribe will create
				//    havoc.  Check for NULL covers that damage.
				NodeCollectionManager.Instance.NodeAccessChanged -= NCM_NodeAccessChanged;
			}
			AccessControlManager.ACSessionChanged -= UpdateOnlineNodes;

			base.Dispose(disposing);
		}
		#endregion Constructor


		#region Public Properties
		/// <summary>
		/// Static switch shared by all instances; listView_ItemDrag starts no drag while it is
		/// false.
		/// </summary>
		public static bool AllowDrag
		{
			get
			{
				return _allowDrag;
			}

			set
			{
				_allowDrag = value;
			}
		}

		/// <summary>
		/// Number of rows, or 0 when listView is null; UpdateDeviceCount shows it.
		/// </summary>
		public int Count 
		{
			get 
			{
				if (listView != null)
				{
					return listView.Items.Count;
				}
				else
					return 0;
			}
		}

		#endregion Public Properties

		/// <summary>
		/// Column 0 gets a NumericListViewItemComparer and every other column a
		/// ListViewItemComparer for the clicked index. Sort is called directly so the new comparer
		/// takes effect at once.
		/// </summary>
		void  HiQnetExplorer_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (e.Column == 0)
			{
                listView.ListViewItemSorter = new NumericListViewItemComparer();
			}
			else
			{
				listView.ListViewItemSorter = new ListViewItemComparer(e.Column);
			}
			listView.Sort();
		}

		#region ListViewEvent Handlers
		/// <summary>
		/// A drag starts only when AllowDrag is true, the user is allowed VenueMgtAdd, and
		/// something is selected. The payload holds the selected rows whose node is online and
		/// configurable and is not already in the venue view under the same class and name.
		/// DoDragDrop runs even if every row was filtered out.
		/// </summary>
		private void listView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			if (AllowDrag 
                 && CheckPoint.IsAllowedGuiFunction(GuiFunctionIndexes.VenueMgtAdd)
                 && listView.SelectedItems.Count > 0)
			{
				VenueNodeDataObject data = new VenueNodeDataObject();

				foreach (ListViewItem item in listView.SelectedItems)
				{
					UInt16 nodeAddress = Convert.ToUInt16(item.SubItems[0].Text);
					OnlineNode node = _DiscoManager.GetOnlineNode(nodeAddress);
					String className = item.SubItems[1].Text;
					// name is null only when node is null, and the && chain rejects that case
					// before IsNodeInVenueView is reached.
					String name = (node != null) ? node.Name : null;

					if ((node != null) && IsConfigurable(className)
						 && (!IsNodeInVenueView(nodeAddress, className, name)))
					{
						OnlineDeviceData onlineDevice = new OnlineDeviceData(
							nodeAddress, className, name, node.VenueData );
						data.AddDevice( onlineDevice );
					}
				}
				DoDragDrop(data, (DragDropEffects.Copy | DragDropEffects.Link));
			}
		}

		/// <summary>
		/// A right click opens the shared context menu explicitly at the click location.
		/// </summary>
		private void listView_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{				
				listView.ContextMenuStrip.Show(this, e.Location);
			}
		}

		/// <summary>
		/// Runs once for each item whose selection flips, so a range selection re-checks the
		/// commands once per row.
		/// </summary>
		private void listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			CheckReaddressability();
		}
		#endregion ListViewEvent Handlers

		/// <summary>
		/// Signature used to queue _selectME through BeginInvoke.
		/// </summary>
		delegate void SelectMEDelegate(ListViewItem lvi);

		/// <summary>
		/// When exactly one row is selected and its node belongs to a Multizone container, this
		/// queues selection of every other unselected online row that has the same ContainerGuid.
		/// Queuing with BeginInvoke makes the selections happen after this handler returns; once
		/// the first extra row is selected the count is above one and later calls do nothing. Any
		/// exception is logged as a warning and swallowed.
		/// </summary>
		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
            // try not to affect any other part of the app
			try
			{
				// NOTES: This function will auto-select all of the multizone from a selection in the HiQNet Explorer
				// This only works on the first multizone selected.  

                // if 1 device
				if (listView.SelectedItems.Count == 1)
				{
                    // get the device
                    UInt16 nodeAddresserSelected = Convert.ToUInt16(listView.SelectedItems[0].SubItems[0].Text);
					// The row's address text is parsed back to find the node; a node that has gone
					// offline gives null and the selection is left as it is.
					OnlineNode onlineNode = this._DiscoManager.GetOnlineNode( nodeAddresserSelected );
                    // if there again
                    if ((onlineNode != null)
                       // and it's not a MZ, we're done
					   && (onlineNode.VenueData.ContainerType == DeviceContainerType.Multizone))
					{
                        // examine the rest of the HiQnetExplorer selections
                        foreach (ListViewItem itemCandidate in this.listView.Items)
                        {
                            // skip the ones already handled
                            if (itemCandidate.Selected == false)
                            {
                                // get the device
                                UInt16 nodeAddressCandidate = Convert.ToUInt16(itemCandidate.SubItems[0].Text);
                                // if the candidate is not the one already selected
                                if (nodeAddressCandidate != nodeAddresserSelected)
                                {
                                    OnlineNode nodeCandidate = this._DiscoManager.GetOnlineNode(nodeAddressCandidate);
                                    // conditionals met?
                                    if ((nodeCandidate != null) 
                                        && (nodeCandidate.VenueData.ContainerType == DeviceContainerType.Multizone))
                                    {
                                        // get the containerGUID the candidate belongs to
                                        Guid containerGuidCandidate = nodeCandidate.VenueData.ContainerGuid;

                                        // if they belong to the same GUID you've got a multizone
                                        if (containerGuidCandidate.Equals(onlineNode.VenueData.ContainerGuid))
                                        {
                                            // BeseInvoke because executing in composite form is not allowed
                                            listView.BeginInvoke(new SelectMEDelegate(_selectME), itemCandidate);
                                        }
                                    }
                                }
                            }
                        }  // end foreach
                    }  // end if disco and MZ
                }  // end if 1 selection
            }
			catch (Exception nex) 
            {
                TeltaNexEventLog.TeltaNexLog.Log(0, logType.Warning, logCategory.TeltaNexApp, logPriority.High, DateTime.Now, "HiQnetExplorer", nex.ToString());
            }
        }

		/// <summary>
		/// Target of the queued BeginInvoke. Setting Selected raises the list view's selection
		/// events again, which re-runs CheckReaddressability.
		/// </summary>
		private void _selectME(ListViewItem lvi)
		{
			lvi.Selected = true;
		}
		#region Event handlers

		/// <summary>
		/// Session open and close both re-evaluate the readdress commands against the current
		/// selection.
		/// </summary>
		private void AccessControlManager_CloseSASession()
		{
			CheckReaddressability();
		}

		private void AccessControlManager_OpenSASession()
		{
			CheckReaddressability();
		}

		/// <summary>
		/// Starts with both commands allowed and narrows them for each selected row. A row whose
		/// address does not parse, whose device is locked, whose user lacks
		/// PERM_EDIT_DEVICE_ADDRESSES, or whose class is not configurable turns both off and ends
		/// the scan. A row that is not reachable over TCP turns off only IP readdress. An empty
		/// selection turns both off. Example: two configurable, unlocked rows, one on TCP and one
		/// not, leave node readdress on and IP readdress off.
		/// </summary>
		private void CheckReaddressability()
		{
			bool allowHiQnetReaddress = true;
			bool allowIPReaddress = true;

			if (listView.SelectedItems.Count > 0)
			{
				foreach (ListViewItem item in listView.SelectedItems)
				{
					ushort nodeId;
					try
					{
						// Don't let the user readdress off of empty strings
						nodeId = Convert.ToUInt16(item.SubItems[0].Text);
					}
					catch (Exception)
					{
						allowHiQnetReaddress = false;
						allowIPReaddress = false;
						break;
					}

					// Non-root users may readdress as well
					if ( NodeCollectionManager.Instance.IsDeviceLocked(nodeId)  
                        ||( ! CheckPoint.IsAllowedDeviceFunction( nodeId,
                                  eNmPermissions.PERM_EDIT_DEVICE_ADDRESSES)))
					{
						allowHiQnetReaddress = false;
						allowIPReaddress = false;
						break;
					}
					else
					{
						String className = item.SubItems[1].Text;
						if (!IsConfigurable(className))
						{
							allowHiQnetReaddress = false;
							allowIPReaddress = false;
							break;
						}
						else
						{
							// allowIPReaddress is tested first so that IsIPAddressible is not
							// called again once one row has already ruled out IP readdress.
							if (allowIPReaddress && !IsIPAddressible(nodeId))
							{
								allowIPReaddress = false;
							}
						}
					}
				}
			}
			else
			{
				allowHiQnetReaddress = false;
				allowIPReaddress = false;
			}

			EnableReaddressItems(allowHiQnetReaddress, allowIPReaddress);
		}
		#endregion Event Handlers

		#region ToolStrip Event Handlers
		/// <summary>
		/// The toolbar buttons and the context-menu items share the same handlers.
		/// </summary>
		private void readdressHiQnetButton_Click(object sender, EventArgs e)
		{
			ClickReaddressHiQnet(sender, e);
		}

		private void readdressIPButton_Click(object sender, EventArgs e)
		{
			ClickReaddressIP(sender, e);
		}
		#endregion ToolStrip Event Handlers

		#region ListView manipulation functions
		/// <summary>
		/// Same pattern as the other discovery handlers: off the UI thread it re-posts itself with
		/// BeginInvoke and returns, so the list view is only touched on its own thread.
		/// </summary>
		private void _DiscoManager_DeviceStateChanged(ushort nodeAddress, Node.enDeviceState deviceState)
		{
			if ( InvokeRequired )
			{
				BeginInvoke( new DeviceStateChangedHandler( _DiscoManager_DeviceStateChanged ), new object[] { nodeAddress, deviceState } );
				return;
			}
			OnlineNode node = _DiscoManager.GetOnlineNode( nodeAddress );
			if ( node != null )
			{
				UpdateOnlineNode( node );
			}
		}

		/// <summary>
		/// Adds a row for a newly online node unless some row already has its address or its serial
		/// number, which keeps one row per device when it is reported more than once. After adding
		/// the row it sets the locked or unlocked icon, tells an open addresser about the address,
		/// updates the count, and subscribes to the device's values.
		/// </summary>
		void _DiscoManager_NodeOnline( OnlineNode node )
		{
			if ( InvokeRequired )
			{
				BeginInvoke( new NodeOnlineOfflineHandler( _DiscoManager_NodeOnline ), new object[] { node } );
				return;
			}

			// Prevent redundant sessions being shown for the same device.
			// Check the list of devices discovered to see if we already know about this one
			for ( int nodea = 0; nodea < listView.Items.Count ; nodea ++ )
			{
				// The row Tag holds the serial number object, so Equals compares serials; the
				// address check parses each row's column 0.
				if( node.NodeAddress == Convert.ToUInt16( listView.Items[nodea].SubItems[0].Text)
					 || node.SerialNumber.Equals( listView.Items[nodea].Tag ) )
				{
					return;
				} //if
			} //for

			{
				// A row is added only when the node has a class name, an address above 0 and a
				// non-empty serial text; any other node is logged and skipped.
				if(node.ClassName.Length > 0 && node.NodeAddress > 0 && node.SerialNumber.ToString().Length > 0)
				{
					ListViewItem li = new ListViewItem( new string[] 
				                                        { node.NodeAddress.ToString(), node.ClassName, node.GetPath() } );
					li.Tag = node.SerialNumber;
				
					if(NodeCollectionManager.Instance.IsDeviceLocked( node.NodeAddress ))
					{
						li.ImageIndex = GetLockedDeviceImage(node);
					}
					else
					{
						li.ImageIndex = GetUnlockedDeviceImage(node);
					}
				
					listView.Items.Add(li);
					if (this._deviceAddresser != null)
					{
						this._deviceAddresser.UpdateReaddressList(node.NodeAddress);
					}

					UpdateDeviceCount();

					SubscribeToDevice(node);

					if (node.ClassName.Equals("System Architect") && !node.SoftwareVersion.Equals(Application.ProductVersion))
					{
						string[] vA = node.SoftwareVersion.Split(new char[] {'.'});
						string[] vB = Application.ProductVersion.Split(new char[] {'.'});
						bool ipMismatch = false;
						if (vA.Length != vB.Length)
						{
							ipMismatch = true;
						}
						else
						{
							for (int j = 0; j < 3 && j < vA.Length && j < vB.Length; j++)
							{
								if (!vA[j].Equals(vB[j]))
								{
									ipMismatch = true;
									break;
								}
							}
						}

						// old app will get this message after new app is installed
						if (ipMismatch)
						{
							// IPAddr is read only when NetInfo is TCP/IP; otherwise placeholder
							// text goes into the warning.
							String ipAddr = (node.NetInfo is TCPIPNetworkInfo) ? (node.NetInfo as TCPIPNetworkInfo).IPAddr.ToString() : "<bad ipaddr>";
							String warning = "Another " + TeltaNexStrings.APP_NAME + " with a different version was detected on the network." + Environment.NewLine
								+ "Different versions of " + TeltaNexStrings.APP_NAME + " will conflict with Device Firmware versions." + Environment.NewLine + Environment.NewLine
								+ "The other " + TeltaNexStrings.APP_NAME + " is identified as:" + Environment.NewLine
                                + "Name: " + node.Name + Environment.NewLine
								+ "Version: " + node.SoftwareVersion + Environment.NewLine
								+ "IP: " + ipAddr;
							// Every mismatch is logged; the modal box is shown only when no other
							// warning box is open.
							TeltaNexLog.Log(node.NodeAddress, logType.Warning, logCategory.TeltaNexApp, logPriority.Normal, DateTime.Now, "Wrong " + TeltaNexStrings.APP_NAME + " Version", warning);

							// The flag is cleared in finally so a failing Show does not block
							// later warnings.
							if (!_showingVersionWarning)
							{
								try
								{
									_showingVersionWarning = true;
									MessageBox.Show(new WindowWrapper(), warning, TeltaNexStrings.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
								}
								finally
								{
									_showingVersionWarning = false;
								}
							}
						}
					}
				}
				else
				{
					TeltaNexLog.Log(new LogEntry(0, logType.Information, logCategory.TeltaNexApp, logPriority.Normal,
							DateTime.Now, "HiQnetExplorer", "Could not add device '" + node.SerialNumber.ToString() + "'. "));
				}// if/else

			}

			// Turns the context menu back on; _DiscoManager_NodeOffline turns it off when the list
			// becomes empty.
			if(listView.Items.Count > 0)
			{
				listView.ContextMenuStrip.Enabled = true;
			}
		} // _DiscoManager_NodeOnline()

		/// <summary>
		/// Adds a class's custom list icon to myImageList, keyed by class name, by reading a
		/// manifest resource from the product's DLL. Skipped classes, classes with no product entry
		/// or no TreeViewImage, and keys already in the list are left alone, so repeat calls for a
		/// class add nothing. When the DLL defines the class as a type, the resource name is scoped
		/// to that type's namespace; otherwise TreeViewImage is used as the full resource name.
		/// </summary>
		public static void GetDeviceImage(String className, ImageList myImageList)
		{
            if ( className == "System Architect"
                 || className == "HiQnet London Architect"
                 || className == "London Node Manager"
                 || className == "Powered by Crown" )
            {
                return;
            }

			ProductInfo productInfo = GetProductInfo(className);

			// If the class exists in the local database, and if an override has
			// been supplied, then look for that image in the device DLL.
			if (productInfo != null && !string.IsNullOrEmpty(productInfo.TreeViewImage))
			{
				// Return out if the key already exists in the imagelist
				if (myImageList.Images.ContainsKey(className))
				{
					return;
				}

				Assembly assy = AssemblyLoader.GetAssembly( productInfo.DllFileName );
				if (assy != null)
				{
					Stream s = null;
					Type nodeType = assy.GetType(className);
					if (nodeType != null)
					{
						// If there is no specialized class, look directly in the class' assembly
						// if a specialized (COM etc.) library exists for the node, look there
						s = assy.GetManifestResourceStream(nodeType,  productInfo.TreeViewImage);
					}
					else
					{
						// quick sanity check...
						Debug.Assert(className == "Generic Node");
						// See if the device's specialized DLL contains a custom device image
						// for this circumstance.
						s = assy.GetManifestResourceStream( productInfo.TreeViewImage );
					}
					if (s != null)
					{
						Image templateImage = Image.FromStream(s);
						if (templateImage != null)
						{
							myImageList.Images.Add(className, templateImage.Clone() as Image);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null when there is no NodeCollectionManager instance or the product list has no
		/// entry for the class.
		/// </summary>
		private static ProductInfo GetProductInfo(String className)
		{
			ProductInfo ret = null;
			NodeCollectionManager ncm = NodeCollectionManager.Instance;
			if (ncm != null)
			{
				ret = ncm.Products.FindProductClassName(className);
			}
			return ret ;
		}

		/// <summary>
		/// A class is configurable only when it has a product entry and is not one of the four
		/// excluded names. Readdress, drag and value subscription all depend on this test.
		/// </summary>
		private bool IsConfigurable(String className)
		{
			ProductInfo pi = GetProductInfo(className);
			if (pi == null)
			{
				return false;
			}

			switch (className)
			{
				// While we can communicate with some of London devices (LNM and friends), 
				// there's no value to changing addresses so... NOT A CONFIGURABLE DEVICE
				case "HiQnet London Architect":
				case "System Architect":
				case "London Node Manager":
				case "Powered by Crown":
					return false;

				default:
					break;
			}
			return true;
		}

		/// <summary>
		/// IP readdress is offered only for nodes the discovery manager reports as reached over
		/// TCP.
		/// </summary>
		private bool IsIPAddressible(UInt16 nodeAddress)
		{
			return (_DiscoManager.IsTcp(nodeAddress));
		}

		/// <summary>
		/// Removes the first row with the node's address and updates the count. Offline matching
		/// uses the address only, while NodeOnline also checks the serial number. When no rows are
		/// left, the context menu is disabled.
		/// </summary>
		void _DiscoManager_NodeOffline( OnlineNode node )
		{
			if ( InvokeRequired )
			{
				BeginInvoke( new NodeOnlineOfflineHandler( _DiscoManager_NodeOffline ), new object[] { node } );
				return;
			}

			for ( int node_a = 0; node_a < listView.Items.Count ; node_a ++ )
			{					
				if( node.NodeAddress == Convert.ToUInt16( listView.Items[node_a].SubItems[0].Text) )
				{
					listView.Items.Remove( listView.Items[node_a] );										
					UpdateDeviceCount();
					break;
				}
			}

			// If all of the nodes are offline stop the readdress since nothing will receive a readdress anymore
			if (listView.Items.Count < 1)
			{
				listView.ContextMenuStrip.Enabled = false;
			}
		}

		/// <summary>
		/// A name change and a venue-data change both lead to UpdateNameText, since the description
		/// column shows the node's path.
		/// </summary>
		private void _DiscoManager_NameChanged( ushort nodeAddress, string name )
		{
			if ( InvokeRequired )
			{
				BeginInvoke( new NameChangedHandler( _DiscoManager_NameChanged ), new object[]{ nodeAddress, name });
				return;
			}
			UpdateNameText( nodeAddress );
		}

		private void _DiscoManager_VenueDataChanged(ushort nodeAddress, VenueData venueData)
		{
			if ( InvokeRequired )
			{
                BeginInvoke( new VenueDataChangedHandler(_DiscoManager_VenueDataChanged), new object[] { nodeAddress, venueData });
				return;
			}
			UpdateNameText( nodeAddress );
		}

		/// <summary>
		/// Rewrites column 2 of the first row with this address using the node's current GetPath;
		/// if the node is no longer online, the text is left unchanged.
		/// </summary>
		private void UpdateNameText(ushort nodeAddress)
		{
			for ( int node_a = 0; node_a < listView.Items.Count ; node_a ++ )
			{					
				if( nodeAddress == Convert.ToUInt16( listView.Items[node_a].SubItems[0].Text) )
				{
					OnlineNode node = _DiscoManager.GetOnlineNode( nodeAddress );
					if ( node != null )
					{
						listView.Items[node_a].SubItems[2].Text = node.GetPath();
					}
					break;
				}
			}
		}

		/// <summary>
		/// The password bytes are not used here; the event only triggers an icon and command-state
		/// refresh for the node.
		/// </summary>
		private void _DiscoManager_AdminPasswordChanged( ushort nodeAddress, byte[] adminPassword )
		{
			if ( InvokeRequired )
			{
				BeginInvoke( new AdminPassordChangedHandler( _DiscoManager_AdminPasswordChanged ), new object[] { nodeAddress, adminPassword} );
				return;
			}
			OnlineNode node = _DiscoManager.GetOnlineNode( nodeAddress );
			if ( node != null )
			{
				UpdateOnlineNode( node );
			}
		}

		/// <summary>
		/// Rewrites column 0 of every row that holds the old address, so later address-based
		/// lookups find the node under its new number.
		/// </summary>
		private void _DiscoManager_AddressChanged( ushort nodeAddressOld, ushort nodeAddressNew )
		{
			if ( InvokeRequired )
			{
				BeginInvoke( new NodeAddressChangedHandler( _DiscoManager_AddressChanged ), new object[] { nodeAddressOld, nodeAddressNew } );
				return;
			}

			for ( int node_a = 0; node_a < listView.Items.Count ; node_a ++ )
			{					
				if( nodeAddressOld == Convert.ToUInt16( listView.Items[node_a].SubItems[0].Text) )
				{					
					listView.Items[node_a].SubItems[0].Text= nodeAddressNew.ToString();
				}
			}
		}
		#endregion ListView manipulation functions

		#region Readdress Functions
		/// <summary>
		/// A click with nothing selected does nothing; the same guard applies to IP readdress.
		/// </summary>
		private void ClickReaddressHiQnet(object sender, EventArgs e)
		{
			// If the list is empty ignore the click
			if (listView.SelectedItems.Count == 0)
			{
				return;
			}

			LaunchDeviceAddresser(false);
		}

		private void ClickReaddressIP(object sender, EventArgs e)
		{
			if (listView.SelectedItems.Count == 0)
			{
				return;
			}

			LaunchDeviceAddresser(true);
		}

		/// <summary>
		/// Launch the Readdress All Devices screen to readdress them into
		/// the starting address you choose.
		/// </summary>
		private void LaunchDeviceAddresser(bool isIpReaddress)
		{
			// Only the selected devices are passed to the addresser.

			// A new device addresser is created every time to keep things
			// stateless. The memory overhead is not substantial.
            if ( _deviceAddresser != null)
			{
				// Any earlier addresser is disposed before a new one is built from the current
				// selection.
				_deviceAddresser.Dispose();
			}
			// The address set is fixed when the readdress is launched, so later selection changes
			// do not affect this run.
			_deviceAddresser = new DeviceAddresser(GetSelectedAddresses());
			_deviceAddresser.IsIpReaddress = isIpReaddress;

			_deviceAddresser.ReaddressStarted += new EventHandler(Addresser_ReaddressStarted);
			_deviceAddresser.ReaddressFinished += new EventHandler(Addresser_ReaddressFinished);
			// AddressChanged is detached while Readdress runs and reattached afterwards, so
			// address changes raised during Readdress do not rewrite rows here. Removing with a
			// new delegate works because delegates with the same target and method compare equal.
			_DiscoManager.AddressChanged -= new NodeAddressChangedHandler(_DiscoManager_AddressChanged);
			_deviceAddresser.Readdress();
			_DiscoManager.AddressChanged += new NodeAddressChangedHandler(_DiscoManager_AddressChanged);
		}

		/// <summary>
		/// Rows whose column 0 does not parse as a ushort are skipped, so the result can be shorter
		/// than the selection.
		/// </summary>
		private List<ushort> GetSelectedAddresses()
		{
			List<ushort> selectedItems = new List<ushort>();

			ushort addr;
			foreach (ListViewItem item in this.listView.SelectedItems)
			{
				if (ushort.TryParse(item.SubItems[0].Text, out addr))
				{
					selectedItems.Add(addr);
				}
			}

			return selectedItems;
		}

		private void Addresser_ReaddressStarted(object sender, EventArgs e)
		{
			StartProgressBar();
		}

		/// <summary>
		/// Unhooks, disposes and clears the addresser, so _DiscoManager_NodeOnline stops forwarding
		/// new addresses to it.
		/// </summary>
		private void Addresser_ReaddressFinished(object sender, EventArgs e)
		{
			StopProgressBar();

			if (_deviceAddresser != null)
			{
				_deviceAddresser.ReaddressStarted -= new EventHandler(Addresser_ReaddressStarted);
				_deviceAddresser.ReaddressFinished -= new EventHandler(Addresser_ReaddressFinished);
				_deviceAddresser.Dispose();
				_deviceAddresser = null;
			}
		}
		#endregion Readdress Functions

		#region Public utility functions
		/// <summary>
		/// Update a node underneath the listview.
		/// </summary>
		/// <param name="oNode">The node to update</param>
		public void UpdateOnlineNode(OnlineNode oNode)
		{
			// Matches rows by parsed address, sets the icon from the lock state, and stops at the
			// first match.
			foreach (ListViewItem item in this.listView.Items)
			{
				ushort nodeAddress = Convert.ToUInt16(item.SubItems[0].Text);
				if (oNode.NodeAddress == nodeAddress)
				{
					if(NodeCollectionManager.Instance.IsDeviceLocked(oNode.NodeAddress))
					{
						item.ImageIndex = GetLockedDeviceImage(oNode);
					}
					else
					{
						item.ImageIndex = GetUnlockedDeviceImage(oNode);
					}

                    // If the node is selected and the user gets locked out
					// we need to make sure the menu items are disabled. 

					// We don't have to verify things if the node is not selected
					// as ItemSelectionChanged will handle this.
					if (item.Selected)
					{
						CheckReaddressability();
					}
					break;
				}
			}
		}

		/// <summary>
		/// Updates all the nodes if in access control mode
		/// </summary>
		public void UpdateOnlineNodes()
		{
			// Also the ACSessionChanged handler. It refreshes every row's icon, skips rows whose
			// node is no longer online, and then re-checks the commands once for the whole
			// selection.
			foreach (ListViewItem item in this.listView.Items)
			{
				ushort nodeAddress = Convert.ToUInt16(item.SubItems[0].Text);
				OnlineNode oNode = _DiscoManager.GetOnlineNode(nodeAddress);
				if (oNode != null)
				{
					if(NodeCollectionManager.Instance.IsDeviceLocked(oNode.NodeAddress))
					{
						item.ImageIndex = GetLockedDeviceImage(oNode);
					}
					else
					{
						item.ImageIndex = GetUnlockedDeviceImage(oNode);
					}
				}
			}
			CheckReaddressability();
		}

		/// <summary>
		/// Example: three rows give "3 Devices"; one row gives "1 Devices".
		/// </summary>
		private void UpdateDeviceCount()
		{
			StringBuilder deviceCountText = new StringBuilder();
			deviceCountText.Append(Count);
			deviceCountText.Append(" Devices");
			this._deviceCountLabel.Text = deviceCountText.ToString();
		}

		/// <summary>
		/// Looks up the configured node at this address and compares its class and name with the
		/// last backslash-separated segment of the online name. Example: "Room\Amp 1" becomes "Amp
		/// 1"; a name with no backslash gives LastIndexOf of -1, so the whole name is compared.
		/// </summary>
		private bool IsNodeInVenueView(uint nodeAddress, string className, string name)
		{

			Node node = NodeCollectionManager.Instance.GetNodeByAddress( (ushort) nodeAddress );
			if (node != null)
			{
				int pos = name.LastIndexOf("\\");
				String remainder = name.Substring(pos + 1);

				if (node.ClassName == className && node.Name == remainder)
				{
					return true;
				}				
			}

			return false;
		}

		#endregion Public utility functions

		#region Private utility functions

		/// <summary>
		/// Shows the saved designer image with a tooltip while a readdress runs.
		/// </summary>
		private void StartProgressBar()
		{
			progressLabel.ToolTipText = "Readdressing Devices...";
			progressLabel.Image = _defaultProgressImage;
		}

		/// <summary>
		/// Shows imageList entry 3 and clears the tooltip; any exception from reading the image
		/// list is swallowed.
		/// </summary>
		private void StopProgressBar()
		{
			progressLabel.ToolTipText = "";

            try
            {
                progressLabel.Image = imageList.Images[3];
            }
            catch (Exception)
            {
                // This only happens if it was already disposed so just ignore it
            }
		}

		/// <summary>
		/// Uses systemArchitectIcon for that one class. Otherwise it uses the class's custom image
		/// when GetDeviceImage loaded one under the class name, and falls back to the generic
		/// unlocked icon.
		/// </summary>
		private int GetUnlockedDeviceImage(OnlineNode oNode)
		{
			int imageIndex = unlockedDeviceIcon;
			if (oNode.ClassName == "System Architect")
			{
				imageIndex = systemArchitectIcon;
			}
			else
			{
				ProductInfo pi = GetProductInfo(oNode.ClassName);
				if (pi != null)
				{
					if (imageList.Images.ContainsKey(oNode.ClassName))
					{
						imageIndex = imageList.Images.IndexOfKey(oNode.ClassName);
					}
				}
			}
			return imageIndex;
		}

		/// <summary>
		/// Custom images are never used for locked devices; the three other excluded classes show
		/// the unlocked icon even when locked.
		/// </summary>
		private int GetLockedDeviceImage(OnlineNode node)
		{
			int imageIndex = lockedDeviceIcon;
			if (node.ClassName == "System Architect")
			{
				imageIndex = systemArchitectIcon;
			}
			else
			{
				if (node.ClassName == "HiQnet London Architect"
					|| node.ClassName == "London Node Manager"
                    || node.ClassName == "Powered by Crown" )
				{
					imageIndex = unlockedDeviceIcon;
				}
			}
			return imageIndex;
		}

		/// <summary>
		/// When messaging is available and the class is configurable, this sends subscribe-all
		/// requests for the node, from this application's own address with replies to that same
		/// address. A class matched by IsBssDevice gets one request. The name tests below do not
		/// depend on that test, so such a node also gets the request from whichever branch of the
		/// if/else it falls into.
		/// </summary>
		private void SubscribeToDevice(OnlineNode node)
		{
			// When the Messaging is null we don't need to subscribe.
			if (_DiscoManager.Messaging != null 
                 && IsConfigurable(node.ClassName))
			{
				if (TeltaNexCommon.IsBssDevice(node.ClassName))
				{
					this._DiscoManager.Messaging.SendSvSubscribeAll(
						this._DiscoManager.Messaging.MyAddress,
						(byte)4,
						(ushort)0,
						false,
						new IQNetAddress(node.NodeAddress, 0u),
                        this._DiscoManager.Messaging.MyAddress, (ushort)0);
				}
				if (node.ClassName.Contains(" DriveRack")
					|| node.ClassName.Contains("AKG")
					|| node.ClassName.StartsWith("Crown ")
                    || node.ClassName.StartsWith("DRADETIA "))
				{

					this._DiscoManager.Messaging.SendSvSubscribeAll(
						this._DiscoManager.Messaging.MyAddress,
						(byte)1,
						(ushort)0,
						false,
						new IQNetAddress(node.NodeAddress, 0u),
						this._DiscoManager.Messaging.MyAddress, (ushort)0);
				}
				else
				{
					this._DiscoManager.Messaging.SendSvSubscribeAll(
						this._DiscoManager.Messaging.MyAddress,
						(byte)5,
						(ushort)0,
						false,
						new IQNetAddress(node.NodeAddress, 0u),
                        this._DiscoManager.Messaging.MyAddress,		
						(ushort)0);
				}
			}
		}
		#endregion Private utility functions

		#region Component Designer generated code
		/// <summary>
		/// Designer layout: a fixed 25-pixel toolbar panel above the list view in a horizontal
		/// split, three columns, and an image list whose first four keys back the icon constants
		/// and the idle progress image.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HiQnetExplorer));
			this.listView = new System.Windows.Forms.ListView();
			this.colAddress = new System.Windows.Forms.ColumnHeader();
			this.colType = new System.Windows.Forms.ColumnHeader();
			this.colDescription = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.readdressHiQnetButton = new System.Windows.Forms.ToolStripButton();
			this.progressLabel = new System.Windows.Forms.ToolStripLabel();
			this.readdressIPButton = new System.Windows.Forms.ToolStripButton();
			this._deviceCountLabel = new System.Windows.Forms.ToolStripLabel();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.toolStrip.SuspendLayout();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(83)))), ((int)(((byte)(83)))), ((int)(((byte)(83)))));
			this.listView.CausesValidation = false;
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.colAddress,
				this.colType,
				this.colDescription});
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.ForeColor = System.Drawing.Color.White;
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(0, 0);
			this.listView.Margin = new System.Windows.Forms.Padding(0);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(150, 183);
			this.listView.SmallImageList = this.imageList;
			this.listView.TabIndex = 0;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView_ItemDrag);
			this.listView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView_ItemSelectionChanged);
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			this.listView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView_MouseClick);
			// 
			// colAddress
			// 
			this.colAddress.Text = "Address";
			// 
			// colType
			// 
			this.colType.Text = "Type";
			// 
			// colDescription
			// 
			this.colDescription.Text = "Description";
			this.colDescription.Width = 120;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "Device.png");
			this.imageList.Images.SetKeyName(1, "Locked.png");
			this.imageList.Images.SetKeyName(2, "PC (device).png");
			this.imageList.Images.SetKeyName(3, "HiQnet.png");
			// 
			// toolStrip
			// 
			this.toolStrip.BackColor = System.Drawing.Color.Transparent;
			this.toolStrip.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("toolStrip.BackgroundImage")));
			this.toolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.readdressHiQnetButton,
				this.progressLabel,
				this.readdressIPButton,
				this._deviceCountLabel});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Padding = new System.Windows.Forms.Padding(0);
			this.toolStrip.Size = new System.Drawing.Size(150, 25);
			this.toolStrip.TabIndex = 1;
			this.toolStrip.Text = "HiQnet Explorer";
			// 
			// readdressHiQnetButton
			// 
			this.readdressHiQnetButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.readdressHiQnetButton.Image = ((System.Drawing.Image)(resources.GetObject("readdressHiQnetButton.Image")));
			this.readdressHiQnetButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.readdressHiQnetButton.Name = "readdressHiQnetButton";
			this.readdressHiQnetButton.Size = new System.Drawing.Size(23, 22);
			this.readdressHiQnetButton.Text = "Readdress Selected HiQnet Addresses";
			this.readdressHiQnetButton.Click += new System.EventHandler(this.readdressHiQnetButton_Click);
			// 
			// progressLabel
			// 
			this.progressLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.progressLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.progressLabel.Image = ((System.Drawing.Image)(resources.GetObject("progressLabel.Image")));
			this.progressLabel.Name = "progressLabel";
			this.progressLabel.Size = new System.Drawing.Size(16, 22);
			// 
			// readdressIPButton
			// 
			this.readdressIPButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.readdressIPButton.Image = ((System.Drawing.Image)(resources.GetObject("readdressIPButton.Image")));
			this.readdressIPButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.readdressIPButton.Name = "readdressIPButton";
			this.readdressIPButton.Size = new System.Drawing.Size(23, 22);
			this.readdressIPButton.Text = "Readdress Selected IP Addresses";
			this.readdressIPButton.Click += new System.EventHandler(this.readdressIPButton_Click);
			// 
			// _deviceCountLabel
			// 
			this._deviceCountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this._deviceCountLabel.Name = "_deviceCountLabel";
			this._deviceCountLabel.Size = new System.Drawing.Size(69, 22);
			this._deviceCountLabel.Text = "0 Devices";
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer.IsSplitterFixed = true;
			this.splitContainer.Location = new System.Drawing.Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add(this.toolStrip);
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.Controls.Add(this.listView);
			this.splitContainer.Size = new System.Drawing.Size(150, 209);
			this.splitContainer.SplitterDistance = 25;
			this.splitContainer.SplitterWidth = 1;
			this.splitContainer.TabIndex = 2;
			// 
			// HiQnetExplorer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer);
			this.MinimumSize = new System.Drawing.Size(150, 209);
			this.Name = "HiQnetExplorer";
			this.Size = new System.Drawing.Size(150, 209);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel1.PerformLayout();
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code
	}
}
