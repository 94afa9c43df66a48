/*
 * Builds a simulated amplifier node with one node manager holding four objects (EQ, compressor,
 * crossover and AGC), registers it with the NodeCollectionManager singleton on construction, and
 * removes it by address in Dispose. Add fills in each parameter's ID, parent, range, default,
 * current value and buddy grouping, and stores every parameter as a float. Band reaches EQ
 * parameters by their band * 5 + parameter IDs. BandParams addresses the same IDs over the network
 * address, and EQGraph binds them to three curves before assessing the attach mode. Two private
 * subclasses expose the on/off and filter-type interfaces on top of UnitValue. Every instance uses
 * the same constant address, so GraphDeviceTests makes one per test and removes it afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Tests.Graphs
{
    /// <summary>
    /// A device with the blocks the graphs show: an EQ object of three bands of five parameters
    /// each, at 250 Hz, 1 kHz and 4 kHz with the gains BandGains (active, frequency, Q, gain, filter type, at IDs band*5 + 0..4, grouped as buddies
    /// the way device models group them), a compressor object (active, gain, knee, ratio,
    /// threshold), a crossover object (highpass and lowpass enable, frequency and type, gain) and an AGC
    /// object (active, target, maximum gain, window, low threshold, limiter threshold).
    /// </summary>
    public sealed class GraphDevice : IDisposable
    {
        public const ushort Address = 4101;
        public const uint EqAddress = 0x010101;
        public const uint CompAddress = 0x010102;
        public const uint XoverAddress = 0x010103;
        /// <summary>
        /// The crossover's IDs leave gaps: 3, 4, 8 and 9 are not created, so only these seven
        /// exist.
        /// </summary>
        public const ushort HpEnable = 0, HpFreq = 1, HpType = 2, LpEnable = 5, LpFreq = 6, LpType = 7, XoverGain = 10;
        public const uint AgcAddress = 0x010104;
        /// <summary>
        /// The AGC parameters take IDs 0 to 5, the order in which they are added below.
        /// </summary>
        public const ushort AgcActive = 0, AgcTarget = 1, AgcGain = 2, AgcWindow = 3, AgcLow = 4, AgcLimit = 5;
        public const ushort CompActive = 0, CompGain = 1, CompKnee = 2, CompRatio = 3, CompThreshold = 4;

        public readonly Node Node;
        public readonly Object Eq;
        public readonly Object Comp;
        public readonly Object Xover;
        public readonly Object Agc;

        /// <summary>The bands' gains when the device starts.</summary>
        public static readonly double[] BandGains = { 6, -4, 3 };

        public GraphDevice()
        {
            Node = new Node(Address, false, null);
            Node.Name = "Amp";
            NodeManager nm = new NodeManager(1, Node);
            Node.VirtualDevices.Add(nm);
            Eq = new Object(50, EqAddress, nm);
            Eq.Name = "Output EQ";
            nm.Objects.Add(Eq);
            for (int band = 0; band < 3; band++)
            {
                // Each band owns five consecutive IDs, so band 1 uses 5 to 9 and band 2 uses 10 to
                // 14.
                int b = band * 5;
                // The same five-ID array is shared by all of a band's parameters, and Index0 to
                // Index4 mark each one's place in it.
                int[] buddies = { b, b + 1, b + 2, b + 3, b + 4 };
                Add(Eq, new ActiveSV(), b, "Active", 0, 1, 1, eSvUnits.None, BuddyType.Index0, BuddyProcessingGroups.PEQ, buddies);
                // 250 * 4^band gives 250, 1000 and 4000 Hz for bands 0, 1 and 2.
                Add(Eq, new StateVariable(0), b + 1, "Frequency", 20, 20000, 250 * Math.Pow(4, band), eSvUnits.HZ, BuddyType.Index1, BuddyProcessingGroups.PEQ, buddies);
                Add(Eq, new StateVariable(0), b + 2, "Q", 0.1, 20, 2, eSvUnits.None, BuddyType.Index2, BuddyProcessingGroups.PEQ, buddies);
                Add(Eq, new StateVariable(0), b + 3, "Gain", -15, 15, BandGains[band], eSvUnits.DB, BuddyType.Index3, BuddyProcessingGroups.PEQ, buddies);
                // The value, from 0 to 2, is an index into the three types, so the default 0
                // selects Parametric.
                Add(Eq, new FilterSV(FilterType.Parametric, FilterType.LowPassShelf, FilterType.HighPassShelf), b + 4, "Type", 0, 2, 0, eSvUnits.None, BuddyType.Index4, BuddyProcessingGroups.PEQ, buddies);
            }
            Comp = new Object(60, CompAddress, nm);
            Comp.Name = "Compressor";
            nm.Objects.Add(Comp);
            // One array, shared by all five compressor parameters, lists every ID in the group.
            int[] comp = { CompActive, CompGain, CompKnee, CompRatio, CompThreshold };
            BuddyProcessingGroups group = BuddyProcessingGroups.COMPRESSOR_LEVEL_PROCESSOR_CONTROLS;
            Add(Comp, new ActiveSV(), CompActive, "Active", 0, 1, 1, eSvUnits.None, BuddyType.TypeOfProcessor, group, comp);
            Add(Comp, new StateVariable(0), CompGain, "Gain", -20, 20, 0, eSvUnits.DB, BuddyType.Gain, group, comp);
            Add(Comp, new StateVariable(0), CompKnee, "Knee", 0, 10, 0, eSvUnits.None, BuddyType.CompKneeWidth, group, comp);
            Add(Comp, new StateVariable(0), CompRatio, "Ratio", 1, 40, 4, eSvUnits.None, BuddyType.Ratio, group, comp);
            Add(Comp, new StateVariable(0), CompThreshold, "Threshold", -60, 0, -20, eSvUnits.DB, BuddyType.Processor, group, comp);
            Xover = new Object(70, XoverAddress, nm);
            Xover.Name = "Crossover";
            nm.Objects.Add(Xover);
            // Five of the seven crossover IDs; the two filter types are left out.
            int[] xover = { HpEnable, HpFreq, LpEnable, LpFreq, XoverGain };
            group = BuddyProcessingGroups.BANDPASS;
            Add(Xover, new ActiveSV(), HpEnable, "HP Enable", 0, 1, 1, eSvUnits.None, BuddyType.XOver0, group, xover);
            Add(Xover, new StateVariable(0), HpFreq, "HP Frequency", 20, 20000, 100, eSvUnits.HZ, BuddyType.XOver1, group, xover);
            Add(Xover, new ActiveSV(), LpEnable, "LP Enable", 0, 1, 1, eSvUnits.None, BuddyType.XOver5, group, xover);
            Add(Xover, new StateVariable(0), LpFreq, "LP Frequency", 20, 20000, 8000, eSvUnits.HZ, BuddyType.XOver6, group, xover);
            Add(Xover, new StateVariable(0), XoverGain, "Gain", -20, 10, 0, eSvUnits.DB, BuddyType.XOver10, group, xover);
            // The filter types are no buddies, as on the amplifiers; a crossover window binds them.
            group = (BuddyProcessingGroups)int.MaxValue;
            // Default 1 picks the second listed type, Linkwitz-Riley.
            Add(Xover, new FilterSV(FilterType.HighPassButterworth_24db, FilterType.HighPassLinkwitzRiley_24db), HpType, "HP Type", 0, 1, 1, eSvUnits.None, BuddyType.None, group, null);
            Add(Xover, new FilterSV(FilterType.LowPassButterworth_24db, FilterType.LowPassLinkwitzRiley_24db), LpType, "LP Type", 0, 1, 1, eSvUnits.None, BuddyType.None, group, null);
            Agc = new Object(80, AgcAddress, nm);
            Agc.Name = "AGC";
            nm.Objects.Add(Agc);
            int[] agc = { AgcActive, AgcTarget, AgcGain, AgcWindow, AgcLow, AgcLimit };
            group = BuddyProcessingGroups.PROGRAM_LEVEL_BASED_CONTROL;
            Add(Agc, new ActiveSV(), AgcActive, "Active", 0, 1, 1, eSvUnits.None, BuddyType.TypeOfProcessor, group, agc);
            Add(Agc, new StateVariable(0), AgcTarget, "Target", -40, 0, -20, eSvUnits.DB, BuddyType.AGCTarget, group, agc);
            Add(Agc, new StateVariable(0), AgcGain, "Max Gain", 0, 30, 12, eSvUnits.DB, BuddyType.Gain, group, agc);
            Add(Agc, new StateVariable(0), AgcWindow, "Window", 0, 20, 6, eSvUnits.DB, BuddyType.AGCWindow, group, agc);
            Add(Agc, new StateVariable(0), AgcLow, "Low Threshold", -80, -20, -50, eSvUnits.DB, BuddyType.AGCThreshold, group, agc);
            Add(Agc, new StateVariable(0), AgcLimit, "Limiter", -20, 20, -5, eSvUnits.DB, BuddyType.AGCLimitMax, group, agc);
            // Registered only after every object and parameter exists.
            NodeCollectionManager.Instance.AddNode(Node);
        }

        private static void Add(Object obj, StateVariable sv, int id, string name, double min, double max, double def,
            eSvUnits unit, BuddyType type, BuddyProcessingGroups group, int[] buddies)
        {
            // Every field is set here, since the constructors above receive only 0, or the filter
            // types in the FilterSV case.
            sv.ID = (ushort)id;
            sv.Parent = obj;
            sv.Name = name;
            // Every parameter here is a float, whatever its meaning.
            sv.DataType = eSvValueTypes.SV_DT_FLOAT;
            sv.Min = min;
            sv.Max = max;
            sv.UnitType = unit;
            sv.DefaultValue = def;
            // The value starts equal to the default.
            sv.Value = def;
            sv.BudType = type;
            sv.BuddyGroup = group;
            sv.Buddies = buddies;
            obj.StateVariables.Add(sv);
        }

        /// <summary>The EQ parameter of a band (0..2): 0 active, 1 frequency, 2 Q, 3 gain, 4 type.</summary>
        public StateVariable Band(int band, int parameter)
        {
            // Band(1, 3) is ID 8, the second band's gain.
            return Eq.StateVariables[(ushort)(band * 5 + parameter)];
        }

        /// <summary>
        /// A band's parameter set as a panel builds one, by address and nub index.
        /// </summary>
        public static PEQ_Params BandParams(int band)
        {
            // The same node and EQ object address the graph resolves at attach time.
            IQNetAddress a = new IQNetAddress(Address, 0, EqAddress);
            PEQ_Params p = new PEQ_Params();
            // The third arguments are the nub indices, which do not follow the ID order: frequency
            // 2, gain 3, Q 4, type 6.
            p._ActiveSVI = new StateVariableItem(a, (ushort)(band * 5 + 0), 1);
            p._FrequencySVI = new StateVariableItem(a, (ushort)(band * 5 + 1), 2);
            p._QSVI = new StateVariableItem(a, (ushort)(band * 5 + 2), 4);
            p._GainSVI = new StateVariableItem(a, (ushort)(band * 5 + 3), 3);
            p._FilterTypeSVI = new StateVariableItem(a, (ushort)(band * 5 + 4), 6);
            return p;
        }

        /// <summary>
        /// An EQ graph of one channel of three parametric bands, each bound to its band, as a
        /// panel makes it: parameters set, curves attached, attach mode assessed.
        /// </summary>
        public static TeltaNexEQGraph EQGraph()
        {
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            graph.Size = new Size(500, 300);
            // The frequency and gain ranges are set before the curves are created, so the
            // conversions used in the tests rely on them.
            graph.MinFreq = 20;
            graph.MaxFreq = 20000;
            graph.MinGain = -20;
            graph.MaxGain = 20;
            graph.SetChannelCount(1);
            graph.SetNumParametricCurvesPerChannel(3);
            // Creates one channel of three curves from the counts set just before.
            graph.SpawnGraphCurveHierarchy();
            for (int band = 0; band < 3; band++)
            {
                // A channel holds only parametric curves here, so curve index equals band number.
                TeltaNexEQCurve curve = graph.Channels[0].Curves[band];
                // Parameters come first, then Attach, the same order TestDevice.Bind uses for
                // controls.
                curve.Parameters = new GraphParamBase[] { BandParams(band) };
                curve.Attach();
            }
            // Band 0 of channel 0 starts selected.
            graph.SetSelectedCurve(0, 0);
            // Run after every curve is attached; tests that rebind a curve call it again.
            graph.AssessControlAttachMode();
            return graph;
        }

        public void Dispose()
        {
            // Uses the constant address, the same one the constructor registered.
            NodeCollectionManager.Instance.RemoveNode(Address);
        }

        /// <summary>A band's on/off parameter: 1 is on.</summary>
        private class ActiveSV : StateVariable, IHProActiveSV
        {
            public ActiveSV() : base(0) { }

            public bool Active
            {
                // Only an exact 1 counts as on.
                get { return UnitValue == 1; }
                // On writes 1 and off writes 0.
                set { UnitValue = value ? 1 : 0; }
            }
        }

        /// <summary>A filter type parameter: the index of one of the types it offers.</summary>
        private class FilterSV : StateVariable, IHProFilterTypeSV
        {
            private readonly FilterType[] _types;

            public FilterSV(params FilterType[] types) : base(0)
            {
                _types = types;
            }

            public FilterType Filter
            {
                // UnitValue is truncated to an int and used as the index into the offered types.
                get { return _types[(int)UnitValue]; }
                // Array.IndexOf gives the type's position, or -1 for a type that is not offered,
                // and that is the value written.
                set { UnitValue = Array.IndexOf(_types, value); }
            }

            public FilterType[] UsableFilters
            {
                // Returns the same array passed to the constructor.
                get { return _types; }
            }
        }
    }

    /// <summary>
    /// Base of the fixtures that use the graph device: a new one for every test.
    /// </summary>
    public abstract class GraphDeviceTests
    {
        protected GraphDevice _device;

        [SetUp]
        public void CreateDevice()
        {
            // A new device for every test, so values changed by one test cannot reach the next.
            _device = new GraphDevice();
        }

        [TearDown]
        public void RemoveDevice()
        {
            // Removes the node so the next test's device can register again at the same address.
            _device.Dispose();
        }
    }
}
