// Stand-in for CyriTix's graph helpers: building an EQ graph's channels and curves, choosing the
// curve that is selected first, and the colours of the curves.
using System.Drawing;
using CrownControlLibrary;
using TELTANEX.VALRIBEX.Graphs;

namespace CyriTix
{
    public static class BraveRiaGraphs
    {
        /// <summary>
        /// Gives a graph its channels, each with parametric EQ curves and crossover curves (a
        /// crossover block each), and builds them.
        /// </summary>
        public static void SetupTeltaNexFilterGraph(TeltaNexEQGraph graph, int channels, int curvesPerChannel, int blocksPerChannel)
        {
            graph.SetChannelCount(channels);
            graph.SetNumParametricCurvesPerChannel(curvesPerChannel);
            graph.SetNumCrossoverCurvesPerChannel(blocksPerChannel);
            graph.SpawnGraphCurveHierarchy();
        }

        /// <summary>
        /// Selects a curve (numbered from 1) of the first channel.
        /// </summary>
        public static void SelectDefaultFilter(TeltaNexEQGraph graph, int curve)
        {
            graph.SetSelectedCurve(curve - 1, 0);
        }
    }

    public static class WelteNex
    {
        /// <summary>
        /// The colour of a curve by its index: the colour of the channel with the next number.
        /// </summary>
        public static Color GetCurveColor(int index)
        {
            Color[][] colors = CrownColors.ChannelColors;
            return colors[1 + index % (colors.Length - 1)][0];
        }
    }
}
