namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// A state variable that holds a band's filter type, and the types its device offers.
    /// </summary>
    public interface IHProFilterTypeSV
    {
        FilterType Filter { get; set; }
        FilterType[] UsableFilters { get; }
    }
}
