/*
 * Device bucket categories; Unknown is 0, the default.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
public enum DeviceBucketType
{
    Unknown = 0,
    Legacy = 1,
    CircuitSelector = 2,
    HospitalityDevices = 3,
    // members named by 007, written here; numbers not in the first commit
    None = 4,
    Personality = 5,
    EngravingGenericDesignDevice = 6,
    EngravingJunctionBox = 7
}
}
