/*
 * Keeps the execution times of a show's steps in rising order with a minimum gap. When a
 * SetTimePropertiesCommand targets a NaturalShowStep, the rule lists the parent NaturalShow's
 * steps without mid steps, sorted by step number. It compares the command's new time and offset
 * with the stored times of the steps just before and after. A clash throws PreValidationException
 * whose arguments are the later step number and then the earlier one.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class StepExecutionTimeShouldBeInOrder : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Smallest allowed gap between the fixed times of neighbouring steps, in the units
        /// TimeCalculator.CalculateFixedTime returns.
        /// </summary>
        private const int minDiffBetweenConsecutiveSteps = 2;

        private StepExecutionTimeShouldBeInOrder(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
           : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static StepExecutionTimeShouldBeInOrder Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new StepExecutionTimeShouldBeInOrder(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            SetTimePropertiesCommand timePropertiesCommand = command as SetTimePropertiesCommand;
            NaturalShowStep step = target as NaturalShowStep;
            List<NaturalShowStep> orderedSteps = ((NaturalShow)step.BelridorParent).ObservableNaturalShowSteps.Where(step => !((BasicNaturalShowStepNumber)step.StepNumber).IsMidStep())
                                                    .OrderBy(step => step.StepNumber).ToList();

            // A mid step is not in the filtered list, so its index is -1 and the rule passes it
            // without checks.
            int stepIndex = orderedSteps.IndexOf(step);

            if (stepIndex >= 0)
            {
                // The first step has no predecessor and the last has no successor, so each
                // comparison is guarded by position.
                if (stepIndex > 0)
                {
                    NaturalShowStep prevStep = orderedSteps[stepIndex - 1];
                    if (AreStepExecutionTimesAreNotInOrder(timePropertiesCommand.TimeSettings, timePropertiesCommand.TimeOffset,
                                                           prevStep.TimeSettings, prevStep.TimeOffset))
                    {
                        throw new PreValidationException(this.errorMessageStringKey, new object[]{(BasicNaturalShowStepNumber)step.StepNumber,
                                                                                                  (BasicNaturalShowStepNumber)prevStep.StepNumber});
                    }
                }

                if (stepIndex < orderedSteps.Count - 1)
                {
                    NaturalShowStep nextStep = orderedSteps[stepIndex + 1];
                    // The arguments are swapped here so the later step always comes first.
                    if (AreStepExecutionTimesAreNotInOrder(nextStep.TimeSettings, nextStep.TimeOffset,
                                                           timePropertiesCommand.TimeSettings, timePropertiesCommand.TimeOffset))
                    {
                        throw new PreValidationException(this.errorMessageStringKey, new object[]{(BasicNaturalShowStepNumber)nextStep.StepNumber,
                                                                                                  (BasicNaturalShowStepNumber)step.StepNumber});
                    }
                }
            }
            return true;
        }

        public static bool AreStepExecutionTimesAreNotInOrder(BelridorTime time, int timeOffset, BelridorTime consecutiveTime, int consecutiveTimeOffset)
        {
            var execTime = TimeCalculator.CalculateFixedTime(time, timeOffset);
            var consecExecTime = TimeCalculator.CalculateFixedTime(consecutiveTime, consecutiveTimeOffset);
            // Order matters: time belongs to the later step. For example, fixed times 12 and 10
            // give a gap of 2 and pass, while 11 and 10 give 1 and 10 and 12 give -2, and both are
            // flagged.
            if (execTime - consecExecTime < minDiffBetweenConsecutiveSteps)
                return true;
            return false;
        }
    }
}
