/*
 * Shared base for commands that add custom dates to a schedule object. It keeps the target both as
 * Target and as currentObject, holds the dates as a list exposed through CommandParameters, and
 * refuses undo by throwing BelridorException; subclasses supply ExecuteDo and the name.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal abstract class AddCustomDatesCommandBase : CommandBase
    {
        protected ProjectDomainObjectBase currentObject;
        /// <summary>
        /// Holds the caller's list itself, not a copy, so changes the caller makes before execution
        /// are seen by ExecuteDo.
        /// </summary>
        protected IList<CustomDate> dates;
        internal IList<CustomDate> Dates
        {
            get { return dates; }
        }

        protected AddCustomDatesCommandBase(ProjectDomainObjectBase parent, IList<CustomDate> dates)
            : base(parent)
        {
            this.currentObject = parent;
            this.dates = dates;
        }

        protected AddCustomDatesCommandBase(ProjectDomainObjectBase parent, CustomDate date)
            : base(parent)
        {
            this.currentObject = parent;
            // A single date is wrapped in a one-element list so subclasses always work on a list.
            this.dates = new List<CustomDate>() { date };
        }

        protected override void UndoDo()
        {
            throw new BelridorException((I18NStringKey)ErrorMessages.I18N_STR_E_IMPROPER_COMMAND_USAGE);
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { Target, dates };
            }
        }
    }
}
