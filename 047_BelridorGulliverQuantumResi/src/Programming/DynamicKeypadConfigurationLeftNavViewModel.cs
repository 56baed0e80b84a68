/*
 * Drives the left-hand tree of the keypad configuration screen. When an ObjectSelectedEvent names
 * a DynamicKeypadModelView, that keypad becomes current, the area containing it becomes the
 * selected area, and a startup page is chosen if none is set. Toggling a leaf area either adds a
 * touchscreen area UI for it or, after a Yes/No/Cancel prompt, removes the existing one, then
 * brings the startup page, the global function group and the Programming selection back into line.
 * Every area selection is mirrored onto the matching area UIs in the detail view's context and
 * republished as an ObjectSelectedEvent. Failed or declined toggles are signalled through
 * IsAreaAssignmentFailure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary> 
    /// This class contains all properties and properties changed methods of the DynamicKeypadConfigurationLeftNavView.
    /// </summary>
    public class DynamicKeypadConfigurationLeftNavViewModel : ViewModelBase
    {
        #region Instance Variable(s)

        /// <summary>
        /// The keypad being configured. It is set only by SetCurrentDynamicKeypad and stays null
        /// until a matching ObjectSelectedEvent arrives.
        /// </summary>
        private DynamicKeypadModelView selectedDynamicKeypad;
        private AreaModelView selectedAreaModel = null;
        /// <summary>
        /// Backing flag for IsAreaAssignmentFailure; this class only ever sets it to true.
        /// </summary>
        private bool isAreaAssignmentFailure = false;

        #endregion

        #region Protected Method(s)

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // The toggle command is enabled only for leaf areas, as CanAssociateArea decides. The
            // other two commands have no CanExecute and are always enabled.
            AssociateTouchScreenAreaUserInterfaceCommand = new DelegateCommand<AreaModelView>(ToggleAreaAssociation, CanAssociateArea);
            SelectedAreaChangedCommand = new DelegateCommand<AreaModelView>(SelectedAreaChanged);
            StartupPageChangedCommand = new DelegateCommand<DomainObjectModelViewBase>(StartupPageChanged);
        }

        /// <summary>
        /// Configures the EventSubscription.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only selections that carry a DynamicKeypadModelView in the DynamicKeypad context
            // switch the current keypad. The area selections this class publishes carry an
            // AreaModelView, so they fail this filter and do not loop back here.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>((args) =>
            {
                SetCurrentDynamicKeypad(args);
            },
            (args) =>
            {
                return args.Data is DynamicKeypadModelView && args.UIContext == QuantumResiUIContext.DynamicKeypad;
            }, false);

            //Configuring the UI communication to change starup page of dynamickeypad.
            SubscribeToUICommunicationEvent<UICommunicationEvent>((args) =>
            {
                // Any startup-page update request from the detail view's context resets the
                // startup page to the first area UI; the request's own data is not read.
                SetStartupPage(args);
            },
            QuantumResiUICommunicationType.DynamicKeypadStartupPageUpdateRequest, (args) =>
            {
                return args.UIContext == QuantumResiUIContext.DynamicKeypadDetailView;
            }, false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the collection of area model view.
        /// </summary>
        public ICollection AreasCollectionView
        {
            //this area will allow the association of user interface in any leaf area.
            get { return Belridor.Gulliver.QuantumResi.Common.ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection; }
        }
        
        /// <summary>
        /// Raises change notification only when a different keypad reference is assigned.
        /// </summary>
        public DynamicKeypadModelView DynamicKeypad
        {
            get { return this.selectedDynamicKeypad; }
            private set
            {
                if (value != this.selectedDynamicKeypad)
                {
                    this.selectedDynamicKeypad = value;
                    OnPropertyChanged("DynamicKeypad");
                }
            }
        }

        /// <summary>
        /// Setting a new area runs a fixed sequence: clear the old area's IsSelected flag for this
        /// UIContext, set the flag on the new one, mirror the change onto the keypad's area UIs,
        /// then publish an ObjectSelectedEvent. Assigning the same area again does nothing. Null is
        /// accepted and is published as the selection.
        /// </summary>
        internal AreaModelView SelectedAreaModelView
        {
            get { return this.selectedAreaModel; }

            private set
            {
                if (value != this.selectedAreaModel)
                {
                    // Kept so that SetSelectedTouchScreenAreaUserInterface can deselect the UIs of
                    // the area being left.
                    AreaModelView oldAreaModelView = this.selectedAreaModel;
                    
                    if (this.selectedAreaModel != null)
                    {
                        this.selectedAreaModel.IsSelected[this.UIContext] = false;
                    }

                    this.selectedAreaModel = value;

                    if (this.selectedAreaModel != null)
                    {
                        this.selectedAreaModel.IsSelected[this.UIContext] = true;
                    }

                    SetSelectedTouchScreenAreaUserInterface(oldAreaModelView);

                    UIEventArgs args = new UIEventArgs(this.UIContext, this.selectedAreaModel);
                    // Published only after the flags are updated, so listeners see the new
                    // selection already applied.
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                }
            }
        }

        /// <summary>
        /// Only assigning true raises PropertyChanged, and it does so even when the flag is already
        /// true, so each failure is signalled again. Assigning false is stored without
        /// notification.
        /// </summary>
        public bool IsAreaAssignmentFailure
        {
            get { return this.isAreaAssignmentFailure; }

            private set
            {
                this.isAreaAssignmentFailure = value;

                if (this.isAreaAssignmentFailure)
                {
                    OnPropertyChanged("IsAreaAssignmentFailure");
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the command for making a user interface page associated to the
        /// selected area.
        /// </summary>
        public ICommand AssociateTouchScreenAreaUserInterfaceCommand { private set; get; }

        /// <summary>
        /// Gets the command that handles selected area change (from the area tree view).
        /// </summary>
        public ICommand SelectedAreaChangedCommand { private set; get; }

        /// <summary>
        /// Gets the command that handles the change of the startup page indicator.
        /// </summary>
        public ICommand StartupPageChangedCommand { private set; get; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Determines whether the specified area can associate to the Dynamic Keypad.
        /// </summary>
        /// <param name="area">The area to determine for asociation.</param>
        /// <returns>Boolean indicating whether the specified area can associate to the Dynamic Keypad.</returns>
        private bool CanAssociateArea(AreaModelView area)
        {
            // area won't be null; but an extra check to guard against weirdness
            return (area != null && area.IsLeaf);
        }

        /// <summary>
        /// Toggles the area association (adds or removes the touchscreen UI to/from the selected area).
        /// </summary>
        private void ToggleAreaAssociation(AreaModelView area)
        {
            // Selecting the area first publishes it and updates the detail-view selection before
            // any add or remove takes place.
            this.SelectedAreaModelView = area;

            // A match means the area already has a UI on this keypad, so the toggle removes it.
            // When the loop finds no match, the code after it adds a UI.
            foreach (TouchscreenAreaUserInterfaceModelView tsAreaUserInterface in this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection)
            {
                if (tsAreaUserInterface.AreaAssignedTo == area)
                {
                    string i18nConfirmationMessage = VisualIdManager.GetManager().GetString(I18NStringKey.UnassignAreaUiStringId);
                    // Only Yes removes the UI. No and Cancel both leave it in place and raise the
                    // failure flag.
                    if (this.MessageDialogService.ShowYesNoCancel(i18nConfirmationMessage, CustomDialogIcons.Question) == CustomDialogResults.Yes)
                    {
                        area.UnassignTouchscreenAreaUserInterface(tsAreaUserInterface);

                        //if start up page is removed, update it to first available area in ui.
                        if (this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.StartupPage == null)
                        {
                            UpdateStartupPageToFirstArea(this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView);
                        }
                    }
                    else
                    {
                        this.IsAreaAssignmentFailure = true;
                    }

                    //System must have one global pick which is extra page created when area is added first time.
                    if (this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection.Count == 0)
                    {
                        // This check runs whatever the user answered: once the last area UI is
                        // gone, the global function group is deleted as well.
                        this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.DeleteGlobalFunctionGroup();
                    }

                    // if $not_assigned page exists. Select it when current keypad does not have any pages
                    if (this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TotalKeypadUserInterfacePages == 0 &&
                        this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection.Count > 0)
                    {
                        (this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection[0]).IsSelected[UIContext.Programming] = true;
                    }    
                    
                    // Returning inside the loop skips the add path and ends enumeration right
                    // after the unassignment may have changed the collection.
                    return;
                }
            }

            try
            {
                // The count is read before the add so it reflects the keypad as it was, and 0
                // means this area brings the first non-energy pages. For example, a keypad holding
                // only energy pages reports 0, so the new first keypad page is selected and the
                // startup page is set. With 3 such pages already present, nothing is selected.
                int totalKpPagesWithOutEnergyPages = this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TotalPagesCountExcludingEnergy;
                // automatically create the corresponding touchscreen UI for this area
                var areaUserInterface = this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.AddNewTouchScreenAreaUserInterfaceModelView(area);

                // Select the first page to edit
                if (totalKpPagesWithOutEnergyPages == 0)
                {
                    (areaUserInterface.TouchScreenFunctionGroupModelViewCollection[0].TouchScreenKeypadUserInterfaceModelViewCollection[0]).IsSelected[UIContext.Programming] = true;
                    // The startup page goes to the first entry of the area UI collection. That
                    // entry is not necessarily the area just added when other area UIs already
                    // exist.
                    UpdateStartupPageToFirstArea(this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView);
                }
            }
            catch (PreValidationException exception)
            {
                // Only PreValidationException is caught: its message is shown and the failure flag
                // is raised. Any other exception leaves this method.
                this.MessageDialogService.ShowError(exception.Message);
                this.IsAreaAssignmentFailure = true;
            }

        }

        /// <summary>
        /// Handles the event when the selected area is changed.
        /// </summary>
        /// <param name="area">The selected area.</param>
        private void SelectedAreaChanged(AreaModelView area)
        {
            // Routes tree selection through the property setter so that the selection flags and
            // the published event stay in step.
            this.SelectedAreaModelView = area;
        }

        /// <summary>
        /// Handles the event when the startup page is changed.
        /// </summary>
        /// <param name="startupPage">The item corresponding to the page which is the startup page.</param>
        private void StartupPageChanged(DomainObjectModelViewBase startupPage)
        {
            // update the startup page for the Dynamic Keypad
            this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.StartupPage = startupPage;
        }

        /// <summary>
        /// Updates the startup page for dynamic keypad to first area in ui.
        /// </summary>
        /// <param name="parameter">The ui communication event arguments</param>
        private void SetStartupPage(object parameter)
        {
            // The event argument is ignored. The startup page is always reset to the first area
            // UI, or left unchanged when there are none.
            TouchscreenDeviceUserInterfaceModelView tsDeviceUserInterface = this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView;
            UpdateStartupPageToFirstArea(tsDeviceUserInterface);
        }

        /// <summary>
        /// Handles the event that the Dynamic Keypad is selected.
        /// </summary>
        /// <param name="args">The P21 UI framework event arguments.</param>
        private void SetCurrentDynamicKeypad(UIEventArgs args)
        {
            // DynamicKeypad must be set before the area, because the area setter walks this
            // keypad's area UIs. The subscription filter guarantees that a keypad is what arrives
            // here.
            this.DynamicKeypad = args.Data as DynamicKeypadModelView;
            // The selected area becomes the keypad's Area ancestor, and the setter also publishes
            // that area as selected.
            this.SelectedAreaModelView = (AreaModelView)this.DynamicKeypad.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area);

            // An existing startup page is kept. A new one is chosen only when none is set and at
            // least one area UI exists.
            if (this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.StartupPage == null &&
                this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection.Count > 0)
            {
                UpdateStartupPageToFirstArea(this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView);
            }
        }

        /// <summary>
        /// Updates the startup page of the touchscreen user interface to the first
        /// area in the area user interface collection.
        /// </summary>
        /// <param name="tsDeviceUserInterface">The touchscreen device user interface;
        /// the Dynamic Keypad must have at least one touchscreen area user interface.</param>
        private void UpdateStartupPageToFirstArea(TouchscreenDeviceUserInterfaceModelView tsDeviceUserInterface)
        {
            // With no area UIs the startup page is left as it is, so callers may invoke this
            // without checking the count first.
            if (tsDeviceUserInterface.TouchScreenAreaUserInterfaceModelViewCollection.Count > 0)
            {
                TouchscreenAreaUserInterfaceModelView inaugADeviceUIAreaModelView = tsDeviceUserInterface.TouchScreenAreaUserInterfaceModelViewCollection[0];
                tsDeviceUserInterface.StartupPage = inaugADeviceUIAreaModelView;
                // The chosen page is also marked selected in this view's UIContext.
                tsDeviceUserInterface.StartupPage.IsSelected[this.UIContext] = true;
            }
        }

        /// <summary>
        /// Handles the AreaModelView Change Event
        /// </summary>
        /// <param name="oldValue">The previously selected area.</param>
        private void SetSelectedTouchScreenAreaUserInterface(AreaModelView oldValue)
        {
            // Nothing is mirrored before a keypad is chosen. An area UI is selected in the detail
            // view's context when it is assigned to the new area and deselected when it is
            // assigned to the old one. The setter guarantees the two areas differ, so no UI meets
            // both conditions.
            if (this.DynamicKeypad != null)
            {
                foreach (TouchscreenAreaUserInterfaceModelView inaugADeviceUIAreaModelView in this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection)
                {
                    if (inaugADeviceUIAreaModelView.AreaAssignedTo == this.SelectedAreaModelView)
                    {
                        inaugADeviceUIAreaModelView.IsSelected[QuantumResiUIContext.DynamicKeypadDetailView] = true;
                    }

                    if (inaugADeviceUIAreaModelView.AreaAssignedTo == oldValue)
                    {
                        inaugADeviceUIAreaModelView.IsSelected[QuantumResiUIContext.DynamicKeypadDetailView] = false;
                    }
                }
            }
        }

        #endregion
    }
}
