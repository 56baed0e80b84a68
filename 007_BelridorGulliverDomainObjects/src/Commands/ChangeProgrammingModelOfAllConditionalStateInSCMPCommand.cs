/*
 * Changes the programming model type of every conditional state in a sensor mode manager. The
 * constructor stores the target and the requested programming model object type. ExecuteDo hands
 * the type to the target's ChangeProgrammingModelOfAllConditionalState, and only when the target
 * reports ObjectType.SensorModeManager; other targets are left untouched. CommandParameters
 * exposes the target and the requested type for callers that inspect or replay the command.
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
    /// Command that changes the programming model object type of all conditional states of a sensor mode manager
    /// </summary>
    internal class ChangeProgrammingModelOfAllConditionalStateInSCMPCommand : CommandBase
    {
        #region datamembers

        /// <summary>
        /// Member variable corresponding to ProgrammingModelObjectType
        /// </summary>
        private ObjectType programmingModelObjectType;

        #endregion

        #region constructors
        /// <summary>
        /// Constructor for ChangeProgrammingModelOfAllConditionalStateInSCMPCommand command.
        /// </summary>
        /// <param name="parent">Target of the command.</param>
        public ChangeProgrammingModelOfAllConditionalStateInSCMPCommand(ProjectDomainObjectBase parent, ObjectType programmingModelObjectType)
            : base(parent)
        {
            // Stored as given; no check is made here that the type is a valid programming model
            // type.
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
            // The test uses the ObjectType value, not the CLR type, before casting. For any other
            // object type ExecuteDo returns without a change and without an exception. A target
            // that reports SensorModeManager but is a different class would make the cast throw
            // InvalidCastException.
            if (Target.ObjectType == ObjectType.SensorModeManager)
            {
                ((SensorModeManager)Target).ChangeProgrammingModelOfAllConditionalState(programmingModelObjectType);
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
            // This literal is the command's reported name, and it matches the class name.
            return "ChangeProgrammingModelOfAllConditionalStateInSCMPCommand";
        }

        /// <summary>
        /// Implementation of CommandParameters property
        /// </summary>
        /// 
        public override object[] CommandParameters
        {
            // Reports the target first and the requested type second, in constructor order.
            get { return new object[] { Target, programmingModelObjectType }; }
        }

        #endregion
    }
}
