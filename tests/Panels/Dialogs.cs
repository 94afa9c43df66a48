using System;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Tests.Panels
{
    /// <summary>
    /// Answers the modal windows the code opens, as the user would: once the window is up, the
    /// answer acts on it (the window's own loop keeps running the timer).
    /// </summary>
    public static class Dialogs
    {
        public static void Answer<T>(Action<T> answer) where T : Form
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    T dialog = open as T;
                    if (dialog != null && dialog.Modal && dialog.Visible)
                    {
                        timer.Dispose();
                        answer(dialog);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Clicks the button with this text in the next message box.
        /// </summary>
        public static void Click(string button)
        {
            Answer<Form>(delegate(Form box)
            {
                if (box.GetType().Name != "MessageBoxForm")
                {
                    Click(button);
                    return;
                }
                foreach (Control c in box.Controls)
                {
                    if (c is Button && c.Text.Replace("&", "") == button)
                    {
                        ((Button)c).PerformClick();
                    }
                }
            });
        }
    }
}
