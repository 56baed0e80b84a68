/*
 * Keeps the daylighting details panel in step with the area chosen in the calibration tree, and
 * exposes the selected area, the selected region and the calibration state to the view. Choosing
 * an area rewires its change listener, starts a background version update when the area's
 * processor system differs from the last one, and subscribes its regions to live sensor readings.
 * Changing a light-level setting clears calibration on every region. Edits to the target set point
 * go to the area's active assignment, and also to the area itself when online. Closing the project
 * cancels the tracked tasks and blocks the close while any are still running.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AreaDomainObject = Belridor.Gulliver.DomainObjects.Area;
using RuntimeDomainObjects = Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

namespace Belridor.Gulliver.QuantumResi.Activate
{
	/// <summary>
	/// View Model for the Activate Detail Left hand side View
	/// </summary>
	public class DaylightingCalibrationDetailsViewModel : ViewModelBase
	{
		#region Members
		/// <summary>
		/// Maps each started task to its cancellation source so OnCloseProject can cancel it and
		/// check whether it has finished; finished entries stay in the map, and the close check
		/// skips them.
		/// </summary>
		private readonly ConcurrentDictionary<Task, CancellationTokenSource> runningTasks = new ConcurrentDictionary<Task, CancellationTokenSource>();
		/// <summary>
		/// One source is shared by the version-update tasks started since the last cancel, so a
		/// single cancel on project close stops them all; OnDispose disposes it.
		/// </summary>
		private CancellationTokenSource cancellationToken = new CancellationTokenSource();
		private AreaModelView selectedArea;
		private bool isCalibrationInProgress = false;
		/// <summary>
		/// Remembered so that returning to the Activate tab subscribes to sensor readings again
		/// only when the Daylighting action is active.
		/// </summary>
		private bool isDaylightingActionSelected;
		private DaylightingRegionModelView selectedDaylightingRegion;
		private const string OFFLINE = "Offline";
		#endregion Members

		#region Constructor
		#endregion Constructor

		#region Properties
		public ICommand SelectedDaylightingRegionChangedCommand { get; private set; }
		public ICommand RowDataModifyCommand { get; private set; }
		public AreaModelView SelectedArea
		{
			get
			{
				return selectedArea;
			}
			private set
			{
				// The listener is moved from the old area to the new one, so changes on an area
				// that is no longer selected stop reaching selectedArea_PropertyChanged.
				if (selectedArea != value)
				{
					if (selectedArea != null)
					{
						RemovePropertyChangeListener(selectedArea, selectedArea_PropertyChanged);
					}

					selectedArea = value;

					if (selectedArea != null)
					{
						AddPropertyChangeListener(selectedArea, selectedArea_PropertyChanged);
					}

					// Runs before the change notification, so the processor-system check and any
					// version update start before bindings react.
					PopulateSelectedProcessorSystemModelView(selectedArea);

					// Need to notify after updating SelectedArea so that bindings using property SelectedArea should see updated value.
					OnPropertyChanged(nameof(SelectedArea));

					// In case value of SelectedArea is null, RaisePropertyChangedEvent does not trigger the properties dependent on SelectedArea i.e. IsDaylightingTypeDimming and IsDaylightingTypeSwitching,
					// so need to raise PropertyChange Event for these properties when we are setting value of SelectedArea.
					RaisePropertyChangedEvent(nameof(IsDaylightingTypeDimming));
					RaisePropertyChangedEvent(nameof(IsDaylightingTypeSwitching));
				}
			}
		}

		private ProcessorSystem SelectedProcessorSystem
		{
			get; set;
		}


		/// <summary>
		/// Uses only the first processor id of the area. An update is started only when the
		/// processor system changes, so selecting two areas on the same system starts just one
		/// update.
		/// </summary>
		private void PopulateSelectedProcessorSystemModelView(AreaModelView areaModelView)
		{
			if (areaModelView != null)
			{

				List<uint> processorIds = areaModelView.Area.GetProcessorIdsToSend();
				if (processorIds.Count > 0)
				{
					Processor processor = Processor.FetchProcessor(processorIds[0]);
					var processorSystems = new List<ProcessorSystem>();
					ProcessorSystem processorSystem = processor.ProcessorSystemAssignedTo;
					if (SelectedProcessorSystem == null || SelectedProcessorSystem.Id != processorSystem.Id)
					{			
						SelectedProcessorSystem = processorSystem;
						processorSystems.Add(SelectedProcessorSystem);
						if (cancellationToken.IsCancellationRequested)
						{
							cancellationToken = new CancellationTokenSource();
						}
						// StartTask invokes the lambda at once and records the returned task under
						// the shared cancellation source.
						StartTask(() => RuntimeDomainObjects.ProcessorVersionManager.UpdateIPLVersionForProcessorSystemsAsync(
							processorSystems, cancellationToken.Token), cancellationToken);
					}
				}
			}
		}

		private void selectedArea_PropertyChanged(PropertyChangeEventArgs e)
		{
			var propertyName = e.Value.PropertyName;
			switch (propertyName)
			{
				case nameof(SelectedArea.DaylightingType):
					RaisePropertyChangedEvent(nameof(IsDaylightingTypeDimming));
					RaisePropertyChangedEvent(nameof(IsDaylightingTypeSwitching));
					return;
				// Any change to these three levels invalidates calibration. The warning shows only
				// while at least one region is calibrated. All regions are then cleared, so later
				// edits stay silent until the area is calibrated again.
				case nameof(SelectedArea.TurnOffLevel):
				case nameof(SelectedArea.MinimumLightLevelToShow):
				case nameof(SelectedArea.TargetLightLevel):
					if (SelectedArea?.DaylightingRegionModelViewCollection.Any(p => p.IsCalibrated) == true)
					{
						MessageDialogService.ShowWarning("This area needs to be re-calibrated for daylighting.");
						foreach (var daylightingRegionModelView in SelectedArea.DaylightingRegionModelViewCollection)
						{
							daylightingRegionModelView.IsCalibrated = false;
						}
					}
					break;
			}
		}

		/// <summary>
		/// This view holds a reference to currently selected daylighting region. Changing it will fire a UI communication event to notify the details view.
		/// </summary>
		public DaylightingRegionModelView SelectedDaylightingRegion
		{
			get { return selectedDaylightingRegion; }
			set
			{
				// On new daylighting region selected
				if (selectedDaylightingRegion != value)
				{
					selectedDaylightingRegion = value;
					OnPropertyChanged(nameof(SelectedDaylightingRegion));

					// Other views receive the selection through the event, tagged with this view
					// model's UIContext; a null value is published too.
					var selectedObjectsArgs = new UIEventArgs(this.UIContext, value);
					EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectedObjectsArgs);
				}
			}
		}
		/// <summary>
		/// Indicates if the application is installed in Offline or Online mode.
		/// </summary>
		public static bool IsOffline => GulliverConfiguration.Instance.CommunicationMode.Equals(OFFLINE, StringComparison.OrdinalIgnoreCase);

		public bool IsDaylightingTypeDimming
		{
			get
			{
				// Returns false when no area is selected, because the null-conditional yields
				// null, which never equals an enum value.
				return SelectedArea?.DaylightingType == DaylightingType.Dimming;
			}
		}

		public bool IsDaylightingTypeSwitching
		{
			get
			{
				return SelectedArea?.DaylightingType == DaylightingType.Switching;
			}
		}

		/// <summary>
		/// Set to true when the calibration wizard dialog opens, and to false when it finishes or
		/// is reset.
		/// </summary>
		public bool IsCalibrationInProgress
		{
			get { return isCalibrationInProgress; }
			set
			{
				if (value != isCalibrationInProgress)
				{
					isCalibrationInProgress = value;
					RaisePropertyChangedEvent(nameof(IsCalibrationInProgress));
				}
			}
		}
		#endregion Properties

		#region Property Methods
		#endregion Property Methods

		#region Command Handlers

		/// <summary>
		/// Area selection is taken only from the calibration tree view's context. The tab-change
		/// filter expects Data to be an object array holding the tab at index 1.
		/// </summary>
		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();

			// Subscribe to object selection event
			SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSelectedAreaChanged,
				args => args.UIContext == QuantumResiUIContext.DaylightingCalibrationTreeView);

			// Subscribe to Activate Tab seleciton event
			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivateTabSelected,
				QuantumResiUICommunicationType.ApplicationTabChageRequested,
				args => args.UIContext == UIContext.Application && (args.Data as object[])?[1] is ApplicationMainTab appMainTab && appMainTab == ApplicationMainTab.Activate
			);

			// Subscribe to daylighting selection event
			SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(OnActivateActionChanged);

			// Subscribe to start & end daylighting calibration events
			SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnStartCalibration,
				UICommunicationType.ShowingModalDialog,
				args => args.Data != null && args.Data.ToString() == nameof(DaylightingCalibrationWizardView)
			);
			// Calibration counts as ended either when the wizard finishes or when it is reset, so
			// both events clear the flag.
			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEndCalibration,
				QuantumResiUICommunicationType.WizardFinished,
				args => args.UIContext == QuantumResiUIContext.DaylightingCalibrationWizard
			);
			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEndCalibration,
				UICommunicationType.ProjectWizardReset,
				args => args.UIContext == QuantumResiUIContext.DaylightingCalibrationWizard
			);
			SubscribeToEvent<CloseProjectEvent, CloseProjectEventArgs>(
				OnCloseProject,
				args => args.UIContext == UIContext.Application);
		}

		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();
			SelectedDaylightingRegionChangedCommand = new DelegateCommand<DaylightingRegionModelView>(SelectedDaylightingRegionChanged);
			RowDataModifyCommand = new DelegateCommand<DataGridCellArgs>(OnRowDataModified);
		}

		/// <summary>
		/// Cancellation only signals the tasks, so they may not have completed by the next check.
		/// If any task is still running, the close is vetoed through args.Cancel and the user is
		/// told to try again later.
		/// </summary>
		private void OnCloseProject(UICommunicationEventArgs args)
		{
			if (!args.Cancel)
			{
				runningTasks.Where(kv => !kv.Key.IsCompleted && !kv.Value.Token.IsCancellationRequested)
					.ForEach(kv => kv.Value.Cancel());

				if (runningTasks.Keys.Any(t => !t.IsCompleted))
				{
					MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.DaylightingValuesAreStillUpdatingPleaseTryAgainLater));
					args.Cancel = true;
				}
			}
		}

		private void StartTask(Func<Task> action, CancellationTokenSource cancellationToken)
		{
			// The task starts as soon as the action is invoked. The task instance is the key, so
			// each call adds a new entry.
			runningTasks.TryAdd(action.Invoke(), cancellationToken);
		}

		private void OnStartCalibration(UICommunicationEventArgs eventArgs)
		{
			IsCalibrationInProgress = true;
		}

		private void OnEndCalibration(UICommunicationEventArgs eventArgs)
		{
			IsCalibrationInProgress = false;
		}

		/// <summary>
		/// Handles the area selection event
		/// </summary>
		private void OnSelectedAreaChanged(UIEventArgs args)
		{
			// Data that is not an AreaModelView clears the selection.
			SelectedArea = args.Data as AreaModelView;
			// Re-subscribes the newly selected area's regions to sensor readings.
			SubscribeToActivatedSensorsReading();
		}

		/// <summary>
		/// Handle the Activate tab selection event
		/// </summary>
		private void OnActivateTabSelected(UICommunicationEventArgs args)
		{
			if (isDaylightingActionSelected)
			{
				SubscribeToActivatedSensorsReading();
			}
		}

		/// <summary>
		/// Handle the daylighting selection event
		/// </summary>
		private void OnActivateActionChanged(UIEventArgs<ActivateAction> args)
		{
			// Any other action clears the flag, so a later tab switch does not subscribe again.
			isDaylightingActionSelected = args.Data == ActivateAction.Daylighting;
			if (isDaylightingActionSelected)
			{
				SubscribeToActivatedSensorsReading();
			}
		}

		private void SubscribeToActivatedSensorsReading()
		{
			// Nothing is subscribed with no area or in Offline communication mode.
			if (SelectedArea != null && !IsOffline)
			{
				foreach (var daylightingRegionModelView in SelectedArea.DaylightingRegionModelViewCollection)
				{
					daylightingRegionModelView.SubscribeToActivatedSensorsReading();
				}
			}
		}

		private void OnRowDataModified(DataGridCellArgs args)
		{
			// Edits without a column identifier are ignored.
			if (!string.IsNullOrEmpty(args.ColumnIdentifier))
			{
				UpdateValue(args);
			}
		}

		private void UpdateValue(DataGridCellArgs args)
		{
			var regionModelView = args.DataContext as DaylightingRegionModelView;
			// Only the TargetSetPoint column is handled, and only for rows whose data context is a
			// daylighting region.
			if (args.ColumnIdentifier == "TargetSetPoint" && regionModelView != null)
			{
				// Values that do not parse as unsigned are dropped. For example, "450" gives 450,
				// but "-5" or "abc" changes nothing.
				if (uint.TryParse(args.NewValue.ToString(), out uint value))
				{
					var selectedSetPoint = SelectedArea?.ActiveDaylightingSetPointLevelAssignment;
					if (selectedSetPoint != null)
					{
						// The active set-point assignment is always updated. The value is sent
						// through the area only when not offline.
						selectedSetPoint.Level = value;
					}

					if (!IsOffline)
					{
						SelectedArea?.UpdateTargetSetPoint(value);
					}
				}
			}
		}
		#endregion

		#region SelectedCureFilterChanged

		/// <summary>
		/// Fires when the selected daylighting region is changed
		/// </summary>
		private void SelectedDaylightingRegionChanged(object param)
		{
			// A parameter that is not a region clears the selection, which publishes null.
			SelectedDaylightingRegion = param as DaylightingRegionModelView;
		}
		#endregion SelectedCureFilterChanged
		protected override void OnDispose()
		{
			// Disposes the source shared by all version-update tasks.
			cancellationToken.Dispose();
			base.OnDispose();
		}
	}
}
