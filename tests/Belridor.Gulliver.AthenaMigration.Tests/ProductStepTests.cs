using System;
using System.Collections.Generic;
using System.Threading;
using Belridor.Gulliver.Infrastructure.Configuration;
using Xunit;

namespace Belridor.Gulliver.AthenaMigration.Tests
{
    // The migration's first step switches the program to the product 029 labels "Athena", Quantum.
    [Collection("Configured")]
    public class ProductStepTests
    {
        [Fact]
        public void ProductStepSwitchesTheProgramToQuantumBeforeItReadsTheProject()
        {
            var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
            ProductType before = configuration.ProductType;
            try
            {
                configuration.SetProductType(ProductType.QuantumResi);
                List<Exception> errors = [];
                new ProductTypeMigrationStep().Execute(new MigrationStepParameter(null, null), errors.Add, _ => { }, CancellationToken.None);

                Assert.Equal(ProductType.Quantum, configuration.ProductType);
                Assert.Equal(GulliverApplicationId.MergedQuantum, configuration.CurrentApplicationId);
                // No project to migrate: the failure goes to the handler once the product is set.
                Assert.IsType<NullReferenceException>(Assert.Single(errors));
            }
            finally
            {
                configuration.SetProductType(before);
            }
        }
    }
}
