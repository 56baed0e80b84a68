/*
 * Drives the assignment pop-up tree. It builds the pop-up's commands and event subscriptions and
 * tracks which areas, zones, switch legs and other objects are selected. Selection lives in
 * per-UI-context IsSelected entries on each model view, plus the SelectedAssignableObjects list,
 * with lastSelectedObject as the anchor for single and toggle selection. Assign and AssignSelected
 * publish an AssignSelectedItems UI communication event to the context that opened the pop-up,
 * then clear the selection. Success events for assignment and unassignment reach the update
 * handlers only after filtering by UI context and payload type. ConfigureCommands and
 * ConfigureEventSubscriptions must run before the view binds, or the command properties stay null.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CoreInfrastructure.Logging;
using Infrastructure.DomainObjectFramework;
using InfoObjects.ReferenceInfo;
using ModelViews;
using UIFramework.WpfCore;
using UIFramework.WpfCore.Events;

/// <summary>
/// Class that represents the assignment window view model
/// </summary>
[BelridorLogging]
public partial class AssignmentViewModel : TreeViewModel
{
    #region Private Fields

    /// <summary>
    /// Represents the selected area in the project tree
    /// </summary>
    private AreaModelView selectedArea;

    /// <summary>
    /// Keeps track of the antipated ui context in which the assignment popup will be shown before the popup is actually shown
    /// </summary>
    private UIContext currentUIContext;

    /// <summary>
    /// Represents whether object is assigned on selected row
    /// </summary>
    private bool isObjectAssignedOnSelectedRow;

    /// <summary>
    /// Represents the selected row in the assignment tree
    /// </summary>
    private DomainObjectModelViewBase selectedRow;

    /// <summary>
    /// Represents to Selected type of display options
    /// </summary>
    private InputOutputOptionType selectedInputOutputOptionType;

    /// <summary>
    /// Property to hold last selected object
    /// </summary>
    private DomainObjectModelViewBase lastSelectedObject;

    /// <summary>
    /// Property to navigating assignable object opened/closed
    /// </summary>
    private bool isPopupOpened;

    /// <summary>
    /// Flag to reset row refrence
    /// </summary>
    private bool resetSelectedRowAssignment;

    /// <summary>
    /// Flag for refresh required on target assignment type 
    /// </summary>
    private bool isRefreshRequiredOnTargetAssignmentType;

    /// <summary>
    /// Represents the last recorded target assignment type
    /// </summary>
    private AssignmentTypeEnum targetAssignmentType;

    /// <summary>
    /// Represents the default wattage
    /// </summary>
    private const uint defaultWattage = 0;

    #endregion Private Fields

    #region Command Configurations

    /// <summary>
    /// Configures the commands.
    /// </summary>
    protected override void ConfigureCommands()
    {
        // The base configuration runs first so its commands exist before the assignment-specific
        // ones are added alongside them.
        base.ConfigureCommands();
        // Each DelegateCommand receives the raw binding parameter as object; the handlers cast it
        // themselves, and most ignore values of the wrong type.
        AddNewZoneCommand = new DelegateCommand<object>(AddNewZoneInSelectedArea);
        this.CloseAssignmentViewCommand = new DelegateCommand<object>(this.CloseAssignmentView);
        this.AssignmentViewOpenedCommand = new DelegateCommand<object>(this.OnPopupOpened);
        this.AssignCommand = new DelegateCommand<object>(this.Assign);
        this.AssignSelectedCommand = new DelegateCommand<object>(this.AssignSelected);
        this.SingleSelectionCommand = new DelegateCommand<object>(this.SingleSelection);
        this.SelectAndRetainPreviousSelectionCommand = new DelegateCommand<object>(this.SelectAndRetainPreviousSelection);
        this.MultipleSelectionCommand = new DelegateCommand<object>(this.MultipleSelection);
        this.SelectMultipleAndRetainCommand = new DelegateCommand<object>(this.SelectMultipleAndRetainPreviousSelection);
        this.ExpandAllCommand = new DelegateCommand<object>(this.ToggleExpandAllState);
        this.CollapseAllCommand = new DelegateCommand<object>(this.ToggleCollapseAllState);
        this.UpdateLastSelectedObjectCommand = new DelegateCommand<object>(this.UpdateLastSelectedObject);
    }

    /// <summary>
    /// Method to Escape Key Pressed
    /// </summary>
    /// <param name="parameter">key information</param>
    protected override void EscapeKeyPressed(object parameter)
    {
        // Escape takes the same close path as the close command, with a null parameter.
        this.CloseAssignmentView(null);
    }

    #endregion
    #region Event Configurations

    /// <summary>
    /// Configures the event subscriptions.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        this.SubscribeToUICommunicationEvent(this.OnFilterCriteriaChanged, QuantumResiUICommunicationType.FilterCriteriaChanged);
        // Assignment success is handled only from the Design or LinkAssignment contexts, and only
        // when the payload is a single model view or a list of them.
        this.SubscribeToUICommunicationEvent(this.UpdateAssignableItemsAfterAssignment, QuantumResiUICommunicationType.ItemAssignedSuccessfully, args => (args.UIContext == UIContext.Design || args.UIContext == QuantumResiUIContext.LinkAssignment) && (args.Data is DomainObjectModelViewBase || args.Data is List<DomainObjectModelViewBase>));
        // Unassignment success is narrower: only Design or LinkAssignmentTree contexts, and only a
        // single model view, so list payloads are ignored here.
        this.SubscribeToUICommunicationEvent(this.UpdateAssignableItemsAfterUnAssignment, QuantumResiUICommunicationType.ItemUnassignedSuccessfully, args => (args.UIContext == UIContext.Design || args.UIContext == QuantumResiUIContext.LinkAssignmentTree) && args.Data is DomainObjectModelViewBase);
        this.SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(this.OnDesignActionSelected, args => args.UIContext == UIContext.Design);
        // These three subscriptions have no filter, so every publication of these communication
        // types reaches the handlers whatever its context.
        this.SubscribeToUICommunicationEvent(this.OnEditToolBoxStart, QuantumResiUICommunicationType.OpenDevicePicker);
        this.SubscribeToUICommunicationEvent(this.UpdateTargetType, QuantumResiUICommunicationType.UpdateAssignmentPopupTargetAssignmentType);
        this.SubscribeToUICommunicationEvent(this.SwitchProjectMode, QuantumResiUICommunicationType.SwitchApplicationView);
    }

    #endregion
    #region Overriden Methods
    /// <summary>
    /// Called when [object selected].
    /// </summary>
    /// <param name="eventArguments">The event arguments.</param>
    protected override void OnObjectSelected(UIEventArgs eventArguments)
    {
        // The base handling always runs; the area-specific path adds to it only for Design-context
        // events whose data is an AreaModelView.
        base.OnObjectSelected(eventArguments);
        if (eventArguments.UIContext == UIContext.Design && eventArguments.Data is AreaModelView)
        {
            this.OnAreaSelected(eventArguments);
        }
    }

    /// <summary>
    /// Called when object de-selected.
    /// </summary>
    /// <param name="eventArguments">The event arguments.</param>
    protected override void OnObjectDeSelected(UIEventArgs eventArguments)
    {
        base.OnObjectDeSelected(eventArguments);
        if (eventArguments.UIContext == UIContext.Application)
        {
            // Only an ApplicationMainTab payload from the Application context counts as a main tab
            // change; other deselections stop after the base handling.
            if (eventArguments.Data is QuantumResi.Main.ApplicationMainTab applicationMainTab)
            {
                this.OnApplicationMainTabChanged(applicationMainTab);
            }
        }
    }
    #endregion
    #region Actions
    /// <summary>
    /// Gets the expand all command.
    /// </summary>
    /// <value>The expand all command.</value>
    public ICommand ExpandAllCommand
    {
        // Assigned once in ConfigureCommands; the private setter keeps bound views from replacing
        // the command.
        get;
        private set;
    }

    /// <summary>
    /// Toggles the expand all state.
    /// </summary>
    /// <param name="args">The arguments.</param>
    private void ToggleExpandAllState(object args)
    {
        // The command parameter is unused; true expands every area and its visible children.
        this.ToggleExpandCollapseState(true);
    }

    /// <summary>
    /// Gets the collapse all command.
    /// </summary>
    /// <value>The collapse all command.</value>
    public ICommand CollapseAllCommand
    {
        get;
        private set;
    }
    
    /// <summary>
    /// Toggles the collapse all state.
    /// </summary>
    /// <param name="args">The arguments.</param>
    private void ToggleCollapseAllState(object args)
    {
        // The command parameter is unused; false collapses the whole tree the same way.
        this.ToggleExpandCollapseState(false);
    }

    /// <summary>
    /// Common method for expand and collapse areas.
    /// </summary>
    /// <param name="newState">Value to specify expand/collapse.</param>
    protected void ToggleExpandCollapseState(bool newState)
    {
        // Starts from the root area's child collection, so the root area's own IsExpanded entry is
        // never changed here.
        this.ToggleExpandCollapseState(
            newState,
            ProjectModelView.GetInstance.DomainModelView.RootAreaModelView.AreaModelViewCollection);
    }

    /// <summary>
    /// Common method for expand and collapse areas.
    /// </summary>
    /// <param name="newState">Value to specify expand/collapse.</param>
    /// <param name="areaModelViewCollection">Area model view collection.</param>
    private void ToggleExpandCollapseState(bool newState, AreaModelViewCollection areaModelViewCollection)
    {
        // Walks the area tree depth first, setting each area before recursing into its children.
        foreach (AreaModelView areaModelView in areaModelViewCollection)
        {
            // IsExpanded is keyed by UI context, so this changes only the pop-up's expansion and
            // leaves the same areas in other views untouched.
            areaModelView.IsExpanded[this.UIContext] = newState;

            // Only objects in the filtered assignable collection are toggled, so items hidden by
            // the current filter keep their previous expansion state.
            foreach (DomainObjectModelViewBase leafChildView in areaModelView.FilteredAssignableObjectCollection)
            {
                leafChildView.IsExpanded[this.UIContext] = newState;
            }
            
            // Leaf areas end the recursion, because only non-leaf areas have child areas to visit.
            if (!areaModelView.IsLeaf)
            {
                this.ToggleExpandCollapseState(newState, areaModelView.AreaModelViewCollection);
            }
        }
    }

    /// <summary>
    /// Gets the single selection command.
    /// </summary>
    /// <value>The single selection command.</value>
    public ICommand SingleSelectionCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the last selected object.
    /// </summary>
    /// <value>The last selected object.</value>
    public ICommand UpdateLastSelectedObjectCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the select and retain previous selection command.
    /// </summary>
    /// <value>The select and retain previous selection command.</value>
    public ICommand SelectAndRetainPreviousSelectionCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the multiple selection command.
    /// </summary>
    /// <value>The multiple selection command.</value>
    public ICommand MultipleSelectionCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the select multiple and retain command.
    /// </summary>
    /// <value>The select multiple and retain command.</value>
    public ICommand SelectMultipleAndRetainCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the close assignment view command.
    /// </summary>
    /// <value>The close  assignment view command.</value>
    public ICommand CloseAssignmentViewCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the assignment view opened command.
    /// </summary>
    /// <value>The assignment view opened command.</value>
    public ICommand AssignmentViewOpenedCommand
    {
        // Bound to the pop-up's opened notification and routed to OnPopupOpened.
        get;
        private set;
    }

    /// <summary>
    /// Gets the assign command.
    /// </summary>
    /// <value>The assign command.</value>
    public ICommand AssignCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the assign selected command.
    /// </summary>
    /// <value>The assign selected command.</value>
    public ICommand AssignSelectedCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Method to Assign Selected
    /// </summary>
    /// <param name="parameter">parameter</param>
    protected virtual void AssignSelected(object parameter)
    {
        UICommunicationEventArgs uiEventArguments = null;
        // Define Equipment expects a three-item list: the objects, the target assignment type, and
        // a newly-created flag (always false here). Receivers read these by position, so the order
        // must not change.
        if (this.currentUIContext == QuantumResiUIContext.DefineEquipment)
        {
            List<object> assignmentParameters = new List<object>();
            assignmentParameters.Add(SelectedAssignableObjects);
            assignmentParameters.Add(TargetAssignmentType);
            assignmentParameters.Add(false);
            uiEventArguments = new UICommunicationEventArgs(this.currentUIContext, QuantumResiUICommunicationType.AssignSelectedItems, assignmentParameters);
        }
        else
        {
            // Every other context receives the selected objects list directly as the event data.
            uiEventArguments = new UICommunicationEventArgs(this.currentUIContext, QuantumResiUICommunicationType.AssignSelectedItems, SelectedAssignableObjects);
        }

        // The event is published before the selection is cleared, so the payload is built from the
        // current selection; then the multi-selection flag is refreshed for the view.
        EventMessenger.PublishUICommunicationEvent(uiEventArguments);
        this.DeselectAllPreviouslySelectedDevices();
        this.RaisePropertyChangedEvent("IsMultipleObjectsSelected");
    }

    /// <summary>
    /// Method to Assign
    /// </summary>
    /// <param name="parameter">parameter</param>
    protected virtual void Assign(object parameter)
    {
        // Plain assignment never comes from a newly created item, so false is passed for
        // isItemNewlyCreated.
        this.AssignItems(parameter, false);
    }

    /// <summary>
    /// Turns one clicked object into the list of objects to assign. A parameter that is not a
    /// DomainObjectModelViewBase publishes nothing and leaves the selection as it is.
    /// </summary>
    private void AssignItems(object parameter, bool isItemNewlyCreated)
    {
        List<DomainObjectModelViewBase> assignableObjects = new List<DomainObjectModelViewBase>();
        if (parameter is DomainObjectModelViewBase selectedObject)
        {
            UICommunicationEventArgs uiEventArguments = null;
            AreaModelView areaModelView = selectedObject as AreaModelView;
            // For Macromation the clicked object is assigned as is, even when it is an area, so an
            // area is not expanded into its contents.
            if (this.TargetAssignmentType == AssignmentTypeEnum.Macromation)
            {
                assignableObjects.Add(selectedObject);
            }
            else if (areaModelView != null)
            {
                if (areaModelView.IsLeaf)
                {
                    // An empty filtered collection with no IsExpanded entry for this context may
                    // never have been filled, so it is built from the filter first. An area
                    // already expanded here with an empty list is used as is.
                    if (areaModelView.FilteredAssignableObjectCollection.Count == 0 && !areaModelView.IsExpanded.ContainsContext(UIContext)) 
                    {
                        UpdateAssignableItemsCollectionFromFilter(areaModelView);
                    }
                    assignableObjects = areaModelView.FilteredAssignableObjectCollection;
                }
                else
                {
                    // A non-leaf area assigns every filtered item of all its leaf descendants,
                    // flattened into one list. Example: leaf children holding 3 and 2 filtered
                    // items give a payload of 5.
                    assignableObjects = areaModelView.GetAllLeafAreas(false).SelectMany(p => p.FilteredAssignableObjectCollection).ToList();
                }
            }
            else
            {
                // Any other object, such as a zone or a switch leg, is assigned on its own as a
                // one-item list.
                assignableObjects = new List<DomainObjectModelViewBase>();
                assignableObjects.Add(selectedObject);
            }

            // Same positional payload as AssignSelected for Define Equipment, except the
            // newly-created flag comes from the caller.
            if (this.currentUIContext == QuantumResiUIContext.DefineEquipment)
            {
                List<object> assignmentParameters = new List<object>();
                assignmentParameters.Add(assignableObjects);
                assignmentParameters.Add(TargetAssignmentType);
                assignmentParameters.Add(isItemNewlyCreated);
                uiEventArguments = new UICommunicationEventArgs(this.currentUIContext, QuantumResiUICommunicationType.AssignSelectedItems, assignmentParameters);
            }
            else
            {
                uiEventArguments = new UICommunicationEventArgs(this.currentUIContext, QuantumResiUICommunicationType.AssignSelectedItems, assignableObjects);
            }
            
            EventMessenger.PublishUICommunicationEvent(uiEventArguments);
            // Runs only after publishing, so the deselection cannot change what was sent.
            this.DeselectAllPreviouslySelectedDevices();
        }
    }

    /// <summary>
    /// Method to Update Descendant Assignable Object Exist
    /// </summary>
    /// <param name="areaModelView">AreaModelView</param>
    protected void UpdateDescendantAssignableObjectExist(AreaModelView areaModelView)
    {
        // Whether the area has any assignable items decides the flag, and Macromation always counts
        // as having them; the write below happens only when the stored flag differs from this value.
        bool assignableObjectExist = areaModelView.AssignableItemsCollection.Count > 0 || this.targetAssignmentType == AssignmentTypeEnum.Macromation;
        if (areaModelView.IsDescendantAssignableObjectExist != assignableObjectExist)
        {
            if (this.targetAssignmentType == AssignmentTypeEnum.Macromation)
            {
                // In case of Macromation Assignment, the Assignableitems may be blank 
                // due to some criteria , still user can create new Macromation Object. 
                // hence as a special case showing the IsDescendantAssignableObjectExist
                // to true always.
                areaModelView.IsDescendantAssignableObjectExist = true;
            }
            else
            {
                areaModelView.IsDescendantAssignableObjectExist = assignableObjectExist;
            }
        }
    }

    /// <summary>
    /// Selects only the given object.
    /// </summary>
    private void SingleSelection(object parameter)
    {
        // Replaces the whole selection with one click target. Areas select all their devices,
        // zones select themselves plus their switch legs, and any other object is selected only if
        // it is shown under its parent area or is a valid visible switch leg.
        DomainObjectModelViewBase selectedObject = parameter as DomainObjectModelViewBase;
        if (selectedObject != null)
        {
            this.DeselectAllPreviouslySelectedDevices();
            if (selectedObject.ObjectType == ObjectType.Area)
            {
                AreaModelView selectedAreaModelView = (AreaModelView)selectedObject;
                this.SelectAllDevicesInArea(selectedAreaModelView);
                this.lastSelectedObject = selectedAreaModelView;
            }
            else if (selectedObject.ObjectType == ObjectType.Zone)
            {
                this.SelectZoneAndItsSwitchlegs(selectedObject);
                this.lastSelectedObject = selectedObject;
            }
            else
            {
                AreaModelView areaModelView = this.GetParentAreaModelView(selectedObject);
                // This is null for anything but a switch leg, which makes
                // IsSwitchLegValidForSelection false, so non-leg objects must be in the parent's
                // filtered list to be selected.
                SwitchLegModelView swLegModelView = parameter as SwitchLegModelView;
                if (areaModelView.FilteredAssignableObjectCollection.Contains(selectedObject) || IsSwitchLegValidForSelection(swLegModelView))
                {
                    this.lastSelectedObject = selectedObject;
                    selectedObject.IsSelected[UIContext] = true;
                    this.SelectedAssignableObjects.Add(selectedObject);
                }
            }

            // If the target could not be selected, lastSelectedObject still points at an earlier
            // object. Selection is then applied to that object instead, so the previous anchor
            // stays selected after the clear. If the anchor is null, the recursive call only
            // raises the property change.
            if (this.lastSelectedObject != selectedObject)
            {
                this.SingleSelection(this.lastSelectedObject);
            }
        }

        this.RaisePropertyChangedEvent("IsMultipleObjectsSelected");
    }

    /// <summary>
    /// Checks if switchleg instance is valid for selection.
    /// </summary>
    /// <param name="switchLegModelView">SwitchLegModelView instance.</param>
    /// <returns>True if switchleg instance is valid for selection.</returns>
    private static bool IsSwitchLegValidForSelection(SwitchLegModelView switchLegModelView)
    {
        // A switch leg is selectable when its area's filtered list contains its associated zone
        // and that zone's display-option-filtered leg list contains the leg itself; the null
        // checks short-circuit before each Contains call.
        return switchLegModelView != null && switchLegModelView.AreaModelView.FilteredAssignableObjectCollection!= null &&
            switchLegModelView.AreaModelView.FilteredAssignableObjectCollection.Contains(switchLegModelView.AssociatedZone) &&
            switchLegModelView.AssociatedZone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null &&
            switchLegModelView.AssociatedZone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Contains(switchLegModelView);
    }

    /// <summary>
    /// Method to Select And RetainPrevious Selection
    /// </summary>
    /// <param name="parameter">parameter</param>
    private void SelectAndRetainPreviousSelection(object parameter)
    {
        // Toggles one object while keeping the rest of the selection. Areas go through
        // UpdateSelectionForAreaAssignment. Other objects must be in the parent area's filtered
        // list, or be a switch leg whose associated zone is in that list; this check does not
        // consult the zone's display-option list.
        DomainObjectModelViewBase selectedObject = parameter as DomainObjectModelViewBase;
        if (selectedObject != null)
        {
            if (selectedObject.ObjectType == ObjectType.Area)
            {
                AreaModelView selectedAreaModelView = (AreaModelView)selectedObject;
                this.UpdateSelectionForAreaAssignment(selectedAreaModelView);
            }
            else
            {
                AreaModelView areaModelView = this.GetParentAreaModelView(selectedObject);
                SwitchLegModelView switchLegModelView = selectedObject as SwitchLegModelView;
                if (areaModelView.FilteredAssignableObjectCollection.Contains(selectedObject) ||
                    (switchLegModelView != null && areaModelView.FilteredAssignableObjectCollection.Contains(switchLegModelView.AssociatedZone)))
                {
                    this.lastSelectedObject = selectedObject;
                    // An object with no IsSelected entry for this context counts as unselected, so
                    // the first toggle on it selects.
                    if (selectedObject.IsSelected.ContainsContext(UIContext) && selectedObject.IsSelected[UIContext])
                    {
                        selectedObject.IsSelected[UIContext] = false;
                        if (selectedObject.ObjectType == ObjectType.Zone)
                        {
                            // Deselecting a zone also takes its switch legs out of the selection
                            // through the shared zone helper.
                            this.DeSelectZoneAndItsSwitchlegs(selectedObject);
                        }
                        else
                        {
                            if (switchLegModelView != null)
                            {
                                // Removing one leg unmarks its associated zone when that zone is
                                // selected, but it leaves the zone's other legs selected.
                                if (switchLegModelView.AssociatedZone != null && switchLegModelView.AssociatedZone.IsSelected.ContainsContext(UIContext) &&
                                    switchLegModelView.AssociatedZone.IsSelected[UIContext])
                                {
                                    switchLegModelView.AssociatedZone.IsSelected[UIContext] = false;
                                }
                            }

                            this.SelectedAssignableObjects.Remove(selectedObject);
                        }

                        // Parent area marks are recalculated after every removal so an area no
                        // longer shows as selected once its leaves are not.
                        this.DeSelectAreaHiearchyForSelectedLeafAreas();
                    }
                    else
                    {
                        // Select
                        if (selectedObject.ObjectType == ObjectType.Zone)
                        {
                            // Selecting a zone pulls in its switch legs, and selecting a leg pulls
                            // in its parent zone; other objects are just marked and added to the
                            // list.
                            this.SelectZoneAndItsSwitchlegs(selectedObject);
                        }
                        else if (selectedObject.ObjectType == ObjectType.SwitchLeg)
                        {
                            this.SelectSwitchlegAndItParentZone(selectedObject);
                        }
                        else
                        {
                            selectedObject.IsSelected[UIContext] = true;
                            this.selectedAssignableObjects.Add(selectedObject);
                        }

                        // After any addition the area hierarchy marks are recalculated from the
                        // selected leaf areas.
                        this.SelectAreaHiearchyForSelectedLeafAreas();
                    }
                }
            }
        }

        this.RaisePropertyChangedEvent("IsMultipleObjectsSelected");
    }

    /// <summary>
    /// For Macromation an area click toggles. A selected leaf area is deselected and its ancestors
    /// updated; an unselected area gets its devices selected and its ancestors marked; a selected
    /// non-leaf area is left unchanged. For other target types every click reselects the area's
    /// devices, so repeating a click never deselects.
    /// </summary>
    private void UpdateSelectionForAreaAssignment(AreaModelView selectedAreaModelView)
    {
        this.lastSelectedObject = selectedAreaModelView;
        if (TargetAssignmentType == AssignmentTypeEnum.Macromation)
        {
            if (selectedAreaModelView.IsLeaf && selectedAreaModelView.IsSelected.ContainsContext(UIContext) && selectedAreaModelView.IsSelected[UIContext])
            {
                selectedAreaModelView.IsSelected[UIContext] = false;
                this.DeSelectParentAreaHiearchy(selectedAreaModelView);
            }
            else if (!selectedAreaModelView.IsSelected.ContainsContext(UIContext) || !selectedAreaModelView.IsSelected[UIContext])
            {
                this.SelectAllDevicesInArea(selectedAreaModelView);
                this.SelectParentAreaHiearchy(selectedAreaModelView);
            }
        }
        else
        {
            this.SelectAllDevicesInArea(selectedAreaModelView);
        }
    }

    /// <summary>
    /// Selects the given object and records it as the last selected object.
    /// </summary>
    /// <param name="parameter">The object to select</param>
    private void UpdateLastSelectedObject(object parameter)
    {
        // Area parameters skip the visibility check. Any other object counts as found when its
        // parent area's filtered list contains it, or when it is a switch leg listed in its
        // associated zone's display-option leg list.
        DomainObjectModelViewBase domainObjectModelView = parameter as DomainObjectModelViewBase;
        AreaModelView areaModelViewParameter = parameter as AreaModelView;
        bool isObjectFoundUnderSelectedArea = true;
        if (areaModelViewParameter == null)
        {
            isObjectFoundUnderSelectedArea = this.GetParentAreaModelView(domainObjectModelView).FilteredAssignableObjectCollection.Contains(domainObjectModelView);
            SwitchLegModelView switchLegModelView = domainObjectModelView as SwitchLegModelView;
            if (!isObjectFoundUnderSelectedArea && switchLegModelView != null &&
                switchLegModelView.AssociatedZone != null &&
                switchLegModelView.AssociatedZone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null && 
                switchLegModelView.AssociatedZone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Contains(switchLegModelView))
            {
                isObjectFoundUnderSelectedArea = true;
            }
        }

        // The anchor is set here only when nothing was anchored yet and the object is visible; a
        // successful selection below overwrites it anyway.
        if (this.lastSelectedObject == null && isObjectFoundUnderSelectedArea)
        {
            this.lastSelectedObject = domainObjectModelView;
        }

        if (areaModelViewParameter == null)
        {
            if (domainObjectModelView != null)
            {
                if (isObjectFoundUnderSelectedArea)
                {
                    // A found non-area object replaces the whole selection. A zone brings in its
                    // switch legs, a switch leg brings in its parent zone, and anything else is
                    // added alone.
                    DeselectAllPreviouslySelectedDevices();
                    if (domainObjectModelView.ObjectType == ObjectType.Zone)
                    {
                        DeselectAllPreviouslySelectedDevices();
                        this.SelectZoneAndItsSwitchlegs(domainObjectModelView);
                    }
                    else if (domainObjectModelView.ObjectType == ObjectType.SwitchLeg)
                    {
                        DeselectAllPreviouslySelectedDevices();
                        this.SelectSwitchlegAndItParentZone(domainObjectModelView);
                    }
                    else
                    {
                        domainObjectModelView.IsSelected[this.UIContext] = true;
                        this.SelectedAssignableObjects.Add(domainObjectModelView);
                    }

                    this.lastSelectedObject = domainObjectModelView;
                }
            }
        }
        else
        {
            // An area click clears everything, marks the area itself, records it in selectedAreas,
            // and then selects all devices under it.
            DeselectAllPreviouslySelectedDevices();
            areaModelViewParameter.IsSelected[this.UIContext] = true;
            this.selectedAreas.Add(areaModelViewParameter);
            this.SelectAllDevicesInArea(areaModelViewParameter);
            this.lastSelectedObject = areaModelViewParameter;
        }

        this.RaisePropertyChangedEvent("IsMultipleObjectsSelected");
    }

    /// <summary>
    /// Method to Delete
    /// </summary>
    /// <param name="parameter">parameter</param>
    protected override void Delete(object parameter)
    {
        // Objects still listed in their parent area's filtered assignable collection are ignored;
        // only objects absent from that list are passed to UnassignLoad.
        DomainObjectModelViewBase domainObjectModelView = parameter as DomainObjectModelViewBase;
        if (domainObjectModelView != null && !this.GetParentAreaModelView(domainObjectModelView).FilteredAssignableObjectCollection.Contains(domainObjectModelView))
        {
            this.UnassignLoad(parameter);
        }
    }

    /// <summary>
    /// Runs before an unassignment: sets the reset flag for a switch leg or zone, the objects
    /// AgainUpdateSelectedRowAssignment checks afterwards, and clears it for any other object.
    /// </summary>
    private void UpdateSelectedRowAssignment(DomainObjectModelViewBase unassignedModelView)
    {
        this.resetSelectedRowAssignment = unassignedModelView is SwitchLegModelView || unassignedModelView is ZoneModelView;
    }

    /// <summary>
    /// Update selected row assignment for switchleg and zone.
    /// </summary>
    /// <param name="unassignedModelView">unassigned modelview</param>
    private void AgainUpdateSelectedRowAssignment(DomainObjectModelViewBase unassignedModelView)
    {
        // The reset flag is cleared only when it is set, the unassigned object is a switch leg or
        // zone, and the selected row is a SwitchLegControllerModelView that still has an assigned
        // switch leg; in every other case the flag keeps its value.
        if (this.resetSelectedRowAssignment)
        {
            if (unassignedModelView is SwitchLegModelView || unassignedModelView is ZoneModelView)
            {
                SwitchLegControllerModelView switchLegControllerModelView = this.SelectedRow as SwitchLegControllerModelView;
                if (switchLegControllerModelView != null && switchLegControllerModelView.AssignedSwitchLeg != null)
                {
                    this.resetSelectedRowAssignment = false;
                }
            }
        }
    }
    #endregion
}
