/*
 * Flattens a CCT B-spline dim curve into one row of the DimCurveCCTBSpline table: its ObjectID,
 * eleven knot values and eight coefficients, each in its own numbered column. As with the other
 * writers, Instance supplies one lazily built writer and SQLiteTable names the table. Unlike the
 * parented rows, this row carries no ParentId, ETag or SortOrder, only ObjectId.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    using Belridor.Gulliver.DataProviderObjects;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the DimCurveCCTBSpline SQLite Data Writer.
    /// </summary>
    public class DimCurveCCTBSplineSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// The DimCurveCCTBSplineSQLiteDataWriter instance.
        /// </summary>
        private static DimCurveCCTBSplineSQLiteDataWriter instance;

        /// <summary>
        /// The object lock used to make the class instance thread safe.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Gets the singleton instance of the DimCurveCCTBSplineSQLiteDataWriter class.
        /// </summary>
        public static DimCurveCCTBSplineSQLiteDataWriter Instance
        {
            get
            {
                // Fast path: after the first call the writer exists and is returned without
                // locking.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Rechecked under the lock so that racing first callers still share one
                        // instance.
                        if (instance == null)
                        {
                            instance = new DimCurveCCTBSplineSQLiteDataWriter();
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
                return SQLiteDBInfo.SQLiteTables.CCTSpline11KnotDimCurve;
            }
        }

        /// <summary>
        /// Gets the SQLite parameter dictionary from the data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns>A parameter dictionary containing parameter name-value pairs.</returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null argument or any other type leaves dimCurveCCTBSpline null and the dictionary
            // empty.
            DimCurveCCTBSplineData dimCurveCCTBSpline = dataObject as DimCurveCCTBSplineData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (dimCurveCCTBSpline != null)
            {
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.ObjectId.ToString(), dimCurveCCTBSpline.ObjectID);
                // Knots is read by fixed index 0 to 10, so it must hold at least eleven entries. A
                // shorter array throws IndexOutOfRangeException partway through, and a null one
                // throws NullReferenceException here. Index i goes to column Knot(i+1), e.g.
                // Knots[0] to Knot1 and Knots[10] to Knot11, and entries beyond index 10 are
                // ignored.
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.Knot1.ToString(), dimCurveCCTBSpline.Knots[0]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.Knot2.ToString(), dimCurveCCTBSpline.Knots[1]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.Knot3.ToString(), dimCurveCCTBSpline.Knots[2]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.Knot4.ToString(), dimCurveCCTBSpline.Knots[3]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.Knot5.ToString(), dimCurveCCTBSpline.Knots[4]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.Knot6.ToString(), dimCurveCCTBSpline.Knots[5]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.Knot7.ToString(), dimCurveCCTBSpline.Knots[6]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.Knot8.ToString(), dimCurveCCTBSpline.Knots[7]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.Knot9.ToString(), dimCurveCCTBSpline.Knots[8]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.Knot10.ToString(), dimCurveCCTBSpline.Knots[9]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.Knot11.ToString(), dimCurveCCTBSpline.Knots[10]);
                // CCTCoefficients indices 0 to 7 go into the CCTSpline11KnotDimCurveTableColumns
                // members named XYBXCoefficient1 to XYBXCoefficient8, so the array needs at least
                // eight entries. For example, CCTCoefficients[7] is stored under XYBXCoefficient8.
                // Anything past index 7 is not written.
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.XYBXCoefficient1.ToString(), dimCurveCCTBSpline.CCTCoefficients[0]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.XYBXCoefficient2.ToString(), dimCurveCCTBSpline.CCTCoefficients[1]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.XYBXCoefficient3.ToString(), dimCurveCCTBSpline.CCTCoefficients[2]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.XYBXCoefficient4.ToString(), dimCurveCCTBSpline.CCTCoefficients[3]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.XYBXCoefficient5.ToString(), dimCurveCCTBSpline.CCTCoefficients[4]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.XYBXCoefficient6.ToString(), dimCurveCCTBSpline.CCTCoefficients[5]);
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.XYBXCoefficient7.ToString(), dimCurveCCTBSpline.CCTCoefficients[6]);
                // After this line the dictionary holds 20 entries: ObjectId, 11 knots and 8
                // coefficients.
                dataDictionary.Add(CCTSpline11KnotDimCurveTableColumns.XYBXCoefficient8.ToString(), dimCurveCCTBSpline.CCTCoefficients[7]);
            }

            return dataDictionary;
        }
    }
}
