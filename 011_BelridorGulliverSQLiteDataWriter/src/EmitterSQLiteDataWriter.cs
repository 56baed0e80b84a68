/*
 * Builds the Emitter table row for an EmitterData object as a dictionary from column name to
 * property value, through one shared writer created on first use. Instance supplies the writer,
 * SQLiteTable reports the Emitter table, and GetDataDictionary does the mapping. Objects of other
 * types come back as an empty dictionary.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class EmitterSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Created once by Instance and then returned to all callers.
        /// </summary>
        private static EmitterSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static EmitterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // Locks only while instance is still null, so the writer is created at most
                    // once even when several threads read Instance at the same time.
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new EmitterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.Emitter; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null argument or a non-EmitterData object leaves emitter null, and every Add below
            // is skipped.
            EmitterData emitter = dataObject as EmitterData;
            var dictionary = new Dictionary<string, object>();
            if (emitter != null)
            {
                // These five columns begin every writer's row in the same way; the entries after
                // the blank line are specific to emitters.
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.ObjectID.ToString(), emitter.ObjectID);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.ParentID.ToString(), emitter.ParentID);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.ParentType.ToString(), emitter.ParentType);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.Etag.ToString(), emitter.Etag);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.SortOrder.ToString(), emitter.SortOrder);

                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.IntegrationID.ToString(), emitter.IntegrationID);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.Name.ToString(), emitter.Name);
                // Column ChromaZoneId takes property ChromaZoneID. The key is the enum member's
                // name, not the property's, so the two spellings may differ.
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.ChromaZoneID.ToString(), emitter.ChromaZoneID);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.OutputNumberOnLink.ToString(), emitter.OutputNumberOnLink);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.EmitterControllerID.ToString(), emitter.EmitterControllerID);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.CompositeEmitterID.ToString(), emitter.CompositeEmitterID);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.GainGroupID.ToString(), emitter.GainGroupID);
                // The level limits (AbsoluteMinimumLevel, HighEnd, LowEnd and the two physical
                // limits) are copied as they stand; no range check or ordering between them is
                // applied here.
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.AbsoluteMinimumLevel.ToString(), emitter.AbsoluteMinimumLevel);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.HighEnd.ToString(), emitter.HighEnd);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.LowEnd.ToString(), emitter.LowEnd);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.PhysicalHighEnd.ToString(), emitter.PhysicalHighEnd);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.PhysicalLowEnd.ToString(), emitter.PhysicalLowEnd);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.LoadType.ToString(), emitter.LoadType);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.IsTuningSettingsSupported.ToString(), emitter.IsTuningSettingsSupported);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.EmitterChannelConfigID.ToString(), emitter.EmitterChannelConfigID);
                dictionary.Add(SQLiteDBInfo.EmitterTableColumns.Xid.ToString(), emitter.Xid);
            }
            // Key order carries no meaning, because Dictionary does not promise to keep insertion
            // order.
            return dictionary;
        }
    }
}
