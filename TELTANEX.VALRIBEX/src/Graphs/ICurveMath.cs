namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// The response math a dynamics curve may be built with (see CurveMath).
    /// </summary>
    public interface ICurveMath
    {
    }
}
