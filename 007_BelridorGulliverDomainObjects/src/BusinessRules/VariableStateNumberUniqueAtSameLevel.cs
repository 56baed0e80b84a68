/*
 * Keeps VariableState numbers unique among the children of one Variable. The check runs in two
 * cases: when a state's number property changes, and when a MoveChildCommand places a child under
 * a variable. Both paths end in CheckDuplicate, which compares the number against every other
 * child state of that variable.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Check if sibling variable state have the same variable state number
    /// </summary>
    internal class VariableStateNumberUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        private VariableStateNumberUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) :
                  base(domainObjectType, propertyName, errorMessageStringKey)
        { }

        /// <summary>
        /// This overload takes two Type parameters and binds the rule to a command type; the other
        /// overload binds it to a property name.
        /// </summary>
        private VariableStateNumberUniqueAtSameLevel(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        { }

        public static VariableStateNumberUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new VariableStateNumberUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static VariableStateNumberUniqueAtSameLevel Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new VariableStateNumberUniqueAtSameLevel(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Property path: the target is the state being edited, and its BelridorParent must be a
            // Variable. Convert.ToUInt32 throws for non-numeric or negative input.
            VariableState variableState = (VariableState)target;
            Variable variable = (Variable)variableState.BelridorParent;
            return CheckDuplicate(variableState, variable, Convert.ToUInt32(propertyValue));
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Command path: the target is the receiving Variable, and the moved child keeps its
            // current number. A child that is not a VariableState passes.
            var moveChildCommand = (MoveChildCommand)command;
            var variable = (Variable)target;
            if (moveChildCommand.Child is VariableState)
            {
                VariableState variableState = moveChildCommand.Child as VariableState;
                return CheckDuplicate(variableState, variable, variableState.VariableStateNumber);
            }
            return true;
        }
        private static bool CheckDuplicate(VariableState child, Variable parent, uint variableStateNumber)
        {

            // try to access siblings of a variable
            foreach (VariableState tmpVariableState in parent.GetChildVariableStates())
            {
                // if found, check for the same variable state number
                if (child.Equals(tmpVariableState) == false)
                {
                    // The child itself is skipped through Equals, so a state keeping its own
                    // number is not a duplicate. Example: with siblings numbered 1 and 2, setting
                    // a third state to 2 returns false. Convert.ToInt32 throws OverflowException
                    // for numbers above Int32.MaxValue.
                    if (Convert.ToInt32(variableStateNumber) == tmpVariableState.VariableStateNumber)
                    {
                        return false;
                    }
                }
            }
            // No other child shares the number; this includes a variable with no child states.
            return true;
        }
    }
}
