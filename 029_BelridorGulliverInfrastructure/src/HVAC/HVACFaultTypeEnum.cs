/*
 * Numeric fault codes from an HVAC device driver, 1 through 5, with 255 reserved for FaultAll.
 */
namespace Belridor.Gulliver.Infrastructure.HVAC
{
    /// <summary>
    /// This enumeration defines the Fault status return by the HVAC Device driver.  Each of these Faults 
    /// are not mutually exclusive, and can appear at the same time.  Number 255 is for 'All Faults'.
    /// </summary>
    public enum HVACFaultTypeEnum
    {
        /// <summary>
        /// No member has the value zero, so a default-initialized field holds 0, which matches no
        /// named fault.
        /// </summary>
        CannotReachSetPoint = 0x1, // (Any)
        FreezeProtectionActive = 0x2, // (Any)
        InvalidWaterTemperature = 0x3, // (Any)
        CannotReachHumiditySetPoint = 0x4, // (Any)
        ChangeOverSensorMissing = 0x5, // (Any)
        FaultAll = 0xFF,	 //  Applies to all Faults (isn't one of the Faults - it's used in messaging schemes) - really, not a HVACFaultType...
        SystemNeedsService = 0x6,
        CloggedFilter = 0x7,
        CompressorPressure = 0x8,
        MotorThermalSwitch = 0x9
    }
}
