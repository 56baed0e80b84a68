/*
 * Runs the ballast health check behind the diagnostics tree, starting and stopping background work
 * as the diagnostics tab is shown or hidden and as the chosen diagnostics action changes. The
 * first start runs a pool-thread job that resets every relevant processor, enclosure, area, link
 * and ballast to a pending state and asks each to refresh from the live system. Each start also
 * runs a command pass on a pool thread. It marks loops and ballasts as pending, requests their
 * status and arms a one-shot timer. When the timer fires, anything still pending is settled. Three
 * cancellation token sources, one per background job, are cancelled on tab deselection, action
 * change, project close and disposal, and every job checks its token between items.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Main;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
	/// <summary>
	/// View model for the ballast diagnostics tree view.
	/// </summary>
	public class DiagnosticsBallastLeftViewModel : TreeViewModel
	{
		#region Private Fields

		/// <summary>
		/// Time in milliseconds to wait for the ballast response.
		/// </summary>
		private const int CommandTimeOutInterval = 5000;

		/// <summary>
		/// Cancellation token source for the diagnostics stop command.
		/// </summary>
		private CancellationTokenSource diagnosticsStopCommandCancellationToken;

		/// <summary>
		/// Cancellation token source for the diagnostics command.
		/// </summary>
		private CancellationTokenSource diagnsoticsCommandCancellationToken;

		/// <summary>
		/// Cancellation token source for the runtime properties initialization.
		/// </summary>
		private CancellationTokenSource runtimePropertiesCancellationToken;

		/// <summary>
		/// Timer that waits for the ballast response.
		/// </summary>
		private Timer diagnosticsWaitTimer;

		/// <summary>
		/// Whether the diagnostics tab is selected.
		/// </summary>
		private bool isDiagnosticsTabSelected;

		/// <summary>
		/// Source collection for the processor combo box.
		/// </summary>
		private FilteredCollection<ProcessorSystemModelView> processorSystemCollection;

		/// <summary>
		/// The current diagnostics action.
		/// </summary>
		private DiagnosticsAction currentDiagnosticsAction;

		/// <summary>
		/// The selected processor system.
		/// </summary>
		private ProcessorSystemModelView selectedProcessorSystem;

		/// <summary>
		/// The selected ballast status.
		/// </summary>
		private BallastStatus selectedBallastStatus;

		/// <summary>
		/// Whether the tab is loaded for the first time.
		/// </summary>
		private bool isTabLoadedForFirstTime = true;

		#endregion Private Fields

		#region Public Members

		/// <summary>
		/// Gets or sets the selected processor system.
		/// </summary>
		public ProcessorSystemModelView SelectedProcessorSystem
		{
			get
			{
				return this.selectedProcessorSystem;

			}

			set
			{
				if (this.selectedProcessorSystem != value)
				{
					this.selectedProcessorSystem = value;
					// Runs before the property-changed event, so listeners already see the link
					// selection moved into the new system; if that system has no suitable link,
					// the previous SelectedNode stays.
					this.SelectFirstLinkNode();
					this.RaisePropertyChangedEvent(nameof(this.SelectedProcessorSystem));
				}
			}
		}

		/// <summary>
		/// Gets the root area domain object.
		/// </summary>
		public AreaModelView RootAreaModelView
		{
			get
			{
				// Read fresh on every access from the application singleton, so it follows the
				// currently selected root area parent; the background jobs also read it from pool
				// threads.
				return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
			}
		}

		/// <summary>
		/// Gets or sets the source collection for the tree view.
		/// </summary>
		public override ICollection SourceCollection
		{
			get
			{
				// The tree shows the instance and non-templated areas of the current root area,
				// and no copy is cached here.
				return this.RootAreaModelView.InstanceAndNonTemplatedAreaCollection;
			}
		}

		/// <summary>
		/// Gets the source collection for the processor combo box
		/// </summary>	
		public FilteredCollection<ProcessorSystemModelView> ProcessorSystemCollection
		{
			get
			{
				// Built lazily on first read and then reused; RefreshProcessorSystem calls
				// UpdateProperties on it to re-run the filter rather than building a new
				// collection.
				if (this.processorSystemCollection == null)
				{
					// A system is kept only if one of its processors has a link of either of the
					// first two link types tested, or a link of one of the two load types that
					// carries at least one ballast-controlling device; for example, a system whose
					// only link is a load link carrying devices with no enclosure device info is
					// dropped.
					this.processorSystemCollection = new FilteredCollection<ProcessorSystemModelView>(
							(processorSystem) =>
							{
								return processorSystem.ProcessorModelViewCollection.Count > 0 &&
											   processorSystem.ProcessorModelViewCollection
											   .Any(
												   processorModelView => processorModelView.LinkNodeModelViewCollection
													   .Any(linkModelView => linkModelView.LinkType == LinkType.QuantumAnyStation || linkModelView.LinkType == LinkType.DigitalLoad || ((linkModelView.LinkType == LinkType.QS || linkModelView.LinkType == LinkType.Dbi) &&
													   linkModelView.DeviceNodesOnAssignedLink
													   .Count(p =>
													   {
														   // Devices that are not DeviceModelViewBase or that
														   // have no enclosure device info never count as
														   // ballast-controlling, so they cannot qualify a load
														   // link.
														   var deviceModelView = p.DeviceModelView as DeviceModelViewBase;
														   return deviceModelView != null && deviceModelView.EnclosureDeviceInfo != null && deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType.IsBallastControllingDevice();
													   }) > 0)));
							},
							ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection);
				}

				return this.processorSystemCollection;
			}
		}

		/// <summary>
		/// Gets or sets the ballast status.
		/// </summary>
		public BallastStatus SelectedBallastStatus
		{
			get
			{
				return this.selectedBallastStatus;
			}

			set
			{
				// Only a changed value is published, as the payload of a fetch-ballast-status
				// communication event; setting the same status again publishes nothing.
				if (this.selectedBallastStatus != value)
				{
					this.selectedBallastStatus = value;
					var uiEvent = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.FetchBallastStatus, this.selectedBallastStatus);
					this.EventMessenger.PublishUICommunicationEvent(uiEvent);
				}
			}
		}

		#endregion Public Members

		#region Overridden Methods

		/// <summary>
		/// Initialize called after construction, and after Unity has injected
		/// dependencies.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			// Published after base initialization so subscribers start from the unknown status;
			// because the setter only reacts to a change, nothing is sent if the field already
			// held that value.
			this.SelectedBallastStatus = BallastStatus.Unknown;
		}

		/// <summary>
		/// Configures the event subscriptions.
		/// </summary>
		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();
			// Close-project events count only when raised in the application context; the filter
			// lambda drops the rest.
			this.SubscribeToEvent<CloseProjectEvent, CloseProjectEventArgs>(this.OnCloseProject, (args) => args.UIContext == UIContext.Application, false);
			// Action changes come in unfiltered; DiagnosticsActionChanged decides from the tab
			// state whether to act or only record the action.
			this.SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged, null, false);
		}

		/// <summary>
		/// This method is called when an object is selected in the UI
		/// </summary>
		/// param name="eventArguments">Event Arguments</param>
		protected override void OnObjectSelected(UIEventArgs eventArguments)
		{
			// Only an application-context selection of the diagnostics main tab starts work, and
			// it does so before the base handler runs.
			if (eventArguments.UIContext == UIContext.Application)
			{
				ApplicationMainTab selectedTab = eventArguments.Data as ApplicationMainTab;
				if (selectedTab != null)
				{
					if (selectedTab == ApplicationMainTab.Diagnostics)
					{
						this.OnDiagnosticsTabSelected(eventArguments);
					}
				}
			}

			base.OnObjectSelected(eventArguments);
		}

		/// <summary>
		/// This method is called when an object is deselected in the UI
		/// </summary>
		/// param name="eventArguments">Event Arguments</param>
		protected override void OnObjectDeSelected(UIEventArgs eventArguments)
		{
			// Here the base handler runs first, and stopping follows only for the diagnostics main
			// tab in the application context.
			base.OnObjectDeSelected(eventArguments);

			if (eventArguments.UIContext == UIContext.Application)
			{
				ApplicationMainTab selectedTab = eventArguments.Data as ApplicationMainTab;
				if (selectedTab != null)
				{
					if (selectedTab == ApplicationMainTab.Diagnostics)
					{
						this.OnDiagnosticsTabDeSelected(eventArguments);
					}
				}
			}
		}

		/// <summary>
		/// Called when application is disposed.
		/// </summary>
		protected override void OnDispose()
		{
			// The wait timer is disposed whatever the state of the stop source, so its callback
			// does not run against a disposed view model.
			if (this.diagnosticsWaitTimer != null)
			{
				this.diagnosticsWaitTimer.Dispose();
				this.diagnosticsWaitTimer = null;
			}
			// Then all three jobs are told to stop; cancellation is cooperative, so a running loop
			// ends at its next token check.
			this.DiagnosticsStopCommandCancelToken();
			this.DiagnosticsCommandCancelToken();
			this.RuntimePropertiesCancelToken();
			base.OnDispose();
		}

		#endregion Overridden Methods

		#region Private Members

		#region Events

		/// <summary>
		/// Called when the diagnostics action gets changed.
		/// </summary>
		/// <param name="eventArgs">The event arguments.</param>
		private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
		{
			// A null action is recorded without starting or stopping anything. While the tab is
			// hidden, an action is only stored, so OnDiagnosticsTabSelected can act on it later.
			if (eventArgs.Data != null && this.isDiagnosticsTabSelected)
			{
				if (eventArgs.Data == DiagnosticsAction.DiagnoseBallasts)
				{
					// The processor system list is refreshed first, so a system is selected before
					// StartDiagnosticsForBallasts looks for a link node in it.
					RefreshProcessorSystem();
					this.StartDiagnosticsForBallasts();
				}
				else
				{
					// Any other action cancels the command pass and launches the stop job.
					this.AbortDiagnosticsThreadAndSendStopCommand();
				}
			}

			// Stored even when the tab is hidden, so the tab selection and deselection handlers
			// see the latest action.
			this.currentDiagnosticsAction = eventArgs.Data;
		}

		/// <summary>
		/// Called When Diagnostics tab is selected
		/// </summary>
		private void OnDiagnosticsTabSelected(UIEventArgs args)
		{
			// Set before any work starts, so action changes arriving from now on are acted on
			// rather than only stored.
			this.isDiagnosticsTabSelected = true;
			if (this.currentDiagnosticsAction == DiagnosticsAction.DiagnoseBallasts)
			{
				this.RefreshProcessorSystem();
				this.StartDiagnosticsForBallasts();
			}
		}

		/// <summary>
		/// Refresh ProcessorSystem.
		/// </summary>
		private void RefreshProcessorSystem()
		{
			// Re-runs the filter against the current systems, because links and devices may have
			// changed since the collection was built.
			this.ProcessorSystemCollection.UpdateProperties();
			this.RaisePropertyChangedEvent(nameof(this.ProcessorSystemCollection));
			this.RaisePropertyChangedEvent(nameof(this.SelectedProcessorSystem));

			// Only an empty selection is replaced, with the first qualifying system; when none
			// qualifies, FirstOrDefault gives null and the setter sees no change.
			if (this.SelectedProcessorSystem == null)
			{
				this.SelectedProcessorSystem = this.ProcessorSystemCollection.FirstOrDefault();
			}

			// Tells listeners whether any system with a suitable link exists; for example, an
			// empty filtered collection sends false.
			bool subsytemWithProcessorExist = true;

			if (this.ProcessorSystemCollection.Count == 0)
			{
				subsytemWithProcessorExist = false;
			}

			var uiEvent = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.CheckSubsystemWithProcessors, subsytemWithProcessorExist);
			this.EventMessenger.PublishUICommunicationEvent(uiEvent);
		}

		/// <summary>
		/// Called when Diagnostics tab is de-selected.
		/// </summary>
		private void OnDiagnosticsTabDeSelected(UIEventArgs args)
		{
			// Cleared first, so later action changes are only stored. Running work is stopped only
			// if ballast diagnosis was the active action.
			this.isDiagnosticsTabSelected = false;
			if (this.currentDiagnosticsAction == DiagnosticsAction.DiagnoseBallasts)
			{
				this.AbortDiagnosticsThreadAndSendStopCommand();
			}
		}

		/// <summary>
		/// Called when project is closed.
		/// </summary>
		/// <param name="args">The arguments.</param>
		private void OnCloseProject(UICommunicationEventArgs args)
		{
			// Runs only while ballast diagnosis is active on a visible tab. Unlike tab
			// deselection, this also cancels the one-time runtime-properties job.
			if (this.isDiagnosticsTabSelected && this.currentDiagnosticsAction == DiagnosticsAction.DiagnoseBallasts)
			{
				this.RuntimePropertiesCancelToken();
				this.AbortDiagnosticsThreadAndSendStopCommand();
			}
		}

		#endregion Events

		#region Diagnostics

		/// <summary>
		/// Starts the diagnostics for ballasts.
		/// </summary>
		private void StartDiagnosticsForBallasts()
		{
			// Cancelling the stop source turns every later DisposeDiagnosticsTimer call that
			// passes it into a no-op until a new stop job creates a fresh source, because that
			// method skips cancelled sources.
			this.DiagnosticsStopCommandCancelToken();
			// The jobs are launched before the selection check below, so the tree selection is
			// corrected while they run.
			this.StartDiagnosticsThreads();
			LinkNodeModelView linkNodeModelView = this.SelectedNode as LinkNodeModelView;

			// The first link node is reselected when nothing is selected, when the selection is
			// not a link node, or when its link type does not apply to ballast verification.
			if (linkNodeModelView == null || this.SelectedNode == null || (linkNodeModelView != null && !linkNodeModelView.LinkType.IsApplicableForVerifyBallasts()))
			{
				this.SelectFirstLinkNode();
			}
		}

		/// <summary>
		/// This method is called when the processor system is selected
		/// from the combobox.
		/// </summary>
		/// <param name="eventArguments">Event Arguments</param>
		protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
		{
			//Refresh the bottom island
			this.RaisePropertyChangedEvent(nameof(this.RootAreaModelView));
			// Both notifications make the tree rebind to the current root area and its areas view.
			this.RaisePropertyChangedEvent(nameof(this.AreasCollectionView));

			//Select the first link node
			if (this.Initialized)
			{
				// Skipped until Initialize has run, so no link is chosen during setup.
				this.SelectFirstLinkNode();
			}
		}

		/// <summary>
		/// Aborts the diagnostics thread and sends stop command.
		/// </summary>
		private void AbortDiagnosticsThreadAndSendStopCommand()
		{
			// The command pass is cancelled first, so it stops marking and querying before the
			// stop job runs.
			this.DiagnosticsCommandCancelToken();

			//Send Diagnostics Stop command
			this.diagnosticsStopCommandCancellationToken = new CancellationTokenSource();
			// The task is not awaited. The lambda reads the stop source from the field when it
			// runs, and the stop job does nothing except dispose the wait timer.
			var sendStopCommand = Task.Run(() =>
			{
				this.SendStopCommandForDiagnostics(this.diagnosticsStopCommandCancellationToken);
			});
		}

		/// <summary>
		/// Gets the list of areas containing required links.
		/// </summary>
		/// <param name="enclosureModelViewList">The enclosure model view list.</param>
		/// <returns>List area model view list.</returns>
		private List<AreaModelView> GetListOfAreasContainingRequiredLinks(List<EnclosureModelView> enclosureModelViewList)
		{
			// Starts from the distinct areas that directly hold the enclosures.
			List<AreaModelView> visibleAreaList = enclosureModelViewList.Select(p => p.ParentModelView as AreaModelView).Distinct().ToList();
			List<AreaModelView> listAreas = new List<AreaModelView>();

			foreach (AreaModelView area in visibleAreaList)
			{
				listAreas.Add(area);
				// Climbs each non-root area's ancestors and adds them, stopping at the root, which
				// the climb never adds, or at an ancestor already listed. For enclosures in areas
				// C and D, both under B under root R, the result is C, B, D, because D's climb
				// stops at B.
				if (!area.IsRoot)
				{
					var parent = area.ParentAreaModelView;
					while (!parent.IsRoot)
					{
						if (listAreas.Contains(parent))
						{
							break;
						}
						
						listAreas.Add(parent);
						parent = parent.ParentAreaModelView;
					}
				}
			}

			return listAreas;
		}

		/// <summary>
		/// Starts the diagnostics thread.
		/// </summary>
		private void StartDiagnosticsThreads()
		{
			// Only the first start runs the full reset-and-query job. Every later start only
			// recomputes cached response states, synchronously on the calling thread.
			if (this.isTabLoadedForFirstTime)
			{
				this.isTabLoadedForFirstTime = false;
				this.runtimePropertiesCancellationToken = new CancellationTokenSource();
				var initializeRuntimeProperties = Task.Run(() =>
				{
					this.InitializeRuntimeProperties(this.runtimePropertiesCancellationToken);
				});
			}
			else
			{
				this.RefreshHierarchy();
			}

			// The previous command pass is cancelled before its source is replaced, so it stops at
			// its next token check while the new pass starts.
			this.DiagnosticsCommandCancelToken();

			//Send Diagnostics command
			var commandCancellationToken = new CancellationTokenSource();
			this.diagnsoticsCommandCancellationToken = commandCancellationToken;
			var sendCommand = Task.Run(() =>
			{
				this.SendCommandForDiagnostics(commandCancellationToken);
			});
		}

		/// <summary>
		/// Initializes all the runtime properties. Happens only once, when tab is loaded for the first time.
		/// </summary>
		/// <param name="cancellationTokenSource">Cancellation token source.</param>
		private void InitializeRuntimeProperties(CancellationTokenSource cancellationTokenSource)
		{
			// Does nothing when offline, when already cancelled, or when there is no root area.
			// Otherwise it gathers the objects, resets their states, and then asks each one to
			// refresh from the live system.
			if (GulliverConfiguration.Instance.IsCommunicationModeOnline && !cancellationTokenSource.IsCancellationRequested && this.RootAreaModelView != null)
			{
				List<LinkNodeModelView> listOfQSAndDbiLinks = this.GetQSAndDbiLinkNodes();

				// Ballast-controlling devices are taken from the devices on the links' assigned
				// links.
				List<EnclosureDeviceModelView> ballastsControllingDevices = this.GetBallastControllingDevices(listOfQSAndDbiLinks);
				
				// A cancellation between lookup stages throws OperationCanceledException out of
				// the pool task; the later stages check IsCancellationRequested and simply skip.
				cancellationTokenSource.Token.ThrowIfCancellationRequested();
				// Processors owning the assigned links, then the enclosures holding those
				// processors, then their areas plus ancestors, each without duplicates.
				List<ProcessorModelView> visibleProcessorList = listOfQSAndDbiLinks.Select(p => p.LinkAssignedTo.ProcessorModelView).Distinct().ToList();

				List<EnclosureModelView> visibleEnclosureList = visibleProcessorList.Select(p => p.ParentModelView as EnclosureModelView).Distinct().ToList();

				cancellationTokenSource.Token.ThrowIfCancellationRequested();
				List<AreaModelView> visibleAreaList = this.GetListOfAreasContainingRequiredLinks(visibleEnclosureList);
				// Ballasts reached through the ballast-type link nodes of those devices.
				List<EnclosureDeviceModelView> visibleBallasts = GetBallastsInEnclosureDevices(ballastsControllingDevices);

				// The UpdateDeviceResponseState caches the value of DeviceResponseState. Hence, querying the
				// properties before calling this method will cause a change notification to be fired when
				// the value is updated.
				if (!cancellationTokenSource.IsCancellationRequested)
				{
					foreach (EnclosureDeviceModelView enclosureModelView in ballastsControllingDevices)
					{
						enclosureModelView.DeviceResponseStateForBallasts = DeviceResponseStateEnum.Default;
					}
				}

				if (!cancellationTokenSource.IsCancellationRequested)
				{
					foreach (EnclosureDeviceModelView ballast in visibleBallasts)
					{
						foreach (LinkNodeModelView linkNode in ballast.LinkNodeModelViewCollection)
						{
							// Each ballast link node shows Retrieving until its refresh or the
							// timeout handler updates it; that handler settles only nodes still in
							// this state.
							linkNode.BallastStatus = BallastStatus.Retrieving;
						}
					}
				}

				if (!cancellationTokenSource.IsCancellationRequested)
				{
					// Processors, enclosures, areas and the links' assigned objects are reset to
					// Default in that order. The timeout handler treats Default as not yet
					// answered.
					foreach (ProcessorModelView processor in visibleProcessorList)
					{
						processor.DeviceResponseStateForBallasts = DeviceResponseStateEnum.Default;
					}
				}

				if (!cancellationTokenSource.IsCancellationRequested)
				{
					foreach (EnclosureModelView enclosureModelView in visibleEnclosureList)
					{
						enclosureModelView.DeviceResponseStateForBallasts = DeviceResponseStateEnum.Default;
					}
				}

				if (!cancellationTokenSource.IsCancellationRequested)
				{
					foreach (AreaModelView areaModelView in visibleAreaList)
					{
						areaModelView.DeviceResponseStateForBallasts = DeviceResponseStateEnum.Default;
					}
				}

				if (!cancellationTokenSource.IsCancellationRequested)
				{
					foreach (LinkNodeModelView linkNode in listOfQSAndDbiLinks)
					{
						linkNode.LinkAssignedTo.DeviceResponseStateForBallasts = DeviceResponseStateEnum.Default;
					}
				}

				// GetBallastsInEnclosureDevices does not query device response and processor response. Hence, The value for DeviceResponseState
				// is not cached prior to RefreshDeviceState().
				foreach (EnclosureDeviceModelView enclosureModelView in ballastsControllingDevices)
				{
					if (!cancellationTokenSource.IsCancellationRequested)
					{
						// Refresh requests follow the same order as the resets. The token is
						// checked before each item and also passed into each call.
						enclosureModelView.RefreshDeviceState(cancellationTokenSource.Token);
					}
				}

				foreach (EnclosureDeviceModelView ballast in visibleBallasts)
				{
					foreach (LinkNodeModelView linkNode in ballast.LinkNodeModelViewCollection)
					{
						if (!cancellationTokenSource.IsCancellationRequested)
						{
							linkNode.RefreshBallastAndLampStatus(cancellationTokenSource.Token);
						}
					}
				}

				foreach (ProcessorModelView processor in visibleProcessorList)
				{
					if (!cancellationTokenSource.IsCancellationRequested)
					{
						processor.RefreshBallastState(cancellationTokenSource.Token);
					}
				}

				foreach (EnclosureModelView enclosureModelView in visibleEnclosureList)
				{
					if (!cancellationTokenSource.IsCancellationRequested)
					{
						enclosureModelView.RefreshBallastState(cancellationTokenSource.Token);
					}
				}

				foreach (AreaModelView areaModelView in visibleAreaList)
				{
					if (!cancellationTokenSource.IsCancellationRequested)
					{
						areaModelView.RefreshBallastState(cancellationTokenSource.Token);
					}
				}

				foreach (LinkNodeModelView linkNode in listOfQSAndDbiLinks)
				{
					if (!cancellationTokenSource.IsCancellationRequested)
					{
						// Last, each link's assigned object refreshes its own ballast state.
						linkNode.LinkAssignedTo.RefreshBallastState(cancellationTokenSource.Token);
					}
				}
			}
		}

		/// <summary>
		/// Refresh tree taking current selection into account. 
		/// </summary>
		private void RefreshHierarchy()
		{
			// Uses the same objects as the first-run job, but without a token, resets or live
			// queries; each object only recomputes its cached ballast response state.
			if (GulliverConfiguration.Instance.IsCommunicationModeOnline && this.RootAreaModelView != null)
			{
				List<LinkNodeModelView> listOfQSAndDbiLinks = this.GetQSAndDbiLinkNodes();

				List<EnclosureDeviceModelView> ballastsControllingDevices = this.GetBallastControllingDevices(listOfQSAndDbiLinks);
				List<ProcessorModelView> visibleProcessorList = listOfQSAndDbiLinks.Select(p => p.LinkAssignedTo.ProcessorModelView).Distinct().ToList();
				List<EnclosureModelView> visibleEnclosureList = visibleProcessorList.Select(p => p.ParentModelView as EnclosureModelView).Distinct().ToList();
				List<AreaModelView> visibleAreaList = this.GetListOfAreasContainingRequiredLinks(visibleEnclosureList);

				foreach (EnclosureDeviceModelView enclosureModelView in ballastsControllingDevices)
				{
					enclosureModelView.UpdateDeviceResponseStateForBallasts();
				}

				foreach (ProcessorModelView processor in visibleProcessorList)
				{
					processor.UpdateDeviceResponseStateForBallasts();
				}

				foreach (EnclosureModelView enclosureModelView in visibleEnclosureList)
				{
					enclosureModelView.UpdateDeviceResponseStateForBallasts();
				}

				foreach (AreaModelView areaModelView in visibleAreaList)
				{
					areaModelView.UpdateDeviceResponseStateForBallasts();
				}

				foreach (LinkNodeModelView linkNode in listOfQSAndDbiLinks)
				{
					linkNode.LinkAssignedTo.UpdateDeviceResponseStateForBallasts();
				}
			}
		}

		/// <summary>
		/// Sends the stop command for diagnostics.
		/// </summary>
		private void SendStopCommandForDiagnostics(CancellationTokenSource cancellationTokenSource)
		{
			// This is the stop job's whole work. If a new start has already cancelled this source,
			// the timer is kept.
			this.DisposeDiagnosticsTimer(cancellationTokenSource);
		}

		/// <summary>
		/// Gets the QS and DBI link nodes.
		/// </summary>
		/// <returns>List of QS and DBI link nodes.</returns>
		private List<LinkNodeModelView> GetQSAndDbiLinkNodes()
		{
			// Combines the leaf areas in the root's area collection with the leaf descendants of
			// the non-leaf ones, with Union removing areas reached both ways. It then walks
			// enclosures, processors and link nodes, keeping assigned links whose type applies to
			// diagnostics.
			return this.RootAreaModelView.AreaModelViewCollection
				.Where(p => p.IsLeaf).ToList().Union(this.RootAreaModelView.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList))
				.SelectMany(p => p.EnclosureModelViewCollection)
				.SelectMany(p => p.ProcessorModelViewCollection)
				.SelectMany(p => p.LinkNodeModelViewCollection)
				.Where(p => p.LinkType.IsApplicableForDiagnostics() && p.LinkAssignedTo != null).ToList();
		}

		/// <summary>
		/// Gets the ballasts in the given enclosures.
		/// </summary>
		/// <param name="enclosureDevices">The enclosure devices.</param>
		/// <returns>List of Ballasts.</returns>
		private List<EnclosureDeviceModelView> GetBallastsInEnclosureDevices(List<EnclosureDeviceModelView> enclosureDevices)
		{
			// From each device's assigned ballast-type link nodes, takes the devices assigned to
			// that link and keeps only the two enclosure device types tested below. The Cast
			// requires every kept device model view to be an EnclosureDeviceModelView.
			return enclosureDevices.SelectMany(device => device.LinkNodeModelViewCollection).Where(linkNode => linkNode.LinkAssignedTo != null && linkNode.IsLinkTypeBallast).SelectMany(q => q.LinkAssignedTo.AssignedDeviceNodes).Where(
				p =>
				{
					DeviceModelViewBase deviceModelView = p.DeviceModelView as DeviceModelViewBase;
					return deviceModelView != null && deviceModelView.EnclosureDeviceInfo != null && (deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.VivePro || deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QuantumLoadModule);
				}).Select(p => p.DeviceModelView).Cast<EnclosureDeviceModelView>().ToList();
		}

		/// <summary>
		/// Gets the ballast controlling devices.
		/// </summary>
		/// <param name="linkNodeModelViewList">The link node model view list.</param>
		/// <returns>List of Ballast Controlling Devices.</returns>
		private List<EnclosureDeviceModelView> GetBallastControllingDevices(List<LinkNodeModelView> linkNodeModelViewList)
		{
			// Flattens every device node on the links' assigned links and keeps the
			// ballast-controlling ones. No Distinct is applied, so the result holds one entry per
			// device node found.
			return linkNodeModelViewList.SelectMany(p => p.DeviceNodesOnAssignedLink).Where(
			p =>
			{
				DeviceModelViewBase deviceModelView = p.DeviceModelView as DeviceModelViewBase;
				return deviceModelView != null && deviceModelView.EnclosureDeviceInfo != null && deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType.IsBallastControllingDevice();
			}).Select(p => p.DeviceModelView).Cast<EnclosureDeviceModelView>().ToList();
		}

		/// <summary>
		/// Gets the loop nodes.
		/// </summary>
		/// <param name="linkNodeModelViewList">List of link node model views.</param>
		/// <returns>List of Loop Nodes.</returns>
		private List<LinkNodeModelView> GetLoopNodes(List<LinkNodeModelView> linkNodeModelViewList)
		{
			// Uses the same ballast-controlling filter as GetBallastControllingDevices, but
			// returns those devices' own ballast-type link nodes. These loops are reset and
			// refreshed by the command pass and the timeout handler.
			return linkNodeModelViewList.SelectMany(linkNode => linkNode.DeviceNodesOnAssignedLink)
				.Where(node =>
				{
					DeviceModelViewBase deviceModelView = node.DeviceModelView as DeviceModelViewBase;
					return deviceModelView != null && deviceModelView.EnclosureDeviceInfo != null && deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType.IsBallastControllingDevice();
				})
				.SelectMany(r => r.DeviceModelView.LinkNodeModelViewCollection)
				.Where(loop => loop.IsLinkTypeBallast).ToList();
		}

		/// <summary>
		/// Sends the command for diagnostics.
		/// </summary>
		private void SendCommandForDiagnostics(CancellationTokenSource cancellationTokenSource)
		{
			// In case, previous stop command is not complete.
			this.DisposeDiagnosticsTimer(this.diagnosticsStopCommandCancellationToken);
			// Same guards as the first-run job. Cancellation throws between the lookups and only
			// skips work after them.
			if (GulliverConfiguration.Instance.IsCommunicationModeOnline && !cancellationTokenSource.IsCancellationRequested && this.RootAreaModelView != null)
			{
				List<LinkNodeModelView> listOfQSAndDbiLinks = this.GetQSAndDbiLinkNodes();

				cancellationTokenSource.Token.ThrowIfCancellationRequested();
				List<LinkNodeModelView> loopNodes = this.GetLoopNodes(listOfQSAndDbiLinks);

				cancellationTokenSource.Token.ThrowIfCancellationRequested();
				List<EnclosureDeviceModelView> visibleBallasts = GetBallastsInEnclosureDevices(this.GetBallastControllingDevices(listOfQSAndDbiLinks));

				// Every loop's assigned object is reset to Default and every ballast link node is
				// set to Retrieving before any request goes out, so the timeout handler can tell
				// which ones are still unanswered.
				if (!cancellationTokenSource.IsCancellationRequested)
				{
					foreach (LinkNodeModelView loopNode in loopNodes)
					{
						loopNode.LinkAssignedTo.DeviceResponseStateForBallasts = DeviceResponseStateEnum.Default;
					}
				}

				if (!cancellationTokenSource.IsCancellationRequested)
				{
					foreach (EnclosureDeviceModelView ballast in visibleBallasts)
					{
						foreach (LinkNodeModelView ballastLinkNode in ballast.LinkNodeModelViewCollection)
						{
							ballastLinkNode.BallastStatus = BallastStatus.Retrieving;
						}
					}
				}

				foreach (LinkNodeModelView loopNode in loopNodes)
				{
					if (!cancellationTokenSource.IsCancellationRequested)
					{
						loopNode.LinkAssignedTo.RefreshBallastState(cancellationTokenSource.Token);
					}
				}

				foreach (EnclosureDeviceModelView ballast in visibleBallasts)
				{
					foreach (LinkNodeModelView ballastLinkNode in ballast.LinkNodeModelViewCollection)
					{
						if (!cancellationTokenSource.IsCancellationRequested)
						{
							ballastLinkNode.RefreshBallastAndLampStatus(cancellationTokenSource.Token);
						}
					}
				}

				if (!cancellationTokenSource.IsCancellationRequested)
				{
					// Set the timer to give the ballast response time
					if (this.diagnosticsWaitTimer != null)
					{
						this.diagnosticsWaitTimer.Dispose();
					}

					this.diagnosticsWaitTimer = new Timer(this.DiagnosticsCommandTimeOut);
					// One-shot: due after 5000 ms, with period Timeout.Infinite, so the callback
					// runs once on a pool thread. The timer is armed only if the pass ended
					// without cancellation.
					this.diagnosticsWaitTimer.Change(CommandTimeOutInterval, Timeout.Infinite);
				}
			}
		}

		/// <summary>
		/// Called when diagnostics time out happens.
		/// </summary>
		/// <param name="stateObject">Unused bit, but needed for callback.</param>
		private void DiagnosticsCommandTimeOut(object stateObject)
		{
			// Disposes the timer that just fired, provided the stop source exists and is not
			// cancelled.
			this.DisposeDiagnosticsTimer(this.diagnosticsStopCommandCancellationToken);
			// Nothing is settled when there is no root area or no selected processor system.
			if (this.RootAreaModelView != null && this.SelectedProcessorSystem != null)
			{
				// Query Link, Ballast and Processor.
				List<LinkNodeModelView> visibleLinks = this.GetQSAndDbiLinkNodes().Where(p => p.DeviceNodesOnAssignedLink.Count > 0).ToList();
				// Only links whose assigned link carries devices are considered, and only
				// ballast-controlling devices still at Default are updated.
				List<EnclosureDeviceModelView> visibleBallasts = this.GetBallastControllingDevices(visibleLinks);

				foreach (EnclosureDeviceModelView ballast in visibleBallasts.Where(p => p.DeviceResponseStateForBallasts == DeviceResponseStateEnum.Default))
				{
					ballast.UpdateDeviceResponseStateForBallasts();
				}

				// Only ballast link nodes still Retrieving, that is, those with no status since
				// the command pass, are settled.
				foreach (LinkNodeModelView linkNode in this.GetBallastsInEnclosureDevices(visibleBallasts).SelectMany(ballast => ballast.LinkNodeModelViewCollection).Where(linkNode => linkNode.BallastStatus == BallastStatus.Retrieving).ToList())
				{
					linkNode.UpdateBallastStatus();
				}

				// Processors, and then their enclosures, still at Default are updated, each list
				// without duplicates.
				List<ProcessorModelView> visibleProcessor = visibleLinks.Select(p => p.LinkAssignedTo.ProcessorModelView).Distinct().Where(p => p.DeviceResponseStateForBallasts == DeviceResponseStateEnum.Default).ToList();

				foreach (ProcessorModelView processor in visibleProcessor)
				{
					processor.UpdateDeviceResponseStateForBallasts();
				}

				foreach (EnclosureModelView enclosureModelView in visibleProcessor.Select(p => p.ParentModelView as EnclosureModelView).Distinct().Where(p => p.DeviceResponseStateForBallasts == DeviceResponseStateEnum.Default).ToList())
				{
					enclosureModelView.UpdateDeviceResponseStateForBallasts();
				}

				// Areas come from the whole model view cache, not only those holding links, so
				// every area still at Default is updated.
				foreach (AreaModelView areaModelView in ModelViewCache.GetAllModelViewsByType(typeof(AreaModelView)).Cast<AreaModelView>().Where(p => p.DeviceResponseStateForBallasts == DeviceResponseStateEnum.Default).ToList())
				{
					areaModelView.UpdateDeviceResponseStateForBallasts();
				}

				// Set the Device Response State for Links
				List<LinkNodeModelView> linkNodeModelViewList = this.GetQSAndDbiLinkNodes();
				// A link still at Default whose processor answered positively is marked NoFault
				// directly; otherwise the link computes its own state. For example, a link on a
				// processor with ResponseReceived (007 sets it when the processor answers) ends as NoFault even if none of its
				// devices replied.
				foreach (LinkNodeModelView linkNode in linkNodeModelViewList.Where(p => p.LinkAssignedTo.DeviceResponseStateForBallasts == DeviceResponseStateEnum.Default))
				{
					if (linkNode.LinkAssignedTo.ProcessorModelView != null && linkNode.LinkAssignedTo.ProcessorModelView.ResponseReceived == DeviceResponseStateEnum.ResponseReceived)
					{
						linkNode.LinkAssignedTo.DeviceResponseStateForBallasts = DeviceResponseStateEnum.NoFault;
					}
					else
					{
						linkNode.LinkAssignedTo.UpdateDeviceResponseStateForBallasts();
					}
				}

				// Loops follow the same rule through their device's controlling processor, but
				// this runs for every loop, whatever its current state.
				foreach (LinkNodeModelView loopNode in this.GetLoopNodes(linkNodeModelViewList))
				{
					if (loopNode.DeviceModelView.ControllingProcessor != null && loopNode.DeviceModelView.ControllingProcessor.ResponseReceived == DeviceResponseStateEnum.ResponseReceived)
					{
						loopNode.LinkAssignedTo.DeviceResponseStateForBallasts = DeviceResponseStateEnum.NoFault;
					}
					else
					{
						loopNode.LinkAssignedTo.UpdateDeviceResponseStateForBallasts();
					}
				}
			}
		}

		/// <summary>
		/// Selects the first link node.
		/// </summary>
		private void SelectFirstLinkNode()
		{
			// When no suitable link exists, the current selection is kept.
			LinkNodeModelView linkNodeModelView = this.GetFirstLinkNode();

			if (linkNodeModelView != null)
			{
				this.SelectedNode = linkNodeModelView;
				// Besides storing the node as SelectedNode, marks it selected in this view model's
				// UI context.
				this.SelectedNode.IsSelected[this.UIContext] = true;
			}
		}

		/// <summary>
		/// Gets the first link node used for diagnostics.
		/// </summary>
		/// <returns>The first link node.</returns>
		private LinkNodeModelView GetFirstLinkNode()
		{
			LinkNodeModelView linkNodeModelView = null;

			if (this.SelectedProcessorSystem != null)
			{
				// Walks the selected system's processors, their assigned diagnostics links, the
				// ballast-controlling devices on those links, and those devices' ballast-type link
				// nodes. It returns the first match in collection order, or null.
				linkNodeModelView = this.SelectedProcessorSystem.ProcessorModelViewCollection
					   .SelectMany(p => p.LinkNodeModelViewCollection)
					   .Where(p => p.LinkType.IsApplicableForDiagnostics() && p.LinkAssignedTo != null)
					   .SelectMany(q => q.DeviceNodesOnAssignedLink)
					   .Where(node =>
					   {
						   DeviceModelViewBase deviceModelView = node.DeviceModelView as DeviceModelViewBase;
						   return deviceModelView != null && deviceModelView.EnclosureDeviceInfo != null && deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType.IsBallastControllingDevice();
					   })
					   .SelectMany(r => r.DeviceModelView.LinkNodeModelViewCollection)
					   .Where(link => link.LinkType.IsLinkTypeBallast()).FirstOrDefault();
			}

			return linkNodeModelView;
		}

		/// <summary>
		/// Disposes the diagnostics timer.
		/// </summary>
		private void DisposeDiagnosticsTimer(CancellationTokenSource cancellationTokenSource)
		{
			// Disposes only when a timer exists and the given source is non-null and not
			// cancelled; a null or cancelled source leaves the timer running. Clearing the field
			// makes the next call do nothing.
			if (this.diagnosticsWaitTimer != null && cancellationTokenSource != null
				 && !cancellationTokenSource.IsCancellationRequested)
			{
				this.diagnosticsWaitTimer.Dispose();
				this.diagnosticsWaitTimer = null;
			}
		}

		/// <summary>
		/// Diagnostics stop command cancel token.
		/// </summary>
		private void DiagnosticsStopCommandCancelToken()
		{
			// Cancels only a live source; a null or already-cancelled source is left alone, so
			// repeated calls do nothing. The source is neither disposed nor replaced here.
			if (this.diagnosticsStopCommandCancellationToken != null &&
				!this.diagnosticsStopCommandCancellationToken.IsCancellationRequested)
			{
				this.diagnosticsStopCommandCancellationToken.Cancel();
			}
		}

		/// <summary>
		/// Diagnostics  command cancel token.
		/// </summary>
		private void DiagnosticsCommandCancelToken()
		{
			// Same rule for the command pass source; the pass stops at its next token check.
			if (this.diagnsoticsCommandCancellationToken != null &&
				!this.diagnsoticsCommandCancellationToken.IsCancellationRequested)
			{
				this.diagnsoticsCommandCancellationToken.Cancel();
			}
		}

		/// <summary>
		/// Runtime properties cancel token.
		/// </summary>
		private void RuntimePropertiesCancelToken()
		{
			// Same rule for the one-time runtime-properties job's source.
			if (this.runtimePropertiesCancellationToken != null &&
				!this.runtimePropertiesCancellationToken.IsCancellationRequested)
			{
				this.runtimePropertiesCancellationToken.Cancel();
			}
		}

		#endregion Diagnostics

		#endregion Private Members
	}
}
