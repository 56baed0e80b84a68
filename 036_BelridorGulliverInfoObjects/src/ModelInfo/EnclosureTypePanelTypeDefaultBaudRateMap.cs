namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents the default baud rate for an enclosure type based on various panel types.
    /// </summary>
    public class EnclosureTypePanelTypeDefaultBaudRateMap
    {
        /// <summary>
        /// Gets or sets the EnclosureType.
        /// </summary>
        public EnclosureType EnclosureType { get; set; }

        /// <summary>
        /// Gets or sets the PanelType.
        /// </summary>
        public PanelType PanelType { get; set; }

        /// <summary>
        /// Gets or sets the QsInterfaceBaudRate.
        /// </summary>
        public int QsInterfaceBaudRate { get; set; }
    }
}
