namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// A state variable that switches a band or processor on and off.
    /// </summary>
    public interface IHProActiveSV
    {
        bool Active { get; set; }
    }
}
