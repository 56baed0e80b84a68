/*
 * Major, minor and release numbers of the export API, with a description.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public class PlaceExportVersionDto
    {
        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public int ReleaseVersion { get; set; }

        /// <summary>
        /// Description of the API version.
        /// </summary>
        public string Description { get; set; }
    }
}
