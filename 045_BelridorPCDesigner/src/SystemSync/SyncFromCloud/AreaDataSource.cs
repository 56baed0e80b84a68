/*
 * Indexes cloud area DTOs by the ID in their self URL and yields one EditOrAdd modification per
 * area, ordered so that an area's parent area comes before it. The ordering walks each area's
 * parent chain through ProcessParent, tracking the keys already placed and the ancestors on the
 * current chain. Bad parent references are reported to the diagnostic collector as recoverable
 * errors. Unreadable self URLs are only logged, and the area is left out of the index.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.CloudKey;
using Belridor.PCDesigner.SystemSyncCommon;

using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    [BelridorLogging]
    public record AreaDataSource : ICloudEntitySource
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Keyed by the area ID from each DTO's self URL; only DTOs whose self URL gives an Area
        /// key are present.
        /// </summary>
        private Dictionary<string, NdtAreaDto> AreaDTOsByXId { get; set; }

        public AreaDataSource(List<NdtAreaDto> areaDTOs)
        {
            // This makes no sense from a product perspective - no modifications found!!!
            if (areaDTOs.Count == 0)
            {
                Log.LogInformation("DragonSync | AreaDataSource: areaDTO list is empty");
            }

            AreaDTOsByXId = BuildAreaIndex(areaDTOs);
        }

        private static Dictionary<string, NdtAreaDto> BuildAreaIndex(List<NdtAreaDto> areaDTOs)
        {
            if (areaDTOs.Count == 0)
            {
                return new Dictionary<string, NdtAreaDto>();
            }

            var areaJsons = new Dictionary<string, NdtAreaDto>();
            Log.LogInformation("DragonSync | AreaDataSource | Building Area Index, count of areaJsons = {AreaCount}", areaJsons.Count);

            // Assigning through the indexer means a later DTO with the same ID replaces an earlier
            // one; DTOs without a usable ID are skipped.
            foreach (var areaJson in areaDTOs)
            {
                if (TryGetXId(areaJson, out string? xId))
                {
                    areaJsons[xId] = areaJson;
                }
            }
            return areaJsons;
        }
        private static bool TryGetXId(NdtAreaDto area, out string xId)
        {
            xId = string.Empty;

            if (!string.IsNullOrEmpty(area.Self))
            {
                // A self URL that makes CreateFromUrl throw is logged and treated like a non-area
                // key, so one bad DTO does not stop the index from being built.
                try
                {
                    var cloudKey = CloudPrimaryKey.CreateFromUrl(area.Self);
                    if (cloudKey?.Type == CloudPrimaryKeyType.Area && !string.IsNullOrEmpty(cloudKey.ID))
                    {
                        xId = cloudKey.ID;
                        return true;
                    }
                }
                catch(Exception ex)
                {
                    Log.LogError(ex, "DragonSync | Exception happened while trying to create URL from given path {AreaSelfPath}", area.Self);
                    return false;
                }
                
            }
            else 
            {
                Log.LogInformation("DragonSync | Cannot get XId from self reference = {SelfReference} - so xId remains = {XId}", area.Self ?? "null", xId);
            }

            return false;
        }
        private static CloudPrimaryKey? GetParentPrimaryKey(NdtAreaDto area)
        {
            CloudPrimaryKey? primaryKey = null;

            if (!string.IsNullOrEmpty(area.ParentReference))
            {
                 primaryKey = CloudPrimaryKey.CreateFromUrl(area.ParentReference);
            }
            else
            {
                Log.LogInformation("DragonSync | Cannot get XId from parent reference {ParentReference}", area.ParentReference);
            }

            return primaryKey;
        }

        // This method exists to be used for collecting the CloudModifications from the AreaDataSource when no specialized area processing is required.
        private static CloudModification GetModification(string xid)
        {
            return new CloudModification(xid, CloudEntityType.Area, EntityModificationType.Update); ;
        }

        public NdtAreaDto? GetDTO(string xId)
        {
            if (AreaDTOsByXId.TryGetValue(xId, out var dto))
            {
                return dto;
            }
            return null;
        }

        /// <summary>
        /// Each area that is not yet placed starts its own parent walk, and areas placed during an
        /// earlier walk are skipped. The set then gives the order of the modifications, with
        /// parents added before their children. Example: C's parent is B, B's parent is A, and A's
        /// parent is a logical system; if C comes first, the walk adds A, then B, then C.
        /// </summary>
        public List<CloudModification> GetModifications(IDiagnosticCollector diagnosticCollector)
        {
            var orderedAreaKeys = new HashSet<string>();            
            var modifications = new List<CloudModification>();
            foreach (var areaPair in AreaDTOsByXId)
            {
                if (!orderedAreaKeys.Contains(areaPair.Key))
                {
                    ProcessParent(diagnosticCollector, areaPair, orderedAreaKeys);
                }
            }
            foreach (var key in orderedAreaKeys)
            {
                modifications.Add(GetModification(key));
            }
            return modifications.ToList();
        }

        private void ProcessParent(IDiagnosticCollector diagnosticCollector, KeyValuePair<string, NdtAreaDto> areaPair, HashSet<string> orderedKeys)
        {
            ProcessParent(diagnosticCollector, areaPair, orderedKeys, new HashSet<string>());
        }

        /// <summary>
        /// ancestorKeys holds the areas on the current chain from the starting area upward, so a
        /// parent already in it marks a loop. HashSet.Add ignores repeats, so adding a key again
        /// keeps its first position.
        /// </summary>
        private void ProcessParent(IDiagnosticCollector diagnosticCollector, KeyValuePair<string, NdtAreaDto> areaPair, HashSet<string> orderedKeys, HashSet<string> ancestorKeys)
        {
            ancestorKeys.Add(areaPair.Key);
            var parentPrimaryKey = GetParentPrimaryKey(areaPair.Value);
            // The area has no valid parent reference, cannot do anything but report the error

            if (parentPrimaryKey == null)
            {
                diagnosticCollector.AddRecoverableError(new AreaParentRefMissingInDataSourceError(areaPair.Key));
                // Adding the area even though there was an error.
                orderedKeys.Add(areaPair.Key);
                return;
            }
            
            // The area will be added after its parent has been added.
            if(parentPrimaryKey.Type == CloudPrimaryKeyType.LogicalSystem)
            {
                orderedKeys.Add(areaPair.Key);
            }
            else if(parentPrimaryKey.Type == CloudPrimaryKeyType.Area)
            {
                var parentFound = AreaDTOsByXId.TryGetValue(parentPrimaryKey.ID, out var dto);
                if (parentFound && dto != null) 
                {
                    // A loop stops the walk here instead of recursing forever. Example: A's parent
                    // is B and B's parent is A; starting at A, the walk reaches B, finds A among
                    // the ancestors, and places A and then B.
                    if (ancestorKeys.Contains(parentPrimaryKey.ID))
                    {
                        Log.LogInformation("DragonSync | Circular parent reference found for area with XId {AreaXId}", areaPair.Key);
                    }
                    else
                    {
                        ProcessParent(diagnosticCollector, new(parentPrimaryKey.ID, dto), orderedKeys, ancestorKeys);
                    }
                    // This puts the parent ahead of the child even when the recursion did not add
                    // it, as in a loop or when the parent's own parent type is invalid.
                    orderedKeys.Add(parentPrimaryKey.ID);
                }
                else
                {
                    // A parent area missing from the index is reported, but the child is still
                    // placed below.
                    diagnosticCollector.AddRecoverableError(new ReferencedParentEntityMissingError(parentPrimaryKey.ID));
                }
                orderedKeys.Add(areaPair.Key);
            }
            else
            {
                // Any other parent key type is reported and the area is not added here, so it gets
                // a modification only if it is placed as another area's parent.
                diagnosticCollector.AddRecoverableError(new InvalidAreaParentTypeError(areaPair.Key, parentPrimaryKey.Type));
            }
        }

        public bool HasData => AreaDTOsByXId.Count > 0;

        public override string ToString()
        {
            return $"DragonSync | Number of areas in source = {AreaDTOsByXId.Count}";
        }
    }
    [BelridorLogging]
    public record AreaParentRefMissingInDataSourceError (string AreaWithMissingParentRef) : IRecoverableError
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Built once from the record's parameter and shared by the log entry and the user-facing
        /// text.
        /// </summary>
        private readonly string message = "Area's parent reference is missing or incorrectly formed for area with XId " + AreaWithMissingParentRef;
        public void LogErrorMessage()
        {
            Log.LogInformation("{Message}", message);
        }
        public string UserFacingErrorDescription() 
        {
            return "TODO I18N >> " + message;
        }
        public UserReportOptions UserReport { get; init; } = UserReportOptions.ShowAsNeedsUserAction;
    }
}
