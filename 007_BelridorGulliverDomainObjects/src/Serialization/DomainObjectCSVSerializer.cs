/*
 * Writes a sequence of DTOs to a UTF-8 CSV file, with one header row and then one comma-separated
 * row per DTO. GetExportableProperties picks the columns once, and that single list drives both
 * the header and every row, so the header names and the values always line up.
 * GetExportablePropertyName chooses each header text. Each value passes through
 * DomainObjectImporter.MakeValueCsvFriendly before it is appended. Any failure is logged and
 * rethrown to the caller.
 */
using System.IO;
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.Reflection;

namespace Belridor.Gulliver.DomainObjects.Serialization
{
    [BelridorLogging]
    public class DomainObjectCSVSerializer : IDomainObjectSerializer
    {
        /// <summary>
        /// The method returns true whenever it finishes normally, because every exception is
        /// rethrown after logging. An existing file at fileName is overwritten.
        /// </summary>
        public async Task<bool> SerializeToFile<T>(IEnumerable<T> importExportableDTOs, string fileName)
        {
            bool serializeToFile = false;
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                IEnumerable<PropertyInfo> exportableProperties = GetExportableProperties(importExportableDTOs);
                stringBuilder.Append(ImportExportCsvUtility.GetHeaders(exportableProperties.Select(GetExportablePropertyName).ToList()));

                // Rows are read by position through Count() and ElementAt(i), so the sequence is
                // enumerated again for each row.
                for (int i = 0; i < importExportableDTOs.Count(); i++)
                {
                    foreach (PropertyInfo property in exportableProperties)
                    {
                        string csvFriendlyValue = DomainObjectImporter.MakeValueCsvFriendly(property.GetValue(importExportableDTOs.ElementAt(i)));
                        stringBuilder.Append(csvFriendlyValue);
                        stringBuilder.Append(',');
                    }
                    // Removes the comma left after the last value of the row.
                    stringBuilder.Length--;

                    // A line break goes only between rows; the final newline is appended when the
                    // text is written.
                    if (i < importExportableDTOs.Count() - 1)
                    {
                        stringBuilder.AppendLine();
                    }
                }

                using (StreamWriter fileStream = new StreamWriter(File.Open(fileName, FileMode.Create), Encoding.UTF8))
                {
                    await fileStream.WriteAsync(stringBuilder.AppendLine().ToString()).ConfigureAwait(false);
                }

                serializeToFile = true;
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                throw;
            }

            return serializeToFile;
        }

        /// <summary>
        /// Header text comes from the first match in this order: the Name of an Exportable
        /// attribute, then the localized string for an I18NInformationAttribute key, then the raw
        /// property name. For example, ProdType gives "Product Type" and Area stays "Area".
        /// </summary>
        private static string GetExportablePropertyName(PropertyInfo property)
        {
            IEnumerable<Attribute> attributes = property.GetCustomAttributes();
            if (attributes.Any())
            {
                if (attributes.Any(attr => attr is Exportable))
                {
                    return attributes.OfType<Exportable>().First().Name;
                }
                else if (attributes.Any(attr => attr is I18NInformationAttribute))
                {
                    I18NInformationAttribute i18NInformationAttribute =
                        attributes.OfType<I18NInformationAttribute>().First();
                    return VisualIdManager.GetManager().GetString(i18NInformationAttribute.StringKey);
                }
            }

            return property.Name;
        }

        /// <summary>
        /// Columns follow the order that typeof(T).GetProperties returns. A property is dropped
        /// when it is not valid for the current product type.
        /// </summary>
        private static IEnumerable<PropertyInfo> GetExportableProperties<T>(IEnumerable<T> importExportableDTOs)
        {
            List<PropertyInfo> exportableProperties = new List<PropertyInfo>();
            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (PropertyInfo propertyInfo in properties)
            {
                // An ExportIfNotNull property is skipped only when the input is non-empty and
                // every DTO holds null for it, so an empty input keeps the column.
                if (propertyInfo.GetCustomAttribute<ExportIfNotNull>() is not null && importExportableDTOs.Any() &&
                    ExportIfNotNull.AreAllValuesNull(propertyInfo, importExportableDTOs))
                {
                    continue;
                }

                if (!propertyInfo.IsValidForCurrentProductType()) continue;

                exportableProperties.Add(propertyInfo);
            }

            return exportableProperties;
        }

        private static ILogger<DomainObjectCSVSerializer> Log => BelridorLogging<DomainObjectCSVSerializer>.Log;
    }
}
