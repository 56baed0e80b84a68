/*
 * Produces the record for one activate-show assignment command, for the
 * AssignmentCommandActivateNaturalShow table. The private constructor leaves Instance as the sole
 * source of the writer. GetDataDictionary writes five entries, ObjectID, NaturalShowID, Intensity,
 * Fade and Delay, or none when the input is not AssignmentCommandActivateNaturalShowData.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class AssignmentCommandActivateNaturalShowSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private AssignmentCommandActivateNaturalShowSQLiteDataWriter()
        {
        }
        private static AssignmentCommandActivateNaturalShowSQLiteDataWriter? instance;
        /// <summary>
        /// Created lazily under a double-checked lock: the outer test skips locking once the writer
        /// is built, and the inner test stops racing threads from each making a writer.
        /// </summary>
        public static AssignmentCommandActivateNaturalShowSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new AssignmentCommandActivateNaturalShowSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteTables SQLiteTable => SQLiteTables.AssignmentCommandActivateNaturalShow;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null or differently typed argument casts to null, so the method returns the empty
            // dictionary made next.
            AssignmentCommandActivateNaturalShowData? assignmentCommandActivateNaturalShowData = dataObject as AssignmentCommandActivateNaturalShowData;
            Dictionary<string, object> record = new();
            if (assignmentCommandActivateNaturalShowData != null)
            {
                // Keys are enum member names, so NaturalShowID becomes "NaturalShowID"; Add would
                // throw if a key were repeated.
                record.Add(AssignmentCommandActivateNaturalShowTableColumns.ObjectID.ToString(),assignmentCommandActivateNaturalShowData.ObjectID);
				record.Add(AssignmentCommandActivateNaturalShowTableColumns.NaturalShowID.ToString(),assignmentCommandActivateNaturalShowData.NaturalShowID);
				record.Add(AssignmentCommandActivateNaturalShowTableColumns.Intensity.ToString(),assignmentCommandActivateNaturalShowData.Intensity);
				record.Add(AssignmentCommandActivateNaturalShowTableColumns.Fade.ToString(),assignmentCommandActivateNaturalShowData.Fade);
				record.Add(AssignmentCommandActivateNaturalShowTableColumns.Delay.ToString(),assignmentCommandActivateNaturalShowData.Delay);
            }
            return record;
        }
    }
}
