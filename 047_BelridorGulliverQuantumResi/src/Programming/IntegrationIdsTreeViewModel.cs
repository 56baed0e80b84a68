/*
 * Drives a tree of areas in which each item of one chosen type (devices, zones, scenes, shade
 * groups, sequences and so on) can be given or cleared of an integration ID, singly, per area or
 * all at once. Every change of the chosen type, tab selection or applied offset re-walks the area
 * tree and stores a tri-state value on each area: true when all counted items carry IDs, null when
 * only some do, false otherwise. The view binds to that value. Toggles go through the model views'
 * HasIntegrationId setters, and business rules may refuse them. The offset popup parses the
 * entered value, hands it to the shared IntegrationIdManager, and records it only when the manager
 * accepts it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Integration Ids Tree View model
    /// </summary>
    public class IntegrationIdsTreeViewModel : TreeViewModel
    {
        #region Attributes

        /// <summary>
        /// Currently chosen item type. It decides which counts, collections and reset calls the
        /// bulk toggle, select-all and tree re-evaluation use; Initialize sets it to Devices.
        /// </summary>
        private IntegrableObjectType selectedIntegrableObjectType;
        /// <summary>
        /// Static cache shared by every instance. The IntegrableObjectTypeList getter builds it
        /// lazily, and Initialize empties it so the next read rebuilds it for the current product
        /// type.
        /// </summary>
        private static List<IntegrableObjectType> integrableObjectTypeList = null;
        /// <summary>
        /// Static string reader, used here for the offset error message and the offset dialog
        /// title.
        /// </summary>
        private static IBelridorI18NReaderInstance I18Manager = BelridorI18NReader.GetReader().GetInstance();

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Get the Integrable Object Type
        /// </summary>
        public Array IntegrableObjectTypeList
        {
            get
            {
                // Rebuilds when the list is null or empty; Initialize clears rather than nulls the
                // list, so Count == 0 is what triggers a rebuild after reinitialising.
                if (integrableObjectTypeList == null || integrableObjectTypeList.Count == 0)
                {
                    GetIntegrableObjectTypeList();
                }
                // Each read returns a new array copied from the cached list, so a binding consumer
                // cannot change the cache through it.
                return integrableObjectTypeList.ToArray();
            }
        }

        /// <summary>
        /// Get/Set Selected Integrable ObjectType
        /// </summary>
        public IntegrableObjectType SelectedIntegrableObjectType
        {
            get
            {
                return selectedIntegrableObjectType;
            }
            set
            {
                // An equal value returns early, so re-selecting the current type does not re-walk
                // the tree or notify.
                if (selectedIntegrableObjectType != value)
                {
                    selectedIntegrableObjectType = value;
                    // The tree is re-evaluated before the change is raised, so bindings that react
                    // to the notification already read the tri-state values for the new type.
                    ReEvaluateIntegrationIdTree(RootAreaModelView);
                    RaisePropertyChangedEvent("SelectedIntegrableObjectType");
                }
            }
        }

        /// <summary>
        /// Gets the areas collection.
        /// </summary>
        /// <value>The areas collection.</value>
        public override ICollection SourceCollection
        {
            get
            {
                return RootAreaModelView.TemplatedAndNonTemplatedAreaCollection;
            }
        }

        /// <summary>
        /// Gets the sequence collection .
        /// </summary>
        /// <value>The areas collection.</value>
        public ICollection SourceSequenceModelViewCollection
        {
            get
            {
                // Combines the sequences held at the root-parent level with those of every
                // non-instance leaf area under the root. Union drops items already present, and a
                // new list is built on every read, so the view sees new sequences only after this
                // property's change is raised, which happens when the integration tab is selected.
                var allSequence = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.SequenceModelViewCollection
                    .Union(RootAreaModelView.GetAllLeafAreas(false).Where(area => !area.IsInstanceArea).SelectMany(area => area.SequenceModelViewCollection))
                    .ToList();

                return allSequence;
            }
        }

        /// <summary>
        /// Handles when selected item gets changed </summary>
        /// <param name="parameter"></param>
        protected override void SelectedItemChanged(object parameter)
        {
        }

        #endregion Properties

        #region Wrappers For Common View Model Properties
        /// <summary>
        /// Gets the UI domain model view.
        /// </summary>
        /// <value>The UI domain model view.</value>
        public static DomainModelView DomainModelView
        {
            get
            {
                // Read through the project singleton on every access, so it always reflects the
                // current project rather than a stored reference.
                return ProjectModelView.GetInstance.DomainModelView;
            }
        }

        /// <summary>
        /// Gets the UI root area model view.
        /// </summary>
        public static AreaModelView RootAreaModelView
        {
            get
            {
                // Resolved through the application view model on every access, so every walk in
                // this class follows whichever root area is currently selected.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            }
        }
        #endregion Wrappers For Common View Model Properties

        #region Properties

        /// <summary>
        /// Raw offset bound to the popup. It is a long, while ApplyOffsetValueAndReevaluate parses
        /// the value as an Int32, so entries outside the Int32 range are rejected there with the
        /// error message. CloseOffsetPopup resets it to 0.
        /// </summary>
        public long OffsetValue { get; set; }

        /// <summary>
        /// Gets last valid offset value.
        /// </summary>
        public int LastValidOffSetValue
        {
            get
            {
                // No backing field: the value lives in the IntegrationIdManager singleton, so it
                // outlives this view model and is shared with anything else that reads the
                // manager.
                return IntegrationIdManager.GetManager().IntegrationIdOffset;
            }
            private set
            {
                // Written only after the manager has accepted an offset, which is what makes the
                // stored value the last valid one; the change is then raised for the view.
                IntegrationIdManager.GetManager().IntegrationIdOffset = value;
                RaisePropertyChangedEvent("LastValidOffSetValue");
            }
        }
        #endregion Properties

        #region Commands
        /// <summary>
        /// Gets create integration command.
        /// </summary>
        public ICommand CreateIntegrationIdCommand { get; private set; }

        /// <summary>
        /// Gets add remove integration command.
        /// </summary>
        public ICommand AddRemoveIntegrationIdsOfChildCommand { get; private set; }

        /// <summary>
        /// Expand All Command.
        /// </summary>
        public ICommand ExpandAllCommand { get; private set; }

        /// <summary>
        /// Collapse All Command.
        /// </summary>
        public ICommand CollapseAllCommand { get; private set; }

        /// <summary>
        /// Select All
        /// </summary>
        public ICommand SelectAllCommand { get; private set; }

        /// <summary>
        /// Deselect All
        /// </summary>
        public ICommand DeselectAllCommand { get; private set; }

        /// <summary>
        /// Gets show integration protocol command.
        /// </summary>
        public ICommand ShowIntegrationProtocolCommand { get; private set; }

        /// <summary>
        /// Gets Integration Id offset command
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Nano, ProductType.LcpH6Nwk })]
        public ICommand OpenOffsetIntegrationIdPopupCommand { get; private set; }

        /// <summary>
        /// Gets popup cancel command()
        /// </summary>
        public ICommand OffsetPopupCancelCommand { get; private set; }

        /// <summary>
        /// Gets popup Ok Command
        /// </summary>
        public ICommand OffsetPopupOkCommand { get; private set; }
        #endregion Commands

        /// <summary>
        /// Initialize method
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Assigned to the field and not the property, so initialisation neither walks the tree
            // nor raises a property change.
            selectedIntegrableObjectType = IntegrableObjectType.Devices;
            if (integrableObjectTypeList != null)
            {
                // Cleared rather than set to null; the getter treats an empty list as needing a
                // rebuild, so the type list is recomputed for the current product type.
                integrableObjectTypeList.Clear();
            }
        }

        /// <summary>
        /// Called when [object is selected].
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Only selections in the Design or Application context whose payload is the
            // integration tab trigger a refresh; every event still reaches the base handler
            // afterwards.
            if (eventArguments.UIContext == UIContext.Design || eventArguments.UIContext == UIContext.Application)
            {
                if (eventArguments.Data is ConfigureIntegrationTab)
                {
                    OnSelectedTabIndexChanged(eventArguments);
                }
            }
            base.OnObjectSelected(eventArguments);
        }

        /// <summary>
        /// On selected tab index changed.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void OnSelectedTabIndexChanged(UIEventArgs obj)
        {
            // Refreshes the sequence list first, then recomputes the tree state, then re-announces
            // the type, so the view rebinds against current data whenever the tab is shown.
            RaisePropertyChangedEvent("SourceSequenceModelViewCollection");
            ReEvaluateIntegrationIdTree(RootAreaModelView);
            RaisePropertyChangedEvent("SelectedIntegrableObjectType");
        }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Each command wraps a private handler that takes the view's command parameter as an
            // object and casts it as that handler requires.
            CreateIntegrationIdCommand = new DelegateCommand<object>(GenerateIntegrationId);
            AddRemoveIntegrationIdsOfChildCommand = new DelegateCommand<object>(GenerateIntegrationIdForAllChildIntegrableItems);
            ShowIntegrationProtocolCommand = new DelegateCommand<object>(ShowIntegrationProtocol);
            OpenOffsetIntegrationIdPopupCommand = new DelegateCommand<object>(OpenIntegrationIdOffsetPopup);
            OffsetPopupCancelCommand = new DelegateCommand<object>(CloseOffsetPopup);
            OffsetPopupOkCommand = new DelegateCommand<object>(SetOffsetValueAndClosePopup);
            ExpandAllCommand = new DelegateCommand<object>(ExpandAllState);
            CollapseAllCommand = new DelegateCommand<object>(CollapseAllState);
            SelectAllCommand = new DelegateCommand<object>(SelectAll);
            DeselectAllCommand = new DelegateCommand<object>(DeselectAll);
        }

        /// <summary>
        /// Called when [processor system selected].
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            // Only raises notifications; the view re-reading these properties is what makes it
            // pick up the newly selected system.
            RaisePropertyChangedEvent("AreasCollectionView");
            RaisePropertyChangedEvent("DomainModelView");
        }

        /// <summary>
        /// Gets the integration id.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void GenerateIntegrationId(object parameter)
        {
            //// Setting the state to oppsoite state
            DomainControlModelViewBase domainControlModelView = null;
            bool oldValue = false;
            // Sensor event handlers take their own branch. In it domainControlModelView stays
            // null, so the shade-group follow-up at the end never runs for them.
            if (parameter is SensorEventHandlerModelView)
            {
                // Scenario : Sensor Event Handler BusinessRule
                SensorEventHandlerModelView sensorEventHandlerModelView = parameter as SensorEventHandlerModelView;
                oldValue = sensorEventHandlerModelView.HasIntegrationId;
                try
                {
                    // A business rule may refuse the change by throwing PreValidationException.
                    // The handler re-raises the type change so the view rebinds to the model's
                    // actual value, then shows the rule's message.
                    sensorEventHandlerModelView.HasIntegrationId = !oldValue;
                }
                catch (Infrastructure.BusinessRuleFramework.PreValidationException exception)
                {
                    RaisePropertyChangedEvent("SelectedIntegrableObjectType");
                    MessageDialogService.ShowError(exception.Message);
                }
            }
            else
            {
                // Precondition: the parameter is a DomainControlModelViewBase. Otherwise the
                // as-cast yields null and the next line throws.
                domainControlModelView = parameter as DomainControlModelViewBase;
                oldValue = domainControlModelView.HasIntegrationId;
                try
                {
                    domainControlModelView.HasIntegrationId = !oldValue;
                }
                catch (Infrastructure.BusinessRuleFramework.PreValidationException exception)
                {
                    RaisePropertyChangedEvent("SelectedIntegrableObjectType");
                    MessageDialogService.ShowError(exception.Message);
                }
            }

            // Comparing with oldValue separates a refused toggle from one that went through; the
            // follow-up runs only when the flag really changed.
            if (domainControlModelView != null && domainControlModelView.HasIntegrationId != oldValue)
            {
                DomainObjectModelViewBase parentModelView = domainControlModelView.ParentModelView;
                // Shade-group propagation applies only to items whose parent is an AreaModelView.
                if (!(parentModelView is ProcessorSystemModelView) && !(parentModelView is DomainModelView) && parentModelView is AreaModelView)
                {
                    ShadeGroupModelView shadeGroupModelView = parameter as ShadeGroupModelView;
                    if (shadeGroupModelView != null)
                    {
                        bool hasId = shadeGroupModelView.HasIntegrationId;
                        // Pushes the group's new value to the shades in the group, so the group
                        // and its shades gain or lose IDs together.
                        AreaModelView.ResetIntegrationIdForAllShadesInShadeGroup(shadeGroupModelView, hasId);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the integration id for all child integrable items.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void GenerateIntegrationIdForAllChildIntegrableItems(object parameter)
        {
            bool setIntegrationId = false;
            // The parameter must be an area; the direct cast throws InvalidCastException for
            // anything else.
            AreaModelView selectedAreaModelView = (AreaModelView)parameter;
            // Each case sets setIntegrationId when the number of descendants of the chosen type
            // exceeds the number already carrying an ID, meaning at least one still lacks one. A
            // flag derived from it is then handed to the area's reset. Example for devices: 5
            // devices with 3 IDs gives 5 > 3, so all get IDs; 5 of 5 gives false, so all are
            // cleared. Types without a case, such as Timeclocks and Variables, change nothing.
            switch (selectedIntegrableObjectType)
            {
                case IntegrableObjectType.Zones:
                    if (selectedAreaModelView.DescendantOnlyZones.Count > selectedAreaModelView.DescendantIntegrationIDZoneCount)
                    {
                        setIntegrationId = true;
                    }
                    selectedAreaModelView.ResetIntegrationId(ObjectType.Zone, !setIntegrationId);
                    break;
                case IntegrableObjectType.Shades:
                    if (selectedAreaModelView.DescendantInstanceAndNormalAreasShadeGroups.Count > selectedAreaModelView.DescendantIntegrationIDShadeGroupCount)
                    {
                        setIntegrationId = true;
                    }
                    selectedAreaModelView.ResetIntegrationId(ObjectType.ShadeGroup, setIntegrationId);
                    break;
                case IntegrableObjectType.AreaScenes:
                    if (selectedAreaModelView.DescendantAreaScenes.Count > selectedAreaModelView.DescendantIntegrationIDAreaSceneCount)
                    {
                        setIntegrationId = true;
                    }
                    selectedAreaModelView.ResetIntegrationId(ObjectType.AreaScene, setIntegrationId);
                    break;
                case IntegrableObjectType.Devices:
                    // The device counts leave out HVAC components, which have their own case and
                    // reset method below.
                    if (selectedAreaModelView.DescendantDeviceWithoutHvacComponentCount > selectedAreaModelView.DescendantIntegrationIDDeviceCount)
                    {
                        setIntegrationId = true;
                    }
                    selectedAreaModelView.ResetIntegrationId(ObjectType.Device, setIntegrationId);
                    //// If update operation was not performed, then raise property changed event as well.
                    if (!setIntegrationId && selectedAreaModelView.DescendantIntegrationIDDeviceCount > 0)
                    {
                        selectedAreaModelView.OnPropertyChanged("DescendantIntegrationIDDeviceCount");
                    }
                    break;
                case IntegrableObjectType.Areas:
                    // Only leaf areas are counted, because the Areas type treats leaf areas as the
                    // integrable items.
                    if (selectedAreaModelView.DescendantLeafAreaCount > selectedAreaModelView.DescendantIntegrationIDAreaCount)
                    {
                        setIntegrationId = true;
                    }
                    selectedAreaModelView.ResetIntegrationId(ObjectType.Area, setIntegrationId);
                    break;
                case IntegrableObjectType.HVACComponent:
                    if (selectedAreaModelView.DescendantHvacComponentCount > selectedAreaModelView.DescendantIntegrationIDHvacComponentCount)
                    {
                        setIntegrationId = true;
                    }
                    selectedAreaModelView.ResetIntegrationIdForHvacComponent(setIntegrationId);
                    break;
                case IntegrableObjectType.ThermostatMode:
                    if (selectedAreaModelView.DescendantThermostatModeComponentCount > selectedAreaModelView.DescendantIntegrationIDThermostatModeComponentCount)
                    {
                        setIntegrationId = true;
                    }
                    selectedAreaModelView.ResetIntegrationId(ObjectType.SensorModeManager, setIntegrationId);
                    break;
                case IntegrableObjectType.PartitionWalls:
                    if (selectedAreaModelView.DescendantPartitionWallCount > selectedAreaModelView.DescendantIntegrationIDPartitionWallsCount)
                    {
                        setIntegrationId = true;
                    }
                    selectedAreaModelView.ResetIntegrationId(ObjectType.PartitionWall, setIntegrationId);
                    break;
                case IntegrableObjectType.Sequences:
                    if (selectedAreaModelView.DescendantSequenceCount > selectedAreaModelView.DescendantIntegrationIDSequenceCount)
                    {
                        setIntegrationId = true;
                    }
                    selectedAreaModelView.ResetIntegrationId(ObjectType.Sequence, setIntegrationId);
                    break;
            }
            // The type change is raised only when IDs were being set; it makes the view re-read
            // the tree for the chosen type.
            if (setIntegrationId)
            {
                RaisePropertyChangedEvent("SelectedIntegrableObjectType");
            }
        }

        /// <summary>
        /// Space key pressed.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected override void SpaceKeyPressed(object parameter)
        {
            // Direct cast: every parameter, area or not, must be a DomainControlModelViewBase or
            // an InvalidCastException is thrown here.
            DomainControlModelViewBase domainControlModelView = (DomainControlModelViewBase)parameter;
            if (parameter is AreaModelView)
            {
                AreaModelView areaModelView = (AreaModelView)parameter;
                // An area gets the bulk toggle over its descendants unless the Areas type is
                // selected and the area is a leaf. In that case the area is itself the item being
                // toggled and is handled like any non-area item.
                if ((SelectedIntegrableObjectType != IntegrableObjectType.Areas) || (SelectedIntegrableObjectType == IntegrableObjectType.Areas && areaModelView.IsLeaf == false))
                {
                    GenerateIntegrationIdForAllChildIntegrableItems(parameter);
                }
                else
                {
                    domainControlModelView.HasIntegrationId = !domainControlModelView.HasIntegrationId;
                    GenerateIntegrationId(parameter);
                }
            }
            else
            {
                domainControlModelView.HasIntegrationId = !domainControlModelView.HasIntegrationId;
                GenerateIntegrationId(parameter);
            }
        }

        /// <summary>
        /// Closes the popup.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void CloseOffsetPopup(object parameter)
        {
            // Closes the dialog, then resets the bound offset to 0 and notifies, so the next
            // opening starts from 0.
            ClosePopupView("IntegrationIdOffsetPopUpView");
            OffsetValue = 0; //// default value
            RaisePropertyChangedEvent("OffsetValue");
        }

        /// <summary>
        /// Sets the OffsetValue and close popup.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void SetOffsetValueAndClosePopup(object parameter)
        {
            string param = null;
            // A non-zero bound OffsetValue takes precedence. It is formatted with the current
            // culture, matching the culture Int32.TryParse uses when it reads the string back.
            if (OffsetValue != 0)
            {
                param = OffsetValue.ToString(CultureInfo.CurrentCulture);
                ApplyOffsetValueAndReevaluate(param);
            }
            else if (parameter != null)
            {
                // Falls back to the command parameter's trimmed text. An empty string or exactly
                // "0" closes the popup without applying anything, and a null parameter does the
                // same.
                param = parameter.ToString().Trim();
                if (!string.IsNullOrEmpty(param) && !param.Equals("0"))
                {
                    ApplyOffsetValueAndReevaluate(param);
                }
                else
                {
                    CloseOffsetPopup(parameter);
                }
            }
            else
            {
                CloseOffsetPopup(parameter);
            }
        }

        /// <summary>
        /// Applies the OffsetValue and reevaluate.
        /// </summary>
        /// <param name="parameterValue">Parameter value.</param>
        private void ApplyOffsetValueAndReevaluate(string parameterValue)
        {
            int configuredOffset = 0;
            // Both must hold: the text parses as an Int32 and the manager accepts the offset.
            // Example: an OffsetValue of 5000000000 fails to parse, so the error is shown and the
            // popup stays open with the value kept.
            if (Int32.TryParse(parameterValue, out configuredOffset) && IntegrationIdManager.GetManager().ApplyOffsetToIntegrationIds(configuredOffset))
            {
                // The manager has changed the IDs, so the tree state is recomputed and the type
                // change raised before the offset is recorded as the last valid one.
                ReEvaluateIntegrationIdTree(RootAreaModelView);
                RaisePropertyChangedEvent("SelectedIntegrableObjectType");
                LastValidOffSetValue = configuredOffset;
                // Null is passed because CloseOffsetPopup does not use its parameter; the call
                // closes the dialog and resets OffsetValue to 0.
                CloseOffsetPopup(null); //// Here we need to set OffsetValue to default i.e. 0.
            }
            else
            {
                // On failure nothing is recorded and the popup stays open so the value can be
                // corrected.
                MessageDialogService.ShowError(I18Manager.GetString(I18NStringKey.RTM_INTEGRATION_ID_OFFSET_MSG, CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Show Integration Protocol
        /// </summary>
        /// <param name="parameter">Parameter</param>
        private void ShowIntegrationProtocol(object parameter)
        {
            // The protocol document is a fixed file name in the application's read-only files
            // folder, launched with the shared utility.
            string fileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, "IntegrationInfo.pdf");
            QuantumResiUtilities.LaunchSelectedFile(fileName, true);
        }

        /// <summary>
        /// Opens the integration id offset popup.
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        private void OpenIntegrationIdOffsetPopup(object parameter)
        {
            DialogHandle dialogHandle = PrepareDialog("IntegrationIdOffsetPopUpView");
            // The buttons' commands and the range text are re-announced before the dialog is
            // shown, so its bindings pick up current values.
            RaisePropertyChangedEvent("OffsetPopupCancelCommand");
            RaisePropertyChangedEvent("OffsetPopupOkCommand");
            RaisePropertyChangedEvent("IntegrationIdRangeString");
            ShowViewAsModalDialog(dialogHandle, I18Manager.GetString(I18NStringKey.RTM_ENTER_INTEGRATION_ID_OFFSET, null));
        }

        /// <summary>
        /// Expands all state.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void ExpandAllState(object args)
        {
            ToggleExpandCollapseState(true, RootAreaModelView.AreaModelViewCollection);
        }

        /// <summary>
        /// Recursive walk that applies one expanded state to every area in the given collection and
        /// to all their descendants.
        /// </summary>
        private void ToggleExpandCollapseState(bool newState, AreaModelViewCollection areaModelViewCollection)
        {
            foreach (AreaModelView areaModelView in areaModelViewCollection)
            {
                // IsExpanded is indexed by this view model's UIContext, so expanding here leaves
                // the same area's state in other contexts untouched.
                areaModelView.IsExpanded[UIContext] = newState;
                // Recursion goes only into non-leaf areas; leaves are set but not descended into.
                if (areaModelView.IsLeaf == false)
                {
                    ToggleExpandCollapseState(newState, areaModelView.AreaModelViewCollection);
                }
            }
        }

        /// <summary>
        /// Collapses all state.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void CollapseAllState(object args)
        {
            ToggleExpandCollapseState(false, RootAreaModelView.AreaModelViewCollection);
        }

        /// <summary>
        /// Selects all deselects all.
        /// </summary>
        /// <param name="updatedIntegrationIdValue">if set to <c>true</c> [updated state].</param>
        private void SelectAllDeselectAll(bool updatedIntegrationIdValue)
        {
            // Starts from the root area exposed by ProjectModelView for every type.
            AreaModelView rootAreaModelView = ProjectModelView.RootAreaModelView;
            // Area-based types are reset through the root area in one call. Timeclocks and
            // Variables are not held in the area tree, so they are toggled item by item through
            // SetHasIntegrationIdProperty.
            switch (selectedIntegrableObjectType)
            {
                case IntegrableObjectType.Zones:
                    rootAreaModelView.ResetIntegrationId(ObjectType.Zone, !updatedIntegrationIdValue);
                    break;

                case IntegrableObjectType.AreaScenes:
                    rootAreaModelView.ResetIntegrationId(ObjectType.AreaScene, updatedIntegrationIdValue);
                    break;

                case IntegrableObjectType.Shades:
                    rootAreaModelView.ResetIntegrationId(ObjectType.ShadeGroup, updatedIntegrationIdValue);
                    break;

                case IntegrableObjectType.Devices:
                    rootAreaModelView.ResetIntegrationId(ObjectType.Device, updatedIntegrationIdValue);
                    break;

                case IntegrableObjectType.Areas:
                    rootAreaModelView.ResetIntegrationId(ObjectType.Area, updatedIntegrationIdValue);
                    break;

                case IntegrableObjectType.HVACComponent:
                    rootAreaModelView.ResetIntegrationIdForHvacComponent(updatedIntegrationIdValue);
                    break;

                case IntegrableObjectType.ThermostatMode:
                    rootAreaModelView.ResetIntegrationId(ObjectType.SensorModeManager, updatedIntegrationIdValue);
                    break;

                case IntegrableObjectType.PartitionWalls:
                    rootAreaModelView.ResetIntegrationId(ObjectType.PartitionWall, updatedIntegrationIdValue);
                    break;

                case IntegrableObjectType.Sequences:
                    rootAreaModelView.ResetIntegrationId(ObjectType.Sequence, updatedIntegrationIdValue);
                    // Sequences held at the root-parent level are outside the area tree, so after
                    // the area reset they are brought to the target value one by one.
                    foreach (SequenceModelView sequenceItem in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.SequenceModelViewCollection)
                    {
                        SetHasIntegrationIdProperty(sequenceItem, updatedIntegrationIdValue);
                    }
                    break;

                case IntegrableObjectType.Timeclocks:
                    // The collection used leaves out vacation-mode timeclocks, so those are never
                    // changed here.
                    foreach (TimeClockModelView timeClockItem in DomainModelView.TimeClockModelViewCollectionWithoutVacationMode)
                    {
                        SetHasIntegrationIdProperty(timeClockItem, updatedIntegrationIdValue);
                    }
                    break;

                case IntegrableObjectType.Variables:
                    // As with timeclocks, vacation-mode variables are excluded by the collection
                    // used.
                    foreach (VariableModelView variableItem in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode)
                    {
                        SetHasIntegrationIdProperty(variableItem, updatedIntegrationIdValue);
                    }
                    break;
            }
        }

        /// <summary>
        /// Deselects all.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void DeselectAll(object args)
        {
            SelectAllDeselectAll(false);
        }

        /// <summary>
        /// Selects all.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void SelectAll(object args)
        {
            SelectAllDeselectAll(true);
        }

        /// <summary>
        /// Sets has integration id property.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="isSelectAllClicked">Object.</param>
        private void SetHasIntegrationIdProperty(DomainControlModelViewBase obj, bool isSelectAllClicked)
        {
            DomainControlModelViewBase domainControlModelView = obj;
            // Only items whose flag differs from the target are passed on. GenerateIntegrationId
            // flips the flag, so calling it for an item that already matches would undo it.
            // Example: select-all over flags [true, false] calls it only for the second item.
            if (isSelectAllClicked != domainControlModelView.HasIntegrationId)
            {
                GenerateIntegrationId(obj);
            }
        }

        /// <summary>
        /// Gets the type of the integrable object.
        /// </summary>
        /// <returns>List of IntegrableObjectType enums</returns>
        private static List<IntegrableObjectType> GetIntegrableObjectTypeList()
        {
            // Builds a new list on every call and replaces the cached static reference with it.
            integrableObjectTypeList = new List<IntegrableObjectType>();
            // Starts from every value of the enum, in declaration order.
            foreach (var value in Enum.GetValues(typeof(IntegrableObjectType)))
            {
                integrableObjectTypeList.Add((IntegrableObjectType)value);
            }

            // For QuantumResi or RadioRa3 product types, ThermostatMode is removed from the
            // offered types.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                integrableObjectTypeList.Remove(IntegrableObjectType.ThermostatMode);
            }
            return integrableObjectTypeList;
        }

        /// <summary>
        /// Re evaluates all the items with integration id for area.
        /// </summary>
        /// <param name="parentAreaModelView"> The parent area model view </param>
        private void ReEvaluateIntegrationIdTree(AreaModelView parentAreaModelView)
        {
            // Walks the given area's templated and non-templated child areas, evaluating each for
            // the chosen type.
            foreach (AreaModelView areaModelView in parentAreaModelView.TemplatedAndNonTemplatedAreaCollection)
            {
                ReEvaluateIntegrationIdForArea(areaModelView, selectedIntegrableObjectType);
                // A resolved true or false is copied to every descendant area without evaluating
                // them. Only an undecided (null) non-leaf area is descended into, so that each of
                // its children gets its own value.
                if (areaModelView.IsIntegrationIdExists != null)
                {
                    ReSetIntegrationIdOfNonLeafArea(areaModelView, (bool)areaModelView.IsIntegrationIdExists);
                }
                else if (areaModelView.IsLeaf != true)
                {
                    ReEvaluateIntegrationIdTree(areaModelView);
                }
            }
        }

        /// <summary>
        /// Recursive walk that writes one tri-state value into every descendant area of the given
        /// area.
        /// </summary>
        private void ReSetIntegrationIdOfNonLeafArea(AreaModelView areaModelView, bool isIntegrationIdExists)
        {
            foreach (AreaModelView childareaModelView in areaModelView.AreaModelViewCollection)
            {
                // Overwrites each descendant's value with the parent's, so a fully covered or
                // fully empty branch shows uniformly.
                childareaModelView.IsIntegrationIdExists = isIntegrationIdExists;
                if (childareaModelView.IsLeaf != true)
                {
                    ReSetIntegrationIdOfNonLeafArea(childareaModelView, isIntegrationIdExists);
                }
            }
        }

        /// <summary>
        /// Re evaluates integration id for area.
        /// </summary>
        /// <param name="areaModelView">The area model view.</param>
        /// <param name="integrableObjectType">The integrable object type.</param>
        private void ReEvaluateIntegrationIdForArea(AreaModelView areaModelView, IntegrableObjectType integrableObjectType)
        {
            // A leaf area is evaluated directly from its own items and needs no roll-up.
            if (areaModelView.IsLeaf == true)
            {
                areaModelView.IsIntegrationIdExists = ResetIntegrationId(areaModelView, integrableObjectType);
                return;
            }

            // Starts at false, so a non-leaf area with no counted leaf reports false.
            bool? areaHasIntegrationId = false;
            bool isFirstTimeResetIntegrationId = false;
            int leafAreaIteration = 0;
            // Instance areas are excluded, and ToList snapshots the filtered leaves before
            // iterating.
            foreach (AreaModelView childareaModelView in areaModelView.ChildLeafAreaModelViewList.Where(a => !a.IsInstanceArea).ToList())
            {
                // For Devices, leaves with no integrable device are skipped so they do not count
                // as false; ShadeGroups likewise skips leaves without shade groups.
                if (integrableObjectType == IntegrableObjectType.Devices)
                {
                    bool deviceFound = false;
                    foreach (DeviceModelViewBase childDevice in childareaModelView.DeviceModelViewCollection)
                    {
                        if (childDevice.IsIntegrableDevice)
                        {
                            deviceFound = true;
                            break;
                        }
                    }

                    if (deviceFound == false)
                    {
                        continue;
                    }
                }
                else if (integrableObjectType == IntegrableObjectType.Shades)
                {
                    if (childareaModelView.DescendantShadeGroupsCollection.Count == 0)
                    {
                        continue;
                    }
                }

                areaHasIntegrationId = ResetIntegrationId(childareaModelView, integrableObjectType);
                // A partially covered leaf makes the whole area partial, so the loop stops early
                // with null.
                if (areaHasIntegrationId == null)
                {
                    break;
                }

                // The first counted leaf fixes the reference value; leafAreaIteration only ensures
                // this happens once.
                if (leafAreaIteration == 0)
                {
                    isFirstTimeResetIntegrationId = (bool)areaHasIntegrationId;
                    leafAreaIteration++;
                }

                // Any later leaf that disagrees makes the area partial. Example: leaves true,
                // true, false give null at the third leaf; all true gives true.
                if (isFirstTimeResetIntegrationId != (bool)areaHasIntegrationId)
                {
                    areaHasIntegrationId = null;
                    break;
                }
            }

            areaModelView.IsIntegrationIdExists = areaHasIntegrationId;
        }

        /// <summary>
        /// Resets the integration id.
        /// </summary>
        /// <param name="areaModelView">The area model view.</param>
        /// <param name="integrableObjectType">Type of the integrable object.</param>
        private bool? ResetIntegrationId(AreaModelView areaModelView, IntegrableObjectType integrableObjectType)
        {
            // hasAllIntegrationId starts true and is cleared by the first item without an ID;
            // hasPartialIntegrationId is set by any item that has one.
            bool hasAllIntegrationId = true;
            bool hasPartialIntegrationId = false;
            switch (integrableObjectType)
            {
                case IntegrableObjectType.Shades:
                    // An empty collection of the chosen type counts as false, not as fully
                    // covered.
                    if (areaModelView.DescendantShadeGroupsCollection.Count == 0)
                    {
                        hasAllIntegrationId = false;
                    }
                    else
                    {
                        foreach (ShadeGroupModelView shadeGroup in areaModelView.DescendantShadeGroupsCollection)
                        {
                            if (shadeGroup.HasIntegrationId == false)
                            {
                                if (hasAllIntegrationId)
                                {
                                    hasAllIntegrationId = false;
                                }
                            }
                            else
                            {
                                hasPartialIntegrationId = true;
                            }
                        }
                    }

                    break;
                case IntegrableObjectType.Devices:
                    if (areaModelView.DeviceModelViewCollection.Count == 0)
                    {
                        hasAllIntegrationId = false;
                    }
                    else
                    {
                        foreach (DeviceModelViewBase deviceItem in areaModelView.DeviceModelViewCollection)
                        {
                            // Devices that are not integrable are ignored by both flags.
                            if (deviceItem.IsIntegrableDevice == true)
                            {
                                if (deviceItem.HasIntegrationId == false)
                                {
                                    if (hasAllIntegrationId)
                                    {
                                        hasAllIntegrationId = false;
                                    }
                                }
                                else
                                {
                                    hasPartialIntegrationId = true;
                                }
                            }
                        }
                    }

                    break;
                case IntegrableObjectType.Areas:
                    // For Areas, the area's own flag is the only item considered.
                    if (areaModelView.HasIntegrationId == false)
                    {
                        if (hasAllIntegrationId)
                        {
                            hasAllIntegrationId = false;
                        }
                    }
                    else
                    {
                        hasPartialIntegrationId = true;
                    }

                    break;
                case IntegrableObjectType.Zones:
                    if (areaModelView.ZoneModelViewCollection.Count == 0)
                    {
                        hasAllIntegrationId = false;
                    }
                    else
                    {
                        foreach (ZoneModelView zoneModelView in areaModelView.ZonesCollection)
                        {
                            if (zoneModelView.HasIntegrationId == false)
                            {
                                if (hasAllIntegrationId)
                                {
                                    hasAllIntegrationId = false;
                                }
                            }
                            else
                            {
                                hasPartialIntegrationId = true;
                            }
                        }
                    }

                    break;
                case IntegrableObjectType.AreaScenes:
                    // Scenes are evaluated with LINQ All and Any over the area's scene collection.
                    hasAllIntegrationId = areaModelView.SceneModelViewCollection.Any() && areaModelView.SceneModelViewCollection.All(sceneModelView => sceneModelView.HasIntegrationId);
                    hasPartialIntegrationId = areaModelView.SceneModelViewCollection.Any(sceneModelView => sceneModelView.HasIntegrationId);
                    break;
                case IntegrableObjectType.ThermostatMode:
                    if (areaModelView.SensorModeManagerCollection.Count == 0)
                    {
                        hasAllIntegrationId = false;
                    }
                    else
                    {
                        foreach (SensorEventHandlerModelView sensorEventHandlerModelView in areaModelView.SensorModeManagerCollection)
                        {
                            if (sensorEventHandlerModelView.HasIntegrationId == false)
                            {
                                if (hasAllIntegrationId)
                                {
                                    hasAllIntegrationId = false;
                                }
                            }
                            else
                            {
                                hasPartialIntegrationId = true;
                            }
                        }
                    }

                    break;
                case IntegrableObjectType.Sequences:
                    if (areaModelView.SequenceModelViewCollection.Count == 0)
                    {
                        hasAllIntegrationId = false;
                    }
                    else
                    {
                        foreach (SequenceModelView sequenceModelView in areaModelView.SequenceModelViewCollection)
                        {
                            if (sequenceModelView.HasIntegrationId == false)
                            {
                                if (hasAllIntegrationId)
                                {
                                    hasAllIntegrationId = false;
                                }
                            }
                            else
                            {
                                hasPartialIntegrationId = true;
                            }
                        }
                    }

                    break;
            }

            // Maps the flags to the tri-state value: all covered gives true, some gives null, none
            // gives false. Example: 3 sequences, 2 with IDs: hasAll false, hasPartial true, so
            // null, shown as partial.
            bool? result = false;
            if (hasAllIntegrationId)
            {
                result = true;
            }
            else if (hasPartialIntegrationId)
            {
                result = null;
            }
            else
            {
                result = false;
            }

            return result;
        }
    }
}
