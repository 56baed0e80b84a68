/*
 * Merges a list of imported areas into the project's area tree. Each imported area is matched to
 * an existing area by the GUID stored in that area's import mapping, or is created when there is
 * no match. Import walks the list once, in order: it moves or creates each area, names it through
 * SetItemName, records it in a map keyed by the imported UID string, and reports success or
 * failure through the event handler. Areas whose parent cannot be resolved yet go into a shared
 * deferred list. FixAreasWithoutParents then retries that list against the finished map, so a
 * parent listed after its child is only placed in that final pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.Enum;
using static Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.SolutionOption;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger
{
    /// <inheritdoc />
    /// <summary>
    ///     This class imports the areas from a MyProjects .equipment file into a Gulliver project
    /// </summary>
    [BelridorLogging]
    internal class MyProjectsAreaImport : MyProjectsBaseImport
    {
        private static ILogger Log => BelridorLogging<MyProjectsAreaImport>.Log;

        /// <summary>Import MyProjects areas into Gulliver project</summary>
        /// <param name="areas">the list of areas</param>
        /// <param name="project">the project dotNET object</param>
        /// <param name="eventHandler">handler to notify external subscribers of event</param>
        /// <returns>the mapping of the uids to the area dotNET objects</returns>
        internal static IDictionary<string, Area> Import(List<MyProjectArea> areas, Project project, MyProjectsEventUpdateHandler eventHandler)
        {
            // Grows only as the loop proceeds, so during the loop it holds just the areas already
            // processed; it is also the value returned to the caller.
            var uidToAreaMap = new Dictionary<string, Area>();
            var rootArea = project.GetRootArea();
            var allAreas = rootArea.GetAllChildAreas();
            var areasWithoutParents = new List<MyProjectArea>();

            foreach (var myprojectArea in areas)
            {
                var areaUid = myprojectArea.areaDto.UID;
                // Only the first occurrence of a UID is imported; later duplicates are skipped
                // without raising either a success or a failure event.
                if (FindAreaInMap(uidToAreaMap, areaUid) != null)
                {
                    // Found a duplicate UID
                    Log.LogInformation("Invalid duplicate area UID found while importing MyProject Areas: " + areaUid);
                    continue;
                }

                // A null UID gives Guid.Empty, and an unparseable one gives a fresh random GUID,
                // which matches no stored id, so such an area is created as new.
                var areaGuid = ParseGuid(areaUid);
                var addedArea = allAreas.Find(a => a.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() == areaGuid);

                // Can we find it in the project already?
                if (addedArea != null)
                {
                    ImportExistingArea(rootArea, addedArea, allAreas, uidToAreaMap, areasWithoutParents, myprojectArea);
                }
                else
                {
                    addedArea = ImportNewArea(rootArea, myprojectArea, uidToAreaMap, areasWithoutParents, areaGuid);
                }

                // This is null only when ImportNewArea caught a PreValidationException; the
                // existing-area path keeps the found area, so it reports success even when its
                // move failed or was deferred.
                if (addedArea != null)
                {
                    SetItemName(addedArea, myprojectArea.areaDto.Name);
                    if (areaUid != null)
                    {
                        uidToAreaMap.Add(areaUid, addedArea);
                    }
                    eventHandler(ImportMessageType.AreaImportSuccess, MyProjectsImportEventMarshaller.GetAreaImportSuccessMsg(myprojectArea.areaDto));
                }
                else
                {
                    eventHandler(ImportMessageType.AreaImportFailure, MyProjectsImportEventMarshaller.GetAreaImportFailureMsg(myprojectArea.areaDto));
                }
            }
            // Must run after the loop, when every successfully imported area is in the map and
            // parents listed after their children can be found.
            FixAreasWithoutParents(areasWithoutParents, uidToAreaMap);
            return uidToAreaMap;
        }

        /// <summary>
        /// Creates the area under a parent taken only from the map, not from the project scan; with
        /// no parent UID it uses the root. An unresolved parent puts the area under root and queues
        /// it for the final pass. The GUID is stamped into the new area's mapping so a later import
        /// matches it as existing. Returns null if the add is rejected.
        /// </summary>
        private static Area ImportNewArea(Area rootArea, MyProjectArea myProjectArea, Dictionary<string, Area> uidToAreaMap, List<MyProjectArea> areasWithoutParents, Guid areaGuid)
        {
            Area area = null;

            var parentAreaUid = myProjectArea.areaDto.ParentUid;
            var areaName = myProjectArea.areaDto.Name;
            Log.LogInformation("Area {AreaName} with UID {AreaGuid} is being added as a new area (was not found in project)", areaName, areaGuid.ToString());
            Area parentArea;
            if (parentAreaUid != null)
            {
                parentArea = FindAreaInMap(uidToAreaMap, parentAreaUid);
                if (parentArea == null)
                {
                    Log.LogInformation("New Area {AreaName} could not find parent area, adding to root area for now", areaName);
                    parentArea = rootArea;
                    areasWithoutParents.Add(myProjectArea);
                }
            }
            else
            {
                parentArea = rootArea;
            }

            try
            {
                // If this throws, parentArea may be the root even though the area was already
                // queued as parentless; the final pass then finds no mapped area for it and only
                // logs.
                area = parentArea.AddNewArea();
                area.GetMyProjectItemsToDomainObjectMap().AddMyProjectObjectId(areaGuid);
                Log.LogInformation("Successfully added new area " + areaName);
            }
            catch (PreValidationException e)
            {
                Log.LogError(e, "Unable to addNewArea {AreaName} to parent area {ParentAreaPath} during AreaImport due to exception: {ExceptionMessage}", areaName, parentArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, e.Message);
            }

            return area;
        }

        /// <summary>
        /// Checks whether the found area's current parent matches the imported parent and, if not,
        /// moves it. The parent is resolved from the map first, then from the project's areas, or
        /// is the root when the import gives no parent UID. An unresolved parent, or no parent at
        /// all, defers the area to the final pass. Naming and mapping are left to Import.
        /// </summary>
        private static void ImportExistingArea(Area rootArea, Area area, List<Area> allAreas, IDictionary<string, Area> uidToAreaMap, List<MyProjectArea> areasWithoutParents, MyProjectArea myProjectArea)
        {
            Log.LogInformation("Area {AreaName} with UID {AreaUid} was found in project", area.Name, myProjectArea.areaDto.UID);

            // See if the parent area is set correctly
            if (area.BelridorParent is Area currentParentArea)
            {
                // A null ParentUid parses to Guid.Empty, which IsParentAreaSetCorrectly accepts
                // when the current parent is the root, so no move happens.
                var parentAreaGuid = ParseGuid(myProjectArea.areaDto.ParentUid);
                if (!IsParentAreaSetCorrectly(currentParentArea, parentAreaGuid))
                {
                    Area parentArea;
                    if (myProjectArea.areaDto.ParentUid != null)
                    {
                        // The map is keyed by the raw imported UID, but this lookup uses the
                        // parsed GUID's standard lowercase hyphenated text. It only hits when the
                        // import wrote the UID in that form; otherwise the project-wide search by
                        // stored id finds the parent.
                        parentArea = FindAreaInMap(uidToAreaMap, parentAreaGuid.ToString())
                                     ?? allAreas.Find(a => a.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() == parentAreaGuid);
                    }
                    else
                    {
                        parentArea = rootArea;
                    }

                    if (parentArea != null)
                    {
                        if (MoveArea(area, parentArea))
                        {
                            Log.LogInformation("Area {AreaName} successfully moved to new parent area {ParentAreaPath}", area.Name, parentArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                        }
                        else
                        {
                            Log.LogInformation("Area {AreaName} could not be moved to new parent area {ParentAreaPath}", area.Name, parentArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                        }
                    }
                    else
                    {
                        Log.LogInformation("Area {AreaName} parent area could not be found, will try to add it later", area.Name);
                        areasWithoutParents.Add(myProjectArea);
                    }
                }
            }
            else
            {
                Log.LogInformation("Area {AreaName} has no current parent area wtf, this is not right - will try to add it later", area.Name);
                areasWithoutParents.Add(myProjectArea);
            }
        }

        /// <summary>
        /// Gives deferred areas one more try against the complete map. An entry is moved only if
        /// both its own UID and its parent UID are mapped. Otherwise it is logged and left where it
        /// is, which for a new area is the root. An entry queued with a null ParentUid always lands
        /// in the logged branch.
        /// </summary>
        private static void FixAreasWithoutParents(List<MyProjectArea> areasWithoutParents, IDictionary<string, Area> uidToAreaMap)
        {
            // see if the parent areas were found at any point after being added
            Log.LogInformation("Now adding {AreasWithoutParentsCount} areas without parents", areasWithoutParents.Count);
            foreach (var area in areasWithoutParents)
            {
                var parentAreaUid = area.areaDto.ParentUid;
                var areaUid = area.areaDto.UID;

                var parentArea = FindAreaInMap(uidToAreaMap, parentAreaUid);
                var domainArea = FindAreaInMap(uidToAreaMap, areaUid);
                if (parentArea != null && domainArea != null)
                {
                    if (MoveArea(domainArea, parentArea))
                    {
                        Log.LogInformation("Area {AreaName} successfully moved to new parent area {ParentAreaPath}", domainArea.Name, parentArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                    }
                    else
                    {
                        Log.LogInformation("ERROR - Area {AreaName} could not be moved to new parent area {ParentAreaPath}", domainArea.Name, parentArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                    }
                }
                else
                {
                    Log.LogInformation("Invalid area {AreaName} (UID: {AreaUid}) and/or parent area UID ({ParentUid}) found while importing MyProject Areas", area.areaDto.Name, areaUid, parentAreaUid);
                }
            }
        }

        /// <summary>
        /// Example: the import says parent GUID A. The move is skipped if the current parent's
        /// stored id is A, or if A is Guid.Empty and the current parent is the root.
        /// </summary>
        private static bool IsParentAreaSetCorrectly(Area parentArea, Guid parentAreaGuid)
        {
            return parentArea.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() == parentAreaGuid || (parentAreaGuid == Guid.Empty && parentArea.IsRoot);
        }

        /// <summary>
        /// Only PreValidationException is turned into false; any other exception from Area.MoveArea
        /// reaches the caller.
        /// </summary>
        private static bool MoveArea(Area area, Area parentArea)
        {
            try
            {
                parentArea.MoveArea(area);
                return true;
            }
            catch (PreValidationException e)
            {
                Log.LogError(e,
                    "Unable to move area {AreaName} into correct parent area {ParentAreaPath} during MyProjectsAreaImport due to PreValidationException",
                    area.Name, parentArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                return false;
            }
        }
    }
}
