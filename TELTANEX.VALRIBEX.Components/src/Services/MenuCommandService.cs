using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.SAEngine.Undo;

namespace TELTANEX.VALRIBEX.Components.Services
{
    /// <summary>
    /// The menu commands of one design surface. Delete and select all come from the framework's
    /// designers; Undo and Redo go to the program's Caretaker; copy and paste pass the controls
    /// through the clipboard; the order, grid, centre and size commands act on the selected
    /// controls; and the designer's context menu is shown by the window that hosts the surface.
    /// </summary>
    public class MenuCommandService : System.ComponentModel.Design.MenuCommandService
    {
        /// <summary>
        /// The clipboard format of copied controls: the text the designer's serialization service
        /// writes for them, as bytes. The designer window's Paste As menu reads it too.
        /// </summary>
        private const string ComponentsFormat = "CF_DESIGNERCOMPONENTS_V2";

        private ControlPanelForm _form;

        public MenuCommandService(IServiceProvider serviceProvider, ControlPanelForm form)
            : base(serviceProvider)
        {
            _form = form;
            AddCommand(new MenuCommand(OnUndo, StandardCommands.Undo));
            AddCommand(new MenuCommand(OnRedo, StandardCommands.Redo));
            AddCommand(new MenuCommand(OnCopy, StandardCommands.Copy));
            AddCommand(new MenuCommand(OnPaste, StandardCommands.Paste));
            foreach (CommandID order in new CommandID[] { StandardCommands.BringToFront, StandardCommands.SendToBack, StandardCommands.BringForward, StandardCommands.SendBackward })
            {
                AddCommand(new MenuCommand(OnOrder, order));
            }
            foreach (CommandID place in new CommandID[] { StandardCommands.AlignToGrid, StandardCommands.CenterHorizontally, StandardCommands.CenterVertically })
            {
                AddCommand(new MenuCommand(OnPlace, place));
            }
            foreach (CommandID size in new CommandID[] { StandardCommands.SizeToGrid, StandardCommands.SizeToControl, StandardCommands.SizeToControlWidth, StandardCommands.SizeToControlHeight })
            {
                AddCommand(new MenuCommand(OnSize, size));
            }
        }

        /// <summary>
        /// The framework's designers add their own commands as the surface loads; a command this
        /// service already holds stays.
        /// </summary>
        public override void AddCommand(MenuCommand command)
        {
            if (FindCommand(command.CommandID) == null)
            {
                base.AddCommand(command);
            }
        }

        /// <summary>
        /// Puts the selected controls on the clipboard, as the serialization service writes them.
        /// </summary>
        private void OnCopy(object sender, EventArgs e)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
            IDesignerSerializationService serializer = (IDesignerSerializationService)GetService(typeof(IDesignerSerializationService));
            ArrayList copied = new ArrayList(selection.GetSelectedComponents());
            copied.Remove(host.RootComponent);
            string data = serializer.Serialize(copied) as string;
            if (data != null)
            {
                Clipboard.SetData(ComponentsFormat, Encoding.UTF8.GetBytes(data));
            }
        }

        /// <summary>
        /// Makes the controls on the clipboard anew, in one designer transaction, in the selected
        /// container, or on the panel when the selection holds no other controls.
        /// </summary>
        private void OnPaste(object sender, EventArgs e)
        {
            byte[] data = Clipboard.GetData(ComponentsFormat) as byte[];
            if (data == null)
            {
                return;
            }
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
            IDesignerSerializationService serializer = (IDesignerSerializationService)GetService(typeof(IDesignerSerializationService));
            ParentControlDesigner parent = selection.PrimarySelection == null ? null : host.GetDesigner((IComponent)selection.PrimarySelection) as ParentControlDesigner;
            parent = parent ?? (ParentControlDesigner)host.GetDesigner(host.RootComponent);
            using (DesignerTransaction transaction = host.CreateTransaction("Paste"))
            {
                foreach (object component in serializer.Deserialize(Encoding.UTF8.GetString(data)) ?? new object[0])
                {
                    Control control = component as Control;
                    if (control != null && control.Parent == null && parent.CanParent(control))
                    {
                        TypeDescriptor.GetProperties(control)["Parent"].SetValue(control, parent.Control);
                    }
                }
                transaction.Commit();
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

        /// <summary>
        /// The grid of the panel's designer (the panel's GridSize design-time property).
        /// </summary>
        private static Size GridSize(IDesignerHost host)
        {
            return (Size)TypeDescriptor.GetProperties(host.RootComponent)["GridSize"].GetValue(host.RootComponent);
        }

        /// <summary>
        /// Moves the selection onto the grid, each group as one, or to the middle of its container
        /// as a whole, through the designer window's Move, which records the move for undo.
        /// </summary>
        private void OnPlace(object sender, EventArgs e)
        {
            CommandID command = ((MenuCommand)sender).CommandID;
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
            List<Control> controls = selection.GetSelectedComponents().OfType<Control>().Where(c => c != host.RootComponent).ToList();
            if (controls.Count == 0)
            {
                return;
            }
            List<IAlignable<Point>> items = GroupOwner.GetGroupOwnersForSet(controls.OfType<IGroupable>()).OfType<IAlignable<Point>>().ToList();
            Size grid = GridSize(host);
            Rectangle bounds = Rectangle.Empty;
            foreach (IAlignable<Point> item in items)
            {
                Rectangle itemBounds = new Rectangle(item.Location, new Size(item.Width, item.Height));
                bounds = bounds.IsEmpty ? itemBounds : Rectangle.Union(bounds, itemBounds);
            }
            Size room = controls[0].Parent.ClientSize;
            Dictionary<IAlignable<Point>, Vector2D> deltas = new Dictionary<IAlignable<Point>, Vector2D>();
            foreach (IAlignable<Point> item in items)
            {
                if (command == StandardCommands.AlignToGrid)
                {
                    deltas[item] = new Vector2D(Snap(item.Location.X, grid.Width) - item.Location.X, Snap(item.Location.Y, grid.Height) - item.Location.Y);
                }
                else if (command == StandardCommands.CenterHorizontally)
                {
                    deltas[item] = new Vector2D((room.Width - bounds.Width) / 2 - bounds.X, 0);
                }
                else
                {
                    deltas[item] = new Vector2D(0, (room.Height - bounds.Height) / 2 - bounds.Y);
                }
            }
            _form.Move(deltas);
        }

        /// <summary>
        /// Sizes each selected control to whole grid steps, or to the width, height or both of the
        /// primary selection, in one designer transaction (the designer window records it for undo).
        /// </summary>
        private void OnSize(object sender, EventArgs e)
        {
            CommandID command = ((MenuCommand)sender).CommandID;
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
            Control primary = selection.PrimarySelection as Control;
            Size grid = GridSize(host);
            using (DesignerTransaction transaction = host.CreateTransaction("Size"))
            {
                foreach (Control control in selection.GetSelectedComponents().OfType<Control>())
                {
                    if (control == host.RootComponent)
                    {
                        continue;
                    }
                    Size size = control.Size;
                    if (command == StandardCommands.SizeToGrid)
                    {
                        size = new Size(Math.Max(grid.Width, Snap(size.Width, grid.Width)), Math.Max(grid.Height, Snap(size.Height, grid.Height)));
                    }
                    else
                    {
                        size.Width = command == StandardCommands.SizeToControlHeight ? size.Width : primary.Width;
                        size.Height = command == StandardCommands.SizeToControlWidth ? size.Height : primary.Height;
                    }
                    TypeDescriptor.GetProperties(control)["Size"].SetValue(control, size);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// The nearest multiple of the grid step.
        /// </summary>
        private static int Snap(int value, int step)
        {
            return (int)Math.Round((double)value / step, MidpointRounding.AwayFromZero) * step;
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
