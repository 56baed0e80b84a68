namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An enumeration specifying the legend settings type
    /// </summary>
    public enum LegendSettingType
    {
        /// <summary>
        /// Loop Layout Report settings
        /// </summary>
        LoopLayoutReport = 0x01,
        /// <summary>
        /// Graphical Area Template Report settings
        /// </summary>
        GraphicalAreaTemplateReport = 0x02,
        /// <summary>
        /// Shade Drive Layout settings
        /// </summary>
        ShadeDriveLayoutReport = 0x03
    }
}
