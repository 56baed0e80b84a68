/*
 * Groups ordered models into sales packages for quotes. AddToPackageCalculator records qualifying
 * models as counts per model-and-color pair. GetPackages matches those counts against the
 * catalog's package definitions and returns package entries plus the leftover standalone models.
 * Matching runs on a copy, so repeated GetPackages calls give the same answer until ClearAll or
 * further additions. The shared AddToDictionary and RemoveFromDictionary helpers keep every count
 * at one or more, because RemoveFromDictionary drops a key instead of storing zero.
 */
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Calculators;

public class PackageCalculator : IPackageCalculator
{
    #region Fields
    /// <summary>
    /// Count of each recorded model-and-color pair; a key exists only while its count is at least
    /// one.
    /// </summary>
    private Dictionary<ModelColorPair, uint> modelInfos = new();
    #endregion

    public PackageCalculator()
    {
    }

    #region Methods
    /// <summary>
    /// Method to add the Model to the PackageCalculator
    /// </summary>
    /// <param name="modelInfo">Model ModelInfo</param>
    /// <param name="color">Color ColorInfo</param>
    private void AddModelColor(ModelInfo modelInfo, ColorInfo color)
    {
        AddToDictionary(modelInfos, new ModelColorPair(modelInfo, color));
    }

    /// <summary>
    /// Clear all models/packages
    /// </summary>
    public void ClearAll()
    {
        modelInfos = [];
    }

    /// <summary>
    /// Get the packages
    /// </summary>
    /// <returns>Packages and remaining standalone models with their quantities.</returns>
    public Dictionary<ModelColorPair, uint> GetPackages()
    {
        var packageResult = new Dictionary<ModelColorPair, uint>();
        // Packages are formed from this copy so that consuming members leaves the recorded order
        // untouched for later calls.
        var operatingModelInfos = new Dictionary<ModelColorPair, uint>(modelInfos);

        // Process complete packages first, then process padding
        foreach (var allowPadding in new[] { false, true })
        {
            // The exact pass runs over every package before padding is allowed. Example: a package
            // of 2×A and 1×B, with B paddable by 1, and an order of A=5, B=1. The exact pass forms
            // one package and leaves A=3 with B gone. The padding pass forms a second package
            // because 0+1 ≥ 1 and 3 ≥ 2, which leaves A=1. That unit is then returned as a
            // standalone model.
            ProcessPackages(operatingModelInfos, packageResult, allowPadding);
        }

        // Add remaining standalone models
        AddStandaloneModelsToResult(operatingModelInfos, packageResult);
        return packageResult;
    }

    private static void ProcessPackages(
        Dictionary<ModelColorPair, uint> operatingModelInfos,
        Dictionary<ModelColorPair, uint> packageResult,
        bool allowPadding)
    {
        // When nothing is left, no package is formed, even if padding could cover every member.
        if (operatingModelInfos.Count == 0)
        {
            return;
        }
        foreach (var package in ProductInfo.Instance.AvailablePackages)
        {
            // The same package is taken repeatedly while its members suffice, before the next one
            // in catalog order is tried, so earlier packages get first claim on models they share
            // with later ones.
            while (CanAddPackage(operatingModelInfos, package, allowPadding))
            {
                // Add the package to results
                AddToDictionary(packageResult, new ModelColorPair(package, null));

                // Remove package members from operating dictionary
                foreach (var packageMember in package.PackageInfo.PackageMembersList)
                {
                    for (int i = 0; i < packageMember.Quantity; i++)
                    {
                        // Removing a member that is absent does nothing, so units supplied by
                        // padding count toward the package without being taken from anywhere.
                        RemoveFromDictionary(operatingModelInfos, packageMember.ModelColorPair);
                    }
                }
            }
        }
    }

    private static bool CanAddPackage(
        Dictionary<ModelColorPair, uint> operatingModelInfos,
        ModelInfo packageModelInfo,
        bool allowPadding)
    {
        foreach (var packageMemberModel in packageModelInfo.PackageInfo.PackageMembersList)
        {
            // A member with no entry reads as quantity zero.
            operatingModelInfos.TryGetValue(packageMemberModel.ModelColorPair, out var currentQuantity);
            if (!allowPadding && currentQuantity < packageMemberModel.Quantity)
            {
                return false;   // Not enough quantity for complete package
            }
            // With padding, up to PaddableQuantity units of this member may be missing.
            if (allowPadding && (currentQuantity + packageMemberModel.PaddableQuantity) < packageMemberModel.Quantity)
            {
                return false;   // Not enough quantity within padding rule
            }
        }
        return true;
    }

    private static void AddStandaloneModelsToResult(Dictionary<ModelColorPair, uint> operatingModelInfos, Dictionary<ModelColorPair, uint> packageResult)
    {
        if (operatingModelInfos.Count == 0)
        {
            return;
        }
        // The keys are copied to a list because the loop removes entries from the dictionary it
        // walks.
        foreach (var modelColorPair in operatingModelInfos.Keys.ToList())
        {
            // Add the model-color pair to the result dictionary
            while (operatingModelInfos.ContainsKey(modelColorPair) && operatingModelInfos[modelColorPair] > 0)
            {
                // Moving one unit at a time transfers the whole remaining count, and the source
                // entry disappears when it reaches zero.
                AddToDictionary(packageResult, modelColorPair);
                RemoveFromDictionary(operatingModelInfos, modelColorPair);
            }
        }
    }

    /// <summary>
    /// Processors-only and wearables-only models are recorded for matching and give true. A model
    /// whose enclosure type can go into a select package is not recorded. It gives true only when
    /// the product supports these licenses and a package type is selected. A null model and all
    /// other models give false.
    /// </summary>
    public bool AddToPackageCalculator(ModelInfo modelInfo, ColorInfo colorInfo, RentaTiawareLicenseType selectedPackageType = RentaTiawareLicenseType.None)
    {
        bool processOrder = false;
        if (modelInfo != null)
        {
            if (modelInfo.PackagingRequirementType == PackagingRequirementType.QuantumProcessorsOnly ||
                modelInfo.PackagingRequirementType == PackagingRequirementType.WearablesOnly)
            {
                AddModelColor(modelInfo, colorInfo);
                processOrder = true;
            }
            else if (modelInfo.EnclosureInfo != null && modelInfo.EnclosureInfo.EnclosureType.CanBeIncludedInQuantumSelectPackage())
            {
                // Checks the licenses relates to QuantumCore list of processor to be considered in package.
                processOrder = IsProcessorIncludedInPackage(selectedPackageType);
            }
        }
        return processOrder;
    }

    private static void AddToDictionary(Dictionary<ModelColorPair, uint> modelInfoDictionary, ModelColorPair modelInfoColorPair)
    {
        modelInfoDictionary.TryGetValue(modelInfoColorPair, out uint quantity);
        // A pair not yet present starts at 1.
        modelInfoDictionary[modelInfoColorPair] = quantity + 1;
    }

    private static void RemoveFromDictionary(Dictionary<ModelColorPair, uint> modelInfoDictionary, ModelColorPair modelInfoColorPair)
    {
        if (modelInfoDictionary.TryGetValue(modelInfoColorPair, out uint quantity))
        {
            quantity--;
            if (quantity > 0)
            {
                modelInfoDictionary[modelInfoColorPair] = quantity;
            }
            else
            {
                modelInfoDictionary.Remove(modelInfoColorPair);
            }
        }
    }

    private static bool IsProcessorIncludedInPackage(RentaTiawareLicenseType selectedPackageType)
    {
        // Any selected type other than the enum's default value counts as chosen.
        return Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.SupportQuantumLicensesAndSoftwares() && selectedPackageType != default;
    }
    #endregion
}
