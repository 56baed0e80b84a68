/*
 * Processes one domain object through a supplied item adder; the processing context is optional
 * and is null when omitted.
 */
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces
{
    public interface IDomainObjectProcessorManager
    {
        void ProcessDomainObject(DomainObjectBase domainObject, IItemAdder itemAdder, ProcessingContext processingContext = null);
    }
}
