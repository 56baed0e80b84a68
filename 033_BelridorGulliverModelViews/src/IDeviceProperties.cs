/*
 * Gives access to the helper that holds a device's properties model view.
 */
namespace Belridor.Gulliver.ModelViews
{
    public interface IDeviceProperties
    {
        DevicePropertiesHelper PropertiesModelView { get; }
    }
}
