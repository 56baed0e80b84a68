/*
 * Inserts a new parent region above a processor system through its internal method; undo throws
 * NotImplementedException.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class InsertNewParentRegionCommand : CommandBase
    {
        /// <summary>
        /// Kept only for CommandParameters; ExecuteDo does not pass it to the insert routine.
        /// </summary>
        private string newObjectName;
        
        internal InsertNewParentRegionCommand(ProcessorSystem targetObject, string newObjectName):base(targetObject) {
            this.newObjectName = newObjectName;
        }
        protected override void ExecuteDo()
        {
            ((ProcessorSystem)Target).InsertNewParentRegionInternal();
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            // The reported name differs from the class name.
            return "InsertNewRegionCommand";
        }

        public override object[] CommandParameters
        {
            get { return new object[]{ Target, newObjectName}; }
        }
    }
}
