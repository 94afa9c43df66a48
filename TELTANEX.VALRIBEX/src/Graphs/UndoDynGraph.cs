/*
 * Fills the undo-command slot for dynamic processing graphs: undo and redo only tell the user,
 * with a modal message box, that they are unavailable.
 */
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Graphs
{
    public class UndoDynGraph : TELTANEX.VALRIBEX.SAEngine.Undo.ICommand
    {
        #region Constructors

        public UndoDynGraph(TeltaNexDynProcessorGraph oldGraph, TeltaNexDynProcessorGraph newGraph)
        {
            // do nothing
        }

        #endregion

        #region ICommand Members

        public void Execute()
        {
            // Blocks until the dialog is closed, then returns without changing anything.
            MessageBox.Show("Redo is not available for Dynamic Processing graphs", "Redo Not Available");
        }

        public void Unexecute()
        {
            MessageBox.Show("Undo is not available for Dynamic Processing graphs", "Undo Not Available");
        }

        #endregion
    }
}
