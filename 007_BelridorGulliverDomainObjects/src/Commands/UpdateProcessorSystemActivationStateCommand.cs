/*
 * Command that sets the activation state of a transferred processor system. ExecuteDo passes the
 * stored state to the processor system's internal update method.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using System;

    public class UpdateProcessorSystemActivationStateCommand : CommandBase
    {
        #region Constants

        private const string UndoDoMethodName = "UndoDo";
        private const string CommandName = "UpdateProcessorSystemActivationStateCommand";
        #endregion Constants

        #region Instance Variables

        /// <summary>
        /// The state to apply, captured at construction and not changed afterwards.
        /// </summary>
        private ObjectActivationState objectActivationState;

        #endregion Instance Variables
        #region Constructor

        public UpdateProcessorSystemActivationStateCommand(ProcessorSystem processorSystem, ObjectActivationState objectActivationState)
            : base(processorSystem)
        {
            this.objectActivationState = objectActivationState;
        }

        #endregion Constructor

        #region Overridden Functions

        /// <summary>
        /// Target is cast back to ProcessorSystem, the only type the constructor accepts, and
        /// receives the stored state.
        /// </summary>
        protected override void ExecuteDo()
        {
            (this.Target as ProcessorSystem).UpdateActivationStateOfTransferredSystemInternal(objectActivationState);
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            // Returns the CommandName constant.
            return CommandName;
        }

        #endregion Overridden Functions
    }
}
