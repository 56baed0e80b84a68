/*
 * Loads sensor filter data for sensor models: coverage range, technology, lens angle, voltage and
 * usage, along with family and family group. Fetch caches each object in the shared model-info
 * cache by model id. GetSensorFilterInfosForFamilyGroup keeps a process-wide static map from a
 * model id to the sensor ids returned by the same-type query, so that query runs once per model id
 * until ClearModelInfoIDToSensorFilterInfoIDsMap empties the map. The filter objects themselves
 * still come from Fetch. GetFilteredList then narrows a list of these objects by wireless sensor
 * type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public class SensorFilterInfo : FilterInfoBase
	{
		private SensorFilterInfo() : base(ModelInfoObjectType.SensorFilterInfo)
		{
		}

		/// <summary>
		/// Static and shared by all callers; entries stay until the clear method runs, independent
		/// of the object cache.
		/// </summary>
		private static Dictionary<uint, List<uint>> modelInfoIDToSensorInfoIDsMap = new Dictionary<uint, List<uint>>();
		public int? MinCoverageRange { get; private set; } 

		public int? MaxCoverageRange { get; private set; }

		public bool CoverageRangeDependsOnCeilingHeight { get; private set; }

		public TechType TechType {get; private set;}

		public SensorLensAngleType SensorLensAngleType { get; private set; }

		public VoltageTypes VoltageTypes { get; private set; }

		public SensorUsageType SensorUsageType { get; private set; }

		public static void ClearModelInfoIDToSensorFilterInfoIDsMap()
		{
			modelInfoIDToSensorInfoIDsMap.Clear();
		}

		public static ReadOnlyCollection<SensorFilterInfo> GetSensorFilterInfosForFamilyGroup(uint modelInfoID)
		{
			List<SensorFilterInfo> sensorFilterInfos = new List<SensorFilterInfo>();

			List<uint> sensorInfoIDs;
			if (modelInfoIDToSensorInfoIDsMap.ContainsKey(modelInfoID))
			{
				sensorInfoIDs = modelInfoIDToSensorInfoIDsMap[modelInfoID];
			}
			else
			{
				sensorInfoIDs = new List<uint>();
				// The empty list is registered before the query and then filled in place, so the
				// map entry and this local share one instance.
				modelInfoIDToSensorInfoIDsMap.Add(modelInfoID, sensorInfoIDs);

				using (var dataBroker = DataAccessManager.NewModelInfoProvider("Sel_SensoFilterInfosOfSameType"))
				{
					dataBroker.Add("@ModelInfoID", modelInfoID);
					IBelridorDataReader reader = dataBroker.ExecuteReader();
					while (reader.Read())
					{
						sensorInfoIDs.Add(reader.GetNotNullUInt32("ModelInfoID"));
					}
				}
			}

			foreach (uint sensorInfoID in sensorInfoIDs)
			{
				// Fetch returns null for an id with no valid row, and that null is added to the
				// result as is.
				sensorFilterInfos.Add(Fetch(sensorInfoID));
			}

			return sensorFilterInfos.AsReadOnly();
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Id must be set first, because the model lookup on the next line uses it.
			Id = reader.GetNotNullUInt32("ModelInfoID");
			this.ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(Id);
			Family = (FamilyType)reader.GetNotNullUInt32("FamilyTypeID");
			FamilyGroup = (FamilyGroupType)reader.GetNotNullUInt32("FamilyGroupTypeID");
			// Coverage limits stay null when their columns are null.
			MinCoverageRange = reader.GetInt32("MinCoverageRange");
			MaxCoverageRange = reader.GetInt32("MaxCoverageRange");
			CoverageRangeDependsOnCeilingHeight = reader.GetBool("DependsOnCeilingHeight");
			this.TechType = (TechType)reader.GetNotNullUInt32("TechTypeId");
			this.SensorLensAngleType = (SensorLensAngleType)reader.GetNotNullUInt32("SENSORLENSANGLETYPEID");
			this.VoltageTypes = (VoltageTypes)reader.GetNotNullUInt32("VOLTAGETYPES");
			this.SensorUsageType = (SensorUsageType)reader.GetNotNullUInt32("SensorUsageType");
		}

		public static SensorFilterInfo Fetch(uint id)
		{
			var sensorFilterInfo = (SensorFilterInfo) ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.SensorFilterInfo, id);
			if (sensorFilterInfo == null)
			{
				sensorFilterInfo = new SensorFilterInfo();
				sensorFilterInfo.DBFetch(id);
				// Missing rows yield null and are not cached, so later calls query again.
				if (!sensorFilterInfo.HasValidId)
				{
					sensorFilterInfo = null;
				}
				else
				{
					ModelInfoController.GetController().ModelInfoObjectCache.Add(sensorFilterInfo);
				}
			}
			return sensorFilterInfo;
		}

		protected override void DBFetch(uint id)
		{
			using (var dataBroker = DataAccessManager.NewModelInfoProvider("sel_SensorFilterInfo"))
			{
				dataBroker.Add("@ModelInfoID", id);
				IBelridorDataReader reader = dataBroker.ExecuteReader();
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		/// <summary>
		/// Filters the model list down to the sensor models that carry an RF shadow sensor or an RF mullion sensor,
		/// depending on the sensor type filter.
		/// </summary>
		/// <param name="modelList">The sensor filter infos to filter.</param>
		/// <param name="sensorTypeFilter">The sensor types to filter by.</param>
		/// <returns>The matching sensor filter infos, or null if the filter is neither RF shadow nor RF mullion.</returns>
		public static IEnumerable<SensorFilterInfo> GetFilteredList(System.Collections.IList modelList, SensorTypes sensorTypeFilter)
		{
			// The shadow bit is tested first, so a filter with both bits set is treated as shadow
			// only. The shadow branch checks the model's own sensor list, while the mullion branch
			// checks sensor group members and skips models with no group. Both Where calls are
			// deferred: the ModelInfo lookups and the cast of each element run only when the
			// result is enumerated, and an element that is not a SensorFilterInfo throws
			// InvalidCastException at that point.
			if ((sensorTypeFilter & SensorTypes.RFShadowSensor) == SensorTypes.RFShadowSensor)
			{
				// It is assumed single model number can have more than one shadow sensor in the list
				return ((System.Collections.IList)modelList).Cast<SensorFilterInfo>().Where(sensorFilterInfo => sensorFilterInfo.ModelInfo.SensorInfoList.Any(sensorInfo =>
																										(sensorInfo.SensorTypes & SensorTypes.RFShadowSensor) == SensorTypes.RFShadowSensor));
			}
			else if ((sensorTypeFilter & SensorTypes.RFMullionSensor) == SensorTypes.RFMullionSensor)
			{
				// It is assumed single model number can have more than one Mullion sensor in the list
				return ((System.Collections.IList)modelList).Cast<SensorFilterInfo>().Where(sensorFilterInfo => (sensorFilterInfo.ModelInfo.SensorGroupInfo != null)
																										&& sensorFilterInfo.ModelInfo.SensorGroupInfo.SensorGroupMemberInfos.Any(
																										sensorInfo => (sensorInfo.SensorTypes & SensorTypes.RFMullionSensor) == SensorTypes.RFMullionSensor));
			}

			return null;
		}
	}
}
