namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// A state variable that names its band for the graph's control block.
    /// </summary>
    public interface IHProBlockLabelSV
    {
        string BlockLabel { get; }
    }
}
