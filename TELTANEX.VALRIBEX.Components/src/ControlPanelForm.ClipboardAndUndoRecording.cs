/*
 * Handles the control panel form's clipboard, undo and edit commands. Importing reads
 * state-variable XML from the clipboard and attaches it to the selected controls. Exporting writes
 * the selected controls' state variables back out. Property changes, control removal, parameter
 * removal and edits, and moves each put an undo object on the shared Caretaker.Instance. The
 * bProcessingUndo flag stops these recorders from adding more entries while an undo is replayed or
 * change notifications are raised. UndoControl stores controls as XML until it can find and
 * destroy them. ClearCommandSetWorkaround uses reflection to drop the root designer's entries from
 * the designer command-status table.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms.Design;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Controls.APSE;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Utils;
using System.Reflection;
using TELTANEX.VALRIBEX.AccessControl;

#endregion


namespace TELTANEX.VALRIBEX.Components
{
    public partial class ControlPanelForm : Form, IServiceContainer, ISupportMenu, IUndoControl, IEditCommands, ISupportLayout<Point>
    {
        #region Member Data

        /// <summary>
        /// Static, so one value is shared by every ControlPanelForm instance.
        /// </summary>
        private static readonly int SPACING_DEFAULT = 10;

        // stores the data during each transaction of the move
        private static List<MoveData> moveTransactionData = null;

        // GUIDs for persisting attributes
        private static Guid GRIDSIZE_CHILD = new Guid(0xECD5EB7F, 0x1CD0, 0x3F82, 0x99, 0x97, 0x5E, 0x4C, 0x9A, 0xB9, 0xF3, 0x26);
        /// <summary>
        /// Static, so each key is shared by every form instance; the values are used as fixed
        /// identifiers and carry no other meaning here.
        /// </summary>
        private static Guid GRIDSIZE = new Guid(0xC7EC4CAC, 0x1E5, 0x3204, 0x80, 0x28, 0xD1, 0xF, 0x31, 0xA4, 0xBF, 0x62);
        private static Guid LOCKED = new Guid(0xD0FA27A4, 0x7CB1, 0x3A01, 0x8F, 0x4C, 0x19, 0xF4, 0xC5, 0x25, 0x29, 0x67);

        #endregion Member Data

        #region ISupportMenu Events

        /// <summary>
        /// Reads state variables from the clipboard and attaches them to every selected
        /// TeltaNexSVControl. Each control is checked and recorded on its own, so some controls can
        /// take the parameters while others show the message.
        /// </summary>
        private void importFromClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //check if there is a State Var to attach on the clipboard
            string format = "LAHiQnetParameter";

            // With no data in this format, the handler does nothing.
            if (Clipboard.ContainsData(format))
            {
                object sv = Clipboard.GetData(format);
                // Turns the raw clipboard object, either a MemoryStream or something else, into
                // the XML text the converter parses.
                string xml = ExtractLADataFromClipboard(sv);

                List<StateVariable> svs = SV_XmlConverter.DecodeXml(xml);
                
                //attach them to the selected controls (if any)
                List<Control> ctrllist = this.GetCtrlListFromSelection();

                // An empty selection means the decoded variables are simply dropped.
                if (ctrllist != null && ctrllist.Count > 0)
                {
                    //Adds to current SV list if control is of appropriate type
                    foreach (Control ctrl in ctrllist)
                    {
                        TeltaNexSVControl svctrl = ctrl as TeltaNexSVControl;
                        if (svctrl != null)
                        {
                            // first, test the controls to validate that all can be attached
                            bool canBeAttached = true;
                            // A fresh item list is built for each control, so controls never share
                            // StateVariableItem instances.
                            List<StateVariableItem> svitems = new List<StateVariableItem>();
                            foreach (StateVariable stateVar in svs)
                            {
                                svitems.Add(new StateVariableItem(stateVar));
                                // All variables must be compatible; a single incompatible one
                                // blocks the whole set for this control, though the loop still
                                // wraps the rest.
                                if (!svctrl.SVIsCompatable(stateVar))
                                {
                                    // one of the new svitem objects is not appropriate
                                    // for this control
                                    canBeAttached = false;
                                }
                            }
                            if (canBeAttached)
                            {
                                // The undo captures the control's current items before
                                // AddStateVariables changes them, so undoing restores the list as
                                // it was before the import.
                                UndoSVAttach undo = new UndoSVAttach(this, svctrl, svctrl.StateVariableItems, svitems.ToArray());
                                Caretaker.Instance.Add(undo);
                                svctrl.AddStateVariables(svitems);
                                this.UpdatePropertyGrid();
                            }
                            else
                            {
                                MessageBox.Show("Some of the parameters you attempted to attach" +
                                    " are not compatible with this control type." +
                                    "  The operation could not be completed.");
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Turns clipboard data into a string. A MemoryStream is decoded, every backslash is
        /// removed, and everything from the first NUL character on is cut off. Any other object
        /// goes through Convert.ToString, which gives an empty string for null.
        /// </summary>
        private string ExtractLADataFromClipboard(object obj)
        {
            string txt = "";

            if (obj is MemoryStream)
            {
                MemoryStream ms = ((MemoryStream)obj);
                string str2 = SV_XmlConverter.GetStringFromStream(ms);
                txt = str2.Replace("\\", "");
                int num = 0;
                // Example: text "<x/>\0\0" has its first NUL at index 4, so Substring(0, 4) keeps
                // "<x/>".
                if ((num = txt.IndexOf('\0')) >= 0)
                {
                    txt = txt.Substring(0, num);
                }
            }
            else
            {
                txt = System.Convert.ToString(obj);
            }
            
            return txt;
        }

        /// <summary>
        /// Gathers the state variables of every selected TeltaNexSVControl in selection order and
        /// puts their XML on the clipboard as a string. A variable shared by two controls is
        /// written twice.
        /// </summary>
        private void exportToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<Control> list = this.GetCtrlListFromSelection();

            // If some controls are selected but none is an SV control, the XML of an empty list is
            // still written.
            if (list != null && list.Count > 0)
            {
                // put out the xml of all of the selected controls to the clip board
                List<StateVariable> svs = new List<StateVariable>();
                foreach (object obj in list)
                {
                    TeltaNexSVControl ctrl = obj as TeltaNexSVControl;
                    if (ctrl != null)
                    {
                        foreach (StateVariableItem svItem in ctrl.StateVariableItems)
                        {
                            svs.Add(svItem.SV);
                        }
                    }
                }

                string str = SV_XmlConverter.ConvertToXml(svs);
                Clipboard.SetData("SAHiQnetParameter", str);
            }
        }

        #endregion ISupportMenu Events

        /// <summary>
        /// Holds the root DocumentDesigner's private command set and, on DoClear, removes that
        /// command set's handlers from the static command-status table. All access goes through
        /// private field names read by reflection.
        /// </summary>
        internal class ClearCommandSetWorkaround
        {
            object commandSet = null;
            
            internal ClearCommandSetWorkaround(DesignSurface designSurface)
            {
                IDesignerHost host = designSurface.GetService(typeof(IDesignerHost)) as IDesignerHost;

                // Without a designer host or root component, commandSet stays null and DoClear
                // does nothing.
                if (host == null || host.RootComponent == null) return;

                IDesigner designer = host.GetDesigner(host.RootComponent);
                DocumentDesigner docDesigner = designer as DocumentDesigner;

                // Reads a private field by name; if no such field exists in the type chain, the
                // result is null and DoClear becomes a no-op.
                commandSet = GetFieldValue(docDesigner, "commandSet");
            }             

            internal void DoClear()
            {
                if (commandSet == null) return;

                // The nested CommandSetItem type is looked up in the same assembly that defines
                // the command set, and its static hashtable is read with a null target object.
                Type type = commandSet.GetType().Assembly.GetType("System.Windows.Forms.Design.CommandSet+CommandSetItem");
                Hashtable hash = GetFieldValue(null, "commandStatusHash", type) as Hashtable;

                // need to modify copy, otherwise cannot delete items
                List<EventHandler> removeKeys = new List<EventHandler>();
                // Keys are gathered first because removing entries from a Hashtable while
                // enumerating it throws InvalidOperationException.
                foreach (EventHandler key in hash.Keys)
                {
                    // Only handlers bound to this designer's command set are removed; entries from
                    // other command sets stay in the shared table.
                    if (key.Target == commandSet)
                    {
                        removeKeys.Add(key);
                    }
                }
                foreach (EventHandler key in removeKeys)
                {
                    hash.Remove(key);
                }
            }

            /// <summary>
            /// GetField with NonPublic does not return private fields declared on a base class, so
            /// the search retries on each base type. It stops with null after System.Object has
            /// been checked.
            /// </summary>
            private static FieldInfo GetFieldInfo(object obj, string fieldName, Type objType)
            {
                FieldInfo info = objType.GetField(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.GetField);
                if (info != null)
                {
                    return info;
                }
                if (objType == typeof(object))
                {
                    return null;
                }
                return GetFieldInfo(obj, fieldName, objType.BaseType);
            }

            private static FieldInfo GetFieldInfo(object obj, string fieldName)
            {
                return GetFieldInfo(obj, fieldName, obj.GetType());
            }

            private static object GetFieldValue(object obj, string fieldName)
            {
                return GetFieldValue(obj, fieldName, obj.GetType());
            }

            /// <summary>
            /// Returns null rather than throwing when the field cannot be found; with a null obj
            /// the static field value is read.
            /// </summary>
            private static object GetFieldValue(object obj, string fieldName, Type type)
            {
                FieldInfo info = GetFieldInfo(obj, fieldName, type);
                if (info == null)
                {
                    return null;
                }
                return info.GetValue(obj);
            }

            /// <summary>
            /// Does nothing if the field cannot be found.
            /// </summary>
            private static void SetFieldValue(object obj, string fieldName, object fieldValue, Type type)
            {
                FieldInfo info = GetFieldInfo(obj, fieldName, type);
                if (info == null)
                {
                    return;
                }
                info.SetValue(obj, fieldValue);
            }

            private static void SetFieldValue(object obj, string fieldName, object fieldValue)
            {
                SetFieldValue(obj, fieldName, fieldValue, obj.GetType());
            }
        }

        #region UndoControl class
        private partial class UndoControl
        {
            /// <summary>
            /// Controls waiting to be serialized; after WriteData runs, CleanoutReferences clears
            /// this list and sets it to null.
            /// </summary>
            private List<Control> _ctrls;
            /// <summary>
            /// Filled during WriteData with each serialized control's index within its parent's
            /// Controls collection.
            /// </summary>
            private List<int> order = new List<int>();
            /// <summary>
            /// The form is found again by this id in RemoveControls, so no reference to the form
            /// itself is kept.
            /// </summary>
            private FormId formId;
            /// <summary>
            /// The XML snapshot built by WriteData and read back by RemoveControls.
            /// </summary>
            private string xmlCtrls;

            #region Public Methods
            /// <summary>
            /// Picks which controls to record. Parentless controls and controls directly on a
            /// CustomControlPanel are always kept. Any other control is skipped when its parent was
            /// already kept earlier in the loop, so the parent's XML covers it. A child listed
            /// before its parent is still kept.
            /// </summary>
            public UndoControl(ControlPanelForm form,List<Control> ctrls)
            {
                formId = form.form.FormId; 
                _ctrls = new List<Control>();

                bool onlyCustomForms = true;

                // An empty list leaves onlyCustomForms true, so WriteData runs at once and writes
                // a Count of zero.
                foreach (Control ctrl in ctrls)
                {
                    // A control without a parent is added; the data is written
                    // once it has got one
                    if (ctrl.Parent == null)
                    {
                        onlyCustomForms = false;
                        _ctrls.Add(ctrl);
                    }
                    // A control directly on the Custom Form is always added
                    else if (ctrl.Parent is CustomControlPanel)
                    {
                        _ctrls.Add(ctrl);
                    }
                    // Any other control is only added if its parent is not
                    // already in the list
                    else
                    {
                        // only add to this list if the parent is not already in the list
                        bool inList = true;
                        foreach (Control c in _ctrls)
                        {
                            if (ctrl.Parent == c)
                            {
                                inList = false;
                                break;
                            }
                        }
                        // inList is true here when no control already kept is this control's
                        // parent.
                        if (inList)
                        {
                            _ctrls.Add(ctrl);
                        }
                    }
                    
                }
                // Some controls have no parent yet, so wait for their parents to change
                if (!onlyCustomForms)
                {
                    // Every kept control is subscribed, not only the parentless ones, so each
                    // parent change rechecks the whole list.
                    foreach (Control ctrl in _ctrls)
                    {
                        ctrl.ParentChanged += new EventHandler(UndoCreateControl_ParentChanged);
                    }
                }
                // All controls have a parent, so write the data now
                else
                {
                    WriteData();
                }
              
            }

            #endregion

            /// <summary>
            /// Serializes the kept controls into xmlCtrls as a Controls element. Each
            /// IXMLSerializableControl gets a Parent or ParentNull element followed by its own XML.
            /// Afterwards it drops all control references and event subscriptions.
            /// </summary>
            private void WriteData()
            {
                order = new List<int>();

                StringBuilder sb = new StringBuilder();
                StringWriter sw = new StringWriter(sb);
                XmlTextWriter xw = new XmlTextWriter(sw);
                xw.Formatting = Formatting.Indented;
                try
                {
                    xw.WriteStartElement("Controls");
                    // Count is the number of kept controls, including any that are skipped below
                    // because they are not IXMLSerializableControl.
                    xw.WriteAttributeString("Count", _ctrls.Count.ToString());
                    foreach (Control ctrl in _ctrls)
                    {
                        if (ctrl is IXMLSerializableControl)
                        {
                            if (ctrl.Parent != null)
                            {
                                order.Add(ctrl.Parent.Controls.IndexOf(ctrl));
                                xw.WriteStartElement("Parent");
                                // A control whose parent is a TeltaNexTabControl2 is cast to
                                // TeltaNexTabPage2. Any other type throws here, and the catch then
                                // logs the error.
                                if (ctrl.Parent is TeltaNexTabControl2)
                                {
                                    TeltaNexTabPage2 page = (TeltaNexTabPage2)ctrl;
                                    TeltaNexTabControl2 tabControl = (TeltaNexTabControl2)page.Parent;
                                    // Example: the second page in the tab control gives TabIndex
                                    // 1.
                                    int tabIndex = tabControl.Controls.GetChildIndex(page);
                                    xw.WriteStartElement("ParentTabGroup");
                                    xw.WriteAttributeString("TabIndex", tabIndex.ToString());
                                    xw.WriteAttributeString("ParentID",
                                        ((IHProContainer)ctrl.Parent).ParentID.ToString());
                                    xw.WriteEndElement();
                                }
                                else if (ctrl.Parent is IHProContainer)
                                {
                                    xw.WriteStartElement("ParentContainer");
                                    xw.WriteAttributeString("ParentID",
                                        ((IHProContainer)ctrl.Parent).ParentID.ToString());
                                    xw.WriteEndElement();
                                }
                                else
                                {
                                    xw.WriteStartElement("ParentForm");
                                    xw.WriteAttributeString("Parent", "Form");
                                    xw.WriteEndElement();
                                }
                                xw.WriteEndElement();
                            }
                            else
                            {
                                xw.WriteStartElement("ParentNull");
                                xw.WriteAttributeString("Parent", "");
                                xw.WriteEndElement();
                            }
                            // Tab pages write their own element
                            if (ctrl is TeltaNexTabPage2)
                            {
                                ((TeltaNexTabPage2)ctrl).ToXml(xw);
                            }
                            else
                            {
                                xw.WriteStartElement("Control");
                                ((IXMLSerializableControl)ctrl).ToXml(xw);
                                xw.WriteEndElement();
                            }
                        }
                    }
                    xw.WriteEndElement();
                }
                catch (Exception e)
                {
                    // After a failure, the finally block still stores whatever XML was written
                    // before the exception.
                    CleanoutReferences();
                    TeltaNexEventLog.TeltaNexLog.Log(0, TeltaNexEventLog.logType.Error,
                        TeltaNexEventLog.logCategory.None, TeltaNexEventLog.logPriority.Low,
                        DateTime.Now, "UndoControl", e.ToString());
                }
                finally
                {
                    xw.Flush();
                    xmlCtrls = sb.ToString();
                    xw.Close();
                }

                // Runs again after the catch too; the second call returns at once because _ctrls
                // is already null.
                CleanoutReferences();
            }

            /// <summary>
            /// Unsubscribes the ParentChanged handlers so the controls no longer call back into
            /// this object, and drops the list.
            /// </summary>
            private void CleanoutReferences()
            {
                if (_ctrls == null)
                {
                    return;
                }
                foreach (Control ctrl in _ctrls)
                {
                    if (ctrl != null)
                    {
                        ctrl.ParentChanged -= new EventHandler(UndoCreateControl_ParentChanged);
                    }
                }
                _ctrls.Clear();
                _ctrls = null;
            }

            /// <summary>
            /// Called for each parent change of any subscribed control. Only once every kept
            /// control has a parent is the snapshot written. Writing unsubscribes all handlers, so
            /// it happens once.
            /// </summary>
            private void UndoCreateControl_ParentChanged(object sender, EventArgs e)
            {
                // make sure that each control has a proper parent
                bool allOK = true;
                foreach (Control ctrl in _ctrls)
                {
                    if (ctrl.Parent == null)
                    {
                        allOK = false;
                        break;
                    }
                }
                if (allOK)
                {
                    this.WriteData();
                }
            }


            /// <summary>
            /// Reads the snapshot and finds each recorded control on the form by site name, either
            /// directly or through a container's FindChildControl. It then destroys the found
            /// controls through the designer host. Tab pages are also taken out of their tab
            /// control first.
            /// </summary>
            protected void RemoveControls()
            {
                TextReader stringReader = new StringReader(this.xmlCtrls);
                XmlTextReader xtr = new XmlTextReader(stringReader);
                xtr.WhitespaceHandling = WhitespaceHandling.None;
                ControlPanelForm form = ControlPanelForm.LookupControlPanelForm(this.formId);
                // Raising the flag makes CreateRemoveControlsAction and the property recorders
                // return early, so destroying controls here records no new undo entries.
                form.bProcessingUndo = true;
                // The first read lands on the Controls root element, which holds the Count
                // attribute; int.Parse throws if that attribute is missing.
                xtr.Read();
                int count = int.Parse(xtr.GetAttribute("Count"));
                // The array has room for every counted control; index counts how many were
                // actually found, and only those are destroyed.
                Control[] ctrls = new Control[count];
                int index = 0;
                while (!xtr.EOF && index < count)
                {
                    xtr.Read();
                    if (xtr.Name == "Control")
                    {
                        string ctrlName = xtr.GetAttribute("Name");
                        // A Control element without a name is skipped; the loop simply reads on to
                        // the next node.
                        if (ctrlName == null || ctrlName == "")
                            continue;
                        xtr.ReadToNextSibling("Parent");
                        // Only the first match is taken, and a container's FindChildControl result
                        // that is the container itself is not counted as a match.
                        foreach (Control c in form.CustomForm.Controls)
                        {
                            if (c.Site != null && c.Site.Name == ctrlName)
                            {
                                ctrls[index] = c;
                                index++;
                                break;
                            }
                            else if (c is IHProContainer)
                            {
                                Control child = ((IHProContainer)c).FindChildControl(ctrlName);
                                if (child != null && child != c)
                                {
                                    ctrls[index] = child;
                                    index++;
                                    break;
                                }
                            }
                        }
                    }
                    else if (xtr.Name == "TabPage")
                    {
                        // handle page removal
                        string id = xtr.GetAttribute("Name");
                        foreach (Control c in form.CustomForm.Controls)
                        {                            
                            if (c is IHProContainer)
                            {
                                Control child = ((IHProContainer)c).FindChildControl(id);

                                if (child != null && child != c)
                                {
                                    TeltaNexTabControl2 tabControl = (TeltaNexTabControl2)child.Parent;
                                    // A tab page is removed from its tab control here, before the
                                    // final loop destroys it.
                                    tabControl.Controls.Remove(child);
                                    ctrls[index] = child;
                                    index++;
                                    break;
                                }
                            }
                        }
                    }
                    // A Parent element is stepped into and past one node so that reading continues
                    // with the next sibling element.
                    if (xtr.Name == "Parent")
                    {
                        xtr.Read();
                        if (xtr.Name == "ParentTabGroup")
                        {
                            string formParent = xtr.GetAttribute("Parent");
                            if (!string.IsNullOrEmpty(formParent))
                            {
                                string[] sParent = formParent.Split(new char[] { ':' });
                                int tabPageIndex = int.Parse(sParent[1]);
                            }
                            else
                            {
                                string tabIndex = xtr.GetAttribute("TabIndex");
                                if (!string.IsNullOrEmpty(tabIndex))
                                {
                                    int tabPageIndex = int.Parse(tabIndex);
                                }
                            }
                        }
                        xtr.Read();
                    }
                }

                xtr.Close();

                // Destruction happens after the reader is closed, in the order the controls were
                // found.
                for (int x = 0; x < index; x++)
                {
                    form.host.DestroyComponent(ctrls[x]);
                }
                form.bProcessingUndo = false;
            }
        }
        #endregion

        #region IUndoControl methods

        /// <summary>
        /// Lets other code turn undo recording off and on around its own changes.
        /// </summary>
        public void ChangeUndoProcessingFlag(bool on)
        {
            this.bProcessingUndo = on;
        }
        /// <summary>
        /// Records one property change and reports it to the designer's IComponentChangeService.
        /// The undo entry is added only when UndoProperty reports a new value, but the change
        /// notification is raised either way.
        /// </summary>
        public void CreatePropertyChangedAction(Control ctrl, string propertyName, object oldValue, object newValue)
        {
            // Returns while an undo is being replayed, so replaying does not record itself.
            if (bProcessingUndo == true)
            {
                return;
            }
            UndoProperty undo = new UndoProperty(ctrl, propertyName, oldValue, newValue, this);
            // It is necessary to check if this is a no-op, in which case we 
            // don't want to add the undo

            if (undo.HasNewValue)
            {
                // The flag is raised next, so any call back into these recorders caused by the
                // notifications returns early.
                Caretaker.Instance.Add(undo);
            }
            // turn off the undo machinery so we don't generate any more undo's
            bProcessingUndo = true;

            // get the component change service.
            IComponentChangeService service = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));

            // get the property descriptors to operate on.
            PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(ctrl.GetType());

            // find the property corresponding to the string name.
            PropertyDescriptor propertyDescriptor = propertyCollection.Find(undo.PropertyName, false);

            // if we got the property, notify the serivce of the transaction
            if (propertyDescriptor != null)
            {
                // The change is reported only if the type has a property descriptor whose name
                // matches exactly; the missing case sends no notification.
                service.OnComponentChanging(ctrl, propertyDescriptor);
                service.OnComponentChanged(ctrl, propertyDescriptor, oldValue, newValue);
            }

            // turn the undo machinery back on
            bProcessingUndo = false;

            // Selection info and the panel's changed flag are updated even when no undo entry was
            // added.
            this.UpdateSelectionInfo();
            ((CustomControlPanel)CustomForm).PanelChanged = true;
        }

        /// <summary>
        /// Records several property changes of one control as one UndoComposite, so a single undo
        /// reverts them all. Unlike the single-property version, every item is added to the
        /// composite without a new-value check.
        /// </summary>
        public void CreatePropertiesChangedAction(Control ctrl, PropertyChangedItem[] items)
        {
            // A null or empty item array records nothing and raises no notifications.
            if (bProcessingUndo == true || items == null || items.Length == 0)
            {
                return;
            }

            // turn off the undo machinery so we don't generate any more undo's
            bProcessingUndo = true;

            // get the component change service.
            IComponentChangeService service = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));

            // get the property descriptors to operate on.
            PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(ctrl.GetType());


            UndoComposite undoComposite = new UndoComposite();
            // find the property corresponding to the string name.
            for (int i = 0; i < items.Length; i++)
            {
                UndoProperty undo = new UndoProperty(ctrl, items[i].PropertyName, items[i].OldValue, items[i].NewValue, this);
                undoComposite.Add(undo);
                // Items with an empty property name are still part of the composite but raise no
                // change notification.
                if (!string.IsNullOrEmpty(undo.PropertyName))
                {
                    PropertyDescriptor propertyDescriptor = propertyCollection.Find(undo.PropertyName, false);

                    // if we got the property, notify the serivce of the transaction
                    if (propertyDescriptor != null)
                    {
                        service.OnComponentChanging(ctrl, propertyDescriptor);
                        service.OnComponentChanged(ctrl, propertyDescriptor,
                            items[i].OldValue, items[i].NewValue);
                    }
                }
            }

            Caretaker.Instance.Add(undoComposite);

            // turn the undo machinery back on
            bProcessingUndo = false;

            this.UpdateSelectionInfo();
            ((CustomControlPanel)CustomForm).PanelChanged = true;
        }

        /// <summary>
        /// Records a deletion as one UndoDeleteControl; nothing is recorded while an undo is
        /// replayed or a delete is in progress.
        /// </summary>
        public void CreateRemoveControlsAction(List<Control> ctrls)
        {
            // bProcessingUndo is set if this method is called from UndoProperty
            if (bProcessingUndo == true || bProcessingDelete == true)
            {
                return;
            }
            UndoDeleteControl undo = new UndoDeleteControl(this, ctrls);
            Caretaker.Instance.Add(undo);
            ((CustomControlPanel)CustomForm).PanelChanged = true;

        }
        /// <summary>
        /// Marks the application as dirty, and the panel as changed when a custom form exists.
        /// </summary>
        public void SetDirty()
        {
            iSimpleApp.IsDirty = true;
            if (CustomForm != null)
            {
                ((CustomControlPanel)CustomForm).PanelChanged = true;
            }
        }

        #endregion IUndoControl methods

        #region Context Menu event handlers

        /// <summary>
        /// Removes all parameters and system functions from the selected controls and records every
        /// change in one composite, so one undo restores them all. The composite is added even when
        /// nothing in it changed.
        /// </summary>
        private void OnRemoveParameters(object sender, EventArgs e)
        {
            List<Control> ctrllist = this.GetCtrlListFromSelection();
            if (ctrllist == null || ctrllist.Count == 0)
            {
                return;
            }

            // Needs to be composite
            UndoComposite undoComposite = new UndoComposite();

            foreach (Control ctrl in ctrllist)
            {
                IGraph graph = ctrl as IGraph;
                if (graph != null)
                {
                    // Graphs are cleared directly and get no entry in the composite.
                    graph.ClearAllParameters();
                }
                else
                {
                    TeltaNexSVControl svctrl = ctrl as TeltaNexSVControl;

                    //Only available when the number of StateVariables are more than 0.
                    if (svctrl != null && svctrl.StateVariableItems.Length > 0)
                    {
                        //Remove state variables for all SVcontrols
                        StateVariableItem[] svitems = new StateVariableItem[0];

                        // The undo captures the current items before they are replaced by the
                        // empty array.
                        UndoSVAttach undo = new UndoSVAttach(this, svctrl, svctrl.StateVariableItems, svitems);

                        undoComposite.Add(undo);

                        // Attach is given the empty array, which replaces the control's items; the
                        // undo above already holds the old ones.
                        svctrl.Attach(svitems);
                    }

                    //Unregister the ISystemFunctionSupport Control Callback objects
                    ISystemFunctionSupport callback = ctrl as ISystemFunctionSupport;
                    // The old system functions are captured in the undo before the property is set
                    // to null.
                    if (callback != null && callback.SystemFunctions != null)
                    {
                        // Storing a  Propertychange for delete and add undo/redo propertychange action

                        UndoSystemFunctions undo = new UndoSystemFunctions(this, callback,
                                    callback.SystemFunctions, null);

                        undoComposite.Add(undo);
                        callback.SystemFunctions = null;
                    }
                }
            }
            //Add as Undo composite
            Caretaker.Instance.Add(undoComposite);

            this.UpdatePropertyGrid();
            this.UpdateSelectionInfo();
        }

        /// <summary>
        /// Opens the editor that fits the one selected control. Zero or several selected controls
        /// show a message instead. Each specialised editor returns true when something changed, and
        /// only then is the property grid refreshed.
        /// </summary>
        private void OnEditParameters(object sender, EventArgs e)
        {
            List<Control> ctrllist = this.GetCtrlListFromSelection();
            if (ctrllist == null || ctrllist.Count != 1)
            {
                //There might be a chance to edit more than one control at a time and should return 
                //when empty selection. 
                MessageBox.Show("Must have a control selected to use this feature");
                return;
            }

            TeltaNexSVControl svctrl = ctrllist[0] as TeltaNexSVControl;

            if (svctrl != null)
            {
                if (svctrl is TeltaNexDynProcessorGraph)
                {
                    if (DynProcessorGraphEditor.DisplayDynamicGraphWizard((TeltaNexDynProcessorGraph)svctrl))
                    {
                        this.UpdatePropertyGrid();
                    }
                }
                else if (svctrl is TeltaNexMVSlider)
                {
                    if (SVEleEditor.DisplayMVSEditorWithUndo((TeltaNexMVSlider)svctrl))
                    {
                        this.UpdatePropertyGrid();
                    }
                }
                else if (svctrl is TeltaNexEQGraph)
                {
                    if (EQGraphEditor.EditGraph(svctrl))
                    {
                        this.UpdatePropertyGrid();
                    }
                }
                else if (svctrl is TeltaNexRotaryEncoder)
                {
                    if (RotaryEncoderEditor.DisplayRotaryEditorWithUndo((TeltaNexRotaryEncoder)svctrl))
                    {
                        this.UpdatePropertyGrid();
                    }
                }
                else if (svctrl is TeltaNexSelectorButton)
                {
                    // do nothing
                }
                else if (svctrl is TeltaNexComplexSVControl)
                {
                    // do nothing complicated controls take care of themselves
                }
                else
                {
                    // Any other SV control uses the generic editor, seeded with the control's type
                    // and current items.
                    APSEditor editor = new APSEditor(false);
                    editor.ControlType = svctrl.ControlType;
                    editor.SVControlToEdit = svctrl;
                    editor.StateVariableItems = svctrl.StateVariableItems;

                    if (editor.ShowDialog() == DialogResult.OK)
                    {
                        // The old items are kept before assignment so the undo entry can restore
                        // them.
                        StateVariableItem[] oldvalue = svctrl.StateVariableItems;

                        // Set the new properties
                        svctrl.StateVariableItems = editor.StateVariableItems;

                        this.UpdatePropertyGrid();
                        IDesignerHost host = (IDesignerHost)svctrl.Container;
                        // The undo is recorded through whatever IUndoControl the control's
                        // designer host provides. That call also raises the change notifications
                        // and marks the panel changed.
                        IUndoControl undoService = (IUndoControl)host.GetService(typeof(IUndoControl));
                        undoService.CreatePropertyChangedAction(svctrl,
                            "State Variable Items", oldvalue,
                            svctrl.StateVariableItems);
                        TeltaNexStorage.IsDirty = true;
                    }
                    // The editor is disposed whether the dialog returned OK or not.
                    editor.Dispose();
                }
            }
        }

        #endregion Context Menu eveent handlers

        #region IEidtCommands Members

        /// <summary>
        /// Moves each element by its delta and records the moves for undo. The recorded delta is
        /// the one actually applied after truncation to whole pixels. Example: a location of (10,
        /// 20) with delta (3.7, -1.2) becomes (13, 18), so (3, -2) is recorded.
        /// </summary>
        public void Move(Dictionary<IAlignable<Point>, Vector2D> elementDeltas)
        {
            Dictionary<IAlignable<Point>, Vector2D> movedDeltas = new Dictionary<IAlignable<Point>, Vector2D>();

            // Adjust for wiggles
            foreach (KeyValuePair<IAlignable<Point>, Vector2D> kvp in elementDeltas)
            {
                Point cur = kvp.Key.Location;
                // The casts truncate toward zero, so fractional parts of the sum are dropped.
                kvp.Key.Location = new Point((int)(cur.X + kvp.Value.X), (int)(cur.Y + kvp.Value.Y));
                movedDeltas.Add(kvp.Key, new Vector2D(kvp.Key.Location.X - cur.X, kvp.Key.Location.Y - cur.Y));
            }

            // Must run after the locations have changed, because old locations are derived from
            // current location minus delta.
            this.SetupUndoMove(movedDeltas);

            // The current selection is captured before clearing and then set again, so the same
            // components stay selected.
            ISelectionService sel = GetService(typeof(ISelectionService)) as ISelectionService;
            //Hack:  This will force the property browser to refresh
            object[] objSelObj = this.GetSelection();
            sel.SetSelectedComponents(null);
            sel.SetSelectedComponents(objSelObj);
        }

        /// <summary>
        /// Builds one UndoMove for the whole operation, so a single undo puts every moved element
        /// back. Controls are recorded directly. For any other key, each discrete item of its
        /// GroupOwner is recorded with the group's delta.
        /// </summary>
        private void SetupUndoMove(Dictionary<IAlignable<Point>, Vector2D> elementDeltas)
        {
            List<Control> ctrllist = new List<Control>();
            ArrayList moveList = new ArrayList();

            foreach (KeyValuePair<IAlignable<Point>, Vector2D> element in elementDeltas)
            {
                Control control = element.Key as Control;
                Vector2D delta = element.Value;
                if (control != null)
                {
                    /// <summary>
                    /// Control Level Undo activity.
                    /// </summary>
                    ctrllist.Add(control);
                    // Every control goes into ctrllist, but only those with a parent history get a
                    // move record.
                    this.SetupUndoMoveForControl(control, delta, ref moveList);
                }
                else
                {
                    /// <summary>
                    /// Group Level Undo activity.
                    /// </summary>
                    GroupOwner owner = element.Key as GroupOwner;
                    // A non-Control key is treated as a GroupOwner, and each member control is
                    // handled like a directly moved one.
                    foreach (IGroupable group in owner.GetDiscreteItems())
                    {
                        IDiscreetGroupable item = (IDiscreetGroupable)group;
                        Control groupControl = item as Control;
                        ctrllist.Add(groupControl);
                        SetupUndoMoveForControl(groupControl, delta, ref moveList);
                    }
                }
            }

            /// <summary>
            /// Adds the Caretaker instance to a Transaction(Group) or
            /// an independent Control.
            /// </summary>
            
           Caretaker.Instance.Add(new UndoMove(this, ctrllist, moveList));

            // Any operation moves the items to the desired spot on the form. Hence the Property window has to be updated 
            // with the latest location.X and location.Y values.
            this.PropertyEditor.Refresh();
        }

        /// <summary>
        /// Rebuilds the pre-move location from the current location and the applied delta. Example:
        /// the current location (13, 18) with delta (3, -2) gives (10, 20). A record is made only
        /// for controls in ctrlsParentHash, and it uses their stored old parent.
        /// </summary>
        private void SetupUndoMoveForControl(Control control, Vector2D delta, ref ArrayList moveList)
        {
            Point oldLocation = new Point(control.Location.X - (int)delta.X, control.Location.Y - (int)delta.Y);
            ControlPanelForm.UndoMove.MoveData data;

            // Record the action if the control has a parent history
            if (ctrlsParentHash.ContainsKey(control))
            {
                // The control already has a record
                Control parent = (ctrlsParentHash[control] as ControlPanelForm.ControlParentHistory).oldParent;
                data = new ControlPanelForm.UndoMove.MoveData(oldLocation, control.Location, parent);
                moveList.Add(data);                
            }
        }

        /// <summary>
        /// Edge and centre helpers read alignment reference values from an element's location and
        /// size.
        /// </summary>
        private static double GetLeft(IAlignable<Point> element)
        {
            return element.Location.X;
        }
        private static double GetHorizontalCenter(IAlignable<Point> element)
        {
            return element.Location.X + element.Width / 2;
        }
        private static double GetRight(IAlignable<Point> element)
        {
            return element.Location.X + element.Width;
        }
        private static double GetTop(IAlignable<Point> element)
        {
            return element.Location.Y;
        }
        private static double GetVerticalCenter(IAlignable<Point> element)
        {
            return element.Location.Y + element.Height / 2;
        }
        private static double GetBottom(IAlignable<Point> element)
        {
            return element.Location.Y + element.Height;

        }

        #region Unused Code

        /// <summary>
        /// Gap between the right edge of element and the left edge of nextElement. Example: X 10,
        /// width 50 and a next X of 70 give 10; overlap gives a negative value.
        /// </summary>
        private static double GetHorizontalSpacing(IAlignable<Point> element, IAlignable<Point> nextElement)
        {
            Point point = nextElement.Location;
            return point.X - (element.Location.X + element.Width);
        }
        private static double GetX(IAlignable<Point> element)
        {
            return element.Location.X;
        }
        /// <summary>
        /// Gap between the bottom edge of element and the top edge of nextElement; overlap gives a
        /// negative value.
        /// </summary>
        private static double GetVerticalSpacing(IAlignable<Point> element, IAlignable<Point> nextElement)
        {
            Point point = nextElement.Location;
            return point.Y - (element.Location.Y + element.Height);
        }

        private static double GetY(IAlignable<Point> element)
        {
            return element.Location.Y;
        }
        #endregion Unused Code
        #endregion IEidtCommands Members
    }

    
}
