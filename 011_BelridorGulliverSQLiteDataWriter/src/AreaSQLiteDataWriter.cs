/*
 * Converts one area object into a record for the Area table, the widest record in this set, with
 * hierarchy, partitioning, daylighting, occupancy, load shed and floor plan fields. Instance
 * supplies the shared writer, and SQLiteTable names the Area table. GetDataDictionary produces the
 * column-name/value pairs, with keys taken from AreaTableColumns member names. Input that is not
 * AreaData gives back an empty record.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class AreaSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Shared lock object; it is taken only while instance is still null at the unlocked check,
        /// so contention happens only around first creation.
        /// </summary>
        private static readonly object objectLock = new object();
        private static AreaSQLiteDataWriter? instance;
        /// <summary>
        /// Builds the writer on first read and returns that same object on every later read.
        /// </summary>
        public static AreaSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // The second null test under the lock keeps a thread that queued behind
                        // the creator from building another writer.
                        if (instance == null)
                        {
                            instance = new AreaSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteTables SQLiteTable => SQLiteTables.Area;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
          
			// Created first, so the early return below still hands back a non-null, empty
			// dictionary.
			Dictionary<string, object> record = new();
			AreaData? areaData = dataObject as AreaData;
			// Null input and objects of another type both fail the as cast and stop here with zero
			// entries, rather than throwing.
			if( areaData == null ) 
				return record;


            // Each entry pairs the enum member name with the property value; for example, an area
            // whose Name is "Lobby" gives the entry "Name" with value "Lobby". Add throws on a
            // duplicate key, so a column may be listed only once.
            record.Add(AreaTableColumns.ObjectID.ToString(), areaData.ObjectID);
            record.Add(AreaTableColumns.ParentID.ToString(), areaData.ParentID);
            record.Add(AreaTableColumns.ParentType.ToString(), areaData.ParentType);
            record.Add(AreaTableColumns.Etag.ToString(), areaData.Etag);
            record.Add(AreaTableColumns.SortOrder.ToString(), areaData.SortOrder);
            record.Add(AreaTableColumns.IntegrationId.ToString(), areaData.IntegrationId);
            record.Add(AreaTableColumns.Name.ToString(), areaData.Name);
            record.Add(AreaTableColumns.UserUniqueId.ToString(), areaData.UserUniqueId);
            // HierarchyLevel, IsLeaf and the partition flags are copied as they are; no
            // consistency between them is checked here.
            record.Add(AreaTableColumns.HierarchyLevel.ToString(), areaData.HierarchyLevel);
            record.Add(AreaTableColumns.OccupancyGroupId.ToString(), areaData.OccupancyGroupId);
            record.Add(AreaTableColumns.IsLeaf.ToString(), areaData.IsLeaf);
            record.Add(AreaTableColumns.IsPartitioned.ToString(), areaData.IsPartitioned);
            record.Add(AreaTableColumns.IsPartitionedSubSpace.ToString(), areaData.IsPartitionedSubSpace);
            record.Add(AreaTableColumns.LoadShedAllowed.ToString(), areaData.LoadShedAllowed);
            record.Add(AreaTableColumns.GoalLoadShedAmount.ToString(), areaData.GoalLoadShedAmount);
            record.Add(AreaTableColumns.PartitioningFlagReProgramming.ToString(), areaData.PartitioningFlagReProgramming);
            record.Add(AreaTableColumns.PartitioningFlagReZoneing.ToString(), areaData.PartitioningFlagReZoneing);
            record.Add(AreaTableColumns.PartitioningFlagReSceneing.ToString(), areaData.PartitioningFlagReSceneing);
            record.Add(AreaTableColumns.PartitioningFlagZoneChaining.ToString(), areaData.PartitioningFlagZoneChaining);
            record.Add(AreaTableColumns.PartitioningFlagSceneChaining.ToString(), areaData.PartitioningFlagSceneChaining);
            record.Add(AreaTableColumns.RefDaylightingGroupId.ToString(), areaData.RefDaylightingGroupId);
            record.Add(AreaTableColumns.DaylightingDesignType.ToString(), areaData.DaylightingDesignType);
            record.Add(AreaTableColumns.OccControlType.ToString(), areaData.OccControlType);
            record.Add(AreaTableColumns.NighttimeDaylightCommissioningDone.ToString(), areaData.NighttimeDaylightCommissioningDone);
            record.Add(AreaTableColumns.DaytimeDaylightCommissioningDone.ToString(), areaData.DaytimeDaylightCommissioningDone);
            record.Add(AreaTableColumns.IsGreenGlanceArea.ToString(), areaData.IsGreenGlanceArea);
            record.Add(AreaTableColumns.GreenGlanceAreaName.ToString(), areaData.GreenGlanceAreaName);
            record.Add(AreaTableColumns.MasterProcessorId.ToString(), areaData.MasterProcessorId);
            record.Add(AreaTableColumns.NightlightFollowsEmergency.ToString(), areaData.NightlightFollowsEmergency);
            record.Add(AreaTableColumns.ActiveTargetSetPointId.ToString(), areaData.ActiveTargetSetPointId);
            record.Add(AreaTableColumns.BacNetId.ToString(), areaData.BacNetId);
           
            record.Add(AreaTableColumns.RefHyperionAreaParameters.ToString(), areaData.RefHyperionAreaParameters);

            record.Add(AreaTableColumns.DaylightingType.ToString(), areaData.DaylightingType);
            record.Add(AreaTableColumns.MinimumLightLevel.ToString(), areaData.MinimumLightLevel);
            record.Add(AreaTableColumns.DaylightingToOff.ToString(), areaData.DaylightingToOff);
            record.Add(AreaTableColumns.DaylightingAlwaysEnabled.ToString(), areaData.DaylightingAlwaysEnabled);
            record.Add(AreaTableColumns.IsRegion.ToString(), areaData.IsRegion);
            record.Add(AreaTableColumns.CustomSortOrder.ToString(), areaData.CustomSortOrder);
            record.Add(AreaTableColumns.AssociatedAreaTemplateId.ToString(), areaData.AssociatedAreaTemplateId);
            record.Add(AreaTableColumns.FullOnContribution.ToString(), areaData.FullOnContribution);
            record.Add(AreaTableColumns.AreaType.ToString(), areaData.AreaType);
            record.Add(AreaTableColumns.AssociatedGraphicalFloorPlanId.ToString(), areaData.AssociatedGraphicalFloorPlanId);
            // SquareFeet is stored as the raw value the property holds; no unit conversion happens
            // here.
            record.Add(AreaTableColumns.SquareFeet.ToString(), areaData.SquareFeet);
            record.Add(AreaTableColumns.MyProjectsGUID.ToString(), areaData.MyProjectsGUID);
            record.Add(AreaTableColumns.Xid.ToString(), areaData.Xid);
            record.Add(AreaTableColumns.Hidden.ToString(), areaData.Hidden);

            // When the input is an AreaData, the returned record holds one entry per listed
            // column, 46 in all.
            return record;
		}

	}
}
