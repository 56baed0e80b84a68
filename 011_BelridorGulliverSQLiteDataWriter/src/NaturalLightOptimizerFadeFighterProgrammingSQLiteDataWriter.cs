/*
 * Saves NaturalLightOptimizerFadeFighterProgrammingData into
 * NaturalLightOptimizerFadeFighterProgrammingTable. GetDataDictionary copies the five common
 * identity and ordering fields plus four facade and stage IDs into a dictionary keyed by the
 * matching TableColumns member names, and SQLiteTable names the destination. Instance lazily
 * creates the single writer that all callers share. Other types, or null, produce an empty
 * dictionary.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Represents NaturalLightOptimizerFadeFighterProgrammingSQLiteDataWriter
    /// Derived from <see cref="SQLiteDataWriterBase"/>
    /// </summary>
    public class NaturalLightOptimizerFadeFighterProgrammingSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Singleton instance of the NaturalLightOptimizerFadeFighterProgrammingSQLiteDataWriter
        /// </summary>
        private static NaturalLightOptimizerFadeFighterProgrammingSQLiteDataWriter instance;

        /// <summary>
        /// Lock object used when creating the singleton instance
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Gets the Singleton instance of the NaturalLightOptimizerFadeFighterProgrammingSQLiteDataWriter
        /// </summary>
        public static NaturalLightOptimizerFadeFighterProgrammingSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked check lets later calls skip the lock.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Rechecked inside the lock so that only one writer is created when
                        // threads race on first access.
                        if (instance == null)
                        {
                            instance = new NaturalLightOptimizerFadeFighterProgrammingSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Overrides SQLiteDataWriterBase.SQLiteTable
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                // Every dictionary from this writer is meant for this one programming table.
                return SQLiteDBInfo.SQLiteTables.NaturalLightOptimizerFadeFighterProgramming;
            }
        }

        /// <summary>
        /// Get list of data dictionary, with NaturalLightOptimizerFadeFighterProgrammingTableColumns as keys and data object values as values
        /// </summary>
        /// <param name="dataObject">Type of <see cref="DataObjectBase"/></param>
        /// <returns>data dictionary of type <see cref="Dictionary{String, Object}"/></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Casting with as turns an unrelated object or a null into a null data reference
            // instead of an exception.
            var data = dataObject as NaturalLightOptimizerFadeFighterProgrammingData;
            // A fresh dictionary each call, so IDs from one object never reach another's row.
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            // Only matching data is mapped; otherwise the dictionary stays empty.
            if (data != null)
            {
                // Keys are enum member names, e.g.
                // NaturalLightOptimizerFadeFighterProgrammingTableColumns.ObjectID gives
                // "ObjectID"; a repeated key would make Add throw.
                dataDictionary.Add(NaturalLightOptimizerFadeFighterProgrammingTableColumns.ObjectID.ToString(), data.ObjectID);
                dataDictionary.Add(NaturalLightOptimizerFadeFighterProgrammingTableColumns.ParentID.ToString(), data.ParentID);
                dataDictionary.Add(NaturalLightOptimizerFadeFighterProgrammingTableColumns.ParentType.ToString(), data.ParentType);
                dataDictionary.Add(NaturalLightOptimizerFadeFighterProgrammingTableColumns.Etag.ToString(), data.Etag);
                dataDictionary.Add(NaturalLightOptimizerFadeFighterProgrammingTableColumns.SortOrder.ToString(), data.SortOrder);

                // FacadeID and the three stage IDs are stored as plain values; the facade and
                // stage records they point to are not written by this writer.
                dataDictionary.Add(NaturalLightOptimizerFadeFighterProgrammingTableColumns.FacadeID.ToString(), data.FacadeID);
                dataDictionary.Add(NaturalLightOptimizerFadeFighterProgrammingTableColumns.ViewStageID.ToString(), data.ViewStageID);
                dataDictionary.Add(NaturalLightOptimizerFadeFighterProgrammingTableColumns.FadeFighterStageID.ToString(), data.FadeFighterStageID);
                // PrivacyStageID is copied as held, even when the other stage IDs are set; no
                // consistency between stages is checked.
                dataDictionary.Add(NaturalLightOptimizerFadeFighterProgrammingTableColumns.PrivacyStageID.ToString(), data.PrivacyStageID);
            }

            // Nine entries for matching data, none otherwise.
            return dataDictionary;
        }
    }
}
