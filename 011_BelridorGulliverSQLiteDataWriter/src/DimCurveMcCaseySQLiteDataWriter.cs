/*
 * Writes a McCasey dim curve's bend coefficient and its CCT minimum and maximum into the
 * DimCurveMcCasey table, keyed by ObjectId. One lazily built writer is shared through Instance,
 * SQLiteTable fixes the table, and GetDataDictionary produces the four-entry row.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    using Belridor.Gulliver.DataProviderObjects;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the DimCurveMcCasey SQLite Data Writer.
    /// </summary>
    public class DimCurveMcCaseySQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// The DimCurveMcCaseySQLiteDataWriter instance.
        /// </summary>
        private static DimCurveMcCaseySQLiteDataWriter instance;

        /// <summary>
        /// The object lock used to make the class instance thread safe.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Gets the singleton instance of the DimCurveMcCaseySQLiteDataWriter class.
        /// </summary>
        public static DimCurveMcCaseySQLiteDataWriter Instance
        {
            get
            {
                // Double-checked creation: this outer test skips the lock once the writer exists,
                // and the inner test stops a second thread that waited on the lock from building
                // another.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DimCurveMcCaseySQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets the reference to the SQLite Database table.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.McCaseyDimCurve;
            }
        }

        /// <summary>
        /// Gets the SQLite parameter dictionary from the data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns>A parameter dictionary containing parameter name-value pairs.</returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Any object that is not DimCurveMcCaseyData, or null, yields an empty dictionary.
            DimCurveMcCaseyData dimCurveMcCasey = dataObject as DimCurveMcCaseyData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (dimCurveMcCasey != null)
            {
                dataDictionary.Add(McCaseyDimCurveTableColumns.ObjectID.ToString(), dimCurveMcCasey.ObjectID);
                // Each of the three curve values is stored through its .Value member, not as the
                // property object itself, so the column receives the inner value. The three reads
                // happen in order, and any that throws stops the method with no dictionary
                // returned.
                dataDictionary.Add(McCaseyDimCurveTableColumns.BendCoefficient.ToString(), dimCurveMcCasey.BendCoefficient.Value);
                dataDictionary.Add(McCaseyDimCurveTableColumns.CCTMin.ToString(), dimCurveMcCasey.CCTMin.Value);
                dataDictionary.Add(McCaseyDimCurveTableColumns.CCTMax.ToString(), dimCurveMcCasey.CCTMax.Value);
            }

            return dataDictionary;
        }
    }
}
