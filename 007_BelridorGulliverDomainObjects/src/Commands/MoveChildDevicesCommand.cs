/*
 * Command whose execution, undo, name and parameter list all throw a BelridorException with the
 * OperationNotSupported message. Running this command, or reading its name or parameters through
 * the command framework, therefore fails.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class MoveChildDevicesCommand : CommandBase
    {
        /// <summary>
        /// Only hands the target to the base class; the command stores no state of its own.
        /// </summary>
        public MoveChildDevicesCommand( ProjectDomainObjectBase target )
            : base( target )
        {
        }

        /// <summary>
        /// Method representing this command's execution.
        /// </summary>
        protected override void ExecuteDo()
        {
            throw new BelridorException( I18NConst.OperationNotSupported );
        }

        /// <summary>
        /// Method representing this command's undo.
        /// </summary>
        protected override void UndoDo()
        {
            throw new BelridorException( I18NConst.OperationNotSupported );
        }

        /// <summary>
        /// Get the commandName
        /// </summary>
        protected override string GetName()
        {
            throw new BelridorException( I18NConst.OperationNotSupported );
        }

        /// <summary>
        /// Throws like the other members, so no parameter list can be read from this command.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                throw new BelridorException( I18NConst.OperationNotSupported );
            }
        }
    }
}
