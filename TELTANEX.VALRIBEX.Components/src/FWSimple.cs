/*
 * Runs a firmware update of the online devices from a small progress form. On load it checks
 * networking and starts a one-shot timer. The tick does the work: it parses each HiQnet bundle and
 * compares each online node's version with the newest bundle for its class. For every node that
 * differs it registers a NodeFirmwareUpdate with an FWController, then starts the controller.
 * Controller callbacks that arrive off the UI thread are re-posted with BeginInvoke; they update
 * the progress bar and the success and failure counts. Stop runs once those counts reach the
 * number of registered updates.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Misc;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinProgressBar;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.FirmwareUpdate;
using SDILNet = TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Components
{
	/// <summary>
	/// Summary description for FWSimple.
	/// </summary>
	public class FWSimple : System.Windows.Forms.Form, IBundleHelper
	{
        /// <summary>
        /// Starts true and is cleared when nothing needs updating, by Stop, or by the button.
        /// Bundle parsing reads it through IBundleHelper.CurrentlyUpdating, and _finish_Click uses
        /// it to choose between interrupting and closing.
        /// </summary>
        private bool _currentlyUpdating = true;

		ArrayList _bundleInfos = null;
		FWController _fwController = null;
		NodeCollectionManager _ncm = null;
		DiscoveryManager _dm = null;
		/// <summary>
		/// Keyed by node address, so a repeated address replaces the earlier entry. Its Count is
		/// the total that the success and failure counts are compared against.
		/// </summary>
		Dictionary<ushort, NodeFirmwareUpdate> _nfu = new Dictionary<ushort,NodeFirmwareUpdate>();
		Timer _startFWUPDT = null;
		int _numSucceeded = 0;
		int _numFailed = 0;
		/// <summary>
		/// Starts at MinValue so the first cross-thread status report always gets through the
		/// one-second throttle.
		/// </summary>
		DateTime _lastDeviceStatusUpdate = DateTime.MinValue;

		private System.ComponentModel.IContainer components = null;
		private UltraProgressBar _deviceUpdateProgress;
		private UltraLabel _pleaseWait;
		private UltraButton _finish;
		private UltraLabel ultraLabel2;
		private UltraLabel ultraLabel3;
		private UltraTextEditor _devicesSucceeded;
		private UltraTextEditor _devicesFailed;

		public FWSimple()
		{
			InitializeComponent();
		}

		private void FWSimple_Load(object sender, System.EventArgs e)
		{
			_ncm = NodeCollectionManager.Instance;
			// If there is no manager or networking has not started, no timer is created and no
			// update ever begins.
			if (_ncm == null)
				return;

			_dm = _ncm.DiscoveryManager;
			if (_dm == null || !_dm.NetworkingStarted)
				return;

			// A Windows Forms timer, so StartFWUPDT runs on the UI thread about a second after the
			// form loads.
			_startFWUPDT = new Timer();
			_startFWUPDT.Interval = 1000;
			_startFWUPDT.Tick += new EventHandler(StartFWUPDT);
			_startFWUPDT.Start();
		}

		private void StartFWUPDT(object sender, EventArgs e)
		{
			FWGUI.VersionComparer vc;

			// Stopped first so the tick handler runs only once.
			_startFWUPDT.Stop();

			try
			{
				_bundleInfos = FirmwareUpdate.FirmwareUpdate.GetBundleInfos(null);

				// Parse each bundle ONCE 
				_deviceUpdateProgress.Value = 0;

				// One table is shared by every parse and assigned to each HiQnet bundle's
				// parsedFiles, so all of them hold the same table.
				Hashtable retValTable = new Hashtable();
				
				int i = 0;
				foreach (BundleInfo bi in _bundleInfos)
				{
					if (bi != null && bi.useHiQnet)
					{
						// If a parse fails, the method returns before any controller is created,
						// and the form keeps its initial text.
						if (!FWGUI.ParseFilesForFlashWrites(bi, retValTable, null, this))
							return;

						bi.parsedFiles = retValTable;
					}
					// Counts every bundle, including null and non-HiQnet ones; with 4 bundles the
					// bar reads 25, 50, 75, 100.
					_deviceUpdateProgress.Value = ++i * 100 / _bundleInfos.Count;
				}

				// see which devices need to be updated according to version.
				_fwController = new FWController(_dm.Messaging, _dm.Network);
                _fwController.Init();
				// The same handlers are also passed to each NodeFirmwareUpdate below.
				_fwController.abortUpdate += new AbortUpdateProcessDelegate(AbortUpdateProcess);
				_fwController.completeUpdate += new DeviceUpdateCompletedDelegate(DeviceUpdateCompleted);
				_fwController.statusUpdate += new UpdateDeviceStatusDelegate(UpdateDeviceStatus);
				
				foreach (OnlineNode node in _dm.OnlineNodeList)
				{
					ArrayList deviceUpdateBundles = FirmwareUpdate.FirmwareUpdate.FindDevicesBundles(((DetectedNode)node).ClassName);
					string[] vers = new string[deviceUpdateBundles.Count];
					int j = 0;
					foreach (BundleInfo bi in deviceUpdateBundles)
						vers[j++] = bi.version;

					string newVer = FirmwareUpdate.FirmwareUpdate.FindNewestVersion(vers);
					vc = new FWGUI.VersionComparer();
					// Any difference selects the newest bundle, including a device that reports a
					// newer version than the bundle.
					if (vc.Compare(newVer, ((DetectedNode)node).SoftwareVersion) != 0)
					{
						BundleInfo bi = FirmwareUpdate.FirmwareUpdate.FindVersionOfBundle(newVer, deviceUpdateBundles);
						// If no bundle matches the version, the node is skipped and is not counted
						// in _nfu.
						if (bi != null)
						{
							NodeFirmwareUpdate nfu = new NodeFirmwareUpdate(((DetectedNode)node).NodeAddress,
								new UpdateDeviceStatusDelegate(UpdateDeviceStatus),
								new AbortUpdateProcessDelegate(AbortUpdateProcess),
								new DeviceUpdateCompletedDelegate(DeviceUpdateCompleted),
								bi);

							_nfu[((DetectedNode)node).NodeAddress] = nfu;
							_fwController.AddFirmwareUpdateObject(((DetectedNode)node).NodeAddress, nfu);
						}
					}
				}

				// After we set them all up...we can begin the updates.
				_deviceUpdateProgress.Value = 0;
				// With nothing registered, the button becomes Close and no controller update
				// starts.
				if (_nfu.Count == 0)
				{
					_pleaseWait.Text = "All Devices are already at the correct revision.";
					_currentlyUpdating = false;
					_finish.Text = "Close";
				}
				else
				{
					_pleaseWait.Text = "Updating Firmware...Please Wait";
					_fwController.BeginFirmwareUpdate();
				}
			}
			catch (Exception ex)
			{
				// Any failure during setup is only logged; the form stays in whatever state it had
				// reached.
				TeltaNexLog.Log(0, logType.primary, logCategory.System, logPriority.Medium, DateTime.Now, "Firmware Update", ex.ToString());
			}
		}

		/// <summary>
		/// Callback fires and updates the Progress bar with the average transfer progress of all firmware updates.
		/// </summary>
		/// <param name="DeviceAddress"></param>
		/// <param name="PercentComplete"></param>
		private void UpdateDeviceStatus(ushort DeviceAddress, ushort PercentComplete)
		{
			// this will occur on ncm thread.  Need to send control to main GUI thread.
			if (InvokeRequired)
			{
				// Off-thread reports are forwarded at most about once a second unless one reaches
				// 100. Skipped reports lose nothing, because the UI side re-averages every node's
				// current progress.
				if (PercentComplete == 100 || _lastDeviceStatusUpdate.AddSeconds(1) < DateTime.Now)
				{
					_lastDeviceStatusUpdate = DateTime.Now;
					BeginInvoke(new UpdateDeviceStatusDelegate(UpdateDeviceStatus), new object[] { DeviceAddress, PercentComplete });
				}
				return;
			}

			try
			{
				int progressVal = 0;
				// Example: three nodes at 100, 50 and 0 give 150 / 3 = 50.
				foreach (NodeFirmwareUpdate nfu in _nfu.Values)
					progressVal += nfu.CurrentProgressPercent;
                // Guards the division when no updates are registered.
                if (_nfu.Count > 0)
                    progressVal /= _nfu.Count;
				_deviceUpdateProgress.Value = progressVal;
			}
			catch (Exception ex)
			{
				TeltaNexLog.Log(0, logType.primary, logCategory.System, logPriority.Medium, DateTime.Now, "Firmware Update", ex.ToString());
			}
		}

		/// <summary>
		/// This callback updates the failed device count and goes to stop processing in
		/// the event that all nodes in a list are completed either success or failure.
		/// </summary>
		/// <param name="DeviceAddress"></param>
		/// <param name="Reason"></param>
		private void AbortUpdateProcess(ushort DeviceAddress, string Reason)
		{
			// this will occur on ncm thread.  Need to send control to mainFormGUI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new AbortUpdateProcessDelegate(AbortUpdateProcess), new object[] { DeviceAddress, Reason });
				return;
			}

			try
			{
				// cause exception will remove this update from the queue and it will not
				// get a completion or abort dialog...so we assume it was failed update.
				_numFailed++;
				_devicesFailed.Text = _numFailed.ToString();

				// Example: with 3 registered updates and 2 successes, this failure brings the
				// total to 3 and triggers Stop.
				if (_numFailed + _numSucceeded >= _nfu.Count)
				{
					Stop();
				}
			}
			catch (Exception ex)
			{
				TeltaNexLog.Log(0, logType.primary, logCategory.System, logPriority.Medium, DateTime.Now, "Firmware Update", ex.ToString());
			}
		}

		private void Stop()
		{
			try
			{
				_currentlyUpdating = false;
				this._finish.Text = "Close";
				// Called on every Stop path, including a user interrupt.
				_fwController.Term();
				_deviceUpdateProgress.Value = 100;
				_pleaseWait.Text = "Completed. See event log for details.";
			}
			catch (Exception ex)
			{
				TeltaNexLog.Log(0, logType.primary, logCategory.System, logPriority.Medium, DateTime.Now, "Firmware Update", ex.ToString());
			}
		}

		public void DeviceUpdateCompleted(ushort DeviceAddress)
		{
			// this will occur on ncm thread.  Need to send control to mainFormGUI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new DeviceUpdateCompletedDelegate(DeviceUpdateCompleted), new object[] { DeviceAddress });
				return;
			}

			try
			{
				_numSucceeded++;
				_devicesSucceeded.Text = _numSucceeded.ToString();

				// reset the node after success.
				_dm.Messaging.SendReset(new IQNetAddress(DeviceAddress), new IQNetAddress(_ncm.DiscoveryManager.NetworkPrefs.AppIQNetAddrInfo), _ncm.GetGuidForNode(DeviceAddress));

				if (_numFailed + _numSucceeded >= _nfu.Count)
				{
					Stop();
				}
			}
			catch (Exception ex)
			{
				TeltaNexLog.Log(0, logType.primary, logCategory.System, logPriority.Medium, DateTime.Now, "Firmware Update", ex.ToString());
			}
		}

		bool IBundleHelper.CurrentlyUpdating { get { return _currentlyUpdating; } }

		void IBundleHelper.Breathe()
		{
			// Parsing runs on the UI thread, so pumping messages here keeps the form repainting
			// and the button clickable.
			Application.DoEvents();
		}

		private void _finish_Click(object sender, EventArgs e)
		{
            // The first click while updating interrupts: it stops and then replaces Stop's status
            // text. A later click closes the form.
            if (_currentlyUpdating)
            {
                _currentlyUpdating = false;
                Stop();
                _pleaseWait.Text = "Firmware Update Interrupted";
            }
            else
            {
                Close();
            }
		}

		private void FWSimple_FormClosed(object sender, FormClosedEventArgs e)
		{
			// The timer is null if Load returned early.
			if (_startFWUPDT != null)
			{
				_startFWUPDT.Dispose();
				_startFWUPDT = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The button starts as Cancel, and the status label starts with the
		/// bundle-processing message.
		/// </summary>
		private void InitializeComponent()
		{
			this._deviceUpdateProgress = new UltraProgressBar();
			this._pleaseWait = new UltraLabel();
			this._finish = new UltraButton();
			this.ultraLabel2 = new UltraLabel();
			this.ultraLabel3 = new UltraLabel();
			this._devicesSucceeded = new UltraTextEditor();
			this._devicesFailed = new UltraTextEditor();
			((System.ComponentModel.ISupportInitialize)(this._devicesSucceeded)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._devicesFailed)).BeginInit();
			this.SuspendLayout();
			// 
			// _deviceUpdateProgress
			// 
			this._deviceUpdateProgress.Location = new System.Drawing.Point(12, 65);
			this._deviceUpdateProgress.Name = "_deviceUpdateProgress";
			this._deviceUpdateProgress.Size = new System.Drawing.Size(293, 23);
			this._deviceUpdateProgress.TabIndex = 0;
			this._deviceUpdateProgress.Text = "[Formatted]";
			// 
			// _pleaseWait
			// 
			this._pleaseWait.Location = new System.Drawing.Point(12, 12);
			this._pleaseWait.Name = "_pleaseWait";
			this._pleaseWait.Size = new System.Drawing.Size(293, 47);
			this._pleaseWait.TabIndex = 1;
			this._pleaseWait.Text = "Processing Bundle Files...Please Wait";
			// 
			// _finish
			// 
			this._finish.Location = new System.Drawing.Point(230, 164);
			this._finish.Name = "_finish";
			this._finish.Size = new System.Drawing.Size(75, 23);
			this._finish.TabIndex = 2;
			this._finish.Text = "Cancel";
			this._finish.Click += new System.EventHandler(this._finish_Click);
			// 
			// ultraLabel2
			// 
			this.ultraLabel2.Location = new System.Drawing.Point(12, 95);
			this.ultraLabel2.Name = "ultraLabel2";
			this.ultraLabel2.Size = new System.Drawing.Size(170, 22);
			this.ultraLabel2.TabIndex = 3;
			this.ultraLabel2.Text = "Number of Devices Succeeded:";
			// 
			// ultraLabel3
			// 
			this.ultraLabel3.Location = new System.Drawing.Point(12, 123);
			this.ultraLabel3.Name = "ultraLabel3";
			this.ultraLabel3.Size = new System.Drawing.Size(170, 22);
			this.ultraLabel3.TabIndex = 4;
			this.ultraLabel3.Text = "Number of Devices Failed:";
			// 
			// _devicesSucceeded
			// 
			this._devicesSucceeded.Location = new System.Drawing.Point(188, 95);
			this._devicesSucceeded.Name = "_devicesSucceeded";
			this._devicesSucceeded.ReadOnly = true;
			this._devicesSucceeded.Size = new System.Drawing.Size(56, 21);
			this._devicesSucceeded.TabIndex = 5;
			this._devicesSucceeded.Text = "0";
			// 
			// _devicesFailed
			// 
			this._devicesFailed.Location = new System.Drawing.Point(188, 122);
			this._devicesFailed.Name = "_devicesFailed";
			this._devicesFailed.ReadOnly = true;
			this._devicesFailed.Size = new System.Drawing.Size(56, 21);
			this._devicesFailed.TabIndex = 6;
			this._devicesFailed.Text = "0";
			// 
			// FWSimple
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(317, 199);
			this.Controls.Add(this._devicesFailed);
			this.Controls.Add(this._devicesSucceeded);
			this.Controls.Add(this.ultraLabel3);
			this.Controls.Add(this.ultraLabel2);
			this.Controls.Add(this._finish);
			this.Controls.Add(this._pleaseWait);
			this.Controls.Add(this._deviceUpdateProgress);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FWSimple";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Band Manager - Update Firmware";
			this.Load += new System.EventHandler(this.FWSimple_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FWSimple_FormClosed);
			((System.ComponentModel.ISupportInitialize)(this._devicesSucceeded)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._devicesFailed)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
