/*
 * Class attribute, allowed once per class, that names a panel and lists the node class IDs it
 * supports, with a genus marking it as a control or monitor panel; the constructor without a genus
 * assumes CONTROL.
 */
using System;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SupportedNodes : Attribute
    {
        public enum PanelGenus
        {
            CONTROL = 0,
            MONITOR = 1
        }

        public List<UInt16> ClassIDs;
        public string Name;
        public PanelGenus panelGenus;

        public SupportedNodes(UInt16[] classIDs, string name)
        {
            Name = name;
            panelGenus = PanelGenus.CONTROL;
            // The IDs are copied into a new list, so later changes to the array passed in do not
            // affect the attribute.
            ClassIDs = new List<ushort>();
            ClassIDs.AddRange(classIDs);
        }

        public SupportedNodes(UInt16[] classIDs, string name, PanelGenus genus)
        {
            Name = name;
            panelGenus = genus;
            ClassIDs = new List<ushort>();
            ClassIDs.AddRange(classIDs);
        }

        SupportedNodes()
        {
        }
    }       
}
