namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// A state variable that holds a filter's family (FIR or IIR).
    /// </summary>
    public interface IHProFIRFilterFamilySV
    {
    }
}
