/*
 * Sets one property on a domain object by name and keeps the value it replaced so the change can
 * be undone. ExecuteDo stores the return of SetPropertyInternal as the old value. UndoDo writes
 * that value back through the same call, logging any failure and wrapping it in a
 * CommandException.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
   using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    [BelridorLoggingAttribute]
    public class SetPropertyCommand : CommandBase
    {
        private object oldValue;

        private static ILogger<SetPropertyCommand> Log => BelridorLogging<SetPropertyCommand>.Log;

        internal string PropertyName { get; }

        internal object PropertyValue { get; }

        public SetPropertyCommand(IDomainObject target, string propertyName, object propertyValue) : base(target)
        {
            this.PropertyName = propertyName;
            this.PropertyValue = propertyValue;
        }

        protected override void ExecuteDo()
        {
            // SetPropertyInternal returns the replaced value, and UndoDo depends on it being
            // stored here, so undo must follow execution.
            oldValue = (object)this.Target.SetPropertyInternal(this.PropertyName, this.PropertyValue);
        }

        protected override void UndoDo()
        {
            try
            {
                this.Target.SetPropertyInternal(this.PropertyName, this.oldValue);
            }
            catch (Exception ex)
            {
                // The original exception is logged, then kept as the inner exception of the
                // localized CommandException.
                Log.LogError(ex);
                throw new CommandException(I18NStringKey.UndoSetPropertyFailed, ex);
            }
        }

        protected override string GetName()
        {
            return "SetProperty";
        }

        public override object[] CommandParameters => new object[] { Target, PropertyName, PropertyValue };
    }
}
