/*
 * Creates a physical product instance DTO for a domain object and model number; every other
 * argument is optional, defaulting to an empty string or false.
 */
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces
{    
    public interface IPhysicalProductInstanceHelper
    {
        PhysicalProductInstanceDto CreatePhysicalProductInstanceDto(DomainObjectBase domainObjectBase, string modelNumber, string productCategory = "", bool isDependentProduct = false, string lineItemIdentifier = "", bool isQttSpecific = false, string description = "");        
    }
}
