using System.Reflection;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A drapery leg's fullness goes to shade validation as its multiplier, the fuller the larger.
/// </summary>
public class DraperyShadeValidationTests
{
    private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void Drapery_validation_sends_low_fullness_as_the_smallest_multiplier()
    {
        // GetShadeValidationInput adds this code under "Fullness"; the leg's draw side needs its fixtures from the database.
        MethodInfo getFullnessValue = typeof(DraperyShadeValidationInputProvider).GetMethod("GetFullnessValue", Instance)!;
        var provider = new DraperyShadeValidationInputProvider();

        Assert.Equal(["2X", "25X", "3X"], new[] { ShadeFullness.Low, ShadeFullness.Medium, ShadeFullness.High }
            .Select(fullness => (string)getFullnessValue.Invoke(provider, [fullness])!));
    }
}
