using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Static images parameter that is used to retrive generic static
    /// control station images
    /// for example
    /// Used to get images of control stations with a set of steps
    /// </summary>
    public interface IControlStaticImageParam : IControlImageParam
    {
        /// <summary>
        /// Represents a key for control station image
        /// </summary>
        [JsonIgnore]
        string ResourceKey { get; set; }
    }
}
