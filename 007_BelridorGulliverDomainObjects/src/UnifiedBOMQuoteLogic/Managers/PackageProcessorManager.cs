/*
 * Emits one line item per package unit held by the IPackageCalculator, whatever domain object is
 * passed in. Packages are filled by EnclosureDeviceProcessorManager through
 * AddToPackageCalculator. This manager yields them only when it shares that calculator instance
 * and runs after those devices have been processed.
 */
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;

public class PackageProcessorManager : IDomainObjectProcessorManager
{
    private readonly IPackageCalculator packageCalculator;

    public PackageProcessorManager(IPackageCalculator packageCalculator)
    {
        this.packageCalculator = packageCalculator;
    }

    public void ProcessDomainObject(
        DomainObjectBase domainObject,
        IItemAdder itemAdder,
        ProcessingContext? processingContext = null)
    {
        // Each key is a model and colour pair, and its value is the number of whole packages
        // needed.
        var packages = packageCalculator.GetPackages();

        foreach ((ModelColorPair key, uint packageQuantity) in packages)
        {
            var model = key.Model;
            var color = key.Color;
            var modelNumber = model.GetFullBelridorModelNumber(color);
            // A quantity of 3 creates three separate items of quantity unset rather than one item
            // of 3. A quantity of 0 creates none.
            for (var i = 1; i <= packageQuantity; i++)
            {
                var sharedDto = new SharedDto
                {
                    ModelNumber = modelNumber,
                    ModelInfo = model,
                    Category = ProcessorManagerHelper.GetControlCategory(model, processingContext),
                    ColorInfo = color
                };
                // Every package item is attributed to the domain object this call received.
                itemAdder.CreateItemDto(domainObject, sharedDto);
            }
        }
    }
}
