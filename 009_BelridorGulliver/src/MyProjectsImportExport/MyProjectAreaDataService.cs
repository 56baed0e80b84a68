/*
 * Maps the project's area tree to export DTOs and writes cloud IDs from the export response back
 * onto the areas. For export, each leaf area becomes a chain of nested DTOs that runs from its
 * topmost non-root ancestor down to the leaf. That chain is cached per leaf until the cache is
 * cleared or repopulated, and building it also resets each area's cloud item map along the way.
 * For import, response DTOs are matched to areas level by level from the root, by parent UID and
 * case-insensitive name.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    [BelridorLogging]
    public class MyProjectAreaDataService : IMyProjectAreaDataService
    {
        /// <summary>
        /// Keyed by leaf area, and each value is the outermost DTO of that leaf's chain. Chains are
        /// built separately for each leaf, so ancestor DTOs are never shared between leaves. The
        /// map is null until first use and again after ClearAreaDtoCache.
        /// </summary>
        private Dictionary<Area, MyProjectExportRequestAreaDto> leafAreaToDtoMap;

        private static ILogger<MyProjectAreaDataService> Log => BelridorLogging<MyProjectAreaDataService>.Log;

        public MyProjectExportRequestAreaDto GetAreaDto(Area area)
        {
            MyProjectExportRequestAreaDto areaDto = null;

            // A cache miss, including one after the cache was cleared, builds and stores the chain
            // instead of returning null.
            if (leafAreaToDtoMap != null && leafAreaToDtoMap.ContainsKey(area))
            {
                areaDto = leafAreaToDtoMap[area];
            }
            else
            {
                areaDto = AddAreaDtoToCache(area);
            }

            return areaDto;
        }

        public void PopulateAreaDtoCache()
        {
            ClearAreaDtoCache();
            // Clearing first discards earlier chains, so every leaf is regenerated and its areas'
            // maps are reset again. A project with no root area leaves an empty but non-null
            // cache.
            Area rootArea = Project.Fetch().GetRootArea();

            leafAreaToDtoMap = new Dictionary<Area, MyProjectExportRequestAreaDto>();

            if (rootArea != null)
            {
                foreach (var leafArea in rootArea.GetAllLeafAreas(false))
                {
                    AddAreaDtoToCache(leafArea);
                }
            }
        }

        public void ClearAreaDtoCache()
        {
            if (leafAreaToDtoMap != null)
            {
                leafAreaToDtoMap.Clear();
                leafAreaToDtoMap = null;
            }
        }

        public void UpdateAreas(List<MyProjectExportResponseAreaDto> areaDtos)
        {
            Log.LogInformation("Update myProjectObjectIds for areas : Begin");
            UpdateDetails(areaDtos, Project.Fetch().GetRootArea());
            Log.LogInformation("Update myProjectObjectIds for areas : End");
        }

        private MyProjectExportRequestAreaDto AddAreaDtoToCache(Area area)
        {
            if (leafAreaToDtoMap == null)
            {
                leafAreaToDtoMap = new Dictionary<Area, MyProjectExportRequestAreaDto>();
            }

            if (!leafAreaToDtoMap.ContainsKey(area))
            {
                leafAreaToDtoMap.Add(area, GenerateAreaDto(area));
            }
            return leafAreaToDtoMap[area];
        }

        // Build an area dto hierarchically up through its parents and return the dto of the topmost non-root area
        private MyProjectExportRequestAreaDto GenerateAreaDto(Area area, MyProjectExportRequestAreaDto childAreaDto = null)
        {
            // The UID is read before the reset below, and that same value is passed into the
            // reset.
            var areaDto = new MyProjectExportRequestAreaDto()
            {
                Name = area.Name,
                UID = area.GetMyProjectItemsToDomainObjectMap().MyProjectObjectId.ToString()!
            };

            ResetMyProjectItemsToDomainObjectMap(area, areaDto.UID);

            if (childAreaDto != null)
            {
                areaDto.ChildArea = childAreaDto;
            }
            var parentArea = area.BelridorParent as Area;
            // For Root > Building > Floor > Room, starting at Room builds Room, wraps it in Floor,
            // then in Building, and stops at Root. The result is Building, with ChildArea Floor,
            // whose ChildArea is Room. Every area on the path is reset, so an ancestor shared by
            // several leaves is reset once per leaf.
            if (parentArea != null && !parentArea.IsRoot)
            {
                areaDto =  GenerateAreaDto(parentArea, areaDto);
            }

            return areaDto;
        }

        private void ResetMyProjectItemsToDomainObjectMap(Area area, string guid)
        {
            area.GetMyProjectItemsToDomainObjectMap().ClearObsoleteMyProjectItemDetails(guid);
            // Add specific extension model map with update metadata empty.
            area.GetMyProjectItemsToDomainObjectMap().AddMyProjectObjectId();
        }

        private void UpdateDetails(List<MyProjectExportResponseAreaDto> areaDtos, Area parentArea)
        {
            // ParentAreaUid is compared with the parent's ID by string equality, so a parent
            // without an ID selects the response entries whose ParentAreaUid is null.
            var areaDtosWithParentUid = GetAreaDtosBasedOnParentUid(areaDtos, parentArea.GetMyProjectItemsToDomainObjectMap().MyProjectObjectId?.ToString());

            foreach (var areaDto in areaDtosWithParentUid)
            {
                // Only the first child with that name, ignoring case, is matched, so later
                // siblings with the same name never receive an ID.
                var area = parentArea.GetAreas().FirstOrDefault(childArea => childArea.Name.Equals(areaDto.Name, StringComparison.OrdinalIgnoreCase));
                if (area != null)
                {
                    UpdateAreaUID(area, areaDto);
                    // Recursion happens after UpdateAreaUID, so the children are filtered against
                    // whatever ID that call leaves on this area.
                    if (!area.IsLeaf)
                    {
                        UpdateDetails(areaDtos, area);
                    }
                }
                else
                {
                    Log.LogWarning("Project does not contain a corresponding area for MyProjectExportResponseAreaDto {AreaName}, AreaID: {AreaId}, UID: {Uid}", areaDto.Name, areaDto.AreaId, areaDto.Uid);
                }
            }
        }

        private List<MyProjectExportResponseAreaDto> GetAreaDtosBasedOnParentUid(List<MyProjectExportResponseAreaDto> areaDtos, string parentUid)
        {
            return areaDtos.Where(areaDto => areaDto.ParentAreaUid == parentUid).ToList();
        }

        private void UpdateAreaUID(Area area, MyProjectExportResponseAreaDto areaDto)
        {
            var areaGuid = DomainObjectUtilities.ParseGuid(areaDto.Uid);

            // A Guid.Empty result counts as a malformed UID: the area is left unchanged and only a
            // warning is logged.
            if (areaGuid != Guid.Empty)
            {
                // Update only the specific extension model with the updated Ids.
                area.GetMyProjectItemsToDomainObjectMap().UpdateEmptyMyProjectObjectId(areaGuid);
            }
            else
            {
                Log.LogWarning("UID is not in correct format for MyProjectExportResponseAreaDto {AreaName}, AreaID: {AreaId}, UID: {Uid}", areaDto.Name, areaDto.AreaId, areaDto.Uid);
            }
        }
    }
}
