/*
 * Maps a curve guide record of a show into a row for the NaturalShowCurveGuide table. The row
 * records the show the guide belongs to, the assignable object it targets with that object's type,
 * and the intensity and colour-temperature ranges and vibrancy settings it applies. SQLiteTable
 * names the target table and GetDataDictionary builds the column/value pairs. Instance hands out
 * one writer, created on first request.
 */
using Belridor.Gulliver.DataProviderObjects;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class NaturalShowCurveGuideSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static NaturalShowCurveGuideSQLiteDataWriter instance;
        /// <summary>
        /// The outer check avoids locking on every read. The inner check under objectLock ensures
        /// that only the first thread to get the lock constructs the writer.
        /// </summary>
        public static NaturalShowCurveGuideSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null) instance = new NaturalShowCurveGuideSQLiteDataWriter();
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.NaturalShowCurveGuide; } }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // When dataObject is not this record type, the as-cast gives null and the empty
            // dictionary below is returned unchanged.
            NaturalShowCurveGuideData naturalShowCurveGuideData = dataObject as NaturalShowCurveGuideData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (naturalShowCurveGuideData != null)
            {
                dictionary.Add(NaturalShowCurveGuideTableColumns.ObjectID.ToString(), naturalShowCurveGuideData.ObjectID);
                dictionary.Add(NaturalShowCurveGuideTableColumns.ParentNaturalShowID.ToString(), naturalShowCurveGuideData.ParentNaturalShowID);
                dictionary.Add(NaturalShowCurveGuideTableColumns.AssignableObjectID.ToString(), naturalShowCurveGuideData.AssignableObjectID);
                dictionary.Add(NaturalShowCurveGuideTableColumns.AssignableObjectType.ToString(), naturalShowCurveGuideData.AssignableObjectType);
                // Minimum and maximum are written as separate columns for both intensity and CCT.
                // They are copied as given, with no check that the minimum is below the maximum.
                dictionary.Add(NaturalShowCurveGuideTableColumns.MinIntensity.ToString(), naturalShowCurveGuideData.MinIntensity);
                dictionary.Add(NaturalShowCurveGuideTableColumns.MaxIntensity.ToString(), naturalShowCurveGuideData.MaxIntensity);
                dictionary.Add(NaturalShowCurveGuideTableColumns.MinCCT.ToString(), naturalShowCurveGuideData.MinCCT);
                dictionary.Add(NaturalShowCurveGuideTableColumns.MaxCCT.ToString(), naturalShowCurveGuideData.MaxCCT);
                dictionary.Add(NaturalShowCurveGuideTableColumns.GUIAutoVibrancy.ToString(), naturalShowCurveGuideData.GUIAutoVibrancy);
                dictionary.Add(NaturalShowCurveGuideTableColumns.Vibrancy.ToString(), naturalShowCurveGuideData.Vibrancy);
            }

            return dictionary;
        }
    }
}
