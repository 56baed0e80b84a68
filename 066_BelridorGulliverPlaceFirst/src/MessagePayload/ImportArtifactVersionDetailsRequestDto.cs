/*
 * Request for version details of an artifact inside a local package; both fields are optional for
 * validation.
 */
using Belridor.Gulliver.TelsaTra;
using System;
namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    public class ImportArtifactVersionDetailsRequestDto : IPlaceFirstMessagePayload
    {
        public string? PackagePath { get; set; }
        public Guid ArtifactId { get; set; }

        public bool Validate()
        {
            return true;
        }
    }
}
