/*
 * Writes smart-lamp DTOs as rows of a project report item group, choosing the AddReportItem call
 * by category. Both entry points share one private method, and the override's BOM description,
 * when given, replaces the DTO's description.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders
{
    /// <summary>
    /// Adder for SmartLamp devices with tape reel support for AvailableOptionalModels
    /// </summary>
    public class SmartLampBomAdder : IItemAdder
    {
        /// <summary>
        /// Caller-supplied group that receives every row.
        /// </summary>
        private readonly ProjectReportItemGroup projectReportItemGroup;

        public SmartLampBomAdder(ProjectReportItemGroup projectReportItemGroup)
        {
            this.projectReportItemGroup = projectReportItemGroup;
        }

        public void CreateItemDto(DomainObjectBase domainObject, SharedDto sharedDto)
        {
            AddItemDto(sharedDto, sharedDto.Description);
        }

        public void CreateFlowDependantItemDto(DomainObjectBase domainObject, SharedDto sharedDto, SharedDtoFlowDependantOverride sharedDtoOverrideProperties)
        {
            var bomDescriptionOverride = sharedDtoOverrideProperties.DescriptionOverride?.BomDescription ?? sharedDto.Description;
            AddItemDto(sharedDto, bomDescriptionOverride);
        }

        /// <summary>
        /// Only the TapeReel branch passes a description, so for remote controls and other
        /// categories the override's BOM description does not appear on the row.
        /// </summary>
        private void AddItemDto(SharedDto sharedDto, string description)
        {
            // Tape reel rows take the category from the TapeReel constant rather than from the
            // DTO, and pass a fixed 1u before it.
            if (sharedDto.Category == ReportControlCategoryTypeOptions.TapeReel)
            {
                this.projectReportItemGroup.AddReportItem(
                    ReportItemType.All,
                    sharedDto.ModelNumber,
                    description,
                    sharedDto.ModelInfo,
                    I18NStringKey.QSQuote_PedestalPICO,
                    I18NStringKey.Footer_ProductCode,
                    1u,
                    ReportControlCategoryTypeOptions.TapeReel,
                    sharedDto.Quantity);
            }
            else if (sharedDto.Category == ReportControlCategoryTypeOptions.RemoteControl)
            {
                // Remote controls are written with model number, model info, category and
                // quantity, without a description.
                this.projectReportItemGroup.AddReportItem(
                    ReportItemType.All,
                    sharedDto.ModelNumber,
                    sharedDto.ModelInfo,
                    I18NStringKey.QSQuote_PedestalPICO,
                    I18NStringKey.Footer_ProductCode,
                    sharedDto.Category,
                    sharedDto.Quantity);
            }
            else
            {
                // Any other category is written with the same arguments as a remote control.
                this.projectReportItemGroup.AddReportItem(
                    ReportItemType.All,
                    sharedDto.ModelNumber,
                    sharedDto.ModelInfo,
                    I18NStringKey.QSQuote_PedestalPICO,
                    I18NStringKey.Footer_ProductCode,
                    sharedDto.Category,
                    sharedDto.Quantity);
            } 
        }
    }
}
