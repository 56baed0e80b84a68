/*
 * Lists the commands and queries that can target buttons, zones, shades, areas, time clocks, HVAC,
 * monitoring, location, LEDs and sensor data, most with an I18NInformation id. Every member has an
 * explicit hex code rather than a positional value, so declaration order carries no meaning.
 * Members are grouped by subject even where their codes lie far apart.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// Codes run from 0x00 to 0x5A with gaps at 0x0C, 0x0D, 0x14, 0x25 to 0x27, 0x29, 0x2B, 0x2C,
    /// 0x33 and 0x38 to 0x3B. A new member needs a code that is not already taken, because C#
    /// accepts duplicate enum values silently and the two names then compare equal.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// ButtonPress is 0x00, so default(ActionType) is ButtonPress, not Unknown (0x5A), and an
        /// unset field reads as a button press.
        /// </summary>
        [I18NInformation(17504)]
        ButtonPress = 0x00,
        [I18NInformation(17505)]
        ButtonRelease = 0x01,
        [I18NInformation(17506)]
        ButtonHold = 0x02,
        [I18NInformation(17507)]
        ButtonDoubleTap = 0x03,
        [I18NInformation(17508)]
        ButtonSetQSGScene = 0x04,
        [I18NInformation(17509)]
        ButtonGetLEDState = 0x05,
        [I18NInformation(17510)]
        ZoneSetLevel = 0x06,
        [I18NInformation(17511)]
        ZoneRaiseLevel = 0x07,
        [I18NInformation(17512)]
        ZoneLowerLevel = 0x08,
        [I18NInformation(17513)]
        ZoneStopRaisingLoweringLevel = 0x09,
        [I18NInformation(17514)]
        ZonePulse = 0x0A,
        [I18NInformation(33553)]
        ZoneGetLevel = 0x0B,
        /// <summary>
        /// The jog codes 0x34 to 0x37 and the shade codes 0x42 to 0x45 are declared next to the low
        /// zone and shade codes. Enum.GetValues returns members ordered by value, so a list built
        /// from it places them further down.
        /// </summary>
        [I18NInformation(21116)]
        ZoneJogRaise = 0x34,
        [I18NInformation(21117)]
        ZoneJogLower = 0x35,
        [I18NInformation(21118)]
        ZoneJogToLatchRaise = 0x36,
        [I18NInformation(21119)]
        ZoneJogToLatchLower = 0x37,
        
        [I18NInformation(16293)]
        ShadeZoneSendToLiftRaise = 0x42,
        [I18NInformation(16292)]
        ShadeZoneSendToTiltRaise = 0x43,
        [I18NInformation(16295)]
        ShadeZoneSendToLiftLower = 0x44,
        [I18NInformation(16294)]
        ShadeZoneSendToTiltLower = 0x45,
        [I18NInformation(17518)]
        ShadeZoneGetCurrentLevel = 0x0E,
        [I18NInformation(17519)]
        ShadeZoneGetCurrentPreset = 0x0F,
        [I18NInformation(17520)]
        TimeClockSetMode = 0x10,
        [I18NInformation(17521)]
        TimeClockExecuteEvent = 0x11,
        [I18NInformation(17522)]
        HVACSetTemperatureForNonBelridorDevice = 0x12,
        [I18NInformation(17523)]
        HVACSetHeatAndCoolSetPoint = 0x13,
        [I18NInformation(17525)]
        HVACSetOperatingMode = 0x15,
        [I18NInformation(17526)]
        HVACSetFanMode = 0x16,
        [I18NInformation(17527)]
        HVACSetEcoMode = 0x17,
        [I18NInformation(17528)]
        HVACSetScheduleOverride = 0x18,
        /// <summary>
        /// The Celsius set-point command 0x41 is declared among the Fahrenheit HVAC setters, yet
        /// its code comes after the Celsius getters 0x3C to 0x40.
        /// </summary>
        [I18NInformation(22286)]
        HVACSetHeatAndCoolSetPointInCelsius = 0x41,
        [I18NInformation(17529)]
        HVACGetTemperature = 0x19,
        [I18NInformation(17530)]
        HVACGetHeatAndCoolSetPoint = 0x1A,
        [I18NInformation(17531)]
        HVACGetOperatingMode = 0x1B,
        [I18NInformation(17532)]
        HVACGetFanMode = 0x1C,
        [I18NInformation(17533)]
        HVACGetEcoMode = 0x1D,
        [I18NInformation(17534)]
        HVACGetEcoOffset = 0x1E,
        [I18NInformation(17535)]
        HVACGetScheduleOverride = 0x1F,
        [I18NInformation(17536)]
        HVACGetScheduleEvent = 0x20,
        [I18NInformation(17537)]
        HVACGetScheduleDayAssignment = 0x21,
        [I18NInformation(17538)]
        HVACGetTemperatureConnectionStatus = 0x22,
        [I18NInformation(22282)]
        HVACGetTemperatureInCelsius = 0x3C,
        [I18NInformation(22283)]
        HVACGetHeatAndCoolSetPointInCelsius = 0x3D,
        [I18NInformation(22284)]
        HVACGetBaselineHeatAndCoolSetPointInCelsius = 0x3E,
        [I18NInformation(30630)]
        HVACGetEmergencyHeatModeAvailability = 0x3F,
        [I18NInformation(22287)]
        HVACGetCallStatus = 0x40,
        [I18NInformation(17539)]
        MonitoringEnable = 0x23,
        [I18NInformation(17540)]
        MonitoringDisable = 0x24,

        [I18NInformation(17544)]
        LocationGetSystemTime = 0x28,
        [I18NInformation(17546)]
        LocationGetTimeZone = 0x2A,
        [I18NInformation(17549)]
        AreaSetLevelOrPosition = 0x2D,
        [I18NInformation(17550)]
        AreaRaiseLevel = 0x2E,
        [I18NInformation(17551)]
        AreaLowerLevel = 0x2F,
        [I18NInformation(17552)]
        AreaStopRaiseLowerLevel = 0x30,
        [I18NInformation(17553)]
        AreaGetCurrentLevelOrPosition = 0x31,
        [I18NInformation(17554)]
        AreaGetCurrentScene = 0x32,
        [I18NInformation(23208)]
        SimulateThirdPartyEvent = 0x46,//Related to third party guest calling the cloud
        //Sensor data
        [I18NInformation(7891)]
        SensorDataForToday = 0x47,
        [I18NInformation(25035)]
        SensorDataFor3Days = 0x48,
        [I18NInformation(2435)]
        SensorDataFor7Days = 0x49,
        [I18NInformation(25036)]
        SensorDataFor14Days = 0x4A,
        /// <summary>
        /// The LED members pair each Get with the Set one code above it: 0x4B with 0x4C, and 0x4D
        /// with 0x4E.
        /// </summary>
        [I18NInformation(26680)]
        GetStatusLedLevel = 0x4B,
        [I18NInformation(26681)]
        SetStatusLedLevel = 0x4C,
        [I18NInformation(26682)]
        GetBacklightLedLevel = 0x4D,
        [I18NInformation(26683)]
        SetBacklightLedLevel = 0x4E,
        [I18NInformation(28810)]
        HVACGetSystemMode = 0x4F,
        [I18NInformation(28811)]
        HVACGetSetPointNegativeAndPositiveDriftInF = 0x50,
        [I18NInformation(28812)]
        HVACGetSetPointNegativeAndPositiveDriftInC = 0x51,
        [I18NInformation(30384)]
        GetTemperatureReadingInFahrenheit = 0x52,
        [I18NInformation(30385)]
        GetTemperatureReadingInCelsius = 0x53,
        [I18NInformation(33423)]
        ShadeZoneSendToTiltLevel = 0x54,
        [I18NInformation(33424)]
        ShadeZoneSendToLiftAndTiltLevel = 0x55,
        [I18NInformation(17516)]
        ShadeZoneSendToLevel = 0x56,
        [I18NInformation(33417)]
        ShadeZoneStopLiftLevel = 0x57,
        [I18NInformation(33418)]
        ShadeZoneStopTiltLevel = 0x58,

        /// <summary>
        /// OccupancyModeTestType and Unknown are the only members without an I18NInformation
        /// attribute, and Unknown holds the highest code.
        /// </summary>
        OccupancyModeTestType = 0x59,
        Unknown = 0x5A,
        // members named by 047, written here; numbers not in the first commit
        DetailedStatus = 91,
        MotorCommand = 95,
        SimulateCCI_TryCompleteSync = 101,
        Status = 102,
        TGRDown = 103,
        TGRUp = 104,
        // members named by 047's zone terminal window, written here; numbers not in the first commit
        SetFanDirection = 107,
        SetHvacModeAuto = 108,
        Reset = 109
    }
 }
