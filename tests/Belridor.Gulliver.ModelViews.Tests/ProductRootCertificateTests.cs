/*
 * WithProduct saves the configuration's ProductType, sets the requested type, runs the assertions,
 * and restores the saved type in finally, even when an assertion throws. The first test reads the
 * root certificate subject names that LapConnectionHelper gives for three product types, plus the
 * develop name for one of them. The second test clears LegacyPanelInterfaceProvider's cached
 * static strategy before each product type, so each lookup chooses again. It clears the strategy
 * once more at the end, so later tests do not see one picked here.
 */
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews.Utilities;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    // The processor connection trusts the root certificates of the design-tool product in use
    // (RadioRA2 is "RadioRA3", QuantumResi "Homeworks", Quantum "Athena" in 029's labels).
    [Collection("Settings")]
    public class ProductRootCertificateTests : IClassFixture<ConfiguredFolder>
    {
        public ProductRootCertificateTests(ConfiguredFolder configured) { }

        static void WithProduct(ProductType productType, Action test)
        {
            var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
            ProductType before = configuration.ProductType;
            try
            {
                configuration.SetProductType(productType);
                test();
            }
            finally
            {
                configuration.SetProductType(before);
            }
        }

        [Fact]
        public void EachResidentialProductTrustsItsOwnRootCertificate()
        {
            WithProduct(ProductType.RadioRA2, () =>
            {
                // Assert.Single checks that there is exactly one name and returns it. Only the
                // subject prefix up to its first comma is checked.
                Assert.StartsWith("CN=radioRa3-products,", Assert.Single(LapConnectionHelper.RootCertificateNamesByProduct));
                Assert.StartsWith("CN=homeworksqs-products-dev,", LapConnectionHelper.RootCertificateNameForDevelop);
            });
            WithProduct(ProductType.QuantumResi, () =>
                Assert.StartsWith("CN=homeworksqs-products,", Assert.Single(LapConnectionHelper.RootCertificateNamesByProduct)));
            // StandaloneQS, like every product the switch does not name, gets the MyRoom and Athena subjects.
            WithProduct(ProductType.StandaloneQS, () =>
                Assert.Collection(LapConnectionHelper.RootCertificateNamesByProduct,
                    name => Assert.StartsWith("CN=myroom-products,", name),
                    name => Assert.StartsWith("CN=athena-products,", name)));
        }

        [Fact]
        public void QuantumResiAndQuantumGetTheirLegacyPanelStrategies()
        {
            // The strategy is chosen once, for the product in use when it is first asked for.
            var field = typeof(LegacyPanelInterfaceProvider).GetField("legacyPanelInterfaceStrategy",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!;
            try
            {
                // Because the strategy is cached, skipping this reset would make later product
                // types get whichever strategy the first lookup chose.
                field.SetValue(null, null);
                WithProduct(ProductType.QuantumResi, () => Assert.IsType<HWLegacyPanelInterfaceStrategy>(LegacyPanelInterfaceProvider.LegacyPanelInterfaceStrategy));
                field.SetValue(null, null);
                WithProduct(ProductType.Quantum, () => Assert.IsType<AthenaLegacyPanelInterfaceStrategy>(LegacyPanelInterfaceProvider.LegacyPanelInterfaceStrategy));
                field.SetValue(null, null);
                // For this product type the provider gives no strategy at all.
                WithProduct(ProductType.RadioRA2, () => Assert.Null(LegacyPanelInterfaceProvider.LegacyPanelInterfaceStrategy));
            }
            finally
            {
                field.SetValue(null, null);
            }
        }
    }
}
