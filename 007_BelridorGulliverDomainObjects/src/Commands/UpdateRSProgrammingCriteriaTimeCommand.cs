/*
 * Command that changes one time range of rentable space programming criteria. It stores which
 * range to change plus optional minutes and offset, and ExecuteDo passes all three to the target's
 * internal update method.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System;

    internal class UpdateRSProgrammingCriteriaTimeCommand : CommandBase
    {
        private readonly CriteriaTimeRange timeToUpdate;
        /// <summary>
        /// Nullable, like offset; null values are passed on as they are.
        /// </summary>
        private readonly int? minutes;
        private readonly int? offset;

        /// <summary>
        /// ExecuteDo expects this target to be a RentableSpaceProgrammingCriteria.
        /// </summary>
        internal UpdateRSProgrammingCriteriaTimeCommand(ProjectDomainObjectBase target, CriteriaTimeRange timeToUpdate,
                                              int? minutes, int? offset) : base(target)
        {
            this.timeToUpdate = timeToUpdate;
            this.minutes = minutes;
            this.offset = offset;
        }

        /// <summary>
        /// Casts Target with as and calls the internal update with the stored range, minutes and
        /// offset.
        /// </summary>
        protected override void ExecuteDo()
        {
            (Target as RentableSpaceProgrammingCriteria).UpdateProgrammingCriteriaTimeInternal(timeToUpdate, minutes, offset);
        }

        protected override void UndoDo()
        {
            throw new System.NotImplementedException();
        }

        protected override string GetName()
        {
            return "UpdateRSProgrammingCriteriaTimeCommand";
        }

        /// <summary>
        /// Order is target, range, minutes, offset; a null minutes or offset appears as null.
        /// </summary>
        public override object[] CommandParameters => new object[] { Target, timeToUpdate, minutes, offset };
    }
}
