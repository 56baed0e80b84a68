/*
 * Checks that, with QuantumResi as the product, the Program task list offers weather programming
 * and the curated content library only while their feature flags are on, and that StandaloneQS is
 * not offered the library even with its flag on. It changes two process-wide settings, the product
 * type and the mock flag service, and restores them in finally. The "Cloud" collection keeps it
 * from running at the same time as the other tests that share those settings.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Programming;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// The Program tab's task list (ProgramActionSelectorViewModel starts from
/// TypeSafeEnum.GetValuesForCurrentProduct) offers weather programming and the curated content library on the flags
/// ProgrammingViewComposer registers their tabs on.
/// </summary>
[Collection("Cloud")]
public class ProgramTaskListTests
{
    [Fact]
    public void TheWeatherAndCuratedContentTasksAreOfferedOnTheFlagsTheirTabsAreRegisteredOn()
    {
        // Assumes the factory hands out the mock service here. Any other service makes the cast
        // throw.
        var flags = (MockFeatureFlagService)FeatureFlagServiceFactory.GetService();
        ProductType product = GulliverConfiguration.Instance.ProductType;
        GulliverConfiguration.Instance.SetProductType(ProductType.QuantumResi);
        try
        {
            // Both flags are set off first, so the result does not depend on what earlier tests
            // left.
            flags.SetFeatureFlagStatus(FeatureFlagType.EnableWeatherProgramming, false);
            flags.SetFeatureFlagStatus(FeatureFlagType.CuratedContentLibrary, false);
            IList<ProgramAction> offered = TypeSafeEnum.GetValuesForCurrentProduct<ProgramAction>();
            Assert.DoesNotContain(ProgramAction.ProgramWeather, offered);
            Assert.DoesNotContain(ProgramAction.CuratedContentLibrary, offered);

            flags.SetFeatureFlagStatus(FeatureFlagType.EnableWeatherProgramming, true);
            flags.SetFeatureFlagStatus(FeatureFlagType.CuratedContentLibrary, true);
            // Queried again because the list reflects the flags at the time of the call.
            offered = TypeSafeEnum.GetValuesForCurrentProduct<ProgramAction>();
            Assert.Contains(ProgramAction.ProgramWeather, offered);
            Assert.Contains(ProgramAction.CuratedContentLibrary, offered);

            // The curated content library also keeps its product list: StandaloneQS is not offered it.
            GulliverConfiguration.Instance.SetProductType(ProductType.StandaloneQS);
            // Both flags are still on here, so the library's absence comes from its product list.
            Assert.DoesNotContain(ProgramAction.CuratedContentLibrary, TypeSafeEnum.GetValuesForCurrentProduct<ProgramAction>());
        }
        finally
        {
            GulliverConfiguration.Instance.SetProductType(product);
            // Both flags are reset to off rather than to the values they held before the test.
            flags.SetFeatureFlagStatus(FeatureFlagType.EnableWeatherProgramming, false);
            flags.SetFeatureFlagStatus(FeatureFlagType.CuratedContentLibrary, false);
        }
    }
}
