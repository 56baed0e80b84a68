/*
 * Backs the presence detection panel. It tracks one selected rentable space from the first
 * processor system, exposes that space's indication state and its vacancy timeouts split into
 * minutes and seconds, and turns panel commands into changes on the domain objects. Every property
 * reads live from the selected space and its presence detection groups, so changing the selection
 * only has to raise notifications for each dependent property and re-query the previous/next
 * commands. Timeout writes go to all of the space's groups, while reads come from the first group
 * only. Selection changes and indication toggles are broadcast through EventMessenger so other
 * views can follow.
 */
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// The view model for the presence detection programming control.
    /// </summary>
    [BelridorLogging]
    public class PresenceDetectionLeftViewModel : DefaultDefineProgramViewModel
    {
        /// <summary>
        /// Shared by all instances; used here only when enabling indication is refused by a
        /// business rule.
        /// </summary>
        private static ILogger<PresenceDetectionLeftViewModel> Log => BelridorLogging<PresenceDetectionLeftViewModel>.Log;
        #region Private fields

        /// <summary>
        /// Backing field for SelectedRentableSpace; it stays null until the getter first picks a
        /// default.
        /// </summary>
        private RentableSpace selectedRentableSpace;

        #endregion

        #region Properties

        #region Commands

        public DelegateCommand<object> OpenAdvancePresenceDetectionSettingsCommand { get; private set; }
        public DelegateCommand<object> TogglePresenceDetectionIndicationCommand { get; private set; }
        public DelegateCommand<object> SelectPreviousRentableSpaceCommand { get; private set; }
        public DelegateCommand <object> SelectNextRentableSpaceCommand { get; private set; }

        #endregion

        #region Presence Detection

        /// <summary>
        /// Gets or sets the currently selected rentable space.
        /// </summary>
        /// <value>The selected rentable space.</value>
        public RentableSpace SelectedRentableSpace
        {
            // The first read picks the first rentable space of the first processor system, so the
            // project must hold at least one of each. It also subscribes to that space's property
            // changes and publishes an ObjectSelectedEvent, so merely reading the property can
            // raise an event.
            get
            {
                if (this.selectedRentableSpace == null)
                {
                    this.selectedRentableSpace =
                        Project.Fetch().AllProcessorSystems[0].GetChildRentableSpaces()[0];

                    this.AddPropertyChangeListener(this.selectedRentableSpace,
                        this.HandleSelectedRentableSpacePropertyChanged);

                    var e = new UIEventArgs(this.UIContext, this.selectedRentableSpace);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(e);
                }

                return this.selectedRentableSpace;
            }

            set
            {
                // The reference check stops re-selecting the same space from repeating the
                // notifications and the ObjectSelectedEvent.
                if (this.selectedRentableSpace != value)
                {
                    if (this.selectedRentableSpace != null)
                    {
                        this.RemovePropertyChangeListener(this.selectedRentableSpace,
                            this.HandleSelectedRentableSpacePropertyChanged);
                    }

                    this.selectedRentableSpace = value;
                    if (value != null)
                    {
                        this.AddPropertyChangeListener(value,
                            this.HandleSelectedRentableSpacePropertyChanged);
                    }

                    this.RaisePropertyChangedEvent("SelectedRentableSpace");
                    // Every property below is computed from the selected space, so each must be
                    // re-raised or the bindings keep showing the previous space's values.
                    this.RaisePropertyChangedEvent("IsPresenceDetectionEnabled");
                    this.RaisePropertyChangedEvent("SelectedInitialTimeoutMinutes");
                    this.RaisePropertyChangedEvent("SelectedInitialTimeoutSeconds");
                    this.RaisePropertyChangedEvent("SelectedDelayedTimeoutMinutes");
                    this.RaisePropertyChangedEvent("SelectedDelayedTimeoutSeconds");
                    this.RaisePropertyChangedEvent("ShowInitialTimeoutConflictMessage");
                    // Previous/next availability depends on the new position in the list; for
                    // example, selecting the last space disables the next button.
                    SelectNextRentableSpaceCommand.RaiseCanExecuteChanged();
                    SelectPreviousRentableSpaceCommand.RaiseCanExecuteChanged();

                    var e = new UIEventArgs(this.UIContext, value);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(e);
                }
            }
        }

        /// <summary>
        /// Handles the PropertyChange event for the currently selected rentable space.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        private void HandleSelectedRentableSpacePropertyChanged(PropertyChangeEventArgs e)
        {
            // Only the enabled flag is forwarded. The conflict message is re-evaluated along with
            // it, and other views are told through a PropertyUpdate UI communication event.
            if (e.Value.PropertyName == "IsPresenceDetectionEnabled")
            {
                this.RaisePropertyChangedEvent("IsPresenceDetectionEnabled");
                this.RaisePropertyChangedEvent("ShowInitialTimeoutConflictMessage");

                var args = new UICommunicationEventArgs(
                    this.UIContext,
                    UICommunicationType.PropertyUpdate,
                    "IsPresenceDetectionEnabled");
                EventMessenger.PublishUICommunicationEvent(args);
            }
        }

        /// <summary>
        /// Gets the read only collection of rentable spaces.
        /// </summary>
        /// <value>
        /// The read only collection of rentable spaces.
        /// </value>
        public ReadOnlyCollection<RentableSpace> RentableSpaceCollection
        {
            get
            {
                // Fetched afresh on every read. The previous/next logic relies on IndexOf finding
                // the selected space in this list, so both must refer to the same instances.
                return Project.Fetch().AllProcessorSystems[0].GetChildRentableSpaces();
            }
        }

        /// <summary>
        /// Gets a value indicating whether presence detection indication is enabled for the selected rentable space.
        /// </summary>
        /// <value>
        /// <c>true</c> if presence detection indication is enabled for the selected rentable space; otherwise, <c>false</c>.
        /// </value>
        public bool IsPresenceDetectionEnabled
        {
            get
            {
                // Reads through the lazy SelectedRentableSpace getter, so the first binding to
                // this property can trigger the default selection and its event.
                return this.SelectedRentableSpace?.IsPresenceDetectionEnabled ?? false;
            }
        }

        /// <summary>
        /// Gets or sets the selected initial timeout minutes, or null if timeouts are not configured
        /// for the selected rentable space.
        /// </summary>
        /// <value>
        /// The selected initial timeout minutes, or null if timeouts are not configured
        /// for the selected rentable space.
        /// </value>
        public int? SelectedInitialTimeoutMinutes
        {
            get
            {
                // Whole minutes of the first group's initial timeout; for example, 150 seconds
                // gives 2. It is null while indication is off, which also makes the setters do
                // nothing.
                return this.IsPresenceDetectionEnabled ?
                    (int?)(this.SelectedRentableSpace.GetChildPresenceDetectionGroups()[0].
                        InitialVacancyTimeoutInSeconds / 60) :
                    null;
            }

            set
            {
                // The write needs the current seconds part, so it is skipped while seconds is null
                // (indication off). An unchanged value or a null input is also ignored.
                if (value != this.SelectedInitialTimeoutMinutes && value != null &&
                    this.SelectedInitialTimeoutSeconds != null)
                {
                    // Recombines the parts into seconds and applies the result to every group. For
                    // example, with 150 s stored (2 min 30 s), entering 5 stores 5*60+30 = 330 s.
                    this.SelectedRentableSpace.GetChildPresenceDetectionGroups().
                        ForEach(pdGroup => pdGroup.InitialVacancyTimeoutInSeconds =
                            (value.Value * 60) + this.SelectedInitialTimeoutSeconds.Value);

                    this.RaisePropertyChangedEvent("SelectedInitialTimeoutMinutes");
                    // The conflict check compares group initial timeouts with associated occupancy
                    // group timeouts, so it is re-evaluated after each initial timeout change.
                    this.RaisePropertyChangedEvent("ShowInitialTimeoutConflictMessage");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected initial timeout seconds, or null if timeouts are not configured
        /// for the selected rentable space.
        /// </summary>
        /// <value>
        /// The selected initial timeout seconds, or null if timeouts are not configured
        /// for the selected rentable space.
        /// </value>
        public int? SelectedInitialTimeoutSeconds
        {
            get
            {
                // Remainder after the whole minutes; for example, 150 seconds gives 30.
                return this.IsPresenceDetectionEnabled ?
                    (int?)(this.SelectedRentableSpace.GetChildPresenceDetectionGroups()[0].
                        InitialVacancyTimeoutInSeconds % 60) :
                    null;
            }

            set
            {
                // Mirrors the minutes setter: the current minutes part is kept and only the
                // seconds are replaced.
                if (value != this.SelectedInitialTimeoutSeconds && value != null &&
                    this.SelectedInitialTimeoutMinutes != null)
                {
                    // For example, with 150 s stored and an input of 45, every group gets 2*60+45
                    // = 165 s. Seconds above 59 are not rejected here: 75 with 2 minutes stores
                    // 195 s, which then reads back as 3 min 15 s.
                    var minutes = this.SelectedInitialTimeoutMinutes.Value;
                    this.SelectedRentableSpace.GetChildPresenceDetectionGroups().
                        ForEach(pdGroup => pdGroup.InitialVacancyTimeoutInSeconds =
                            (minutes * 60) + value.Value);

                    this.RaisePropertyChangedEvent("SelectedInitialTimeoutMinutes");
                    this.RaisePropertyChangedEvent("SelectedInitialTimeoutSeconds");
                    this.RaisePropertyChangedEvent("ShowInitialTimeoutConflictMessage");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected delayed timeout minutes, or null if timeouts are not configured
        /// for the selected rentable space.
        /// </summary>
        /// <value>
        /// The selected delayed timeout minutes, or null if timeouts are not configured
        /// for the selected rentable space.
        /// </value>
        public int? SelectedDelayedTimeoutMinutes
        {
            get
            {
                // Same minute/second split as the initial timeout, applied to the first group's
                // delayed vacancy timeout.
                return this.IsPresenceDetectionEnabled ?
                    (int?)(this.SelectedRentableSpace.GetChildPresenceDetectionGroups()[0].
                        DelayedVacancyTimeoutInSeconds / 60) :
                    null;
            }

            set
            {
                // The write needs the delayed seconds part to recombine the value, so nothing is
                // written while indication is off.
                if (value != this.SelectedDelayedTimeoutMinutes && value != null &&
                    this.SelectedDelayedTimeoutSeconds != null)
                {
                    // For example, with 90 s stored (1 min 30 s), entering 3 gives every group
                    // 3*60+30 = 210 s.
                    this.SelectedRentableSpace.GetChildPresenceDetectionGroups().
                        ForEach(pdGroup => pdGroup.DelayedVacancyTimeoutInSeconds =
                            (value.Value * 60) + this.SelectedDelayedTimeoutSeconds.Value);

                    this.RaisePropertyChangedEvent("SelectedDelayedTimeoutMinutes");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected delayed timeout seconds, or null if timeouts are not configured
        /// for the selected rentable space.
        /// </summary>
        /// <value>
        /// The selected delayed timeout seconds, or null if timeouts are not configured
        /// for the selected rentable space.
        /// </value>
        public int? SelectedDelayedTimeoutSeconds
        {
            get
            {
                return this.IsPresenceDetectionEnabled ?
                    (int?)(this.SelectedRentableSpace.GetChildPresenceDetectionGroups()[0].
                        DelayedVacancyTimeoutInSeconds % 60) :
                    null;
            }

            set
            {
                // Keeps the current delayed minutes and replaces the seconds; for example, 1
                // minute with an input of 20 stores 80 s on every group.
                if (value != this.SelectedDelayedTimeoutSeconds && value != null &&
                    this.SelectedDelayedTimeoutMinutes != null)
                {
                    var minutes = this.SelectedDelayedTimeoutMinutes.Value;
                    this.SelectedRentableSpace.GetChildPresenceDetectionGroups().
                        ForEach(pdGroup => pdGroup.DelayedVacancyTimeoutInSeconds =
                            (minutes * 60) + value.Value);

                    this.RaisePropertyChangedEvent("SelectedDelayedTimeoutMinutes");
                    this.RaisePropertyChangedEvent("SelectedDelayedTimeoutSeconds");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has initial timeout conflict.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has PdGroup vacancy initial timeout conflict; otherwise, <c>false</c>.
        /// </value>
        public bool ShowInitialTimeoutConflictMessage
        {
            get
            {
                // True when any group of the space reports associated occupancy group timeouts
                // larger than its initial timeout, and false when the space has no groups. Unlike
                // the timeout properties, it does not look at whether indication is enabled.
                return this.SelectedRentableSpace.GetChildPresenceDetectionGroups()
                    .Any(pdGroup => pdGroup.AreAssociatedOccGroupTimeoutsLargerThanInitialTimeout());
            }
        }

        #endregion

        #endregion

        #region Overrides

        public override void Initialize()
        {
            // Call the base implementation (this will call ConfigureCommands.)
            base.Initialize();

            // This control represents the presence detection program action.
            this.currentProgramAction = ProgramAction.PresenceDetection;
        }

        protected override void ConfigureCommands()
        {
            // Base commands are configured first. Only previous/next get CanExecute checks, and
            // the SelectedRentableSpace setter re-queries them on every selection change; the
            // toggle and advanced settings commands are always enabled.
            base.ConfigureCommands();
            this.TogglePresenceDetectionIndicationCommand = new DelegateCommand<object>(this.TogglePresenceDetectionIndication);
            this.SelectPreviousRentableSpaceCommand = new DelegateCommand<object>(this.SelectPreviousRentableSpace, this.CanExecuteSelectPreviousRentableSpace);
            this.SelectNextRentableSpaceCommand = new DelegateCommand<object>(this.SelectNextRentableSpace, this.CanExecuteSelectNextRentableSpace);
            this.OpenAdvancePresenceDetectionSettingsCommand = new DelegateCommand<object>(this.ShowAdvancePresenceDetectionSettings);
        }

        /// <summary>
        /// Called when [program action changed].
        /// </summary>
        protected override void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // Re-evaluates the conflict message whenever presence detection becomes the active
            // program action, before the base handling runs.
            if (eventArgs.Data  == ProgramAction.PresenceDetection)
            {
                this.OnProgramActionChangedToGPD(eventArgs);
            }
            base.OnProgramActionChanged(eventArgs);
        }

        /// <summary>
        /// Determines whether this instance can [execute select previous rentable space].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns><c>true</c> if can execute; otherwise, <c>false</c>.</returns>
        private bool CanExecuteSelectPreviousRentableSpace(object sender)
        {
            // IndexOf gives -1 when the selected space is not in the freshly fetched list, which
            // disables the command; otherwise only index 0 has no previous space.
            var currentIndex = this.RentableSpaceCollection.IndexOf(this.SelectedRentableSpace);
            return currentIndex != -1 && currentIndex > 0;
        }

        /// <summary>
        /// Determines whether this instance can [execute select next rentable space].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns><c>true</c> if this instance can [execute select next rentable space]; otherwise, <c>false</c>.</returns>
        private bool CanExecuteSelectNextRentableSpace(object sender)
        {
            var currentIndex = RentableSpaceCollection.IndexOf(this.SelectedRentableSpace);
            // For example, with 4 spaces the command is enabled at indexes 0 to 2, and disabled at
            // 3 or when the selection is not found.
            return currentIndex != -1 && currentIndex < (this.RentableSpaceCollection.Count - 1);
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Shows the advance presence detection settings.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ShowAdvancePresenceDetectionSettings(object parameter)
        {
            // Publishing happens between preparing and showing the dialog, so the advanced
            // settings view model already holds the space when the dialog appears.
            DialogHandle dialogHandle = this.PrepareDialog("AdvancedPresenceDetectionSettingView");
            // initializing AdvancedPresenceDetectionSettingsViewModel with UIContext, selected rentable space object
            var e = new UIEventArgs(QuantumResiUIContext.AdvancedPresenceDetectionSettings, this.SelectedRentableSpace);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(e);
            this.ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.AdvancedPresenceDetectionSettings_AdvancedPresenceDetectionSettings), false);
        }

        /// <summary>
        /// Toggles the presence detection indication.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        private void TogglePresenceDetectionIndication(object parameter)
        {
            // Turning indication off needs a Yes/No confirmation. Turning it on happens directly
            // but can be refused by a business rule.
            if (this.SelectedRentableSpace.IsPresenceDetectionEnabled)
            {
                var result = this.MessageDialogService.ShowYesNo(
                    languageManager.GetString(I18NStringKey.PresenceDetection_DisablePresenceDetectionIndication, this.SelectedRentableSpace.Name), CustomDialogIcons.Question);

                // On No, the model is left unchanged.
                if (CustomDialogResults.Yes == result)
                {
                    this.SelectedRentableSpace.DisablePresenceDetectionIndication();
                    this.RaisePropertyChangedEvent("SelectedInitialTimeoutMinutes");
                    this.RaisePropertyChangedEvent("SelectedInitialTimeoutSeconds");
                    this.RaisePropertyChangedEvent("SelectedDelayedTimeoutMinutes");
                    this.RaisePropertyChangedEvent("SelectedDelayedTimeoutSeconds");
                }

                // Raised even after No: the checkbox toggles itself on click and is bound one way,
                // so this notification brings it back to the model's value.
                this.RaisePropertyChangedEvent("IsPresenceDetectionEnabled");
                this.RaisePropertyChangedEvent("ShowInitialTimeoutConflictMessage");
            }
            else
            {
                try
                {
                    // On success, all timeout properties are refreshed too, because their getters
                    // return null while indication is off and real values once it is on.
                    this.SelectedRentableSpace.EnablePresenceDetectionIndication();
                    this.RaisePropertyChangedEvent("IsPresenceDetectionEnabled");
                    this.RaisePropertyChangedEvent("SelectedInitialTimeoutMinutes");
                    this.RaisePropertyChangedEvent("SelectedInitialTimeoutSeconds");
                    this.RaisePropertyChangedEvent("SelectedDelayedTimeoutMinutes");
                    this.RaisePropertyChangedEvent("SelectedDelayedTimeoutSeconds");
                    this.RaisePropertyChangedEvent("ShowInitialTimeoutConflictMessage");

                }
                catch (PreValidationException preValidationException)
                {
                    // A PreValidationException means a business rule refused the change. The
                    // message is shown, and the enabled flag is queued on the dispatcher at Render
                    // priority instead of being raised inline, so it runs after the current click
                    // handling returns and the checkbox goes back to unchecked.
                    Log.LogInformation("A business rule failed when trying to enable presence detection");
                    this.MessageDialogService.ShowError(preValidationException.Message);
                    this.RaisePropertyChangedEventAsync("IsPresenceDetectionEnabled",
                                                        DispatcherPriority.Render);
                }
            }

            // Reached on every path, including a declined confirmation and a refused enable, so
            // other views always re-read the enabled flag.
            UICommunicationEventArgs args = new UICommunicationEventArgs(
                this.UIContext,
                UICommunicationType.PropertyUpdate,
                "IsPresenceDetectionEnabled");
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Selects the previous rentable space.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        private void SelectPreviousRentableSpace(object parameter)
        {
            // Relies on CanExecuteSelectPreviousRentableSpace having confirmed an index above 0.
            // Assigning through the property raises all notifications and publishes the new
            // selection.
            var currentIndex = this.RentableSpaceCollection.IndexOf(this.SelectedRentableSpace);
            this.SelectedRentableSpace = this.RentableSpaceCollection[currentIndex - 1];
        }

        /// <summary>
        /// Selects the next rentable space.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        private void SelectNextRentableSpace(object parameter)
        {
            var currentIndex = this.RentableSpaceCollection.IndexOf(this.SelectedRentableSpace);
            // Guarded by CanExecuteSelectNextRentableSpace, so currentIndex + 1 stays within the
            // list.
            this.SelectedRentableSpace = this.RentableSpaceCollection[currentIndex + 1];
        }

        /// <summary>
        /// Called when [program action changed to GPD].
        /// </summary>
        /// <param name="eventArgs">The <see cref="UIEventArgs{T}"/> instance containing the event data.</param>
        private void OnProgramActionChangedToGPD(UIEventArgs<ProgramAction> eventArgs)
        {
            // Only the conflict message is refreshed; the event data is not read.
            this.RaisePropertyChangedEvent("ShowInitialTimeoutConflictMessage");
        }

        #endregion
    }

}
