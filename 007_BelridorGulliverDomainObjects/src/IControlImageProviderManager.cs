namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides a way to plug-in a control station provider for generating control station images
    /// </summary>
    public interface IControlImageProviderManager
    {
        /// <summary>
        /// Provider to use for generating control station images
        /// </summary>
        IControlImageProvider ControlImageProvider { get; set; }
    }
}
