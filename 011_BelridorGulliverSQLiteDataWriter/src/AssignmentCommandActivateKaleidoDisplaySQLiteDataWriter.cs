/*
 * Produces the record for one activate-display assignment command, for the
 * AssignmentCommandActivateKaleidoDisplay table. Instance, backed by a private constructor, is the
 * only way to get the writer. GetDataDictionary writes ObjectID, the display reference and the
 * intensity, fade, delay and vibrancy settings. It returns an empty record for any other input.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class AssignmentCommandActivateKaleidoDisplaySQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        /// <summary>
        /// Private, so the writer can be obtained only through Instance.
        /// </summary>
        private AssignmentCommandActivateKaleidoDisplaySQLiteDataWriter()
        {
        }
        private static AssignmentCommandActivateKaleidoDisplaySQLiteDataWriter? instance;
        public static AssignmentCommandActivateKaleidoDisplaySQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Tested again under the lock, so a thread that waited does not overwrite
                        // the writer another thread just made.
                        if (instance == null)
                        {
                            instance = new AssignmentCommandActivateKaleidoDisplaySQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteTables SQLiteTable => SQLiteTables.AssignmentCommandActivateKaleidoDisplay;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            AssignmentCommandActivateKaleidoDisplayData? assignmentCommandActivateKaleidoDisplayData = dataObject as AssignmentCommandActivateKaleidoDisplayData;
            Dictionary<string, object> record = new();
            if (assignmentCommandActivateKaleidoDisplayData != null)
            {
                // ObjectID is the only one of the common keys written here; this record has no
                // ParentID, ParentType, Etag or SortOrder entries.
                record.Add(AssignmentCommandActivateKaleidoDisplayTableColumns.ObjectID.ToString(),assignmentCommandActivateKaleidoDisplayData.ObjectID);
				// Intensity, Fade, Delay and Vibrancy are stored exactly as the data object holds
				// them, with no range checks.
				record.Add(AssignmentCommandActivateKaleidoDisplayTableColumns.Intensity.ToString(),assignmentCommandActivateKaleidoDisplayData.Intensity);
				record.Add(AssignmentCommandActivateKaleidoDisplayTableColumns.Fade.ToString(),assignmentCommandActivateKaleidoDisplayData.Fade);
				record.Add(AssignmentCommandActivateKaleidoDisplayTableColumns.Delay.ToString(),assignmentCommandActivateKaleidoDisplayData.Delay);
				record.Add(AssignmentCommandActivateKaleidoDisplayTableColumns.Vibrancy.ToString(),assignmentCommandActivateKaleidoDisplayData.Vibrancy);
				record.Add(AssignmentCommandActivateKaleidoDisplayTableColumns.KaleidoDisplayID.ToString(),assignmentCommandActivateKaleidoDisplayData.KaleidoDisplayID);
            }
            return record;
        }
    }
}
