/*
 * Runs export and import of domain objects in a chosen file format. Export takes every non-deleted
 * object of a type from CacheManager, turns the objects into DTOs through SerializableDTOProvider,
 * and hands them to the format's serializer. Import reads DTOs back through
 * SerializableDTOProvider, creates one new child under the parent for each DTO with
 * AddNewChildCommand, and copies the DTO into that child.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.Serialization
{
    [BelridorLogging]
    public class DomainObjectSerializationManager
    {
        /// <summary>
        /// Returns false for a format with no serializer, for an empty DTO set, or for any
        /// exception. That includes the ArgumentException the provider throws when no non-deleted
        /// objects exist.
        /// </summary>
        public static async Task<bool> Serialize<T>(SerializationFormatType serializationFormatType, ObjectType objectTypeToExport, string targetFilePath)
        where T : ISerializableDTOForDomainObject
        {
            IDomainObjectSerializer domainObjectSerializer = GetDomainObjectSerializer(serializationFormatType);
            if (domainObjectSerializer != null)
            {
                try
                {
                    // OfType<T> drops DTOs of other types and any nulls, so only rows of type T
                    // are written.
                    IEnumerable<T> serializableDTOs =
                        SerializableDTOProvider.GetSerializableDTOs(CacheManager
                            .GetAll(objectTypeToExport).Where(obj => !obj.IsDeleted)).OfType<T>();
                    if (serializableDTOs != null && serializableDTOs.Any())
                    {
                        return await domainObjectSerializer.SerializeToFile(serializableDTOs, targetFilePath)
                            .ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// The result starts as success with the localized completion message and turns false,
        /// carrying the exception message, only when an exception escapes. The bool returned by
        /// ImportTo is ignored, so rejected properties still report success. Children created
        /// before a failure stay in the parent.
        /// </summary>
        public static async Task<ActionResult<bool>> DeSerlializerFromFile(SerializationFormatType serializationFormatType,
            DomainObjectBase parent,
            ObjectType objectTypeToImport,
            string sourceFileName)
        {
            ActionResult<bool> actionResult = new ActionResult<bool>(true, VisualIdManager.GetManager().GetString(I18NStringKey.ImportCompletedSuccessfully));
            // Only JSON yields a deserializer; any other format passes null on to the provider.
            IDomainObjectDeSerializer domainObjectDeSerializer = GetDomainObjectDeSerializer(serializationFormatType);
            try
            {
                foreach (ISerializableDTOForDomainObject serializableDTOForDomainObject in
                    await SerializableDTOProvider.GetDeSerializableDTOFromFile(objectTypeToImport, sourceFileName, domainObjectDeSerializer))
                {
                    // The child is created and added through the command before any values are
                    // copied into it.
                    AddNewChildCommand addNewChildCommand = new AddNewChildCommand(parent, objectTypeToImport);
                    addNewChildCommand.Execute();
                    IDomainObject newChildDomainObject = addNewChildCommand.Child;
                    serializableDTOForDomainObject.ImportTo(newChildDomainObject);
                }
            }
            catch (Exception ex)
            {
                actionResult.Result = false;
                actionResult.Message = ex.Message;
                Log.LogError(ex);
            }

            return actionResult;
        }

        /// <summary>
        /// Both JSON and CSV can export, and any other format returns null.
        /// </summary>
        private static IDomainObjectSerializer GetDomainObjectSerializer(SerializationFormatType importExportFormatType)
        {
            switch (importExportFormatType)
            {
                case SerializationFormatType.JSON:
                    return new JSON.DomainObjectJSONSerializer();
                case SerializationFormatType.CSV:
                    return new DomainObjectCSVSerializer();
                default:
                    return null;
            }
        }
        private static IDomainObjectDeSerializer GetDomainObjectDeSerializer(SerializationFormatType importExportFormatType)
        {
            switch (importExportFormatType)
            {
                case SerializationFormatType.JSON:
                    return new JSON.DomainObjectJSONDeSerializer();
                default:
                    return null;
            }
        }
        private static ILogger<DomainObjectSerializationManager> Log => BelridorLogging<DomainObjectSerializationManager>.Log;
    }
}
