/*
 * Reads a link row. After the base class fills its columns, the only column of its own is the
 * subnet address, read with GetUInt32 into a nullable property.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DBDataProviders
{
    public class LinkDBData : ProcessorDBDataBase
    {
        public LinkDBData(IBelridorDataReader reader)
            : base(reader) { }

        public uint? SubnetAddress { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            this.SubnetAddress = reader.GetUInt32(LinkTableColumns.SubnetAddress.ToString());
        }
    }
}
