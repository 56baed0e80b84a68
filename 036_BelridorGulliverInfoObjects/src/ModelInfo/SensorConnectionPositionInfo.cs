/*
 * Describes where a sensor connection sits (left and top position and physical connection type)
 * and, on first access, the engraving positions attached to it. Instances are shared through the
 * model-info cache, keyed by SensorConnectionPositionInfoID, and enter it two ways: CreateNew
 * builds one from a reader row a caller has already positioned, such as the detail's position
 * list, and Fetch queries a single row by id. Either way, a cached instance is returned before any
 * row is read again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public class SensorConnectionPositionInfo : ModelInfoObjectBase
	{
		private SensorConnectionPositionInfo()
			: base(ModelInfoObjectType.SensorConnectionPositionInfo)
		{
		}

		public float LeftPosition
		{
			get { return leftPosition; }
		}

		public PhysicalSensorConnectionType PhysicalSensorConnectionType
		{
			get { return physicalSensorConnectionType; }
		}

		public float TopPosition
		{
			get { return topPosition; }
		}

		public ReadOnlyCollection<EngravingPositionInfo> EngravingPositionInfoList
		{
			get
			{
				// Loaded once per instance using this object's Id; later calls wrap the same list
				// read-only.
				if(engravingPositionInfoList == null)
				{
					engravingPositionInfoList = new List<EngravingPositionInfo>();
					using (var dataBroker = DataAccessManager.NewModelInfoProvider("sel_EngrPosInfosForSConPosInfo"))
					{
						dataBroker.Add("@SensorConnectionPositionInfoID", Id);
						IBelridorDataReader reader = dataBroker.ExecuteReader();
						while (reader.Read())
						{
							engravingPositionInfoList.Add(EngravingPositionInfo.CreateNew(reader));
						}
					}
				}

				return engravingPositionInfoList.AsReadOnly();
			}
		}

		internal static SensorConnectionPositionInfo CreateNew(IBelridorDataReader reader)
		{
			// On a cache hit the rest of the current row is ignored, so the cached values win.
			SensorConnectionPositionInfo sensorConnectionPositionInfo = (SensorConnectionPositionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.SensorConnectionPositionInfo,
				 reader.GetNotNullUInt32("SensorConnectionPositionInfoID"));
			
			// Unlike Fetch, no HasValidId check is made here; the caller's row is taken as given.
			if (sensorConnectionPositionInfo == null)
			{
				sensorConnectionPositionInfo = new SensorConnectionPositionInfo();
				sensorConnectionPositionInfo.InitializeFromDatabase(reader);
				ModelInfoController.GetController().ModelInfoObjectCache.Add(sensorConnectionPositionInfo);
			}

			return sensorConnectionPositionInfo;
		}

		public static SensorConnectionPositionInfo Fetch(uint id)
		{
			var sensorConnectionPositionInfo = (SensorConnectionPositionInfo) ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.SensorConnectionPositionInfo, id);
			if (sensorConnectionPositionInfo == null)
			{
				sensorConnectionPositionInfo = new SensorConnectionPositionInfo();
				sensorConnectionPositionInfo.DBFetch(id);
				// When no row is found, null is returned and nothing is cached, so the next call
				// queries again.
				if (!sensorConnectionPositionInfo.HasValidId)
				{
					sensorConnectionPositionInfo = null;
				}
				else
				{
					ModelInfoController.GetController().ModelInfoObjectCache.Add(sensorConnectionPositionInfo);
				}
			}
			return sensorConnectionPositionInfo;
		}

		protected void DBFetch(uint id)
		{
			using (var dataBroker = DataAccessManager.NewModelInfoProvider("sel_SensorConPositionInfo"))
			{
				dataBroker.Add("@SensorConnectionPositionInfoID", id);
				IBelridorDataReader reader = dataBroker.ExecuteReader();
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Id is set here and serves both as the cache key and as the parameter of the
			// engraving query.
			Id = (uint)reader.GetNotNullUInt32("SensorConnectionPositionInfoID");
			leftPosition = (float)reader.GetFloat("LeftPosition");
			physicalSensorConnectionType = (PhysicalSensorConnectionType)reader.GetNotNullUInt32("PhysicalSensorConnectionTypeID");
			topPosition = (float)reader.GetFloat("TopPosition");
		}
		private float leftPosition;
		private PhysicalSensorConnectionType physicalSensorConnectionType;
		private float topPosition;
		private List<EngravingPositionInfo> engravingPositionInfoList;
	}
}
