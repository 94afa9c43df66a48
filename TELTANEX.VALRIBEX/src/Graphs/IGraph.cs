/*
 * Lets a caller clear every parameter of a graph, whatever its type.
 */
namespace TELTANEX.VALRIBEX.Graphs
{
    public interface IGraph
    {
        void ClearAllParameters();
    }
}
