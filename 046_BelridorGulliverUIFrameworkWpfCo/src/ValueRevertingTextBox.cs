using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// A text box that goes back to its bound value when the user presses Escape, discarding what
    /// was typed since (named in 018's engraving converter and 047's property views, declared nowhere).
    /// </summary>
    public class ValueRevertingTextBox : TextBox
    {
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
            }
            base.OnKeyDown(e);
        }
    }
}
