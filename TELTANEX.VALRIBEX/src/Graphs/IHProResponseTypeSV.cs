namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// A state variable that holds a FIR filter's response.
    /// </summary>
    public interface IHProResponseTypeSV
    {
    }
}
