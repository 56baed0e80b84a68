/*
 * Groups the basic curve step numbers into ramp-up, ramp-down and mid-step sets, and moves between
 * neighbouring steps. The membership tests all read the read-only lists. GetNextStep and
 * GetPreviousStep use IsMidStep to hop over RampUpMidStepNumber and RampDownMidStepNumber, treating step numbers as
 * consecutive byte values, so stepping moves between the main ramp points.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class to provide coplete information of scopes of BasicNaturalShowStepNumber
    /// </summary>
    public static class BasicNaturalShowStepNumberExtenstion
    {
        /// <summary>
        /// A list of ramp up step numbers
        /// </summary>
        public static ReadOnlyCollection<BasicNaturalShowStepNumber> AllRampUpSteps { get;} =
            new List<BasicNaturalShowStepNumber> { BasicNaturalShowStepNumber.RampUpStartStepNumber, BasicNaturalShowStepNumber.RampUpMidStepNumber, BasicNaturalShowStepNumber.RampUpStopStepNumber }.AsReadOnly();

        /// <summary>
        /// A list of ramp down steps
        /// </summary>
        public static ReadOnlyCollection<BasicNaturalShowStepNumber> AllRampDownSteps { get; } =
            new List<BasicNaturalShowStepNumber> { BasicNaturalShowStepNumber.RampDownStartStepNumber, BasicNaturalShowStepNumber.RampDownMidStepNumber, BasicNaturalShowStepNumber.RampDownStopStepNumber }.AsReadOnly();

        /// <summary>
        /// A list of mid steps
        /// </summary>
        public static ReadOnlyCollection<BasicNaturalShowStepNumber> AllMidStepsSteps { get;} =
            new List<BasicNaturalShowStepNumber> { BasicNaturalShowStepNumber.RampUpMidStepNumber, BasicNaturalShowStepNumber.RampDownMidStepNumber }.AsReadOnly();

        /// <summary>
        /// Max valid step number value of a basic natural show step
        /// </summary>
        public const int MaxStepNumber = 5;
        /// <summary>
        /// The step which indicates daytime
        /// </summary>
        public const BasicNaturalShowStepNumber DayTimeStep = BasicNaturalShowStepNumber.RampUpStopStepNumber;
        /// <summary>
        /// The step which indicates nighttime
        /// </summary>
        public const BasicNaturalShowStepNumber NightTimStep = BasicNaturalShowStepNumber.RampDownStopStepNumber;

        /// <summary>
        /// Indicates that the step belongs to rampup collection
        /// </summary>
        /// <param name="stepNumber">The current step to evaluate</param>
        /// <returns><see langword="true"/> If step belongs to ramp up; otherwise <see langword="false"/></returns>
        public static bool IsRampUp(this BasicNaturalShowStepNumber stepNumber)
        {
            // RampUpMidStepNumber is in the ramp-up list, so ChangeTimeStandardCommand measures it from
            // sunrise, like the ramp-up start and stop.
            return AllRampUpSteps.Contains(stepNumber);
        }

        /// <summary>
        /// Indicates that the step belongs to rampdown collection
        /// </summary>
        /// <param name="stepNumber">The current step to evaluate</param>
        /// <returns><see langword="true"/> If step belongs to ramp down; otherwise <see langword="false"/></returns>
        public static bool IsRampDown(this BasicNaturalShowStepNumber stepNumber)
        {
            // Every step outside the three ramp-down members, RampUpMidStepNumber included, returns false
            // here.
            return AllRampDownSteps.Contains(stepNumber);
        }

        /// <summary>
        /// Indicates that the step belongs to mid step collection
        /// </summary>
        /// <param name="stepNumber">The current step to evaluate</param>
        /// <returns><see langword="true"/> If step is mid step; otherwise <see langword="false"/></returns>
        public static bool IsMidStep(this BasicNaturalShowStepNumber stepNumber)
        {
            // Only RampUpMidStepNumber and RampDownMidStepNumber match; the ramp start and stop numbers never do.
            return AllMidStepsSteps.Contains(stepNumber);
        }

        /// <summary>
        /// Gets the next step of natural curve step 
        /// </summary>
        /// <param name="currentStep">The current step to evaluate</param>
        /// <returns>The next step of natural curve step</returns>
        public static BasicNaturalShowStepNumber GetNextStep(this BasicNaturalShowStepNumber currentStep)
        {
            // Looks at the value one above the current step; if that value is a mid step, it is
            // skipped and the result is two above.
            if ((((BasicNaturalShowStepNumber)((byte)currentStep + 1)).IsMidStep()))
            {
                return (BasicNaturalShowStepNumber)((byte)currentStep + 2);
            }
            // The sum is not checked against MaxStepNumber, so callers must stop at the last step
            // themselves.
            return (BasicNaturalShowStepNumber)((byte)currentStep + 1);
        }

        /// <summary>
        /// Gets the previous step of natural curve step 
        /// </summary>
        /// <param name="currentStep">The current step to evaluate</param>
        /// <returns>The previous step of natural curve step</returns>
        public static BasicNaturalShowStepNumber GetPreviousStep(this BasicNaturalShowStepNumber currentStep)
        {
            // Mirror of GetNextStep: if the value just below is a mid step, the result moves back
            // two values.
            if ((((BasicNaturalShowStepNumber)((byte)currentStep - 1)).IsMidStep()))
            {
                return (BasicNaturalShowStepNumber)((byte)currentStep - 2);
            }
            // Nothing stops this going below the first step number, so callers must check the
            // lower end.
            return (BasicNaturalShowStepNumber)((byte)currentStep - 1);
        }
    }
}
