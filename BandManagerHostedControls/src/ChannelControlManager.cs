/*
 * Configures an EQ graph with one channel of parametric curves and binds each curve to state
 * variables on a set of network nodes. AttachToNodes stores the graph, sets its frequency and gain
 * ranges, and builds the channel and its curves. InitGraph then resolves an object address on each
 * node for the selected outputs, and SetupCurve gives every curve one parameter set per resolved
 * address. The graph field is shared state that both setup steps read, so it is assigned before
 * either runs. After setup, a static conversion event receives this manager if a handler is
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace BandManagerHostedControls
{
    public class ChannelControlManager
    {
        /// <summary>
        /// Each member is a separate bit, so they combine with bitwise OR. InitGraph tests each bit
        /// with AND, so BOTH selects both outputs and FIRST or SECOND alone selects just one.
        /// </summary>
        [Flags]
        public enum Channels 
        { 
            FIRST = 0x0001, 
            SECOND = 0x0010, 
            BOTH = FIRST | SECOND 
        }

        private List<PanelNodeChannel> channelNodes;
        /// <summary>
        /// Set by AttachToNodes and null until then. The Graph property exposes it, and the setup
        /// methods reach the graph through this field.
        /// </summary>
        private TeltaNexEQGraph _graph;

        public TeltaNexEQGraph Graph
        {
            get { return _graph; }
        }


        /// <summary>
        /// Attaches both outputs of every node.
        /// </summary>
        public void AttachToNodes(Node[] nodes, TeltaNexEQGraph graph)
        {
            AttachToNodes(nodes, graph, Channels.BOTH);
        }

        /// <summary>
        /// The graph is stored even when nodes is empty, but in that case it is left unconfigured
        /// and the event is not raised. SetupGraphVisually must run before InitGraph, because
        /// InitGraph rejects any graph that does not have exactly one channel and reads that
        /// channel's curves 0 to 7.
        /// </summary>
        public void AttachToNodes(Node[] nodes, TeltaNexEQGraph graph, Channels toAttach)
        {
            _graph = graph;

            if (nodes.Length == 0)
                return;

            SetupGraphVisually();
            InitGraph(nodes, toAttach);
            // The event is raised only when a handler is attached, and it receives this manager.
            if (QBandwidthConversion.QBandwidthCovertEvent != null)
                QBandwidthConversion.QBandwidthCovertEvent(this);
        }

        private void SetupGraphVisually()
        {
            _graph.MinFreq = 20;
            _graph.MaxFreq = 20000;
            _graph.MinGain = -25;
            _graph.MaxGain = 25;
            _graph.ShowBlocks = true;

            // A count of 1 matches the single-channel check in InitGraph, and eight EQ curves
            // match the curve indices 0 to 7 that InitGraph fills in.
            byte channelCount = 1;
            byte numEQCurves = 8; //If there are non-parametric eq curves, they must be first
            byte numBPCurves = 0; //Must be at the end, after EQ curves
            int graphWidth = _graph.Width;
            int graphHeight = _graph.Height;
            int marginWidth = _graph.MarginWidth;
            int marginHeight = _graph.MarginHeight;


            EQChannel[] channels = new EQChannel[channelCount];
            for (int i = 0; i < channelCount; i++)
            {
                EQChannel eqChan = new EQChannel();
                eqChan.Active = true;
                eqChan.BandpassGain = 0;

                eqChan.ChannelColor = Color.Orange;
                eqChan.ChannelLabel = "Ch. " + (i + 1).ToString();
                eqChan.ChannelNumber = i;
                eqChan.ConvertToCustomAction = TELTANEX.VALRIBEX.Controls.ControlConvertCustom.Convert;
                eqChan.ConvertToCustomDelegate = null;
                eqChan.Curves = CreateEQCurves(_graph, eqChan, numEQCurves, numBPCurves);
                eqChan.GroupID = new Guid("00000000-0000-0000-0000-000000000000");
                eqChan.Grouping = "Un-grouped";
                eqChan.LiveControl = true;
                eqChan.Location = new System.Drawing.Point(0, 0);
                eqChan.Name = "eqChannel" + (i + 1).ToString();
                eqChan.ParentGraph = _graph;
                // The channel fills the graph minus a margin on each side. For example, a 600x300
                // graph with margins of 20 and 10 gives a 560x280 channel.
                eqChan.Size = new System.Drawing.Size(graphWidth - (2 * marginWidth), graphHeight - (2 * marginHeight));
                eqChan.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
                eqChan.SumCurveColor = System.Drawing.Color.LightGray;
                eqChan.SumCurveStale = true;
                eqChan.SumCurveThickness = 1;
                eqChan.TabIndex = 0;
                eqChan.ToolTipText = null;
                channels[i] = eqChan;
            }

            // The one channel built above becomes the graph's only channel and is made the
            // selected one.
            Graph.Channels = channels;
            Graph.SelectedChannelNumber = 0;
        }

        private List<PanelNodeChannel> CreatePNCList(Node[] nodes)
        {
            List<PanelNodeChannel> toReturn = new List<PanelNodeChannel>();

            List<Channel> pncChannels = new List<Channel>();
            pncChannels.Add(new Channel("Output1", 1, eChannelType.Output));
            pncChannels.Add(new Channel("Output2", 2, eChannelType.Output));

            foreach (Node n in nodes)
            {
                PanelNodeChannel pnc = new PanelNodeChannel(n.Name, n.ClassName, n.ClassID, n.Address, pncChannels);
                toReturn.Add(pnc);
            }

            return toReturn;
        }

        /// <summary>
        /// Collects an address for each requested output of each live node and gives the whole list
        /// to every curve, so one curve controls the same band on all attached nodes at once.
        /// </summary>
        private void InitGraph(Node[] nodes, Channels toAttach)
        {
            TeltaNexEQGraph eqGraph = _graph;
            // A graph without exactly one channel is reported with a message box and left without
            // parameters.
            if (eqGraph.ChannelCount != 1)
            {
                MessageBox.Show("EQ Graph not configured properly for one channel");
                return;
            }

            string curveLabel = "";
            Color theColor = Color.Orange;

            // The three bytes form the object address that is looked up on each node. The b0 byte
            // is overwritten with 1 or 2 before each lookup to pick the first or second output.
            FourByte fb = new FourByte();
            fb.b2 = 3;
            fb.b1 = 50;
            fb.b0 = 1;

            List<IQNetAddress> toSetupAddrs = new List<IQNetAddress>();

            for (Int32 i = 0; i < nodes.Length; i++)
            {
                Node n = nodes[i];
                // Null or disposed nodes are skipped, so they contribute no address.
                if (n != null && !n.IsDisposed)
                {
                    if ((toAttach & Channels.FIRST)!= 0)
                    {
                        fb.b0 = 1;
                        TELTANEX.VALRIBEX.Storage.Object o = n.FindObjectByAddress(new IQNetAddress(n.Address, 0, fb.uval));
                        // The object's own address is combined with the node's address to give the
                        // final target.
                        IQNetAddress addr = new IQNetAddress(n.Address, 0, o.Address);
                        toSetupAddrs.Add(addr);
                    }


                    // The second output is added only when the helper returns false. A null
                    // (unknown) or true result skips it. Addresses are added node by node, first
                    // output before second, so for two nodes with both outputs the order is
                    // node1-out1, node1-out2, node2-out1, node2-out2.
                    bool? hasSecondChannel = Utilities.DeviceIsBridgeMono(n.Address);
                    if (hasSecondChannel.HasValue && !((bool) hasSecondChannel))
                    {
                        if ((toAttach & Channels.SECOND) != 0)
                        {
                            fb.b0 = 2;
                            TELTANEX.VALRIBEX.Storage.Object o = n.FindObjectByAddress(new IQNetAddress(n.Address, 0, fb.uval));
                            IQNetAddress addr = new IQNetAddress(n.Address, 0, o.Address);
                            toSetupAddrs.Add(addr);
                        }

                    }

                }

            }

            TeltaNexParametricEQCurve eqCurve = null;
            if (eqGraph.Channels[0] != null)
            {
                IQNetAddress[] addrs = toSetupAddrs.ToArray();


                // Curves 0 to 5 take band indices 2 to 7 and the labels "1" to "6". For example, i
                // = 2 gives Curves[0], band index 2 and label "1".
                for (int i = 2; i < 8; i++)
                {
                    eqCurve = (TeltaNexParametricEQCurve)eqGraph.Channels[0].Curves[i - 2];
                    curveLabel = (i - 1).ToString();
                    SetupCurve(eqCurve, 1, i, theColor, addrs, curveLabel);
                }

                // The last two curves take band indices 0 and 1 and are labelled LF and HF.
                eqCurve = (TeltaNexParametricEQCurve)eqGraph.Channels[0].Curves[6];
                SetupCurve(eqCurve, 1, 0, theColor, addrs, "LF");

                eqCurve = (TeltaNexParametricEQCurve)eqGraph.Channels[0].Curves[7];
                SetupCurve(eqCurve, 1, 1, theColor, addrs, "HF");
            }

        }

        /// <summary>
        /// Builds one PEQ_Params entry per address. Each band owns five consecutive state-variable
        /// numbers starting at i*5. For example, band index 3 uses 15 for active, 16 for frequency,
        /// 17 for Q, 18 for gain and 19 for filter type. With no addresses the curve gets an empty
        /// parameter array.
        /// </summary>
        private void SetupCurve(TeltaNexParametricEQCurve curve, int channel, int i, Color theColor, IQNetAddress[] addrs, string label)
        {
            //setup the curve's parameters
            PEQ_Params[] curveParams = new PEQ_Params[addrs.Length];
            for (int j = 0; j < addrs.Length; j++)
            {
                IQNetAddress a = addrs[j];
                if (curve != null)
                {
                    PEQ_Params paramsSV;
                    paramsSV = new PEQ_Params();
                    curveParams[j] = paramsSV;

                    paramsSV._ActiveSVI = new StateVariableItem(a, (ushort)((i * 5) + 0), 1); //Active SVI
                    paramsSV._FrequencySVI = new StateVariableItem(a, (ushort)((i * 5) + 1), 2); //Freq SVI
                    paramsSV._QSVI = new StateVariableItem(a, (ushort)((i * 5) + 2), 4); //Q SVI
                    paramsSV._GainSVI = new StateVariableItem(a, (ushort)((i * 5) + 3), 3); //Gain SVI
                    paramsSV._FilterTypeSVI = new StateVariableItem(a, (ushort)((i * 5) + 4), 6); //PEQ filter type SVI

                }
            }
            // Color, label and parameters are assigned after the loop, so each curve ends up with
            // exactly one entry per address in the same order as addrs.
            curve.Color = theColor;
            curve.CurveLabel = label;
            curve.Parameters = curveParams;
        }


        /// <summary>
        /// Create an array of equalizer curves to plot when the graph is shown.  The curves must
        /// reference the given graph and channel and be sized the same as the channel; The curves also
        /// must know the channel number of their graph's selected channel at runtime.  This method handles
        /// all of the above details and returns a fully configured array of curves.
        /// </summary>
        /// <param name="graph">The parent graph for the returned curves</param>
        /// <param name="eqChan">The parent channel for the returned curves</param>
        /// <param name="numEQCurves">The number of EQCurves to add to the returned array</param>
        /// <param name="numBPCurves">The number of BPCurves to add to the returned array</param>
        /// <returns>An array of curves referencing the given graph and channel.</returns>
        public static TeltaNexEQCurve[] CreateEQCurves(TeltaNexEQGraph graph, EQChannel eqChan, byte numEQCurves, byte numBPCurves)
        {
            // EQ curves fill the first numEQCurves slots and bandpass curves fill the rest,
            // matching the ordering rule noted where the counts are set.
            TeltaNexEQCurve[] curves = new TeltaNexEQCurve[numEQCurves + numBPCurves];

            //Create the EQ Curves
            for (int i = 0; i < numEQCurves; i++)
            {
                TeltaNexParametricEQCurve eqCurve = new TeltaNexParametricEQCurve();
                // BandNumber and CurveIndex equal the array position, so curve i is always found
                // at Curves[i].
                eqCurve.BandNumber = i;
                eqCurve.CenterFreq = 40;
                eqCurve.ChannelNumber = eqChan.ChannelNumber;
                eqCurve.Color = System.Drawing.Color.Orange;
                eqCurve.ConvertToCustomAction = TELTANEX.VALRIBEX.Controls.ControlConvertCustom.Convert;
                eqCurve.ConvertToCustomDelegate = null;
                eqCurve.CurveIndex = i;
                eqCurve.CurveLabel = Convert.ToString(i + 1);
                eqCurve.GainDB = 10;
                eqCurve.GroupID = new Guid("00000000-0000-0000-0000-000000000000");
                eqCurve.Grouping = "Un-grouped";
                eqCurve.IsSelected = false;
                eqCurve.LiveControl = true;
                eqCurve.Location = new System.Drawing.Point(15, 15);
                eqCurve.Name = "teltaNexParametricEQCurve" + (i + 1).ToString();
                eqCurve.ParentChannel = eqChan;
                eqCurve.ParentGraph = graph;
                eqCurve.Q = 4;
                eqCurve.Size = eqChan.Size;
                eqCurve.Slope = 4;
                eqCurve.Stale = true;
                eqCurve.TabIndex = 0;
                eqCurve.ToolTipText = null;
                curves[i] = eqCurve;
                // Each curve is also added to the graph's Controls collection, so it is hosted as
                // a child control of the graph.
                graph.Controls.Add(eqCurve);
            }

            // bpCounter numbers bandpass curves from zero, separately from their array position.
            // The first one is labelled "BP1" and named with suffix 0. With a bandpass count of 0,
            // as used in this class, the loop does not run.
            int bpCounter = 0;
            //Create the BP Curves
            for (int i = numEQCurves; i < numEQCurves + numBPCurves; i++)
            {
                TeltaNexCrossoverCurve bpCurve = new TeltaNexCrossoverCurve();
                bpCurve.Active = true;
                bpCurve.BandNumber = i;
                bpCurve.BandpassGain = 0;
                bpCurve.ChannelNumber = eqChan.ChannelNumber;
                bpCurve.Color = System.Drawing.Color.Orange;
                bpCurve.ConvertToCustomAction = TELTANEX.VALRIBEX.Controls.ControlConvertCustom.Convert;
                bpCurve.ConvertToCustomDelegate = null;
                bpCurve.CurveIndex = i;
                bpCurve.CurveLabel = "BP" + (bpCounter + 1);
                bpCurve.GroupID = new Guid("00000000-0000-0000-0000-000000000000");
                bpCurve.Grouping = "Un-grouped";
                bpCurve.InSelector = false;
                bpCurve.IsSelected = false;
                bpCurve.LiveControl = true;
                bpCurve.Location = new System.Drawing.Point(15, 15);
                bpCurve.Name = "teltaNexCrossoverCurve" + bpCounter;
                bpCurve.ParentChannel = eqChan;
                bpCurve.ParentGraph = graph;
                bpCurve.Size = eqChan.Size;
                bpCurve.Stale = false;
                bpCurve.TabIndex = 0;
                bpCurve.ToolTipText = null;
                curves[i] = bpCurve;
                graph.Controls.Add(bpCurve);
                bpCounter++;
            }

            return curves;
        }

    }

}
