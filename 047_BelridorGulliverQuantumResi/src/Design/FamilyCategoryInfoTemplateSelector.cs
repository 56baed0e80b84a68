/*
 * Shows PowerPackTemplate for a FamilyCategoryInfoModelView whose first family category is a power
 * pack but not a power pack module, and an empty template for everything else.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace Belridor.Gulliver.QuantumResi.Design
{
    public class FamilyCategoryInfoTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PowerPackTemplate { get; set; }
        private DataTemplate BlankDataTemplate;
        public FamilyCategoryInfoTemplateSelector()
        {
            // An empty DataTemplate, built once per selector, is returned instead of null so other
            // items render nothing.
            BlankDataTemplate = new DataTemplate(); 
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is FamilyCategoryInfoModelView)
            {
                FamilyCategoryInfoModelView fciModelView = (FamilyCategoryInfoModelView)item;
                // Any() guards the [0] access for a model with no categories.
                if (fciModelView.ModelInfo.FamilyCategoryInfoList.Any() && fciModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.PowerPack && fciModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType != FamilyCategoryType.PowerPackModule)
                {
                    return PowerPackTemplate;
                }
            }
            return BlankDataTemplate;
        }
    }
}
