/*
 * Pre-validation rule that keeps an open/stop/close/stop sequence at its fixed set of steps.
 * Adding a step is blocked once the sequence already holds its default number of steps, and moving
 * or deleting a step is always blocked. The target can be either the sequence or one of its steps;
 * the step is resolved to its owning sequence through its parent list.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class RestrictAddMoveOrDeleteSequenceStepsInOpenStopCloseStopSequence : PreValidationBusinessRuleBase
    {
        #region Constructor
        private RestrictAddMoveOrDeleteSequenceStepsInOpenStopCloseStopSequence(Type commandType,
                                Type domainObjectType,
                                I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        #endregion

        #region Static Methods

        public static RestrictAddMoveOrDeleteSequenceStepsInOpenStopCloseStopSequence Create(Type commandType,
                                        Type domainObjectType,
                                        I18NStringKey errorMessageStringKey)
        {
            RestrictAddMoveOrDeleteSequenceStepsInOpenStopCloseStopSequence rule = new RestrictAddMoveOrDeleteSequenceStepsInOpenStopCloseStopSequence(commandType,
                                                                    domainObjectType,
                                                                    errorMessageStringKey);

            return rule;
        }
        #endregion

        #region Protected Methods
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            Sequence sequence = GetSequenceFromTarget(target);
            if (sequence != null)
            {
                // Sequences of any other type, and targets that resolve to no sequence, pass.
                if (sequence.SequenceType == SequenceType.OpenStopCloseStop)
                {
                    // The check runs before the new step exists. With N default steps, an add is
                    // rejected when N steps are already present, so the count never goes above N.
                    if (command is AddNewChildCommand && sequence.ChildSequenceSteps.Count >= sequence.SequenceType.NumberOfDefaultSteps())
                    {
                        return false; //Add new child will be called before step is added so I am using >= to account for that
                    }
                    else if (command is MoveChildCommand || command is DeleteCommand)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        protected Sequence GetSequenceFromTarget(IDomainObject target)
        {
            if (target is Sequence)
            {
                return target as Sequence;
            }
            else if (target is SequenceStep)
            {
                // A step reaches its sequence through its parent list, which is expected to be a
                // SequenceStepList.
                return ((SequenceStepList)((SequenceStep)target).ParentList).OwnerOfTheList;
            }
            return null;
        }

        #endregion
    }
}
