/*
 * Multi-line text entry window. Callers fill it through TextLines, which puts the lines into the
 * editor with a newline after each, and read TextLines and OkClicked after it closes. Only the OK
 * handler splits the editor's displayed text back into lines and replaces the stored list. After
 * Cancel, TextLines still returns whatever the setter stored, so callers should check OkClicked
 * before using the lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Interaction logic for TextEntryWPF.xaml
    /// </summary>
    public partial class TextEntryWPF : Window
    {
        public string[] TextLines
        {
            get
            {
                // ToArray returns a new array, so callers cannot change the stored list through
                // it.
                return _textLines.ToArray();
            }
            set
            {
              StringBuilder valueBuilder = new StringBuilder();
              
              _textLines.Clear();
              foreach (string tmpText in value)
              {
                _textLines.Add(tmpText);
                // Every line, the last included, gets a trailing Environment.NewLine; the splitter
                // drops that final empty remainder, so ["a","b"] becomes "a\r\nb\r\n" on Windows
                // and splits back to two lines.
                valueBuilder.Append(tmpText + Environment.NewLine);
              }
              this.xamTextEditorLines.Value = valueBuilder.ToString();
            }
        }

        //if a user force-closes this dialog, the return value is set based on
        //whether they actually clicked OK or just closed the window.
        private bool _okClicked = false;
        public bool OkClicked
        {
          get
          {
            return _okClicked;
          }
        }


        List<String> _textLines = new List<string>();

        public TextEntryWPF()
        {
            InitializeComponent();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void buttonToolOK_Click(object sender, RoutedEventArgs e)
        {
            _okClicked = true;

            _textLines.Clear();
            
            // The list is rebuilt from the editor's displayed text, so lines the user typed
            // replace those given to the setter.
            foreach (String tmpString in new ExtractStringsFromMultiLine(xamTextEditorLines.DisplayText))
            {
              _textLines.Add(tmpString);
            }

            this.Close();
        }

        private void buttonToolCANCEL_Click(object sender, RoutedEventArgs e)
        {
            _okClicked = false;
            this.Close();
        }

        /// <summary>
        /// Enumerating consumes _multiLineString, so one instance yields its lines only once; an
        /// empty string yields no lines.
        /// </summary>
        private class ExtractStringsFromMultiLine : IEnumerable
        {
          private string _multiLineString;

          public ExtractStringsFromMultiLine(string multiLineString)
          {
            _multiLineString = multiLineString;
          }

          #region IEnumerable Members

          public IEnumerator GetEnumerator()
          {
            while (_multiLineString.Length > 0)
            {
              String returnLine = String.Empty;

              int newLineLocation = _multiLineString.IndexOf(Environment.NewLine);

              if (newLineLocation != -1)
              {
                returnLine = _multiLineString.Substring(0, newLineLocation);
                // The remainder skips the whole separator; an empty line between separators still
                // yields "", so "a\r\n\r\nb" gives "a", "", "b".
                int nextIndex = newLineLocation + Environment.NewLine.Length;

                // A separator at the very end empties the remainder instead of producing a blank
                // last line.
                if (nextIndex >= _multiLineString.Length)
                {
                  _multiLineString = String.Empty;
                }
                else
                {
                  _multiLineString = _multiLineString.Substring(nextIndex);
                }
              }
              else
              {
                // Text with no separator left is returned as the final line.
                returnLine = _multiLineString;
                _multiLineString = String.Empty;
              }

              yield return returnLine;
            }
          }
          #endregion IEnumerable Members
        }

        //hook into the window loaded event so we can focus the
        //text editor control.
        private void Window_Loaded( object sender, RoutedEventArgs e)
        {
          //set the focus to the text editor.
          xamTextEditorLines.Focus();
        }

    }
}
