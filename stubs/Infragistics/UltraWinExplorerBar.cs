// Stand-in for the Infragistics explorer bar: groups with a header and a list of items, drawn as
// plain WinForms labels and links stacked from the top.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
    public enum UltraExplorerBarViewStyle
    {
        Default,
        Office2007
    }

    /// <summary>
    /// A bar of groups; a group's header opens and closes it, and clicking an item raises
    /// ItemClick. Hidden groups and items are left out.
    /// </summary>
    public class UltraExplorerBar : FlowLayoutPanel, ISupportInitialize
    {
        private readonly GroupsCollection _groups;
        private Appearance _appearance = new Appearance();
        private bool _initializing;

        public event ItemClickEventHandler ItemClick;

        public UltraExplorerBar()
        {
            _groups = new GroupsCollection(this);
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
        }

        public GroupsCollection Groups
        {
            get { return _groups; }
        }

        public Appearance Appearance
        {
            get { return _appearance; }
            set
            {
                _appearance = value;
                if (!value.BackColor.IsEmpty)
                {
                    BackColor = value.BackColor;
                }
                if (!value.ForeColor.IsEmpty)
                {
                    ForeColor = value.ForeColor;
                }
            }
        }

        /// <summary>
        /// Default, Solid and Raised all become a single-line WinForms border in this stub, so
        /// reading the property back gives Solid for any of them; the Infragistics bar draws each
        /// of these styles in its own way.
        /// </summary>
        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = (value == UIElementBorderStyle.None) ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        /// <summary>
        /// In this stub these view settings are only stored and change nothing on screen, unlike
        /// the Infragistics bar, which draws by its view style, flat mode, operating-system themes
        /// and image sizes.
        /// </summary>
        public Size ImageSizeLarge { get; set; }
        public Size ImageSizeSmall { get; set; }
        public DefaultableBoolean UseFlatMode { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public UltraExplorerBarViewStyle ViewStyle { get; set; }

        /// <summary>
        /// False keeps the bar's own right-click menu off (it has none here).
        /// </summary>
        public bool ShowDefaultContextMenu { get; set; }

        public void BeginInit()
        {
            _initializing = true;
        }

        public void EndInit()
        {
            _initializing = false;
            Rebuild();
        }

        /// <summary>
        /// Lays the visible groups and items out again.
        /// </summary>
        internal void Rebuild()
        {
            if (_initializing)
            {
                return;
            }
            SuspendLayout();
            Controls.Clear();
            foreach (UltraExplorerBarGroup group in _groups)
            {
                if (!group.Visible)
                {
                    continue;
                }
                Label header = new Label();
                header.Text = group.Text;
                header.Font = new Font(Font, FontStyle.Bold);
                header.AutoSize = true;
                header.Margin = new Padding(4, 8, 4, 2);
                header.Tag = group;
                header.Click += delegate { group.Expanded = !group.Expanded; };
                Controls.Add(header);
                if (!group.Expanded)
                {
                    continue;
                }
                foreach (UltraExplorerBarItem item in group.Items)
                {
                    if (!item.Visible)
                    {
                        continue;
                    }
                    LinkLabel link = new LinkLabel();
                    link.Text = item.Text;
                    link.AutoSize = true;
                    link.Margin = new Padding(16, 2, 4, 2);
                    link.LinkColor = ForeColor;
                    link.Tag = item;
                    UltraExplorerBarItem clicked = item;
                    link.LinkClicked += delegate { OnItemClick(clicked); };
                    Controls.Add(link);
                }
            }
            ResumeLayout();
        }

        protected virtual void OnItemClick(UltraExplorerBarItem item)
        {
            ItemClickEventHandler handler = ItemClick;
            if (handler != null)
            {
                handler(this, new ItemEventArgs(item));
            }
        }
    }

    public class GroupsCollection : List<UltraExplorerBarGroup>
    {
        private readonly UltraExplorerBar _bar;

        internal GroupsCollection(UltraExplorerBar bar)
        {
            _bar = bar;
        }

        public new void AddRange(IEnumerable<UltraExplorerBarGroup> groups)
        {
            foreach (UltraExplorerBarGroup group in groups)
            {
                group.Owner = _bar;
                Add(group);
            }
            _bar.Rebuild();
        }
    }

    public class ItemsCollection : List<UltraExplorerBarItem>
    {
        private readonly UltraExplorerBarGroup _group;

        internal ItemsCollection(UltraExplorerBarGroup group)
        {
            _group = group;
        }

        public new void AddRange(IEnumerable<UltraExplorerBarItem> items)
        {
            foreach (UltraExplorerBarItem item in items)
            {
                item.Group = _group;
                Add(item);
            }
            _group.Changed();
        }
    }

    /// <summary>
    /// A group of the bar: a header and its items.
    /// </summary>
    public class UltraExplorerBarGroup
    {
        private readonly ItemsCollection _items;
        private string _text = string.Empty;
        private bool _visible = true;
        private bool _expanded = true;

        public UltraExplorerBarGroup()
        {
            _items = new ItemsCollection(this);
        }

        internal UltraExplorerBar Owner { get; set; }

        public ItemsCollection Items
        {
            get { return _items; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; Changed(); }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; Changed(); }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; Changed(); }
        }

        internal void Changed()
        {
            if (Owner != null)
            {
                Owner.Rebuild();
            }
        }
    }

    /// <summary>
    /// An item of a group; Tag tells the program which one was clicked.
    /// </summary>
    public class UltraExplorerBarItem
    {
        private string _text = string.Empty;
        private bool _visible = true;

        internal UltraExplorerBarGroup Group { get; set; }

        public object Tag { get; set; }

        public string Text
        {
            get { return _text; }
            set { _text = value; Changed(); }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; Changed(); }
        }

        private void Changed()
        {
            if (Group != null)
            {
                Group.Changed();
            }
        }
    }

    public class ItemEventArgs : EventArgs
    {
        private readonly UltraExplorerBarItem _item;

        public ItemEventArgs(UltraExplorerBarItem item)
        {
            _item = item;
        }

        public UltraExplorerBarItem Item
        {
            get { return _item; }
        }
    }

    public delegate void ItemClickEventHandler(object sender, ItemEventArgs e);
}
