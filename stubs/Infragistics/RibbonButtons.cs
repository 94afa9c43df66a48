// Stand-in for the Infragistics WPF ribbon tools: a row of plain WPF buttons.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>
    /// A row of tools.
    /// </summary>
    public class ButtonGroup : StackPanel
    {
        public ButtonGroup()
        {
            Orientation = Orientation.Horizontal;
        }
    }

    /// <summary>
    /// A push button whose text is its Caption.
    /// </summary>
    public class ButtonTool : Button
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            "Caption", typeof(string), typeof(ButtonTool), new PropertyMetadata(null, OnCaptionChanged));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        private static void OnCaptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ButtonTool)d).Content = e.NewValue;
        }
    }
}
