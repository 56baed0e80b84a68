using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DataProviderObjects.Tests;

/// <summary>
/// A provider reads the cache and the loader under its SourceDomainObjectType, so it serves its records only
/// under the type the objects its record casts to are created with (the domain classes themselves need WPF here).
/// </summary>
public class ProviderSourceTypeTests
{
    private static ObjectType SourceType<TProvider>() where TProvider : DataProviderBase =>
        ((TProvider)RuntimeHelpers.GetUninitializedObject(typeof(TProvider))).SourceDomainObjectType;

    [Fact]
    public void ProvidersReadTheTypeTheirDomainObjectsCarry()
    {
        Assert.Equal(ObjectType.ConditionalState, SourceType<ConditionalStatesDataProvider>());
        Assert.Equal(ObjectType.CyanMagentaYellowKeyColorTableRow, SourceType<ColorTableRowDataProvider>());
        Assert.Equal(ObjectType.TouchscreenButtonUserInterface, SourceType<ButtonTouchScreenUserInterfaceDataProvider>());
        Assert.Equal(ObjectType.NaturalLightOptimizer, SourceType<NloWeatherManagerDataProvider>());
        Assert.Equal(ObjectType.VenetianBlindSwitchLegController, SourceType<VenetianSwitchLegControllerDataProvider>());
        Assert.Equal(ObjectType.Domain, SourceType<DomainDataProvider>());
        Assert.Equal(ObjectType.Domain, SourceType<DaliEmergencyTestInfoDataProvider>());
    }
}
