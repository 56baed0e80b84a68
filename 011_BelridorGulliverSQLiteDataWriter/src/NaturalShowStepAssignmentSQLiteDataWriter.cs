/*
 * Maps a step assignment record into a row for the NaturalShowStepAssignment table. The row links
 * a show step to an assignable object and records the object's type, the command type and the Xid.
 * The class also overrides GetDataObjectsToWrite so that only records of this type are taken from
 * the system's data objects.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class NaturalShowStepAssignmentSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static NaturalShowStepAssignmentSQLiteDataWriter instance;
        /// <summary>
        /// The first null test avoids the lock after creation. The second, taken inside objectLock,
        /// keeps a waiting thread from replacing the writer built by the thread ahead of it.
        /// </summary>
        public static NaturalShowStepAssignmentSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null) instance = new NaturalShowStepAssignmentSQLiteDataWriter();
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.NaturalShowStepAssignment; } }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A mismatched or null input leaves this variable null, and the method returns an
            // empty dictionary.
            NaturalShowStepAssignmentData naturalShowStepAssignmentData = dataObject as NaturalShowStepAssignmentData;

            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (naturalShowStepAssignmentData != null)
            {
                dictionary.Add(NaturalShowStepAssignmentColumns.ObjectID.ToString(), naturalShowStepAssignmentData.ObjectID);
                dictionary.Add(NaturalShowStepAssignmentColumns.NaturalShowStepID.ToString(), naturalShowStepAssignmentData.NaturalShowStepID);
                dictionary.Add(NaturalShowStepAssignmentColumns.AssignableObjectID.ToString(), naturalShowStepAssignmentData.AssignableObjectID);
                dictionary.Add(NaturalShowStepAssignmentColumns.AssignableObjectType.ToString(), naturalShowStepAssignmentData.AssignableObjectType);
                dictionary.Add(NaturalShowStepAssignmentColumns.NaturalShowAssignmentCommandType.ToString(), naturalShowStepAssignmentData.NaturalShowAssignmentCommandType);
                // The column key is the enum member XID, while the value is read from the Xid
                // property.
                dictionary.Add(NaturalShowStepAssignmentColumns.XID.ToString(), naturalShowStepAssignmentData.Xid);
            }

            return dictionary;
        }

        /// <summary>
        /// Deferred filter over the system's objects: OfType keeps only
        /// NaturalShowStepAssignmentData and skips nulls, and Cast retypes the sequence as
        /// IDataObject. For example, three assignment records among ten mixed objects give a
        /// sequence of three.
        /// </summary>
        protected override IEnumerable<IDataObject> GetDataObjectsToWrite(uint systemID, IDataProvider dataProvider)
        {
            return dataProvider.SystemDataObjects[systemID].OfType<NaturalShowStepAssignmentData>().Cast<IDataObject>();
        }
    }
}
