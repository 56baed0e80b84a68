/*
 * Swaps the selected floor-plan shapes for another device template, or for another fixture or
 * fixture group, from a popup. An OpenReplaceWithPopup event opens the popup: it captures the
 * shapes to replace and, for fixture shapes, builds a sorted list of candidate fixtures and
 * fixture groups. A change of TemplateToBeReplaced on the shared FloorPlanViewCommonData puts the
 * popup back into device mode. The Replace command closes the popup and then sends the work one of
 * two ways. Devices go to ReplaceDevice, which ungangs and reganges multi-device control stations
 * around ReplaceShapeOnCanvas. Fixtures go to ReplaceFixture, which groups shapes by area and by
 * shared zones and picks a smart-lamp, emitter, zone or zone-less path. Validation failures appear
 * as popups under the failing shape, and the affected shapes are redrawn, reconnected and
 * reselected.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using Belridor.Gulliver.CommonWpfControls;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.QuantumResi.Design;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// View model for the ReplaceCanvasChildItem View.
    /// </summary>
    [BelridorLoggingAttribute()]
    public class ReplaceCanvasChildItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Template chosen from ReplaceWithDevices. ReplaceShapeOnCanvas passes it to the floor's
        /// ReplaceCanvasChildItem, and ReplaceDevice reads its ModelInfo, so the device path needs
        /// it set before it runs.
        /// </summary>
        private DeviceTemplateReadOnly selectedTemplate;
        /// <summary>
        /// The fixture or fixture group of the first selected shape, set only by
        /// SetFixtureCollection. It is left out of the candidate list only when every selected item
        /// already uses it.
        /// </summary>
        private ProjectDomainObjectBase fixtureToBeReplaced;
        /// <summary>
        /// Tells the view whether the device list or the fixture list is shown; it is changed only
        /// through the private ItemType setter, which raises the change notification.
        /// </summary>
        private ReplaceItemType itemType;
        /// <summary>
        /// Candidate fixtures followed by fixture groups. It is rebuilt from scratch each time a
        /// fixture popup opens and is sorted by name before it is wrapped for the view.
        /// </summary>
        private List<ProjectDomainObjectBase> sourceCollection;
        /// <summary>
        /// Target of every fixture path. It may be a Fixture or a FixtureGroup, and most branches
        /// below test which of the two it is before casting.
        /// </summary>
        private ProjectDomainObjectBase selectedFixture;
        /// <summary>
        /// Remains null until SetFixtureCollection runs, so ReplaceWithFixtures has nothing to
        /// return before a fixture shape has opened the popup.
        /// </summary>
        private ObservableCollectionView fixtureToolboxItems = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReplaceCanvasChildItemViewModel" /> class.
        /// </summary>
        public ReplaceCanvasChildItemViewModel()
            : base()
        {
            // Listens to the shared FloorPlanViewCommonData singleton; OnDispose removes this same
            // listener, so the add and the remove have to stay paired.
            this.AddPropertyChangeListener(FloorPlanViewCommonData.GetInstance(), FloorPlanViewCommonData_PropertyChanged);
        }

        /// <summary>
        /// Reacts only to TemplateToBeReplaced. ReplaceWithDevices leaves that template out, so the
        /// list is re-raised. The popup is then forced into device mode with both selections
        /// cleared, so a choice made for the previous template is not applied to the new one.
        /// </summary>
        private void FloorPlanViewCommonData_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "TemplateToBeReplaced")
            {
                this.OnPropertyChanged("ReplaceWithDevices");

                // Force to select Devices everytime a new device is dragged.
                this.ItemType = ReplaceItemType.Device;
                this.SelectedTemplate = null;
                this.SelectedFixture = null;
            }
        }

        /// <summary>
        /// Shapes handed over by the OpenReplaceWithPopup event. When set, they take precedence
        /// over the canvas selection in both OnOpenReplaceWithPopup and ReplaceCanvasChildItem.
        /// OnViewUnloaded clears them, so a later replace falls back to the live selection.
        /// </summary>
        private IEnumerable<GraphicalObjectBase> itemsToReplace;

        /// <summary>
        /// Gets the command for the Cancel button.
        /// </summary>
        public ICommand CancelCommand
        {
            get; private set;
        }

        /// <summary>
        /// Gets the command for the ViewUnloaded event.
        /// </summary>
        public ICommand ViewUnloadedCommand
        {
            get; private set;
        }

        /// <summary>
        /// Gets the command for the ReplaceCanvasChildItem button.
        /// </summary>
        public ICommand ReplaceCanvasChildItemCommand
        {
            get; private set;
        }

        /// <summary>
        /// Reads the show-device-name preference at user level and falls back to the session-level
        /// value of the same key. The result is unboxed straight to bool.
        /// </summary>
        public bool ShowDeviceName => (bool)PreferenceManagerModelView.GetInstance.GetPreferenceWithFallback(Infrastructure.Utilities.PreferenceInfoType.ShowCanvasDeviceName, InfoObjects.ReferenceInfo.PreferenceTypes.UserPreference, Infrastructure.Utilities.PreferenceInfoType.ShowCanvasDeviceName, InfoObjects.ReferenceInfo.PreferenceTypes.Session);

        /// <summary>
        /// Gets the list of devices in the replace with list.
        /// </summary>
        public IEnumerable<DeviceTemplateReadOnly> ReplaceWithDevices
        {
            get
            {
                // Evaluated again on every read. It leaves out obsolete models, the template being
                // replaced, and models whose enclosure type is QuantumRLDLEnclosure, so the user
                // cannot choose to replace a device with its own type.
                return Project.Fetch().ObservableDeviceTemplates.Where(t => !t.ModelInfo.IsObsolete && t != FloorPlanViewCommonData.GetInstance().TemplateToBeReplaced && t.ModelInfo?.EnclosureInfo?.EnclosureType != EnclosureType.QuantumRLDLEnclosure);
            }
        }

        public ListCollectionView ReplaceWithFixtures
        {
            get
            {
                // Exposes the view built in SetFixtureCollection; the binding is refreshed by the
                // ReplaceWithFixtures change notification raised there.
                return fixtureToolboxItems.View;
            }
        }

        /// <summary>
        /// Gets or sets the UserManualItemType in Replace with list.
        /// </summary>
        public ReplaceItemType ItemType
        {
            get
            {
                return this.itemType;
            }

            // The setter is private, so the mode changes only inside this class: device mode after
            // a template change, fixture mode after SetFixtureCollection.
            private set
            {
                this.itemType = value;
                this.OnPropertyChanged("ItemType");
            }
        }

        /// <summary>
        /// Gets or sets the Device selected from Replace With List.
        /// </summary>
        public DeviceTemplateReadOnly SelectedTemplate
        {
            get
            {
                return this.selectedTemplate;
            }

            set
            {
                // No validation here. A null value is valid and is used to clear the choice
                // whenever the popup is reopened or the template changes.
                this.selectedTemplate = value;
                this.OnPropertyChanged("SelectedTemplate");
            }
        }

        /// <summary>
        /// Gets or sets the Fixture selected from Replace With List.
        /// </summary>
        public ProjectDomainObjectBase SelectedFixture
        {
            get
            {
                return this.selectedFixture;
            }

            set
            {
                // Like SelectedTemplate, this is reset to null on every popup opening, so a
                // fixture chosen for one selection is never carried over to the next.
                this.selectedFixture = value;
                this.OnPropertyChanged("SelectedFixture");
            }
        }

        /// <summary>
        /// Gets the drawn floor plan canvas.
        /// </summary>
        public IShape FloorPlanCanvas
        {
            get
            {
                // Read from the shared singleton on every access, so it always reflects the canvas
                // currently held there. Callers cast it to DrawingCanvas or ICanvas as needed.
                return FloorPlanViewCommonData.GetInstance().FloorPlanCanvas;
            }
        }

        /// <summary>
        /// Configures the view model's commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Each command wraps a private handler that ignores its parameter, and none of the
            // three is given a can-execute predicate.
            this.CancelCommand = new DelegateCommand<object>(this.OnCancelCommand);
            this.ViewUnloadedCommand = new DelegateCommand<object>(this.OnViewUnloaded);
            this.ReplaceCanvasChildItemCommand = new DelegateCommand<object>(this.ReplaceCanvasChildItem);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The popup is filled only when another part of the screen raises this UI event. The
            // event's Data may carry the shapes to replace.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOpenReplaceWithPopup, (UICommunicationType)QuantumResiUICommunicationType.OpenReplaceWithPopup);
        }

        /// <summary>
        /// Perform the actions for when the Device Selection View's Cancel button is pressed.
        /// </summary>
        /// <param name="parameter">The command parameter passed to the command delegate.</param>
        private void OnCancelCommand(object parameter)
        {
            // Only closes the popup. The event-supplied shapes are kept until the view unloads.
            this.ClosePopupView("ReplaceCanvasChildItemView");
        }

        /// <summary>
        /// OnViewUnloaded handler.
        /// </summary>
        /// <param name="obj">param</param>
        private void OnViewUnloaded(object obj)
        {
            // Forgets the event-supplied shapes so that a later replace started from the canvas
            // uses the live selection instead.
            this.itemsToReplace = null;
        }

        /// <summary>
        /// Perform the actions for when the Device Selection View's ReplaceCanvasChildItem button is pressed.
        /// </summary>
        /// <param name="parameter">The command parameter passed to the command delegate.</param>
        private void ReplaceCanvasChildItem(object parameter)
        {
            var canvas = this.FloorPlanCanvas as DrawingCanvas;
            // The drawable shapes are captured before the popup closes. The device path works from
            // these shapes, while the checks and the fixture path use the graphical items gathered
            // next.
            var selectedShape = FloorPlanRenderer.Instance.GetSelectedShape(canvas);

            IEnumerable<GraphicalObjectBase> selectedGraphicalItems = null;
            // Shapes supplied with the open event win. The canvas selection is read only when no
            // such shapes were given.
            if (itemsToReplace != null)
            {
                selectedGraphicalItems = itemsToReplace;
            }
            else if (this.FloorPlanCanvas != null)
            {
                selectedGraphicalItems = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(this.FloorPlanCanvas);
            }

            // The popup is closed before any confirmation or error dialog is raised, so those
            // dialogs never appear on top of it.
            this.ClosePopupView("ReplaceCanvasChildItemView");

            // now attempt to replace the graphical item
            UtilityFunctions.SetWaitCursor();

            // Goes ahead only when something is selected, and then only if either condition holds:
            // CanDeviceBeReplaced finds no hidden area where the target would become controllable,
            // or ExcludedAreaFromVueHelper.GetUserResponse returns true. Otherwise nothing changes
            // and only the cursor is reset.
            if (selectedGraphicalItems.Any() && (!CanDeviceBeReplaced(selectedGraphicalItems) || ExcludedAreaFromVueHelper.GetUserResponse()))
            {
                {
                    // Only the first item decides between the device and the fixture path, so a
                    // mixed selection is handled entirely as whichever kind comes first.
                    GraphicalItemType graphicalItemType = ((selectedGraphicalItems.First() as IGraphicalDomainObject) as GraphicalObjectBase).GraphicalItemType;
                    if (graphicalItemType.IsDevice())
                    {
                        // The device path receives the drawable shapes captured earlier, not the
                        // graphical items.
                        this.ReplaceDevice(selectedShape);
                    }
                    else if (graphicalItemType.IsFixture())
                    {
                        // The fixture path receives the graphical items, so event-supplied shapes
                        // are replaced even if the canvas selection differs.
                        this.ReplaceFixture(selectedGraphicalItems);
                    }
                }
            }
            UtilityFunctions.SetDefaultCursor();
        }

        private void ReplaceDevice(IList<IDrawableShape> selectedShape)
        {
            // Starts as true. Only the first matching warning below runs, because the three checks
            // are chained with else: an enclosure warning skips the control-station check
            // entirely.
            bool canContinue = true;
            var deviceToBeReplaced = selectedShape;
            ModelInfo parentModelInfo = null;
            // Separates enclosure parents and control-station parents out of the selected
            // composite shapes, so the warnings can inspect their domain objects.
            IEnumerable<GraphicalEnclosure> selectedEnclosures = deviceToBeReplaced.OfType<CompositeShape>().Where(shape => shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Enclosure)
                                                                                    .Select(shape => shape.ParentGraphicalItem as GraphicalEnclosure);

            IEnumerable<GraphicalControlStation> selectedGCS = deviceToBeReplaced.OfType<CompositeShape>().Where(shape => shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation)
                                                                                .Select(shape => shape.ParentGraphicalItem as GraphicalControlStation);
            // An enclosure with an activated device assigned needs only a Continue/Cancel
            // confirmation. A processor that must be deactivated before deletion blocks the
            // replace with an error instead.
            if (selectedEnclosures.Any(gdo => DomainObjectUtilities.HasActivatedCcxDeviceAssigned(gdo.AssociatedDomainObject)))
            {
                canContinue = this.MessageDialogService.ShowContinueCancel(ViewModelBase.languageManager.GetString(I18NStringKey.REPLACE_ENCLOSURE_WITH_ACTIVATE_CCX_CONFIRMATION), ViewModelBase.languageManager.GetString(I18NStringKey.Replace), prominentButton: CustomDialogProminentButton.Yes) == CustomDialogResults.Continue;
            }
            else if (selectedEnclosures.Any(graphicalEnclosure => graphicalEnclosure.AssociatedDomainObject.ObservableProcessors.Any(processor => processor.ShouldDeactivateBeforeDeletion())))
            {
                this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.REPLACE_ENCLOSURE_FAILED_ACTIVE_CCX_CONFIGURED_PROCESSOR));
                canContinue = false;
            }
            else if (selectedGCS.Any(gcs => gcs.AssociatedDomainObject.GetControlStationDevices().Any(csd => csd.BleapLinkNode != null && csd.AssociatedTemplate == FloorPlanViewCommonData.GetInstance().TemplateToBeReplaced && csd.SerialNumberState == SerialNumberState.Verified)))
            {
                // Applies only when a selected control station holds a device of the template
                // being replaced that sits on a link node and has an assigned serial number.
                // Answering anything but Continue stops the whole device replace.
                canContinue = this.MessageDialogService.ShowContinueCancel(ViewModelBase.languageManager.GetString(I18NStringKey.REPLACE_PACKAGED_ACTIVATED_LINGRP_CONFIRMATION), ViewModelBase.languageManager.GetString(I18NStringKey.Replace), prominentButton: CustomDialogProminentButton.Yes) == CustomDialogResults.Continue;
            }

            if (canContinue)
            {
                // Captured before the loop so the finally block can refresh device warnings for
                // the new model after every shape, including shapes that failed validation.
                parentModelInfo = SelectedTemplate.ModelInfo;
                var canvas = this.FloorPlanCanvas as DrawingCanvas;

                // The loop runs over a ToList snapshot, so selection changes made inside it by
                // UpdateSelection and ReplaceShapeOnCanvas do not affect which shapes are visited.
                foreach (IDrawableShape selectedShapeToReplace in selectedShape.ToList())
                {
                    try
                    {
                        // A control station with more than one device is a gang. It is split apart
                        // first so that each member can be replaced on its own, and it is reganged
                        // by GangCS afterwards.
                        if (selectedShapeToReplace.ParentGraphicalItem is GraphicalControlStation && (selectedShapeToReplace.ParentGraphicalItem as GraphicalControlStation).AssociatedDomainObject.ObservableControlStationDevices.Count > 1)
                        {
                            GraphicalControlStation masterCs = selectedShapeToReplace.ParentGraphicalItem as GraphicalControlStation;
                            canvas.UpdateSelection(true, selectedShapeToReplace);
                            // UngangGraphicalControlStation returns the split-off stations without
                            // the master. The renderer is told right away so the canvas draws them
                            // as separate shapes before any of them is swapped.
                            List<GraphicalDomainObjectBase> ungangedGraphicalControlStation = masterCs.UngangGraphicalControlStation().ToList();
                            FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation((ICanvas)this.FloorPlanCanvas, masterCs, ungangedGraphicalControlStation);
                            // The master is put first, so the regang below keeps the original
                            // order with the master as the lead.
                            ungangedGraphicalControlStation.Insert(0, masterCs);

                            // Members for the regang, kept in their original order: swapped
                            // members are represented by their new graphical object, and untouched
                            // members by themselves.
                            IList<GraphicalObjectBase> originalGangedCollection = new List<GraphicalObjectBase>();
                            foreach (GraphicalControlStation gcs in ungangedGraphicalControlStation)
                            {
                                // Only members whose first device uses the template being replaced
                                // are swapped. Members of other types keep their shapes and just
                                // rejoin the gang.
                                if (gcs.AssociatedDomainObject.ObservableControlStationDevices[0].AssociatedTemplate == FloorPlanViewCommonData.GetInstance().TemplateToBeReplaced)
                                {
                                    GraphicalObjectBase graphicalObjectBase = this.ReplaceShapeOnCanvas(canvas, canvas.GetCompositeShape(gcs));
                                    // A replacement that is not a control station is left out of
                                    // the regang collection, because only control stations can be
                                    // ganged.
                                    if (graphicalObjectBase is GraphicalControlStation)
                                    {
                                        originalGangedCollection.Add(graphicalObjectBase);
                                    }
                                }
                                else
                                {
                                    originalGangedCollection.Add(gcs);
                                }
                            }
                            // Tries to restore the gang from the collected members. GangCS falls
                            // back to smaller groups when the full set cannot gang.
                            GangCS(canvas, selectedShapeToReplace, ungangedGraphicalControlStation, originalGangedCollection);
                        }
                        else
                        {
                            // A single-device shape is swapped directly through the composite
                            // shape of its parent item.
                            this.ReplaceShapeOnCanvas(canvas, canvas.GetCompositeShape(selectedShapeToReplace.ParentGraphicalItem));
                        }
                    }
                    catch (PreValidationException exception)
                    {
                        // Control needs to be showed in canvas and focussed for it to be visible. Hence making control visible explicitly
                        canvas.UpdateSelection(true, selectedShapeToReplace);

                        // Find position of control
                        RectangleData bounds = selectedShapeToReplace.GetBounds();
                        // The shape's bottom-left corner is translated from canvas to main-window
                        // coordinates, so ErrorMessagePopupView appears just under the failing
                        // shape. The loop then carries on with the remaining shapes.
                        Point controlLocationInCanvas = ((UIElement)canvas).TranslatePoint(new Point((double)bounds.Left, (double)bounds.Bottom), Application.Current.MainWindow);
                        var messageDialogService = Singleton<ServiceLocator>.Instance.GetMessageDialogService();

                        // Get the custom dialog
                        messageDialogService.ShowMessageBoxOfType(typeof(ErrorMessagePopupView), exception.Message, controlLocationInCanvas);
                    }
                    finally
                    {
                        // Runs after each shape whether or not it was replaced, so device warnings
                        // for the new model stay current even when some shapes fail.
                        if (parentModelInfo != null)
                        {
                            CommonActionHandler.UpdateDeviceWarning(parentModelInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts each selected shape by kind, then works area by area. Groups of shapes joined
        /// through shared zones are handled together: a group spanning several zones goes through
        /// Area.UpdateMultipleZoneFixtureAssignment in one call, and a single-zone group is routed
        /// to the smart-lamp, emitter, zone or zone-less handling. Afterwards daylight loss is
        /// reported, and the selection is rebuilt without the shapes that already had the target or
        /// that failed.
        /// </summary>
        public void ReplaceFixture(IEnumerable<GraphicalObjectBase> graphicalObjectsToReplace)
        {
            var canvas   = this.FloorPlanCanvas as DrawingCanvas;
            var selectedShape = FloorPlanRenderer.Instance.GetSelectedShape(canvas);
            // Fixture assignments behind the selection, including those reached through switch-leg
            // groups. Each group's assignments are later intersected with this list, so only
            // selected assignments change.
            var selectedFAs = new List<FixtureAssignment>();
            var fixtureItems = new List<GraphicalObjectBase>();
            // Shapes that end up unselected: those already on the target and those whose
            // replacement failed. ShowErrorMessageOnFixtureAssignmentFailure adds the failed ones.
            var shapesToDeselect = new List<GraphicalObjectBase>();
            // Daylightables that were in a gain group or actively daylit before the change. Any of
            // them left NoDaylighting afterwards is reported as lost daylighting.
            List<IDaylightable> totalDayLightables = new List<IDaylightable>();
            
            // The handler builds a ToList copy of the selection each time it fires and passes the
            // first selected item as the anchor, so its error popup appears under the first
            // selected shape.
            EventHandler<AssignedInterfaceChangedEventArgs> onAssignedInterfaceChanged = (sender, e) => ReplaceCanvasChildItemViewModel.OnAssignedInterfaceChanged(e, canvas, graphicalObjectsToReplace.ToList(), graphicalObjectsToReplace.FirstOrDefault() as GraphicalDomainObjectBase);
            DomainDeviceBase.OnAssignedInterfaceChanged -= onAssignedInterfaceChanged;  // To be safer
            DomainDeviceBase.OnAssignedInterfaceChanged += onAssignedInterfaceChanged;  // Add an handler to catch the assignInterfaceChange event
            // The try/finally makes sure the static event handler is detached even when something
            // other than a validation exception escapes the replace.
            try
            {
                foreach (var item in graphicalObjectsToReplace)
                {
                    ProjectDomainObjectBase selectedDomainObject = ((IGraphicalDomainObject)item).GetAssociatedDomainObject();
                    if (selectedDomainObject is FixtureAssignment)
                    {
                        FixtureAssignment fAssignment = selectedDomainObject as FixtureAssignment;
                        // A shape already on the target is marked for deselection but is still
                        // processed with the rest.
                        if (fAssignment.AssignedFixture == SelectedFixture)
                        {
                            shapesToDeselect.Add(item);
                        }

                        selectedFAs.Add(fAssignment);
                        fixtureItems.Add(item);
                        // The assignment's parent is treated as an IDaylightable. It is remembered
                        // only when it is in a gain group or actively daylit, which is when a loss
                        // could matter.
                        IDaylightable daylightable = (IDaylightable)fAssignment.BelridorParent;
                        if (daylightable.GainGroupAssignedTo != null || daylightable.DaylightingDesignType == DaylightingDesignType.InternalSensor)
                        {
                            totalDayLightables.Add(daylightable);
                        }
                    }
                    else if (selectedDomainObject is SmartLamp)
                    {
                        SmartLamp smrt = ((SmartLamp)selectedDomainObject);

                        if (smrt.AssignedFixture == this.SelectedFixture)
                        {
                            shapesToDeselect.Add(item);
                        }

                        fixtureItems.Add(item);
                        if (smrt.Emitter.GainGroupAssignedTo != null || smrt.Emitter.DaylightingDesignType == DaylightingDesignType.InternalSensor)
                        {
                            totalDayLightables.Add(smrt.Emitter);
                        }
                    }
                    else if (selectedDomainObject is SwitchLegGroup)
                    {
                        SwitchLegGroup switchLegGroup = selectedDomainObject as SwitchLegGroup;

                        // For a switch-leg group, connection shapes on its individual interacting
                        // shapes that are neither committed nor disposed are deleted before the
                        // swap.
                        var switchLegIndependentShapes = selectedShape.FirstOrDefault(s => s.ParentGraphicalItem == item);
                        if (switchLegIndependentShapes != null)
                        {
                            var switchLegDrawingStrategy = ((CompositeShape)switchLegIndependentShapes).DrawingStrategy as SwitchLegDrawingStrategy;
                            if (switchLegDrawingStrategy != null)
                            {
                                foreach (var independtShape in switchLegDrawingStrategy.GetIndividualInteractingShape())
                                {
                                    foreach (var connectionShape in canvas.GetConnectionShapesForShape(independtShape).Where(cs => !cs.IsCommited && !cs.IsDisposed))
                                    {
                                        connectionShape.DeleteShape();
                                    }
                                }
                            }
                        }
                        if (switchLegGroup.AssociatedFixtureGroup == SelectedFixture)
                        {
                            shapesToDeselect.Add(item);
                        }

                        fixtureItems.Add(item);
                        var lstAssociatedSwitchLegs = switchLegGroup.GetAssociatedSwitchLegs();
                        // From each of the group's switch legs, takes the first assignment whose
                        // fixture belongs to the group's fixture group. First throws if a leg has
                        // no such assignment.
                        selectedFAs.AddRange(lstAssociatedSwitchLegs.Select(swl => swl.ObservableFixtureAssignments.First(fa => switchLegGroup.AssociatedFixtureGroup.GetAssignedFixtures().Contains(fa.AssignedFixture))));
                        // For switch-leg groups, the switch legs themselves are the daylightables
                        // that are tracked.
                        totalDayLightables.AddRange(lstAssociatedSwitchLegs.Where(swl => swl.GainGroupAssignedTo != null || swl.DaylightingDesignType == DaylightingDesignType.InternalSensor));
                    }
                }

                // Shared across all areas and zone groups, so the chroma-to-simple-phase warning
                // is shown at most once per replace, and its answer applies to every later group.
                bool? replaceConfirmed = null;
                // Groups by the Area ancestor of each shape's domain object, so zones from
                // different areas are never combined.
                foreach (var areaAndItemGroup in fixtureItems.GroupBy(gDO => (Area)((IGraphicalDomainObject)gDO).GetAssociatedDomainObject().GetAncestorObject(ObjectType.Area)))
                {
                    // Shapes become connected through shared zones. A switch-leg group spanning
                    // several zones pulls all of them into one group.
                    List<SwitchLegGroupsInSameCircuit> switchLegGroups = GetSwitchLegGroupsAndFixtureAssignmentInCircuit(areaAndItemGroup.ToList());

                    // Start Replacing shgape of same Circuit with new one.
                    var switchLegGroupsInSameCircuit = switchLegGroups.Where(g => g.Zones.Count > 1);
                    // Example: a switch-leg group over zones A and B plus an assignment in zone B
                    // form one two-zone group, handled in this loop. A lone assignment in zone C
                    // forms a one-zone group, handled in the loop after it.
                    var area = areaAndItemGroup.Key;
                    foreach (SwitchLegGroupsInSameCircuit switchLegGroup in switchLegGroupsInSameCircuit)
                    {

                        var selectedFixturesAssignmentToReplace = switchLegGroup.GraphicalFixtures.OfType<GraphicalFixtureAssignment>().Select(f => ((GraphicalDomainObject<FixtureAssignment, IShapeData>)f).AssociatedDomainObject).ToList();
                        var selectedSwitchLegGroup = switchLegGroup.GraphicalFixtures.OfType<GraphicalSwitchLegGroup>().Select(f => ((GraphicalDomainObject<SwitchLegGroup, IShapeData>)f).AssociatedDomainObject).Distinct().ToList();
                        // The assignments to change are the selected assignment shapes plus those
                        // reached through the selected switch-leg groups, limited by Intersect to
                        // ones actually in the selection.
                        selectedFixturesAssignmentToReplace.AddRange(selectedSwitchLegGroup.SelectMany(swlg => swlg.GetAssociatedFixtureAssignments()).Intersect(selectedFAs));

                        try
                        {
                            // One call updates every assignment and group in the circuit. Distinct
                            // drops assignments that were picked up both directly and through a
                            // group.
                            area.UpdateMultipleZoneFixtureAssignment(selectedFixturesAssignmentToReplace.Distinct().ToList(), selectedSwitchLegGroup, this.SelectedFixture);
                            // Deleted assignments are skipped. The remaining ones lead to their
                            // zones and to every switch leg in those zones, whose shapes make up
                            // the redraw set.
                            var switchLegs = selectedFixturesAssignmentToReplace.Where(fa => !fa.IsDeleted).Select(fa => ((SwitchLeg)fa.BelridorParent).AssociatedZone).Distinct().SelectMany(zone => zone.GetAssignedSwitchLegs());
                            var selectedGraphicalDO = switchLegs.SelectMany(swl => swl.GetAssignedGraphicalObjects()).Distinct();
                            // Draws only those shapes that are missing from their canvas, and
                            // returns what it added so those shapes can be selected.
                            var allUpdatedGraphicalDOs = RefreshDrawingForNewShapes(canvas, selectedGraphicalDO);

                            // Unlinks single-zone switch-leg groups that mix legs on and off the
                            // fixture controller, because recreating the shapes loses their link
                            // connections.
                            UpdatePowPakFixtureAssignments(switchLegs);

                            FloorPlanRenderer.Instance.SelectShapes(canvas, allUpdatedGraphicalDOs);

                            // Each affected fixture-assignment shape has its connections
                            // registered and recreated after the redraw.
                            selectedGraphicalDO.OfType<GraphicalFixtureAssignment>().ForEach(gfa => CommonActionHandler.RegisterAndRecreateConnections(gfa));
                        }
                        catch (PreValidationException exception)
                        {
                            if (UtilityFunctions.IsInTestMode)
                            {
                                // In test mode the validation failure is passed up instead of
                                // being shown as a popup.
                                throw;
                            }

                            // Errors are shown only for shapes on the sheet this canvas displays,
                            // because popup positions come from this canvas.
                            int currentFloorId = FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(canvas);
                            foreach (var item in selectedFixturesAssignmentToReplace.SelectMany(fa => fa.GetAssignedGraphicalObjects()).Where(GDO => GDO.DefaultParentFloor.Id == currentFloorId).Distinct())
                            {
                                ShowErrorMessageOnFixtureAssignmentFailure(canvas, shapesToDeselect, exception.Message, item);
                            }
                        }
                    }

                    // Each group here involves exactly one zone, which may be null; a null zone
                    // leads to the zone-less handling.
                    var switchLegGroupsNotInSameCircuit = switchLegGroups.Where(g => g.Zones.Count == 1);
                    // Holds the zone produced by the first successful UpdateAssignedFixture in
                    // this area. Later groups pass it to UpdateAssignedFixture as an extra
                    // argument instead of taking the standalone path.
                    Zone replacedZone = null;
                    foreach (SwitchLegGroupsInSameCircuit zoneGroup in switchLegGroupsNotInSameCircuit)
                    {
                        bool isChanged = false;
                        var zoneToReplace = zoneGroup.Zones.First();

                        // All shapes of the group. They serve both to find shapes outside the
                        // selection and as the anchors for error popups.
                        var groupedObjectsBasedOnZone = zoneGroup.GraphicalFixtures.OfType<GraphicalDomainObjectBase>().ToList();

                        var swlGroups = zoneGroup.GraphicalFixtures.OfType<GraphicalSwitchLegGroup>().Select(f => ((GraphicalDomainObject<SwitchLegGroup, IShapeData>)f).AssociatedDomainObject).ToList();
                        var switchLegFixtureAssignmentsToReplace = zoneGroup.GraphicalFixtures.OfType<GraphicalFixtureAssignment>().Select(f => ((GraphicalDomainObject<FixtureAssignment, IShapeData>)f).AssociatedDomainObject).OfType<SwitchLegFixtureAssignment>().ToList();
                        var emitterFixtureAssignmentToReplace = zoneGroup.GraphicalFixtures.OfType<GraphicalFixtureAssignment>().Select(f => ((GraphicalDomainObject<FixtureAssignment, IShapeData>)f).AssociatedDomainObject).OfType<EmitterFixtureAssignment>().ToList();
                        var smartLampsToReplaceByZone = zoneGroup.GraphicalFixtures.OfType<GraphicalSmartLamp>().Select(f => ((GraphicalDomainObject<SmartLamp, IShapeData>)f).AssociatedDomainObject).ToList();
                        // Adds the assignments reached through the selected switch-leg groups,
                        // again limited to selected ones and to switch-leg assignments.
                        switchLegFixtureAssignmentsToReplace.AddRange(swlGroups.SelectMany(swlg => swlg.GetAssociatedFixtureAssignments().Intersect(selectedFAs).OfType<SwitchLegFixtureAssignment>()));
                        try
                        {
                            IEnumerable<GraphicalDomainObjectBase> selectedGraphicalDO = new List<GraphicalDomainObjectBase>();
                            // Smart lamps take priority: if the group contains any, the whole
                            // group goes through ReplaceSmartLamp, and the other assignment kinds
                            // in it are not handled separately.
                            if (smartLampsToReplaceByZone.Any())
                            {
                                selectedGraphicalDO = this.ReplaceSmartLamp(smartLampsToReplaceByZone, groupedObjectsBasedOnZone, zoneToReplace, canvas, shapesToDeselect);
                            }
                            else if ((switchLegFixtureAssignmentsToReplace.Any() && this.CanChangeFixtureForCCXDevices(switchLegFixtureAssignmentsToReplace)) || (emitterFixtureAssignmentToReplace.Any() && this.CanChangeFixtureForCCXDevices(emitterFixtureAssignmentToReplace)))
                            {
                                // Reached only when there are switch-leg or emitter assignments
                                // and the activated-controller confirmation was accepted; a cancel
                                // still runs the redraw below with an empty set. A Fixture that
                                // supports smart lamps or emitters turns switch-leg assignments
                                // into a new zone load, or changes them one by one when there is
                                // no zone.
                                if (this.SelectedFixture is Fixture && switchLegFixtureAssignmentsToReplace.Any() &&
                                    (((Fixture)this.SelectedFixture).LoadType.SupportsSmartLamp() || ((Fixture)this.SelectedFixture).LoadType.SupportsEmitter()))
                                {
                                    if (zoneToReplace != null)
                                    {
                                        // This call returns nothing, so selectedGraphicalDO stays
                                        // empty and the redraw happens inside
                                        // ReplaceFixtureAssignmentsWithChromaZoneLoad.
                                        this.ReplaceFixtureAssignmentsWithChromaZoneLoad(canvas, zoneToReplace, groupedObjectsBasedOnZone);
                                    }
                                    else
                                    {
                                        selectedGraphicalDO = this.ReplaceFixtureWithNoZone(canvas, groupedObjectsBasedOnZone, switchLegFixtureAssignmentsToReplace, shapesToDeselect);
                                    }
                                }
                                else
                                {
                                    if (emitterFixtureAssignmentToReplace.Any())
                                    {
                                        // Emitter assignments take precedence over switch-leg
                                        // assignments in the same group.
                                        selectedGraphicalDO = this.ReplaceEmitterFixtureAssignment(emitterFixtureAssignmentToReplace, groupedObjectsBasedOnZone, zoneToReplace, canvas, shapesToDeselect);
                                    }
                                    else if (this.SelectedFixture is FixtureGroup && ((FixtureGroup)this.SelectedFixture).IsWhiteTunableFixtureGroup)
                                    {
                                        // A white-tunable fixture group goes through the
                                        // multi-zone update even for a single zone, and is then
                                        // refreshed the same way as the multi-zone branch.
                                        area.UpdateMultipleZoneFixtureAssignment(switchLegFixtureAssignmentsToReplace.Distinct().ToList<FixtureAssignment>(), swlGroups.Distinct().ToList(), this.SelectedFixture);
                                        var switchLegs = switchLegFixtureAssignmentsToReplace.Where(fa => !fa.IsDeleted).Select(fa => ((SwitchLeg)fa.BelridorParent).AssociatedZone).Distinct().SelectMany(zone => zone.GetAssignedSwitchLegs());
                                        selectedGraphicalDO = switchLegs.SelectMany(swl => swl.GetAssignedGraphicalObjects()).Distinct();
                                        UpdatePowPakFixtureAssignments(switchLegs);
                                    }
                                    else  if (zoneToReplace != null)
                                    {
                                        // Finds a switch-leg assignment that cannot merge with the
                                        // target while its zonable also has an assignment outside
                                        // this replace, or while it is drawn by shapes outside the
                                        // group. Such a case needs the confirmation below.
                                        var unmergeableFixtureAssignment = switchLegFixtureAssignmentsToReplace.FirstOrDefault(fa =>
                                            ((IZonable)fa.BelridorParent).GetFixtureAssignments().Any(f =>
                                                (!switchLegFixtureAssignmentsToReplace.Contains<FixtureAssignment>(f) || fa.GetAssignedGraphicalObjects().Any(gdo => !groupedObjectsBasedOnZone.Contains(gdo)))
                                                && !fa.CanMergeWithFixture(this.SelectedFixture)));
                                        // Asked only once per replace. Later groups reuse the
                                        // stored answer without a dialog.
                                        if (unmergeableFixtureAssignment != null && !replaceConfirmed.HasValue)
                                        {
                                            replaceConfirmed = this.MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetString(I18NStringKey.ChromaZoneToSimplePhaseFixtureReplaceMessage), icon: CustomDialogIcons.Warning) == CustomDialogResults.OK;
                                        }

                                        // replaceConfirmed.Value is read only when an unmergeable
                                        // assignment exists, and by then it has been set, either
                                        // in this group or in an earlier one.
                                        if (unmergeableFixtureAssignment == null || replaceConfirmed.Value)
                                        {
                                            if (replacedZone != null)
                                            {
                                                // A later group in this area passes the zone created
                                                // earlier. A null return means nothing changed, so
                                                // replacedZone keeps its value.
                                                Zone newZone = zoneToReplace.UpdateAssignedFixture(groupedObjectsBasedOnZone, SelectedFixture, replacedZone);
                                                isChanged = newZone != null;
                                                replacedZone = isChanged ? newZone : replacedZone;
                                            }
                                            else if (zoneToReplace.ObjectType != ObjectType.ControlSystemGroup)
                                            {
                                                // The phase control on the controlling
                                                // control-station device's model is set for the
                                                // target first. The cast yields null when the target
                                                // is a FixtureGroup.
                                                ControlStationDevice targetDevice = (switchLegFixtureAssignmentsToReplace.FirstOrDefault() as FixtureAssignment).ControllerDevice as ControlStationDevice;
                                                if (targetDevice != null)
                                                {
                                                    QuantumResiUtilities.SetPhaseControl(targetDevice.ModelInfo, this.SelectedFixture as Fixture);
                                                }

                                                // UpdateAssignedFixture returns null when no new
                                                // zone results. In that case isChanged stays false
                                                // and the redraw set comes from the existing zones.
                                                Zone newZone = zoneToReplace.UpdateAssignedFixture(groupedObjectsBasedOnZone, SelectedFixture);
                                                isChanged = newZone != null;
                                                replacedZone = isChanged ? newZone : replacedZone;
                                            }

                                            // Redraw set: the parent shapes of every fixture
                                            // assignment in the zones of the surviving
                                            // assignments. It is replaced by the new zone's
                                            // switch-leg shapes when a new zone was created.
                                            selectedGraphicalDO = switchLegFixtureAssignmentsToReplace.Where(fa => !fa.IsDeleted).Select(fa => ((IZonable)fa.BelridorParent).AssociatedZone).Distinct().SelectMany(zone => zone.GetAssignedZonables()).SelectMany(zonable => zonable.GetFixtureAssignments()).SelectMany(fa => fa.GetGraphicalObjectsOfParent()).Distinct();

                                            if (isChanged)
                                            {
                                                selectedGraphicalDO = replacedZone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetAssignedGraphicalObjects());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a zone, each assignment shape is changed on its
                                        // own, and failures are reported per shape.
                                        selectedGraphicalDO = this.ReplaceFixtureWithNoZone(canvas, groupedObjectsBasedOnZone, switchLegFixtureAssignmentsToReplace, shapesToDeselect);
                                    }
                                }
                            }

                            // The coverage warning is checked only for the first shape of the
                            // redraw set.
                            CommonActionHandler.ShowCoverageWarningMessageForDeviceShape(canvas.GetCompositeShape (selectedGraphicalDO.FirstOrDefault()));
                            // Shapes not yet on any canvas are drawn and selected. Every
                            // fixture-assignment shape then has its connections recreated.
                            var graphicalObjectsForRedraw = RefreshDrawingForNewShapes(canvas, selectedGraphicalDO);
                            FloorPlanRenderer.Instance.SelectShapes(canvas, graphicalObjectsForRedraw);

                            selectedGraphicalDO.OfType<GraphicalFixtureAssignment>().ForEach(gfa => CommonActionHandler.RegisterAndRecreateConnections(gfa));
                        }
                        catch (PreValidationException exception)
                        {
                            if (UtilityFunctions.IsInTestMode)
                            {
                                throw;
                            }

                            int currentFloorId = FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(canvas);
                            // A validation failure in a one-zone group marks every shape of that
                            // group on this sheet as failed, each with its own popup.
                            foreach (var item in groupedObjectsBasedOnZone.Where(GDO => GDO.DefaultParentFloor.Id == currentFloorId).Distinct())
                            {
                                ShowErrorMessageOnFixtureAssignmentFailure(canvas, shapesToDeselect, exception.Message, item);
                            }
                        }
                    }
                }

                // Reported once for the whole replace: daylightables that still exist but are now
                // NoDaylighting lost their daylighting.
                Singleton<DaylightingUtility>.Instance.ShowDaylightLostInformation(totalDayLightables.Where(daylightable => !daylightable.IsDeleted && daylightable.DaylightingDesignType == DaylightingDesignType.NoDaylighting), canvas);
                // The selection is rebuilt from what is currently selected, minus shapes that
                // already had the target or that failed, so those end up unselected.
                var ancesters = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(canvas).ToList();
                foreach (var shouldDeselectItem in shapesToDeselect)
                {
                    ancesters.Remove(shouldDeselectItem);
                }

                FloorPlanRenderer.Instance.ClearSelection(canvas);
                FloorPlanRenderer.Instance.SelectShapes(canvas, ancesters);
            }
            finally
            {
                // Always detaches the handler attached at the start, so it only reacts to changes
                // made during this replace.
                DomainDeviceBase.OnAssignedInterfaceChanged -= onAssignedInterfaceChanged;
            }
        }

        /// <summary>
        /// Changes each fixture-assignment shape on its own. An emitter-capable Fixture goes
        /// through ChangeLampType, which returns a new zone whose shapes are collected. Any other
        /// Fixture is set as AssignedFixture. A FixtureGroup is assigned through the parent switch
        /// leg. A failure is reported for its shape and does not stop the others.
        /// </summary>
        private IEnumerable<GraphicalDomainObjectBase> ReplaceFixtureWithNoZone(DrawingCanvas canvas, List<GraphicalDomainObjectBase> groupedObjectsBasedOnZone, IEnumerable<FixtureAssignment> fixtureAssignmentsToReplace, List<GraphicalObjectBase> shapesToDeselect)
        {
            // Holds only the zone from the most recent lamp-type change. Being non-null is what
            // tells the method that zone shapes were already collected.
            Zone newZone = null;
            List<GraphicalDomainObjectBase> allUpdatedGraphicalDOs = new List<GraphicalDomainObjectBase>();
            groupedObjectsBasedOnZone.OfType<GraphicalFixtureAssignment>().ForEach(gFA =>
            {
                try
                {
                    if (this.SelectedFixture is Fixture)
                    {
                        if (((Fixture)this.SelectedFixture).LoadType.SupportsEmitter() )
                        {
                            // ChangeLampType builds a new zone, so the shapes of every zonable in
                            // it are added for redraw, not just this assignment's.
                            newZone = gFA.AssociatedDomainObject.ChangeLampType((Fixture)this.SelectedFixture);
                            allUpdatedGraphicalDOs.AddRange(newZone.GetAssignedZonables().SelectMany(zonable => zonable.GetFixtureAssignments()).SelectMany(fa => fa.GetGraphicalObjectsOfParent()).Distinct());
                        }
                        else
                        {
                            // The property is set by name through SetProperty.
                            gFA.AssociatedDomainObject.SetProperty("AssignedFixture", this.SelectedFixture);
                        }
                    }
                    else if (this.SelectedFixture is FixtureGroup)
                    {
                        ((SwitchLeg)gFA.AssociatedDomainObject.BelridorParent).AssignFixtureGroup((FixtureGroup)this.SelectedFixture, gFA.AssociatedDomainObject);
                    }
                }
                catch (PreValidationException validationException)
                {
                    if (UtilityFunctions.IsInTestMode)
                    {
                        throw;
                    }

                    int currentFloorId = FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(canvas);
                    // Only shapes on the sheet shown by this canvas get a popup; failures
                    // elsewhere are skipped silently.
                    if (gFA.DefaultParentFloor.Id == currentFloorId)
                    {
                        ShowErrorMessageOnFixtureAssignmentFailure(canvas, shapesToDeselect, validationException.Message, gFA);
                    }
                }
            });

            // If the fixture assignment is changed by replace with and no new zone id assigned,then forceFully update connections because  operation is not zone specific.
            if (newZone == null)
            {
                // Example: two surviving assignments on one switch leg, both changed to a
                // non-emitter Fixture, contribute that leg's shapes once because of Distinct.
                allUpdatedGraphicalDOs.AddRange(fixtureAssignmentsToReplace.Where(fa => !fa.IsDeleted).Select(fa => (SwitchLeg)fa.BelridorParent)
                                .SelectMany(swl => swl.GetAssignedGraphicalObjects()).Distinct());
            }

            return allUpdatedGraphicalDOs;
        }
        /// <summary>
        /// Changes a whole zone's load to the selected Fixture through Zone.ChangeLampType,
        /// confirming first when the zone has shapes outside the selection. Daylighting state is
        /// captured beforehand so a loss can be flagged on the new zone. Validation errors go to a
        /// plain error dialog, not a popup under the shape.
        /// </summary>
        private void ReplaceFixtureAssignmentsWithChromaZoneLoad(DrawingCanvas canvas, Zone groupedObjectsBasedOnZoneKey, List<GraphicalDomainObjectBase> groupedObjectsBasedOnZone)
        {
            var fixtureToBeAssignedOnZone = SelectedFixture as Fixture;
            Zone newZone = null;
            try
            {
                // Captured before the change, because ChangeLampType may delete these
                // daylightables. Being deleted afterwards is the sign that daylighting was lost.
                List<IDaylightable> totoalDayLights = groupedObjectsBasedOnZoneKey.GetAssignedZonables().OfType<IDaylightable>().Where(daylightable => daylightable.GainGroupAssignedTo != null || daylightable.DaylightingDesignType == DaylightingDesignType.InternalSensor).ToList();
                if (this.CanChangeFixtureForZone(groupedObjectsBasedOnZone, groupedObjectsBasedOnZoneKey))
                {
                    newZone = groupedObjectsBasedOnZoneKey.ChangeLampType(fixtureToBeAssignedOnZone);
                }

                if (newZone != null)
                {
                    // Only shapes missing from their canvas are drawn. Selecting them is left to
                    // the caller's later steps.
                    RefreshDrawingForNewShapes(canvas, newZone.GetAssignedGraphicalZonables());

                    // Show warning icon if Daylight is lost
                    if (totoalDayLights.Any(daylightable => daylightable.IsDeleted))
                    {
                        Singleton<DaylightingUtility>.Instance.ShowDaylightLostInformation(newZone.GetAssignedGraphicalZonables().FirstOrDefault(), canvas);
                    }
                }
            }
            catch (PreValidationException exception)
            {
                this.MessageDialogService.ShowError(exception.Message);
            }
        }

        private static void UpdatePowPakFixtureAssignments(IEnumerable<SwitchLeg> switchLegs)
        {
            // Here Changing UnLinking all newly created Switch Legs under Zone along with the Link Connections,
            // as the Switch Leg Shape is recreated and its connections along with links under those shape are lost
            foreach (var switchLegGroup in switchLegs.Where(swl => swl.IsAssignedOnPowPakFixtureController).SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).Distinct().Where(swlg => swlg.GetAssociatedZones().Count == 1).ToList())
            {
                // Only groups confined to a single zone that mix legs on and off a fixture
                // controller are touched, and then every leg of the group is unassigned from its
                // link, not just the off-controller ones.
                if (switchLegGroup.GetAssociatedSwitchLegs().Any(swl => !swl.IsAssignedOnPowPakFixtureController))
                {
                    foreach (var switchLeg in switchLegGroup.GetAssociatedSwitchLegs())
                    {
                        switchLeg.UnassignFromLink();
                    }
                }
            }
        }

        /// <summary>
        /// Draws only graphical objects that have no composite shape on this canvas and none on
        /// their own sheet's canvas (or whose sheet has no canvas), and returns exactly what it
        /// drew. The result is empty when everything was already on screen, and the Contains check
        /// skips repeated inputs.
        /// </summary>
        private static List<GraphicalObjectBase> RefreshDrawingForNewShapes(DrawingCanvas canvas, IEnumerable<GraphicalDomainObjectBase> allUpdatedGraphicalDOs)
        {
            List<GraphicalObjectBase> shapesForReruwing = new List<GraphicalObjectBase>();
            foreach (var newGraphicalDOs in allUpdatedGraphicalDOs)
            {
                if (!shapesForReruwing.Contains(newGraphicalDOs))
                {
                    // condition will be true If the graphical Data is from different floor
                    if (canvas.GetCompositeShape(newGraphicalDOs) == null)
                    {
                        if (FloorPlanRenderer.Instance.GetDrawingCanvasFor(newGraphicalDOs.BelridorParent as GraphicalSheet) == null ||
                                FloorPlanRenderer.Instance.GetDrawingCanvasFor(newGraphicalDOs.BelridorParent as GraphicalSheet).GetCompositeShape(newGraphicalDOs) == null)
                        {
                            shapesForReruwing.Add(newGraphicalDOs);
                        }
                    }
                }
            }

            foreach (var graphicalObjectBase in shapesForReruwing)
            {
                // Each object is drawn on its own sheet, one call per object.
                FloorPlanRenderer.Instance.AddGraphicalItemsOnCanvas(graphicalObjectBase.BelridorParent as GraphicalSheet, new List<GraphicalObjectBase>() { graphicalObjectBase });
            }

            return shapesForReruwing;
        }

        private static void OnAssignedInterfaceChanged(AssignedInterfaceChangedEventArgs e, DrawingCanvas canvas, List<GraphicalObjectBase> shapesToDeselect, GraphicalDomainObjectBase graphicalDO)
        {
            // This condition will occur only when increasing max wire and thus phm is increased for a pws
            if (QuantumResiUtilities.IsPHPMCountIncreased(e))
            {
                //// we are not provding the replace option for this PHPM max Wires situation.
                var messageToBeDisaplyed = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExtraNLPhPFixtureAssignmentWithoutZone);
                // The popup is anchored on the first selected shape, not necessarily on the device
                // whose interface changed.
                ShowErrorMessageOnFixtureAssignmentFailure(canvas, shapesToDeselect, messageToBeDisaplyed, graphicalDO);
            }
        }

        private IEnumerable<GraphicalDomainObjectBase> ReplaceSmartLamp(List<SmartLamp> groupedSmartLampsToReplaceByZone, List<GraphicalDomainObjectBase> groupedgraphicalObjectsBasedOnZone, Zone groupedObjectsBasedOnZoneKey, DrawingCanvas canvas, List<GraphicalObjectBase> shapesToDeselect)
        {
            // For a Fixture or FixtureGroup target exactly one of these casts is non-null, and
            // each branch tests that before using it.
            var fixtureGroupToBeAssignedOnZone = SelectedFixture as FixtureGroup;
            var fixtureToBeAssignedOnZone = SelectedFixture as Fixture;
            Zone zoneForUpdatedSmartLamp = null;
            IEnumerable<GraphicalDomainObjectBase> updatedGraphicalDataItems = new List<GraphicalDomainObjectBase>();
            try
            {
                // Emergency lamps are dropped when the target Fixture cannot run in emergency
                // mode. Example: three lamps, one emergency, and a target without emergency
                // support give two replaced and one failure popup.
                var smartLamps = (fixtureToBeAssignedOnZone != null && !fixtureToBeAssignedOnZone.LoadType.SupportsEmergencyMode())
                                         ? groupedSmartLampsToReplaceByZone.Where(lamp => !lamp.IsEmergency)
                                         : groupedSmartLampsToReplaceByZone;

                // Activated lamps are confirmed first; a cancel skips every change but still
                // reports the dropped emergency lamps.
                if (smartLamps.Any() && this.CanChangeFixtureForSmartLamp(smartLamps, fixtureToBeAssignedOnZone))
                {
                    List<Emitter> totoalDayLights = smartLamps.Select(lamp => lamp.Emitter).Where(emitter => emitter.GainGroupAssignedTo != null || emitter.DaylightingDesignType == DaylightingDesignType.InternalSensor).ToList();
                    // A target that cannot be a smart lamp changes the whole zone's lamp type,
                    // after the grouping check and after deactivating any activated lamps.
                    if (fixtureToBeAssignedOnZone != null && !fixtureToBeAssignedOnZone.LoadType.SupportsSmartLamp())
                    {
                        if (this.CanChangeFixtureForZone(groupedgraphicalObjectsBasedOnZone, groupedObjectsBasedOnZoneKey))
                        {
                            this.DeactivateAllActivatedSmartLamps(smartLamps);
                            zoneForUpdatedSmartLamp = groupedObjectsBasedOnZoneKey.ChangeLampType(fixtureToBeAssignedOnZone);
                            updatedGraphicalDataItems = zoneForUpdatedSmartLamp.GetAssignedZonables().SelectMany(zonable => zonable.GetFixtureAssignments()).SelectMany(fa => fa.GetGraphicalObjectsOfParent()).Distinct();
                        }
                    }
                    else if (fixtureGroupToBeAssignedOnZone != null && !fixtureGroupToBeAssignedOnZone.ObservableAssignedFixtures[0].LoadType.SupportsSmartLamp())
                    {
                        ////if fixtureGroup is selected changes lamp Type to one fixture of the fixtureGroup's fixture selected.
                        if (!fixtureGroupToBeAssignedOnZone.IsWhiteTunableFixtureGroup)
                        {
                            // A group whose first fixture is not smart-lamp capable converts the
                            // zone to that first fixture. A white-tunable group is refused with an
                            // error naming the current lamp's load type.
                            if (this.CanChangeFixtureForZone(groupedgraphicalObjectsBasedOnZone, groupedObjectsBasedOnZoneKey))
                            {
                                this.DeactivateAllActivatedSmartLamps(smartLamps);
                                zoneForUpdatedSmartLamp = groupedObjectsBasedOnZoneKey.ChangeLampType(fixtureGroupToBeAssignedOnZone.GetAssignedFixtures().First());
                                updatedGraphicalDataItems = zoneForUpdatedSmartLamp.GetAssignedZonables().SelectMany(zonable => zonable.GetFixtureAssignments()).SelectMany(fa => fa.GetGraphicalObjectsOfParent()).Distinct();
                            }
                        }
                        else
                        {
                            this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.USER_MANUAL_NO_ASSOCIATED_FIXTURE, BelridorEnum.GetValueString(smartLamps.First().AssignedFixture.LoadType)));
                        }
                    }
                    else if (groupedObjectsBasedOnZoneKey.LoadType == fixtureToBeAssignedOnZone.LoadType)
                    {
                        // Same load type: only lamps that are activated and whose product type
                        // differs are deactivated, and each lamp is reassigned without creating a
                        // new zone.
                        this.DeactivateAllActivatedSmartLamps(smartLamps.Where(smartLamp => smartLamp.IsActivated && smartLamp.AssignedFixture.FixtureProductType != fixtureToBeAssignedOnZone.FixtureProductType));

                        // For same load type of Smart lamp & Selected item only the FixtureProductType will be changed we are not creating new zone
                        // As in this case son't need to change all zonables in zone.
                        smartLamps.ForEach(sm => sm.AssignFixture(fixtureToBeAssignedOnZone));
                    }
                    else if (this.CanChangeFixtureForZone(groupedgraphicalObjectsBasedOnZone, groupedObjectsBasedOnZoneKey))
                    {
                        // A different load type that can still be a smart lamp sets
                        // AssignedFixture on the zone after the grouping check. Only activated
                        // lamps of another product type are deactivated.
                        this.DeactivateAllActivatedSmartLamps(smartLamps.Where(smartLamp => smartLamp.IsActivated && smartLamp.AssignedFixture.FixtureProductType != fixtureToBeAssignedOnZone.FixtureProductType));

                         // For Differnt load type of Smart lamp & Selected item only the FixtureProductType will be changed we are not creating new zone
                        // As in this case son't need to change all zonables in zone.
                        groupedObjectsBasedOnZoneKey.SetProperty("AssignedFixture", fixtureToBeAssignedOnZone);
                    }

                    // Set only by the two ChangeLampType branches. Reassignments that keep the
                    // zone need no redraw here.
                    if (zoneForUpdatedSmartLamp != null)
                    {
                        RefreshDrawingForNewShapes(this.FloorPlanCanvas as DrawingCanvas, zoneForUpdatedSmartLamp.GetAssignedGraphicalZonables());

                        // Show warning icon if Daylight is lost
                        if (totoalDayLights.Any(daylightable => daylightable.IsDeleted))
                        {
                            Singleton<DaylightingUtility>.Instance.ShowDaylightLostInformation(zoneForUpdatedSmartLamp.GetAssignedGraphicalZonables().FirstOrDefault(), canvas);
                        }
                    }
                }

                // Reports the lamps left out by the emergency filter, whether or not the rest were
                // changed.
                foreach (var lamp in groupedSmartLampsToReplaceByZone.Except(smartLamps))
                {
                    ShowErrorMessageOnFixtureAssignmentFailure(canvas, shapesToDeselect, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FailedFixtureAssignment), lamp.GetAssignedGraphicalObject());
                }
            }
            catch (PreValidationException exception)
            {
                this.MessageDialogService.ShowError(exception.Message);
            }

            // Empty unless a ChangeLampType branch ran, so for same-zone reassignments the caller
            // has nothing extra to redraw.
            return updatedGraphicalDataItems;
        }

        private IEnumerable<GraphicalDomainObjectBase> ReplaceEmitterFixtureAssignment(List<EmitterFixtureAssignment> emitterFixtureAssignmentToReplaceByZone, List<GraphicalDomainObjectBase> groupedgraphicalObjectsBasedOnZone, Zone groupedObjectsBasedOnZoneKey, DrawingCanvas canvas, List<GraphicalObjectBase> shapesToDeselect)
        {
            var fixtureGroupToBeAssignedOnZone = SelectedFixture as FixtureGroup;
            var fixtureToBeAssignedOnZone = SelectedFixture as Fixture;
            Zone zoneForUpdatedSmartLamp = null;
            IEnumerable<GraphicalDomainObjectBase> updatedGraphicalDataItems = new List<GraphicalDomainObjectBase>();
            try
            {
                // The same emergency filter as for smart lamps, applied to the emitter parent of
                // each assignment.
                var emitterFixtureAssignments = (fixtureToBeAssignedOnZone != null && !fixtureToBeAssignedOnZone.LoadType.SupportsEmergencyMode())
                                                ? emitterFixtureAssignmentToReplaceByZone.Where(efa => !((Emitter)efa.BelridorParent).IsEmergency).ToList()
                                                : emitterFixtureAssignmentToReplaceByZone;

                if (emitterFixtureAssignments.Any())
                {
                    List<Emitter> totoalDayLights = emitterFixtureAssignments.Select(efa => (Emitter)efa.BelridorParent).Where(em => em.GainGroupAssignedTo != null || em.DaylightingDesignType == DaylightingDesignType.InternalSensor).ToList();
                    // A target that cannot drive an emitter changes the whole zone's lamp type
                    // once the grouping check passes.
                    if (fixtureToBeAssignedOnZone != null && !fixtureToBeAssignedOnZone.LoadType.SupportsEmitter())
                    {
                        if (this.CanChangeFixtureForZone(groupedgraphicalObjectsBasedOnZone, groupedObjectsBasedOnZoneKey))
                        {
                            zoneForUpdatedSmartLamp = groupedObjectsBasedOnZoneKey.ChangeLampType(fixtureToBeAssignedOnZone);
                            updatedGraphicalDataItems = zoneForUpdatedSmartLamp.GetAssignedZonables().SelectMany(zonable => zonable.GetFixtureAssignments()).SelectMany(fa => fa.GetGraphicalObjectsOfParent()).Distinct();
                        }
                    }
                    else if (fixtureGroupToBeAssignedOnZone != null && !fixtureGroupToBeAssignedOnZone.ObservableAssignedFixtures[0].LoadType.SupportsEmitter())
                    {
                        // An error is shown both for a white-tunable group and when the user
                        // declines the grouping question.
                        if (!fixtureGroupToBeAssignedOnZone.IsWhiteTunableFixtureGroup && this.CanChangeFixtureForZone(groupedgraphicalObjectsBasedOnZone, groupedObjectsBasedOnZoneKey))
                        {
                            zoneForUpdatedSmartLamp = groupedObjectsBasedOnZoneKey.ChangeLampType(fixtureGroupToBeAssignedOnZone.GetAssignedFixtures().First());
                            updatedGraphicalDataItems = zoneForUpdatedSmartLamp.GetAssignedZonables().SelectMany(zonable => zonable.GetFixtureAssignments()).SelectMany(fa => fa.GetGraphicalObjectsOfParent()).Distinct();
                        }
                        else
                        {
                            this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.USER_MANUAL_NO_ASSOCIATED_FIXTURE, BelridorEnum.GetValueString(emitterFixtureAssignments.First().AssignedFixture.LoadType)));
                        }
                    }
                    else
                    {
                        ////For same load type of emitter & Selected item only the FixtureProductType will be changed we are not creating new zone
                        ////As in this case son't need to change all zonables in zone.
                        emitterFixtureAssignments.ForEach(efa => efa.SetProperty("AssignedFixture", fixtureToBeAssignedOnZone));
                        // No new zone is created here, so the shapes are updated in place and the
                        // returned set stays empty.
                        emitterFixtureAssignments.ForEach(efa => efa.GetAssignedGraphicalObjects().ForEach(go => go.UpdateGraphicalData()));
                    }

                    if (zoneForUpdatedSmartLamp != null)
                    {
                        RefreshDrawingForNewShapes(this.FloorPlanCanvas as DrawingCanvas, zoneForUpdatedSmartLamp.GetAssignedGraphicalZonables());

                        // Show warning icon if Daylight is lost
                        if (totoalDayLights.Any(daylightable => daylightable.IsDeleted))
                        {
                            Singleton<DaylightingUtility>.Instance.ShowDaylightLostInformation(zoneForUpdatedSmartLamp.GetAssignedGraphicalZonables().FirstOrDefault(), canvas);
                        }
                    }
                }

                // Reports the assignments left out by the emergency filter, anchored on each one's
                // graphical object.
                foreach (var lamp in emitterFixtureAssignmentToReplaceByZone.Except(emitterFixtureAssignments))
                {
                    ShowErrorMessageOnFixtureAssignmentFailure(canvas, shapesToDeselect, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FailedFixtureAssignment), lamp.GetAssignedGraphicalObject());
                }
            }
            catch (PreValidationException exception)
            {
                this.MessageDialogService.ShowError(exception.Message);
            }

            return updatedGraphicalDataItems;
        }

        /// <summary>
        /// Asks only when some lamp is activated, and for a Fixture target only when an activated
        /// lamp's product type differs. Example: two activated lamps already of the target's
        /// product type give true with no dialog, while a FixtureGroup target always asks if any
        /// lamp is activated.
        /// </summary>
        private bool CanChangeFixtureForSmartLamp(IEnumerable<SmartLamp> smartLamps, Fixture targetFixture)
        {
            bool canContinue = true;
            bool canAskConfirmation = false;
            if (smartLamps.Any(smartLamp => smartLamp.IsActivated))
            {
                canAskConfirmation = true;
                if (this.SelectedFixture is Fixture)
                {
                    canAskConfirmation = smartLamps.Any(smartLamp => smartLamp.IsActivated && smartLamp.AssignedFixture.FixtureProductType != (this.SelectedFixture as Fixture).FixtureProductType);
                }
            }

            if (canAskConfirmation)
            {
                canContinue = this.MessageDialogService.ShowContinueCancel(ViewModelBase.languageManager.GetString(I18NStringKey.CONFIRMATION_FOR_DEACTIVATE_ON_SMARTLAMP_FIXTURE_CHANGE), ViewModelBase.languageManager.GetString(I18NStringKey.Replace), prominentButton: CustomDialogProminentButton.Yes) == CustomDialogResults.Continue;
            }

            return canContinue;
        }

        /// <summary>
        /// A FixtureGroup target is judged by its first fixture. A single confirmation is asked
        /// when any assignment's controller is activated and either switch-leg support or the
        /// controller model would change. The result is false only when the user cancels.
        /// </summary>
        private bool CanChangeFixtureForCCXDevices<T>(List<T> lstFixtureAssignment) where T : FixtureAssignment
        {
            bool canContinue = true;
            var targetFixture = this.SelectedFixture as Fixture;
            var targetFixtureGroup = this.SelectedFixture as FixtureGroup;
            if (targetFixtureGroup != null)
            {
                targetFixture = targetFixtureGroup.GetAssignedFixtures().First();
            }

            if (lstFixtureAssignment.Any(fixtureAssignment => (DeviceUtils.IsCCXControllerActivated(fixtureAssignment) &&
                (fixtureAssignment.AssignedFixture.LoadType.SupportsSwitchLeg() != targetFixture.LoadType.SupportsSwitchLeg() ||
                    fixtureAssignment.AssignedFixture.FixtureControllerModelInfo != targetFixture.FixtureControllerModelInfo))))
            {
                canContinue = this.MessageDialogService.ShowContinueCancel(ViewModelBase.languageManager.GetString(I18NStringKey.CONFIRMATION_FOR_DEACTIVATE_ON_SMARTLAMP_FIXTURE_CHANGE), ViewModelBase.languageManager.GetString(I18NStringKey.Replace), prominentButton: CustomDialogProminentButton.Yes) == CustomDialogResults.Continue;
            }

            return canContinue;
        }

        private void DeactivateAllActivatedSmartLamps(IEnumerable<SmartLamp> smartLamps)
        {
            smartLamps.Where(smartLamp => smartLamp.IsActivated).ForEach((smartLamp) =>
            {
                // Logs each deactivation by lamp id. Lamps that are not activated are skipped.
                Log.LogInformation("Deactivation for smartLamp: {SmartLampId} performed on changing fixture by using replace feature.", smartLamp.Id);
                smartLamp.DeactivateDevice();
            });
        }

        private bool CanChangeFixtureForZone(List<GraphicalDomainObjectBase> groupedgraphicalObjectsBasedOnZone, Zone groupedObjectsBasedOnZoneKey)
        {
            // True without asking when every shape drawn for the zone is part of the selected
            // group. Otherwise a Yes/No dialog naming the target decides. Example: a zone with
            // four lamp shapes of which three are selected shows the dialog.
            bool canContinue = groupedObjectsBasedOnZoneKey.GetAssignedGraphicalZonables().All(gdo => groupedgraphicalObjectsBasedOnZone.Contains(gdo)) || MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.MESSAGE_BOX_VERIFY_GROUPING, this.SelectedFixture.Name), icon: CustomDialogIcons.Question) == CustomDialogResults.Yes;
            return canContinue;
        }

        /// <summary>
        /// Returns true at the first item in a hidden area where the target would be controllable:
        /// the selected fixture for fixture items, otherwise the selected template if one is set.
        /// False means there is no such item, and ReplaceCanvasChildItem goes ahead without asking.
        /// </summary>
        private bool CanDeviceBeReplaced(IEnumerable<GraphicalObjectBase> items)
        {
            foreach (var shape in items)
            {
                IGraphicalDomainObject selectedGraphicalObjectData = shape as IGraphicalDomainObject;
                GraphicalArea selectedGraphicalArea = GetParentArea(selectedGraphicalObjectData);
                if (selectedGraphicalArea != null && selectedGraphicalArea.HideShape)
                {
                    if ((selectedGraphicalObjectData as GraphicalObjectBase).GraphicalItemType.IsFixture() && ExcludedAreaFromVueHelper.IsControllableDeviceOrFixture(this.SelectedFixture))
                    {
                        return true;
                    }
                    else if (this.SelectedTemplate != null && ExcludedAreaFromVueHelper.IsDeviceControllable(this.SelectedTemplate.ModelInfo))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Devices use their direct parent, fixtures their nearest Area ancestor. Only when that
        /// parent is an Area is its default graphical object returned, so any other parent or item
        /// type yields null.
        /// </summary>
        private GraphicalArea GetParentArea(IGraphicalDomainObject graphicalDO)
        {
            GraphicalArea parentGraphicalData = null;
            DomainObjectBase parent = null;
            var itemType = (graphicalDO as GraphicalObjectBase).GraphicalItemType;
            if (itemType.IsDevice())
            {
                parent = graphicalDO.GetAssociatedDomainObject().BelridorParent;
            }
            else if (itemType.IsFixture())
            {
                parent = graphicalDO.GetAssociatedDomainObject().GetAncestorObject(ObjectType.Area);
            }

            if (parent as Area != null)
            {
                parentGraphicalData = ((Area)parent).DefaultAssignedGraphicalObject as GraphicalArea;
            }

            return parentGraphicalData;
        }

        /// <summary>
        /// Reganges after a replace. The whole collection is tried first; if that is refused, the
        /// members shared with the ungang result and the remaining ones are ganged as two separate
        /// groups, each only if it has at least two. Example: master M and stations A and B with B
        /// swapped for B2 gives shared {M, A} and remaining {B2}, so only M and A regang.
        /// </summary>
        private static void GangCS(DrawingCanvas canvas, IDrawableShape shape, List<GraphicalDomainObjectBase> newGraphicalObjects, IList<GraphicalObjectBase> originalGangedCollection)
        {
            if (originalGangedCollection.Count > 1)
            {
                // When original collection and target collection have same devices
                if (TryGangOperation(canvas, originalGangedCollection))
                {
                    // Select the replaced device
                    if (shape != null && !shape.IsSelected && !shape.IsDisposed)
                    {
                        canvas.UpdateSelection(true, shape);
                    }
                }
                else
                {
                    // When orginal collection and target collection have some shared devices and some new Devices
                    var sharedGangGroup = originalGangedCollection.Intersect(newGraphicalObjects);
                    var remainingGangGroup = originalGangedCollection.Except(sharedGangGroup);
                    if (sharedGangGroup.Count() > 1)
                    {
                        TryGangOperation(canvas, sharedGangGroup);
                    }

                    if (remainingGangGroup.Count() > 1)
                    {
                        TryGangOperation(canvas, remainingGangGroup);
                    }
                }
            }
        }

        private static bool TryGangOperation(DrawingCanvas canvas, IEnumerable<GraphicalObjectBase> devices)
        {
            // The first entry is the gang lead, and its first device's model sets the maximum gang
            // size. Only the first maximumGangSize entries, lead included, are tried: with size 3
            // and five stations, the lead plus two others.
            GraphicalControlStation targetCS = (GraphicalControlStation)devices.First();
            int maximumGangSize = (int)(targetCS.AssociatedDomainObject.ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.MaximumGangsize);
            var gcsToGang = devices.Take(maximumGangSize).Where(gcs => gcs != targetCS).Cast<GraphicalControlStation>();
            // When ganging is refused nothing is changed, and the false result lets GangCS try
            // smaller groups.
            var canGang = targetCS.CanGangGraphicalControlStations(gcsToGang);
            if (canGang)
            {
                CommonActionHandler.GangGraphicalControlStation(targetCS, gcsToGang);
                FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation(canvas, targetCS);
            }

            return canGang;
        }

        /// <summary>
        /// The floor's ReplaceCanvasChildItem returns an array read by position: [0] the new
        /// graphical item, [1] a flag that triggers the connections error, and [2] the list of
        /// affected links.
        /// </summary>
        private GraphicalObjectBase ReplaceShapeOnCanvas(DrawingCanvas canvas, IDrawableShape shape)
        {
            // ReplaceCanvasChildItem removes the existing shape data and adds the replace type to it.
            object[] result = (shape.ParentGraphicalItem as ProjectDomainObjectBase).DefaultParentFloor.ReplaceCanvasChildItem(shape.GetShapeData(), shape.ParentGraphicalItem, this.SelectedTemplate);
            GraphicalDomainObjectBase replacedGraphicalDataItem = (GraphicalDomainObjectBase)result[0];
            // The new item is drawn and selected before its connections are recreated on the
            // canvas that holds it.
            var replacedShape = canvas.AddGraphicalItem(replacedGraphicalDataItem) as IDrawableShape;
            canvas.UpdateSelection(true, replacedShape);
            FloorPlanRenderer.Instance.RecreateConnectionsForShape(replacedShape.GetParentDrawingCanvas(), replacedGraphicalDataItem);

            CommonActionHandler.ShowCoverageWarningMessageForDeviceShape(replacedShape);
            var replacedLinks = result[2] as List<Link>;
            foreach (Link link in replacedLinks)
            {
                // Wired links get their connections recreated, and shapes of power supply outputs
                // that need a T-tap link reload all their connections.
                if (!link.IsRFLink)
                {
                    FloorPlanRenderer.Instance.CreateLinkConnections(link);
                    link.DevicesOnLink.OfType<DomainDeviceBase>().SelectMany(qsps => qsps.ObservablePowerSupplyOutputs).ForEach(pso =>
                    {
                        if (pso.RequiresTTapLink)
                        {
                            FloorPlanRenderer.Instance.GetAllLinkSupportedShapeFor(pso).ForEach(s => s.ReLoadAllConnection());
                        }
                    });
                }
            }

            // Processor wired-link connections and shade power supply output connections of the
            // new shape are recreated as well.
            List<IConnection> connectionsForShadePowerSupply = new List<IConnection>();
            var connectionInfo = (replacedShape.ParentGraphicalItem as IGraphicalDomainObject).ConnectionInfo;
            connectionsForShadePowerSupply.AddRange(connectionInfo.GetProcessorWiredLinkConnections());
            connectionsForShadePowerSupply.AddRange(connectionInfo.GetAllShadePowerSupplyOutputOnLink());
            foreach (IConnection connection in connectionsForShadePowerSupply)
            {
                FloorPlanRenderer.Instance.CreateLinkConnections(connection);
            }

            if ((bool)result[1])
            {
                ReplaceCanvasChildItemViewModel.ShowConnectionsErrorMessage(replacedShape);
            }

            // Returns the new graphical item so ReplaceDevice can decide whether it rejoins a
            // gang.
            return replacedGraphicalDataItem;
        }

        /// <summary>
        /// Handles disposal of the view model.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            // Disposes the shared FloorPlanRenderer instance as well as detaching the listener
            // added in the constructor.
            FloorPlanRenderer.Instance.Dispose();
            this.RemovePropertyChangeListener(FloorPlanViewCommonData.GetInstance(), FloorPlanViewCommonData_PropertyChanged);
        }

        private static void ShowConnectionsErrorMessage(IDrawableShape deviceShape)
        {
            string errorString = VisualIdManager.GetManager().GetString(I18NStringKey.UnableToCreateAllConnection);
            // In test mode the popup is placed at (0, 0) and no translation against the main
            // window is made.
            Point controlLocationInCanvas = new Point(0, 0);
            if (!UtilityFunctions.IsInTestMode)
            {
                RectangleData newBounds = deviceShape.GetBounds();
                controlLocationInCanvas = ((UIElement)deviceShape.GetParentDrawingCanvas()).TranslatePoint(new Point(newBounds.Left, newBounds.Bottom), Application.Current.MainWindow);
            }

            var messageDialogService = Singleton<ServiceLocator>.Instance.GetMessageDialogService();
            messageDialogService.ShowMessageBoxOfType(typeof(ErrorMessagePopupView), errorString, controlLocationInCanvas);
        }

        private void OnOpenReplaceWithPopup(UICommunicationEventArgs e)
        {
            // Event data that is not an IEnumerable<GraphicalObjectBase> leaves itemsToReplace
            // null, so the canvas selection is used instead.
            this.itemsToReplace = e.Data as IEnumerable<GraphicalObjectBase>;

            IGraphicalDomainObject selectedShape = null;
            if (itemsToReplace != null)
            {
                selectedShape = itemsToReplace.FirstOrDefault() as IGraphicalDomainObject;
            }
            else if (this.FloorPlanCanvas != null)
            {
                selectedShape = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(this.FloorPlanCanvas).FirstOrDefault() as IGraphicalDomainObject;
            }

            // Only a fixture first item rebuilds the fixture list. For devices the list from
            // ReplaceWithDevices is used, and both selections are cleared in either case.
            if (selectedShape != null)
            {
                var itemType = (selectedShape as GraphicalObjectBase).GraphicalItemType;
                if (itemType.IsFixture())
                {
                    this.SetFixtureCollection(itemType, selectedShape);
                }
            }

            this.SelectedTemplate = null;
            this.SelectedFixture = null;
        }

        private void SetFixtureCollection(GraphicalItemType itemType, IGraphicalDomainObject selectedShape)
        {
            // Base candidates: non-shade fixtures outside any fixture group, whose load type
            // supports zoning and whose product type allows replacement.
            IEnumerable<Fixture> fixtures = Project.Fetch().GetNonShadeFixtures().Where(
                fixture => fixture.AssociatedFixtureGroup == null &&
                    fixture.LoadType.DoesLoadTypeSupportZoning() &&
                    fixture.FixtureProductType.DoesSupportFixtureReplace());

            switch (itemType)
            {
                case GraphicalItemType.FixtureAssignment:
                    GraphicalFixtureAssignment selectedGraphicalFixtureAssignment = selectedShape as GraphicalFixtureAssignment;
                    this.fixtureToBeReplaced = selectedGraphicalFixtureAssignment != null ? selectedGraphicalFixtureAssignment.AssociatedFixture : null;
                    this.sourceCollection = new List<ProjectDomainObjectBase>();
                    // With a mixed selection, or with assignments on different fixtures, the
                    // current fixture stays in the list. It is removed only when every selected
                    // item is an assignment on that same fixture.
                    if (FloorPlanRenderer.Instance.GetSelectedGraphicalItems(this.FloorPlanCanvas).Any(item => item.GraphicalItemType == GraphicalItemType.SwitchLegGroup ||
                            item.GraphicalItemType == GraphicalItemType.SmartLamp ||
                            (((GraphicalFixtureAssignment)item).AssociatedFixture != this.fixtureToBeReplaced)))
                    {
                        this.sourceCollection.AddRange(fixtures);
                    }
                    else
                    {
                        this.sourceCollection.AddRange(fixtures.Where(fixture => fixture != this.fixtureToBeReplaced));
                    }

                    // Fixture groups are always offered for fixture assignments, after the
                    // fixtures.
                    this.sourceCollection.AddRange(Project.Fetch().ObservableFixtureGroups);
                    break;
                case GraphicalItemType.SwitchLegGroup:
                    GraphicalSwitchLegGroup selectedGraphicalSwitchLegGroup = selectedShape as GraphicalSwitchLegGroup;
                    this.fixtureToBeReplaced = selectedGraphicalSwitchLegGroup != null ? selectedGraphicalSwitchLegGroup.AssociatedFixtureGroup : null;
                    this.sourceCollection = new List<ProjectDomainObjectBase>();
                    this.sourceCollection.AddRange(fixtures);
                    // For switch-leg groups the rule applies to groups instead: all fixtures are
                    // offered, and the current group is left out only when every selected item is
                    // a switch-leg group on it.
                    if (FloorPlanRenderer.Instance.GetSelectedGraphicalItems(this.FloorPlanCanvas).Any(item => item.GraphicalItemType == GraphicalItemType.FixtureAssignment ||
                            item.GraphicalItemType == GraphicalItemType.SmartLamp ||
                            (((GraphicalSwitchLegGroup)item).AssociatedFixtureGroup != this.fixtureToBeReplaced)))
                    {
                        this.sourceCollection.AddRange(Project.Fetch().ObservableFixtureGroups);
                    }
                    else
                    {
                        this.sourceCollection.AddRange(Project.Fetch().ObservableFixtureGroups.Where(fixtureGroup => fixtureGroup != this.fixtureToBeReplaced));
                    }

                    break;
                case GraphicalItemType.SmartLamp:
                    GraphicalSmartLamp selectedGraphicalSmartLamp = selectedShape as GraphicalSmartLamp;
                    this.fixtureToBeReplaced = selectedGraphicalSmartLamp != null ? selectedGraphicalSmartLamp.AssociatedFixture : null;
                    this.sourceCollection = new List<ProjectDomainObjectBase>();
                    // Smart lamps follow the fixture-assignment rule: the current fixture is left
                    // out only when every selected item is a smart lamp on it.
                    if (FloorPlanRenderer.Instance.GetSelectedGraphicalItems(this.FloorPlanCanvas).Any(item => item.GraphicalItemType == GraphicalItemType.FixtureAssignment ||
                            item.GraphicalItemType == GraphicalItemType.SwitchLegGroup ||
                            (((GraphicalSmartLamp)item).AssociatedFixture != this.fixtureToBeReplaced)))
                    {
                        this.sourceCollection.AddRange(fixtures);
                    }
                    else
                    {
                        this.sourceCollection.AddRange(fixtures.Where(fixture => fixture != this.fixtureToBeReplaced));
                    }

                    this.sourceCollection.AddRange(Project.Fetch().ObservableFixtureGroups);
                    break;
            }

            // Fixtures and groups are sorted together by name, so the two kinds end up interleaved
            // in the final list.
            this.sourceCollection.Sort(new Area.NameSortAscending<ProjectDomainObjectBase>(false));
            fixtureToolboxItems = new ObservableCollectionView(sourceCollection);
            this.OnPropertyChanged("ReplaceWithFixtures");

            this.ItemType = ReplaceItemType.Fixture;
            this.SelectedFixture = null;
        }

        private static void ShowErrorMessageOnFixtureAssignmentFailure(DrawingCanvas canvas, List<GraphicalObjectBase> shapesToDeselect, string message, GraphicalDomainObjectBase graphicalDO)
        {
            // Adds the failing shape's parent item to shapesToDeselect so ReplaceFixture leaves it
            // unselected, then shows ErrorMessagePopupView at the shape's bottom-left corner in
            // main-window coordinates.
            IDrawableShape errorCausingShape = canvas.GetCompositeShape(graphicalDO);
            shapesToDeselect.Add(errorCausingShape.ParentGraphicalItem);
            RectangleData bounds = errorCausingShape.GetBounds();
            Point controlLocationInCanvas = ((UIElement)canvas).TranslatePoint(new Point((double)(bounds.Left), (double)(bounds.Bottom)), Application.Current.MainWindow);
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), message, controlLocationInCanvas);
        }

        /// <summary>
        /// Each shape joins the first group that already shares one of its zones, otherwise it
        /// starts a new group, and duplicates are removed at the end. Example: an assignment in A,
        /// then a switch-leg group over A and B, then an assignment in B all land in one group with
        /// zones A and B.
        /// </summary>
        private List<SwitchLegGroupsInSameCircuit> GetSwitchLegGroupsAndFixtureAssignmentInCircuit(List<GraphicalObjectBase> graphicalFixturesToReplace)
        {
            List<SwitchLegGroupsInSameCircuit> switchLegGroups = new List<SwitchLegGroupsInSameCircuit>();
            foreach (GraphicalObjectBase graphicalObject in graphicalFixturesToReplace)
            {
                List<Zone> zones = this.GetZones(graphicalObject);
                var switchLegGroupInSameCircuit = switchLegGroups.FirstOrDefault(sw => sw.Zones.Intersect(zones).Count() > 0);

                if (switchLegGroupInSameCircuit == null)
                {
                    switchLegGroupInSameCircuit = new SwitchLegGroupsInSameCircuit();
                    switchLegGroups.Add(switchLegGroupInSameCircuit);
                }

                switchLegGroupInSameCircuit.GraphicalFixtures.Add(graphicalObject);
                switchLegGroupInSameCircuit.Zones.AddRange(zones);
            }

            switchLegGroups.ForEach((group) =>
            {
                group.Zones = group.Zones.Distinct().ToList();
                group.GraphicalFixtures = group.GraphicalFixtures.Distinct().ToList();
            });

            return switchLegGroups;
        }

        /// <summary>
        /// Fixture assignments and smart lamps give one zone each, which may be null; a switch-leg
        /// group gives all its zones, and any other type gives none.
        /// </summary>
        private List<Zone> GetZones(GraphicalObjectBase graphicalObject)
        {
            List<Zone> zones = new List<Zone>();
            if (graphicalObject is GraphicalFixtureAssignment)
            {
                zones.Add((((GraphicalFixtureAssignment)graphicalObject).AssociatedDomainObject.BelridorParent as IZonable).AssociatedZone);
            }
            else if (graphicalObject is GraphicalSwitchLegGroup)
            {
                zones.AddRange(((GraphicalSwitchLegGroup)graphicalObject).AssociatedDomainObject.GetAssociatedZones());
            }
            else if (graphicalObject is GraphicalSmartLamp)
            {
                zones.Add(((GraphicalSmartLamp)graphicalObject).AssociatedDomainObject.Emitter.AssociatedZone);
            }

            return zones;
        }

        /// <summary>
        /// Logger shared by all instances, used when smart lamps are deactivated.
        /// </summary>
        private static ILogger<ReplaceCanvasChildItemViewModel> Log => BelridorLogging<ReplaceCanvasChildItemViewModel>.Log;
        /// <summary>
        /// Mutable bucket used only while grouping. Both lists start empty and may hold duplicates
        /// until GetSwitchLegGroupsAndFixtureAssignmentInCircuit replaces them with de-duplicated
        /// copies.
        /// </summary>
        private class SwitchLegGroupsInSameCircuit
        {
            public List<GraphicalObjectBase> GraphicalFixtures { get; set; }

            public List<Zone> Zones { get; set; }

            public SwitchLegGroupsInSameCircuit()
            {
                this.GraphicalFixtures = new List<GraphicalObjectBase>();
                this.Zones = new List<Zone>();
            }
        }
    }
}
