/*
 * Reads one Pegasus link node row. It takes binary address data, joiner credentials as text, the
 * node's number and its address on the link, the optional owning link ID, and the extended object
 * ID, sort order and Etag. The base class fills its shared columns before any of these.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DBDataProviders
{
    public class PegasusLinkNodeDBData : ProcessorDBDataBase
    {
        public PegasusLinkNodeDBData(IBelridorDataReader reader) : base(reader) { }

        /// <summary>
        /// The byte arrays come straight from GetBinary, so their length and layout are whatever
        /// the column holds.
        /// </summary>
        public byte[] UnicastIPv6Address { get; private set; }
        public byte[] EUI64 { get; private set; }
        public string JoinerCredentials { get; private set; }
        public long LinkNodeNumber { get; private set; }
        /// <summary>
        /// This is the only nullable value in the record, so a node can load without an owning link
        /// ID.
        /// </summary>
        public long? PegasusLinkID { get; private set; }
        public long AddressOnLink { get; private set; }
        public string ExtendedObjectID { get; private set; }
        public long SortOrder { get; private set; }
        public long Etag { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            this.UnicastIPv6Address = reader.GetBinary(PegasusLinkNodeTableColumns.UnicastIPv6Address.ToString());
            this.EUI64 = reader.GetBinary(PegasusLinkNodeTableColumns.EUI64.ToString());
            this.JoinerCredentials = reader.GetString(PegasusLinkNodeTableColumns.JoinerCredentials.ToString());
            this.LinkNodeNumber = reader.GetNotNullInt64(PegasusLinkNodeTableColumns.LinkNodeNumber.ToString());
            this.PegasusLinkID = reader.GetInt64(PegasusLinkNodeTableColumns.PegasusLinkID.ToString());
            this.AddressOnLink = reader.GetNotNullInt64(PegasusLinkNodeTableColumns.AddressOnLink.ToString());
            this.SortOrder = reader.GetNotNullInt64(PegasusLinkNodeTableColumns.SortOrder.ToString());
            // The extended object ID is read as required text with GetNotNullString, unlike the
            // joiner credentials above.
            this.ExtendedObjectID= reader.GetNotNullString(PegasusLinkNodeTableColumns.ExtendedObjectID.ToString()); 
            this.Etag = reader.GetNotNullInt64(PegasusLinkNodeTableColumns.Etag.ToString());
        }
    }
}
