/*
 * Holds the report options shared across BOM processing: which control categories are included,
 * the legacy-device and grouping choices, and the added package type.
 */
namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common
{
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System.Collections.Generic;

    /// <summary>
    /// Class to handle all the dependencies and options for the bom processing.
    /// </summary>
    public class ProcessingContext
    {
        public Dictionary<ReportControlCategoryTypeOptions, List<FamilyType>>? ControlCategoryToFamilyType { get; set; }
        public ReportControlCategoryTypeOptions SelectedReportControlCategoryTypeOption { get; set; }
        public bool DisplayHWILegacyDevices { get; set; }
        public ReportGroupBy ReportGroupByOption { get; set; }
        /// <summary>
        /// A null map means no category filter, so every category counts as included; otherwise
        /// only categories present as keys count, e.g. a map with a single key includes only that
        /// category.
        /// </summary>
        public bool IsCategoryIncluded(ReportControlCategoryTypeOptions category) => ControlCategoryToFamilyType?.ContainsKey(category) ?? true;
        public RentaTiawareLicenseType? AddedQuantumSelectPackageType { get; set; } = RentaTiawareLicenseType.None;
    }
}
