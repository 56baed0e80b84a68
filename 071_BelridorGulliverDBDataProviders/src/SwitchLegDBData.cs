/*
 * Maps one switch-leg row from the reader onto read-only properties, after the processor base has
 * filled ObjectID, ParentID and ParentType from the same row. Columns read with a GetNotNull
 * method are required and come out as plain values. The rest come out as nullable longs or strings
 * that stay null when the column is empty. Callers get one instance per row from a provider and
 * only read it afterwards.
 */
using System.Text;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public class SwitchLegDBData
		: ProcessorDBDataBase
	{
		/// <summary>
		/// Both come from 16-bit unsigned columns, so each stays within 0 to 65535; nothing here
		/// compares LowEnd with HighEnd.
		/// </summary>
		public ushort LowEnd { get; private set; }
		public ushort HighEnd { get; private set; }
		/// <summary>
		/// Stored as long but read as a required unsigned 32-bit value, so it is never negative and
		/// never null.
		/// </summary>
		public long LoadType { get; private set; }
		public long? Etag { get; private set; }
		public long? SortOrder { get; private set; }
		public long? IntegrationID { get; private set; }
		public long? AssociatedZoneId { get; private set; }
		public long? OutputNumberOnLink { get; private set; }
		public long? ControllerID { get; private set; }
		public long? GainGroupAssignedToID { get; private set; }
		public long? AbsoluteMaximumLevel { get; private set; }
		public long? AbsoluteMinimumLevel { get; private set; }
		public long? BurnInTime { get; private set; }
		public long? ElectronicBypassLevel { get; private set; }
		public long? InrushDelay { get; private set; }
		public long? LampRunHoursThreshold { get; private set; }
		public long? ManualOverrideLevel { get; private set; }
		/// <summary>
		/// Kept as a required integer rather than a bool, unlike IsTuningSettingsSupported, so
		/// callers compare it with zero themselves.
		/// </summary>
		public long IsNightLight { get; private set; }
		public long? EmergencyModeType { get; private set; }
		public long? EmergencyLevel { get; private set; }
		public long? NightlightLevel { get; private set; }
		public long? ProcessorLoadType { get; private set; }
		public string ControllableOutputNumber { get; private set; }
		public string Feed { get; private set; }
		public long? AFCI { get; private set; }
		public long? BallastInterfaceID { get; private set; }
		public long? LifeExpectancy { get; private set; }
		public long? EndOfLifeWarningTime { get; private set; }
		public bool IsTuningSettingsSupported { get; private set; }
		public string ExtendedObjectID { get; private set; }
		public string Name { get; private set; }

		public SwitchLegDBData(IBelridorDataReader reader)
			: base(reader)
		{
		}

		/// <summary>
		/// The base call fills the three shared identity fields from the same row. Columns are
		/// looked up by name, so the assignment order below need not match the declaration order.
		/// nameof yields the member's identifier at compile time, so
		/// nameof(SwitchLegTableColumns.LowEnd) is "LowEnd", and renaming a member of
		/// SwitchLegTableColumns changes which column is read.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			base.InitializeFromDatabase(reader);

			LowEnd = reader.GetNotNullUInt16(nameof(SwitchLegTableColumns.LowEnd));
			HighEnd = reader.GetNotNullUInt16(nameof(SwitchLegTableColumns.HighEnd));
			LoadType = reader.GetNotNullUInt32(nameof(SwitchLegTableColumns.LoadType));
			// The value stays null when the row has none.
			Etag = reader.GetInt64(nameof(SwitchLegTableColumns.Etag));
			AbsoluteMaximumLevel = reader.GetInt64(nameof(SwitchLegTableColumns.AbsoluteMaximumLevel));
			AbsoluteMinimumLevel = reader.GetInt64(nameof(SwitchLegTableColumns.AbsoluteMinimumLevel));
			AFCI = reader.GetInt64(nameof(SwitchLegTableColumns.AFCI));
			BallastInterfaceID = reader.GetInt64(nameof(SwitchLegTableColumns.BallastInterfaceID));
			BurnInTime = reader.GetInt64(nameof(SwitchLegTableColumns.BurnInTime));
			ControllableOutputNumber = reader.GetString(nameof(SwitchLegTableColumns.ControllableOutputNumber));
			ControllerID = reader.GetInt64(nameof(SwitchLegTableColumns.ControllerId));
			ElectronicBypassLevel = reader.GetInt64(nameof(SwitchLegTableColumns.ElectronicBypassLevel));
			EmergencyLevel = reader.GetInt64(nameof(SwitchLegTableColumns.EmergencyLevel));
			EmergencyModeType = reader.GetInt64(nameof(SwitchLegTableColumns.EmergencyModeType));
			EndOfLifeWarningTime = reader.GetInt64(nameof(SwitchLegTableColumns.EndOfLifeWarningTime));
			Feed = reader.GetString(nameof(SwitchLegTableColumns.Feed));
			// ExtendedObjectID is required here, but Name and Feed are read with GetString and may
			// be null.
			ExtendedObjectID = reader.GetNotNullString(nameof(SwitchLegTableColumns.ExtendedObjectID));
			InrushDelay = reader.GetInt64(nameof(SwitchLegTableColumns.InrushDelay));
			IntegrationID = reader.GetInt64(nameof(SwitchLegTableColumns.IntegrationID));
			IsNightLight = reader.GetNotNullInt64(nameof(SwitchLegTableColumns.IsNightLight));
			IsTuningSettingsSupported = reader.GetBool(nameof(SwitchLegTableColumns.IsTuningSettingsSupported));
			LampRunHoursThreshold = reader.GetInt64(nameof(SwitchLegTableColumns.LampRunHoursThreshold));
			LifeExpectancy = reader.GetInt64(nameof(SwitchLegTableColumns.LifeExpectancy));
			ManualOverrideLevel = reader.GetInt64(nameof(SwitchLegTableColumns.ManualOverrideLevel));
			Name = reader.GetString(nameof(SwitchLegTableColumns.Name));
			NightlightLevel = reader.GetInt64(nameof(SwitchLegTableColumns.NightlightLevel));
			OutputNumberOnLink = reader.GetInt64(nameof(SwitchLegTableColumns.OutputNumberOnLink));
			ProcessorLoadType = reader.GetInt64(nameof(SwitchLegTableColumns.ProcLoadType));
			SortOrder = reader.GetInt64(nameof(SwitchLegTableColumns.SortOrder));
			GainGroupAssignedToID = reader.GetInt64(nameof(SwitchLegTableColumns.RefGainGroupID));
			AssociatedZoneId = reader.GetInt64(nameof(SwitchLegTableColumns.RefZoneID));
		}
	}
}
