using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The function flags the catalogue gives a template button group (036 reads a lights group as
/// ManualLightFunction) reach the area template's light and shade branches.
/// </summary>
public class AreaItemFunctionTypeTests
{
    [Fact]
    public void CatalogueFunctionFlagsReachTheAreaItemBranches()
    {
        Assert.Equal(AreaItemType.LightFunctions, AreaItemTypeHelperMethods.GetAreaItemTypeForManualControlFunctionType(
            AreaControlFunctionType.ManualLightFunction | AreaControlFunctionType.SecuredAccessKeyFunction));
        Assert.Equal(AreaItemType.ShadeFunctions,
            AreaItemTypeHelperMethods.GetAreaItemTypeForManualControlFunctionType(AreaControlFunctionType.ManualShadeFunction));
    }
}
