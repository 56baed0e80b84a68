/*
 * Drives the popup that edits one installed panel (an Enclosure) and keeps its floor-plan drawing
 * and link wiring in step with each change. A UI communication event opens the popup: the panel is
 * reset, a new Enclosure is selected, and a grouped list of compatible modules is built from it.
 * Add, replace and delete handlers change the panel's components while actions on its link
 * connection shape are suppressed. Afterwards, RaisePropertyChangeEvents refreshes every bound
 * property and command, and ReloadOldConnections redraws the panel. AddOrReplaceModuleToCommand is
 * shared state: it is swapped between the add and replace handlers before the module popup opens,
 * so whichever handler was set last receives the choice.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using BelridorUserVisualIdNames = Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Services;


namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Nearly every property getter dereferences SelectedPanel without a null check, so bindings
    /// are only meaningful after OnOpenResiEditPanelPropertiesWithPopup has assigned a panel.
    /// </summary>
    public class ResiEditPropertiesViewModel : ViewModelBase
    {
        #region Private
        /// <summary>
        /// Backing fields for the two View/AddEdit toggles; ResetPanel puts both back to View each
        /// time the popup opens.
        /// </summary>
        ComponentMode nameMode;
        ComponentMode panelIdMode;
        /// <summary>
        /// Null between ResetPanel and the assignment that follows it; set only through
        /// SelectedPanel so the change events and the module list rebuild always run.
        /// </summary>
        Enclosure selectedPanel;
        /// <summary>
        /// Its setter raises a change notification so the view rebinds to whichever add or replace
        /// command was installed last.
        /// </summary>
        private ICommand addOrReplaceModuleToCommand;
        private bool isAddComponentOptionOpened;
        #endregion

        #region Public Properties

        /// <summary>
        /// Replaced with a new view object on each panel selection rather than refreshed in place;
        /// CanOpenAddModulePopUp enumerates it.
        /// </summary>
        public ListCollectionView ResiPanelGroupedAvailableComponent { get; set; }
        /// <summary>
        /// Builds a new grouped view on every read, so raising ResiDinPanelComponents makes the
        /// view rebind to a fresh collection of the panel's current components.
        /// </summary>
        public ListCollectionView ResiDinPanelComponents => new ObservableListCollectionView(PanelComponentGroup.GetResiObservablePanelComponentCollection(SelectedPanel), nameof(PanelComponentGroup)) { GroupDescriptions = { new PropertyGroupDescription("ModuleType") } };

        public ComponentMode NameMode
        {
            get
            {
                return nameMode;
            }
            set
            {
                nameMode = value;
                OnPropertyChanged(nameof(NameMode));
            }
        }

        public ComponentMode PanelIdMode
        {
            get
            {
                return panelIdMode;
            }
            set
            {
                panelIdMode = value;
                OnPropertyChanged(nameof(PanelIdMode));
            }
        }

        public Enclosure SelectedPanel
        {
            get
            {
                return selectedPanel;
            }
            // Change events are raised before the list is rebuilt; when ResetPanel sets null,
            // SetAvailableComponent skips the rebuild and the previous list object stays in place
            // until the next panel is assigned.
            set
            {
                selectedPanel = value;
                RaisePropertyChangeEvents();
                SetAvailableComponent();
            }
        }

        /// <summary>
        /// Sorts the panel's compatible models by the sort order of their module type and wraps
        /// them in a view grouped by PanelModuleType; OrderBy is stable, so models of the same type
        /// keep their source order.
        /// </summary>
        private void SetAvailableComponent()
        {
            if (SelectedPanel != null)
            {
                List<PanelPositionTypeCompatibleModelInfo> orderedList = SelectedPanel.ResiPanelSolution.CompatibleModelInfos
                    .OrderBy(x => PanelComponentGroup.GetModuleTypeSortOrder
                            (PanelPositionTypeCompatibleModelInfo.GetPanelModuleType(x.ModelInfo))).ToList();
                ResiPanelGroupedAvailableComponent = new ObservableListCollectionView(orderedList, "ResiEditPropertiesView");
                // Clearing first keeps exactly one grouping on the view.
                ResiPanelGroupedAvailableComponent.GroupDescriptions.Clear();
                ResiPanelGroupedAvailableComponent.GroupDescriptions.Add(new PropertyGroupDescription("PanelModuleType"));
                OnPropertyChanged(nameof(ResiPanelGroupedAvailableComponent));
            }
        }

        public string PanelLabel => SelectedPanel.Name;

        /// <summary>
        /// True only when the panel model is none of these five kinds.
        /// </summary>
        public bool IsWireHarnessSupported => !SelectedPanel.ModelInfo.IsMyRoomDinRailPanel()
                                           && !SelectedPanel.ModelInfo.IsAFCIDinRailPanel()
                                           && !SelectedPanel.ModelInfo.IsDRPResi()
                                           && !SelectedPanel.ModelInfo.IsSubPlatePanel()
                                           && !SelectedPanel.ModelInfo.IsLiteTouchDPMSubplate();

        public bool HasQSWireHarness
        {
            get => SelectedPanel.HasQSWireHarness;
            set => SelectedPanel.HasQSWireHarness = value;
        }

        /// <summary>
        /// Requires both a GRAFIK7 panel enclosure and at least one device that supports the
        /// wire-harness optional model.
        /// </summary>
        public bool HasAnyDeviceWithSupportingModuleWireHarness
        {
            get
            {
                return SelectedPanel.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.GRAFIK7_PANEL &&
                       SelectedPanel.GetDevicesWhichSupportWireHarness(AvailableOptionalModelType.ModuleWireHarness).Any();
            }
        }
        public bool HasModuleWireHarness
        {
            get => SelectedPanel.HasModuleWireHarness;
            set => SelectedPanel.HasModuleWireHarness = value;
        }

        /// <summary>
        /// Both panel kinds checked here are excluded by IsWireHarnessSupported, so the QS and DPM
        /// harness options are never offered together.
        /// </summary>
        public bool IsDPMWireHarnessSupported => SelectedPanel.ModelInfo.IsDRPResi() || SelectedPanel.ModelInfo.IsAFCIDinRailPanel();

        public bool HasDPMWireHarness
        {
            get => SelectedPanel.HasDPMWireHarness;
            set
            {
                // The write happens only on a real change, so re-binding the same value leaves the
                // panel untouched.
                if (SelectedPanel.HasDPMWireHarness != value)
                {
                    SelectedPanel.HasDPMWireHarness = value;
                }
            }
        }

        public PowerPanelFeedType SelectedPowerPanelFeedType
        {
            // Falls back to the enum default when the panel has no power panel solution.
            get => SelectedPanel.PowerPanelModelSolution?.PowerPanelFeedType ?? default;

            set
            {
                // The change goes through UpdatePowerPanelModelSolution with the new value and the
                // current value, read through the getter before the update, rather than by
                // assigning the feed type directly.
                if (SelectedPanel.PowerPanelModelSolution != null && SelectedPanel.PowerPanelModelSolution.PowerPanelFeedType != value)
                {
                    SelectedPanel.UpdatePowerPanelModelSolution(new PowerPanelPropertyChangeArguments(PowerPanelProperty.PowerPanelFeedType, value, SelectedPowerPanelFeedType));
                    RaisePropertyChangeEvents();
                }
            }
        }

        public bool IsAFCIDinRailPanel => SelectedPanel.ModelInfo.IsAFCIDinRailPanel();

        /// <summary>
        /// Always the same two choices, built as a new read-only list on each read.
        /// </summary>
        public ReadOnlyCollection<PowerPanelFeedType> DinRailPanelAvailableFeedTypes => new List<PowerPanelFeedType>() { PowerPanelFeedType.Unfed, PowerPanelFeedType.HotFeed }.AsReadOnly();

        public ICommand AddOrReplaceModuleToCommand
        {
            get
            {
                return addOrReplaceModuleToCommand;
            }
            private set
            {
                addOrReplaceModuleToCommand = value;
                OnPropertyChanged(nameof(AddOrReplaceModuleToCommand));
            }
        }

        public ICommand DeleteOrReplaceModuleCommand { get; private set; }

        public ICommand DoneEditingCommand { get; private set; }

        public ICommand TogglePanelIdModeCommand { get; private set; }

        public ICommand ToggleNameModeCommand { get; private set; }

        public ICommand OpenAddModuleOptionCommand { get; private set; }

        /// <summary>
        /// Sums the zonables assigned to every non-Processor device; for example, two modules with
        /// 3 and 5 assigned zonables give 8.
        /// </summary>
        public int AssignedLoadsCount => SelectedPanel.ObservableEnclosureDevices.Where(device => !(device is Processor)).Sum(device => device.GetAssignedZonables().Count);

        /// <summary>
        /// Counts the load capacity of the panel's devices, skipping FAKE_SCREEN devices, and caps
        /// the total at the enclosure maximum.
        /// </summary>
        public int TotalLoadsCount
        {
            get
            {
                int totalLoadCount = 0;
                foreach (EnclosureDevice enclosureDevice in SelectedPanel.ObservableEnclosureDevices)
                {
                    if (enclosureDevice.EnclosureDeviceType != EnclosureDeviceType.FAKE_SCREEN)
                    { 
                        // Only link nodes that own their link contribute that link's maximum node
                        // count, so a link reached through several nodes is not counted for each
                        // of them.
                        totalLoadCount += (int)enclosureDevice.GetLinkNodes().Where(node => node.LinkNodeInfo.IsLinkOwner ).Sum(node => node.LinkAssignedTo.GetMaximumNumberOfLinkNodes());

                        // A DRP_MAIN device adds the per-DMX channel maximum for the configured
                        // product type and project setting in place of its switch leg count.
                        if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.DRP_MAIN)
                        {
                            totalLoadCount += (int)ProductTypeExtensionMethods.GetNumberOfMaximumChannelsAllowedPerDMX(GulliverConfiguration.Instance.ProductType, Project.Fetch().Is512LoadsOnDMXFeatureEnabled);
                        }
                        else
                        {
                            totalLoadCount += enclosureDevice.ObservableSwitchLegControllers.Count;
                        }
                    }
                }
                // Example: devices contributing 32 link nodes and 4 switch legs total 36; if the
                // enclosure supports 30 loads, 30 is shown.
                return Math.Min(totalLoadCount, PanelType.Enclosure.GetMaxLoadsSupported());
            }
        }

        public bool IsAddComponentOptionOpened
        {
            get { return isAddComponentOptionOpened; }
            set
            {
                // Only a real transition does any work, so setting true twice does not repeat the
                // verification.
                if (value != isAddComponentOptionOpened)
                {
                    isAddComponentOptionOpened = value;
                    if (isAddComponentOptionOpened)
                    {
                        // Each opening re-checks which components can still be added before the
                        // popup shows them.
                        this.SelectedPanel.ResiPanelSolution.VerifyIfComponentsCanBeAdded(this.SelectedPanel);
                    }

                    OnPropertyChanged(nameof(IsAddComponentOptionOpened));
                }
            }
        }
        #endregion

        #region Overrides
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // This event is the only path that assigns SelectedPanel, so it drives every refresh
            // of the popup.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOpenResiEditPanelPropertiesWithPopup, QuantumResiUICommunicationType.OpenResiEditPanelPropertiesPopUp);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            DoneEditingCommand = new DelegateCommand<object>(OnDoneEditingCommand);
            ToggleNameModeCommand = new DelegateCommand<object>(ToggleNameMode);
            TogglePanelIdModeCommand = new DelegateCommand<object>(TogglePanelIdModel);
            OpenAddModuleOptionCommand = new DelegateCommand<object> (OpenAddModule, CanOpenAddModulePopUp);
            // Starts with the add handler and its can-execute check; OpenAddModule and
            // DeleteModuleFromEnclosure later install other handlers.
            AddOrReplaceModuleToCommand = new DelegateCommand<PanelPositionTypeCompatibleModelInfo>(AddModuleToEnclosure, CanAddModuleToEnclosure);
            DeleteOrReplaceModuleCommand = new DelegateCommand<object>(DeleteModuleFromEnclosure);
        }

        /// <summary>
        /// Enabled when at least one listed module can be added to the panel; when none can, it
        /// also closes the module popup as a side effect.
        /// </summary>
        private bool CanOpenAddModulePopUp(object arg)
        {
            if (SelectedPanel != null && ResiPanelGroupedAvailableComponent != null && ResiPanelGroupedAvailableComponent.OfType<PanelPositionTypeCompatibleModelInfo>().Any(component => SelectedPanel.CanExecuteAddNewComponent(component.ModelInfo)))
            {
                return true;
            }

            IsAddComponentOptionOpened = false;
            return false;
        }

        /// <summary>
        /// Installs the add handler without a can-execute predicate, then opens the popup, which
        /// triggers component verification.
        /// </summary>
        private void OpenAddModule(object obj)
        {
            AddOrReplaceModuleToCommand = new DelegateCommand<PanelPositionTypeCompatibleModelInfo>(AddModuleToEnclosure);
            IsAddComponentOptionOpened = true;
        }
        private void AddModuleToEnclosure(PanelPositionTypeCompatibleModelInfo modelInfo)
        {
            // The shape is looked up once, before the change, so the same shape that was
            // suppressed is released in the finally block.
            TTapSupportedLinkConnectionShape linkConnectionShape = GetLinkShapeOnWhichDevicesAssigned();
            try
            {
                SupressActionsOnLinkConnectionShape(linkConnectionShape, true);
                // The new component is added first; verification, the device warning update and
                // the refreshes all use the state after the add.
                IPanelComponent newComponent = SelectedPanel.AddNewComponent(modelInfo.ModelInfo);
                SelectedPanel.ResiPanelSolution.VerifyIfComponentsCanBeAdded(this.SelectedPanel);
                CommonActionHandler.UpdateDeviceWarning(newComponent.ComponentModelInfo);
                RaisePropertyChangeEvents();
                ReloadOldConnections(linkConnectionShape, newComponent);
            }
            catch (PreValidationException preValidationException)
            {
                // Only pre-validation failures are shown to the user; other exceptions propagate,
                // but the finally block still releases the suppression.
                MessageDialogService.ShowError(preValidationException.Message);
            }
            finally
            {
                SupressActionsOnLinkConnectionShape(linkConnectionShape, false);
            }
        }

        /// <summary>
        /// Uses only the panel's first assigned link; it returns null when there is no link, no
        /// graphical object or no canvas, or when the shape is not a T-tap supported shape.
        /// </summary>
        private TTapSupportedLinkConnectionShape GetLinkShapeOnWhichDevicesAssigned()
        {
            Link link = SelectedPanel.GetLinksAssignedTo().FirstOrDefault();
            TTapSupportedLinkConnectionShape linkConnectionShape = null;

            if (link != null && SelectedPanel.DefaultAssignedGraphicalObject != null)
            {
                // The canvas is the one for the floor that holds the panel's default graphical
                // object.
                linkConnectionShape = (FloorPlanRenderer.Instance.GetDrawingCanvasFor(SelectedPanel.DefaultAssignedGraphicalObject.DefaultParentFloor)?.GetLinkConnectionShapeFor(link)) as TTapSupportedLinkConnectionShape;
            }

            return linkConnectionShape;
        }

        /// <summary>
        /// Does nothing when no shape was found, so callers can pass the lookup result unchecked.
        /// </summary>
        private static void SupressActionsOnLinkConnectionShape(TTapSupportedLinkConnectionShape linkConnectionShape, bool isSupressNeeded)
        {
            if (linkConnectionShape != null)
            {
                //While shifting links with backbone, device gets removed from link and added again due to this device warning gets reseted. 
                //Hence SupressActions property is set true, while adding and deleting modules in the enclosure.
                linkConnectionShape.SupressActions = isSupressNeeded;
            }
        }

        /// <summary>
        /// All link connections are reloaded only when a Processor was added or removed; the
        /// panel's graphical items are refreshed on its canvas in every case.
        /// </summary>
        private void ReloadOldConnections(TTapSupportedLinkConnectionShape linkConnectionShape, IPanelComponent panelComponent)
        {
            if (linkConnectionShape != null && panelComponent is Processor)
            {
                linkConnectionShape.ReLoadAllConnection();
            }

            DrawingCanvas parentCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(SelectedPanel.DefaultAssignedGraphicalObject.DefaultParentFloor);
            FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation(parentCanvas, SelectedPanel.DefaultAssignedGraphicalObject);
        }

        /// <summary>
        /// Takes either an IPanelComponent directly or a PanelComponentItem, and decides whether to
        /// delete it now, offer a replacement, offer an add, or do nothing.
        /// </summary>
        private void DeleteModuleFromEnclosure(object componentToDelete)
        {
            const string confirmationPopupViewId = "DeleteModuleConfirmationPopupView";
            TTapSupportedLinkConnectionShape linkConnectionShape = GetLinkShapeOnWhichDevicesAssigned();
            try
            {
                bool canDelete = false;
                bool isOptionToShift = true;
                IPanelComponent panelComponent = null;
                // A bare component can be deleted only if the panel keeps another one; with a
                // single component, canDelete stays false and the replace popup opens.
                if (componentToDelete is IPanelComponent component)//DIN rail for DRP
                {
                    panelComponent = component;
                    canDelete = panelComponent.ParentPanel.ObservablePanelComponents.Count > 1;
                }
                else if (componentToDelete is PanelComponentItem panelComponentItem)
                {
                    panelComponent = panelComponentItem.PanelComponent;
                    // The item must allow deletion and actually hold a component.
                    canDelete = panelComponentItem.CanDelete && panelComponent != null;

                    // A processor that must be deactivated first blocks both deletion and the
                    // replace or add fallback, and shows an error instead.
                    if (panelComponentItem.PanelComponent is Processor dpmMain && dpmMain.ShouldDeactivateBeforeDeletion())
                    {
                        canDelete = false;
                        isOptionToShift = false;
                        MessageDialogService.ShowError(languageManager.GetString(BelridorUserVisualIdNames.DeactivateHub));
                    }

                    if (canDelete) // Deletion enclosure in case of ESN-ECO DRP and LWM Device
                    {
                        // ESN-ECO devices need confirmation; isOptionToShift is cleared so
                        // declining never opens the replace popup.
                        if (panelComponent is EnclosureDevice enclosureDevice && enclosureDevice.EnclosureDeviceType.IsEsnEcoDevice())
                        {
                            canDelete = false;
                            isOptionToShift = false;
                            DialogHandle dialogHandle = PrepareDialog(confirmationPopupViewId);
                            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.EquipmentLocations,
                                                                                        QuantumResiUICommunicationType.OpenDeleteModuleConfirmationPopup, (Action<bool>)((canDeleteEnclosure) =>
                                                                                        {
                                                                                            // The callback writes the captured local, so the
                                                                                            // check below reads whatever answer it holds when
                                                                                            // the modal dialog returns.
                                                                                            canDelete = canDeleteEnclosure;

                                                                                        }));
                            EventMessenger.PublishUICommunicationEvent(args);
                            ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(BelridorUserVisualIdNames.ConvertToDinRailPanel));
                        }
                    }
                }

                // Deletion runs with link actions suppressed; for a Processor, the panel's links
                // are split before the device is removed from the graphical panel.
                if (canDelete)
                {
                    SupressActionsOnLinkConnectionShape(linkConnectionShape, true);
                    GraphicalEnclosure graphicalEnclosure = panelComponent.ParentPanel.DefaultAssignedGraphicalObject as GraphicalEnclosure;
                    if (panelComponent is Processor)
                    {
                        CommonActionHandler.SplitLinksFor((IGraphicalDomainObject)panelComponent.ParentPanel.DefaultAssignedGraphicalObject, true);
                    }
                    graphicalEnclosure.DeleteDeviceFromGraphicalPanel(panelComponent);
                    CommonActionHandler.UpdateDeviceWarning(panelComponent.ComponentModelInfo);
                    RaisePropertyChangeEvents();
                    ReloadOldConnections(linkConnectionShape, panelComponent);
                }
                else
                {
                    ////replacing module based on option chosen
                    if (panelComponent != null && isOptionToShift)
                    {
                        AddOrReplaceModuleToCommand = new DelegateCommand<PanelPositionTypeCompatibleModelInfo>(ReplaceModuleToEnclosure);
                        IsAddComponentOptionOpened = true;
                    }
                    else if (isOptionToShift)
                    {
                        AddOrReplaceModuleToCommand = new DelegateCommand<PanelPositionTypeCompatibleModelInfo>(AddModuleToEnclosure);
                        IsAddComponentOptionOpened = true;
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
            finally
            {
                SupressActionsOnLinkConnectionShape(linkConnectionShape, false);
            }
        }

        /// <summary>
        /// Replaces the panel's first component: the new module is added, then the old one is
        /// deleted if the panel allows it, and link direction is corrected afterwards.
        /// </summary>
        private void ReplaceModuleToEnclosure(PanelPositionTypeCompatibleModelInfo obj)
        {
            TTapSupportedLinkConnectionShape linkConnectionShape = GetLinkShapeOnWhichDevicesAssigned();
            try
            {
                // Captured before the add, so index 0 still refers to the component being
                // replaced.
                IPanelComponent previousComponent = (IPanelComponent)SelectedPanel.ObservablePanelComponents[0];
                SupressActionsOnLinkConnectionShape(linkConnectionShape, true);
                // Adding before deleting means the panel is never left with no components during
                // the swap.
                IPanelComponent newComponent = SelectedPanel.AddNewComponent(obj.ModelInfo);
                RaisePropertyChangeEvents();
                if (SelectedPanel.CanDeleteComponent(previousComponent))
                {
                    bool isPowerSupply = previousComponent.ComponentModelInfo.IsPowerSupplyForQSPanel();
                    Link availableLink = null;
                    if (isPowerSupply)
                    {
                        // The power supply's link is read before Delete, because it is needed
                        // afterwards to check link direction.
                        PowerSupplyLinkAssociation powerSupplyLinkAssociation = ((EnclosureDevice)previousComponent).ObservablePowerSupplyLinkAssociations.FirstOrDefault();
                        if (powerSupplyLinkAssociation != null)
                        {
                            availableLink = powerSupplyLinkAssociation.LinkAssignedTo;
                        }
                    }
                    ((DomainObjectBase)previousComponent).Delete();
                    // Only a link found above is considered, and its direction is set only when
                    // reversal is required.
                    if (availableLink != null && availableLink.IsLinkReversalRequired(availableLink))
                    {
                        availableLink.SetLinkDirection();
                    }
                }
                SelectedPanel.ResiPanelSolution.VerifyIfComponentsCanBeAdded(this.SelectedPanel);

                RaisePropertyChangeEvents();
                ReloadOldConnections(linkConnectionShape, newComponent);
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
            finally
            {
                SupressActionsOnLinkConnectionShape(linkConnectionShape, false);
                // The module popup closes whether the replacement succeeded or failed.
                IsAddComponentOptionOpened = false;
            }
        }

        /// <summary>
        /// Enables a module entry only when the panel reports it can be added.
        /// </summary>
        private bool CanAddModuleToEnclosure(PanelPositionTypeCompatibleModelInfo modelInfo) => SelectedPanel.CanExecuteAddNewComponent(modelInfo.ModelInfo);

        #endregion

        #region Private

        void OnDoneEditingCommand(object parameter)
        {
            // Closes the popup registered under this view id.
            ClosePopupView("ResiEditPropertiesView");
        }

        /// <summary>
        /// Any mode other than AddEdit switches to AddEdit, so the toggle also leaves an unexpected
        /// mode.
        /// </summary>
        void TogglePanelIdModel(object parameter)
        {
            if (PanelIdMode == ComponentMode.AddEdit)
            {
                PanelIdMode = ComponentMode.View;
            }
            else
            {
                PanelIdMode = ComponentMode.AddEdit;
            }
        }

        /// <summary>
        /// Same toggle rule as TogglePanelIdModel, applied to the name field.
        /// </summary>
        void ToggleNameMode(object parameter)
        {
            if (NameMode == ComponentMode.AddEdit)
            {
                NameMode = ComponentMode.View;
            }
            else
            {
                NameMode = ComponentMode.AddEdit;
            }
        }

        private void OnOpenResiEditPanelPropertiesWithPopup(UICommunicationEventArgs args)
        {
            // Resetting first makes every popup open start in View mode with a freshly built
            // module list.
            ResetPanel();
            // The direct cast throws if the event data is not a graphical domain object; a
            // non-enclosure domain object leaves SelectedPanel null.
            IGraphicalDomainObject graphicalDomainObject = (IGraphicalDomainObject)args.Data;
            SelectedPanel = graphicalDomainObject.GetAssociatedDomainObject() as Enclosure;
        }

        private void ResetPanel()
        {
            SelectedPanel = null;
            NameMode = ComponentMode.View;
            PanelIdMode = ComponentMode.View;
        }
          
        /// <summary>
        /// Re-notifies every derived property, re-evaluates both commands' can-execute, and redraws
        /// the panel; the commands are cast to IDelegateCommandCanExecute, so both must be
        /// DelegateCommand instances.
        /// </summary>
        private void RaisePropertyChangeEvents()
        {
            //It calls WPF Visual Binding
            RaisePropertyChangedEvent("SelectedPanel");
            RaisePropertyChangedEvent("AssignedLoadsCount");
            RaisePropertyChangedEvent("TotalLoadsCount");
            RaisePropertyChangedEvent("ResiDinPanelComponents");
            RaisePropertyChangedEvent("IsWireHarnessSupported");
            RaisePropertyChangedEvent("HasAnyDeviceWithSupportingModuleWireHarness");
            RaisePropertyChangedEvent("IsDPMWireHarnessSupported");
            RaisePropertyChangedEvent("HasQSWireHarness");
            RaisePropertyChangedEvent("HasModuleWireHarness");
            RaisePropertyChangedEvent("HasDPMWireHarness");
            RaisePropertyChangedEvent("SelectedPowerPanelFeedType");
            RaisePropertyChangedEvent("PanelLabel");
            RaisePropertyChangedEvent("IsAFCIDinRailPanel");
            ((IDelegateCommandCanExecute)AddOrReplaceModuleToCommand).RaiseCanExecuteChanged();
            ((IDelegateCommandCanExecute)OpenAddModuleOptionCommand).RaiseCanExecuteChanged();
            // Skipped when no panel is selected, which is the case during ResetPanel.
            if (SelectedPanel != null && SelectedPanel.DefaultAssignedGraphicalObject != null)
            {
                SelectedPanel.DefaultAssignedGraphicalObject.UpdateGraphicalData(true);
            }
        }
        #endregion
    }
}
