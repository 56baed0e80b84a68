/*
 * Converts a set of curve steps between fixed times of day and times relative to sunrise or
 * sunset. ExecuteDo sends each step to the converter for the requested standard, and steps already
 * in that standard are left alone. Converting to fixed resolves the event time from the project's
 * location. Converting to astronomic measures from the shortest-day sunrise or sunset held in
 * ProjectAstronomicProperties.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class to change time settings of natural show steps
    /// </summary>
    public class ChangeTimeStandardCommand : CommandBase
    {
        private readonly TimeStandard timeStandard;
        /// <summary>
        /// Kept as the sequence passed in, and enumerated only when ExecuteDo runs.
        /// </summary>
        private readonly IEnumerable<NaturalShowStep> naturalShowSteps;

        /// <summary>
        /// Creates new instance of ChangeTimeStandardCommand
        /// </summary>
        /// <param name="naturalShowStep">The step that is the target of the command</param>
        /// <param name="naturalShowSteps">The steps whose time standard is changed</param>
        /// <param name="timeStandard">The time standard to change to</param>
        public ChangeTimeStandardCommand(NaturalShowStep naturalShowStep, IEnumerable<NaturalShowStep> naturalShowSteps, TimeStandard timeStandard) : base(naturalShowStep)
        {
            this.timeStandard = timeStandard;
            this.naturalShowSteps = naturalShowSteps;
        }

        /// <summary>
        /// Executes the do method
        /// </summary>
        protected override void ExecuteDo()
        {
            foreach (var currentStep in naturalShowSteps)
            {
                // Any standard other than Astronomic is handled as a change to fixed.
                if (timeStandard == TimeStandard.Astronomic)
                {
                    ChangeTimeStandardToAstronomic(currentStep);
                }
                else
                {
                    ChangeTimeStandardToFixed(currentStep);
                }
            }
        }

        /// <summary>
        /// Changes time standard to Fixed
        /// </summary>
        /// <param name="naturalShowStep">The step to change</param>
        private static void ChangeTimeStandardToFixed(NaturalShowStep naturalShowStep)
        {
            if (naturalShowStep.TimeSettings.TimeStandard != TimeStandard.FixedTime)
            {
                // The old setting and offset are read here, before they are overwritten below. A
                // before-event step passes its offset negated, so 20 before sunset becomes -20.
                var timeOffset = naturalShowStep.TimeSettings.IsBeforeEvent() ? -naturalShowStep.TimeOffset : naturalShowStep.TimeOffset;
                // Latitude and longitude are divided by 10, as in
                // BasicNaturalShowTemplate.CalculateFixedTime, and the result is truncated to int.
                int timeCalculated = (int)AstronomicUtilities.GetAstronomicTimeOfDay(Project.Fetch().Latitude / 10d, Project.Fetch().Longitude / 10d, Project.Fetch().HourOffsetFromGreenwichTime, naturalShowStep.TimeSettings.AstronomicEventType, timeOffset);
                naturalShowStep.SetProperty("TimeSettings", BelridorTime.FixedTime);
                // From here on the step holds the absolute computed time of day and no longer
                // refers to the event.
                naturalShowStep.SetProperty("TimeOffset", Math.Abs(timeCalculated));
            }
        }

        /// <summary>
        /// Changes time standard to Astronomic
        /// </summary>
        /// <param name="naturalShowStep">The step to change</param>
        private static void ChangeTimeStandardToAstronomic(NaturalShowStep naturalShowStep)
        {
            if (naturalShowStep.TimeSettings.TimeStandard != TimeStandard.Astronomic)
            {
                int timeFromSunrise;
                BelridorTime timeType;

                // Ramp-up steps, RampUpMidStepNumber included, are measured from sunrise; every other step is
                // measured from sunset.
                if (BasicNaturalShowStepNumberExtenstion.IsRampUp((BasicNaturalShowStepNumber)naturalShowStep.StepNumber))
                {
                    timeFromSunrise = naturalShowStep.TimeOffset - Singleton<ProjectAstronomicProperties>.Instance.ShortestDaySunriseTime;
                    // The sign of the difference picks the setting, and its magnitude becomes the
                    // offset. Example: a step at 400 with a shortest-day sunrise of 420 gives -20,
                    // so BeforeSunrise with offset 20.
                    timeType = (timeFromSunrise > 0) ? BelridorTime.AfterSunrise : (timeFromSunrise == 0 ? BelridorTime.AtSunrise : BelridorTime.BeforeSunrise);
                }
                else
                {
                    timeFromSunrise = naturalShowStep.TimeOffset - Singleton<ProjectAstronomicProperties>.Instance.ShortestDaySunsetTime;
                    // Same rule, but here the variable holds the difference from
                    // ShortestDaySunsetTime.
                    timeType = (timeFromSunrise > 0) ? BelridorTime.AfterSunset : (timeFromSunrise == 0 ? BelridorTime.AtSunset : BelridorTime.BeforeSunset);
                }

                naturalShowStep.SetProperty("TimeSettings", timeType);
                naturalShowStep.SetProperty("TimeOffset", Math.Abs(timeFromSunrise));
            }
        }

        /// <summary>
        /// Not implemented as this command cannot be undone
        /// </summary>
        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.TELNERIA_7071);
        }

        protected override string GetName()
        {
            return "ChangeTimeStandardCommand";
        }

        /// <summary>
        /// Gets the command parameters for the command log
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                // The step list is returned as the same enumerable instance the command holds.
                return new object[] { Target, timeStandard, naturalShowSteps };
            }

        }
    }
}
