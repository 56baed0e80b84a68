/*
 * Creates a programming model of a chosen object type on a programmable item. The constructor
 * stores the requested type. ExecuteDo switches on the target's ObjectType and calls the
 * CreateProgrammingModelInternal method of the class that value names, casting Target to it. Only
 * the eleven listed object types are handled; any other target is silently skipped.
 * CommandParameters reports the target and the requested type.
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
    internal class CreateProgrammingModelCommand : CommandBase
    {
        #region datamembers

        //Reference variable corresponding to the ProgrammingModelObjectType
        private Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType programmingModelObjectType;

        #endregion
        #region internal properties

        /// <summary>
        /// Read-only property.<br />
        /// 
        /// </summary>
        internal Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType ProgrammingModelObjectType
        {
            // Exposes the requested model type unchanged.
            get { return programmingModelObjectType; }
        }

        #endregion
        #region constructors
        /// <summary>
        /// Constructor for CreateProgrammingModel command.<br />
        /// 
        /// </summary>
        /// <param name="parent">Target of the command.</param>
        /// <param name="programmingModelObjectType">The value of member variable ProgrammingModelObjectType.</param>
        public CreateProgrammingModelCommand(ProjectDomainObjectBase parent, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType programmingModelObjectType)
            : base(parent)
        {
            // The type is not validated here; each target's CreateProgrammingModelInternal decides
            // what it accepts.
            this.programmingModelObjectType = programmingModelObjectType;

        }
        #endregion
        #region overrides

        /// <summary>
        /// Base class override that must be implemented to do the actual processing.
        ///
        /// </summary>
        protected override void ExecuteDo()
        {
            // The switch uses the ObjectType value, not the CLR type. Each case then casts Target,
            // so an object whose ObjectType and class disagree throws InvalidCastException.
            switch (Target.ObjectType)
            {
                // Every case makes the same call on a different class, because the method is
                // reached through each concrete class rather than one shared type. A new
                // programmable type needs its own case here, or it falls through to the default.
                case ObjectType.Button: ((KeypadButton)Target).CreateProgrammingModelInternal(programmingModelObjectType);
                    break;
                case ObjectType.ContactClosureInputSensorConnection: ((ContactClosureInputSensorConnection)Target).CreateProgrammingModelInternal(programmingModelObjectType);
                    break;
                case ObjectType.PartitionWall: ((PartitionWall)Target).CreateProgrammingModelInternal(programmingModelObjectType);
                    break;
                case ObjectType.TimeClockEvent: ((TimeClockEvent)Target).CreateProgrammingModelInternal(programmingModelObjectType);
                    break;
                // ConditionalState is one of the handled targets.
                // ChangeProgrammingModelOfAllConditionalStateInSCMPCommand is a different command,
                // which goes through a SensorModeManager.
                case ObjectType.ConditionalState: ((ConditionalState)Target).CreateProgrammingModelInternal(programmingModelObjectType);
                    break;
                case ObjectType.OccupancyGroup: ((OccupancyGroup)Target).CreateProgrammingModelInternal(programmingModelObjectType);
                    break;
                case ObjectType.IntegrationCommandArgument: ((IntegrationCommandArgument)Target).CreateProgrammingModelInternal(programmingModelObjectType);
                    break;
                case ObjectType.LoadShedding: ((LoadShedding)Target).CreateProgrammingModelInternal(programmingModelObjectType);
                    break;
                case ObjectType.RentableSpaceProgrammingCriteria: ((RentableSpaceProgrammingCriteria)Target).CreateProgrammingModelInternal(programmingModelObjectType);
                    break;
                // CloudCoverageBucket and RentableSpaceProgrammingCriteria are handled here but
                // not by CreateSimpleConditionalProgrammingModelCommand.
                case ObjectType.CloudCoverageBucket: ((CloudCoverageBucket)Target).CreateProgrammingModelInternal(programmingModelObjectType);
                    break;
                case ObjectType.Door: ((Door)Target).CreateProgrammingModelInternal(programmingModelObjectType);
                    break;
               // Unlisted types end here without a change or an exception, so a missing case is
               // only visible in the model.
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
            return "CreateProgrammingModelCommand";
        }

        /// <summary>
        /// Implementation of CommandParameters property
        /// </summary>
        /// 
        public override object[] CommandParameters
        {
            // Reports the target first and the model type second, in constructor order.
            get { return new object[] { Target, programmingModelObjectType }; }
        }

        #endregion
    }
}
