/*
 * Backs the wizard page where the master gain and per-group gains are adjusted for the selected
 * daylighting region. On page entry the oscillation check runs first. Only when it flags nothing
 * does the page reset the fade and delay times, push runtime gains, put the area into the Adjust
 * state, choose which groups to show and clear the cached reference group. Gain and region change
 * callbacks rerun the check, recompute light levels and re-raise the derived flags. Closing the
 * wizard unsubscribes, restores longer fade and delay times and clears the flags.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using RuntimeDomainObjects = Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class AdjustDaylightingViewModel : DaylightingCalibrationViewModel
    {
        private bool showAdvanced;
        private bool exceedLimits;
        private IEnumerable<GainGroupModelView> gaingroupModelViewCollection;
        /// <summary>
        /// Cached reference group; cleared on page entry and recomputed lazily by
        /// NormalizedGainGroup.
        /// </summary>
        private GainGroupModelView normalizedGainGroup;
        /// <summary>
        /// Latched true by the weather sensor check; within this class only OnWizardClosed sets it
        /// back to false.
        /// </summary>
        private bool daylightWillCauseOscillation;

        public uint MasterGainValue
        {
            get
            {
                return SelectedDaylightingRegion.MasterGain.Value;
            }
            set
            {

                // An unchanged value skips the runtime push, but light levels are still recomputed
                // and the property is still re-raised.
                if (SelectedDaylightingRegion != null && (SelectedDaylightingRegion.MasterGain.Value != value))
                {
                    // The handle restores the default cursor when the block ends, including when a
                    // step throws.
                    using (new DisposableHandle(() => UtilityFunctions.SetDefaultCursor()))
                    {
                        UtilityFunctions.SetWaitCursor();
                        // The master gain is pushed to every group's runtime gain before the
                        // oscillation check reads the group gains.
                        SelectedDaylightingRegion.MasterGain = value;
                        SelectedDaylightingRegion.SetAllGainGroupsRuntimeGain();
                        ValidateWeatherSensorReadingTooMuchElectricLight();
                        OnPropertyChanged(nameof(AllSwitchLegsOff));
                    }
                }

                UpdateGainGroupLightLevels();

                OnPropertyChanged(nameof(MasterGainValue));
            }
        }

        public GainGroupModelView NormalizedGainGroup
        {
            get
            {
                // Since the normalized (i.e at 50%) value may not exist its derived as the closes rounding value.
                if (normalizedGainGroup == null && SelectedDaylightingRegion != null && GainGroupCollection != null)
                {
                    // Integer division: target 75 gives 37. A group whose WorkPlaneLightLevelOff
                    // exactly matches is preferred over any nearby one.
                    int halfDesiredLightLevel = SelectedArea.TargetLightLevel / 2;
                    normalizedGainGroup = GainGroupCollection.FirstOrDefault((gainGroup) => gainGroup.WorkPlaneLightLevelOff == halfDesiredLightLevel);

                    if (normalizedGainGroup == null)
                    {
                        // Both bounds truncate and are inclusive: target 150 gives 37 and 135. The
                        // search covers every group in the region, including groups hidden from
                        // GainGroupCollection.
                        int lowerLimitOfDesiredLight = (int)(0.25 * SelectedArea.TargetLightLevel);
                        int upperLimitOfDesiredLight = (int)(0.9 * SelectedArea.TargetLightLevel);

                        // Valid lightlevels are those between 25% and 90% of desired.
                        IList<GainGroupModelView> validGainGroups = SelectedDaylightingRegion.GainGroupModelViewCollection
                            .Where((gainGroup) => gainGroup.WorkPlaneLightLevelOff >= lowerLimitOfDesiredLight
                            && gainGroup.WorkPlaneLightLevelOff <= upperLimitOfDesiredLight).ToList();

                        // From the valid gaingroup collection we need find a result which is closesr to 50% rather than something closer to 25 or 90 percents
                        if (validGainGroups.Count > 0)
                        {
                            // OrderBy is stable, so ties keep collection order. With target 100,
                            // levels 45 and 55 are both 5 from 50, and the earlier group wins. If
                            // no group is in range, the result stays null and is searched again on
                            // every read.
                            normalizedGainGroup = validGainGroups.OrderBy((gainGroup) =>
                                   Math.Abs(gainGroup.WorkPlaneLightLevelOff - halfDesiredLightLevel)).FirstOrDefault();
                        }
                    }
                }
                return normalizedGainGroup;
            }
        }

        /// <summary>
        /// Function to check if any of the active gain groups has value above 64 and return boolean
        /// </summary>
        public bool AnyGainsAbove64
        {
            get
            {
                // A null gain compares as false, so it never counts as above 64.
                return GainGroupCollection.Any(gainGroupModelView => gainGroupModelView.Gain > 64);
            }
        }

        public IEnumerable<GainGroupModelView> GainGroupCollection
        {
            get { return gaingroupModelViewCollection; }
            private set
            {
                // Reference comparison: a new list with the same contents still raises the change.
                if (gaingroupModelViewCollection != value)
                {
                    gaingroupModelViewCollection = value;
                    OnPropertyChanged(nameof(GainGroupCollection));
                }
            }
        }

        public bool ShowAdvanced
        {
            get { return showAdvanced; }
            set
            {
                if (showAdvanced != value)
                {
                    showAdvanced = value;
                    OnPropertyChanged(nameof(ShowAdvanced));
                }
            }
        }

        public bool ExceedLimits
        {
            get { return exceedLimits; }
            set
            {
                if (exceedLimits != value)
                {
                    exceedLimits = value;
                    OnPropertyChanged(nameof(ExceedLimits));
                }
            }
        }

        public bool DaylightWillCauseOscillation
        {
            get { return daylightWillCauseOscillation; }

            set
            {
                if (daylightWillCauseOscillation != value)
                {
                    daylightWillCauseOscillation = value;

                    // Only the switch to true notifies the wizard, passing the property name;
                    // switching to false only raises the local change.
                    if (daylightWillCauseOscillation)
                    {
                        UICommunicationEventArgs eventArguments = new UICommunicationEventArgs(QuantumResiUIContext.DaylightingCalibrationWizard, (UICommunicationType)QuantumResiUICommunicationType.DaylightingCalibrationWizardPagePropertyChanged, nameof(DaylightWillCauseOscillation));
                        EventMessenger.PublishUICommunicationEvent(eventArguments);
                    }

                    OnPropertyChanged(nameof(DaylightWillCauseOscillation));
                }
            }
        }

        public bool AllSwitchLegsOff
        {
            get
            {
                // True when every shown group has zero light level, which includes an empty
                // collection.
                return !gaingroupModelViewCollection.Any(gainGroupModelView => gainGroupModelView.LightLevel != 0);
            }
        }

        public override void OnPageSelected()
        {
            base.OnPageSelected();
            // Paired with UnSubscribeRTDOPropChange in OnWizardClosed.
            SubscribeRTDOPropChange();

            // Runs before the reset. If oscillation is already flagged, page setup is skipped and
            // the shown groups and cached reference group keep their previous values.
            ValidateWeatherSensorReadingTooMuchElectricLight();

            if (!DaylightWillCauseOscillation)
            {
                // Forces the reference group to be recomputed for the current area and gains.
                normalizedGainGroup = null;
                CanMoveBack = true;

                //Setting Area Runtime Daylighting Fadetime to 
                SetAreaRuntimeDaylightingFadeTime(RuntimeDomainObjects.FadeTime.Four);
                SetAreaRuntimeDelayTimeToOff(RuntimeDomainObjects.DelayTimeToOffEnum.Zero);

                // Update to area runtime with current values
                SelectedDaylightingRegion.GainGroupModelViewCollection.ToList().ForEach((gainGroup) => gainGroup.UpdateRuntimeGain());
                // Change the Dyalighting State to Adjust for the selected area which is different from desired illumination
                SelectedArea.SetDaylightingState(RuntimeDomainObjects.DaylightingStateEnum.Adjust);
                // This type is applied on every page entry, and again when a modal dialog is
                // shown.
                SelectedDaylightingRegion.DaylightingSetPointGainCalibrationType = DaylightingSetPointGainCalibrationType.JustifyGainFlatAndSwitchingOff;

                // only the gaingroups with actual gains are shown to the user
                GainGroupCollection = SelectedDaylightingRegion != null ? SelectedDaylightingRegion.GainGroupModelViewCollection.Where(gainGroup => gainGroup.AssignedDaylightableModelViewCollection.Count > 0).ToList() : null;

                // Light levels are computed after the shown groups are chosen and before the
                // derived properties are re-raised.
                UpdateGainGroupLightLevels();

                OnPropertyChanged(nameof(NormalizedGainGroup));
                OnPropertyChanged(nameof(MasterGainValue));
                OnPropertyChanged("MaximumGain");
                OnPropertyChanged(nameof(ShowAdvanced));
                OnPropertyChanged(nameof(AllSwitchLegsOff));
                OnPropertyChanged(nameof(AnyGainsAbove64));
            }
        }

        protected override void OnDaylightCalibrationShowModalDialog(UICommunicationEventArgs eventArgument)
        {
            base.OnDaylightCalibrationShowModalDialog(eventArgument);
            SetDaylighitngSetPointGainCalibrationType(false);
            // The advanced section collapses whenever a modal dialog is shown.
            ShowAdvanced = false;
        }

        public override void OnGainGroupPropertyChanged(PropertyChangeEventArgs eventArgument)
        {
            base.OnGainGroupPropertyChanged(eventArgument);
            // Every group change reruns the oscillation check, so raising any gain can latch the
            // warning.
            ValidateWeatherSensorReadingTooMuchElectricLight();
            OnPropertyChanged(nameof(ExceedLimits));
            OnPropertyChanged(nameof(ShowAdvanced));
            OnPropertyChanged(nameof(AnyGainsAbove64));
            OnPropertyChanged(nameof(AllSwitchLegsOff));
            UpdateGainGroupLightLevels();

            // Only Gain changes are pushed to the sending group's runtime; other properties just
            // refresh the derived state.
            if (eventArgument.Value.PropertyName == nameof(GainGroupModelView.Gain))
            {
                ((GainGroupModelView)eventArgument.Sender).UpdateRuntimeGain();
            }
        }

        public override void OnSelectedDaylightingRegionPropertyChanged(PropertyChangeEventArgs eventArgument)
        {
            base.OnSelectedDaylightingRegionPropertyChanged(eventArgument);
            UpdateGainGroupLightLevels();

            if (eventArgument.Value.PropertyName == nameof(DaylightingRegionModelView.MasterGain))
            {
                // After a master gain change, each group's Gain setter is run again with its
                // current value.
                SelectedDaylightingRegion.GainGroupModelViewCollection.ToList().ForEach((gainGroup) => gainGroup.Gain = gainGroup.Gain.Value);
            }
        }

        public override void OnWizardClosed()
        {
            base.OnWizardClosed();

            UnSubscribeRTDOPropChange();
            // Restores longer runtime timings than those set on page entry: a two-minute fade and
            // delay Twelve.
            SetAreaRuntimeDaylightingFadeTime(RuntimeDomainObjects.FadeTime.Two_Minutes);
            SetAreaRuntimeDelayTimeToOff(RuntimeDomainObjects.DelayTimeToOffEnum.Twelve);
            // Clears the latched warning so the next run starts without it.
            DaylightWillCauseOscillation = false;
            ExceedLimits = false;
            ShowAdvanced = false;
        }

        private void SetDaylighitngSetPointGainCalibrationType(bool setGainGroup)
        {
            SelectedDaylightingRegion.DaylightingSetPointGainCalibrationType = DaylightingSetPointGainCalibrationType.JustifyGainFlatAndSwitchingOff;
        }

        /// <summary>
        /// Check if the max gain used will lead to the weather sensor seeing more than 65 degrees of light. If so, set flag to show warning text
        /// </summary>
        private void ValidateWeatherSensorReadingTooMuchElectricLight()
        {
            // Takes the largest gain across all groups in the region, including groups hidden from
            // the page.
            long gainVal = SelectedDaylightingRegion.GainGroupModelViewCollection.Max((gainGroup) => gainGroup.Gain).Value;


            uint fixtureFeedback = GetFixtureFeedback(SelectedDaylightingRegion.Sensor1);
            // The threshold is 8160 divided by the feedback in integer division: feedback 120
            // gives 68, so a largest gain of 68 or more sets the flag. Zero feedback skips the
            // check, so no division by zero happens.
            if (fixtureFeedback > 0 && gainVal >= (long)(8160u / fixtureFeedback))
            {
                DaylightWillCauseOscillation = true;
            }

            // Either sensor alone can set the flag, and neither check ever clears it.
            if (SelectedDaylightingRegion.Sensor2 != null)
            {
                fixtureFeedback = GetFixtureFeedback(SelectedDaylightingRegion.Sensor2);
                if (fixtureFeedback > 0 && gainVal >= (8160u / fixtureFeedback))
                {
                    DaylightWillCauseOscillation = true;
                }
            }

        }

        /// <summary>
        /// The fixture light feedback the sensor's daylighting connection holds (what the light-level
        /// measurement wrote there); 0 when the sensor has no daylighting connection, which skips the
        /// check. Absent from the first commit; written from its callers and the measurement pages.
        /// </summary>
        private static uint GetFixtureFeedback(SensorModelView sensor)
        {
            return (sensor?.SensorConnectionAssignedTo as DaylightingSensorConnectionModelView)?.FixtureLightFeedbackSetting ?? 0;
        }

    }
}
