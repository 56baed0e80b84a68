/*
 * Lets the user pick which areas, zones, chroma zones and shade groups are assigned to each of an
 * infrared sensor connection's three presets: lighting, shade group one and shade group two.
 * SelectedIRPresetType chooses the preset, and the assignable-object list is built lazily from
 * that preset's child assignments, with each item's model view taken from the cache and subscribed
 * to for deletion and control-type changes. Add and remove calls change the domain preset first,
 * then keep the cached list, the event subscriptions and the areas' template active counts in
 * step. RefreshAssignableObjectModelViewCollection throws the list away, rebuilds it and recounts
 * from scratch, and it runs whenever the selected preset or a control type changes.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System;
    using System.Collections.Generic;
    using Infrastructure.DomainObjectFramework;
    using DomainObjects;
    using System.Collections.ObjectModel;

    /// <summary>
    /// This Model View class represents infrared sensor connection
    /// </summary>
    public class InfraredSensorConnectionModelView : SensorConnectionModelViewBase
    {
        /// <summary>
        /// Assignable object model views of the selected preset
        /// </summary>
        private List<AssignableObjectModelViewBase> assignableObjectModelViewCollection;

        /// <summary>
        /// Selected infrared preset type
        /// </summary>
        private IRPresetType selectedIRPresetType;

        #region private methods
        /// <summary>
        /// Gets lighting preset assignable objects.
        /// </summary>
        /// <returns>lighting assignable objects</returns>
        private ReadOnlyCollection<IAssignableObject> GetLightingPresetAssignableObjects()
        {
            // The three preset getters share this shape. Each collects the assignable object of
            // every child assignment of one preset, in the order the preset returns them, into a
            // read-only list, and a preset with no assignments gives an empty list.
            var assignableObjects = new List<IAssignableObject>();
            foreach (var presetAssignment in LightingPreset.GetChildPresetAssignments())
            {
                assignableObjects.Add(presetAssignment.AssignableObject);
            }
            return assignableObjects.AsReadOnly();
        }

        /// <summary>
        /// Gets shade group one preset assignable objects.
        /// </summary>
        /// <returns>shade group one assignable objects</returns>
        private ReadOnlyCollection<IAssignableObject> GetShadeGroupOnePresetAssignableObjects()
        {
            var assignableObjects = new List<IAssignableObject>();
            foreach (var presetAssignment in ShadeGroupOnePreset.GetChildPresetAssignments())
            {
                assignableObjects.Add(presetAssignment.AssignableObject);
            }
            return assignableObjects.AsReadOnly();
        }

        /// <summary>
        /// Gets shade group two preset assignable objects.
        /// </summary>
        /// <returns>shade group two assignable objects</returns>
        private ReadOnlyCollection<IAssignableObject> GetShadeGroupTwoPresetAssignableObjects()
        {
            var assignableObjects = new List<IAssignableObject>();
            foreach (var presetAssignment in ShadeGroupTwoPreset.GetChildPresetAssignments())
            {
                assignableObjects.Add(presetAssignment.AssignableObject);
            }
            return assignableObjects.AsReadOnly();
        }
        #endregion private methods

        /// <summary>
        /// Gets Infrared Sensor Connection
        /// </summary>
        internal InfraredSensorConnection InfraredSensorConnection => (InfraredSensorConnection)DomainObject;

        /// <summary>
        /// Gets a value indicating whether update ActiveCount is required.
        /// </summary>
        public bool IsUpdateActiveCountRequired { get; private set; }

        /// <summary>
        /// Gets or sets selected infrared preset type
        /// </summary>
        public IRPresetType SelectedIRPresetType
        {
            get
            {
                return selectedIRPresetType;
            }
            set
            {
                // Only an actual change triggers a refresh, so selecting the same preset again
                // keeps the current list and its subscriptions.
                if (selectedIRPresetType != value)
                {
                    selectedIRPresetType = value;
                    // Rebuilds the list from the newly selected preset and recounts the area
                    // template active counts. For example, switching from LightControl to
                    // ShadeGroupOneControl replaces the lighting preset's objects with those of
                    // the shade group one preset.
                    RefreshAssignableObjectModelViewCollection();
                }
            }
        }

        /// <summary>
        /// Gets lighting preset
        /// </summary>
        public Preset LightingPreset => InfraredSensorConnection.LightingPreset;

        /// <summary>
        /// Gets shade group one preset
        /// </summary>
        public Preset ShadeGroupOnePreset => InfraredSensorConnection.ShadeGroupOnePreset;

        /// <summary>
        /// Gets shade group two preset
        /// </summary>
        public Preset ShadeGroupTwoPreset => InfraredSensorConnection.ShadeGroupTwoPreset;

        /// <summary>
        /// Gets or sets infrared LightingControl Type
        /// </summary>
        public InfraredSensorConnectionLightingControlType InfraredLightingControlType
        {
            get
            {
                // Reading this property has a side effect. A stored LabGrkVive type is replaced
                // with DefaultZoneControl through the setter below, which writes the domain
                // object, raises the change and refreshes the list. The return on the next line
                // then yields DefaultZoneControl, and the stored value stays changed.
                if (InfraredSensorConnection.LightingControlType == InfraredSensorConnectionLightingControlType.LabGrkVive)
                {
                    InfraredLightingControlType = InfraredSensorConnectionLightingControlType.DefaultZoneControl;
                }

                return InfraredSensorConnection.LightingControlType;
            }
            set
            {
                // The value is written through SetProperty on the domain object only when it
                // differs. The change is then raised, and the assignable list and counts are
                // rebuilt from the domain.
                if (InfraredSensorConnection.LightingControlType != value)
                {
                    InfraredSensorConnection.SetProperty(nameof(InfraredSensorConnection.LightingControlType), value);
                    RaisePropertyChangedEvent(nameof(InfraredLightingControlType));
                    RefreshAssignableObjectModelViewCollection();
                }
            }
        }

        /// <summary>
        /// Gets or sets infrared ShadeGroupOne Type
        /// </summary>
        public InfraredSensorConnectionShadeGroupControlType InfraredShadeGroupOneControlType
        {
            get
            {
                return InfraredSensorConnection.ShadeGroupOneControlType;
            }
            set
            {
                if (InfraredSensorConnection.ShadeGroupOneControlType != value)
                {
                    // Same pattern as the lighting control type: write only on change, raise the
                    // change, then rebuild the list and counts.
                    InfraredSensorConnection.SetProperty(nameof(InfraredSensorConnection.ShadeGroupOneControlType), value);
                    RaisePropertyChangedEvent(nameof(InfraredShadeGroupOneControlType));
                    RefreshAssignableObjectModelViewCollection();
                }
            }
        }

        /// <summary>
        /// Gets or sets infrared ShadeGroupTwo Type
        /// </summary>
        public InfraredSensorConnectionShadeGroupControlType InfraredShadeGroupTwoControlType
        {
            get
            {
                return InfraredSensorConnection.ShadeGroupTwoControlType;
            }
            set
            {
                if (InfraredSensorConnection.ShadeGroupTwoControlType != value)
                {
                    InfraredSensorConnection.SetProperty(nameof(InfraredSensorConnection.ShadeGroupTwoControlType), value);
                    RaisePropertyChangedEvent(nameof(InfraredShadeGroupTwoControlType));
                    RefreshAssignableObjectModelViewCollection();
                }
            }
        }

        /// <summary>
        /// Gets assignable object Model view list
        /// </summary>
        public ReadOnlyCollection<AssignableObjectModelViewBase> AssignableObjectModelViewCollection
        {
            get
            {
                // The list is built on first read for whichever preset is selected at that moment,
                // and the field stays cached until a refresh sets it to null. Each read returns a
                // new read-only wrapper over the same list, so later adds and removes show through
                // it.
                if (assignableObjectModelViewCollection == null)
                {
                    assignableObjectModelViewCollection = CreateAssignableObjectModelViewListFromDOList(SelectedIRPresetType);
                }

                return assignableObjectModelViewCollection.AsReadOnly();
            }
        }

        /// <summary>
        /// This value shows that there is any infrared sensor mapped to DigitalBallastInterface 
        /// and we are not showing ballast as assignable object so we cannot assign anything to
        /// infrared sensors so we are hiding add/remove functionality in this function.
        /// </summary>
        public bool IsIRSensorConnectedToDigitalBallastInterface
        {
            get
            {
                return DomainDeviceBase.IsIRSensorConnectedToBallastOnDBI(InfraredSensorConnection);
            }
        }

        /// <summary>
        /// Get BallastLink Model View
        /// </summary>
        public LinkModelView BallastLink
        {
            get
            {
                if (InfraredSensorConnection.BallastLink != null)
                {
                    // Wraps the domain ballast link in its link model view. With no link the
                    // property returns null.
                    return LinkModelView.GetModelView(InfraredSensorConnection.BallastLink);
                }

                return null;
            }
        }

        /// <summary>
        /// Get the model view list by type
        /// </summary>
        /// <param name="infraredPresetType">Infrared Preset Type</param>
        /// <returns>List of assignable objects</returns>
        private List<AssignableObjectModelViewBase> CreateAssignableObjectModelViewListFromDOList(IRPresetType infraredPresetType)
        {
            var assignableObjectModelViewList = new List<AssignableObjectModelViewBase>();
            AssignableObjectModelViewBase assignableObjectModelView = null;
            // Items arrive in preset assignment order. Area, Zone, ChromaZone and ShadeGroup
            // objects each get their model view from the cache under its concrete model view type.
            foreach (var assignableObject in GetAssignableObjectCollection(infraredPresetType))
            {
                var domainObject = assignableObject as DomainObjectBase;
                if (domainObject != null)
                {
                    switch (domainObject.ObjectType)
                    {
                        case ObjectType.Area:
                            assignableObjectModelView = ModelViewCache.GetModelView<AreaModelView>(domainObject);
                            break;
                        case ObjectType.Zone:
                            assignableObjectModelView = ModelViewCache.GetModelView<ZoneModelView>(domainObject);
                            break;
                        case ObjectType.ChromaZone:
                            assignableObjectModelView = ModelViewCache.GetModelView<ChromaZoneModelView>(domainObject);
                            break;
                        case ObjectType.ShadeGroup:
                            assignableObjectModelView = ModelViewCache.GetModelView<ShadeGroupModelView>(domainObject);
                            break;
                    }
                }

                if (assignableObjectModelView != null)
                {
                    assignableObjectModelViewList.Add(assignableObjectModelView);
                    // Each listed item is subscribed so that its deletion or a control-type change
                    // drops it from the list. The subscription is removed again wherever the item
                    // leaves the list or the list is rebuilt.
                    assignableObjectModelView.PropertyChanged += AssignableObjectModelView_PropertyChanged;
                }
            }

            return assignableObjectModelViewList;
        }

        /// <summary>
        /// Property changed event handler for assignable object model view
        /// </summary>
        /// <param name="sender">GroupBase orZone object which is deleted</param>
        /// <param name="e">Property changed event args object</param>
        private void AssignableObjectModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var assignableObjectModelView = sender as AssignableObjectModelViewBase;
            // Only two property names matter: IsDeleted, and the ControlType name declared on
            // ShadeGroupModelView. The name is compared on every item, whatever its type, and all
            // other changes are ignored.
            if (e.PropertyName == nameof(AssignableObjectModelViewBase.IsDeleted))
            {
                RemoveAssignableObjectAndMarkForUpdateRequired(assignableObjectModelView);
            }
            else if (e.PropertyName == nameof(ShadeGroupModelView.ControlType))
            {
                RemoveAssignableObjectAndMarkForUpdateRequired(assignableObjectModelView);
            }
        }

        /// <summary>
        /// Remove assignable object from collection and mark for update required
        /// </summary>
        /// <param name="assignableObjectModelView">Assignable object to remove</param>
        private void RemoveAssignableObjectAndMarkForUpdateRequired(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Does nothing before the list has been built, or when the sender is not an assignable
            // object model view.
            if (assignableObjectModelViewCollection is not null && assignableObjectModelView is not null)
            {
                assignableObjectModelViewCollection.Remove(assignableObjectModelView);
                assignableObjectModelView.PropertyChanged -= AssignableObjectModelView_PropertyChanged;
                // Area template counts are not adjusted here. The flag marks them as out of date
                // until RefreshAssignableObjectModelViewCollection recounts everything and clears
                // it.
                IsUpdateActiveCountRequired = true;
            }
        }

        /// <summary>
        /// Get assignable object from preset to show in lighting tab
        /// </summary>
        /// <param name="infraredPresetType">Type of infrared Preset</param>
        /// <returns>Collection of assignable objects</returns>
        private ReadOnlyCollection<IAssignableObject> GetAssignableObjectCollection(IRPresetType infraredPresetType)
        {
            // Maps the three preset types to their getters; any other value leaves the result
            // null.
            ReadOnlyCollection<IAssignableObject> assignableObjectCollection = null;
            switch (infraredPresetType)
            {
                case IRPresetType.LightControl:
                    assignableObjectCollection = GetLightingPresetAssignableObjects();
                    break;
                case IRPresetType.ShadeGroupOneControl:
                    assignableObjectCollection = GetShadeGroupOnePresetAssignableObjects();
                    break;
                case IRPresetType.ShadeGroupTwoControl:
                    assignableObjectCollection = GetShadeGroupTwoPresetAssignableObjects();
                    break;
            }

            return assignableObjectCollection;
        }

        /// <summary>
        /// Update on delete assignment
        /// </summary>
        /// <param name="assignableObjectModelView">Model view whose assignment are beign deleted</param>
        /// <param name="count">count to increment or decrement</param>
        private void UpdateOnAddRemovePreset(AssignableObjectModelViewBase assignableObjectModelView, int count)
        {
            // count is +1 for an add and -1 for a removal. The same signed value is passed to the
            // item's area, so its template active count for that assignable object type moves with
            // the list. If the list has not been built yet, nothing is tracked here, and the
            // domain change shows up when the list is first built.
            if (assignableObjectModelViewCollection is not null && assignableObjectModelView is not null)
            {
                if (count < 0)
                {
                    // A removal applies only if the item is actually listed, so removing an
                    // unlisted object leaves the list and the counts unchanged.
                    if (assignableObjectModelViewCollection.Contains(assignableObjectModelView))
                    {
                        assignableObjectModelViewCollection.Remove(assignableObjectModelView);
                        assignableObjectModelView.PropertyChanged -= AssignableObjectModelView_PropertyChanged;
                        assignableObjectModelView.AreaModelView.UpdateTemplateActiveAssignableObjectCount(count, AssignableObjectModelViewBase.GetAssignObjectTypeForAssignableObject(assignableObjectModelView));
                    }
                }
                else
                {
                    // Duplicates are not checked here, because AddIRPresetAssignment calls this
                    // only after confirming the preset had no assignment for the object.
                    assignableObjectModelViewCollection.Add(assignableObjectModelView);
                    assignableObjectModelView.PropertyChanged += AssignableObjectModelView_PropertyChanged;
                    assignableObjectModelView.AreaModelView.UpdateTemplateActiveAssignableObjectCount(count, AssignableObjectModelViewBase.GetAssignObjectTypeForAssignableObject(assignableObjectModelView));
                }
            }

            // Raised even when the list did not change, so bindings re-read the collection after
            // every add or remove call.
            RaisePropertyChangedEvent(nameof(AssignableObjectModelViewCollection));
        }

        /// <summary>
        /// Update active assignable object count
        /// </summary>
        private void UpdateActiveAssignableObjectCount()
        {
            // Counts are recomputed from zero. The template values of all areas are reset, then
            // each listed item adds 1 for its type; three listed zones in one area, for example,
            // leave that area's count for the zone type at 3. Reading
            // AssignableObjectModelViewCollection here also rebuilds the list if the field was
            // cleared.
            AreaModelView.ResetAllTemplateDescendantValuesForAllArea();
            foreach (var assignableObjectModelView in AssignableObjectModelViewCollection)
            {
                assignableObjectModelView.AreaModelView.UpdateTemplateActiveAssignableObjectCount(
                    1,
                    AssignableObjectModelViewBase.GetAssignObjectTypeForAssignableObject(assignableObjectModelView));
            }
        }

        /// <summary>
        /// Remove infrared preset assignment
        /// </summary>
        /// <param name="assignableObjectModelView">AssignableObjectModelView to be deleted</param>
        /// <param name="updateActiveCount">bool to update active counts</param>
        private void RemoveIRPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView, bool updateActiveCount)
        {
            // Uses the selected preset, so a removal targets whichever of the three presets is
            // currently shown.
            var preset = GetPreset(selectedIRPresetType);
            if (preset is not null)
            {
                var presetAssignment = preset.GetPresetAssignment(assignableObjectModelView.AssignableObject);
                if (presetAssignment is not null)
                {
                    // The domain assignment is deleted first. The list and counts follow only when
                    // updateActiveCount is true.
                    presetAssignment.Delete();
                    if (updateActiveCount)
                    {
                        UpdateOnAddRemovePreset(assignableObjectModelView, -1);
                    }
                }
            }
        }

        #region public methods
        /// <summary>
        /// Add Infrared preset assignment
        /// </summary>
        /// <param name="assignableObjectModelView">AssignableObjectModelView to be added</param>
        public void AddIRPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView)
        {
            var preset = GetPreset(selectedIRPresetType);
            // Skips when the preset type maps to no preset or when the object is already assigned
            // to that preset, so a repeated add creates no second assignment.
            if (preset is not null && preset.GetPresetAssignment(assignableObjectModelView.AssignableObject) is null)
            {
                var assignableObjectType = AssignableObjectModelViewBase.GetAssignObjectTypeForAssignableObject(assignableObjectModelView);
                // The command group for the new assignment comes from the reference table, keyed
                // by the object's assignable type and its current control type.
                var assignmentCommandGroup = InfoObjects.ReferenceInfo.ControlTypeCommandTypeParameterTypeReference.Instance.GetAssignmentCommandGroup(assignableObjectType, assignableObjectModelView.ControlType);
                InfraredSensorConnection.AddDefaultPresetAssignment(preset, assignableObjectModelView.AssignableObject, assignmentCommandGroup);
                UpdateOnAddRemovePreset(assignableObjectModelView, 1);
            }
        }

        /// <summary>
        /// Remove infrared preset assignment
        /// </summary>
        /// <param name="assignableObjectModelView">AssignableObjectModelView to be deleted</param>
        public void RemoveIRPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Public removals always update the list and the area counts as well as the domain.
            RemoveIRPresetAssignment(assignableObjectModelView, true);
        }

        /// <summary>
        /// Delete all preset assignments
        /// </summary>
        public void DeleteAllPresetAssignments()
        {
            // Removals pass false so that the list behind the read-only wrapper is not changed
            // while it is being enumerated, which would end the loop with an exception. The
            // refresh after the loop rebuilds the list and the counts in one pass.
            foreach (var assignableObjectModelView in AssignableObjectModelViewCollection)
            {
                RemoveIRPresetAssignment(assignableObjectModelView, false);
            }

            RefreshAssignableObjectModelViewCollection();
        }

        /// <summary>
        /// Get Preset based on infrared preset type
        /// </summary>
        /// <param name="infraredPresetType">Type of infrared Preset</param>
        /// <returns>Preset object</returns>
        public Preset GetPreset(IRPresetType infraredPresetType)
        {
            // Only the three listed preset types map to a preset. Any other value returns null,
            // which the add and remove paths treat as nothing to do.
            Preset preset = null;
            switch (infraredPresetType)
            {
                case IRPresetType.LightControl:
                    preset = LightingPreset;
                    break;
                case IRPresetType.ShadeGroupOneControl:
                    preset = ShadeGroupOnePreset;
                    break;
                case IRPresetType.ShadeGroupTwoControl:
                    preset = ShadeGroupTwoPreset;
                    break;
            }

            return preset;
        }

        /// <summary>
        /// Reset assignable object model view collection. This will reload
        /// the collection by queriying DO tree and also update the AssignSubModes
        /// value for each ModelView
        /// </summary>
        public void RefreshAssignableObjectModelViewCollection()
        {
            // Order matters here. Handlers are detached from the old items before the field is
            // cleared, because afterwards the old list can no longer be reached. The count update
            // then rebuilds the list and subscribes its new items, and the flag is cleared because
            // the counts now match the list.
            UnRegisterPropertyChange();
            assignableObjectModelViewCollection = null;
            UpdateActiveAssignableObjectCount();
            RaisePropertyChangedEvent(nameof(AssignableObjectModelViewCollection));
            IsUpdateActiveCountRequired = false;
        }

        /// <summary>
        /// Unregister property changed event for assignable object
        /// </summary>
        private void UnRegisterPropertyChange()
        {
            // If the list has not been built yet, reading the property builds it here and
            // subscribes its items, and this loop detaches them again.
            foreach (var assignableObjectModelView in AssignableObjectModelViewCollection)
            {
                assignableObjectModelView.PropertyChanged -= AssignableObjectModelView_PropertyChanged;
            }
        }
        #endregion
        #region public static methods
        /// <summary>
        /// This method determines Lighting control type on ballast
        /// </summary> 
        /// <param name="deviceModelView">Device to check</param>
        /// <returns>Lighting Control Type</returns>
        public static InfraredSensorConnectionLightingControlType GetLightingControlTypeIfSensorConnectionOnBallast(DeviceModelViewBase deviceModelView)
        {
            // && binds tighter than ||, so the Count check guards the index. A PICO device, or a
            // device whose first button group uses an AreaSceneButtonGroupTemplateModelView
            // template, gives DefaultZoneControl. Anything else, including null, gives
            // DefaultAreaControl.
            if (deviceModelView is not null && 
                (deviceModelView.IsPICO ||
                deviceModelView.ChildButtonGroupModelViewCollection.Count > 0 && deviceModelView.ChildButtonGroupModelViewCollection[0].ButtonGroupTemplateModelView is AreaSceneButtonGroupTemplateModelView)) 
            {
                return InfraredSensorConnectionLightingControlType.DefaultZoneControl;
            }

            return InfraredSensorConnectionLightingControlType.DefaultAreaControl;
        }
        #endregion
    }
}
