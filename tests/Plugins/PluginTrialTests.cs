/*
 * Tries the XTi 2 amplifier offline the way a user would, through its windows rather than by
 * setting values directly. The product window and the crossover view are shown and their pictures
 * saved. A crossover frequency is then dragged with simulated mouse events on the view's graph.
 * Presets are stored and recalled through the preset dialog, which a ModalScript answers. Each
 * step builds on the amplifier state left by the one before, so the order inside the test matters.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CrownControlLibrary;
using NUnit.Framework;
using PrineRio;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.AccessControl;
using TELTANEX.VALRIBEX.Tests.Controls;
using Amp = PrineRio.PrineRio;

namespace TELTANEX.VALRIBEX.Tests.Plugins
{
    /// <summary>
    /// The XTi 2 as a user tries it offline: its product window and crossover panel (their
    /// pictures are saved in the temporary folder), a crossover frequency dragged on the graph,
    /// and a preset stored, changed away from and recalled, and an empty one recalled.
    /// </summary>
    [TestFixture]
    public class PluginTrialTests : PluginTests
    {
        /// <summary>
        /// DoEvents handles the window messages queued by Show, so the form is laid out and painted
        /// before its picture is saved or its controls are read.
        /// </summary>
        private static Form Show(FormProxy proxy)
        {
            proxy.Form.Show();
            Application.DoEvents();
            return proxy.Form;
        }

        /// <summary>
        /// The ModalScript answers the PresetDialog with the given preset number and OK while the
        /// store action runs, so no dialog waits for a user; nr is passed by reference and starts
        /// at 1.
        /// </summary>
        private static void Store(Form owner, CrownBaseNode node, ushort preset)
        {
            ushort nr = 1;
            using (new ModalScript(ModalScript.On<PresetDialog>(delegate(PresetDialog d) { d.PresetNumber = preset; d.DialogResult = DialogResult.OK; })))
            {
                CrownUtilsPresets.PresetStoreClickAction(owner, node, ref nr, new TeltaNexLabel());
            }
        }

        /// <summary>
        /// Same scripted dialog as Store, but runs the recall action, so the node takes the values
        /// kept in the chosen preset.
        /// </summary>
        private static void Recall(Form owner, CrownBaseNode node, ushort preset)
        {
            ushort nr = 1;
            using (new ModalScript(ModalScript.On<PresetDialog>(delegate(PresetDialog d) { d.PresetNumber = preset; d.DialogResult = DialogResult.OK; })))
            {
                CrownUtilsPresets.PresetRecallClickAction(owner, node, ref nr);
            }
        }

        [Test]
        public void AnXTi2IsSetUpOffline()
        {
            Amp amp = Make<Amp>(5);
            Form product = Show(amp.FormFactory(new FormId(5, 0, 0), FormTypes.CrownProductDefault));
            Form xover = Show(amp.FormFactory(new FormId(5, 0, amp.objXOver[0].Address), FormTypes.View));
            PanelPicture.Save(product, Path.Combine(Path.GetTempPath(), "xti2-product.png"));

            TeltaNexEQGraph graph = AccessControlTests.Field<TeltaNexEQGraph>(xover, "theGraph");
            TeltaNexCrossoverCurve channel1 = (TeltaNexCrossoverCurve)graph.Channels[0].Curves[0];
            // The graph converts frequency and gain to coordinates inside its margins, so the
            // margin is added to reach control pixels; the point lies on channel 1's curve at 100
            // Hz.
            int x = (int)graph.ConvertFreqToX(100) + graph.MarginWidth;
            int y = (int)graph.ConvertGainToY(channel1.ComputeGainDB(100)) + graph.MarginHeight;
            // Press on the curve point, move 40 pixels right at the same height, release: a drag
            // that moves the low-pass frequency up.
            ControlHost.Mouse(graph, "OnMouseDown", x, y);
            ControlHost.Mouse(graph, "OnMouseMove", x + 40, y);
            ControlHost.Mouse(graph, "OnMouseUp", x + 40, y);
            double dragged = amp.objXOver[0].StateVariables[(ushort)ParamVariable.FREQUENCY_LP].UnitValue;
            // The expected frequency is the one under the release point, with the margin taken off
            // again; the 2 Hz tolerance allows for rounding of pixel positions.
            Assert.AreEqual(graph.ConvertXToFreq(x + 40 - graph.MarginWidth), dragged, 2.0);
            PanelPicture.Save(xover, Path.Combine(Path.GetTempPath(), "xti2-crossover.png"));

            // Preset 3 keeps the dragged frequency; setting 80 afterwards proves the recall really
            // restores it.
            Store(product, amp, 3);
            amp.objXOver[0].StateVariables[(ushort)ParamVariable.FREQUENCY_LP].SetValue(this, 80f);
            Recall(product, amp, 3);
            Assert.AreEqual(dragged, amp.objXOver[0].StateVariables[(ushort)ParamVariable.FREQUENCY_LP].UnitValue, 0.01);

            // An empty preset holds no values, so recalling it puts every preset value back to
            // its default.
            Recall(product, amp, 5);
            // 100 is the default the recall of empty preset 5 puts back; the amp also reports 5 as
            // its current preset.
            Assert.AreEqual(100.0, amp.objXOver[0].StateVariables[(ushort)ParamVariable.FREQUENCY_LP].UnitValue, 0.01);
            Assert.AreEqual(5, amp.CurrentPresetNumber);
        }
    }
}
