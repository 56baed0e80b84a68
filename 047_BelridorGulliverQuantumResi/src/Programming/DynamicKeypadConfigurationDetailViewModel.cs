/*
 * Drives the detail panel for one touchscreen keypad configuration, which is loaded when an
 * ObjectSelectedEvent for the DynamicKeypad context delivers a DynamicKeypadModelView. Loading it
 * selects the device's first area, and every selection change goes through
 * SelectedDynamicKeypadElement, which moves the per-context IsSelected flag and also marks the
 * area an area page is assigned to. The commands receive the element they act on as their
 * parameter, except the zones/shades toggle, which works on the current selection. When an include
 * or exclude is refused, the code raises PropertyChanged on the unchanged property so the bound
 * control shows the stored value again. Startup page repair is never done here: after a deletion
 * that may have removed the startup page, a request event is published and its handler chooses the
 * page.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Holds two pieces of state: the keypad configuration being edited and the element selected
    /// inside it. Every command reads or changes these.
    /// </summary>
    public class DynamicKeypadConfigurationDetailViewModel : ViewModelBase
    {
        #region Private Member(s)

        /// <summary>
        /// Stays null until a matching ObjectSelectedEvent arrives. TouchscreenDevice and the
        /// delete/toggle paths dereference it without checks, so those commands need a loaded
        /// keypad.
        /// </summary>
        private DynamicKeypadModelView dynamicKeypad = null;
        /// <summary>
        /// Can hold an area, a keypad or a feature group. While it is held, its IsSelected entry
        /// for this view model's UIContext is true.
        /// </summary>
        private ModelViewBase selectedDynamicKeypadElement = null;

        #endregion

        #region Setup of Commands & EventSubscriptions

        /// <summary>
        /// Each command receives the element it acts on as its parameter. The zones/shades toggle
        /// takes a plain object because it is handed the chosen option value, not an element.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            EditDynamicKeypadElementCommand = new DelegateCommand<ModelViewBase>(EditDynamicKeypadElement);
            SelectDynamicKeypadElementCommand = new DelegateCommand<ModelViewBase>(SelectDynamicKeypadElement);
            UpdateDynamicKeypadElementCommand = new DelegateCommand<ModelViewBase>(UpdateDynamicKeypadElement);
            DeleteDynamicKeypadElementCommand = new DelegateCommand<ModelViewBase>(DeleteDynamicKeypadElement);
            ToggleInclusionOfTouchScreenFunctionGroupCommand = new DelegateCommand<ModelViewBase>(ToggleInclusionOfTouchScreenFunctionGroup);
            AddNewTouchScreenKeypadUserInterfaceCommand = new DelegateCommand<TouchScreenFeatureGroupModelView>(AddNewTouchScreenKeypadUserInterface);
            ToggleInclusionOfZonesOrShadesCommand = new DelegateCommand<object>(ToggleInclusionOfZonesOrShades);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only reacts when the selected object is a DynamicKeypadModelView raised in the
            // DynamicKeypad context. The filter casts every payload to UIEventArgs<object>.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(SetCurrentDynamicKeypad,
                args => (args as UIEventArgs<object>).Data is DynamicKeypadModelView && (args as UIEventArgs<object>).UIContext == QuantumResiUIContext.DynamicKeypad);

            // Only a deselect in the DynamicKeypad context that carries no data passes. Its
            // handler clears the element selection but keeps the loaded keypad.
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(DeselectCurrentDynamicKeypad,
                args => (args as UIEventArgs<object>).UIContext == QuantumResiUIContext.DynamicKeypad && (args as UIEventArgs<object>).Data == null);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Shortcut to the device-level view model used for button and page counts. It throws while
        /// DynamicKeypad is null.
        /// </summary>
        internal TouchscreenDeviceUserInterfaceModelView TouchscreenDevice => this.DynamicKeypad.TouchscreenDeviceUserInterfaceModelView;

        /// <summary>
        /// Builds a new array of every ZonesOptions value on each read.
        /// </summary>
        public Array IncludeZonesOptions => Enum.GetValues(typeof(ZonesOptions));

        public Array IncludeShadesOptions => Enum.GetValues(typeof(ShadesOptions));

        public DynamicKeypadModelView DynamicKeypad
        {
            get
            {
                return this.dynamicKeypad;
            }
            // Assigning the same reference does nothing. SetSelectedDynamicElement runs before the
            // change notification, so listeners already see the first area selected. If the new
            // keypad is null or has no areas, the previous element stays selected.
            private set
            {
                if (value != this.dynamicKeypad)
                {
                    this.dynamicKeypad = value;
                    SetSelectedDynamicElement();
                    OnPropertyChanged("DynamicKeypad");
                }
            }
        }

        public ModelViewBase SelectedDynamicKeypadElement
        {
            get
            {
                return this.selectedDynamicKeypadElement;
            }
            // Assigning the current value does nothing, so SelectArea does not run again.
            // Otherwise the old element loses its IsSelected flag for this context before the new
            // one gains it, so at most one element is flagged by this view model.
            internal set
            {
                if (this.selectedDynamicKeypadElement != value)
                {
                    if (this.selectedDynamicKeypadElement != null)
                    {
                        this.selectedDynamicKeypadElement.IsSelected[this.UIContext] = false;
                    }

                    this.selectedDynamicKeypadElement = value;
                    if (this.selectedDynamicKeypadElement != null)
                    {
                        this.selectedDynamicKeypadElement.IsSelected[this.UIContext] = true;
                    }

                    // Runs after the flag swap. It only acts when the new element is an area.
                    SelectArea();

                    OnPropertyChanged("SelectedDynamicKeypadElement");
                }
            }
        }

        #endregion

        #region ICommands

        public ICommand SelectDynamicKeypadElementCommand { get; private set; }

        public ICommand EditDynamicKeypadElementCommand { get; private set; }

        public ICommand UpdateDynamicKeypadElementCommand { get; private set; }

        public ICommand DeleteDynamicKeypadElementCommand { get; private set; }

        public ICommand ToggleInclusionOfTouchScreenFunctionGroupCommand { get; private set; }

        public ICommand AddNewTouchScreenKeypadUserInterfaceCommand { get; private set; }

        public ICommand ToggleInclusionOfZonesOrShadesCommand { get; private set; }

        #endregion

        #region Command Methods

        /// <summary>
        /// A null parameter is accepted and clears the selection.
        /// </summary>
        private void SelectDynamicKeypadElement(ModelViewBase dynamicKeypadElement)
        {
            SelectedDynamicKeypadElement = dynamicKeypadElement;
        }

        /// <summary>
        /// Feature groups are never put into edit mode, because they are included or excluded
        /// through the toggle instead. Null is ignored. Otherwise the element is selected before it
        /// switches to Edit.
        /// </summary>
        private void EditDynamicKeypadElement(ModelViewBase dynamicKeypadElement)
        {
            if (dynamicKeypadElement != null && !(dynamicKeypadElement is TouchScreenFeatureGroupModelView))
            {
                SelectedDynamicKeypadElement = dynamicKeypadElement;
                SelectedDynamicKeypadElement.Mode = ModelViewModes.Edit;
            }
        }

        /// <summary>
        /// Only an element that is in Edit mode goes back to Display. Elements in any other mode,
        /// and null, are left untouched.
        /// </summary>
        private void UpdateDynamicKeypadElement(ModelViewBase dynamicKeypadElement)
        {
            if (dynamicKeypadElement != null && dynamicKeypadElement.Mode == ModelViewModes.Edit)
            {
                dynamicKeypadElement.Mode = ModelViewModes.Display;
            }
        }

        /// <summary>
        /// Only areas and keypads can be deleted. Feature groups, other element types and null fall
        /// through without effect.
        /// </summary>
        private void DeleteDynamicKeypadElement(ModelViewBase dynamicKeypadElement)
        {
            if (dynamicKeypadElement is TouchscreenAreaUserInterfaceModelView)
            {
                DeleteTouchScreenAreaUserInterface(dynamicKeypadElement as TouchscreenAreaUserInterfaceModelView);
            }
            else if (dynamicKeypadElement is TouchscreenKeypadUserInterfaceModelView)
            {
                DeleteTouchScreenKeypadUserInterface(dynamicKeypadElement as TouchscreenKeypadUserInterfaceModelView);
            }
        }

        /// <summary>
        /// Runs while IsFeatureIncluded still holds the old value, so true means the user is
        /// removing the group and false means adding it. This method sets the new value itself.
        /// </summary>
        private void ToggleInclusionOfTouchScreenFunctionGroup(ModelViewBase dynamicKeypadElement)
        {
            TouchScreenFeatureGroupModelView tsFeatureGroup = dynamicKeypadElement as TouchScreenFeatureGroupModelView;
            if (tsFeatureGroup != null)
            {
                if (tsFeatureGroup.IsFeatureIncluded == true) 
                {
                    //Ask for confirmation before deleting feature group
                    string message = Infrastructure.I18N.VisualIdManager.GetManager().GetString((Infrastructure.I18N.I18NStringKey)VisualIdEnum.DeleteFeatureGroupConfirmationMessage);
                    // Answering No leaves the group included.
                    if(MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question, null, true) == CustomDialogResults.Yes)
                    {
                        tsFeatureGroup.IsFeatureIncluded = false;

                        // Only groups that belong to an area are checked here. If the device has
                        // lost its startup page while the area still has function groups, a new
                        // one is requested. The area's parent is cast directly to the device type.
                        if (tsFeatureGroup.TouchscreenAreaUserInterfaceModelView != null)
                        {
                            TouchscreenAreaUserInterfaceModelView tsAreaModelView = tsFeatureGroup.TouchscreenAreaUserInterfaceModelView;
                            TouchscreenDeviceUserInterfaceModelView tsDeviceModelView = (TouchscreenDeviceUserInterfaceModelView)tsAreaModelView.ParentModelView;
                            if(tsAreaModelView.TouchScreenFunctionGroupModelViewCollection.Count != 0 && tsDeviceModelView.StartupPage == null)
                            {
                                UpdateStartupPage();
                            }
                        }
                    }
                    else
                    {
                        //Any property changed trigger set the value to existing value
                        RunOnUIThreadAsync(() =>
                        {
                            tsFeatureGroup.OnPropertyChanged("IsFeatureIncluded");
                        }, DispatcherPriority.Background);
                        return;
                    }
                }
                else
                {
                     // The count returned for this group is compared below with the device's
                     // button-and-label limit.
                     int totalButtonAndLablesInTSFunctionGroup = this.TouchscreenDevice.GetTotalButtonAndLabelCountForDevice(tsFeatureGroup.TouchscreenFunctionGroupInfo);
                    // A ZoneControl group can only be included when the project has at least one
                    // HVAC zone. Every other group type passes this first check.
                    bool canInclude = (tsFeatureGroup.TouchscreenFunctionGroupInfo.TouchscreenFunctionGroupType == InfoObjects.ModelInfo.TouchscreenFunctionGroupType.ZoneControl) ? ProjectModelView.GetInstance.DomainModelView.AllHVACZoneModelViewCollection.Count > 0 : true;
                    Infrastructure.I18N.I18NStringKey errorMessage = (Infrastructure.I18N.I18NStringKey)VisualIdEnum.FeatureGroupCannotBeIncludedMessage;

                    // Only global groups are checked against the device limit here. Example: a
                    // limit of 50 and a count of 52 refuses inclusion and switches the message to
                    // AddingGlobalTSFuntionGroupMsg.
                    if (canInclude && tsFeatureGroup.TouchscreenFunctionGroupInfo.IsGlobal && this.TouchscreenDevice.MaxNumberOfTouchButtonsAndLabels < totalButtonAndLablesInTSFunctionGroup)
                    {
                        canInclude = false;
                        errorMessage = (Infrastructure.I18N.I18NStringKey)VisualIdEnum.AddingGlobalTSFuntionGroupMsg;
                    }

                    if (canInclude)
                    {
                        // Read before inclusion so the code can tell whether this group gives the
                        // device its first page.
                        int totalPageCount = this.TouchscreenDevice.TotalPagesCountExcludingEnergy;

                        // The IsFeatureIncluded setter can refuse with PreValidationException. The
                        // control is then reverted and the error text shown, and execution still
                        // continues to the page check below.
                        try
                        {
                            tsFeatureGroup.IsFeatureIncluded = true;
                        }
                        catch (Infrastructure.BusinessRuleFramework.PreValidationException ex)
                        {
                            //Any property changed trigger set the value to existing value
                            RunOnUIThreadAsync(() =>
                            {
                                tsFeatureGroup.OnPropertyChanged("IsFeatureIncluded");
                            });

                            MessageDialogService.ShowError(ex.Message);
                        }

                        // If the device had no pages before, a first page is selected. For an
                        // area-level group this is the first keypad in that area; for a
                        // device-level group it is the first zoning-related group.
                        if (totalPageCount == 0)
                        {
                            if (tsFeatureGroup.TouchscreenAreaUserInterfaceModelView != null)
                            {
                                SetFirstKeypadAsSelected(tsFeatureGroup.TouchscreenAreaUserInterfaceModelView);
                            }
                            else if (tsFeatureGroup.TouchscreenDeviceUserInterfaceModelView != null)
                            {
                                SetFirstFunctionGroupAsSelected(tsFeatureGroup.TouchscreenDeviceUserInterfaceModelView);
                            }
                        }
                    }
                    else
                    {
                        // Shown when the zone check or the button limit refused inclusion.
                        string message = Infrastructure.I18N.VisualIdManager.GetManager().GetI18NManager().GetString(errorMessage);
                        MessageDialogService.ShowInformation(message);

                        // Reverts the control so it shows that the group is still excluded.
                        RunOnUIThreadAsync(() =>
                            {
                                tsFeatureGroup.OnPropertyChanged("IsFeatureIncluded");
                            }
                        );

                    }
                }
            }
        }

        /// <summary>
        /// Unlike the include path, this limit applies to every group, global or not, and equality
        /// is allowed. Example: a limit of 40 and a count of 40 adds the keypad.
        /// </summary>
        private void AddNewTouchScreenKeypadUserInterface(TouchScreenFeatureGroupModelView tsFeatureGroup)
        {
            int totalButtonAndLablesInTSFunctionGroup = this.TouchscreenDevice.GetTotalButtonAndLabelCountForDevice(tsFeatureGroup.TouchscreenFunctionGroupInfo);

            if(TouchscreenDevice.MaxNumberOfTouchButtonsAndLabels >= totalButtonAndLablesInTSFunctionGroup)
            {
                try
                {
                    int totalPageCount = this.TouchscreenDevice.TotalPagesCountExcludingEnergy;
                    // The feature group is selected before the keypad is added, so this view
                    // model's selection stays on the group.
                    SelectedDynamicKeypadElement = tsFeatureGroup;

                    TouchscreenKeypadUserInterfaceModelView keypad = tsFeatureGroup.AddNewTouchscreenKeypadUserInterface();
                    if (keypad != null)
                    {
                        // A new keypad opens in Edit mode so it can be named right away.
                        keypad.Mode = ModelViewModes.Edit;
                    }
                    tsFeatureGroup.IsExpanded[UIContext] = true;

                    // When this keypad is the device's first page, it is flagged directly in the
                    // Programming context. SelectedDynamicKeypadElement is not changed.
                    if (totalPageCount == 0 && keypad != null)
                    {
                        keypad.IsSelected[UIContext.Programming] = true;
                    }
                }
                catch (Infrastructure.BusinessRuleFramework.PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
            else
            {
                string message = Infrastructure.I18N.VisualIdManager.GetManager().GetI18NManager().GetString((Infrastructure.I18N.I18NStringKey)VisualIdEnum.AddingGlobalTSFuntionGroupMsg);
                MessageDialogService.ShowInformation(message);
            }
        }

        /// <summary>
        /// Looks only at the first function group. If that group has no keypads, nothing is
        /// selected even when later groups have some.
        /// </summary>
        private void SetFirstKeypadAsSelected(TouchscreenAreaUserInterfaceModelView touchscreenAreaUserInterfaceModelView)
        {
            if (touchscreenAreaUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection.Count > 0 &&
                touchscreenAreaUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection[0].TouchScreenKeypadUserInterfaceModelViewCollection.Count > 0)
            {
                touchscreenAreaUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection[0].
                    TouchScreenKeypadUserInterfaceModelViewCollection[0].IsSelected[UIContext.Programming] = true;
            }
        }

        /// <summary>
        /// Scans the device-level function groups in order and stops at the first Zoning or
        /// ZoneControl group. A ZoneControl group is flagged itself, and a Zoning group flags its
        /// first keypad. Example: [Zoning with no keypads, ZoneControl] stops at the Zoning group
        /// and selects nothing.
        /// </summary>
        private void SetFirstFunctionGroupAsSelected(TouchscreenDeviceUserInterfaceModelView touchscreenDeviceUserInterfaceModelView)
        {
            if (touchscreenDeviceUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection.Count > 0)
            {
                TouchscreenFunctionGroupModelView keyPadFeatureGroup = null;
                foreach (TouchscreenFunctionGroupModelView item in touchscreenDeviceUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection)
                {
                    if (item.FunctionGroupType == InfoObjects.ModelInfo.TouchscreenFunctionGroupType.Zoning ||
                        item.FunctionGroupType == InfoObjects.ModelInfo.TouchscreenFunctionGroupType.ZoneControl)
                    {
                        keyPadFeatureGroup = item;
                        break;
                    }
                }

                if (keyPadFeatureGroup != null)
                {
                    switch (keyPadFeatureGroup.FunctionGroupType)
                    {
                        case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.ZoneControl:
                            {
                                keyPadFeatureGroup.IsSelected[UIContext.Programming] = true;
                                break;
                            }
                        case InfoObjects.ModelInfo.TouchscreenFunctionGroupType.Zoning:
                            {
                                if (keyPadFeatureGroup.TouchScreenKeypadUserInterfaceModelViewCollection.Count > 0)
                                {
                                    keyPadFeatureGroup.TouchScreenKeypadUserInterfaceModelViewCollection[0].IsSelected[UIContext.Programming] = true;
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// The value is converted with Convert.ToBoolean, so a numeric or enum option counts as
        /// true when it is nonzero. The method acts on the current selection. It does nothing
        /// unless a feature group is selected and the requested state differs from
        /// IncludeZoneOrShades.
        /// </summary>
        private void ToggleInclusionOfZonesOrShades(object selectedValue)
        {
            if (selectedValue != null)
            {
                bool includeZoneOrShade = Convert.ToBoolean(selectedValue);
                TouchScreenFeatureGroupModelView tsFeatureGroup = this.SelectedDynamicKeypadElement as TouchScreenFeatureGroupModelView;
                if (tsFeatureGroup != null && includeZoneOrShade != tsFeatureGroup.IncludeZoneOrShades)
                {
                    if (includeZoneOrShade == false) //Delete the Zones/Shades control
                    {
                        //Ask for confirmation before deleting Zones/Shades control
                        string deleteZonesorShadesControlMes;
                        // Groups of type Zones get the zones wording. Every other feature type
                        // gets the shades wording.
                        if (tsFeatureGroup.FeatureType == InfoObjects.ModelInfo.TouchscreenFunctionGroupType.Zones)
                        {
                            deleteZonesorShadesControlMes = Infrastructure.I18N.VisualIdManager.GetManager().GetString((Infrastructure.I18N.I18NStringKey)VisualIdEnum.DeleteZonesControlConfirmationMessage);
                        }
                        else
                        {
                            deleteZonesorShadesControlMes = Infrastructure.I18N.VisualIdManager.GetManager().GetString((Infrastructure.I18N.I18NStringKey)VisualIdEnum.DeleteShadesControlConfirmationMessage);
                        }
                        if (MessageDialogService.ShowYesNo(deleteZonesorShadesControlMes, CustomDialogIcons.Question, null, true) == CustomDialogResults.Yes)
                        {
                            // The cast yields null when the function group's parent is not an
                            // area. The area check further down dereferences it.
                            tsFeatureGroup.IncludeZoneOrShades = false;
                            var areaUserInterface =  tsFeatureGroup.TouchScreenFunctionGroup.ParentModelView as TouchscreenAreaUserInterfaceModelView;

                            // Once the function group has no keypads left, the whole feature is
                            // excluded too.
                            if (tsFeatureGroup.TouchScreenFunctionGroup.TouchScreenKeypadUserInterfaceModelViewCollection.Count == 0)
                            {
                                //Remove of keyPad on included/excluded or both zone/shade
                                tsFeatureGroup.IsFeatureIncluded = false;

                            }
                            // An emptied area is deleted while the device still has another area.
                            // The last area is deleted only when the device also has no
                            // device-level function groups. Example: one area plus a device-level
                            // Zoning group keeps the area. IsDeleted prevents a second Delete.
                            if (areaUserInterface.TouchScreenFunctionGroupModelViewCollection.Count == 0)
                            {
                                const int MINUMUM_AREA_USERINTERFACE_COUNT = 1;
                                if (DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection.Count > MINUMUM_AREA_USERINTERFACE_COUNT
                                     && !areaUserInterface.IsDeleted)
                                {
                                    //Remove of area if all zone/shades are deleted
                                    areaUserInterface.Delete();
                                }
                                else if (DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection.Count == 0
                                    && !areaUserInterface.IsDeleted)
                                {
                                    areaUserInterface.Delete();
                                }
                            }
                        }
                        else
                        {
                            //Any property changed trigger set the value to existing value
                            tsFeatureGroup.OnPropertyChanged("IncludeZoneOrShades");
                        }
                    }

                    else  //Add the Zones/Shades control
                    {
                        // The feature is included before the zones/shades flag is set. If that
                        // step throws, IncludeZoneOrShades stays false and the control is
                        // reverted.
                        try
                        {
                            // Captured before the change to detect the device's first page, as in
                            // the feature-group include path.
                            int totalPageCount = this.TouchscreenDevice.TotalPagesCountExcludingEnergy;
                            tsFeatureGroup.IsFeatureIncluded = true;
                            tsFeatureGroup.IncludeZoneOrShades = true;

                            if (totalPageCount == 0)
                            {
                                if (tsFeatureGroup.TouchscreenAreaUserInterfaceModelView != null)
                                {
                                    SetFirstKeypadAsSelected(tsFeatureGroup.TouchscreenAreaUserInterfaceModelView);
                                }
                                else if (tsFeatureGroup.TouchscreenDeviceUserInterfaceModelView != null)
                                {
                                    SetFirstFunctionGroupAsSelected(tsFeatureGroup.TouchscreenDeviceUserInterfaceModelView);
                                }
                            }
                        }
                        catch (Infrastructure.BusinessRuleFramework.PreValidationException ex)
                        {
                            MessageDialogService.ShowError(ex.Message);
                            //Any property changed trigger set the value to existing value
                            tsFeatureGroup.OnPropertyChanged("IncludeZoneOrShades");
                        }
                    }
                }
            }
        }

        #endregion

        #region EventSubscription Methods

        /// <summary>
        /// The subscription filter has already checked the payload type, so the result is non-null.
        /// </summary>
        private void SetCurrentDynamicKeypad(UIEventArgs args)
        {
            DynamicKeypad = (args as UIEventArgs<object>).Data as DynamicKeypadModelView;
        }

        /// <summary>
        /// The loaded keypad is kept. Only the element selection and its IsSelected flag are
        /// cleared.
        /// </summary>
        private void DeselectCurrentDynamicKeypad(UIEventArgs args)
        {
            SelectedDynamicKeypadElement = null;
        }

        #endregion

        #region Private/ProtectedInternal Methods

        /// <summary>
        /// Picks the first area of the loaded device. With no areas or no keypad, the selection is
        /// left as it was.
        /// </summary>
        private void SetSelectedDynamicElement()
        {
            if (DynamicKeypad != null &&
                DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection.Count > 0)
            {
                SelectedDynamicKeypadElement = DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection[0];
            }
        }

        /// <summary>
        /// Whether the startup page is affected is decided before Delete runs, so the area's
        /// contents are inspected as they were.
        /// </summary>
        private void DeleteTouchScreenAreaUserInterface(TouchscreenAreaUserInterfaceModelView tsAreaUserInterface)
        {
            string deleteKeypadAreaMessage = Infrastructure.I18N.VisualIdManager.GetManager().GetString((Infrastructure.I18N.I18NStringKey)VisualIdEnum.DeleteAreaMessage);
            if (MessageDialogService.ShowYesNo(deleteKeypadAreaMessage, CustomDialogIcons.Question, null, true) == CustomDialogResults.Yes)
            {
                bool AreaOrKeypadIsStartup = IsStartupPageDeletedOnDeletingArea(tsAreaUserInterface);
                tsAreaUserInterface.Delete();

                if (AreaOrKeypadIsStartup)
                {
                    UpdateStartupPage();
                }
            }
        }

        /// <summary>
        /// Returns true when the device's startup page is the area itself or any keypad in any of
        /// its function groups. Example: a startup page on a keypad in the area's second function
        /// group gives true. The area's parent is cast directly to the device type.
        /// </summary>
        private bool IsStartupPageDeletedOnDeletingArea(TouchscreenAreaUserInterfaceModelView tsAreaUserInterface)
        {
            if (((TouchscreenDeviceUserInterfaceModelView)tsAreaUserInterface.ParentModelView).StartupPage != tsAreaUserInterface)
            {
                foreach (TouchscreenFunctionGroupModelView functionGroup in tsAreaUserInterface.TouchScreenFunctionGroupModelViewCollection)
                {
                    foreach (TouchscreenKeypadUserInterfaceModelView keypad in functionGroup.TouchScreenKeypadUserInterfaceModelViewCollection)
                    {
                        if (keypad == ((TouchscreenDeviceUserInterfaceModelView)tsAreaUserInterface.ParentModelView).StartupPage)
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Zoning function groups hang off the device, so their feature groups come from the
        /// device. All other function groups hang off an area. The keypad's parent is assumed to be
        /// a function group.
        /// </summary>
        private void DeleteTouchScreenKeypadUserInterface(TouchscreenKeypadUserInterfaceModelView tsKeypadUserInterface)
        {
            string deleteKeypadMessage = Infrastructure.I18N.VisualIdManager.GetManager().GetString((Infrastructure.I18N.I18NStringKey)VisualIdEnum.DeleteKeypadMessage);

            if (MessageDialogService.ShowYesNo(deleteKeypadMessage, CustomDialogIcons.Question, null, true) == CustomDialogResults.Yes)
            {
                var functionGroup = tsKeypadUserInterface.ParentModelView as TouchscreenFunctionGroupModelView;

                TouchscreenAreaUserInterfaceModelView areaUserInterface = null;
                List<TouchScreenFeatureGroupModelView> featureGroupsList = null;

                if (functionGroup.FunctionGroupType == InfoObjects.ModelInfo.TouchscreenFunctionGroupType.Zoning)
                {
                    featureGroupsList = (functionGroup.ParentModelView as TouchscreenDeviceUserInterfaceModelView).TouchScreenFeatureGroupList;
                }
                else
                {
                    areaUserInterface = functionGroup.ParentModelView as TouchscreenAreaUserInterfaceModelView;
                    featureGroupsList = areaUserInterface.TouchScreenFeatureGroupList;
                }

                if (featureGroupsList != null)
                {
                    foreach (TouchScreenFeatureGroupModelView tsFeatureGroup in featureGroupsList)
                    {
                        // Deletion goes to the first feature group whose type matches the function
                        // group. If none matches, the keypad stays.
                        if (tsFeatureGroup.FeatureType == functionGroup.FunctionGroupType)
                        {
                            tsFeatureGroup.DeleteTouchscreenKeypadUserInterface(tsKeypadUserInterface);
                            break;
                        }
                    }
                }

                // An emptied area follows the same deletion rules as in the zones/shades path.
                // Otherwise, including every Zoning deletion, where no area is tracked, a lost
                // startup page is re-requested. No request is made when the area itself was
                // removed.
                if (areaUserInterface != null && areaUserInterface.TouchScreenFunctionGroupModelViewCollection.Count == 0)
                {
                    const int MINUMUM_AREA_USERINTERFACE_COUNT = 1;
                    if (DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection.Count > MINUMUM_AREA_USERINTERFACE_COUNT
                        && !areaUserInterface.IsDeleted)
                    {
                        areaUserInterface.Delete();
                    }
                    else if (DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection.Count == 0
                        && !areaUserInterface.IsDeleted)//delete area if only zones and shades are left in it.
                    {
                        areaUserInterface.Delete();
                    }
                }
                else if (DynamicKeypad.TouchscreenDeviceUserInterfaceModelView.StartupPage == null)
                {
                    UpdateStartupPage();
                }
            }
        }

        /// <summary>
        /// Does not choose a page. It publishes DynamicKeypadStartupPageUpdateRequest with this
        /// view model's UIContext, and the handler of that event picks the page.
        /// </summary>
        private void UpdateStartupPage()
        {
            var args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.DynamicKeypadStartupPageUpdateRequest);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// For an area element, this flags the area the page is assigned to in the DynamicKeypad
        /// context. It only ever sets the flag and never clears one that was set earlier.
        /// </summary>
        private void SelectArea()
        {
            if (this.SelectedDynamicKeypadElement is TouchscreenAreaUserInterfaceModelView)
            {
                (this.SelectedDynamicKeypadElement as TouchscreenAreaUserInterfaceModelView).AreaAssignedTo.IsSelected[QuantumResiUIContext.DynamicKeypad] = true;
            }
        }

        #endregion
    }
}
