/*
 * Shows a fixed alert dialog whose icon reflects the control's attach mode and whose layout grows
 * to fit the control's alert text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Form for showing alert information in the attach alert form.
    /// </summary>
    public partial class AttachAlertForm : Form
    {
        public AttachAlertForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttachAlertForm"/> class.
        /// </summary>
        /// <param name="ctrl">The ctrl.</param>
        public AttachAlertForm(IControlAttachMode ctrl)
            : this()
        {
            // Unattached controls get the normal alert icon; every other mode gets the red one.
            if (ctrl.ControlAttachMode == ControlAttachMode.Unattached)
                pictureBox.Image = TeltaNexControl.alertIcon;
            else
                pictureBox.Image = TeltaNexControl.alertIconRed;

            // The label auto-sizes, so its size before and after the text is set tells how much
            // the dialog must grow. Example: 124x13 becoming 200x26 gives changes of 76 and 13, so
            // the form widens by 76, OK moves right 38 to stay centred and down 13, and the
            // picture moves down 6.
            System.Drawing.Size sizeSaved = textBox.Size;
            textBox.Text = ctrl.AlertString;
            int heightChange = textBox.Height - sizeSaved.Height;
            int widthChange = textBox.Width - sizeSaved.Width;
            if (heightChange > 0 || widthChange > 0)
            {
                Size = new System.Drawing.Size(Size.Width + widthChange, Size.Height + heightChange);
                background.Size = new System.Drawing.Size(background.Size.Width + widthChange, background.Size.Height + heightChange);
                this.OK.Location = new Point(this.OK.Location.X + widthChange / 2, this.OK.Location.Y + heightChange);
                this.pictureBox.Location = new Point(this.pictureBox.Location.X, this.pictureBox.Location.Y + heightChange / 2);
            }
        }
    }
}
