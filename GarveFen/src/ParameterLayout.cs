using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace GarveFen
{
    /// <summary>
    /// Lays out the controls of an amplifier window in columns of captioned rows on a panel:
    /// each row a caption and a control bound to one parameter, or to the same parameter of
    /// several objects or devices at once.
    /// </summary>
    public class ParameterLayout
    {
        private const int ROW_HEIGHT = 26;
        private const int CAPTION_WIDTH = 110;
        private const int CONTROL_WIDTH = 150;
        private const int CELL_WIDTH = 80;

        private Control _panel;
        private int _left;
        private int _top;
        private int _x;
        private int _y;
        private int _bottom;
        private int _right;

        public ParameterLayout(Control panel, int left, int top)
        {
            _panel = panel;
            _left = left;
            _top = top;
            _x = left;
            _y = top;
        }

        /// <summary>
        /// Adds a row whose control shows a parameter of an object.
        /// </summary>
        public T Add<T>(string caption, T control, Object obj, ushort svid) where T : TeltaNexSVControl
        {
            return Add(caption, control, new StateVariableItem(obj, svid, 0));
        }

        /// <summary>
        /// Adds a row whose control drives the parameter of each item together.
        /// </summary>
        public T Add<T>(string caption, T control, params StateVariableItem[] items) where T : TeltaNexSVControl
        {
            AddCaption(caption, _x, CAPTION_WIDTH);
            Label(control);
            control.Name = caption;
            control.Location = new Point(_x + CAPTION_WIDTH, _y);
            control.Size = new Size(CONTROL_WIDTH, control is TeltaNexGradMeter ? 14 : ROW_HEIGHT - 6);
            _panel.Controls.Add(control);
            control.StateVariableItems = items;
            control.Attach();
            _right = System.Math.Max(_right, _x + CAPTION_WIDTH + CONTROL_WIDTH);
            NextRow();
            return control;
        }

        /// <summary>
        /// Adds a row of narrow controls, one per column of a table (see Columns), bound to
        /// consecutive parameters of an object from firstSV on.
        /// </summary>
        public void AddRow(string caption, Object obj, ushort firstSV, params TeltaNexSVControl[] controls)
        {
            StateVariableItem[][] items = new StateVariableItem[controls.Length][];
            for (int i = 0; i < controls.Length; i++)
            {
                items[i] = new StateVariableItem[] { new StateVariableItem(obj, (ushort)(firstSV + i), 0) };
            }
            AddRow(caption, items, controls);
        }

        /// <summary>
        /// Adds a row of narrow controls, one per column of a table, each driving its items.
        /// </summary>
        public void AddRow(string caption, StateVariableItem[][] items, params TeltaNexSVControl[] controls)
        {
            for (int i = 0; i < controls.Length; i++)
            {
                TeltaNexSVControl control = controls[i];
                Label(control);
                control.Name = caption + " " + i;
                control.Location = new Point(_x + CAPTION_WIDTH + i * CELL_WIDTH, _y);
                control.Size = new Size(CELL_WIDTH - 5, ROW_HEIGHT - 6);
                _panel.Controls.Add(control);
                control.StateVariableItems = items[i];
                control.Attach();
            }
            AddCaption(caption, _x, CAPTION_WIDTH);
            _right = System.Math.Max(_right, _x + CAPTION_WIDTH + controls.Length * CELL_WIDTH);
            NextRow();
        }

        /// <summary>
        /// Adds the headings of a table's columns.
        /// </summary>
        public void Columns(params string[] names)
        {
            for (int i = 0; i < names.Length; i++)
            {
                AddCaption(names[i], _x + CAPTION_WIDTH + i * CELL_WIDTH, CELL_WIDTH - 5);
            }
            NextRow();
        }

        /// <summary>
        /// Adds a button across the column.
        /// </summary>
        public Button AddButton(string text, System.EventHandler click)
        {
            Button button = new Button();
            button.BackColor = SystemColors.Control;
            button.Location = new Point(_x, _y);
            button.Name = text;
            button.Size = new Size(CAPTION_WIDTH + CONTROL_WIDTH, ROW_HEIGHT - 3);
            button.Text = text;
            button.Click += click;
            _panel.Controls.Add(button);
            _right = System.Math.Max(_right, _x + CAPTION_WIDTH + CONTROL_WIDTH);
            NextRow();
            return button;
        }

        /// <summary>
        /// Adds a caption across the column.
        /// </summary>
        public void Heading(string text)
        {
            AddCaption(text, _x, CAPTION_WIDTH + CONTROL_WIDTH).Font = new Font("Tahoma", 9F, FontStyle.Bold);
            NextRow();
        }

        /// <summary>
        /// An on/off button says which it is.
        /// </summary>
        private static void Label(TeltaNexSVControl control)
        {
            TeltaNexOnOffButton button = control as TeltaNexOnOffButton;
            if (button != null)
            {
                button.OnText = "On";
                button.OffText = "Off";
            }
        }

        private Label AddCaption(string text, int x, int width)
        {
            Label label = new Label();
            label.AutoSize = false;
            label.BackColor = Color.Transparent;
            label.ForeColor = Color.White;
            label.Location = new Point(x, _y + 3);
            label.Size = new Size(width, ROW_HEIGHT - 6);
            label.Text = text;
            _panel.Controls.Add(label);
            return label;
        }

        private void NextRow()
        {
            _y += ROW_HEIGHT;
            _bottom = System.Math.Max(_bottom, _y);
        }

        /// <summary>
        /// Starts the next column at the top.
        /// </summary>
        public void NextColumn()
        {
            _x = _right + 20;
            _y = _top;
        }

        /// <summary>
        /// The room the rows take, from the panel's corner.
        /// </summary>
        public Size Extent
        {
            get { return new Size(_right + _left, _bottom + _top); }
        }
    }
}
