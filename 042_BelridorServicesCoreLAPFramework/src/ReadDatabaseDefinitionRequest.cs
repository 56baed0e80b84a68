/*
 * Builds a bodyless read whose URL is exactly the given href, with nothing appended.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class ReadDatabaseDefinitionRequest : LeapCommandRequest
    {
        public ReadDatabaseDefinitionRequest(string href)
        {
            CommuniqueType = "ReadRequest";
            Header = new LeapCommandRequestHeader
            {
                Url = href
            };
        }
    }
}
