/*
 * Holds one sensor connection row that belongs to a SensorConnectionInfo and is built only by
 * CreateNew, from a reader row the parent is already on. Scalar columns are read once. The owning
 * ModelInfo, the connection positions and the sensor-type-to-component-number map are each loaded
 * on first access and kept in their fields. The map feeds two lookups: GetComponentNumber picks a
 * component for given sensor types and otherwise falls back to an offset from the model's first
 * sensor connection, and GetSensorTypes narrows this connection's types to those whose component
 * the platform marks usable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public class SensorConnectionDetailInfo : ModelInfoObjectBase
	{
		private SensorConnectionDetailInfo()
			: base(ModelInfoObjectType.SensorConnectionDetailInfo)
		{
		}

		/// <summary>
		/// If a button is on a sensor connection the engraved value is required on a visor controller even if
		/// objects are not being assigned to the button.  Required determines if the <see cref="ButtonComponentNumberBase"/>
		/// is needed for specific button engraved values.
		/// </summary>
		public uint ButtonComponentNumberBase
		{
			// A null column reads as 0, so callers cannot tell a stored 0 from a missing value.
			get { return buttonComponentNumberBase.HasValue ? buttonComponentNumberBase.Value : 0; }
		}

		public uint ButtonGroupComponentNumber
		{
			get { return buttonGroupComponentNumber.HasValue ? buttonGroupComponentNumber.Value : 0; }
		}

		public uint ComponentNumberOffset
		{
			get { return componentNumberOffset; }
		}

		public SensorTypes DefaultSensorType
		{
			get { return defaultSensorType; }
		}

		public uint GroupNumber
		{
			get { return groupNumber; }
		}

		// named by 033's WiredInputSensorAccessor: a connection whose detail carries a group number names a device group
		public DeviceModelViewGroup DeviceGroup => groupNumber == 0 ? DeviceModelViewGroup.NA : DeviceModelViewGroup.Grouped;

		public bool IsContactClosureInputSensorConnection
		{
			get
			{
				// True when any one of the five flags is set; other flags may be present as well.
				return (sensorTypes & (SensorTypes.Occupancy | SensorTypes.Partition | SensorTypes.ContactClosureInput | SensorTypes.FullSecurity | SensorTypes.FlashSecurity))
					!= SensorTypes.None;
			}
		}

		/// <summary>
		/// Part of the solution to resolve Bug 68077[SA] Plus drops Load Leakage items in the load schedule if you change the control type to Vacancy
		/// </summary>
		public bool IsOccupancyOnlySensorConnection
		{
			get
			{
				// Occupancy is one of the contact closure flags, so this is true exactly when the
				// Occupancy flag is set, whatever other flags come with it.
				return this.IsContactClosureInputSensorConnection && ((this.sensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy);
			}
		}

		public uint MaximumNumberOfSensorsOnConnection
		{
			get { return maximumNumberOfSensorsOnConnection; }
		}

		public ModelInfo ModelInfo
		{
			get
			{
				// Resolved once from modelInfoId through the controller, then kept in the field
				// for later calls.
				if (modelInfo == null)
				{
					modelInfo = ModelInfoController.GetController().GetModelInfo(modelInfoId);
				}

				return modelInfo;
			}
		}

		public uint ProcessorSensorConnectionNumber
		{
			get
			{
				// Falls back to this connection's own number when the column was null.
				return processorSensorConnectionNumber.HasValue ? processorSensorConnectionNumber.Value : SensorConnectionNumber;
			}
		}

		public SensorConnectionInfo SensorConnectionInfo
		{
			get { return sensorConnectionInfo; }
		}

		public uint SensorConnectionNumber
		{
			get { return sensorConnectionNumber; }
		}

		public ReadOnlyCollection<SensorConnectionPositionInfo> SensorConnectionPositionInfoList
		{
			get
			{
				// Loaded on first access only. The query needs the parent that CreateNew sets and
				// this connection's number, and every call wraps the same list read-only.
				if(sensorConnectionPositionInfoList == null)
				{
					sensorConnectionPositionInfoList = new List<SensorConnectionPositionInfo>();
					using (var dataBroker = DataAccessManager.NewModelInfoProvider("sel_SnsrConPosForSnsrConNum"))
					{
						dataBroker.Add("@SensorConnectionInfoID", SensorConnectionInfo.Id);
						dataBroker.Add("@SensorConnectionNumber", SensorConnectionNumber);
						IBelridorDataReader reader = dataBroker.ExecuteReader();
						while (reader.Read())
						{
							sensorConnectionPositionInfoList.Add(SensorConnectionPositionInfo.CreateNew(reader));
						}
					}
				}

				return sensorConnectionPositionInfoList.AsReadOnly();
			}
		}

		public SensorTypes SensorTypes
		{
			get { return sensorTypes; }
		}

		private Dictionary<SensorTypes, ushort> SensorTypeToComponentNumberMap
		{
			get
			{
				if(sensorTypeToComponentNumberMap == null)
				{
					sensorTypeToComponentNumberMap = new Dictionary<SensorTypes, ushort>();
					using (var dataBroker = DataAccessManager.NewModelInfoProvider("sel_SnsrConSnsrTypeCompNumMap"))
					{
						dataBroker.Add("@SensorConnectionInfoID", SensorConnectionInfo.Id);
						dataBroker.Add("@InpSensorConnectionNumber", SensorConnectionNumber);
						IBelridorDataReader reader = dataBroker.ExecuteReader();
						while (reader.Read())
						{
							// Dictionary.Add throws ArgumentException if the query returns the
							// same SensorTypeID twice.
							sensorTypeToComponentNumberMap.Add((SensorTypes)reader.GetNotNullUInt32("SensorTypeID"), reader.GetNotNullUInt16("ComponentNumber"));
						}
					}
				}

				return sensorTypeToComponentNumberMap;
			}
		}

		public bool TransferToProcessor
		{
			get { return transferToProcessor; }
		}

        public bool IsOptional
        {
            get
            {
                bool optional = false; 

                // Only residential HVAC controllers can make a connection optional, and only the
                // connection numbered CoolOnlySensorConnectionNumber.
                if((this.ModelInfo.IsResidentialHVACController()))
                {
                    if (this.SensorConnectionNumber == CoolOnlySensorConnectionNumber)
                        optional = true;
                }
                return optional;
            }
        }

        internal static SensorConnectionDetailInfo CreateNew(SensorConnectionInfo sensorConnectionInfo, IBelridorDataReader reader)
		{
			// The parent is set before InitializeFromDatabase so that the lazy queries using
			// SensorConnectionInfo.Id work; the caller owns the reader and its current row.
			SensorConnectionDetailInfo newSCDI = new SensorConnectionDetailInfo() {sensorConnectionInfo = sensorConnectionInfo};
			newSCDI.InitializeFromDatabase(reader);

			return newSCDI;
		}

		public ushort GetComponentNumber()
		{
			// Component numbers count from the model's first sensor connection with a 1-based
			// offset, so first 100 and offset 3 give 102. The cast to ushort keeps only the low 16
			// bits.
			return (ushort)(ModelInfo.SensorConnectionInfo.ComponentNumberOfFirstSensorConnection + this.ComponentNumberOffset - 1);
		}

		public ushort GetComponentNumber(SensorTypes sensorTypes)
		{
			// Returns the component of the first key that shares any flag with the argument, in
			// the map's enumeration order; when several keys overlap, that order decides which one
			// wins.
			foreach (SensorTypes key in SensorTypeToComponentNumberMap.Keys)
			{
				if ((sensorTypes & key) != SensorTypes.None)
				{
					return SensorTypeToComponentNumberMap[key];
				}
			}

			// Used when no key overlaps or the map is empty.
			return GetComponentNumber();
		}

		/// <summary>
		/// Gets the filtered sensor types based on latest usable component list from platform.
		/// </summary>
		/// <param name="componentNumberArray">latest usable component list from platform.</param>
		/// <returns>The list of sensor type that match with the latest usable component.</returns>
		public SensorTypes GetSensorTypes(BitArray componentNumberArray)
		{
			SensorTypes newSensorTypes = SensorTypes.None;
			// Get all the sensor types based on the latest usable component from platform.
			foreach (KeyValuePair<SensorTypes, ushort> keyValuePair in this.SensorTypeToComponentNumberMap)
			{
				// Component numbers are 1-based and the BitArray is 0-based, so component 5 reads
				// bit 4. A component of 0, or one beyond the array length, makes the indexer throw
				// ArgumentOutOfRangeException. A key is kept only if all its flags lie within this
				// connection's SensorTypes.
				if (componentNumberArray[keyValuePair.Value - 1] && (this.SensorTypes & keyValuePair.Key) == keyValuePair.Key)
				{
					newSensorTypes |= keyValuePair.Key;
				}
			}

			return newSensorTypes;
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			componentNumberOffset = (uint)reader.GetNotNullUInt32("ComponentNumberOffset");
			maximumNumberOfSensorsOnConnection = (uint)reader.GetNotNullUInt32("MaxNumberOfSensorsOnConnection");
			modelInfoId = (uint)reader.GetNotNullUInt32("ModelInfoID");
			// The nullable columns here keep null so the properties above can apply their
			// fallbacks.
			processorSensorConnectionNumber = reader.GetUInt32("ProcessorSensorConnectionNumber");
			sensorConnectionNumber = (uint)reader.GetNotNullUInt32("SensorConnectionNumber");
			defaultSensorType = (SensorTypes)reader.GetNotNullUInt32("DefaultSensorTypeID");
			groupNumber = (uint)reader.GetNotNullUInt32("GroupNumber");
			buttonGroupComponentNumber = reader.GetUInt32("ButtonGroupComponentNumber");
			buttonComponentNumberBase = reader.GetUInt32("ButtonComponentNumberBase");
			sensorTypes = (SensorTypes)reader.GetNotNullUInt32("SensorTypes");
			transferToProcessor = reader.GetBool("TransferToProcessor");
		}		
		#region equals

		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
		/// </summary>
		/// <returns>
		/// true if the specified object  is equal to the current object; otherwise, false.
		/// </returns>
		/// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
		public override bool Equals(object obj)
		{
			SensorConnectionDetailInfo objectToCompare = obj as SensorConnectionDetailInfo;

			// Two details are equal when they share the model id and the connection number; the
			// parent and all other columns are ignored.
			return objectToCompare != null && objectToCompare.modelInfoId == modelInfoId &&
				   objectToCompare.SensorConnectionNumber == SensorConnectionNumber;
		}
		
		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion

		private uint? buttonComponentNumberBase;
		private uint? buttonGroupComponentNumber;
		private uint componentNumberOffset;
		private SensorTypes defaultSensorType;
		private uint groupNumber;
		private uint maximumNumberOfSensorsOnConnection;
		private ModelInfo modelInfo;
		private uint modelInfoId;
		private uint? processorSensorConnectionNumber;
		private SensorConnectionInfo sensorConnectionInfo;
		private uint sensorConnectionNumber;
		private List<SensorConnectionPositionInfo> sensorConnectionPositionInfoList;
		private Dictionary<SensorTypes, ushort> sensorTypeToComponentNumberMap;
		private SensorTypes sensorTypes;
		private bool transferToProcessor;
		private const int CoolOnlySensorConnectionNumber = 17; //This sensor connection is optional for all residential HVAC controllers.
		
	}
}
