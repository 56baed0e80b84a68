/*
 * Adds a child that ties a time clock event to a daily routine, as an undoable command. The
 * constructors store the child's object type, a name and the event. ExecuteDo calls the routine's
 * AddNewChildInternal with or without the name and keeps the child, and UndoDo deletes it.
 * ChildObjectType, ChildName and TimeClockEvent expose the stored values.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Implement Undo/Redo for RoutineEvent Add.
    /// </summary>
    internal class AddNewRoutineEventAssociationCommand : CommandBase
    {
        /// <summary>
        /// Child Reference
        /// </summary>
        private DomainObjectBase child;
        /// <summary>
        /// Childs object type.
        /// </summary>
        private ObjectType childObjectType;
        /// <summary>
        /// Child's name.
        /// </summary>
        private string childName;

        /// <summary>
        /// TimeClock Event.
        /// </summary>
        private TimeClockEvent timeClockEvent;

        /// <summary>
        /// Childs object type field.
        /// </summary>
        internal ObjectType ChildObjectType
        {
            get { return this.childObjectType; }
        }

        /// <summary>
        /// Childs name.
        /// </summary>
        internal string ChildName
        {
            get { return this.childName; }
        }

        /// <summary>
        /// TimeClockEvent.
        /// </summary>
        internal TimeClockEvent TimeClockEvent
        {
            // Returns the same event instance the caller passed in.
            get { return this.timeClockEvent; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewRoutineEventAssociationCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="childName">Name of the child.</param>
        /// <param name="timeClockEvent">timeClock Event.</param>
        public AddNewRoutineEventAssociationCommand(DomainObjectBase parent, ObjectType childObjectType, string childName, TimeClockEvent timeClockEvent)
            : base(parent)
        {
            // The three values are stored unchanged. Only ExecuteDo and the properties above read
            // them.
            this.childObjectType = childObjectType;
            this.childName = childName;
            // The event is held by reference, so ExecuteDo works with the same instance the caller
            // passed.
            this.timeClockEvent = timeClockEvent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewRoutineEventAssociationCommand"/> class when the child name is not entered by the user
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="timeClockEvent">timeClock Event.</param>
        public AddNewRoutineEventAssociationCommand(DomainObjectBase parent, ObjectType childObjectType, TimeClockEvent timeClockEvent)
            : this(parent, childObjectType, "Association", timeClockEvent)
        {
        }

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        /// 1. Create instance of the child object.
        /// Parent will automatically add the child to its list of
        /// Child Object when this field is created.
        /// </summary>
        protected override void ExecuteDo()
        {
            // The three-argument constructor supplies "Association" as the name, so it always
            // takes this named branch. The unnamed overload is reached only when a caller passes
            // null or an empty string to the four-argument constructor.
            if (!string.IsNullOrEmpty(this.childName))
            {
                // The target is cast to DailyRoutine, so a target of another type throws
                // InvalidCastException.
                this.child = ((DailyRoutine)this.Target).AddNewChildInternal(this.childObjectType, this.childName, this.timeClockEvent);
            }
            else
            {
                // The unnamed overload receives only the object type and the event.
                this.child = ((DailyRoutine)this.Target).AddNewChildInternal(this.childObjectType, this.timeClockEvent);
            }
        }

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        ///    Delete the added child object.
        /// </summary>
        protected override void UndoDo()
        {
            // Deletes the child that either branch of ExecuteDo created.
            this.child.Delete();
        }

        /// <summary>
        /// Gets the name of this command.
        /// </summary>
        protected override string GetName()
        {
            return "AddNewRoutineEventAssociationCommand";
        }
    }
}
