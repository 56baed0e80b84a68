/*
 * Maps a dim curve definition into the DimCurve table using the WarmDimCurveTableColumns keys.
 * Instance returns the one shared writer, built on first use under objectLock, and SQLiteTable
 * names the table. GetDataDictionary writes the common identity and parent columns plus the
 * curve's name, curve id, immutability flag, intensity fade domain and Xid.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    using Belridor.Gulliver.DataProviderObjects;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the Dim Curve SQLite Data Writer.
    /// </summary>
    public class DimCurveSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// The DimCurveSQLiteDataWriter instance.
        /// </summary>
        private static DimCurveSQLiteDataWriter instance;

        /// <summary>
        /// The object lock used to make the class instance thread safe.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Gets the singleton instance of the DimCurveSQLiteDataWriter class.
        /// </summary>
        public static DimCurveSQLiteDataWriter Instance
        {
            get
            {
                // Skips the lock once the writer exists, so only the first callers pay for
                // locking.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Repeated inside the lock so two threads arriving together cannot each
                        // create a writer.
                        if (instance == null)
                        {
                            instance = new DimCurveSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        ///  Gets the reference to the SQLite Database table.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.WarmDimCurve;
            }
        }

        /// <summary>
        /// Gets the SQLite parameter dictionary from the data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns>A parameter dictionary containing parameter name-value pairs.</returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Null or a type other than DimCurveData results in an empty dictionary.
            DimCurveData dimCurveData = dataObject as DimCurveData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (dimCurveData != null)
            {
                // Keys come from WarmDimCurveTableColumns even though the table is DimCurve, so
                // the dictionary's column names are whatever those members' ToString() gives.
                dataDictionary.Add(WarmDimCurveTableColumns.ObjectID.ToString(), dimCurveData.ObjectID);
                dataDictionary.Add(WarmDimCurveTableColumns.ParentID.ToString(), dimCurveData.ParentID);
                dataDictionary.Add(WarmDimCurveTableColumns.ParentType.ToString(), dimCurveData.ParentType);
                dataDictionary.Add(WarmDimCurveTableColumns.Etag.ToString(), dimCurveData.Etag);
                dataDictionary.Add(WarmDimCurveTableColumns.SortOrder.ToString(), dimCurveData.SortOrder);
                dataDictionary.Add(WarmDimCurveTableColumns.Name.ToString(), dimCurveData.Name);
                // The DimCurveId column is filled from WarmDimCurveId. Immutable is stored as
                // given, with no check here on whether the curve may be changed.
                dataDictionary.Add(WarmDimCurveTableColumns.DimCurveId.ToString(), dimCurveData.WarmDimCurveId);
                dataDictionary.Add(WarmDimCurveTableColumns.Immutable.ToString(), dimCurveData.Immutable);
                dataDictionary.Add(WarmDimCurveTableColumns.IntensityFadeDomainID.ToString(), dimCurveData.IntensityFadeDomainID);
                dataDictionary.Add(WarmDimCurveTableColumns.Xid.ToString(), dimCurveData.Xid);
            }

            return dataDictionary;
        }
    }
}
