/*
 * Holds the href of the entity reached by claiming a share code, read from entityHref.
 */
namespace Belridor.Gulliver.TelsaTra
{
using Newtonsoft.Json;

    /// <summary>
    /// Provides the model for a Project share claim response.
    /// </summary>
    public class ShareClaimCodeResponseDTO
    {
        /// <summary>
        /// Identifying href of the cloud entity being shared.
        /// Suitable for a subsequent Placefirst GET
        /// </summary>
        [JsonProperty("entityHref")]
        public string EntityHref
        {
            get; set;
        }
    }
}
