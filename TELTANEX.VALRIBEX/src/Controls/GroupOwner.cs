using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// A group of controls (or of other groups) on a panel. Groups form trees: a control's
    /// GroupParent is the group it is in, and a group's GroupParent the group it is in. Each group
    /// has a Guid; saved controls name their group by it (ControlGroupIdentifier), and the group
    /// tree itself is saved as ControlGroupMap elements (MyGuid, ParentGuid), parents first.
    /// </summary>
    public class GroupOwner : IGroupable, IAlignable<Point>
    {
        private Guid _myGuid = Guid.NewGuid();
        private GroupOwner _parent;
        private List<IGroupable> _children = new List<IGroupable>();

        /// <summary>
        /// The group's identity in saved panels.
        /// </summary>
        public Guid MyGuid
        {
            get { return _myGuid; }
        }

        /// <summary>
        /// The number of controls and groups directly in this group.
        /// </summary>
        public int NumChildren
        {
            get { return _children.Count; }
        }

        #region IAlignable<Point> Members

        /// <summary>
        /// The rectangle the group's controls take up, in their parent's coordinates.
        /// </summary>
        private Rectangle Bounds
        {
            get
            {
                Rectangle bounds = Rectangle.Empty;
                foreach (IGroupable item in GetDiscreteItems())
                {
                    System.Windows.Forms.Control control = item as System.Windows.Forms.Control;
                    if (control != null)
                    {
                        bounds = bounds.IsEmpty ? control.Bounds : Rectangle.Union(bounds, control.Bounds);
                    }
                }
                return bounds;
            }
        }

        public int Width
        {
            get { return Bounds.Width; }
        }

        public int Height
        {
            get { return Bounds.Height; }
        }

        /// <summary>
        /// The group's top left corner; setting it moves every control of the group by the same
        /// amount.
        /// </summary>
        public Point Location
        {
            get { return Bounds.Location; }
            set
            {
                Point old = Bounds.Location;
                foreach (IGroupable item in GetDiscreteItems())
                {
                    System.Windows.Forms.Control control = item as System.Windows.Forms.Control;
                    if (control != null)
                    {
                        control.Location = new Point(control.Left + value.X - old.X, control.Top + value.Y - old.Y);
                    }
                }
            }
        }

        public Point AlignmentOriginOffset
        {
            get { return Point.Empty; }
        }

        public Point AlignmentSize
        {
            get { return new Point(Width, Height); }
        }

        public int Compare(IAlignable<Point> other, LayoutAxis axis, LayoutOrder order, bool useAnchorPoint)
        {
            return TeltaNexControl.PointCompare(Location, other.Location, axis, order);
        }

        #endregion

        #region IGroupable Members

        public IGroupable GroupParent
        {
            get { return _parent; }
            set { _parent = value as GroupOwner; }
        }

        public IGroupable GetTopLevelGroup()
        {
            return GetTopLevelGroupOwner(this);
        }

        /// <summary>
        /// Dissolves this group: its members move up into the group this one is in (or stand alone),
        /// and the group leaves its own parent. Returns the former members.
        /// </summary>
        public List<IGroupable> Ungroup()
        {
            List<IGroupable> members = new List<IGroupable>(_children);
            GroupOwner parent = _parent;
            if (parent != null)
            {
                parent._children.Remove(this);
                _parent = null;
            }
            _children.Clear();
            foreach (IGroupable member in members)
            {
                member.GroupParent = null;
                if (parent != null)
                {
                    parent.AddChild(member);
                }
            }
            return members;
        }

        /// <summary>
        /// Every control below this group, at any depth.
        /// </summary>
        public IEnumerable<IGroupable> GetDiscreteItems()
        {
            List<IGroupable> items = new List<IGroupable>();
            foreach (IGroupable child in _children)
            {
                GroupOwner group = child as GroupOwner;
                if (group != null)
                {
                    items.AddRange(group.GetDiscreteItems());
                }
                else
                {
                    items.Add(child);
                }
            }
            return items;
        }

        #endregion

        /// <summary>
        /// Puts a control or group into this group, taking it out of the group it was in.
        /// </summary>
        public void AddChild(IGroupable child)
        {
            GroupOwner oldParent = child.GroupParent as GroupOwner;
            if (oldParent != null)
            {
                oldParent._children.Remove(child);
            }
            child.GroupParent = this;
            _children.Add(child);
            IDiscreetGroupable item = child as IDiscreetGroupable;
            if (item != null)
            {
                item.ParentGuid = _myGuid;
            }
        }

        /// <summary>
        /// Makes a new group of the given controls and groups.
        /// </summary>
        public static IGroupable MakeNewGroup(IEnumerable<IGroupable> members)
        {
            GroupOwner group = new GroupOwner();
            foreach (IGroupable member in members)
            {
                group.AddChild(member);
            }
            return group;
        }

        /// <summary>
        /// The outermost group an item is in, or the item itself when it is in none.
        /// </summary>
        public static IGroupable GetTopLevelGroupOwner(IGroupable item)
        {
            IGroupable top = item;
            while (top.GroupParent != null)
            {
                top = top.GroupParent;
            }
            return top;
        }

        /// <summary>
        /// The outermost groups of a set of items, each once, in the order first met; an item in no
        /// group stands for itself.
        /// </summary>
        public static List<IGroupable> GetGroupOwnersForSet(IEnumerable<IGroupable> items)
        {
            List<IGroupable> tops = new List<IGroupable>();
            foreach (IGroupable item in items)
            {
                IGroupable top = GetTopLevelGroupOwner(item);
                if (!tops.Contains(top))
                {
                    tops.Add(top);
                }
            }
            return tops;
        }

        /// <summary>
        /// Copies the group trees (groups only, no controls), keeping the Guids, so controls can
        /// be put into the copy by their ParentGuid. Items that are no group are left out.
        /// </summary>
        public static IEnumerable<IGroupable> DuplicateGroupStructure(IEnumerable<IGroupable> tops)
        {
            List<IGroupable> copies = new List<IGroupable>();
            foreach (IGroupable top in tops)
            {
                GroupOwner group = top as GroupOwner;
                if (group != null)
                {
                    copies.Add(group.Duplicate());
                }
            }
            return copies;
        }

        private GroupOwner Duplicate()
        {
            GroupOwner copy = new GroupOwner();
            copy._myGuid = _myGuid;
            foreach (IGroupable child in _children)
            {
                GroupOwner group = child as GroupOwner;
                if (group != null)
                {
                    copy.AddChild(group.Duplicate());
                }
            }
            return copy;
        }

        /// <summary>
        /// Puts a control into the group of the tree whose Guid is the control's ParentGuid, if
        /// the tree has one.
        /// </summary>
        public static void InsertDiscreetItemsIntoGroupStructure(IGroupable top, IDiscreetGroupable item)
        {
            GroupOwner group = top as GroupOwner;
            if (group == null || item == null || item.ParentGuid == Guid.Empty)
            {
                return;
            }
            GroupOwner target = group.Find(item.ParentGuid);
            if (target != null)
            {
                target.AddChild(item);
            }
        }

        private GroupOwner Find(Guid guid)
        {
            if (_myGuid == guid)
            {
                return this;
            }
            foreach (IGroupable child in _children)
            {
                GroupOwner group = child as GroupOwner;
                GroupOwner found = group == null ? null : group.Find(guid);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives every group of a tree a new Guid, and its controls the new ParentGuid, so a
        /// copied tree stays apart from the one it was copied from.
        /// </summary>
        public static void GenerateNewGuidsForGroupingTree(IGroupable top)
        {
            GroupOwner group = top as GroupOwner;
            if (group == null)
            {
                return;
            }
            group._myGuid = Guid.NewGuid();
            foreach (IGroupable child in group._children)
            {
                IDiscreetGroupable item = child as IDiscreetGroupable;
                if (item != null)
                {
                    item.ParentGuid = group._myGuid;
                }
                GenerateNewGuidsForGroupingTree(child);
            }
        }

        #region XML

        /// <summary>
        /// Writes this group and the groups below it as ControlGroupMap elements, parents first.
        /// </summary>
        public void WriteGroupStructureToXml(XmlTextWriter w)
        {
            w.WriteStartElement("ControlGroupMap");
            WriteGroupGuidToXmlAttribute(w, "MyGuid");
            w.WriteAttributeString("ParentGuid", _parent == null ? Guid.Empty.ToString() : _parent._myGuid.ToString());
            w.WriteEndElement();
            foreach (IGroupable child in _children)
            {
                GroupOwner group = child as GroupOwner;
                if (group != null)
                {
                    group.WriteGroupStructureToXml(w);
                }
            }
        }

        /// <summary>
        /// Writes this group's Guid as an attribute of the element being written.
        /// </summary>
        public void WriteGroupGuidToXmlAttribute(XmlWriter w, string attributeName)
        {
            w.WriteAttributeString(attributeName, _myGuid.ToString());
        }

        /// <summary>
        /// The Guid in an attribute of the reader's element, or Guid.Empty when it is missing or
        /// no Guid.
        /// </summary>
        public static Guid ParseAttributeIntoGuid(XmlReader r, string attributeName)
        {
            string s = r.GetAttribute(attributeName);
            Guid guid;
            if (s != null && Guid.TryParse(s, out guid))
            {
                return guid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Makes the group a ControlGroupMap element describes; the reader stays on the element.
        /// </summary>
        public static GroupOwner LoadGroupDataFromReader(XmlReader r)
        {
            GroupOwner group = new GroupOwner();
            group._myGuid = ParseAttributeIntoGuid(r, "MyGuid");
            return group;
        }

        /// <summary>
        /// Links groups read from ControlGroupMap elements: each goes into the group whose Guid is
        /// its parent Guid (parentGuids holds them in the same order).
        /// </summary>
        public static void BuildGroupTree(List<GroupOwner> groups, List<Guid> parentGuids)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (parentGuids[i] == Guid.Empty)
                {
                    continue;
                }
                GroupOwner parent = groups.Find(delegate(GroupOwner g) { return g._myGuid == parentGuids[i]; });
                if (parent != null)
                {
                    parent.AddChild(groups[i]);
                }
            }
        }

        /// <summary>
        /// Reads the ControlGroupMap elements that follow the reader's position and returns the
        /// outermost groups; the reader is left on the first element after them.
        /// </summary>
        public static IEnumerable<IGroupable> BuildGroupStructureFromXml(XmlTextReader r)
        {
            List<GroupOwner> groups = new List<GroupOwner>();
            List<Guid> parentGuids = new List<Guid>();
            while (!r.EOF)
            {
                do
                {
                    r.Read();
                } while (!r.EOF && !r.IsStartElement());

                if (r.EOF || r.Name != "ControlGroupMap")
                {
                    break;
                }
                groups.Add(LoadGroupDataFromReader(r));
                parentGuids.Add(ParseAttributeIntoGuid(r, "ParentGuid"));
            }
            BuildGroupTree(groups, parentGuids);
            return groups.FindAll(delegate(GroupOwner g) { return g._parent == null; }).ConvertAll(delegate(GroupOwner g) { return (IGroupable)g; });
        }

        #endregion
    }
}
