/*
 * Empty base type from which every template-settings DTO derives.
 */
namespace Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData
{
    public class DeviceExtendedPropertiesBaseDto
    {

    }
}
