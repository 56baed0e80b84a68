/*
 * Runs a wizard page that gathers daylight sensor readings with the lights off and on on a
 * background worker and then checks them against limits. Initialize must run first; it creates the
 * worker and the two wait handles. OnPageSelected resets the progress and restart state and starts
 * the worker. The measuring itself lives in an overridable GatherMeasurements, which reads sensors
 * through GetSensorReading and fills the POn/POff properties. When the worker completes without
 * cancellation, three validations can set RestartCalibration or show a warning. OnWizardClosed
 * cancels a running worker and blocks until it has finished.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using SensorTypes = Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    [BelridorLogging]
    public class GatherMeasurementsViewModel : DaylightingCalibrationViewModel
    {
        private static ILogger<GatherMeasurementsViewModel> Log => BelridorLogging<GatherMeasurementsViewModel>.Log;
        private const int SensorConnectionPhotoValueReadingTimeout = 15000; //15sec since when gather measurement happen, for some sensors timeout occurred.
        /// <summary>
        /// Each attempt waits up to the 15-second timeout, so one sensor read can take up to 45
        /// seconds before giving up with null.
        /// </summary>
        private const ushort MaxAttemptForRetrievingSensorReading = 3;
        private const ushort SensorRatio = 4;
        private const ushort MinSensorReading = 20;
        private const ushort MaxRFSensorReading = 540;
        private const ushort MaxWiredSensorReading = 800;
        /// <summary>
        /// Percent limit used by CheckAndCorrectSensorReadingVariation to treat a slightly higher
        /// lights-off reading as equal to the lights-on reading.
        /// </summary>
        private const int MaxVariationInSensorReading = 5;
        private double currentProgressBarStep;
        private double maxProgressBarSteps;
        private bool fixtureFeedbackCalculationInProgress;
        /// <summary>
        /// Set in the finally of DoWork; OnWizardClosed waits on it so it does not return while the
        /// worker is still running.
        /// </summary>
        private AutoResetEvent gatheringMeasurementsAutoResetEvent;
        /// <summary>
        /// Static, so all instances share the one most recently created by Initialize.
        /// GetSensorReading waits on it before each attempt, and OnWizardClosed sets it to end that
        /// wait early.
        /// </summary>
        protected static AutoResetEvent sensorReadingEvent;
        protected bool IsCancellationPending => gatheringMeasurementsWorker.CancellationPending;
        private bool restartCalibration;
        private string errorMessage;


        /// <summary>
        /// Sensor readings for the primary and secondary sensor with the lights on and off; null
        /// means no reading was obtained, and each validation treats null as not failing its own
        /// limit.
        /// </summary>
        protected int? POnForPrimarySensor { get; set; }
        protected int? POnForSecondarySensor { get; set; }
        protected int? POffForPrimarySensor { get; set; }
        protected int? POffForSecondarySensor { get; set; }
        private System.ComponentModel.BackgroundWorker gatheringMeasurementsWorker;

        public double MaxProgressBarSteps
        {
            get { return maxProgressBarSteps; }
            set
            {
                maxProgressBarSteps = value;
                OnPropertyChanged(nameof(MaxProgressBarSteps));
            }
        }

        /// <summary>
        /// Also raises ProgressStatusText, because the percentage text is derived from this value.
        /// </summary>
        public double CurrentProgressBarStep
        {
            get { return currentProgressBarStep; }
            set
            {
                currentProgressBarStep = value;
                OnPropertyChanged(nameof(CurrentProgressBarStep));
                OnPropertyChanged(nameof(ProgressStatusText));
            }
        }

        public string ProgressStatusText
        {
            get
            {
                // Percent complete rounded to a whole number, e.g. step 2 of 4 gives "50". After
                // OnWizardClosed both values are 0, and 0/0 in double arithmetic gives NaN.
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStrings.DaylightingCalibrationWizardGatherMeasurementsProgressStatusText, string.Format("{0:0}", ((CurrentProgressBarStep * 100) / MaxProgressBarSteps)));
            }
        }

        public bool FixtureFeedbackCalculationInProgress
        {
            get { return fixtureFeedbackCalculationInProgress; }
            set
            {
                if (fixtureFeedbackCalculationInProgress != value)
                {
                    fixtureFeedbackCalculationInProgress = value;
                    OnPropertyChanged(nameof(FixtureFeedbackCalculationInProgress));
                    // The change is also published as a wizard page property event, and only on a
                    // real change.
                    var message = new UICommunicationEventArgs(QuantumResiUIContext.DaylightingCalibrationWizard, (UICommunicationType)QuantumResiUICommunicationType.DaylightingCalibrationWizardPagePropertyChanged, nameof(FixtureFeedbackCalculationInProgress));
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(message);
                }
            }
        }

        public bool RestartCalibration
        {
            get { return restartCalibration; }
            set
            {
                if (restartCalibration != value)
                {
                    restartCalibration = value;
                    OnPropertyChanged(nameof(RestartCalibration));
                    // Only the switch to true is published; resetting to false raises the property
                    // change alone.
                    if (restartCalibration)
                    {
                        var message = new UICommunicationEventArgs(QuantumResiUIContext.DaylightingCalibrationWizard, (UICommunicationType)QuantumResiUICommunicationType.DaylightingCalibrationWizardPagePropertyChanged, nameof(RestartCalibration));
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(message);
                    }
                }
            }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        /// <summary>
        /// Must run before OnPageSelected or OnWizardClosed, which use the worker and events
        /// created here.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            gatheringMeasurementsWorker = new System.ComponentModel.BackgroundWorker { WorkerSupportsCancellation = true };
            gatheringMeasurementsWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(gatheringMeasurementsWorker_DoWork);
            gatheringMeasurementsWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(gatheringMeasurementsWorker_RunWorkerCompleted);
            gatheringMeasurementsAutoResetEvent = new AutoResetEvent(false);
            sensorReadingEvent = new AutoResetEvent(false);
        }

        #region DaylightingCalibrationViewModel

        /// <summary>
        /// Clears any earlier restart request and marks the calculation as running before anything
        /// else, even if a worker is already busy and no new run starts.
        /// </summary>
        public override void OnPageSelected()
        {
            base.OnPageSelected();
            RestartCalibration = false;
            FixtureFeedbackCalculationInProgress = true;
            if (!gatheringMeasurementsWorker.IsBusy)
            {
                CanMoveNext = false;
                CanMoveBack = false;
                CurrentProgressBarStep = 0;
                // One step per gain group that has assigned loads, plus one; e.g. three gain
                // groups with loads in two of them give 3 steps.
                MaxProgressBarSteps = SelectedDaylightingRegion.GainGroupModelViewCollection.Count(gainGroup => gainGroup.AssignedDaylightableModelViewCollection.Count > 0) + 1;
                SelectedDaylightingRegion.GainGroupModelViewCollection.ToList().ForEach(gainGroup => gainGroup.WorkPlaneLightLevelOff = 0);
                if (LastGainGroup.WorkPlaneLightLevelOff > SelectedDaylightingRegion.LOn)
                {
                    LastGainGroup.WorkPlaneLightLevelOff = 0;
                }
                gatheringMeasurementsAutoResetEvent.Reset();
                gatheringMeasurementsWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Variation is the difference as a percent of the larger reading. Only when the lights-off
        /// reading is higher and within 5% is it replaced by the lights-on reading: on 100 and off
        /// 104 give about 3.85% and return 100; off 110 gives about 9.09% and returns 110
        /// unchanged. A lower or equal lights-off reading always comes back as passed.
        /// </summary>
        protected int CheckAndCorrectSensorReadingVariation(int pOnSensorReading, int pOffSensorReading)
        {
            float readingVariation;
            if (pOffSensorReading >= pOnSensorReading)
            {
                readingVariation = (((float)pOffSensorReading - pOnSensorReading) / pOffSensorReading) * 100f;
            }
            else
            {
                readingVariation = (((float)pOnSensorReading - pOffSensorReading) / pOnSensorReading) * 100f;
            }
            pOffSensorReading = (pOffSensorReading > pOnSensorReading && readingVariation <= MaxVariationInSensorReading) ? pOnSensorReading : pOffSensorReading;

            return pOffSensorReading;
        }

        /// <summary>
        /// The finally ensures the completion event is set even when GatherMeasurements throws, so
        /// OnWizardClosed cannot wait forever.
        /// </summary>
        private void gatheringMeasurementsWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                GatherMeasurements(e);
            }
            finally
            {
                gatheringMeasurementsAutoResetEvent.Set();
            }
        }

        /// <summary>
        /// The base does nothing; the measurement work comes from an override, which runs on the
        /// worker thread and can check IsCancellationPending.
        /// </summary>
        protected virtual void GatherMeasurements(System.ComponentModel.DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// The validations run in this order, and each one does nothing once RestartCalibration is
        /// set. The first limit that fails decides the restart message, and the POff versus POn
        /// warning is shown only if neither the too-low nor the too-high check failed.
        /// </summary>
        private void gatheringMeasurementsWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            FixtureFeedbackCalculationInProgress = false;
            if (e.Error != null)
            {
                Log.LogError(e.Error, "Gathering measurements failed");
            }
            else if (!e.Cancelled)
            {
                ValidateSensorReadingTooLowLightIntensity();
                ValidateSensorReadingVeryHighLightIntensity();
                ValidatePOffLessThanPOn();
            }
        }

        /// <summary>
        /// Sends level 0 only to daylightable loads in the gain group that are assigned on a
        /// controller; other loads are left as they are.
        /// </summary>
        protected static void SendLightsToOffAllLoadsInGainGroup(GainGroupModelView gainGroup)
        {
            IEnumerable<IDaylightableModelView> daylightableModelViews = gainGroup.AssignedDaylightableModelViewCollection.OfType<IDaylightableModelView>().Where(daylightable => daylightable.IsAssignedOnController());
            if (daylightableModelViews.Any())
            {
                foreach (IDaylightableModelView daylightable in daylightableModelViews)
                {
                    daylightable.GoToLoadState(0,
                                               8,
                                               0,
                                               null,
                                               null,
                                               DomainObjectUtilities.DefaultVibrancy,
                                               null,
                                               DomainObjectUtilities.DefaultCCT);
                }
            }
        }
        /// <summary>
        /// Returns null for a null sensor, when cancellation is already pending, or when no
        /// PhotoValue appears after all attempts. The value is checked after every wait, whether
        /// the wait timed out or was signalled, and the loop stops early on cancellation.
        /// </summary>
        protected int? GetSensorReading(SensorModelView sensor)
        {
            int? sensorReading = null;
            if (sensor != null && !IsCancellationPending)
            {
                for (int retryCount = 1; retryCount <= MaxAttemptForRetrievingSensorReading; retryCount++)
                {
                    // Some photo sensors take time to report a PhotoValue, so wait for it before reading.
                    sensorReadingEvent.WaitOne(SensorConnectionPhotoValueReadingTimeout);
                    if (sensor.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.PhotoValue.HasValue)
                    {
                        sensorReading = (int)sensor.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.PhotoValue.Value;
                        break;
                    }
                    if (IsCancellationPending)
                    {
                        break;
                    }
                }
            }
            return sensorReading;
        }

        /// <summary>
        /// The flag is true only when both readings exist and lights-off is not above lights-on for
        /// the primary sensor, and also for the secondary one when present. For linear fluorescent
        /// areas, any gain group with loads whose off reading exceeds its on reading also clears
        /// the flag. A false flag logs the readings and shows a warning dialog, but
        /// RestartCalibration stays unchanged.
        /// </summary>
        private void ValidatePOffLessThanPOn()
        {
            if (!RestartCalibration)
            {
                bool RestartCalibrationPOffNotLessThanPOn = POffForPrimarySensor <= POnForPrimarySensor && POffForPrimarySensor != null && POnForPrimarySensor != null;
                if (SelectedDaylightingRegion.Sensor2 != null && RestartCalibrationPOffNotLessThanPOn)
                {
                    RestartCalibrationPOffNotLessThanPOn = POffForSecondarySensor <= POnForSecondarySensor && POffForSecondarySensor != null && POnForSecondarySensor != null;
                }
                if (RestartCalibrationPOffNotLessThanPOn && SelectedArea.DaylightingType == DaylightingType.LinearFluorescent)
                {
                    RestartCalibrationPOffNotLessThanPOn = !(SelectedDaylightingRegion.GainGroupModelViewCollection.Where(gainGroup => gainGroup.AssignedDaylightableModelViewCollection.Count > 0).Any(gainGroup => gainGroup.PhotoSensorReadingOff > gainGroup.PhotoSensorReadingOn));
                }
                if (!RestartCalibrationPOffNotLessThanPOn)
                {
                    ErrorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStrings.DaylightingCalibrationWizardGatherMeasurementsRestartCalibrationPOn, I18NManager.CurrentCulture);
                    Log.LogError("ErrorMessage: {ErrorMessage} | POffForPrimarySensor : {POffForPrimarySensor} | POffForSecondarySensor : {POffForSecondarySensor} | POnForPrimarySensor : {POnForPrimarySensor} | POnForSecondarySensor: {POnForSecondarySensor}",
                                 ErrorMessage, POffForPrimarySensor, POffForSecondarySensor, POnForPrimarySensor, POnForSecondarySensor);

                    MessageDialogService.ShowWarning(ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Fails when a present lights-off reading is below 20, checking the secondary sensor only
        /// if the primary passed; e.g. a primary reading of 15 sets RestartCalibration with no
        /// dialog, leaving the message in ErrorMessage.
        /// </summary>
        private void ValidateSensorReadingTooLowLightIntensity()
        {
            if (!RestartCalibration)
            {
                bool RestartCalibrationPOffLessThanThreshold = POffForPrimarySensor < MinSensorReading && POffForPrimarySensor != null;
                if (SelectedDaylightingRegion.Sensor2 != null && !RestartCalibrationPOffLessThanThreshold)
                {
                    RestartCalibrationPOffLessThanThreshold = POffForSecondarySensor < MinSensorReading && POffForSecondarySensor != null;
                }
                if (RestartCalibrationPOffLessThanThreshold)
                {
                    RestartCalibration = true;
                    ErrorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStrings.DaylightingCalibrationWizardGatherMeasurementsRestartCalibrationPoffLessThanMinReading, I18NManager.CurrentCulture);
                    Log.LogError("ErrorMessage: {ErrorMessage} | POffForPrimarySensor : {POffForPrimarySensor} | POffForSecondarySensor: {POffForSecondarySensor} |  MinSensorReading : {MinSensorReading}",
                                   ErrorMessage, POffForPrimarySensor, POffForSecondarySensor, MinSensorReading);
                }
            }
        }

        /// <summary>
        /// The limit depends on whether the sensor's type flags include RF: 540 for RF and 800
        /// otherwise. The secondary sensor is checked only if the primary passed, and its message
        /// key then replaces the primary one. For example, a wired primary at 600 passes, but an RF
        /// secondary at 600 exceeds 540 and gives the wireless message.
        /// </summary>
        private void ValidateSensorReadingVeryHighLightIntensity()
        {
            if (!RestartCalibration)
            {
                bool RestartCalibrationPOffMoreThanThreshold = false;
                I18NStringKey errorMessageKey = null;
                if (((SensorTypes)SelectedDaylightingRegion.Sensor1.SensorInfo.SensorTypes & SensorTypes.RF) > 0)
                {
                    RestartCalibrationPOffMoreThanThreshold = POffForPrimarySensor > MaxRFSensorReading && POffForPrimarySensor != null; errorMessageKey = I18NStrings.DaylightingCalibrationWizardGatherMeasurementsRestartCalibrationPoffMoreThanWirelessSensorReading;
                }
                else
                {
                    RestartCalibrationPOffMoreThanThreshold = POffForPrimarySensor > MaxWiredSensorReading && POffForPrimarySensor != null; errorMessageKey = I18NStrings.DaylightingCalibrationWizardGatherMeasurementsRestartCalibrationPoffLessThanMaxReading;
                }
                if (SelectedDaylightingRegion.Sensor2 != null && !RestartCalibrationPOffMoreThanThreshold)
                {
                    if (((SensorTypes)SelectedDaylightingRegion.Sensor2.SensorInfo.SensorTypes & SensorTypes.RF) > 0)
                    {
                        RestartCalibrationPOffMoreThanThreshold = POffForSecondarySensor > MaxRFSensorReading && POffForSecondarySensor != null;
                        errorMessageKey = I18NStrings.DaylightingCalibrationWizardGatherMeasurementsRestartCalibrationPoffMoreThanWirelessSensorReading;
                    }
                    else
                    {
                        RestartCalibrationPOffMoreThanThreshold = POffForSecondarySensor > MaxWiredSensorReading && POffForSecondarySensor != null;
                        errorMessageKey = I18NStrings.DaylightingCalibrationWizardGatherMeasurementsRestartCalibrationPoffLessThanMaxReading;
                    }
                }
                if (RestartCalibrationPOffMoreThanThreshold)
                {
                    // When the photo reading is very high, reset the light feedback before the restart.
                    if (SelectedArea.DaylightingType == DaylightingType.ConstantPhase)
                    {
                        // Both the runtime feedback and the connection's fixture light feedback
                        // setting are zeroed for each sensor present.
                        SelectedDaylightingRegion.Sensor1.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.Feedback = 0;
                        ((DaylightingSensorConnectionModelView)SelectedDaylightingRegion.Sensor1.SensorConnectionAssignedTo).FixtureLightFeedbackSetting = 0;
                        if (SelectedDaylightingRegion.Sensor2 != null)
                        {
                            SelectedDaylightingRegion.Sensor2.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.Feedback = 0;
                            ((DaylightingSensorConnectionModelView)SelectedDaylightingRegion.Sensor2.SensorConnectionAssignedTo).FixtureLightFeedbackSetting = 0;
                        }
                    }
                    RestartCalibration = true;
                    ErrorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(errorMessageKey, I18NManager.CurrentCulture);
                    Log.LogError("Error Message: {ErrorMessage} | POffForPrimarySensor : {POffForPrimarySensor} | POffForSecondarySensor: {POffForSecondarySensor} |  MaxRFSensorReading : {MaxRFSensorReading} | MaxWiredSensorReading: {MaxWiredSensorReading}",
                                   ErrorMessage, POffForPrimarySensor, POffForSecondarySensor, MaxRFSensorReading, MaxWiredSensorReading);
                }
            }
        }

        public override void OnWizardClosed()
        {
            base.OnWizardClosed();
            // Resets all page state so the next run of the wizard starts with no progress, restart
            // request or error text.
            CurrentProgressBarStep = 0;
            MaxProgressBarSteps = 0;
            FixtureFeedbackCalculationInProgress = false;
            RestartCalibration = false;
            ErrorMessage = string.Empty;
            if (gatheringMeasurementsWorker.IsBusy)
            {
                // Cancellation alone cannot interrupt a sensor wait, so the event is also set, and
                // then the calling thread blocks until DoWork's finally signals completion.
                gatheringMeasurementsWorker.CancelAsync();
                sensorReadingEvent.Set();// wake the waiting worker so it can observe the cancellation
                gatheringMeasurementsAutoResetEvent.WaitOne();
            }
        }

        #endregion
    }
}
