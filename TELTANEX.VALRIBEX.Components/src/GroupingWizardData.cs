/*
 * Holds the settings a grouping wizard gathers: named groups of channels, each with value ranges
 * and feature flags, plus named pages with tab bounds, a table from Node to ChannelCollection, and
 * the panel's name and title. AddGroup and AddPage create entries with generated names, and
 * callers then read and edit them by index. Clone builds a new instance by replaying those adds
 * and copying every field. The clone gets its own lists and dictionary, but they hold the same
 * channel, node and collection entries as the source.
 */
using System.Collections.Generic;

using System.Collections;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    public class GroupingWizardData
    {
        // Identifiers
        private int groupId;

        /// <summary>
        /// Settings for one group: its channel type, member channels, min/max bounds for delay,
        /// gain and meter, and which controls it exposes.
        /// </summary>
        public class Group
        {
            private string name;
            private eChannelType channelType;
            private ArrayList channels;
            private double delayMin, delayMax;
            private double gainMin, gainMax;
            private double meterMin, meterMax;
            private bool hasGain, hasMeter, hasDelay, hasMute, hasSolo;
            private bool hasEQ;

            /// <summary>
            /// The double extremes leave every range open until a caller narrows it. Gain, meter,
            /// delay and mute start enabled, while solo and EQ start disabled.
            /// </summary>
            public Group()
            {
                channelType = eChannelType.Input;
                channels = new ArrayList();
                delayMin = double.MinValue;
                delayMax = double.MaxValue;
                gainMin = double.MinValue;
                gainMax = double.MaxValue;
                meterMin = double.MinValue;
                meterMax = double.MaxValue;
                hasGain = true;
                hasMeter = true;
                hasDelay = true;
                hasMute = true;
                hasSolo = false;
                hasEQ = false;
            }

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public eChannelType ChannelType
            {
                get { return channelType; }
                set { channelType = value; }
            }

            /// <summary>
            /// There is no setter, so callers fill the returned list in place, as Clone does.
            /// </summary>
            public ArrayList Channels
            {
                get { return channels; }
            }

            public double DelayMin
            {
                get { return delayMin; }
                set { delayMin = value; }
            }

            public double DelayMax
            {
                get { return delayMax; }
                set { delayMax = value; }
            }

            public double GainMin
            {
                get { return gainMin; }
                set { gainMin = value; }
            }

            public double GainMax
            {
                get { return gainMax; }
                set { gainMax = value; }
            }

            public double MeterMin
            {
                get { return meterMin; }
                set { meterMin = value; }
            }

            public double MeterMax
            {
                get { return meterMax; }
                set { meterMax = value; }
            }

            public bool HasGain
            {
                get { return hasGain; }
                set { hasGain = value; }
            }

            public bool HasMeter
            {
                get { return hasMeter; }
                set { hasMeter = value; }
            }

            public bool HasDelay
            {
                get { return hasDelay; }
                set { hasDelay = value; }
            }

            public bool HasMute
            {
                get { return hasMute; }
                set { hasMute = value; }
            }

            public bool HasSolo
            {
                get { return hasSolo; }
                set { hasSolo = value; }
            }

            public bool HasEQ
            {
                get { return hasEQ; }
                set { hasEQ = value; }
            }
        }

        private List<Group> groups;
        private int pageId;
        /// <summary>
        /// A page spans the tabs from firstTab to lastTab. Nothing here checks that firstTab is not
        /// greater than lastTab.
        /// </summary>
        public class Page
        {
            public string name;
            public int firstTab;
            public int lastTab;
        }

        private List<Page> pages;
        /// <summary>
        /// The setter can swap in a whole dictionary, which replaces the empty one the constructor
        /// creates.
        /// </summary>
        private Dictionary<Node, ChannelCollection> nodeChannelTable;
        private string panelName;
        private string panelTitle;
        /// <summary>
        /// Only the constructor, which sets it to false, and Clone touch this field in this class.
        /// </summary>
        public bool didFinish;

        public string PanelName
        {
            get { return panelName; }
            set { panelName = value; }
        }

        public string PanelTitle
        {
            get { return panelTitle; }
            set { panelTitle = value; }
        }

        public int NumGroups
        {
            get { return groups.Count; }
        }

        /// <summary>
        /// Returns a non-generic enumerator over the groups in insertion order, so each item comes
        /// out as object and callers cast it to Group.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return groups.GetEnumerator();
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException for any index outside 0 to NumGroups - 1.
        /// </summary>
        public Group this[int idx]
        {
            get { return groups[idx]; }
        }

        /// <summary>
        /// The counter is raised before the name is built, so on a fresh instance the first three
        /// calls produce Group1, Group2 and Group3.
        /// </summary>
        public void AddGroup()
        {
            Group g = new Group();
            groups.Add(g);
            groupId++;
            g.Name = "Group" + groupId.ToString();
        }

        /// <summary>
        /// RemoveAt shifts every later group down by one index.
        /// </summary>
        public void RemoveGroup(int idx)
        {
            groups.RemoveAt(idx);
            groupId--;
        }

        public int NumPages
        {
            get { return pages.Count; }
        }

        public Page GetPage(int idx)
        {
            return pages[idx];
        }

        /// <summary>
        /// Follows the same pattern as AddGroup: on a fresh instance the first call names its page
        /// Page1.
        /// </summary>
        public void AddPage()
        {
            Page p = new Page();
            pages.Add(p);
            pageId++;
            p.name = "Page" + pageId.ToString();
        }

        public void RemovePage(int idx)
        {
            pages.RemoveAt(idx);
            pageId--;
        }

        public Dictionary<Node, ChannelCollection> NodeChannelTable
        {
            get { return nodeChannelTable; }
            set { nodeChannelTable = value; }
        }

        /// <summary>
        /// panelTitle stays null until it is set.
        /// </summary>
        public GroupingWizardData()
        {
            groups = new List<Group>();
            groupId = 0;
            pages = new List<Page>();
            pageId = 0;
            nodeChannelTable = new Dictionary<Node, ChannelCollection>();
            panelName = "Group Panel";
            didFinish = false;
        }

        /// <summary>
        /// Each group and page is created through AddGroup or AddPage, and the generated name is
        /// then overwritten with the source's name. This leaves the clone's counters equal to its
        /// counts.
        /// </summary>
        public GroupingWizardData Clone()
        {
            GroupingWizardData gwd = new GroupingWizardData();
            gwd.panelName = this.panelName;
            gwd.panelTitle = this.panelTitle;
            gwd.didFinish = didFinish;

            foreach (Group g in this.groups)
            {
                gwd.AddGroup();
                Group g_clone = gwd[gwd.NumGroups - 1];
                g_clone.Name = g.Name;
                g_clone.ChannelType = g.ChannelType;
                // The ArrayList is not generic, so the foreach casts each item to Channel as it
                // goes.
                foreach (Channel c in g.Channels)
                    g_clone.Channels.Add(c);
                g_clone.DelayMin = g.DelayMin;
                g_clone.DelayMax = g.DelayMax;
                g_clone.GainMin = g.GainMin;
                g_clone.GainMax = g.GainMax;
                g_clone.MeterMin = g.MeterMin;
                g_clone.MeterMax = g.MeterMax;
                g_clone.HasGain = g.HasGain;
                g_clone.HasMeter = g.HasMeter;
                g_clone.HasDelay = g.HasDelay;
                g_clone.HasMute = g.HasMute;
                g_clone.HasSolo = g.HasSolo;
                g_clone.HasEQ = g.HasEQ;
            }

            foreach (Page p in pages)
            {
                gwd.AddPage();
                Page p_clone = gwd.GetPage(gwd.NumPages - 1);
                p_clone.name = p.name;
                p_clone.firstTab = p.firstTab;
                p_clone.lastTab = p.lastTab;
            }

            // Add cannot hit a duplicate key here, because the target dictionary starts empty and
            // the source keys are already distinct.
            foreach (KeyValuePair<Node, ChannelCollection> kvp in this.nodeChannelTable)
            {
                gwd.nodeChannelTable.Add(kvp.Key, kvp.Value);
            }

            return gwd;
        }
    }
}
