/*
 * Checks, product edition by edition, the branches that depend on the product in use: which
 * database version an Athena migration needs, and which keypad preference groups are offered. Each
 * assertion runs inside DefaultValuesTests.InEdition with the product it names. The class is in
 * the "Configured" xUnit collection, so these runs never overlap other tests in that collection
 * that read the same configuration.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>The domain objects' own tests of the product in use take their branch for the design-tool product 029's labels pin.</summary>
[Collection("Configured")]
public class DesignToolProductBranchTests
{
    /// <summary>
    /// Assert.Same compares references, so QuantumResi and StandaloneQS must return the very static
    /// version objects, not equal copies.
    /// </summary>
    [Fact]
    public void AthenaMigrationMinimumIsTheOneOfEachDesignToolProduct()
    {
        // The HWQS minimum for QuantumResi ("Homeworks"), the stand-alone one for StandaloneQS, none for RadioRA2.
        DefaultValuesTests.InEdition(ProductType.QuantumResi, () =>
            Assert.Same(ProjectTypeConversionManager.AthenaDatabaseMinimumVersionForHWQS, ProjectTypeConversionManager.DatabaseMinimumVersionForAthenaMigration));
        DefaultValuesTests.InEdition(ProductType.StandaloneQS, () =>
            Assert.Same(ProjectTypeConversionManager.AthenaDatabaseMinimumVersionForStandalone, ProjectTypeConversionManager.DatabaseMinimumVersionForAthenaMigration));
        // Quantum is checked by its release version, 15, alone, and RadioRA2 must have no minimum
        // at all.
        DefaultValuesTests.InEdition(ProductType.Quantum, () =>
            Assert.Equal(15, ProjectTypeConversionManager.DatabaseMinimumVersionForAthenaMigration.ReleaseVersion));
        DefaultValuesTests.InEdition(ProductType.RadioRA2, () => Assert.Null(ProjectTypeConversionManager.DatabaseMinimumVersionForAthenaMigration));
    }

    [Fact]
    public void KeypadPreferencesAreOfferedToQuantumResiAndNotToQuantum()
    {
        DefaultValuesTests.InEdition(ProductType.QuantumResi, () => Assert.True(PreferenceEnumerations.PreferenceGroupType.Keypads.IsValidForCurrentProduct));
        // StandaloneQS is offered the Palladiom keypad group in place of the general keypad group.
        DefaultValuesTests.InEdition(ProductType.StandaloneQS, () =>
        {
            Assert.True(PreferenceEnumerations.PreferenceGroupType.PalladiomKeypads.IsValidForCurrentProduct);
            Assert.False(PreferenceEnumerations.PreferenceGroupType.Keypads.IsValidForCurrentProduct);
        });
        DefaultValuesTests.InEdition(ProductType.Quantum, () => Assert.False(PreferenceEnumerations.PreferenceGroupType.Keypads.IsValidForCurrentProduct));
    }
}
