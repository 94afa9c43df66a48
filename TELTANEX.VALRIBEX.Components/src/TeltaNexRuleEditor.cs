/*
 * Provides a modal dialog for viewing and editing a list of logic rules. The rules appear as names
 * in a sorted checked list box, and each check box shows whether that rule is enabled. New and
 * modified rules are edited in TeltaNexPresetTriggerForm, then passed through VerifyName, which
 * replaces blank or non-alphanumeric names with "NewRule" and adds a numeric suffix to duplicates.
 * List box entries are matched to statements only by name, so every handler depends on names being
 * unique. Each edit sets TeltaNexStorage.IsDirty, and the caller reads the result back through
 * Statements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// Dialog that edits a list of LogicStatement rules, tying each list box entry to its statement
    /// by name.
    /// </summary>
    public class TeltaNexRuleEditor : Form
    {
        /// <summary>
        /// The rules being edited, in their own order, which is independent of the sorted display
        /// order of RuleListListBox.
        /// </summary>
        private List<LogicStatement> _statements;

        #region Constructors

        /// <summary>
        /// Constructs a new <see cref="TeltaNexRuleEditor"/> object with an empty list of rules.
        /// </summary>
        public TeltaNexRuleEditor()
        {
            _statements = new List<LogicStatement>();

            InitializeComponent();

            // The designer adds one empty-string item to the list box, so it must be cleared
            // before rules are added.
            RuleListListBox.Items.Clear();
        }

        /// <summary>
        /// Constructs a new <see cref="TeltaNexRuleEditor"/> object using an initialized 
        /// <see cref="List<LogicStatement>"/> object.
        /// </summary>
        /// <param name="statements">The <see cref="List<LogicStatement>"/> to
        /// base the logic rules on.
        /// </param>
        public TeltaNexRuleEditor(List<LogicStatement> statements)
        {
            // Copies the list, so adding and removing rules here does not change the caller's
            // list; the edited list is read back through Statements.
            _statements = new List<LogicStatement>(statements);

            InitializeComponent();


            RuleListListBox.Items.Clear();

            int index;

            // Initialize the entries in the RuleListListBox.
            foreach (LogicStatement statement in _statements) 
            {
                // Add the name of the rule to the list box.
                RuleListListBox.Items.Add(statement.Name);

                // If the rule is marked as enabled, check it in the 
                // RuleListListBox.
                if (statement.IsEnabled)
                {
                    // RuleListListBox is sorted, so an added item's index is not its insertion
                    // position and has to be looked up. FindString does a prefix search, and in a
                    // sorted list an exact name sorts ahead of longer names that begin with it.
                    index = RuleListListBox.FindString(statement.Name);

                    if (index >= 0)
                    {
                        // The item is selected before it is checked because
                        // RuleListListBox_ItemCheck finds its statement through SelectedItem, not
                        // the event's index. Selecting also fires SelectedIndexChanged, which
                        // shows the rule text.
                        RuleListListBox.SelectedIndex = index;
                        // Raises ItemCheck, which sets IsEnabled to true again and sets
                        // TeltaNexStorage.IsDirty.
                        RuleListListBox.SetItemChecked(index, true);

                        RuleListListBox.Invalidate();
                    }
                }
            }

            // These buttons are enabled whenever rules exist, but TeltaNexRuleEditor_Load later
            // disables them again if no item ended up selected.
            if (RuleListListBox.Items.Count > 0)
            {
                ModifyRuleButton.Enabled = true;
                DeleteRuleButton.Enabled = true;
            }
        }

        #endregion

        /// <summary>
        /// Gets the <see cref="List<LogicStatement>"/> of <see cref="LogicStatement"/>
        /// objects of the <see cref="TeltaNexRuleEditor"/> object.
        /// </summary>
        public List<LogicStatement> Statements
        {
            get
            {
                // Returns the internal list itself, so the caller sees every add, modify and
                // delete made in the dialog.
                return (_statements);
            }
        }

        /// <summary>
        /// ModifyRuleButton Click event handler.
        /// 
        /// Invokes a new <see cref="TeltaNexPresetTriggerForm"/> object.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void ModifyButton_Click(object sender, EventArgs e)
        {

            if (RuleListListBox.SelectedItem != null)
            {
                string selection = RuleListListBox.SelectedItem.ToString();
                int selectionIndex = RuleListListBox.SelectedIndex;


                // Scans the whole list for a statement whose name equals the selected text; names
                // are assumed unique.
                for (int index = 0; index < _statements.Count; ++index)
                {
                    LogicStatement originalStatement = _statements[index];

                    if ((originalStatement != null) && (originalStatement.Name == selection))
                    {

                        // The dialog is given the list while the rule being edited is still in it.
                        TeltaNexPresetTriggerForm presetTriggerForm = new TeltaNexPresetTriggerForm(false, _statements);

                        presetTriggerForm.Statement = originalStatement;

                        // The original is taken out before VerifyName runs, so the rule's own
                        // unchanged name is not reported as a duplicate.
                        _statements.Remove(originalStatement);


                        // What follows runs even when the dialog is cancelled: the rule is renamed
                        // if needed and reinserted. Only the dirty flag depends on the result.
                        DialogResult result = presetTriggerForm.ShowDialog();

                        RuleListListBox.Items.Remove(RuleListListBox.SelectedItem);

                        string ruleName = VerifyName(presetTriggerForm.Statement.Name);

                        presetTriggerForm.Statement.Name = ruleName;

                        // When LogicStatement.Equals finds the edited statement different from the
                        // original, Fired is cleared and Active is set.
                        if (originalStatement.Equals(presetTriggerForm.Statement) == false)
                        {
                            presetTriggerForm.Statement.Fired = false;
                            presetTriggerForm.Statement.Active = true;
                        }
                                               
                        // Reinserts at the same position, so the order of _statements is unchanged
                        // by a modify.
                        _statements.Insert(index, presetTriggerForm.Statement);

                        // Items.Add on a sorted list returns the new item's sorted index, so no
                        // FindString lookup is needed here.
                        selectionIndex = RuleListListBox.Items.Add(_statements[index].Name);

                        RuleListListBox.SelectedIndex = selectionIndex;

                        // The check box is set after the item is selected, so any ItemCheck raised
                        // here resolves to this rule.
                        RuleListListBox.SetItemChecked(
                            selectionIndex, _statements[index].IsEnabled);

                        RuleListListBox.Invalidate();    

                        if (result != DialogResult.Cancel)
                        {
                            if (TeltaNexStorage.IsDirty == false)
                            {
                                TeltaNexStorage.IsDirty = true;
                            }
                        }
                    }
                }
            }
        
        }

        /// <summary>
        /// NewRuleButton Click event handler.
        /// 
        /// Invokes a new <see cref="TeltaNexPresetTriggerForm"/> object to allow
        /// the user to add a new rule to the list of rules.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void NewRuleButton_Click(object sender, System.EventArgs e)
        {
            //Initialize the TeltaNexPresetTriggerForm listener.
            TeltaNexPresetTriggerForm presetTriggerForm = new TeltaNexPresetTriggerForm(false, _statements);

            DialogResult result = presetTriggerForm.ShowDialog();

            if (result == DialogResult.OK)
            {
                // Names are made valid and unique before the rule is stored, since every other
                // handler finds statements by name.
                presetTriggerForm.Statement.Name = VerifyName(presetTriggerForm.Statement.Name);

                _statements.Add(presetTriggerForm.Statement);
                RuleListListBox.Items.Add(presetTriggerForm.Statement.Name);
            
                int index = RuleListListBox.FindString(presetTriggerForm.Statement.Name);

                RuleListListBox.SelectedIndex = index;
                // Raises ItemCheck for the item selected just above, which sets IsEnabled to true.
                // Every new rule therefore starts enabled, whatever the dialog set.
                RuleListListBox.SetItemChecked(index, true);

                if (TeltaNexStorage.IsDirty == false)
                {
                    TeltaNexStorage.IsDirty = true;
                }
            }

            // Keeps Modify and Delete available while any rule exists.
            if (RuleListListBox.Items.Count > 0)
            {
                ModifyRuleButton.Enabled = true;
                DeleteRuleButton.Enabled = true;
            }
            else
            {
                ModifyRuleButton.Enabled = false;
                DeleteRuleButton.Enabled = false;            
            }
        }

        /// <summary>
        /// Verifies that a name is has not whitespace and is unique
        /// </summary>
        /// <param name="name">The name to verify.</param>
        /// <returns>The verified String name.</returns>
        private string VerifyName(string name)
        {
            // Starts true and is cleared when either rename message is shown, so the
            // duplicate-name message is skipped after a forced rename.
            bool hasMessageBeenShown = true;
            
            // Both character checks scan these characters of the name as passed in, even after
            // name has been replaced by "NewRule".
            char[] Chars = name.ToCharArray();
            int count = 0;

            foreach (char c in Chars)
            {
                if (Char.IsWhiteSpace(c))
                {
                    ++count;
                }
            }

            // A non-empty name made only of whitespace is replaced. An empty name has count 0 and
            // falls through to the next check.
            if (count != 0 && name.Length == count)
            {
                MessageBox.Show("You must select a rule name. Your rule will be automatically renamed", "Rule Wizard", MessageBoxButtons.OK, MessageBoxIcon.Information);
                name = "NewRule";
                hasMessageBeenShown = false;
            }

            count = 0;

            foreach (char c in Chars)
            {
                if (Char.IsLetterOrDigit(c) || Char.IsWhiteSpace(c))
                {
                    ++count;
                }
            }

            // Counts letters, digits and whitespace in the original characters and compares that
            // with the current name's length. For example, "Rule 2" gives 6 of 6 and is kept,
            // "Rule_2" gives 5 of 6 and is renamed, and "" gives 0 and is renamed.
            if (count == 0 || name.Length != count)
            {
                MessageBox.Show("You must select a rule name that contains only Alpha or Numeric characters. Your rule will be automatically renamed", "Rule Wizard", MessageBoxButtons.OK, MessageBoxIcon.Information);
                name = "NewRule";
                hasMessageBeenShown = false;
            }

            foreach (LogicStatement statement in _statements)
            {
                if (statement.Name == name)
                {
                    if (hasMessageBeenShown)
                    {
                        MessageBox.Show("Your new rule has the same name as an existing rule.  It will be automatically named", "Rule Wizard", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    // Only the first collision is handled here; appending "1" and calling
                    // ValidateRuleName resolves any further clashes.
                    string nameCopy = name + "1";
                    ValidateRuleName(ref nameCopy);
                    name = nameCopy;

                    break;
                }
            }

            return name;
        }

        /// <summary>
        /// Repeatedly bumps the name's trailing character until no statement has that name,
        /// rescanning the whole list after each change. With "Rule1" and "Rule2" already present,
        /// "Rule1" becomes "Rule2" and then "Rule3".
        /// </summary>
        private void ValidateRuleName(ref string name)
        {
            int index;
            int noOfChars;

            foreach (LogicStatement statement in _statements)
            {
                if (name == statement.Name)
                {
                    noOfChars = name.Length;
                    index = 0;

                    // Only the last character is parsed. A non-digit leaves index at 0, so it is
                    // replaced by "1". "Rule10" becomes "Rule1" plus 1, which is "Rule11".
                    int.TryParse(name[noOfChars - 1].ToString(), out index);
                    name = name.Remove(noOfChars - 1);

                    index++;
                    name += index.ToString();

                    // Recursion checks the new name against the full list again; break stops the
                    // outer loop, which has already been superseded.
                    ValidateRuleName(ref name);
                    break;
                }
            }
        }

        /// <summary>
        /// DeleteRuleButton Click event handler.
        /// 
        /// Causes the removal of the selected rule from the RuleListListBox.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void DeleteRuleButton_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure you want to delete this rule?", "Rule Engine", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                // Remove the rule from the list of logic statements.
                if (RuleListListBox.SelectedItem != null)
                {
                    // The selected text is a rule name and is used to find the matching statement.
                    string selectedRule = RuleListListBox.SelectedItem.ToString();

                    LogicStatement statement = _statements.Find(
                        delegate(LogicStatement lStatement) { return lStatement.Name == selectedRule; }
                    );

                    if (statement != null)
                    {
                        // Because the constructor copied the list, this object may still sit in
                        // the caller's original list. It is marked disabled as well as removed
                        // here.
                        statement.IsEnabled = false;
                        _statements.Remove(statement);
                    }

                    // Removing the selected item clears the selection, so SelectedIndexChanged
                    // empties the detail text and disables both buttons.
                    RuleListListBox.Items.RemoveAt(RuleListListBox.SelectedIndex);

                    if (TeltaNexStorage.IsDirty == false)
                    {
                        TeltaNexStorage.IsDirty = true;
                    }

                }

                // Check for more rules in the Rule List box, in order to properly
                // set the diable states of the buttons on the form.
                if (RuleListListBox.Items.Count > 0)
                {
                    // Selecting the first remaining rule shows its text and re-enables Modify and
                    // Delete through SetButtonsStatus.
                    RuleListListBox.SelectedIndex = 0;
                }
                else
                {
                    DeleteRuleButton.Enabled = false;
                    ModifyRuleButton.Enabled = false;                
                }
            }
        }

        /// <summary>
        /// CloseButton Click event handler.
        /// 
        /// Closes the <see cref="TeltaNexRuleEditor"/> form.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void CloseButton_Click(object sender, EventArgs e)
        {
             // CloseButton's DialogResult is OK, so a caller using ShowDialog receives OK when the
             // form is closed this way.
             this.Close();
        }

        /// <summary>
        /// Help_Button Click event handler.
        /// 
        /// Invokes HElP on the TeltaNexRuleEditor form
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void HelpButton_Click(object sender, System.EventArgs e)
        {
            //invoke HELP
            Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/logic_rules_editor.htm");
        }

        /// <summary>
        /// TeltaNexRuleEditor HelpRequested event handler.
        /// 
        /// Invokes HELP on the TeltaNexRuleEditor form
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void TeltaNexRuleEditor_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            //invoke HELP
            Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/logic_rules_editor.htm");
        }

        /// <summary>
        /// RuleListListBox ItemCheck event handler.
        /// 
        /// Allows the user to change the enabled state of a specific rule
        /// in the RuleListListBox.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void RuleListListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Looks the rule up by the list box's current selection, not by e.Index, so callers
            // must select an item before changing its check state in code.
            LogicStatement statement = _statements.Find(

                delegate(LogicStatement lStatement)
                {
                    return lStatement.Name == ((ListBox)sender).SelectedItem.ToString(); 
                }        
            );

            if (statement != null)
            {
                // ItemCheck fires before the check state changes, so NewValue, not the item's
                // current state, gives the state to store.
                if (e.NewValue == CheckState.Checked)
                {
                    statement.IsEnabled = true;
                }
                else
                {
                    statement.IsEnabled = false;
                }

                // Set without the IsDirty test used by the other handlers; any check change,
                // including those made while filling the list, marks storage dirty.
                TeltaNexStorage.IsDirty = true;                
            }            
        }

        /// <summary>
        /// RuleListListBox SelectedIndexChanged handler.
        /// 
        /// Causes the correct LogicStatement.Text values to display for
        /// the selected <see cref="LogicStatement"/> in the RuleListListBox.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void RuleListListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null after the selected item is removed or the selection is cleared.
            if (((ListBox)sender).SelectedItem != null)
            {
                LogicStatement statement = _statements.Find(

                    delegate(LogicStatement lStatement)
                    {
                        return lStatement.Name == ((ListBox)sender).SelectedItem.ToString();
                    }
                );

                if (statement != null)
                {
                    RuleDetailRichTextBox.SelectionAlignment = HorizontalAlignment.Center;
                    // Shows the selected rule's Text, found by name, in the read-only detail box.
                    RuleDetailRichTextBox.Text = statement.Text;
                }
            }
            else
            {
                RuleDetailRichTextBox.Text = "";
            }

            // Keeps Modify and Delete tied to whether any item is selected.
            SetButtonsStatus();
        }

        /// <summary>
        /// Enables Modify and Delete exactly when an item is selected, since both act on the
        /// selected rule.
        /// </summary>
        private void SetButtonsStatus()
        {
            if (RuleListListBox.SelectedItem == null)
            {
                ModifyRuleButton.Enabled = false;
                DeleteRuleButton.Enabled = false;
            }
            else
            {
                ModifyRuleButton.Enabled = true;
                DeleteRuleButton.Enabled = true;
            }
        }

        /// <summary>
        /// TeltaNexRuleEditor Load event handler.
        /// 
        /// Causes buttons to be set to their default state.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void TeltaNexRuleEditor_Load(object sender, EventArgs e)
        {
            // Runs after the constructor. If no enabled rule was selected there, this disables the
            // buttons the constructor enabled.
            SetButtonsStatus();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TeltaNexRuleEditor));
            this.RuleListListBox = new System.Windows.Forms.CheckedListBox();
            this.ModifyRuleButton = new System.Windows.Forms.Button();
            this.NewRuleButton = new System.Windows.Forms.Button();
            this.DeleteRuleButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.RuleDetailRichTextBox = new System.Windows.Forms.RichTextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.Help_Button = new System.Windows.Forms.Button();
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this.groupBox6.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // RuleListListBox
            // 
            this.RuleListListBox.FormattingEnabled = true;
            this.RuleListListBox.Items.AddRange(new object[] {
            ""});
            this.RuleListListBox.Location = new System.Drawing.Point(9, 19);
            this.RuleListListBox.Name = "RuleListListBox";
            this.RuleListListBox.Size = new System.Drawing.Size(404, 214);
            this.RuleListListBox.Sorted = true;
            this.RuleListListBox.TabIndex = 0;
            this.RuleListListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.RuleListListBox_ItemCheck);
            this.RuleListListBox.SelectedIndexChanged += new System.EventHandler(this.RuleListListBox_SelectedIndexChanged);
            // 
            // ModifyRuleButton
            // 
            this.ModifyRuleButton.Enabled = false;
            this.ModifyRuleButton.Location = new System.Drawing.Point(255, 239);
            this.ModifyRuleButton.Name = "ModifyRuleButton";
            this.ModifyRuleButton.Size = new System.Drawing.Size(77, 23);
            this.ModifyRuleButton.TabIndex = 1;
            this.ModifyRuleButton.Text = "Modify Rule";
            this.ModifyRuleButton.UseVisualStyleBackColor = true;
            this.ModifyRuleButton.Click += new System.EventHandler(this.ModifyButton_Click);
            // 
            // NewRuleButton
            // 
            this.NewRuleButton.Location = new System.Drawing.Point(174, 239);
            this.NewRuleButton.Name = "NewRuleButton";
            this.NewRuleButton.Size = new System.Drawing.Size(77, 23);
            this.NewRuleButton.TabIndex = 2;
            this.NewRuleButton.Text = "New Rule";
            this.NewRuleButton.UseVisualStyleBackColor = true;
            this.NewRuleButton.Click += new System.EventHandler(this.NewRuleButton_Click);
            // 
            // DeleteRuleButton
            // 
            this.DeleteRuleButton.Enabled = false;
            this.DeleteRuleButton.Location = new System.Drawing.Point(336, 239);
            this.DeleteRuleButton.Name = "DeleteRuleButton";
            this.DeleteRuleButton.Size = new System.Drawing.Size(77, 23);
            this.DeleteRuleButton.TabIndex = 3;
            this.DeleteRuleButton.Text = "Delete Rule";
            this.DeleteRuleButton.UseVisualStyleBackColor = true;
            this.DeleteRuleButton.Click += new System.EventHandler(this.DeleteRuleButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.CloseButton.Location = new System.Drawing.Point(350, 428);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 23);
            this.CloseButton.TabIndex = 6;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // groupBox6
            // 
            this.groupBox6.BackColor = System.Drawing.Color.Transparent;
            this.groupBox6.Controls.Add(this.RuleDetailRichTextBox);
            this.groupBox6.ForeColor = System.Drawing.Color.Black;
            this.groupBox6.Location = new System.Drawing.Point(12, 297);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(420, 125);
            this.groupBox6.TabIndex = 23;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Selected Rule Detail";
            // 
            // RuleDetailRichTextBox
            // 
            this.RuleDetailRichTextBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.RuleDetailRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.RuleDetailRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RuleDetailRichTextBox.Location = new System.Drawing.Point(9, 19);
            this.RuleDetailRichTextBox.Name = "RuleDetailRichTextBox";
            this.RuleDetailRichTextBox.ReadOnly = true;
            this.RuleDetailRichTextBox.Size = new System.Drawing.Size(404, 100);
            this.RuleDetailRichTextBox.TabIndex = 0;
            this.RuleDetailRichTextBox.Text = "";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.NewRuleButton);
            this.groupBox1.Controls.Add(this.RuleListListBox);
            this.groupBox1.Controls.Add(this.ModifyRuleButton);
            this.groupBox1.Controls.Add(this.DeleteRuleButton);
            this.groupBox1.ForeColor = System.Drawing.Color.Black;
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(420, 269);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Current Rule List";
            // 
            // Help_Button
            // 
            this.Help_Button.Location = new System.Drawing.Point(269, 428);
            this.Help_Button.Name = "Help_Button";
            this.Help_Button.Size = new System.Drawing.Size(75, 23);
            this.Help_Button.TabIndex = 25;
            this.Help_Button.Text = "Help";
            this.Help_Button.UseVisualStyleBackColor = true;
            this.Help_Button.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this.groupBox1);
            this.teltaNexBackground1.Controls.Add(this.Help_Button);
            this.teltaNexBackground1.Controls.Add(this.CloseButton);
            this.teltaNexBackground1.Controls.Add(this.groupBox6);
            this.teltaNexBackground1.Location = new System.Drawing.Point(0, 0);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(444, 464);
            this.teltaNexBackground1.TabIndex = 26;
            // 
            // TeltaNexRuleEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 463);
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "TeltaNexRuleEditor";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Logic Rules Wizard";
            this.Load += new System.EventHandler(this.TeltaNexRuleEditor_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.TeltaNexRuleEditor_HelpRequested);
            this.groupBox6.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.teltaNexBackground1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds rule names as strings, sorted alphabetically. Its check boxes mirror each
        /// statement's IsEnabled, and its selection drives the detail text and button states.
        /// </summary>
        private System.Windows.Forms.CheckedListBox RuleListListBox;
        private System.Windows.Forms.Button ModifyRuleButton;
        private System.Windows.Forms.Button NewRuleButton;
        private System.Windows.Forms.Button DeleteRuleButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button Help_Button;
        /// <summary>
        /// Read-only box showing the Text of the selected rule, cleared when nothing is selected.
        /// </summary>
        private System.Windows.Forms.RichTextBox RuleDetailRichTextBox;
        /// <summary>
        /// Background control that hosts both group boxes and the Help and Close buttons.
        /// </summary>
        private TeltaNexBackground teltaNexBackground1;
    }
}
