using System.Collections.Generic;
using System.Reflection;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The LED classic options 036 reports (each dimension's type, the default fixture's keys) reach the
/// calculator's column map and colour pair, and a ring level that matches no Darter preset is the custom level
/// 036 gives any custom number.
/// </summary>
public class LedClassicOptionAndRingLevelTests
{
    [Fact]
    public void DimensionTypesAndRingLevelsReachTheirReaders()
    {
        var calculator = typeof(LedClassicFixtureCalculator);
        var columns = (Dictionary<LedClassicFixtureDimensionType, string>)calculator
            .GetProperty("FixtureDimensionToColumnNameMap", BindingFlags.NonPublic | BindingFlags.Instance)!
            .GetValue(LedClassicFixtureCalculator.Instance)!;
        Assert.Equal("SUSPENSIONID", columns[LedClassicFixtureSuspensions.CableTweleveInchCeiling.GetDimensionType()]);
        Assert.Equal("LAMPTYPESID", columns[LedClassicFixtureLampTypes.FFSixteenSeventyTS.GetDimensionType()]);

        var colours = (FixtureColorCombination)calculator.GetMethod("GetColorCombination", BindingFlags.NonPublic | BindingFlags.Static)!
            .Invoke(null, new object[] { LedClassicFixtureConstants.Default120LedClassicFixture })!;
        Assert.Equal(LedClassicFixtureChassisFinish.GlossTitanium.ID, colours.ChassisFinishId);

        Assert.Equal(IntensityHelperMethods.GetIntensityEnum(33, AssignmentCommandType.SetStatusIntensity, ControlType.Ring),
            DomainUtilityFunctions.GetRingActiveIntensityLevel(33, 7));
    }
}
