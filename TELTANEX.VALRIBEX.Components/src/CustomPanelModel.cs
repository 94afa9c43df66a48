using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Globalization;

using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Interfaces;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// Handles all aspects of the CustomPanel database.
    /// </summary>
    public class CustomPanelModel : ICustomPanelNotification, IProvideCCPData
    {
        private static CustomPanelModel _instance = new CustomPanelModel();

        private Dictionary<string, CustomControlPanel> _panels;
        private static Random _randomNumberGenerator = new Random();

        private static readonly int MAX_FORM_ID_VALUE = (int)Math.Pow(2, 24);

        /// <summary>
        /// Initializes a new instance of the CustomPanelModel class.
        /// </summary>
        public CustomPanelModel()
        {
            _panels = new Dictionary<string, CustomControlPanel>();

            // The instance has to get set here for properties set from the CustomPanelForm
            _instance = this;
            
            TeltaNexApplication.CustomPanelNotification = this;
            Storage.Presets.CustomPanels.Manager = this;
        }

        /// <summary>
        /// Gets a static instance of this class.
        /// </summary>
        public static CustomPanelModel Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Gets the names of the panels this model executes
        /// </summary>
        /// <returns>A list of the panel names</returns>
        public List<FormId> PanelIds
        {
            get
            {
                List<FormId> panelIds = new List<FormId>();

                foreach (string formIdString in _panels.Keys)
                {
                    panelIds.Add(FormId.FromString(formIdString));
                }

                return panelIds;
            }
        }

        /// <summary>
        /// List of the names of all the panels loaded.
        /// </summary>
        public List<string> PanelNames
        {
            get
            {
                List<string> panelNames = new List<string>();
                foreach (KeyValuePair<string, CustomControlPanel> pair in _panels)
                {
                    panelNames.Add(pair.Value.Name);
                }

                return panelNames;
            }
        }

        /// <summary>
        /// Add a custom panel to this model.
        /// </summary>
        /// <param name="panelId"> the panel key</param>
        /// <param name="panelToAdd">the panel value</param>
        /// <param name="renameCollisions">if true, a special character is appended to the panel name in case of collisions</param>
        /// <returns>Returns false if the panel name would were unable to add the panel.</returns>
        public bool AddPanel(string panelId, CustomControlPanel panelToAdd, bool renameCollisions)
        {
            // A missing id or one already used as a key gets a fresh random id, so imported panels
            // never overwrite an existing entry in the dictionary.
            if (panelToAdd.FormId == null ||                                                // Take care of export files that don't have formID saved.
                (panelToAdd.FormId != null &&
                _panels.ContainsKey(panelToAdd.FormId.ToString())))                         // will rename duplicate formIs in imported panel
            {
                panelToAdd.FormId = CreateNewCustomPanelFormId();
            }

            // Name uniqueness is checked separately from id uniqueness; the dictionary is keyed by
            // id string, so two panels with the same name would otherwise both be accepted.
            if (ContainsName(panelId))
            {
                if (!renameCollisions)
                {
                    return false;
                }
                else
                {
                    // An empty colliding name falls back to the base "Panel" numbered from 1; a
                    // non-empty one keeps its base and gets a bracketed number.
                    if (String.IsNullOrEmpty(panelId))
                    {
                        panelId = GenerateUniqueName("Panel", false, false, true);
                    }
                    else
                    {
                        panelId = GenerateUniqueName(panelId, true, false, true);
                    }
                    
                    panelToAdd.Name = panelId;
                }
            }

            // An empty name is rejected here even without a collision, so a nameless panel is only
            // accepted when renaming produced a name.
            if (String.IsNullOrEmpty(panelId))
            {
                return false;
            }

            // Keys are FormId.ToString(); every lookup must use the same string form or a panel
            // cannot be found.
            _panels.Add(panelToAdd.FormId.ToString(), panelToAdd);

            if (this.PanelAdded != null) { PanelAdded(panelToAdd.FormId); }

            return true;
        }

        /// <summary>
        /// Returns true if there are any custom panels with the given name.
        /// </summary>
        /// <param name="panelName">the name to search for</param>
        /// <returns>true if the name exists, false if not</returns>
        private bool ContainsName(string panelId)
        {
            return GetCustomPanelFormId(panelId) != null;
        }

        /// <summary>
        /// Removes the custom panel with the given name.
        /// </summary>
        /// <param name="key">the key of the panel to remove</param>
        public void RemovePanel(string key)
        {
            RemovePanel(GetCustomPanelFormId(key));
        }

        /// <summary>
        /// Removes the custom panel with the given id.
        /// </summary>
        /// <param name="key">the id of the panel to remove</param>
        public void RemovePanel(FormId key)
        {
            // Presets live on the panel rather than its control, so they are removed from the
            // stored preset table before the panel leaves the dictionary.
            if (key != null && _panels.ContainsKey(key.ToString()))
            {
                CustomControlPanel panel = _panels[key.ToString()];
                // special case for the panels, since presets are not stored in the Control,
                // but it's panel instead.

                RemovePanelPresets(panel);

                _panels.Remove(key.ToString());

                if (this.PanelRemoved != null) { PanelRemoved(key); }
            }
        }

        private void RemovePanelPresets(CustomControlPanel panel)
        {
            if (panel.PanelPresets != null &&
                  StoredPanelPresetTable.Instance != null
                )
            {
                StoredPanelPresetTable.Instance.RemovePresets(panel.PanelPresets);
            }
        }

        /// <summary>
        /// Removes all the custom panels from this form's list. 
        /// </summary>
        public void ClearAll()
        {
            try
            {
                // Clear all the data.
                try
                {
                    // Ids are copied into a separate list first so listeners that call back into
                    // this model during PanelRemoved do not run while the dictionary is being
                    // enumerated.
                    List<FormId> allCustomFormIds = new List<FormId>();
                    foreach (KeyValuePair<string, CustomControlPanel> pair in _panels)
                    {
                        allCustomFormIds.Add(pair.Value.FormId);
                    }

                    foreach (FormId formId in allCustomFormIds)
                    {
                        if (this.PanelRemoved != null) { PanelRemoved(formId); }
                    }

                    foreach (CustomControlPanel panel in _panels.Values)
                    {
                        panel.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    TeltaNexLog.Log(0, logType.Critical, logCategory.Exception, logPriority.High, DateTime.Now, "ClearAll", ex.ToString());
                }
            }
            finally
            {
                // The dictionary is cleared in finally, so it ends empty even if a listener or
                // Dispose throws; the inner catch logs and the remaining disposals are skipped.
                _panels.Clear();
            }
        }

        /// <summary>
        /// Checks whether the formId key exists in the database.
        /// </summary>
        /// <returns>
        /// True if the formId key exists in the database, false otherwise.
        /// </returns>
        public bool ContainsCustomPanel(FormId key)
        {
            if (key == null) { return false; }

            return _panels.ContainsKey(key.ToString());
        }

        internal bool ContainsCustomPanel(string key)
        {
            return ContainsName(key);
        }

        /// <summary>
        /// Returns the FormId associated with the give Text value.
        /// </summary>
        /// <param name="text">the key to look up</param>
        /// <returns>the FormId matching that Text</returns>
        public FormId GetCustomPanelFormId(string text)
        {
            // Linear search over all panels; when names repeat, the first panel in dictionary
            // order wins. A null name matches only a panel whose Name is null.
            foreach (KeyValuePair<string, CustomControlPanel> pair in _panels)
            {
                if (pair.Value.Name == text)
                {
                    return pair.Value.FormId;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the custom panel name for the given FormId
        /// </summary>
        /// <param name="formId">the key to look up</param>
        /// <returns>the panelName matching the FormId</returns>
        public string GetCustomPanelName(FormId formId)
        {
            // May return null.
            CustomControlPanel panel = GetCustomPanel(formId);

            // Callers get an empty string, not null, for an unknown or null id.
            if (panel != null)
                return panel.Name;
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns the CustomControlPanel for a given panel name.
        /// </summary>
        /// <param name="panelName">the name of the panel to retreive</param>
        /// <returns>the CustomControlPanel whose name equals the given panel name: panelName</returns>
        public CustomControlPanel GetCustomPanel(string panelName)
        {
            return GetCustomPanel(GetCustomPanelFormId(panelName));
        }

        /// <summary>
        /// Returns the CustomControlPanel for a given formKey.
        /// </summary>
        /// <param name="formKey">the formKey of the panel to retreive</param>
        /// <returns>the CustomControlPanel whose key equals the given formKey: formKey</returns>
        public CustomControlPanel GetCustomPanel(FormId formId)
        {
            if (formId != null && _panels.ContainsKey(formId.ToString()))
            {
                return _panels[formId.ToString()];
            }

            return null;
        }

        /// <summary>
        /// Checks the database for the formId.  If found, a form proxy is created and returned to hold the
        /// FormID and its associated form. 
        /// </summary>
        /// <param name="formId">the id to search the database for</param>
        /// <returns>the object creeated from the database associated with the formKey</returns>
        public FormProxy GetFormProxy(FormId formId)
        {
            // Unlike the other lookups, a null formId is not checked here and would throw.
            if (_panels.ContainsKey(formId.ToString()))
            {
                CustomControlPanel panel = _panels[formId.ToString()];

                // The stored panel is not handed out; the form edits a copy, and the stored one is
                // replaced only through UpdateCustomPanelFormOnClose.
                CustomControlPanel newPanel = new CustomControlPanel();

                ControlPanelForm panelForm = new ControlPanelForm(panel, true);

                newPanel = panelForm.CopyForm(newPanel, true);
                if (newPanel == null) { return null; }

                // SIR 219 Custom Panel Editor Does not open when the application is not run as Admin
                // the form was getting currupted when dragged into a control because of the way the properties were
                //  get/set when the editor was opened by a non admin user.  the problen might be the way the 'resources
                // of the form were being manipulated.  
                //         This stops the custom form from being saved on drags and drops
                foreach (Control c in newPanel.Controls)
                {
                    // Drops are disabled on the copied panel's top-level controls so dragging onto
                    // it does not save over the custom form.
                    c.AllowDrop = false;
                }

                panel.PanelChanged = false;

                FormProxy fp = new FormProxy(newPanel, formId, new FormsAvailable(1), FormTypes.Custom);

                return fp;
            }

            return null;
        }

        /// <summary>
        /// Saves the panel panelName and writes it to the write stream.
        /// </summary>
        /// <param name="writeStream">the stream to read from</param>
        /// <param name="panelNames">a list of panel names to save</param>
        /// <returns>the stream that was passed in, or null when writing failed</returns>
        public Stream SavePanels(Stream writeStream, List<string> panelNames, bool isExport)
        {
            List<FormId> panelIds = new List<FormId>();

            foreach (string panelName in panelNames)
            {
                FormId id = GetCustomPanelFormId(panelName);

                if (id != null)
                {
                    panelIds.Add(id);
                }
            }

            return SavePanels(writeStream, panelIds, isExport);
        }

        /// <summary>
        /// Saves the panel panelName and writes it to the write stream.
        /// </summary>
        /// <param name="writeStream">the stream to read from</param>
        /// <param name="panelIds">a list of panel names to save</param>
        /// <returns>the stream that was passed in, or null when writing failed</returns>
        public Stream SavePanels(Stream writeStream, List<FormId> panelIds, bool isExport)
        {
            // The writer is not closed, so the caller keeps ownership of the stream and gets it
            // back open.
            XmlTextWriter xtw = new XmlTextWriter(writeStream, Encoding.UTF8);
            xtw.Formatting = Formatting.Indented;

            try
            {
                // Values are written in the serialization culture; the finally block pops it even
                // when writing fails.
                TeltaNexCulture.PushSerializationVenueCulture();

                // Only exports wrap the output in a Panels root, and only then is a final
                // WriteEndElement written.
                if (isExport)
                {
                    xtw.WriteStartElement("Panels");

                    xtw.WriteAttributeString("xml:lang", CultureInfo.CurrentCulture.IetfLanguageTag);
                    xtw.WriteAttributeString("Version", RegistryAccess.ApplicationKey);
                }

                // Increment the garbage collection Tag so panels can flag images they reference.
                ImageLibrarian.Instance.SetNextGarbageCollectionTag();

                // Mark all images used by exported custom panels so they won't be deleted
                // if there's a garbage collection on the Image Librarian while exporting.
                foreach (FormId formId in panelIds)
                {
                    if (_panels.ContainsKey(formId.ToString()))
                    {
                        _panels[formId.ToString()].MarkImages();
                    }
                }

                xtw.WriteStartElement("ImageLibrarian");
                ImageLibrarian.Instance.ToXml(xtw);
                xtw.WriteEndElement();

                foreach (FormId formId in panelIds)
                {
                    if (_panels.ContainsKey(formId.ToString()))
                    {
                        _panels[formId.ToString()].ToXml(xtw);
                    }
                }

                // Closes Panels on export.
                if (isExport)
                {
                    xtw.WriteEndElement();
                }

                xtw.Flush();
            }
            catch (Exception ex)
            {
                TeltaNexEventLog.TeltaNexLog.Log(ex);
                return null;
            }
            finally
            {
                TELTANEX.VALRIBEX.Utils.TeltaNexCulture.PopVenueCulture();
            }

            return writeStream;
        }

        /// <summary>
        /// Tries to co-op the form and restore it in the CustomFormModel
        /// </summary>
        /// <param name="fp">fp the FormProxy containing the form with associated Key</param>
        /// <returns>true if the form was loaded, false otherwise</returns>
        public bool LoadPanels(Stream stream)
        {
            List<CustomControlPanel> panels = GetNewPanelsFromStream(stream);
            // Every loaded panel is added with renaming, so name clashes are renamed rather than
            // dropped; the result is always true.
            foreach (CustomControlPanel panel in panels)
            {
                AddPanel(panel.Name, panel, true);
            }

            return true;
        }

        /// <summary>
        /// Looks at the stream and converts it to a list of CustomPanels, but doesn't add them to the model.
        /// </summary>
        /// <param name="stream">the stream to look at</param>
        /// <returns>the list of panels saved to the stream</returns>
        public List<CustomControlPanel> GetNewPanelsFromStream(Stream stream)
        {
            List<CustomControlPanel> panels = new List<CustomControlPanel>();
            bool ownImages = false;

            // Reading always starts from the beginning of the stream, whatever its current
            // position.
            stream.Seek(0, SeekOrigin.Begin);
            XmlTextReader xtrArray = new XmlTextReader(stream);

            try
            {
                xtrArray.WhitespaceHandling = WhitespaceHandling.None;
                // A null resolver keeps the reader from fetching external entities or DTDs.
                xtrArray.XmlResolver = null;
                while (xtrArray.Read())
                {
                    if (xtrArray.NodeType == XmlNodeType.Element)
                    {
                        switch (xtrArray.Name)
                        {
                            case "ImageLibrarian":
                                // Integrating is reset in finally so a failed read does not leave
                                // the librarian in integrating mode.
                                ImageLibrarian.Instance.Integrating = true;
                                ownImages = true;
                                ImageLibrarian.Instance.FromXml(xtrArray);
                                break;
                            case "Panel":
                                CustomControlPanel newPanel = new CustomControlPanel();
                                
                                // Panels are read in the serialization culture when it differs
                                // from the venue culture, so culture-sensitive values parse as
                                // they were written.
                                if (TeltaNexCulture.SerializationCulture.Equals(TeltaNexCulture.VenueCulture) == false)
                                {
                                    TeltaNexCulture.PushVenueCulture(TeltaNexCulture.SerializationCulture);
                                    try
                                    {
                                        newPanel.FromXml(xtrArray);
                                    }
                                    finally
                                    {
                                        TeltaNexCulture.PopVenueCulture();
                                    }
                                }
                                else
                                {
                                    // We are assuming that if the serialization culture is the same as the venue culture when running as versions
                                    // <= 3.0 file that either the culture is en-US or that it is a custom panel that does not contain any sensitive values.

                                    newPanel.FromXml(xtrArray);
                                }

                                panels.Add(newPanel);

                                break;
                        }
                    }
                    else if (xtrArray.NodeType == XmlNodeType.EndElement &&
                              xtrArray.Name == "Venue")
                    {
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                TeltaNexEventLog.TeltaNexLog.Log(ex);
                // Any error discards every panel read so far and yields an empty list, never a
                // partial one.
                return new List<CustomControlPanel>(0);
            }
            finally
            {
                if (xtrArray != null) { xtrArray.Close(); }

                // A panel of a venue file comes without images; the venue's images integrated
                // by VenueFileReader stay in force for its other panels.
                if (ownImages)
                {
                    ImageLibrarian.Instance.Integrating = false;
                }
            }

            return panels;
        }

        /// <summary>
        /// Returns a random number between 0 and MAX_FORM_ID_VALUE and makes sure its unique.
        /// </summary>
        /// <returns>a random unique number used as an id</returns>
        public FormId CreateNewCustomPanelFormId()
        {
            FormId formId = null;
            bool repeat = true;
            while (repeat)
            {
                repeat = false;

                // Ids fall in 0 to 2^24 - 1, i.e. 0 to 16,777,215, and the loop redraws until no
                // existing panel has the same id.
                int number = _randomNumberGenerator.Next(MAX_FORM_ID_VALUE);

                formId = new FormId(0, 0, (uint)number);

                foreach (KeyValuePair<string, CustomControlPanel> pair in _panels)
                {
                    // This uses FormId's == operator; if that compares references, a new instance
                    // never matches and the loop runs once.
                    if (pair.Value.FormId == formId) { repeat = true; break; }
                }
            }

            return formId;
        }

        // Added so that the Get Panel Name dialog calls could specify default names.
        public string GenerateUniqueName(string firstChoice, string secondChoice, bool useBrackets, bool addSpace, bool addNumberFirst)
        {
            string name;

            if (String.IsNullOrEmpty(firstChoice)) 
            { 
                name = secondChoice; 
            }
            else 
            { 
                name = firstChoice;
            }

            return GenerateUniqueName(name, useBrackets, addSpace, addNumberFirst, new List<string>());
        }

        #region GenerateUniqueName

        /// <summary>
        /// Passes an empty reserved list, so only current panel names count as taken.
        /// </summary>
        public string GenerateUniqueName(string nameBase, bool useBrackets, bool addSpace, bool addNumberFirst)
        {
            return GenerateUniqueName(nameBase, useBrackets, addSpace, addNumberFirst, new List<string>(0));
        }

        public string GenerateUniqueName(string nameBase, bool useBrackets, bool addSpace, bool addNumberFirst, List<string> reservedNames)
        {
            List<string> nameList = CreateReservedNames(reservedNames);

            // default count to 1.  we're either going to append the number +1 to the 
            // current base, or we're going to use the base as is.  Either way we need 1.
            int count = 1;

            string returnName;
            if (addNumberFirst)
            {
                returnName = FormatName(useBrackets, nameBase, count, addSpace, nameBase);
            }
            else
            {
                count = 0;  // in this case we're using the base name as is so we don't need the default count of 1.
                returnName = nameBase;
            }

            // continue to search for a name while we still have conflicts
            while (foundInPanelList(returnName, nameList)) 
            { 
                count++;
                returnName = FormatName(useBrackets, returnName, count, addSpace, nameBase);
            }

            return returnName;
        }

        private List<string> CreateReservedNames(List<string> reservedNames)
        {
            List<string> nameList = new List<string>();

            // add the reserved names to the list.
            if (reservedNames != null && reservedNames.Count > 0)
            {
                nameList.AddRange(reservedNames);
            }

            // Names of current panels are always reserved along with any caller-supplied ones.
            if (_panels.Count > 0)
            {
                nameList.AddRange(this.PanelNames);
            }

            return nameList;
        }

        private string FormatName(bool useBrackets, string returnName, int count, bool addSpace, string nameBase)
        {
            if (useBrackets)
            {
                returnName = TeltaNexCommon.SetNumberInBrackets(returnName, count);
            }
            else if (addSpace)
            {
                returnName = String.Format("{0} {1}", nameBase, count.ToString());
            }
            else
            {
                returnName = String.Format("{0}{1}", nameBase, count.ToString());
            }

            return returnName;
        }

        private bool foundInPanelList(string searchName, List<string> panelNames)
        {
            foreach (string name in panelNames)
            {
                if (name == searchName)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region ICustomFormNotification Members

        public event CustomPanelChanged PanelAdded;

        public event CustomPanelChanged PanelRemoved;

        public event CustomPanelChanged PanelChanged;

        public event PanelNameChanged PanelNameChanged;

        public bool RenamePanel(string oldName, string newName)
        {
            if (ContainsName(oldName))
            {
                return RenamePanel(GetCustomPanelFormId(oldName), newName);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Renames a form to a new name.
        /// </summary>
        /// <param name="oldName">the old name of this button</param>
        /// <param name="newName">the new name of this button</param>
        /// <returns></returns>
        internal bool RenamePanel(FormId panelId, string newName)
        {
            // A rename is refused only when the user may access the panel but not modify it.
            if (CheckPoint.IsAllowedCustomPanelAccess(panelId.ToString()) 
                && !CheckPoint.IsAllowedCustomPanelModify(panelId.ToString()))
            {
                return false;
            }

            if (_panels.ContainsKey(panelId.ToString()))
            {
                CustomControlPanel panel = _panels[panelId.ToString()];

                // Renaming to the same name returns false, so callers cannot tell it from a
                // failure.
                if (panel.Name == newName)
                {
                    return false;
                }
                else
                {
                    // A name clash shows a warning box, so this overload must run on the UI
                    // thread.
                    if (ContainsName(newName))
                    {
                        MessageBox.Show("Another custom panel already exists with the name '" + newName + "'.",
                                        TeltaNexStrings.APP_NAME + ": Name Conflict",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);

                        return false;
                    }

                    panel.Name = newName;

                    if (this.PanelNameChanged != null)
                    {
                        PanelNameChanged(panelId, newName);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the value of the form with the given key.
        /// </summary>
        /// <param name="key">the key to change</param>
        /// <param name="form">the new value to set</param>
        public void UpdateCustomPanelValue(FormId key, CustomControlPanel customControlPanel)
        {
            if (key != null && _panels.ContainsKey(key.ToString()))
            {
                // The replacement is stored under the old key; it is not checked that the new
                // panel's FormId matches it.
                _panels[key.ToString()] = customControlPanel;

                if (this.PanelChanged != null) { PanelChanged(key); }
            }
        }

        /// <summary>
        /// Tell all custom panels to update their system function binding to the current system.
        /// </summary>
        public void UpdatePanelSystemFunctions()
        {
            foreach (KeyValuePair<string, CustomControlPanel> kvp in _panels)
            {
                kvp.Value.UpdatePanelSystemFunctions();
            }
        }

        /// <summary>
        /// Updates the value of a form proxy
        /// </summary>
        /// <param name="form"></param>
        public void UpdateCustomPanelFormOnClose(ControlPanelForm panelForm)
        {
            // The form's own FormId picks the entry; a panel removed while its form was open is
            // not re-added.
            string key = panelForm.CustomForm.FormId.ToString();

            if (_panels.ContainsKey(key))
            {
                CustomControlPanel panel = _panels[key];

                CustomControlPanel newPanel = new CustomControlPanel();
                newPanel = panelForm.CopyForm(newPanel, false);
                // A failed copy leaves the stored panel unchanged and raises no event.
                if (newPanel != null)
                {
                    _panels[key] = newPanel;
                    if (PanelChanged != null) { PanelChanged(newPanel.FormId); }
                }
            }
        }

        #endregion

        #region ICustomPanelManager Members

        /// <summary>
        /// returns a custom panel FormId based on a name
        /// </summary>
        /// <param name="panelName">the name of the panel</param>
        /// <returns>the formid associated with the panelname</returns>
        public FormId PanelIdFromName(string panelName)
        {
            return GetCustomPanelFormId(panelName);
        }

        /// <summary>
        /// returns a custom panel name based on a FormId
        /// </summary>
        /// <param name="panelId">the Formid of the panel</param>
        /// <returns>the name associated with the formid</returns>
        public string PanelNameFromId(FormId panelId)
        {
            return GetCustomPanelName(panelId);
        }

        /// <summary>
        /// returns an array of panel names for all custom panels
        /// </summary>
        /// <returns>the array of names</returns>
        public String[] GetCustomPanelNames()
        {
            return this.PanelNames.ToArray();
        }

        /// <summary>
        /// The presets of the panel with this id, or null when there is no such panel.
        /// </summary>
        public TELTANEX.VALRIBEX.Storage.Presets.PresetCollection GetPanelPresets(FormId panelId)
        {
            CustomControlPanel panel = GetCustomPanel(panelId);
            return panel != null ? panel.PanelPresets : null;
        }

        /// <summary>
        /// Returns an array of all custom panels with a preset.
        /// </summary>
        /// <returns></returns>
        public string[] GetPresetCustomPanelNames()
        {
            List<string> panelNames = new List<string>();

            foreach (FormId panelId in PanelIds)
            {
                CustomControlPanel panel = GetCustomPanel(panelId);
                if (panel != null)
                {
                    // PanelPresets is assumed non-null here, unlike in RemovePanelPresets.
                    if (panel.PanelPresets.Count > 0)
                    {
                        panelNames.Add(panel.Name);
                    }
                }
            }

            // Names are sorted for display; other name lists keep dictionary order.
            panelNames.Sort();

            return panelNames.ToArray();
        }

        #endregion
    }
}
