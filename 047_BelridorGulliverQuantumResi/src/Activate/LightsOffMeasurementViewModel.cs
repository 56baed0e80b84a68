/*
 * Runs the lights-off step of daylight calibration. On a background worker it reads each sensor
 * with the lights on, then turns the gain groups off one after another and reads the sensors after
 * each. For each sensor it keeps the largest drop between consecutive readings as that sensor's
 * gain and writes it to the sensor's connection. While the user edits lights-off work-plane
 * levels, the page warns when the full-on contribution is below the target level, and it enables
 * Next only when every populated group has a nonzero level. Moving on runs two validations that
 * may set RestartCalibration and an error, always stores the full-on contribution and the clamped
 * set point, and rebuilds the region's curve and gains only when no restart was flagged.
 */
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    [BelridorLogging]
    public class LightsOffMeasurementViewModel : GatherMeasurementsViewModel
    {
        /// <summary>
        /// Shared logger for this type, used for the measurement trace, the full-on warning and the
        /// LOff error.
        /// </summary>
        private static ILogger<LightsOffMeasurementViewModel> Log => BelridorLogging<LightsOffMeasurementViewModel>.Log;

        /// <summary>
        /// Lights full on is determined by checking the highest measured level returned by the sensors
        /// and subtracting the "LOff" reading from that value.
        /// </summary>
        private uint LFull
        {
            get
            {
                // Both operands are unsigned, so the result only makes sense while LOff does not
                // exceed LOn, which is what ValidateLOffGreaterThanLOn checks; for example LOn 500
                // and LOff 150 give 350.
                return SelectedDaylightingRegion.LOn - LOff;
            }
        }

        /// <summary>
        /// Target Light Level divided by LFull
        /// </summary>
        private uint TargetSetPoint
        {
            get
            {
                // Expresses the target as a whole-number percentage of LFull, truncated by integer
                // division; for example target 300 and LFull 350 give 30000 / 350 = 85.
                // A zero LFull is treated as the smallest possible contribution, so the clamp below
                // sets the set point to MaxHighEnd.
                uint setPoint = this.LFull == 0 ? uint.MaxValue : (uint)(this.SelectedArea.TargetLightLevel * 100) / this.LFull;

                // Clamps the percentage into the base class's MinLowEnd..MaxHighEnd range, so a
                // very small LFull cannot push the set point above MaxHighEnd, and a very large
                // one cannot push it below MinLowEnd.
                if (setPoint < MinLowEnd)
                {
                    setPoint = MinLowEnd;
                }
                else if (setPoint > MaxHighEnd)
                {
                    setPoint = MaxHighEnd;
                }

                return setPoint;
            }
        }

        private void ValidateGainValue()
        {
            // Skipped once RestartCalibration is already set, so an earlier failure's message is
            // not overwritten.
            if (!this.RestartCalibration)
            {
                // Acceptable lights-off work-plane window is 25% to 90% of the target, with
                // integer truncation; for example target 300 gives 75 and 270.
                int twentyFivePercentoOfLDesired = ((25 * (int)this.SelectedArea.TargetLightLevel) / 100);
                int nintyPercentOfLDesired = ((90 * (int)this.SelectedArea.TargetLightLevel) / 100);

                // Each flag records whether at least one group lies outside the window on that
                // side; the two are used only to choose the message.
                bool isGainValueHighPredicate = SelectedDaylightingRegion.GainGroupModelViewCollection.Any(gainGroup => gainGroup.WorkPlaneLightLevelOff > nintyPercentOfLDesired);
                bool isGainValueLowPreicate = SelectedDaylightingRegion.GainGroupModelViewCollection.Any(gainGroup => gainGroup.WorkPlaneLightLevelOff < twentyFivePercentoOfLDesired);
                // One group inside the window is enough to pass, whatever the other groups read.
                if (!SelectedDaylightingRegion.GainGroupModelViewCollection.Any(gainGroup => (gainGroup.WorkPlaneLightLevelOff >= twentyFivePercentoOfLDesired) && (gainGroup.WorkPlaneLightLevelOff <= nintyPercentOfLDesired)))
                {
                    // Groups on both sides of the window get the combined message.
                    if (isGainValueHighPredicate && isGainValueLowPreicate)
                    {
                        this.RestartCalibration = true;
                        this.ErrorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightingWizard_Validation_NotEnoughLightOutputOrTooMuchDaylight, twentyFivePercentoOfLDesired, nintyPercentOfLDesired);
                        return;
                    }
                    else if (isGainValueLowPreicate)
                    {
                        // Only low groups, so the message reports too little light output.
                        this.RestartCalibration = true;
                        this.ErrorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightingWizard_Validation_NotEnoughLightingOutput, twentyFivePercentoOfLDesired, nintyPercentOfLDesired);
                        return;
                    }

                    // Reached when all out-of-range groups are above the window, and also when the
                    // collection is empty, because then no group is in range and neither flag is
                    // set.
                    this.RestartCalibration = true;
                    this.ErrorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightingWizard_Validation_TooMuchLightingOutput, twentyFivePercentoOfLDesired, nintyPercentOfLDesired);
                }
            }
        }

        private void ValidateLOffGreaterThanLOn()
        {
            // Same guard as in ValidateGainValue, so only the first failure's message is shown.
            if (!this.RestartCalibration)
            {
                bool isValid = true;
                // Equal readings pass; only an LOff strictly above LOn fails.
                if (this.LOff > this.SelectedDaylightingRegion.LOn)
                {
                    isValid = false;
                }

                if (!isValid)
                {
                    this.RestartCalibration = true;
                    this.ErrorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightingWizard_Validation_LightsOffNotGreaterThanLightsOn, I18NManager.CurrentCulture);
                    // Logs both readings with the message so that a failed calibration can be
                    // traced.
                    Log.LogError("ErrorMessage: {ErrorMessage} | Lights OFF (LOff) : {LOff} | Lights On (LOn) : {LOn}", this.ErrorMessage, this.LOff, this.SelectedDaylightingRegion.LOn);
                }
            }
        }

        /// <summary>
        /// Runs as the worker's DoWork body; each cancellation check sets e.Cancel and returns
        /// before any further reading or write.
        /// </summary>
        protected override void GatherMeasurements(DoWorkEventArgs e)
        {
            // One progress step for the lights-on reading; each measured group adds one more step
            // inside the loop.
            this.CurrentProgressBarStep += 1;
            Log.LogInformation("Before sensor reading POffForPrimarySensor  : {POffForPrimarySensor}", this.POnForPrimarySensor);
            // Lights-on baseline for the primary sensor, taken before any group has been turned
            // off.
            this.POnForPrimarySensor = this.GetSensorReading(this.SelectedDaylightingRegion.Sensor1);
            Log.LogInformation("After setting the POnForPrimarySensor : {POnForPrimarySensor}", this.POnForPrimarySensor);
            if (this.IsCancellationPending)
            {
                e.Cancel = true;
                return;
            }

            this.POnForSecondarySensor = this.GetSensorReading(this.SelectedDaylightingRegion.Sensor2);           

            if (this.IsCancellationPending)
            {
                e.Cancel = true;
                return;
            }

            // Without a primary lights-on reading nothing is measured and no gain or lights-off
            // reading is stored.
            if (this.POnForPrimarySensor.HasValue)
            {
                int lightsOnReadingSensor1 = this.POnForPrimarySensor.Value;
                int lightsOnReadingSensor2 = 0;
                // The secondary baseline is used only when the region has a second sensor.
                if (this.SelectedDaylightingRegion.Sensor2 != null && this.POnForSecondarySensor.HasValue)
                {
                    lightsOnReadingSensor2 = this.POnForSecondarySensor.Value;
                }

                int pOffForPrimarySensor = 0;
                int pOffForSecondarySensor = 0;
                // gain and secondaryGain hold the largest drop seen so far for each sensor,
                // starting at zero.
                uint gain = 0;
                uint secondaryGain = 0;

                // Only groups with at least one assigned daylightable load are turned off and
                // measured; empty groups keep their earlier readings and add no progress step.
                foreach (GainGroupModelView gainGroup in this.SelectedDaylightingRegion.GainGroupModelViewCollection.Where(gg => gg.AssignedDaylightableModelViewCollection.Count > 0))
                {
                    if (IsCancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // Turns off only this group's loads; earlier groups are not turned back on, so
                    // the lights go off cumulatively.
                    GatherMeasurementsViewModel.SendLightsToOffAllLoadsInGainGroup(gainGroup);

                    Log.LogInformation("Before sensor reading, POffForPrimarySensor: {POffForPrimarySensor}", this.POffForPrimarySensor);
                    pOffForPrimarySensor = (int)this.GetSensorReading(this.SelectedDaylightingRegion.Sensor1).Value;

                    //Perform a second reading in case the sensor reading variation exceed the acceptable threshold.
                    pOffForPrimarySensor = CheckAndCorrectSensorReadingVariation(lightsOnReadingSensor1, pOffForPrimarySensor);           

                    // The secondary lights-off reading is taken only when the second sensor exists
                    // and gave a lights-on value; otherwise pOffForSecondarySensor keeps its
                    // previous value.
                    if (this.SelectedDaylightingRegion.Sensor2 != null)
                    {
                        if (this.POnForSecondarySensor.HasValue)
                        {
                            pOffForSecondarySensor = (int)this.GetSensorReading(this.SelectedDaylightingRegion.Sensor2).Value;
                            pOffForSecondarySensor = CheckAndCorrectSensorReadingVariation(lightsOnReadingSensor2, pOffForSecondarySensor);
                        }
                    }

                    // Keeps the largest non-negative drop; for example readings 400, then 250,
                    // then 200 give drops of 150 and 50, so the gain stays 150, and a reading that
                    // rose is ignored.
                    if (lightsOnReadingSensor1 >= pOffForPrimarySensor && gain <= (lightsOnReadingSensor1 - pOffForPrimarySensor))
                    {
                        gain = (uint)(lightsOnReadingSensor1 - pOffForPrimarySensor);
                    }

                    // Stores this group's on and off readings from the primary sensor.
                    gainGroup.PhotoSensorReadingOn = lightsOnReadingSensor1;
                    gainGroup.PhotoSensorReadingOff = pOffForPrimarySensor;

                    if (this.SelectedDaylightingRegion.Sensor2 != null)
                    {
                        if (lightsOnReadingSensor2 >= pOffForSecondarySensor && secondaryGain <= (lightsOnReadingSensor2 - pOffForSecondarySensor))
                        {
                            secondaryGain = (uint)(lightsOnReadingSensor2 - pOffForSecondarySensor);
                        }

                        // With two sensors, the group stores the integer mean of both sensors
                        // instead; for example 400 and 360 give 380.
                        gainGroup.PhotoSensorReadingOn = (lightsOnReadingSensor1 + lightsOnReadingSensor2) / 2;
                        gainGroup.PhotoSensorReadingOff = (pOffForPrimarySensor + pOffForSecondarySensor) / 2;
                    }

                    // This group's off reading becomes the next group's on reading, so each drop
                    // belongs to one group alone.
                    lightsOnReadingSensor1 = pOffForPrimarySensor;
                    lightsOnReadingSensor2 = pOffForSecondarySensor;
                    this.CurrentProgressBarStep += 1;
                }                

                if (this.IsCancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // The runtime object receives the gain as a byte, while the model view keeps the
                // uint value.
                this.SelectedDaylightingRegion.Sensor1.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.Feedback = (byte)gain;
                ((DaylightingSensorConnectionModelView)this.SelectedDaylightingRegion.Sensor1.SensorConnectionAssignedTo).FixtureLightFeedbackSetting = gain;

                // After the loop this is the reading taken with every measured group off.
                this.POffForPrimarySensor = pOffForPrimarySensor;
                Log.LogInformation("After setting the POffForPrimarySensor : {POffForPrimarySensor}", this.POffForPrimarySensor);

                if (this.SelectedDaylightingRegion.Sensor2 != null)
                {
                    // The secondary gain and lights-off reading are written only when the region
                    // has a second sensor.
                    this.SelectedDaylightingRegion.Sensor2.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.Feedback = (byte)secondaryGain;
                    ((DaylightingSensorConnectionModelView)this.SelectedDaylightingRegion.Sensor2.SensorConnectionAssignedTo).FixtureLightFeedbackSetting = secondaryGain;
                    this.POffForSecondarySensor = pOffForSecondarySensor;
                }
            }
        }

        public override void OnGainGroupPropertyChanged(PropertyChangeEventArgs eventArgument)
        {
            // Reacts only to edits of the lights-off work-plane level.
            if (eventArgument.Value.PropertyName == "WorkPlaneLightLevelOff")
            {
                //Display a warning if Lights full on value is < Target light level.
                if (this.LFull < this.SelectedArea.TargetLightLevel)
                {
                    // Warns but does not block when LFull is below the target level.
                    this.WarningMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightingWizard_Warning_FullOnLightLevelNotAchieved, this.SelectedArea.TargetLightLevel);
                    Log.LogWarning("WarningMessage: {WarningMessage} | Lights Full On (LFull) : {LFull} | TargetLightLevel : {TargetLightLevel}", this.WarningMessage, this.LFull, this.SelectedArea.TargetLightLevel);
                }
                else
                {
                    this.WarningMessage = string.Empty;
                }

                // Next is enabled only when no populated group still has a zero lights-off level;
                // groups without loads are ignored.
                this.CanMoveNext = !this.SelectedDaylightingRegion.GainGroupModelViewCollection.Any(gainGroup => (gainGroup.AssignedDaylightableModelViewCollection.Count > 0) && (gainGroup.WorkPlaneLightLevelOff == 0));
            }
        }

        public override void OnPageSelected()
        {
            // Applies the same Next rule on arrival, before the base selection logic runs.
            this.CanMoveNext = !this.SelectedDaylightingRegion.GainGroupModelViewCollection.Any(gainGroup => (gainGroup.AssignedDaylightableModelViewCollection.Count > 0) && (gainGroup.WorkPlaneLightLevelOff == 0));

            base.OnPageSelected();
        }

        public override bool OnBeforeMoveToNextPage()
        {
            // The validations run first, so RestartCalibration is final before the results are
            // written below.
            ValidateGainValue();
            ValidateLOffGreaterThanLOn();

            // The full-on contribution and set point are stored even when a restart has been
            // flagged.
            this.SelectedArea.FullOnContribution = this.LFull;
            uint setPoint = this.TargetSetPoint;
            // The same clamped set point goes to the page's assignment, the area's active
            // assignment and the area's own update.
            this.SetPointLevelAssignment.Level = setPoint;
            this.SelectedArea.ActiveDaylightingSetPointLevelAssignment.Level = setPoint;
            this.SelectedArea.UpdateTargetSetPoint(setPoint);

            if (!this.RestartCalibration)
            {
                // The curve and the per-group updates run only for a calibration that passed both
                // validations.
                this.SelectedDaylightingRegion.EstablishNormalizedValueCurve();

                // Two separate passes over a copied list, so every group's properties are updated
                // before any group's runtime gain is.
                this.SelectedDaylightingRegion.GainGroupModelViewCollection.ToList().ForEach(gainGroup =>
                {
                    gainGroup.UpdateGainGroupProperties();
                });
                this.SelectedDaylightingRegion.GainGroupModelViewCollection.ToList().ForEach(gainGroup => 
                {
                    gainGroup.UpdateRuntimeGain();
                });
            }

            // Returning false keeps the wizard from advancing when a restart is needed.
            return !RestartCalibration;
        }
    }
}
