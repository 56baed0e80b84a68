/*
 * Runs the diagnostics tab's device check for controller systems that have links able to verify
 * devices. Tab-selection events and diagnostics-action events both lead to RefreshProcessorSystem
 * and StartDiagnosticsForDevices. Those cancel any earlier run and start background tasks: a
 * one-time task that marks devices, processors, enclosures and areas as awaiting a reply and
 * refreshes them, and a per-start task that refreshes each link, queries some links for
 * unregistered devices and arms a one-shot timer. When the timer fires, DiagnosticsCommandTimeOut
 * settles whatever is still awaiting a reply. The UI-thread handlers and these thread-pool tasks
 * share three cancellation token sources and the timer field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
	[BelridorLogging]
	public class QuantumDeviceDiagnosticsTreeViewModel : TreeViewModel
	{
		/// <summary>
		/// While this source is non-null and not cancelled, DisposeDiagnosticsTimer may dispose the
		/// wait timer. StartDiagnosticsForDevices cancels it, and
		/// AbortDiagnosticsThreadAndSendStopCommand replaces it with a fresh one.
		/// </summary>
		private CancellationTokenSource diagnosticsStopCommandCancellationToken;
		/// <summary>
		/// Cancels the per-start link refresh task. It is replaced on every start, so only the
		/// newest SendCommandForDiagnostics run keeps going.
		/// </summary>
		private CancellationTokenSource diagnosticsCommandCancellationToken;
		/// <summary>
		/// Cancels the one-time InitializeRuntimeProperties task. Only OnCloseProject and OnDispose
		/// cancel it.
		/// </summary>
		private CancellationTokenSource runtimePropertiesCancellationToken;
		/// <summary>
		/// One-shot timer armed at the end of SendCommandForDiagnostics. Its callback runs on a
		/// thread-pool thread, not the UI thread.
		/// </summary>
		private System.Threading.Timer diagnosticsWaitTimer;
		private readonly object diagnosticsTimerLock = new object();
		/// <summary>
		/// Delay in milliseconds (five seconds) between sending the link commands and settling any
		/// states that are still unanswered.
		/// </summary>
		private const int CommandTimeOutInterval = 5000;
		/// <summary>
		/// Set by the tab select and deselect handlers. DiagnosticsActionChanged reads it to choose
		/// between starting a run and aborting one.
		/// </summary>
		private bool isDiagnosticsTabSelected;
		private FilteredCollection<ProcessorSystemModelView> processorSystemCollection;
		/// <summary>
		/// Last action received from the action selector, stored even when it is null. The tab
		/// handlers and OnCloseProject use it to decide whether a device check should be running.
		/// </summary>
		private DiagnosticsAction currentDiagnosticsAction;
		private ProcessorSystemModelView selectedProcessorSystem;
		private DeviceStatus selectedDeviceStatus;
		#region Properties
		public ProcessorSystemModelView SelectedProcessorSystem
		{
			get
			{
				return selectedProcessorSystem;
			}

			// A change of system moves the tree selection to that system's first verifiable link
			// before listeners are notified.
			set
			{
				if (selectedProcessorSystem != value)
				{
					selectedProcessorSystem = value;
					SelectFirstLinkNode();
					RaisePropertyChangedEvent("SelectedProcessorSystem");
				}
			}
		}

		public AreaModelView RootAreaModelView
		{
			get
			{
				// Read through the application singleton on every access, so it always reflects
				// the currently selected root area. It is never cached.
				return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
			}
		}

		public override ICollection SourceCollection
		{
			get
			{
				return RootAreaModelView.InstanceAndNonTemplatedAreaCollection;
			}
		}

		public FilteredCollection<ProcessorSystemModelView> ProcessorSystemCollection
		{
			get
			{
				if (this.processorSystemCollection == null)
				{
					// Built lazily on first access. It keeps only systems with at least one
					// processor that owns a link applicable for verifying devices, and sorts them
					// with the alphanumeric comparer. RefreshProcessorSystem calls
					// UpdateProperties on it to re-evaluate the filter.
					processorSystemCollection = new FilteredCollection<ProcessorSystemModelView>(
						proceesorSystem => proceesorSystem.ProcessorModelViewCollection.Count > 0
						&& proceesorSystem.ProcessorModelViewCollection.Any(
							processorModelView => processorModelView.LinkNodeModelViewCollection.Any(
								linkModelView => linkModelView.IsApplicableForVerifyDevices)),

						list => list.Sort(
							new ProcessorSystemAlphaNumericComparer()),

						ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection);
				}

				return this.processorSystemCollection;
			}
		}

		public DeviceStatus SelectedDeviceStatus
		{
			get
			{
				return this.selectedDeviceStatus;
			}

			set
			{
				// The event is published only on an actual change, so assigning the same flag
				// combination again sends nothing.
				if (this.selectedDeviceStatus != value)
				{
					this.selectedDeviceStatus = value;
					var uiCommunicationEventArgs = new UICommunicationEventArgs(
						communicationType: QuantumResiUICommunicationType.FetchDeviceStatus,
						data: selectedDeviceStatus);

					EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
				}
			}
		}

		public bool IsQuantumOrMyRoomProject
		{
			get
			{
				return GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct();
			}
		}

		#endregion Properties

		#region Initialize Method
		/// <summary>
		/// Initializes the view model
		/// </summary>
		///
		public override void Initialize()
		{
			base.Initialize();
			// Assigning default value for Selected Device Status
			SelectedDeviceStatus = DeviceStatus.Unknown | DeviceStatus.NotConnected | DeviceStatus.NotInDatabase | DeviceStatus.RequireFirmwareUpdate | DeviceStatus.NotActivated;
		}
		#endregion Initialize method

		#region ConfigureEventSubscriptions Method
		/// <summary>
		/// Contains Register and UnRegister Actions for a Event Publisher
		/// </summary>
		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();
			// Reacts only to project-close events raised in the Application context.
			this.SubscribeToEvent<CloseProjectEvent, CloseProjectEventArgs>(OnCloseProject, args => args.UIContext == UIContext.Application, false);
			this.SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged);
		}
		#endregion ConfigureEventSubscriptions Method

		#region eventHandlers
		/// <summary>
		/// Handler method for <see cref="Belridor.Gulliver.UIFramework.WpfCore.Events.ObjectSelectedEvent"/> event.
		/// </summary>
		/// <param name="eventArguments">Consists ApplicationMainTab Enum</param>
		protected override void OnObjectSelected(UIEventArgs eventArguments)
		{
			// The tab-specific handling runs before the base handler here. In OnObjectDeSelected
			// the base handler runs first.
			if (eventArguments.UIContext == UIContext.Application)
			{
				var mainTabId = eventArguments.Data as ApplicationMainTab;
				if (mainTabId != null && mainTabId == ApplicationMainTab.Diagnostics)
				{
					OnDiagnosticsTabSelected(eventArguments);
				}
			}

			base.OnObjectSelected(eventArguments);
		}

		/// <summary>
		/// Handler method for <see cref="Belridor.Gulliver.UIFramework.WpfCore.Events.ObjectDeSelectedEvent"/> event.
		/// </summary>
		/// <param name="eventArguments">Consists ApplicationMainTab Enum</param>
		protected override void OnObjectDeSelected(UIEventArgs eventArguments)
		{
			base.OnObjectDeSelected(eventArguments);
			if (eventArguments.UIContext == UIContext.Application)
			{
				var mainTabId = eventArguments.Data as ApplicationMainTab;
				if (mainTabId != null && mainTabId == ApplicationMainTab.Diagnostics)
				{
					OnDiagnosticsTabDeSelected(eventArguments);
				}
			}
		}

		/// <summary>
		/// Cancels all three token sources without disposing them, and disposes any pending
		/// timer.
		/// </summary>
		protected override void OnDispose()
		{
			DiagnosticsStopCommandCancelToken();
			DiagnosticsCommandCancelToken();
			lock (diagnosticsTimerLock)
			{
				this.diagnosticsWaitTimer?.Dispose();
				this.diagnosticsWaitTimer = null;
			}
			RuntimePropertiesCancelToken();
			base.OnDispose();
		}

		private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
		{
			// A null action skips both branches but is still stored below. When the tab is
			// selected and the action is not DiagnoseDevices, no work is started or stopped.
			if (eventArgs.Data != null)
			{
				if (this.isDiagnosticsTabSelected)
				{
					if (eventArgs.Data == DiagnosticsAction.DiagnoseDevices)
					{
						RefreshProcessorSystem();
						StartDiagnosticsForDevices();
					}
				}
				else
				{
					// An action change while the tab is hidden stops any run in progress, so no
					// link commands stay active off-screen.
					AbortDiagnosticsThreadAndSendStopCommand();
				}
			}

			currentDiagnosticsAction = eventArgs.Data;
		}

		private void OnDiagnosticsTabSelected(UIEventArgs args)
		{
			isDiagnosticsTabSelected = true;
			// Returning to the tab restarts the check only if the last chosen action was
			// DiagnoseDevices.
			if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseDevices)
			{
				RefreshProcessorSystem();
				StartDiagnosticsForDevices();
			}
		}

		private void RefreshProcessorSystem()
		{
			// Re-applies the filter so that systems which gained or lost verifiable links appear
			// or disappear before selection is defaulted.
			ProcessorSystemCollection.UpdateProperties();
			RaisePropertyChangedEvent("ProcessorSystemCollection");
			RaisePropertyChangedEvent("SelectedProcessorSystem");
			if (SelectedProcessorSystem == null)
			{
				// Setting the property also calls SelectFirstLinkNode through its setter. If the
				// collection is empty, the selection stays null.
				SelectedProcessorSystem = ProcessorSystemCollection.FirstOrDefault();
			}

			bool isProcessorSystemExists = true;
			if (ProcessorSystemCollection.Count == 0)
			{
				isProcessorSystemExists = false;
			}

			// Tells other views whether any system qualifies, for example so they can show an
			// empty-state message when the count is zero.
			UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(
			communicationType: QuantumResiUICommunicationType.CheckSubsystemWithProcessors,
			data: isProcessorSystemExists);

			EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
		}
		
		private void OnDiagnosticsTabDeSelected(UIEventArgs args)
		{
			isDiagnosticsTabSelected = false;
			if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseDevices)
			{
				AbortDiagnosticsThreadAndSendStopCommand();
			}
		}

		/// <summary>
		/// Cleanup runs only when a device check could be active: the tab is showing and
		/// DiagnoseDevices is the current action.
		/// </summary>
		private void OnCloseProject(UICommunicationEventArgs args)
		{
			if (this.isDiagnosticsTabSelected && currentDiagnosticsAction == DiagnosticsAction.DiagnoseDevices)
			{
				RuntimePropertiesCancelToken();
				AbortDiagnosticsThreadAndSendStopCommand();	
			}
		}

		private void StartDiagnosticsForDevices()
		{
			// Cancelling the stop source here turns later DisposeDiagnosticsTimer calls that pass
			// it into no-ops, until an abort creates a new source.
			DiagnosticsStopCommandCancelToken();
			StartDiagnosticsThreads();
			var nodeModelView = SelectedNode as LinkNodeModelView;
			// A null cast result covers both a null SelectedNode and a non-link node. Any such
			// node, or a link whose type cannot verify devices, is replaced by the selected
			// system's first verifiable link.
			if (nodeModelView == null || SelectedNode == null
				|| (nodeModelView != null && !nodeModelView.LinkType.IsApplicableForVerifyDevices()))
			{
				SelectFirstLinkNode();
			}
		}

		/// <summary>
		/// Handler method for the processor system selection.
		/// </summary>
		protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
		{
			this.RaisePropertyChangedEvent("RootAreaModelView");
			this.RaisePropertyChangedEvent("AreasCollectionView");
			
			// Selection is deferred until initialization has finished, because the selected system
			// may not be set yet.
			if (this.Initialized)
			{
				SelectFirstLinkNode();
			}
		}

		/// <summary>
		/// Method to cancel the Diagnostics command and to dispose the Diagnostics Timer
		/// </summary>
		private void AbortDiagnosticsThreadAndSendStopCommand()
		{
			// Cancelling the command source stops SendCommandForDiagnostics at its next check and
			// keeps it from arming the timer.
			DiagnosticsCommandCancelToken();
			// A fresh, uncancelled source lets the following DisposeDiagnosticsTimer call pass its
			// check. That disposes a pending timer before DiagnosticsCommandTimeOut can fire.
			this.diagnosticsStopCommandCancellationToken = new CancellationTokenSource();
			DisposeDiagnosticsTimer(diagnosticsStopCommandCancellationToken);
		}

		private List<AreaModelView> GetListOfAreasContainingRequiredLinks(List<EnclosureModelView> enclosureModelViewList)
		{
			/* Devices may also be in non-leaf areas, hence the parent areas
			 * of the areas holding the enclosures are added as well. */
			List<AreaModelView> areaModelViewList = enclosureModelViewList.Select(p => p.ParentModelView as AreaModelView).Distinct().ToList();
			// Example: if an enclosure sits in area C, whose parent is B, whose parent is the root
			// A, the result is C then B. The root is added only when it directly holds an
			// enclosure.
			var allAreaModelViewList = new List<AreaModelView>();
			foreach (var item in areaModelViewList)
			{
				allAreaModelViewList.Add(item);
				if (!item.IsRoot)
				{
					for (var parentArea = item.ParentAreaModelView; !parentArea.IsRoot; parentArea = parentArea.ParentAreaModelView)
					{
						// Once an ancestor is already listed, every ancestor above it was added
						// when it was first reached, so the walk can stop.
						if (allAreaModelViewList.Contains(parentArea))
							break;

						allAreaModelViewList.Add(parentArea);
					}
				}
			}
			return allAreaModelViewList;
		}

		private void StartDiagnosticsThreads()
		{
			var isModeOnline = GulliverConfiguration.Instance.IsCommunicationModeOnline;

			// Runtime properties are initialized only once per view model instance. Nothing in
			// this class sets the flag back to true.
			if (isTabLoadedForFirstTime)
			{
				isTabLoadedForFirstTime = false;
				runtimePropertiesCancellationToken = new CancellationTokenSource();

				// The lambda reads the field when the task runs, not when it is queued.
				_ = Task.Run(() =>
				{
					InitializeRuntimeProperties(runtimePropertiesCancellationToken);
				});
			}

			// Cancels the previous run before replacing the source, so at most one link refresh
			// loop keeps going.
			DiagnosticsCommandCancelToken();
			var commandCancellationTokenSource = new CancellationTokenSource();
			diagnosticsCommandCancellationToken = commandCancellationTokenSource;
			_ = Task.Run(() =>
			{
				SendCommandForDiagnostics(commandCancellationTokenSource);
			});
		}

		private void InitializeRuntimeProperties(CancellationTokenSource cancellationTokenSource)
		{
			try
			{
				// Offline mode or a missing root area makes the task do nothing, without marking
				// anything as awaiting.
				if (GulliverConfiguration.Instance.IsCommunicationModeOnline && (RootAreaModelView != null))
				{
					if (cancellationTokenSource.IsCancellationRequested)
					{
						return;
					}
					var processorLinkNodeModelViewList = GetProcessorLinkNodes();

					// Gathers devices on the processors' assigned links and the wired dimmers on
					// those links. Both end up in one list, so they are marked and refreshed
					// together.
					var deviceModelViewList = processorLinkNodeModelViewList.SelectMany(p => p.DeviceNodesOnAssignedLinkFiltered).Select(p => p.DeviceModelView).OfType<DeviceModelViewBase>().ToList();
					// Each ThrowIfCancellationRequested ends the task through the catch below.
					// Objects already marked keep their awaiting state.
					cancellationTokenSource.Token.ThrowIfCancellationRequested();

					var wiredDimmerModelViewList = processorLinkNodeModelViewList.SelectMany(p => p.LinkAssignedTo.AssignedWiredDimmerNodesOnH48Q96Link).Select(p => p.DeviceModelView).OfType<DeviceModelViewBase>().ToList();
					deviceModelViewList.AddRange(wiredDimmerModelViewList);
					cancellationTokenSource.Token.ThrowIfCancellationRequested();

					// Several links can share a processor, and several processors can share an
					// enclosure, so Distinct keeps each one once.
					var processorModelViewList = processorLinkNodeModelViewList.Select(p => p.LinkAssignedTo.ProcessorModelView).Distinct().ToList();
					var enclosureModelViewList = processorModelViewList.Select(p => p.ParentModelView as EnclosureModelView).Distinct().ToList();
					cancellationTokenSource.Token.ThrowIfCancellationRequested();

					var allAreaModelViewList = GetListOfAreasContainingRequiredLinks(enclosureModelViewList);
					cancellationTokenSource.Token.ThrowIfCancellationRequested();

					foreach (var item in deviceModelViewList)
					{
						// Every item is marked as awaiting before any refresh starts, so the tree
						// shows all pending items at once. Each refresh then replaces the mark
						// with a live result.
						item.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.ResponseReceivedAwaitingResponse;
					}
					cancellationTokenSource.Token.ThrowIfCancellationRequested();

					//Initializing all processors to state ResponseReceivedAwaitingResponse while diagnostics start.
					foreach (var processorModelView in processorModelViewList)
					{
						processorModelView.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.ResponseReceivedAwaitingResponse;
					}
					cancellationTokenSource.Token.ThrowIfCancellationRequested();

					//Initializing all  enclosures to state ResponseReceivedAwaitingResponse while diagnostics start.
					foreach (var enclosureModelView in enclosureModelViewList)
					{
						enclosureModelView.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.ResponseReceivedAwaitingResponse;
					}
					cancellationTokenSource.Token.ThrowIfCancellationRequested();

					foreach (var areaModelView in allAreaModelViewList)
					{
						areaModelView.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.ResponseReceivedAwaitingResponse;
					}

					// Refreshes run in this order: devices, processors, enclosures, areas. A
					// cancellation during the device step throws, while the other three steps just
					// skip their remaining items.
					RefreshDeviceStateForDevicesInRootArea(deviceModelViewList, cancellationTokenSource.Token);
					RefreshDeviceStateForProcessors(cancellationTokenSource, processorModelViewList);
					RefreshDeviceStateForEnclosures(cancellationTokenSource, enclosureModelViewList);
					RefreshDeviceStateForAreas(cancellationTokenSource, allAreaModelViewList);
				}
			}
			catch (OperationCanceledException)
			{
				Log.LogInformation("QuantumDeviceDiagnosticsTreeViewModel : InitializeRuntimeProperties operation canceled");
			}
		}

		/// <summary>
		/// Stops refreshing further areas once cancellation is requested, without throwing. Areas
		/// that were skipped stay in their awaiting state.
		/// </summary>
		private static void RefreshDeviceStateForAreas(CancellationTokenSource cancellationTokenSource, List<AreaModelView> areaModelViewList)
		{
			foreach (var areaModelView in areaModelViewList)
			{
				if (!cancellationTokenSource.IsCancellationRequested)
				{
					areaModelView.RefreshDeviceStateWithoutBallasts(cancellationTokenSource.Token);
				}
			}
		}

		private static void RefreshDeviceStateForEnclosures(CancellationTokenSource cancellationTokenSource, List<EnclosureModelView> enclosureModelViewList)
		{
			foreach (var enclosureModelView in enclosureModelViewList)
			{
				if (!cancellationTokenSource.IsCancellationRequested)
				{
					enclosureModelView.RefreshDeviceStateWithoutBallasts(cancellationTokenSource.Token);
				}
			}
		}

		private static void RefreshDeviceStateForProcessors(CancellationTokenSource cancellationTokenSource, List<ProcessorModelView> processorModelViewList)
		{
			foreach (var processorModelView in processorModelViewList)
			{
				if (!cancellationTokenSource.IsCancellationRequested)
				{
					processorModelView.RefreshDeviceStateWithoutBallasts(cancellationTokenSource.Token);
				}
			}
		}

		/// <summary>
		/// Enclosure devices and control stations are refreshed through different methods. Any
		/// other device type in the list keeps its awaiting mark until the timeout settles it.
		/// </summary>
		private void RefreshDeviceStateForDevicesInRootArea(List<DeviceModelViewBase> devicesInTheRootArea, CancellationToken token)
		{
			if (!token.IsCancellationRequested)
			{
				foreach (var modelViewItem in devicesInTheRootArea)
				{
					// Throwing here, rather than returning, lets the caller's catch end the whole
					// initialization and skip the processor, enclosure and area refreshes.
					token.ThrowIfCancellationRequested();
					var enclosureDeviceModelView = modelViewItem as EnclosureDeviceModelView;
					if (enclosureDeviceModelView != null)
					{
						enclosureDeviceModelView.RefreshDeviceStateWithoutBallasts(token);
					}
					else
					{
						ControlStationDeviceModelView controlStationDeviceModelView = modelViewItem as ControlStationDeviceModelView;
						if (controlStationDeviceModelView != null)
						{
							controlStationDeviceModelView.RefreshDeviceState(token);
						}
						// no need of refresh for keypad.
					}
				}
			}
		}

		private void SendCommandForDiagnostics(CancellationTokenSource cancellationTokenSource)
		{
			try
			{
				// A timer left from an earlier run is disposed before this run starts, unless this
				// run has already been superseded.
				lock (diagnosticsTimerLock)
				{
					if (!cancellationTokenSource.IsCancellationRequested)
					{
						this.diagnosticsWaitTimer?.Dispose();
						this.diagnosticsWaitTimer = null;
					}
				}
				if (!GulliverConfiguration.Instance.IsCommunicationModeOnline || (RootAreaModelView == null))
				{
					return;
				}
				if (cancellationTokenSource.IsCancellationRequested)
				{
					return;
				}
				var processorLinkNodeModelViewList = GetProcessorLinkNodes();
				if (!cancellationTokenSource.IsCancellationRequested)
				{
					// All links are marked as awaiting before the first refresh, so links that
					// have not been queried yet also show as pending.
					foreach (var processorLinkModelView in processorLinkNodeModelViewList)
					{
						processorLinkModelView.LinkAssignedTo.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.ResponseReceivedAwaitingResponse;
					}
				}

				foreach (var processorLinkModelView in processorLinkNodeModelViewList)
				{
					if (!cancellationTokenSource.IsCancellationRequested)
					{
						processorLinkModelView.LinkAssignedTo.RefreshDeviceStateWithoutBallasts(cancellationTokenSource.Token);

						// Only links whose IsProcessorQSLinkType is true get the query for devices
						// missing from the database.
						if (!cancellationTokenSource.IsCancellationRequested && processorLinkModelView.IsProcessorQSLinkType)
						{
							Singleton<DeviceNotInDatabaseCommunicator>.Instance.SendDeviceNotInDatabaseCommand(processorLinkModelView.LinkNode, cancellationTokenSource.Token);
						}
					}
				}
				// The timer is armed only when every link was processed without cancellation. A
				// run that was cancelled therefore never settles states on its own.
				lock (diagnosticsTimerLock)
				{
					if (!cancellationTokenSource.IsCancellationRequested)
					{
						diagnosticsWaitTimer?.Dispose();
						diagnosticsWaitTimer = new Timer(DiagnosticsCommandTimeOut);
						// A period of Timeout.Infinite makes the timer fire once, 5000 ms after this
						// call.
						diagnosticsWaitTimer.Change(CommandTimeOutInterval, Timeout.Infinite);
					}
				}
			}
			catch (OperationCanceledException)
			{
				Log.LogInformation("QuantumDeviceDiagnosticsTreeViewModel : SendCommandForDiagnostics operation canceled");
			}
		}

		/// <summary>
		/// Method to handle Diagnostics Command Time out.
		/// </summary>
		/// <param name="stateObject">Object</param>
		private void DiagnosticsCommandTimeOut(object stateObject)
		{
			//This will dispose the timer
			DisposeDiagnosticsTimer(this.diagnosticsStopCommandCancellationToken);
			//This will unregister for echo back response
			Singleton<DeviceNotInDatabaseCommunicator>.Instance.UnregisterForCommandReceivedEvent();
			//This will reset all the no-response devices state to no response when communication response stop command is sent.
			if (RootAreaModelView != null && SelectedProcessorSystem != null)
			{

				// The list is rebuilt from the live tree when the timer fires, so links added or
				// removed since the run started are taken into account.
				var processorLinkNodeModelViewList = GetProcessorLinkNodes();
				var linkNodeModelViewList = processorLinkNodeModelViewList;

				// Only items still marked as awaiting are settled, so results that arrived within
				// the five seconds are left unchanged.
				var deviceModelViewList = linkNodeModelViewList.SelectMany(p => p.DeviceNodesOnAssignedLinkFiltered).Select(p => p.DeviceModelView).OfType<DeviceModelViewBase>().Where(p => p.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.ResponseReceivedAwaitingResponse).ToList();
				var wiredDimmerModelViewList = linkNodeModelViewList.SelectMany(p => p.LinkAssignedTo.AssignedWiredDimmerNodesOnH48Q96Link).Select(p => p.DeviceModelView).OfType<DeviceModelViewBase>().Where(p => p.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.ResponseReceivedAwaitingResponse).ToList();
				deviceModelViewList.AddRange(wiredDimmerModelViewList);

				foreach (var modelViewItem in deviceModelViewList)
				{
					modelViewItem.UpdateDeviceResponseStateWithoutBallasts();
				}

				// Processors and enclosures are gathered from all leaf areas here, without the
				// assigned-system filter that GetProcessorLinkNodes applies.
				foreach (var processorModelView in RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf)
						.Union(RootAreaModelView.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList))
						.SelectMany(p => p.EnclosureModelViewCollection)
						.SelectMany(p => p.ProcessorModelViewCollection)
						.Where(p => p.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.ResponseReceivedAwaitingResponse).ToList())
				{
					processorModelView.UpdateDeviceResponseStateWithoutBallasts();
				}

				foreach (var enclosureModelView in RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf)
						.Union(RootAreaModelView.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList))
						.SelectMany(p => p.EnclosureModelViewCollection)
						.Where(p => p.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.ResponseReceivedAwaitingResponse).ToList())
				{
					enclosureModelView.UpdateDeviceResponseStateWithoutBallasts();
				}

				// Areas are taken from the model view cache, so every cached area still awaiting
				// is settled, not only those marked by InitializeRuntimeProperties.
				foreach (var areaModelView in ModelViewCache.GetAllModelViewsByType(typeof(AreaModelView)).Cast<AreaModelView>().Where(p => p.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.ResponseReceivedAwaitingResponse).ToList())
				{
					areaModelView.UpdateDeviceResponseStateWithoutBallasts();
				}

				foreach (var linkNodeModelView in GetProcessorLinkNodes().Where(p => p.LinkAssignedTo.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.ResponseReceivedAwaitingResponse).ToList())
				{
					// When the processor has answered but its device did not, the link is set to
					// Unknown instead of being settled through its own update.
					if (linkNodeModelView.LinkAssignedTo.ProcessorModelView != null && linkNodeModelView.LinkAssignedTo.ProcessorModelView.ResponseReceived == DeviceResponseStateEnum.ResponseReceivedProcessorAvailableAndDeviceNotAvailable)
						linkNodeModelView.LinkAssignedTo.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.Unknown;
					else
						linkNodeModelView.LinkAssignedTo.UpdateDeviceResponseStateWithoutBallasts();
				}

				// Rebuilds the list of unregistered devices once all replies to the queries sent
				// during the run have had time to arrive.
				DevicesNotInDatabaseHelper.UpdateDeviceNotInDatabaseCollection();
			}
		}

		private List<LinkNodeModelView> GetProcessorLinkNodes()
		{
			// Union removes duplicates among leaf areas found directly under the root and those
			// reached through non-leaf areas. Processors with no assigned system are dropped. The
			// result spans every assigned system, not just SelectedProcessorSystem.
			// RootAreaModelView must be non-null, which callers check first.
			return RootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf)
			.Union(RootAreaModelView.AreaModelViewCollection.Where(p => !p.IsLeaf)
				.SelectMany(p => p.ChildLeafAreaModelViewList))
			.SelectMany(p => p.EnclosureModelViewCollection)
			.SelectMany(p => p.ProcessorModelViewCollection)
			.Where(p => p.AssignedProcessorSystemModelView != null)
			.SelectMany(p => p.LinkNodeModelViewCollection).Where(p => p.LinkAssignedTo != null && p.IsApplicableForVerifyDevices).ToList();
		}

		private void SelectFirstLinkNode()
		{
			LinkNodeModelView firstLinkNode = GetFirstLinkNode();

			if (firstLinkNode != null)
			{
				// Marks the node selected in this view's UIContext and then makes it the tree's
				// SelectedNode. When no link qualifies, the previous selection stays.
				firstLinkNode.IsSelected[UIContext] = true;
				SelectedNode = firstLinkNode;
			}
		}

		private LinkNodeModelView GetFirstLinkNode()
		{
			LinkNodeModelView firstLinkNode = null;

			if (SelectedProcessorSystem != null)
			{
				// Returns the first assigned, verifiable link in processor order within the
				// selected system, or null when no system is selected or none qualifies.
				firstLinkNode = (SelectedProcessorSystem.ProcessorModelViewCollection.SelectMany(p => p.LinkNodeModelViewCollection)
				.Where(p => (p.LinkAssignedTo != null) && p.IsApplicableForVerifyDevices).FirstOrDefault());
			}

			return firstLinkNode;
		}

		private void DisposeDiagnosticsTimer(CancellationTokenSource cancellationTokenSource)
		{
			// Disposes only when a timer exists and the given source is non-null and not
			// cancelled. Otherwise the timer, pending or not, is kept.
			lock (diagnosticsTimerLock)
			{
				if (this.diagnosticsWaitTimer != null && cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
				{
					this.diagnosticsWaitTimer.Dispose();
					this.diagnosticsWaitTimer = null;
				}
			}
		}

		private void DiagnosticsStopCommandCancelToken()
		{
			// Each cancel helper can be called repeatedly. It does nothing when its source is null
			// or already cancelled, and it never disposes the source.
			if (this.diagnosticsStopCommandCancellationToken != null && !this.diagnosticsStopCommandCancellationToken.IsCancellationRequested)
			{
				this.diagnosticsStopCommandCancellationToken.Cancel();
			}
		}

		private void DiagnosticsCommandCancelToken()
		{
			if (diagnosticsCommandCancellationToken != null && !diagnosticsCommandCancellationToken.IsCancellationRequested)
			{
				diagnosticsCommandCancellationToken.Cancel();
			}
		}

		private void RuntimePropertiesCancelToken()
		{
			if (runtimePropertiesCancellationToken != null && !runtimePropertiesCancellationToken.IsCancellationRequested)
			{
				runtimePropertiesCancellationToken.Cancel();
			}
		}

		/// <summary>
		/// A single static logger shared by all instances, used for the cancellation messages.
		/// </summary>
		private static ILogger<QuantumDeviceDiagnosticsTreeViewModel> Log
		{
			get
			{
				return BelridorLogging<QuantumDeviceDiagnosticsTreeViewModel>.Log;
			}
		}
		#endregion Private methods
		private bool isTabLoadedForFirstTime = true;
	}
}
