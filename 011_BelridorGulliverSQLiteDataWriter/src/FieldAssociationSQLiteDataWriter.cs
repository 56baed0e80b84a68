/*
 * Turns FieldAssociationData objects into column maps for the field association table.
 * GetDataObjectsToWrite picks which objects of a system are written. GetDataDictionary flattens
 * each one into column-name/value pairs. The table is fixed by SQLiteTable. As in the other
 * writers, the only way to get the writer is the lazily created static Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class FieldAssociationSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton implementations
        /// <summary>
        /// Taken only while instance is still null; later reads of Instance never lock.
        /// </summary>
        private static object objectLock = new object();
        /// <summary>
        /// Created on the first read of Instance and then shared by every caller.
        /// </summary>
        private static FieldAssociationSQLiteDataWriter instance = null;
        /// <summary>
        /// Only one thread can acquire the lock at a time and the second thread will always see a non null value for instance.
        /// </summary>
        public static FieldAssociationSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null) //Outer if condtion to check if instance is null, so that no extra work of acquiring lock and checking again and again.
                {
                    lock (objectLock) //making sure that only one thread can acquire the lock at a time.
                    {
                        if (instance == null) //making sure the instance is initialized only once, even if multiple threads might reach here.
                        {
                            instance = new FieldAssociationSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion Singleton implementations

        public override SQLiteTables SQLiteTable
        {
            get { return SQLiteTables.FieldAssociation; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> colData = new Dictionary<string, object>();
            // The cast result is held in DataObject, which differs from the parameter dataObject
            // only by letter case; null or another data type leaves it null and the map empty.
            FieldAssociationData DataObject = dataObject as FieldAssociationData;
            if (DataObject != null)
            {
                // The first five columns are the identity, parent, Etag and sort order fields;
                // keys come from the enum member names through ToString.
                colData.Add(FieldAssociationTableColumns.ObjectID.ToString(), DataObject.ObjectID);
                colData.Add(FieldAssociationTableColumns.ParentID.ToString(), DataObject.ParentID);
                colData.Add(FieldAssociationTableColumns.ParentType.ToString(), DataObject.ParentType);
                colData.Add(FieldAssociationTableColumns.Etag.ToString(), DataObject.Etag);
                colData.Add(FieldAssociationTableColumns.SortOrder.ToString(), DataObject.SortOrder);
                // FieldIndex, Type and the two field arguments are copied as they are, with no
                // range or consistency check.
                colData.Add(FieldAssociationTableColumns.FieldIndex.ToString(), DataObject.FieldIndex);
                colData.Add(FieldAssociationTableColumns.Type.ToString(), DataObject.Type);
                colData.Add(FieldAssociationTableColumns.FieldArgument1.ToString(), DataObject.FieldArgument1);
                colData.Add(FieldAssociationTableColumns.FieldArgument2.ToString(), DataObject.FieldArgument2);
            }
            return colData;
        }

        /// <summary>
        /// Indexes the provider's objects for systemID and keeps only FieldAssociationData items;
        /// OfType also drops null entries and is lazy, so the filter runs when the caller
        /// enumerates. For example, a list holding two FieldAssociationData and one FixtureData
        /// yields just the two.
        /// </summary>
        protected override IEnumerable<IDataObject> GetDataObjectsToWrite(uint systemID, IDataProvider dataProvider)
        {
            return dataProvider.SystemDataObjects[systemID].OfType<FieldAssociationData>();
        }
    }
}
