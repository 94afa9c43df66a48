/*
 * A dialog lets the user choose which of the given state variable items to copy to the clipboard
 * as HiQnet strings. The constructor lists every item that has an info label, all checked at
 * first, and sets whether the percent option is available from the items' nodes. On Copy, checked
 * rows are mapped back to items, and an empty or non-writeable selection is rejected with a
 * message. The items are then built into one HiQnetString, or into one line per item when they
 * differ in node or object from the first item passed in. The percent choice is kept in a static
 * field, so later dialogs start with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
    public class CopyHiQnetParameterString : Form
    {
        // list of StateVariableItems that could be copied
        private List<StateVariableItem> stateVariableItems;
        // remember which option was selected
        private static bool usingPercent;

        /// <summary>
        /// constructor
        /// </summary>
        public CopyHiQnetParameterString(List<StateVariableItem> SVIs)
        {
            InitializeComponent();
            stateVariableItems = SVIs;

            // Each pass overwrites the percent check box, so the last item whose node is found
            // decides its state; items with no node leave it as it was.
            foreach (StateVariableItem svi in stateVariableItems)
            {
                if (svi.InfoLabel != null)
                {
                    // add info label as a checkable item
                    stateVariableItemBox.Items.Add(svi.InfoLabel, true);
                }

                Node n = NodeCollectionManager.Instance.GetNodeByAddress(svi.NodeAddr);
                if (n != null)
                {
                    // Passing true also finds the attribute when it is declared on a base class of
                    // the node's runtime type.
                    object[] attr = n.GetType().GetCustomAttributes(typeof(SupportsSVSetPercent), true);
                    if (attr.Length > 0)
                    {
                        setPercentCheckBox.Enabled = true;
                        // Restores the choice saved by the last successful copy.
                        setPercentCheckBox.Checked = usingPercent;
                    }
                    else
                    {
                        setPercentCheckBox.Enabled = false;
                        setPercentCheckBox.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// copy button clicked: check straightforward errors, else copy info
        /// </summary>
        private void copyBtn_Click(object sender, EventArgs e)
        {
            List<StateVariableItem> displayed = new List<StateVariableItem>();
            // The list box shows only the items with an info label, so a checked row is a position
            // among those.
            List<StateVariableItem> listed = stateVariableItems.FindAll(delegate(StateVariableItem svi) { return svi.InfoLabel != null; });
            foreach (int i in stateVariableItemBox.CheckedIndices)
            {
                // Example: with items A (labeled), B (no label) and C (labeled), the rows are A
                // and C, so checked index 1 maps to C through listed and not to B.
                displayed.Add(listed[i]);
            }

            if (displayed.Count <= 0)
            {
                MessageBox.Show("No parameters have been selected.", "HiQnet String Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (!displayed.TrueForAll(AreWriteable))
            {
                MessageBox.Show("Cannot access one or more parameters from this control. Check user permissions.",
                    "HiQnet String Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // create a single string from all parameters selected
            if (!displayed.TrueForAll(HaveSameDevice) || !displayed.TrueForAll(HaveSameObject))
            {
                // This branch is reached when any selected item differs in node or object from
                // stateVariableItems[0], the first item given to the constructor, even if that
                // item is unchecked or unlabeled.
                List<StateVariableItem> svis;
                // each StateVariableItem goes in its own string, so multiple lines are copied to the clipboard
                StringBuilder sb = new StringBuilder();
                foreach (StateVariableItem svi in displayed)
                {
                    svis = new List<StateVariableItem>();
                    svis.Add(svi);
                    // A one-element list gives each string a single parameter, and AppendLine puts
                    // each on its own line.
                    HiQnetString hqs = new HiQnetString(svis, setPercentCheckBox.Checked);
                    sb.AppendLine(hqs.ToString());
                }

                Clipboard.SetText(sb.ToString());
            }
            else
            {
                // All selected items share node and object here, so one string carries them all.
                HiQnetString hqs = new HiQnetString(displayed, setPercentCheckBox.Checked);
                Clipboard.SetText(hqs.ToString());
            }

            // Saved only at this point, so Cancel or an error message keeps the previous choice.
            usingPercent = setPercentCheckBox.Checked;
            Close();
        }

        /// <summary>
        /// check if State variable item is on same device as the one found on the first index used to create copy window
        /// </summary>
        /// <param name="svi"></param>
        private bool HaveSameDevice(StateVariableItem svi)
        {
            // Index 0 exists whenever this runs, because a checked row requires a non-empty list.
            return stateVariableItems[0].iAddr.node == svi.iAddr.node;
        }

        /// <summary>
        /// check if State variable item is on same object as the one found on the first index used to create copy window
        /// </summary>
        /// <param name="svi"></param>
        private bool HaveSameObject(StateVariableItem svi)
        {
            return stateVariableItems[0].iAddr.obj == svi.iAddr.obj;
        }

        /// <summary>
        /// check if State variable item is writable
        /// </summary>
        /// <param name="svi"></param>
        private bool AreWriteable(StateVariableItem svi)
        {
            // One item that fails this check stops the copy before anything is written to the
            // clipboard.
            return svi.SV.IsWriteable;
        }

        /// <summary>
        /// cancel button clicked: Close the dialog
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Windos Form Designer generated code

        private IContainer components;
        private TeltaNexBackground teltaNexBackground1;
        private Button copyBtn;
        private Button cancelBtn;
        private Label label1;
        private CheckedListBox stateVariableItemBox;
        private CheckBox setPercentCheckBox;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.teltaNexBackground1 = new TeltaNexBackground();
            this.setPercentCheckBox = new CheckBox();
            this.label1 = new Label();
            this.stateVariableItemBox = new CheckedListBox();
            this.copyBtn = new Button();
            this.cancelBtn = new Button();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this.setPercentCheckBox);
            this.teltaNexBackground1.Controls.Add(this.label1);
            this.teltaNexBackground1.Controls.Add(this.stateVariableItemBox);
            this.teltaNexBackground1.Controls.Add(this.copyBtn);
            this.teltaNexBackground1.Controls.Add(this.cancelBtn);
            this.teltaNexBackground1.Dock = DockStyle.Fill;
            this.teltaNexBackground1.Location = new Point(0, 0);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new Size(356, 222);
            this.teltaNexBackground1.TabIndex = 0;
            // 
            // setPercentCheckBox
            // 
            this.setPercentCheckBox.AutoSize = true;
            this.setPercentCheckBox.BackColor = Color.Transparent;
            this.setPercentCheckBox.Location = new Point(10, 156);
            this.setPercentCheckBox.Name = "setPercentCheckBox";
            this.setPercentCheckBox.Size = new Size(131, 17);
            this.setPercentCheckBox.TabIndex = 6;
            this.setPercentCheckBox.Text = "Use Percent Message";
            this.setPercentCheckBox.UseVisualStyleBackColor = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(7, 17);
            this.label1.Name = "label1";
            this.label1.Size = new Size(191, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Select parameters to copy to clipboard:";
            // 
            // stateVariableItemBox
            // 
            this.stateVariableItemBox.BackColor = Color.WhiteSmoke;
            this.stateVariableItemBox.CheckOnClick = true;
            this.stateVariableItemBox.FormattingEnabled = true;
            this.stateVariableItemBox.HorizontalScrollbar = true;
            this.stateVariableItemBox.Location = new Point(10, 39);
            this.stateVariableItemBox.Name = "stateVariableItemBox";
            this.stateVariableItemBox.Size = new Size(337, 109);
            this.stateVariableItemBox.TabIndex = 4;
            // 
            // copyBtn
            // 
            this.copyBtn.BackColor = Color.Gainsboro;
            this.copyBtn.Location = new Point(100, 187);
            this.copyBtn.Name = "copyBtn";
            this.copyBtn.Size = new Size(75, 23);
            this.copyBtn.TabIndex = 2;
            this.copyBtn.Text = "Copy";
            this.copyBtn.UseVisualStyleBackColor = false;
            this.copyBtn.Click += new EventHandler(this.copyBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.BackColor = Color.Gainsboro;
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new Point(181, 187);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new Size(75, 23);
            this.cancelBtn.TabIndex = 3;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = false;
            this.cancelBtn.Click += new EventHandler(this.cancelBtn_Click);
            // 
            // CopyHiQnetParameterString
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(356, 222);
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CopyHiQnetParameterString";
            this.ShowInTaskbar = false;
            this.Text = "Copy HiQnet Parameters";
            this.teltaNexBackground1.ResumeLayout(false);
            this.teltaNexBackground1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
