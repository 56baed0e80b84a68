/*
 * Gives a programmable item a simple conditional programming model bound to a variable. If the
 * target already has such a model, only its Variable is replaced. Otherwise ExecuteDo switches on
 * the target's ObjectType and calls that class's CreateSimpleConditionalProgrammingModelInternal.
 * Its list of handled types differs from CreateProgrammingModelCommand: it includes
 * SensorModeManager and lacks LoadShedding, RentableSpaceProgrammingCriteria, CloudCoverageBucket
 * and ConditionalState. Other targets are skipped.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command that creates Programming model.<br/>
    /// </summary>
    internal class CreateSimpleConditionalProgrammingModelCommand : CommandBase
    {
        /// <summary>
        /// The variable bound to the model, whether the model is reused or newly created.
        /// </summary>
        private Variable variableObject;

        #region constructors
        /// <summary>
        /// Constructor for CreateSimpleConditionalProgrammingModel command.<br />
        /// 
        /// </summary>
        /// <param name="parent">Target of the command.</param>
        /// <param name="variableObject">The variable used by the simple conditional programming model.</param>
        public CreateSimpleConditionalProgrammingModelCommand(ProjectDomainObjectBase parent, Variable variableObject)
            : base(parent)
        {
            // Stored without checks; a null variable is passed on as is.
            this.variableObject = variableObject;

        }
        #endregion
        #region overrides

        /// <summary>
        /// Base class override that must be implemented to do the actual processing.
        ///
        /// </summary>
        protected override void ExecuteDo()
        {
            // The cast to IProgrammableItem is a hard cast, so a target not implementing it throws
            // before the switch. The 'as' cast yields null both when there is no model and when
            // the model is of a different kind.
            var simpleConditionalProgrammingModel = ((IProgrammableItem)Target).ProgrammingModel as SimpleConditionalProgrammingModel;
            if (simpleConditionalProgrammingModel != null)
            {
                // Reuses the existing model object and changes only its variable, so its other
                // settings remain.
                simpleConditionalProgrammingModel.Variable = variableObject;
                // Returning here skips the switch, so no second model is created.
                return;
            }
            // Reached when the target has no model or one of another kind. The Internal method of
            // each class is left to build the new model.
            switch (Target.ObjectType)
            {
                case ObjectType.Button: ((KeypadButton)Target).CreateSimpleConditionalProgrammingModelInternal(variableObject);
                    break;
                case ObjectType.TimeClockEvent: ((TimeClockEvent)Target).CreateSimpleConditionalProgrammingModelInternal(variableObject);
                    break;
                case ObjectType.ContactClosureInputSensorConnection: ((ContactClosureInputSensorConnection)Target).CreateSimpleConditionalProgrammingModelInternal(variableObject);
                    break;
                case ObjectType.PartitionWall: ((PartitionWall)Target).CreateSimpleConditionalProgrammingModelInternal(variableObject);
                    break;
                case ObjectType.OccupancyGroup: ((OccupancyGroup)Target).CreateSimpleConditionalProgrammingModelInternal(variableObject);
                    break;
                case ObjectType.IntegrationCommandArgument: ((IntegrationCommandArgument)Target).CreateSimpleConditionalProgrammingModelInternal(variableObject);
                    break;
                // SensorModeManager is handled only by this command, not by
                // CreateProgrammingModelCommand.
                case ObjectType.SensorModeManager: ((SensorModeManager)Target).CreateSimpleConditionalProgrammingModelInternal(variableObject);
                    break;
                case ObjectType.Door: ((Door)Target).CreateSimpleConditionalProgrammingModelInternal(variableObject);
                    break;
                // Unlisted types are skipped without an exception.
                default:
                    break;
            }
        }

        /// <summary>
        /// Base class override for undoing the do.
        ///
        /// </summary>
        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "CreateSimpleConditionalProgrammingModelCommand";
        }

        /// <summary>
        /// Implementation of CommandParameters property
        /// </summary>
        /// 
        public override object[] CommandParameters
        {
            // Reports the target and the variable, in constructor order.
            get { return new object[] { Target, variableObject}; }
        }

        #endregion
    }
}
