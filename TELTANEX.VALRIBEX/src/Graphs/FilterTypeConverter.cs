using System.ComponentModel;

using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// Lists a parametric band's filter types in the property grid: those its device offers
    /// (the filter type parameter's UsableFilters), or every type while it has none.
    /// </summary>
    public class FilterTypeConverter : EnumConverter
    {
        public FilterTypeConverter()
            : base(typeof(FilterType))
        {
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            TeltaNexEQCurve curve = context == null ? null : context.Instance as TeltaNexEQCurve;
            StateVariableItem item = curve == null ? null : curve.GetPrimarySVItem(StateVariableItem.NubIndex.FILTER);
            IHProFilterTypeSV filterSV = item == null || item.nubIdx != StateVariableItem.NubIndex.FILTER ? null : item.SV as IHProFilterTypeSV;
            if (filterSV != null && filterSV.UsableFilters != null)
            {
                return new StandardValuesCollection(filterSV.UsableFilters);
            }
            return base.GetStandardValues(context);
        }
    }
}
