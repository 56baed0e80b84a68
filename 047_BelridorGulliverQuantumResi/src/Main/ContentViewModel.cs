/*
 * Extends view-model initialization so that, for the product types tested, the first processor
 * system becomes the selected parent of the root area.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public class ContentViewModel : ViewModelBase
    {
        public override void Initialize()
        {
            base.Initialize();

            // The Count check prevents indexing an empty collection; with no processor systems the
            // selection is left as it was.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() &&
                ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.Count > 0)
            {
                ApplicationViewModel.Instance.SelectedRootAreaParentModelView =
                    ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0];
            }
        }
    }
}
