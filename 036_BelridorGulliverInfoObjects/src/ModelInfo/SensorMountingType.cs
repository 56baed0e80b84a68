/*
 * Sensor mounting positions, each tagged with a display-text identifier; values run without gaps
 * from None at 0 to NotApplicable at 14.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum SensorMountingType
{
    [I18NInformation(192)] None = 0,
    [I18NInformation(12285)] Ceiling = 1,
    [I18NInformation(12286)] Wall = 2,
    [I18NInformation(21075)] Corner = 3,
    [I18NInformation(14533)] Hallway = 4,
    [I18NInformation(22805)] Mullion = 5,
    [I18NInformation(23274)] HighBaySurface = 6,
    [I18NInformation(23275)] HighBayEnd = 7,
    [I18NInformation(12284)] WallBoxSensor = 8,
    /// <summary>
    /// Unlike every other value here, this member has no I18NInformation attribute, so it has no
    /// display-text identifier.
    /// </summary>
    myRoomDoorSensor = 9,

    [I18NInformation(2291)] Low = 10,

    [I18NInformation(2292)] Medium = 11,

    [I18NInformation(2293)] High = 12,

    [I18NInformation(35591)] LowBaySurface = 13,

    [I18NInformation(25208)] NotApplicable = 14,

    // The members that the catalogue (036) names.
    myRoomDualRelayRetrofit = 15,
    myRoomPlusRetrofit = 16,
    myRoomSmartRetrofit = 17,
    myRoomStandardRetrofit = 18,
    // members named by 007, written here; numbers not in the first commit
    DoorSensor = 19,
    BelowFixtureController = 20,
    SENSOR_MOUNTING_TYPE_D1ESN_INTEGRATED_MODULE = 21,
    MyRoomDoor = 22,
    // named by 033, written here; numbers not in the first commit
    INVALID = 23,
    // named by 018, written here; numbers not in the first commit
    CeilingAnchorRail = 24,
    CeilingMounted = 25,
    ClipOnDoor = 26,
    CorridorSensor = 27,
    MotionCorridorSensor = 28,
    Surface = 29,
    SurfaceH = 30,
    SurfaceV = 31,
    Unusual = 32,
    WallH = 33,
    WallMounted = 34,
    WallV = 35,
    // members named by 047, written here; numbers not in the first commit
    CeilingLongRangeWallShortRange = 36,
    CeilingLongRangeWindowAndWallShortRange = 37,
    DualTechnology = 38,
    Generic = 39,
    HighBay = 40,
    LowBay = 41,
    Pendant = 42,
    PendantMountLowBay = 43,
    Recess = 44,
    Track = 45
}
