/*
 * Runs a modal wizard that calibrates one daylighting region at a time. StartDaylightCalibration
 * selects the region, which also sets SelectedArea. It then records the area's daylighting,
 * Hyperion and occupancy states in fields, switches daylighting off, disables Hyperion and forces
 * the area occupied. It resets each sensor's feedback and scaling factor, sends the lights on, and
 * opens the dialog on a start page chosen by the area's daylighting type. Navigation and command
 * availability defer to the current page view model, and page events re-check every command
 * through RefreshUI. Finish and Cancel write the recorded states back, so they depend on
 * StartDaylightCalibration having filled those fields.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Occupancy;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Page indices are fixed: 0 is the lights-on measurement page, 3 the adjust page and 4 the
    /// switched page. Several members cast CurrentlySelectedPageViewModel to a page-specific type
    /// based on CurrentPageIndex alone.
    /// </summary>
    public class DaylightingCalibrationWizardViewModel : WizardViewModel
    {
        #region Fields
        /// <summary>
        /// Null between sessions, because Finish and Cancel both clear it after closing the dialog.
        /// </summary>
        private DaylightingRegionModelView selectedDaylightingRegion;
        private AreaModelView selectedArea;
        private DaylightingCalibrationViewModel currentlySelectedPageViewModel;
        private bool showRegionsDropDown;
        /// <summary>
        /// These three fields hold the states recorded in StartDaylightCalibration, and Cancel or
        /// Finish writes them back to the area.
        /// </summary>
        private OccupancyProcessingStateEnum currentOccupancyProcessingStateEnum;
        private DaylightingStateEnum currentDaylightingStateEnum;
        private HyperionEnableStateEnum hyperionEnableStateEnum;
        private bool nextSensorAvailableForCalibration;
        /// <summary>
        /// Milliseconds GetHyperionCurrentState keeps polling before giving up with NA.
        /// </summary>
        private const int HyperionStateGetTimeout = 5000;
        private const int LightsOnMeasurementPageIndex = 0;
        private const int AdjustDaylightingPageIndex = 3;
        private const int SwitchedDaylightingPageIndex = 4;
        /// <summary>
        /// Written to both the runtime feedback and the model view's fixture feedback setting of
        /// every sensor at start.
        /// </summary>
        public const int InitialFixtureFeedback = 0;
        /// <summary>
        /// Shared by every GetHyperionCurrentState call, which resets it before each use.
        /// </summary>
        private Stopwatch stopWatch = new Stopwatch();
        #endregion

        #region Public Properties
        public DaylightingRegionModelView SelectedDaylightingRegion
        {
            get
            {
                return selectedDaylightingRegion;
            }

            // Listener swapping keeps change forwarding limited to the current region and its gain
            // groups. SelectedArea is recomputed on every set, even when the value is unchanged,
            // and becomes null when the region is null.
            set
            {
                if (this.selectedDaylightingRegion != value)
                {
                    if (this.selectedDaylightingRegion != null)
                    {
                        // Must run before the assignment, because it reads the old region through
                        // the property.
                        RemoveListenerForDaylightingRegionsAndGainGroup();
                    }

                    this.selectedDaylightingRegion = value;

                    if (value != null)
                    {
                        // Must run after the assignment, because it reads the new region through
                        // the property.
                        AddListenerForDaylightingRegionsAndGainGroup();
                    }

                    OnPropertyChanged("SelectedDaylightingRegion");
                }

                if (this.selectedDaylightingRegion != null)
                {
                    SelectedArea = (AreaModelView)this.selectedDaylightingRegion.ParentModelView;
                }
                else
                {
                    SelectedArea = null;
                }
            }
        }

        public DaylightingCalibrationViewModel CurrentlySelectedPageViewModel
        {
            get
            {
                return currentlySelectedPageViewModel;
            }

            set
            {
                currentlySelectedPageViewModel = value;
                OnPropertyChanged("CurrentlySelectedPageViewModel");
            }
        }

        public bool ShowRegionsDropDown
        {
            get
            {
                return showRegionsDropDown;
            }

            set
            {
                showRegionsDropDown = value;
                OnPropertyChanged("ShowRegionsDropDown");
                // CanShowRegionsDropDown only allows the command while the dropdown is hidden, so
                // the command must be re-evaluated.
                RaiseCanExecuteChanged(ShowRegionsCommand);
            }
        }

        public AreaModelView SelectedArea
        {
            get
            {
                return selectedArea;
            }

            // Derived only from the selected region's parent, never set from outside.
            private set
            {
                if (this.selectedArea != value)
                {
                    this.selectedArea = value;
                    OnPropertyChanged("SelectedArea");
                }
            }
        }

        /// <summary>
        /// True only on page 3 when the adjust page reports no oscillation, or on page 4 when the
        /// switched page does not ask for a restart, and false on every other page.
        /// MoveToNextSensor uses it to choose between Finish and Cancel.
        /// </summary>
        public bool IsCalibrationSuccessful
        {
            get
            {
                bool success = false;
                if (CurrentPageIndex == AdjustDaylightingPageIndex)
                {
                    success = !((AdjustDaylightingViewModel)currentlySelectedPageViewModel).DaylightWillCauseOscillation;
                }
                else if (CurrentPageIndex == SwitchedDaylightingPageIndex)
                {
                    success = !((SwitchedDaylightingMeasurementViewModel)currentlySelectedPageViewModel).RestartCalibration;
                }

                return success;
            }
        }

        public bool NextSensorAvailableForCalibration
        {
            get
            {
                return nextSensorAvailableForCalibration;
            }
            set
            {
                if (this.nextSensorAvailableForCalibration != value)
                {
                    this.nextSensorAvailableForCalibration = value;
                    OnPropertyChanged("NextSensorAvailableForCalibration");
                }
            }
        }
        #endregion

        #region ICommand
        public System.Windows.Input.ICommand ShowRegionsCommand
        {
            get;
            private set;
        }

        public System.Windows.Input.ICommand SelectedRegionChangedCommand
        {
            get;
            private set;
        }

        public System.Windows.Input.ICommand RestartCalibrationCommand
        {
            get;
            private set;
        }

        public System.Windows.Input.ICommand MoveToNextSensorCommand
        {
            get;
            private set;
        }
        #endregion

        #region Construction
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Page-selected events count only for this wizard's context with a PageInfo payload,
            // while page property changes need only the context; both just call RefreshUI.
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnDaylightingWizardPageSelected, QuantumResiUICommunicationType.WizardPageSelected,
                    args => args.UIContext == QuantumResiUIContext.DaylightingCalibrationWizard && args.Data is PageInfo);

            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnDaylightingWizardPagePropertyChanged, QuantumResiUICommunicationType.DaylightingCalibrationWizardPagePropertyChanged,
                args => args.UIContext == QuantumResiUIContext.DaylightingCalibrationWizard);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.ShowRegionsCommand = new DelegateCommand<object>(ShowRegionsCommandExecuted, CanShowRegionsDropDown);
            this.SelectedRegionChangedCommand = new DelegateCommand<object>(OnSelectedRegionChanged, CanSelectedRegionChanged);
            // The lambdas adapt parameterless methods to the object-parameter delegate signature.
            this.MoveToNextSensorCommand = new DelegateCommand<object>((object param) => { MoveToNextSensor(); }, (object param) => { return CanMoveToNextSensor(); });
            this.RestartCalibrationCommand = new DelegateCommand<object>(RestartCalibration, CanRestartCalibration);
        }

        /// <summary>
        /// The order matters. The page is closed first, and then each gain group raises a Gain
        /// change so bindings re-read the stored gain. The three recorded states are then written
        /// back. Clearing the region last detaches the listeners and nulls SelectedArea, so
        /// everything that uses SelectedArea has to come before that step.
        /// </summary>
        protected override void Cancel(object parameter)
        {
            CurrentlySelectedPageViewModel.OnWizardClosed();
            // Restore Gain / Temporary Feedback.
            SelectedDaylightingRegion.GainGroupModelViewCollection.ToList().ForEach(gainGroup => { gainGroup.OnPropertyChanged("Gain"); });

            // Restore Daylight, Occupancy State
            SelectedArea.SetDaylightingState(currentDaylightingStateEnum);
            SelectedArea.SetDaylightingHyperionEnableState(hyperionEnableStateEnum);
            SelectedArea.AreaRuntimeDomainObject.OccupancyProcessingState = currentOccupancyProcessingStateEnum;

            ClosePopupView("DaylightingCalibrationWizardView");
            SelectedDaylightingRegion = null;
            base.Cancel(parameter);
        }

        /// <summary>
        /// On page 3 Finish is allowed whenever a region is selected. On page 4 it follows the
        /// page's CanMoveNext, and it is false everywhere else. MoveToNextSensorCommand shares this
        /// rule.
        /// </summary>
        protected override bool CanExecuteFinish(object parameter)
        {
            bool canExecute = false;
            if (this.SelectedDaylightingRegion != null)
            {
                if (CurrentPageIndex == AdjustDaylightingPageIndex)
                {
                    canExecute = true;
                }

                if (CurrentPageIndex == SwitchedDaylightingPageIndex)
                {
                    canExecute = ((SwitchedDaylightingMeasurementViewModel)CurrentlySelectedPageViewModel).CanMoveNext;
                }
            }

            return canExecute;

        }

        /// <summary>
        /// For switched daylighting, gains are recalculated only for gain groups with at least one
        /// assigned daylightable. Daylighting is set ON rather than to the recorded state, while
        /// the Hyperion and occupancy states are written back from their fields.
        /// </summary>
        protected override void Finish(object parameter)
        {
            CurrentlySelectedPageViewModel.OnWizardClosed();

            if (SelectedArea.DaylightingType == DaylightingType.Switching) // Re-calculate gain.
            {
                foreach (GainGroupModelView gainGroup in this.SelectedDaylightingRegion.GainGroupModelViewCollection.Where(gg => gg.AssignedDaylightableModelViewCollection.Count > 0))
                {
                    gainGroup.UpdateGainGroupValuesForSwitchedDaylighting();
                    gainGroup.OnPropertyChanged("Gain");
                }
            }

            // Restore Occupancy State.
            SelectedArea.SetDaylightingState(DaylightingStateEnum.On);
            SelectedArea.SetDaylightingHyperionEnableState(hyperionEnableStateEnum);
            SelectedArea.AreaRuntimeDomainObject.OccupancyProcessingState = currentOccupancyProcessingStateEnum;

            // Set before SaveProject is published so the saved project includes the flag. It also
            // drops the region from GetNextNonCalibratedDaylightingRegion's candidates.
            SelectedDaylightingRegion.IsCalibrated = true;

            UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.SaveProject);
            EventMessenger.PublishUICommunicationEvent(args);
            ClosePopupView("DaylightingCalibrationWizardView");
            SelectedDaylightingRegion = null;
            base.Finish(parameter);
        }

        /// <summary>
        /// With no pages this returns true, unlike CanMoveToNextPage, which returns false in that
        /// case. Otherwise both the base rule and the page's CanMoveBack must allow the move.
        /// </summary>
        protected override bool CanMoveToPreviousPage(object sender)
        {
            if (Pages != null && Pages.Count > 0)
            {
                bool canMoveBack = base.CanMoveToPreviousPage(sender);
                if (canMoveBack)
                {
                    return currentlySelectedPageViewModel != null && currentlySelectedPageViewModel.CanMoveBack;
                }

                return canMoveBack;
            }

            return true;
        }

        /// <summary>
        /// The page can veto the move in OnBeforeMoveToPreviousPage. If it allows it, the page
        /// being left gets OnWizardClosed before the base move, and OnPageSelected goes to whatever
        /// CurrentlySelectedPageViewModel holds after it.
        /// </summary>
        protected override void MoveToPreviousPage(object parameter)
        {
            if (CurrentlySelectedPageViewModel.OnBeforeMoveToPreviousPage())
            {
                CurrentlySelectedPageViewModel.OnWizardClosed();
                base.MoveToPreviousPage(parameter);
                CurrentlySelectedPageViewModel.OnPageSelected();
                RefreshUI();
            }
        }

        /// <summary>
        /// With pages present, moving forward needs both the base rule and the current page's
        /// CanMoveNext.
        /// </summary>
        protected override bool CanMoveToNextPage(object sender)
        {
            if (Pages != null && Pages.Count > 0)
            {
                bool canMoveFwd = base.CanMoveToNextPage(sender);

                if (canMoveFwd)
                {
                    return currentlySelectedPageViewModel != null && currentlySelectedPageViewModel.CanMoveNext;
                }

                return canMoveFwd;
            }

            return false;
        }

        /// <summary>
        /// Uses the same veto-close-move-select sequence as MoveToPreviousPage.
        /// </summary>
        protected override void MoveToNextPage(object parameter)
        {
            if (CurrentlySelectedPageViewModel.OnBeforeMoveToNextPage())
            {
                CurrentlySelectedPageViewModel.OnWizardClosed();
                base.MoveToNextPage(parameter);
                CurrentlySelectedPageViewModel.OnPageSelected();
                RefreshUI();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Switched daylighting starts directly on page 4 and skips the measurement pages 0 to 3;
        /// all other types start on page 0.
        /// </summary>
        private int StartUpPageIndex
        {
            get
            {
                if (SelectedArea.DaylightingType == DaylightingType.Switching)
                {
                    return SwitchedDaylightingPageIndex;
                }

                return LightsOnMeasurementPageIndex;
            }
        }

        private void OnDaylightingWizardPageSelected(UICommunicationEventArgs eventArguments)
        {
            RefreshUI();
        }

        private void OnDaylightingWizardPagePropertyChanged(UICommunicationEventArgs eventArguments)
        {
            RefreshUI();
        }

        /// <summary>
        /// Re-raises can-execute for every command, because their rules depend on the page index
        /// and page state. The region dropdown is closed on any page except 0 and 4, the only pages
        /// where CanShowRegionsDropDown can allow it.
        /// </summary>
        private void RefreshUI()
        {
            RaiseCanExecuteChanged(ShowRegionsCommand);
            RaiseCanExecuteChanged(RestartCalibrationCommand);
            RaiseCanExecuteChanged(MoveToNextSensorCommand);
            RaiseCanExecuteChanged(FinishCommand);
            RaiseCanExecuteChanged(SelectedRegionChangedCommand);
            RaiseCanExecuteChanged(MoveNextCommand);
            RaiseCanExecuteChanged(MovePreviousCommand);
            if (CurrentPageIndex != LightsOnMeasurementPageIndex && CurrentPageIndex != SwitchedDaylightingPageIndex)
            {
                this.ShowRegionsDropDown = false;
            }

            OnPropertyChanged("TitleText");
        }

        /// <summary>
        /// Attaches to the gain groups present at the time of the call, and forwards their changes
        /// to the current page.
        /// </summary>
        private void AddListenerForDaylightingRegionsAndGainGroup()
        {
            foreach (GainGroupModelView gainGroup in this.SelectedDaylightingRegion.GainGroupModelViewCollection)
            {
                AddPropertyChangeListener(gainGroup, OnGainGroupPropertyChanged);
            }

            AddPropertyChangeListener(this.SelectedDaylightingRegion, OnSelectedDaylightingRegionPropertyChanged);
        }

        private void RemoveListenerForDaylightingRegionsAndGainGroup()
        {
            foreach (GainGroupModelView gainGroup in this.SelectedDaylightingRegion.GainGroupModelViewCollection)
            {
                RemovePropertyChangeListener(gainGroup, OnGainGroupPropertyChanged);
            }

            RemovePropertyChangeListener(this.SelectedDaylightingRegion, OnSelectedDaylightingRegionPropertyChanged);
        }

        /// <summary>
        /// Requires CurrentlySelectedPageViewModel to be set whenever a gain group raises a change.
        /// </summary>
        private void OnGainGroupPropertyChanged(PropertyChangeEventArgs eventArgument)
        {
            CurrentlySelectedPageViewModel.OnGainGroupPropertyChanged(eventArgument);
        }

        private void OnSelectedDaylightingRegionPropertyChanged(PropertyChangeEventArgs eventArgument)
        {
            CurrentlySelectedPageViewModel.OnSelectedDaylightingRegionPropertyChanged(eventArgument);
        }

        /// <summary>
        /// Allowed only while the dropdown is hidden. Page 0 always allows it, and page 4 allows it
        /// only while no fixture feedback calculation is in progress.
        /// </summary>
        private bool CanShowRegionsDropDown(object parameter)
        {
            bool result = false;
            if (!this.ShowRegionsDropDown)
            {
                result = CurrentPageIndex == LightsOnMeasurementPageIndex || (CurrentPageIndex == SwitchedDaylightingPageIndex && !((SwitchedDaylightingMeasurementViewModel)CurrentlySelectedPageViewModel).FixtureFeedbackCalculationInProgress);
            }

            return result;
        }

        /// <summary>
        /// Re-raising both selections lets the newly shown dropdown display the current area and
        /// region.
        /// </summary>
        private void ShowRegionsCommandExecuted(object parameter)
        {
            this.ShowRegionsDropDown = true;

            OnPropertyChanged("SelectedArea");
            OnPropertyChanged("SelectedDaylightingRegion");
        }

        /// <summary>
        /// Region changes count only while the dropdown is shown and the wizard dialog is open.
        /// </summary>
        private bool CanSelectedRegionChanged(object parameter)
        {
            return ShowRegionsDropDown && IsDialogOpen("DaylightingCalibrationWizardView");
        }

        /// <summary>
        /// The region is not switched here. A StartDaylightCalibration event carrying the chosen
        /// region is published instead, and parameters of any other type are ignored.
        /// </summary>
        private void OnSelectedRegionChanged(object parameter)
        {
            if (parameter is DaylightingRegionModelView)
            {
                var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.DaylightingCalibrationWizard, QuantumResiUICommunicationType.StartDaylightCalibration, parameter);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
            }
        }

        private bool CanMoveToNextSensor()
        {
            return CanExecuteFinish(null);
        }

        /// <summary>
        /// The current region is captured first because both Finish and Cancel set
        /// SelectedDaylightingRegion to null. The next region may be null when no uncalibrated
        /// region remains, and that null is still published.
        /// </summary>
        private void MoveToNextSensor()
        {
            DaylightingRegionModelView currentRegion = this.SelectedDaylightingRegion;
            if (IsCalibrationSuccessful)
            {
                Finish(null);
            }
            else
            {
                Cancel(null);
            }

            var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.DaylightingCalibrationWizard, QuantumResiUICommunicationType.StartDaylightCalibration, GetNextNonCalibratedDaylightingRegion(currentRegion));
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Candidates are uncalibrated regions in the same area that have a Sensor1 and at least
        /// one gain group with an assigned daylightable. The first candidate in collection order
        /// with a higher Index wins; if there is none, the search wraps to a lower Index. Example:
        /// source Index 2, region 3 calibrated, region 4 eligible gives 4. If region 4 is not
        /// eligible but region 1 is, the result is 1. The source itself is never chosen, and a null
        /// source gives null.
        /// </summary>
        private static DaylightingRegionModelView GetNextNonCalibratedDaylightingRegion(DaylightingRegionModelView source)
        {
            DaylightingRegionModelView nextRegion = null;
            if (source != null)
            {
                var daylightingRegions = (source.ParentModelView as AreaModelView).DaylightingRegionModelViewCollection
                    .Where(region => !region.IsCalibrated && region.Sensor1 != null && region.GainGroupModelViewCollection.Any(gainGroup => gainGroup.AssignedDaylightableModelViewCollection.Count > 0)).ToList();
                nextRegion = daylightingRegions.FirstOrDefault(region => region.Index > source.Index);
                if (nextRegion == null)
                {
                    nextRegion = daylightingRegions.FirstOrDefault(region => region.Index < source.Index);
                }
            }

            return nextRegion;
        }

        /// <summary>
        /// False on page 0. On page 4 it is true only when the page sets RestartCalibration, and it
        /// is true on pages 1 to 3.
        /// </summary>
        private bool CanRestartCalibration(object parameter)
        {
            bool canExecute = true;
            if (CurrentPageIndex == LightsOnMeasurementPageIndex)
            {
                canExecute = false;
            }
            else if (CurrentPageIndex == SwitchedDaylightingPageIndex && !((SwitchedDaylightingMeasurementViewModel)CurrentlySelectedPageViewModel).RestartCalibration)
            {
                canExecute = false;
            }

            return canExecute;
        }

        /// <summary>
        /// Cancel writes back the recorded states and clears the region, so the region is captured
        /// first and republished to start over.
        /// </summary>
        private void RestartCalibration(object parameter)
        {
            var selectedRegion = this.SelectedDaylightingRegion;

            Cancel(null);

            var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.DaylightingCalibrationWizard, QuantumResiUICommunicationType.StartDaylightCalibration, selectedRegion);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Switched daylighting always gets 32 whether the sensor is wireless or not. Other types
        /// take the wireless or wired default from DefaultDayLightingCommissioningValues.
        /// </summary>
        private uint GetDefaultScalingFactor(bool wirelessSensor)
        {
            if (SelectedArea.DaylightingType == DaylightingType.Switching)
            {
                return 32;
            }
            else
            {
                if (wirelessSensor)
                {
                    return DefaultDayLightingCommissioningValues.Instance.DefaultWirelessSensorScalingFactor;
                }
                else
                {
                    return DefaultDayLightingCommissioningValues.Instance.DefaultScalingFactor;
                }
            }
        }

        /// <summary>
        /// This method returns Hyperion state of an area. But to achieve synchronization this method waits for up to 5 seconds to return a value. 
        /// It would return NA if there is no response from CAS / controller.
        /// </summary>
        /// <returns>HyperionEnableStateEnum</returns>
        private HyperionEnableStateEnum GetHyperionCurrentState()
        {
            // Starting at NA makes the loop read the cache at least once. It keeps reading without
            // pausing until a non-NA value appears or more than 5000 ms pass, and it blocks the
            // calling thread meanwhile.
            HyperionEnableStateEnum hyperionState = HyperionEnableStateEnum.NA;

            stopWatch.Reset();
            stopWatch.Start();

            while (hyperionState == HyperionEnableStateEnum.NA && stopWatch.ElapsedMilliseconds <= HyperionStateGetTimeout)
            {
                hyperionState = SelectedArea.AreaRuntimeDomainObject.HyperionEnableState; //This method doesn't send any command to CAS. It queries client runtime cache.
            }

            stopWatch.Stop();
            return hyperionState;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Selecting the region first is required, since every following step reads SelectedArea.
        /// The recorded states are read only after the refresh and the configured delay, and before
        /// the overrides, so Cancel and Finish can put them back. Sensor1 must exist, while Sensor2
        /// is optional.
        /// </summary>
        public void StartDaylightCalibration(DaylightingRegionModelView daylightingRegionModelView)
        {
            SelectedDaylightingRegion = daylightingRegionModelView;
            SelectedArea.AreaRuntimeDomainObject.RefreshDaylightStateProperties(); // Refresh the Daylighting Properties
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            currentDaylightingStateEnum = SelectedArea.AreaRuntimeDomainObject.DaylightingState;
            hyperionEnableStateEnum = GetHyperionCurrentState();
            currentOccupancyProcessingStateEnum = SelectedArea.AreaRuntimeDomainObject.OccupancyProcessingState;

            SelectedArea.SetDaylightingState(DaylightingStateEnum.Off);
            SelectedArea.SetDaylightingHyperionEnableState(HyperionEnableStateEnum.DISABLE);
            SelectedArea.AreaRuntimeDomainObject.OccupancyProcessingState = OccupancyProcessingStateEnum.FORCE_OCCUPIED;

            SelectedDaylightingRegion.Sensor1.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.Feedback = InitialFixtureFeedback; // Clearing initial fixture feedback with zero to avoid placement offset value getting added with fixture feedback while setting S1/S2 gain group values. 
            ((DaylightingSensorConnectionModelView)SelectedDaylightingRegion.Sensor1.SensorConnectionAssignedTo).FixtureLightFeedbackSetting = InitialFixtureFeedback; // Used in Gain Calculation
            // The runtime object takes the value as a byte, while the model view keeps the full
            // uint.
            SelectedDaylightingRegion.Sensor1.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.ScalingFactor = (byte)GetDefaultScalingFactor(SelectedDaylightingRegion.Sensor1.IsWirelessSensor()); // Scaling factor is to Set.
            ((DaylightingSensorConnectionModelView)SelectedDaylightingRegion.Sensor1.SensorConnectionAssignedTo).ScalingFactor = GetDefaultScalingFactor(SelectedDaylightingRegion.Sensor1.IsWirelessSensor());
            if (SelectedDaylightingRegion.Sensor2 != null)
            {
                SelectedDaylightingRegion.Sensor2.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.Feedback = InitialFixtureFeedback; // Clearing initial fixture feedback with zero to avoid placement offset value getting added with fixture feedback while setting S1/S2 gain group values. 
                ((DaylightingSensorConnectionModelView)SelectedDaylightingRegion.Sensor2.SensorConnectionAssignedTo).FixtureLightFeedbackSetting = InitialFixtureFeedback; // Used in Gain Calculation
                SelectedDaylightingRegion.Sensor2.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.ScalingFactor = (byte)GetDefaultScalingFactor(SelectedDaylightingRegion.Sensor2.IsWirelessSensor()); // Scaling factor is to Set.
                ((DaylightingSensorConnectionModelView)SelectedDaylightingRegion.Sensor2.SensorConnectionAssignedTo).ScalingFactor = GetDefaultScalingFactor(SelectedDaylightingRegion.Sensor2.IsWirelessSensor());
            }

            SelectedArea.SendLightsToState(100, 8, 0, null, null, DomainObjectUtilities.DefaultVibrancy, null, DomainObjectUtilities.DefaultCCT); // Send Lights to On  
            // The page index must be set before OnPageSelected so the start page receives it.
            CurrentPageIndex = this.StartUpPageIndex;
            // Computed now so the page can show whether a next region is available before any
            // calibration is stored.
            NextSensorAvailableForCalibration = GetNextNonCalibratedDaylightingRegion(this.SelectedDaylightingRegion) != null;
            CurrentlySelectedPageViewModel.OnPageSelected();
            RefreshUI();

            // Hidden after RefreshUI, which leaves the dropdown unchanged on pages 0 and 4.
            ShowRegionsDropDown = false;
            var dialogHandle = PrepareDialog("DaylightingCalibrationWizardView");
            
            ShowViewAsModalDialog(dialogHandle, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BelridorI18NStringKey__DaylightingCalibrationWizardTitle0, I18NManager.CurrentCulture), false, null);
        }

        #endregion Public Methods
    }
}
