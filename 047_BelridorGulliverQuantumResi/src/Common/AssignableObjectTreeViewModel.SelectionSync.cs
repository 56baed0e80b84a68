/*
 * Keeps the assignable-object tree in step with the current programming choices: the preset,
 * programming model, preset container, program action and assignable-object type. Selection events
 * arrive through the On… handlers. Each handler stores the new value, and when IsCurrentViewActive
 * matches the stored program action to this view's UIContext, it also publishes selection events
 * and raises property changes so bindings refresh. A programming-model change is queued on the
 * dispatcher after earlier queued work is cleared. ClearAssociatedPresetAssignments wipes
 * assignment state across the cached model views and the security sequences, and
 * AddUpdatePresetAssignmentForAssignableObject routes a new assignment by node kind.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class AssignableObjectTreeViewModel : TreeViewModel
    {
        #region Methods
        /// <summary>
        /// Resets every assignable model view to having no preset assignment. Kinds that also show
        /// derived values (areas, HVAC zones, occupancy, daylighting groups, control stations) get
        /// those values cleared as well, so nothing from the previous preset stays on screen.
        /// </summary>
        private void ClearAssociatedPresetAssignments()
        {
            // The dictionary pairs each concrete model-view type with the reset for that kind. A
            // type with no entry here is not handed to any reset.
            ModelViewCache.UpdateModelViews<AssignableObjectModelViewBase>(new Dictionary<Type, Action<AssignableObjectModelViewBase>>
            {
                {   typeof(ZoneModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(ChromaZoneModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(HVACZoneModelView),
                    (assignableObjectModelView) =>
                    {
                        // Besides the shared assignment, an HVAC zone keeps a count of active
                        // sensor associations below it, and that count is set back to 0.
                        HVACZoneModelView hvacZoneModelView = assignableObjectModelView as HVACZoneModelView;
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                        hvacZoneModelView.DescendantActiveSensorAssociationCount = 0;
                    }
                },
                {   typeof(ShadeGroupModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(AreaModelView),
                    (assignableObjectModelView) =>
                    {
                        // An area holds no single AssociatedPresetAssignmentModelView here.
                        // Instead its descendant values and its Hyperion state and mode values are
                        // reset, and then both Hyperion assignments are dropped.
                        AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
                        areaModelView.ResetAllDescendantValues();
                        areaModelView.ResetHyperionStateValue();
                        areaModelView.ResetHyperionModeValue();
                        areaModelView.HyperionStatePresetAssignment = null;
                        areaModelView.HyperionModePresetAssignment = null;
                    }
                },
                {   typeof(OccupancyGroupModelView),
                    (assignableObjectModelView) =>
                    {
                        // An occupancy group carries three assignments: the general one plus
                        // separate occupied-level and unoccupied-level ones. All three are
                        // cleared.
                        OccupancyGroupModelView occupancyGroupModelView = assignableObjectModelView as OccupancyGroupModelView;
                        occupancyGroupModelView.AssociatedPresetAssignmentModelView = null;
                        occupancyGroupModelView.OccupiedLevelAssociatedPresetAssignment = null;
                        occupancyGroupModelView.UnoccupiedLevelAssociatedPresetAssignment = null;
                    }
                },
                {   typeof(DaylightingGroupModelView),
                    (assignableObjectModelView) =>
                    {
                        DaylightingGroupModelView daylightingGroupModelView = assignableObjectModelView as DaylightingGroupModelView;
                        // A daylighting group resets the descendant values of every area it is
                        // linked to, not just its own assignment, because those areas show values
                        // derived from it.
                        foreach (AreaModelView areaModelView in daylightingGroupModelView.AssociatedAreas)
                        {
                            areaModelView.ResetAllDescendantValues();
                        }
                        daylightingGroupModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(VariableModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(SequenceModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(TimeClockModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(ThirdPartyDeviceModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(ControlStationDeviceModelView),
                    (assignableObjectModelView) =>
                    {
                        // A control station also carries backlight-intensity and status-intensity
                        // assignments, which are cleared along with the main one.
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                        assignableObjectModelView.AssociatedBacklightIntensityPresetAssignment = null;
                        assignableObjectModelView.AssociatedStatusIntensityPresetAssignment = null;
                    }
                },
                {   typeof(DynamicKeypadModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(SliderControlStationDeviceModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(EnclosureDeviceModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(PartitionWallModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(DeviceSensorAssociationModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(RentableSpaceModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                },
                {   typeof(NaturalLightOptimizerModelView),
                    (assignableObjectModelView) =>
                    {
                        assignableObjectModelView.AssociatedPresetAssignmentModelView = null;
                    }
                }
            });

            // Security sequences are cleared in a separate pass over the domain model's sequence
            // list, apart from the cache update above.
            IList<SequenceModelView> secSeqList = ProjectModelView.GetInstance.DomainModelView.GetSequenceOfTypeAsModelViewCollection
                (ObjectType.SecurityModeSequence);

            if (secSeqList != null)
            {
                // The foreach casts each listed sequence to SecurityModeSequenceModelView. A null
                // list skips this pass entirely.
                foreach (SecurityModeSequenceModelView secSeq in secSeqList)
                {
                    secSeq.AssociatedPresetAssignmentModelView = null;
                }
            }
        }
        /// <summary>
        /// Acts only when the object has no assignment yet in
        /// currentCmdGroupToCreateNewPresetAssignment; an object that already has one is left
        /// untouched. Parent nodes go through the area routine. A zone layer is routed to its own
        /// routine, but only while the Zone type is selected. Any other object is handed to
        /// AddRemovePresetAssignmentCommand.
        /// </summary>
        protected void AddUpdatePresetAssignmentForAssignableObject(AssignableObjectModelViewBase assignableObjectModelView)
        {
            if (AssignObjectTypeHandler.GetAssociatedPresetAssignment(assignableObjectModelView, currentCmdGroupToCreateNewPresetAssignment) == null)
            {
                if (AssignObjectTypeHandler.IsParentNode(assignableObjectModelView))
                {
                    AddUpdatePresetAssignmentForAssignableObjectInArea(assignableObjectModelView);
                }
                else if (SelectedAssignObjectType == AssignObjectType.Zone && assignableObjectModelView is ZoneLayerModelView zoneLayerModelView)
                {
                    AddUpdatePresetAssignmentForAssignableObjectInZoneLayer(zoneLayerModelView);
                }
                else
                {
                    AddRemovePresetAssignmentCommand.Execute(assignableObjectModelView);
                }
            }
        }
        /// <summary>
        /// Updates preset assignable view according to the filter crietria.
        /// </summary>
        private void UpdatePresetAssignableView()
        {
            // With no preset selected, or a deleted one, there is nothing to filter, so
            // SelectedArea keeps its value.
            if (selectedPresetModelView == null || selectedPresetModelView.IsDeleted)
            {
                return;
            }

            // When ParentArea is null, SelectedArea is also left unchanged, whatever the filter.
            AreaModelView currentAreaModelView = ParentArea;
            if (currentAreaModelView != null)
            {
                // AllArea widens to the root area of the selected root-area parent. CurrentArea
                // narrows to the parent area. Any other filter value leaves SelectedArea as it is.
                switch (SelectedFilterType)
                {
                    case AreaFilterType.AllArea:
                        {
                            SelectedArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                            break;
                        }
                    case AreaFilterType.CurrentArea:
                        {
                            SelectedArea = currentAreaModelView;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Removes every assignment in the selected preset whose zone has LoadType CCOLightingZone,
        /// and only while the Zone type is selected.
        /// </summary>
        private void RemoveCCOLightingZonesPresetAssignments()
        {
            if (SelectedPresetModelView != null && SelectedAssignObjectType == AssignObjectType.Zone)
            {
                // ToList takes a snapshot of the matching zones first, because
                // RemovePresetAssignment changes the very collection being filtered. For example,
                // with two such zones both are collected before either is removed, so enumeration
                // is not disturbed.
                foreach (ZoneModelView zoneModelView in SelectedPresetModelView.PresetAssignmentModelViewCollection
                     .Where(assignment => assignment.ZoneModelView != null && assignment.ZoneModelView.LoadType == LoadType.CCOLightingZone).Select(assignment => assignment.ZoneModelView).ToList())
                {
                    // Each removal lowers the zone's parent area count of active zone objects by
                    // exactly one, so the count stays equal to the number of assigned zones. The
                    // parent is cast to AreaModelView for that call.
                    SelectedPresetModelView.RemovePresetAssignment(zoneModelView);
                    (zoneModelView.ParentModelView as AreaModelView).UpdateTheActiveAssignableObjectCount(-1, AssignObjectType.Zone);
                }
            }
        }
        private void RefreshPresetAssignableObjectGrid()
        {
            // Raising the change for AreasCollectionView makes bindings read the view again, so
            // the grid reflects assignments changed elsewhere.
            RaisePropertyChangedEvent("AreasCollectionView");
        }
        /// <summary>
        /// Called when the selected view deselects the programming model view.
        /// </summary>
        /// <param name="eventArguments">The UI event argument.</param>
        protected void OnDeselectingProgrammingModelView(UIEventArgs<object> eventArguments)
        {
            // Acts on the runtime type of Data; null data, and types other than the three below,
            // are ignored.
            if (eventArguments.Data != null)
            {
                if (eventArguments.Data is PresetModelView)
                {
                    if (selectedPresetModelView != null)
                    {
                        // The listener is detached from the old preset's assignment collection
                        // before the reference is dropped. Without this, later changes to that
                        // preset would still reach this view model.
                        RemoveCollectionChangeListener(selectedPresetModelView.PresetAssignmentModelViewCollection, PresetAssignmentModelViewCollection_CollectionChanged);
                    }
                    selectedPresetModelView = null;
                }
                else if (eventArguments.Data is ProgrammingModelView)
                {
                    // Clearing queued dispatcher operations first keeps an UpdateProgrammingModel
                    // queued by OnUpdateProgrammingDataModelView from running after this and
                    // selecting the model again.
                    ClearDispatcherOperations();
                    SelectedProgrammingModelView = null;
                }
                else if (eventArguments.Data is PresetContainerModelView)
                {
                    PresetContainerModelView = null;
                }
            }
        }

        /// <summary>
        /// Runs from the dispatcher queue. The single-scene raise/lower flag is set from the
        /// model's ProgrammingModelType before the model itself is stored. The preset container
        /// then becomes the model's first one, or null when it has none.
        /// </summary>
        private void UpdateProgrammingModel(ProgrammingModelView programmingModel)
        {
            IsSingleSceneProgrammingModelTypeSelected = programmingModel != null && ProgrammingModelView.IsSingleSceneRaiseLower(programmingModel.ProgrammingModelType);
            SelectedProgrammingModelView = programmingModel;
            PresetContainerModelView = SelectedProgrammingModelView.PresetContainerModelViewCollection.FirstOrDefault();
        }

        /// <summary>
        /// Called when the selected view updates the programming model view.
        /// </summary>
        /// <param name="eventArguments">The UI event argument.</param>
        protected void OnUpdateProgrammingDataModelView(UIEventArgs<object> eventArguments)
        {
            if (eventArguments.Data != null)
            {
                if (eventArguments.Data is PresetModelView)
                {
                    PresetModelView presetModelView = eventArguments.Data as PresetModelView;
                   
                    // Presets whose parent is a QuanPersoniaSceneManager or a SecuritySequence
                    // clear the preset container before the preset is selected. For other parents
                    // the current container is kept.
                    if (presetModelView.ParentModelView.ObjectType == ObjectType.QuanPersoniaSceneManager || presetModelView.ParentModelView.ObjectType == ObjectType.SecurityModeSequence)
                    {
                        PresetContainerModelView = null;
                    }
                    SelectedPresetModelView = eventArguments.Data as PresetModelView;
                }
                else if (eventArguments.Data is ProgrammingModelView)
                {
                    //ESCA-75483 & ESA-75484.
                    if(eventArguments.Data is AdvancedConditionalProgrammingModelView)
                    {
                        // An AdvancedConditionalProgrammingModelView only clears the single-scene
                        // flag. No update is queued, so the previously selected programming model
                        // stays in place.
                        IsSingleSceneProgrammingModelTypeSelected = false;
                    }
                    else
                    {
                    // Earlier queued operations are cleared before this one is enqueued, so after
                    // rapid selections only the last model is applied. Background priority runs
                    // the update after pending input and rendering work.
                    ClearDispatcherOperations();
                    EnqueDispatcherOperation(new Action<ProgrammingModelView>(UpdateProgrammingModel), DispatcherPriority.Background, eventArguments.Data as ProgrammingModelView);
                   
                }
                }
                else if (eventArguments.Data is PresetContainerModelView)
                {
                    // A preset container from the event replaces the current one directly, without
                    // queuing.
                    PresetContainerModelView = eventArguments.Data as PresetContainerModelView;
                }
            }
        }
        /// <summary>
        /// Prgram action changed.
        /// </summary>
        /// <param name="eventArguments">The UI event argument.</param>
        protected virtual void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArguments)
        {
            // The action is stored first because IsCurrentViewActive reads selectedProgramAction
            // to decide whether this view reacts.
            selectedProgramAction = eventArguments.Data;
            if (IsCurrentViewActive())
            {
                // The assignable-object type is published before the preset, so subscribers see
                // both selections again in that order.
                if (SelectedPresetModelView != null)
                {
                    UIEventArgs objectSelectionEventArgs = new UIEventArgs(UIContext, SelectedAssignObjectType);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(objectSelectionEventArgs);
                    UIEventArgs presetSelectionEventArgs = new UIEventArgs(UIContext, SelectedPresetModelView);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(presetSelectionEventArgs);
                }
                // The refresh order is: update assignments for the preset, notify the bound
                // properties, reset the default object type, then call the subclass hook.
                UpdatePresetAssignmentForSelectedPreset();
                RaisePropertyChangedEvent("PresetContainerModelView");
                RaisePropertyChangedEvent("SelectedKeyPadAction");
                RaisePropertyChangedEvent("AreasCollectionView");
                SetDefaultAssignableObjectType();
                UpdateOnProgramActionChanged();
            }
            // Runs on every action change, whether or not this view is the active one.
            UpdateForDimmerProgrammingModel();
        }

        /// <summary>
        /// Subclass hook. It is empty here and is called only while the view is active, after the
        /// default assignable-object type has been set.
        /// </summary>
        protected virtual void UpdateOnProgramActionChanged()
        {
        }

        private void OnHyperionSettingsPopupClosing(UIEventArgs args)
        {
            // Assignments are refreshed when the Hyperion settings popup closes, but only if this
            // view is active for the current action.
            if (IsCurrentViewActive())
            {
                UpdatePresetAssignmentForSelectedPreset();
            }
        }

        /// <summary>
        /// Maps the stored program action to the UI contexts that show it. With no action stored,
        /// the null-conditional gives null, which falls to default and returns false. For example,
        /// ProgramDevice is active in Programming or ProgrammingAssignableObjectTree, and in no
        /// other context.
        /// </summary>
        protected bool IsCurrentViewActive()
        {
            switch (selectedProgramAction?.ProgramActionCode)
            {
                case ProgramAction.ActionCode.DefineSharedScene:
                    {
                        return UIContext == QuantumResiUIContext.SharedScene || UIContext == QuantumResiUIContext.DefineSharedScenes;
                    }
                case ProgramAction.ActionCode.ProgramDevice:
                    {
                        return UIContext == UIContext.Programming || UIContext == QuantumResiUIContext.ProgrammingAssignableObjectTree;
                    }
                case ProgramAction.ActionCode.ProgramTimeclocks:
                    {
                        return UIContext == QuantumResiUIContext.TimeClock;
                    }
                case ProgramAction.ActionCode.DefineSequences:
                    {
                        return UIContext == QuantumResiUIContext.Sequence || UIContext == QuantumResiUIContext.DefineSequences;
                    }
                case ProgramAction.ActionCode.ProgramOccupancy:
                    {
                        return UIContext == QuantumResiUIContext.ProgrammingOccupancy;
                    }
                case ProgramAction.ActionCode.LoadShed:
                    {
                        return UIContext == QuantumResiUIContext.LoadShed;
                    }
                case ProgramAction.ActionCode.DefineVacationMode:
                    {
                        return UIContext == QuantumResiUIContext.VacationMode;
                    }
                case ProgramAction.ActionCode.DefineSecurityMode:
                    {
                        return UIContext == QuantumResiUIContext.SecurityMode;
                    }
                case ProgramAction.ActionCode.ProgramShadowSensors:
                    {
                        return UIContext == QuantumResiUIContext.ShadowSensorAssignableObjectTree;
                    }
                case ProgramAction.ActionCode.ProgramGPD:
                    {
                        return UIContext == QuantumResiUIContext.GPDPresetAssignmentTreeAndGridView;
                    }
                case ProgramAction.ActionCode.ProgramCloudIntegration:
                    {
                        return UIContext == QuantumResiUIContext.CloudIntegrationRightProgramming;
                    }
                case ProgramAction.ActionCode.NaturalLightOptimization:
                    {
                        return UIContext == QuantumResiUIContext.NaturalLightOptimizingProgramming;
                    }
                case ProgramAction.ActionCode.PresenceDetection:
                    {
                        return UIContext == QuantumResiUIContext.PresenceDetectionProgramming;
                    }
                case ProgramAction.ActionCode.ProgramWeather:
                    {
                        return UIContext == QuantumResiUIContext.WeatherProgramming;
                    }
                case ProgramAction.ActionCode.ProgramDoor:
                    {
                        return UIContext == QuantumResiUIContext.DoorProgramming;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        protected void OnAssignableObjectTypeSelected(UIEventArgs<object> eventArguments)
        {
            // An unboxing cast: Data must hold a boxed AssignObjectType, or the cast throws
            // InvalidCastException.
            SelectedAssignObjectType = (AssignObjectType)eventArguments.Data;
        }

        /// <summary>
        /// On Area changed in current Process Model Space
        /// </summary>
        /// <param name="eventArguments"></param>
        protected void OnAreaChanged(UIEventArgs eventArguments)
        {
            // SelectedArea is worked out again for the new area before CurrentSharedSceneParent is
            // announced, so bindings read the updated area.
            UpdatePresetAssignableView();
            RaisePropertyChangedEvent("CurrentSharedSceneParent");
        }
        #endregion
    }
}
