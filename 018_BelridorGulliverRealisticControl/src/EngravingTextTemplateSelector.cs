/*
 * Picks the engraving template by whether the bound item exists: a non-null item gets the
 * TextBlock template and a null item gets the TextBox template.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public class EngravingTextTemplateSelector : DataTemplateSelector
    {
        #region Properties

        public DataTemplate EngravingTextBoxTemplate { get; set; }
        public DataTemplate EngravingTextBlockTemplate { get; set; }
        #endregion

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only null-ness matters here; the item's type and content, and the container, are
            // ignored.
            return item != null ? EngravingTextBlockTemplate : EngravingTextBoxTemplate;
        }
    }
}
