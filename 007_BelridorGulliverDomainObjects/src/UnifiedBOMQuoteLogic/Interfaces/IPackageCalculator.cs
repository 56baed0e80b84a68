/*
 * Counts packages per model-and-color pair: AddToPackageCalculator feeds entries, GetPackages
 * reads the counts and ClearAll empties them.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces
{
    /// <summary>
    /// Package Calculator
    /// </summary>
    public interface IPackageCalculator
    {
        /// <summary>
        /// Resets all counts to default state with no package entries.
        /// </summary>
        void ClearAll();

        /// <summary>
        /// Returns collection of package counts keyed with package and finish names
        /// </summary>
        /// <returns></returns>
        System.Collections.Generic.Dictionary<ModelColorPair, uint> GetPackages();

        /// <summary>
        /// Returns a bool outcome; when the license type is omitted,
        /// default(RentaTiawareLicenseType) is passed.
        /// </summary>
        bool AddToPackageCalculator(ModelInfo modelInfo, ColorInfo colorInfo, RentaTiawareLicenseType selectedPackageType = default(RentaTiawareLicenseType));
    }
}
