/*
 * Flattens an XY B-spline dim curve into one DimCurveXYBSpline row: its ObjectId, eleven knots and
 * two sets of eight coefficients, one for X and one for Y. The singleton writer comes from
 * Instance, built lazily under objectLock, and SQLiteTable fixes the target table.
 * GetDataDictionary reads every array by fixed index, so the data object must already hold
 * full-length arrays before it is written. The finished row has 28 entries.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    using Belridor.Gulliver.DataProviderObjects;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the DimCurveXYBSpline SQLite Data Writer.
    /// </summary>
    public class DimCurveXYBSplineSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// The DimCurveXYBSplineSQLiteDataWriter instance.
        /// </summary>
        private static DimCurveXYBSplineSQLiteDataWriter instance;

        /// <summary>
        /// The object lock used to make the class instance thread safe.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Gets the singleton instance of the DimCurveXYBSplineSQLiteDataWriter class.
        /// </summary>
        public static DimCurveXYBSplineSQLiteDataWriter Instance
        {
            get
            {
                // After the first successful call this test is true, and the writer is returned
                // without entering the lock.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Guards against two first callers: the one that waited on objectLock sees
                        // the writer the other built and returns it instead of making a second.
                        if (instance == null)
                        {
                            instance = new DimCurveXYBSplineSQLiteDataWriter();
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
                return SQLiteDBInfo.SQLiteTables.XYSpline11KnotDimCurve;
            }
        }

        /// <summary>
        /// Gets the SQLite parameter dictionary from the data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns>A parameter dictionary containing parameter name-value pairs.</returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast makes dimCurveXYBSpline null for a null argument or another data type;
            // the method then returns an empty dictionary, not an error.
            DimCurveXYBSplineData dimCurveXYBSpline = dataObject as DimCurveXYBSplineData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (dimCurveXYBSpline != null)
            {
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.ObjectID.ToString(), dimCurveXYBSpline.ObjectID);
                // Knots[0] through Knots[10] go to Knot1 through Knot11, one-based column names
                // over zero-based indices. With fewer than eleven knots, the read of the first
                // missing index throws IndexOutOfRangeException and no dictionary is returned. A
                // null Knots throws NullReferenceException on this line.
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.Knot1.ToString(), dimCurveXYBSpline.Knots[0]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.Knot2.ToString(), dimCurveXYBSpline.Knots[1]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.Knot3.ToString(), dimCurveXYBSpline.Knots[2]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.Knot4.ToString(), dimCurveXYBSpline.Knots[3]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.Knot5.ToString(), dimCurveXYBSpline.Knots[4]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.Knot6.ToString(), dimCurveXYBSpline.Knots[5]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.Knot7.ToString(), dimCurveXYBSpline.Knots[6]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.Knot8.ToString(), dimCurveXYBSpline.Knots[7]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.Knot9.ToString(), dimCurveXYBSpline.Knots[8]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.Knot10.ToString(), dimCurveXYBSpline.Knots[9]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.Knot11.ToString(), dimCurveXYBSpline.Knots[10]);
                // XCoefficients[0..7] fill XYBXCoefficient1 to XYBXCoefficient8; for example,
                // XCoefficients[3] lands in XYBXCoefficient4. The array needs at least eight
                // entries, and values past index 7 are never written.
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBXCoefficient1.ToString(), dimCurveXYBSpline.XCoefficients[0]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBXCoefficient2.ToString(), dimCurveXYBSpline.XCoefficients[1]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBXCoefficient3.ToString(), dimCurveXYBSpline.XCoefficients[2]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBXCoefficient4.ToString(), dimCurveXYBSpline.XCoefficients[3]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBXCoefficient5.ToString(), dimCurveXYBSpline.XCoefficients[4]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBXCoefficient6.ToString(), dimCurveXYBSpline.XCoefficients[5]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBXCoefficient7.ToString(), dimCurveXYBSpline.XCoefficients[6]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBXCoefficient8.ToString(), dimCurveXYBSpline.XCoefficients[7]);
                // YCoefficients fills the separate XYBYCoefficient1 to XYBYCoefficient8 columns in
                // the same index-plus-one pattern. Swapping the X and Y arrays here would store
                // each curve axis under the other's columns without any error.
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBYCoefficient1.ToString(), dimCurveXYBSpline.YCoefficients[0]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBYCoefficient2.ToString(), dimCurveXYBSpline.YCoefficients[1]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBYCoefficient3.ToString(), dimCurveXYBSpline.YCoefficients[2]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBYCoefficient4.ToString(), dimCurveXYBSpline.YCoefficients[3]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBYCoefficient5.ToString(), dimCurveXYBSpline.YCoefficients[4]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBYCoefficient6.ToString(), dimCurveXYBSpline.YCoefficients[5]);
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBYCoefficient7.ToString(), dimCurveXYBSpline.YCoefficients[6]);
                // Keys are added once each; Dictionary.Add would throw ArgumentException if two
                // column members ever gave the same ToString() text.
                dataDictionary.Add(XYSpline11KnotDimCurveTableColumns.XYBYCoefficient8.ToString(), dimCurveXYBSpline.YCoefficients[7]);
            }

            return dataDictionary;
        }
    }
}
