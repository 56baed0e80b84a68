/*
 * Written for the build: SensorSettings keeps a sensor's mode in this enum (stored as a byte), the
 * enclosure device toggles it between Custom and Default, a sensor ignores a disabled one, and 014
 * and 047 read and list it, but the first commit declares it nowhere. Its callers import it from
 * this namespace; the members are those they name, and the numbers are not in the first commit.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>The mode of a sensor's settings.</summary>
    public enum SensorModeType : byte
    {
        Automatic = 0,
        Default = 1,
        Custom = 2,
        Disabled = 3
    }
}
