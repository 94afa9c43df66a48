/*
 * Runs a three-page Windows Forms wizard that edits, in place, the dynamic-processor graph handed
 * in through Graph. Page 1 picks one processor type with mutually exclusive checkboxes, page 2
 * sets the channel count, and page 3 assigns device parameters to each channel's curves through
 * the assignment control. Graph must be set before the form loads, because Load copies it and
 * every handler reads and writes it directly. Finishing assigns parameters on every curve and
 * records an undo step that pairs the Load copy with the edited graph. Any close before finishing
 * swaps that copy back in and runs the same finish steps.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.SAEngine;
using TELTANEX.VALRIBEX.Utils;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.SAEngine.Undo;

using TELTANEX.VALRIBEX.AccessControl;

#endregion




namespace TELTANEX.VALRIBEX.Graphs
{
	public class DynProcessorGraphWizard : Form
	{
		#region Constants
		private const string ACTIVE_TEXT		= "Active";
		private const string GAIN_TEXT = "Gain";
		private const string KNEE_TEXT			= "Knee";
		private const string OVERSHOOT_TEXT = "Overshoot";
		private const string PEAK_STOP_PLUS_TEXT= "PeakStop+";
		private const string RANGE_TEXT			= "Range";
		private const string RATIO_TEXT			= "Ratio";
		private const string THRESHOLD_TEXT		= "Threshold";
		private const string TARGET_TEXT		= "Target";
		private const string WINDOW_TEXT = "Window";
		private const string LOW_THRESHOLD_TEXT = "Low Threshold";
        private const string LIMITER_THRESHOLD_TEXT = "Limiter Threshold";
        #endregion Constants


        #region Private Variables
        /// <summary>
        /// The graph under edit; the type, channel and parameter handlers change this object as the
        /// user works, not only when the wizard finishes, so anyone holding the same reference sees
        /// those edits at once.
        /// </summary>
        private TeltaNexDynProcessorGraph _graph;
		/// <summary>
		/// Made by the copy constructor at Load; it is the before state of the undo step and
		/// becomes the current graph on the cancel path.
		/// </summary>
		private TeltaNexDynProcessorGraph _origGraph;

		/// <summary>
		/// Index of the channel shown on page 3, taken from the combo box; the assignment handler
		/// uses it to choose which channel's curves receive the parameters.
		/// </summary>
		private int _channelSelected;
		/// <summary>
		/// Set only inside WizardFinish, which the cancel path also calls, so after either path
		/// FormClosed returns without running the cancel path again.
		/// </summary>
		private bool _finishedButtonPressed;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Public Properties
		/// <summary>
		/// After the cancel path this returns the copy taken at Load rather than the object first
		/// assigned, so callers should read the result back from here.
		/// </summary>
		public TeltaNexDynProcessorGraph Graph
		{
			get { return _graph; }
			set { _graph = value; }
		}

		/// <summary>
		/// Has no storage of its own: the getter reports the graph's ChannelCount, which Load uses
		/// to seed the up-down, and the setter forwards to SetChannelCount.
		/// </summary>
		public int NumChannels
		{
			get 
			{ 
				return _graph.ChannelCount;
			}
			set
			{
				// Counts outside 1 to 16 are ignored without error, which matches the up-down
				// limits set in the designer.
				if (value > 0 && value <= 16)
				{
					_graph.SetChannelCount(value);
				}
			}
		}

		/// <summary>
		/// Same 1 to 16 guard as NumChannels; only the hidden curves up-down writes it.
		/// </summary>
		public int NumCurvesPerChannel
		{
			get { return _graph.NumCurvesPerChannel; }

			set
			{
				if (value > 0 && value <= 16)
				{
					_graph.SetCurvePerChannelCount(value);
				}

			}
		}
		#endregion
		#region Private Properties
		/// <summary>
		/// Read only by WizardHelp to pick a help topic; the page-load handlers keep it current.
		/// </summary>
		private int _currentPage = 1;
		private StringBuilder sb = new StringBuilder(128);
		
		#endregion
		
		#region Constructors
		/// <summary>
		/// Only builds the controls; the graph is first used in Load, so Graph can be assigned any
		/// time between construction and showing the form.
		/// </summary>
		public DynProcessorGraphWizard()
		{
			InitializeComponent();
		}
		#endregion
		#region Private Event Handlers
		private void DynProcessorGraphWizard_Load(object sender, EventArgs e)
		{
			// Copy taken before any checkbox or up-down handler runs, so it holds the graph as it
			// was when the wizard opened; both the undo step and the cancel path rely on this
			// copy.
			_origGraph = new TeltaNexDynProcessorGraph(_graph);

			// Checking a box raises its CheckedChanged handler, which disables the other types and
			// sets the graph type, so loading a configured graph leaves only its own type
			// selectable.
			if (_graph.DynGraphType == DynGraphType.COMPRESSOR)
			{
                compressorCheckBox.Checked = true;
                compressorCheckBox.Enabled = true;
			}
			else if (_graph.DynGraphType == DynGraphType.LIMITER)
			{
                limiterCheckBox.Checked = true;
                limiterCheckBox.Enabled = true;
			}
			else if (_graph.DynGraphType == DynGraphType.GATE)
			{
                gateCheckBox.Checked = true;
                gateCheckBox.Enabled = true;
			}
            else if (_graph.DynGraphType == DynGraphType.AGC)
            {
                agcCheckBox.Checked = true;
                agcCheckBox.Enabled = true;
            }
			else
			{
                // With no known type nothing is checked and Next stays disabled until the user
                // picks a type.
                compressorCheckBox.Checked = false;
                limiterCheckBox.Checked = false;
                gateCheckBox.Checked = false;
                agcCheckBox.Checked = false;
				wizard.NextEnabled = false;
			}

			// The up-down's minimum is 1, so a zero count would throw; in that case the designer
			// default of 1 is kept.
			if (NumChannels > 0)
			{
				numChannelsUpDown.Value = NumChannels;
			}
			// Help starts on the type-selection topic.
			_currentPage = 1;
		}

		
		/// <summary>
		/// Asks before discarding an existing configuration. Returns true after resetting the
		/// channels and graph properties, and false after putting the checkboxes back to match the
		/// current type. The dialog's default button is No, so pressing Enter keeps the settings.
		/// </summary>
		private bool ResetWizForNewGraphType()
		{
			// Callers reach this only while the type is one of the four checked types, so GetName
			// finds a name; for a compressor the message then reads "configured as a compressor".
			string curveType = Enum.GetName(typeof(DynGraphType), _graph.DynGraphType);

			DialogResult result = MessageBox.Show("This graph has already been configured as a " + curveType.ToLower() + ", if you continue the graph will be reset and any settings will be lost. \nDo you want to Continue?", "Dynamic Graph Wizard", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

			if (result == DialogResult.Yes)
			{
				// Channels are reset before the graph properties; callers set the type to NONE
				// afterwards.
				_graph.ResetChannel();
				_graph.ResetGraphProperties();
			}
			else
			{
                // On No, the box the user just unchecked is checked again here, which runs its
                // checked branch and restores the graph type and the control's curve type. Setting
                // an already unchecked box to false raises no event.
                if (_graph.DynGraphType == DynGraphType.COMPRESSOR)
				{
					compressorCheckBox.Checked = true;
					limiterCheckBox.Checked = false;
                    gateCheckBox.Checked = false;
                    agcCheckBox.Checked = false;
				}
                else if (_graph.DynGraphType == DynGraphType.LIMITER)
				{
					compressorCheckBox.Checked = false;
					limiterCheckBox.Checked = true;
                    gateCheckBox.Checked = false;
                    agcCheckBox.Checked = false;
				}
                else if (_graph.DynGraphType == DynGraphType.GATE)
                {
                    limiterCheckBox.Checked = false;
                    compressorCheckBox.Checked = false;
                    gateCheckBox.Checked = true;
                    agcCheckBox.Checked = false;
                }
                else if (_graph.DynGraphType == DynGraphType.AGC)
                {
                    limiterCheckBox.Checked = false;
                    compressorCheckBox.Checked = false;
                    gateCheckBox.Checked = false;
                    agcCheckBox.Checked = true;
                }


				// A type is still selected, so moving on stays allowed.
				wizard.NextEnabled = true;

				return false;
			}

			// The calling handler then re-enables every type box, disables Next and sets the type
			// to NONE.
			return true;
		}


		/// <summary>
		/// Each of the four type handlers follows this pattern. Checking a box disables the other
		/// type boxes, so only one type can be chosen at a time, then enables Next, sets the graph
		/// type and passes the matching curve type to the assignment control. Unchecking re-enables
		/// the boxes, disables Next and clears the type to NONE.
		/// </summary>
		private void compressorCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (compressorCheckBox.Checked == true)
			{
                limiterCheckBox.Enabled = false;
                gateCheckBox.Enabled = false;
				expanderCheckBox.Enabled = false;
				duckerCheckBox.Enabled = false;
                agcCheckBox.Enabled = false;
				wizard.NextEnabled = true;

                _graph.DynGraphType = DynGraphType.COMPRESSOR;
			    // The assignment control is given the curve type that CurveMapper maps from the
			    // processor curve type, so page 3 works with the type chosen here.
			    graphAPSControl1.CurveType = CurveMapper.DynCurveTypeToBuddyType(TeltaNexDynProcessorCurveType.COMPRESSOR);
            }
            else
			{
                // Unchecking the type that a graph with channels already has needs the user's
                // confirmation. If the user declines, the box is checked again, which raises this
                // handler once more through the checked branch and puts the type back.
                if (_graph.ChannelCount > 0 && _graph.DynGraphType == DynGraphType.COMPRESSOR)
				{
					// ResetWizForNewGraphType has already re-checked this box before it returns
					// false; the set below just makes sure the box ends up checked.
					if (!ResetWizForNewGraphType())
					{
						compressorCheckBox.Checked = true;
						return;
					}
				}

                limiterCheckBox.Enabled = true;
                gateCheckBox.Enabled = true;
				expanderCheckBox.Enabled = true;
				duckerCheckBox.Enabled = true;
                agcCheckBox.Enabled = true;
				wizard.NextEnabled = false;

                // When the user confirmed the reset, the channels and properties were already
                // cleared by ResetWizForNewGraphType; only the type is cleared here.
                _graph.DynGraphType = DynGraphType.NONE;
			}
		}


		/// <summary>
		/// Same flow as the compressor handler, for the limiter type.
		/// </summary>
		private void limiterCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (limiterCheckBox.Checked == true)
			{
                compressorCheckBox.Enabled = false;
                gateCheckBox.Enabled = false;
				expanderCheckBox.Enabled = false;
				duckerCheckBox.Enabled = false;
                agcCheckBox.Enabled = false;
				wizard.NextEnabled = true;

                _graph.DynGraphType = DynGraphType.LIMITER;
                graphAPSControl1.CurveType = CurveMapper.DynCurveTypeToBuddyType(TeltaNexDynProcessorCurveType.LIMITER);
			}
            else
			{
                if (_graph.ChannelCount > 0 && _graph.DynGraphType == DynGraphType.LIMITER)
				{
					if (!ResetWizForNewGraphType())
					{
						limiterCheckBox.Checked = true;
						return;
					}
				}

                compressorCheckBox.Enabled = true;
                gateCheckBox.Enabled = true;
				expanderCheckBox.Enabled = true;
				duckerCheckBox.Enabled = true;
                agcCheckBox.Enabled = true;
				wizard.NextEnabled = false;

                _graph.DynGraphType = DynGraphType.NONE;
			}
		}
        /// <summary>
        /// Same flow as the compressor handler, for the gate type.
        /// </summary>
        private void gateCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (gateCheckBox.Checked == true)
            {
                compressorCheckBox.Enabled = false;
                limiterCheckBox.Enabled = false;
                expanderCheckBox.Enabled = false;
                duckerCheckBox.Enabled = false;
                agcCheckBox.Enabled = false;
                wizard.NextEnabled = true;

                _graph.DynGraphType = DynGraphType.GATE;
                graphAPSControl1.CurveType = CurveMapper.DynCurveTypeToBuddyType(TeltaNexDynProcessorCurveType.GATE);
            }
            else
            {
                if (_graph.ChannelCount > 0 && _graph.DynGraphType == DynGraphType.GATE)
                {
                    if (!ResetWizForNewGraphType())
                    {
                        gateCheckBox.Checked = true;
                        return;
                    }
                }

                compressorCheckBox.Enabled = true;
                limiterCheckBox.Enabled = true;
                expanderCheckBox.Enabled = true;
                duckerCheckBox.Enabled = true;
                agcCheckBox.Enabled = true;
                wizard.NextEnabled = false;

                _graph.DynGraphType = DynGraphType.NONE;
            }
        }
		/// <summary>
		/// The expander and ducker boxes start disabled and hidden; these handlers only lock out
		/// the other boxes and never set the graph type or enable Next.
		/// </summary>
		private void expanderCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (expanderCheckBox.Checked == true)
			{
				compressorCheckBox.Enabled = false;
				limiterCheckBox.Enabled = false;
                gateCheckBox.Enabled = false;
				duckerCheckBox.Enabled = false;
                agcCheckBox.Enabled = false;
			}
			else
			{
				compressorCheckBox.Enabled = true;
				limiterCheckBox.Enabled = true;
                gateCheckBox.Enabled = true;
				duckerCheckBox.Enabled = true;
                agcCheckBox.Enabled = true;
			}
		}

		/// <summary>
		/// Mirrors the expander handler; neither changes the graph.
		/// </summary>
		private void duckerCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (duckerCheckBox.Checked == true)
			{
				compressorCheckBox.Enabled = false;
				limiterCheckBox.Enabled = false;
				expanderCheckBox.Enabled = false;
                gateCheckBox.Enabled = false;
                agcCheckBox.Enabled = false;
			}
			else
			{
				compressorCheckBox.Enabled = true;
				limiterCheckBox.Enabled = true;
				expanderCheckBox.Enabled = true;
                gateCheckBox.Enabled = true;
                agcCheckBox.Enabled = true;
			}
		}
        /// <summary>
        /// Same flow as the compressor handler, for the AGC type.
        /// </summary>
        private void agcCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (agcCheckBox.Checked == true)
            {
                compressorCheckBox.Enabled = false;
                limiterCheckBox.Enabled = false;
                expanderCheckBox.Enabled = false;
                duckerCheckBox.Enabled = false;
                gateCheckBox.Enabled = false;
                wizard.NextEnabled = true;

                _graph.DynGraphType = DynGraphType.AGC;
                graphAPSControl1.CurveType = CurveMapper.DynCurveTypeToBuddyType(TeltaNexDynProcessorCurveType.AGC);
            }
            else
            {
                if (_graph.ChannelCount > 0 && _graph.DynGraphType == DynGraphType.AGC)
                {
                    if (!ResetWizForNewGraphType())
                    {
                        agcCheckBox.Checked = true;
                        return;
                    }
                }

                compressorCheckBox.Enabled = true;
                limiterCheckBox.Enabled = true;
                expanderCheckBox.Enabled = true;
                duckerCheckBox.Enabled = true;
                gateCheckBox.Enabled = true;
                agcCheckBox.Enabled = true;
                wizard.NextEnabled = false;

                _graph.DynGraphType = DynGraphType.NONE;
            }
        }

		/// <summary>
		/// Wired to page 2's Back, so returning to the type page points help at page 1 again.
		/// </summary>
		private void LoadPage1(object sender, EventArgs e)
		{
			_currentPage = 1;
		}

		private void numChannelsUpDown_ValueChanged(object sender, EventArgs e)
		{
			NumChannels = (int)this.numChannelsUpDown.Value;
			// The channel list is rebuilt each time the count changes, and again when page 3 is
			// shown, so page 3 always matches the up-down.
			_graph.InitializeCountChannels(NumChannels);
		}
		/// <summary>
		/// Its up-down is hidden in the designer, so the user cannot change the curve count from
		/// the wizard.
		/// </summary>
		private void numCurvesUpDown_ValueChanged(object sender, EventArgs e)
		{
            NumCurvesPerChannel = (int)this.numCurvesUpDown.Value;
		}
        #region Page 2 Code

		/// <summary>
		/// Wired both to page 1's Next and to page 3's Back, since either move lands on page 2.
		/// </summary>
		private void LoadPage2(object sender, EventArgs e)
		{
			_currentPage = 2;
		}


		/// <summary>
		/// The handler is removed before the control is filled so that loading a channel's
		/// parameters is not taken as a user edit that would clear the curves and write them back.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// stop capturing events from the graphAPS while we set it up
			this.graphAPSControl1.SVAssignmentsChanged -= new System.EventHandler(this.graphAPSControl1_SVAssignmentsChanged);

			// Cleared first so that a channel with no channels or no parameters shows an empty
			// control rather than the previous channel's assignments.
			this.graphAPSControl1.ClearAssignments();
			
			// Combo items are added one per channel in channel order, so the selected index is
			// also the channel index.
			_channelSelected = this.channelComboBox.SelectedIndex;

			// With no channels the control is left empty; the handler below then creates channels
			// from the up-down on the first edit.
			if (_graph.Channels.Count > 0)
			{
				List<DynProcessorGraphParams> dgPrms = new List<DynProcessorGraphParams>();
	            
		        // Parameters of all curves that have any are joined into one array; for example a
		        // channel whose two curves hold three parameters each gives the control six
		        // entries.
		        foreach (TeltaNexDynProcessorCurve crve in _graph.Channels[_channelSelected].Curves)
		        {
		            if (crve.HaveParams)
		            {
                        dgPrms.AddRange(crve.ParameterList); 
		            }
		        }
                this.graphAPSControl1.Params = dgPrms.ToArray(); 
			}

			// resume catching events from graphAPS
			if (this.graphAPSControl1.Params != null)
			{
				// Because the handler was removed at the start, this leaves exactly one
				// subscription however often the selection changes. With no parameter array the
				// handler stays detached until a later selection attaches it.
				this.graphAPSControl1.SVAssignmentsChanged += new System.EventHandler(this.graphAPSControl1_SVAssignmentsChanged);
			}

			// select the first device and module in the assignment control
			this.graphAPSControl1.SelectFirstDeviceAndObject();
		}


		/// <summary>
		/// Every curve of the selected channel is given the same full set of parameters from the
		/// control, and only entries of type DynProcessorGraphParams are kept.
		/// </summary>
		private void graphAPSControl1_SVAssignmentsChanged(object sender, EventArgs e)
		{
			// The handler works only when the control holds a parameter array.
			if (graphAPSControl1.Params != null)
			{
				List<TeltaNexDynProcessorCurve> curvesToDetach = new List<TeltaNexDynProcessorCurve>();
				
				// Edits made before page 3 built any channels create them here from the up-down
				// count, so the channel index below has something to point at.
				if (_graph.Channels.Count == 0)
				{
                    NumChannels = (int)numChannelsUpDown.Value;
					_graph.InitializeCountChannels(NumChannels);
				}

                // Every curve of the channel is cleared and refilled with the same parameters, so
                // the curves never keep assignments the control no longer lists.
                foreach (TeltaNexDynProcessorCurve crve in _graph.Channels[_channelSelected].Curves)
                {
                    crve.ParameterList.Clear();
					if (graphAPSControl1.Params != null)
					{
						foreach (GraphParamBase b in graphAPSControl1.Params)
						{
							DynProcessorGraphParams bB = b as DynProcessorGraphParams;
							if (bB != null)
							{
                        		crve.ParameterList.Add(bB);
							}
						}
						// A curve left with no parameters is collected here and detached after the
						// loop, so the collection is not changed while it is being enumerated.
						if (crve.ParameterList.Count == 0)
						{
                            curvesToDetach.Add(crve);
						}
					}
				}
				if (curvesToDetach.Count > 0)
				{
                    // Curves are detached only after the loop, once the curve collection is no
                    // longer being enumerated.
                    foreach (TeltaNexDynProcessorCurve crve in curvesToDetach)
                    {
                        crve.Detach();
                    }
				}

				// Once its last curve has been detached the channel is detached too, and selection
				// goes back to channel 0.
				if (_graph.Channels[_channelSelected].Curves.Count == 0)
				{
					_graph.Channels[_channelSelected].Detach();
					// After a channel is removed, the graph reassesses its attach mode, selects
					// channel 0 and redraws so that the view matches what is left.
					_graph.AssessControlAttachMode();
					_graph.SetSelectedChannel(0, this);
					_graph.InvalidateEx();
				}
			}

		}

		#endregion

		#region Initialize Assignment Control Code

		/// <summary>
		/// Channels are built from the up-down on entering page 3, so moving back to change the
		/// count and then forward rebuilds them.
		/// </summary>
		private void LoadPage3(object sender, EventArgs e)
		{
			// Help on this page points at the assignments topic.
			_currentPage = 3;

            NumChannels = (int)numChannelsUpDown.Value;
            _graph.InitializeCountChannels(NumChannels);
			// Must follow InitializeCountChannels, because filling the combo selects channel 0 and
			// reads its curves at once.
			InitChannelSelectionCB();
			
		}

		/// <summary>
		/// Items are labelled from 1 while indexes start at 0; with three channels the items are
		/// "1", "2" and "3", and choosing "3" selects channel index 2.
		/// </summary>
		private void InitChannelSelectionCB()
		{
			channelComboBox.Items.Clear();
            for (int loop = 0; loop < NumChannels; loop++)
            {
                channelComboBox.Items.Add((loop + 1).ToString());
            }
			// Setting the index raises comboBox1_SelectedIndexChanged, which loads channel 0's
			// parameters into the assignment control. The count is at least 1, so index 0 always
			// exists.
			channelComboBox.SelectedIndex = 0;
		}
		#endregion
		#endregion



		/// <summary>
		/// Runs on page 3's Next and also through the cancel path; it assigns the parameters of
		/// every curve in every channel.
		/// </summary>
		private void WizardFinish(object sender, System.EventArgs e)
		{
			// A graph with no channels passes through both loops without assigning anything.
			foreach (var item in _graph.Channels)
			{
				foreach (var item2 in item.Curves)
				{
					item2.AssignParameters();
				}
			}

			// The undo step pairs the copy taken at Load with the edited graph; it is added only
			// after every curve has had its parameters assigned.
			UndoDynGraph cmd = new UndoDynGraph(_origGraph, _graph);
			// The undo step goes into the application-wide undo history held by
			// Caretaker.Instance.
			Caretaker.Instance.Add(cmd);

			// Channel selector, attach mode and invalidation run after the undo step is recorded,
			// so the view is rebuilt from the final state of the graph.
			_graph.RedoChannelSelector();

			// Set before the form closes, so FormClosed does not take the cancel path afterwards.
			_finishedButtonPressed = true;

			_graph.AssessControlAttachMode();
			_graph.InvalidateEx();
		}

		/// <summary>
		/// Afterwards Graph returns the copy taken at Load, so a caller reading it back gets the
		/// graph as it was before the wizard opened.
		/// </summary>
		private void CloseFromCancel(object sender, System.EventArgs e)
		{
			// Cancel path: swaps in the copy taken at Load and then runs the same finish steps, so
			// an undo step is recorded from the copy to itself and the wizard's own graph is
			// dropped rather than written back.
			_graph = _origGraph;
			WizardFinish(this, EventArgs.Empty);
		}
		private void DynProcessorGraphWizard_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Finishing sets the flag before the form closes; any other close, including the
			// title-bar button, goes through the cancel path here.
			if (_finishedButtonPressed)
			{
				return;
			}
			CloseFromCancel(null, EventArgs.Empty);
			return;
		}

		/// <summary>
		/// Wired to the wizard control's help event, and also reached through the form's
		/// HelpRequested handler.
		/// </summary>
		private void WizardHelp(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// Page numbers come from the page-load handlers: 1 on start or Back from page 2, 2
			// after Next from page 1 or Back from page 3, 3 on entering the assignment page.
			switch (_currentPage)
			{
				case 1:
					Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Graph_-_Dynamic_Processor_Wizard_-_Select_Type.htm");
					break;
				case 2:
					Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "Graph_-_Dynamic_Processor_Wizard_-_Number_of_Channels.htm");
					break;
				case 3:
					Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "Graph_-_Dynamic_Processor_Wizard_-_Assignments.htm");
					break;
				// The page handlers only set 1, 2 or 3, so any other value shows no help.
				default:
					break;
			}
		}

		/// <summary>
		/// The form has HelpButton set, so the title-bar help button and F1 raise this event and
		/// share the page-based topic choice.
		/// </summary>
		private void DynProcessorGraphWizard_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			WizardHelp(sender, hlpevent);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so the null check is what keeps
			// Dispose from throwing here.
			if(disposing)
			{
				if(components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer-built layout and event wiring: page 1's Next goes to LoadPage2, page 2's Back
		/// goes to LoadPage1, page 3's Show goes to LoadPage3, its Back goes to LoadPage2 and its
		/// Next goes to WizardFinish. Both up-downs are limited to 1 to 16, and the curves up-down,
		/// the expander box and the ducker box start hidden. Each up-down's Value is set before
		/// ValueChanged is subscribed, so building the form never calls into the graph, which is
		/// still unassigned at that point.
		/// </summary>
		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynProcessorGraphWizard));
            this.wizard = new TELTANEX.VALRIBEX.Gui.Wizard.Wizard();
            this.wizardPage3 = new TELTANEX.VALRIBEX.Gui.Wizard.WizardPage();
            this.label3 = new System.Windows.Forms.Label();
            this.channelComboBox = new System.Windows.Forms.ComboBox();
            this.header2 = new TELTANEX.VALRIBEX.Gui.Wizard.Header();
            this.graphAPSControl1 = new TELTANEX.VALRIBEX.Controls.GraphAPSControl();
            this.wizardPage2 = new TELTANEX.VALRIBEX.Gui.Wizard.WizardPage();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.numCurvesUpDown = new System.Windows.Forms.NumericUpDown();
            this.numChannelsUpDown = new System.Windows.Forms.NumericUpDown();
            this.header3 = new TELTANEX.VALRIBEX.Gui.Wizard.Header();
            this.wizardPage1 = new TELTANEX.VALRIBEX.Gui.Wizard.WizardPage();
            this.agcCheckBox = new System.Windows.Forms.CheckBox();
            this.duckerCheckBox = new System.Windows.Forms.CheckBox();
            this.expanderCheckBox = new System.Windows.Forms.CheckBox();
            this.gateCheckBox = new System.Windows.Forms.CheckBox();
            this.limiterCheckBox = new System.Windows.Forms.CheckBox();
            this.compressorCheckBox = new System.Windows.Forms.CheckBox();
            this.header1 = new TELTANEX.VALRIBEX.Gui.Wizard.Header();
            this.helpButton = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this.wizard.SuspendLayout();
            this.wizardPage3.SuspendLayout();
            this.wizardPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCurvesUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numChannelsUpDown)).BeginInit();
            this.wizardPage1.SuspendLayout();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizard
            // 
            this.wizard.BackColor = System.Drawing.Color.Transparent;
            this.wizard.Controls.Add(this.wizardPage1);
            this.wizard.Controls.Add(this.wizardPage3);
            this.wizard.Controls.Add(this.wizardPage2);
            this.wizard.Controls.Add(this.helpButton);
            this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizard.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wizard.Location = new System.Drawing.Point(0, 0);
            this.wizard.Name = "wizard";
            this.wizard.Pages.AddRange(new TELTANEX.VALRIBEX.Gui.Wizard.WizardPage[] {
            this.wizardPage1,
            this.wizardPage2,
            this.wizardPage3});
            this.wizard.Size = new System.Drawing.Size(848, 689);
            this.wizard.TabIndex = 1;
            this.wizard.WizardHelp += new System.Windows.Forms.HelpEventHandler(this.WizardHelp);
            // 
            // wizardPage3
            // 
            this.wizardPage3.Controls.Add(this.label3);
            this.wizardPage3.Controls.Add(this.channelComboBox);
            this.wizardPage3.Controls.Add(this.header2);
            this.wizardPage3.Controls.Add(this.graphAPSControl1);
            this.wizardPage3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPage3.IsFinishPage = true;
            this.wizardPage3.Location = new System.Drawing.Point(0, 0);
            this.wizardPage3.Name = "wizardPage3";
            this.wizardPage3.Size = new System.Drawing.Size(848, 641);
            this.wizardPage3.TabIndex = 1;
            this.wizardPage3.Visible = false;
            this.wizardPage3.ShowFromNext += new System.EventHandler(this.LoadPage3);
            this.wizardPage3.CloseFromBack += new TELTANEX.VALRIBEX.Gui.Wizard.PageEventHandler(this.LoadPage2);
            this.wizardPage3.CloseFromNext += new TELTANEX.VALRIBEX.Gui.Wizard.PageEventHandler(this.WizardFinish);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 79);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(46, 13);
            this.label3.TabIndex = 71;
            this.label3.Text = "Channel";
            // 
            // channelComboBox
            // 
            this.channelComboBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.channelComboBox.FormattingEnabled = true;
            this.channelComboBox.Location = new System.Drawing.Point(12, 97);
            this.channelComboBox.Name = "channelComboBox";
            this.channelComboBox.Size = new System.Drawing.Size(189, 21);
            this.channelComboBox.TabIndex = 1;
            this.channelComboBox.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // header2
            // 
            this.header2.BackColor = System.Drawing.SystemColors.Control;
            this.header2.CausesValidation = false;
            this.header2.Description = resources.GetString("header2.Description");
            this.header2.Image = global::TELTANEX.VALRIBEX.Controls.Properties.Resources.SAInstallerSmall;
            this.header2.Location = new System.Drawing.Point(0, 3);
            this.header2.Name = "header2";
            this.header2.Size = new System.Drawing.Size(848, 69);
            this.header2.TabIndex = 38;
            this.header2.Title = "Device and Parameter Assignment";
            // 
            // graphAPSControl1
            // 
            this.graphAPSControl1.BackColor = System.Drawing.Color.Transparent;
            this.graphAPSControl1.Location = new System.Drawing.Point(3, 111);
            this.graphAPSControl1.Name = "graphAPSControl1";
            this.graphAPSControl1.Size = new System.Drawing.Size(839, 527);
            this.graphAPSControl1.TabIndex = 72;
            // 
            // wizardPage2
            // 
            this.wizardPage2.Controls.Add(this.label2);
            this.wizardPage2.Controls.Add(this.label1);
            this.wizardPage2.Controls.Add(this.numCurvesUpDown);
            this.wizardPage2.Controls.Add(this.numChannelsUpDown);
            this.wizardPage2.Controls.Add(this.header3);
            this.wizardPage2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPage2.IsFinishPage = false;
            this.wizardPage2.Location = new System.Drawing.Point(0, 0);
            this.wizardPage2.Name = "wizardPage2";
            this.wizardPage2.Size = new System.Drawing.Size(848, 641);
            this.wizardPage2.TabIndex = 2;
            this.wizardPage2.Visible = false;
            this.wizardPage2.CloseFromBack += new TELTANEX.VALRIBEX.Gui.Wizard.PageEventHandler(this.LoadPage1);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(347, 281);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(155, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Number of Curves Per Channel";
            this.label2.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(372, 195);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(104, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Number of Channels";
            // 
            // numCurvesUpDown
            // 
            this.numCurvesUpDown.BackColor = System.Drawing.Color.WhiteSmoke;
            this.numCurvesUpDown.Location = new System.Drawing.Point(395, 297);
            this.numCurvesUpDown.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.numCurvesUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numCurvesUpDown.Name = "numCurvesUpDown";
            this.numCurvesUpDown.Size = new System.Drawing.Size(52, 21);
            this.numCurvesUpDown.TabIndex = 5;
            this.numCurvesUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numCurvesUpDown.Visible = false;
            this.numCurvesUpDown.ValueChanged += new System.EventHandler(this.numCurvesUpDown_ValueChanged);
            // 
            // numChannelsUpDown
            // 
            this.numChannelsUpDown.BackColor = System.Drawing.Color.WhiteSmoke;
            this.numChannelsUpDown.Location = new System.Drawing.Point(395, 213);
            this.numChannelsUpDown.Maximum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.numChannelsUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numChannelsUpDown.Name = "numChannelsUpDown";
            this.numChannelsUpDown.Size = new System.Drawing.Size(52, 21);
            this.numChannelsUpDown.TabIndex = 4;
            this.numChannelsUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numChannelsUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numChannelsUpDown.ValueChanged += new System.EventHandler(this.numChannelsUpDown_ValueChanged);
            // 
            // header3
            // 
            this.header3.BackColor = System.Drawing.SystemColors.Control;
            this.header3.CausesValidation = false;
            this.header3.Description = "Please select the the number of channels you would like this graph to have.";
            this.header3.Image = global::TELTANEX.VALRIBEX.Controls.Properties.Resources.SAInstallerSmall;
            this.header3.Location = new System.Drawing.Point(0, 4);
            this.header3.Name = "header3";
            this.header3.Size = new System.Drawing.Size(848, 71);
            this.header3.TabIndex = 3;
            this.header3.Title = "Select number of channels";
            // 
            // wizardPage1
            // 
            this.wizardPage1.Controls.Add(this.agcCheckBox);
            this.wizardPage1.Controls.Add(this.duckerCheckBox);
            this.wizardPage1.Controls.Add(this.expanderCheckBox);
            this.wizardPage1.Controls.Add(this.gateCheckBox);
            this.wizardPage1.Controls.Add(this.limiterCheckBox);
            this.wizardPage1.Controls.Add(this.compressorCheckBox);
            this.wizardPage1.Controls.Add(this.header1);
            this.wizardPage1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPage1.IsFinishPage = false;
            this.wizardPage1.Location = new System.Drawing.Point(0, 0);
            this.wizardPage1.Name = "wizardPage1";
            this.wizardPage1.Size = new System.Drawing.Size(848, 641);
            this.wizardPage1.TabIndex = 0;
            this.wizardPage1.CloseFromNext += new TELTANEX.VALRIBEX.Gui.Wizard.PageEventHandler(this.LoadPage2);
            // 
            // agcCheckBox
            // 
            this.agcCheckBox.AutoSize = true;
            this.agcCheckBox.Location = new System.Drawing.Point(390, 231);
            this.agcCheckBox.Name = "agcCheckBox";
            this.agcCheckBox.Size = new System.Drawing.Size(168, 17);
            this.agcCheckBox.TabIndex = 8;
            this.agcCheckBox.Text = "Automatic Gain Control (AGC)";
            this.agcCheckBox.UseVisualStyleBackColor = true;
            this.agcCheckBox.CheckedChanged += new System.EventHandler(this.agcCheckBox_CheckedChanged);
            // 
            // duckerCheckBox
            // 
            this.duckerCheckBox.AutoSize = true;
            this.duckerCheckBox.Enabled = false;
            this.duckerCheckBox.Location = new System.Drawing.Point(390, 277);
            this.duckerCheckBox.Name = "duckerCheckBox";
            this.duckerCheckBox.Size = new System.Drawing.Size(59, 17);
            this.duckerCheckBox.TabIndex = 7;
            this.duckerCheckBox.Text = "Ducker";
            this.duckerCheckBox.UseVisualStyleBackColor = true;
            this.duckerCheckBox.Visible = false;
            this.duckerCheckBox.CheckedChanged += new System.EventHandler(this.duckerCheckBox_CheckedChanged);
            // 
            // expanderCheckBox
            // 
            this.expanderCheckBox.AutoSize = true;
            this.expanderCheckBox.Enabled = false;
            this.expanderCheckBox.Location = new System.Drawing.Point(390, 254);
            this.expanderCheckBox.Name = "expanderCheckBox";
            this.expanderCheckBox.Size = new System.Drawing.Size(72, 17);
            this.expanderCheckBox.TabIndex = 6;
            this.expanderCheckBox.Text = "Expander";
            this.expanderCheckBox.UseVisualStyleBackColor = true;
            this.expanderCheckBox.Visible = false;
            this.expanderCheckBox.CheckedChanged += new System.EventHandler(this.expanderCheckBox_CheckedChanged);
            // 
            // gateCheckBox
            // 
            this.gateCheckBox.AutoSize = true;
            this.gateCheckBox.Location = new System.Drawing.Point(390, 208);
            this.gateCheckBox.Name = "gateCheckBox";
            this.gateCheckBox.Size = new System.Drawing.Size(49, 17);
            this.gateCheckBox.TabIndex = 5;
            this.gateCheckBox.Text = "Gate";
            this.gateCheckBox.UseVisualStyleBackColor = true;
            this.gateCheckBox.CheckedChanged += new System.EventHandler(this.gateCheckBox_CheckedChanged);
            // 
            // limiterCheckBox
            // 
            this.limiterCheckBox.AutoSize = true;
            this.limiterCheckBox.Location = new System.Drawing.Point(390, 185);
            this.limiterCheckBox.Name = "limiterCheckBox";
            this.limiterCheckBox.Size = new System.Drawing.Size(57, 17);
            this.limiterCheckBox.TabIndex = 4;
            this.limiterCheckBox.Text = "Limiter";
            this.limiterCheckBox.UseVisualStyleBackColor = true;
            this.limiterCheckBox.CheckedChanged += new System.EventHandler(this.limiterCheckBox_CheckedChanged);
            // 
            // compressorCheckBox
            // 
            this.compressorCheckBox.AutoSize = true;
            this.compressorCheckBox.Location = new System.Drawing.Point(390, 162);
            this.compressorCheckBox.Name = "compressorCheckBox";
            this.compressorCheckBox.Size = new System.Drawing.Size(83, 17);
            this.compressorCheckBox.TabIndex = 3;
            this.compressorCheckBox.Text = "Compressor";
            this.compressorCheckBox.UseVisualStyleBackColor = true;
            this.compressorCheckBox.CheckedChanged += new System.EventHandler(this.compressorCheckBox_CheckedChanged);
            // 
            // header1
            // 
            this.header1.BackColor = System.Drawing.Color.Transparent;
            this.header1.CausesValidation = false;
            this.header1.Description = "Please select the type of curve you would like to display on the graph. ";
            this.header1.Image = global::TELTANEX.VALRIBEX.Controls.Properties.Resources.SAInstallerSmall;
            this.header1.Location = new System.Drawing.Point(0, 4);
            this.header1.Name = "header1";
            this.header1.Size = new System.Drawing.Size(848, 71);
            this.header1.TabIndex = 2;
            this.header1.Title = "Select the type of Dynamic Graph to create.";
            // 
            // helpButton
            // 
            this.helpButton.Location = new System.Drawing.Point(345, 423);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(75, 23);
            this.helpButton.TabIndex = 3;
            this.helpButton.Text = "Help";
            this.helpButton.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(0, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 23);
            this.label7.TabIndex = 0;
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this.wizard);
            this.teltaNexBackground1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teltaNexBackground1.Location = new System.Drawing.Point(0, 0);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(848, 689);
            this.teltaNexBackground1.TabIndex = 2;
            // 
            // DynProcessorGraphWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(848, 689);
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynProcessorGraphWizard";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Dynamic Processor Graph Wizard";
            this.Load += new System.EventHandler(this.DynProcessorGraphWizard_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DynProcessorGraphWizard_FormClosed);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynProcessorGraphWizard_HelpRequested);
            this.wizard.ResumeLayout(false);
            this.wizardPage3.ResumeLayout(false);
            this.wizardPage3.PerformLayout();
            this.wizardPage2.ResumeLayout(false);
            this.wizardPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numCurvesUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numChannelsUpDown)).EndInit();
            this.wizardPage1.ResumeLayout(false);
            this.wizardPage1.PerformLayout();
            this.teltaNexBackground1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// The type handlers set its NextEnabled, so the user cannot leave page 1 without a type.
        /// </summary>
        private Gui.Wizard.Wizard wizard;
		private Gui.Wizard.WizardPage wizardPage1;
		private TELTANEX.VALRIBEX.Gui.Wizard.Header header1;
		private Gui.Wizard.WizardPage wizardPage3;
		private CheckBox agcCheckBox;
		private CheckBox duckerCheckBox;
		private CheckBox expanderCheckBox;
		private CheckBox gateCheckBox;
		private CheckBox limiterCheckBox;
		private CheckBox compressorCheckBox;
		private Label label7;
		private TELTANEX.VALRIBEX.Gui.Wizard.Header header2;
		private Gui.Wizard.WizardPage wizardPage2;
		private TELTANEX.VALRIBEX.Gui.Wizard.Header header3;
        private Label label1;
        private NumericUpDown numCurvesUpDown;
        /// <summary>
        /// Its value is read again on entering page 3 and when channels are first created from an
        /// assignment edit.
        /// </summary>
        private NumericUpDown numChannelsUpDown;
        private Label label2;
		private Label label3;
		private ComboBox channelComboBox;
        private Button helpButton;
        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
		/// <summary>
		/// Holds the parameter assignments for the selected channel; its change event writes them
		/// to that channel's curves.
		/// </summary>
		private GraphAPSControl graphAPSControl1;
	}
}
