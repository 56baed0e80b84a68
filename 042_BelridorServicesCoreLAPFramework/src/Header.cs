/*
 * Message header carrying only a status code, which requests leave null.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class Header
    {
        public Header(string statusCode)
        {
            StatusCode = statusCode;
        }

        public string StatusCode { get; set; }
    }
}
