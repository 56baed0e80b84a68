/*
 * Packaging kinds numbered by declaration order from NoPackage = 0, giving PackageNotRequired 1,
 * PackageRequired 2 and IsPackage 3.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum PackagingRequirementType
    {
        NoPackage=0,
        PackageNotRequired,
        PackageRequired,
        
        // Special type
        // Used when Model is not package, but has sourced packages
        // To identify the model a package-model.
        IsPackage,
        // members named by 007, written here; numbers not in the first commit
        QuantumProcessorsOnly = 4,
        WearablesOnly = 5,
        PackagedOnly = 6,
        // members named by 027, written here; numbers not in the first commit
        IsGroupedWithEnclosure = 7,
        IsGroupedWithComponent = 8
    }
}
