/*
 * Reads the processor objects of one system from their table and turns each row into an
 * IProcessorDBData through the subclass's GetProcessorDBData. Each query method builds SQL text
 * from numeric column codes, the configured WHERE fragments and the table name. It runs that text
 * through GetDataReader and then walks the rows. List methods collect every row, while
 * single-object methods return the first row or null.
 */
using System;
using System.Collections.Generic;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    /// <summary>
    /// Base class for SQLiteDataReader classes used for reading the DB Objects of Gulliver.
    /// </summary>
    public abstract partial class ProcessorDBDataReaderBase : SQLiteDataReaderBase
    {
        #region Constructor


        protected ProcessorDBDataReaderBase(uint systemID)
        {
            SystemID = systemID;
        }

        #endregion Constructor

        #region IProcessorDBDataReader Members

        public virtual IList<IProcessorDBData> GetObjects()
        {
            // A null where clause adds only a trailing space to the select query, so every row of
            // the table is returned.
            return GetObjects(null);
        }


        public virtual IList<IProcessorDBData> GetObjects(uint id,uint parentID)
        {
            List<IProcessorDBData> processorDBDataList = new List<IProcessorDBData>();

            // Columns are referenced by their numeric enum codes; for example, id 5 and parentID 2
            // give WHERE <ObjectID code>=5 AND <ParentPAObjectID code>=2.
            string whereClause = string.Format("WHERE {0}={1} AND {2}={3} ", (uint)ObjectSQLiteColumns.ObjectID, id, (uint)ObjectSQLiteColumns.ParentPAObjectID, parentID);
            // The select list comes from GetSelectQueryBasedOnRow with the alias "A".
            var reader = GetDataReader(string.Format("Select {0} from {1} {2}", GetSelectQueryBasedOnRow("A", true), DatabaseName, whereClause));

            while (reader.Read())
            {
                 processorDBDataList.Add(GetProcessorDBData(reader));
            }
           
            return processorDBDataList;

        }

        public virtual IList<IProcessorDBData> GetHiddenObjects()
        {
            List<IProcessorDBData> processorDBDataList = new List<IProcessorDBData>();
            // Selects every column with the configured hidden-row filter and has no ID condition,
            // so all matching hidden rows are returned.
            var reader = GetDataReader(string.Format("Select {0} from {1} {2}", "A.*", DatabaseName, OnlyHiddenRowSelectFilter));

            while (reader.Read())
            {
                processorDBDataList.Add(GetProcessorDBData(reader));
            }

            return processorDBDataList;
        }

        public virtual IProcessorDBData GetObject(uint id)
        {
            string whereClause = string.Empty;
            // An id of 0 leaves the query without a WHERE clause, so the table's first row is
            // returned, hidden or not.
            if (id != 0)
            {
                whereClause = string.Format("{0} {1}={2} {3}", WhereClauseFormat, (uint)ObjectSQLiteColumns.ObjectID,id, NonHiddenRowCondition);
            }
            
            var reader = GetDataReader("Select * from " + DatabaseName + " " + whereClause);
            

            // The loop returns on the first row and ignores the rest; it returns null when the
            // query yields no rows.
            while (reader.Read())
            {
                return GetProcessorDBData(reader);
            }
        
            return null;}

        /// <summary>
        /// Returns a list of Objects
        /// </summary>
        public virtual IList<IProcessorDBData> GetObjects(string whereClause)
        {
            List<IProcessorDBData> processorDBDataList = new List<IProcessorDBData>();
            // The caller's text is appended after a single space without changes, so a non-empty
            // clause must carry its own WHERE keyword.
            var reader = GetDataReader(GetSelectQueryBasedOnRow(string.Empty, true) + " " + whereClause);

            while (reader.Read())
            {
                processorDBDataList.Add(GetProcessorDBData(reader));
            }
            return processorDBDataList;
        }

        public virtual IProcessorDBData GetNextUnmappedObject()
        {
            // Matches rows whose IsMapped column is 0 and that pass the non-hidden condition; only
            // the first match is returned.
            string where = String.Format("{0} {1}={2} {3}", WhereClauseFormat, (uint)ObjectSQLiteColumns.IsMapped, 0, NonHiddenRowCondition);
            var reader = GetDataReader("Select * from " + DatabaseName + " " + where);
            while (reader.Read())
            {
                return GetProcessorDBData(reader);
            }

            return null;
        }
        #endregion IProcessorDBDataReader Members
        #region Abstract members

        /// <summary>
        /// Subclasses map the reader's current row to their own data type; the base class calls
        /// this only after Read has returned true.
        /// </summary>
        protected abstract IProcessorDBData GetProcessorDBData(IBelridorDataReader reader);
        #endregion
    }
}
