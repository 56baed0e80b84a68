/*
 * Maps a go-to-load-state assignment record into a row for the NaturalShowAssignmentGoToLoadState
 * table: the curve guide it belongs to and the intensity, CCT and vibrancy it sets. Besides
 * GetDataDictionary, it overrides GetDataObjectsToWrite so that the objects taken for a system are
 * filtered down to this record type.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class NaturalShowAssignmentGoToLoadStateSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static NaturalShowAssignmentGoToLoadStateSQLiteDataWriter instance;
        /// <summary>
        /// Created once under double-checked locking; after the first call, the outer null test
        /// lets every read skip the lock.
        /// </summary>
        public static NaturalShowAssignmentGoToLoadStateSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null) instance = new NaturalShowAssignmentGoToLoadStateSQLiteDataWriter();
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.NaturalShowAssignmentGoToLoadState; } }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            NaturalShowAssignmentGoToLoadStateData data = dataObject as NaturalShowAssignmentGoToLoadStateData;

            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (data != null)
            {
                // Keys come from the NaturalShowAssignmentCommandGoToLoadStateColumns enum, even
                // though the table entry is named NaturalShowAssignmentGoToLoadState.
                dictionary.Add(NaturalShowAssignmentCommandGoToLoadStateColumns.ObjectID.ToString(), data.ObjectID);
                dictionary.Add(NaturalShowAssignmentCommandGoToLoadStateColumns.NaturalShowCurveGuideID.ToString(), data.NaturalShowCurveGuideID);
                dictionary.Add(NaturalShowAssignmentCommandGoToLoadStateColumns.GUIAutoVibrancy.ToString(), data.GUIAutoVibrancy);
                dictionary.Add(NaturalShowAssignmentCommandGoToLoadStateColumns.Intensity.ToString(), data.Intensity);
                dictionary.Add(NaturalShowAssignmentCommandGoToLoadStateColumns.CCT.ToString(), data.CCT);
                dictionary.Add(NaturalShowAssignmentCommandGoToLoadStateColumns.Vibrancy.ToString(), data.Vibrancy);
            }

            return dictionary;
        }

        /// <summary>
        /// OfType drops every object of another type and any null entry, and Cast only changes the
        /// declared element type. Both are deferred, so the filter runs when the result is
        /// enumerated. For example, a system list holding two of these records and five step
        /// records yields just the two.
        /// </summary>
        protected override IEnumerable<IDataObject> GetDataObjectsToWrite(uint systemID, IDataProvider dataProvider)
        {
            return dataProvider.SystemDataObjects[systemID].OfType<NaturalShowAssignmentGoToLoadStateData>().Cast<IDataObject>();
        }
    }
}
