/*
 * Adds a scheduled event to a TimeClock and deletes it on undo. Every constructor ends in the one
 * taking both an index and a name, passing -1 for no index and null for no name. The constructor
 * taking a default-mode flag also sets a nullable field, and that field overrides every other
 * choice. ExecuteDo picks one of five TimeClock overloads from which of flag, index and name are
 * set. It keeps the returned event so UndoDo can delete that exact object.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AddNewTimeClockEventCommand : CommandBase
    {
        private TimeClockEvent child;
        private int offSet;
        private uint timeOfDay;
        /// <summary>
        /// -1 means no position was given; any other value is passed to the index-taking overloads.
        /// </summary>
        private int index;
        private string eventName;
        public string EventName
        {
            get
            {
                return this.eventName;
            }
        }
        public int Offset
        {
            get
            {
                return offSet;
            }
        }
        TimeclockEventScheduleType timeclockEventScheduleType;
        internal AddNewTimeClockEventCommand(TimeClock parent, int offset, uint timeOfDay, string eventName, TimeclockEventScheduleType scheduleType)
            : this(parent, -1, offset, timeOfDay, eventName, scheduleType)
        {
        }
        /// <summary>
        /// Null unless the flag-taking constructor ran; that constructor always passes -1 as the
        /// index, so on its path the index is never used.
        /// </summary>
        bool? isDefaultModeAssociated;
        internal AddNewTimeClockEventCommand(TimeClock parent, int offSet, uint timeOfDay, string eventName, bool canAssociateDefaultMode, TimeclockEventScheduleType scheduleType)
            : this(parent, -1, offSet, timeOfDay, eventName, scheduleType)
        {
            this.isDefaultModeAssociated = canAssociateDefaultMode;
        }
        public AddNewTimeClockEventCommand(TimeClock parent, int index, int offSet, uint timeOfDay, string eventName, TimeclockEventScheduleType scheduleType)
            : base(parent)
        {
            this.index = index;
            this.offSet = offSet;
            this.timeOfDay = timeOfDay;
            this.eventName = eventName;
            timeclockEventScheduleType = scheduleType;
        }
        internal AddNewTimeClockEventCommand(TimeClock parent, int offset, uint timeOfDay, TimeclockEventScheduleType scheduleType)
            : this(parent, -1, offset, timeOfDay, null, scheduleType)
        {
        }

        public AddNewTimeClockEventCommand(TimeClock parent, int index, int offSet, uint timeOfDay, TimeclockEventScheduleType scheduleType) :
            this(parent, index, offSet, timeOfDay, null, scheduleType)
        {


        }
        protected override void ExecuteDo()
        {
            // Example: built with (clock, 15, 720, "Dusk", true, type), the flag has a value, so
            // this branch runs and passes offset, time, name and flag, ignoring the index test
            // below.
            if (isDefaultModeAssociated.HasValue)
            {
                this.child = (TimeClockEvent)((TimeClock)Target).AddNewTimeClockEventInternal(this.offSet,
                    this.timeOfDay, this.eventName, (bool)this.isDefaultModeAssociated, timeclockEventScheduleType);
            }
            else
            {
                if (this.index == -1)
                {
                    // A null name and an empty name both select the overload without a name, so an
                    // empty string is never handed on as a name.
                    if (string.IsNullOrEmpty(this.eventName))
                    {
                        this.child = (TimeClockEvent)((TimeClock)Target).AddNewTimeClockEventInternal(this.offSet,
                        this.timeOfDay, timeclockEventScheduleType);
                    }
                    else
                    {
                        this.child = (TimeClockEvent)((TimeClock)Target).AddNewTimeClockEventInternal(this.offSet,
                            this.timeOfDay, this.eventName, timeclockEventScheduleType);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(this.eventName))
                    {
                        this.child = (TimeClockEvent)((TimeClock)Target).
                            AddNewTimeClockEventInternal(this.index, this.offSet, this.timeOfDay, timeclockEventScheduleType);
                    }
                    else
                    {
                        this.child = (TimeClockEvent)((TimeClock)Target).
                            AddNewTimeClockEventInternal(this.index, this.offSet, this.timeOfDay, this.eventName, timeclockEventScheduleType);
                    }
                }
            }
        }

        protected override void UndoDo()
        {
            // Deletes only when the event does not already report itself deleted, so Undo leaves
            // an already removed event alone.
            if (!child.IsDeleted)
            {
                child.Delete();
            }
        }

        protected override string GetName()
        {
            return "AddNewTimeClockEventCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Reports the target, offset, time of day and name; the index, schedule type and
                // default-mode flag are not part of this list.
                object[] param = new object[] { Target, offSet, timeOfDay, eventName };
                return param;
            }
        }
    }

}
