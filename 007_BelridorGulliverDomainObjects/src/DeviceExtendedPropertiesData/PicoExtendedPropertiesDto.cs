/*
 * A settings DTO with a single cord-mount flag, stored as JSON by DeviceExtendedProperties.
 */
namespace Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData
{
    /// <summary>
    /// Model class representing extendedPropertiesObject for the Pico device template.
    /// </summary>
    public class PicoExtendedPropertiesDto : DeviceExtendedPropertiesBaseDto
    {
        public bool UsePicoCordMount { get; set; }
    }
}
