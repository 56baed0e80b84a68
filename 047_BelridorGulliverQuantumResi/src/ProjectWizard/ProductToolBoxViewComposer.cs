/*
 * Supplies the device toolbox page. The composer is marked with ValidProductTypes for the two
 * listed product types.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

[ValidProductTypes(ProductTypes = [ProductType.QuantumTotalIntegration, ProductType.QuantumAssemblyLine])]
public class ProductToolBoxViewComposer : ViewComposer
{
    public ProductToolBoxViewComposer(ProductToolBoxViewModel productToolBoxViewModel) : base(productToolBoxViewModel)
    {
    }

    protected override IView CreateView()
    {
        // The view is resolved by its type alone, with no view name passed, unlike the other
        // composers here.
        return ServiceLocator.GetView(typeof(ProductToolBoxView));
    }
}
