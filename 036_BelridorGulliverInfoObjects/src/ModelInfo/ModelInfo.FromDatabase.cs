/*
 * Fills a model catalogue object from one reader row. Plain columns are copied or cast to enums,
 * and optional string keys are read only when their ID column holds a value. The appearance enum
 * is rebuilt by reflection from a stored type name and member name. Every related detail record is
 * wrapped in a ReferenceLazyLoad that pairs the row's nullable key column with that detail type's
 * Fetch method. Order matters in two places: Id must be set before the extended-properties
 * reference that uses it, and the appearance must be resolved before its type infos are built.
 */
using System;
using System.Data;
using System.Text;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Linq.Expressions;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	public partial class ModelInfo : ModelInfoObjectBase
	{
		/// <summary>
		/// Overrides the base hook that supplies a positioned reader; every field is assigned from
		/// that single row.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Set first because deviceExtendedPropertiesInfo near the end is keyed by this.Id
			// rather than by a column.
			this.Id = reader.GetNotNullUInt32("ModelInfoID");
			// Trim drops padding, so "ABC  " is stored as "ABC".
			this.belridorModelNumberBase = reader.GetNotNullString("BelridorModelNumberBase").Trim();
			// The ID column is tested first so the not-null key getter runs only when an ID
			// exists; otherwise the key field is left unassigned.
			if (reader.GetInt32("BelridorModelNumberBaseStringID").HasValue == true)
			{
				this.belridorModelNumberBaseStringKey = reader.GetNotNullI18NStringKey("BelridorModelNumberBaseStringKey", "BelridorModelNumberBaseStringID");
			}

			// Unlike the optional keys around it, the description key has no guard, so every row
			// is expected to carry one.
			this.descriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
			this.isModelInactive = reader.GetBool("IsModelInactive");
			this.isModelVirtual = reader.GetBool("IsModelVirtual");
			this.maximumPower = reader.GetNotNullUInt32("MaximumPower");
			// A null column maps to the enum's zero value. Otherwise the column is read a second
			// time and cast through int, so a stored 3 becomes the flag combination with value 3.
			if (reader.GetUInt32("VoltageTypes").HasValue == false)
			{
				this.voltageTypes = default(VoltageTypes);
			}
			else
			{
				this.voltageTypes = (VoltageTypes)(int)reader.GetNotNullUInt32("VoltageTypes");
			}

			// Enum casts do not validate, so a number with no named member is kept as a bare
			// numeric value.
			this.priceGroupType = (PriceGroupType)(int)reader.GetNotNullUInt32("PriceGroupTypeID");
			if (reader.GetInt32("ToolboxNameStringID").HasValue == true)
			{
				this.toolboxNameStringKey = reader.GetNotNullI18NStringKey("ToolboxNameStringKey", "ToolboxNameStringID");
			}

			// The type name is kept as read and may be null or empty. The member name is trimmed
			// only when it is non-empty.
			this.modelAppearanceEnumerationName = reader.GetString("ModelAppearanceEnumerationName");
			if (string.IsNullOrEmpty(reader.GetString("ModelAppearanceEnumerationValue")) == false)
			{
				this.modelAppearanceEnumerationValue = reader.GetString("ModelAppearanceEnumerationValue").Trim();
			}

			// Appearance resolution needs both parts. Type.GetType with throwOnError false returns
			// null for an unknown type, and a name that is not assembly-qualified is only searched
			// in the calling assembly and the core library. Enum.IsDefined with a string matches
			// member names exactly, so Enum.Parse cannot throw here. A numeric string such as "2"
			// fails that check, and modelAppearance then stays null.
			if (string.IsNullOrEmpty(this.modelAppearanceEnumerationName) == false
				&& string.IsNullOrEmpty(this.modelAppearanceEnumerationValue) == false)
			{
				Type type = Type.GetType(this.modelAppearanceEnumerationName, false);
				if (type != null)
				{
					if (Enum.IsDefined(type, this.modelAppearanceEnumerationValue) == true)
					{
						this.modelAppearance = (Enum)Enum.Parse(type, this.modelAppearanceEnumerationValue);
					}
				}
			}

			// A null column maps explicitly to SystemTypes.None.
			if (reader.GetUInt32("SystemTypes").HasValue == false)
			{
				this.systemTypes = SystemTypes.None;
			}
			else
			{
				this.systemTypes = (SystemTypes)(int)reader.GetNotNullUInt32("SystemTypes");
			}

			// The nullable value is unwrapped by the explicit enum cast, which would throw on
			// null; the HasValue check keeps that from happening.
			if (reader.GetUInt32("PackagingRequirementTypeID").HasValue == true)
			{
				this.PackagingRequirementType = (PackagingRequirementType)reader.GetUInt32("PackagingRequirementTypeID");
			}

			// A null count is treated as 0.
			this.productGroupMemberListCount = reader.GetUInt32("ProductGroupMemberListCount") ?? 0;
			this.voltageTypeListID = reader.GetNotNullUInt32("VoltageTypeID");
			// When the column is null, modelinfoListType keeps whatever value it had before this
			// call.
			if (reader.GetUInt32("ModelInfoListTypeID").HasValue == true)
			{
				this.modelinfoListType = reader.GetNotNullUInt32("ModelInfoListTypeID");
			}

			this.rFRange = reader.GetFloat("RFRange");

			// Reads ModelAppearance, so this must stay after the reflection step above; without a
			// resolved appearance no type infos are built.
			if (this.ModelAppearance != null)
			{
				this.InitializeAppearanceTypeInfos();
			}

			// Pairs the nullable key column with the Fetch method for that detail type. The same
			// pattern repeats for every detail reference below, so a null column gives a reference
			// with a null key.
			this.plugTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.PlugTypeInfo>(
																	reader.GetUInt32("PlugTypeInfoID"),
																	InfoObjects.ModelInfo.PlugTypeInfo.Fetch);

			this.packageInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.PackageInfo>(
																	reader.GetUInt32("PackageInfoID"),
																	InfoObjects.ModelInfo.PackageInfo.Fetch);

			// Points at another row of this same class, so this uses ModelInfo's own Fetch.
			this.productGroupModelInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo>(
																	reader.GetUInt32("ProductGroupModelInfoID"),
																	Fetch);

			this.remoteSwitchLegControllerInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.RemoteSwitchLegControllerInfo>(
																	reader.GetUInt32("RemoteSwitchLegControllerInfoID"),
																	InfoObjects.ModelInfo.RemoteSwitchLegControllerInfo.Fetch);

			this.loadInterfaceInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.LoadInterfaceInfo>(
																	reader.GetUInt32("LoadInterfaceInfoID"),
																	InfoObjects.ModelInfo.LoadInterfaceInfo.Fetch);

			this.accessoryInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.AccessoryInfo>(
																	reader.GetUInt32("AccessoryInfoID"),
																	InfoObjects.ModelInfo.AccessoryInfo.Fetch);

			this.ballastInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.BallastInfo>(
																	reader.GetUInt32("BallastInfoID"),
																	InfoObjects.ModelInfo.BallastInfo.Fetch);

			this.controlStationDeviceInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, ControlStationDeviceInfo>(
																	reader.GetUInt32("ControlStationDeviceInfoID"),
																	InfoObjects.ModelInfo.ControlStationDeviceInfo.Fetch);

			this.enclosureDeviceInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, EnclosureDeviceInfo>(
																	reader.GetUInt32("EnclosureDeviceInfoID"),
																	InfoObjects.ModelInfo.EnclosureDeviceInfo.Fetch);

			this.enclosureInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.EnclosureInfo>(
																	reader.GetUInt32("EnclosureInfoID"),
																	InfoObjects.ModelInfo.EnclosureInfo.Fetch);

			this.keypadControllerInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, KeypadControllerInfo>(
																	reader.GetUInt32("KeypadControllerInfoID"),
																	InfoObjects.ModelInfo.KeypadControllerInfo.Fetch);

			this.ledControllerInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.LedControllerInfo>(
																	reader.GetUInt32("LEDControllerInfoID"),
																	InfoObjects.ModelInfo.LedControllerInfo.Fetch);

			// The column string differs in spelling and casing from the field name; it must match
			// the query's column name exactly as written.
			this.nonSystemContactClosureOutputInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.NonSystemContactClosureOutputInfo>(
																	reader.GetUInt32("NonSystemCcoInfoId"),
																	InfoObjects.ModelInfo.NonSystemContactClosureOutputInfo.Fetch);

			this.oneWayTransmitterInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.OneWayTransmitterInfo>(
																	reader.GetUInt32("OneWayTransmitterInfoID"),
																	InfoObjects.ModelInfo.OneWayTransmitterInfo.Fetch);

			this.powerSupplyInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.PowerSupplyInfo>(
																	reader.GetUInt32("PowerSupplyInfoID"),
																	InfoObjects.ModelInfo.PowerSupplyInfo.Fetch);

			this.processorInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.ProcessorInfo>(
																	reader.GetUInt32("ProcessorInfoID"),
																	InfoObjects.ModelInfo.ProcessorInfo.Fetch);

			this.rfMapInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.RFMapInfo>(
																	reader.GetUInt32("RFMapInfoID"),
																	InfoObjects.ModelInfo.RFMapInfo.Fetch);

			this.sceneControllerInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.SceneControllerInfo>(
																	reader.GetUInt32("SceneControllerInfoID"),
																	InfoObjects.ModelInfo.SceneControllerInfo.Fetch);

			this.sensorConnectionInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.SensorConnectionInfo>(
																	reader.GetUInt32("SensorConnectionInfoID"),
																	InfoObjects.ModelInfo.SensorConnectionInfo.Fetch);

			this.wirelessTransmitterInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.WirelessTransmitterInfo>(
																	reader.GetUInt32("WirelessTransmitterInfoID"),
																	InfoObjects.ModelInfo.WirelessTransmitterInfo.Fetch);

			// The field name spells out the abbreviated column name; keep the column string
			// unchanged when editing.
			this.cyanMagentaYellowKeyColorTableInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, CyanMagentaYellowKeyColorTableInfo>(
																	reader.GetUInt32("CmykColorTableInfoId"),
																	CyanMagentaYellowKeyColorTableInfo.Fetch);

			this.ceilingDeviceInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.CeilingDeviceInfo>(
																	reader.GetUInt32("CeilingDeviceInfoID"),
																	InfoObjects.ModelInfo.CeilingDeviceInfo.Fetch);

			// Here too the column string is shorter than the field name it feeds.
			this.hvacScheduleEventComponentInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.HvacScheduleEventComponentInfo>(
																    reader.GetUInt32("HvacScheduleEventCompInfoID"),
																    HvacScheduleEventComponentInfo.Fetch);

			this.touchScreenDeviceInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.TouchscreenDeviceInfo>(
																reader.GetUInt32("TouchscreenDeviceInfoID"),
																InfoObjects.ModelInfo.TouchscreenDeviceInfo.Fetch);

			this.irKeypadInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.IRKeypadInfo>(
																reader.GetUInt32("IRKeypadInfoID"),
																InfoObjects.ModelInfo.IRKeypadInfo.Fetch);

			this.ledFixtureInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.LedFixtureInfo>(
																reader.GetUInt32("LedFixtureInfoID"),
																InfoObjects.ModelInfo.LedFixtureInfo.Fetch);

			this.temperatureUnitInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.TemperatureUnitInfo>(
																reader.GetUInt32("TemperatureUnitInfoID"),
																InfoObjects.ModelInfo.TemperatureUnitInfo.Fetch);

			this.rfControllerInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.RFControllerInfo>(
																reader.GetUInt32("RFControllerInfoID"),
																InfoObjects.ModelInfo.RFControllerInfo.Fetch);

			this.speakerInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.SpeakerInfo>(
																reader.GetUInt32("SpeakerInfoID"),
																InfoObjects.ModelInfo.SpeakerInfo.Fetch);

			this.displayComponentInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.DisplayComponentInfo>(
																reader.GetUInt32("DisplayComponentInfoID"),
																InfoObjects.ModelInfo.DisplayComponentInfo.Fetch);

			this.aldSensorInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.ALDSensorInfo>(
																reader.GetUInt32("ALDSensorInfoID"),
																InfoObjects.ModelInfo.ALDSensorInfo.Fetch);

			// Keyed by the row's own ModelInfoID rather than a separate foreign key, so this
			// lookup is by model.
			qsSliderFilterInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, QSSliderFilterInfo>(
																reader.GetUInt32("ModelInfoID"),
																QSSliderFilterInfo.Fetch);


			this.sensorGroupInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.SensorGroupInfo>(
																reader.GetUInt32("SensorGroupInfoID"),
																InfoObjects.ModelInfo.SensorGroupInfo.Fetch);

			this.fanConfigurationInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.FanConfigurationInfo>(
																reader.GetUInt32("FanConfigurationInfoId"),
																InfoObjects.ModelInfo.FanConfigurationInfo.Fetch);

			// The explicit cast from the nullable reader value throws on null, so this column must
			// be non-null for every row.
			this.templateType = (TemplateType)reader.GetUInt32("TemplateType");
			// Uses the nullable key getter, so the default name is optional, unlike the
			// description key.
			this.defaultNameStringKey = reader.GetI18NStringKey("DefaultNameStringKey", "DefaultNameStringID");

			this.fanCoilUnitControllerInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.FanCoilUnitControllerInfo>(
																reader.GetUInt32("FanCoilUnitControllerId"),
																InfoObjects.ModelInfo.FanCoilUnitControllerInfo.Fetch);

			this.receptacleInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InfoObjects.ModelInfo.ReceptacleInfo>(
																	reader.GetUInt32("ReceptacleInfoId"),
																	InfoObjects.ModelInfo.ReceptacleInfo.Fetch);

			// Uses this.Id, which depends on the assignment at the top of the method.
			this.deviceExtendedPropertiesInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, DeviceExtendedPropertiesInfo>(
																	this.Id,
																	InfoObjects.ModelInfo.DeviceExtendedPropertiesInfo.Fetch);

			// Assigned only when present; a null column leaves toolboxPlatformTypes at its prior
			// value.
			uint? toolboxPlatformTypeIDObject = reader.GetUInt32("ToolboxPlatformTypeID");
			if (toolboxPlatformTypeIDObject != null)
			{
				this.toolboxPlatformTypes = (ToolboxPlatformTypes)toolboxPlatformTypeIDObject;
			}

		}
	}
}
