/*
 * Drives the programming screen's tree of items that can be given scene levels. It keeps the list
 * of selectable item types valid for the chosen programming model, expands or collapses either the
 * zone-layer tree or the area tree (with HVAC zones and zone layers), and routes key, mouse and
 * edit commands into inline level editing. Before a shared scene is changed, it checks whether
 * editing is allowed: it blocks time clock and sequence cases with a message, and otherwise defers
 * to the shared-scene rules. Initialize must run before the screen is used, because it loads
 * settings and hooks the root area and project change listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

using Belridor.Gulliver.CommonServices.Helpers;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using PresetType = Belridor.Gulliver.ModelViews.PresetType;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// The base view model class for any view models that displays set of applicable assign objects
    /// </summary>
    public partial class AssignableObjectTreeViewModel : TreeViewModel
    {
        /// <summary>
        /// Each of these fields holds its own array copy of a static type set, made by ToArray when
        /// the object is built.
        /// </summary>
        private ICollection<AssignObjectType> allassignableObjectTypeList = Enumerable.ToArray(ALL_ASSIGNABLE_OBJECT_TYPES);
        private ICollection<AssignObjectType> singlesceneraiseassignableObjectTypeList = Enumerable.ToArray(SINGLE_SCENE_RAISE_LOWER_ASSIGNABLE_OBJECT_TYPES);
        private ICollection<AssignObjectType> jogRaiseLowerAssignableObjectList = Enumerable.ToArray(JOG_RAISE_LOWER_ASSIGNABLE_OBJECT_TYPES);
        private ICollection<AssignObjectType> shadeToggleAssignableObjectList = Enumerable.ToArray(ShadeToggleAssignableObjectList);
        private bool askConfirmationForEditingSharedScenes = true;

        /// <summary>
        /// Keeps the old type when the current list still contains it, then falls back to the
        /// list's first entry, and to TimeClock only when the list is empty; for example, a list
        /// [Area, Group] turns an old Load selection into Area.
        /// </summary>
        private AssignObjectType SelectAssignObjectTypeIfExistsInListElseReturnDefault(AssignObjectType oldSelectedAssignObjectType)
        {
            if (AssignableObjectTypeList.Contains(oldSelectedAssignObjectType))
                return oldSelectedAssignObjectType;

            else if (AssignableObjectTypeList.Count > 0)
                return AssignableObjectTypeList.ElementAt(0);
            else
                return AssignObjectType.TimeClock;
        }

     
        #region WPF implementation

        /// <summary>
        /// Configures the command objects.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base commands are set up first, then this class creates its own commands; the
            // commands built with a second delegate use it to decide when they can run.
            base.ConfigureCommands();
            // Setup the MouseLeaveCommand
            MouseLeaveCommand = new DelegateCommand<object>(this.MouseLeave);
            AddRemovePresetAssignmentCommand = new DelegateCommand<object>(this.AddRemovePresetAssignment, this.CanExecuteAddRemovePresetAssignment);
            AddOccupiedLevelPresetAssignmentCommand = new DelegateCommand<object>(this.AddRemoveOccupiedLevelPresetAssignment);
            AddUnoccupiedLevelPresetAssignmentCommand = new DelegateCommand<object>(this.AddRemoveUnOccupiedLevelPresetAssignment);
            ShareSceneCommand = new DelegateCommand<object>(this.ShareScene);
            CopyPressOnPresetAssignmentsCommand = new DelegateCommand<object>(this.CopyPressOnPresetAssignments);
            CopyPresetCommand = new DelegateCommand<object>(this.CopyPreset, this.CanExecuteCopyPreset);
            PastePresetCommand = new DelegateCommand<object>(this.PastePreset, this.CanExecutePastePreset);
            ViewEditIntegrationCommandSetsCommand = new DelegateCommand<object>(this.ViewEditIntegrationCommandSets);
            DisplayLevelSettingsWithOptionsCommand = new DelegateCommand<object>(this.DisplayLevelSettingsWithOptions);
            ExpandAllCommand = new DelegateCommand<object>(this.ToggleExpandAllState);
            CollapseAllCommand = new DelegateCommand<object>(this.ToggleCollapseAllState);
        }

        /// <summary>
        /// The argument goes through Convert.ToBoolean with the invariant culture, so either a bool
        /// or the text "True" or "False" works; null gives false, and text that is not a boolean
        /// throws.
        /// </summary>
        protected override void ToggleExpandCollapseAllState(object args)
        {
            bool newState = Convert.ToBoolean(args, CultureInfo.InvariantCulture);
            ToggleTreeState(newState);
        }

        //Called from ExpandAllCommand:DelegateCommand
        private void ToggleExpandAllState(object args)
        {
            ToggleTreeState(true);
        }

        //Called from CollapseAllCommand:DelegateCommand
        private void ToggleCollapseAllState(object args)
        {
            ToggleTreeState(false);
        }

        /// <summary>
        /// A ZoneLayer selection hands the toggle to the base tree, while every other type walks
        /// the area tree down from the selected root area.
        /// </summary>
        private void ToggleTreeState(bool expandTree)
        {
            if (SelectedAssignObjectType == AssignObjectType.ZoneLayer)
            {
                base.ToggleExpandCollapseAllState(expandTree);
            }
            else
            {
                AreaModelView rootArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                ToggleAreaState(expandTree, rootArea);
            }
        }

        /// <summary>
        /// Sets each area's expansion for this UIContext in pre-order, before its children, so
        /// expanding or collapsing reaches the whole subtree.
        /// </summary>
        private void ToggleAreaState(bool newState, AreaModelView area)
        {
            area.IsExpanded[UIContext] = newState;

            // HVAC zones are only toggled under leaf areas, and only when AssociatedZone is the
            // selected type.
            if (SelectedAssignObjectType == AssignObjectType.AssociatedZone && area.IsLeaf)
            {
                area.DescendantAllHvacZones.ForEach(zone =>
                    zone.IsExpanded[UIContext] = newState);
            }

            foreach (var childArea in area.AreaModelViewCollection)
            {
                ToggleAreaState(newState, childArea);
            }

            // Zone layers are toggled after the child areas, and only while the layered view is
            // active.
            if (IsZoneLayerViewEnabled)
            {
                this.ToggleExpandAllCollapseAllStateForAllZoneLayersInArea(newState, area);
            }
        }

        private void ToggleExpandAllCollapseAllStateForAllZoneLayersInArea(bool newState, AreaModelView areaModelView)
        {
            areaModelView.ZoneLayerModelViewCollection.ForEach(zoneLayer =>
                {
                    this.ToggleZoneLayerExpandAllCollapseAllState(newState, zoneLayer);
                });
        }

        private void ToggleZoneLayerExpandAllCollapseAllState(bool newState, ZoneLayerModelView zoneLayerModelView)
        {
            zoneLayerModelView.IsExpanded[UIContext] = newState;
        }
        /// <summary>
        /// The getter also needs CanToggleZoneLayerView, so the view reads false once the selection
        /// leaves Area even though layeredView keeps its value. The setter ignores a value that
        /// cannot be applied or that has not changed, so it logs and raises the change at most once
        /// for each real switch.
        /// </summary>
        public bool IsZoneLayerViewEnabled
        {
            get
            {
                return CanToggleZoneLayerView && layeredView;
            }
            set
            {
                if (CanToggleZoneLayerView && value != layeredView)
                {
                    layeredView = value;

                    // The toggle is only logged to App Center outside test mode.
                    if (!CoreInfrastructureUtilities.IsInTestMode)
                    {
                        var values = new Dictionary<string, string>() { { "Toggle Value", value.ToString() } };
                        DaldeVoUtilities.LogAppCenterEvent("Lighting Layers View Toggled", values);
                    }

                    RaisePropertyChangedEvent("IsZoneLayerViewEnabled");
                }
            }
        }

        /// <summary>
        /// Layers can only be toggled when the product is not QuantumAccessory, Area is the
        /// selected type, and the action is not DefineLoadShed; all three must hold.
        /// </summary>
        public bool CanToggleZoneLayerView
        {
            get
            {
                return (GulliverConfiguration.Instance.ProductType != ProductType.QuantumAccessory)
                    && SelectedAssignObjectType == AssignObjectType.Area
                    && SelectedProgramAction != ProgramAction.DefineLoadShed;
            }
        }

        /// <summary>
        /// Programming areas in layer view needs the layer view to be on and the LightingLayers
        /// feature flag to be enabled.
        /// </summary>
        public bool CanAreasBeProgrammedInZonelayerView
        {
            get { return IsZoneLayerViewEnabled && FeatureFlagType.LightingLayers.IsFeatureFlagEnabled();}
        }

        /// <summary>
        /// True only while the layered view is on and the selected node is a zone layer.
        /// </summary>
        public bool IsZoneLayerNodeSelected
        {
            get { return IsZoneLayerViewEnabled && this.SelectedNode is ZoneLayerModelView; }
        }
        #endregion

        /// <summary>
        /// The constructor does no work, so the object is unusable until Initialize runs.
        /// </summary>
        public AssignableObjectTreeViewModel()
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            // Always load all date required by program lighting control tab during the initialization of the tab.
            ReInitializeSettings();

            // Unselect preset model view on initialization
            ResetSelectedPresetModelView();

            // ParentMainTab is set before the selected-tab check below, because that check
            // compares against it.
            this.ParentMainTab = ApplicationMainTab.Program;
            AddPropertyChangeListener(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView, RootArea_PropertyChanged);
            AddPropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);

            // If selected tab is Program Main tab, initialize the settings only if Main tab is not loaded
            // When selected tab is changed to Program tab, Application view model will call OnProgramMainTabSelected method
            if (ApplicationViewModel.Instance.SelectedTab == this.ParentMainTab)
            {
                this.OnProgramMainTabSelected(null);
            }
        }

        #region Private Methods
        /// <summary>
        /// Returns false when ShareSequence is the selected type, when the selected preset holds
        /// the project's first security mode sequence, or when the preset's parent is a power
        /// supply. A null preset makes the null-conditional checks give false, so a null preset
        /// alone never blocks sharing.
        /// </summary>
        protected bool CanSupportSharedScene()
        {
            if (this.SelectedAssignObjectType == AssignObjectType.ShareSequence ||
            (ProjectModelView.GetInstance.DomainModelView.FirstSecurityModeSequenceModelView != null
            && SelectedPresetModelView?.ContainsAssignableObject(ProjectModelView.GetInstance.DomainModelView.FirstSecurityModeSequenceModelView) == true))
            {
                return false;
            }

            if ((SelectedPresetModelView as DomainObjectModelViewBase)?.ParentModelView.ObjectType ==ObjectType.PowerSupply)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing in this class; being virtual, a derived type can override it.
        /// </summary>
        protected virtual void UpdateForDimmerProgrammingModel()
        {
        }

        /// <summary>
        /// A scene that is not shared skips every check unless the call is an add/remove of a
        /// preset assignment. Otherwise a non-active time clock whose shared preset is used by a
        /// time clock event, or a sequence whose shared preset is used by a sequence, shows an
        /// information message and is refused. Every other case goes to
        /// PerformActionIfSharedSceneIsSelected.
        /// </summary>
        protected virtual bool IsEditingAllowedForSharedScene(AssignableObjectModelViewBase assignableObjectModelView, bool isAddRemovePresetPreset)
        {
            // Allow editing always if selecting shared scene is not required from user for editing the assignable objects.
            if (!this.SelectedPresetModelView.IsShared && !isAddRemovePresetPreset)
            {
                return true;
            }

            bool returnValue = true;

            if (assignableObjectModelView.ObjectType == ObjectType.TimeClock
                && ((TimeClockModelView)assignableObjectModelView).TimeClockType != TimeClockType.ActiveTimeClock
                && SelectedPresetModelView.IsSharedPresetAppliedOnTimeClockEvent())
            {
                // The message is built from two localized strings joined by a single space.
                string text = $"{VisualIdManager.GetManager().GetString(I18NStringKey.TimeClockString)} {VisualIdManager.GetManager().GetString(I18NStringKey.EventStringWithFirstLetterInLowerCase)}";
                this.MessageDialogService.ShowInformation(text);
                returnValue = false;
            }
            else if (assignableObjectModelView.ObjectType == ObjectType.Sequence && SelectedPresetModelView.IsSharedPresetAppliedOnSequence())
            {
                this.MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetString(I18NStringKey.CannotEditSequenceInSharedScene));
                returnValue = false;
            }
            else
            {
                returnValue = PerformActionIfSharedSceneIsSelected(assignableObjectModelView, isAddRemovePresetPreset);
            }
            
            return returnValue;
        }

        /// <summary>
        /// Only consults the shared-scene editing rules when the preset modification info for this
        /// object reports PresetIsShared; in all other cases editing goes ahead.
        /// </summary>
        protected virtual bool PerformActionIfSharedSceneIsSelected(AssignableObjectModelViewBase assignableObjectModelView, bool isAddRemovePresetPreset)
        {
            bool returnValue = true;

            if (GetPresetModificationInfoType(assignableObjectModelView) == PresetModificationInfoType.PresetIsShared)
            {
                returnValue = QuantumResiUtilities.DoesSharedSceneAllowsEditing(SelectedPresetModelView, SelectedAssignObjectType, PresetContainerModelView);
            }

            return returnValue;
        }

        /// <summary>
        /// Needs at least one preset container on the selected programming model, because the
        /// prompt reads the first container's DefaultName and ElementAt(0) throws on an empty
        /// collection.
        /// </summary>
        protected bool ConfirmToMakePressOnUnique()
        {
            string confirmationPrompt = VisualIdManager.GetManager().GetString(I18NStringKey.UnassignSharedPressOnPresetConfirmationPrompt, this.SelectedProgrammingModelView.PresetContainerModelViewCollection.ElementAt(0).DefaultName);
            bool returnValue = false;

            // Show message box and if answer is Yes then reset the preset so that the press on preset becomes unique.
            if (this.MessageDialogService.ShowYesNo(confirmationPrompt, CustomDialogIcons.Warning) == CustomDialogResults.Yes)
            {
                // Clearing the press preset container's Preset is what makes the press-on preset
                // unique; when the answer is No, nothing changes and the method returns false.
                this.GetPressPresetContainerModelView().Preset = null;
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Old assignments are always cleared before the new preset is applied, so assignments from
        /// the previous preset cannot remain. All areas are then refreshed for the selected type. A
        /// null preset on a sequence container only clears.
        /// </summary>
        protected void UpdatePresetAssignmentForSelectedPreset()
        {
            // If preset is not null, update preset assignment with newly selected preset.
            if (this.SelectedPresetModelView != null)
            {
                this.ClearAssociatedPresetAssignments();

                // Process the newly selected preset.
                AssignObjectTypeHandler.UpdatePresetAssignmentForSelectedPreset(SelectedPresetModelView);

                ProjectModelView.GetInstance.DomainModelView.RootAreaModelView.UpdateAllPropertiesForAllAreas(SelectedAssignObjectType);
            }
            else if (this.SelectedPresetModelView == null && this.PresetContainerModelView != null && this.PresetContainerModelView.PresetType == PresetType.Sequence)
            {
                // If preset is null (that is, sequence action is being changed from stop to restart or vice versa), reset preset assignment.
                this.ClearAssociatedPresetAssignments();
            }
        }

        #endregion

        #region Command Methods

        // MouseLeave
        // This command is meant to take the on the mouse leave of a level textbox control
        private void MouseLeave(object parameter)
        {
            // Mouse leave, Enter and Escape all go through ChangePresetAssignmentMode, so leaving
            // a level box acts the same way as pressing either key.
            ChangePresetAssignmentMode(parameter);
        }

        protected override void EnterKeyPressed(object parameter)
        {
            ChangePresetAssignmentMode(parameter);
        }

        protected override void EscapeKeyPressed(object parameter)
        {
            ChangePresetAssignmentMode(parameter);
        }
        /// <summary>
        /// Space toggles the assignment, just like the add/remove preset assignment command.
        /// </summary>
        protected override void SpaceKeyPressed(object parameter)
        {
            this.AddRemovePresetAssignment(parameter);
        }
        /// <summary>
        /// Space is refused for an assignment that is a dimmer local load, even when the add/remove
        /// command could otherwise run.
        /// </summary>
        protected override bool CanSpaceKeyPressed(object parameter)
        {
            var returnValue = this.CanExecuteAddRemovePresetAssignment(parameter);
            if (returnValue && parameter is AssignableObjectModelViewBase obj && obj.AssociatedPresetAssignmentModelView != null)
            {
                if(obj.AssociatedPresetAssignmentModelView.IsDimmerLocalLoad)
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Inline level editing needs a model that is not single-scene, a lighting control type
        /// other than NonDimming (or no programming model at all), and permission to change levels.
        /// For shades and blinds, a venetian area or shade group can edit anyway; for example, a
        /// venetian shade group under a NonDimming control still enters edit mode.
        /// </summary>
        protected override void Edit(object parameter)
        {
            DomainObjectModelViewBase domainObjectModelView = parameter as DomainObjectModelViewBase;
            var allowToEditLevelValueAlways = !IsSingleSceneProgrammingModelTypeSelected
                && (SelectedProgrammingModelView == null || SelectedProgrammingModelView.LightingControlType != LightingControlType.NonDimming)
                && CanUserModifyLevelValue();

            if (SelectedAssignObjectType == AssignObjectType.ShadesAndBlinds && domainObjectModelView is not null)
            {
                switch (domainObjectModelView.ObjectType)
                {
                    case ObjectType.Area:
                        allowToEditLevelValueAlways = allowToEditLevelValueAlways || ((AreaModelView)domainObjectModelView).HasVenetianShades;
                        break;
                    case ObjectType.ShadeGroup:
                        allowToEditLevelValueAlways = allowToEditLevelValueAlways || ((ShadeGroupModelView)domainObjectModelView).ShadeType == ShadeType.VenetianBlinds;
                        break;
                    default:
                        break;
                }
            }

            // If programming item is not in edit mode and if we are able to find the domain object associated with current selection
            if (null != domainObjectModelView && domainObjectModelView.Mode != ModelViewModes.EditMode)
            {
                // Set current node back to its default mode (not edit mode)
                if (this.SelectedNode != null && this.SelectedNode.Mode != ModelViewModes.DefaultMode)
                {
                    this.SelectedNode.Mode = ModelViewModes.DefaultMode;
                }

                domainObjectModelView.IsSelected[UIContext] = true;
                this.SelectedNode = domainObjectModelView;

                // When editing is not allowed, the node is still selected but stays out of edit
                // mode.
                if (allowToEditLevelValueAlways)
                {
                    // Set it as edit mode so that the view can then turn the node as inline edit mode
                    domainObjectModelView.Mode = ModelViewModes.EditMode;

                    // If the assignable object being edited doesn't have press on preset assignment, create a 'press on' preset assignment for it.
                    ReInitailizeValuesOnEditCommand();
                }
            }
        }
        #endregion

        /// <summary>
        /// Called when application tab is changed.
        /// </summary>
        protected override void OnApplicationTabChanged()
        {
            // Returning to the tab re-expands the current area, if there is one.
            if (null != AreaModelView)
            {
                AreaModelView.IsExpanded[UIContext] = true;
            }
        }

        /// <summary>
        /// A null area is ignored.
        /// </summary>
        private void SetIsExpanded(AreaModelView targetAreaModelView, bool isExpand)
        {
            if (null != targetAreaModelView)
            {
                targetAreaModelView.IsExpanded[UIContext] = isExpand;
            }
        }

        /// <summary>
        /// The order of this list is the order of the types. When the product type check passes,
        /// ShareSequence goes in straight after GraphicEquaiserStation: that entry is at index 14,
        /// so ShareSequence takes index 15, just before ExtrinsicActionButton. AssociatedZone is
        /// added last, giving 23 entries instead of 21.
        /// </summary>
        private static AssignObjectType[] GetAssignableObjectTypes()
        {
            List<AssignObjectType> objectTypeList = new List<AssignObjectType>()
            {
                AssignObjectType.Area,
                AssignObjectType.TimeClock,
                AssignObjectType.ShadesAndBlinds,
                AssignObjectType.Group,
                AssignObjectType.Load,
                AssignObjectType.Button,
                AssignObjectType.Station,
                AssignObjectType.Motor,
                AssignObjectType.KeypadButton,
                AssignObjectType.Linvatio,
                AssignObjectType.Bird,
                AssignObjectType.Figura,
                AssignObjectType.ZoneLayer,
                AssignObjectType.DeviceGroup,
                AssignObjectType.GraphicEquaiserStation,
                AssignObjectType.ExtrinsicActionButton,
                AssignObjectType.ExtrinsicLedStateTable,
                AssignObjectType.ExtrinsicCriticalVariable,
                AssignObjectType.QuantumToggleGroup,
                AssignObjectType.TimeOfDayVariable,
                AssignObjectType.GangedLoad
            };

            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                //Shift a bit and insert ShareSequence
                objectTypeList.Insert(objectTypeList.IndexOf(AssignObjectType.GraphicEquaiserStation) + 1, AssignObjectType.ShareSequence);
                //Add AssociatedZone at the end
                objectTypeList.Add(AssignObjectType.AssociatedZone);
            }

            return objectTypeList.ToArray();
        }

        /// <summary>
        /// The command group held in currentCmdGroupToCreateNewPresetAssignment is passed along, so
        /// the handler can find or create the assignment against that group.
        /// </summary>
        private PresetAssignmentModelView GetAssociatedPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView)
        {
            return AssignObjectTypeHandler.GetAssociatedPresetAssignment(assignableObjectModelView, this.currentCmdGroupToCreateNewPresetAssignment);
        }

        /// <summary>
        /// Joins the state and mode display strings with " / ". For example, state "On" and mode
        /// "Auto" give "On / Auto". If only one of them exists, that one is returned alone, and the
        /// result is empty when neither exists.
        /// </summary>
        private string GetSelectedLevelValueOfHyperion(AssignableObjectModelViewBase assignableObjectModelView)
        {
            string hyperionDisplayString = string.Empty;
            ParameterValueDisplayObject displayObject = AssignObjectTypeHandler.GetSelectedHyperionState(assignableObjectModelView);
            if (null != displayObject)
            {
                hyperionDisplayString = displayObject.DisplayString;
            }

            displayObject = AssignObjectTypeHandler.GetSelectedHyperionMode(assignableObjectModelView);
            if (null != displayObject)
            {
                if (false == string.IsNullOrEmpty(hyperionDisplayString))
                {
                    // The separator is only added when a state string already exists, so a mode
                    // shown alone has no leading slash.
                    hyperionDisplayString += " / ";
                }

                hyperionDisplayString += displayObject.DisplayString;
            }

            return hyperionDisplayString;
        }


        private void UpdateParameterValueForNonLeafAreaForSelectedPreset()
        {
            // The root area is added explicitly, followed by every non-leaf area under it, and
            // each one recalculates its parameters from its child leaf areas.
            List<AreaModelView> nonLeafAreaList = new List<AreaModelView>()
            {
                ProjectModelView.GetInstance.DomainModelView.RootAreaModelView
            };

            nonLeafAreaList.AddRange(ProjectModelView.GetInstance.DomainModelView.RootAreaModelView.AllNonLeafAreas);

            foreach (AreaModelView nonLeafAreaModelView in nonLeafAreaList)
            {
                nonLeafAreaModelView.UpdateAllParametersOfChildLeafAreas();
            }
        }

        /// <summary>
        /// With no programming model selected, the current type is left as it is.
        /// </summary>
        private void UpdateAssignObjectTypeList()
        {
            if (SelectedProgrammingModelView != null)
            {
                SetDefaultAssignableObjectType();
            }
        }

        /// <summary>
        /// The checks run in order, so a later one can replace the result of an earlier one. For a
        /// jog raise/lower model, a type outside the jog list becomes Group, and then anything
        /// outside the single-scene list becomes Area. GraphicEquaiserStation becomes Area on a
        /// dimmer model. Last, a NonDimming control turns any type outside the shade toggle list
        /// into ShadesAndBlinds. With no programming model selected, the input comes back
        /// unchanged.
        /// </summary>
        protected AssignObjectType GetValidAssignableObjectType(AssignObjectType assignableObject)
        {
            if (SelectedProgrammingModelView != null)
            {
                if (ProgrammingModelView.IsSingleSceneRaiseLower(SelectedProgrammingModelView.ProgrammingModelType))
                {
                    if (ProgrammingModelView.IsJogRaiseLower(SelectedProgrammingModelView.ProgrammingModelType))
                    {
                        if (!JOG_RAISE_LOWER_ASSIGNABLE_OBJECT_TYPES.Contains(assignableObject))
                            assignableObject = AssignObjectType.Group;
                    }
                    if (!SINGLE_SCENE_RAISE_LOWER_ASSIGNABLE_OBJECT_TYPES.Contains(assignableObject))
                        assignableObject = AssignObjectType.Area;
                }
                if (assignableObject == AssignObjectType.GraphicEquaiserStation && IsSelectedProgrammingModelForDimmer)
                {
                    assignableObject = AssignObjectType.Area;
                }
                // Try to select the shade/blind if it is available in the available assignable objects.
                if (SelectedProgrammingModelView.LightingControlType == LightingControlType.NonDimming
                    && !shadeToggleAssignableObjectList.Contains(assignableObject))
                {
                    assignableObject = AssignObjectType.ShadesAndBlinds;
                }
            }

            return assignableObject;
        }
    }
}
