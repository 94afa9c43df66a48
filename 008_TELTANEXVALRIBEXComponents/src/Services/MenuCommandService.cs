using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using TELTANEX.VALRIBEX.SAEngine.Undo;

namespace TELTANEX.VALRIBEX.Components.Services
{
    /// <summary>
    /// The menu commands of one design surface. The designers' standard commands (cut, copy,
    /// align, ...) come from the framework; Undo and Redo go to the program's Caretaker, the
    /// order commands move the selected controls in front of or behind the others, and the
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
            foreach (CommandID order in new CommandID[] { StandardCommands.BringToFront, StandardCommands.SendToBack, StandardCommands.BringForward, StandardCommands.SendBackward })
            {
                if (FindCommand(order) == null)
                {
                    AddCommand(new MenuCommand(OnOrder, order));
                }
            }
        }

        /// <summary>
        /// Moves each selected control to the front or back of its container, or one step, in one
        /// designer transaction.
        /// </summary>
        private void OnOrder(object sender, EventArgs e)
        {
            CommandID command = ((MenuCommand)sender).CommandID;
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
            IComponentChangeService changes = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            using (DesignerTransaction transaction = host.CreateTransaction("Order"))
            {
                foreach (object component in selection.GetSelectedComponents())
                {
                    Control control = component as Control;
                    if (control == null || control == host.RootComponent || control.Parent == null)
                    {
                        continue;
                    }
                    changes.OnComponentChanging(control.Parent, TypeDescriptor.GetProperties(control.Parent)["Controls"]);
                    int index = control.Parent.Controls.GetChildIndex(control);
                    if (command == StandardCommands.BringToFront)
                    {
                        control.BringToFront();
                    }
                    else if (command == StandardCommands.SendToBack)
                    {
                        control.SendToBack();
                    }
                    else
                    {
                        int step = command == StandardCommands.BringForward ? -1 : 1;
                        control.Parent.Controls.SetChildIndex(control, Math.Max(0, index + step));
                    }
                    changes.OnComponentChanged(control.Parent, TypeDescriptor.GetProperties(control.Parent)["Controls"], null, null);
                }
                transaction.Commit();
            }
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
