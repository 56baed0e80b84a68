namespace Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData
{
    /// <summary>
    /// Model class representing a colorable device, like a button kit, or adapter.
    /// </summary>
    public class ColorablePartDeviceTemplateDto : DeviceExtendedPropertiesBaseDto
    {
        /// <summary>
        /// Reference to color info id used to create device template, for product
        /// types like the CCI, which allow buttonkit color to be varied.
        /// </summary>
        public uint? ButtonKitColorInfoId { get; set; }

        /// <summary>
        /// Reference to adapter id used in device template for product
        /// types like the PICO, which allow adapters to be varied.
        /// </summary>
        public uint? AdapterColorInfoId { get; set; }
    }
}
