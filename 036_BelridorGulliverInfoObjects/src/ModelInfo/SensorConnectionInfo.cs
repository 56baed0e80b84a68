/*
 * Loads one sensor connection record per id and caches it in the shared model-info cache. Fetch
 * returns null and caches nothing when the row lacks a valid id or is flagged obsolete, so such
 * ids are queried again on each call. Details are loaded once, on first access of
 * SensorConnectionDetailInfoList, with obsolete rows skipped. Each detail is created with this
 * object as its parent, and the detail's own lazy queries depend on that parent. Detail component
 * offsets count from ComponentNumberOfFirstSensorConnection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public class SensorConnectionInfo : ModelInfoComponentObjectBase
	{
		
		private SensorConnectionInfo()
			: base(ModelInfoObjectType.SensorConnectionInfo)
		{
		}

		public uint ComponentNumberOfFirstSensorConnection
		{
			get { return componentNumberOfFirstSensorConnection; }
		}

		public ReadOnlyCollection<SensorConnectionDetailInfo> SensorConnectionDetailInfoList
		{
			get
			{
				if (sensorConnectionDetailInfoList == null)
				{
					sensorConnectionDetailInfoList = new List<SensorConnectionDetailInfo>();
					using (var dataBroker = DataAccessManager.NewModelInfoProvider("sel_SensorConnectionInfoDetails"))
					{
						dataBroker.Add("@SensorConnectionInfoID", Id);
						// ModelInfo must resolve here, because its Id narrows the detail rows to
						// this model.
						dataBroker.Add("@MODELINFOID", ModelInfo.Id);
						IBelridorDataReader reader = dataBroker.ExecuteReader();
						while (reader.Read())
						{
							// Fetch DetailInfoList if its not obsolete
							if (!reader.GetBool("IsObsolete"))
							{
								// CreateNew reads the reader's current row, so details must be
								// built inside this loop while the row is current.
								sensorConnectionDetailInfoList.Add(SensorConnectionDetailInfo.CreateNew(this, reader));
							}
						}
					}
				}

				return sensorConnectionDetailInfoList.AsReadOnly();
			}
		}

		public double EngravableWidth
		{
			get { return engravableWidth; }
		}

		public int MaximumRelaySensorLimit
		{
			get { return maximumRelaySensorLimit; }
		}

		public int MaximumNonRelaySensorLimit
		{
			get { return maximumNonRelaySensorLimit; }
		}

		public int MaximumPhotoSensorLimit
		{
			get { return maximumPhotoSensorLimit; }
		}

		public override ComponentType ComponentType
		{
			get { return ComponentType.SensorConnection; }
		}

		public static SensorConnectionInfo Fetch(uint id)
		{
			var sensorConnectionInfo = (SensorConnectionInfo) ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.SensorConnectionInfo, id);
			if (sensorConnectionInfo == null)
			{
				sensorConnectionInfo = new SensorConnectionInfo();
				sensorConnectionInfo.DBFetch(id);
				if (!sensorConnectionInfo.HasValidId || sensorConnectionInfo.isObsolete)
				{
					sensorConnectionInfo = null;
				}
				else
				{
					ModelInfoController.GetController().ModelInfoObjectCache.Add(sensorConnectionInfo);
				}
			}
			return sensorConnectionInfo;
		}

		protected void DBFetch(uint id)
		{
			using (var dataBroker = DataAccessManager.NewModelInfoProvider("sel_SensorConnectionInfo"))
			{
				dataBroker.Add("@SensorConnectionInfoID", id);
				IBelridorDataReader reader = dataBroker.ExecuteReader();
				// If no row comes back, InitializeFromDatabase never runs and all fields keep
				// their defaults; Fetch's HasValidId check then decides whether the object is
				// kept.
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			Id = (uint)reader.GetNotNullUInt32("SensorConnectionInfoID");
			SetModelInfo((uint)reader.GetNotNullUInt32("ModelInfoID"));
			componentNumberOfFirstSensorConnection = (uint)reader.GetNotNullUInt32("ComponentNumberOfFirstSensorCon");
			maximumRelaySensorLimit = reader.GetNotNullInt32("MaximumRelaySensorLimit");
			maximumNonRelaySensorLimit = reader.GetNotNullInt32("MaximumNonRelaySensorLimit");
			maximumPhotoSensorLimit = reader.GetNotNullInt32("MAXIMUMPHOTOCELLLIMIT");
			isObsolete = reader.GetBool("IsObsolete");
		}
		private uint componentNumberOfFirstSensorConnection;
		private List<SensorConnectionDetailInfo> sensorConnectionDetailInfoList;
		/// <summary>
		/// A constant, so every instance reports the same engravable width whatever its model.
		/// </summary>
		private const double engravableWidth = 53.361;
		private int maximumRelaySensorLimit;
		private int maximumNonRelaySensorLimit;
		private int maximumPhotoSensorLimit;
		private bool isObsolete;
	}
}
