/*
 * Envelope of one protocol message; Parameters reads through to the body and is null when there is
 * no body.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class LapRequestOrResponse
    {
        public LapRequestOrResponse(Header header, Body body)
        {
            Header = header;
            Body = body;
        }

        public Header Header { get; set; }

        public Body Body { get; set; }

        public IParameters Parameters => Body?.Parameters;
    }
}
