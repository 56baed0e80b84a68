using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// A text box that underlines misspelled words as the user types (WPF's spell checker).
    /// </summary>
    public class SpellHighlightingTextBox : TextBox
    {
        public SpellHighlightingTextBox()
        {
            SpellCheck.SetIsEnabled(this, true);
        }
    }
}
