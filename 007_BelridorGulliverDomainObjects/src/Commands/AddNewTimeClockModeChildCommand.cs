/*
 * Creates a new TimeClockMode on a Domain through one of three Domain overloads. The overload is
 * chosen by whether a name and a randomized-minutes value were supplied. The constructors store
 * the values, using -1 to mark that no minutes were given. ExecuteDo casts the target to Domain
 * and keeps the created mode.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewTimeClockModeChildCommand : CommandBase
    {
        private TimeClockMode child;
        private string childName;
        /// <summary>
        /// -1 marks that no value was given; any other number, 0 included, counts as supplied.
        /// </summary>
        private int randomizedMinutes = -1;
        private TimeClockModeType timeClockModeType;
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        internal AddNewTimeClockModeChildCommand(ProjectDomainObjectBase parent)
            : base(parent)
        {
        }

        internal AddNewTimeClockModeChildCommand(ProjectDomainObjectBase parent, int randomizedMinutes)
            : base(parent)
        {
            this.randomizedMinutes = randomizedMinutes;
        }

        internal AddNewTimeClockModeChildCommand(ProjectDomainObjectBase parent, string childName, int randomizedMinutes, TimeClockModeType timeClockModeType)
            : base(parent)
        {
            this.childName = childName;
            this.randomizedMinutes = randomizedMinutes;
            this.timeClockModeType = timeClockModeType;
        }

        protected override void ExecuteDo()
        {
            // Example: built with (domain, 10), the name is null and the minutes are 10, so the
            // second branch runs and passes only 10.
            if (string.IsNullOrEmpty(childName) && randomizedMinutes.Equals(-1))
            {
                //Use default
                child = ((Domain)Target).AddNewTimeClockModeInternal();
            }
            else if (string.IsNullOrEmpty(childName) && !randomizedMinutes.Equals(-1))
            {
                child = ((Domain)Target).AddNewTimeClockModeInternal(randomizedMinutes);
            }
            else
            {
                // Reached only through the three-argument constructor, which sets name, minutes
                // and mode type together, so all three are passed as given, -1 included.
                child = ((Domain)Target).AddNewTimeClockModeInternal(childName, randomizedMinutes, timeClockModeType);
            }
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
                // childName is null, not empty, when a shorter constructor was used, and
                // timeClockModeType then holds its default value.
                object[] param = new object[] { Target, childName, randomizedMinutes, timeClockModeType };
                return param;
            }
        }

    }
}
