/*
 * Runs the program's main window: start-up checks, then a window that lists the venue's devices,
 * opens their panels in one navigation area, saves and opens venue files and drives discovery,
 * readdressing and Mute All. The constructor hands this window to the shared libraries as their
 * host, preferences and display panel, and subscribes to device events before the window loads.
 * Window_Loaded then loads the product plug-ins, opens a venue named on the command line and
 * starts networking. Device events can arrive off the window's thread, so list and dialog updates
 * are queued through the Dispatcher. IsDirty tracks unsaved changes and decides whether closing
 * prompts for a save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using BandManagerHostedControls;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Components.VenueFileIO;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Utils;
using WinForms = System.Windows.Forms;

namespace BandManager_WPF
{
    /// <summary>
    /// The main window: the venue's devices, their panels in the navigation area, Mute All and the
    /// network windows. It is the host the libraries and the device plug-ins call.
    /// </summary>
    public partial class BandManager : Window, IDisplayPanel, IAdvancedHostForm, ISimpleApplication, ISimpleFormHost,
        IProductHost, IApplicationPreferences
    {
        /// <summary>
        /// Set by the constructor, so ClearDeviceFormTitleBar does nothing until a window exists.
        /// </summary>
        private static BandManager _instance;
        /// <summary>
        /// Set only by RunStartupChecks; Window_Loaded reads it to decide whether networking
        /// starts.
        /// </summary>
        private static bool _runDisconnected;

        private readonly BandManagerPreferences _preferences = new BandManagerPreferences();
        private readonly NavigationManager _navigation = new NavigationManager();
        private readonly MasterMute _masterMute = new MasterMute();
        private readonly DiscoveryManager _discoveryManager = new DiscoveryManager();
        // Device data reaches the controls on the thread of this control, the window's thread.
        private readonly WinForms.Control _synchronizer = new WinForms.Control();
        /// <summary>
        /// Created in the constructor with the window's handle as owner, and used by
        /// Firmware_Click.
        /// </summary>
        private LaunchNetworkingWindowsForNCM _networkingWindows;
        /// <summary>
        /// Non-null only while Discover_Click's modal dialog is open, so NodeOnline can update its
        /// count.
        /// </summary>
        private DiscoveryDialog _discoveryDialog;
        /// <summary>
        /// Null until a venue is opened or saved; Save_Click asks for a file name while it is null.
        /// </summary>
        private string _venueFile;
        // "Always use this answer" ticked in the backup prompt: later saves take its stored answer
        // without asking.
        private bool _alwaysBackupAnswer;

        /// <summary>
        /// The start-up checks, before any window: the crash handler, the old preferences file,
        /// the rights to write the program folder and another running copy. False when the program
        /// must not run; a second copy may run offline.
        /// </summary>
        public static bool RunStartupChecks()
        {
            // The crash handler is installed first, so any failure in the later checks is caught
            // by it.
            SAStartupPreamble.SetupUnhandledExceptionCatcher();
            SAStartupPreamble.FixUpOldPreferencesFile();
            bool negotiateNodeAddress;
            // The && short-circuits: without the rights, the instance check never runs and
            // _runDisconnected stays false.
            return SAStartupPreamble.EnsureSufficientPrivs()
                && SAStartupPreamble.IsOKToRunMultipleInstances(out _runDisconnected, out negotiateNodeAddress);
        }

        /// <summary>
        /// Clears the title of the device panel shown, after devices were renamed.
        /// </summary>
        public static void ClearDeviceFormTitleBar()
        {
            if (_instance != null)
            {
                _instance.deviceFormTitle.Text = string.Empty;
            }
        }

        public BandManager()
        {
            // Set before InitializeComponent, so the static accessor works for calls made while
            // the window is built.
            _instance = this;
            InitializeComponent();

            // Creating the control gives it a handle now, on this thread, which WinForms needs
            // before calls can be marshalled through it.
            _synchronizer.CreateControl();
            NodeCollectionManager.Synchronizer = _synchronizer;
            // These static assignments make this window the host the libraries call back, so they
            // must come before any plug-in or device code runs.
            TeltaNexApplication.Preferences = this;
            TeltaNexApplication.IDisplayPanel = this;
            SystemFunction.AdvancedHostForm = this;
            ControlLinkManager.CreateInstance();
            _discoveryManager.NetworkPrefs = _preferences;
            NodeCollectionManager.Instance.DiscoveryManager = _discoveryManager;

            // The navigation manager drives these buttons and the history combo;
            // SetNavButtonStates sets their enabled state for the empty history.
            _navigation.HomeButton = homeButton;
            _navigation.BackButton = backButton;
            _navigation.FwdButton = fwdButton;
            _navigation.UpButton = upButton;
            _navigation.NavigationComboBox = historyCombo;
            _navigation.FormHostArea = formHost;
            _navigation.AddHomePageControl(homePage);
            _navigation.CurrentFormChanged += Navigation_CurrentFormChanged;
            _navigation.SetNavButtonStates();
            // When a mute is aborted, the toggle is unchecked so it shows the real state.
            _masterMute.MuteAbortedEvent += delegate { muteAllButton.IsChecked = false; };

            DeskTopCollection.Instance["LaunchFirmwareUpdate"] = new VoidFunctionDelegate(delegate { new FWSimple().Show(); });
            // EnsureHandle gives the window a handle before it is shown, so the networking windows
            // get an owner from the start.
            _networkingWindows = new LaunchNetworkingWindowsForNCM(_navigation.ClearHistory,
                new WindowWrapper(new System.Windows.Interop.WindowInteropHelper(this).EnsureHandle()), null);

            NodeCollectionManager.Instance.NodeAdded += delegate(Node node) { DeviceAdded(node); };
            NodeCollectionManager.Instance.NodeRemoving += delegate { RefreshDeviceList(); };
            NodeCollectionManager.Instance.NodeNameChanged += delegate { RefreshDeviceList(); };
            _discoveryManager.NodeOnline += DiscoveryManager_NodeOnline;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DllLoader.LoadProducts(this, new MasterControlPanelManager());

            // Missing key or a non-string value gives null, and no venue is opened.
            string file = App.CommandLineArgs["FileToLoad"] as string;
            if (file != null)
            {
                OpenVenue(file);
            }
            // Demo mode and a second copy of the program work offline.
            if (!_runDisconnected && !App.CommandLineArgs.ContainsKey("DemoMode"))
            {
                _discoveryManager.StartNetworking();
                if (App.CommandLineArgs.ContainsKey("Ordering"))
                {
                    // Discover_Click blocks on its modal dialog, so readdressing opens only after
                    // discovery is closed.
                    Discover_Click(this, null);
                    Readdress_Click(this, null);
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is never cancelled (e.Cancel is not set): declining the prompt, or
            // cancelling the save dialog inside Save_Click, still closes the window.
            if (IsDirty)
            {
                SavePromptDialog prompt = new SavePromptDialog(this);
                prompt.DisplayMode = SavePromptDialog.DisplayModes.SAVE_PROMPT;
                if (prompt.ShowDialog() == true)
                {
                    Save_Click(this, null);
                }
            }
            // History is cleared and muting disposed before networking stops.
            _navigation.ClearHistory();
            _masterMute.Dispose();
            _discoveryManager.StopNetworking();
        }

        private void OpenVenue(string file)
        {
            try
            {
                VenueFileReader reader = new VenueFileReader(file);
                // All devices go into the root workgroup; an empty rectangle and a fresh conflict
                // list are passed.
                reader.ReadDevices(TeltaNexStrings.ROOT_WORKGROUP, System.Drawing.Rectangle.Empty, new List<DeviceConflictData>());
                reader.Close();
                // Reached only when reading succeeds; on an exception the previous file name and
                // dirty state stay as they were.
                _venueFile = file;
                // Cleared after the read, so it overrides any change marked while the devices were
                // being read.
                IsDirty = false;
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show(this, ex.Message, file, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (_venueFile == null)
            {
                WinForms.SaveFileDialog dialog = new WinForms.SaveFileDialog();
                // Cancelling leaves _venueFile null and IsDirty unchanged, so nothing is written.
                if (dialog.ShowDialog() != WinForms.DialogResult.OK)
                {
                    return;
                }
                _venueFile = dialog.FileName;
            }
            else if (File.Exists(_venueFile))
            {
                SavePromptDialog backupPrompt = new SavePromptDialog(this);
                // The prompt opens with the last "always" choice, and that choice is stored back
                // for the next save.
                backupPrompt.IsAlwaysChecked = _alwaysBackupAnswer;
                bool backup = backupPrompt.ShowDialog() == true;
                _alwaysBackupAnswer = backupPrompt.IsAlwaysChecked;
                if (backup)
                {
                    // Overwrites any earlier backup: "venue.xyz" is copied to "venue.xyz.bak".
                    File.Copy(_venueFile, _venueFile + ".bak", true);
                }
            }
            List<IVenueDevice> devices = NodeCollectionManager.Instance.RootNodeCollection.Cast<IVenueDevice>().ToList();
            bool written;
            // The writer gets one more than the device count (three devices give 4), matching the
            // header written before the devices.
            using (VenueFileWriter writer = new VenueFileWriter(_venueFile, 1 + devices.Count))
            {
                writer.WriteVenueHeader();
                written = writer.WriteDevices(devices, false);
                writer.Close();
            }
            // IsDirty stays true when WriteDevices reports failure, so closing still prompts.
            IsDirty = !written;
        }

        /// <summary>
        /// A device in the venue: listed, and its channel mutes (those the monitor panel shows)
        /// assigned to Mute All.
        /// </summary>
        private void DeviceAdded(Node node)
        {
            // Two addresses are tried, differing only in the lowest byte (1 and 2); b2 and b1 stay
            // fixed.
            FourByte level = new FourByte();
            level.b2 = 1;
            level.b1 = 0x1E;
            for (level.b0 = 1; level.b0 <= 2; level.b0++)
            {
                TELTANEX.VALRIBEX.Storage.Object channel = node.FindObjectByAddress(new IQNetAddress(node.Address, 0, level.uval));
                // Either object or state variable index 2 may be missing; those are skipped, so
                // devices without them add nothing to Mute All.
                if (channel != null && channel.StateVariables[2] != null)
                {
                    _masterMute.AssignSVToMasterMute(channel.StateVariables[2]);
                }
            }
            IsDirty = true;
            RefreshDeviceList();
        }

        private void RefreshDeviceList()
        {
            // Queued to the window's thread because node events can be raised elsewhere; the list
            // is rebuilt from the collection on each call, leaving out removed nodes.
            Dispatcher.BeginInvoke(new System.Action(delegate
            {
                deviceList.ItemsSource = NodeCollectionManager.Instance.RootNodeCollection.Where(n => !n.IsRemoved).ToList();
            }));
        }

        /// <summary>
        /// A device answered discovery. When discovery could not put it in the venue (the venue
        /// holds another kind of device at its address, or discovery adds no devices) but the
        /// venue has offline devices of its kind, the user says which of them it is: it takes
        /// that device's address and the device goes online.
        /// </summary>
        private void DiscoveryManager_NodeOnline(OnlineNode online)
        {
            // The cast fails for any OnlineNode that is not a DetectedNode.
            DetectedNode device = (DetectedNode)online;
            Dispatcher.BeginInvoke(new System.Action(delegate
            {
                if (_discoveryDialog != null)
                {
                    _discoveryDialog.DeviceCount = _discoveryManager.OnlineNodeList.Count;
                }
                List<Node> offline = NodeCollectionManager.Instance.GetCompatibleNodesByClassID(device.ClassID)
                    .Where(n => !n.Online && n.Address != device.NodeAddress).ToList();
                Node atAddress = NodeCollectionManager.Instance.GetNodeByAddress(device.NodeAddress);
                // Example: if the venue holds a device of the same class name at that address,
                // nothing is asked; an empty offline list also ends here.
                if (offline.Count == 0 || (atAddress != null && atAddress.ClassName == device.ClassName))
                {
                    return;
                }
                DeviceMatchingDialog matching = new DeviceMatchingDialog(this, device.Name, offline.Select(n => n.Name).ToList());
                if (matching.ShowDialog() == true && matching.DeviceName != null)
                {
                    // If two offline devices share the chosen name, the first in the list is used.
                    Node match = offline.First(n => n.Name == matching.DeviceName);
                    // The hardware is moved to the venue device's address before that node is
                    // given messaging and marked online.
                    _discoveryManager.ReaddressDevice(device.NodeAddress, match.Address);
                    match.Messaging = _discoveryManager.Messaging;
                    match.Online = true;
                }
            }));
        }

        private void Discover_Click(object sender, RoutedEventArgs e)
        {
            _discoveryManager.Discover();
            // Stored in the field only while shown, so answers arriving during discovery update
            // its count.
            _discoveryDialog = new DiscoveryDialog(this);
            _discoveryDialog.DeviceCount = _discoveryManager.OnlineNodeList.Count;
            _discoveryDialog.ShowDialog();
            _discoveryDialog = null;
        }

        private void Readdress_Click(object sender, RoutedEventArgs e)
        {
            // At most the first eight online devices are passed, in collection order.
            List<Node> nodes = NodeCollectionManager.Instance.RootNodeCollection.Where(n => n.Online).Take(8).ToList();
            new ReaddressDevicesForm(this, nodes).ShowDialog();
        }

        private void MuteAll_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as unmuted.
            _masterMute.MasterMutePressed(muteAllButton.IsChecked == true);
        }

        private void Firmware_Click(object sender, RoutedEventArgs e)
        {
            _networkingWindows.LaunchFirmwareUpdate();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            new AboutDialog(this).ShowDialog();
        }

        private List<Node> SelectedDevices
        {
            // Built fresh on each read; an empty selection gives an empty list.
            get { return deviceList.SelectedItems.Cast<Node>().ToList(); }
        }

        /// <summary>
        /// Opens the product panel of the selected device, in the kind its plug-in offers.
        /// </summary>
        private void Device_Click(object sender, RoutedEventArgs e)
        {
            // Only the first selected device is opened; with none selected nothing happens.
            foreach (Node node in SelectedDevices.Take(1))
            {
                FormId formId = new FormId(node.Address, 0, 0);
                FormProxy proxy = node.FormFactory(formId, FormTypes.CrownProductDefault);
                if (proxy == null || proxy.Form == null)
                {
                    // Falls back when the default kind gives no proxy or a proxy without a form.
                    proxy = node.FormFactory(formId, FormTypes.productForm);
                }
                // A locked device's panel is built but not shown.
                if (proxy != null && proxy.Form != null && PreFormLaunchAccessCheck(node))
                {
                    DisplayPanel(proxy);
                }
            }
        }

        private void Monitor_Click(object sender, RoutedEventArgs e)
        {
            foreach (Node node in SelectedDevices.Take(1))
            {
                DeviceMonitorForm monitor = new DeviceMonitorForm(node.Address);
                monitor.Text = node.Name + "-Monitor";
                // The second FormId value is 1 for monitors, 2 for the EQ graph and 0 for product
                // panels, so IsPanelActive can tell a device's panels apart.
                DisplayPanel(new FormProxy(monitor, new FormId(node.Address, 1, 0), null, FormTypes.View));
            }
        }

        /// <summary>
        /// One EQ graph for the input EQs of all the selected devices.
        /// </summary>
        private void EQ_Click(object sender, RoutedEventArgs e)
        {
            List<Node> nodes = SelectedDevices;
            if (nodes.Count == 0)
            {
                return;
            }
            // The graph is sized to the fixed 600 by 300 client area once.
            TeltaNexFormBase form = new TeltaNexFormBase();
            form.Text = "Input EQ";
            form.ClientSize = new System.Drawing.Size(600, 300);
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            graph.Size = form.ClientSize;
            form.Controls.Add(graph);
            new ChannelControlManager().AttachToNodes(nodes.ToArray(), graph);
            // The panel's FormId uses the first selected device's address, even when several are
            // attached.
            DisplayPanel(new FormProxy(form, new FormId(nodes[0].Address, 2, 0), null, FormTypes.View));
        }

        private void Navigation_CurrentFormChanged()
        {
            // With no current form the title reads "Devices"; otherwise it shows the history
            // entry's text.
            deviceFormTitle.Text = _navigation.CurrentForm == null ? "Devices" : historyCombo.Text;
            _navigation.SetNavButtonStates();
        }

        #region IDisplayPanel, ISimpleFormHost, IAdvancedHostForm

        public void DisplayPanel(FormProxy form)
        {
            // The current form is passed along with the new one, so the navigation manager can
            // record the page being left.
            _navigation.DisplayNewForm(form, _navigation.CurrentForm);
        }

        public void DisplayPanel(FormId formId)
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(formId.node);
            // An unknown node, or a node that returns no form, leaves the display unchanged.
            FormProxy proxy = node == null ? null : node.FormFactory(formId, FormTypes.View);
            if (proxy != null && proxy.Form != null)
            {
                DisplayPanel(proxy);
            }
        }

        public void HostForm(FormProxy formProxy)
        {
            DisplayPanel(formProxy);
        }

        public bool PreFormLaunchAccessCheck(Node node)
        {
            return !NodeCollectionManager.Instance.IsDeviceLocked(node.Address);
        }

        public void CloseForm(FormId formId, bool includeChildForms, bool force)
        {
            // includeChildForms and force are not used: only the panel showing now is closed, by
            // going home.
            if (IsPanelActive(formId))
            {
                _navigation.MoveToHome(null, null);
            }
        }

        public bool IsPanelActive(FormId formId)
        {
            // False at home, when there is no current form.
            return _navigation.CurrentForm != null && _navigation.CurrentForm.FormId.Equals(formId);
        }

        public void ReplacePanel(FormProxy formProxy)
        {
            DisplayPanel(formProxy);
        }

        #endregion

        #region IProductHost

        public void AddProduct(ProductInfo product)
        {
            // Plug-ins register products through this call during DllLoader.LoadProducts.
            NodeCollectionManager.Instance.Products.Add(product);
        }

        /// <summary>
        /// The main window has no panel designer toolbox, so the plug-ins' controls are not kept.
        /// </summary>
        public void AddControl(ControlAttributeInfo control)
        {
        }

        public void LoadingProductsCompleted()
        {
        }

        #endregion

        #region ISimpleApplication, IApplicationPreferences

        /// <summary>
        /// Set true by DeviceAdded, false after a venue is opened and after a successful save; read
        /// by Window_Closing.
        /// </summary>
        public bool IsDirty { get; set; }
        /// <summary>
        /// These preference values are plain stored settings: nothing in this window sets or reads
        /// them.
        /// </summary>
        public bool RecycleControlPanel { get; set; }
        public bool RecycleDevicePanel { get; set; }
        public FormTypes DevicePanel_DefaultMode { get; set; }
        public bool EnableControlTransparency { get; set; }
        public bool EnableHiQExportParameterClipboards { get; set; }
        public string DefaultStartDirectory { get; set; }

        #endregion
    }
}
