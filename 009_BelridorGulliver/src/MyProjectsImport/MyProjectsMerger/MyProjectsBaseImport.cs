/*
 * Holds helpers shared by the import classes: setting a name with numbered retries when the name
 * is rejected, looking up an area by UID without throwing, and parsing UIDs so a bad value never
 * stops the import. It also clears the stored import id from control station devices, enclosures
 * and enclosure devices that still carry a GUID now imported as a different object type. The
 * helpers are static and keep no state beyond logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger
{
    /// <summary>
    ///     Base logic for each MyProject's import class
    /// </summary>
    [BelridorLogging]
    public abstract class MyProjectsBaseImport
    {
        /// <summary>Just used for general logger</summary>
        protected static ILogger Log => BelridorLogging<MyProjectsBaseImport>.Log;

        /// <summary>Sets a name of a domain object</summary>
        /// <param name="domainObject">domain object</param>
        /// <param name="name">name</param>
        internal static void SetItemName(DomainObjectBase domainObject, string name)
        {
            // Counts attempts; the original name is tried once, then baseName with suffixes 1
            // through 100, for 101 attempts at most.
            var retries = 0;
            var nameSetSuccessfully = false;
            var baseName = name; // if we have to alter the name at all we want to keep building off the original name

            // Compares against the requested name, so an object already carrying a suffixed name
            // such as "Lobby 1" first tries plain "Lobby" again.
            if (domainObject != null && domainObject.Name != name)
            {
                Exception lastException = null;
                // Trace: "Lobby" is rejected, so the name becomes "Lobby 1"; that is rejected, so
                // it becomes "Lobby 2", which is accepted and the loop breaks. Only
                // PreValidationException triggers a retry; other exceptions propagate.
                while (retries++ <= 100)
                {
                    try
                    {
                        Log.LogInformation("Attempting to set name of DO of type {DomainObjectType} from {OldName} to {NewName}", domainObject.GetType().Name, domainObject.Name, name);
                        domainObject.Name = name;
                        nameSetSuccessfully = true;
                    }
                    catch (PreValidationException e)
                    {
                        // Built from baseName, not from the last attempt, so suffixes never stack
                        // (never "Lobby 1 2").
                        name = $"{baseName} {retries}";
                        lastException = e;
                        continue;
                    }
                    break;
                }

                // When every attempt fails, the object keeps its previous name, which is what the
                // message reports.
                if (!nameSetSuccessfully)
                {
                    var message = $"{domainObject.GetType().Name} with name {baseName} has been set to {domainObject.Name}";
                    Log.LogError(lastException, "{MessageToLog}", message);
                }
            }
        }

        /// <summary>Attempts to find an area in the mapping of UID to the domain object area</summary>
        /// <param name="uidToAreaMap">The mapping object</param>
        /// <param name="areaUid">the area's UID as a string</param>
        /// <returns>the area found, if it was found</returns>
        internal static Area FindAreaInMap(IDictionary<string, Area> uidToAreaMap, string areaUid)
        {
            // Returns null for a null UID, a null map or a missing key, with the same result as
            // TryGetValue, so callers test for null rather than catch.
            try
            {
                if (areaUid != null && uidToAreaMap != null)
                {
                    return uidToAreaMap[areaUid];
                }
            }
            catch (KeyNotFoundException)
            {
                // do nothing
            }

            return null;
        }

        /// <summary>
        ///     Attempts to safely parse a UID as a string into a GUID. A GUID.Empty is returned if the string was null;
        ///     if the parse fails, a new GUID is returned
        /// </summary>
        /// <param name="uid">the uid to parse</param>
        /// <returns>the GUID if parsing was successful</returns>
        internal static Guid ParseGuid(string uid)
        {
            var parsedGuid = Guid.Empty;
            // Short-circuits on null, leaving parsedGuid as Guid.Empty.
            var success = uid == null || Guid.TryParse(uid, out parsedGuid);
            if (success)
            {
                return parsedGuid;
            }
            //If the UID could not be parsed, do not throw an exception as this will terminate this application
            Log.LogWarning(new Exception($"Warning - a UID ({uid}) during MyProjectsImport could not be parsed properly"));

            //Create a new guid to match all previous functionality in this class
            return Guid.NewGuid();
        }

        /// <summary>
        /// For each of the three object kinds except ignoreType, finds the first object whose
        /// stored import id equals the GUID and deletes its mapping, so later imports will not
        /// match it. Only the first match per kind is cleared. The same variable is reused across
        /// kinds, so each check depends only on its own search.
        /// </summary>
        internal static void InvalidateStaleMyProjectsGuid(Project project, Guid guid, ObjectType ignoreType)
        {
            IMyProjectSyncable objectUsingGuid = null;
            if (ignoreType != ObjectType.ControlStationDevice)
            {
                objectUsingGuid = project.GetRootArea().GetAllControlStationDevices().FirstOrDefault(device
                    => device.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() == guid);
                if (objectUsingGuid != null)
                {
                    Log.LogInformation("Control Station Device {DevicePath} was found in the project from a previous import, but has been changed to a new type. This device will no longer be tracked during myProjects import.", ((ProjectDomainObjectBase)objectUsingGuid).GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                    objectUsingGuid.DeleteMyProjectItemsToDomainObjectMap();
                }
            }
            if (ignoreType != ObjectType.Enclosure)
            {
                objectUsingGuid = project.GetRootArea().GetAllEnclosures().FirstOrDefault(enc
                    => enc.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() == guid);
                if (objectUsingGuid != null)
                {
                    Log.LogInformation("Enclosure {EnclosurePath} was found in the project from a previous import, but has been changed to a new type. This enclosure will no longer be tracked during myProjects import.", ((ProjectDomainObjectBase)objectUsingGuid).GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                    objectUsingGuid.DeleteMyProjectItemsToDomainObjectMap();
                }
            }
            if (ignoreType != ObjectType.EnclosureDevice)
            {
                objectUsingGuid = project.GetRootArea().GetAllEnclosureDevices().FirstOrDefault(ed
                    => ed.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() == guid);
                if (objectUsingGuid != null)
                {
                    Log.LogInformation("Enclosure Device {DevicePath} was found in the project from a previous import, but has been changed to a new type. This device will no longer be tracked during myProjects import.", ((ProjectDomainObjectBase)objectUsingGuid).GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                    objectUsingGuid.DeleteMyProjectItemsToDomainObjectMap();
                }
            }
        }
    }
}
