/*
 * Adds BOM rows to a project report item group. When the DTO is an enclosure device, the domain
 * device is attached to the row; otherwise the DTO goes to BomAdderHelper. Flow-dependent items
 * always go through the helper with the override's BOM description, even for enclosure devices.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders
{
    public class EnclosureDeviceBomAdder : IItemAdder
    {
        /// <summary>
        /// Caller-supplied group that receives every row from this adder.
        /// </summary>
        private readonly ProjectReportItemGroup _projectReportItemGroup;

        public EnclosureDeviceBomAdder(ProjectReportItemGroup projectReportItemGroup)
        {
            this._projectReportItemGroup = projectReportItemGroup;
        }

        /// <summary>
        /// For the enclosure-device category the domain object must be a DomainDeviceBase; the cast
        /// throws InvalidCastException for any other type.
        /// </summary>
        public void CreateItemDto(DomainObjectBase domainObject, SharedDto sharedDto)
        {
            // Handle DomainDevice specific case for EnclosureDevice
            if (sharedDto.Category == ReportControlCategoryTypeOptions.EnclosureDevice)
            {
                AddItemDtoWithDevice((DomainDeviceBase)domainObject, sharedDto);
            }
            else
            {
                BomAdderHelper.AddItemDto(this._projectReportItemGroup, sharedDto, sharedDto.Description);
            }
        }

        public void CreateFlowDependantItemDto(DomainObjectBase domainObject, SharedDto sharedDto, SharedDtoFlowDependantOverride sharedDtoOverrideProperties)
        {
            // Falls back to the DTO's description when no BOM description override is given.
            var bomDescriptionOverride = sharedDtoOverrideProperties.DescriptionOverride?.BomDescription ?? sharedDto.Description;
            BomAdderHelper.AddItemDto(this._projectReportItemGroup, sharedDto, bomDescriptionOverride);
        }

        /// <summary>
        /// Adder for adding item to the BOM report with a DomainDevice - This use case is for EnclosureDevice
        /// </summary>
        /// <param name="device">EnclosureDevice object</param>
        /// <param name="sharedDto">SharedDto data</param>
        private void AddItemDtoWithDevice(
            DomainDeviceBase device,
            SharedDto sharedDto)
        {
            // Uses the DTO's own description, since only CreateItemDto reaches this method.
            this._projectReportItemGroup.AddReportItem(
                ReportItemType.All,
                sharedDto.ModelNumber,
                sharedDto.Description,
                sharedDto.ModelInfo,
                I18NStringKey.QSQuote_PedestalPICO,
                I18NStringKey.Footer_ProductCode,
                sharedDto.Category,
                device,
                sharedDto.Quantity);
        }
    }
}
