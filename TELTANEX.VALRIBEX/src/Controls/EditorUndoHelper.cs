using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shared by the property editors and designers that change a control in place (the editors
    /// whose property returns the control itself, and designer verbs): the property grid records
    /// no undo step for those, so they record it here through the panel's IUndoControl, which also
    /// tells the designer the property changed.
    /// </summary>
    internal static class EditorUndoHelper
    {
        /// <summary>
        /// Records that the property with code name propertyName of ctrl changed from oldValue to
        /// newValue.
        /// </summary>
        public static void RecordPropertyChange(Control ctrl, string propertyName, object oldValue, object newValue)
        {
            List<PropertyChangedItem> items = new List<PropertyChangedItem>();
            items.Add(new PropertyChangedItem(propertyName, oldValue, newValue));
            RecordPropertiesChange(ctrl, items);
        }

        /// <summary>
        /// Records several changes of ctrl as one undo step. The items carry code names; they are
        /// handed to the undo manager under the display names it looks properties up by. Without
        /// an undo manager (or in dev-studio mode) only the designer is told of the changes.
        /// </summary>
        public static void RecordPropertiesChange(Control ctrl, List<PropertyChangedItem> items)
        {
            if (ctrl == null || items == null || items.Count == 0)
            {
                return;
            }
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(ctrl.GetType());
            IDesignerHost host = GetHost(ctrl);
            IUndoControl undo = (host == null) ? null : host.GetService(typeof(IUndoControl)) as IUndoControl;
            TeltaNexControl teltaNexCtrl = ctrl as TeltaNexControl;
            bool devStudio = teltaNexCtrl != null && teltaNexCtrl.InDevStudioMode;

            if (undo != null && !devStudio)
            {
                PropertyChangedItem[] named = new PropertyChangedItem[items.Count];
                for (int i = 0; i < items.Count; i++)
                {
                    PropertyDescriptor pd = props.Find(items[i].PropertyName, false);
                    string name = (pd != null) ? pd.DisplayName : items[i].PropertyName;
                    named[i] = new PropertyChangedItem(name, items[i].OldValue, items[i].NewValue);
                }
                undo.CreatePropertiesChangedAction(ctrl, named);
                return;
            }

            IComponentChangeService changeService = (host == null) ? null : host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService != null)
            {
                foreach (PropertyChangedItem item in items)
                {
                    PropertyDescriptor pd = props.Find(item.PropertyName, false);
                    if (pd != null)
                    {
                        changeService.OnComponentChanging(ctrl, pd);
                        changeService.OnComponentChanged(ctrl, pd, item.OldValue, item.NewValue);
                    }
                }
            }
        }

        /// <summary>
        /// Runs reset on ctrl and records, as one undo step, every property in propertyNames
        /// (code names) whose value it changed.
        /// </summary>
        public static void RunUndoable(Control ctrl, string[] propertyNames, Action reset)
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(ctrl.GetType());
            object[] before = new object[propertyNames.Length];
            for (int i = 0; i < propertyNames.Length; i++)
            {
                PropertyDescriptor pd = props.Find(propertyNames[i], false);
                before[i] = (pd != null) ? pd.GetValue(ctrl) : null;
            }

            reset();

            List<PropertyChangedItem> changes = new List<PropertyChangedItem>();
            for (int i = 0; i < propertyNames.Length; i++)
            {
                PropertyDescriptor pd = props.Find(propertyNames[i], false);
                if (pd == null)
                {
                    continue;
                }
                object after = pd.GetValue(ctrl);
                if (!Object.Equals(before[i], after))
                {
                    changes.Add(new PropertyChangedItem(propertyNames[i], before[i], after));
                }
            }
            RecordPropertiesChange(ctrl, changes);
        }

        /// <summary>
        /// The designer host ctrl is sited in, or null outside a designer.
        /// </summary>
        public static IDesignerHost GetHost(Control ctrl)
        {
            IDesignerHost host = ctrl.Container as IDesignerHost;
            if (host == null && ctrl.Site != null)
            {
                host = ctrl.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            }
            return host;
        }
    }
}
