using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Values one file sets under a name of 036's or 007's enums and another file reads, now under the same
/// first-commit member.
/// </summary>
[Collection("Configured")]
public class TimeStandardEmergencyAndSensorTypeTests
{
    private static RentableSpaceProgrammingCriteria CriteriaStartingAt(int startTime, int offset)
    {
        var criteria = (RentableSpaceProgrammingCriteria)RuntimeHelpers.GetUninitializedObject(typeof(RentableSpaceProgrammingCriteria));
        typeof(RentableSpaceProgrammingCriteria).GetField("timeOfDayStartTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!
            .SetValue(criteria, (int?)startTime);
        typeof(RentableSpaceProgrammingCriteria).GetField("timeOfDayStartOffset", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!
            .SetValue(criteria, (int?)offset);
        return criteria;
    }

    /// <summary>
    /// A criteria's own time standard (clock time or sun event) decides where the list puts the next criteria: a clock
    /// time steps an hour on, a sun event keeps its event and moves its offset.
    /// </summary>
    [Fact]
    public void NextCriteriaFollowsTheStandardThePreviousCriteriaGives()
    {
        RentableSpaceProgrammingCriteria clockTime = CriteriaStartingAt(480, 15);
        Assert.Equal(TimeStandard.FixedTime, clockTime.GetTimeStandard());
        Assert.Equal(540, RentableSpaceProgrammingCriteriaList.GetNextStartTimeOfDay(clockTime));
        Assert.Equal(0, RentableSpaceProgrammingCriteriaList.GetNextStartTimeOffset(clockTime));

        RentableSpaceProgrammingCriteria sunrise = CriteriaStartingAt(2000, -60);
        Assert.Equal(TimeStandard.Astronomic, sunrise.GetTimeStandard());
        Assert.Equal(2000, RentableSpaceProgrammingCriteriaList.GetNextStartTimeOfDay(sunrise));
        Assert.Equal(0, RentableSpaceProgrammingCriteriaList.GetNextStartTimeOffset(sunrise));
    }

    /// <summary>
    /// A time clock event at a clock time reports the FixedTime its model view's AM/PM branch and the event-time
    /// converter test; sunrise and sunset report Astronomic.
    /// </summary>
    [Fact]
    public void TimeClockEventReportsTheStandardItsReadersTest()
    {
        var timeClockEvent = (TimeClockEvent)RuntimeHelpers.GetUninitializedObject(typeof(TimeClockEvent));
        var timeOfDay = typeof(TimeClockEvent).GetField("timeOfDay", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!;
        timeOfDay.SetValue(timeClockEvent, 570u);
        Assert.Equal(TimeStandard.FixedTime, timeClockEvent.TimeClockEventType);
        timeOfDay.SetValue(timeClockEvent, 2001u);
        Assert.Equal(TimeStandard.Astronomic, timeClockEvent.TimeClockEventType);
    }

    /// <summary>
    /// The modes the zone-type change and the emergency-controller assignment set (Emergency, and the catalogue's
    /// NormalEmergency) count as emergency where the loads are read; Normal does not.
    /// </summary>
    [Fact]
    public void EmergencyModesTheSettersGiveAreReadAsEmergency()
    {
        Assert.True(EmergencyModeType.Emergency.IsEmergencyModeType());
        Assert.True(EmergencyModeType.NormalEmergency.IsEmergencyModeType());
        Assert.False(EmergencyModeType.Normal.IsEmergencyModeType());
    }

    /// <summary>
    /// The catalogue's infrared and wireless temperature sensors get their connection types; a type the switch does
    /// not list is refused.
    /// </summary>
    [Fact]
    public void CatalogueSensorTypesReachTheirConnectionType()
    {
        Assert.Equal(ObjectType.Connection, Sensor.GetSensorConnectionObjectType(SensorTypes.Infrared));
        Assert.Equal(ObjectType.WirelessTemperatureSensorConnection, Sensor.GetSensorConnectionObjectType(SensorTypes.RFTemperature));
        Assert.Equal(ObjectType.SensorSensorConnection, Sensor.GetSensorConnectionObjectType(SensorTypes.Occupancy));
        Assert.ThrowsAny<Exception>(() => Sensor.GetSensorConnectionObjectType(SensorTypes.Pico));
    }
}
