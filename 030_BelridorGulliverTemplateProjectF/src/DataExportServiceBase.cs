/*
 * Collects project objects of selected types from the object cache into a dictionary keyed by
 * object type, then writes that dictionary as JSON into a timestamped file under the configured
 * log directory. Subclasses supply the file name, the types to walk and the test each object must
 * pass, and Export calls those members while it builds the result. The result of Export is meant
 * to be passed to WriteIntoJsonLogFile, which writes nothing for an empty dictionary. Both methods
 * catch and log every exception, so callers receive partial or empty results instead of errors.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using System.IO;
using Belridor.Gulliver.DomainObjects;
using System.Linq;
using Newtonsoft.Json;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
namespace Belridor.Gulliver.TemplateProjectFramework
{
    [BelridorLogging]
    public abstract class DataExportServiceBase
    {
        /// <summary>
        /// Subclasses can return this list from GetObjectTypesToExport; it also forms the start of
        /// supportedObjectTypes.
        /// </summary>
        protected List<ObjectType> requiredObjectTypes;
        protected List<ObjectType> supportedObjectTypes;
        private static ILogger<DataExportServiceBase> Log => BelridorLogging<DataExportServiceBase>.Log;
        private const string logFolderName = "TemplateProjectJsonData";
        private const string logFileNameFormat = "{0}-{1}.log";
        /// <summary>
        /// Resolved once, in the constructor, from the configured log directory, so a later change
        /// to that setting does not move files written by an existing instance.
        /// </summary>
        private readonly string logFolderPath;
        protected DataExportServiceBase()
        {
            logFolderPath = Path.Combine(GulliverCoreConfiguration.Instance.LogFileDirectory, logFolderName);
            // These objects are required for importing project templates so added to export always.
            requiredObjectTypes = new List<ObjectType>
            {
                ObjectType.Device,
                ObjectType.ComponentInterface,
                ObjectType.ControlStation,
                ObjectType.ControlStationDesign,
                ObjectType.Link
            };

            // The spread copies the required types in first, so every required type is also a
            // supported type, followed by the optional ones.
            supportedObjectTypes = [.. requiredObjectTypes,

                ObjectType.AppearanceProgram,
                ObjectType.IOBoard,
                ObjectType.ConnectInterface,
                ObjectType.Dipswitch,
                ObjectType.ButtonGroup,
                ObjectType.Zone,
                ObjectType.Button,
                ObjectType.SensorConnection,
                ObjectType.ShadeGroup,
                ObjectType.SYSTEM_VARIABLE,
                ObjectType.FMBExpansion,
                ObjectType.Wattstopper,
                ObjectType.Servitron,
                ObjectType.LEDDriver
                ];
        }


        /// <summary>
        /// Gets the file name to be used while exporting. 
        /// Override this value to provide the specific file name for export
        /// </summary>
        public abstract string LogFileName { get; }

        /// <summary>
        /// Gets the object types that needs data export.
        /// Override it to add more object types which needs data export.
        /// </summary>
        public abstract IEnumerable<ObjectType> GetObjectTypesToExport();

        /// <summary>
        /// Checks whether given object is eligible for exporting.
        /// Override this method to do custom evaluation of given domain object or call IsEligibleToExportBy specific module extensions
        /// </summary>
        /// <param name="domainObject">The object to be evaluated.</param>
        /// <returns>True when given object is allowed to export, false otherwise.</returns>
        public abstract bool IsEligibleToExport(ProjectDomainObjectBase domainObject);

        /// <summary>
        /// Retrieves data of project objects to export based checking whether given object is eligible to export by calling <see cref="IsEligibleToExport(ProjectDomainObjectBase)"/>
        /// </summary>
        /// <returns>A dictionary containing export data organised per object type</returns>
        public virtual Dictionary<ObjectType, IList<InstanceData>> Export()
        {
            // A key is added only when at least one object of that type passes the test, so types
            // with no eligible objects are absent rather than mapped to an empty list.
            var dictionary = new Dictionary<ObjectType, IList<InstanceData>>();
            // One try around the whole loop means the first exception stops all remaining types,
            // but entries already gathered are still returned.
            try
            {
                Log.LogInformation("myRoomXC | Begin to export Data for :{ServiceType}", GetType());
                foreach (var objectType in GetObjectTypesToExport())
                {
                    // The return value is discarded; the call runs so that the cache is filled for
                    // this type before CacheManager.GetAll reads it.
                    CacheLoader.GetAllObjectsOfType(objectType);
                    // Cached objects that are not ProjectDomainObjectBase are skipped silently by
                    // OfType, without being logged as ineligible.
                    foreach (var domainObject in CacheManager.GetAll(objectType).OfType<ProjectDomainObjectBase>())
                    {
                        if (IsEligibleToExport(domainObject))
                        {
                            Log.LogInformation("myRoomXC | Exporting Data from {ObjectType}:{ObjectId}", objectType, domainObject.Id);
                            if (!dictionary.ContainsKey(objectType))
                            {
                                dictionary[objectType] = new List<InstanceData>();
                            }
                            // GetInstanceData is bound at run time on the concrete object type; if
                            // that type has no such method, the binder exception falls into the
                            // catch below and ends the export.
                            dictionary[objectType].Add(((dynamic)domainObject).GetInstanceData());
                        }
                        else
                        {
                            Log.LogInformation("myRoomXC | Object is not eligible for exporting, type- {ObjectType}:{ObjectId} Path:{ObjectPath}", objectType, domainObject.Id, domainObject.Path.FullPathWithoutRootAreaAndProcessorSystemName);
                        }
                    }
                }
                Log.LogInformation("myRoomXC | Export finished successfully.");
            }
            catch (Exception e)
            {
                Log.LogError(e, "myRoomXC | Failed to export data");
            }
            // Never null; empty when nothing qualified or the first object failed.
            return dictionary;
        }

        /// <summary>
        /// Writes the exported data of project objects as JSON text in log file.
        /// </summary>
        /// <returns>File path of the JSON file.</returns>
        internal string WriteIntoJsonLogFile(Dictionary<ObjectType, IList<InstanceData>> items, string logFileName = null)
        {
            string logFilePath = string.Empty;
            // For null or empty input no file or folder is created, and the empty string is
            // returned.
            if (items != null && items.Any())
            {
                try
                {
                    // The logFileName argument takes precedence over LogFileName; for example
                    // "Lights" with timestamp T gives "Lights-T.log" inside logFolderPath.
                    logFilePath = Path.Combine(logFolderPath, string.Format(logFileNameFormat, logFileName ?? LogFileName, DateTimeHelper.CurrentTimestampFormat));
                    // StringEnumConverter writes enum values as their names instead of their
                    // numbers, so the file stays readable if enum members are reordered.
                    string jsonText = JsonConvert.SerializeObject(items, new JsonSerializerSettings { Converters = new List<JsonConverter> { new Newtonsoft.Json.Converters.StringEnumConverter() } });
                    if (!Directory.Exists(logFolderPath))
                    {
                        Directory.CreateDirectory(logFolderPath);
                    }
                    // WriteAllText replaces any existing file with the same name.
                    File.WriteAllText(logFilePath, jsonText);
                    Log.LogInformation("myRoomXC | Exported data saved into Json file: {LogFilePath}", logFilePath);
                }
                catch (Exception e)
                {
                    Log.LogError(e, "myRoomXC | Failed to save exported data of project into Json file");
                    logFilePath = string.Empty;
                }
            }
            // This is empty when nothing was to be written or the write threw. Otherwise it is the
            // path of the written file.
            return logFilePath;
        }
    }
}
