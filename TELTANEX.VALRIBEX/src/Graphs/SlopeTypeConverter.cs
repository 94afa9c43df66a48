/*
 * Builds the drop-down choices for slope and filter properties of a TeltaNexEQCurve shown in a
 * property editor. The property's name selects a state-variable id, the curve supplies the
 * matching item, and if that item's value implements IHProFilterTypeSV its usable filters become
 * the list; otherwise the base converter's result is returned.
 */
using System.ComponentModel;

using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Graphs
{
    public class SlopeTypeConverter : TypeConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returning true restricts the property to the listed values, so free text is not
        /// accepted.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The cast throws if the edited object is not a TeltaNexEQCurve.
            TeltaNexEQCurve curve = (TeltaNexEQCurve)context.Instance;

            // Property names other than the three below leave svID at 0, so the lookup still runs
            // with that id.
            ushort svID = 0;
            switch (context.PropertyDescriptor.Name)
            {
                case "HighpassSlopeType":
                    svID = 24;
                    break;
                case "LowpassSlopeType":
                    svID = 27;
                    break;
                case "Filter":
                    svID = (ushort)DeEsserIndex.FILTER_TYPE;
                    break;
            }

            StateVariableItem filterItem = curve.GetPrimarySVItem(svID);
            if (filterItem != null && filterItem.SV != null && filterItem.SV is IHProFilterTypeSV)
            {
                IHProFilterTypeSV filterSV = (IHProFilterTypeSV)filterItem.SV;
                FilterType[] filters = filterSV.UsableFilters;
                string[] filterDesc = new string[filters.Length];
                for(int i = 0; i < filters.Length; i++)
                {
                    // Each usable filter's ToString text becomes one entry, keeping the filters'
                    // order.
                    filterDesc[i] = filters[i].ToString();
                }

                TypeConverter.StandardValuesCollection retColl =
                    new TypeConverter.StandardValuesCollection(filterDesc);

                return retColl;
            }

            // Reached when no item, no value, or a value of another type was found.
            return base.GetStandardValues(context);
        }
    }
}
