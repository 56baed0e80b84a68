/*
 * Fills and maintains the list of components a user may put into one panel slot. It is driven by a
 * slot-clicked UI event that carries the slot's EnclosureDevicePositionInfo and, optionally, the
 * model already chosen. Setting that slot rebuilds the list from the slot's allowed models and
 * drops obsolete or project-filtered ones. Each entry comes from the shared
 * DeviceDefaultModelViewCollectionCache, and certain module IDs are moved to the top on panels
 * that ask for it; group descriptions, visibility and availability are then set. Project property
 * changes and processor additions or removals re-run only the parts they affect, and confirming
 * publishes the chosen ModelInfo, which is allowed only for an entry marked available.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using PNLKits = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.PNLKits;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AvailableComponentsViewModel : ViewModelBase
    {
        #region Private Fields
        /// <summary>
        /// PopulateDeviceDefaultModelViewCollection matches these model IDs to pin those modules to
        /// fixed places at the top of the list; the two processor IDs both go to index 0.
        /// </summary>
        private const uint DMXModelInfoID = 1230;
        private const uint ProcessorModelInfoID_USandCanada = 4879;
        private const uint ProcessorModelInfoID_International = 2604;
        private const uint QSEIOModelInfoID = 271;
        private const uint NWKModelInfoID = 270;

        /// <summary>
        /// Created once, then cleared and refilled in place on each slot change, so views bound to
        /// it keep the same collection instance.
        /// </summary>
        private ObservableCollection<DeviceDefaultModelView> deviceDefaultModelViewCollection = new ObservableCollection<DeviceDefaultModelView>();
        private DeviceDefaultModelView selectedDeviceDefaultModelView;
        private EnclosureDevicePositionInfo selectedEnclosureDevicePositionInfo;

        #endregion

        #region Public Properties

        public ObservableCollection<DeviceDefaultModelView> DeviceDefaultModelViewCollection
        {
            get => deviceDefaultModelViewCollection;
            private set
            {
                if (deviceDefaultModelViewCollection != value)
                {
                    deviceDefaultModelViewCollection = value;
                    RaisePropertyChangedEvent("DeviceDefaultModelViewCollection");
                }
            }
        }

        public DeviceDefaultModelView SelectedDeviceDefaultModelView
        {
            get => selectedDeviceDefaultModelView;
            set
            {
                if (selectedDeviceDefaultModelView != value)
                {
                    selectedDeviceDefaultModelView = value;
                    RaisePropertyChangedEvent("SelectedDeviceDefaultModelView");
                }
            }
        }

        /// <summary>
        /// Setting a different slot rebuilds the whole list before Header is announced, so anything
        /// reading the list after the assignment sees the new slot's components. Assigning the same
        /// instance again does nothing.
        /// </summary>
        private EnclosureDevicePositionInfo SelectedEnclosureDevicePositionInfo
        {
            get => selectedEnclosureDevicePositionInfo;
            set
            {
                if (selectedEnclosureDevicePositionInfo != value)
                {
                    selectedEnclosureDevicePositionInfo = value;
                    PopulateDeviceDefaultModelViewCollection();
                    RaisePropertyChangedEvent("Header");
                }
            }

        }

        #endregion

        #region Commands

        public ICommand DeviceDefaultModelViewSelectionDoneCommand
        {
            get;
            private set;
        }

        public ICommand AddDeviceCommand // required in the template
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// True when at least one shown entry cannot be added; hidden entries are ignored. The
        /// value is computed on each read, so the update methods raise its change notification
        /// themselves.
        /// </summary>
        public bool IsAnyComponentNotAvailableToAdd => DeviceDefaultModelViewCollection.Any(device => device.IsVisible && !device.IsAvailable);

        public override void Initialize()
        {
            base.Initialize();

            // Listeners are attached only when a project is loaded; otherwise the list changes
            // only through slot selection.
            if (!ProjectModelView.IsProjectNull)
            {
                AddPropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);

                // The processor collection is watched only when the selected root area's parent is
                // a processor system.
                if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView is ProcessorSystemModelView processorSystemModelView)
                {
                    // we need to add this property change listener because user can undo deleting a processor when Add Device panel is open.
                    AddCollectionChangeListener(processorSystemModelView.ProcessorModelViewCollection, ProcessorModelViewCollection_CollectionChanged);
                }
            }
        }

        private void ProcessorModelViewCollection_CollectionChanged(Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs e)
        {
            // Only Add and Remove re-check availability; other actions such as Replace, Move or
            // Reset leave the flags as they are.
            switch (e.Value.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    UpdateDeviceModelAvailability();
                    break;
            }
        }
        private void ProjectModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            string propName = eventArgs.Value.PropertyName;

            // Demo-project or voltage changes rebuild the whole list, but only while the project
            // is a demo project and a slot is already chosen. The three feature flags below only
            // recompute IsVisible.
            if (propName == "IsDemoProject" || propName == "MostCommonVoltage")
            {
                if (ProjectModelView.GetInstance.IsDemoProject && SelectedEnclosureDevicePositionInfo != null)
                {
                    PopulateDeviceDefaultModelViewCollection();
                }
            }
            else if (propName == "IsHospitalityDevicesFeatureEnabled" || propName == "IsMDUProcessorVisible" ||
                propName == "IsDPMDaliFeatureEnabled")
                UpdateDeviceModelVisibleState();
        }

        #region Private / Protected methods

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only slot clicks aimed at the available-components pop-up, whose data is an object
            // array starting with an EnclosureDevicePositionInfo, reach the handler, so it can
            // read element 0 without further checks.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectObjectsForAvailableComponents, QuantumResiUICommunicationType.ModularPanelSlotClicked, (args) =>
                args.UIContext == QuantumResiUIContext.AvailableComponentsPopUp && (args as UIEventArgs<object>).Data is object[] && ((args as UIEventArgs<object>).Data as object[])[0] is EnclosureDevicePositionInfo, false);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            DeviceDefaultModelViewSelectionDoneCommand = new DelegateCommand<object>(DeviceDefaultModelViewSelectionDone, CanExecuteDeviceDefaultModelViewSelection);
            // The command has no execute action and a can-execute that always returns false, so it
            // stays disabled.
            AddDeviceCommand = new DelegateCommand<object>(null, (args) => { return false; });
        }

        private void PopulateDeviceDefaultModelViewCollection()
        {
            // Clearing first means the rebuilt list holds only the current slot's models.
            DeviceDefaultModelViewCollection.Clear();

            // The enclosure's appearance is cast directly to PNLKits, and its
            // ShouldArrangeEquipmentsForPanel decides below whether the fixed ordering is applied.
            PNLKits panelKit = (PNLKits)SelectedEnclosureDevicePositionInfo.EnclosureInfo.ModelInfo.ModelAppearance;
            ProjectModelView projectModelView = ProjectModelView.GetInstance;

            foreach (ModelInfo modelInfo in SelectedEnclosureDevicePositionInfo.ModelInfos)
            {
                // A model is listed only if it is not obsolete and the project's IsModelFiltered
                // accepts it; the cache hands back the same view instance for an ID every time.
                if (!modelInfo.IsObsolete && projectModelView.IsModelFiltered(modelInfo))
                {
                    DeviceDefaultModelViewCollection.Add(DeviceDefaultModelViewCollectionCache.Instance.GetDeviceDefaultModelViewForModelInfoId(modelInfo.Id));
                }
            }

            if (panelKit.ShouldArrangeEquipmentsForPanel())
            {
                // Iterates over a copy because Move changes the live collection, and changing an
                // ObservableCollection while enumerating it throws. The copy is ordered by target
                // index so pinned modules are placed from the top down.
                var items = new ObservableCollection<DeviceDefaultModelView>(deviceDefaultModelViewCollection.OrderBy(d =>
                    d.ModelInfo.Id == ProcessorModelInfoID_International || d.ModelInfo.Id == ProcessorModelInfoID_USandCanada ? 0 :
                    d.ModelInfo.Id == QSEIOModelInfoID ? 1 : d.ModelInfo.Id == NWKModelInfoID ? 2 : d.ModelInfo.Id == DMXModelInfoID ? 3 : 4));
                int index = 0;
                foreach (var item in items)
                {
                    switch (item.ModelInfo.Id)
                    {
                        case ProcessorModelInfoID_International:
                        case ProcessorModelInfoID_USandCanada:
                            // Each Move shifts the items between the old and new index by one;
                            // because items are visited in target-index order, a later move does
                            // not push an earlier-placed module down. For example, the list
                            // [A, QSEIO, Processor, NWK] becomes [Processor, QSEIO, NWK, A].
                            index = DeviceDefaultModelViewCollection.IndexOf(item);
                            DeviceDefaultModelViewCollection.Move(index, 0);
                            break;
                        case QSEIOModelInfoID:
                            index = DeviceDefaultModelViewCollection.IndexOf(item);
                            DeviceDefaultModelViewCollection.Move(index, 1);
                            break;
                        case NWKModelInfoID:
                            index = DeviceDefaultModelViewCollection.IndexOf(item);
                            DeviceDefaultModelViewCollection.Move(index, 2);
                            break;
                        case DMXModelInfoID:
                            index = DeviceDefaultModelViewCollection.IndexOf(item);
                            DeviceDefaultModelViewCollection.Move(index, GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ? 2 : 3); //NWK module is not available for Quanter Resi panel, so we need to move DMX to index#2 in Quanter Resi panel
                            break;
                        default:
                            break;
                    }

                }
            }

            // Descriptions are set first and the state refresh runs last, so IsVisible and
            // IsAvailable are computed for the newly listed entries.
            UpdateDeviceGroupDescription();
            RefereshDeviceModelStates();
        }

        private void OnSelectObjectsForAvailableComponents(Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs args)
        {
            object[] data = (args as UIEventArgs<object>).Data as object[];
            // Assigning the slot rebuilds the list first, so the Contains check below tests
            // against the new slot's entries.
            SelectedEnclosureDevicePositionInfo = data[0] as EnclosureDevicePositionInfo;

            if (data[1] != null)
            {
                var modelInfo = data[1] as ModelInfo;
                // The cache returns one shared instance per model ID, so Contains matches by
                // identity. A preselected model is kept only if it is in the list and visible;
                // otherwise the selection is cleared.
                var deviceDefaultModelView = DeviceDefaultModelViewCollectionCache.Instance.GetDeviceDefaultModelViewForModelInfoId(modelInfo.Id);
                if (DeviceDefaultModelViewCollection.Contains(deviceDefaultModelView) && deviceDefaultModelView.IsVisible)
                    SelectedDeviceDefaultModelView = deviceDefaultModelView;
                else
                    SelectedDeviceDefaultModelView = null;
            }
            else
            {
                SelectedDeviceDefaultModelView = null;
            }
        }

        private void RefereshDeviceModelStates()
        {
            UpdateDeviceModelVisibleState();
            UpdateDeviceModelAvailability();
        }

        private void UpdateDeviceGroupDescription()
        {
            // Every entry's default text is the power-consumption string, used as it is or passed
            // as an argument to the enclosure-specific strings below.
            string deviceDescription = languageManager.GetString(I18NStringKey.PowerConsumption, I18NManager.CurrentCulture);
            // Checks the slot's full allowed-model list, not the filtered collection. When any
            // model carries ProcessorInfo, each entry gets its own heat note, and the shared text
            // is emptied so the final loop leaves those notes in place.
            if (SelectedEnclosureDevicePositionInfo.ModelInfos.Any(modelInfo => modelInfo.ProcessorInfo != null))
            {
                deviceDescription = string.Empty;

                foreach (var deviceDefaultModelView in DeviceDefaultModelViewCollection)
                {
                    // Models whose enclosure is a DIN dimming rack get the heat-sink-required
                    // text; all others get the heat-dissipation text.
                    if (deviceDefaultModelView.ModelInfo.EnclosureInfo != null && deviceDefaultModelView.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DinDimmingRack)
                        deviceDefaultModelView.GroupDescription = languageManager.GetString(I18NStringKey.HeatSinkRequired, I18NManager.CurrentCulture);
                    else
                        deviceDefaultModelView.GroupDescription = languageManager.GetString(I18NStringKey.HeatDissipation, I18NManager.CurrentCulture);
                }
            }
            else if (SelectedEnclosureDevicePositionInfo.EnclosureInfo.EnclosureType == EnclosureType.InTouchQSE)
            {
                deviceDescription = languageManager.GetString(I18NStringKey.InTouchQSEDescription, I18NManager.CurrentCulture, deviceDescription);
            }
            else if (SelectedEnclosureDevicePositionInfo.ModelInfos.Any(modelInfo => modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Processor))
            {
                deviceDescription = languageManager.GetString(I18NStringKey.ProcessorPowerConsumption, I18NManager.CurrentCulture, deviceDescription);
            }

            // Reached with text in the InTouch QSE, processor-type and default cases, and then
            // every entry's GroupDescription is overwritten with the same string.
            if (!string.IsNullOrEmpty(deviceDescription))
            {
                foreach (var deviceDefaultModelView in DeviceDefaultModelViewCollection)
                {
                    deviceDefaultModelView.GroupDescription = deviceDescription;
                }
            }
        }

        private void UpdateDeviceModelVisibleState()
        {
            // Visibility is judged for each entry against the whole current project.
            Project prj = Project.Fetch();
            foreach (var item in DeviceDefaultModelViewCollection)
            {
                item.IsVisible = ResiPanelSolution.CheckIfComponentIsAvailable(item.ModelInfo, prj);
            }
            // Both notifications are raised because IsVisible changes alter the computed
            // IsAnyComponentNotAvailableToAdd.
            OnPropertyChanged("DeviceDefaultModelViewCollection");
            OnPropertyChanged("IsAnyComponentNotAvailableToAdd");
        }

        private void UpdateDeviceModelAvailability()
        {
            // Availability is checked against the first processor system in the project only;
            // FirstOrDefault gives null when the project has none.
            ProcessorSystem ps = Project.Fetch().AllProcessorSystems.FirstOrDefault();
            foreach (var item in DeviceDefaultModelViewCollection)
            {
                item.IsAvailable = ResiPanelSolution.CheckAddProcessorInPanel(item.ModelInfo, ps);
            }
            OnPropertyChanged("IsAnyComponentNotAvailableToAdd");
        }

        private void DeviceDefaultModelViewSelectionDone(object args)
        {
            // Nothing is published without a selection. The published event carries this view
            // model's UIContext and the chosen ModelInfo.
            if (SelectedDeviceDefaultModelView != null)
            {
                UIEventArgs uiArgs = new UIEventArgs(UIContext, SelectedDeviceDefaultModelView.ModelInfo);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiArgs);
            }
        }

        private bool CanExecuteDeviceDefaultModelViewSelection(object args)
        {
            // The property pattern is true only for a non-null selection whose IsAvailable is
            // true, so greyed-out entries cannot be confirmed.
            return SelectedDeviceDefaultModelView is { IsAvailable: true };
        }

        #endregion Private / Protected methods
    }
}
