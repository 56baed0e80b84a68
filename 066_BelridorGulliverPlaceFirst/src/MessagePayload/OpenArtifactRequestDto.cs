/*
 * Request to open an artifact by id or href within a place. It can also point at a local package
 * and carries a URL used on close.
 */
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    [PlaceFirstMessageType(PlaceFirstMessageTypeEnum.OpenArtifactRequest)]
    public class OpenArtifactRequestDto : IPlaceFirstMessagePayload
    {
        public string? ArtifactID { get; set; }
        public string? ArtifactHref { get; set; }

        public string? PlaceID { get; set; }

        public PlaceDto? place { get; set; }

 
        public bool IsLocal { get; set; }

        /// <summary>
        /// Defaults to true, so a message that omits the field asks for the latest version.
        /// </summary>
        public bool IsLatest { get; set; } = true;

        public string? OnCloseUrl { get; set; }
        public string? PackagePath { get; set; }

        public bool Validate()
        {
            // Only an exactly empty string fails this check; a null ArtifactID passes.
            return ArtifactID != string.Empty;
        }


    }
}
