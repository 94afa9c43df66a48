/*
 * Undo-stack command for frequency/gain graph edits that restores nothing; undoing or redoing it
 * only shows a message box.
 */
using System.Windows.Forms;
using TELTANEX.VALRIBEX.SAEngine;
using TELTANEX.VALRIBEX.SAEngine.Undo;

namespace TELTANEX.VALRIBEX.Graphs {
  public class UndoPeqGraph : ICommand {
    /// <summary>
    /// Both graphs are ignored, so no state is kept to restore.
    /// </summary>
    public UndoPeqGraph(TeltaNexEQGraph oldGraph, TeltaNexEQGraph newGraph) {
    }

    public void Execute() {
      MessageBox.Show("Redo is not available for Frequency/Gain graphs", "Redo Not Available");
    }

    public void Unexecute() {
      MessageBox.Show("Undo is not available for Frequency/Gain graphs", "Undo Not Available");
    }
  }
}
