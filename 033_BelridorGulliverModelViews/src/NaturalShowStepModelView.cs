/*
 * Wraps one timed step of a natural show and exposes its step number, time type and offset. It
 * also gives a computed time that places the step against the project's sunrise or sunset. That
 * computed time depends on the static day type chosen on NaturalShowModelView and on the project's
 * astronomic properties singleton. Domain changes to the time type or offset are raised again
 * under this model view's property names. Changing the time standard runs a command over every
 * step of the show that shares this step's ramp-up classification.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents the NaturalShowStep View.
    /// </summary>
    public class NaturalShowStepModelView : DomainObjectModelViewBase, IParentModelViewType<NaturalShowModelView, NaturalShow>, ITimeProvider, System.ComponentModel.INotifyPropertyChanged
    {
       
        /// <summary>
        /// Gets the NatualShowStep Domain object.
        /// </summary>
        internal NaturalShowStep NaturalShowStep
        {
            get { return (NaturalShowStep)DomainObject; }
        }

        /// <summary>
        /// Gets the basic natural show step number.
        /// </summary>
        /// <value>The basic natural show step number.</value>
        public BasicNaturalShowStepNumber BasicNaturalShowStepNumber
        {
            // Casts the raw byte step number to the enum, so a number outside its defined members
            // still gives a value of that type.
            get { return (BasicNaturalShowStepNumber)StepNumber; }
        }

        /// <summary>
        /// Gets or sets the step number.
        /// </summary>
        public byte StepNumber
        {
            get { return NaturalShowStep.StepNumber; }
            set { NaturalShowStep.StepNumber = value; }
        }

        /// <summary>
        /// Gets the Time type.
        /// </summary>
        public BelridorTime TimeType
        {
            get { return NaturalShowStep.TimeSettings; }
        }

        /// <summary>
        /// Gets the Time offset in seconds.
        /// </summary>
        public int TimeOffset
        {
            get
            {
                return NaturalShowStep.TimeOffset;
            }
        }

        public int TimeInMinutes
        {
            get
            {
                // Dawn and Dusk put the offset before the event, and the After_ types put it
                // after. With a sunrise time of 360 and an offset of 30, Dawn gives 330 and
                // After_Dawn gives 390. Sunrise and Sunset ignore the offset.
                switch (NaturalShowStep.TimeSettings.Id)
                {
                    case BelridorTimeType.BeforeSunrise:
                        return Singleton<ProjectAstronomicProperties>.Instance.GetSunriseTime(NaturalShowModelView.SelectedAstronomicDayType) - TimeOffset;
                    case BelridorTimeType.AfterSunrise:
                        return Singleton<ProjectAstronomicProperties>.Instance.GetSunriseTime(NaturalShowModelView.SelectedAstronomicDayType) + TimeOffset;
                    case BelridorTimeType.BeforeSunset:
                        return Singleton<ProjectAstronomicProperties>.Instance.GetSunsetTime(NaturalShowModelView.SelectedAstronomicDayType) - TimeOffset;
                    case BelridorTimeType.AfterSunset:
                        return Singleton<ProjectAstronomicProperties>.Instance.GetSunsetTime(NaturalShowModelView.SelectedAstronomicDayType) + TimeOffset;
                    case BelridorTimeType.AtSunrise:
                        return Singleton<ProjectAstronomicProperties>.Instance.GetSunriseTime(NaturalShowModelView.SelectedAstronomicDayType);
                    case BelridorTimeType.AtSunset:
                        return Singleton<ProjectAstronomicProperties>.Instance.GetSunsetTime(NaturalShowModelView.SelectedAstronomicDayType);
                    default:
                        // Any other time type uses the offset itself as the time.
                        return TimeOffset;
                }
            }
        }

        /// <summary>
        /// Sets the NatualShowStep Time settings.
        /// </summary>
        /// <param name="timeSettings">The time settings.</param>
        public void SetTimeProperties(int timeOffset, BelridorTime timeSettings)
        {
            NaturalShowStep.SetTimeProperties(timeOffset, timeSettings);
        }

        /// <summary>
        /// Gets the supported time types for this NatuaLShowStep.
        /// </summary>
        public IEnumerable<BelridorTime> GetSupportedTimeTypes()
        {
            // Ramp-up end and top steps may be placed relative to sunset or at a fixed time;
            // bottom and ramp-down end steps may be placed relative to sunrise or at a fixed time.
            switch (BasicNaturalShowStepNumber)
            {
                case BasicNaturalShowStepNumber.RampUpEndStep:
                case BasicNaturalShowStepNumber.TopStep:
                    return BelridorTime.GetAllValues().Where(
                        time => time.AstronomicEventType == AstronomicEventType.Sunset
                        || time == BelridorTime.FixedTime);

                case BasicNaturalShowStepNumber.BottomStep:
                case BasicNaturalShowStepNumber.RampDownEndStep:
                    return BelridorTime.GetAllValues().Where(
                        time => time.AstronomicEventType == AstronomicEventType.Sunrise
                        || time == BelridorTime.FixedTime);
            }

            // Any other step number, mid steps included, gets null rather than an empty sequence,
            // so callers must check for null.
            return null;
        }


        /// <summary>
        /// Called when [BelridorTime property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A TimeSettings change refreshes TimeType and the computed TimeInMinutes, while an
                // offset change refreshes both the offset and the computed TimeInMinutes.
                case nameof(NaturalShowStep.TimeSettings):
                    base.RaisePropertyChangedEvent(nameof(TimeType));
                    base.RaisePropertyChangedEvent(nameof(TimeInMinutes));
                    break;
                case nameof(NaturalShowStep.TimeOffset):
                    base.RaisePropertyChangedEvent(nameof(TimeOffset));
                    base.RaisePropertyChangedEvent(nameof(TimeInMinutes));
                    break;
                default:
                    break;
            }

            // The base handler still runs for every property name, including the two handled
            // above.
            base.DomainObject_PropertyChanged(sender, e);
        }

        public void ChangeTimeStandard(TimeStandard timeStandard)
        {
            //If it is a ramp step time standard should be distributed among the ramp on step and ramp off step only
            //If it is a basic step time standard should be distributed among all the basic step            
            var steps = ((NaturalShow)NaturalShowStep.BelridorParent).ObservableNaturalShowSteps
                .Where(step => ((BasicNaturalShowStepNumber)step.StepNumber).IsRampUp() == (this.BasicNaturalShowStepNumber.IsRampUp()));

            // The command receives this step and the matching set. That set is a deferred LINQ
            // query, so it is evaluated only when the command enumerates it.
            ChangeTimeStandardCommand cmd = new ChangeTimeStandardCommand(NaturalShowStep, steps, timeStandard);
            cmd.Execute();
        }
    }
}
