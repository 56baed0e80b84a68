/*
 * Decides whether a panel goes into the cloud export. It must pass the BOM check across all
 * reportable control categories, then the optional model filter, and then a set of enclosure-type
 * exclusions.
 */
namespace Belridor.Gulliver.Quote.Common
{
    using DomainObjects;
    using DomainObjects.Reports;
    using InfoObjects.ModelInfo;
    using System.Linq;
    public class BelridorCloudEnclosureDataFilter : IBelridorCloudDataFilter<Enclosure>
    {
        /// <summary>
        /// When null, the support check is skipped and every model counts as supported.
        /// </summary>
        protected IModelFilter modelFilter;

        public bool IsIncluded(Enclosure enclosure)
        {
            var shouldInclude = false;
            var allReportableControlCategories = ReportControlCategoryTypeOptions.All;
            // Builds a fresh Dictionary from the category-to-family map on each call, in the form
            // IsEnclosureValidForBOM takes.
            var familyTypeInfoDictionary =
                BomControlCategoryFamilyTypesMapInfo.ControlCategoryToFamilyTypesMap.ToDictionary(x => x.Key, x => x.Value);

            if (ReportUtilities.IsEnclosureValidForBOM(enclosure, allReportableControlCategories, familyTypeInfoDictionary))
            {
                if (modelFilter == null || modelFilter.IsModelSupported(enclosure.ModelInfo, enclosure))
                {
                    // Even after the earlier checks pass, calculated ballast interfaces are
                    // excluded, as are enclosures of type NA, shade groups and
                    // FourChannelDaliOrDsi.
                    if (!enclosure.IsCalculatedBallastInterface
                        && enclosure.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.NA
                        && !enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsShadeGroup()
                        && enclosure.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.FourChannelDaliOrDsi)
                    {
                        shouldInclude = true;
                    }
                }
            }

            return shouldInclude;
        }
    }
}
