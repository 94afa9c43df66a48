/*
 * Supplies a fixed drop-down list for a string property in a property grid. PanelConverter reports
 * that standard values exist and are exclusive, so only listed entries can be picked. Each request
 * rebuilds the list through LinkPanelVars from the custom panel names in Presets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
    #region panel visibility decls
    internal class LinkPanelVars
    {
        static List<string> _listOfPanels;

        public static List<string> GenerateSortedPanelList()
        {
            string[] panels = TELTANEX.VALRIBEX.Storage.Presets.CustomPanels.GetCustomPanelNames();
            // The shared static list is replaced on every call, so a list returned earlier keeps
            // its old contents.
            _listOfPanels = new List<string>();
            foreach (string item in panels)
            {
                _listOfPanels.Add(item);
            }
            // Sorting before the insert keeps "No Link" first however it would sort; duplicate
            // panel names are kept.
            _listOfPanels.Sort();
            _listOfPanels.Insert(0, "No Link");
            return _listOfPanels;
        }
    }

    public class PanelConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(LinkPanelVars.GenerateSortedPanelList());
        }
    }
    #endregion
}
