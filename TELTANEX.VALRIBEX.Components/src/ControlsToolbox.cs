/*
 * Keeps an in-memory toolbox for a form designer, with ToolboxItems grouped by category name. The
 * constructor fills it by reflecting over the assembly that holds TeltaNexControl, and each
 * category is sorted by its order attribute, then by display name. The designer reads categories
 * and items, records the picked item with SetSelectedToolboxItem, and clears it through
 * SelectedToolboxItemUsed once the item is placed. Serializing passes the ToolboxItem object
 * straight through, so only ToolboxItem instances count as toolbox data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// The toolbox of the panel designer: every control of the controls library, under the
    /// category its attribute names (Controls, Containers, Graphics, Graphs), in toolbox order.
    /// A picked item is inserted into the designer window it points at (designForm).
    /// </summary>
    public class ControlsToolbox : IToolboxService
    {
        /// <summary>
        /// The designer window that has the focus, where picked items go.
        /// </summary>
        public ControlPanelForm designForm;

        /// <summary>
        /// Maps each category name to its items; keys come from CategoryAttributes in the
        /// constructor, or from AddToolboxItem when it is given a new category name.
        /// </summary>
        private Dictionary<string, List<ToolboxItem>> _categories = new Dictionary<string, List<ToolboxItem>>();
        /// <summary>
        /// The setter accepts any string, and nothing checks it against the keys of _categories.
        /// </summary>
        private string _selectedCategory = "Controls";
        private ToolboxItem _selectedItem;

        /// <summary>
        /// Order matters here: a type carrying several category attributes lands only in the first
        /// one listed, because AddAssembly stops at the first match.
        /// </summary>
        private static readonly KeyValuePair<Type, string>[] CategoryAttributes = new KeyValuePair<Type, string>[]
        {
            new KeyValuePair<Type, string>(typeof(TeltaNexControlAttribute), "Controls"),
            new KeyValuePair<Type, string>(typeof(TeltaNexContainerAttribute), "Containers"),
            new KeyValuePair<Type, string>(typeof(TeltaNexGraphicAttribute), "Graphics"),
            new KeyValuePair<Type, string>(typeof(TeltaNexGraphAttribute), "Graphs"),
        };

        public ControlsToolbox()
        {
            // Creating all four lists before reflection keeps each category in CategoryNames even
            // when no type belongs to it, and lets AddAssembly index _categories without a key
            // check.
            foreach (KeyValuePair<Type, string> category in CategoryAttributes)
            {
                _categories[category.Value] = new List<ToolboxItem>();
            }
            AddAssembly(typeof(TeltaNexControl).Assembly);
        }

        /// <summary>
        /// Adds the named controls of an assembly (a type needs its category attribute and a
        /// ToolboxName).
        /// </summary>
        public void AddAssembly(Assembly assembly)
        {
            // Holds the order values only for items created in this call; items from earlier calls
            // or from AddToolboxItem have no entry and sort as 100.
            Dictionary<ToolboxItem, int> order = new Dictionary<ToolboxItem, int>();
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that need a library this machine lacks (the WPF editors) are left out.
                types = e.Types;
            }
            foreach (Type type in types)
            {
                // ReflectionTypeLoadException.Types holds null in place of each type that failed
                // to load, so those entries are skipped here.
                if (type == null)
                {
                    continue;
                }
                object[] names = type.GetCustomAttributes(typeof(ToolboxNameAttribute), false);
                // Abstract types and types without ToolboxNameAttribute never reach the toolbox;
                // the first name attribute found supplies the display name.
                if (type.IsAbstract || names.Length == 0)
                {
                    continue;
                }
                foreach (KeyValuePair<Type, string> category in CategoryAttributes)
                {
                    if (type.GetCustomAttributes(category.Key, false).Length > 0)
                    {
                        ToolboxItem item = new ToolboxItem();
                        item.TypeName = type.FullName;
                        item.AssemblyName = type.Assembly.GetName();
                        item.DisplayName = ((ToolboxNameAttribute)names[0]).GetName();
                        object[] orders = type.GetCustomAttributes(typeof(ToolboxOrderAttribute), false);
                        // An item without ToolboxOrderAttribute gets 100, so an item with order 5
                        // sorts before unmarked items and one with order 200 sorts after them.
                        order[item] = orders.Length > 0 ? ((ToolboxOrderAttribute)orders[0]).GetOrder() : 100;
                        _categories[category.Value].Add(item);
                        break;
                    }
                }
            }
            // Every list is re-sorted, not only the ones this call added to, so hand-added items
            // also move, ranked as 100.
            foreach (List<ToolboxItem> items in _categories.Values)
            {
                items.Sort(delegate(ToolboxItem a, ToolboxItem b)
                {
                    int ao = order.ContainsKey(a) ? order[a] : 100;
                    int bo = order.ContainsKey(b) ? order[b] : 100;
                    // Equal orders fall back to display names under the current culture; for
                    // example, orders 10 "Knob", 100 "Label" and 100 "Button" give Knob, Button,
                    // Label.
                    return ao != bo ? ao.CompareTo(bo) : string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture);
                });
            }
        }

        public CategoryNameCollection CategoryNames
        {
            // The keys are copied, so the returned collection does not follow later changes, and
            // its order is the dictionary's enumeration order.
            get { return new CategoryNameCollection(new List<string>(_categories.Keys).ToArray()); }
        }

        public string SelectedCategory
        {
            get { return _selectedCategory; }
            set { _selectedCategory = value; }
        }

        public ToolboxItemCollection GetToolboxItems(string category)
        {
            List<ToolboxItem> items;
            // An unknown category yields an empty collection rather than an error.
            if (!_categories.TryGetValue(category, out items))
            {
                items = new List<ToolboxItem>();
            }
            return new ToolboxItemCollection(items.ToArray());
        }

        public ToolboxItemCollection GetToolboxItems()
        {
            // Categories are concatenated in dictionary enumeration order, each keeping its own
            // sorted order.
            List<ToolboxItem> all = new List<ToolboxItem>();
            foreach (List<ToolboxItem> items in _categories.Values)
            {
                all.AddRange(items);
            }
            return new ToolboxItemCollection(all.ToArray());
        }

        public ToolboxItemCollection GetToolboxItems(IDesignerHost host)
        {
            // The host is ignored, so every designer host shares the same toolbox.
            return GetToolboxItems();
        }

        public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host)
        {
            return GetToolboxItems(category);
        }

        public ToolboxItem GetSelectedToolboxItem()
        {
            return _selectedItem;
        }

        public ToolboxItem GetSelectedToolboxItem(IDesignerHost host)
        {
            return _selectedItem;
        }

        public void SetSelectedToolboxItem(ToolboxItem toolboxItem)
        {
            // Stores whatever is passed, null included; GetSelectedToolboxItem returns it until
            // SelectedToolboxItemUsed or another call here replaces it.
            _selectedItem = toolboxItem;
        }

        /// <summary>
        /// The designer calls this after it created the picked item on the surface.
        /// </summary>
        public void SelectedToolboxItemUsed()
        {
            _selectedItem = null;
        }

        public bool SetCursor()
        {
            // Returning false tells the caller that the toolbox set no cursor.
            return false;
        }

        public void AddToolboxItem(ToolboxItem toolboxItem)
        {
            // Items added without a category go to "Controls".
            AddToolboxItem(toolboxItem, "Controls");
        }

        public void AddToolboxItem(ToolboxItem toolboxItem, string category)
        {
            // A new category name gets its own list and then appears in CategoryNames; added items
            // are not checked for duplicates and stay unsorted until AddAssembly runs again.
            if (!_categories.ContainsKey(category))
            {
                _categories[category] = new List<ToolboxItem>();
            }
            _categories[category].Add(toolboxItem);
        }

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host)
        {
            AddToolboxItem(toolboxItem);
        }

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host)
        {
            AddToolboxItem(toolboxItem, category);
        }

        public void RemoveToolboxItem(ToolboxItem toolboxItem)
        {
            // List.Remove drops only the first equal entry from each category.
            foreach (List<ToolboxItem> items in _categories.Values)
            {
                items.Remove(toolboxItem);
            }
        }

        public void RemoveToolboxItem(ToolboxItem toolboxItem, string category)
        {
            List<ToolboxItem> items;
            if (_categories.TryGetValue(category, out items))
            {
                items.Remove(toolboxItem);
            }
        }

        public bool IsSupported(object serializedObject, IDesignerHost host)
        {
            // Every ToolboxItem is accepted; the host and filter attributes play no part.
            return serializedObject is ToolboxItem;
        }

        public bool IsSupported(object serializedObject, ICollection filterAttributes)
        {
            return serializedObject is ToolboxItem;
        }

        public bool IsToolboxItem(object serializedObject)
        {
            return serializedObject is ToolboxItem;
        }

        public bool IsToolboxItem(object serializedObject, IDesignerHost host)
        {
            return serializedObject is ToolboxItem;
        }

        public ToolboxItem DeserializeToolboxItem(object serializedObject)
        {
            // For anything other than a ToolboxItem, the as cast yields null.
            return serializedObject as ToolboxItem;
        }

        public ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host)
        {
            return serializedObject as ToolboxItem;
        }

        public object SerializeToolboxItem(ToolboxItem toolboxItem)
        {
            // The serialized form is the item object itself, so DeserializeToolboxItem gets back
            // the same reference.
            return toolboxItem;
        }

        /// <summary>
        /// No creator is stored, so data in other formats never becomes a toolbox item here.
        /// </summary>
        public void AddCreator(ToolboxItemCreatorCallback creator, string format)
        {
        }

        public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host)
        {
        }

        public void RemoveCreator(string format)
        {
        }

        public void RemoveCreator(string format, IDesignerHost host)
        {
        }

        /// <summary>
        /// Does nothing; the lists change only through AddAssembly and the add and remove methods.
        /// </summary>
        public void Refresh()
        {
        }
    }
}
