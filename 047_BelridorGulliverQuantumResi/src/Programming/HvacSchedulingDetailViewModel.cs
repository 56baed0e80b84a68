/*
 * Keeps the HVAC scheduling screen's selected zone and the daily schedule in focus, and turns user
 * commands into changes on them. Zone selection arrives through OnObjectSelected, and the zone's
 * own change notifications clear the selection when the zone is deleted. Each schedule command
 * first moves any schedule that is in Edit mode back to View, so this class keeps at most one
 * schedule in Edit at a time. After changes to enabled schedules,
 * CanEnableAnotherHvacDailySchedule is re-raised so bound controls read it again. Validation
 * failures thrown by schedule events are shown as error dialogs.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
	/// This class provides all of the logic for displaying and manipulating 
	/// HVAC objects that implement the ModelViews.HVACZoneModelView interface.
	/// It also allows users to add, update, and delete HVAC scheduling
	/// information associated with the HVAC device. 
	/// </summary>
    public class HvacSchedulingDetailViewModel : ProcessorSystemAwareViewModelBase
    {
		#region Local Variables
		/// <summary>
		/// Data container for the selected hvac schedule
		/// </summary>
		HvacDailyScheduleModelView? currentHvacDailyScheduleModelView;

		/// <summary>
		/// Data container for the selected hvac zone
		/// </summary>
		HVACZoneModelView? currentHvacZone;

        #endregion


        #region Public Properties
 
		/// <summary>
		/// HVAC zone currently selected by the user
		/// </summary>
		public HVACZoneModelView? CurrentHvacZone
		{
			get => this.currentHvacZone;
			set
			{
				// The change listener moves from the old zone to the new one, so only the selected
				// zone's IsDeleted and SetpointType changes reach currentHvacZone_PropertyChanged.
				if (this.currentHvacZone != value)
				{
					if (this.currentHvacZone != null)
					{
						RemovePropertyChangeListener(this.currentHvacZone, currentHvacZone_PropertyChanged);
					}

					currentHvacZone = value;

					if (this.currentHvacZone != null)
					{
						AddPropertyChangeListener(this.currentHvacZone, currentHvacZone_PropertyChanged);
					}

					OnPropertyChanged();
					OnPropertyChanged(nameof(CanEnableAnotherHvacDailySchedule));
				}
			}
		}
		/// <summary>
		/// Reacts to property changes on the HVAC zone
		/// </summary>
		/// <param name="eventArgs">HVAC zone property changed event args</param>
		private void currentHvacZone_PropertyChanged(PropertyChangeEventArgs eventArgs)
		{
			if (currentHvacZone != null)
			{
                if (eventArgs.Value.PropertyName == nameof(currentHvacZone.IsDeleted))
                {
					if (currentHvacZone.IsDeleted)
					{
						// Going through the property setter also detaches the listener from the
						// deleted zone and tells the view that no zone is selected.
						CurrentHvacZone = null;
					}
                }
			    else if (eventArgs.Value.PropertyName == "SetpointType")
			    {
				    // The enable-another answer comes from the zone itself, so a setpoint type
				    // change makes bound controls ask the zone again.
				    OnPropertyChanged(nameof(CanEnableAnotherHvacDailySchedule));
                }    
            }
		}


		/// <summary>
		/// Hvac Schedule currently in focus
		/// </summary>
		public HvacDailyScheduleModelView? CurrentDailyHvacScheduleModelView
		{
			get => this.currentHvacDailyScheduleModelView;
			set
			{
				if (this.currentHvacDailyScheduleModelView != value)
				{
					// A schedule that loses focus always drops from Edit back to View, so moving
					// focus never leaves two schedules in Edit mode.
					if (this.currentHvacDailyScheduleModelView != null && this.currentHvacDailyScheduleModelView.Mode == ModelViewModes.Edit)
					{
						this.currentHvacDailyScheduleModelView.Mode = ModelViewModes.View;
					}

                    this.currentHvacDailyScheduleModelView = value;

                    OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Indicates whether or not the number of daily schedules is less than the <see cref="IHVACSchedulable.MaximumHVACScheduleCount"/>
		/// </summary>
		public bool CanEnableAnotherHvacDailySchedule => 
			this.CurrentHvacZone?.CanEnableAnotherHvacDailySchedule() ?? false;
		#endregion

		#region Commands
		/// <summary>
		/// Command for entering edit mode of currently selected hvac schedule.  Meant for double click or
		/// selecting the expander in the HVAC scheduling TreeView
		/// </summary>
		public ICommand EnterEditModeHvacScheduleCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// Command for exiting view mode of currently selected hvac schedule. Meant for double click or selecting
		/// the collapse in the expander in the HVAC scheduling TreeView
		/// </summary>
		public ICommand ExitEditModeHvacScheduleCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// Command for adding an hvac daily schedule to an hvac zone
		/// </summary>
		public ICommand InsertNewHvacScheduleCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// Command for entering edit mode of an hvac daily schedule from the hvac scheduling TreeView
		/// </summary>
		public ICommand EditHvacScheduleCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// Command for adding an hvac daily schedule to an hvac zone
		/// </summary>
		public ICommand EnableNextHvacScheduleCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// Command to exit edit mode of an hvac daily schedule from the hvac scheduling TreeView.
		/// </summary>
		public ICommand UpdateHvacScheduleCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// Command to insure no day of week overlaps in the hvac zone
		/// </summary>
		public ICommand CheckAndRemoveOtherDaySelectionsCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// Command for disabling hvac daily schedule from the hvac scheduling TreeView
		/// </summary>
		public ICommand DisableHvacScheduleCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// Command for updating daily schedule event time from the hvac scheduling TreeView
		/// </summary>
		public ICommand UpdateHvacScheduleEventTimeCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// Command for enabling/disabling a hvac daily schedule event from the hvac scheduling TreeView
		/// </summary>
		public ICommand EnableHvacScheduleEventCommand
        {
            get;
            private set;
        }

		/// <summary>
		/// Sets up commands for the ViewModel
		/// </summary>
		protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

			// Every command takes an untyped parameter and checks its type inside the handler,
			// except EnableHvacScheduleEventCommand, which is typed to the schedule event.
			this.EnterEditModeHvacScheduleCommand = new DelegateCommand<object>(EnterEditModeHvacSchedule);
			this.ExitEditModeHvacScheduleCommand = new DelegateCommand<object>(ExitEditModeHvacSchedule);

			this.InsertNewHvacScheduleCommand = new DelegateCommand<object>(InsertNewHvacSchedule);
            this.DisableHvacScheduleCommand = new DelegateCommand<object>(DisableHvacSchedule);
            this.UpdateHvacScheduleCommand = new DelegateCommand<object>(UpdateHvacSchedule);
            this.EnableNextHvacScheduleCommand = new DelegateCommand<object>(EnableNextHvacSchedule);
            this.EditHvacScheduleCommand = new DelegateCommand<object>(EditHvacSchedule);

            this.CheckAndRemoveOtherDaySelectionsCommand = new DelegateCommand<object>(CheckAndRemoveOtherDaySelection);
            this.UpdateHvacScheduleEventTimeCommand = new DelegateCommand<object>(UpdateHvacScheduleEventTime);

			this.EnableHvacScheduleEventCommand = new DelegateCommand<HvacScheduleEventModelView>(EnableHvacScheduleEvent);
        }
		#endregion

		#region Setup
		/// <summary>
		/// Subscribes to infrastructure events and UI events
		/// </summary>
		protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
			// Only a completed paste tagged with the HVAC scheduling context gets through the
			// filter, and it refreshes the enable-another flag through OnClipboardClear.
			base.SubscribeToUICommunicationEvent(OnClipboardClear, QuantumResiUICommunicationType.OnPasteSchedulesCompleted,
				args => args.UIContext == QuantumResiUIContext.HvacScheduling);

			// Only the ProgramThermostat action gets through the filter, and it makes the current
			// zone re-raise DoesSupportHalfDegreeCelsius.
			SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>
				(OnProgramThermostatActionSelected, args => args.Data == ProgramAction.ProgramThermostat);
        }


		/// <summary>
		/// Updates the current HVAC zone when an HVAC zone is selected
		/// </summary> 
		protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);

            // Selections from other screens arrive through the same event, so only those tagged
            // with the HVAC scheduling context change the current zone.
            if (eventArguments.UIContext == QuantumResiUIContext.HvacScheduling)
            {
                this.OnSelectedHVACZoneChanged(eventArguments);
            }
		}


		/// <summary>
		/// Method called after the user has selected an action from the action selector for programming the thermostat.
		/// </summary>
		/// <param name="eventArgs">The event arguments</param>
		private void OnProgramThermostatActionSelected(UIEventArgs<ProgramAction> eventArgs)
		{
            if (this.CurrentHvacZone != null)
            {
			    // The notification is raised on the zone itself so bindings to the zone re-read
			    // whether half-degree Celsius is supported. With no zone selected nothing happens.
			    this.CurrentHvacZone.OnPropertyChanged(nameof(CurrentHvacZone.DoesSupportHalfDegreeCelsius));
            }
		}
		#endregion


		#region Commands Methods
		/// <summary>
		/// Enters edit mode of the HVAC schedule
		/// </summary>
		/// <param name="parameter">The hvac schedule to enter edit mode for</param>
		private void EnterEditModeHvacSchedule(object parameter)
		{
			// A schedule already in Edit mode is left alone, and anything that is not a daily
			// schedule is ignored.
			if (parameter != null)
			{
				if (parameter is HvacDailyScheduleModelView hvacDailyScheduleModelView)
				{
					if (hvacDailyScheduleModelView.Mode == ModelViewModes.View)
					{
						this.EditHvacSchedule(parameter);
					}
				}
			}
		}


		/// <summary>
		/// Exits edit mode of the HVAC schedule
		/// </summary>
		/// <param name="parameter">The hvac schedule to exit edit mode for</param>
		private void ExitEditModeHvacSchedule(object parameter)
		{
			if (parameter != null)
			{
				if (parameter is HvacDailyScheduleModelView hvacDailyScheduleModelView)
				{
					if (hvacDailyScheduleModelView.Mode == ModelViewModes.Edit)
					{
						this.UpdateHvacSchedule(parameter);
					}
				}
			}
		}


		/// <summary>
		/// Inserts a new HVAC schedule
		/// </summary>
		/// <param name="parameter">Position to enter insert mode of the HVAC schedule</param>
		private void InsertNewHvacSchedule(object parameter)
		{
			if (parameter != null)
			{
				if (parameter is HvacDailyScheduleModelView model)
				{
					// The clicked schedule only decides whether to act. The
					// EnableNextHvacScheduleModelView entry and schedules in Edit mode are
					// skipped. Otherwise the zone's next schedule is enabled, whichever schedule
					// was clicked.
					if (model is not EnableNextHvacScheduleModelView and { Mode: ModelViewModes.View })
					{
						this.EnableNextHvacSchedule(null);
					}
				}
			}
		}


		/// <summary>
		/// Selects the HVAC schedule
		/// </summary>
		/// <param name="parameter">The hvac schedule to enter edit mode for</param>
		private void EditHvacSchedule(object? parameter)
		{
			if (parameter != null)
			{
				// The schedule that was being edited goes back to View first, so edit mode moves
				// to the new schedule instead of being added.
				if (CurrentDailyHvacScheduleModelView != null && CurrentDailyHvacScheduleModelView.Mode == ModelViewModes.Edit)
				{
					CurrentDailyHvacScheduleModelView.Mode = ModelViewModes.View;
				}

				var newHvacModelView = parameter as HvacDailyScheduleModelView;

				newHvacModelView.Mode = ModelViewModes.Edit;
                CurrentDailyHvacScheduleModelView = newHvacModelView;
			}
			else
			{
				// With no parameter, the schedule already in focus is put back into Edit mode.
				if (CurrentDailyHvacScheduleModelView != null && CurrentDailyHvacScheduleModelView.Mode != ModelViewModes.Edit)
				{
					CurrentDailyHvacScheduleModelView.Mode = ModelViewModes.Edit;
				}
			}
		}


		/// <summary>
		/// Exits insert/edit mode for the selected HVAC schedule
		/// </summary>
		/// <param name="parameter">The selected hvac schedule</param>
		private void UpdateHvacSchedule(object parameter)
		{
			if (parameter != null)
			{
				var dailyHvaModelView = parameter as HvacDailyScheduleModelView;

				if (dailyHvaModelView != null)
				{
					// Leaving edit mode only switches the mode. The schedule stays enabled and
					// keeps focus.
					dailyHvaModelView.Mode = ModelViewModes.View;
				}
			}
		}


		/// <summary>
		/// Disables the selected HVAC schedule 
		/// </summary>
		/// <param name="parameter">The hvac schedule to disable</param>
		private void DisableHvacSchedule(object parameter)
		{
			if (parameter != null)
			{
				var currentViewModel = parameter as HvacDailyScheduleModelView;

				// The EnableNextHvacScheduleModelView entry can't be disabled, so it never shows
				// the prompt.
				if (currentViewModel != null && currentViewModel is not EnableNextHvacScheduleModelView)
				{
                    // The flag starts true and only a No answer clears it. The prompt text is
                    // built from the schedule's name.
                    bool deleteItem = true;
                    string message = languageManager.GetString(I18NStringKey.Prompt_DeleteProgramObject, currentViewModel.Name);

                    var userResponse = MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning);

                    switch (userResponse)
                    {
                        case CustomDialogResults.Yes:
                            deleteItem = true;
                            break;

                        case CustomDialogResults.No:
                            deleteItem = false;
                            break;
                    }

                    if (deleteItem)
                    {
						// Disabling clears ScheduleEnabled and leaves the schedule in the zone's
						// collection, then re-raises the enable-another flag so bindings read it
						// again.
						currentViewModel.ScheduleEnabled = false;
						this.OnPropertyChanged(nameof(CanEnableAnotherHvacDailySchedule));
                    }
				}
			}
		}


		private void EnableNextHvacSchedule(object? parameter)
		{

			// The schedule in focus is demoted first, so only the newly enabled schedule is in
			// Edit once it takes focus.
			if (this.CurrentDailyHvacScheduleModelView != null && this.CurrentDailyHvacScheduleModelView.Mode == ModelViewModes.Edit)
			{
				this.CurrentDailyHvacScheduleModelView.Mode = ModelViewModes.View;
			}

			// When the zone reports that no other schedule can be enabled, nothing changes,
			// including focus.
			if (this.CanEnableAnotherHvacDailySchedule)
			{
				// The zone picks and enables the next schedule. This method only focuses it, opens
				// it in Edit mode and announces that the zone's schedule collection and the flag
				// changed.
				var modelView = this.CurrentHvacZone.EnableNextHvacDailyScheduleModelView();

				this.CurrentDailyHvacScheduleModelView = modelView;
				this.CurrentDailyHvacScheduleModelView.Mode = ModelViewModes.Edit;

                CurrentHvacZone.OnPropertyChanged(nameof(CurrentHvacZone.HvacDailyScheduleModelViewCollection));
				this.OnPropertyChanged(nameof(CanEnableAnotherHvacDailySchedule));
			}
		}

        /// <summary>
        /// Ensures that a day of the week is not already selected an existing hvac day schedule
        /// </summary>
        /// <param name="parameter">Day of the week to check and possibly remove from selection</param>
        private void CheckAndRemoveOtherDaySelection(object parameter)
		{
			// The parameter is a DayOfWeekTypes flag, and each weekday may belong to only one
			// schedule in the zone.
			var dayOfWeekType = (DayOfWeekTypes)parameter;
			var currentViewModel = currentHvacDailyScheduleModelView;

			foreach (var hvacSchedule in CurrentHvacZone.HvacDailyScheduleModelViewCollection)
			{
				if (hvacSchedule != currentViewModel)
				{
					// XOR is applied only when the day is already set, so here it always clears
					// the day. For example, if schedule B holds Monday and Monday is toggled on
					// schedule A, B loses Monday.
					if ((hvacSchedule.DaysAssignedTo & dayOfWeekType) != 0)
					{
						hvacSchedule.DaysAssignedTo ^= dayOfWeekType;
						hvacSchedule.OnPropertyChanged(nameof(hvacSchedule.DaysAssignedTo));
					}
				}
			}

			// For the focused schedule the XOR is a toggle: Monday off becomes on, and Monday on
			// becomes off. In both cases no other schedule is left holding Monday.
			CurrentDailyHvacScheduleModelView.DaysAssignedTo ^= dayOfWeekType;
            
            // Raising the collection change on the zone makes bound views re-read the day
            // assignments of every schedule.
            CurrentHvacZone.OnPropertyChanged(nameof(CurrentHvacZone.HvacDailyScheduleModelViewCollection));
		}

		/// <summary>
		/// Updates hvac schedule event time when user switches between edit and view modes
		/// </summary>
		/// <param name="values">The hvac schedule event and the entered time</param>
		private void UpdateHvacScheduleEventTime(object values)
		{
			// Expects a list whose first item is the schedule event and whose second is the time
			// text the user entered.
			if (values != null && values is List<object>)
			{
				var valueList = values as List<object>;

				if (valueList[0] is HvacScheduleEventModelView && valueList[1] is string)
				{
					var hvacScheduleEvent = (HvacScheduleEventModelView)valueList[0];
					var time = (string)valueList[1];

					DateTime dateTime;

					// Subtracting today's date keeps only the time of day. For example, text
					// parsed as 7:30 PM today gives 19 hours and 30 minutes.
					if (DateTime.TryParse(time, out dateTime))
					{
						byte newMinutes = (byte)(dateTime - DateTime.Today).Minutes;
						byte newHours = (byte)(dateTime - DateTime.Today).Hours;

						if (dateTime >= DateTime.Today)
						{
							try
							{
								// Hours are set before minutes. If the event rejects a value with
								// a PreValidationException, the message is shown and the remaining
								// assignment is skipped.
								hvacScheduleEvent.EventTimeHours = newHours;
								hvacScheduleEvent.EventTimeMinutes = newMinutes;
							}
							catch(PreValidationException ex)
							{
								MessageDialogService.ShowError(ex.Message);
							}
						}
					}

					// Raised whether or not the text parsed or the values were accepted, so the
					// view re-reads the event and shows its stored time in place of rejected
					// input.
					hvacScheduleEvent.OnPropertyChanged(nameof(hvacScheduleEvent.EventTimeHours));
					hvacScheduleEvent.OnPropertyChanged(nameof(hvacScheduleEvent.EventTimeMinutes));
				}
			}
		}


		/// <summary>
		/// Enables/disables hvac schedule event
		/// </summary>
		/// <param name="hvacScheduleEvent">Hvac schedule event</param>
		private void EnableHvacScheduleEvent(HvacScheduleEventModelView hvacScheduleEvent)
		{
			try
			{
				// Each call flips the current EventEnabled value.
				hvacScheduleEvent.EventEnabled = !hvacScheduleEvent.EventEnabled;
			}
			catch (PreValidationException ex)
			{
				MessageDialogService.ShowError(ex.Message);

				// The bound control has already flipped. The re-announcement is queued at
				// Background priority, so once the current input work has run, the control
				// re-reads the unchanged value.
				RunOnUIThreadAsync(() => { hvacScheduleEvent.OnPropertyChanged(nameof(hvacScheduleEvent.EventEnabled)); }, DispatcherPriority.Background);
			}
		}

        /// <summary>
        /// Fires when the user changes the selected hvac zone
        /// </summary>
        private void OnSelectedHVACZoneChanged(UIEventArgs args)
		{
			// Null, or data that is not an HVAC zone, leaves the current zone unchanged.
			if(args.Data != null && args.Data is HVACZoneModelView)
			{
				this.CurrentHvacZone = args.Data as HVACZoneModelView;
			}
		}
		#endregion

		/// <summary>
		/// Refreshes whether another hvac daily schedule can be enabled
		/// after schedules have been pasted
		/// </summary>
		/// <param name="eventArgs">The event arguments</param>
		private void OnClipboardClear(UICommunicationEventArgs eventArgs)
		{
			// Only the enable-another flag is refreshed. The focused schedule and the zone stay as
			// they are.
			this.OnPropertyChanged(nameof(CanEnableAnotherHvacDailySchedule));
		}
	}
}
