/*
 * Backs the WPF schedule grid of tunable-white fixture groups, where each group pairs an intensity
 * fixture with a colour-temperature fixture that must stay in step. Grid cell edits and the
 * manufacturer setters all go through AssignModifiedFixtureProperty. That method selects the
 * target group, creating one when the edit came from the empty new row, and dispatches on the
 * column identifier to an editor. If the editor fails, it removes a group it has just created and
 * shows the error. Edits that change a physical characteristic clear a catalogue model number
 * through SetCustomFixtureMfgModel, and edits to range endpoints push the new values onto linked
 * switch legs. Add, duplicate and delete publish a bring-into-view event carrying a row index so
 * the grid scrolls to the affected row. The selected group and the inherited
 * isFixtureCreatedThroughEmptyRow flag are shared state across these calls, and the flag is reset
 * after every edit.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Specialises the user-defined fixture schedule for fixture groups. It overrides the base
    /// hooks for row index, collection view, default load types and new-row deletion so that the
    /// shared schedule logic acts on whole groups instead of single fixtures.
    /// </summary>
    public class WhiteTuningFixtureScheduleViewModel : UserDefinedFixtureScheduleViewModel
    {
        /// <summary>
        /// Backing field for the selected group. The MfgModel case reads it directly; it always
        /// holds the same reference as the property, because the setter only stores the value.
        /// </summary>
        private FixtureGroupModelView selectedWhiteTuningFixtureGroupModelView;

        #region Commands
        public ICommand WhiteTuningFixturePropertyModifiedCommand { get; private set; }
        public ICommand AddNewWhiteTuningFixtureCommand { get; private set; }
        public ICommand DeleteWhiteTuningFixtureCommand { get; private set; }
        public ICommand DuplicateWhiteTuningFixtureCommand { get; private set; }
        public ICommand UpdateIntensityBallastDriverCommand { get; private set; }
        #endregion Commands

        /// <summary>
        /// Always true, so the view always offers column grouping for this schedule.
        /// </summary>
        public bool IsCustomizeColumnGroupingSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Reads the static default on FixtureGroup. AddNewFixtureGroup passes it when creating a
        /// group.
        /// </summary>
        protected LoadType DefaultLoadTypeForColorTemprature
        {
            get { return FixtureGroup.DefaultLoadTypeForColorTemprature; }
        }

        /// <summary>
        /// Reads the static default on FixtureGroup. Also returned by the base-class hooks for lamp
        /// type and, unless a better match exists, for dimming range.
        /// </summary>
        protected LoadType DefaultLoadTypeForIntensity
        {
            get { return FixtureGroup.DefaultLoadTypeForIntensity; }
        }
        /// <summary>
        /// True when any ballast in the intensity fixture's distinct ballast list is the
        /// unspecified ballast. The selection setter re-announces this property so the drop-down
        /// follows the current row.
        /// </summary>
        public bool IsDimmingRangeDropDownEnabled
        {
            get
            {
                return IntensityBallastList != null && IntensityBallastList.Any(ballast => ballast.BallastInfo.IsUnspecifiedBallast);
            }
        }
        /// <summary>
        /// Catalogue manufacturers, taken from the static option lookup on FixtureGroupModelView.
        /// The list does not depend on the selection.
        /// </summary>
        public WhiteTuningFixtureDimension[] AvailableManufacturers
        {
            get
            {
                return FixtureGroupModelView.GetAvailableOptions(WhiteTuningFixtureDimensionType.Manufacturer);
            }
        }

        /// <summary>
        /// Catalogue model numbers. EditMfgModel and SetCustomFixtureMfgModel use their codes to
        /// tell a catalogue model from a model number the user typed freely.
        /// </summary>
        public WhiteTuningFixtureDimension[] AvailableManufacturerModelNumbers
        {
            get
            {
                return FixtureGroupModelView.GetAvailableOptions(WhiteTuningFixtureDimensionType.ModelNumber);
            }
        }
        /// <summary>
        /// Filters the application-wide load types down to those accepted as the intensity half of
        /// a white-tune group. GetDefaultLoadTypeForDimmingRange searches this filtered list.
        /// </summary>
        public IEnumerable<KeyValuePair<string, LoadType>> IntensityLoadTypesWithDisplayString
        {
            get
            {
                return ApplicationViewModel.Instance.GetLoadTypesWithDisplayString().Where(pair => pair.Value.IsIntensityLoadTypeForWhiteTune());
            }
        }

        public IList<KeyValuePair<string, LoadType>> ColorLoadTypesWithDisplayString
        {
            get
            {
                return ProductInfoHelper.GetColorLoadTypesWithDisplayString();
            }
        }

        /// <summary>
        /// Ballast interfaces for the colour-temperature fixture of the selected row. Null when
        /// nothing is selected.
        /// </summary>
        public List<KeyValuePair<string, ModelInfo>> WhiteTuningFixtureSupportedBallastInterfaces
        {
            get
            {
                return SelectedWhiteTuningFixtureGroupModelView != null ?
                    GetBallastInterfaces(SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView) : null;
            }
        }

        /// <summary>
        /// Distinct ballasts for the intensity fixture of the selected row. Null when nothing is
        /// selected. IsDimmingRangeDropDownEnabled reads this list.
        /// </summary>
        public ReadOnlyCollection<ModelInfo> IntensityBallastList
        {
            get
            {
                return SelectedWhiteTuningFixtureGroupModelView != null ?
                    ApplicationViewModel.GetDistictBallast(SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView) : null;
            }
        }

        /// <summary>
        /// Ballast interfaces for the intensity fixture of the selected row. Null when nothing is
        /// selected.
        /// </summary>
        public List<KeyValuePair<string, ModelInfo>> IntensityFixtureSupportedBallastInterfaces
        {
            get
            {
                return SelectedWhiteTuningFixtureGroupModelView != null ?
                    GetBallastInterfaces(SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView) : null;
            }
        }
        /// <summary>
        /// Built once on first access over the project's full group collection. Live filtering on
        /// IsWhiteTunableFixtureGroup makes a group appear or drop out when that flag changes, with
        /// no rebuild. GetIndex takes its row positions from this filtered view.
        /// </summary>
        public override CollectionView FixturesCollectionView
        {
            get
            {
                // fixturesCollectionView is shared with the base class, so it is created here only
                // when nothing has created it yet.
                if (fixturesCollectionView == null)
                {
                    CollectionViewSource collectionViewSource = new CollectionViewSource();
                    collectionViewSource.Source = ProjectModelView.FixtureGroupModelViewCollection;
                    collectionViewSource.IsLiveFilteringRequested = true;
                    collectionViewSource.LiveFilteringProperties.Add("IsWhiteTunableFixtureGroup");
                    fixturesCollectionView = (CollectionView)collectionViewSource.View;
                    fixturesCollectionView.Filter = fixtureGroup => ((FixtureGroupModelView)fixtureGroup)
                        .IsWhiteTunableFixtureGroup;
                }

                return fixturesCollectionView;
            }
        }

        /// <summary>
        /// The setter raises its notifications only when the reference changes. They are queued at
        /// Render priority instead of being raised inline. AssignModifiedFixtureProperty sets this
        /// property on every edit, so the model-number list and the dimming-range state follow the
        /// edited row.
        /// </summary>
        public FixtureGroupModelView SelectedWhiteTuningFixtureGroupModelView
        {
            get
            {
                return selectedWhiteTuningFixtureGroupModelView;
            }
            set
            {
                if (value != selectedWhiteTuningFixtureGroupModelView)
                {
                    selectedWhiteTuningFixtureGroupModelView = value;
                    this.RaisePropertyChangedEventAsync("SelectedWhiteTuningFixtureGroupModelView", System.Windows.Threading.DispatcherPriority.Render);
                    this.RaisePropertyChangedEventAsync("AvailableManufacturerModelNumbers", System.Windows.Threading.DispatcherPriority.Render);
                    this.RaisePropertyChangedEventAsync("IsDimmingRangeDropDownEnabled", System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// The getter reads the intensity fixture, because both fixtures carry the same model
        /// number. The setter goes through the same path as a grid edit. With no selection,
        /// AssignModifiedFixtureProperty first creates a group.
        /// </summary>
        public string SelectedManufactureModelNumber
        {
            get
            {
                if (SelectedWhiteTuningFixtureGroupModelView != null)
                    return SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.ManufacturerModel;
                else
                    return string.Empty;
            }
            set
            {
                AssignModifiedFixtureProperty("MfgModel", value, SelectedWhiteTuningFixtureGroupModelView, SelectedWhiteTuningFixtureGroupModelView != null);
            }
        }

        /// <summary>
        /// The getter reads the intensity fixture's name. The setter goes through the same
        /// dispatcher as grid edits, so the name ends up written to both fixtures.
        /// </summary>
        public string SelectedManufactureName
        {
            get
            {
                if (SelectedWhiteTuningFixtureGroupModelView != null)
                    return SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.ManufacturerName;
                else
                    return string.Empty;
            }
            set
            {
                AssignModifiedFixtureProperty("MfgName", value, SelectedWhiteTuningFixtureGroupModelView, SelectedWhiteTuningFixtureGroupModelView != null);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Delete and duplicate can execute only when their parameter is a FixtureGroupModelView.
        /// The other commands accept any parameter.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            AddNewWhiteTuningFixtureCommand = new DelegateCommand<object>(AddNewWhiteTuningFixtureGroup);
            DeleteWhiteTuningFixtureCommand = new DelegateCommand<object>(DeleteWhiteTuningFixture, CanDeleteWhiteTuningFixture);
            WhiteTuningFixturePropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(WhiteTuningFixturePropertyModified);
            DuplicateWhiteTuningFixtureCommand = new DelegateCommand<object>(DuplicateWhiteTuningFixture, CanDuplicateWhiteTuningFixture);
            UpdateIntensityBallastDriverCommand = new DelegateCommand<object>(UpdateIntensityBallastDriver);
        }

        /// <summary>
        /// Maps a fixture to the row of its owning group in the filtered view, because rows are
        /// groups, not fixtures. The result is -1 when the group is not in the view.
        /// </summary>
        protected override int GetIndex(FixtureModelView fmv)
        {
            return (FixturesCollectionView.IndexOf(fmv.AssociatedFixtureGroup));
        }

        protected override UICommunicationType GetBringIntoViewCommunicationType()
        {
            return QuantumResiUICommunicationType.BringNewWhiteTuningFixtureScheduleIntoView;
        }

        private bool CanDeleteWhiteTuningFixture(object parameter)
        {
            return parameter is FixtureGroupModelView;
        }

        private void AddNewWhiteTuningFixtureGroup(object obj)
        {
            AddNewWhiteTuningFixtureGroup();
        }

        /// <summary>
        /// Deletes the fixture groupModelView.
        /// </summary>
        /// <param name="parameter">FixtureGroupModelView to be deleted.</param>
        protected virtual void DeleteWhiteTuningFixture(object parameter)
        {
            var fixtureGroupModelView = parameter as FixtureGroupModelView;
            // The index is read before deletion, while the group is still in the view. It is taken
            // from the group's first fixture because GetIndex expects a fixture. After deletion,
            // the grid scrolls to the position the row used to occupy.
            if (GetDeleteConfirmation(fixtureGroupModelView))
            {
                var index = GetIndex(fixtureGroupModelView.AssociatedFixtureModelViewCollection.First());
                try
                {
                    // Outside test mode, the deletion runs inside the busy indicator's using
                    // scope. Test runs call it directly.
                    if (!UtilityFunctions.IsInTestMode)
                    {
                        using (BusyAnimationIndicator.Instance)
                        {
                            DeleteFixtureGroupInternal(fixtureGroupModelView);
                        }
                    }
                    else
                    {
                        DeleteFixtureGroupInternal(fixtureGroupModelView);
                    }
                }
                catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
                {
                    // A validation failure is shown, and the scroll event below is still
                    // published.
                    MessageDialogService.ShowError(ex.Message);
                }
                var eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.BringNewWhiteTuningFixtureScheduleIntoView, index, 0);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
            }
        }

        private void DeleteFixtureGroupInternal(FixtureGroupModelView fixtureGroupModelView)
        {
            // Removes the group together with its loads from the project. This is also the
            // rollback used when a group created from the empty row fails its first edit.
            fixtureGroupModelView.DeleteFixtureGroupAndAssociatedLoadsFromProject();
        }

        private void WhiteTuningFixturePropertyModified(DataGridCellArgs cellArguments)
        {
            // Notifications without a column identifier are ignored.
            if (string.IsNullOrEmpty(cellArguments.ColumnIdentifier))
            {
                return;
            }

            var value = cellArguments.NewValue;
            // When the row's data context is not a group, as on the empty new row, the value is
            // null. AssignModifiedFixtureProperty then creates a group.
            var whiteTuningFixtureGroupModelView = cellArguments.DataContext as FixtureGroupModelView;

            AssignModifiedFixtureProperty(cellArguments.ColumnIdentifier, value, whiteTuningFixtureGroupModelView, cellArguments.IsNewItem);
            // The warning message is refreshed after every edit, including edits that failed and
            // were reported.
            RefreshWarningMessage();
        }

        private void DuplicateWhiteTuningFixture(object parameter)
        {
            // The cast is guarded by CanDuplicateWhiteTuningFixture, which accepts only
            // FixtureGroupModelView parameters.
            var fixtureGroupModelView = (FixtureGroupModelView)parameter;
            if (fixtureGroupModelView.AssociatedFixtureModelViewCollection != null)
            {
                var duplicatedFixtureGroupModelView = ModelViewCache.GetModelView<FixtureGroupModelView>(fixtureGroupModelView.DuplicateFixtureGroup());
                // The position comes from the white-tunable collection's values, not from the
                // filtered view. The scroll event is published before both collections are
                // refreshed.
                var index = ProjectModelView.Instance.WhiteTunableFixtureGroupModelViewCollection.Values.IndexOf(duplicatedFixtureGroupModelView);

                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.BringNewWhiteTuningFixtureScheduleIntoView, index, 0);
                EventMessenger.PublishUICommunicationEvent(eventArgs);

                ProjectModelView.UserDefinedFixturesModelViewCollection.RefreshValues();
                ProjectModelView.WhiteTunableFixtureGroupModelViewCollection.RefreshValues();
            }
        }
        private bool CanDuplicateWhiteTuningFixture(object parameter)
        {
            return parameter is FixtureGroupModelView;
        }

        private void AssignModifiedFixtureProperty(string columnIdentifier, object newValue, FixtureGroupModelView whiteTuningFixtureGroupModelView, bool isNewItem)
        {
            // A null group means the value was typed into the empty new row. A group is created
            // without its own scroll event, and the flag is set so that every failure path below
            // deletes that group again.
            if (whiteTuningFixtureGroupModelView == null)
            {
                whiteTuningFixtureGroupModelView = AddNewFixtureGroup(false);
                if (whiteTuningFixtureGroupModelView == null)
                {
                    return;
                }
                isFixtureCreatedThroughEmptyRow = true;
            }

            // Set before the switch, because every editor works on
            // SelectedWhiteTuningFixtureGroupModelView, not on the parameter.
            SelectedWhiteTuningFixtureGroupModelView = whiteTuningFixtureGroupModelView;
            try
            {
                switch (columnIdentifier)
                {

                    case "FixtureName":
                        EditFixtureName(newValue);
                        break;
                    case "FixtureDescription":
                        // Description and notes are written to both fixtures so the pair stays
                        // identical.
                        SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.FixtureDescription = (string)newValue;
                        SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.FixtureDescription = (string)newValue;
                        break;
                    case "Notes":
                        SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.Notes = newValue.ToString();
                        SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.Notes = newValue.ToString();
                        break;

                    case "WhiteTuneLoadType":

                        // The old value is captured so the catalogue model number is cleared only
                        // on a real change. For example, re-entering the same load type keeps the
                        // model, while changing it clears the model.
                        LoadType previousColorLoadType = SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.LoadType;
                        EditLoadType(newValue, SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView);

                        if (SelectedWhiteTuningFixtureGroupModelView != null && previousColorLoadType != SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.LoadType)
                        {
                            SetCustomFixtureMfgModel(SelectedWhiteTuningFixtureGroupModelView);
                        }
                        break;

                    case "IntensityLoadType":

                        LoadType previousIntensityLoadType = SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.LoadType;
                        EditLoadType(newValue, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);

                        if (SelectedWhiteTuningFixtureGroupModelView != null && previousIntensityLoadType != SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.LoadType)
                        {
                            SetCustomFixtureMfgModel(SelectedWhiteTuningFixtureGroupModelView);
                        }
                        break;
                    case "LampWattage":

                        // For example, a wattage edited from 40 to 60 clears a catalogue model
                        // number, while 40 entered again leaves it unchanged.
                        uint previousLampWattage = SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.LampWattage;

                        EditLampWattage(newValue, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);

                        if (SelectedWhiteTuningFixtureGroupModelView != null && previousLampWattage != SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.LampWattage)
                        {
                            SetCustomFixtureMfgModel(SelectedWhiteTuningFixtureGroupModelView);
                        }
                        break;
                    // Lamp quantity and lamp type apply to the intensity fixture only and never
                    // clear the model number.
                    case "LampQty":
                        EditLampQuantity(newValue, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);
                        break;
                    case "LampType":
                        EditLampType(newValue, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);
                        break;
                    case "MfgName":
                        EditMfgName(newValue);
                        break;
                    case "MfgModel":
                        // Passes the backing field, which at this point is the group assigned
                        // above.
                        EditMfgModel(newValue.ToString(), selectedWhiteTuningFixtureGroupModelView);
                        break;
                    case "IntensityHighEnd":
                        ushort previousHighEnd = SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.HighEnd;
                        EditHighEnd(newValue, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);
                        if (SelectedWhiteTuningFixtureGroupModelView != null && previousHighEnd != SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.HighEnd)
                        {
                            SetCustomFixtureMfgModel(SelectedWhiteTuningFixtureGroupModelView);
                        }
                        break;
                    case "IntensityLowEnd":
                        ushort previousLowEnd = SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.LowEnd;
                        EditLowEnd(newValue, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);
                        if (SelectedWhiteTuningFixtureGroupModelView != null && previousLowEnd != SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.LowEnd)
                        {
                            SetCustomFixtureMfgModel(SelectedWhiteTuningFixtureGroupModelView);
                        }
                        break;
                    case "ColorTempHighEnd":
                        EditColorTempHighEnd(newValue);
                        break;
                    case "ColorTempLowEnd":
                        EditColorTempLowEnd(newValue);
                        break;
                    case "Voltage":
                        // The new voltage is written to both fixtures, but only the intensity
                        // fixture's previous value decides whether the model number is cleared.
                        VoltageTypes previousVoltage = SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.Voltage;
                        EditVoltage(newValue, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);
                        EditVoltage(newValue, SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView);
                        if (SelectedWhiteTuningFixtureGroupModelView != null && previousVoltage != SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.Voltage)
                        {
                            SetCustomFixtureMfgModel(SelectedWhiteTuningFixtureGroupModelView);
                        }
                        break;
                    case "PhaseControl":
                        EditPhaseControl(newValue, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);
                        break;
                    case "VoltageCompensation":
                        EditVoltageComp(newValue, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);
                        break;
                    case "ColorTempInterface":
                        EditInterface(newValue, SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView);
                        break;
                    case "IntensityInterface":
                        EditInterface(newValue, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);
                        break;
                    case "DimmingRange":
                        // Dimming range applies to the intensity fixture only.
                        EditDimmingRange(newValue, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);
                        break;
                    case "IntegratedControl":
                        // The value must be a ModelInfo-to-string pair; only its Key is stored.
                        // Any other value type fails the cast and is reported by the general catch
                        // below.
                        var integratedControlModelInfo = (KeyValuePair<ModelInfo, string>)newValue;
                        SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.FixtureControllerModelInfo = integratedControlModelInfo.Key;
                        break;
                }
            }
            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
            {
                // Rolls back a group created from the empty row, so a rejected first value leaves
                // no half-made row behind.
                if (isFixtureCreatedThroughEmptyRow)
                {
                    DeleteFixtureGroupInternal(SelectedWhiteTuningFixtureGroupModelView);
                    SelectedWhiteTuningFixtureGroupModelView = null;
                }
                // BR0 errors are already shown inline by the validation control, so the dialog is
                // skipped for them. The exception is a new row, which has just been deleted and
                // has no cell left to show the error.
                if (ex.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault || isFixtureCreatedThroughEmptyRow) //  BR0 error-code trigger validation control dynamically and show error on textbox , so here filtered out it.
                    MessageDialogService.ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                if (isFixtureCreatedThroughEmptyRow)
                {
                    DeleteFixtureGroupInternal(SelectedWhiteTuningFixtureGroupModelView);
                    SelectedWhiteTuningFixtureGroupModelView = null;
                }
                MessageDialogService.ShowError(ex.Message);
            }
            // Reset on every path, so the next edit on an existing row is not treated as a new-row
            // creation.
            isFixtureCreatedThroughEmptyRow = false;
        }

        private void EditFixtureName(object parameter)
        {
            var val = (string)parameter;
            // The comparison ignores case: any casing of the localised default group name is
            // rejected, and the name is left unchanged.
            if (!string.Equals(val.ToLower(), (ViewModelBase.languageManager.GetString(I18NStringKey.FIXTURE_GROUP_DEFAULT_NAME)).ToLower()))
            {
                SelectedWhiteTuningFixtureGroupModelView.Name = (string)val;
            }
            else
            {
                // On rejection, a group created from the empty row is deleted before the error is
                // shown.
                if (isFixtureCreatedThroughEmptyRow)
                {
                    DeleteFixtureGroupInternal(SelectedWhiteTuningFixtureGroupModelView);
                }

                MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.SCHEDULES_DEFAULT_NAME_ERRORMESSAGE));
            }
        }
        private void EditColorTempLowEnd(object parameter)
        {
            ushort colorTempLowEnd;
            // A value that is not a string, not numeric, negative or above 65535 fails to parse.
            // It leads to the error branch, which quotes the fixture's minimum and maximum low
            // end. For example, "2700" parses to 2700.
            if (ushort.TryParse(parameter as string, out colorTempLowEnd))
            {
                // Nothing is done when the value is unchanged, so re-entering the current low end
                // neither touches switch legs nor clears the model number.
                if (SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.PhysicalLowEnd != colorTempLowEnd)
                {
                    // The switch legs are gathered before the new low end is stored, so the set
                    // reflects the fixture as it was before the change. The new value is then
                    // pushed onto exactly those legs.
                    var switchLegs = SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.GetCustomizedOrLinkedSwitchLegs();
                    SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.PhysicalLowEnd = colorTempLowEnd;
                    UpdateSwitchLegProperties("LowEnd", colorTempLowEnd, switchLegs);
                    SetCustomFixtureMfgModel(SelectedWhiteTuningFixtureGroupModelView);
                }
            }
            else
            {
                var colorLoadTypeModelInfo = (SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.LoadType);
                if (isFixtureCreatedThroughEmptyRow)
                {
                    DeleteFixtureGroupInternal(SelectedWhiteTuningFixtureGroupModelView);
                }
                MessageDialogService.ShowError(

                    VisualIdManager.GetManager().GetString(I18NStringKey.ACTUALHIGHENDWHITE_DIMMER_ERROR_1_3,

                    SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.Fixture.GetMinColorTempLowEnd(),

                    SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.Fixture.GetMaxColorTempLowEnd())

                    );
            }
        }
        private void EditColorTempHighEnd(object parameter)
        {
            ushort colorTempHighEnd;
            // Same parse rule as the low end. A failure quotes the fixture's minimum and maximum
            // high end.
            if (ushort.TryParse(parameter as string, out colorTempHighEnd))
            {
                if (SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.PhysicalHighEnd != colorTempHighEnd)
                {
                    // The legs are gathered before PhysicalHighEnd changes, then receive the new
                    // high end.
                    var switchLegs = SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.GetCustomizedOrLinkedSwitchLegs();
                    SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.PhysicalHighEnd = colorTempHighEnd;
                    UpdateSwitchLegProperties("HighEnd", colorTempHighEnd, switchLegs);
                    SetCustomFixtureMfgModel(SelectedWhiteTuningFixtureGroupModelView);
                }
            }
            else
            {

                var colorLoadTypeModelInfo = (SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.LoadType);
                if (isFixtureCreatedThroughEmptyRow)
                {
                    DeleteFixtureGroupInternal(SelectedWhiteTuningFixtureGroupModelView);
                }
                MessageDialogService.ShowError(
                VisualIdManager.GetManager().GetString(I18NStringKey.ACTUALHIGHENDCOUNT_DIMMER_ERROR_1_3,

                SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.Fixture.GetMinColorTempHighEnd(),

                SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.Fixture.GetMaxColorTempHighEnd())
                );
            }
        }

        private void EditMfgModel(string modelNumber, FixtureGroupModelView selectedFixtureGroupModelView)
        {
            // The code match uses string.Equals, which is ordinal and case-sensitive. A model
            // number that differs only in case from a catalogue code is stored as free text.
            var mfgModel = AvailableManufacturerModelNumbers != null ? AvailableManufacturerModelNumbers.FirstOrDefault(model => model.Code.Equals(modelNumber)) : null;
            if (mfgModel != null)
            {
                // Each fixture's switch legs are captured before the catalogue data is applied,
                // keyed by fixture. That way, the legs linked under the old settings are the ones
                // that receive the new ends.
                var switchLegs = selectedFixtureGroupModelView.AssociatedFixtureModelViewCollection.ToDictionary(fixture => fixture, fixture => fixture.GetCustomizedOrLinkedSwitchLegs());
                var whiteFixtureGroupData = selectedFixtureGroupModelView.GetMatchingWhiteTuningFixtureGroupData(mfgModel);
                selectedFixtureGroupModelView.UpdateWhiteTuningFixtureGroupData(whiteFixtureGroupData);
                foreach (var switchLeg in switchLegs)
                {
                    // The catalogue data is indexed by each fixture's WhiteTuneFixtureType, so the
                    // intensity legs and the colour legs each get their own high and low end,
                    // passed as strings.
                    UpdateSwitchLegProperties("HighEnd", whiteFixtureGroupData[switchLeg.Key.WhiteTuneFixtureType].HighEnd.ToString(), switchLeg.Value);
                    UpdateSwitchLegProperties("LowEnd", whiteFixtureGroupData[switchLeg.Key.WhiteTuneFixtureType].LowEnd.ToString(), switchLeg.Value);
                }
            }
            else
            {
                // A model number not in the catalogue is stored as typed on both fixtures, and no
                // other property changes.
                selectedFixtureGroupModelView.IntensityFixtureModelView.ManufacturerModel = modelNumber;
                selectedFixtureGroupModelView.ColorTemperatureFixtureModelView.ManufacturerModel = modelNumber;
            }
        }

        private void SetCustomFixtureMfgModel(FixtureGroupModelView whiteTuningFixtureGroupModelView)
        {
            if (whiteTuningFixtureGroupModelView != null)
            {
                // Only the colour-temperature fixture's model number is checked. When it is a
                // catalogue code, both fixtures are cleared, so an edited group is not left
                // labelled with a catalogue model. A custom typed model number is kept.
                if (FixtureGroupModelView.GetAvailableOptions(WhiteTuningFixtureDimensionType.ModelNumber).Select(mfg => mfg.Code).Contains(whiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.ManufacturerModel))
                {
                    whiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.ManufacturerModel = string.Empty;
                    whiteTuningFixtureGroupModelView.IntensityFixtureModelView.ManufacturerModel = string.Empty;
                }
            }
        }
        private void EditMfgName(object parameter)
        {
            var val = parameter.ToString();
            // The change check uses the colour fixture's name. Both fixtures are then written and
            // any catalogue model number is cleared.
            if (SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.ManufacturerName != val)
            {
                SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.ManufacturerName = val;
                SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.ManufacturerName = val;
                SetCustomFixtureMfgModel(SelectedWhiteTuningFixtureGroupModelView);
            }
        }
        private void UpdateIntensityBallastDriver(object parameter)
        {
            // Applies to the intensity fixture only, and does nothing when no row is selected.
            if (SelectedWhiteTuningFixtureGroupModelView != null)
            {
                UpdateBallastDriverInternal(parameter, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView);
            }
        }

        private void AddNewWhiteTuningFixtureGroup()
        {
            AddNewFixtureGroup();
        }
        private FixtureGroupModelView AddNewFixtureGroup(bool isNewAdded = true)
        {
            FixtureGroupModelView fixtureGroupModelView = null;
            try
            {
                // On a validation failure the exception is reported, and the method returns null
                // if the creation itself threw.
                fixtureGroupModelView = ProjectModelView.AddNewWhiteFixtureGroupModelView(ObjectType.WHITE_TUNING_FIXTURE, DefaultLoadTypeForColorTemprature, DefaultLoadTypeForIntensity);
                if (fixtureGroupModelView != null)
                {
                    SelectedWhiteTuningFixtureGroupModelView = fixtureGroupModelView;
                    // Both fixtures start at the selected location's most common voltage, not at
                    // the load type's default.
                    SelectedWhiteTuningFixtureGroupModelView.ColorTemperatureFixtureModelView.Voltage = ProjectModelView.SelectedLocationMostCommonVoltage;
                    SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.Voltage = ProjectModelView.SelectedLocationMostCommonVoltage;
                    // Groups created from the empty row pass false, because the grid is already on
                    // that row and needs no scroll event.
                    if (isNewAdded)
                    {
                        var uiEventArg = new UICommunicationEventArgs(
                            UIContext,
                            QuantumResiUICommunicationType.FixtureTypeChanged,
                            fixtureGroupModelView.Id, fixtureGroupModelView.ObjectType);
                        // The published index is the group's position in the white-tunable
                        // collection plus one.
                        int index = ProjectModelView.Instance.WhiteTunableFixtureGroupModelViewCollection.Values.IndexOf(fixtureGroupModelView) + 1;
                        UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.BringNewWhiteTuningFixtureScheduleIntoView, index, 0);
                        EventMessenger.PublishUICommunicationEvent(eventArgs);
                    }
                }
            }
            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }

            return fixtureGroupModelView;
        }

        protected override bool IsZeroPointOneSupported()
        {
            // True when nothing is selected. Otherwise the intensity fixture needs ballast
            // information, and the ballast calculator must support the 0 to 100 range for its load
            // type and ballast id.
            return SelectedWhiteTuningFixtureGroupModelView == null || (SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.BallastInfo.BallastInfo != null &&
                BallastCalculator.IsDimmingRangeSupported(SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.LoadType, SelectedWhiteTuningFixtureGroupModelView.IntensityFixtureModelView.BallastInfo.BallastInfo.Id, DimmingRangeType.RANGE_0_TO_100));
        }

        protected override void DeleteFixtureOnNewCreation(FixtureModelView fixtureModelView)
        {
            // Deletes the whole group of a newly created fixture, so neither half of the pair is
            // left on its own.
            if (fixtureModelView != null)
            {
                DeleteFixtureGroupInternal(fixtureModelView.AssociatedFixtureGroup);
            }
        }

        protected override LoadType GetDefaultLoadTypeForLampType()
        {
            return DefaultLoadTypeForIntensity;
        }

        protected override LoadType GetDefaultLoadTypeForDimmingRange(DimmingRangeType dimmingRange)
        {
            LoadType defaultIntensityLoadType = DefaultLoadTypeForIntensity;
            if (dimmingRange == DimmingRangeType.RANGE_0_TO_100)
            {
                // FirstOrDefault returns the default pair when the percent load type is not among
                // the filtered intensity types. The comparison with an empty pair detects that
                // case and keeps the general intensity default.
                KeyValuePair<string, LoadType> defaultLoadType = IntensityLoadTypesWithDisplayString.FirstOrDefault(kv => kv.Value == LoadType.LOAD_TYPE_INTENSITY_PERCENT);
                if (!defaultLoadType.Equals(new KeyValuePair<string, LoadType>()))
                {
                    defaultIntensityLoadType = defaultLoadType.Value;
                }
            }
            return defaultIntensityLoadType;
        }
    }
}
