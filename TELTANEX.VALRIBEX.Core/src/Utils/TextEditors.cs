/*
 * Provides two property sheet editors that share one modal text dialog, one for a list of lines
 * and one for a single line. Each editor turns the current value into text, passes it to
 * TextEntryDialog.Edit and converts the edited text back. When the dialog is cancelled, Edit
 * returns null and the editor hands back the original value unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Property sheet editor for a list of text lines (a string array): opens a dialog with a
    /// multi-line text box, one line per entry.
    /// </summary>
    public class MultiUserTextEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            string[] lines = value as string[];
            // A null value becomes empty text through Convert.ToString.
            string text = lines != null ? string.Join(Environment.NewLine, lines) : Convert.ToString(value);
            string edited = TextEntryDialog.Edit(text, true);
            if (edited == null)
            {
                return value;
            }
            if (value is string)
            {
                return edited;
            }
            // Both CRLF and LF line breaks split entries, so "a\r\nb" gives {"a", "b"}. A trailing
            // break adds an empty last entry, and empty text gives one empty entry. Any value that
            // was not a string, null included, comes back as a string array.
            return edited.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
        }
    }

    /// <summary>
    /// Property sheet editor for one line of text.
    /// </summary>
    public class OneUserTextEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            string edited = TextEntryDialog.Edit(Convert.ToString(value), false);
            return edited ?? value;
        }
    }

    /// <summary>
    /// The dialog both text editors show; returns the edited text, or null when cancelled.
    /// </summary>
    internal static class TextEntryDialog
    {
        public static string Edit(string text, bool multiLine)
        {
            using (Form form = new Form())
            {
                TextBox box = new TextBox();
                Button ok = new Button();
                Button cancel = new Button();
                form.Text = "Edit Text";
                form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                form.StartPosition = FormStartPosition.CenterParent;
                // The dialog is 200 pixels high for several lines and 70 for one. The box fills
                // all but 48 pixels and the buttons sit 32 pixels above the bottom, so a
                // single-line box is 22 pixels high.
                form.ClientSize = new Size(320, multiLine ? 200 : 70);
                box.Multiline = multiLine;
                box.AcceptsReturn = multiLine;
                box.ScrollBars = multiLine ? ScrollBars.Both : ScrollBars.None;
                box.Text = text;
                box.SetBounds(8, 8, 304, form.ClientSize.Height - 48);
                box.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(156, form.ClientSize.Height - 32, 75, 24);
                ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(237, form.ClientSize.Height - 32, 75, 24);
                cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                form.Controls.AddRange(new Control[] { box, ok, cancel });
                // With several lines Enter must insert a line break, so no accept button is set. A
                // single line closes with OK on Enter, and Escape cancels in both modes.
                form.AcceptButton = multiLine ? null : ok;
                form.CancelButton = cancel;
                // The text is read before the using block disposes the form.
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }
    }
}
