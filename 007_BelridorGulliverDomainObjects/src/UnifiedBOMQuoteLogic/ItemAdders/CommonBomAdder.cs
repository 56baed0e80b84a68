/*
 * Writes each DTO into a project report item group through BomAdderHelper, and the two entry
 * points differ only in which description is used.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders
{
    public class CommonBomAdder : IItemAdder
    {
        /// <summary>
        /// Caller-supplied group that receives every row this adder creates.
        /// </summary>
        private readonly ProjectReportItemGroup _projectReportItemGroup;

        public CommonBomAdder(ProjectReportItemGroup projectReportItemGroup)
        {
            this._projectReportItemGroup = projectReportItemGroup;
        }

        public void CreateItemDto(DomainObjectBase domainObject, SharedDto sharedDto)
        {
            BomAdderHelper.AddItemDto(this._projectReportItemGroup, sharedDto, sharedDto.Description);
        }

        /// <summary>
        /// Uses the override's BOM description when one is given and the DTO's own description
        /// otherwise; the domain object is not used.
        /// </summary>
        public void CreateFlowDependantItemDto(DomainObjectBase domainObject, SharedDto sharedDto, SharedDtoFlowDependantOverride sharedDtoOverrideProperties)
        {
            var bomDescriptionOverride = sharedDtoOverrideProperties.DescriptionOverride?.BomDescription ?? sharedDto.Description;
            BomAdderHelper.AddItemDto(this._projectReportItemGroup, sharedDto, bomDescriptionOverride);
        }
    }
}
