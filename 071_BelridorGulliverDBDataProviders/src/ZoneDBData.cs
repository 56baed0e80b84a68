/*
 * Reads one zone row: a name and description, numbering and addressing values, control and zone
 * types, a master reference and an exposure flag. ExtendedObjectID and the identity fields are
 * filled by its base classes.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public class ZoneDBData
		: ExtendedProcessorDBData
	{
		/// <summary>
		/// Supplies the column for ExtendedObjectID as a nameof constant, which is why it already
		/// works when the base constructor calls it.
		/// </summary>
		protected override string ExtendedObjectIDColumnName => nameof(ZoneTableColumns.ExtendedObjectID);

		public string Name { get; private set; }
		public long? Etag { get; private set; }
		public long? SortOrder { get; private set; }
		public long? IntegrationId { get; private set; }
		public long? RaiseLowerConfiguration { get; private set; }
		public long? ZoneNumber { get; private set; }
		public long? ControlType { get; private set; }
		public long? ZoneMasterId { get; private set; }
		public long? BACNetId { get; private set; }
		public long? AddressOnLink { get; private set; }
		public long? ZoneType { get; private set; }
		public string ZoneDesc { get; private set; }
		/// <summary>
		/// The only required column declared here, kept as a long flag; Name and ZoneDesc may be
		/// null, unlike ExtendedObjectID.
		/// </summary>
		public long IsZoneExposed { get; private set; }

		public ZoneDBData(IBelridorDataReader reader)
			: base(reader)
		{
		}
		
		/// <summary>
		/// The base call fills ObjectID, ParentID and ParentType; ExtendedObjectID is read in the
		/// ExtendedProcessorDBData constructor, not here.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			base.InitializeFromDatabase(reader);

			Name = reader.GetString(ZoneTableColumns.Name.ToString());
			Etag = reader.GetInt64(ZoneTableColumns.Etag.ToString());
			SortOrder = reader.GetInt64(ZoneTableColumns.SortOrder.ToString());
			IntegrationId = reader.GetInt64(ZoneTableColumns.IntegrationID.ToString());
			RaiseLowerConfiguration = reader.GetInt64(ZoneTableColumns.RaiseLowerConfiguration.ToString());
			ZoneNumber = reader.GetInt64(ZoneTableColumns.ZoneNumber.ToString());
			ControlType = reader.GetInt64(ZoneTableColumns.ControlType.ToString());
			ZoneMasterId = reader.GetInt64(ZoneTableColumns.ZoneMasterID.ToString());
			BACNetId = reader.GetInt64(ZoneTableColumns.BacNetID.ToString());
			AddressOnLink = reader.GetInt64(ZoneTableColumns.AddressOnLink.ToString());
			ZoneType = reader.GetInt64(ZoneTableColumns.ZoneType.ToString());
			ZoneDesc = reader.GetString(ZoneTableColumns.ZoneDesc.ToString());
			IsZoneExposed = reader.GetNotNullInt64(ZoneTableColumns.IsZoneExposed.ToString());
		}
	}
}
