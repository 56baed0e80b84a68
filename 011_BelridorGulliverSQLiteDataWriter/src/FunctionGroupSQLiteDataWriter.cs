/*
 * Maps a function group record onto the column names of the function group table, keyed by column
 * and holding the record's own property values unchanged. One writer object is created lazily
 * through Instance and then reused. SQLiteTable names the target table, and GetDataDictionary
 * builds the column-value map for one record. Nothing is kept between calls, so every map is built
 * fresh from the object passed in.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class FunctionGroupSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton
        /// <summary>
        /// Guards creation of the shared instance; because it is static and belongs to this class,
        /// it is separate from the locks the other writers use.
        /// </summary>
        private static readonly object objectLock = new object();
        private static FunctionGroupSQLiteDataWriter instance;

        public static FunctionGroupSQLiteDataWriter Instance
        {
            get
            {
                // The first check lets every call after creation return without taking the lock;
                // the second check, inside the lock, stops two threads that both saw null from
                // each creating a writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new FunctionGroupSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Configuration related
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.FunctionGroup;

        #endregion

        #region Protected Methods
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictFunctionGroupData = new Dictionary<string, object>();

            // A null argument or an object of another type fails this test, and the method then
            // returns an empty map rather than throwing.
            if (dataObject is FunctionGroupData functionGroupData)
            {
                // Each key is the ToString() text of a column member; since Add throws on a
                // repeated key, every column must be added only once.
                dictFunctionGroupData.Add(FunctionGroupTableColumns.ObjectID.ToString(), functionGroupData.ObjectID);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.ParentID.ToString(), functionGroupData.ParentID);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.ParentType.ToString(), functionGroupData.ParentType);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.Etag.ToString(), functionGroupData.Etag);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.SortOrder.ToString(), functionGroupData.SortOrder);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.DeviceComponentNumber.ToString(), functionGroupData.DeviceComponentNumber);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.CommMasterComponentNumber.ToString(), functionGroupData.CommMasterComponentNumber);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.CommMasterDeviceID.ToString(), functionGroupData.CommMasterDeviceID);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.Name.ToString(), functionGroupData.Name);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.FUNCTION_GROUP_TYPE.ToString(), functionGroupData.FunctionGroupType);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.FunctionGroupInfoID.ToString(), functionGroupData.FunctionGroupInfoID);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.FUNCTION_GROUP_IMAGE.ToString(), functionGroupData.FunctionGroupImage);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.FUNCTION_GROUP_TEXT.ToString(), functionGroupData.FunctionGroupText);
                dictFunctionGroupData.Add(FunctionGroupTableColumns.IncludeZoneOrShades.ToString(), functionGroupData.IncludeZoneOrShades);
            }

            return dictFunctionGroupData;
        }
        #endregion
    }
}
