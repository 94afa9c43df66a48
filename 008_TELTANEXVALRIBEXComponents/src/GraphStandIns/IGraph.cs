// Plain form of a 009 graph type that the panels branch needs before the graphs branch lands
// (see the report of issue 9): drop this file when the real type comes into the 009 build.
namespace TELTANEX.VALRIBEX.Graphs
{
    public interface IGraph
    {
        void ClearAllParameters();
    }
}
