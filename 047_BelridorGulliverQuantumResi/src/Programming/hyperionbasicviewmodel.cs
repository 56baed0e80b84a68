/*
 * Builds the rows of the daylight shade control grid by walking the project's area tree from its
 * root, placing ancestor areas before their shade groups. It also keeps the participating-shade
 * counts in a shared singleton data object. The list is rebuilt when the program action switches
 * to Hyperion or the show-all option changes. Counts are recounted on a tab change or when the
 * wizard closes, and are adjusted step by step when a grid cell or participation checkbox is
 * edited. Initialize must run before any handler fires, because every handler reads
 * ProgrammingHyperionCommonData.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HyperionBasicViewModel : ViewModelBase
    {
        AssignableObjectBase selectedItem;
        List<AssignableObjectBase> areaShadeGroupList;
        /// <summary>
        /// Used only for the yes/no presets prompt; the other strings come from the inherited
        /// languageManager.
        /// </summary>
        private Infrastructure.I18N.IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Wizard page numbers sent in SelectWizardPage events: 1 opens the window type page and 0
        /// the facing direction page.
        /// </summary>
        private const int ParameterTypeWindowIndex = 1;
        private const int ParameterTypeFacadeIndex = 0;

        /// <summary>
        /// Backs ShowInEligibleShadeGroups; when true, shade groups whose shade type is ineligible
        /// are listed too.
        /// </summary>
        bool showAllShadeGroups;

        #region Command public properties
        public ICommand ShadeGroupModifiedCommand { get; private set; }

        public ICommand ParticipatingInHyperionCommand { get; private set; }

        public ICommand EditFacingDirectionLinkCommand { get; private set; }

        public ICommand EditWindowTypeLinkCommand { get; private set; }

        public ICommand OpenHyperionProjectSettingsLinkCommand { get; private set; }

        public ICommand UpdateParticipatingShadesCommand { get; private set; }
        #endregion

        #region Properties

        /// <summary>
        /// AreaShade group list visibility 
        /// </summary>
        public bool IsShadeGroupVisible
        {
            // False before the first load, when the list is still null, and false for an empty
            // list.
            get { return AreaShadeGroupList != null && AreaShadeGroupList.Count() > 0; }
        }

        /// <summary>
        /// Sort the Area ShadeGroup list.
        /// </summary>
        public List<AssignableObjectBase> AreaShadeGroupList
        {
            get
            {
                return areaShadeGroupList;
            }
            set
            {
                // The list is always replaced whole, never edited in place, so this notification
                // is the only signal a bound grid gets.
                areaShadeGroupList = value;
                OnPropertyChanged(nameof(AreaShadeGroupList));
            }
        }

        /// <summary>
        /// Gets the Window type collection.
        /// </summary>
        /// <value>
        /// The Window type collection.
        /// </value>
        public List<WindowType> WindowTypeCollection
        {
            get
            {
                // A new list is built on every read from the shared model view, so raising
                // PropertyChanged for this property makes bindings pick up types added in the
                // wizard.
                List<WindowType> windowTypeCollection = new List<WindowType>();

                ProjectModelView.GetInstance.DomainModelView.HyperionInfoModelView.WindowTypeModelViewCollection.ToList().ForEach(windowType => { windowTypeCollection.Add(windowType.WindowType); });

                return windowTypeCollection;
            }
        }

        /// <summary>
        /// Gets the Facade collection.
        /// </summary>
        /// <value>
        /// The Facade collection.
        /// </value>
        public List<FacingDirection> FacingDirectionCollection
        {
            get
            {
                // Rebuilt on every read, like WindowTypeCollection.
                List<FacingDirection> facingDirectionCollection = new List<FacingDirection>();

                ProjectModelView.GetInstance.DomainModelView.HyperionInfoModelView.FacingDirectionModelViewCollection.ToList().ForEach(facade => { facingDirectionCollection.Add(facade.FacingDirection); });

                return facingDirectionCollection;
            }
        }

        /// <summary>
        /// Gets or sets the common data for Hyperion programming.
        /// </summary>
        public ProgrammingHyperionCommonData ProgrammingHyperionCommonData { get; set; }
        #endregion
        
        /// <summary>
        /// Gets/sets if All the Shadegroup to be displayed
        /// </summary>
        public bool ShowInEligibleShadeGroups
        {
            get
            {
                return showAllShadeGroups;
            }
            set
            {
                // No PropertyChanged is raised for this property itself; the new value is
                // published to other views and the grid is rebuilt from it.
                showAllShadeGroups = value;

                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ViewAllShadeGroupsChanged, showAllShadeGroups);
                EventMessenger.PublishUICommunicationEvent(eventArgs);

                OnShowAllShadesOptionChanged();
            }
        }
        #region Selection properties
        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>
        /// The selected item.
        /// </value>
        public AssignableObjectBase SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                // Notifies only when the reference actually changes.
                if (selectedItem != value)
                {
                    selectedItem = value;
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }
        #endregion
        #region Public and overriden methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // A shared singleton, so the counts written here are seen by every other view that
            // reads the same instance.
            ProgrammingHyperionCommonData = Singleton<ProgrammingHyperionCommonData>.Instance;
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged);

            // Tab changes are handled only when the event's UIContext is Application.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnHyperionTabChanged, (UICommunicationType)QuantumResiUICommunicationType.SelectProgramHyperionTab, args => { return args.UIContext == UIContext.Application; });

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnHyperionSettingsPopupClosing, (UICommunicationType)QuantumResiUICommunicationType.CloseHyperionSettingsPopup);

        }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ShadeGroupModifiedCommand = new DelegateCommand<object>(ShadeGroupModified);
            ParticipatingInHyperionCommand = new DelegateCommand<object>(ParticipatingInHyperion);
            // Both edit links share one handler, which picks the wizard page from the command
            // parameter.
            EditFacingDirectionLinkCommand = new DelegateCommand<object>(OpenHyperionWizardSettings);
            EditWindowTypeLinkCommand = new DelegateCommand<object>(OpenHyperionWizardSettings);
            OpenHyperionProjectSettingsLinkCommand = new DelegateCommand<object>(OpenHyperionProjectSettings);
            UpdateParticipatingShadesCommand = new DelegateCommand<object>(UpdateParticipatingShades);
        }

        /// <summary>
        /// Open Wizard Settings
        /// </summary>
        /// <param name="parameter"></param>
        void OpenHyperionWizardSettings(object parameter)
        {
            // Convert.ToInt16 turns a null parameter into 0, so anything but 1 opens the facing
            // direction page; a non-numeric string would throw FormatException.
            if (Convert.ToInt16(parameter) == ParameterTypeWindowIndex)
            {
                ShowHyperionSettingsWizard(ParameterTypeWindowIndex);
                // Raised once ShowHyperionSettingsWizard returns, so the grid's drop-down choices
                // are re-read after the wizard.
                OnPropertyChanged(nameof(WindowTypeCollection));
            }
            else
            {
                ShowHyperionSettingsWizard(ParameterTypeFacadeIndex);
                OnPropertyChanged(nameof(FacingDirectionCollection));
            }
        }

        /// <summary>
        /// Shows hyperion wizard settings view wih provided page number
        /// </summary>
        /// <param name="pageNumber"></param>
        void ShowHyperionSettingsWizard(int pageNumber)
        {
            // The dialog is prepared first and the page event is published before it is shown, so
            // the wizard view can receive the requested page.
            DialogHandle wizardDialog = PrepareDialog(nameof(HyperionSettingsWizardView));
            UICommunicationEventArgs args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.SelectWizardPage, pageNumber);
            EventMessenger.PublishUICommunicationEvent(args);
            ShowViewAsModalDialog(wizardDialog, ViewModelBase.languageManager.GetString(I18NStringKey.OpenHyperionWizard1000562), false);
        }

        /// <summary>
        /// Called when [Hyperion tab changed].
        /// </summary>
        /// <param name="args">The <see cref="UICommunicationEventArgs"/> instance containing the event data.</param>
        protected virtual void OnHyperionTabChanged(UICommunicationEventArgs args)
        {
            // Counts are refreshed only while the Basic tab is the selected one.
            if (ProgrammingHyperionCommonData.SelectedTab == HyperionTab.Basic)
            {
                UpdateCountOfParticipatingShades();
            }
        }

        /// <summary>
        /// Called when [Hyperion settings popup Closing].
        /// </summary>
        /// <param name="args">The <see cref="UIEventArgs"/> instance containing the event data.</param>
        private void OnHyperionSettingsPopupClosing(UIEventArgs args)
        {
            // The null check covers the popup closing before the list has ever been loaded;
            // counting is skipped then.
            if (ProgrammingHyperionCommonData.SelectedTab == HyperionTab.Basic && AreaShadeGroupList != null)
            {
                UpdateCountOfParticipatingShades();
            }
        }


        /// <summary>
        /// Called when showallshadesoption changed.
        /// </summary>
        private void OnShowAllShadesOptionChanged()
        {
            // Uses showAllShadeGroups, which the setter has already updated.
            AreaShadeGroupList = GetAreaListWithShadeGroupAssociations();
            if (AreaShadeGroupList.Count() > 0)
            {
                // Participation flags are copied from IsAffectedbyHyperion before counting, so the
                // checkboxes match the counts.
                UpdateParticipatingShadesStatus();
                UpdateCountOfParticipatingShades();
                OnPropertyChanged(nameof(IsShadeGroupVisible));
            }
            else
            {
                // With no rows, both counts are reset and the grid visibility is re-read.
                ProgrammingHyperionCommonData.CountOfParticipatingShades = 0;
                ProgrammingHyperionCommonData.CountOfParticipatingShadesWithSensor = 0;
                OnPropertyChanged(nameof(IsShadeGroupVisible));
            }


        }

        /// <summary>
        /// Called when [program action changed].
        /// </summary>
        /// <param name="eventArgs">The event arguments.</param>
        protected virtual void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // Any other program action is ignored.
            if (eventArgs.Data == ProgramAction.ProgramHyperion)
            {
                AreaShadeGroupList = GetAreaListWithShadeGroupAssociations();
                if (AreaShadeGroupList.Count() > 0)
                {
                    UpdateParticipatingShadesStatus();
                    UpdateCountOfParticipatingShades();
                    OnPropertyChanged(nameof(IsShadeGroupVisible));
                    // When no shade takes part yet, the wizard is opened on the facing direction
                    // page. Background priority defers it until the current event and pending
                    // dispatcher work have finished.
                    if (ProgrammingHyperionCommonData.CountOfParticipatingShades == 0)
                    {
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowHyperionSettingsWizard(ParameterTypeFacadeIndex);
                        }), System.Windows.Threading.DispatcherPriority.Background);

                    }

                }
                else
                {
                    ProgrammingHyperionCommonData.CountOfParticipatingShades = 0;
                    ProgrammingHyperionCommonData.CountOfParticipatingShadesWithSensor = 0;
                    OnPropertyChanged(nameof(IsShadeGroupVisible));
                    return;
                }
            }
        }
        /// <summary>
        /// Sets each shade group's checkbox flag from IsAffectedbyHyperion; area rows are skipped
        /// by the ObjectType filter.
        /// </summary>
        private void UpdateParticipatingShadesStatus()
        {
            if (AreaShadeGroupList != null)
            {
                foreach (var areaShadeItem in AreaShadeGroupList.Where(areashade => areashade.ObjectType == ObjectType.ShadeGroup))
                {
                    ((ShadeGroup)areaShadeItem).IsShadeGroupParticipating = ((ShadeGroup)areaShadeItem).IsAffectedbyHyperion;
                }
            }
        }
        /// <summary>
        /// update the shadegroups
        /// </summary>
        private void UpdateCountOfParticipatingShades()
        {
            RecountParticipatingShades();
            // These notifications are raised even when the list is null, so the drop-down sources
            // are always re-read.
            OnPropertyChanged(nameof(WindowTypeCollection));
            OnPropertyChanged(nameof(FacingDirectionCollection));
        }
        /// <summary>
        /// update participating from the shadegroups
        /// </summary>
        /// <param name="parameter">shadegroup</param>
        void ParticipatingInHyperion(object parameter)
        {
            // Acts only when the checkbox has just been cleared; checking it does nothing here.
            // The parameter decides, and its window type and facing direction are cleared.
            if (!(parameter as ShadeGroup).IsShadeGroupParticipating)
            {
                ShadeGroup selectedShade = parameter as ShadeGroup;
                if (selectedShade.WindowType != null)
                {
                    selectedShade.WindowType = null;
                }

                if (selectedShade.FacingDirection != null)
                {
                    selectedShade.FacingDirection = null;
                }

                // Both decrements stop at zero, so the counts never go negative.
                if (ProgrammingHyperionCommonData.CountOfParticipatingShades > 0)
                {
                    ProgrammingHyperionCommonData.CountOfParticipatingShades--;
                }

                // The sensor count drops only for a shade group that has a sensor association.
                if (selectedShade.ObservableChildShadeGroupSensorAssociations.Count > 0 && ProgrammingHyperionCommonData.CountOfParticipatingShadesWithSensor > 0)
                {
                    ProgrammingHyperionCommonData.CountOfParticipatingShadesWithSensor--;
                }
            }
        }
        /// <summary>
        /// Handles the Shade Group selection changed.
        /// </summary>
        /// <param name="parameter">Shade Group.</param>
        void ShadeGroupModified(object parameter)
        {
            // The parameter must be a DataGridCellArgs, or the cast throws; an empty column
            // identifier means no change.
            DataGridCellArgs cellArgs = (DataGridCellArgs)parameter;
            if (!string.IsNullOrEmpty(cellArgs.ColumnIdentifier))
            {
                ShadeGroup selectedShadeGroup = SelectedItem as ShadeGroup;

                switch (cellArgs.ColumnIdentifier)
                {
                    // Column identifiers are compared with the type names WindowType and
                    // FacingDirection.
                    case nameof(WindowType):
                        // The pattern match ignores a null or non-WindowType value, as well as
                        // reselecting the current type.
                        if (cellArgs.NewValue is WindowType newWindowType && selectedShadeGroup.WindowType != newWindowType)
                        {
                            if (newWindowType.SceneTemplate.ObservableSceneTemplates.Count < 5) //Need at least 4 presetes - 4 sceneTemplate and 1 supporting template
                            {
                                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.HyperionPresetNotConfigured1000634));
                                // The shade group keeps its old window type; the refresh redraws
                                // the cell with it.
                                selectedShadeGroup.RefreshWindowType();
                            }
                            else
                            {

                                // Confirmation is asked only when applying the new type would
                                // touch a preset already used in programming.
                                if (CheckIfPresetsProgrammed(selectedShadeGroup, newWindowType))
                                {
                                    CustomDialogResults results = MessageDialogService.ShowYesNo(stringManager.GetString(I18NStringKey.Hyperion_PresetsProgramming_Message1000648), CustomDialogIcons.Information);

                                    if (results == CustomDialogResults.Yes)
                                    {
                                        AssignWindowTypeToShadeGroup(selectedShadeGroup, newWindowType);
                                    }
                                    else
                                    {
                                        //refresh the ui to display previous value
                                        selectedShadeGroup.RefreshWindowType();
                                    }

                                }
                                else
                                {
                                    AssignWindowTypeToShadeGroup(selectedShadeGroup, newWindowType);
                                }

                            }
                        }
                        break;
                    case nameof(FacingDirection):
                        // A reference comparison; a null new value clears the facing direction and
                        // still calls the count update.
                        if (selectedShadeGroup.FacingDirection != (cellArgs.NewValue as FacingDirection))
                        {
                            selectedShadeGroup.FacingDirection = cellArgs.NewValue as FacingDirection;
                            // Recounts the participating shades from the listed shade groups.
                            UpdateParticipatingShadeCount();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Set window Type and presets to the shadegroup.
        /// </summary>
        /// <param name="selectedShadeGroup">Selected Shade Group</param>
        /// <param name="windowType">The WindowType.</param>
        private void AssignWindowTypeToShadeGroup(ShadeGroup selectedShadeGroup, WindowType windowType)
        {
            // The window type is set before its presets are applied and before counting, which
            // reads IsAffectedbyHyperion after the change.
            selectedShadeGroup.WindowType = windowType;
            windowType.ApplyPresetsToShadeGroup(selectedShadeGroup);
            UpdateParticipatingShadeCount();
        }

        /// <summary>
        /// Checks if presets is programmed.
        /// </summary>
        /// <param name="shadeGroup">The Shade Group.</param>
        /// <param name="windowType">The WindowType.</param>
        /// <returns>true if presets programmed else false.</returns>
        private bool CheckIfPresetsProgrammed(ShadeGroup shadeGroup, WindowType windowType)
        {
            // True at the first preset that is both used in programming and has a template with
            // the same number in the window type. Example: presets 1 to 4, where preset 2 is used
            // and the type has template 2, gives true. A shade group with no presets gives false.
            bool presetProgrammed = false;
            foreach (Scene preset in shadeGroup.SceneController.GetChildScenes())
            {
                if (shadeGroup.IsPresetUsedInProgramming(preset.Number, true) && windowType.SceneTemplate.GetChildSceneTemplateByNumber((int)preset.Number) != null)
                {
                    presetProgrammed = true;
                    break;
                }
            }
            return presetProgrammed;
        }

        /// <summary>
        /// updateparticipating shade count
        /// </summary>
        private void UpdateParticipatingShadeCount()
        {
            // Recounts the counts from the list, so a shade already counted is not counted twice.
            if (SelectedItem is ShadeGroup)
            {
                RecountParticipatingShades();
            }
        }

        /// <summary>
        /// Counts the participating shades, and those of them with a sensor, from the listed shade groups.
        /// </summary>
        private void RecountParticipatingShades()
        {
            if (AreaShadeGroupList != null)
            {
                // A full recount. The ObjectType test comes before the as-cast in the && chain, so
                // area rows never reach the ShadeGroup members. Example: 3 shade groups, 2
                // affected, 1 of these with a sensor association gives counts of 2 and 1.
                ProgrammingHyperionCommonData.CountOfParticipatingShades = AreaShadeGroupList.Where(areashade => (areashade.ObjectType == ObjectType.ShadeGroup) && (areashade as ShadeGroup).IsAffectedbyHyperion).Count();
                ProgrammingHyperionCommonData.CountOfParticipatingShadesWithSensor = AreaShadeGroupList.Where(areashade => (areashade.ObjectType == ObjectType.ShadeGroup) && (areashade as ShadeGroup).IsAffectedbyHyperion && ((areashade as ShadeGroup).ObservableChildShadeGroupSensorAssociations.Count > 0)).Count();
            }
        }



        /// <summary>
        /// Populate shade group list from the project 
        /// </summary>
        /// <param name="area">All areas</param>
        /// <param name="areaList">Area which has shadegroups</param>

        void PopulateAreaShadeGroupList(Area area, List<AssignableObjectBase> areaList, bool showAllShadeGroups = false)
        {

            // Depth-first pass that appends rows to areaList. An area with qualifying shade groups
            // that is not yet listed is added along with its unlisted ancestors, root first, and
            // then its shade groups. Example: root R, building B, room K1 with 2 groups gives
            // parentList K1, B, R, reversed to R, B, K1, followed by both groups. A later room K2
            // under B stops the walk at B, which is already listed, and appends only K2 and its
            // groups.
            Area subArea = null;
            // Omni shade groups are always left out; ineligible shade types are left out unless
            // all shade groups are shown.
            IEnumerable<ShadeGroup> shadeGroups = showAllShadeGroups ? area.GetShadeGroups().Where(sg => sg.ShadeCommunicationType != ShadeCommunicationType.ShadeCommunicationType_Omni) : area.GetShadeGroups().Where(sg => sg.ShadeCommunicationType != ShadeCommunicationType.ShadeCommunicationType_Omni && !sg.ShadeType.IsHyperionInEligibleShade());
            if ((shadeGroups.Count()) > 0 && !areaList.Contains(area))
            {
                var shadeGroupList = new List<AssignableObjectBase>();
                var parentList = new List<AssignableObjectBase>();

                parentList.Add(area);
                // Only leaf areas add shade group rows; a non-leaf area that has groups is still
                // listed, as a heading row.
                if (area.IsLeaf)
                {
                    shadeGroupList.AddRange(shadeGroups);
                }

                subArea = (Area)area.GetAncestorObject(ObjectType.Area);
                // The walk ends at the first ancestor already listed or when no ancestor area is
                // left, so no area appears twice.
                while (subArea != null)
                {
                    if (areaList.Contains(subArea))
                    {
                        break;
                    }
                    else
                    {
                        parentList.Add(subArea);
                        subArea = (Area)subArea.GetAncestorObject(ObjectType.Area);
                    }
                }
                parentList.Reverse();
                areaList.AddRange(parentList);
                areaList.AddRange(shadeGroupList);
            }
            // Every sub area is visited whether or not this area qualified, so deep rooms are
            // found under empty parents.
            foreach (Area sub_Area in area.GetAreas())
            {
                PopulateAreaShadeGroupList(sub_Area, areaList, showAllShadeGroups);
            }

        }

        /// <summary>
        /// Command hook that only re-syncs the checkbox flags; the counts are not touched.
        /// </summary>
        void UpdateParticipatingShades(object parameter)
        {
            UpdateParticipatingShadesStatus();
        }


        /// <summary>
        /// Open Wizard Settings from project settings
        /// </summary>
        /// <param name="parameter"></param>
        void OpenHyperionProjectSettings(object parameter)
        {
            // Opens the wizard on the facing direction page, as ShowHyperionSettingsWizard does,
            // but the drop-down collections are not refreshed afterwards.
            DialogHandle wizardDialog = PrepareDialog(nameof(HyperionSettingsWizardView));
            UICommunicationEventArgs args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.SelectWizardPage, ParameterTypeFacadeIndex);
            EventMessenger.PublishUICommunicationEvent(args);
            ShowViewAsModalDialog(wizardDialog, ViewModelBase.languageManager.GetString(I18NStringKey.OpenHyperionWizard1000562), false);
        }

        /// <summary>
        /// Gets the area list with shade group associations.
        /// </summary>
        /// <returns></returns>
        private List<AssignableObjectBase> GetAreaListWithShadeGroupAssociations()
        {
            // Only the first domain's root area is scanned.
            Area rootArea = Project.Fetch().GetDomains()[0].RootArea;
            List<AssignableObjectBase> areaList = new List<AssignableObjectBase>();
            // Passes the field's current value, so the show-all option decides which shade groups
            // are listed.
            PopulateAreaShadeGroupList(rootArea, areaList, showAllShadeGroups);
            return areaList;
        }

        #endregion
    }
}
