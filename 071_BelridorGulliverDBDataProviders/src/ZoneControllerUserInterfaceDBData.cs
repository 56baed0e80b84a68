/*
 * Reads one zone controller user interface row into a read-only record after the processor base
 * has filled the identity fields. The record carries local button settings (preset levels and fade
 * settings for press and double tap), long fade-to-off settings, indicator intensities, the
 * raise/lower rate and optional references to a zone and a switch-leg controller. Required columns
 * come out as plain values and all others as nullable longs. Values are kept as stored; nothing
 * here interprets them or checks them against each other.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public class ZoneControllerUserInterfaceDBData
		: ProcessorDBDataBase
	{
		public long? Etag { get; private set; }
		public long? SortOrder { get; private set; }
		public long? DeviceComponentNumber { get; private set; }
		public long? CommMasterComponentNumber { get; private set; }
		public long? CommMasterDeviceID { get; private set; }
		public long? ControlNumber { get; private set; }
		/// <summary>
		/// IsSpare, IsRemoteZone and SaveAlways are required flags kept as longs, not bools.
		/// </summary>
		public long IsSpare { get; private set; }
		public long? LocalButtonDoubleTapPresetLevel { get; private set; }
		/// <summary>
		/// Each ...TimeOrRateValue is stored beside a matching ...Type column, and both are copied
		/// as raw numbers; this class doesn't combine or interpret the pair.
		/// </summary>
		public long? LocalButtonDoubleTapFadeTimeOrRateValue { get; private set; }
		public long? LocalButtonDoubleTapFadeType { get; private set; }
		public long? LocalButtonPresetLevel { get; private set; }
		public long? LocalButtonPressFadeOffTimeOrRateValue { get; private set; }
		public long? LocalButtonPressFadeOffType { get; private set; }
		public long? LocalButtonPressFadeOnTimeOrRateValue { get; private set; }
		public long? LocalButtonPressFadeOnType { get; private set; }
		public long? LongFadeToOffPrefadeTime { get; private set; }
		public long? ZoneOnIndicatorIntensity { get; private set; }
		public long? ZoneOffIndicatorIntensity { get; private set; }
		public long? LongFadeToOffTimeOrRateValue { get; private set; }
		public long? LongFadeToOffFadeType { get; private set; }
		public long? RaiseLowerRate { get; private set; }
		public long SaveAlways { get; private set; }
		/// <summary>
		/// RefZoneID and RefSwitchLegController hold raw reference values that stay null when the
		/// row has none; they aren't resolved to objects here.
		/// </summary>
		public long? RefZoneID { get; private set; }
		public long IsRemoteZone { get; private set; }
		public long? RefSwitchLegController { get; private set; }
		/// <summary>
		/// Read here directly with GetNotNullString rather than through ExtendedProcessorDBData, so
		/// this type has no ExtendedObjectIDColumnName.
		/// </summary>
		public string ExtendedObjectID { get; private set; }

		public ZoneControllerUserInterfaceDBData(IBelridorDataReader reader)
			: base(reader)
		{
		}

		/// <summary>
		/// Values are fetched by the column name each member's ToString() gives, so the
		/// alphabetical assignment order below is free to differ from the declaration order.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			base.InitializeFromDatabase(reader);

			Etag = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.Etag.ToString());
			CommMasterComponentNumber = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.CommMasterComponentNumber.ToString());
			CommMasterDeviceID = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.CommMasterDeviceID.ToString());
			ControlNumber = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.ControlNumber.ToString());
			DeviceComponentNumber = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.DeviceComponentNumber.ToString());
			// The only required string. Apart from the three flags, every numeric setting may be
			// null.
			ExtendedObjectID = reader.GetNotNullString(ZoneControllerUserInterfaceTableColumns.ExtendedObjectID.ToString());
			IsRemoteZone = reader.GetNotNullInt64(ZoneControllerUserInterfaceTableColumns.IsRemoteZone.ToString());
			IsSpare = reader.GetNotNullInt64(ZoneControllerUserInterfaceTableColumns.IsSpare.ToString());
			LocalButtonDoubleTapFadeTimeOrRateValue = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.LocalButtonDoubleTapFadeTimeOrRateValue.ToString());
			LocalButtonDoubleTapFadeType = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.LocalButtonDoubleTapFadeType.ToString());
			LocalButtonDoubleTapPresetLevel = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.LocalButtonDoubleTapPresetLevel.ToString());
			LocalButtonPresetLevel = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.LocalButtonPresetLevel.ToString());
			LocalButtonPressFadeOffTimeOrRateValue = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.LocalButtonPressFadeOffTimeOrRateValue.ToString());
			LocalButtonPressFadeOffType = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.LocalButtonPressFadeOffType.ToString());
			LocalButtonPressFadeOnTimeOrRateValue = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.LocalButtonPressFadeOnTimeOrRateValue.ToString());
			LocalButtonPressFadeOnType = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.LocalButtonPressFadeOnType.ToString());
			LongFadeToOffFadeType = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.LongFadeToOffFadeType.ToString());
			LongFadeToOffPrefadeTime = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.LongFadeToOffPrefadeTime.ToString());
			LongFadeToOffTimeOrRateValue = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.LongFadeToOffTimeOrRateValue.ToString());
			RaiseLowerRate = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.RaiseLowerRate.ToString());
			RefSwitchLegController = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.RefSwitchLegController.ToString());
			RefZoneID = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.RefZoneID.ToString());
			SaveAlways = reader.GetNotNullInt64(ZoneControllerUserInterfaceTableColumns.SaveAlways.ToString());
			SortOrder = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.SortOrder.ToString());
			ZoneOffIndicatorIntensity = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.ZoneOffIndicatorIntensity.ToString());
			ZoneOnIndicatorIntensity = reader.GetInt64(ZoneControllerUserInterfaceTableColumns.ZoneOnIndicatorIntensity.ToString());
		}
	}
}
