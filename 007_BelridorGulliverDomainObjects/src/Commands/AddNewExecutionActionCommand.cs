/*
 * Adds an execution action of a given type to a Trigger, with an optional preset, either appended
 * or at a given index. ExecuteDo forwards the stored values to the Trigger's internal add method,
 * and undo always throws.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewExecutionActionCommand : CommandBase
    {
		/// <summary>
		/// -1 means no position was given.
		/// </summary>
		int index;
        ExecutionType executionType;
        Preset assignedPreset;

        internal AddNewExecutionActionCommand(Trigger parentTrigger, ExecutionType executionType, Preset assignedPreset)
            : this(parentTrigger, -1, executionType, assignedPreset)
        {
        }

        private Belridor.Gulliver.Infrastructure.I18N.IBelridorI18NReaderInstance stringManager = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();

        public AddNewExecutionActionCommand(Trigger parentTrigger, int index, ExecutionType executionType, Preset assignedPreset)
            : base(parentTrigger)
		{
			this.index = index;
            this.executionType = executionType;
            this.assignedPreset = assignedPreset;
		}

		protected override void ExecuteDo()
		{
			// Example: the three-argument constructor passes -1, so this branch calls the overload
			// without an index. Any other value, even another negative one, is passed through as a
			// position.
			if (index == -1)
			{
				((Trigger)Target).AddNewExecutionActionInternal(executionType, assignedPreset);
				return;
			}

			((Trigger)Target).AddNewExecutionActionInternal(index, executionType, assignedPreset);
        }

        protected override string GetName()
		{
            return "AddNewExecutionActionCommand";
        }

		protected override void UndoDo()
		{
			throw new Exception(stringManager.GetExceptionString(LDExceptionStringKeys.InvalidOperation, new object[] { "AddNewExecutionActionCommand", "UndoDo" }));
		}
    }
}
