/*
 * Reads a whole JSON file as text and turns it into a new object of the same runtime type as the
 * given sample object, logging and rethrowing any failure.
 */
using System.IO;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects.Serialization.JSON
{
    [BelridorLogging]
    public class DomainObjectJSONDeSerializer : IDomainObjectDeSerializer
    {
        private static ILogger<DomainObjectJSONDeSerializer> Log => BelridorLogging<DomainObjectJSONDeSerializer>.Log;

        public async Task<object> DeSerializerFromFile(string fileName, object dtoToImportTo)
        {
            try
            {
                using (var reader = new StreamReader(fileName))
                {
                    var fileContent = await reader.ReadToEndAsync();
                    // Only the runtime type of dtoToImportTo is used; the sample object itself is
                    // left unchanged, and a null sample throws here before anything is read back.
                    return JsonConvert.DeserializeObject(fileContent, dtoToImportTo.GetType());
                }
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw;
            }
        }
    }
}
