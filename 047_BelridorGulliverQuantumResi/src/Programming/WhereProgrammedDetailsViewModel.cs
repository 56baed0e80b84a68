/*
 * Builds the where-programmed tree for an item selected on the same UI context, and drives the
 * tree's expand-all state and the event-calendar popup. A selection event hands over an assignable
 * model view, an enclosure, a shared preset, or an AssignObjectType that sets a static filter. The
 * report methods then add the selected item to the where-programmed child lists of related model
 * views, walk the project once per display object type through FetchWhereProgrammedReportNodes,
 * and clear those lists again. The resulting root nodes replace WhereProgrammedDisplayObjectList,
 * and a deselection empties it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// WhereProgrammedDetailsViewModel represents WhereProgrammedDetails ViewModel Class.
    /// </summary>
    public class WhereProgrammedDetailsViewModel : ViewModelBase
    {


        /// <summary>
        /// TreeExpanded value
        /// </summary>
        private bool? isTreeExpanded = null;

        /// <summary>
        /// AssignObjectType to filter the PAs
        /// </summary>
        private static AssignObjectType selectedAssignObjectType;

        /// <summary>
        /// Define command object EventSubscription
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Both handlers react only to events whose UIContext equals this view model's, so
            // selections made on other screens leave this tree alone.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnAssignableItemSelected, args => (args.UIContext == this.UIContext), false);
            this.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnAssignableItemDeSelected, args => (args.UIContext == this.UIContext), false);
        }

        /// <summary>
        /// Define command object
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // ExpandCollapseAllCommand receives the target state as its parameter, while
            // OpenCalendarCommand expects a WhereProgrammedDisplayObject.
            this.ExpandCollapseAllCommand = new DelegateCommand<object>(this.ToggleExpandCollapseAllState);
            this.OpenCalendarCommand = new DelegateCommand<object>(this.OpenCalendar);
        }

        /// <summary>
        /// Opens the Calendar Dialog box that Displays the Event Occurences.
        /// </summary>
        /// <param name="param">The model View</param>
        private void OpenCalendar(object param)
        {
            DomainObjectModelViewBase matchedModelView = null;
            if (param is WhereProgrammedDisplayObject whereProgrammedDisplayObject)
            {
                // Takes the first TimeClockEvent model view among the node's items.
                // matchedModelView stays null when the parameter is not a
                // WhereProgrammedDisplayObject or has no such item.
                matchedModelView = whereProgrammedDisplayObject.ModelViewItems.FirstOrDefault(x => x.ObjectType == ObjectType.TimeClockEvent);
            }

            // The name must match the popup that WhereProgrammedViewComposer registers as
            // "TimeClockEventOccurenceView".
            DialogHandle b = PrepareDialog("TimeClockEventOccurenceView");
            // The event is sent under the TimeClockEventOccurence context rather than this view
            // model's own, and its data is the matched model view, which may be null. It is
            // published after the dialog is prepared and before it is shown.
            var data = new UIEventArgs(QuantumResiUIContext.TimeClockEventOccurence, matchedModelView);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(data);

            // The dialog title is the localized time-clock calendar heading.
            ShowViewAsModalDialog(b, languageManager.GetString(I18NStringKey.EXTERNAL_EVENT_CALENDAR_HEADING_TEXT_TCLOCK), false, null);
        }

        /// <summary>
        /// Command handler to toggle the expand collapse state for tree
        /// </summary>
        /// <param name="args">The arguments sent by control binding to command handler</param>
        private void ToggleExpandCollapseAllState(object args)
        {
            // Convert.ToBoolean with the invariant culture turns a bool or a "True"/"false" string
            // into a bool, and a null parameter into false. Any other string throws a
            // FormatException.
            bool isExpanded = Convert.ToBoolean(args, CultureInfo.InvariantCulture);
            // Assigning through the property raises the IsTreeExpanded change, so every binding to
            // it sees the new state at once.
            IsTreeExpanded = isExpanded;
        }

        /// <summary>
        /// Assignable items selection event handler
        /// </summary>
        /// <param name="args">The unimation event args pointing toward selected assignable item.</param>
        private void OnAssignableItemSelected(UIEventArgs args)
        {
            // An AssignObjectType only changes the static filter used by the next report. The
            // checks below still run on the same data.
            if (args.Data is AssignObjectType)
            {
                OnAssignableObjectTypeSelected(args);
            }
            AssignableObjectModelViewBase assignableItem;
            if (args.Data is EnclosureModelView enclosureModelViewItem)
            {
                // An enclosure is reported through the first device in its
                // DeviceModelViewCollection, so that collection must hold at least one entry.
                assignableItem = enclosureModelViewItem.DeviceModelViewCollection[0];
            }
            else
            {
                assignableItem = args.Data as AssignableObjectModelViewBase;
            }

            // Data that is neither an enclosure nor an assignable model view falls through to the
            // shared preset check. Anything else leaves the current tree as it is.
            if (assignableItem != null) 
            {
                WhereProgrammedDisplayObjectList = GenerateWhereProgrammedReport(assignableItem);
                // The property has a plain auto setter, so the change notification is raised by
                // hand after each assignment.
                RaisePropertyChangedEvent("WhereProgrammedDisplayObjectList");
            }
            else
            {
                #region PresetModelView check
                var sharedPreset = args.Data as PresetModelView;

                if(sharedPreset != null)
                {
                    // Shared presets use their own overload, which marks the preset for a shared
                    // scene instead of walking preset assignments.
                    WhereProgrammedDisplayObjectList = GenerateWhereProgrammedReport(sharedPreset);
                    RaisePropertyChangedEvent("WhereProgrammedDisplayObjectList");
                }
                #endregion
            }
        
        }

        /// <summary>
        /// Assignable items deselection event handler
        /// </summary>
        /// <param name="args">The unimation event args for deselected assignable item.</param>
        private void OnAssignableItemDeSelected(UIEventArgs args)
        {
            // Setting null and raising the change empties the bound tree. The static filter type
            // is kept for the next selection.
            WhereProgrammedDisplayObjectList = null;
            RaisePropertyChangedEvent("WhereProgrammedDisplayObjectList");
        }

        /// <summary>
        /// Assignable items object type selection event handler
        /// </summary>
        /// <param name="args">The unimation event args pointing toward selected Assign Object Type items.</param>
        private void OnAssignableObjectTypeSelected(UIEventArgs args)
        {        
                // The field is static, so this filter applies to every instance of the view model
                // and stays in force until another AssignObjectType arrives.
                selectedAssignObjectType = (AssignObjectType)args.Data;
        }

        /// <summary>
        /// Generates the where programmed report for an assignable item
        /// </summary>
        /// <param name="assignableObjectModelView">The assignable model view item.</param>
        private static List<WhereProgrammedDisplayObject> GenerateWhereProgrammedReport(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // The report is built in steps that must stay in this order. First the assignments are
            // filtered. Then the selected item's entries are added to child lists. Next the
            // project is walked while those entries exist. Last the entries are cleared so they
            // cannot leak into the next report.
            List<PresetAssignmentModelView> listOfAssociatedPresetAssignments = assignableObjectModelView.AssociatedPresetAssignments;


            //Filter the PresetAssignmentModelViews based on the AssignObjectType
            listOfAssociatedPresetAssignments = FilterPresetAssignmentsBasedOnObjectType(listOfAssociatedPresetAssignments);

            foreach (PresetAssignmentModelView presetAssignmentModelView in listOfAssociatedPresetAssignments)
            {
                // Each filtered preset assignment is added, as a Scene entry, to the
                // where-programmed child list of its parent model view.
                presetAssignmentModelView.ParentModelView.AddChildToList(presetAssignmentModelView, WhereProgrammedDisplayObjectType.Scene);
            }

            ZoneModelView associatedZone = assignableObjectModelView as ZoneModelView;

            if (associatedZone != null)
            {
                // A zone or shade group is also added to its own child list as a Zone entry, in
                // addition to the scene entries above.
                associatedZone.AddChildToList(associatedZone, WhereProgrammedDisplayObjectType.Zone);
            }

            ShadeGroupModelView associatedShadeGroup = assignableObjectModelView as ShadeGroupModelView;

            if (associatedShadeGroup != null)
            {
                associatedShadeGroup.AddChildToList(associatedShadeGroup, WhereProgrammedDisplayObjectType.Zone);
            }

            // The walk runs while every entry added above is still present.
            List<WhereProgrammedDisplayObject> whereProgrammedDisplayObjectRootNodes = FetchWhereProgrammedReportNodes();

            //Clear Where Programmed Childs
            foreach (PresetAssignmentModelView presetAssignmentModelView in listOfAssociatedPresetAssignments)
            {
                // Clearing loops over the same filtered list that was used for adding, so exactly
                // the parents that received entries are cleared.
                presetAssignmentModelView.ParentModelView.ClearWhereProgrammedChildList();
            }

            if (associatedZone != null)
            {
                associatedZone.ClearWhereProgrammedChildList();
            }

            if (associatedShadeGroup != null)
            {
                associatedShadeGroup.ClearWhereProgrammedChildList();
            }

            return whereProgrammedDisplayObjectRootNodes;
        }

        /// <summary>
        /// Filters Preset assignments based on their Object type
        /// </summary>
        /// <param name="listOfAssociatedPresetAssignments">The list of PresetAssignmentModelView.</param>
        private static List<PresetAssignmentModelView> FilterPresetAssignmentsBasedOnObjectType(List<PresetAssignmentModelView> listOfAssociatedPresetAssignments)
        {
            // Take a list of three assignments, one of them programmed for Hyperion. With
            // QwikComponent the list shrinks to the other two, and with Protocol only that one
            // remains. Any other filter value returns the list unchanged.
            if(selectedAssignObjectType == AssignObjectType.QwikComponent) 
            {
                // ToList builds a new list, so filtering never alters the model view's
                // AssociatedPresetAssignments list.
                listOfAssociatedPresetAssignments = listOfAssociatedPresetAssignments.Where(presetAssignment => (!presetAssignment.IsPresetAssignmentProgrammedForHyperion)).ToList();
            }
            else if (selectedAssignObjectType == AssignObjectType.Protocol)
            {
                listOfAssociatedPresetAssignments = listOfAssociatedPresetAssignments.Where(presetAssignment => (presetAssignment.IsPresetAssignmentProgrammedForHyperion)).ToList();
            }
            return listOfAssociatedPresetAssignments;
        }

        /// <summary>
        /// Generates the where programmed report for a shared preset
        /// </summary>
        /// <param name="sharedPresetModelView">The shared preset model view item.</param>
        private static List<WhereProgrammedDisplayObject> GenerateWhereProgrammedReport(PresetModelView sharedPresetModelView)
        {
            // Follows the same add, walk and clear pattern as the assignable-item overload. The
            // preset marks itself before the walk and clears its list afterwards.
            sharedPresetModelView.AddChildForSharedScene();

            List<WhereProgrammedDisplayObject> whereProgrammedDisplayObjectRootNodes = FetchWhereProgrammedReportNodes();

            sharedPresetModelView.ClearWhereProgrammedChildList();
            return whereProgrammedDisplayObjectRootNodes;
        }

        /// <summary>
        /// Generates the where Programmed Dialpay Object
        /// </summary>
        public static List<WhereProgrammedDisplayObject> FetchWhereProgrammedReportNodes()
        {
            // A fresh list is built on each call. Each traversal appends the nodes it found, so
            // the order of the calls below sets the order of root nodes in the tree, from Zone to
            // DayLightingConfiguration.
            List<WhereProgrammedDisplayObject> whereProgrammedDisplayObjectRootNodes = new List<WhereProgrammedDisplayObject>();

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.Zone, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.Sequence, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.TimeSchedule, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.GlobalFade, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.KeypadButton, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.SpectrumTuneable, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.MusicSetting, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.ColorCCTFavorite, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.SecurityModeSequence, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.GPDGroup, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.NaturalLightingConfiguration, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.CCI, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.SharedPreset, whereProgrammedDisplayObjectRootNodes);

            TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType.DayLightingConfiguration, whereProgrammedDisplayObjectRootNodes);

            return whereProgrammedDisplayObjectRootNodes;
        }

        /// <summary>
        /// Traverses the where Programmed Dialpay Object
        /// </summary>
        /// <param name="whereProgrammedDisplayObjectType">Where Programmed Display Object Type</param>
        /// <param name="whereProgrammedDisplayObjectRootNodes">Where Programmed Display Object Root Nodes</param>
        private static void TraverseWhereProgrammedDisplayObjectAndUpdateList(WhereProgrammedDisplayObjectType whereProgrammedDisplayObjectType, List<WhereProgrammedDisplayObject> whereProgrammedDisplayObjectRootNodes)
        {
            // Each type gets two passes. This node collects what the selected root area reports,
            // and the second node below collects what project-wide or processor-level objects
            // report.
            WhereProgrammedDisplayObject rootAreaDisplayObject = new WhereProgrammedDisplayObject(whereProgrammedDisplayObjectType);

            switch (whereProgrammedDisplayObjectType)
            {
                #region Traverse through Root Area
                case WhereProgrammedDisplayObjectType.Zone:
                case WhereProgrammedDisplayObjectType.TimeSchedule:
                case WhereProgrammedDisplayObjectType.SpectrumTuneable:
                case WhereProgrammedDisplayObjectType.KeypadButton:
                case WhereProgrammedDisplayObjectType.GlobalFade:
                case WhereProgrammedDisplayObjectType.DayLightingConfiguration:
                    // These types are searched only under the root area of the currently selected
                    // root area parent.
                    ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.TraverseWhereProgrammedTree(rootAreaDisplayObject, whereProgrammedDisplayObjectType);
                    break;
                case WhereProgrammedDisplayObjectType.MusicSetting:
                    // MusicSetting walks the selected root area parent itself first and then its
                    // root area, both into the same node.
                    ApplicationViewModel.Instance.SelectedRootAreaParentModelView.TraverseWhereProgrammedTree(rootAreaDisplayObject, whereProgrammedDisplayObjectType);
                    ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.TraverseWhereProgrammedTree(rootAreaDisplayObject, whereProgrammedDisplayObjectType);
                    break;
                #endregion
            }

            // A node is added only when the traversal gave it children, so a type with nothing
            // programmed adds no root node.
            if (rootAreaDisplayObject.ChildDisplayObjects.Count > 0)
            {
                whereProgrammedDisplayObjectRootNodes.Add(rootAreaDisplayObject);
            }

            // For the root-area types the second switch has no case, so this node is only walked
            // for the other types.
            WhereProgrammedDisplayObject whereProgrammedDisplayObject = new WhereProgrammedDisplayObject(whereProgrammedDisplayObjectType);

            DomainObjectModelViewBase currentModelView;

            switch (whereProgrammedDisplayObjectType)
            {
                #region Traverse through Root
                case WhereProgrammedDisplayObjectType.Sequence:
                case WhereProgrammedDisplayObjectType.ColorCCTFavorite:
                    // Sequences and color CCT favorites are found from the project's domain model
                    // view, not from the selected root area.
                    currentModelView = ProjectModelView.GetInstance.DomainModelView;
                    (currentModelView as DomainModelView).TraverseWhereProgrammedTree(whereProgrammedDisplayObject, whereProgrammedDisplayObjectType);
                    break;
                case WhereProgrammedDisplayObjectType.SecurityModeSequence:
                    currentModelView = ProjectModelView.GetInstance.DomainModelView;
                    // Only the first security mode sequence is walked. When there is none, the
                    // null-conditional call skips the walk.
                    SecurityModeSequenceModelView securityModeSequenceModelView = (currentModelView as DomainModelView).FirstSecurityModeSequenceModelView;
                    securityModeSequenceModelView?.TraverseWhereProgrammedTree(whereProgrammedDisplayObject, whereProgrammedDisplayObjectType);
                    break;
                #endregion
                #region Traverse through ProcessorSystemModelView
                case WhereProgrammedDisplayObjectType.GPDGroup:
                    // The GPD group is walked only when the selected root area parent is a
                    // processor system that has one.
                    ProcessorSystemModelView processorSystemModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView as ProcessorSystemModelView;
                    if (processorSystemModelView != null && processorSystemModelView.GPDGroupModelView != null)
                    {
                        processorSystemModelView.GPDGroupModelView.TraverseWhereProgrammedTree(whereProgrammedDisplayObject, whereProgrammedDisplayObjectType);
                    }
                    break;
                #endregion
                #region Weather Enabled Traverse
                // A separate node is built for each optimizer and added directly when it gains
                // children, so this type can add several root nodes. whereProgrammedDisplayObject
                // is never walked for it.
                case WhereProgrammedDisplayObjectType.NaturalLightingConfiguration:
                    // Iterate through all NaturalLightOptimizerModelView objects in the collection
                    foreach (NaturalLightOptimizerModelView naturalLightOptimizerModelView in
                                            ProjectModelView.GetInstance.DomainModelView.NaturalLightOptimizerModelViewCollection.ToList())
                    {
                        // Create an instance of WhereProgrammedDisplayObject
                        WhereProgrammedDisplayObject whereProgrammedDisplayObjectNode = new WhereProgrammedDisplayObject(whereProgrammedDisplayObjectType);
                        // Check if the model view is weather-enabled
                        if (naturalLightOptimizerModelView.IsWeatherEnabled)
                        {
                            // to indicate weather-enabled.
                            whereProgrammedDisplayObjectNode.DisplayText = string.Join(" - ", new[] { whereProgrammedDisplayObjectNode.DisplayText, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Mod_Location_Enable) });

                        }
                        // For a weather-enabled optimizer, the node text has already been extended
                        // above. A text T becomes T, then " - ", then the localized
                        // Mod_Location_Enable string.
                        naturalLightOptimizerModelView.TraverseWhereProgrammedTree(whereProgrammedDisplayObjectNode, whereProgrammedDisplayObjectType);

                        // If the display object has child display objects, add it to the root nodes
                        if (whereProgrammedDisplayObjectNode.ChildDisplayObjects.Count > 0)
                        {
                            whereProgrammedDisplayObjectRootNodes.Add(whereProgrammedDisplayObjectNode);
                        }
                        
                    }
                    break;
                #endregion
                case WhereProgrammedDisplayObjectType.CCI:
                {
                        // The cloud coverage manager may be absent, in which case the
                        // null-conditional call skips the walk.
                        ProjectModelView.GetInstance.CloudCoverageManagerModelView?.TraverseWhereProgrammedTree(whereProgrammedDisplayObject, whereProgrammedDisplayObjectType);
                break;
            }
                #region Traverse through Shared Preset
                case WhereProgrammedDisplayObjectType.SharedPreset:
                    // ToList takes its own list of the shared presets before walking them, and
                    // every shared preset feeds the same single node.
                    List<PresetModelView> sharedPresetModelView = ProjectModelView.GetInstance.DomainModelView.SharedPresetModelViewCollection.ToList();
                    if(sharedPresetModelView.Count != 0)
                    {
                    //pushing List<PresetModelView> to  SharedPreset 
                    sharedPresetModelView.ForEach(presetModelView =>
                    {
                        presetModelView.TraverseWhereProgrammedTree(whereProgrammedDisplayObject, whereProgrammedDisplayObjectType);
                    });


                    }
                    break;
            #endregion
        }

            // The same rule applies as for the first node: only a node that gained children
            // reaches the report.
            if (whereProgrammedDisplayObject.ChildDisplayObjects.Count > 0)
            {
                whereProgrammedDisplayObjectRootNodes.Add(whereProgrammedDisplayObject);
            }
        }

        #region Properties

        /// <summary>
        /// Gets Current Product Type.
        /// </summary>
        public ProductType CurrentProductType
        {
            // This is read from the configuration on every get and is not cached here.
            get { return GulliverConfiguration.Instance.ProductType; }
        }

        /// <summary>
        /// Gets or sets WhereProgrammedDisplayObjectList
        /// </summary>
        public IList WhereProgrammedDisplayObjectList { get; private set; }

        /// <summary>
        /// Gets or sets treeview expand collapse state
        /// </summary>
        public bool? IsTreeExpanded
        {
            get
            {
                return this.isTreeExpanded;
            }
            set
            {
                this.isTreeExpanded = value;
                // The change is raised on every set, even when the value does not change.
                RaisePropertyChangedEvent("IsTreeExpanded");
            }
        }

        /// <summary>
        /// Gets and sets value for OpenCalendarCommand property.
        /// </summary>
        public ICommand OpenCalendarCommand { get; private set; }

        /// <summary>
        /// Gets or sets the toggle expand command for tree.
        /// </summary>
        public ICommand ExpandCollapseAllCommand { get; private set; }


        #endregion
    }
}
