using Belridor.Gulliver.Infrastructure.Configuration;
using Xunit;

namespace Belridor.Gulliver.BLEActivation.Tests
{
    // The activation file names the project's product by the text 029's labels pin on each design-tool
    // product ("Athena" is Quantum, "RadioRA3" is RadioRA2, HWQS is QuantumResi).
    [Collection("Configured")]
    public class ActivationFileProductTests
    {
        [Fact]
        public void EachDesignToolProductIsNamedInTheActivationFileByItsOwnProjectText()
        {
            var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
            bool before = configuration.IsMyRoomProject;
            try
            {
                configuration.IsMyRoomProject = false;
                Assert.Equal("Belridor Athena Project", BLEAPGeneratorHelper.GetLeapProductTypeString(ProductType.Quantum));
                Assert.Equal("Belridor RadioRA 3 Project", BLEAPGeneratorHelper.GetLeapProductTypeString(ProductType.RadioRA2));
                Assert.Equal("Belridor HWQS Project", BLEAPGeneratorHelper.GetLeapProductTypeString(ProductType.QuantumResi));
                Assert.Equal("Belridor myRoom Project", BLEAPGeneratorHelper.GetLeapProductTypeString(ProductType.MyRoom));
                Assert.Equal(string.Empty, BLEAPGeneratorHelper.GetLeapProductTypeString(ProductType.StandaloneQS));

                // A HomeWorks QS project held as a myRoom project is named as one.
                configuration.IsMyRoomProject = true;
                Assert.Equal("Belridor myRoom Project", BLEAPGeneratorHelper.GetLeapProductTypeString(ProductType.QuantumResi));
            }
            finally
            {
                configuration.IsMyRoomProject = before;
            }
        }
    }
}
