/*
 * One tutorial with its link, thumbnail, summary, media type and tutorial type; the string fields
 * start empty rather than null, and Id defaults to zero.
 */
namespace Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService
{
    public class TutorialDto
    {
        public int Id { get; set; }

        public string Url { get; set; } = string.Empty;

        public string ThumbnailUrl { get; set; } = String.Empty;
        public string Summary { get; set; } = String.Empty;
        public MediaType MediaType { get; set; }
        public TutorialType TutorialType { get; set; }
    }
}
