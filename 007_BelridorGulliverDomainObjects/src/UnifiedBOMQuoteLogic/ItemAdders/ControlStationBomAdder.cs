/*
 * Turns control-station DTOs into rows of a project report item group, picking one of several
 * AddReportItem overloads from the DTO's faceplate flags, model info and price. Both entry points
 * funnel into the same private method and differ only in whether a flow override's BOM description
 * replaces the DTO's description. The pedestal case is tested first, then the international
 * wall-plate case. Everything else falls through to the regular path, which chooses between a
 * model-info row, a list-price row and a row with neither.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders
{
    /// <summary>
    /// Adder for ControlStation devices with shared FaceplateProperties support
    /// </summary>
    public class ControlStationBomAdder : IItemAdder
    {
        /// <summary>
        /// Every row goes into this caller-supplied group with ReportItemType.All.
        /// </summary>
        private readonly ProjectReportItemGroup projectReportItemGroup;

        public ControlStationBomAdder(ProjectReportItemGroup projectReportItemGroup)
        {
            this.projectReportItemGroup = projectReportItemGroup;
        }

        public void CreateItemDto(DomainObjectBase domainObject, SharedDto sharedDto)
        {
            AddItemDto(sharedDto, sharedDto.Description);
        }

        /// <summary>
        /// The override's BOM description wins when present; otherwise the DTO's description is
        /// kept.
        /// </summary>
        public void CreateFlowDependantItemDto(DomainObjectBase domainObject, SharedDto sharedDto, SharedDtoFlowDependantOverride sharedDtoOverrideProperties)
        {
            var bomDescriptionOverride = sharedDtoOverrideProperties.DescriptionOverride?.BomDescription ?? sharedDto.Description;
            AddItemDto(sharedDto, bomDescriptionOverride);
        }

        /// <summary>
        /// The order of the checks matters: a DTO with both UsePicoPedestal and
        /// IsPicoInternationalWallPlates set is written as a pedestal row.
        /// </summary>
        private void AddItemDto(SharedDto sharedDto, string description)
        {
            if (sharedDto.FaceplateProperties?.UsePicoPedestal == true)
            {
                // QS Quote Pedestal PICO is a special case.
                this.projectReportItemGroup.AddReportItem(
                    ReportItemType.All,
                    sharedDto.ModelNumber,
                    description,
                    sharedDto.ModelInfo,
                    I18NStringKey.QSQuote_PedestalPICO,
                    I18NStringKey.Footer_ProductCode,
                    sharedDto.Category,
                    sharedDto.FaceplateProperties?.IsFaceplateEngraved ?? false,
                    sharedDto.Quantity);
            }
            else if (
                sharedDto.ModelInfo != null &&
                sharedDto.FaceplateProperties?.IsPicoInternationalWallPlates == true &&
                sharedDto.Price != null)
            {
                // CCO International faceplate case.
                this.projectReportItemGroup.AddReportItem(
                    ReportItemType.All,
                    sharedDto.ModelNumber,
                    description,
                    sharedDto.Price.ListPrice,
                    I18NStringKey.QSQuote_PedestalPICO,
                    I18NStringKey.Footer_ProductCode,
                    sharedDto.Price.PriceGroupType,
                    sharedDto.Category,
                    sharedDto.Quantity);
            }
            else
            {
                // Reached when neither faceplate case applies, including when the international
                // flag is set but ModelInfo or Price is missing.
                this.AddRegularItem(sharedDto, description);
            }
        }

        /// <summary>
        /// Picks the row by what is known about the product: model info first, then a positive list
        /// price, then neither. A null Price makes the lifted comparison false, as does a list
        /// price of 0, so both land in the last branch.
        /// </summary>
        private void AddRegularItem(SharedDto sharedDto, string description)
        {
            // With model info the row also records whether the faceplate is engraved and whether
            // it is custom; a null FaceplateProperties counts as false for both.
            if (sharedDto.ModelInfo != null)
            {
                this.projectReportItemGroup.AddReportItem(
                    ReportItemType.All,
                    sharedDto.ModelNumber,
                    description,
                    sharedDto.ModelInfo,
                    I18NStringKey.QSQuote_PedestalPICO,
                    I18NStringKey.Footer_ProductCode,
                    sharedDto.Category,
                    sharedDto.FaceplateProperties?.IsFaceplateEngraved ?? false,
                    sharedDto.Quantity,
                    sharedDto.FaceplateProperties?.IsCustomFaceplate ?? false);
            }
            else if (sharedDto.Price?.ListPrice > 0)
            {
                // For controls (Paddle Switch) from sample project which aren't in the model, they don't have a
                // part number (model number), but they will have a list price and price group type.
                this.projectReportItemGroup.AddReportItem(
                    ReportItemType.All,
                    sharedDto.ModelNumber,
                    description,
                    sharedDto.Price.ListPrice,
                    I18NStringKey.QSQuote_PedestalPICO,
                    I18NStringKey.Footer_ProductCode,
                    PriceGroupType.QuantityBased,
                    sharedDto.Category,
                    sharedDto.Quantity);
            }
            else
            {
                // For controls (Paddle Switch) from custom project which aren't in the model, they don't have a
                // part number (model number), and they will have no ListPrice or price group type.
                this.projectReportItemGroup.AddReportItem(
                    ReportItemType.All,
                    sharedDto.ModelNumber,
                    description,
                    I18NStringKey.QSQuote_PedestalPICO,
                    I18NStringKey.Footer_ProductCode,
                    sharedDto.Category,
                    sharedDto.FaceplateProperties?.IsCustomFaceplate ?? false,
                    sharedDto.Quantity);
            }
        }
    }
}
