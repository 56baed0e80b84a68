/*
 * Adds one BOM row per call to a project report item group, passing the DTO's model and color
 * info. When the model info marks the product as packaged only, both string keys on the row are
 * replaced by a fixed key built from a numeric id.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders
{
    public class PackageBomAdder : IItemAdder
    {
        private readonly ProjectReportItemGroup projectReportItemGroup;
        /// <summary>
        /// Cast to I18NStringKey and used for both string keys of packaged-only rows.
        /// </summary>
        private const int packageOnlyStringID = 14416;

        public PackageBomAdder(ProjectReportItemGroup projectReportItemGroup)
        {
            this.projectReportItemGroup = projectReportItemGroup;
        }

        public void CreateItemDto(DomainObjectBase domainObject, SharedDto sharedDto)
        {
            AddItemDto(sharedDto, sharedDto.Description);
        }

        public void CreateFlowDependantItemDto(DomainObjectBase domainObject, SharedDto sharedDto, SharedDtoFlowDependantOverride sharedDtoOverrideProperties)
        {
            // The override's BOM description replaces the DTO's description when present.
            var bomDescriptionOverride = sharedDtoOverrideProperties.DescriptionOverride?.BomDescription ?? sharedDto.Description;
            AddItemDto(sharedDto, bomDescriptionOverride);
        }

        private void AddItemDto(SharedDto sharedDto, string description)
        {
            // A null ModelInfo fails the property pattern, so such rows use the regular keys.
            var isPackagedOnly = sharedDto.ModelInfo is { PackagingRequirementType: PackagingRequirementType.PackagedOnly };
            // The quantity argument is fixed at 1, and sharedDto.Quantity is not passed.
            this.projectReportItemGroup.AddReportItem(
                ReportItemType.All,
                sharedDto.ModelNumber,
                description,
                sharedDto.ModelInfo,
                sharedDto.ColorInfo,
                isPackagedOnly ? (I18NStringKey)PackageBomAdder.packageOnlyStringID : I18NStringKey.QSQuote_PedestalPICO,
                isPackagedOnly ? (I18NStringKey)PackageBomAdder.packageOnlyStringID : I18NStringKey.Footer_ProductCode,
                sharedDto.Category,
                1
            );
        }
    }
}
