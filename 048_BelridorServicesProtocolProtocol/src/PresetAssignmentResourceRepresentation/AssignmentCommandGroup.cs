/*
 * Groups of preset assignment commands, one for each kind of target, such as dimmed levels,
 * scenes, shades, locks, HVAC data or variables.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation
{
    public enum AssignmentCommandGroup
    {
        Unknown = 0,
        DimmedLevel = 1,
        SwitchedLevel = 2,
        AreaScene = 3,
        QedGroup = 4,
        MotorLimit = 5,
        FanSpeed = 6,
        ContactClosureMaintainedLevel = 7,
        ContactClosurePulsedLevel = 8,
        WallState = 9,
        TimeClockState = 10,
        ShadeGroupPreset = 11,
        QSShadeLevel = 12,
		/// <summary>
		/// Values 13 and 18 have no member, so Enum.IsDefined returns false for them and a loop
		/// over 0–38 meets unnamed values; iterate with Enum.GetValues instead.
		/// </summary>
		OccupancyState = 14,//preset assignment new structure
		HyperionState = 15,//preset assignment new structure
		AutomaticSequence = 16,//preset assignment new structure
		ManualSequence = 17,//preset assignment new structure
		QSGrafikEyeLockState = 19,//preset assignment new structure
		KeyPadLockState = 20,//preset assignment new structure
		QSIOLockState = 21,//preset assignment new structure
		DaylightingTSP = 22,//preset assignment new structure
        OccupiedLevel = 23,
        UnoccupiedLevel = 24,
        TimeClockMode = 25,//preset assignment new structure
        HyperionMode = 26,//preset assignment new structure
        /// <summary>
        /// These numbers do not match those of similarly named members in other enums: HyperionMode
        /// is 26 here, 30 in ParameterType and 38 as SetHyperionMode in AssignmentCommandType, so
        /// never cast one of these enums to another.
        /// </summary>
        Variable = 27,//preset assignment variables
        DaliEmergencyTestGroup = 28,
        DMX3ChannelLighting = 29,
        DMX1ChannelIntegration = 30,
        HVACData = 31,
        FanExhaust = 32,
        VenetianBlind = 33,
        GreenTrimGroup=34,
        VenetianShadeGroupPreset=35,
        ControlThirdParty=36,
        AreaLockState=37,
        ReceptacleSwitch = 38,
    }
}
