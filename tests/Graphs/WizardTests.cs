/*
 * These tests set graphs up through their setup dialogs, reaching the dialogs' private controls by
 * reflection and clicking them as a user would. They then check the channels and curves that
 * result, that each curve follows the device parameter assigned to it, and what was recorded for
 * undo. A modal dialog blocks the test thread, so the steps for it are queued with Script before
 * the call that opens it, and a UI timer runs them from inside the dialog's message loop. Every
 * test leaves entries on the shared undo history, which the teardown empties.
 */
using System;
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
        /// <summary>
        /// Reads a private instance field by its exact name. If the name is wrong, GetField returns
        /// null and the call throws NullReferenceException; if the type is wrong, the cast throws
        /// InvalidCastException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Returns the newest entry on the caretaker's undo stack without removing it. An empty
        /// stack gives null, so the caller's type assertion fails instead of Peek throwing.
        /// </summary>
        private static ICommand LastUndo()
        {
            Stack<ICommand> undo = Field<Stack<ICommand>>(Caretaker.Instance, "_undo");
            return undo.Count == 0 ? null : undo.Peek();
        }

        /// <summary>
        /// Takes what the dialogs recorded off the program-wide undo history: undoing a graph's
        /// step shows a message box, which would stop a later test undoing the history.
        /// </summary>
        [TearDown]
        public void ForgetUndoSteps()
        {
            Field<Stack<ICommand>>(Caretaker.Instance, "_undo").Clear();
            Field<Stack<ICommand>>(Caretaker.Instance, "_redo").Clear();
        }

        /// <summary>
        /// Picks a slot of the assignment control by its name and assigns a parameter of the
        /// device's compressor to it.
        /// </summary>
        private static void Assign(GraphAPSControl aps, string slot, string parameter)
        {
            // Selects the one row whose second column equals the slot name and deselects all the
            // others. A name that matches no row leaves nothing selected.
            ListView slots = Field<ListView>(aps, "slotList");
            foreach (ListViewItem row in slots.Items)
                row.Selected = row.SubItems[1].Text == slot;
            ListBox parameters = Field<ListBox>(aps, "parameterList");
            // If more than one item matches, the last one stays selected. If none matches, the
            // selection that was there before is kept.
            for (int i = 0; i < parameters.Items.Count; i++)
                if (parameters.Items[i].ToString() == parameter)
                    parameters.SelectedIndex = i;
            // The assign button acts on the slot and parameter selected at the moment it is
            // clicked.
            Field<Button>(aps, "assignButton").PerformClick();
        }

        /// <summary>
        /// The wizard's Next stays disabled until a dynamics type is checked. The channel count set
        /// on the second page is applied by the Next that leaves it, so two channels exist before
        /// any parameters are assigned.
        /// </summary>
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
            // The slot and parameter lists below hold the entries for the object at index 1 of the
            // object list.
            objects.SelectedIndex = 1;
            Assign(aps, "Threshold", "4 Threshold");
            Assign(aps, "Ratio", "3 Ratio");
            wizard.Next();

            // The last Next ends the wizard, and the form may either be disposed or only hidden.
            Assert.IsTrue(form.IsDisposed || !form.Visible);
            Assert.AreEqual(DynGraphType.COMPRESSOR, graph.DynGraphType);
            TeltaNexCompressorCurve curve = (TeltaNexCompressorCurve)graph.Channels[0].Curves[0];
            Assert.AreEqual(4.0, curve.Ratio, 1e-6);
            // Changing the device's threshold value after the wizard has closed shows that the
            // curve is still bound to that parameter, not just given a copy of its value.
            _device.Comp.StateVariables[GraphDevice.CompThreshold].SetValue(this, -30f);
            Assert.AreEqual(-30.0, curve.Threshold, 1e-6);
            Assert.IsInstanceOf<UndoDynGraph>(LastUndo());
        }
        /// <summary>
        /// Runs the steps one by one as the dialog each expects comes up (modal dialogs run
        /// their own message loops, where the steps go on).
        /// </summary>
        private static void Script(params KeyValuePair<Type, Action<Form>>[] steps)
        {
            // Steps run strictly in order. On each 20 ms tick, the last visible form in OpenForms
            // is compared with the exact type of the first queued step. Any other form is skipped
            // over and the step waits. When the queue is empty, the next tick disposes the timer.
            // A Windows Forms timer ticks only while a message loop is pumping, which here is the
            // modal loop of the dialog under test.
            Queue<KeyValuePair<Type, Action<Form>>> queue = new Queue<KeyValuePair<Type, Action<Form>>>(steps);
            Timer timer = new Timer();
            timer.Interval = 20;
            timer.Tick += delegate
            {
                Form top = null;
                foreach (Form f in Application.OpenForms)
                    if (f.Visible)
                        top = f;
                if (queue.Count == 0)
                {
                    timer.Dispose();
                }
                else if (top != null && top.GetType() == queue.Peek().Key)
                {
                    // The step runs after the tick, so that the timer goes on ticking in the
                    // dialog the step opens.
                    Action<Form> step = queue.Dequeue().Value;
                    top.BeginInvoke(step, top);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// The cast inside the wrapper cannot fail, because Script runs a step only on a form whose
        /// type is exactly typeof(T).
        /// </summary>
        private static KeyValuePair<Type, Action<Form>> On<T>(Action<T> step) where T : Form
        {
            return new KeyValuePair<Type, Action<Form>>(typeof(T), delegate(Form f) { step((T)f); });
        }

        [Test]
        public void TheSetupDialogMakesTheChannelsAndCurvesAndAssignsTheirParameters()
        {
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            // The script is queued before EditGraph runs, because EditGraph opens the parameters
            // form modally and returns only when it closes. It returns true for OK.
            Script(
                On<Graph_ParamsForm>(f => Field<Button>(f, "setupButton").PerformClick()),
                On<SpawnGraphForm>(f => { f.ChannelCount = 1; f.ParametricCount = 2; Field<Button>(f, "okButton").PerformClick(); }),
                On<Graph_ParamsForm>(f => Field<Button>(f, "setupCurveButton").PerformClick()),
                On<GraphAPSForm>(f =>
                {
                    GraphAPSControl aps = Field<GraphAPSControl>(f, "graphAPSControl");
                    Assign(aps, "Frequency", "1 Frequency");
                    Assign(aps, "Gain", "3 Gain");
                    Field<Button>(f, "okButton").PerformClick();
                }),
                On<Graph_ParamsForm>(f => { Field<ComboBox>(f, "curveCombo").SelectedIndex = 1; Field<Button>(f, "setupCurveButton").PerformClick(); }),
                On<GraphAPSForm>(f =>
                {
                    GraphAPSControl aps = Field<GraphAPSControl>(f, "graphAPSControl");
                    Assign(aps, "Frequency", "6 Frequency");
                    Assign(aps, "Gain", "8 Gain");
                    Field<Button>(f, "okButton").PerformClick();
                }),
                On<Graph_ParamsForm>(f => Field<Button>(f, "okButton").PerformClick()));
            Assert.IsTrue(EQGraphEditor.EditGraph(graph));

            Assert.AreEqual(1, graph.Channels.Length);
            Assert.AreEqual(2, graph.NumParametricCurvesPerChannel);
            TeltaNexParametricEQCurve band2 = (TeltaNexParametricEQCurve)graph.Channels[0].Curves[1];
            Assert.AreEqual(1000.0, band2.CenterFreq, 1e-6);
            Assert.AreEqual(-4.0, band2.GainDB, 1e-6);
            // Setting Band(1, 3) moves band2's gain, which shows that the "3 Gain" parameter entry
            // was bound to the second band.
            _device.Band(1, 3).SetValue(this, 5f);
            Assert.AreEqual(5.0, band2.GainDB, 1e-6);
            Assert.IsInstanceOf<UndoPeqGraph>(LastUndo());
        }

        [Test]
        public void ATwoChannelGraphOfTheSetupDialogIsSavedAndLoadedOnAPanel()
        {
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            graph.Name = "graph";
            // The same assignment step serves both channels. The script reaches the second channel
            // by picking index 1 in the channel combo before opening the curve setup.
            Action<GraphAPSForm> assign = f =>
            {
                Assign(Field<GraphAPSControl>(f, "graphAPSControl"), "Gain", "3 Gain");
                Field<Button>(f, "okButton").PerformClick();
            };
            Script(
                On<Graph_ParamsForm>(f => Field<Button>(f, "setupButton").PerformClick()),
                On<SpawnGraphForm>(f => { f.ChannelCount = 2; f.ParametricCount = 1; Field<Button>(f, "okButton").PerformClick(); }),
                On<Graph_ParamsForm>(f => Field<Button>(f, "setupCurveButton").PerformClick()),
                On(assign),
                On<Graph_ParamsForm>(f => { Field<ComboBox>(f, "channelCombo").SelectedIndex = 1; Field<Button>(f, "setupCurveButton").PerformClick(); }),
                On(assign),
                On<Graph_ParamsForm>(f => Field<Button>(f, "okButton").PerformClick()));
            Assert.IsTrue(EQGraphEditor.EditGraph(graph));
            Assert.AreEqual(2, graph.Channels.Length);
            string xml;
            using (CustomControlPanel panel = new CustomControlPanel())
            {
                panel.FormId = new Storage.FormId(0, 0, 7);
                panel.Controls.Add(graph);
                // The panel's whole contents, including the graph, are written to a string so that
                // they can be read back into a fresh panel.
                xml = panel.ToStringData();
            }
            using (CustomControlPanel copy = new CustomControlPanel())
            {
                copy.FromStringData(xml);
                // The control is found again by the name set on the original graph before it was
                // saved.
                TeltaNexEQGraph loaded = (TeltaNexEQGraph)copy.FindChildControl("graph");
                Assert.AreEqual(2, loaded.Channels.Length);
                TeltaNexEQCurve band = loaded.Channels[1].Curves[0];
                // A reloaded curve must point back to the loaded graph rather than the saved one,
                // or device updates would not reach what is drawn.
                Assert.AreSame(loaded, band.ParentGraph);
                _device.Band(0, 3).SetValue(this, 5f);
                Assert.AreEqual(5.0, ((TeltaNexParametricEQCurve)band).GainDB, 1e-6);
            }
        }

        [Test]
        public void ADroppedBandParameterAsksWhetherToAddAChannelOrABand()
        {
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            // A single band-gain item is dropped twice. The answer given in the dialog decides
            // whether a channel or a band is created.
            List<StateVariableItem> gain = new List<StateVariableItem> { new StateVariableItem(_device.Band(1, 3)) };
            // AttachSVBuddies opens MyBuddyForm modally, so the button click has to be scripted
            // before the call.
            Script(On<MyBuddyForm>(f => Field<Button>(f, "channelButton").PerformClick()));
            graph.AttachSVBuddies(gain);
            Assert.AreEqual(1, graph.Channels.Length);
            Assert.AreEqual(3, graph.Channels[0].Curves.Length);

            Script(On<MyBuddyForm>(f => Field<Button>(f, "bandButton").PerformClick()));
            graph.AttachSVBuddies(gain);
            // Choosing a band on the second drop adds a fourth curve to the existing channel
            // instead of adding a channel.
            Assert.AreEqual(4, graph.Channels[0].Curves.Length);
            TeltaNexParametricEQCurve added = (TeltaNexParametricEQCurve)graph.Channels[0].Curves[3];
            Assert.AreEqual(1000.0, added.CenterFreq, 1e-6);
            Assert.AreEqual(-4.0, added.GainDB, 1e-6);
        }

        [Test]
        public void CancellingTheSetupDialogPutsTheGraphBack()
        {
            // The graph starts with one channel of three curves bound to the device. Reset clears
            // it, and Cancel must restore both the structure and the bindings.
            TeltaNexEQGraph graph = GraphDevice.EQGraph();
            Script(
                On<Graph_ParamsForm>(f => Field<Button>(f, "resetGraphButton").PerformClick()),
                On<Graph_ParamsForm>(f => Field<Button>(f, "Cancel_Button").PerformClick()));
            Assert.IsFalse(EQGraphEditor.EditGraph(graph));
            Assert.AreEqual(1, graph.Channels.Length);
            Assert.AreEqual(3, graph.Channels[0].Curves.Length);
            TeltaNexParametricEQCurve band2 = (TeltaNexParametricEQCurve)graph.Channels[0].Curves[1];
            Assert.AreSame(graph, band2.ParentGraph);
            // Setting the device value after the cancel shows the restored band still follows its
            // parameter.
            _device.Band(1, 3).SetValue(this, 7f);
            Assert.AreEqual(7.0, band2.GainDB, 1e-6);
        }

        // A band and a de-esser switched off on a graph bound to no device are still off after
        // the setup dialog is cancelled and puts its copies of the channels back.
        [Test]
        public void CancellingTheSetupDialogKeepsUnboundCurvesOff()
        {
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            graph.SetChannelCount(1);
            graph.SetNumParametricCurvesPerChannel(1);
            graph.SetNumDeEsserCurvesPerChannel(1);
            // Builds the curves from the counts set just above. This gives one parametric curve
            // and then one de-esser curve, which is why index 1 is checked for the de-esser.
            graph.SpawnGraphCurveHierarchy();
            foreach (TeltaNexEQCurve curve in graph.Channels[0].Curves)
                curve.Active = false;
            Script(On<Graph_ParamsForm>(f => Field<Button>(f, "Cancel_Button").PerformClick()));
            Assert.IsFalse(EQGraphEditor.EditGraph(graph));
            Assert.IsInstanceOf<TeltaNexDeEsserCurve>(graph.Channels[0].Curves[1]);
            foreach (TeltaNexEQCurve curve in graph.Channels[0].Curves)
                Assert.IsFalse(curve.Active, curve.CurveLabel);
        }

        // A graph of an EQ channel and a crossover channel: setting the crossovers to none in the
        // setup leaves the second channel without curves, and picking it selects no curve; with no
        // bands either, the first channel shown after the setup selects none.
        // The dialog is shown here without its own message loop, so that a fault reaches the test.
        [Test]
        public void ChoosingAChannelLeftWithoutCurvesSelectsNoCurve()
        {
            TeltaNexEQGraph graph = GraphDevice.EQGraph();
            // Attaching the crossover object gives the graph its second channel.
            graph.AttachObject(_device.Xover);
            using (Graph_ParamsForm form = new Graph_ParamsForm())
            {
                form.Graph = graph;
                form.Show();
                // The script is queued before the click, because the setup button opens
                // SpawnGraphForm modally from inside the click.
                Script(On<SpawnGraphForm>(f => { f.CrossoverCount = 0; Field<Button>(f, "okButton").PerformClick(); }));
                Field<Button>(form, "setupButton").PerformClick();
                Assert.AreEqual(0, graph.Channels[1].Curves.Length);
                Field<ComboBox>(form, "channelCombo").SelectedIndex = 1;
                // A SelectedIndex of -1 means the combo has no curve selected.
                Assert.AreEqual(-1, Field<ComboBox>(form, "curveCombo").SelectedIndex);

                // With no bands either, the first channel, shown when the setup closes, is empty.
                Script(On<SpawnGraphForm>(f => { f.ParametricCount = 0; Field<Button>(f, "okButton").PerformClick(); }));
                Field<Button>(form, "setupButton").PerformClick();
                Assert.AreEqual(0, graph.Channels[0].Curves.Length);
                Assert.AreEqual(-1, Field<ComboBox>(form, "curveCombo").SelectedIndex);
            }
        }
    }
}
