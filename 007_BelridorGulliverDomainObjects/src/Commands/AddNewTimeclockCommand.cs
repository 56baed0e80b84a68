/*
 * Adds a timeclock to a Domain as an undoable command. The constructor only stores the name and
 * the system flag. ExecuteDo has the domain create the timeclock and keeps that instance, and
 * UndoDo deletes the same instance, so Undo must follow a successful Execute.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewTimeclockCommand: CommandBase
    {
        private TimeClock timeclock;
        private bool isSystemTimeclock;
        private string name;
        internal AddNewTimeclockCommand(Domain parentDomain,string name, bool isSystemTimeclock)
            : base(parentDomain)
        {
            this.isSystemTimeclock = isSystemTimeclock;
            this.name = name;
        }

        protected override void ExecuteDo()
        {
            timeclock = ((Domain)Target).AddNewTimeclockInternal(name, isSystemTimeclock);
           
        }

        protected override void UndoDo()
        {
            timeclock.Delete();
        }

        protected override string GetName()
        {
            return "AddNewTimeclockCommand";
        }
    }
}
