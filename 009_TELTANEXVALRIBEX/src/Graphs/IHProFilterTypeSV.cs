namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// A state variable that holds a filter's type: the graphs read and set it as a FilterType.
    /// </summary>
    public interface IHProFilterTypeSV
    {
        FilterType Filter { get; set; }

        /// <summary>
        /// The types the variable can take, in the order of its values.
        /// </summary>
        FilterType[] UsableFilters { get; }
    }

    /// <summary>
    /// A state variable that switches a filter in or out.
    /// </summary>
    public interface IHProActiveSV
    {
        bool Active { get; set; }
    }

    /// <summary>
    /// A state variable that holds a FIR filter's response.
    /// </summary>
    public interface IHProResponseTypeSV
    {
    }

    /// <summary>
    /// A state variable that holds a filter's family (FIR or IIR).
    /// </summary>
    public interface IHProFIRFilterFamilySV
    {
    }
}
