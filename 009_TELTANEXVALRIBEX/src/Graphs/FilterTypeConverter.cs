using System.ComponentModel;

namespace TELTANEX.VALRIBEX.Graphs
{
    public class FilterTypeConverter : EnumConverter
    {
        public FilterTypeConverter() : base(typeof(FilterType)) { }
    }
}
