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
    HospitalityDevices = 3
}
}
