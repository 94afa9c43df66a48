/*
 * Edits an equalizer graph's channels, curve counts and parameter addresses in place, and can
 * restore it on Cancel. Assigning Graph snapshots the channels, color scheme and per-type curve
 * counts into a CancelInfo, so Graph must be set before the form loads. Channel Setup takes new
 * counts from a SpawnGraphForm, pushes them to the graph, then adds or removes whole channels or
 * curves within channels. The channel combo drives the curve combo through _channel and _curves,
 * which the Address buttons and curve editors act on. OK checks the assignments and records an
 * undo command; Cancel writes the snapshot back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Graphs
{
  /// <summary>
  /// Dialog that edits a TeltaNexEQGraph in place and keeps a CancelInfo snapshot so Cancel can put
  /// the original channels and curve counts back.
  /// </summary>
  public class Graph_ParamsForm : System.Windows.Forms.Form
  {
    StringBuilder sb = new StringBuilder(128);
    TeltaNexEQGraph _graph;
    /// <summary>
    /// Snapshot taken when Graph is assigned; Cancel_Button_Click restores from it.
    /// </summary>
    CancelInfo _cancelInfo;
    /// <summary>
    /// Channel selected in channelCombo, or null when nothing is selected; always set together with
    /// _curves.
    /// </summary>
    EQChannel _channel;
    /// <summary>
    /// Curves of _channel, in the same order as the entries in curveCombo, so a combo index can
    /// index this array directly.
    /// </summary>
    TeltaNexEQCurve[] _curves;
    /// <summary>
    /// Local copies of the graph's counts; setupButton_Click compares dialog results with these to
    /// get deltas, so they must match the graph before that dialog opens.
    /// </summary>
    int _numChannels;
    int _numParametricCurvesPerChannel;
    int _numCrossoverCurvesPerChannel;
    int _numDeEsserCurvesPerChannel;
    int _numFIRCurvesPerChannel;
    bool _bandpassInSelector;
    CurveColorScheme _curveColorScheme;
    /// <summary>
    /// Total curve count above which okButton_Click asks before going on; for example, 8 channels
    /// of 10 curves gives 80, which prompts.
    /// </summary>
    const int CURVE_BOUNDARY = 64;

    #region windows form design-gen code

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button setupButton;
    private System.Windows.Forms.ComboBox channelCombo;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button setupChannelButton;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.Button resetGraphButton;
    private System.Windows.Forms.Button helpButton;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.ComboBox curveCombo;
    private System.Windows.Forms.Button setupCurveButton;
    private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
    private System.Windows.Forms.GroupBox groupBox1;


        public Graph_ParamsForm()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    #endregion

    /// <summary>
    /// Setting the graph copies each channel through the EQChannel copy constructor into a new
    /// list, so the snapshot and the live graph hold different channel objects.
    /// </summary>
    public TeltaNexEQGraph Graph
    {
      get { return _graph; }
      set
      {
        _graph = value;
        _numChannels = _graph.Channels.Length;

        var channels = new List<EQChannel>();
        if (_graph.Channels != null)
        {
          foreach (EQChannel channel in _graph.Channels)
          {
            var channelCopy = new EQChannel(channel);
            channels.Add(channelCopy);
          }
        }

        _cancelInfo = new CancelInfo(channels,
                                     _graph.ColorScheme,
                                     _graph.NumParametricCurvesPerChannel,
                                     _graph.NumCrossoverCurvesPerChannel,
                                     _graph.NumDeEsserCurvesPerChannel,
                                     _graph.NumFIRCurvesPerChannel);

      }
    }
    /// <summary>
    /// Values outside 1 to 16 are ignored and keep the previous count.
    /// </summary>
    public int NumChannels
    {
      get { return _numChannels; }
      set
      {
        if (value > 0 && value <= 16)
        {
          _numChannels = value;
        }
      }
    }
    public int NumParametricCurvesPerChannel
    {
      get { return _numParametricCurvesPerChannel; }
      set { _numParametricCurvesPerChannel = value; }
    }
    public int NumCrossoverCurvesPerChannel
    {
      get { return _numCrossoverCurvesPerChannel; }
      set { _numCrossoverCurvesPerChannel = value; }
    }
    public int NumDeEsserCurvesPerChannel
    {
      get { return _numDeEsserCurvesPerChannel; }
      set { _numDeEsserCurvesPerChannel = value; }
    }
    public int NumFIRCurvesPerChannel
    {
      get { return _numFIRCurvesPerChannel; }
      set { _numFIRCurvesPerChannel = value; }
    }
    public bool BandpassInSelector
    {
      get { return _bandpassInSelector; }
      set { _bandpassInSelector = value; }
    }
    public CurveColorScheme CurveColorScheme
    {
      get { return _curveColorScheme; }
      set { _curveColorScheme = value; }
    }

    /// <summary>
    /// Empties the curve list before FillInChannelCombo refills it through the channel selection.
    /// </summary>
    void Graph_ParamsForm_Load(object sender, EventArgs e)
    {
      curveCombo.Items.Clear();
      curveCombo.Enabled = true;
      FillInChannelCombo();
    }

    /// <summary>
    /// Rebuilds the channel list from the graph and recounts curves per type, then selects the
    /// first channel and curve.
    /// </summary>
    void FillInChannelCombo()
    {
      channelCombo.Items.Clear();

      // With no channels, every selector and Address button is disabled and the selection is
      // cleared.
      if (_graph.Channels == null || _graph.Channels.Length == 0)
      {
        _channel = null;
        _curves = null;

        ResetControlsState();

        channelCombo.Enabled = false;
        curveCombo.Enabled = false;
        setupChannelButton.Enabled = false;
        setupCurveButton.Enabled = false;
        return;
      }

      channelCombo.Enabled = true;
      curveCombo.Enabled = true;
      setupChannelButton.Enabled = true;

      foreach (EQChannel channel in _graph.Channels)
      {
        // Channels without a label are shown by number, one-based: ChannelNumber 0 is listed as
        // "1".
        if (channel.ChannelLabel != null)
          channelCombo.Items.Add(channel.ChannelLabel);
        else
          channelCombo.Items.Add((channel.ChannelNumber + 1).ToString());
        // The per-type counts are overwritten for each channel that has curves, so the last such
        // channel sets them; channels without curves leave the earlier values.
        if (channel.Curves != null && channel.Curves.Length > 0)
        {
          _numCrossoverCurvesPerChannel = channel.Curves.Count(curve => curve is TeltaNexCrossoverCurve);
          _numDeEsserCurvesPerChannel = channel.Curves.Count(curve => curve is TeltaNexDeEsserCurve);
          _numFIRCurvesPerChannel = channel.Curves.Count(curve => curve is TeltaNexFIRCurve);
          _numParametricCurvesPerChannel = channel.Curves.Count(curve => curve is TeltaNexParametricEQCurve);
        }
      }

      // The combo was just cleared, so its index was -1, and setting 0 raises
      // channelCombo_SelectedIndexChanged, which fills curveCombo before the next line reads its
      // count.
      channelCombo.SelectedIndex = 0;
      curveCombo.SelectedIndex = curveCombo.Items.Count > 0 ? 0 : -1;
    }

    /// <summary>
    /// Opens the setup dialog seeded with the current counts; with no channels yet it offers one
    /// channel.
    /// </summary>
    void setupButton_Click(object sender, EventArgs e)
    {
      var dlg = new SpawnGraphForm();
      dlg.StartPosition = FormStartPosition.CenterParent;
      dlg.ChannelCount = NumChannels == 0 ? 1 : NumChannels;
      dlg.ParametricCount = _numParametricCurvesPerChannel;
      dlg.CrossoverCount = _numCrossoverCurvesPerChannel;
      dlg.DeEsserCount = _numDeEsserCurvesPerChannel;
      dlg.FIRCount = _numFIRCurvesPerChannel;
      dlg.BandpassInSelector = _bandpassInSelector;
      dlg.CurveColorScheme = _curveColorScheme;

      if (dlg.ShowDialog() == DialogResult.OK)
      {
        // Deltas are taken before the fields are overwritten; for example, parametric 4 to 6 gives
        // +2 and channels 2 to 2 gives 0.
        int channelChange = dlg.ChannelCount - _numChannels;

        int parametricChange = dlg.ParametricCount - _numParametricCurvesPerChannel;
        int crossoverChange = dlg.CrossoverCount - _numCrossoverCurvesPerChannel;
        int deEsserChange = dlg.DeEsserCount - _numDeEsserCurvesPerChannel;
        int fIRChange = dlg.FIRCount - _numFIRCurvesPerChannel;

        _numChannels = dlg.ChannelCount;
        _numParametricCurvesPerChannel = dlg.ParametricCount;
        _numCrossoverCurvesPerChannel = dlg.CrossoverCount;
        _numDeEsserCurvesPerChannel = dlg.DeEsserCount;
        _numFIRCurvesPerChannel = dlg.FIRCount;
        _bandpassInSelector = dlg.BandpassInSelector;
        _curveColorScheme = dlg.CurveColorScheme;

        // The per-type counts are pushed to the graph first, ahead of any channel or curve change.
        _graph.SetNumCrossoverCurvesPerChannel(_numCrossoverCurvesPerChannel);
        _graph.SetNumDeEsserCurvesPerChannel(_numDeEsserCurvesPerChannel);
        _graph.SetNumParametricCurvesPerChannel(_numParametricCurvesPerChannel);
        _graph.SetNumFIRCurvesPerChannel(_numFIRCurvesPerChannel);

        // Fix for bug - first time graph spawning sets parametric count, not channel count. For some reason
        // change handling is failing. SA bug 85059.
        if (channelChange != 0)
        {
          // When the channel count changes, the curve deltas are not passed to AddRemoveCurves;
          // only channels are added or removed here.
          AddRemoveChannels(channelChange);
        }
        else if (channelChange == 0)
        {
          // A change in any one of the four types is enough to rebuild curves.
          if (parametricChange != 0 || crossoverChange != 0 || deEsserChange != 0 || fIRChange != 0)
          {
            AddRemoveCurves(parametricChange, crossoverChange, deEsserChange, fIRChange);
          }
        }

        _graph.BandpassInSelector = _bandpassInSelector;
        _graph.ColorScheme = _curveColorScheme;
        _graph.AssessControlAttachMode();
        // Selection moves to the first curve of the first channel after the rebuild.
        _graph.SetSelectedCurve(0, 0);
      }
      // Runs whether the dialog was accepted or cancelled, so the lists always match the graph
      // afterwards.
      FillInChannelCombo();
    }
    /// <summary>
    /// Positive values add that many channels one by one, negative values remove that many from the
    /// end, and zero with an empty graph builds a first channel.
    /// </summary>
    private void AddRemoveChannels(int newChannels)
    {
      if (newChannels > 0)
      {
        for (int i = 0; i < newChannels; i++)
        {
          // Now, before we can add a channel we need to increment the channel count.
          _graph.SetChannelCount(_graph.ChannelCount + 1);
          _graph.AddNewChannel();
        }
      }
      else if (newChannels < 0)
      {
        // Walks from the last channel down; for 4 channels with a count of 4 and newChannels -2, i
        // takes 3 and then 2.
        for (int i = _graph.Channels.Length - 1; i > (_graph.ChannelCount + newChannels) - 1; i--)
        {
          _graph.Channels[i].Detach();
          // Each child control is cast to TeltaNexEQCurve, and those on channel i are detached and
          // removed.
          for (int j = 0; j < _graph.Controls.Count; j++)
          {
            var curve = (TeltaNexEQCurve)_graph.Controls[j];
            if (curve.ChannelNumber == i)
            {
              curve.Detach();
              _graph.Controls.Remove(_graph.Controls[j]);
              // Removing shifts the next control into index j, so j steps back to check it too.
              j--;
            }
          }
        }
        // After the graph drops the channels, the local counts are reloaded from it so later
        // deltas start from the graph's values.
        _graph.RemoveChannels(Math.Abs(newChannels));
        _numChannels = _graph.Channels.Length;
        _numParametricCurvesPerChannel = _graph.NumParametricCurvesPerChannel;
        _numCrossoverCurvesPerChannel = _graph.NumCrossoverCurvesPerChannel;
        _numDeEsserCurvesPerChannel = _graph.NumDeEsserCurvesPerChannel;
        _numFIRCurvesPerChannel = _graph.NumFIRCurvesPerChannel;
      }
      else if (newChannels == 0 && _graph.Channels.Length == 0)
      {
        // If no channels but channel change == 0,
        // this is a all-default? first-time, new graph case.
        _graph.SpawnGraphCurveHierarchy();
        _graph.SetChannelCount(1);
        _graph.AddNewChannel();
      }
    }
    /// <summary>
    /// Applies the curve deltas to every channel, calling each of the graph's remove and add
    /// routines at most once, then renumbers curves.
    /// </summary>
    private void AddRemoveCurves(int parametrics, int crossOvers, int deEssers, int fIRs)
    {
      // Order matters: the first nonzero delta in this order decides whether removal or addition
      // runs first. Parametric +2 with crossover -1 runs the add call at i = 0 and the remove call
      // at i = 1.
      int[] deltas = new int[]{parametrics, crossOvers, deEssers, fIRs};

      bool removedCurves = false;
      bool addedCurves = false;

      for (int i = 0; i < deltas.Length; i++)
      {
        if (deltas[i] < 0 && !removedCurves)
        {
          foreach (EQChannel ch in _graph.Channels)
          {
            // All four deltas go to the graph in one call, including positive or zero ones, so the
            // graph applies each type's sign itself.
            _graph.RemoveCurves(parametrics, crossOvers, deEssers, fIRs, ch);
          }
          removedCurves = true;
        }
        else if (deltas[i] > 0 && !addedCurves)
        {
          // Fix for SA bug #85032, #85038.
          // Handle case of zero channels & curve change added.
          if (_graph.Channels.Length == 0)
          {
            // With no channels, one channel is created in place of adding curves to existing ones.
            _graph.SetChannelCount(1);
            _graph.AddNewChannel();
          }
          else
          {
            foreach (EQChannel ch in _graph.Channels)
            {
              _graph.AddNewCurves(parametrics, crossOvers, deEssers, fIRs, ch);
            }
          }
          addedCurves = true;
        }
      }

      // Relabel curves.
      if (_graph != null && _graph.Channels.Length > 0)
      {
        // Labels "1", "2" and so on are given to the first channel's curves only; other channels
        // keep their labels.
        _channel = _graph.Channels[0];
        _curves = _channel.Curves;
        for (int i = 1; i <= _channel.Curves.Length; i++)
          _curves[i - 1].CurveLabel = i.ToString();
      }

      // The lists are rebuilt here, and setupButton_Click rebuilds them again after returning.
      FillInChannelCombo();
    }


    void channelCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
      int thisChannelIndex = channelCombo.SelectedIndex;

      // A cleared combo reports -1, which lands in the else branch and clears the selection.
      if (thisChannelIndex >= 0 && thisChannelIndex < _graph.Channels.Length)
      {
        _channel = _graph.Channels[thisChannelIndex];
        _curves = _channel.Curves;
      }
      else
      {
        _channel = null;
        _curves = null;
      }

      ResetControlsState();
    }
    /// <summary>
    /// Lists the selected channel's curves as "label: type"; when _curves is null, only the curve
    /// button is disabled and the list is left as it is.
    /// </summary>
    void ResetControlsState()
    {
      SuspendLayout();

      setupCurveButton.Enabled = false;

      if (_curves != null)
      {
        curveCombo.Items.Clear();

        foreach (TeltaNexEQCurve curve in _curves)
        {
          string curveTypeString;
          // Type codes: PEQ for parametric, X for crossover, DE for de-esser and FIR for FIR; any
          // other type shows "<err>".
          if (curve is TeltaNexParametricEQCurve)
            curveTypeString = "PEQ";
          else if (curve is TeltaNexCrossoverCurve)
            curveTypeString = "X";
          else if (curve is TeltaNexDeEsserCurve)
            curveTypeString = "DE";
          else if (curve is TeltaNexFIRCurve)
            curveTypeString = "FIR";
          else
            curveTypeString = "<err>";
          curveCombo.Items.Add(string.Format("{0}: {1}", curve.CurveLabel, curveTypeString));
        }
        // A channel without curves leaves nothing to select.
        curveCombo.SelectedIndex = curveCombo.Items.Count > 0 ? 0 : -1;
        setupCurveButton.Enabled = true;
      }

      ResumeLayout();
    }

    /// <summary>
    /// Opens the address dialog for the channel-active parameter, seeded with the channel's current
    /// state variable items.
    /// </summary>
    void chActiveButton_Click(object sender, EventArgs e)
    {
      if (_channel != null)
      {
        using (var frm = new AddressForm())
        {
          frm.ControlType = eControlCompatibility.Numeric;
          frm.AddressMode = AddressMode.CHANNEL_ACTIVE_ADDRESS;
          TeltaNexEQCurve curve = null;

          // The selected curve, if any, only sets the curve type passed to the dialog; the result
          // is stored on the channel.
          if (curveCombo.SelectedIndex > -1 && curveCombo.SelectedIndex < _curves.Length)
            curve = _curves[curveCombo.SelectedIndex];

          if (curve != null) frm.CurveType = CurveMapper.EQCurveTypeToBuddyType(curve.CurveType);

          frm.StateVariableItems = _channel.StateVariableItems;

          if (frm.ShowDialog() == DialogResult.OK)
          {
            _channel.StateVariableItems = frm.StateVariableItems;
            if (_graph != null)
              _graph.AssessControlAttachMode();

            // Marks the storage as changed unless the application is in its code DOM mode.
            if (!TeltaNexApplication.InCodeDom)
            {
              TeltaNexStorage.IsDirty = true;
            }
          }
        }
      }
    }

    /// <summary>
    /// Accepts the dialog only after three checks: some parameter assigned, no curve without
    /// parameters, and a confirmed size when there are many curves.
    /// </summary>
    void okButton_Click(object sender, EventArgs e)
    {
      // An empty graph passes this check, so a graph with no channels can be accepted without
      // assignments.
      if (_graph.GetSVIList().Count == 0 && _graph.Channels.Length != 0)// graph was setup, but no assignments
      {
        MessageBox.Show("You have configured a graph, but have not made any parameter assignments. "
                      + "Press the \"Address\" buttons next to "
                      + "\"Current Channel\" and \"Current Curve\" fields to assign parameters to the graph. "
                      + "You may also press the \"Cancel\" button to exit without making an assingment.",
                      "Graph Configuration Error",
                      MessageBoxButtons.OK,
                      MessageBoxIcon.Warning);
        return;
      }
      foreach (EQChannel eChannel in _graph.Channels)
      {
        // Each channel is enumerated for its curves; the first curve with null Parameters stops
        // the accept.
        foreach (TeltaNexEQCurve hChannel in eChannel)
        {
          if (hChannel.Parameters == null)
          {
            MessageBox.Show("Your graph has curves that have not been assigned any paramenters. "
                          + "Press the \"Address\" buttons next to the "
                          + "\"Current Curve\" field to assign parameters to the curves. "
                          + "You may also press the \"Cancel\" button to exit without making an assingment.",
                          "Graph Configuration Error",
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Warning);
            return;
          }
        }
      }
      // Uses the form's counts, not the graph's; 4 channels with 2 crossovers and 12 parametrics
      // gives 56, under the limit.
      int totalCurves = (_numChannels * (_numCrossoverCurvesPerChannel +
                                         _numDeEsserCurvesPerChannel +
                                         _numParametricCurvesPerChannel +
                                         _numFIRCurvesPerChannel));

      if (totalCurves > CURVE_BOUNDARY)
      {
        DialogResult response = MessageBox.Show("The selected graph setup has a very large number of curves. "
                                         + "This could take several minutes to generate. Would you "
                                         + "like to continue?",
                                         "Graph Parameters Warning",
                                         MessageBoxButtons.YesNo,
                                         MessageBoxIcon.Warning);
        if (response == DialogResult.No)
        {
          return;
        }
      }

      // The undo command is recorded before the channel selector is rebuilt and the form closes.
      var undoCommand = new UndoPeqGraph(null, _graph);
      Caretaker.Instance.Add(undoCommand);
      _graph.RedoChannelSelector();
      DialogResult = DialogResult.OK;
      Close();
    }
    /// <summary>
    /// Sends parametric, crossover and de-esser curves to their editors; other types open no dialog
    /// here.
    /// </summary>
    void ShowForm(TeltaNexEQCurve curve)
    {
      if (curve is TeltaNexParametricEQCurve)
      {
        ShowParametricForm((TeltaNexParametricEQCurve)curve);
      }
      else if (curve is TeltaNexCrossoverCurve)
      {
        ShowBandpassForm((TeltaNexCrossoverCurve)curve);
      }
      else if (curve is TeltaNexDeEsserCurve)
      {
        ShowDeEsserForm((TeltaNexDeEsserCurve)curve);
      }
    }
    /// <summary>
    /// Each editor opens GraphAPSForm for the curve's type with the curve's current parameters,
    /// writes them back only on OK, and re-runs the graph's attach check.
    /// </summary>
    void ShowParametricForm(TeltaNexParametricEQCurve peq)
    {
      using (GraphAPSForm frm = new GraphAPSForm())
      {
        frm.CurveType = CurveMapper.EQCurveTypeToBuddyType(TeltaNexCurveType.PARAMETRIC_EQ);
        frm.Params = peq.Parameters;
        if (frm.ShowDialog() == DialogResult.OK)
        {
          peq.Parameters = frm.Params;
          if (_graph != null)
            _graph.AssessControlAttachMode();
        }
      }
    }
    void ShowBandpassForm(TeltaNexCrossoverCurve xover)
    {
      using (GraphAPSForm frm = new GraphAPSForm())
      {
        frm.CurveType = CurveMapper.EQCurveTypeToBuddyType(TeltaNexCurveType.CROSSOVER);
        frm.Params = xover.Parameters;
        if (frm.ShowDialog() == DialogResult.OK)
        {
          xover.Parameters = frm.Params;
          if (_graph != null)
            _graph.AssessControlAttachMode();
        }
      }
    }
    void ShowDeEsserForm(TeltaNexDeEsserCurve curve)
    {
      using (GraphAPSForm frm = new GraphAPSForm())
      {
        frm.CurveType = CurveMapper.EQCurveTypeToBuddyType(TeltaNexCurveType.DEESSER);
        frm.Params = curve.Parameters;
        if (frm.ShowDialog() == DialogResult.OK)
        {
          curve.Parameters = frm.Params;
          if (_graph != null)
            _graph.AssessControlAttachMode();
        }
      }
    }
    void ShowFirForm(TeltaNexFIRCurve teltaNexFIRCurve)
    {
      using (GraphAPSForm frm = new GraphAPSForm())
      {
        frm.CurveType = CurveMapper.EQCurveTypeToBuddyType(TeltaNexCurveType.FIR);
        frm.Params = teltaNexFIRCurve.Parameters;
        if (frm.ShowDialog() == DialogResult.OK)
        {
          teltaNexFIRCurve.Parameters = frm.Params;
          if (_graph != null)
            _graph.AssessControlAttachMode();
        }
      }
    }

    /// <summary>
    /// The index comes from curveCombo, which lists _curves in array order, so a combo index picks
    /// the matching curve; FIR curves are handled here too.
    /// </summary>
    void showCurveForm(int curveIndex)
    {
      if (_curves != null && _curves[curveIndex] != null)
      {
        TeltaNexEQCurve curve = _curves[curveIndex];

        if (curve is TeltaNexParametricEQCurve)
        {
          ShowParametricForm((TeltaNexParametricEQCurve)curve);
        }
        else if (curve is TeltaNexCrossoverCurve)
        {
          ShowBandpassForm((TeltaNexCrossoverCurve)curve);
        }
        else if (curve is TeltaNexDeEsserCurve)
        {
          ShowDeEsserForm((TeltaNexDeEsserCurve)curve);
        }
        else if (curve is TeltaNexFIRCurve)
        {
          ShowFirForm((TeltaNexFIRCurve)curve);
        }
      }
    }

    void setupCurveButton_Click(object sender, EventArgs e)
    {
      // No selection means a channel with no curves, or no channel at all.
      if (curveCombo.SelectedIndex == -1)
        return;

      showCurveForm(curveCombo.SelectedIndex);
    }

    /// <summary>
    /// Puts back the snapshot taken when Graph was assigned and closes without marking the dialog
    /// as accepted.
    /// </summary>
    void Cancel_Button_Click(object sender, EventArgs e)
    {
      if(_graph != null)
      {
        //restore the data from the cancelInfo into the graph class.
        _graph.Channels = _cancelInfo.OrigChannels.ToArray();
        _graph.ColorScheme = _cancelInfo.ColorScheme;
        _graph.SetNumParametricCurvesPerChannel(_cancelInfo.NumParametricCurvesPerChannel);
        _graph.SetNumCrossoverCurvesPerChannel(_cancelInfo.NumCrossoverCurvesPerChannel);
        _graph.SetNumDeEsserCurvesPerChannel(_cancelInfo.NumDeEsserCurvesPerChannel);
        _graph.SetNumFIRCurvesPerChannel(_cancelInfo.NumFIRCurvesPerChannel);
        
        //Calling ResetCurveColors will reset all curves colors in each channel to match the current graph channel
        _graph.ResetCurveColors();

        // Keeps the graph's current channel selection and selects its first curve.
        _graph.SetSelectedCurve(0, _graph.SelectedChannelNumber);
        _graph.InvalidateEx();
        _graph.AssessControlAttachMode();
      }

      Close();
    }

    /// <summary>
    /// Removes every channel through AddRemoveChannels with a negative count, for example -3 for
    /// three channels, then zeroes all counts on the form and the graph.
    /// </summary>
    void resetGraphButton_Click(object sender, EventArgs e)
    {
      if (_graph.Channels.Length > 0)
      {
        Cursor = Cursors.WaitCursor;
        AddRemoveChannels(0 - _graph.Channels.Length);
        _graph.SetChannelCount(0);
        _channel = null;
        _curves = null;
        _numChannels = 0;
        _numParametricCurvesPerChannel = 0;
        _numCrossoverCurvesPerChannel = 0;
        _numDeEsserCurvesPerChannel = 0;
        _numFIRCurvesPerChannel = 0;
        // With no channels left, this clears the selection and disables the selectors and Address
        // buttons.
        FillInChannelCombo();
        ResetControlsState();
        // Cleared here because ResetControlsState leaves the curve list in place when _curves is
        // null.
        curveCombo.Items.Clear();
        _graph.SetNumParametricCurvesPerChannel(0);
        _graph.SetNumCrossoverCurvesPerChannel(0);
        _graph.SetNumDeEsserCurvesPerChannel(0);
        _graph.SetNumFIRCurvesPerChannel(0);
        if (_graph != null)
        {
          _graph.AssessControlAttachMode();
          _graph.SetSelectedCurve(0, 0);
          _graph.InvalidateEx();
        }
        Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// The Help button and the form's help request open the same topic.
    /// </summary>
    void HelpButton_Click(object sender, EventArgs e)
    {
      Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Graph_-_Freq_Gain_Setup_Wizard.htm");
    }

    void Graph_ParamsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
        Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Graph_-_Freq_Gain_Setup_Wizard.htm");
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.okButton = new System.Windows.Forms.Button();
      this.setupButton = new System.Windows.Forms.Button();
      this.channelCombo = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.setupChannelButton = new System.Windows.Forms.Button();
      this.Cancel_Button = new System.Windows.Forms.Button();
      this.resetGraphButton = new System.Windows.Forms.Button();
      this.helpButton = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.curveCombo = new System.Windows.Forms.ComboBox();
      this.setupCurveButton = new System.Windows.Forms.Button();
      this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.teltaNexBackground1.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // okButton
      // 
      this.okButton.BackColor = System.Drawing.Color.Gainsboro;
      this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.okButton.Location = new System.Drawing.Point(146, 197);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(64, 23);
      this.okButton.TabIndex = 28;
      this.okButton.Text = "OK";
      this.okButton.UseVisualStyleBackColor = false;
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // setupButton
      // 
      this.setupButton.BackColor = System.Drawing.Color.Gainsboro;
      this.setupButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.setupButton.Location = new System.Drawing.Point(37, 12);
      this.setupButton.Name = "setupButton";
      this.setupButton.Size = new System.Drawing.Size(138, 26);
      this.setupButton.TabIndex = 1;
      this.setupButton.Text = "Channel Setup";
      this.setupButton.UseVisualStyleBackColor = false;
      this.setupButton.Click += new System.EventHandler(this.setupButton_Click);
      // 
      // channelCombo
      // 
      this.channelCombo.BackColor = System.Drawing.Color.WhiteSmoke;
      this.channelCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.channelCombo.FormattingEnabled = true;
      this.channelCombo.Location = new System.Drawing.Point(108, 28);
      this.channelCombo.Name = "channelCombo";
      this.channelCombo.Size = new System.Drawing.Size(99, 24);
      this.channelCombo.TabIndex = 4;
      this.channelCombo.SelectedIndexChanged += new System.EventHandler(this.channelCombo_SelectedIndexChanged);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.BackColor = System.Drawing.Color.Transparent;
      this.label1.Location = new System.Drawing.Point(16, 33);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(86, 13);
      this.label1.TabIndex = 3;
      this.label1.Text = "Current Channel:";
      // 
      // setupChannelButton
      // 
      this.setupChannelButton.BackColor = System.Drawing.Color.Gainsboro;
      this.setupChannelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.setupChannelButton.Location = new System.Drawing.Point(213, 28);
      this.setupChannelButton.Name = "setupChannelButton";
      this.setupChannelButton.Size = new System.Drawing.Size(99, 23);
      this.setupChannelButton.TabIndex = 6;
      this.setupChannelButton.Text = "Address ...";
      this.setupChannelButton.UseVisualStyleBackColor = false;
      this.setupChannelButton.Click += new System.EventHandler(this.chActiveButton_Click);
      // 
      // Cancel_Button
      // 
      this.Cancel_Button.BackColor = System.Drawing.Color.Gainsboro;
      this.Cancel_Button.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.Cancel_Button.Location = new System.Drawing.Point(216, 197);
      this.Cancel_Button.Name = "Cancel_Button";
      this.Cancel_Button.Size = new System.Drawing.Size(64, 23);
      this.Cancel_Button.TabIndex = 29;
      this.Cancel_Button.Text = "Cancel";
      this.Cancel_Button.UseVisualStyleBackColor = false;
      this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
      // 
      // resetGraphButton
      // 
      this.resetGraphButton.BackColor = System.Drawing.Color.Gainsboro;
      this.resetGraphButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.resetGraphButton.Location = new System.Drawing.Point(181, 12);
      this.resetGraphButton.Name = "resetGraphButton";
      this.resetGraphButton.Size = new System.Drawing.Size(138, 26);
      this.resetGraphButton.TabIndex = 30;
      this.resetGraphButton.Text = "Reset Graph";
      this.resetGraphButton.UseVisualStyleBackColor = false;
      this.resetGraphButton.Click += new System.EventHandler(this.resetGraphButton_Click);
      // 
      // helpButton
      // 
      this.helpButton.BackColor = System.Drawing.Color.Gainsboro;
      this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.helpButton.Location = new System.Drawing.Point(76, 197);
      this.helpButton.Name = "helpButton";
      this.helpButton.Size = new System.Drawing.Size(64, 23);
      this.helpButton.TabIndex = 31;
      this.helpButton.Text = "Help";
      this.helpButton.UseVisualStyleBackColor = false;
      this.helpButton.Click += new System.EventHandler(this.HelpButton_Click);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.BackColor = System.Drawing.Color.Transparent;
      this.label3.Location = new System.Drawing.Point(27, 74);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(75, 13);
      this.label3.TabIndex = 33;
      this.label3.Text = "Current Curve:";
      // 
      // curveCombo
      // 
      this.curveCombo.BackColor = System.Drawing.Color.WhiteSmoke;
      this.curveCombo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.curveCombo.FormattingEnabled = true;
      this.curveCombo.Location = new System.Drawing.Point(108, 69);
      this.curveCombo.Name = "curveCombo";
      this.curveCombo.Size = new System.Drawing.Size(99, 24);
      this.curveCombo.TabIndex = 34;
      // 
      // setupCurveButton
      // 
      this.setupCurveButton.BackColor = System.Drawing.Color.Gainsboro;
      this.setupCurveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.setupCurveButton.Location = new System.Drawing.Point(213, 69);
      this.setupCurveButton.Name = "setupCurveButton";
      this.setupCurveButton.Size = new System.Drawing.Size(99, 23);
      this.setupCurveButton.TabIndex = 35;
      this.setupCurveButton.Text = "Address ...";
      this.setupCurveButton.UseVisualStyleBackColor = false;
      this.setupCurveButton.Click += new System.EventHandler(this.setupCurveButton_Click);
      // 
      // teltaNexBackground1
      // 
      this.teltaNexBackground1.BackColor = System.Drawing.Color.Gainsboro;
      this.teltaNexBackground1.Controls.Add(this.groupBox1);
      this.teltaNexBackground1.Controls.Add(this.setupButton);
      this.teltaNexBackground1.Controls.Add(this.okButton);
      this.teltaNexBackground1.Controls.Add(this.helpButton);
      this.teltaNexBackground1.Controls.Add(this.resetGraphButton);
      this.teltaNexBackground1.Controls.Add(this.Cancel_Button);
      this.teltaNexBackground1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.teltaNexBackground1.Location = new System.Drawing.Point(0, 0);
      this.teltaNexBackground1.Name = "teltaNexBackground1";
      this.teltaNexBackground1.Size = new System.Drawing.Size(361, 261);
      this.teltaNexBackground1.TabIndex = 37;
      // 
      // groupBox1
      // 
      this.groupBox1.BackColor = System.Drawing.Color.Transparent;
      this.groupBox1.Controls.Add(this.setupCurveButton);
      this.groupBox1.Controls.Add(this.setupChannelButton);
      this.groupBox1.Controls.Add(this.label3);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.channelCombo);
      this.groupBox1.Controls.Add(this.curveCombo);
      this.groupBox1.Location = new System.Drawing.Point(12, 54);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(328, 120);
      this.groupBox1.TabIndex = 36;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Parameter Setup";
      // 
      // Graph_ParamsForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoSize = true;
      this.ClientSize = new System.Drawing.Size(361, 261);
      this.ControlBox = false;
      this.Controls.Add(this.teltaNexBackground1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(367, 293);
      this.MinimumSize = new System.Drawing.Size(363, 263);
      this.Name = "Graph_ParamsForm";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Text = "Graph Parameters";
      this.Load += new System.EventHandler(this.Graph_ParamsForm_Load);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Graph_ParamsForm_HelpRequested);
      this.teltaNexBackground1.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    #region cancel class
    /// <summary>
    /// Holds the values Cancel writes back: the channel copies, color scheme and four per-type
    /// curve counts as they were when Graph was assigned.
    /// </summary>
    internal class CancelInfo
    {
      private int _numParametricCurvesPerChannel;
      private int _numCrossoverCurvesPerChannel;
      private int _numDeEsserCurvesPerChannel;
      private int _numFIRCurvesPerChannel;
      private CurveColorScheme _curveColorScheme;
      private List<EQChannel> _origChannels;

      public CancelInfo(List<EQChannel> channels, CurveColorScheme scheme, int parameteric, int crossover, int desser, int fir)
      {
        // Stores the caller's list itself; Graph's setter builds it fresh for each snapshot.
        _origChannels = channels;
        _curveColorScheme = scheme;
        _numParametricCurvesPerChannel = parameteric;
        _numCrossoverCurvesPerChannel = crossover;
        _numDeEsserCurvesPerChannel = desser;
        _numFIRCurvesPerChannel = fir;
      }

      public List<EQChannel> OrigChannels
      {
        get { return _origChannels; }
        set { _origChannels = value; }
      }
      public CurveColorScheme ColorScheme
      {
        get { return _curveColorScheme; }
        set { _curveColorScheme = value; }
      }

      public int NumParametricCurvesPerChannel
      {
        get { return _numParametricCurvesPerChannel; }
        set { _numParametricCurvesPerChannel = value; }
      }

      public int NumCrossoverCurvesPerChannel
      {
        get { return _numCrossoverCurvesPerChannel; }
        set { _numCrossoverCurvesPerChannel = value; }
      }

      public int NumDeEsserCurvesPerChannel
      {
        get { return _numDeEsserCurvesPerChannel; }
        set { _numDeEsserCurvesPerChannel = value; }
      }

      public int NumFIRCurvesPerChannel
      {
        get { return _numFIRCurvesPerChannel; }
        set { _numFIRCurvesPerChannel = value; }
      }
    }
    #endregion
  }
}
