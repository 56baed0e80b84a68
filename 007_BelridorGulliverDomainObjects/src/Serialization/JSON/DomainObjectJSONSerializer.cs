/*
 * Writes a list of records to a file as JSON and logs and rethrows any failure. When the first
 * record's type carries a Description attribute, the list is wrapped in a single object under that
 * name.
 */
using System.IO;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects.Serialization.JSON
{
    [BelridorLogging]
    public class DomainObjectJSONSerializer : IDomainObjectSerializer
    {
        private static ILogger<DomainObjectJSONSerializer> Log => BelridorLogging<DomainObjectJSONSerializer>.Log;

        public async Task<bool> SerializeToFile<T>(IEnumerable<T> importExportableDTOs, string fileName)
        {
            bool result = false;
            try
            {
                // Only the first record decides the root name; an empty list makes First throw,
                // and that exception is logged and rethrown.
                var rootSectionAttribute =
                    importExportableDTOs.First().GetType().GetCustomAttributes(
                        typeof(DescriptionAttribute), true).FirstOrDefault() as DescriptionAttribute;

                string jsonString;
                if (rootSectionAttribute != null)
                {
                    // Example: a Description of "Fixtures" gives {"Fixtures":[...]} instead of a
                    // bare JSON array.
                    jsonString =
                        JsonConvert.SerializeObject(new Dictionary<string, object> { { rootSectionAttribute.Description, importExportableDTOs } });
                }
                else
                {
                    jsonString = JsonConvert.SerializeObject(importExportableDTOs);
                }

                using (StreamWriter fileStream = System.IO.File.CreateText(fileName))
                {
                    await fileStream.WriteAsync(jsonString);
                };

                result = true;
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw;
            }
            // Every failure rethrows, so the method only ever returns true.
            return result;
        }
    }
}
