/*
 * Reads a preset row. It takes the extended object ID, Etag and sort order, the guest-presence
 * setting, the preset type and the name. Etag and SortOrder are nullable. The guest-presence and
 * type columns are read as required 64-bit integers.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DBDataProviders
{
    public class PresetDBData : ProcessorDBDataBase
    {
        public PresetDBData(IBelridorDataReader reader) : base(reader)
        { }

        public string ExtendedObjectID { get; private set; }
        public long? Etag { get; private set; }
        public long? SortOrder { get; private set; }
        public long AffectedByGuestPresenceDetection { get; private set; }
        public long PresetType { get; private set; }
        public string Name { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            this.ExtendedObjectID = reader.GetNotNullString(PresetTableColumns.ExtendedObjectID.ToString());
            this.Etag = reader.GetInt64(PresetTableColumns.Etag.ToString());
            this.SortOrder = reader.GetInt64(PresetTableColumns.SortOrder.ToString());
            // This is held as a long rather than a bool, so any stored integer passes through
            // unchanged.
            this.AffectedByGuestPresenceDetection = reader.GetNotNullInt64(PresetTableColumns.AffectedByGuestPresenceDetection.ToString());
            this.PresetType = reader.GetNotNullInt64(PresetTableColumns.PresetType.ToString());
            this.Name = reader.GetString(PresetTableColumns.Name.ToString());
        }
    }
}
