using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// A text box that goes back to its bound value when the user presses Escape, discarding what
    /// was typed since (named in 018's engraving converter and 047's property views, declared nowhere).
    /// 047's DALI emergency test times bind DateTimeText instead of Text: the box shows it, hands
    /// the typed text back to it when focus leaves, and Escape restores it.
    /// </summary>
    public class ValueRevertingTextBox : TextBox
    {
        public static readonly DependencyProperty DateTimeTextProperty = DependencyProperty.Register(
            nameof(DateTimeText), typeof(string), typeof(ValueRevertingTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ValueRevertingTextBox)d).Text = (string)e.NewValue));

        public string DateTimeText
        {
            get { return (string)GetValue(DateTimeTextProperty); }
            set { SetValue(DateTimeTextProperty, value); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                BindingExpression binding = GetBindingExpression(TextProperty);
                if (binding != null)
                {
                    binding.UpdateTarget();
                    SelectAll();
                    e.Handled = true;
                }
                else if (GetBindingExpression(DateTimeTextProperty) != null)
                {
                    Text = DateTimeText;
                    SelectAll();
                    e.Handled = true;
                }
            }
            base.OnKeyDown(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            if (GetBindingExpression(DateTimeTextProperty) != null && DateTimeText != Text)
            {
                DateTimeText = Text;
            }
            base.OnLostFocus(e);
        }
    }
}
