/*
 * Drives the area tree used to assign the selected button-group template to areas, zones or shade
 * groups. A programmable device chosen on the programming screen, together with the area filter,
 * decides which area roots the tree, and that area is expanded in this UIContext. A template
 * arrives through a UI communication event, which recomputes the per-area active counts. Clicking
 * a tree object toggles its assignment, and a click on an area spreads to the areas, zones or
 * shade groups of its non-instance leaf areas, according to the template's AssignableObjectType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TemplateAssignmentTreeViewModel : TreeViewModel
    {
        #region private fields
        private DeviceModelViewBase selectedDevice;
        private AreaModelView areaModelView;
        private ButtonGroupTemplateModelView selectedButtonGroupTemplateModelView;
        private bool isCurrentAreaSelected;
        /// <summary>
        /// Starts at CurrentArea, so the tree first shows only the device's own area.
        /// </summary>
        private AreaFilterType selectedFilterType = AreaFilterType.CurrentArea;
        #endregion private fields

        #region commands
        public ICommand AddRemovePresetAssignmentCommand { get; private set; }
        #endregion commands

        #region override methods
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // CanExecute accepts any DomainObjectModelViewBase, but Execute acts only on
            // AssignableObjectModelViewBase; any other parameter is ignored.
            AddRemovePresetAssignmentCommand = new DelegateCommand<object>(AddRemovePresetAssignment, CanExecuteAddRemovePresetAssignment);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The handler ignores every event whose data is not a ButtonGroupTemplateModelView.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectButtonGroupTemplate, (UICommunicationType)QuantumResiUICommunicationType.SelectDeviceAtDeviceProgrammingScreen, null, true);
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Device and tab selection are handled before the base class processes the event.
            OnSelectDeviceModelView(eventArguments);
            base.OnObjectSelected(eventArguments);
        }
        #endregion override methods

        #region protected methods
        /// <summary>
        /// Toggles one object's membership in the selected template: an object already in
        /// AssignableObjectModelViewCollection is removed, otherwise it is added. Areas take the
        /// expanded path instead. It relies on SelectedButtonGroupTemplateModelView having been set
        /// by OnSelectButtonGroupTemplate. PreValidationException is shown as an error dialog, and
        /// other exceptions propagate.
        /// </summary>
        protected void AddRemovePresetAssignment(object parameter)
        {
            try
            {
                AssignableObjectModelViewBase assignableObject = parameter as AssignableObjectModelViewBase;
                if (assignableObject != null)
                {
                    if (assignableObject is AreaModelView)
                    {
                        AddRemoveTemplateAssignmentForAreaAssignableObject(assignableObject);
                    }
                    else if (SelectedButtonGroupTemplateModelView.AssignableObjectModelViewCollection.Contains(assignableObject))
                    {
                        SelectedButtonGroupTemplateModelView.RemoveTemplateAssignment(assignableObject);
                    }
                    else
                    {
                        SelectedButtonGroupTemplateModelView.AddNewTemplateAssignment(assignableObject);
                    }
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message, false, null);
            }
        }
        #endregion protected methods

        #region properties
        /// <summary>
        /// The area at the root of the tree. On a change, the old area collapses and the new one
        /// expands in this UIContext, and AreasCollectionView is notified because it depends on
        /// this area.
        /// </summary>
        internal AreaModelView AreaModelView
        {
            get { return areaModelView; }
            set
            {
                if (areaModelView != value)
                {
                    SetIsExpanded(areaModelView, false);
                    areaModelView = value;
                    SetIsExpanded(areaModelView, true);
                    RaisePropertyChangedEvent("AreaModelView");
                    RaisePropertyChangedEvent("AreasCollectionView");
                }
            }
        }

        /// <summary>
        /// Every AreaFilterType value, for a filter picker.
        /// </summary>
        public static Array AreaFilterTypeList
        {
            get { return Enum.GetValues(typeof(AreaFilterType)); }
        }

        public AreaFilterType SelectedFilterType
        {
            get { return selectedFilterType; }
            set
            {
                // The order matters: notify first, then re-root the tree for the new filter, then
                // publish ObjectSelectedEvent with the filter value as data so other views pick up
                // the change.
                if (selectedFilterType != value)
                {
                    selectedFilterType = value;
                    RaisePropertyChangedEvent("SelectedFilterType");
                    UpdateTemplateAssignableView();
                    UIEventArgs args = new UIEventArgs(UIContext, SelectedFilterType);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                }
            }
        }

        public DeviceModelViewBase SelectedDevice
        {
            get { return selectedDevice; }
            // Setting null keeps the current area, and no property change is raised for this
            // property.
            set
            {
                if (selectedDevice != value)
                {
                    selectedDevice = value;
                    if (selectedDevice != null)
                    {
                        UpdateTemplateAssignableView();
                    }
                }
            }
        }

        public ButtonGroupTemplateModelView SelectedButtonGroupTemplateModelView
        {
            get { return selectedButtonGroupTemplateModelView; }
            // Settable only through OnSelectButtonGroupTemplate. A new template re-roots the tree
            // and rebuilds the active counts, and SelectedAssignObjectType is notified too because
            // it is derived from the template.
            private set
            {
                if (selectedButtonGroupTemplateModelView != value)
                {
                    selectedButtonGroupTemplateModelView = value;
                    UpdateTemplateAssignableView();
                    UpdateActiveAssignableObjectCount();
                    RaisePropertyChangedEvent("SelectedButtonGroupTemplateModelView");
                    RaisePropertyChangedEvent("SelectedAssignObjectType");
                }
            }
        }

        /// <summary>
        /// Returns Unknown when no template is selected; in that case the area toggle reaches its
        /// default case and changes nothing.
        /// </summary>
        public AssignObjectType SelectedAssignObjectType
        {
            get
            {
                if (SelectedButtonGroupTemplateModelView != null)
                {
                    return SelectedButtonGroupTemplateModelView.AssignableObjectType;
                }
                return AssignObjectType.Unknown;
            }
        }

        public override ICollection SourceCollection
        {
            get
            {
                // AllArea returns the child areas of AreaModelView, which
                // UpdateTemplateAssignableView has set to the root area. CurrentArea and
                // SelectedFilterArea wrap the single area in an array so that it becomes the
                // tree's only root. Any other value gives null.
                switch (SelectedFilterType)
                {
                    case AreaFilterType.AllArea:
                        return AreaModelView.AreaModelViewCollection;
                    case AreaFilterType.CurrentArea:
                    case AreaFilterType.SelectedFilterArea:
                        return new AreaModelView[] { AreaModelView };
                    default:
                        return null;
                }
            }
        }

        public bool IsCurrentAreaSelected
        {
            get { return isCurrentAreaSelected; }
            // True maps to CurrentArea and false to AllArea; the SelectedFilterType setter does
            // the re-rooting and publishing before this property's own change is raised.
            set
            {
                if (isCurrentAreaSelected != value)
                {
                    isCurrentAreaSelected = value;
                    SelectedFilterType = isCurrentAreaSelected ? AreaFilterType.CurrentArea : AreaFilterType.AllArea;
                    RaisePropertyChangedEvent("IsCurrentAreaSelected");
                }
            }
        }

        /// <summary>
        /// Returns the WPF default view of the root parent's areas, which is shared, so sorting or
        /// filtering it affects every binding to that view.
        /// </summary>
        public static IEnumerable AllAreaCollection
        {
            get { return CollectionViewSource.GetDefaultView(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection); }
        }

        /// <summary>
        /// Setting AreaModelView directly does not raise SelectedArea, so
        /// UpdateTemplateAssignableView goes through this wrapper.
        /// </summary>
        public AreaModelView SelectedArea
        {
            get { return AreaModelView; }
            set
            {
                if (AreaModelView != value)
                {
                    AreaModelView = value;
                    RaisePropertyChangedEvent("SelectedArea");
                }
            }
        }
        #endregion properties

        #region public methods
        public override void Initialize()
        {
            base.Initialize();
            // Assigns the field directly, so no expand or collapse and no notification happens at
            // startup.
            areaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            ParentMainTab = ApplicationMainTab.Program;
        }
        #endregion public methods

        #region private methods
        protected override void OnApplicationTabChanged()
        {
            if (AreaModelView != null)
            {
                // Re-expands the current area in this UIContext whenever the application tab
                // changes.
                AreaModelView.IsExpanded[UIContext] = true;
            }
        }

        /// <summary>
        /// IsExpanded is indexed by UIContext, so expansion is per screen; a null area, such as the
        /// old value on first assignment, is skipped.
        /// </summary>
        private void SetIsExpanded(AreaModelView targetAreaModelView, bool isExpand)
        {
            if (targetAreaModelView != null)
            {
                targetAreaModelView.IsExpanded[UIContext] = isExpand;
            }
        }

        private bool CanExecuteAddRemovePresetAssignment(object sender)
        {
            return sender is DomainObjectModelViewBase;
        }

        /// <summary>
        /// Applies an area click to the objects of the template's type. Instance areas are dropped
        /// from the leaf list, which is built before the switch even when the target is itself a
        /// leaf.
        /// </summary>
        private void AddRemoveTemplateAssignmentForAreaAssignableObject(AssignableObjectModelViewBase assignableObjectModelView)
        {
            AreaModelView targetArea = assignableObjectModelView as AreaModelView;
            List<AreaModelView> leafAreas = targetArea.GetAllLeafAreas(false).Where(area => !area.IsInstanceArea).ToList();

            switch (SelectedAssignObjectType)
            {
                case AssignObjectType.Area:
                    // A leaf area toggles itself alone.
                    if (targetArea.IsLeaf)
                    {
                        if (SelectedButtonGroupTemplateModelView.AssignableObjectModelViewCollection.Contains(targetArea))
                        {
                            SelectedButtonGroupTemplateModelView.RemoveTemplateAssignment(targetArea);
                        }
                        else
                        {
                            SelectedButtonGroupTemplateModelView.AddNewTemplateAssignment(targetArea);
                        }
                    }
                    else if (targetArea.AreAllTemplateObjectAssigned(AssignObjectType.Area))
                    {
                        foreach (AreaModelView leafArea in leafAreas)
                        {
                            SelectedButtonGroupTemplateModelView.RemoveTemplateAssignment(leafArea);
                        }
                    }
                    else
                    {
                        foreach (AreaModelView leafArea in leafAreas)
                        {
                            if (!SelectedButtonGroupTemplateModelView.AssignableObjectModelViewCollection.Contains(leafArea))
                            {
                                SelectedButtonGroupTemplateModelView.AddNewTemplateAssignment(leafArea);
                            }
                        }
                    }
                    break;

                case AssignObjectType.Zone:
                    // Removal takes every zone in ZonesCollection, but adding takes only the zones
                    // whose control type is in the template's AllowableControlTypes.
                    if (targetArea.AreAllTemplateObjectAssigned(AssignObjectType.Zone))
                    {
                        if (targetArea.IsLeaf)
                        {
                            RemoveTemplateAssignment(targetArea.ZonesCollection);
                        }
                        else
                        {
                            foreach (AreaModelView leafArea in leafAreas)
                            {
                                RemoveTemplateAssignment(leafArea.ZonesCollection);
                            }
                        }
                    }
                    else if (targetArea.IsLeaf)
                    {
                        AddNewTemplateAssignment(targetArea.GetZonesOfControlTypes(SelectedButtonGroupTemplateModelView.AllowableControlTypes));
                    }
                    else
                    {
                        foreach (AreaModelView leafArea in leafAreas)
                        {
                            AddNewTemplateAssignment(leafArea.GetZonesOfControlTypes(SelectedButtonGroupTemplateModelView.AllowableControlTypes));
                        }
                    }
                    break;

                case AssignObjectType.ShadeGroup:
                    // Shade groups follow the same remove-all or add-missing rule as zones,
                    // without any control-type filter.
                    if (targetArea.AreAllTemplateObjectAssigned(AssignObjectType.ShadeGroup))
                    {
                        if (targetArea.IsLeaf)
                        {
                            RemoveTemplateAssignment(targetArea.ShadeGroupModelViewCollection);
                        }
                        else
                        {
                            foreach (AreaModelView leafArea in leafAreas)
                            {
                                RemoveTemplateAssignment(leafArea.ShadeGroupModelViewCollection);
                            }
                        }
                    }
                    else if (targetArea.IsLeaf)
                    {
                        AddNewTemplateAssignment(targetArea.ShadeGroupModelViewCollection);
                    }
                    else
                    {
                        foreach (AreaModelView leafArea in leafAreas)
                        {
                            AddNewTemplateAssignment(leafArea.ShadeGroupModelViewCollection);
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Removes every shade group in the collection, with no check that it is currently
        /// assigned.
        /// </summary>
        private void RemoveTemplateAssignment(ShadeGroupModelViewCollection shadeGroupCollection)
        {
            foreach (AssignableObjectModelViewBase shadeGroup in shadeGroupCollection)
            {
                SelectedButtonGroupTemplateModelView.RemoveTemplateAssignment(shadeGroup);
            }
        }

        private void RemoveTemplateAssignment(ObservableCollection<ZoneModelView> zoneCollection)
        {
            foreach (AssignableObjectModelViewBase zone in zoneCollection)
            {
                SelectedButtonGroupTemplateModelView.RemoveTemplateAssignment(zone);
            }
        }

        /// <summary>
        /// The Contains check keeps an object from being added to the template twice.
        /// </summary>
        private void AddNewTemplateAssignment(ShadeGroupModelViewCollection shadeGroupCollection)
        {
            foreach (ShadeGroupModelView shadeGroup in shadeGroupCollection)
            {
                if (!SelectedButtonGroupTemplateModelView.AssignableObjectModelViewCollection.Contains(shadeGroup))
                {
                    SelectedButtonGroupTemplateModelView.AddNewTemplateAssignment(shadeGroup);
                }
            }
        }

        private void AddNewTemplateAssignment(ReadOnlyCollection<ZoneModelView> zoneCollection)
        {
            foreach (AssignableObjectModelViewBase zone in zoneCollection)
            {
                if (!SelectedButtonGroupTemplateModelView.AssignableObjectModelViewCollection.Contains(zone))
                {
                    SelectedButtonGroupTemplateModelView.AddNewTemplateAssignment(zone);
                }
            }
        }

        /// <summary>
        /// Runs only for a device that is set and not deleted, and re-roots the tree by filter:
        /// AllArea uses the root area and CurrentArea uses the device's ancestor area.
        /// SelectedFilterArea leaves the area unchanged.
        /// </summary>
        private void UpdateTemplateAssignableView()
        {
            if (selectedDevice != null && !selectedDevice.IsDeleted)
            {
                AreaModelView deviceArea = (AreaModelView)selectedDevice.GetAncestorObject(ObjectType.Area);
                if (deviceArea != null)
                {
                    switch (SelectedFilterType)
                    {
                        case AreaFilterType.AllArea:
                            SelectedArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                            break;
                        case AreaFilterType.CurrentArea:
                            SelectedArea = deviceArea;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the counts across all areas, then adds 1 to each assigned object's own area for
        /// the current type; for example, two zones of area X assigned to the template call X's
        /// update twice. It runs from the template setter.
        /// </summary>
        private void UpdateActiveAssignableObjectCount()
        {
            AreaModelView.ResetAllTemplateDescendantValuesForAllArea();
            if (SelectedButtonGroupTemplateModelView != null)
            {
                foreach (AssignableObjectModelViewBase assignableObject in SelectedButtonGroupTemplateModelView.AssignableObjectModelViewCollection)
                {
                    assignableObject.AreaModelView.UpdateTemplateActiveAssignableObjectCount(1, SelectedAssignObjectType);
                }
            }
        }
        #endregion private methods

        #region event handlers
        protected void OnSelectDeviceModelView(UIEventArgs<object> args)
        {
            // In the Programming context, only a programmable device is taken, and taking it ends
            // the handler. Non-programmable devices fall through to the Application check, which
            // they cannot match.
            if (args.UIContext == UIContext.Programming)
            {
                DeviceModelViewBase device = args.Data as DeviceModelViewBase;
                if (device != null && device.IsProgrammableDevice)
                {
                    SelectedDevice = device;
                    return;
                }
            }

            if (args.UIContext == UIContext.Application)
            {
                ApplicationMainTab mainTab = args.Data as ApplicationMainTab;
                // Switching to the Program tab forces the current-area filter.
                if (mainTab != null && mainTab == ApplicationMainTab.Program)
                {
                    IsCurrentAreaSelected = true;
                }
            }
        }

        internal void OnSelectButtonGroupTemplate(UIEventArgs<object> args)
        {
            // Non-template data is ignored, so a stray event never clears the current template.
            ButtonGroupTemplateModelView buttonGroupTemplate = args.Data as ButtonGroupTemplateModelView;
            if (buttonGroupTemplate != null)
            {
                SelectedButtonGroupTemplateModelView = buttonGroupTemplate;
            }
        }
        #endregion event handlers
    }
}
