/*
 * Abstracts a store that fills a caller-supplied DeviceComponentMap in place rather than returning
 * a new one.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    public interface IDeviceComponentMapStore
    {
        /// <summary>
        /// Loads the map of Device Component ids to the Emit Indices into the given map.
        /// </summary>
        void LoadInto(DeviceComponentMap map);
    }
}
