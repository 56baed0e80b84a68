namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An IntegrationIDTemplate may be compatible with multi area controllers or only single area controllers.
    /// A system MUST have consistent use of multi and single area integration id templates only,
    /// Mixing of templates is NOT allowed.
    /// </summary>
    public enum MultiAreaIntegration : byte
    {
        /// <summary>
        /// The controller supports only a single area.
        /// </summary>
        SingleArea,

        /// <summary>
        /// The controller supports multiple areas.
        /// </summary>
        MultiArea,
        // members named by 007, written here; numbers not in the first commit
        Off,
        Disable
    }
}
