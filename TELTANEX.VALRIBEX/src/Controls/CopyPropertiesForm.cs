/*
 * Shows a list of CopyPropertiesInfo entries in a grid whose check box, name and type columns bind
 * to IsSelected, PropName and TypeString. The caller assigns PropList before showing the form, and
 * OK or Cancel closes it with the matching dialog result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls
{
    public partial class CopyPropertiesForm : Form
    {
        public CopyPropertiesForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The property has only a setter, and the list is bound directly as the grid's data
        /// source, so check box edits go to the same objects the caller passed in.
        /// </summary>
        public List<CopyPropertiesInfo> PropList
        {
            set
            {
                dataGridView1.DataSource = value;
            }
        }

        private void OK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Help_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this.ParentForm, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Copy_and_Paste_Visual_Properties_of_a_Control.htm");
        }

        private void Help_Requested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(this.ParentForm, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Copy_and_Paste_Visual_Properties_of_a_Control.htm");
        }
    }
}
