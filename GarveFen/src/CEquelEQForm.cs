using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace GarveFen
{
    /// <summary>
    /// An equalizer window of one channel: a row per band (on, frequency, Q, gain, type; five
    /// parameters a band) and, for the input equalizer, its bypass.
    /// </summary>
    public class CEquelEQForm : CEquelForm
    {
        public CEquelEQForm(Node node, byte channel)
            : this(node, channel, "Input Equalizer", CQPanels.InEQ, CQObjects.InputFilters)
        {
        }

        protected CEquelEQForm(Node node, byte channel, string title, CQPanels panel, CQObjects objectClass)
            : base(node, title, channel, (uint)panel)
        {
            Object eq = Obj(panel, objectClass, channel);
            layout.Columns("On", "Frequency", "Q", "Gain", "Type");
            for (ushort band = 0; band * 5 + 4 < eq.StateVariables.Count; band++)
            {
                layout.AddRow("Band " + (band + 1), eq, (ushort)(band * 5), new TeltaNexOnOffButton(),
                    new TeltaNexSpinner(), new TeltaNexSpinner(), new TeltaNexSpinner(), new TeltaNexComboBox());
            }
            if (eq.StateVariables.Contains(40))
            {
                layout.Add("Bypass", new TeltaNexOnOffButton(), eq, 40);
            }
            FinishLayout();
        }
    }
}
