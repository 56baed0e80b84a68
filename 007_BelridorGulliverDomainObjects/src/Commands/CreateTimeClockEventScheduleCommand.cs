/*
 * Creates an event schedule of a given type on a TimeClockEvent or a NaturalLightOptimizer target.
 * Each target class has its own creation method, and the created object is stored in child. Any
 * other target leaves child null and changes nothing.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command that creates a time clock event schedule for the target
    /// </summary>
    internal class CreateTimeClockEventScheduleCommand : CommandBase
    {
        #region data members

        /// <summary>
        /// Set by ExecuteDo to the created schedule object, and stays null for targets outside the
        /// two handled types.
        /// </summary>
        ProjectDomainObjectBase child;

        /// <summary>
        /// Member variable corresponding to TimeClockEventScheduleType
        /// </summary>
        private TimeclockEventScheduleType timeClockEventScheduleType;

        #endregion

        #region constructors
        /// <summary>
        /// Constructor for CreateTimeClockEventSchedule command.
        /// </summary>
        /// <param name="parent">Target of the command.</param>
        public CreateTimeClockEventScheduleCommand(ProjectDomainObjectBase parent, TimeclockEventScheduleType scheduleType)
            : base(parent)
        {
            // The schedule type is stored as given; each target's method decides how to use it.
            timeClockEventScheduleType = scheduleType;            

        }
        #endregion
        #region overrides

        /// <summary>
        /// Base class override that must be implemented to do the actual processing.
        ///
        /// </summary>
        protected override void ExecuteDo()
        {
            // Dispatches on the ObjectType value; a mismatch between that value and the CLR type
            // makes the cast throw.
            switch (Target.ObjectType)
            {
                case ObjectType.TimeClockEvent: 
                    // TimeClockEvent creates its schedule through
                    // CreateTimeClockEventScheduleInternal.
                    child = ((TimeClockEvent)Target).CreateTimeClockEventScheduleInternal(timeClockEventScheduleType);
                    break;

                case ObjectType.NaturalLightOptimizer:
                    // NaturalLightOptimizer exposes a differently named method,
                    // CreateEventScheduleInternal, but it takes the same schedule type.
                    child = ((NaturalLightOptimizer)Target).CreateEventScheduleInternal(timeClockEventScheduleType);
                    break;

                // Other targets are ignored without an exception.
                default:
                    break;
            }
        }

        /// <summary>
        /// Base class override for undoing the do.
        ///
        /// </summary>
        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "CreateTimeClockEventScheduleObjectTypeCommand";
        }

        /// <summary>
        /// Implementation of CommandParameters property
        /// </summary>
        /// 
        public override object[] CommandParameters
        {
            // Reports the target and the schedule type, but not the created child.
            get { return new object[] { Target, timeClockEventScheduleType }; }
        }

        #endregion
    }
}
