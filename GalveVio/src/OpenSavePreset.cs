/*
 * A dialog that picks a preset slot and a file name, either for saving a preset to a file or for
 * reading a file into a slot. When reading, it also asks whether that preset is then recalled. The
 * caller reads ReturnPresetValue, tbFileName and RecallPresetAfterLoading once the dialog closes
 * with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CrownControlLibrary;
using TELTANEX.VALRIBEX.Storage;

namespace GalveVio
{
    /// <summary>
    /// Asks which preset to save to a file (or which slot a preset file is read into) and the
    /// file's name; when reading, also whether the preset is recalled once it is read.
    /// </summary>
    public class OpenSavePreset : Form
    {
        public TextBox tbFileName;
        private ComboBox cbPreset;
        private CheckBox cbRecall;
        private Button btnBrowse;
        private Button btnOK;
        private Button btnCancel;
        private bool save;

        public OpenSavePreset(Node node, bool save)
        {
            this.save = save;
            InitializeComponent();
            Text = save ? "Save Preset to File" : "Open Preset File";
            // The recall choice only matters when reading a file, so a save dialog hides it.
            cbRecall.Visible = !save;

            CrownBaseNode crownNode = node as CrownBaseNode;
            // A node that is not a CrownBaseNode gets an empty list, so no slot is selected and
            // ReturnPresetValue reads 0.
            string[] names = crownNode == null ? new string[0] : crownNode.GetPresetNames();
            for (int i = 0; i < names.Length; i++)
            {
                cbPreset.Items.Add((i + 1) + "  " + names[i]);
            }
            if (names.Length > 0)
            {
                // Clamps the current preset number to the list. With 50 names, current 0 gives
                // Min(50,0)-1 = -1, which Max raises to index 0. Current 60 gives Min(50,60)-1 =
                // 49, the last slot.
                cbPreset.SelectedIndex = Math.Max(0, Math.Min(names.Length, crownNode.CurrentPresetNumber) - 1);
            }
        }

        /// <summary>
        /// The preset chosen, from 1.
        /// </summary>
        public ushort ReturnPresetValue
        {
            // An empty selection (index -1) returns 0, not a valid slot.
            get { return (ushort)(cbPreset.SelectedIndex + 1); }
            set { cbPreset.SelectedIndex = value - 1; }
        }

        public bool RecallPresetAfterLoading
        {
            get { return cbRecall.Checked; }
            set { cbRecall.Checked = value; }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // A save dialog or an open dialog is chosen by the mode, and both start from the name
            // already typed.
            FileDialog dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
            dialog.Filter = "Preset files (*.xml)|*.xml|All files (*.*)|*.*";
            dialog.FileName = tbFileName.Text;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                tbFileName.Text = dialog.FileName;
            }
        }

        private void tbFileName_TextChanged(object sender, EventArgs e)
        {
            // OK stays disabled until the name holds a non-blank character, so the dialog cannot
            // return OK with an empty path.
            btnOK.Enabled = tbFileName.Text.Trim().Length > 0;
        }

        private void InitializeComponent()
        {
            Label lblPreset = new Label();
            Label lblFile = new Label();
            this.cbPreset = new ComboBox();
            this.tbFileName = new TextBox();
            this.btnBrowse = new Button();
            this.cbRecall = new CheckBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            lblPreset.Location = new Point(12, 15);
            lblPreset.Size = new Size(60, 20);
            lblPreset.Text = "Preset:";
            this.cbPreset.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPreset.Location = new Point(80, 12);
            this.cbPreset.Name = "cbPreset";
            this.cbPreset.Size = new Size(250, 21);
            lblFile.Location = new Point(12, 47);
            lblFile.Size = new Size(60, 20);
            lblFile.Text = "File:";
            this.tbFileName.Location = new Point(80, 44);
            this.tbFileName.Name = "tbFileName";
            this.tbFileName.Size = new Size(220, 20);
            this.tbFileName.TextChanged += new EventHandler(this.tbFileName_TextChanged);
            this.btnBrowse.Location = new Point(305, 42);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(25, 23);
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            this.cbRecall.Location = new Point(80, 72);
            this.cbRecall.Name = "cbRecall";
            this.cbRecall.Size = new Size(250, 20);
            this.cbRecall.Text = "Recall the preset after loading";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new Point(174, 100);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(255, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(344, 135);
            this.Controls.Add(lblPreset);
            this.Controls.Add(this.cbPreset);
            this.Controls.Add(lblFile);
            this.Controls.Add(this.tbFileName);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.cbRecall);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpenSavePreset";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
