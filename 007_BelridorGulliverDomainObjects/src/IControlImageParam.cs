using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a base type for items that define unique control stations in a manner that is
    /// suitable for displaying control station images
    /// </summary>
    public interface IControlImageParam
    {
        /// <summary>
        /// Represents a type that defines the unique control station being displayed
        /// </summary>
        [JsonIgnore]
        ControlImageType ControlImageType { get; }
    }
}
