/*
 * Drives the right-hand tree of areas, zones and emergency-capable lights on the emergency test
 * screen and turns tree commands into assignments to the currently selected test group. The
 * selected test group arrives through selection events from the UI framework. The area filter
 * decides whether SourceCollection shows the children of the current area or the area itself.
 * Changing the test group or the filter resets the shown area to the root area, which re-expands
 * it and refreshes the tree. Area and zone commands toggle every emergency-capable light beneath
 * them at once, while load commands toggle or clear a single light.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.QuantumResi.Programming;

public class DaliEmergencyTestRightViewModel : TreeViewModel
{
    /// <summary>
    /// The test group that assign commands write lights into; it is null while no group is
    /// selected, and it is cleared again when that group is deselected.
    /// </summary>
    private DaliEmergencyTestGroupModelView selectedTestGroup;
    private AreaModelView areaModelView;
    private bool isCurrentAreaSelected;
    /// <summary>
    /// Starts as AllArea, so until the program tab or the user picks otherwise the tree lists the
    /// children of the current area rather than the area itself.
    /// </summary>
    private AreaFilterType selectedFilterType = AreaFilterType.AllArea;

    /// <summary>
    /// Gets the AreaModelView
    /// </summary>
    /// <value>
    /// The AreaModelView.
    /// </value>
    internal AreaModelView AreaModelView
    {
        get
        {
            return areaModelView;
        }

        set
        {
            // Collapses the old area and expands the new one in this view's UI context before
            // raising events, so the tree opens at the newly shown area. AreasCollectionView is
            // raised too because SourceCollection is built from this area.
            if (areaModelView != value)
            {
                SetIsExpanded(areaModelView, false);
                areaModelView = value;
                SetIsExpanded(areaModelView, true);
                RaisePropertyChangedEvent(nameof(AreaModelView));
                RaisePropertyChangedEvent(nameof(AreasCollectionView));
            }
        }
    }

    /// <summary>
    /// Return all the AreaFilterType as list
    /// </summary>
    /// <value>
    /// The get value of AreaFilterType.
    /// </value>
    public static Array AreaFilterTypeList
    {
        // Enum.GetValues returns every AreaFilterType member in ascending value order, and these
        // serve as the items of the filter ComboBox.
        get { return Enum.GetValues(typeof(AreaFilterType)); }
    }

    /// <summary>
    /// The AreaFilterType selected in the ComboBox.
    /// </summary>
    public AreaFilterType SelectedFilterType
    {
        get
        {
            return selectedFilterType;
        }

        set
        {
            // A real change re-runs UpdateEmergencyLoadAssignableView, so with a test group
            // selected the shown area jumps back to the root area.
            if (selectedFilterType != value)
            {
                selectedFilterType = value;
                RaisePropertyChangedEvent(nameof(SelectedFilterType));
                UpdateEmergencyLoadAssignableView();
            }
        }
    }

    /// <summary>
    /// Determine if current Area is chosen when switching to Dali Emergency Test
    /// </summary>
    public bool IsCurrentAreaSelected
    {
        get
        {
            return isCurrentAreaSelected;
        }

        set
        {
            if (isCurrentAreaSelected != value)
            {
                isCurrentAreaSelected = value;
                // Only CurrentArea or AllArea are chosen here, and the filter setter raises its
                // own change event before this property's event.
                SelectedFilterType = isCurrentAreaSelected ? AreaFilterType.CurrentArea : AreaFilterType.AllArea;
                RaisePropertyChangedEvent(nameof(IsCurrentAreaSelected));
            }
        }
    }

    /// <summary>
    /// Gets the collection view of AreasCollection.
    /// </summary>
    /// <value>
    /// The collection form of AreasCollection.
    /// </value>
    public static IEnumerable AllAreaCollection
    {
        get
        {
            // GetDefaultView hands back the same view for the same collection, so every caller
            // shares one sort and filter state for the root's areas.
            return CollectionViewSource.GetDefaultView(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection);
        }
    }

    /// <summary>
    /// Gets or Sets the SelectedArea.
    /// </summary>
    /// <value>
    /// The SelectedArea.
    /// </value>
    public AreaModelView SelectedArea
    {
        get
        {
            return AreaModelView;
        }

        set
        {
            // Both the AreaModelView and SelectedArea notifications fire, since the two properties
            // read the same field.
            if (AreaModelView != value)
            {
                AreaModelView = value;
                RaisePropertyChangedEvent(nameof(SelectedArea));
            }
        }
    }

    public DaliEmergencyTestGroupModelView SelectedTestGroup
    {
        get
        {
            return selectedTestGroup;
        }

        set
        {
            if (selectedTestGroup != value)
            {
                selectedTestGroup = value;
                RaisePropertyChangedEvent(nameof(SelectedTestGroup));
                UpdateEmergencyLoadAssignableView();
            }
        }
    }

    public override ICollection SourceCollection
    {
        get
        {
            // AllArea shows the children of the current area as tree roots. CurrentArea and
            // SelectedFilterArea wrap the area in a one-item array so the area itself is the
            // single root, and any other value gives null.
            switch (SelectedFilterType)
            {
                case AreaFilterType.AllArea:
                    return this.AreaModelView.AreaModelViewCollection;
                case AreaFilterType.CurrentArea:
                case AreaFilterType.SelectedFilterArea:
                    return new AreaModelView[] { this.AreaModelView };
            }

            return null;
        }
    }

    /// <summary>
    /// Gets the AssignLoadToDaliGroupCommand.
    /// </summary>
    /// <value>
    /// The AssignLoadToDaliGroupCommand.
    /// </value>
    public ICommand AssignLoadToDaliGroupCommand { get; private set; }

    /// <summary>
    /// Gets the UnassignLoadFromDaliGroupCommand.
    /// </summary>
    /// <value>
    /// The UnassignLoadFromDaliGroupCommand.
    /// </value>
    public ICommand UnassignLoadFromDaliGroupCommand { get; private set; }

    /// <summary>
    /// Gets the AutoAssignCommand.
    /// </summary>
    /// <value>
    /// The AutoAssignCommand.
    /// </value>
    public ICommand AutoAssignCommand { get; private set; }

    /// <summary>
    /// Subscribes a commands to the event handlers.
    /// </summary>
    protected override void ConfigureCommands()
    {
        // The base commands are set up first, so this MouseLeaveCommand replaces whatever the base
        // assigned.
        base.ConfigureCommands();
        MouseLeaveCommand = new DelegateCommand<object>(MouseLeave);
        AutoAssignCommand = new DelegateCommand<DomainObjectModelViewBase>(AutoAssigningLoads);
        AssignLoadToDaliGroupCommand = new DelegateCommand<DomainObjectModelViewBase>(AssignLoadToDaliGroup);
        UnassignLoadFromDaliGroupCommand = new DelegateCommand<DomainObjectModelViewBase>(UnassignLoadFromDaliGroup);
    }

    private void AutoAssigningLoads(DomainObjectModelViewBase obj)
    {
        // The command parameter is ignored, and automatic assignment is handed to the selected
        // domain model view as a whole.
        ProjectModelView.GetInstance.SelectedDomainModelView.AutoAssigningEmergencyLoadsToDaliGroups();
    }

    private void AssignLoadToDaliGroup(DomainObjectModelViewBase domainObjectModelView)
    {
        try
        {
            // Object types other than area, zone and load fall through without effect. A
            // PreValidationException from the assignment is shown as an error dialog, while any
            // other exception propagates.
            switch (domainObjectModelView.ObjectType)
            {
                case ObjectType.Area:
                    var areaModelView = domainObjectModelView as AreaModelView;
                    AssignUnassignLoadsFromArea(areaModelView);
                    break;
                case ObjectType.Zone:
                case ObjectType.XMLZone:
                    var zoneModelView = domainObjectModelView as ZoneModelView;
                    AssignUnassignLoadsFromZone(zoneModelView);
                    break;
                case ObjectType.Load:
                case ObjectType.XMLLoad:
                    var daliLoadControllerModelView = domainObjectModelView as IZonableModelView;
                    AssignUnassignLoad(daliLoadControllerModelView);
                    break;
            }
        }
        catch (PreValidationException exception)
        {
            MessageDialogService.ShowError(exception.Message);
        }
    }

    private void AssignUnassignLoad(IZonableModelView load)
    {
        // Toggles one light. An unassigned controller goes into the selected test group, and a
        // controller in any group, not only the selected one, is removed from it. Lights without a
        // controller are ignored.
        if (load != null && load.ZonableControllerModelView != null)
        {
            if (load.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo == null)
            {
                AssignLoad(load);
            }
            else
            {
                UnAssignLoad(load);
            }
        }
    }

    private void AssignLoad(IZonableModelView load)
    {
        load.ZonableControllerModelView.AssignControllerToDaliGroup(this.SelectedTestGroup);
    }

    private void UnAssignLoad(IZonableModelView load)
    {
        // IsLoadAssignedToAnyDAliGroup guards the removal, so a light that is already free is left
        // alone.
        if (load != null && load.IsLoadAssignedToAnyDAliGroup)
        {
            load.ZonableControllerModelView.UnAssignControllerFromDaliGroup();
        }
    }

    private void AssignUnassignLoadsFromZone(ZoneModelView zone)
    {
        if (zone != null)
        {
            // Leaving edit mode first ends any edit in progress on the zone before its lights
            // change.
            zone.Mode = ModelViewModes.View;
            // The check is true when at least one emergency-capable light in the zone is still
            // unassigned. Example: with three such lights and one free, a click assigns that one.
            // A second click, with two in the selected group and one in another group, removes the
            // two and leaves the third.
            if (AreAllEmergencyLoadsAssignedToDaliGroup(zone))
            {
                AssignLoadsFromZone(zone);
                return;
            }
            UnassignLoadsFromZone(zone);
        }
    }

    private bool AreAllEmergencyLoadsAssignedToDaliGroup(ZoneModelView zoneMV)
    {
        // Non-zonable items and lights that cannot take an emergency test are skipped. An empty
        // result makes Any return false, which leads to the unassign branch.
        return zoneMV.AssociatedZonableModelViewCollection.OfType<IZonableModelView>()
                              .Where(zonable => zonable.SupportsDaliEmergencyTest)
                              .Any<IZonableModelView>(zonable => zonable.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo == null);
    }

    private bool AreAllEmergencyLoadsAssignedToDaliGroup(AreaModelView areaMV)
    {
        // Unlike the zone version, this relies on GetDaliEmergencyProgrammingLoads for the set of
        // lights and applies no SupportsDaliEmergencyTest filter of its own.
        return areaMV.GetDaliEmergencyProgrammingLoads().Any(zonable => zonable.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo == null);
    }

    private void UnassignLoadsFromZone(ZoneModelView zone)
    {
        if (zone != null)
        {
            // Only lights already in the selected test group are removed, and lights in other
            // groups keep their assignment.
            var loads =
                zone.AssociatedZonableModelViewCollection.OfType<IZonableModelView>()
                    .Where(load => load.SupportsDaliEmergencyTest && load.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo.Equals(this.SelectedTestGroup));
            foreach (var load in loads)
            {
                UnAssignLoad(load);
            }
        }
    }

    private void AssignLoadsFromZone(ZoneModelView zone)
    {
        if (zone != null)
        {
            // Only free lights are assigned, so this path never moves a light out of another group
            // into the selected one.
            var loads =
                zone.AssociatedZonableModelViewCollection.OfType<IZonableModelView>()
                    .Where(load => load.SupportsDaliEmergencyTest && load.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo == null);
            foreach (var load in loads)
            {
                AssignLoad(load);
            }
        }
    }

    private void AssignUnassignLoadsFromArea(AreaModelView area)
    {
        if (area != null)
        {
            // Same toggle as for zones, applied to all emergency programming lights the area
            // reports.
            area.Mode = ModelViewModes.View;
            if (AreAllEmergencyLoadsAssignedToDaliGroup(area))
            {
                AssignLoadsFromArea(area);
                return;
            }
            UnassignLoadsFromArea(area);
        }
    }

    private void AssignLoadsFromArea(AreaModelView areaMV)
    {
        var zonables = areaMV
                         .GetDaliEmergencyProgrammingLoads()
                         .Where(load => load.SupportsDaliEmergencyTest && load.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo == null);
        foreach (var load in zonables)
        {
            AssignLoad(load);
        }
    }

    private void UnassignLoadsFromArea(AreaModelView area)
    {
        var zonables = area
                        .GetDaliEmergencyProgrammingLoads()
                        .Where(load => load.SupportsDaliEmergencyTest && load.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo.Equals(this.SelectedTestGroup));
        foreach (var load in zonables)
        {
            UnAssignLoad(load);
        }
    }

    private void UnassignLoadFromDaliGroup(DomainObjectModelViewBase domainObjectModelView)
    {
        try
        {
            // Only single lights can be removed through this command, and areas and zones do
            // nothing here. A light is removed from whichever group holds it.
            switch (domainObjectModelView.ObjectType)
            {
                case ObjectType.Load:
                case ObjectType.XMLLoad:
                    var daliLoadControllerModelView = domainObjectModelView as IZonableModelView;
                    UnAssignLoad(daliLoadControllerModelView);
                    break;
            }
        }
        catch (PreValidationException exception)
        {
            MessageDialogService.ShowError(exception.Message);
        }
    }

    protected override void OnObjectSelected(UIEventArgs eventArguments)
    {
        // A test group counts only when it is selected in the DaliTimeClockProgramming context,
        // and the program tab only when it is selected in the Application context. The base
        // handler always runs afterwards.
        if (((UIEventArgs<object>)eventArguments).UIContext == QuantumResiUIContext.DaliTimeClockProgramming &&
            ((UIEventArgs<object>)eventArguments).Data is DaliEmergencyTestGroupModelView)
        {
            OnTestGroupSelected(eventArguments);
        }
        else if (((UIEventArgs<object>)eventArguments).UIContext == UIContext.Application &&
            ((UIEventArgs<object>)eventArguments).Data is ApplicationMainTab args && args == ApplicationMainTab.Program)
        {
            OnProgramMainTabSelected(eventArguments);
        }
        base.OnObjectSelected(eventArguments);
    }

    protected override void OnObjectDeSelected(UIEventArgs eventArguments)
    {
        // Deselection runs the base handler first, the reverse of the order used on selection.
        base.OnObjectDeSelected(eventArguments);
        if (((UIEventArgs<object>)eventArguments).UIContext == QuantumResiUIContext.DaliTimeClockProgramming &&
             ((UIEventArgs<object>)eventArguments).Data is DaliEmergencyTestGroupModelView)
        {
            OnTestGroupDeSelected(eventArguments);
        }
    }

    protected void OnProgramMainTabSelected(UIEventArgs eventArguments)
    {
        // The explicit AreasCollectionView event refreshes the tree even when the current-area
        // flag was already true and its setter changed nothing.
        this.IsCurrentAreaSelected = true;
        RaisePropertyChangedEvent(nameof(AreasCollectionView));
    }

    protected override void EnterKeyPressed(object parameter)
    {
        base.EnterKeyPressed(parameter);
        // Enter commits an edit by putting the item back into view mode.
        DomainObjectModelViewBase areaMV = parameter as DomainObjectModelViewBase;
        if (areaMV != null)
        {
            areaMV.Mode = ModelViewModes.View;
        }
    }

    protected override void Edit(object parameter)
    {
        base.Edit(parameter);
        DomainObjectModelViewBase areaMV = parameter as DomainObjectModelViewBase;
        if (areaMV != null && areaMV.Mode != ModelViewModes.Edit)
        {
            areaMV.Mode = ModelViewModes.Edit;
        }
    }

    private static void MouseLeave(object parameter)
    {
        // Moving the mouse off an item also drops it back to view mode. The method is static since
        // it uses no instance state.
        DomainObjectModelViewBase areaMV = parameter as DomainObjectModelViewBase;
        if (areaMV != null)
        {
            areaMV.Mode = ModelViewModes.View;
        }
    }

    protected override void OnApplicationTabChanged()
    {
        // Nothing happens until an area has been set; otherwise the area is re-expanded for this
        // UI context and the tree refreshed.
        if (AreaModelView != null)
        {
            AreaModelView.IsExpanded[this.UIContext] = true;
            RaisePropertyChangedEvent(nameof(AreasCollectionView));
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        // Writes the field directly, bypassing the AreaModelView setter, so no expansion change or
        // notification happens at this point.
        this.areaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
        this.ParentMainTab = ApplicationMainTab.Program;
        // Has effect only if a test group was already selected before Initialize ran.
        UpdateEmergencyLoadAssignableView();
    }

    private void SetIsExpanded(AreaModelView targetAreaModelView, bool isExpand)
    {
        if (targetAreaModelView != null)
        {
            // IsExpanded is indexed by UI context, so expanding here leaves the same area's state
            // in other views unchanged. A null area, as on the first assignment, is skipped.
            targetAreaModelView.IsExpanded[UIContext] = isExpand;
        }
    }

    private void OnTestGroupSelected(UIEventArgs args)
    {
        var selectedTestGroup = (args as UIEventArgs<object>).Data as DaliEmergencyTestGroupModelView;
        if (selectedTestGroup != null)
        {
            this.SelectedTestGroup = selectedTestGroup;
        }
    }

    private void OnTestGroupDeSelected(UIEventArgs args)
    {
        var deSelectedTestGroup = (args as UIEventArgs<object>).Data as DaliEmergencyTestGroupModelView;
        // Only the group currently held is cleared, and deselection of any other group leaves the
        // selection untouched.
        if (this.SelectedTestGroup != null && this.SelectedTestGroup == deSelectedTestGroup)
        {
            //When TestGroupModelView gets deSelsected and is same as anyone of RightNavigation 
            //Object's, we must set it back to the null
            this.SelectedTestGroup = null;
        }
    }
    private void UpdateEmergencyLoadAssignableView()
    {
        // With no test group selected the shown area stays as it is. Otherwise it resets to the
        // root area, and when it already is the root the setter raises nothing.
        if (this.SelectedTestGroup != null)
        {
            this.SelectedArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
        }
    }
}
