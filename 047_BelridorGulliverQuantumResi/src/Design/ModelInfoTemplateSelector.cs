/*
 * Chooses a list item template by item type. ModelInfo items get ModelInfoItemTemplate, bool items
 * get AutoPartNumberItemTemplate, and this selector returns null for anything else.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class ModelInfoTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ModelInfoItemTemplate { get; set; }

        public DataTemplate AutoPartNumberItemTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ModelInfo)
            {
                return ModelInfoItemTemplate;
            }
            else if (item is bool)
            {
                return AutoPartNumberItemTemplate;
            }
            return null;
        }
    }
}
