/*
 * Watches device use on the links of the processors in the project's first processor system and
 * drives the processor pane's warnings. Initialize hooks a listener on each processor, loads the
 * CCA and CCX limits from a feature flag and watches the processor collection. Link-updated,
 * import-summary and add-processor events run GetProcessorWarningVisiblityState, which picks the
 * last used processor, works out its free link slots and calls UpdateSystemLimitValues for the
 * project-wide counts. ShouldAddAnotherProcessor keeps whatever value was last assigned and
 * computes a value only before the first assignment. Every read uses
 * ProcessorSystemsCollection[0], so at least one processor system must exist.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Input;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;

    /// <summary>
    /// Class which holds view model for <see cref="DeviceLinkSummaryView"/>
    /// </summary>
    public class DeviceLinkSummaryViewModel : ViewModelBase
    {
        /// <summary>
        /// Represents the selected processor
        /// </summary>
        private ProcessorModelView selectedProcessor = null;

        /// <summary>
        /// Represents whether system level device count warning container is visisble
        /// </summary>
        private bool containsSystemLevelDeviceLimitWarning = false;

        /// <summary>
        /// Represents whether another processor can be added
        /// </summary>
        private bool? shouldAddAnotherProcessor = null;

        /// <summary>
        /// Represents the Processor collection view
        /// </summary>
        private CollectionView processorCollectionView = null;

        /// <summary>
        /// Gets the processor collection view
        /// </summary>
        public CollectionView ProcessorCollectionView
        {
            get
            {
                // The view is built over a ToList copy, so it does not follow later additions or
                // removals; the collection-change handler discards it so that it is rebuilt.
                if (this.processorCollectionView == null)
                {
                    this.processorCollectionView = CollectionViewSource.GetDefaultView(ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection.ToList()) as CollectionView;

                    // Processors are grouped by their parent's name and sorted by Id within each
                    // group; the null check below covers a default view that is not a
                    // CollectionView.
                    var processorGroup = new PropertyGroupDescription("ParentModelView.Name");
                    var processorSort = new SortDescription(nameof(ProcessorModelView.Id), ListSortDirection.Ascending);

                    if (this.processorCollectionView != null)
                    {
                        this.processorCollectionView.GroupDescriptions.Clear();
                        this.processorCollectionView.SortDescriptions.Clear();
                        this.processorCollectionView.GroupDescriptions.Add(processorGroup);
                        this.processorCollectionView.SortDescriptions.Add(processorSort);
                    }
                }

                return this.processorCollectionView;
            }
        }

        /// <summary>
        /// Gets the processor count
        /// </summary>
        public int ProcessorCount
        {
            // Reads the live collection, not the snapshot behind ProcessorCollectionView.
            get { return ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection.Count; }
        }

        /// <summary>
        /// Gets the selected processor.
        /// </summary>
        public ProcessorModelView SelectedProcessor
        {
            get
            {
                return this.selectedProcessor;
            }

            private set
            {
                // Notifies only on a real change, so setting the same processor again raises
                // nothing.
                if (this.selectedProcessor != value)
                {
                    this.selectedProcessor = value;
                    RaisePropertyChangedEvent(nameof(this.SelectedProcessor));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to add another processor.
        /// </summary>
        public bool ShouldAddAnotherProcessor
        {
            get
            {
                // Before the first assignment each read runs the full computation, including its
                // side effects on SelectedProcessor, AvailableDeviceLimitOnLink and the system
                // counts.
                return this.shouldAddAnotherProcessor ?? this.GetProcessorWarningVisiblityState();
            }

            set
            {
                this.shouldAddAnotherProcessor = value;

                RaisePropertyChangedEvent(nameof(this.ShouldAddAnotherProcessor));
                // FirstProcessorAreaModelView is raised as well, so bindings that depend on it are
                // read again whenever this flag changes.
                RaisePropertyChangedEvent(nameof(this.FirstProcessorAreaModelView));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show system level device count warning text in warning
        /// container of the Processor Pane.
        /// </summary>
        public bool ShowSystemLevelDeviceLimitWarning
        {
            get
            {
                return this.containsSystemLevelDeviceLimitWarning;
            }

            set
            {
                this.containsSystemLevelDeviceLimitWarning = value;
                RaisePropertyChangedEvent(nameof(this.ShowSystemLevelDeviceLimitWarning));
            }
        }

        /// <summary>
        /// Gets the first processor area model view
        /// Binding to a property rather than hard coding inside of the view to allow for changes/decouple it.
        /// </summary>
        public AreaModelView FirstProcessorAreaModelView
        {
            // The ?. guards only a null collection; an empty collection makes First throw.
            get { return ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection?.First()?.AreaModelView; }
        }

        /// <summary>
        /// Gets or sets the available device limit for link.
        /// </summary>
        public int AvailableDeviceLimitOnLink { get; set; }

        /// <summary>
        /// Represents the total number of devices connect to all CCA links of all the processor in the project
        /// </summary>
        public int CCADeviceCount { get; private set; }

        /// <summary>
        /// Represents the total number of devices connect to all CCX links of all the processor in the project
        /// </summary>
        public int CCXDeviceCount { get; private set; }

        /// <summary>
        /// Represents whether any processor's CCA link connected devices count reaches CCA device count
        /// </summary>
        public bool IsAnyProcCCADeviceLimitAboutToReach { get; private set; }

        /// <summary>
        /// Represents whether any processor's CCX link connected devices count reaches CCX device count
        /// </summary>
        public bool IsAnyProcCCXDeviceLimitAboutToReach { get; private set; }

        /// <summary>
        /// Gets or sets the number of CCA devices supported on the RadioRa3 processor
        /// </summary>
        /// <remarks>
        /// Updated by the feature flag.
        /// </remarks>
        public int CCADeviceLimit { get; private set; } = 198;

        /// <summary>
        /// Gets or sets the number of CCX devices supported on the RadioRa3 processor
        /// </summary>
        /// <remarks>
        /// Updated by the feature flag.
        /// </remarks>
        public int CCXDeviceLimit { get; private set; } = 200;

        /// <summary>
        /// Gets the command to close.
        /// </summary>
        public ICommand CloseCommand { get; private set; }

        /// <summary>
        /// Gets the add new processor command.
        /// </summary>
        public ICommand AddNewProcessorCommand { get; private set; }

        /// <summary>
        /// Initializes the devicelink summary view model along with initial data.
        /// </summary>
        public override void Initialize()
        {
            // Listeners are hooked and limits loaded before the collection listener is added, so
            // later collection changes only need to rehook.
            base.Initialize();

            this.HookProcessorPropertyChangeEvents();
            this.GetDeviceLimit();
            this.AddCollectionChangeListener(ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection, this.OnProcessorCollectionChange);
        }

        /// <summary>
        /// Gets device limit for the CCA and CCX.
        /// </summary>
        private void GetDeviceLimit()
        {
            // The flag value must give exactly two entries, CCX first and CCA second;
            // ["150","180"] sets CCX to 150 and CCA to 180.
            string[] limitList = FeatureFlagUtilities.GetValues(FeatureFlagType.RadioRa3DeviceLimits.GetFeatureFlagValue())?.ToArray();

            if (limitList?.Length == 2)
            {
                // Both entries must parse; if either fails, neither limit changes and the defaults
                // stay.
                if (int.TryParse(limitList[0], out int ccx) && int.TryParse(limitList[1], out int cca))
                {
                    this.CCADeviceLimit = cca;
                    this.CCXDeviceLimit = ccx;
                    RaisePropertyChangedEvent(nameof(this.CCADeviceLimit));
                    RaisePropertyChangedEvent(nameof(this.CCXDeviceLimit));
                }
            }
        }

        /// <summary>
        /// Process the event of modelview property change
        /// </summary>
        /// <param name="e">The property change event arguments</param>
        private void ProcessorPropertyChanged(PropertyChangeEventArgs e)
        {
            string propertyName = e.Value.PropertyName;
            // A rename refreshes the view so that sorting and grouping are applied again.
            if (propertyName == nameof(ProcessorModelView.DeviceName))
            {
                this.ProcessorCollectionView.Refresh();
            }
            else if (propertyName == nameof(ProcessorModelView.AssignedDeviceCount))
            {
                // The returned flag is not stored here; only the method's side effects take hold
                // (selected processor, free slots, system counts).
                this.GetProcessorWarningVisiblityState();
            }
        }

        /// <summary>
        /// Handles the dispatching of property change events for gateways.
        /// </summary>
        /// <param name="e">Collection change event args for gateway collection</param>
        private void OnProcessorCollectionChange(CollectionChangeEventArgs e)
        {
            // Dropping the cached view and raising the change makes bindings rebuild it from the
            // current collection.
            this.processorCollectionView = null;

            RaisePropertyChangedEvent(nameof(this.ProcessorCollectionView));

            // Rehooking attaches listeners to processors that were just added; processors already
            // hooked are not doubled.
            this.HookProcessorPropertyChangeEvents();

            // The label cache is cleared before every processor raises ProcessorLabel, so bindings
            // that re-read the labels after an addition or removal do not get cached text.
            Project.Fetch().AutoLinkAssigmentManager.ClearLabelCache();
            ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection.ForEach(proc =>
            {
                proc.RaiseCallerPropertyChangedEvent(nameof(proc.ProcessorLabel));
            });
        }

        /// <summary>
        /// Updates processor level Model view data on Processor collection updation.
        /// </summary>
        private void HookProcessorPropertyChangeEvents()
        {
            ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection.ForEach(proc =>
            {
                // Removing before adding keeps exactly one subscription per processor across
                // repeated calls.
                this.RemovePropertyChangeListener(proc, this.ProcessorPropertyChanged);
                this.AddPropertyChangeListener(proc, this.ProcessorPropertyChanged);
            });
        }

        /// <summary>
        /// Configures the commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.CloseCommand = new DelegateCommand<object>(this.Close);
            this.AddNewProcessorCommand = new DelegateCommand<object>(this.AddNewProcessor);
        }

        /// <summary>
        /// Configures event subscriptions
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // ProcessorLinkUpdated and MyProjectsImportSummaryDialogLoaded share one handler, so
            // both recompute and store the add-processor flag.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.ProcessorLinkUpdated, (UICommunicationType)QuantumResiUICommunicationType.ProcessorLinkUpdated);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.CloseWarningMessage, (UICommunicationType)QuantumResiUICommunicationType.ProcessorWarningMessageClosed);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnPasteEnclosureDeviceCompleted, (UICommunicationType)QuantumResiUICommunicationType.PasteEnclosureDeviceCompleted);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.ProcessorLinkUpdated, (UICommunicationType)QuantumResiUICommunicationType.MyProjectsImportSummaryDialogLoaded);
        }

        private void OnPasteEnclosureDeviceCompleted(UIEventArgs args)
        {
            // After a paste, bindings read the first processor's area again.
            RaisePropertyChangedEvent(nameof(this.FirstProcessorAreaModelView));
        }

        /// <summary>
        /// Gets the processor warning visiblity state
        /// </summary>
        /// <returns>Returns whether a processor warning has to be shown in the Processors Pane.</returns>
        private bool GetProcessorWarningVisiblityState()
        {
            bool shouldShow = false;

            // First requires at least one processor system in the project.
            uint maxAllowed = Project.Fetch().AllProcessorSystems.First().MaximumProcessorsAllowed;

            // Outside RadioRa3, or when only one processor is allowed, the method returns false
            // and touches none of the counts.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() && maxAllowed > 1)
            {
                ProcessorModelView preSelectedModelview = null;

                var processors = ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection;

                var lastUsedProcessor = Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor;

                if (lastUsedProcessor != null)
                {
                    // The last used processor is looked up again by Id in the current collection;
                    // if it is no longer there, preSelectedModelview stays null and the result is
                    // false.
                    this.SelectedProcessor = ModelViewCache.GetModelView(lastUsedProcessor, typeof(ProcessorModelView)) as ProcessorModelView;
                    preSelectedModelview = processors.ToList().Find(pmv => pmv.Id == this.SelectedProcessor.Id);
                }

                if (preSelectedModelview != null)
                {
                    // Uses the first two links, so the selected processor needs at least two.
                    // Example: link maxima 99 and 99 holding 97 and 50 devices give free slots 2
                    // and 49, so availableDevices is 2.
                    LinkNodeModelView cca1LinkNodeModelview = preSelectedModelview.LinkNodeModelViewCollection[0];
                    LinkNodeModelView cca2LinkNodeModelview = preSelectedModelview.LinkNodeModelViewCollection[1];
                    int availableDevices = Math.Min((int)cca1LinkNodeModelview.LinkAssignedTo.MaximumNumberOfDevices - cca1LinkNodeModelview.DevicesOnLinkCount, (int)cca2LinkNodeModelview.LinkAssignedTo.MaximumNumberOfDevices - cca2LinkNodeModelview.DevicesOnLinkCount);
                    this.AvailableDeviceLimitOnLink = availableDevices;
                    this.RaisePropertyChangedEvent(nameof(this.AvailableDeviceLimitOnLink));
                    this.RaisePropertyChangedEvent(nameof(this.ProcessorCount));

                    // The warning shows only when fewer processors exist than are allowed and the
                    // tighter link has 3 or fewer free slots; in the example above, 2 ≤ 3 shows
                    // it.
                    shouldShow = processors != null && (processors.Count < maxAllowed) && (availableDevices <= 3) ? true : false;
                }
                else
                {
                    shouldShow = false;
                }

                // Runs whenever the product and processor checks pass, even when no processor was
                // preselected.
                this.UpdateSystemLimitValues();
            }

            return shouldShow;
        }

        /// <summary>
        /// Updates system level all the link values
        /// </summary>
        private void UpdateSystemLimitValues()
        {
            uint maxAllowed = Project.Fetch().AllProcessorSystems.First().MaximumProcessorsAllowed;

            // Links of all processors are flattened and split by IsCcaLink; every link that is not
            // CCA counts as CCX.
            var links = ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection.SelectMany(pmv => pmv.LinkNodeModelViewCollection).ToList();

            var ccaLinks = links.FindAll(linkNodeModeView => linkNodeModeView.IsCcaLink).ToList();
            var ccxLinks = links.FindAll(linkNodeModeView => !linkNodeModeView.IsCcaLink).ToList();

            this.CCADeviceCount = ccaLinks.Sum(linkNodeCCA => linkNodeCCA.DevicesOnLinkCount);
            this.CCXDeviceCount = ccxLinks.Sum(linkNodeCCX => linkNodeCCX.DevicesOnLinkCount);

            this.IsAnyProcCCADeviceLimitAboutToReach = false;
            this.IsAnyProcCCXDeviceLimitAboutToReach = false;
            this.ShowSystemLevelDeviceLimitWarning = false;

            // System-level check: a CCA limit of 198 with 190 devices leaves 8, and 8 ≤ 10 sets
            // the flag and shows the system warning; a count above the limit gives a negative gap,
            // which also triggers.
            if ((this.CCADeviceLimit - this.CCADeviceCount) <= 10)
            {
                this.IsAnyProcCCADeviceLimitAboutToReach = true;
                this.ShowSystemLevelDeviceLimitWarning = true;
            }

            if ((this.CCXDeviceLimit - this.CCXDeviceCount) <= 10)
            {
                this.IsAnyProcCCXDeviceLimitAboutToReach = true;
                this.ShowSystemLevelDeviceLimitWarning = true;
            }

            // The per-link check runs only when the system-level check did not already set the
            // flag; a link with a maximum of 100 and 97 devices leaves 3 and sets it. This check
            // never turns on the system warning.
            if (this.IsAnyProcCCADeviceLimitAboutToReach == false)
            {
                foreach (LinkNodeModelView ccaLink in ccaLinks)
                {
                    if ((ccaLink.LinkAssignedTo.MaximumNumberOfDevices - ccaLink.DevicesOnLinkCount) <= 3)
                    {
                        this.IsAnyProcCCADeviceLimitAboutToReach = true;
                        break;
                    }
                }
            }

            if (this.IsAnyProcCCXDeviceLimitAboutToReach == false)
            {
                foreach (LinkNodeModelView ccxLink in ccxLinks)
                {
                    if ((ccxLink.LinkAssignedTo.MaximumNumberOfDevices - ccxLink.DevicesOnLinkCount) <= 3)
                    {
                        this.IsAnyProcCCXDeviceLimitAboutToReach = true;
                        break;
                    }
                }
            }

            this.RaisePropertyChangedEvent(nameof(this.CCADeviceCount));
            this.RaisePropertyChangedEvent(nameof(this.CCXDeviceCount));
            this.RaisePropertyChangedEvent(nameof(this.IsAnyProcCCADeviceLimitAboutToReach));
            this.RaisePropertyChangedEvent(nameof(this.IsAnyProcCCXDeviceLimitAboutToReach));

            // An extra change notification for the system warning is raised only when more than
            // two processors are allowed.
            if (maxAllowed > 2)
            {
                this.RaisePropertyChangedEvent(nameof(this.ShowSystemLevelDeviceLimitWarning));
            }
        }

        /// <summary>
        /// Process the Processor Link Updated.
        /// </summary>
        /// <param name="eventArgs">The event arguments</param>
        private void ProcessorLinkUpdated(UICommunicationEventArgs eventArgs)
        {
            // Assigning through the setter stores the value, so from now on the getter returns it
            // instead of computing.
            this.ShouldAddAnotherProcessor = this.GetProcessorWarningVisiblityState();
        }

        /// <summary>
        /// Close Warning message
        /// </summary>
        /// <param name="eventArgs">The event arguments</param>
        private void CloseWarningMessage(UICommunicationEventArgs eventArgs)
        {
            // Both warnings stay hidden until a link-updated, import or add-processor event
            // recomputes them.
            this.ShouldAddAnotherProcessor = false;
            this.ShowSystemLevelDeviceLimitWarning = false;
        }

        /// <summary>
        /// Closes the interface
        /// </summary>
        /// <param name="parameter">The parameter</param>
        private void Close(object parameter)
        {
            // Close changes no state itself; it publishes the closed event, and
            // CloseWarningMessage, subscribed to that event, hides the warnings.
            UICommunicationEventArgs processorWarningMessageClosed = new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.ProcessorWarningMessageClosed);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(processorWarningMessageClosed);
        }

        /// <summary>
        /// Add new processor
        /// </summary>
        /// <param name="parameter">The parameter</param>
        private void AddNewProcessor(object parameter)
        {
            // On products other than RadioRa3 the command does nothing.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                var processors = ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection;
                var floorModelInfo = ModelInfo.Fetch(5093u);

                // The new device group is added under the first processor's area, so at least one
                // processor must exist; the warning state is then recomputed and stored.
                processors.First().AreaModelView.AddNewDeviceGroup(floorModelInfo);
                this.ShouldAddAnotherProcessor = this.GetProcessorWarningVisiblityState();
            }
        }
    }
}
