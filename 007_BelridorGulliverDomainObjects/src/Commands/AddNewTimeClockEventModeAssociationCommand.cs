/*
 * Links an existing TimeClockMode to a TimeClockEvent as a command. The constructor stores the
 * mode. ExecuteDo hands the mode to the target event, and CommandParameters reports the target and
 * the mode.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewTimeClockEventModeAssociationCommand : CommandBase
    {
        private TimeClockMode timeClockMode;
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        internal AddNewTimeClockEventModeAssociationCommand(ProjectDomainObjectBase parent, TimeClockMode timeClockMode)
            : base(parent)
        {
            this.timeClockMode = timeClockMode;
        }

        /// <summary>
        /// The parent is accepted as any ProjectDomainObjectBase, but here it must be a
        /// TimeClockEvent, otherwise the cast throws InvalidCastException.
        /// </summary>
        protected override void ExecuteDo()
        {
            ((TimeClockEvent)Target).AddNewTimeClockEventModeAssociationInternal(timeClockMode);
        }

        protected override void UndoDo()
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.DomainObject_NotYetImplement, "AddNewTimeClockModeChildCommand", "UndoDo"));
        }

        protected override string GetName()
        {
            return "AddNewTimeClockModeChildCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                object[] param = new object[] { Target, timeClockMode };
                return param;
            }
        }
    }
}
