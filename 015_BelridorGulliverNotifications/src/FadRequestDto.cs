/*
 * Carries a request date, release number and application name as plain text, with no parsing.
 */
namespace Belridor.Gulliver.Notifications
{
    public struct FadRequestDto
    {
        public string RequestDate { get; set; }

        public string ReleaseNumber { get; set; }
        public string ApplicationName { get; set; }
    }
}
