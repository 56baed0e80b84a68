/*
 * Pairs one cloud place with its list of artifacts so both can be passed around as a single
 * object; it holds no logic of its own.
 */
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.QuantumResi.ProjectUploadToCloud
{
    public class ProjectDownloadData
    {
        /// <summary>
        /// PlaceDto
        /// </summary>
        public PlaceDto PlaceDto { get; set; }

        /// <summary>
        /// List of Artifacts
        /// </summary>
        public IList<ArtifactDto> ArtifactsDto { get; set; }
    }
}
