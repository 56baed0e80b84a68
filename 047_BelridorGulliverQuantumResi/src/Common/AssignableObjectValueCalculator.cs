/*
 * Keeps area-level assignment values in step with the selected preset. It listens for selection
 * events, watches the selected preset's assignment collection and each assignment's property
 * changes, and asks the affected areas and zone layers to recompute the matching parameter.
 * Selecting an assign-object type stores the type that every area update is computed for.
 * Selecting a preset moves all subscriptions from the previous preset to the new one. Between
 * Begin and Commit the class is buffered: property changes are ignored, and added or removed
 * assignments only record their areas, which Commit then updates once each with the default value
 * parameter.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Collections.Specialized;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Single shared instance reached through the Singleton base; ClearAll detaches it from the
    /// current preset before calling the base's Cleanup.
    /// </summary>
    public class AssignableObjectValueCalculator : Singleton<AssignableObjectValueCalculator>
    {
        /// <summary>
        /// Assign-object type passed to every area update; it keeps its default until an
        /// AssignObjectType is selected.
        /// </summary>
        private AssignObjectType selectedAssignObjectType;
        /// <summary>
        /// Preset whose assignment collection and assignments are currently subscribed to; null
        /// until the first preset selection, and RemoveEventSubscriptions relies on that null to
        /// skip unsubscribing.
        /// </summary>
        private PresetModelView selectedPresetModelView;
        /// <summary>
        /// Areas waiting for a default-value update at Commit;
        /// AddAreaInUpdatedAreaListToUpdateValue keeps nulls and duplicates out of it.
        /// </summary>
        private List<AreaModelView> areaModelViewsToUpdateValue = new List<AreaModelView>();
        /// <summary>
        /// True between Begin and Commit; in that time collection changes record areas instead of
        /// updating them, and property changes do nothing.
        /// </summary>
        private bool buffered = false;

        /// <summary>
        /// Private so that the only instance comes from the Singleton base; the subscription made
        /// here routes type and preset selections to OnObjectSelected from the moment the instance
        /// is built.
        /// </summary>
        private AssignableObjectValueCalculator()
        {
            ServiceLocator.Instance.GetEventMessenger().SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                this, 
                OnObjectSelected);
        }

        #region Event Handlers

        /// <summary>
        /// Routes a selection by the type of its payload. An assign-object type is always taken,
        /// while a preset is taken only outside the shade-preset and area-scenes contexts, so
        /// presets selected there leave the watched preset unchanged; any other payload is ignored.
        /// </summary>
        private void OnObjectSelected(UIEventArgs args)
        {
            if (args.Data is AssignObjectType)
            {
                OnSelectedAssignObjectTypeChanged(args);
            }
            else if (args.UIContext != QuantumResiUIContext.ShadePreset
                && args.UIContext != QuantumResiUIContext.AreaScenes
                && args.Data is PresetModelView)
            {
                OnSelectedPresetModelViewChanged(args);
            }
        }

        private void OnSelectedAssignObjectTypeChanged(UIEventArgs args)
        {
            // The pending areas were gathered under the previous type, so they are dropped rather
            // than updated under the new one.
            areaModelViewsToUpdateValue.Clear();
            selectedAssignObjectType = (AssignObjectType)args.Data;
        }

        private void OnSelectedPresetModelViewChanged(UIEventArgs args)
        {
            // The pending areas belong to the old preset and are dropped.
            areaModelViewsToUpdateValue.Clear();

            // Must run before the field is replaced, because it unsubscribes through the stored
            // preset; swapping first would leave the old preset's handlers attached, and its edits
            // would keep updating areas.
            RemoveEventSubscriptions();

            selectedPresetModelView = (PresetModelView)args.Data;

            AddEventSubscriptions();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Detaches the collection handler and every current assignment's property handler from the
        /// selected preset, and does nothing if no preset has been selected. Assignments added
        /// while subscribed got their handler in the Add branch, so this loop covers them too.
        /// </summary>
        public void RemoveEventSubscriptions()
        {
            if (selectedPresetModelView != null)
            {
                selectedPresetModelView.PresetAssignmentModelViewCollection.CollectionChanged -=
                    PresetAssignmentModelViewCollection_CollectionChanged;

                foreach (PresetAssignmentModelView presetAssignment in selectedPresetModelView.PresetAssignmentModelViewCollection)
                {
                    presetAssignment.PropertyChanged -= presetAssignmentModelView_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Attaches the handlers to the selected preset and to each assignment it already holds;
        /// assignments added later are hooked by the collection handler. Requires
        /// selectedPresetModelView to be non-null.
        /// </summary>
        public void AddEventSubscriptions()
        {
            selectedPresetModelView.PresetAssignmentModelViewCollection.CollectionChanged +=
                PresetAssignmentModelViewCollection_CollectionChanged;

            foreach (PresetAssignmentModelView presetAssignment in selectedPresetModelView.PresetAssignmentModelViewCollection)
            {
                presetAssignment.PropertyChanged += presetAssignmentModelView_PropertyChanged;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Finds the areas whose values depend on an assignable object. An occupancy group yields
        /// its AssociatedArea collection, a daylighting group its AssociatedAreas, and any other
        /// object at most one area. The result is a new list and may be empty, in which case
        /// callers update nothing.
        /// </summary>
        private static ICollection<AreaModelView> GetAreaModelViewForUpdate(AssignableObjectModelViewBase assignableObjectModelView)
        {
            List<AreaModelView> areaModelViews = new List<AreaModelView>();

            if (assignableObjectModelView is OccupancyGroupModelView)
            {
                areaModelViews.AddRange(((OccupancyGroupModelView)assignableObjectModelView).AssociatedArea);
            }
            else if (assignableObjectModelView is DaylightingGroupModelView)
            {
                areaModelViews.AddRange(((DaylightingGroupModelView)assignableObjectModelView).AssociatedAreas);
            }
            else 
            {
                // For other objects the default is the nearest ancestor area.
                AreaModelView areaModelView = assignableObjectModelView.GetAncestorObject(ObjectType.Area) as AreaModelView;

                // For a device, the area of its device group replaces the ancestor lookup, even
                // when that lookup found an area.
                if (assignableObjectModelView is DeviceModelViewBase deviceModelView)
                {
                    areaModelView = deviceModelView.DeviceGroupModelView.AreaModelView;
                }

                // A null area from either lookup is left out rather than added.
                if (areaModelView != null)
                {
                    areaModelViews.Add(areaModelView);
                }
            }

            return areaModelViews;
        }

        /// <summary>
        /// Handles only Add and Remove; Replace, Move and Reset change no subscriptions and update
        /// no areas.
        /// </summary>
        private void PresetAssignmentModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // New assignments are always hooked so that their later edits are seen.
                        // Outside a batch their areas are not updated when they are added; only
                        // inside a batch are those areas queued for Commit.
                        foreach (PresetAssignmentModelView presetAssignment in e.NewItems)
                        {
                            presetAssignment.PropertyChanged += presetAssignmentModelView_PropertyChanged;

                            if (buffered)
                            {
                                foreach (AreaModelView ancestorArea in GetAreaModelViewForUpdate(presetAssignment.AssignableObjectModelView))
                                {
                                    AddAreaInUpdatedAreaListToUpdateValue(ancestorArea);
                                }
                            }
                        }

                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        // Outside a batch each affected area is updated at once with the default
                        // value; inside a batch it is queued instead. Example: removing two
                        // assignments from the same area while buffered queues that area once, so
                        // Commit updates it once.
                        foreach (PresetAssignmentModelView presetAssignment in e.OldItems)
                        {
                            foreach (AreaModelView ancestorArea in GetAreaModelViewForUpdate(presetAssignment.AssignableObjectModelView))
                            {
                                if (buffered)
                                {
                                    AddAreaInUpdatedAreaListToUpdateValue(ancestorArea);
                                }
                                else
                                {
                                    ancestorArea.UpdateValueForAllAreas(
                                        AssignmentCommandParameterType.default_value,
                                        selectedAssignObjectType);
                                }
                            }

                            // Unhooked after the area work, so the removed assignment no longer
                            // drives updates.
                            presetAssignment.PropertyChanged -= presetAssignmentModelView_PropertyChanged;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Ignores null and areas already queued, so each area is updated at most once per Commit.
        /// </summary>
        private void AddAreaInUpdatedAreaListToUpdateValue(AreaModelView areaModelView)
        {
            if (areaModelView != null && !areaModelViewsToUpdateValue.Contains(areaModelView))
            {
                areaModelViewsToUpdateValue.Add(areaModelView);
            }
        }

        /// <summary>
        /// Forwards colour- and level-related changes of a zone assignment to its zone layer by
        /// mapping the property name to a parameter type. Some names differ from their parameter
        /// types, such as IsAutoVibrancyOn to natural_show_activated and KaleidoDisplayID to
        /// kaleido_display; a name not listed is ignored.
        /// </summary>
        private void updateZoneLayerModelViewForPresetAssignmentPropertyChange(ZoneLayerModelView zoneLayerModelView, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Level":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.Level);
                        break;
                    }
                case "Fade":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.Fade);
                        break;
                    }
                case "Delay":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.Delay);
                        break;
                    }
                case "SwitchedLevel":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.SwitchedLevel);
                        break;
                    }
                case "ColorSwatchTemplateID":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.ColorSwatchTemplateID);
                        break;
                    }
                case "Vibrancy":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.Vibrancy);
                        break;
                    }
                case "IsAutoVibrancyOn":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.natural_show_activated);
                        break;
                    }
                case "NaturalShowObjectId":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.NaturalShowID);
                        break;
                    }
                case "KaleidoDisplayID":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.kaleido_display);
                        break;
                    }
                case "WarmDimCurveId":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.WarmDimCurveId);
                        break;
                    }
                case "CIE1931X":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.CIE1931X);
                        break;
                    }
                case "CIE1931Y":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.CIE1931Y);
                        break;
                    }
                case "CCTValue":
                    {
                        zoneLayerModelView.UpdateValueOfParameter(AssignmentCommandParameterType.CCT);
                        break;
                    }
            }
        }

        /// <summary>
        /// Turns one property change of an assignment into value updates: first the zone layer, if
        /// the object is a zone that has one, then every area from GetAreaModelViewForUpdate.
        /// Changes made during a batch are dropped rather than queued, so Commit covers only the
        /// areas of added or removed assignments.
        /// </summary>
        private void presetAssignmentModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.buffered)
            {
                return;
            }

            PresetAssignmentModelView presetAssignment = (PresetAssignmentModelView)sender;

            ICollection<AreaModelView> ancestorAreas = GetAreaModelViewForUpdate(presetAssignment.AssignableObjectModelView);

            // The zone layer update runs even when no ancestor area was found.
            ZoneModelView zoneModelView = presetAssignment.AssignableObjectModelView as ZoneModelView;
            if (zoneModelView != null)
            {
                ZoneLayerModelView? zoneLayerModelView = zoneModelView.ZoneLayerModelView;
                if (zoneLayerModelView != null)
                {
                    this.updateZoneLayerModelViewForPresetAssignmentPropertyChange(zoneLayerModelView, e);
                }
            }

            // Each area receives the parameter that matches the changed property under the
            // selected type. A change of AssignmentCommandType recomputes all of the area's
            // properties, and property names not listed cause no update.
            foreach (AreaModelView ancestorArea in ancestorAreas)
            {
                switch (e.PropertyName)
                {
                    case "AssignmentCommandType":
                        {
                            ancestorArea.UpdateAllPropertiesForAllAreas(this.selectedAssignObjectType);
                            break;
                        }
                    case "Level":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.Level, this.selectedAssignObjectType);

                            // A device sensor association also refreshes the level of its
                            // associated HVAC zone. Because this sits inside the area loop, it
                            // runs once per area, and not at all when the association has no area.
                            DeviceSensorAssociationModelView deviceSensorAssociationModelView = presetAssignment.AssignableObjectModelView as DeviceSensorAssociationModelView;
                            if (deviceSensorAssociationModelView != null)
                            {
                                deviceSensorAssociationModelView.AssociatedHVACZone.UpdateLevelValue();
                            }

                            break;
                        }
                    case "Fade":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.Fade, this.selectedAssignObjectType);
                            break;
                        }
                    case "Delay":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.Delay, this.selectedAssignObjectType);
                            break;
                        }
                    case "HeatSetPoint":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.HeatSetPoint, this.selectedAssignObjectType);
                            break;
                        }
                    case "CoolSetPoint":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.CoolSetPoint, this.selectedAssignObjectType);
                            break;
                        }
                    case "NegativeDeltaValue":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.NegativeDeltaValue, this.selectedAssignObjectType);
                            break;
                        }
                    case "PositiveDeltaValue":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.PositiveDeltaValue, this.selectedAssignObjectType);
                            break;
                        }
                    case "HvacScheduleStateValue":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.hvac_state, this.selectedAssignObjectType);
                            break;
                        }
                    // From here on, names again differ from their parameter types, for example
                    // AdjustDeltaValues maps to use_delta_values and HvacScheduleStateValue to
                    // hvac_state.
                    case "AdjustDeltaValues":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.use_delta_values, this.selectedAssignObjectType);
                            break;
                        }
                    case "AdjustSetPoints":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.AdjustSetPoints, this.selectedAssignObjectType);
                            break;
                        }
                    case "Trim":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.TRIM, this.selectedAssignObjectType);
                            break;
                        }
                    case "GreenOffset":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.GreenOffset, this.selectedAssignObjectType);
                            break;
                        }
                    case "LevelOptions":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.LevelOptions, this.selectedAssignObjectType);
                            break;
                        }
                    case "AdjustTarget":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.AdjustTarget, this.selectedAssignObjectType);
                            break;
                        }
                    case "TargetSetPoint":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.TargetSetPoint, this.selectedAssignObjectType);
                            break;
                        }
                    case "CIE1931X":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.CIE1931X, this.selectedAssignObjectType);
                            break;
                        }
                    case "CIE1931Y":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.CIE1931Y, this.selectedAssignObjectType);
                            break;
                        }
                    case "Vibrancy":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.Vibrancy, this.selectedAssignObjectType);
                            break;
                        }
                    case "ColorSwatchTemplateID":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.ColorSwatchTemplateID, this.selectedAssignObjectType);
                            break;
                        }
                    case "IsAutoVibrancyOn":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.natural_show_activated, this.selectedAssignObjectType);
                            break;
                        }
                    case "WarmDimCurveId":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.WarmDimCurveId, this.selectedAssignObjectType);
                            break;
                        }
                    case "NaturalShowObjectId":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.NaturalShowID, this.selectedAssignObjectType);
                            break;
                        }
                    case "CCTValue":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.CCT, this.selectedAssignObjectType);
                            break;
                        }
                    case "KaleidoDisplayID":
                        {
                            ancestorArea.UpdateValueForAllAreas(AssignmentCommandParameterType.kaleido_display, this.selectedAssignObjectType);
                            break;
                        }
                }
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Detaches the instance from its current preset before the Singleton base's Cleanup, so
        /// that preset's events no longer reach this handler.
        /// </summary>
        public static void ClearAll()
        {
            Instance.RemoveEventSubscriptions();
            Singleton<AssignableObjectValueCalculator>.Cleanup();
        }

        #endregion

        #region Buffered support

        /// <summary>
        /// Starts a batch that must be paired with Commit; until then property changes are ignored
        /// and removed assignments do not update their areas.
        /// </summary>
        internal void Begin()
        {
            buffered = true;
        }

        /// <summary>
        /// Ends the batch and updates each queued area once with the default value under the
        /// current type. Buffering is switched off before the loop, so events that arrive while it
        /// runs take the unbuffered paths. The queue is not emptied here; it is cleared only when a
        /// new type or preset is selected.
        /// </summary>
        public void Commit()
        {
            buffered = false;
            foreach (AreaModelView areaModelView in areaModelViewsToUpdateValue)
            {
                areaModelView.UpdateValueForAllAreas(
                    AssignmentCommandParameterType.default_value,
                    selectedAssignObjectType);
            }
        }
        #endregion
    }
}
