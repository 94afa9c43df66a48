// Plain form of a 009 graph type that the panels branch needs before the graphs branch lands
// (see the report of issue 9): drop this file when the real type comes into the 009 build.
using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Graphs
{
    public class TeltaNexEQGraph : TeltaNexComplexSVControl, IGraph
    {
        public string WidgetPanelName;
        public string WidgetPanelBName;
        public string SelectorPanelName;
        public string ChannelSelectorName;

        public void ClearAllParameters()
        {
        }
    }
}
