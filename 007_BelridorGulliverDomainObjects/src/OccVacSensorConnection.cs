/*
 * Models a sensor connection that adds an occupancy sensitivity and a timeout to the shared
 * SensorConnection behaviour. A static constructor registers the wiring rules that are checked
 * when a ReconnectSensorCommand targets this type. Edits to the two settings go through
 * SetProperty into SetPropertyInternal, which pre-validates the value, stores it and marks the
 * object dirty. The same two values are copied to targets, compared in clone checks and read back
 * from the project database. They are also written for transfer, together with the null columns of
 * the infrared and daylighting kinds. SensorSettings picks the settings object that applies,
 * trying the enclosure, then the area, then the project.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>Occupancy Vac Sensor connection domain object</summary>
	public class OccVacSensorConnection : SensorConnection
	{
		/// <summary>
		/// Runs once for the type before its first use. It registers each rule against
		/// ReconnectSensorCommand and this class, and pairs the rule with the message key reported
		/// when the rule fails.
		/// </summary>
		static OccVacSensorConnection()
		{
			SensorAssignmentToCompatibleDeviceRule.Create(typeof(ReconnectSensorCommand), typeof(OccVacSensorConnection), I18NStringKey.INVALID_SENSOR_CONNECTION);
			CanReconnectSensorOnSelectedSensorConnection.Create(typeof(ReconnectSensorCommand), typeof(OccVacSensorConnection), I18NStringKey.INVALID_SENSOR_CONNECTION);
			ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(ReconnectSensorCommand), typeof(OccVacSensorConnection), I18NStringKey.CANNOT_ASSIGN_SENSOR_POWER_SUPPLY_OUTPUT);
			CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(ReconnectSensorCommand), typeof(OccVacSensorConnection), I18NStringKey.CANNOT_ASSIGN_SENSOR_IN_INCOMPATIBLE_LINK_OTHER);
			MaxNumberOfDayLightAndOccupancySensorOnBallastLink.Create(typeof(ReconnectSensorCommand), typeof(OccVacSensorConnection), I18NStringKey.INVALID_SENSOR_CONNECTION);
			MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(ReconnectSensorCommand), typeof(OccVacSensorConnection), I18NStringKey.INVALID_SENSOR_CONNECTION_MYROOM_PRIMELINK);
			MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(OccVacSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.INVALID_SENSOR_CONNECTION);
			MaxPicoIRWallControlsOnLink.Create(typeof(OccVacSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.INVALID_SENSOR_CONNECTION_MAX_PICO_WALLCONTROLS_ONLINK);
			PhotoCellCompatibleWithDevice.Create(typeof(ReconnectSensorCommand), typeof(OccVacSensorConnection), I18NStringKey.CANNOT_ASSIGN_PHOTO_SENSOR);
			SingleRoomLinkRestrictionsRule.Create(typeof(ReconnectSensorCommand), typeof(OccVacSensorConnection), I18NStringKey.SINGLE_ROOM_NOT_ALLOWED_FOR_LINK_TYPE);

			IsSensorCompatibleToNonEcoDevice.Create(typeof(OccVacSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.CANNOT_COPY_SENSOR_IN_INCOMPATIBLE_NON_ECO_DEVICE);
			CannotAssignSensorToIncompatibleLink.Create(typeof(ReconnectSensorCommand), typeof(OccVacSensorConnection), I18NStringKey.INVALID_SENSOR_CONNECTION);
			OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(OccVacSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.PARTITION_SENSOR_DEFINED_FOR_OUTPUTS_ONLY_AREA);
			CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(ReconnectSensorCommand), typeof(OccVacSensorConnection), I18NStringKey.INVALID_SENSOR_CONNECTION);
		}

		/// <summary>
		/// Specifies the occupancy sensor sensitivity
		/// </summary>
		private MotionSensitivityType occupancySensorSensitivity = MotionSensitivityType.Null;

		/// <summary>
		/// Specifies the occupancy sensor timeout
		/// </summary>
		private uint occupancySensorTimeout = 90;

		/// <summary>
		/// Sets only the object type, so sensitivity stays Null and timeout stays 90 until other
		/// code assigns them.
		/// </summary>
		internal OccVacSensorConnection() => ObjectType = ObjectType.OccupancyVacancySensorConnection;

		private OccVacSensorConnection(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo,
			DomainDeviceBase belridorParent)
			: base(ObjectType.OccupancyVacancySensorConnection, name, sensorConnectionDetailInfo, belridorParent)
		{
			// QS product defaults to High sensitivity
			if(GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
			{
				// Any other product type keeps the Null sensitivity from the field initializer.
				occupancySensorSensitivity = MotionSensitivityType.High;
			}
		}

		/// <summary>set property inernal method</summary>
		/// <param name="propertyName">name of property</param>
		/// <param name="propertyValue">new property value</param>
		/// <returns>old value</returns>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			// Pre-validation runs before any field is touched, so a rule that throws here leaves
			// the object unchanged.
			BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
			object oldValue;
			// Only the two properties of this class are handled here; any other name falls through
			// to the base class.
			switch(propertyName)
			{
				case "OccupancySensorSensitivity":
					oldValue = OccupancySensorSensitivity;
					// Change notification and the dirty mark happen only when the value differs,
					// but the old value is returned either way.
					if(occupancySensorSensitivity != (MotionSensitivityType)propertyValue)
					{
						occupancySensorSensitivity = (MotionSensitivityType)propertyValue;
						RaisePropertyChangeAndMarkDirty(propertyName);
					}
					break;
				case "OccupancySensorTimeout":
					oldValue = OccupancySensorTimeout;
					// Unboxing needs a boxed uint; a boxed int of the same number throws
					// InvalidCastException.
					if(occupancySensorTimeout != (uint) propertyValue)
					{
						occupancySensorTimeout = (uint)propertyValue;
						RaisePropertyChangeAndMarkDirty(propertyName);
					}
					break;
				default:
					oldValue = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}
			return oldValue;
		}

		/// <summary>
		/// Copies the single child property from the current 'this' object instance to the target object instance
		/// </summary>
		/// <param name="target">object to which properties are to be copied</param>
		protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
		{
			// A target of any other type is ignored without error. Values are assigned through the
			// target's public properties, so each copy goes through SetProperty instead of writing
			// fields directly.
			OccVacSensorConnection target1 = target as OccVacSensorConnection;
			if(target1 != null)
			{
				target1.OccupancySensorSensitivity = OccupancySensorSensitivity;
				target1.OccupancySensorTimeout = OccupancySensorTimeout;
			}
		}

		/// <summary>
		/// Compares the current object instance with the clone domain object instance, and identifies whether the current object instance
		/// is a clone of the clone instance
		/// </summary>
		/// <param name="cloneDomainObject">clone domain object instance in comparison</param>
		/// <returns>true if the current instance is a clone of the clone object instance, false otherwise</returns>
		protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
		{
			// The base comparison decides first. Only when it matches are sensitivity and timeout
			// compared, and a difference in either one makes the instances not clones.
			bool isCloneOf = base.IsCloneOfInternal(cloneDomainObject);
			if(isCloneOf == true)
			{
				OccVacSensorConnection cloneOccupancySensorConnection =
					(OccVacSensorConnection)cloneDomainObject;
				if(this.OccupancySensorSensitivity != cloneOccupancySensorConnection.OccupancySensorSensitivity
					|| this.OccupancySensorTimeout != cloneOccupancySensorConnection.OccupancySensorTimeout)
				{
					isCloneOf = false;
				}
			}
			return isCloneOf;
		}

		/// <summary>
		/// Create an OccupancySensorConnection object instance
		/// </summary>
		/// <param name="name"></param>
		/// <param name="sensorConnectionDetailInfo">Sensor connection detail info of the Room Occupancy Sensor</param>
		/// <param name="belridorParent">Reference to DomainObjectBase representing parent of the occupancy sensor</param>
		/// <returns>Occupancy Sensor Connection instance</returns>
		internal static OccVacSensorConnection Create(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo,
			DomainDeviceBase belridorParent)
		{
			// Goes through the private constructor, so the product-type sensitivity default
			// applies to every instance made here.
			return new OccVacSensorConnection(name, sensorConnectionDetailInfo, belridorParent);
		}

		/// <summary>
		/// Writes this kind's columns and then the null columns of the infrared and daylighting
		/// kinds, so the written record carries every sensor column whatever the kind.
		/// </summary>
		protected override void WriteSensorConnectionSpecificProperties(IWriter writer)
		{
			// Contact Closure Input
			writer.Write("ContactClosureInputNormalState", (byte)0x00);
			// OccupancySensorTimeoutInTensOfSeconds
			writer.Write("OccupancySensorTimeoutInTensOfSeconds", occupancySensorTimeout);
			// The enum is narrowed to a byte for transfer.
			writer.Write("OccupancySensorSensitivity", (byte) OccupancySensorSensitivity);
			// Null values for properties that don't apply.
			writer.Write("ProgrammingModelID", (uint?)null);
			// This is needed to convert the sensor type as "Occupancy_Vacancy" sensor type before transfer since the Assigned sensor type is store as "General Purpose" sensor type
			// in the project file as these sensors were introduced later in the occupancy model
			writer.Write("AssignedSensorType", (byte)SensorTypesForProcessor.QSOccVacForProcessor);
			InfraredSensorConnection.WriteNullProperties(writer);
			DaylightingSensorConnection.WriteNullProperties(writer);
		}

		/// <summary>
		/// Writes only the sensitivity column, as zero, and no timeout column.
		/// </summary>
		internal static void WriteNullProperties(IWriter writer)
		{
			// OccupancySensorSensitivity
			writer.Write("OccupancySensorSensitivity", (byte)0x00);
		}

		protected override void SetSensorConnectionSpecificProperties(IBelridorDataReader reader)
		{
			// A null column leaves the sensitivity at whatever it held before loading.
			byte? intermediate = reader.GetNullableByte("OccupancySensorSensitivity");
			if (intermediate != null)
			{
				OccupancySensorSensitivity = (MotionSensitivityType)intermediate;
			}
			// The timeout column must not be null. Both values are assigned through the
			// properties, not the fields.
			OccupancySensorTimeout = reader.GetNotNullUInt32("OccSensorTimeoutInTensOfSecs");
		}

		/// <summary>
		/// Gets or sets occupancy sensor sensitivity
		/// </summary>
		public MotionSensitivityType OccupancySensorSensitivity
		{
			get { return occupancySensorSensitivity; }
			set { SetProperty("OccupancySensorSensitivity", value); }
		}

		/// <summary>
		/// Gets or sets occupancy sensor Timeout
		/// </summary>
		public uint OccupancySensorTimeout
		{
			get { return occupancySensorTimeout; }
			set { SetProperty("OccupancySensorTimeout", value); }
		}

		/// <summary>
		/// Gets the sensor settings for the Occupancy Vacancy Sensor
		/// </summary>
		/// <remarks>
		/// Resolves the 'SensorSettings' for occupancy sensor based on the following hierarchy:
		/// if (EnclosureDevice.SensorSettings != null) 'SensorSetting</c> = EnclosureDevice.SensorSettings
		/// else if (Area.SensorSettings != null) 'SensorSetting = Area.SensorSettings
		/// else 'SensorSettings</c> = Project.SensorSettings</remarks>
		public SensorSettings SensorSettings
		{
			get
			{
				// Stays null when the parent is not an EnclosureDevice or its device class does
				// not support local occupancy.
				SensorSettings sensorSettings = null;
				EnclosureDevice enclosureDevice = BelridorParent as EnclosureDevice;
				if (enclosureDevice != null && enclosureDevice.DeviceClassType.IsLocalOccupancySupported())
				{
					if (enclosureDevice.SensorSettings != null)
					{
						sensorSettings = enclosureDevice.SensorSettings;
					}
					else
					{
						// Falls back to the nearest Area ancestor and then to the project. For
						// example, an enclosure with no settings inside an area that has settings
						// yields the area's settings.
						Area roomArea = GetAncestorObject(ObjectType.Area) as Area;
						if (roomArea != null && roomArea.SensorSettings != null)
						{
							sensorSettings = roomArea.SensorSettings;
						}
						else
						{
							sensorSettings = Project.Fetch().SensorSettings;
						}
					}
				}
				return sensorSettings;
			}
		}
	}
}
