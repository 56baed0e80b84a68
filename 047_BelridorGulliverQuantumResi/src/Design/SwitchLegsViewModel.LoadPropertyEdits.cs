/*
 * Drives the loads grid of one area. It installs custom sorters on the grid's collection views,
 * puts the parent of a selected load on the clipboard as a cut or a copy, and turns an edit in the
 * grid's empty row into a new load before applying that edit. AssignModifiedLoadProperty is the
 * entry point for edits: CreateLoadModelView builds a load when none is given and sets
 * isLoadCreatedThroughEmptyRow, then the change is routed by object type to the fixture or emitter
 * handler, and those handlers clear that flag. The clipboard methods all use UIContext, so the
 * stored object, its cut mark and the paste options refer to the same context. Most failing domain
 * rules appear as error dialogs rather than exceptions; test mode and processor-specific
 * pre-validation errors are the exceptions and are rethrown.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Unity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// This class defines the business logic to handle properties of Load object and zones
    /// </summary>
    public partial class SwitchLegsViewModel : LoadsViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Publishes a UI communication event saying an emergency load was assigned on a device.
        /// The event carries only the communication type, so subscribers must re-read any state
        /// they need.
        /// </summary>
        public void PropagateEmergencyModeTypeChanged()
        {
            // The product-specific communication type is cast to the shared enum so it can travel
            // through the common event messenger.
            UICommunicationEventArgs args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.EmergencyLoadAssignedOnDevice);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Sets IsCreeLoadSupported to true in ApplicationViewModel
        /// </summary>
        /// <param name="parameter"></param>
        private void ShowCreeLoad(object parameter)
        {
            // The flag is set on the application-wide view model, so it affects every view that
            // reads it, not just this grid; this method never clears it.
            ApplicationViewModel.Instance.IsCreeLoadSupported = true;
        }

        /// <summary>
        /// Determines if the Show Cree Load context menu item can be shown or not.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected virtual bool CanShowCreeLoad(object parameter)
        {
            // Always returns true, so the menu item stays available unless a derived class
            // overrides this method.
            return true;
        }

        /// <summary>
        /// Sorting the data grid based on Zone number  
        /// </summary>
        /// <param name="cellArgs"></param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "To maintain readibility")]
        private void CustomSort(DataGridCustomSortCellArgs cellArgs)
        {
            // The default view of the area's non-shade switch-leg collection is shared by every
            // control bound to that collection, so replacing its CustomSort reorders all of them.
            ListCollectionView listCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(SelectedAreaModelView.NonShadeZoneSwitchLegModelViews);
            // The "Zone#" column identifier is passed together with the clicked cell's sort
            // arguments.
            DualLevelCustomSort customSort = new DualLevelCustomSort(cellArgs, "Zone#");
            listCollectionView.CustomSort = customSort;
        }
        //Sorts based on Name field
        private void CustomSortGroup(DataGridCustomSortCellArgs cellArgs)
        {
            // Unlike CustomSort, this works on whatever collection the clicked grid supplies in
            // cellArgs.ItemsSource, so it can serve grouped grids.
            ListCollectionView listCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(cellArgs.ItemsSource) ;
            string columnIdentifier = cellArgs.ColumnIdentifier;
            // Both the property path and the callback come from the column identifier. For the
            // zone-name column the sorter gets "Name" and GetZone; for the load-name column it
            // gets "Name" and GetLoad; any other column gives an empty path and a null callback.
            var customSortGroup = new GroupedLoadCustomSort<ILoadViewModel>(cellArgs,GetPropertyPath(columnIdentifier),GetComparerCallBackMethod(columnIdentifier));
             listCollectionView.CustomSort = customSortGroup;
            // WPF refreshes the view when CustomSort is assigned, so that refresh runs before
            // ShouldSort is cleared; swapping these two lines would change what the refresh sees.
            customSortGroup.ShouldSort = false;
        }

       
        /// <summary>
        /// Sorts a plain loads grid by load name, attaching the sorter and then clearing ShouldSort
        /// in the same order as CustomSortGroup.
        /// </summary>
        private void CustomLoadSort(DataGridCustomSortCellArgs cellArgs)
        {
            ListCollectionView listCollectionView=(ListCollectionView)CollectionViewSource.GetDefaultView(cellArgs.ItemsSource);
            var customSort = new LoadCustomSort(cellArgs, LoadNameColumnIdentifier);
            listCollectionView.CustomSort = customSort;
            customSort.ShouldSort = false;
        }

        /// <summary>
        /// Maps a column to the property the grouped sorter reads. Both name columns read Name, and
        /// every other column yields an empty string, so "Zone#" gives "".
        /// </summary>
        private string GetPropertyPath(string columnIdentifier)
        {
            var propertyName = string.Empty;
            if (columnIdentifier == ZoneNameColumnIdentifier || columnIdentifier == LoadNameColumnIdentifier)
            {
                propertyName = "Name";
            }
            return propertyName;
        }

        /// <summary>
        /// Returns the callback that picks, for each row, the model view whose property is
        /// compared. Columns other than the two name columns get null.
        /// </summary>
        private Func<ILoadViewModel, DomainObjectModelViewBase> GetComparerCallBackMethod(string columnIdentifier)
        {
            Func<ILoadViewModel, DomainObjectModelViewBase> func = null;
            switch (columnIdentifier)
            {
                case ZoneNameColumnIdentifier:
                    func = GetZone;
                    break;
                case LoadNameColumnIdentifier:
                    func = GetLoad;
                    break;
            }
            return func;
        }

        /// <summary>
        /// Finds the zone a row belongs to. Rows whose fixture sits in a fixture group are reached
        /// through the first switch-leg group and its first switch leg; other rows use their
        /// zonable's zone. A null row gives null through the second branch.
        /// </summary>
        private DomainObjectModelViewBase GetZone(ILoadViewModel model)
        {
            DomainObjectModelViewBase domainObj;

            if (model?.AssignedFixtureModelView?.AssociatedFixtureGroup != null)
            {
                // Only a FixtureAssignmentViewModel exposes the group chain, so any other row type
                // with a grouped fixture yields null here.
                domainObj = (model is FixtureAssignmentViewModel fixtureAssignmentViewModel) ? fixtureAssignmentViewModel.FixtureAssignmentModelView.AssociatedSwitchLegGroupModelViews?.FirstOrDefault()?.AssociatedSwitchLegModelViews?.FirstOrDefault()?.AssociatedZone : null;
            }
            else
            {
                domainObj = model?.ZonableModelView?.AssociatedZone;
            }
            return domainObj;
        }
        /// <summary>
        /// Finds the object whose name stands for the row's load. For grouped fixtures this is the
        /// first switch leg of the first switch-leg group; otherwise it is the parent of the load
        /// model view.
        /// </summary>
        private DomainObjectModelViewBase GetLoad(ILoadViewModel model)
        {
            DomainObjectModelViewBase domainObj;

            if (model?.AssignedFixtureModelView?.AssociatedFixtureGroup != null)
            {

                domainObj = (model is FixtureAssignmentViewModel fixtureAssignmentViewModel) ? fixtureAssignmentViewModel.FixtureAssignmentModelView?.AssociatedSwitchLegGroupModelViews?.FirstOrDefault()?.AssociatedSwitchLegModelViews?.FirstOrDefault() : null;
            }
            else
            {
                domainObj = model?.LoadModelView?.ParentModelView;
            }
            return domainObj;
        }
        /// <summary>
        /// Returns the Zone assigned to ILoadViewModel
        /// </summary>
        /// <param name="loadViewModel"></param>
        /// <returns></returns>
        protected ZoneModelView GetZoneModelView(ILoadViewModel loadViewModel)
        {
            // Unlike GetZone, this ignores fixture groups and expects a non-null loadViewModel. It
            // returns null only when the row has no zonable.
            if (loadViewModel.ZonableModelView != null)
            {
                return loadViewModel.ZonableModelView.AssociatedZone;
            }
            return null;
        }

        /// <summary>
        /// Set's the clipboard data and publishes the selection event.
        /// </summary>
        /// <param name="parameter"></param>
        private void SetClipboardData(object parameter, bool isCutOperation)
        {
            // A row passed as the command parameter takes priority; otherwise the grid's current
            // selection is used. If there is neither, nothing happens.
            var selectedLoadViewModel = parameter as ILoadViewModel;
            if (selectedLoadViewModel == null)
            {
                selectedLoadViewModel = this.SelectedLoadViewModel;
            }
            if (selectedLoadViewModel != null)
            {
                // The clipboard holds the load's parent rather than the load itself, so the paste
                // type is chosen from the parent's object type.
                DomainObjectModelViewBase modelViewBase = selectedLoadViewModel.LoadModelView.ParentModelView;
                Singleton<Clipboard>.Instance.SetData(modelViewBase, UIContext);
                // Registers which kind of paste the stored object allows. A parent outside the
                // three handled object types is registered as PasteTypes.None.
                ClipboardContext.Instance.Options.Add(GetPasteType(modelViewBase), true);
                // Marks the stored object as cut or copied for this UI context only.
                modelViewBase.IsCut[UIContext] = isCutOperation;
                // The paste command is re-evaluated now that the clipboard holds data. The edit
                // options are then republished so menus reflect the new state.
                RaiseCanExecuteChanged(PasteCommand);
                UIEventArgs uiEventArgs = new UIEventArgs(UIContext, GetEditOptions());
                this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
            }
        }

        /// <summary>
        /// A switch leg pastes as a zone, emitters and emitter groups map to their own paste types,
        /// and anything else gives None.
        /// </summary>
        private PasteTypes GetPasteType(DomainObjectModelViewBase modelView)
        {
            var pasteType = PasteTypes.None;
            switch (modelView.ObjectType)
            {
                case ObjectType.SwitchLeg:
                    pasteType  = PasteTypes.Zone;
                    break;
                case ObjectType.Emitter:
                    pasteType = PasteTypes.Emitter;
                    break;
                case ObjectType.EmitterGroup:
                    pasteType = PasteTypes.EmitterGroup;
                    break;
            }
            return pasteType;
        }

        /// <summary>
        /// Follows the same sequence as SetClipboardData, but for a switch leg passed in directly,
        /// so the paste type is always Zone.
        /// </summary>
        private void SetSwitchLegAsClipboardData(SwitchLegModelView switchLegModelView, bool isCutOperation)
        {
            Singleton<Clipboard>.Instance.SetData(switchLegModelView, UIContext);
            ClipboardContext.Instance.Options.Add(PasteTypes.Zone, true);
            switchLegModelView.IsCut[UIContext] = isCutOperation;
            RaiseCanExecuteChanged(PasteCommand);
            UIEventArgs uiEventArgs = new UIEventArgs(UIContext, GetEditOptions());
            this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
        }

        // This method checks whether customized property value is true or false
        /// <summary>
        /// Checks the value of CustomizedProperty
        /// </summary>
        /// <param name="CustomizedCell"></param>
        /// <returns></returns>
        private bool IsCustomizeableProperty(DataGridCellArgs CustomizedCell)
        {
            bool isCommandRequired = false;

            // Only the four end-level and colour-temperature columns can require a command; every
            // other column leaves the result false.
            switch (CustomizedCell.ColumnIdentifier)
            {
                case "HighEnd":
                case "LowEnd":
                case "HighEndCCT":
                case "LowEndCCT":
                    if (CustomizedCell.NewValue != CustomizedCell.OldValue) // Checks whether hevalue is changed or not
                    {
                        isCommandRequired = true;
                    }
                    break;
                default:
                    break;
            }

            // This product check runs last and overrides the column result. For this product
            // family it always returns false unless IsMyRoomProject is set.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && !GulliverConfiguration.Instance.IsMyRoomProject)
            {
                isCommandRequired = false;
            }

            return isCommandRequired;
        }

        /// <summary>
        /// Creates the modified Load, assignes the model value and displays the error mesaage if validation fails.
        /// </summary>
        /// <param name="propertyPath"></param>
        /// <param name="newValue"></param>
        /// <param name="loadModelView"></param>
        private void AssignModifiedLoadProperty(string propertyPath, object newValue, DomainObjectModelViewBase loadModelView)
        {
            // A null loadModelView means the edit came from the empty row, so a load is first
            // created from the edited column. Creation can still return null, for example for a
            // Wattage edit, and then nothing else runs.
            if(loadModelView == null)
                loadModelView = CreateLoadModelView(propertyPath, newValue);

            if (loadModelView != null)
            {
                // First throws if the load is missing from AllLoads, so AllLoads must already
                // contain a row for a newly created load when this runs.
                SelectedLoadViewModel = AllLoads.First(load => load.LoadModelView == loadModelView);
                // The zone capacity check must pass before any property change is applied to the
                // row.
                if (CheckMaxAllowedZonablesInZone((SelectedLoadViewModel).ZonableModelView, propertyPath, newValue))
                {
                    // for update the ZoneDescription property value and other loadviewmodel property like FixureProductType
                    SelectedLoadViewModel.HandlePropertyChange(propertyPath, newValue, isLoadCreatedThroughEmptyRow);
                    // Objects already marked deleted after HandlePropertyChange skip the
                    // type-specific handling.
                    if (!loadModelView.IsDeleted)
                    {
                        // Fixture rows get the full fixture handler and emitter rows get only the
                        // zone edits. Other object types get nothing beyond HandlePropertyChange.
                        if (loadModelView.ObjectType == ObjectType.Fixture)
                        {
                            HandleFixtureAssignmentPropertyChange(propertyPath, newValue, (FixtureAssignmentModelView)loadModelView);
                        }
                        else if (loadModelView.ObjectType == ObjectType.Emitter)
                        {
                            HandleEmitterPropertyChange(propertyPath, newValue);
                        }
                    }
                }
                isLoadCreatedThroughEmptyRow = false;
            }
        }     

        private void HandleEmitterPropertyChange(string propertyPath, object newValue)
        {           
            // Emitters handle only the three zone columns. Any exception from the edit is shown in
            // an error dialog instead of propagating.
            try
            {
                switch (propertyPath)
                {
                    case "Zone#":
                        EditZoneNumber(newValue);
                        break;
                    case ZoneNameColumnIdentifier:
                        EditZoneName(newValue);
                        break;
                    case "ZoneDescription":
                        EditZoneDescription(newValue);
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
            // The empty-row flag is cleared whether the edit succeeded or failed, so the next edit
            // is treated as an edit of an existing row.
            isLoadCreatedThroughEmptyRow = false;
        }

        protected virtual void HandleFixtureAssignmentPropertyChange(string propertyPath, object newValue,FixtureAssignmentModelView fixtureAssignmentModelView)
        {
            // The handler forwards interface-assignment changes raised during this edit. The
            // finally block removes this same instance, so events raised after the edit are not
            // forwarded.
            EventHandler<AssignedInterfaceChangedEventArgs> onAssignedInterfaceChanged = delegate (object sender, AssignedInterfaceChangedEventArgs e) { OnAssignedInterfaceChanged(e); };
            DomainDeviceBase.OnAssignedInterfaceChanged -= onAssignedInterfaceChanged;
            DomainDeviceBase.OnAssignedInterfaceChanged += onAssignedInterfaceChanged;

            // This may be null; the load-name, fixture-type and load-type cases stop early when it
            // is.
            SwitchLegModelView switchLegModelView = fixtureAssignmentModelView.SwitchLegModelView;
            try
            {
                // A new zone is created for the switch leg when the row was just created from the
                // empty row, or when a fixture group was chosen in a fixture column. It is skipped
                // if the chosen value is a fixture whose load type cannot be zoned. For example, a
                // new row given a zonable fixture gets a zone, while a non-zonable fixture does
                // not.
                if ((isLoadCreatedThroughEmptyRow || ((propertyPath.Equals("Fixture") || propertyPath.Equals("FixtureType")) && newValue is FixtureGroupModelView))
                    && (!(newValue is FixtureModelView) || ((FixtureModelView)newValue).LoadType.DoesLoadTypeSupportZoning()))
                {
                    AssignNewZoneToNewSwitchLeg(SelectedAreaModelView, switchLegModelView);
                }

                switch (propertyPath)
                {
                    case "Zone#":
                        EditZoneNumber(newValue);
                        // The zone's combined zone-and-load name text depends on the edited value,
                        // so it is refreshed.
                        fixtureAssignmentModelView.AssociatedZone?.OnPropertyChanged("ZoneNameWithLoadName");
                        break;
                    case ZoneNameColumnIdentifier:
                        EditZoneName(newValue);
                        fixtureAssignmentModelView.AssociatedZone?.OnPropertyChanged("ZoneNameWithLoadName");
                        break;
                    case "ZoneDescription":
                        EditZoneDescription(newValue);
                        break;
                    case LoadNameColumnIdentifier:
                        if (switchLegModelView == null) { break; }
                        EditSwitchLegName(switchLegModelView, newValue);
                        switchLegModelView.AssociatedZone?.OnPropertyChanged("ZoneNameWithLoadName");
                        break;
                    case "FixtureType":
                        if (switchLegModelView == null) { break; }
                        EditFixture(newValue);                  
                       // For a freshly created row, end levels are copied from the fixture. If the
                       // leg belongs to exactly one group, every leg of that group is updated;
                       // with zero or several groups, only this leg is.
                       if ((isLoadCreatedThroughEmptyRow))
                        {
                            var switchLegModelViewColl = switchLegModelView.AssociatedSwitchLegGroupModelViews.Count != 1 ? new List<SwitchLegModelView>() {switchLegModelView} :
                                    switchLegModelView.AssociatedSwitchLegGroupModelViews[0].AssociatedSwitchLegModelViews.ToList();
                            foreach (SwitchLegModelView slmv in switchLegModelViewColl)
                            {
                                SetHighEndAndLowEndValues(slmv);
                            }
                        }
                        // in our UI we need to display the product specific load type text. So just need selected load object to display.

                        SetSelectedLoadType();
                        break;
                    case "LoadType":
                        if (switchLegModelView == null) { break; }                       
                        // The selected load type is refreshed only when EditLoadType reports
                        // success.
                        if (EditLoadType(newValue))
                            SetSelectedLoadType();                       
                        break;
                    case "FixtureProductType":

                        // The value arrives as the dropdown's key/value pair, and only the enum
                        // value is used.
                        SmartLampFixtureType productType = ((KeyValuePair<string, SmartLampFixtureType>)newValue).Value;

                        // A lamp type can only be swapped within the same family: smart to smart,
                        // or non-smart to non-smart. Crossing families shows an error and leaves
                        // the type unchanged.
                        if (fixtureAssignmentModelView.AssignedFixtureModelView.FixtureProductType.IsSmartLamp() == productType.IsSmartLamp())
                        {
                            fixtureAssignmentModelView.AssignedFixtureModelView.FixtureProductType = productType;
                        }
                        else
                        {                            
                            MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ErrorMessagePriorToEditingLampType, null));
                        }            
                        break;
                }//switch

                // After a new row's first edit, its zone is seeded with user preferences once. The
                // flag is then cleared so later edits of this row do not repeat the seeding.
                if (isLoadCreatedThroughEmptyRow)
                {
                    if (SelectedLoadViewModel != null && SelectedLoadViewModel.LoadModelView!=null && SelectedLoadViewModel.ZonableModelView.AssociatedZone != null)
                    {
                        SelectedLoadViewModel.ZonableModelView.AssociatedZone.InitializeZoneWithUserPreferences();
                    }
                    isLoadCreatedThroughEmptyRow = false;
                }
            }
            catch (Exception ex)
            {
                // In test mode every exception is rethrown so tests see the original failure.
                if (UtilityFunctions.IsInTestMode)
                {
                    throw;
                }
                else
                {
                    if (ex is PreValidationException preValidationException)
                    {
                        // Processor-specific pre-validation errors are rethrown for an outer
                        // handler; all other errors become a dialog.
                        if (preValidationException.BusinessRulesErrorCodeEnum.Equals(BusinessRulesErrorCodeEnum.ProcessorSpecificErrorRange)) { throw preValidationException; }
                    }
                    MessageDialogService.ShowError(ex.Message);
                }

            }
            finally
            {
                // This runs on every path, including rethrows, so the handler never outlives the
                // edit.
                DomainDeviceBase.OnAssignedInterfaceChanged -= onAssignedInterfaceChanged;
                isLoadCreatedThroughEmptyRow = false;
            }
        }

        /// <summary>
        /// Sets ZoneModelView for SwitchLegModelView with the new load creation.
        /// </summary>
        protected static void AssignNewZoneToNewSwitchLeg(AreaModelView selectedAreaModelView, SwitchLegModelView switchLegModelView)
        {
            // Only a leg with no zone gets one, so calling this again for the same leg never adds
            // a second zone.
            if (switchLegModelView != null && switchLegModelView.AssociatedZone == null)
            {
                ZoneModelView zoneModelView = selectedAreaModelView.AddNewZoneModelView();
                try
                {
                    zoneModelView.AssignZonable(switchLegModelView);
                }
                catch (PreValidationException)
                {
                    // If the zone rejects the leg, the newly created zone is deleted before the
                    // error propagates, so a failed assignment leaves no empty zone in the area.
                    zoneModelView.Delete();
                    throw;
                }
            }
        }
      
        // This method sets High end and low end values of switch leg model view
        private static void SetHighEndAndLowEndValues(SwitchLegModelView switchLegModelView)
        {
            // End levels are copied only for editable legs whose fixture is user-defined and of a
            // lighting load type; other legs keep their current values.
            if (switchLegModelView.IsLowEndHighEndEditable && switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined && switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.CurrentLoadTypePropertiesType.IsLighting())
            {
                //Setting the High end & Low end with physical HighEnd and Low End for myRoom.
                if (switchLegModelView.ControlType == ControlType.SomfyMyRoom)
                {
                    // For this control type the fixture's physical end levels are used; every
                    // other control type uses the fixture's HighEnd and LowEnd.
                    switchLegModelView.SetHighEndAndLowEndValues(switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.PhysicalHighEnd,
                                    switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.PhysicalLowEnd);
                }
                else
                {
                    switchLegModelView.SetHighEndAndLowEndValues(switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.HighEnd,
                                    switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.LowEnd);
                }
            }
        }

        /// <summary>
        /// This method return Load model view based on propertiPath and new value .
        /// </summary>
        /// <param name="propertyPath"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        protected DomainObjectModelViewBase CreateLoadModelView(string propertyPath, object newValue)
        {
            // Returns null for columns that never create a load and when a check fails. The flag
            // at the end is set only when a load was actually created.
            DomainObjectModelViewBase loadModelView = null;

            switch (propertyPath)
            {
                case "LoadType":
                    // Dropdown values arrive as key/value pairs, and only the load type value is
                    // used.
                    LoadType loadType = ((KeyValuePair<string, LoadType>)newValue).Value;
                    loadModelView = AddNewLoadWithLoadType(loadType,propertyPath);
                    break;
                case "FixtureType":
                    loadModelView = AddNewLoadWithFixture(newValue, propertyPath);
                    break;
                case "Voltage":
                    VoltageTypes voltageType = ProjectModelView.AvailableVoltagesSortedList[(string)newValue];
                    SmartLampFixtureType lastLoadSmartLampType = SmartLampFixtureType.None;
                    LoadType lastLoadType = default(LoadType);
                    // The last zone in the area stands in for the previous load. With no zones,
                    // the smart-lamp type stays None and the load type keeps its default.
                    if (SelectedAreaModelView.ZoneModelViewCollection.Count > 0)
                    {
                        lastLoadSmartLampType = SelectedAreaModelView.ZoneModelViewCollection.Last().AssignedFixtureModelView.FixtureProductType;
                        lastLoadType = SelectedAreaModelView.ZoneModelViewCollection.Last().AssignedFixtureModelView.LoadType;
                    }

                    // The selected or previous load may belong to one of the two checked load-type
                    // families while the chosen voltage is incompatible with that family. In that
                    // case a fresh switch leg with the product default load type is created;
                    // otherwise the previous load type is reused.
                    if (((SelectedLoadType.IsLegacyKNET() || lastLoadType.IsLegacyKNET()) && !this.ProjectModelView.CompatibleVoltagesForOblaniaNetFixtures.Values.Contains(voltageType)) || ((SelectedLoadType.IsBelridorLight() || lastLoadType.IsBelridorLight()) && !ProductInfoHelper.GetProjectVoltagesCompatibleWithSmartLamp(lastLoadSmartLampType).Contains(voltageType)))
                    {

                            loadModelView = SelectedAreaModelView.AddNewSwitchLegModelView(ProductInfo.Instance.DefaultLoadType).FixtureAssignmentModelView;

                    }
                    else
                    {
                        loadModelView = AddNewLoadWithPreviousLoadType(propertyPath);
                    }

                    break;
                case ZoneNameColumnIdentifier:
                    // Only non-shade zones are matched, by exact name; if names repeat, the first
                    // match wins.
                    ZoneModelView namedZoneModelView = SelectedAreaModelView.ZoneModelViewCollection.FirstOrDefault(z => !z.LoadType.IsShadeLoadType() && z.Name == newValue.ToString());
                    if (namedZoneModelView != null)
                    {
                        // A full zone stops creation after the warning, so null is returned.
                        if (!CanAddLoadToZone(namedZoneModelView, propertyPath))
                            break;
                        // A matched zone gets a new load with the load type of its previous
                        // zonable. An unmatched name creates a load with the previous load type.
                        loadModelView = AssignNewLoadToZoneWithLoadTypeOfPreviousZonable(namedZoneModelView).LoadModelView;
                    }
                    else
                    {
                        loadModelView = AddNewLoadWithPreviousLoadType(propertyPath);
                    }
                    break;
                case "Zone#":
                    // Text that is not a non-negative whole number in uint range, such as "-1" or
                    // "3a", shows the range error and creates nothing.
                    if (uint.TryParse(newValue.ToString(), out uint zoneNumber))
                    {
                        // An existing zone number adds the load to that zone if it has room. An
                        // unused number creates a load with the previous load type.
                        ZoneModelView zoneModelView = SelectedAreaModelView.GetZoneByZoneNumber(zoneNumber);
                        if (zoneModelView != null)
                        {
                            if (!CanAddLoadToZone(zoneModelView, propertyPath))
                                break;
                        loadModelView = AssignNewLoadToZoneWithLoadTypeOfPreviousZonable(zoneModelView).LoadModelView;
                        }
                        else
                        {
                            loadModelView = AddNewLoadWithPreviousLoadType(propertyPath);
                        }
                    }
                    else
                    {
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.SwitchLegNumberRange2));
                    }
                    break;
                case "FixtureProductType":

                    SmartLampFixtureType fixtureType = ((KeyValuePair<string, SmartLampFixtureType>)newValue).Value;

                    // Smart lamp types create a smart lamp and return its emitter. Other types
                    // create a new zone with a switch leg of the type's first supported load type.
                    if (fixtureType.IsSmartLamp())
                        loadModelView = this.SelectedAreaModelView.AddNewSmartLampModelView(fixtureType).EmitterModelView;
                    else
                        loadModelView = this.selectedAreaModelView.AddNewZoneModelView().AddNewSwitchLegAndAssign(fixtureType.GetFirstSupportedLoadType()).FixtureAssignmentModelView;
                    break;
                // These columns never create a load from the empty row, so null is returned.
                case "Raise/LowerConfiguration":
                case "Raise/Lower":
                case "LampWattage":
                case "ChicagoSetting":
                case "Normal/Emergency":
                case "Wattage":
                    break;
                default:
                    // Any other column creates a load with the previous load type.
                    loadModelView = AddNewLoadWithPreviousLoadType(propertyPath);
                    break;
            }

            if (loadModelView != null)
            {
                // The flag is set only when a load was created, so a skipped or failed creation
                // leaves it unchanged for the handlers.
                isLoadCreatedThroughEmptyRow = true;
            }
            return loadModelView;
        }



        /// <summary>
        /// Checks whether another load can be added to the zone.
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="propertyPath"></param>
        protected virtual bool CanAddLoadToZone(ZoneModelView zone, string propertyPath)
        {
            bool validationCheck=true;
            // A zone with 99 or more zonables is full. With 98, a load can still be added; with
            // 99, the warning is shown and false is returned.
            if (zone.AssociatedZonableModelViewCollection.Count >= 99)
            {
                string maxZonablePerZone = languageManager.GetString(I18NStringKey.WarningMaximumChannelLimitPerZoneReached, I18NManager.CurrentCulture);
                MessageDialogService.ShowInformation(maxZonablePerZone);
                validationCheck= false;
            }
            return validationCheck;
        }
    }
}
