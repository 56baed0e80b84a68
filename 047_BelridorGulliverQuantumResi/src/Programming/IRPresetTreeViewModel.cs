/*
 * Drives the tree in which an infrared sensor's presets are assigned to areas, zones, devices or
 * shade groups. A sensor arrives through a UI communication event and becomes SelectedSensor. Its
 * InfraredSensorConnectionModelView then supplies the selected preset type and the lighting and
 * shade-group control types, and SelectedAssignObjectType is derived from these. The area filter
 * decides which AreaModelView the tree is rooted at through SourceCollection, and changing either
 * the sensor or the filter re-runs UpdatePresetAssignableView. The add/remove command toggles
 * assignments: a single object flips on its own, while an area adds or removes everything under
 * its leaf areas, depending on whether all of it is already assigned.
 */
#region Using Directives

using Autofac;

using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using DomainObjects = Belridor.Gulliver.DomainObjects;
using UIFramework = Belridor.Gulliver.UIFramework;

#endregion

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// IRPresetTreeViewModel.
    /// </summary>
    public class IRPresetTreeViewModel : TreeViewModel
    {
        #region Fields

        /// <summary>
        /// area model view
        /// </summary>
        private AreaModelView areaModelView;

        /// <summary>
        /// Selected sensor model view
        /// </summary>
        private SensorModelView selectedSensor;

        /// <summary>
        /// flag for indicating current area filter type is selected
        /// </summary>
        private bool isCurrentAreaFilterSelected;
        #endregion

        #region Properties

        /// <summary>
        /// gets the add\remove preset assignment command
        /// </summary>
        public ICommand AddRemovePresetAssignmentCommand { get; private set; }

        #endregion

        #region Override Methods

        /// <summary>
        /// initializes this instance
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs first. The two assignments after it root the tree at
            // the root area of the application's selected root area parent and tie this view model
            // to the Program main tab.
            base.Initialize();

            // Writes the field directly rather than going through the AreaModelView property, so
            // no area is expanded or collapsed and no property notification is raised at this
            // point.
            this.areaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            this.ParentMainTab = ApplicationMainTab.Program;
        }

        /// <summary>
        /// configures the commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // The command parameter is the clicked tree node. CanExecute accepts any
            // DomainObjectModelViewBase, while the execute path narrows further to
            // AssignableObjectModelViewBase and silently ignores anything else.
            this.AddRemovePresetAssignmentCommand = new UIFramework.WpfCore.DelegateCommand<object>(this.AddRemovePresetAssignment, this.CanExecuteAddRemovePresetAssignment);
        }

        /// <summary>
        /// configures the event subscriptions
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Subscribe to UICommunicationEvent with UICommunicationType of appropriate Name.
            this.SubscribeToUICommunicationEvent<UIFramework.WpfCore.Events.UICommunicationEvent>(this.OnSelectSensorModelView, QuantumResiUICommunicationType.SelectSensorAtDeviceProgrammingScreen);

            // Lets the connection refresh its assignable objects when the program action switches
            // to ProgramDevices; the conditions are checked in OnProgramActionChanged.
            this.SubscribeToEvent<UIFramework.WpfCore.Events.ActionSelectorChangedEvent<ProgramAction>, UIFramework.WpfCore.Events.UIEventArgs<ProgramAction>>(this.OnProgramActionChanged);
        }

        /// <summary>
        /// this method is called when an object is selected
        /// </summary>
        /// <param name="eventArguments">The event arguments</param>
        protected override void OnObjectSelected(UIFramework.WpfCore.Events.UIEventArgs eventArguments)
        {
            // There are three routes. The Program main tab, selected in the application context,
            // resets the filter to the current area. In the IR programming context, a shade-group
            // control type payload may move the selected preset, and a lighting control type
            // payload selects the lighting preset. The base handler still runs for every event
            // afterwards, whichever route was taken.
            if (eventArguments.UIContext == UIFramework.WpfCore.UIContext.Application && eventArguments.Data is ApplicationMainTab && (ApplicationMainTab)eventArguments.Data == ApplicationMainTab.Program)
            {
                this.OnProgramMainTabSelected(eventArguments);
            }
            else if (eventArguments.UIContext == QuantumResiUIContext.IRProgramming && eventArguments.Data is DomainObjects.InfraredSensorConnectionShadeGroupControlType)
            {
                OnShadeGroupControlType(eventArguments);
            }
            else if (eventArguments.UIContext == QuantumResiUIContext.IRProgramming && eventArguments.Data is DomainObjects.InfraredSensorConnectionLightingControlType)
            {
                OnSelectLightingControlType(eventArguments);
            }

            base.OnObjectSelected(eventArguments);
        }

        /// <summary>
        /// Called when the program main tab is selected.
        /// </summary>
        /// <param name="eventArguments">The event arguments</param>
        protected void OnProgramMainTabSelected(UIFramework.WpfCore.Events.UIEventArgs eventArguments)
        {
            // Switches SelectedFilterType to CurrentArea only if the flag was false. If the flag
            // is already true, nothing happens, so an AllArea filter that was set directly on
            // SelectedFilterType in the meantime stays in place.
            this.IsCurrentAreaFilterSelected = true;
        }

        /// <summary>
        /// Called when the application tab is changed.
        /// </summary>
        protected override void OnApplicationTabChanged()
        {
            // Only the currently rooted area is forced open for this UIContext; every other area
            // keeps its expansion state.
            if (this.AreaModelView != null)
            {
                this.AreaModelView.IsExpanded[this.UIContext] = true;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the sensor supports ir preset type
        /// </summary>
        public SensorModelView SelectedSensor
        {
            get
            {
                return this.selectedSensor;
            }

            set
            {
                // For a new sensor, the steps run in order: the old sensor's listener is removed,
                // the view is updated against the new sensor, the field is assigned, the new
                // listener is attached, and then the dependent properties are raised.
                if (this.selectedSensor != value)
                {
                    if (this.selectedSensor != null)
                    {
                        RemovePropertyChangeListener(this.selectedSensor, this.SelectedSensor_PropertyChanged);
                    }

                    // Runs before the field is assigned, so at this moment SelectedSensor still
                    // returns the old sensor. UpdatePresetAssignableView therefore works only with
                    // the sensor passed in.
                    this.UpdatePresetAssignableView(value);
                    this.selectedSensor = value;

                    if (this.selectedSensor != null)
                    {
                        AddPropertyChangeListener(this.selectedSensor, this.SelectedSensor_PropertyChanged);
                    }

                    RaiseOnPropertyChange();
                }
                else if (this.selectedSensor != null)
                {
                    // Setting the same non-null sensor again is not a no-op. It re-applies the
                    // area filter and refreshes the assignable objects, although no property
                    // change is raised.
                    UpdatePresetAssignableView(this.selectedSensor);
                }
            }
        }

        /// <summary>
        /// All IRPresetType values, obtained through Enum.GetValues, for use as a list of choices.
        /// </summary>
        public static IEnumerable IRPresetTypeList
        {
            get
            {
                return Enum.GetValues(typeof(IRPresetType));
            }
        }
        /// <summary>
        /// gets or sets the selected ir device type
        /// </summary>
        public IRPresetType SelectedIRPresetType
        {
            get
            {
                // With no sensor or no connection, reading falls back to the enum default. The
                // setter has no such guard and needs a selected sensor that has an infrared
                // connection.
                if (this.InfraredSensorConnectionModelView != null)
                {
                    return this.InfraredSensorConnectionModelView.SelectedIRPresetType;
                }

                return default(IRPresetType);
            }

            set
            {
                // The value is stored on the connection model view, so the preset choice belongs
                // to the sensor rather than to this view model. Switching sensors therefore brings
                // back that sensor's own preset type.
                if (this.InfraredSensorConnectionModelView.SelectedIRPresetType != value)
                {
                    this.InfraredSensorConnectionModelView.SelectedIRPresetType = value;

                    // The event carries the value read back through the getter, that is, what the
                    // connection now holds. It is published before the property notifications are
                    // raised.
                    UIFramework.WpfCore.Events.UIEventArgs eventArgs = new UIFramework.WpfCore.Events.UIEventArgs(this.UIContext, this.SelectedIRPresetType);
                    EventMessenger.PublishEvent<UIFramework.WpfCore.Events.ObjectSelectedEvent, UIFramework.WpfCore.Events.UIEventArgs>(eventArgs);

                    this.RaisePropertyChangedEvent("SelectedIRPresetType");
                    // SelectedAssignObjectType is raised as well because it is computed from the
                    // preset type.
                    this.RaisePropertyChangedEvent("SelectedAssignObjectType");
                }
            }
        }

        /// <summary>
        /// Gets the InfraredSensorConnectionModelView of the SelectedSensor
        /// </summary>
        public InfraredSensorConnectionModelView InfraredSensorConnectionModelView
        {
            get
            {
                // Not cached. Every read goes through SelectedSensor, so it follows the current
                // sensor and is null whenever no sensor is selected.
                return this.GetInfraredSensorConnectionModelView(this.SelectedSensor);
            }
        }

        /// <summary>
        /// Gets the infrared sensor connection model view.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <returns>The InfraredSensorConnectionModelView</returns>
        private InfraredSensorConnectionModelView GetInfraredSensorConnectionModelView(SensorModelView sensor)
        {
            if (sensor != null)
            {
                return sensor.InfraredSensorConnectionModelView;
            }

            return null;
        }

        /// <summary>
        /// Gets or sets the area model view.
        /// </summary>
        internal AreaModelView AreaModelView
        {
            get
            {
                return this.areaModelView;
            }

            set
            {
                // Collapses the old area and expands the new one for this UIContext. Either of
                // them may be null, and SetIsExpanded skips a null area.
                if (this.areaModelView != value)
                {
                    this.SetIsExpanded(this.areaModelView, false);
                    this.areaModelView = value;
                    this.SetIsExpanded(this.areaModelView, true);

                    this.RaisePropertyChangedEvent("AreaModelView");
                    // AreasCollectionView is notified too, so bindings that depend on the rooted
                    // area read it again.
                    this.RaisePropertyChangedEvent("AreasCollectionView");
                }
            }
        }

        /// <summary>
        /// area filter type list
        /// </summary>
        public static Array AreaFilterTypeList
        {
            get
            {
                return Enum.GetValues(typeof(AreaFilterType));
            }
        }

        /// <summary>
        /// area filter type list
        /// used to store the previous filter type
        /// </summary>
        private AreaFilterType selectedFilterType = AreaFilterType.CurrentArea;

        /// <summary>
        /// Gets or sets the area filter type.
        /// </summary>
        /// <value>
        /// The area filter type.
        /// </value>
        public AreaFilterType SelectedFilterType
        {
            get
            {
                return this.selectedFilterType;
            }

            set
            {
                if (this.selectedFilterType != value)
                {
                    this.selectedFilterType = value;
                    // Re-applies the filter to the current sensor. AllArea roots the tree at the
                    // application's root area and CurrentArea at the sensor's own area.
                    // SelectedFilterArea leaves the area the user picked unchanged.
                    this.UpdatePresetAssignableView(this.SelectedSensor);
                    this.RaisePropertyChangedEvent("SelectedFilterType");
                }
            }
        }

        /// <summary>
        /// Gets the composite collection containing all the unique instances of area and devices node support selected preset type
        /// </summary>
        public override ICollection SourceCollection
        {
            get
            {
                // AllArea returns the rooted area's AreaModelViewCollection. The other two filters
                // wrap the single rooted area in a one-element array. Any other value yields null.
                switch (SelectedFilterType)
                {
                    case AreaFilterType.AllArea:
                        return AreaModelView.AreaModelViewCollection;
                    case AreaFilterType.CurrentArea:
                    case AreaFilterType.SelectedFilterArea:
                        return new AreaModelView[] { this.AreaModelView };
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the type of the selected assign object.
        /// </summary>
        /// <value>
        /// The type of the selected assign object.
        /// </value>
        public AssignObjectType SelectedAssignObjectType
        {
            get
            {
                // Starts as Area, which remains the result when there is no connection or when the
                // control type is not one of the cases listed. Examples: LightControl with
                // AllDevicesInZone gives Device, LightControl with TopAndBottomButton gives
                // Zone, and ShadeGroupOneControl with shade group one set to Preset gives
                // ShadeGroup.
                AssignObjectType selectedAssignObjectType = AssignObjectType.Area;
                if (this.InfraredSensorConnectionModelView != null)
                {
                    switch (this.SelectedIRPresetType)
                    {
                        case IRPresetType.LightControl:
                            switch (this.InfraredSensorConnectionModelView.InfraredLightingControlType)
                            {
                                case DomainObjects.InfraredSensorConnectionLightingControlType.AllDevicesInZone:
                                case DomainObjects.InfraredSensorConnectionLightingControlType.AllDevicesInCurrentArea:
                                    selectedAssignObjectType = AssignObjectType.Device;
                                    break;
                                case DomainObjects.InfraredSensorConnectionLightingControlType.TopAndBottomButton:
                                case DomainObjects.InfraredSensorConnectionLightingControlType.NotApplicable:
                                    selectedAssignObjectType = AssignObjectType.Zone;
                                    break;
                            }

                            break;
                        case IRPresetType.ShadeGroupOneControl:
                            switch (this.InfraredSensorConnectionModelView.InfraredShadeGroupOneControlType)
                            {
                                case DomainObjects.InfraredSensorConnectionShadeGroupControlType.Zone:
                                case DomainObjects.InfraredSensorConnectionShadeGroupControlType.TwoAdaptive:
                                case DomainObjects.InfraredSensorConnectionShadeGroupControlType.Preset:
                                    selectedAssignObjectType = AssignObjectType.ShadeGroup;
                                    break;
                            }

                            break;
                        case IRPresetType.ShadeGroupTwoControl:
                            switch (this.InfraredSensorConnectionModelView.InfraredShadeGroupTwoControlType)
                            {
                                case DomainObjects.InfraredSensorConnectionShadeGroupControlType.Zone:
                                case DomainObjects.InfraredSensorConnectionShadeGroupControlType.TwoAdaptive:
                                case DomainObjects.InfraredSensorConnectionShadeGroupControlType.Preset:
                                    selectedAssignObjectType = AssignObjectType.ShadeGroup;
                                    break;
                            }

                            break;
                    }
                }

                return selectedAssignObjectType;
            }
        }

        /// <summary>
        /// Gets the is digital ballast interface IR sensor.
        /// </summary>
        /// <value>
        /// The is digital ballast interface IR sensor.
        /// </value>
        public bool IsIRSensorConnectedToDigitalBallastInterface
        {
            get
            {
                // False when there is no connection, so callers can test it without checking for
                // null first. The branches it guards then read BallastLink.AssignedZoneNodes from
                // the connection.
                return this.InfraredSensorConnectionModelView != null && this.InfraredSensorConnectionModelView.IsIRSensorConnectedToDigitalBallastInterface;
            }
        }

        /// <summary>
        /// flag for indicating if Current Area filter type is selected
        /// </summary>
        public bool IsCurrentAreaFilterSelected
        {
            get
            {
                return this.isCurrentAreaFilterSelected;
            }

            set
            {
                if (this.isCurrentAreaFilterSelected != value)
                {
                    this.isCurrentAreaFilterSelected = value;

                    // Maps the flag to the filter: true selects CurrentArea and false selects
                    // SelectedFilterArea. AllArea is never chosen through this flag.
                    this.SelectedFilterType = this.isCurrentAreaFilterSelected ? AreaFilterType.CurrentArea : AreaFilterType.SelectedFilterArea;

                    this.RaisePropertyChangedEvent("IsCurrentAreaFilterSelected");
                }
            }
        }

        /// <summary>
        /// gets all area collection
        /// </summary>
        public static IEnumerable AllAreaCollection
        {
            get
            {
                // Returns the default collection view of the application's root area collection.
                // WPF shares one default view per collection, so sorting or filtering this view
                // affects every other binding to the same collection.
                return System.Windows.Data.CollectionViewSource.GetDefaultView(
                    ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection);
            }
        }

        /// <summary>
        /// gets the selected area
        /// </summary>
        public AreaModelView SelectedArea
        {
            get
            {
                return this.AreaModelView;
            }

            set
            {
                // Goes through the AreaModelView property, so the expansion swap and its
                // notifications happen before SelectedArea is raised.
                if (this.AreaModelView != value)
                {
                    this.AreaModelView = value;
                    this.RaisePropertyChangedEvent("SelectedArea");
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the is expanded.
        /// </summary>
        /// <param name="targetAreaModelView">The target area model view.</param>
        /// <param name="isExpand">if set to <c>true</c> [is expand].</param>
        private void SetIsExpanded(AreaModelView targetAreaModelView, bool isExpand)
        {
            if (targetAreaModelView != null)
            {
                // Expansion is stored per UIContext, so this changes only how the area appears in
                // this view's context.
                targetAreaModelView.IsExpanded[this.UIContext] = isExpand;
            }
        }

        /// <summary>
        /// Raises the on property change.
        /// </summary>
        private void RaiseOnPropertyChange()
        {
            // These are all the properties derived from the selected sensor's connection. Raising
            // them makes bindings read them again after the sensor changes or after its connection
            // assignment changes.
            this.RaisePropertyChangedEvent("InfraredSensorConnectionModelView");
            this.RaisePropertyChangedEvent("SelectedIRPresetType");
            this.RaisePropertyChangedEvent("SelectedAssignObjectType");
            this.RaisePropertyChangedEvent("IsIRSensorConnectedToDigitalBallastInterface");
        }

        /// <summary>
        /// Listens to the property changed event raise by the selected sensor
        /// </summary>
        /// <param name="changeEventArgs">The arguments</param>
        private void SelectedSensor_PropertyChanged(UIFramework.WpfCore.PropertyChangeEventArgs changeEventArgs)
        {
            // Only a change to the sensor's SensorConnectionAssignedTo refreshes the derived
            // properties; all other sensor property changes are ignored.
            if (changeEventArgs.Value.PropertyName == "SensorConnectionAssignedTo")
            {
                this.RaiseOnPropertyChange();
            }
        }

        /// <summary>
        /// Determines whether [can execute add remove preset assignment] [the specified sender].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns>
        ///   <c>true</c> if [can execute add remove preset assignment] [the specified sender]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteAddRemovePresetAssignment(object sender)
        {
            return sender is DomainObjectModelViewBase;
        }

        /// <summary>
        /// Add the Remove the assign object with the selected preset.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void AddRemovePresetAssignment(object parameter)
        {
            // A parameter that is not assignable does nothing. An area becomes a bulk toggle over
            // its contents, while any other assignable object is toggled on its own.
            AssignableObjectModelViewBase assignableObjectModelView = parameter as AssignableObjectModelViewBase;

            if (assignableObjectModelView != null)
            {
                if (assignableObjectModelView is AreaModelView)
                {
                    this.AddRemovePresetAssignmentForAreaAssignableObject(assignableObjectModelView);
                }
                else
                {
                    this.AddRemoveIRPresetAssignment(assignableObjectModelView);
                }
            }
        }

        /// <summary>
        /// Adds / removes the IR preset assignment.
        /// </summary>
        /// <param name="assignableObjectModelView">The assignable object model view.</param>
        private void AddRemoveIRPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Toggles against the preset for the current preset type: an existing assignment for
            // the object is removed, and otherwise one is added. When the connection has no preset
            // for that type, nothing changes.
            DomainObjects.Preset preset = this.InfraredSensorConnectionModelView.GetPreset(this.SelectedIRPresetType);

            if (preset != null)
            {
                if (preset.GetPresetAssignment(assignableObjectModelView.AssignableObject) != null)
                {
                    this.InfraredSensorConnectionModelView.RemoveIRPresetAssignment(assignableObjectModelView);
                }
                else
                {
                    this.InfraredSensorConnectionModelView.AddIRPresetAssignment(assignableObjectModelView);
                }
            }
        }

        /// <summary>
        /// Adds / Removes the preset assignment for area assignable object.
        /// </summary>
        /// <param name="assignableObjectModelView">The assignable object model view.</param>
        private void AddRemovePresetAssignmentForAreaAssignableObject(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // The outcome is always all-add or all-remove, never a mix. If everything under the
            // area is already assigned, all of it is removed. Otherwise add is called for every
            // target, including targets that are already assigned.
            AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
            bool isAllAssigned = false;

            switch (this.SelectedAssignObjectType)
            {
                case AssignObjectType.Device:
                    // Under Device assignment, a leaf area is toggled as a single object. A parent
                    // area is checked as a whole and then toggled through its target leaf areas.
                    if (areaModelView.IsLeaf)
                    {
                        this.AddRemoveIRPresetAssignment(assignableObjectModelView);
                    }
                    else
                    {
                        if (this.IsIRSensorConnectedToDigitalBallastInterface)
                        {
                            // With a ballast interface, the check receives the ballast link's
                            // assigned zones and a flag telling whether the sensor's own area lies
                            // under this area.
                            isAllAssigned = areaModelView.AreAllIRAssignableObjectAssigned(AssignObjectType.Device, true, this.InfraredSensorConnectionModelView.BallastLink.AssignedZoneNodes, this.IsCurrentAreaSelected(areaModelView));
                        }
                        else
                        {
                            isAllAssigned = areaModelView.AreAllIRAssignableObjectAssigned(AssignObjectType.Device, false, null, false);
                        }

                        // The targets are the leaf areas under this area. For a ballast interface,
                        // GetAreaCollection narrows them to the sensor's area and to the areas of
                        // the linked zones.
                        List<AreaModelView> targetAreaModelViewCollection = this.GetAreaCollection(areaModelView);

                        if (isAllAssigned)
                        {
                            foreach (AreaModelView currentAreaModelView in targetAreaModelViewCollection)
                            {
                                this.InfraredSensorConnectionModelView.RemoveIRPresetAssignment(currentAreaModelView);
                            }
                        }
                        else
                        {
                            foreach (AreaModelView currentAreaModelView in targetAreaModelViewCollection)
                            {
                                this.InfraredSensorConnectionModelView.AddIRPresetAssignment(currentAreaModelView);
                            }
                        }
                    }

                    break;
                case AssignObjectType.Zone:
                    if (this.IsIRSensorConnectedToDigitalBallastInterface)
                    {
                        // Unlike the Device case, the current-area argument here is always false,
                        // even with a ballast interface.
                        isAllAssigned = areaModelView.AreAllIRAssignableObjectAssigned(AssignObjectType.Zone, true, this.InfraredSensorConnectionModelView.BallastLink.AssignedZoneNodes, false);
                    }
                    else
                    {
                        isAllAssigned = areaModelView.AreAllIRAssignableObjectAssigned(AssignObjectType.Zone, false, null, false);
                    }

                    if (isAllAssigned)
                    {
                        // A leaf area toggles its own zone list, and a parent area toggles the
                        // zones of each of its leaf areas. GetZoneCollection supplies the zones,
                        // so a ballast sensor only touches the zones linked to it.
                        if (areaModelView.IsLeaf)
                        {
                            foreach (ZoneModelView currentZoneModelView in this.GetZoneCollection(areaModelView))
                            {
                                this.InfraredSensorConnectionModelView.RemoveIRPresetAssignment(currentZoneModelView);
                            }
                        }
                        else
                        {
                            foreach (AreaModelView currentAreaModelView in areaModelView.GetAllLeafAreas(false))
                            {
                                foreach (AssignableObjectModelViewBase currentZoneModelView in this.GetZoneCollection(currentAreaModelView))
                                {
                                    this.InfraredSensorConnectionModelView.RemoveIRPresetAssignment(currentZoneModelView);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (areaModelView.IsLeaf)
                        {
                            foreach (ZoneModelView currentZoneModelView in this.GetZoneCollection(areaModelView))
                            {
                                this.InfraredSensorConnectionModelView.AddIRPresetAssignment(currentZoneModelView);
                            }
                        }
                        else
                        {
                            foreach (AreaModelView currentAreaModelView in areaModelView.GetAllLeafAreas(false))
                            {
                                foreach (ZoneModelView currentZoneModelView in this.GetZoneCollection(currentAreaModelView))
                                {
                                    this.InfraredSensorConnectionModelView.AddIRPresetAssignment(currentZoneModelView);
                                }
                            }
                        }
                    }

                    break;
                case AssignObjectType.ShadeGroup:
                    // Shade groups ignore the ballast link. The check never receives ballast
                    // zones, and the targets come straight from each leaf area's
                    // ShadeGroupModelViewCollection.
                    isAllAssigned = areaModelView.AreAllIRAssignableObjectAssigned(AssignObjectType.ShadeGroup, false, null, false);

                    if (isAllAssigned)
                    {
                        if (areaModelView.IsLeaf)
                        {
                            foreach (ShadeGroupModelView shadeGroupModelView in areaModelView.ShadeGroupModelViewCollection)
                            {
                                this.InfraredSensorConnectionModelView.RemoveIRPresetAssignment(shadeGroupModelView);
                            }
                        }
                        else
                        {
                            foreach (AreaModelView currentAreaModelView in areaModelView.GetAllLeafAreas(false))
                            {
                                foreach (ShadeGroupModelView shadeGroupModelView in currentAreaModelView.ShadeGroupModelViewCollection)
                                {
                                    this.InfraredSensorConnectionModelView.RemoveIRPresetAssignment(shadeGroupModelView);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (areaModelView.IsLeaf)
                        {
                            foreach (ShadeGroupModelView shadeGroupModelView in areaModelView.ShadeGroupModelViewCollection)
                            {
                                this.InfraredSensorConnectionModelView.AddIRPresetAssignment(shadeGroupModelView);
                            }
                        }
                        else
                        {
                            foreach (AreaModelView currentAreaModelView in areaModelView.GetAllLeafAreas(false))
                            {
                                foreach (ShadeGroupModelView shadeGroupModelView in currentAreaModelView.ShadeGroupModelViewCollection)
                                {
                                    this.InfraredSensorConnectionModelView.AddIRPresetAssignment(shadeGroupModelView);
                                }
                            }
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Gets the zone collection.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns>The zone collection.</returns>
        private List<ZoneModelView> GetZoneCollection(AreaModelView area)
        {
            // Without a ballast interface, the result is every descendant dimmed and switched zone
            // of the area. With one, the list is rebuilt from the ballast link's assigned zones
            // that appear in the area's ZonesCollection, kept in the ballast link's order.
            // Example: ballast zones A, B and C, with only A and C in the area, give [A, C].
            List<ZoneModelView> zoneModelViewCollection = area.DescendantDimmedAndSwitchedZones.ToList();

            if (this.IsIRSensorConnectedToDigitalBallastInterface)
            {
                zoneModelViewCollection = new List<ZoneModelView>();

                foreach (ZoneModelView ballastZone in this.InfraredSensorConnectionModelView.BallastLink.AssignedZoneNodes)
                {
                    if (area.ZonesCollection.Contains(ballastZone))
                    {
                        zoneModelViewCollection.Add(ballastZone);
                    }
                }
            }

            return zoneModelViewCollection;
        }

        /// <summary>
        /// Gets the area collection.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns>The area collection.</returns>
        private List<AreaModelView> GetAreaCollection(AreaModelView area)
        {
            // Without a ballast interface, the result is simply the list of all leaf areas under
            // the area.
            List<AreaModelView> areaModelViewCollection = area.GetAllLeafAreas(false);

            List<AreaModelView> targetAreaCollection = new List<AreaModelView>();

            if (this.IsIRSensorConnectedToDigitalBallastInterface)
            {
                // With a ballast interface, the sensor's own area is added first when it lies
                // under the area. Then, for each linked zone whose area is among the leaf areas,
                // that area is added once per zone. Duplicates are not removed: two linked zones
                // in the same leaf area add that area twice, and it can also repeat the sensor's
                // area.
                if (this.IsCurrentAreaSelected(area))
                {
                    targetAreaCollection.Add(this.SelectedSensor.AreaModelView);
                }

                // The zone loop runs only when there are leaf areas to match the linked zones'
                // areas against.
                if (areaModelViewCollection.Count > 0)
                {
                    foreach (ZoneModelView ballastZone in this.InfraredSensorConnectionModelView.BallastLink.AssignedZoneNodes)
                    {
                        if (areaModelViewCollection.Contains(ballastZone.AreaModelView))
                        {
                            targetAreaCollection.Add(ballastZone.AreaModelView);
                        }
                    }
                }
            }
            else
            {
                targetAreaCollection = areaModelViewCollection;
            }

            return targetAreaCollection;
        }

        /// <summary>
        /// Determines whether [is current area selected] [the specified area].
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns>
        ///   <c>true</c> if [is current area selected] [the specified area]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsCurrentAreaSelected(AreaModelView area)
        {
            // A parent area counts as current when the sensor's area is one of its leaf areas. A
            // leaf area counts only when it is the sensor's area itself.
            if (!area.IsLeaf)
            {
                return area.GetAllLeafAreas(false).Contains(this.SelectedSensor.AreaModelView);
            }
            else
            {
                return this.SelectedSensor.AreaModelView == area;
            }
        }

        /// <summary>
        /// Updates the preset assignable view.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        private void UpdatePresetAssignableView(SensorModelView sensor)
        {
            // Nothing happens for a null sensor, for a sensor with no infrared connection, or for
            // a sensor with no Area ancestor.
            InfraredSensorConnectionModelView infraredSensorConnectionModelView = this.GetInfraredSensorConnectionModelView(sensor);

            if (infraredSensorConnectionModelView != null)
            {
                AreaModelView areaModelView = sensor.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area) as AreaModelView;

                if (areaModelView != null)
                {
                    // SelectedFilterArea has no case here, so the area the user picked is kept and
                    // only the assignable objects are refreshed.
                    switch (this.SelectedFilterType)
                    {
                        case AreaFilterType.AllArea:
                            this.SelectedArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                            break;
                        case AreaFilterType.CurrentArea:
                            this.SelectedArea = areaModelView;
                            break;
                    }

                    // The refresh runs after the rooted area may have changed, so the assignable
                    // objects are rebuilt for the current filter.
                    infraredSensorConnectionModelView.RefreshAssignableObjectModelViewCollection();
                }
            }
        }

        /// <summary>
        /// Called when the shade group control type changes.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        private void OnShadeGroupControlType(UIFramework.WpfCore.Events.UIEventArgs args)
        {
            this.SetSelectedIRPresetOnShadeGroupControlTypeChange();
        }

        /// <summary>
        /// Sets the selected ir preset on shade group control type change.
        /// </summary>
        private void SetSelectedIRPresetOnShadeGroupControlTypeChange()
        {
            if (this.InfraredSensorConnectionModelView == null)
            {
                return;
            }

            // The order of the checks decides the result. With shade group one set to Preset and
            // any other preset selected, the selection moves to ShadeGroupOneControl, even over a
            // valid ShadeGroupTwoControl. If only group two is Preset and it is not selected, the
            // selection moves to ShadeGroupTwoControl. If the selected shade-group preset's group
            // is no longer Preset, the selection falls back to LightControl.
            if (this.SelectedIRPresetType != IRPresetType.ShadeGroupOneControl && this.InfraredSensorConnectionModelView.InfraredShadeGroupOneControlType == DomainObjects.InfraredSensorConnectionShadeGroupControlType.Preset)
            {
                this.SelectedIRPresetType = IRPresetType.ShadeGroupOneControl;
            }
            else if (this.SelectedIRPresetType != IRPresetType.ShadeGroupTwoControl && this.InfraredSensorConnectionModelView.InfraredShadeGroupTwoControlType == DomainObjects.InfraredSensorConnectionShadeGroupControlType.Preset)
            {
                this.SelectedIRPresetType = IRPresetType.ShadeGroupTwoControl;
            }
            else if ((this.SelectedIRPresetType == IRPresetType.ShadeGroupOneControl && this.InfraredSensorConnectionModelView.InfraredShadeGroupOneControlType != DomainObjects.InfraredSensorConnectionShadeGroupControlType.Preset) ||
                    (this.SelectedIRPresetType == IRPresetType.ShadeGroupTwoControl && this.InfraredSensorConnectionModelView.InfraredShadeGroupTwoControlType != DomainObjects.InfraredSensorConnectionShadeGroupControlType.Preset))
            {
                this.SelectedIRPresetType = IRPresetType.LightControl;
            }
        }

        /// <summary>
        /// Called when [select lighting control type].
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnSelectLightingControlType(UIFramework.WpfCore.Events.UIEventArgs args)
        {
            if (this.InfraredSensorConnectionModelView != null)
            {
                // Any lighting control type change resets the selection to LightControl.
                this.SelectedIRPresetType = IRPresetType.LightControl;

                // Raised explicitly because the setter raises it only when the preset type
                // actually changes, while a new lighting control type can change the assign object
                // type on its own.
                base.RaisePropertyChangedEvent("SelectedAssignObjectType");
            }
        }

        /// <summary>
        /// On receiving the communication event of type <c><see cref="QuantumResiUICommunicationType.SelectSensorAtDeviceProgrammingScreen"/></c>
        /// </summary>
        /// <param name="args">The event arguments</param>
        private void OnSelectSensorModelView(UIFramework.WpfCore.Events.UIEventArgs args)
        {
            // Event data that is not a SensorModelView clears the selection to null.
            this.SelectedSensor = args.Data as SensorModelView;
        }

        /// <summary>
        /// On programming activities:
        /// if the programming action is ProgramDevices and Selected sensor is not null
        /// then refresh the model view collection as there maybe new handheld sensor added to irsensor.
        /// </summary>
        /// <param name="eventArgs">The event args.</param>
        private void OnProgramActionChanged(UIFramework.WpfCore.Events.UIEventArgs<ProgramAction> eventArgs)
        {
            // Refreshes only when the action switches to ProgramDevices, a sensor is selected, and
            // its connection reports IsUpdateActiveCountRequired.
            if (eventArgs.Data == ProgramAction.ProgramDevices && this.SelectedSensor != null && this.InfraredSensorConnectionModelView != null && this.InfraredSensorConnectionModelView.IsUpdateActiveCountRequired)
            {
                this.InfraredSensorConnectionModelView.RefreshAssignableObjectModelViewCollection();
            }
        }
        #endregion
    }
}
