/*
 * Coordinates custom control panels between CustomPanelModel, an ICustomPanelsView and a designer
 * host, covering adding, removing, duplicating, renaming, converting, importing and exporting
 * panels and creating desktop shortcuts to them. Most changes to the model also record a command
 * with the Caretaker. Commands from one batch are nested as children of the first command, so a
 * single undo step reverts the whole batch. Add and delete commands keep a zlib-compressed
 * snapshot of the panel, written by the model's SavePanels when the command is constructed, and
 * rebuild the panel from it with GetNewPanelsFromStream. The presenter is reached through the
 * static Instance, and the undo classes call back into it to open panels in the designer or close
 * their forms.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Presets;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Utils;

using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System.Drawing;
using IWshRuntimeLibrary;
using System.ComponentModel;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// Holds the model, the optional view, the designer support and the host; the nested undo
    /// commands keep a reference back to this presenter so they can open and close panel forms.
    /// </summary>
    public class CustomPanelsPresenter : IConvertToCustomHandler
    {

        private CustomPanelModel _panelModel;

        /// <summary>
        /// Null when the presenter was created without a view; in that case no model events are
        /// forwarded to a view.
        /// </summary>
        private ICustomPanelsView _panelView;

        /// <summary>
        /// Loads panels into the designer; when it is null, LoadInDesigner returns null and the
        /// static ConvertToCustom does nothing.
        /// </summary>
        private ISupportCustomPanels _customPanelSupport;

        /// <summary>
        /// Used to close panel forms and, when it also implements IDisplayPanel, to show them.
        /// </summary>
        private IAdvancedHostForm _advHost = null;

        #region Singleton Implementation

        /// <summary>
        /// Set both by CreateInstance and by the constructor itself; the static ConvertToCustom
        /// depends on it being set.
        /// </summary>
        private static CustomPanelsPresenter _instance;

        public static void CreateInstance(ICustomPanelsView panelView, CustomPanelModel model, ISupportCustomPanels customPanelSupport, IAdvancedHostForm host)
        {
            _instance = new CustomPanelsPresenter(panelView, model, customPanelSupport, host);
        }

        public static void DestoryInstance()
        {
            // After this, Instance returns null and the static ConvertToCustom does nothing until
            // a new instance is created.
            _instance = null;
        }
        private CustomPanelsPresenter(ICustomPanelsView panelView, CustomPanelModel model ,ISupportCustomPanels customPanelSupport, IAdvancedHostForm host)
        {
            _panelModel = model;
            if (panelView != null)
            {
                _panelView = panelView;
                // Gives the view a back-reference so that its commands reach this presenter.
                _panelView.CCPPresenter = this;
               // Model events are wired straight to the view's handlers, so changes that undo
               // commands make directly on the model still update the view.
               _panelModel.PanelAdded += new CustomPanelChanged(_panelView.PanelAdded);
               _panelModel.PanelRemoved += new CustomPanelChanged(_panelView.PanelRemoved);
                _panelModel.PanelChanged += new CustomPanelChanged(_panelView.PanelChanged);
                _panelModel.PanelNameChanged += new PanelNameChanged(_panelView.PanelNameChanged);
            }
            _customPanelSupport = customPanelSupport;
            _advHost = host;

            // Makes Instance refer to this object even before CreateInstance assigns the
            // constructed result.
            _instance = this;
        }
        public static CustomPanelsPresenter Instance
        {
            get
            {
                return _instance;
            }
        }

        #endregion Singleton Implementation

        #region Interface Implementation
        public void AddCustomControlPanel(CustomControlPanel panelToAdd, bool hideMessages)
        {
            // Convenience overload that always opens the added panel in the designer.
            AddCustomControlPanel(panelToAdd, hideMessages, true);
        }

        public void AddCustomControlPanel(CustomControlPanel panelToAdd, bool hideMessages, bool loadInDesigner)
        {
            // With hideMessages set, a duplicate name goes on to AddPanel without any prompt.
            if (_panelModel.ContainsCustomPanel(panelToAdd.Name) && !hideMessages)
            {
                DialogResult res = MessageBox.Show(
                    "Custom Panel already exists with name '" + panelToAdd.Name + "'.  \r\n\r\nDo you want to continue to import the Custom Panel and have it automatically renamed?",
                    "Importing Custom Panel",
                    MessageBoxButtons.YesNo);

                // Answering No abandons the import: nothing is added, nothing is opened and no
                // undo entry is recorded.
                if (res == DialogResult.No)
                {
                    return;
                }
            }
            _panelModel.AddPanel(panelToAdd.Name, panelToAdd, true);

            if (loadInDesigner)
            {
                LoadInDesigner(panelToAdd, true);
            }
            // The undo entry is created only after AddPanel, because UndoAdd snapshots the panel
            // from the model by its FormId when it is constructed.
            CreateUndoAdd(panelToAdd);
        }

        public void CreateUndoAdd(CustomControlPanel panel)
        {
            // Call this only once the panel is in the model, since the UndoAdd constructor
            // serializes the panel through SavePanels at this moment.
            UndoAdd u = new UndoAdd(this, panel.Name, panel.FormId);

            Caretaker.Instance.Add(u);
        }

        /// <summary>
        /// Builds a blank tablet-sized panel holding one TeltaNexPresetSetupControl, and registers
        /// it with a single undo entry.
        /// </summary>
        public void AddTabletPanel()
        {
            try
            {
                // The static flag stays raised for the whole creation and is reset in finally,
                // even when an exception escapes.
                TeltaNexControl.CreatingControlOnCCPanel = true;

                // An empty name leads PanelFactory to generate a unique name from "Panel" when it
                // builds a new panel.
                CustomControlPanel p = PanelFactory(string.Empty);

                ControlPanelForm f = LoadInDesigner(p, true);

                // A null form means the designer could not load the panel, for example when no
                // designer support exists, and then nothing is added.
                if (f != null)
                {

                    // The tablet layout is a fixed 997 by 624 pixel form that cannot be resized.
                    f.CustomForm.Size = new Size(997, 624);
                    f.CustomForm.FormBorderStyle = FormBorderStyle.FixedSingle;
                    f.InsertControl( typeof(TeltaNexPresetSetupControl));
                    // hideMessages is true, so no duplicate-name prompt appears; this call also
                    // loads the panel into the designer again and records the undo entry.
                    AddCustomControlPanel(f.CustomForm, true);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                TeltaNexControl.CreatingControlOnCCPanel = false;
            }
        }

        public void RemovePanels(List<string> panelNames)
        {
            List<FormId> selectedPanels = new List<FormId>();

            FormId formId;
            // Names with no FormId in the model are skipped silently, so an empty or fully unknown
            // list removes nothing and records no undo.
            foreach (string panelName in panelNames)
            {
                formId = CustomPanelModel.Instance.GetCustomPanelFormId(panelName);
                if (formId != null)
                {
                    selectedPanels.Add(formId);
                }
            }

            RemovePanels(selectedPanels);
        }

        public void RemovePanels(List<FormId> selectedPanels)
        {
            UndoDelete mUndoDeleteOne = null;
            CustomControlPanel panel = null;
            // The first panel found becomes the root command registered with the Caretaker; each
            // later one is executed and nested under it, so one undo restores every removed panel.
            // Each UndoDelete is built before Execute so its snapshot is taken while the panel
            // still exists.
            foreach (FormId panelId in selectedPanels)
            {
                // Ids that are no longer in the model are skipped.
                panel = CustomPanelModel.Instance.GetCustomPanel(panelId);
                if (panel != null)
                {
                    if (mUndoDeleteOne != null)
                    {
                        UndoDelete u = new UndoDelete(this, panel.Name, panel.FormId);
                        u.Execute();
                        mUndoDeleteOne.Add(u);
                    }
                    else
                    {
                        mUndoDeleteOne = new UndoDelete(this, panel.Name, panel.FormId);
                        mUndoDeleteOne.Execute();
                        Caretaker.Instance.Add(mUndoDeleteOne);
                    }
                }
            }
        }

        public CustomControlPanel PanelFactory(FormId panelId, string possibleName)
        {
            //Check to see if the CustomControlPanel is already in the list of CustomControlPanels.
            if (_panelModel.ContainsCustomPanel(panelId))
            {
                // An existing FormId returns the stored panel unchanged, and possibleName is
                // ignored.
                return _panelModel.GetCustomPanel(panelId);
            }

            /* If it is NEW, then check to see if the name of the CCP is being changed before it is Saved.
             * I.E. Converting an existing panel to Custom. With this condition, names shouldn't 
             * change unless something bad is happening or the name already exists.*/
            string name;
            if (string.IsNullOrEmpty(possibleName))
            {
                // Example: with no name supplied, the name is generated from the base "Panel".
                name = _panelModel.GenerateUniqueName("Panel", false, true, true);
            }
            else
            {
                if (CustomPanelModel.Instance.ContainsCustomPanel(possibleName))
                {
                    // Example: if "Mixer" is already taken, GenerateUniqueName derives a free name
                    // from "Mixer" instead of reusing it.
                    name = _panelModel.GenerateUniqueName(possibleName, false, true, true);
                }
                else
                {
                    name = possibleName;
                }
            }

            //create a new CustomControlPanel and name it
            CustomControlPanel newPanel = new CustomControlPanel();
            // Only PanelName and FormId are set here; the panel's content is filled in by the
            // caller.
            newPanel.PanelName = name;
            newPanel.FormId = panelId;

            return newPanel;
        }

        public CustomControlPanel PanelFactory(string panelName)
        {
            // Because the FormId is looked up by name first, a name that already exists returns
            // that existing panel through the other overload.
            FormId formId = CustomPanelModel.Instance.GetCustomPanelFormId(panelName);

            if (formId == null)
            {
                // A fresh FormId is allocated only when no panel has this name.
                formId = _panelModel.CreateNewCustomPanelFormId();
            }
            return PanelFactory(formId, panelName);
        }

        public void RenamePanel(FormId panelId, string oldName, string newName)
        {
            // The model is renamed before the undo is recorded; UndoRename keeps both names and
            // the FormId, so undo and redo locate the panel by FormId.
            _panelModel.RenamePanel(panelId, newName);

            UndoRename u = new UndoRename(this, oldName, newName, panelId);
            Caretaker.Instance.Add(u);
        }

        public void DuplicatePanels(List<string> selectedPanels)
        {
            UndoAdd mUndoAdd = null;

            // Names that are not in the model are skipped.
            foreach (string panelName in selectedPanels)
            {
                if (_panelModel.ContainsCustomPanel(panelName))
                {
                    //Get the CustomControlPanel and duplicate it.
                    CustomControlPanel sourcePanel = _panelModel.GetCustomPanel(panelName);

                    //Duplicate CustomControlPanel
                    CustomControlPanel newPanel = new CustomControlPanel();
                    // The source panel is copied through a ControlPanelForm built from it; the
                    // copy gets a new FormId below so that it never shares the source's id.
                    ControlPanelForm f = new ControlPanelForm(sourcePanel, true);
                    newPanel = f.CopyForm(newPanel, false);
                    // A failed copy ends the whole loop; copies already made stay in the model
                    // together with their undo entry.
                    if (newPanel == null)
                    {
                        return;
                    }

                    //Reset the FormId
                    newPanel.FormId = _panelModel.CreateNewCustomPanelFormId();

                    // Presets are rebuilt from the source panel's collection for the new FormId.
                    newPanel.PanelPresets = new PresetCollection(sourcePanel.PanelPresets, newPanel.FormId);

                    //Add the new CustomControlPanel to the model
                    _panelModel.AddPanel(newPanel.Name, newPanel, true);

                    // The first duplicate becomes the root undo registered with the Caretaker and
                    // later ones become its children, so one undo removes all copies. Each UndoAdd
                    // is created after AddPanel, so its snapshot can find the panel.
                    if (mUndoAdd != null)
                    {
                        mUndoAdd.Add(new UndoAdd(this, newPanel.Name, newPanel.FormId));
                    }
                    else
                    {
                        mUndoAdd = new UndoAdd(this, newPanel.Name, newPanel.FormId);
                        Caretaker.Instance.Add(mUndoAdd);
                    }
                }
            }
        }
        
     
        public void ActivatePanel(FormId panelId)
        {
            // The access check uses the FormId's string form.
            string panelIdString = panelId.ToString();
     

            // Nothing happens unless the panel exists, the current user has access to it and the
            // host implements IDisplayPanel.
            if (_panelModel.ContainsCustomPanel(panelId) && AccessControlManager.CurrentSession.CurrentUser.GetCustomPanelAccess(panelIdString))
            {
                IDisplayPanel d = _advHost as IDisplayPanel;
                if (d != null)
                    d.DisplayPanel(panelId);
            }

        }

        private void ClosePanel(FormId formId)
        {
            // Without a host nothing is closed, but callers still go on to remove the panel from
            // the model.
            if (_advHost != null)
            {
                _advHost.CloseForm(formId, false, true);
            }
        }

        public void CreatePanelShortCut(List<string> panelIds, string venueFileName)
        {
            // Only a single entry with a venue file is supported; anything else returns without
            // showing a dialog.
            if (string.IsNullOrEmpty(venueFileName))
            {
                return;
            }

            if (panelIds.Count != 1)
            {
                return;
            }

            string panelId = panelIds[0];
            // The entry is checked with the same string lookup that other methods use for panel
            // names.
            if (_panelModel.ContainsCustomPanel(panelId))
            {
                SaveFileDialog saveDialog = new SaveFileDialog();
                saveDialog.InitialDirectory = "Desktop";
                //strip out slashes because they are not valid characters for a windows filename.
                saveDialog.FileName = panelId.Replace('/', '-');
                // Example: an entry "Stage/Left" gets the suggested file name "Stage-Left", and
                // DefaultExt supplies .lnk when the user types no extension.
                saveDialog.DefaultExt = "lnk";
                saveDialog.OverwritePrompt = true;
                saveDialog.DereferenceLinks = false;
                saveDialog.Filter = " Shortcut|*.lnk";
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    string path = RegistryAccess.GetInstallDirectory();
                    string fileName = saveDialog.FileName;

                    // The extension is appended again if it is missing, so the shell always writes
                    // a .lnk file.
                    if (!fileName.EndsWith(".lnk"))
                    {
                        fileName += ".lnk";
                    }

                    //Delete the current file if it exists.
                    FileInfo f = new FileInfo(fileName);
                    // An existing shortcut file is deleted first, so the new shortcut does not
                    // start from the old one's settings.
                    if (f.Exists)
                    {
                        f.Delete();
                    }

                    WshShell wshShell = new WshShellClass();
                    IWshShortcut shortcutPanel = (IWshShortcut)wshShell.CreateShortcut(fileName);

                    // Example: a venue "show.venue" and the entry "Main" give the arguments
                    // "show.venue" "Main", each in quotes so that values containing spaces
                    // survive; the shortcut starts this same executable.
                    shortcutPanel.Arguments = string.Format("\"{0}\" \"{1}\"", venueFileName, panelId);
                    shortcutPanel.TargetPath = Application.ExecutablePath;
                    // The icon and the working directory both come from the install directory read
                    // through RegistryAccess.
                    shortcutPanel.IconLocation = path + @"\PanelShortcut.ico"; ;
                    shortcutPanel.WorkingDirectory = path;

                    shortcutPanel.Save();
                }
            }
        }

        public static void ConvertToCustom(CustomControlPanel panel)
        {
            // All four references must be present; otherwise the call does nothing and the panel
            // is not added.
            if (panel != null && CustomPanelModel.Instance != null && _instance != null && _instance._customPanelSupport != null)
            {

                // The panel gets a unique name and a new FormId before it is added, so it cannot
                // take the place of an existing panel.
                panel.PanelName = CustomPanelModel.Instance.GenerateUniqueName(panel.PanelName, string.Empty, true, true, false);

                //Reset the FormId
                panel.FormId = CustomPanelModel.Instance.CreateNewCustomPanelFormId();

                //Add the new CustomControlPanel to the model
                CustomPanelModel.Instance.AddPanel(panel.Name, panel, true);

                // If the designer cannot load the panel, it is removed from the model again; no
                // undo entry is recorded on either path.
                ControlPanelForm newForm = _instance._customPanelSupport.LoadPanelInDesigner(panel, true);
                if (newForm == null)
                {
                    CustomPanelModel.Instance.RemovePanel(panel.Name);
                }
            }
        }

       
        public void ImportPanel(string openFileName)
        {
            // Every panel read from the file is added; the audit log entry below is written only
            // when at least one panel was read.
            List<CustomControlPanel> newPanels = _panelModel.GetNewPanelsFromStream(new FileStream(openFileName, FileMode.Open, FileAccess.Read));

            if (newPanels.Count > 0)
            {
                TeltaNexLog.Log(new LogEntry((ushort)0, logType.Audit, logCategory.Application, logPriority.Informational, System.DateTime.Now, "File Open", "Successfully opened file " + openFileName + ". "));
            }

            // mUndoOne is the root command, registered once at the end; mUndoTwo is the command
            // that the next entry is attached to.
            CCPUndo mUndoOne = null;

            bool shouldOpenPanels = true;

            foreach (CustomControlPanel newCCP in newPanels)
            {
                // Each iteration starts by attaching to the root again.
                CCPUndo mUndoTwo = mUndoOne;

                UndoDelete mUndoDelete = null;
                // True only when a panel of this name exists and the user chooses Yes.
                if (ReplaceExistingPanel(newCCP.Name))
                {
                    FormId oldFormId = _panelModel.GetCustomPanelFormId(newCCP.Name);
                    // The delete command is built while the old panel is still in the model, so
                    // its snapshot holds that panel.
                    mUndoDelete = new UndoDelete(this, newCCP.Name, oldFormId);
                    mUndoDelete.Execute();
                    if (mUndoOne == null)
                    {
                        mUndoOne = mUndoDelete;
                    }
                    else
                    {
                        // Trace for a second replaced panel: its delete becomes a child of the
                        // root, and mUndoTwo then moves to that delete so that the matching add
                        // nests under it.
                        mUndoTwo.Add(mUndoDelete);
                    }
                    mUndoTwo = mUndoDelete;
                }

                // The last argument is false only when a panel with the same name was just
                // removed.
                _panelModel.AddPanel(newCCP.Name, newCCP, mUndoDelete == null);

                UndoAdd mUndoAdd = new UndoAdd(this, newCCP.Name, newCCP.FormId);
                // Nesting the add under its delete means undo first removes the imported panel
                // (children run in reverse) and then restores the old panel with that name.
                if (mUndoOne == null)
                {
                    mUndoOne = mUndoAdd;
                    mUndoTwo = mUndoOne;
                }
                else
                {
                    mUndoTwo.Add(mUndoAdd);
                }

                // Each imported panel is opened in the designer and offered the readdress wizard.
                LoadInDesignerAndReaddress(newCCP);

                if (shouldOpenPanels == false)
                {
                    ClosePanel(newCCP.FormId);
                }
            }

            // A file that yields no panels registers nothing.
            if (mUndoOne != null)
            {
                Caretaker.Instance.Add(mUndoOne);
            }
        }
        public bool ImportPanels(Stream stream)
        {
            // Unlike ImportPanel, there is no collision prompt here, and each panel gets its own
            // undo entry, so each one needs a separate undo. The method returns true whenever no
            // exception is thrown.
            List<CustomControlPanel> newPanels = CustomPanelModel.Instance.GetNewPanelsFromStream(stream);
            foreach (CustomControlPanel newCCP in newPanels)
            {
                CustomPanelModel.Instance.AddPanel(newCCP.Name, newCCP, true);
                CreateUndoAdd(newCCP);
            }
            return true;
        }

        private void LoadInDesignerAndReaddress(CustomControlPanel newCCP)
        {
            PanelReaddressWizard prw = new PanelReaddressWizard();
            if (_customPanelSupport != null)
            {
                ControlPanelForm f = _customPanelSupport.LoadPanelInDesigner(newCCP, true);

                if (f != null)
                {

                    // The wizard runs only when IsReaddressPossible reports true, and Cleanup runs
                    // whenever the designer returned a form.
                    prw.Setup(f);

                    if (prw.IsReaddressPossible(false))
                    {
                        prw.RunWizard(false);
                    }
                    prw.Cleanup();
                }
            }
        }

        private bool ReplaceExistingPanel(string newCCPName)
        {
            DialogResult result = DialogResult.No;
            // The result stays No when there is no clash, so a new name always yields false
            // without showing a dialog.
            if (_panelModel.ContainsCustomPanel(newCCPName))
            {
                string msg = string.Format("A Panel named \"{0}\" already exists. Would you like to replace the panel with the one being imported? If you select 'NO' then the imported panel will be renamed.", newCCPName);
                result = MessageBox.Show(msg, "Custom Control Panel Collision", MessageBoxButtons.YesNo);
            }

            if (result != DialogResult.Yes)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Saves the custom panels selected by names matching the PanelNames list to the file name str.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="PanelNames"></param>
        /// <returns>False if the panels are not saved</returns>

        public bool ExportPanels(string str, List<string> PanelNames)
        {
            // An empty path returns false before any file is touched.
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            // The existing file is deleted first because FileMode.OpenOrCreate does not truncate;
            // a shorter export would otherwise leave old bytes at the end of the file.
            if (File.Exists(str))
            {
                try
                {
                    File.Delete(str);
                }
                catch (Exception e)
                {
                    // When the delete fails, the reason is shown and false is returned; nothing is
                    // written.
                    string msg = string.Format("The file {0} cannot be overwritten due to:\n\n{1}.", Path.GetFileName(str), e.Message);
                    MessageBox.Show(msg, "Export Panels", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            Stream stream = new FileStream(str, FileMode.OpenOrCreate);
            bool saved = false;
            if (stream != null)
            {
                
                // SavePanels gives null when writing failed; the file is closed either way.
                saved = _panelModel.SavePanels(stream, PanelNames, true) != null;
                stream.Close();
            }
            return saved;
        }
 
        #endregion Interface Implementation

        #region Convert/Edit panel & forms
        public void PerformConvertToCustom(TeltaNexFormBase formToConvert)
        {
            // There are three paths: a non-custom form is converted through its own
            // ConvertToCustom with errors caught; a custom panel that allows conversion is copied
            // by its ConvertToCustom; anything else is only logged.
            if (formToConvert == null) { return; }

            CustomControlPanel convertedCCP = formToConvert as CustomControlPanel;
            TeltaNexFormBase panelToCopy = formToConvert;

            // panelToCopy equals formToConvert and is non-null here, so this branch is taken
            // exactly when the form is not a CustomControlPanel.
            if (panelToCopy != null && convertedCCP == null)
            {
                /* One of the properties of the CustomControlPanel 'Panel' is 'CanConvertToCustom'.
                 * It is verified before Panels are converted. This should always be true, because
                 * otherwise the 'Convert to Custom' option is disabled.
                 */
                if (!panelToCopy.CanConvertToCustom)
                {
                    TeltaNexLog.Log(new LogEntry((ushort)0, logType.Audit, logCategory.Application, logPriority.Informational, System.DateTime.Now, "Convert To Custom", string.Format("The panel {0} does not support convert to custom", panelToCopy.FormName)));
                    return;
                }
                try
                {
                    convertedCCP = panelToCopy.ConvertToCustom();
                }
                catch (Win32Exception ex)
                {
                    // A Win32Exception is logged and answered with a message asking the user to
                    // close panels and try again.
                    TeltaNexLog.Log(ex);
                    if (convertedCCP != null && !convertedCCP.IsDisposed)
                    {
                        convertedCCP.Dispose();
                    }
                    MessageBox.Show("Problem converting Custom Control Panel. \r\n\r\nClose some panels and try again.", "Problem in Convert to Custom", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                catch (Exception ex)
                {
                    // Any other exception is logged and shown with a generic message; nothing is
                    // added in either case.
                    TeltaNexLog.Log(ex);
                    if (convertedCCP != null && !convertedCCP.IsDisposed)
                    {
                        convertedCCP.Dispose();
                    }
                    MessageBox.Show("Unknown problem converting Panel to Custom Control Panel.", "Problem in Convert to Custom", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            //If convertedCCP is not null, then it is internally creating the new CCP.  If it's a CCP then it needs to be "copied" and then added to the ControlPanelModel
            else if (convertedCCP != null && convertedCCP.CanConvertToCustom)
            {
                // This conversion call is not inside a try block, so its exceptions reach the
                // caller.
                convertedCCP = convertedCCP.ConvertToCustom();
            }
            else
            {
                // Reached only for a CustomControlPanel whose CanConvertToCustom is false.
                TeltaNexLog.Log(new LogEntry((ushort)0, logType.Audit, logCategory.Application, logPriority.Informational, System.DateTime.Now, "Convert To Custom", string.Format("The panel {0} does not support convert to custom", convertedCCP.FormName)));
                return;
            }

            // A conversion may return null, and then nothing is added.
            if (convertedCCP != null)
            {

                // The name is made unique after conversion, so the converted panel never takes an
                // existing panel's name.
                convertedCCP.PanelName = _panelModel.GenerateUniqueName(convertedCCP.PanelName, string.Empty, false, true, false);

                //Don't change the formid from Matrix or other TeltaNexFormBase's!
                if (convertedCCP.FormId == null)
                {
                    // A new FormId is created only when the conversion left none.
                    convertedCCP.FormId = _panelModel.CreateNewCustomPanelFormId();
                }

                //Add the new form to the list of panelModels
                _panelModel.AddPanel(convertedCCP.Name, convertedCCP, true);

                // The UndoAdd is created after AddPanel so that its snapshot finds the panel in
                // the model.
                Caretaker.Instance.Add(new UndoAdd(this, convertedCCP.Name, convertedCCP.FormId));

                // Create and Open the new ControlPanelForm
                LoadInDesigner(convertedCCP, true);
                
            }
        }

        public ControlPanelForm LoadInDesigner(CustomControlPanel convertPanel, bool activate)
        {
            // Returns null when no designer support was supplied; callers treat null as not
            // loaded.
            if (_customPanelSupport != null)
            {
                return _customPanelSupport.LoadPanelInDesigner(convertPanel, activate);
            }

            return null;
        }

        public string ChooseExportFileName()
        {
            // An empty string is returned when the dialog is cancelled.
            string fileName = string.Empty;
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.DefaultExt = "panel";
            saveDialog.OverwritePrompt = true;
            saveDialog.AddExtension = true;
            saveDialog.Filter = TeltaNexApplication.AppName + " Panel|*.panel";
            // The remembered start directory is used only when one has been stored.
            if (TeltaNexApplication.Preferences.DefaultStartDirectory.Length > 0)
            {
                saveDialog.InitialDirectory = TeltaNexApplication.Preferences.DefaultStartDirectory;
            }

            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                fileName = saveDialog.FileName;

                if (!fileName.EndsWith(".panel"))
                {
                    fileName += ".panel";
                }

                FileInfo f = new FileInfo(fileName);

                // The chosen folder is saved as the new start directory even when a warning
                // follows.
                TeltaNexApplication.Preferences.DefaultStartDirectory = f.Directory.FullName;

                // Read-only and hidden files only produce a warning; the file name is still
                // returned to the caller.
                if (f.Exists && f.IsReadOnly)
                {
                    MessageBox.Show("The file '" + fileName + "' can not be written to because it is a read only file. ", "Export Custom Control Panel", MessageBoxButtons.OK,MessageBoxIcon.Warning);
                }
                else if (f.Exists && (f.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    MessageBox.Show("The file '" + fileName + "' can not be written to because it is a hidden file. ", "Export Custom Control Panel", MessageBoxButtons.OK,MessageBoxIcon.Warning);
                }
            }

            return fileName;
        }

        #endregion Convert/Edit panel & forms

        #region UndoCommands
        /// <summary>
        /// Base for the add and delete commands: it holds the panel name, the FormId and a
        /// compressed snapshot, and nests further commands as children so that a batch undoes as
        /// one step.
        /// </summary>
        public class CCPUndo : ICommand, IComposite, IMemento
        {
            /// <summary>
            /// Created on the first Add or Remove; null means the command has no children.
            /// </summary>
            protected List<CCPUndo> _children;

            /// <summary>
            /// zlib-compressed output of SavePanels for a single panel.
            /// </summary>
            protected byte[] _state;

            protected CustomPanelsPresenter _presenter;

            protected string _panelName;

            protected FormId _formId;

            public CCPUndo(CustomPanelsPresenter p, string pId, FormId fId)
            {
                _presenter = p;
                _panelName = pId;
                _formId = fId;
            }

            /// <summary>
            /// Returns and sets the stored panel name.
            /// </summary>
            public string PanelId
            {
                get { return _panelName; }
                set { _panelName = value; }
            }

            public FormId FormId
            {
                get { return _formId; }
            }

            #region IMemento Members

            public object GetState()
            {
                return _state;
            }

            public void SetState(object state)
            {
                // Expects a byte array; any other object causes an InvalidCastException.
                _state = (byte[])state;
            }

            protected CustomControlPanel CreatePanelFromState(byte[] state)
            {
                // Reverses CreateStateFromPanel: the snapshot is inflated, then deserialized by
                // the model.
                MemoryStream dxmlstream = DecompressData(state);

                List<CustomControlPanel> panels = CustomPanelModel.Instance.GetNewPanelsFromStream(dxmlstream);
                // Exactly one panel means the snapshot was read back; zero or several panels fall
                // back to an empty panel carrying the stored name and FormId.
                if (panels.Count == 1)
                {
                    return panels[0];
                }
                else
                {
                    CustomControlPanel newPanel = new CustomControlPanel();
                    newPanel.Name = _panelName;  //This code assumes that the panel will not deserialize properly
                    newPanel.FormId = _formId;  //and manually creates the panel with the appropriate settings.

                    return newPanel;
                }
            }

            /// <summary>
            /// Serializes only this one panel, selected by FormId, into memory and compresses it,
            /// so the panel must be in the model at this moment.
            /// </summary>
            protected byte[] CreateStateFromPanel(FormId panelId)
            {
                //Compress with zlib
                MemoryStream dxmlstream = new MemoryStream();

                List<FormId> l = new List<FormId>();
                l.Add(panelId);
                CustomPanelModel.Instance.SavePanels(dxmlstream, l, true);

                byte[] compressedstate = CompressData(dxmlstream);
                dxmlstream.Close();

                return compressedstate;
            }

            protected byte[] CompressData(MemoryStream xmlStream)
            {
                xmlStream.Position = 0;
                // The serialized bytes are copied out whole and written to the deflater in a
                // single call.
                byte[] pOut = xmlStream.ToArray();

                //This is the compressed output!
                MemoryStream compressedstate = new MemoryStream();

                //Create a Zlib stream, this object only accepts stream input
                DeflaterOutputStream zlibstream = new DeflaterOutputStream(compressedstate);

                //Write the data
                zlibstream.Write(pOut, 0, pOut.Length);

                //Flush and close the Zlib stream.
                zlibstream.Flush();
                // Closing the deflater writes the final compressed block; MemoryStream.ToArray
                // still returns the data after the stream has been closed.
                zlibstream.Close();


                return compressedstate.ToArray();
            }

            protected MemoryStream DecompressData(byte[] compressedState)
            {
                //This is the compressed data
                MemoryStream compressedstate = new MemoryStream(compressedState);

                //Create a Zlib stream.
                InflaterInputStream zlibstream = new InflaterInputStream(compressedstate);

                //This is the decompressed data
                byte[] buffer = new byte[4096];
                // Data is read in 4096-byte chunks until Read returns 0; the last Write of zero
                // bytes changes nothing.
                MemoryStream xmlstream = new MemoryStream();

                int size = 0;
                do
                {
                    //Read from the zlib stream...
                    size = zlibstream.Read(buffer, 0, buffer.Length);

                    //...and write to the buffer
                    xmlstream.Write(buffer, 0, size);
                } while (size > 0);

                //Close the Zlib stream
                zlibstream.Close();

                //Rewind and return the stream
                xmlstream.Position = 0;
                return xmlstream;
            }

            #endregion


            #region ICommand Members

            /// <summary>
            /// Only drops references; no panel or form is closed.
            /// </summary>
            public virtual void Dispose()
            {
                _panelName = null;
                _formId = null;
                _state = null;
                _presenter = null;
            }

            /// <summary>
            /// Empty in the base; UndoAdd and UndoDelete supply the behaviour.
            /// </summary>
            public virtual void Execute()
            {

            }

            public virtual void Unexecute()
            {

            
            }

            #endregion

     

            #region IComposite Members

            public void Add(ICommand child)
            {
                // Commands that are not CCPUndo are ignored, but the call still creates the child
                // list.
                CCPUndo c = UpcastChild(child);
                if (c != null)
                {
                    _children.Add(c);
                }
            }

            public bool CanAdd(ICommand child)
            {
                return false;
            }

            public void Remove(ICommand child)
            {
                CCPUndo c = UpcastChild(child);
                if (c != null)
                {
                    _children.Remove(c);
                }
            }

            /// <summary>
            /// With no children this returns null; with children, an index out of range throws from
            /// the list.
            /// </summary>
            public ICommand GetChild(int i)
            {
                if (_children != null)
                {
                    return _children[i];
                }
                return null;
            }
            #endregion

            /// <summary>
            /// Besides casting, this is where _children is first created.
            /// </summary>
            private CCPUndo UpcastChild(ICommand child)
            {
                if (_children == null)
                {
                    _children = new List<CCPUndo>();
                }
                CCPUndo u = child as CCPUndo;
                return u;
            }
        }

        /// <summary>
        /// Records that a panel was added: undo removes it, and redo rebuilds it from the snapshot.
        /// </summary>
        public class UndoAdd : CCPUndo
        {
            public UndoAdd(CustomPanelsPresenter p, string n, FormId f) : base(p, n, f)
            {
                // The snapshot is taken now, from the model, so the panel must already have been
                // added.
                SetState(CreateStateFromPanel(f));
            }

            public override void Execute()
            {
                Execute(false);
            }

            private void Execute(bool isImporting)
            {
                //This is the supposed-to-be-closed panel
                CustomControlPanel panel = CreatePanelFromState((byte[])GetState());

                // Redo adds the rebuilt panel under the stored name, then opens it in the designer
                // unless it was called through ExecuteImportUndo.
                CustomPanelModel.Instance.AddPanel(_panelName, panel, true);

                if (!isImporting)
                {
                    _presenter.LoadInDesigner(panel, true);
                }

                // Children are redone in the order they were added.
                if (_children != null)
                {
                    for (int i = 0; i < _children.Count; i++)
                    {
                        _children[i].Execute();
                    }
                }
            }

            /// <summary>
            /// Redo path that skips opening the designer.
            /// </summary>
            public void ExecuteImportUndo()
            {
                Execute(true);
            }

            public override void Unexecute()
            {
                // Children are undone in reverse order before this command's own panel, mirroring
                // Execute.
                if (_children != null)
                {
                    for (int i = _children.Count - 1; i >= 0; i--)
                    {
                        _children[i].Unexecute();
                    }
                }

                // If the panel is already gone, nothing is closed or removed.
                if (CustomPanelModel.Instance.ContainsCustomPanel(_panelName))
                {
                    _presenter.ClosePanel(_formId);
                    CustomPanelModel.Instance.RemovePanel(_panelName);
                }
            }
            /// <summary>
            /// Clears its own references, then disposes each child command.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();

                if (_children != null)
                {
                    foreach (IDisposable dis in _children)
                    {
                        dis.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Records a removal: Execute removes the panel, and Unexecute restores it from the
        /// snapshot taken at construction.
        /// </summary>
        private class UndoDelete : CCPUndo
        {
            public UndoDelete(CustomPanelsPresenter p, string n, FormId f) : base(p, n, f)
            {
                // Constructed before the panel is removed, so the snapshot still holds it.
                SetState(CreateStateFromPanel(f));
            }

            public override void Execute()
            {
                //This is the closed panel
                if (CustomPanelModel.Instance.ContainsCustomPanel(_panelName))
                {
                    // The panel's form is closed before the panel is removed from the model.
                    _presenter.ClosePanel(_formId);
                    CustomPanelModel.Instance.RemovePanel(_panelName);
                }
                if (_children != null)
                {
                    for (int i = 0; i < _children.Count; i++)
                    {
                        _children[i].Execute();
                    }
                }
            }

            public override void Unexecute()
            {
                int i;
                // Children are undone first, in reverse; in ImportPanel this removes the imported
                // panel before the old panel with the same name returns.
                if (_children != null)
                {
                    for (i = _children.Count - 1; i >= 0; i--)
                    {
                        _children[i].Unexecute();
                    }
                }

                //This is the supposed-to-be-closed panel
                CustomControlPanel panel = CreatePanelFromState(_state);

                // The restored panel is added under the name it was deserialized with and reopened
                // in the designer.
                CustomPanelModel.Instance.AddPanel(panel.Name, panel, true);

                _presenter.LoadInDesigner(panel, true);
            }

            public override void Dispose()
            {
                // Disposes each child command.
                if (_children != null)
                {
                    foreach (IDisposable dis in _children)
                    {
                        dis.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Rename command holding both names and the FormId; it keeps no snapshot and has no
        /// children.
        /// </summary>
        public class UndoRename : ICommand
        {
            private CustomPanelsPresenter _presenter;

            private string _oldName;

            private string _newName;

            private FormId _formId;

            public UndoRename(CustomPanelsPresenter p, string o, string n, FormId f)
            {
                _presenter = p;
                _oldName = o;
                _newName = n;
                _formId = f;
            }

            #region ICommand Members

            public void Execute()
            {
                // Redo applies the new name only while the FormId is still in the model.
                if (CustomPanelModel.Instance.ContainsCustomPanel(_formId))
                {
                    // The model renames; the presenter's RenamePanel would record another undo.
                    CustomPanelModel.Instance.RenamePanel(_formId, _newName);
                }
            }

            public void Unexecute()
            {
                // Undo restores the old name; a panel that was removed in the meantime is left
                // alone.
                if (CustomPanelModel.Instance.ContainsCustomPanel(_formId))
                {
                    CustomPanelModel.Instance.RenamePanel(_formId, _oldName);
                }
            }
            #endregion

            #region IDisposable Members

            public virtual void Dispose()
            {
                // Only drops references; the panel keeps whatever name it has.
                _presenter = null;
                _oldName = null;
                _newName = null;
                _formId = null;
            }

            #endregion
        }
        #endregion UndoCommands
    }
}
