/*
 * Represents a free-text note in the migration log. The internal constructor sets only Data and
 * ActionType, so ObjectType, ObjectPath and ReasonType keep their default values.
 * ShouldDisplayInMigrationWizard is always true, because its private setter is never called.
 */
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.AthenaMigrationWizard
{
    /// <summary>
    /// NoteLogItem
    /// </summary>
    public class NoteLogItem : IAthenaMigrationLogItem
    {
        public ObjectType ObjectType { get; private set; }

        public string ObjectPath { get; private set; }

        public ActionType ActionType { get; private set; }

        public ActionReasonType ReasonType { get; private set; }

        public object Data { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to display in migration wizard result window.
        /// </summary>
        public bool ShouldDisplayInMigrationWizard
        {
            get
            {
                return this.shouldDisplayInMigrationWizard;
            }

            private set
            {
                this.shouldDisplayInMigrationWizard = value;
            }
        }

        /// <summary>
        /// Intializer for notelog item. 
        /// </summary>
        /// <param name="note"></param>
        /// <param name="actionType"></param>
        internal NoteLogItem(string note, ActionType actionType)
        {
            this.Data = note;
            this.ActionType = actionType;
        }

        public override string ToString()
        {
            // Data always holds the note string given to the constructor, so this returns the note
            // text itself.
            return this.Data.ToString();
        }

        private bool shouldDisplayInMigrationWizard = true;
    }
}
