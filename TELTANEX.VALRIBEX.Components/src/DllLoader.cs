using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Interfaces;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// Loads product, collaboration, control and master panel definitions from the cached assembly
    /// data XML in the application's startup folder.
    /// </summary>
    public class DllLoader
    {
        #region Public properties
        /// <summary>
        /// Filled by LoadProducts. Each successful load appends to this list and never clears it
        /// first, so loading twice leaves duplicate entries.
        /// </summary>
        public static List<CollaborationInfoEx> CollaborationInfoListEx
        {
            get
            {
                return _collaborationInfoListEx;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Loads product, controls and master control panel types from cached data file.
        /// </summary>
        public static void LoadProducts(IProductHost host, ISupportPanelsModel panelsModel)
        {
            // Only a missing cache file triggers a rebuild. Any other load failure shows a message
            // and continues without products.
            try
            {
                LoadProductsFromCacheFile(host, panelsModel);
            }
            catch (FileNotFoundException)
            {
                try
                {
                    // Regenerates the cache file and retries once. If either step fails, the
                    // application exits.
                    RunAssemblyPreparser();
                    LoadProductsFromCacheFile(host, panelsModel);
                }
                catch (Exception)
                {
                    string msg = string.Format("The cached assembly data file is missing and could not be recreated!\n\nEnsure that AssemblyPreparseUtility.exe exists at {0}, and restart " + TeltaNexStrings.APP_NAME + ".", Application.StartupPath);
                    MessageBox.Show(msg, "Error Loading DLLs", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Environment.Exit(-1);
                }

                // Logged only when regeneration succeeded, because the failure path above ends the
                // process.
                TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log( (ushort)0,
                    TeltaNexEventLog.logType.Information, TeltaNexEventLog.logCategory.Software,
                    TeltaNexEventLog.logPriority.High, DateTime.Now, "Assembly Data File Missing",
                    "Cached assembly data file was missing. The file has been recreated successfully.");
            }
            catch (Exception)
            {
                MessageBox.Show("Loading assembly data from cached data file failed.", "Error Loading DLLs", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                // Runs on every path that does not exit the process, including a failed load, so
                // the host is always told that loading has finished.
                host.LoadingProductsCompleted();
            }

        }


        /// <summary>
        /// Opens the cache file itself and throws FileNotFoundException if it is missing. Unlike
        /// LoadProducts, it does not rebuild the file.
        /// </summary>
        public static List<string> LoadArrayProductNames()
        {
            List<string> arrayProducts = new List<string>();
            string assemblyDataFileName = Path.Combine(Application.StartupPath, TeltaNexApplication.CachedAssemblyFileName);
            FileStream assemblyDataStream = new FileStream(assemblyDataFileName, FileMode.Open, FileAccess.Read);
            System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(assemblyDataStream);
            // Setting XmlResolver to null stops external entities and DTDs in the cache file from
            // being resolved.
            textReader.XmlResolver = null;
            XElement assemblyData = XElement.Load(textReader);

            var productInfos = from productInfo in assemblyData.Elements("ProductInfo")
                               select productInfo;

            foreach (XElement productInfoElement in productInfos)
            {
                ProductInfo info = new ProductInfo();
                info.FromXml(productInfoElement);
                // Device info must be loaded before ContainerType is read, because the array check
                // below depends on it.
                info.LoadDeviceInfo();

                if (info.ContainerType == DeviceContainerType.Array)
                {
                    arrayProducts.Add(info.ProductName);
                }
            }
            return arrayProducts;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Loads all products, controls and master control panels from cached data file. (As opposed to loading them from assemblies as was done originally.)
        /// </summary>
        private static void LoadProductsFromCacheFile(IProductHost host, ISupportPanelsModel panelsModel)
        {
            string assemblyDataFileName = Path.Combine(Application.StartupPath, TeltaNexApplication.CachedAssemblyFileName);
            FileStream assemblyDataStream = new FileStream(assemblyDataFileName, FileMode.Open, FileAccess.Read);
            System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(assemblyDataStream);
            textReader.XmlResolver = null;
            // The file is parsed once, and the same element tree is passed to all four loaders.
            XElement assemblyData = XElement.Load(textReader);

            // Load products
            LoadProductInfo(host, assemblyData);

            // Load collaboration info subscriptions
            LoadCollaborationInfo(assemblyData);

            // Load controls
            LoadControlAttributeInfo(host, assemblyData);

            // Load master control panel infos
            LoadMasterPanelTypeInfo(panelsModel, assemblyData);
        }

        /// <summary>
        /// Runs Assembly Preparser executable which populates the cached assembly data file.
        /// </summary>
        private static void RunAssemblyPreparser()
        {
            string preparserCommand = Path.Combine(Application.StartupPath, TeltaNexApplication.AssemblyPreparserName);
            ProcessStartInfo processStartInfo = new ProcessStartInfo(preparserCommand);
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Process preparserProcess = Process.Start(processStartInfo);
            // Blocks until the preparser exits. Its exit code is not checked, so a failed run only
            // shows up when the reload that follows fails.
            preparserProcess.WaitForExit();
        }

        private static void LoadProductInfo(IProductHost host, XElement assemblyData)
        {
            var productInfos = from productInfo in assemblyData.Elements("ProductInfo")
                               select productInfo;

            foreach (XElement productInfoElement in productInfos)
            {
                ProductInfo info = new ProductInfo();
                info.FromXml(productInfoElement);
                info.LoadDeviceInfo();
                host.AddProduct(info);
            }
        }

        private static void LoadCollaborationInfo(XElement assemblyData)
        {
            var collaborationInfos = from collaboartionInfo in assemblyData.Elements("CollaborationInfoEx")
                                     select collaboartionInfo;

            foreach (XElement infoElement in collaborationInfos)
            {
                CollaborationInfoEx info = new CollaborationInfoEx();
                info.FromXml(infoElement);
                _collaborationInfoListEx.Add(info);
            }
        }

        private static void LoadControlAttributeInfo(IProductHost host, XElement assemblyData)
        {
            var controlInfos = from attributeInfo in assemblyData.Elements("ControlAttributeInfo")
                               select attributeInfo;

            foreach (XElement controlInfoElement in controlInfos)
            {
                ControlAttributeInfo info = new ControlAttributeInfo();
                info.FromXml(controlInfoElement);
                host.AddControl(info);
            }
        }

        private static void LoadMasterPanelTypeInfo(ISupportPanelsModel panelsModel, XElement assemblyData)
        {
            var panelInfos = from panelType in assemblyData.Elements("MasterControlPanelType")
                             select panelType;

            foreach (XElement panelInfoElement in panelInfos)
            {
                MasterControlPanelType info = new MasterControlPanelType();
                info.FromXml(panelInfoElement);
                // For now, just add master panel types/monitors to our list:
                if (panelsModel != null && info.PanelGenus == SupportedNodes.PanelGenus.CONTROL)
                    panelsModel.AddMasterControlPanel(info);
                else if (panelsModel != null && info.PanelGenus == SupportedNodes.PanelGenus.MONITOR)
                    panelsModel.AddMasterMonitorPanel(info);
            }
        }
        #endregion

        private static List<CollaborationInfoEx> _collaborationInfoListEx = new List<CollaborationInfoEx>();
    }
}
