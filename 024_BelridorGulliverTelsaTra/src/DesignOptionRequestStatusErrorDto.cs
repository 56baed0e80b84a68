/*
 * Describes one error from a design option request: its message, its HTTP status and the source
 * that raised it.
 */
using System.Net;

namespace Belridor.Gulliver.TelsaTra
{
    public class DesignOptionRequestStatusErrorDto
    {
        public string? Message { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public SourceOfError SourceOfError { get; set; }

        /// <summary>
        /// Gives true only for a PlaceAPI error with status 403 or 404. For example, a 404 from any
        /// other source gives false.
        /// </summary>
        public bool IsNewPlaceRequired()
        {
            return this.SourceOfError == SourceOfError.PlaceAPI && (StatusCode == System.Net.HttpStatusCode.Forbidden ||
                        StatusCode == System.Net.HttpStatusCode.NotFound);
        }
    }
}
