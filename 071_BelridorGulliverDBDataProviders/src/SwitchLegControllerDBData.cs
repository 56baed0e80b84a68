/*
 * Reads a switch leg controller row. It covers comm master references, the output number,
 * raise/lower and accessory settings, power booster data, dimming and daylighting types, the
 * extended object ID, Etag and sort order. After the base class fills its shared columns, every
 * column goes through the nullable 64-bit accessor except IsSpare and the extended object ID,
 * which use not-null accessors. Columns are looked up by SwitchLegControllerTableColumns member
 * names, and the read order does not follow the property order.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DBDataProviders
{
    public class SwitchLegControllerDBData : ProcessorDBDataBase
    {
        public SwitchLegControllerDBData(IBelridorDataReader reader) : base(reader)
        { }

        /// <summary>
        /// Nullable properties are filled by GetInt64 and non-nullable ones by the GetNotNull
        /// accessors. Changing a column's nullability means changing both the property and its
        /// read.
        /// </summary>
        public long? DeviceComponentNumber { get; private set; }
        public long? CommMasterComponentNumber { get; private set; }
        public long? CommMasterDeviceId { get; private set; }
        public long? OutputNumber { get; private set; }
        public long? RaiseLowerConfiguration { get; private set; }
        public long? AccessoryControlType { get; private set; }
        /// <summary>
        /// IsSpare and IsInvalidLoadInterfaceSolution are stored as integers, not bools. IsSpare is
        /// read as required, while the other is nullable.
        /// </summary>
        public long IsSpare { get; private set; }
        public long? PowerBoosterModelInfoId { get; private set; }
        public long? PowerBoosterChainCount { get; private set; }
        public long? IsInvalidLoadInterfaceSolution { get; private set; }
        public long? DimmingCurveType { get; private set; }
        public long? DaylightingDesignType { get; private set; }
        public string ExtendedObjectID { get; private set; }
        public long? Etag { get; private set; }
        public long? SortOrder { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // initialize the data from the DB tables in lower base classes
            base.InitializeFromDatabase(reader);

            // initialize the data from the DB tables in this class
            this.Etag = reader.GetInt64(SwitchLegControllerTableColumns.Etag.ToString());
            this.SortOrder = reader.GetInt64(SwitchLegControllerTableColumns.SortOrder.ToString());
            this.DeviceComponentNumber = reader.GetInt64(SwitchLegControllerTableColumns.DeviceComponentNumber.ToString());
            this.CommMasterComponentNumber = reader.GetInt64(SwitchLegControllerTableColumns.CommMasterComponentNumber.ToString());
            this.CommMasterDeviceId = reader.GetInt64(SwitchLegControllerTableColumns.CommMasterDeviceID.ToString());
            this.OutputNumber = reader.GetInt64(SwitchLegControllerTableColumns.OutputNumber.ToString());
            this.RaiseLowerConfiguration = reader.GetInt64(SwitchLegControllerTableColumns.RaiseLowerConfiguration.ToString());
            this.AccessoryControlType = reader.GetInt64(SwitchLegControllerTableColumns.AccessoryControlType.ToString());
            this.IsSpare = reader.GetNotNullInt64(SwitchLegControllerTableColumns.IsSpare.ToString());
            this.PowerBoosterModelInfoId = reader.GetInt64(SwitchLegControllerTableColumns.PowerBoosterModelInfoID.ToString());
            this.PowerBoosterChainCount = reader.GetInt64(SwitchLegControllerTableColumns.PowerBoosterChainCount.ToString());
            this.IsInvalidLoadInterfaceSolution = reader.GetInt64(SwitchLegControllerTableColumns.IsInvalidLoadInterfaceSolution.ToString());
            this.DimmingCurveType = reader.GetInt64(SwitchLegControllerTableColumns.DimmingCurveType.ToString());
            this.DaylightingDesignType = reader.GetInt64(SwitchLegControllerTableColumns.DaylightingDesignType.ToString());
            // The extended object ID is the only string in this record and is read as required
            // text.
            this.ExtendedObjectID = reader.GetNotNullString(SwitchLegControllerTableColumns.ExtendedObjectID.ToString());
        }
    }
}
