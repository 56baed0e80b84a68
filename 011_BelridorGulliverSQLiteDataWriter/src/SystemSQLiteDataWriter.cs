/*
 * Builds the column values for rows of the System table. GetDataDictionary turns each SystemData
 * record into named values: identity, parent link, Etag, sort order, name, network addressing, TCP
 * settings, the gateway processor link, the auto-assign flag and BacNetID. SQLiteTable names the
 * table, and Instance returns one shared writer.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Data writer for writing system data from RAMSES.
    /// </summary>
    public class SystemSQLiteDataWriter : SQLiteDataWriterBase
    {
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            // This fixed value names the single table that receives these rows.
            get { return SQLiteDBInfo.SQLiteTables.System; }
        }

        public SystemSQLiteDataWriter()
        {
        }

        private static SystemSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static SystemSQLiteDataWriter Instance
        {
            get
            {
                // The outer check lets later calls skip the lock. The inner check makes sure two
                // threads that both saw null still end up with a single writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SystemSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            var data = new Dictionary<string, object>();

            // Null input or another record type gives null from the cast, and the method then
            // returns an empty dictionary.
            var systemData = dataObject as SystemData;

            if (systemData != null)
            {
                // Each key is the enum member's identifier from ToString. Each member is used
                // once, so no key collides.
                data.Add(SQLiteDBInfo.SystemTableColumns.ObjectID.ToString(), systemData.ObjectID);
                data.Add(SQLiteDBInfo.SystemTableColumns.ParentID.ToString(), systemData.ParentID);
                data.Add(SQLiteDBInfo.SystemTableColumns.ParentType.ToString(), systemData.ParentType);
                data.Add(SQLiteDBInfo.SystemTableColumns.Etag.ToString(), systemData.Etag);
                data.Add(SQLiteDBInfo.SystemTableColumns.SortOrder.ToString(), systemData.SortOrder);
                data.Add(SQLiteDBInfo.SystemTableColumns.Name.ToString(), systemData.Name);
                // The multicast, gateway, subnet and DNS addresses are copied as the record holds
                // them, with no parsing or format check here.
                data.Add(SQLiteDBInfo.SystemTableColumns.MulticastAddress.ToString(), systemData.MulticastAddress);
                data.Add(SQLiteDBInfo.SystemTableColumns.DefaultGateway.ToString(), systemData.DefaultGateway);
                data.Add(SQLiteDBInfo.SystemTableColumns.SubnetMask.ToString(), systemData.SubnetMask);
                // GatewayProcessorID is stored as a plain value, with no lookup to confirm the
                // processor exists.
                data.Add(SQLiteDBInfo.SystemTableColumns.GatewayProcessorID.ToString(), systemData.GatewayProcessorID);
                data.Add(SQLiteDBInfo.SystemTableColumns.AutoAssignDevices.ToString(), systemData.AutoAssignDevices);
                data.Add(SQLiteDBInfo.SystemTableColumns.TcpAddress.ToString(), systemData.TcpAddress);
                // TcpPort goes in unchecked. No port range is enforced at this step.
                data.Add(SQLiteDBInfo.SystemTableColumns.TcpPort.ToString(), systemData.TcpPort);
                data.Add(SQLiteDBInfo.SystemTableColumns.PreferredDNSAddress.ToString(), systemData.PreferredDNSAddress);
                data.Add(SQLiteDBInfo.SystemTableColumns.AlternateDNSAddress.ToString(), systemData.AlternateDNSAddress);
                data.Add(SQLiteDBInfo.SystemTableColumns.TcpPrivateIPOnly.ToString(), systemData.TcpPrivateIPOnly);
                // BacNetID is the final value, and like the rest it is boxed unconverted.
                data.Add(SQLiteDBInfo.SystemTableColumns.BacNetID.ToString(), systemData.BacNetID);
            }

            return data;
        }
    }
}
