using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Copies one control's settings into another control of the same type: through the XML the
    /// control saves itself as (CopySerializableControl), or, for controls that cannot save
    /// themselves, property by property (CopyControl). Used when panels are copied, converted,
    /// duplicated or dragged.
    /// </summary>
    public static class TeltaNexControlHelper
    {
        /// <summary>
        /// Copies src into newCtrl through XML, keeping src's name. Same as
        /// CopySerializableControl(newCtrl, src, false, true).
        /// </summary>
        public static void CopySerializableControl(Control newCtrl, IXMLSerializableControl src)
        {
            CopySerializableControl(newCtrl, src, false, true);
        }

        /// <summary>
        /// Copies src into newCtrl through XML, keeping src's name. Same as
        /// CopySerializableControl(newCtrl, src, designerCopy, true).
        /// </summary>
        public static void CopySerializableControl(Control newCtrl, IXMLSerializableControl src, bool designerCopy)
        {
            CopySerializableControl(newCtrl, src, designerCopy, true);
        }

        /// <summary>
        /// Writes src as XML and reads that XML into newCtrl, so newCtrl gets all of src's saved
        /// settings, its children and its parameter bindings; a parameter control is then attached
        /// to its parameters.
        /// designerCopy: the XML is read with CopyFromXml, the designer's paste path, which gives
        /// copied children names that are free on the design surface; otherwise with FromXml.
        /// keepName: newCtrl takes src's name, unless a designer already has another component of
        /// that name; otherwise newCtrl keeps the name it had before the copy.
        /// A newCtrl that cannot read XML is copied property by property instead.
        /// </summary>
        public static void CopySerializableControl(Control newCtrl, IXMLSerializableControl src, bool designerCopy, bool keepName)
        {
            if (newCtrl == null || src == null)
            {
                return;
            }
            IXMLSerializableControl target = newCtrl as IXMLSerializableControl;
            if (target == null)
            {
                Control srcCtrl = src as Control;
                if (srcCtrl != null)
                {
                    CopyControl(newCtrl, srcCtrl, designerCopy, newCtrl.Container as IDesignerHost);
                }
                return;
            }

            string ownName = GetName(newCtrl);

            StringBuilder sb = new StringBuilder();
            XmlTextWriter w = new XmlTextWriter(new StringWriter(sb));
            try
            {
                w.WriteStartElement("Control");
                src.ToXml(w);
                w.WriteEndElement();
                w.Flush();
            }
            finally
            {
                w.Close();
            }

            XmlTextReader r = new XmlTextReader(new StringReader(sb.ToString()));
            try
            {
                r.WhitespaceHandling = WhitespaceHandling.None;
                r.XmlResolver = null;
                r.MoveToContent();
                if (designerCopy)
                {
                    target.CopyFromXml(r);
                }
                else
                {
                    target.FromXml(r);
                }
            }
            finally
            {
                r.Close();
            }

            Control srcControl = src as Control;
            string name = (keepName && srcControl != null) ? GetName(srcControl) : ownName;
            SetName(newCtrl, name);

            IHProSVControl svc = newCtrl as IHProSVControl;
            if (svc != null)
            {
                svc.Attach();
            }
        }

        /// <summary>
        /// Copies src's settings into newCtrl property by property, for controls that cannot save
        /// themselves as XML: every property that can be written and is shown in the designer and
        /// saved by it, except the name. Child controls are copied too (unless newCtrl made its own
        /// children): each child is created through host when there is one (so it is sited on the
        /// design surface), otherwise made directly, then copied the same way (through XML when it
        /// can save itself) and added to newCtrl. Without a host newCtrl also takes src's name. A
        /// property that cannot be copied is logged and skipped.
        /// </summary>
        public static void CopyControl(Control newCtrl, Control src, bool designerCopy, IDesignerHost host)
        {
            if (newCtrl == null || src == null)
            {
                return;
            }

            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(src);
            foreach (PropertyDescriptor pd in props)
            {
                if (pd.IsReadOnly || !pd.IsBrowsable || pd.Name == "Name" ||
                    pd.SerializationVisibility == DesignerSerializationVisibility.Hidden ||
                    typeof(IComponent).IsAssignableFrom(pd.PropertyType) ||
                    !pd.ComponentType.IsAssignableFrom(newCtrl.GetType()))
                {
                    continue;
                }
                try
                {
                    pd.SetValue(newCtrl, pd.GetValue(src));
                }
                catch (Exception e)
                {
                    TeltaNexLog.Log(0, logType.Warning, logCategory.Controls, logPriority.Low, DateTime.Now,
                        "Copy Control", "Property " + pd.Name + " of " + src.Name + " could not be copied: " + e.Message);
                }
            }

            if (host == null)
            {
                newCtrl.Name = (src.Site != null) ? src.Site.Name : src.Name;
            }

            // A control made of parts creates its own children, which are then already present.
            if (newCtrl.Controls.Count > 0)
            {
                return;
            }
            foreach (Control child in src.Controls)
            {
                try
                {
                    Control newChild = (host != null)
                        ? (Control)host.CreateComponent(child.GetType())
                        : (Control)Activator.CreateInstance(child.GetType());
                    ILiveControl live = newChild as ILiveControl;
                    if (live != null)
                    {
                        live.LiveControl = false;
                    }
                    IXMLSerializableControl xmlChild = child as IXMLSerializableControl;
                    if (xmlChild != null)
                    {
                        CopySerializableControl(newChild, xmlChild, designerCopy, host == null);
                    }
                    else
                    {
                        CopyControl(newChild, child, designerCopy, host);
                    }
                    newCtrl.Controls.Add(newChild);
                }
                catch (Exception e)
                {
                    TeltaNexLog.Log(e);
                }
            }
        }

        /// <summary>
        /// The control's name as the panel knows it: the designer's site name when sited.
        /// </summary>
        private static string GetName(Control ctrl)
        {
            IControlInfo info = ctrl as IControlInfo;
            if (info != null)
            {
                return info.CtrlName;
            }
            return (ctrl.Site != null) ? ctrl.Site.Name : ctrl.Name;
        }

        /// <summary>
        /// Renames the control, unless the name is empty, already its own, or taken by another
        /// component of the designer the control is sited in.
        /// </summary>
        private static void SetName(Control ctrl, string name)
        {
            if (string.IsNullOrEmpty(name) || name == GetName(ctrl))
            {
                return;
            }
            if (ctrl.Site != null && ctrl.Site.Container != null)
            {
                IComponent other = ctrl.Site.Container.Components[name];
                if (other != null && other != ctrl)
                {
                    return;
                }
            }
            IControlInfo info = ctrl as IControlInfo;
            if (info != null)
            {
                info.CtrlName = name;
            }
            else if (ctrl.Site != null)
            {
                ctrl.Site.Name = name;
            }
            else
            {
                ctrl.Name = name;
            }
        }
    }
}
