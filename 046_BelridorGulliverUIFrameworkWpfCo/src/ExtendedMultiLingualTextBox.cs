using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// The text box of the editable names (areas, devices, equipment) in 047's views, which take
    /// text in any input language; named in their xaml and the area tree's code-behind, declared
    /// nowhere. WPF's own text box already takes every input method, so it adds nothing to it.
    /// </summary>
    public class ExtendedMultiLingualTextBox : TextBox
    {
    }
}
