using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Gui.Wizard;
using TELTANEX.VALRIBEX.SAEngine.Undo;

namespace TELTANEX.VALRIBEX.Tests.Graphs
{
    /// <summary>
    /// Setting a graph up through its dialogs, as a user does it page by page and button by
    /// button.
    /// </summary>
    [TestFixture]
    public class WizardTests : GraphDeviceTests
    {
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static ICommand LastUndo()
        {
            Stack<ICommand> undo = Field<Stack<ICommand>>(Caretaker.Instance, "_undo");
            return undo.Count == 0 ? null : undo.Peek();
        }

        /// <summary>
        /// Picks a slot of the assignment control by its name and assigns a parameter of the
        /// device's compressor to it.
        /// </summary>
        private static void Assign(GraphAPSControl aps, string slot, string parameter)
        {
            ListView slots = Field<ListView>(aps, "slotList");
            foreach (ListViewItem row in slots.Items)
                row.Selected = row.SubItems[1].Text == slot;
            ListBox parameters = Field<ListBox>(aps, "parameterList");
            for (int i = 0; i < parameters.Items.Count; i++)
                if (parameters.Items[i].ToString().EndsWith(parameter))
                    parameters.SelectedIndex = i;
            Field<Button>(aps, "assignButton").PerformClick();
        }

        [Test]
        public void TheDynamicsWizardMakesACompressorGraphOfTheAssignedParameters()
        {
            TeltaNexDynProcessorGraph graph = new TeltaNexDynProcessorGraph();
            DynProcessorGraphWizard form = new DynProcessorGraphWizard();
            form.Graph = graph;
            form.Show();
            Application.DoEvents();
            Wizard wizard = Field<Wizard>(form, "wizard");
            Assert.IsFalse(wizard.NextEnabled);
            Field<CheckBox>(form, "compressorCheckBox").Checked = true;
            Assert.IsTrue(wizard.NextEnabled);
            wizard.Next();
            Field<NumericUpDown>(form, "numChannelsUpDown").Value = 2;
            wizard.Next();
            Assert.AreEqual(2, graph.Channels.Count);

            GraphAPSControl aps = Field<GraphAPSControl>(form, "graphAPSControl1");
            ListBox objects = Field<ListBox>(aps, "objectList");
            objects.SelectedIndex = 1;
            Assign(aps, "Threshold", "Threshold");
            Assign(aps, "Ratio", "Ratio");
            wizard.Next();

            Assert.IsTrue(form.IsDisposed || !form.Visible);
            Assert.AreEqual(DynGraphType.COMPRESSOR, graph.DynGraphType);
            TeltaNexCompressorCurve curve = (TeltaNexCompressorCurve)graph.Channels[0].Curves[0];
            Assert.AreEqual(4.0, curve.Ratio, 1e-6);
            _device.Comp.StateVariables[GraphDevice.CompThreshold].SetValue(this, -30f);
            Assert.AreEqual(-30.0, curve.Threshold, 1e-6);
            Assert.IsInstanceOf<UndoDynGraph>(LastUndo());
        }
    }
}
