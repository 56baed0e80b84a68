using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>007's properties, run through SetPropertyInternal as a property set reaches it.</summary>
[Collection("Configured")]
public class PowerOnStateChangeTests
{
    [Fact]
    public void APowerOnStateChangeBetweenTwoStatesWithoutAFixedLevelTakesTheNewState()
    {
        var emitterProperties = (DeviceEmitterProperties)Activator.CreateInstance(typeof(DeviceEmitterProperties), nonPublic: true)!;
        // As while a project loads: no transfer flag is raised, so no project database is reached.
        emitterProperties.SuppressEvent = true;

        emitterProperties.SetPropertyInternal(nameof(DeviceEmitterProperties.PowerOnStateType), PowerOnStateLevel.FixtureDefault);

        Assert.Equal(PowerOnStateLevel.FixtureDefault, emitterProperties.PowerOnStateType);
        Assert.Null(emitterProperties.PowerOnLevel);
        Assert.True(emitterProperties.IsDirty);
    }

    [Fact]
    public void ATimeClocksNewDefaultInitialStateIsMarkedForSaving()
    {
        var timeClock = (TimeClock)Activator.CreateInstance(typeof(TimeClock), nonPublic: true)!;
        timeClock.SuppressEvent = true;
        // As after a load: the clock starts clean.
        timeClock.MarkOld();

        timeClock.SetPropertyInternal(nameof(TimeClock.DefaultInitialState), TimeclockEnableStateEnum.Disabled);

        Assert.Equal(TimeclockEnableStateEnum.Disabled, timeClock.DefaultInitialState);
        Assert.True(timeClock.IsDirty);
    }
}
