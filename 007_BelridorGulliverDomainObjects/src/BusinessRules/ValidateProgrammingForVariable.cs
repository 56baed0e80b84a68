/*
 * Warning rule for Variable objects, run after an edit and skipped entirely in myRoom projects. It
 * works out two facts about a variable. The first is whether it is programmed to a state: either
 * it has simple conditional programming and no sensor event handler, or some cached Condition has
 * it as first operand. The second is whether it has any associated preset assignment. When exactly
 * one of the two holds, the rule returns a Warning ValidationError naming the variable; when both
 * or neither hold, it returns null.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using BelridorBusinessRuleSeverity = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleSeverity;
using BelridorObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates 
    /// 1) The variable which is not programmed to a state and variable used in a conditional programming.
    /// 2) The variable which is not used in a conditional programming but satisfies one of the following conditions.
    ///     1) SWVs are programmed to a state.
    ///     2) ControlsAssigned are programmed to a route which implies a state.
    ///     3/C4L sensor events are programmed to a state.
    ///     4/C4L Input events (sensors and keypads) are programmed to a state.
    ///     5/C4L Startup events are programmed to a state.
    ///     6) If the Variable is in Star architecture and has Presets using it then this needs to be communicated as a WARNING to the user.
    /// </summary>
    internal class ValidateProgrammingForVariable : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// These ids are cast to I18NStringKey and read through BelridorI18NReader, with the
        /// variable's name as the format argument.
        /// </summary>
        private const int variableUsedInConditionalProgrammingButNotProgrammedToStateMessageID = 19437;
        private const int variableProgrammedToStateButNotUsedInConditionalProgrammingMessageID = 19438;
        /// <summary>
        /// Passed to the base constructor as the rule's general message key; the specific reason
        /// text comes from one of the two ids above.
        /// </summary>
        private const int variableNotProgrammedProperlyReasonMessageID = 19440;

        /// <summary>
        /// The target type and Warning severity are fixed here, so Create takes no arguments.
        /// </summary>
        private ValidateProgrammingForVariable() : base(typeof(Variable), true, (I18NStringKey)variableNotProgrammedProperlyReasonMessageID, BelridorBusinessRuleSeverity.Warning)
        { }

        /// <summary>
        /// creates an instance of ValidateProgrammingForVariable class
        /// </summary>
        /// <returns> instance of ValidateProgrammingForVariable class</returns>
        public static ValidateProgrammingForVariable Create()
        {
            return new ValidateProgrammingForVariable();
        }

        /// <summary>
        /// Validates 
        /// 1) The variable which is not programmed to a state and variable used in conditional programming.
        /// 2) The variable which is not used in conditional programming but satisfies one of the following conditions.
        ///     1) SWVs are programmed to a state.
        ///     2) ControlsAssigned are programmed to a route which implies a state.
        ///     3/C4L sensor events are programmed to a state.
        ///     4/C4L Input events (sensors and keypads) are programmed to a state.
        ///     5/C4L Startup events are programmed to a state.
        ///     6) If the Variable is in Star architecture and has Presets using it then this needs to be communicated as a WARNING to the user.
        /// </summary>
        /// <param name="target">target domain object</param>
        /// <returns>ValidationError with BusinessRuleSeverity.Warning if it fails</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            bool isVariableProgrammedToState = false;
            bool isVariableUsedInConditionalProgramming = false;
            ValidationError validationError = null;

            // Validation should not be applicable for myRooms project.
            if (!Project.Fetch().IsmyRoomProject)
            {
                // Any other target type leaves validationError null, so the rule passes.
                if (target is Variable)
                {
                    Variable variable = (Variable)target;

                    // Checking for SWV programming.
                    if ((variable.GetAssignedSimpleConditionalProgrammingModel().Count > 0) && (!variable.HasSensorEventHandler))
                    {
                        // This first source counts only when the variable has no sensor event
                        // handler. With a handler, the Condition search below decides instead.
                        isVariableProgrammedToState = true;
                    }

                    // Checking for ControlsAssigned programming to route which implies a state.
                    if (!isVariableProgrammedToState)
                    {
                        // LoadAllConditions runs before the query below, which reads every cached
                        // object of the ConditionId type. This whole step is skipped when the
                        // first check already found state programming.
                        variable.LoadAllConditions();
                        // A single cached Condition whose first operand equals this variable is
                        // enough to count as programmed to a state.
                        if ((from IDomainObject condition in Cache.GetCache().GetAll(BelridorObjectType.ConditionId) where ((Condition)condition).FirstOperandObject.Equals(variable) select condition).Count() > 0)
                        {
                            isVariableProgrammedToState = true;
                        }
                    }

                    // Checking for variable used in a preset
                    if (variable.GetAllAssociatedPresetAssignments().Count > 0)
                    {
                        // The second flag is set only from preset assignments: one or more
                        // associated presets make it true.
                        isVariableUsedInConditionalProgramming = true;
                    }

                    // Example: a variable with a matching Condition but no preset assignments gets
                    // the warning built from the first message id. One with presets but no state
                    // programming gets the second.
                    if (isVariableProgrammedToState && !isVariableUsedInConditionalProgramming)
                    {
                        validationError = new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)variableUsedInConditionalProgrammingButNotProgrammedToStateMessageID, variable.Name), errorMessage, BelridorBusinessRuleSeverity.Warning);

                    }
                    else if (!isVariableProgrammedToState && isVariableUsedInConditionalProgramming)
                    {
                        validationError = new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)variableProgrammedToStateButNotUsedInConditionalProgrammingMessageID, variable.Name), errorMessage, BelridorBusinessRuleSeverity.Warning);
                    }
                }
            }
             // Null means the rule passed.
             return validationError;
        }
    }
}
