/*
 * Drives the support panel. It tracks whether a project is open through UI communication events
 * and starts timed diagnostic logging on the activated processors. It keeps the panel's text and
 * flags in step with the logging end time stored on ProjectModelView. A start goes from
 * StartLoggingCommand through a processor response check to StartLoggingProcess and then
 * ShowLoggingMessage, which reads the stored end time back and either shows completion or arms a
 * countdown timer. That timer's handler and ResetTimerAndProperties share the timer field.
 * ResetSupportToolConfiguration clears the stored time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main.Support;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.ModelViews.Utilities.ProcessorDebugLogging;

namespace Belridor.Gulliver.QuantumResi.Main;

[BelridorLogging]
public class SupportViewModel : ViewModelBase
{
	#region Constants

	/// <summary>
	/// Hours value restored by ShowLoggingMessage each time the support dialog opens; it must stay
	/// within the range ValidateHours accepts.
	/// </summary>
	private const string defaultHours            = "2";

	#endregion

	#region FIELDS

	private bool                     projectExists;
	/// <summary>
	/// Local-time end of the current or last logging run, read from ProjectModelView.LoggingEndTime
	/// in ShowLoggingMessage and used by OnTimerElapsed to build the completion text.
	/// </summary>
	private DateTime                 endTime;
	/// <summary>
	/// Countdown to endTime; created only in ShowLoggingMessage and released only in
	/// ResetTimerAndProperties, which unhooks the handler before disposing.
	/// </summary>
	private System.Timers.Timer      timer;
	private string                   loggingInProgress;
	private string                   loggingComplete;
	private bool                     isLoggingInProgress;
	private bool                     showEndTime;
	private string                   loggingButtonText;
	private bool                     showComplete;
	private bool                     showConfigureDetailedLogging;
	private RemoteServicesSupportInfo remoteServicesSummaryInfo;
	private bool                     isRemoteServicesSummaryExpanded;

	/// <summary>
	/// End times whose year is not above this count as no logging run;
	/// ResetSupportToolConfiguration stores 01-01-1970 00:00, so after a reset the panel shows only
	/// the Start button.
	/// </summary>
	private int    loggingDefaultYear = 1970;
	private string hours              = defaultHours;
	/// <summary>
	/// Used for both start and end times in the progress and completion messages: two-digit month
	/// and day, four-digit year and 24-hour time.
	/// </summary>
	private string dateDisplayFormat  = "MM/dd/yyyy HH:mm";
	#endregion


	#region PROPERTIES

	public bool ShowConfigureDetailedLogging
	{
		get => this.showConfigureDetailedLogging;
		set
		{
			this.showConfigureDetailedLogging = value;
			this.OnPropertyChanged(nameof(this.ShowConfigureDetailedLogging));
		}
	}

	public string EmailLink
	{
		get => QuantumResiUtilities.GetSupportEmailAddress(includeMailtoPrefix: false);
	}

	public bool ProjectExists
	{
		get => this.projectExists;
		// The raised names are getters computed from this flag, so their bindings refresh only
		// through this setter; an unchanged value raises nothing.
		set
		{
			if (this.projectExists != value)
			{
				this.projectExists = value;

				this.OnPropertyChanged(nameof(this.ProjectExists));
				this.OnPropertyChanged(nameof(this.CanCreateProcessorLogs));
				this.OnPropertyChanged(nameof(this.IsRemoteServicesSummaryAvailable));
				this.OnPropertyChanged(nameof(this.EmailLink));
			}
		}
	}

	public bool CanCreateProcessorLogs
	{
		// True only with an open project and a product type that passes
		// IsQuantumOrMyRoomOrHWQSOrRadioRa3.
		get => this.ProjectExists && GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3();
	}

	[SuppressMessage("Design", "CA1044:Make the field of type LocalizedText", Justification = "Resource strings used")]
	public string LoggingButtonText
	{
		get => this.loggingButtonText;
		set
		{
			this.loggingButtonText = value;
			this.OnPropertyChanged(nameof(this.LoggingButtonText));
		}
	}

	[SuppressMessage("Design", "CA1044:Make the field of type LocalizedText", Justification = "Resource strings used")]
	public string LoggingComplete
	{
		get => this.loggingComplete;
		set
		{
			this.loggingComplete = value;
			this.OnPropertyChanged(nameof(this.LoggingComplete));
		}
	}

	[SuppressMessage("Design", "CA1044:Make the field of type LocalizedText", Justification = "Resource strings used")]
	public string LoggingInProgress
	{
		get => this.loggingInProgress;
		set
		{
			this.loggingInProgress = value;
			this.OnPropertyChanged(nameof(this.LoggingInProgress));
		}
	}

	public bool ShowEndTime
	{
		get => this.showEndTime;
		set
		{
			this.showEndTime = value;
			this.OnPropertyChanged(nameof(this.ShowEndTime));
		}
	}

	public bool ShowComplete
	{
		get => this.showComplete;
		set
		{
			this.showComplete = value;
			this.OnPropertyChanged(nameof(this.ShowComplete));
		}
	}

	public bool IsLoggingInProgress
	{
		get => this.isLoggingInProgress;
		set
		{
			// StartLoggingCommand is re-queried because CanExecuteStartLoggingCommand blocks
			// starting while this is true.
			if (this.IsLoggingInProgress != value)
			{
				this.isLoggingInProgress = value;
				this.RaiseCanExecuteChanged(this.StartLoggingCommand);
				this.OnPropertyChanged(nameof(this.IsLoggingInProgress));
			}
		}
	}

	public string Hours
	{
		get => this.hours;
		set
		{
			// The new text is stored and the command re-queried before validation. An invalid
			// entry such as "0", "337" or "2.5" therefore stays in the field and disables
			// StartLoggingCommand. It is reported through PreValidationException without raising
			// PropertyChanged.
			if (value != this.hours)
			{
				this.hours = value;
				this.RaiseCanExecuteChanged(this.StartLoggingCommand);

				if (!this.ValidateHours())
				{
					throw new PreValidationException(I18NStringKey.String_0034_Diagnostics_InvalidHourEntered);
				}

				this.OnPropertyChanged(nameof(this.Hours));
			}
		}
	}

	public bool IsRemoteServicesSummaryEnabled
	{
		get => RemoteServicesSupportInfo.IsFeatureEnabled;
	}

	public bool IsRemoteServicesSummaryAvailable
	{
		// Needs both the feature switch and an open project.
		get => this.IsRemoteServicesSummaryEnabled && this.ProjectExists;
	}

	public string RemoteServicesSummaryHeaderText
	{
		get => RemoteServicesSupportInfo.HeaderText;
	}

	public RemoteServicesSupportInfo RemoteServicesSummaryInfo
	{
		get => this.remoteServicesSummaryInfo;
		set => this.SetProperty(ref this.remoteServicesSummaryInfo, value, nameof(this.RemoteServicesSummaryInfo));
	}

	public bool IsRemoteServicesSummaryExpanded
	{
		get => this.isRemoteServicesSummaryExpanded;
		set
		{
			// SetProperty returns true only on a change. Expanding fetches fresh summary data each
			// time, and collapsing drops it, so CopyRemoteServicesSummary does nothing while the
			// summary is collapsed.
			if (this.SetProperty(ref this.isRemoteServicesSummaryExpanded, value, nameof(this.IsRemoteServicesSummaryExpanded)))
			{
				this.RemoteServicesSummaryInfo = value ? RemoteServicesSupportInfo.Fetch() : null;
			}
		}
	}

	private void CopyRemoteServicesSummary(object args)
	{
		// With the summary collapsed the field is null and the clipboard is left untouched.
		if (this.RemoteServicesSummaryInfo != null)
		{
			System.Windows.Clipboard.SetText(this.RemoteServicesSummaryInfo.SummaryText);
		}
	}

	#endregion

	#region Commands

	public ICommand CopyRemoteServicesSummaryCommand { get; private set; }

	#endregion

	public SupportViewModel()
	{

	}

	private bool ValidateHours()
	{
		var isValid = false;

		// Accepts only whole-number text from 1 upward, so "0", "-3", "337", "" and "1.5" all
		// fail.
		if (int.TryParse(this.Hours, out var hrs)	&& hrs <= (24 * 14) && hrs > 0)
		{
			//14 days is 24 hours * 14 days is 336
			isValid = true;
		}

		return isValid;
	}

	#region IViewModel implementation

	/// <summary>
	/// Only StartLoggingCommand has a CanExecute check; the Hours and IsLoggingInProgress setters
	/// re-query it.
	/// </summary>
	protected override void ConfigureCommands()
	{
		base.ConfigureCommands();
		this.CloseSupportViewCommand = new DelegateCommand<object>(obj => this.CloseSupportView(obj));
		this.StartLoggingCommand = new DelegateCommand<object>(this.StartLogging, this.CanExecuteStartLoggingCommand);
		this.ShowSupportCommunityLinkCommand = new DelegateCommand<object>(this.ShowShowSupportCommunityLinkCommand);
		this.OpenEmailWindowCommand = new DelegateCommand<object>(this.OpenEmailWindow);
		this.CopyRemoteServicesSummaryCommand = new DelegateCommand<object>(this.CopyRemoteServicesSummary);
		this.ShowSupportFileDialogCommand = new DelegateCommand<object>(this.ShowSupportFileDialog);
		
	}

	protected override void ConfigureEventSubscriptions()
	{
		base.ConfigureEventSubscriptions();
		this.SubscribeToUICommunicationEvent(this.OnProjectLoaded, UICommunicationType.ProjectLoaded);
		// Close events count only when raised in the application context; other contexts leave
		// ProjectExists unchanged.
		this.SubscribeToUICommunicationEvent(this.OnProjectClosed, UICommunicationType.CloseProject, ((args) => args.UIContext == UIContext.Application));
		this.SubscribeToUICommunicationEvent(this.OnOpenSupportDialog, UICommunicationType.OpenSupportDialog);
		this.SubscribeToUICommunicationEvent(this.OnResetSupportToolConfiguration, UICommunicationType.ResetSupportToolConfiguration);
	}

	private void OnProjectLoaded(UIEventArgs eventArgs)
	{
		this.ProjectExists = true;
	}

	private void OnProjectClosed(UICommunicationEventArgs args)
	{
		this.ProjectExists = false;
	}

	/// <summary>
	/// Each time the dialog opens, the hours entry returns to its default and the logging status is
	/// rebuilt from the stored end time. The summary is collapsed, so it is fetched again when next
	/// expanded.
	/// </summary>
	private void OnOpenSupportDialog(UICommunicationEventArgs obj)
	{
		this.ShowLoggingMessage();
		this.IsRemoteServicesSummaryExpanded = false;
	}

	private void OnResetSupportToolConfiguration(UICommunicationEventArgs obj)
	{
		this.ShowComplete = false;
		this.IsLoggingInProgress = false;
		this.ResetTimerAndProperties();
		// Stops any countdown, then stores the 1970 end time that ShowLoggingMessage reads as no
		// run, along with zero hours.
		ProjectModelView.GetInstance.LoggingEndTime = DateTime.ParseExact("01-01-1970 00:00", "MM-dd-yyyy HH:mm", CultureInfo.InvariantCulture);
		ProjectModelView.GetInstance.HoursLogged = 0.0;
	}

	#endregion

	#region Commands
	public ICommand CloseSupportViewCommand { get; private set; }
	public ICommand OpenEmailWindowCommand { get; private set; }
	public ICommand StartLoggingCommand { get; private set; }
	public ICommand ShowSupportCommunityLinkCommand { get; private set; }
	public ICommand ShowSupportFileDialogCommand { get; private set; }

	#endregion

	#region Methods
	private void CloseSupportView(object parameter)
	{
		// Collapsing first drops the fetched summary before the popup closes.
		this.IsRemoteServicesSummaryExpanded = false;
		this.ClosePopupView("SupportDialog");
	}

	private void ShowShowSupportCommunityLinkCommand(object commandArgs)
	{
		QuantumResiUtilities.StartProcessWithURL(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.String_1997_Belridor_com_support_staff_Preview));
	}

	private void OpenEmailWindow(object obj)
	{
		QuantumResiUtilities.StartProcessWithURL(QuantumResiUtilities.GetSupportEmailAddress(includeMailtoPrefix: true));
	}

	private void ShowSupportFileDialog(object commandArgs)
	{
		// Closes the support popup before the file dialog. The OpenSupportFileDialog event is
		// published after the dialog is prepared and before it is shown.
		this.ClosePopupView("SupportDialog");
		var supportFileDialog = this.PrepareDialog("SupportFileDialog");
		
		this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(this.UIContext, UICommunicationType.OpenSupportFileDialog));
		this.ShowViewAsModelessDialog(supportFileDialog, languageManager.GetString(I18NStringKey.ResourceString_8855_SupportFileCaption));
	}

	private void StartLogging(object parameter)
	{
		// Runs only with a loaded project and whole-number hours, whose range
		// CanExecuteStartLoggingCommand already enforces. In offline communication mode it shows
		// an alert and starts nothing.
		if (!ProjectModelView.IsProjectNull && int.TryParse(this.Hours, out var hours))
		{
			if (ActivateViewModel.IsCommunicationModeOffline)
			{
				this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.String_0019_DiagnosticLoggingOfflineModeAlert));
				return;
			}

			StartLogging(hours);
		}
	}

	private bool CanExecuteStartLoggingCommand(object arg)
	{
		return !this.IsLoggingInProgress && this.ValidateHours();
	}

	/// <summary>
	/// Fires when the countdown reaches endTime. The start time is the end minus the stored hours,
	/// so an end of 14:00 with 2 hours logged reports 12:00 to 14:00. The reset then disposes the
	/// timer.
	/// </summary>
	private void OnTimerElapsed(object source, ElapsedEventArgs e)
	{
		var startLoggingTime = this.endTime.AddHours(-ProjectModelView.GetInstance.HoursLogged).ToString(this.dateDisplayFormat);

		this.LoggingComplete = VisualIdManager.GetManager().GetString(I18NStringKey.String_0022_DiagnosticLoggingCompleted, startLoggingTime, this.endTime.ToString(this.dateDisplayFormat));

		this.ShowComplete = true;
		this.ResetTimerAndProperties();
	}

	private void ResetTimerAndProperties()
	{
		// Returns the panel to its idle state; clearing the field lets the next ShowLoggingMessage
		// arm a fresh timer.
		this.LoggingButtonText = VisualIdManager.GetManager().GetString(I18NStringKey.String_1078_Start);
		this.ShowEndTime = false;

		if (this.timer != null)
		{
			this.timer.Elapsed -= this.OnTimerElapsed;
			this.timer.Dispose();
			this.timer = null;
		}
	}

	private void ShowLoggingMessage()
	{
		// Setting the default first also replaces an invalid entry; "2" passes ValidateHours, so
		// the setter does not throw.
		this.Hours = defaultHours;
		// The logging area is shown only with a loaded project that has at least one activated
		// processor.
		if (!ProjectModelView.IsProjectNull && ProjectModelView.GetInstance.IsAnyProcessorActivated)
		{
			this.ShowConfigureDetailedLogging = true;
			// Clears the busy flag set by StartLogging(int), since from here the panel reflects
			// the stored end time.
			this.IsLoggingInProgress = false;
			// The stored end time is converted to local time for comparison with DateTime.Now and
			// for display.
			this.endTime = ProjectModelView.GetInstance.LoggingEndTime.ToLocalTime();
			if (this.endTime.Year > this.loggingDefaultYear)
			{
				// A past end time shows the completed message; a future one shows the end time
				// with a Cancel caption and arms the countdown.
				if (this.endTime <= DateTime.Now)
				{
					var startLoggingTime = this.endTime.AddHours(-ProjectModelView.GetInstance.HoursLogged).ToString(this.dateDisplayFormat);

					this.LoggingComplete = VisualIdManager.GetManager().GetString(I18NStringKey.String_0022_DiagnosticLoggingCompleted, startLoggingTime, this.endTime.ToString(this.dateDisplayFormat));
					this.LoggingButtonText = VisualIdManager.GetManager().GetString(I18NStringKey.String_1078_Start);
					this.ShowComplete = true;
					this.ShowEndTime = false;
				}
				else
				{
					// Disposes any earlier timer before a new one is armed, so reopening the
					// dialog during a run keeps a single timer.
					this.ResetTimerAndProperties();
					this.ShowComplete = false;
					this.LoggingInProgress = VisualIdManager.GetManager().GetString(I18NStringKey.String_0021_DiagnosticLoggingCompleting, this.endTime.ToString(this.dateDisplayFormat));
					this.ShowEndTime = true;
					this.LoggingButtonText = VisualIdManager.GetManager().GetString(I18NStringKey.String_1079_Cancel);
					// The interval is the remaining time, positive because endTime is later than
					// now; even the 336-hour maximum is 1,209,600,000 ms.
					this.timer = new System.Timers.Timer()
					{
						Interval = (this.endTime - DateTime.Now).TotalMilliseconds,
					};
					this.timer.Enabled = true;
					this.timer.Elapsed += this.OnTimerElapsed;
				}
			}
			else
			{
				// With no run recorded, only the Start caption is set; the completion and end-time
				// flags keep their current values.
				this.LoggingButtonText = VisualIdManager.GetManager().GetString(I18NStringKey.String_1078_Start);
			}
		}
		else
		{
			this.ShowConfigureDetailedLogging = false;
		}
	}

	private async void StartLogging(int hourEntered)
	{
		// Marks logging in progress at once, so the command stays disabled during the response
		// check. That check runs off the UI thread over every processor of every processor system.
		this.IsLoggingInProgress = true;
		var proceed = true;

		var response = await Task.Run(() => ProjectModelView.GetInstance.DomainModelView.GetProcessorResponseState(ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.SelectMany(x => x.ProcessorModelViewCollection).ToList(), verifyLeapResponseState: true)); 
		var processorResponseState = response.ProcessorResponseStateEnum;

		// If every processor is silent, it stops with an error. If some are silent, it asks the
		// user and continues on any answer but Cancel. Any other state continues.
		switch (processorResponseState)
		{
			case DeviceResponseStateEnum.NoResponse:
				{
					this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.String_0031_Diagnostics_LimitedProjectResponse));
					proceed = false;
					break;
				}
			case DeviceResponseStateEnum.PartialResponse:
				{
					proceed = this.MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetString(I18NStringKey.String_0030_VirtualDevices_ConfirmationMessage), CustomDialogIcons.Question) != CustomDialogResults.Cancel;
					break;
				}
		}

		if (proceed)
		{
			// ShowLoggingMessage runs after the start so it picks up the new end time and turns
			// the busy flag off again.
			await Task.Run(() =>
			{
				this.StartLoggingProcess(hourEntered.ToString());
				this.ShowLoggingMessage();
			});
		}
		else
		{
			// Re-enables StartLoggingCommand when the user or the response check stops the start.
			this.IsLoggingInProgress = false;
		}
	}
	
	private void StartLoggingProcess(string hours)
	{
		// The start time is captured in UTC before the processors are contacted and later passed
		// with the hours to UpdateLoggingTimeAndHours, whose stored end time ShowLoggingMessage
		// reads.
		var currentTime = DateTime.UtcNow;

		// Duration text in hours:minutes:seconds form, so "2" becomes "2:00:00".
		var end_Time = hours + ":00:00";
		var processors = GetListOfActivatedProcessors();
		if (processors.Any())	// Just start parallel tasks if needed
		{
			// Each processor gets its own resolved logging object. A null resolution skips that
			// processor, and an exception is logged without stopping the others. ForEach returns
			// only after every processor is handled.
			Parallel.ForEach(processors, processorModelView =>
			{
				var processorDebugLoggingObj = UnityContainerRegistration.ResolveProcessorDebugLogging();
				try
				{
					processorDebugLoggingObj?.StartLoggingForDuration(end_Time, processorModelView);
				}
				catch(Exception ex)
				{
					Log.LogError(ex);
				}
			});
		}

		// The stored time and hours are updated whether or not each processor start succeeded.
		if (int.TryParse(hours, out var hoursInt))
		{
			ProjectModelView.GetInstance.UpdateLoggingTimeAndHours(hoursInt, currentTime);
		}
	}

	private static IEnumerable<ProcessorModelView> GetListOfActivatedProcessors()
	{
		if (!ProjectModelView.IsProjectNull)
		{
			// Lazily yields activated processors from every processor system's collection;
			// StartLoggingProcess enumerates it once in Any and again in ForEach.
			foreach (var processor in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.SelectMany(x => x.ProcessorModelViewCollection))
			{
				if (processor.IsActivated)
				{
					yield return processor;
				}
			}
		}
	}

	/// <summary>
	/// Static logger used for per-processor start failures.
	/// </summary>
	private static ILogger<SupportViewModel> Log => BelridorLogging<SupportViewModel>.Log;

	#endregion
}
