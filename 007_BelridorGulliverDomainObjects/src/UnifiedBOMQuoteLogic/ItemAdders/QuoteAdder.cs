/*
 * Records physical products for a quote by appending one DTO per call, built by the injected
 * helper, to a list supplied by the caller. The domain object, part number, localized category,
 * line item identifier, QTT flags and description are passed on. Flow-dependent items use the
 * override's quote description rather than its BOM description.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders
{
    public class QuoteAdder : IItemAdder
    {
        private readonly IPhysicalProductInstanceHelper _physicalProductInstanceHelper;
        /// <summary>
        /// Shared with the caller, which reads the collected entries; this adder only appends.
        /// </summary>
        private readonly List<PhysicalProductInstanceDto> _instanceDtos;

        public QuoteAdder(IPhysicalProductInstanceHelper physicalProductInstanceHelper, List<PhysicalProductInstanceDto> instanceDtos)
        {
            this._physicalProductInstanceHelper = physicalProductInstanceHelper;
            this._instanceDtos = instanceDtos;
        }

        public void CreateItemDto(DomainObjectBase domainObject, SharedDto sharedDto)
        {
            AddItemDto(domainObject, sharedDto, sharedDto.Description);
        }

        public void CreateFlowDependantItemDto(DomainObjectBase domainObject, SharedDto sharedDto, SharedDtoFlowDependantOverride sharedDtoOverrideProperties)
        {
            var quoteDescriptionOverride = sharedDtoOverrideProperties.DescriptionOverride?.QuoteDescription ?? sharedDto.Description;
            AddItemDto(domainObject, sharedDto, quoteDescriptionOverride);
        }

        private void AddItemDto(DomainObjectBase domainObject, SharedDto sharedDto, string description)
        {
            // The category is localized with the report culture. A missing Qtt gives false for
            // both flags, and a null description becomes an empty string. Tape-reel DTOs from
            // TapeReelProcessorManager arrive with IsDependentProduct true and IsQttSpecific
            // false.
            _instanceDtos.Add(_physicalProductInstanceHelper.CreatePhysicalProductInstanceDto(
                domainObjectBase: domainObject,
                modelNumber: sharedDto.ModelNumber,
                productCategory: sharedDto.Category.GetDescription(ReportUtilities.ReportCultureInfo),
                isDependentProduct: sharedDto.Qtt?.IsDependentProduct ?? false,
                lineItemIdentifier: sharedDto.LineItemIdentifier,
                isQttSpecific: sharedDto.Qtt?.IsQttSpecific ?? false,
                description: description ?? ""
            ));
        }
    }
}
