using System;
using System.ComponentModel.Design;
using System.Drawing;
using TELTANEX.VALRIBEX.SAEngine.Undo;

namespace TELTANEX.VALRIBEX.Components.Services
{
    /// <summary>
    /// The menu commands of one design surface. The designers' standard commands (cut, copy,
    /// align, ...) come from the framework; Undo and Redo go to the program's Caretaker, and the
    /// designer's context menu is shown by the window that hosts the surface.
    /// </summary>
    public class MenuCommandService : System.ComponentModel.Design.MenuCommandService
    {
        private ControlPanelForm _form;

        public MenuCommandService(IServiceProvider serviceProvider, ControlPanelForm form)
            : base(serviceProvider)
        {
            _form = form;
            AddCommand(new MenuCommand(OnUndo, StandardCommands.Undo));
            AddCommand(new MenuCommand(OnRedo, StandardCommands.Redo));
        }

        private void OnUndo(object sender, EventArgs e)
        {
            Caretaker.Instance.Undo();
        }

        private void OnRedo(object sender, EventArgs e)
        {
            Caretaker.Instance.Redo();
        }

        /// <summary>
        /// Shows the designer window's context menu where the designer reports the click (a
        /// screen point, passed on in the edited panel's coordinates).
        /// </summary>
        public override void ShowContextMenu(CommandID menuID, int x, int y)
        {
            _form.ShowMenu(_form.CustomForm.PointToClient(new Point(x, y)));
        }
    }
}
