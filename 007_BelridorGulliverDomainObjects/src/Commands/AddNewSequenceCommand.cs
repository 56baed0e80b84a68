/*
 * Adds a sequence of a given SequenceType as an undoable command. The target is reached through
 * IRootAreaParent, whose AddNewSequenceInternal creates the sequence. ExecuteDo keeps that
 * sequence and UndoDo deletes it.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.DomainObjects.Interfaces;
    using Belridor.Gulliver.Infrastructure.CommandFramework;

    /// <summary>
    /// Commands to add new sequence
    /// </summary>
    internal class AddNewSequenceCommand : CommandBase
    {
        #region Construction
        /// <summary>
        /// ExecuteDo fills this and UndoDo deletes it. It is null until the command runs.
        /// </summary>
        Sequence sequence;
        /// <summary>
        /// Fixed at construction. ExecuteDo reads it through the SequenceType property.
        /// </summary>
        SequenceType sequenceType;
        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSequenceCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent of the sequence group.</param>
        internal AddNewSequenceCommand(ProjectDomainObjectBase parent, SequenceType sequenceType)
            : base(parent)
        { this.sequenceType = sequenceType; }
        #endregion

        /// <summary>
        /// Gets the type of the sequence command
        /// </summary>
        public SequenceType SequenceType
        {
            get { return this.sequenceType; }
        }

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        /// 1. Create instance of the child object.
        /// Parent will automatically add the child to its list of
        /// Child Object when this field is created.
        /// 
        /// </summary>
        protected override void ExecuteDo()
        {
            // The constructor accepts any ProjectDomainObjectBase, but the target must implement
            // IRootAreaParent or this cast throws InvalidCastException.
            this.sequence = ((IRootAreaParent)this.Target).AddNewSequenceInternal(this.SequenceType);
        }

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        ///    Delete the added sequence.
        /// </summary>
        protected override void UndoDo()
        {
            // Deletes the sequence that ExecuteDo created.
            this.sequence.Delete();
        }

        /// <summary>
        /// gets the name of the action
        /// </summary>
        protected override string GetName()
        {
            return "AddNewSequenceCommand";
        }
    }
}
