using System.Collections.Generic;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The master input window: the input sensitivity of every amplifier.
    /// </summary>
    public class XTi2MasterInputForm : XTi2MasterForm
    {
        public XTi2MasterInputForm(List<PanelNode> nodes)
            : base(nodes, "Input", 0)
        {
            layout.Add("Sensitivity", new TeltaNexComboBox(), ItemsOf(_NodeList, 1, 20, 0, 0));
            FinishLayout();
        }
    }
}
