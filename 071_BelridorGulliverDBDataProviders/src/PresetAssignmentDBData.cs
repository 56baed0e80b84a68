/*
 * Reads a preset assignment row: which object is assigned (its ID and object type), which command
 * applies and in which command group, plus the extended object ID. The two enum-typed command
 * properties are filled by casting the stored unsigned number. A cast like this performs no range
 * check.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
    public class PresetAssignmentDBData : ProcessorDBDataBase
    {
        public PresetAssignmentDBData(IBelridorDataReader reader) : base(reader)
        { }

        public uint AssignableObjectId { get; private set; }
        /// <summary>
        /// The type is written with its full namespace, which ties it to the DomainObjectFramework
        /// ObjectType.
        /// </summary>
        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType AssignableObjectType { get; private set; }
        public AssignmentCommandType AssignmentCommandType { get; private set; }
        public AssignmentCommandGroup AssignmentCommandGroup { get; private set; }
        public string ExtendedObjectID { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // initialize the data from the DB tables in lower base classes
            base.InitializeFromDatabase(reader);

            // initialize the data from the DB tables in this class
            this.AssignableObjectId = reader.GetNotNullUInt32(PresetAssignmentTableColumns.RefAssignableObject.ToString());
            // The object type is converted by the reader's own GetObjectType rather than by a cast
            // as the lines below do.
            this.AssignableObjectType = reader.GetObjectType(PresetAssignmentTableColumns.AssignableObjectType.ToString());
            // A stored 7 becomes (AssignmentCommandType)7 whether or not the enum defines a member
            // with that value. The same holds for AssignmentCommandGroup.
            this.AssignmentCommandType = (AssignmentCommandType)reader.GetNotNullUInt32(PresetAssignmentTableColumns.AssignmentCommand.ToString());
            this.AssignmentCommandGroup = (AssignmentCommandGroup)reader.GetNotNullUInt32(PresetAssignmentTableColumns.AssignmentCommandGroup.ToString());
            this.ExtendedObjectID = reader.GetNotNullString(PresetAssignmentTableColumns.ExtendedObjectID.ToString());
        }
    }
}
