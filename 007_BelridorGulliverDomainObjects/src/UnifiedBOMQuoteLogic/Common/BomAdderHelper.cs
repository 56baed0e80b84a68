/*
 * Adds one shared DTO to a report item group as a report item of type All, reusing the DTO's
 * model, color, category and quantity data.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common
{
    /// <summary>
    /// Provides helper methods for Add BOM
    /// </summary>
    public static class BomAdderHelper
    {
        /// <summary>
        /// Both constants are cast to I18NStringKey and passed as the total and total-cost string
        /// keys for every item this helper adds.
        /// </summary>
        public const int NullTotalStringID = 12214;
        public const int NullTotalCostStringID = 1317;

        public static void AddItemDto(ProjectReportItemGroup projectReportItemGroup, SharedDto sharedDto, string description)
        {
            projectReportItemGroup.AddReportItem(ReportItemType.All, sharedDto.ModelNumber, description,
                sharedDto.ModelInfo,
                sharedDto.ColorInfo, (I18NStringKey)NullTotalStringID, (I18NStringKey)NullTotalCostStringID,
                sharedDto.Category, sharedDto.Quantity);
        }

    }
}
