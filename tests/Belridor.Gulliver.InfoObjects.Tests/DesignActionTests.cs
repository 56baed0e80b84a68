using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// The Design tab's actions for the product in use. RadioRA2 (the RadioRA3 product) gets the list that holds
/// DefineLights, the key of its loads tab; StandaloneQS gets the list with DefineAreaScenes, whose tabs its composer alone
/// registers; QuantumResi, the one design-tool product without area functions (029's IsAreaFunctionsSupported), gets the list
/// without them; Quantum and MyRoom the lists with them.
/// </summary>
[Collection("Configured")]
public class DesignActionTests
{
    [Fact]
    public void EachProductGetsItsDesignActionsInItsOrder()
    {
        CommandTableTests.InEdition(ProductType.RadioRA2, () =>
        {
            Assert.Equal([DesignAction.DefineControls, DesignAction.DefineLights, DesignAction.DefineShades, DesignAction.DefineEquipment],
                DesignAction.ValuesForCurrentProduct());
            Assert.Null(DesignAction.FromCode(9));
        });
        CommandTableTests.InEdition(ProductType.StandaloneQS, () =>
        {
            Assert.Equal([DesignAction.DefineLoads, DesignAction.DefineShades, DesignAction.DefineControls, DesignAction.DefineEquipment,
                    DesignAction.DefineLinkAssignment, DesignAction.DefineLineItems, DesignAction.DefineAreaFunctions, DesignAction.DefineAreaScenes],
                DesignAction.ValuesForCurrentProduct());
            Assert.Same(DesignAction.DefineAreaScenes, DesignAction.FromCode(9));
        });
        CommandTableTests.InEdition(ProductType.QuantumResi, () =>
            Assert.Equal([DesignAction.DefineControls, DesignAction.DefineLoads, DesignAction.DefineShades, DesignAction.DefineEquipment,
                    DesignAction.DefineLinkAssignment, DesignAction.DefineLineItems],
                DesignAction.ValuesForCurrentProduct()));
        CommandTableTests.InEdition(ProductType.Quantum, () =>
            Assert.Equal([DesignAction.DefineLoads, DesignAction.DefineShades, DesignAction.DefineControls, DesignAction.DefineEquipment,
                    DesignAction.DefineLinkAssignment, DesignAction.DefineLineItems, DesignAction.DefineAreaFunctions],
                DesignAction.ValuesForCurrentProduct()));
    }
}
