/*
 * Builds the row values for the rentable-space table of the project database from a
 * RentableSpaceData object. A single writer is shared: Instance creates it on first use.
 * SQLiteTable and GetDataDictionary are overrides of SQLiteDataWriterBase. The first names the
 * target table and the second supplies the column-to-value pairs for one object.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class RentableSpaceSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// This lock belongs to this class alone, so building this writer does not contend with the
        /// locks of the other writer types.
        /// </summary>
        private static readonly object objectLock = new object();
        private static RentableSpaceSQLiteDataWriter instance;
        public static RentableSpaceSQLiteDataWriter Instance
        {
            get
            {
                // The outer check skips locking once the writer exists. The inner check, made
                // under the lock, stops a thread that waited on the lock from building a second
                // writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new RentableSpaceSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }


        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.RentableSpace;
        /// <summary>
        /// Gives back an empty dictionary, without throwing, when dataObject is null or is not a
        /// RentableSpaceData, because the as cast yields null in both cases.
        /// </summary>
        protected override Dictionary<string, Object> GetDataDictionary(IDataObject dataObject)
        {
            RentableSpaceData rentableSpaceData = dataObject as RentableSpaceData;
            Dictionary<string, object> myDict = new Dictionary<string, object>();

            if (rentableSpaceData != null)
            {
                // Each key is the ToString text of a column identifier. Dictionary.Add throws if
                // two identifiers give the same text, so every column must appear once. A valid
                // object yields eight entries.
                myDict.Add(SQLiteDBInfo.RentableSpaceTableColumns.ObjectID.ToString(), rentableSpaceData.ObjectID);
                myDict.Add(SQLiteDBInfo.RentableSpaceTableColumns.ExtendedObjectID.ToString(), rentableSpaceData.ExtendedObjectID);
                myDict.Add(SQLiteDBInfo.RentableSpaceTableColumns.Name.ToString(), rentableSpaceData.Name);
                myDict.Add(SQLiteDBInfo.RentableSpaceTableColumns.ParentID.ToString(), rentableSpaceData.ParentID);
                myDict.Add(SQLiteDBInfo.RentableSpaceTableColumns.ParentType.ToString(), rentableSpaceData.ParentType);
                myDict.Add(SQLiteDBInfo.RentableSpaceTableColumns.Etag.ToString(), rentableSpaceData.Etag);
                myDict.Add(SQLiteDBInfo.RentableSpaceTableColumns.SortOrder.ToString(), rentableSpaceData.SortOrder);
                myDict.Add(SQLiteDBInfo.RentableSpaceTableColumns.PrimaryProcID.ToString(), rentableSpaceData.PrimaryProcID);
            }
            return myDict;

        }
    }
}
