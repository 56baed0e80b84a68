/*
 * Sets an exception schedule type for a given year on either a Schedule or a ReusableRoutine. The
 * constructor used fixes the target, and ExecuteDo checks the target's runtime type to call the
 * matching internal setter. Undo is refused with a localized exception naming this command and
 * method.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System;
    using Belridor.Gulliver.Infrastructure.I18N;

    internal class SetExceptionScheduleTypePropertyCommand : CommandBase
    {
        private ExceptionScheduleType exceptionScheduleType;
        private int year;

        /// <summary>
        /// A reader instance is created for each command and used only to localize the undo
        /// message.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public SetExceptionScheduleTypePropertyCommand(Schedule schedule, ExceptionScheduleType exceptionScheduleType, int year) : base(schedule)
        {
            this.exceptionScheduleType = exceptionScheduleType;
            this.year = year;
        }

        public SetExceptionScheduleTypePropertyCommand(ReusableRoutine routine, ExceptionScheduleType exceptionScheduleType, int year) : base(routine)
        {
            this.exceptionScheduleType = exceptionScheduleType;
            this.year = year;
        }

        protected override void ExecuteDo()
        {
            // Any target that is not a Schedule is cast to ReusableRoutine, since the two
            // constructors accept no other type.
            if (Target as Schedule != null)
                ((Schedule)Target).SetExceptionScheduleTypeInternal(exceptionScheduleType, year);
            else
                ((ReusableRoutine)Target).SetExceptionScheduleTypeInternal(exceptionScheduleType, year);
        }

        protected override void UndoDo()
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.UndoNotSupportedForMethod, nameof(SetExceptionScheduleTypePropertyCommand), nameof(UndoDo)));
        }

        protected override string GetName()
        {
            return "SetExceptionScheduleTypePropertyCommand";
        }

        /// <summary>
        /// The year is passed through as given; no range check happens here.
        /// </summary>
        public override object[] CommandParameters => new object[] { Target, exceptionScheduleType, year };
    }
}
