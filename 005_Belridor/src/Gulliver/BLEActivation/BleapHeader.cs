/*
 * Holds a message header with the body type, status code and URL as strings.
 */
namespace Belridor.Gulliver.BLEActivation
{
    public class BLeapHeader
    {
        public string MessageBodyType { get; set; }
        public string StatusCode { get; set; }
        public string Url { get; set; }
    }
}
