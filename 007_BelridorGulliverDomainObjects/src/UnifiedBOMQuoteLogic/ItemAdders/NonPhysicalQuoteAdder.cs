/*
 * Records non-physical products for a quote by appending a DTO built by the injected helper to a
 * list the caller passes in. Only the model number, as the part number, and the category are
 * passed on. Description, quantity, the domain object and any flow override are ignored, so both
 * entry points produce the same entry.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders
{
    public class NonPhysicalQuoteAdder : IItemAdder
    {
        private readonly INonPhysicalProductInstanceHelper _nonPhysicalProductInstanceHelper;
        /// <summary>
        /// Shared with the caller; this adder only appends to it.
        /// </summary>
        private readonly List<NonPhysicalProductDto> _instanceDtos;

        public NonPhysicalQuoteAdder(INonPhysicalProductInstanceHelper nonPhysicalProductInstanceHelper, List<NonPhysicalProductDto> instanceDtos)
        {
            this._nonPhysicalProductInstanceHelper = nonPhysicalProductInstanceHelper;
            this._instanceDtos = instanceDtos;
        }

        public void CreateItemDto(DomainObjectBase domainObject, SharedDto sharedDto)
        {
            AddItemDto(sharedDto);
        }

        public void CreateFlowDependantItemDto(DomainObjectBase domainObject, SharedDto sharedDto, SharedDtoFlowDependantOverride sharedDtoOverrideProperties)
        {
            AddItemDto(sharedDto);
        }

        private void AddItemDto(SharedDto sharedDto)
        {
            // The None category is sent as an empty string, and any other category is sent in its
            // GetValueString form.
            _instanceDtos.Add(_nonPhysicalProductInstanceHelper.CreateNonPhysicalProductDto(
                modelNumber: sharedDto.ModelNumber,
                productCategory: (sharedDto.Category == ReportControlCategoryTypeOptions.None) ? string.Empty : sharedDto.Category.GetValueString()));
        }
    }
}
