/*
 * Backs an editable grid of the project's LED fixtures and the per-dimension option lists its
 * cells offer. Each option list is rebuilt on every read from the currently selected fixture, or
 * from the full value set of that dimension when no fixture is selected. A cell edit runs through
 * LedFixturePropertyModified and AssignModifiedFixtureProperty, which may create the fixture first
 * and may ask the user to confirm a choice marked incompatible. UpdatePropertyForLedFixture then
 * maps the column identifier to one fixture property, or hands unknown columns to the base class.
 * The selected fixture is shared state: the option lists, the compatibility check and the warning
 * text all read it, so it must be set before an incompatible choice is confirmed.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Relies on the base class for shared fixture behaviour such as DeleteFixture,
    /// UpdatePropertyForFixture, RefreshWarningMessage and the dialog and messaging services used
    /// below.
    /// </summary>
    public class LedFixtureScheduleViewModel : FixtureScheduleViewModelBase
    {
        /// <summary>
        /// Bound to cell-edit completion in the grid; it receives a DataGridCellArgs and is
        /// assigned in ConfigureCommands, so it stays null until that runs.
        /// </summary>
        public ICommand LedFixturePropertyModifiedCommand { get; private set; }

        /// <summary>
        /// Adds a fixture without editing a cell first; the command parameter is ignored.
        /// </summary>
        public ICommand AddNewLedFixtureCommand { get; private set; }

        /// <summary>
        /// Runs the base DeleteFixture, enabled only while CanDeleteLedFixture holds.
        /// </summary>
        public ICommand DeleteLedFixtureCommand { get; private set; }

        /// <summary>
        /// Lish of LEDFixtureModelViews to be diplayed on the view.
        /// </summary>
        public ICollection<FixtureModelView> LedFixturesCollection => ProjectModelView.GetInstance.LedFixtureModelViewCollection.Values;

        /// <summary>
        /// Backing field for SelectedLedFixtureModelView; GetWarningMessage reads this field
        /// directly, while the other helpers go through the property.
        /// </summary>
        private LedFixtureModelView selectedLedFixtureModelView;
        /// <summary>
        /// Gets and sets the selected LED fixture being modified.
        /// </summary>
        public LedFixtureModelView SelectedLedFixtureModelView
        {
            get
            {
                return selectedLedFixtureModelView;
            }
            set
            {
                // Assigning the same fixture again returns early, so no change notification is
                // raised and bound lists are not re-queried.
                if (selectedLedFixtureModelView == value) return;
                selectedLedFixtureModelView = value;
                RaisePropertyChangedEvent(nameof(SelectedLedFixtureModelView));
            }
        }

        /// <summary>
        /// Each of these option properties returns a new dictionary on every read, computed from
        /// the selected fixture at that moment, with no caching. The bool beside each dimension
        /// value comes from the fixture when one is selected and is true for every value when none
        /// is.
        /// </summary>
        public IDictionary<LedFixtureDimension, bool> AvailableBeamOptions => GetAvailableOptions(LedFixtureDimensionType.Beam);

        public IDictionary<LedFixtureDimension, bool> AvailableLedLensOptions => GetAvailableOptions(LedFixtureDimensionType.Lens);

        public IDictionary<LedFixtureDimension, bool> AvailableLedFixtureOptions => GetAvailableOptions(LedFixtureDimensionType.Options);

        public IDictionary<LedFixtureDimension, bool> AvailableFinishOptions => GetAvailableOptions(LedFixtureDimensionType.Color);

        public IDictionary<LedFixtureDimension, bool> AvailableCeilingThicknessOptions => GetAvailableOptions(LedFixtureDimensionType.CeilingThickness);

        public IDictionary<LedFixtureDimension, bool> AvailableHangingOptions => GetAvailableOptions(LedFixtureDimensionType.HangingOptions);

        public IDictionary<LedFixtureDimension, bool> AvailableColorTempOptions => GetAvailableOptions(LedFixtureDimensionType.ColorTemp);

        public IDictionary<LedFixtureDimension, bool> AvailableHousingOptions => GetAvailableOptions(LedFixtureDimensionType.Housing);

        public IDictionary<LedFixtureDimension, bool> AvailableApertureOptions => GetAvailableOptions(LedFixtureDimensionType.Aperture);

        public IDictionary<LedFixtureDimension, bool> AvailableSeriesOptions => GetAvailableOptions(LedFixtureDimensionType.Series);

        public IDictionary<LedFixtureDimension, bool> AvailableLedFamilyOptions => GetAvailableOptions(LedFixtureDimensionType.Family);

        public IDictionary<LedFixtureDimension, bool> AvailableSizeOptions => GetAvailableOptions(LedFixtureDimensionType.Size);

        public IDictionary<LedFixtureDimension, bool> AvailableFlangeOptions => GetAvailableOptions(LedFixtureDimensionType.Flange);

        /// <summary>
        /// Control methods and voltages depend on the project's available voltages, which are
        /// fetched from the project on each read, unlike the fixed value sets of the other
        /// dimensions.
        /// </summary>
        public IDictionary<LedFixtureDimension, bool> AvailableControlMethods => GetAvailableOptions(LedFixtureDimensionType.ControlMethod);

        public IDictionary<LedFixtureDimension, bool> AvailableVoltageTypes => GetAvailableOptions(LedFixtureDimensionType.Voltage);

        public IDictionary<LedFixtureDimension, bool> AvailableLedFixtureWattages => GetAvailableOptions(LedFixtureDimensionType.Wattage);

        public IDictionary<LedFixtureDimension, bool> AvailableLedFixtureTrimStyle => GetAvailableOptions(LedFixtureDimensionType.TrimStyle);

        /// <summary>
        /// Filled on first read and then reused for the lifetime of this view model; later changes
        /// to the preference group are not picked up.
        /// </summary>
        private Dictionary<Infrastructure.Utilities.PreferenceInfoType, GlobalPreferenceModelView> customizeColumnLedFixturesPreferences;
        public Dictionary<Infrastructure.Utilities.PreferenceInfoType, GlobalPreferenceModelView> CustomizeColumnLedFixturesPreferences
        {
            get
            {
                // Lazy initialisation: the preference group is fetched only the first time the
                // property is read.
                if (customizeColumnLedFixturesPreferences == null)
                {
                    customizeColumnLedFixturesPreferences = new Dictionary<Infrastructure.Utilities.PreferenceInfoType, GlobalPreferenceModelView>();

                    DomainObjects.Preferences.GlobalPreference childPreference;
                    GlobalPreferenceModelView preferenceModelView;
                    foreach (DomainObjects.Preferences.PreferenceDomainObjectBase pref in DomainObjects.Preferences.PreferenceGroup.Fetch(DomainObjects.Preferences.PreferenceEnumerations.PreferenceGroupType.CustomizeColumnLEDFixtures.Code).ChildGlobalPreference)
                    {
                        // The cast assumes every child of the group is a GlobalPreference; any
                        // other kind throws InvalidCastException and leaves the dictionary partly
                        // filled.
                        childPreference = (DomainObjects.Preferences.GlobalPreference)pref;
                        // Model views come from ModelViewCache, so the same preference object maps
                        // to the cached model view instead of a new wrapper.
                        preferenceModelView = ModelViewCache.GetModelView<GlobalPreferenceModelView>(childPreference);
                        // The key is the model view's Id converted to int and then to
                        // PreferenceInfoType, so it relies on the ids matching that enum's values;
                        // two preferences with the same Id make Dictionary.Add throw
                        // ArgumentException.
                        customizeColumnLedFixturesPreferences.Add((Infrastructure.Utilities.PreferenceInfoType)(int)preferenceModelView.Id, preferenceModelView);
                    }
                }

                return customizeColumnLedFixturesPreferences;
            }
        }

        #region Instantiation

        /// <summary>
        /// ViewModel for the LED Schedule view.
        /// </summary>
        public LedFixtureScheduleViewModel()
        {
        }

        #endregion Instantiation

        #region Internal Methods

        /// <summary>
        /// This method will create all the required <see cref="ICommand"/> instances.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base commands are configured first, so the LED-specific commands are added on
            // top of them.
            base.ConfigureCommands();

            LedFixturePropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(LedFixturePropertyModified);
            AddNewLedFixtureCommand = new DelegateCommand<object>(AddNewLedFixture);

            // Any change in the shared LED fixture collection re-raises LedFixturesCollection and
            // refreshes the warning message, as handled in
            // LedFixtureModelViewCollection_PropertyChanged.
            AddPropertyChangeListener(ProjectModelView.GetInstance.LedFixtureModelViewCollection, LedFixtureModelViewCollection_PropertyChanged);

            // CanDeleteLedFixture decides when the command is enabled; it needs both a selection
            // and a fixture parameter.
            DeleteLedFixtureCommand = new DelegateCommand<object>(DeleteFixture, CanDeleteLedFixture);
        }


        /// <summary>
        /// Returns the position of the fixture in the live collection by casting Values to List, so
        /// it requires the collection's Values to be a List&lt;FixtureModelView&gt; at run time. A
        /// FixtureModelView that is not a LedFixtureModelView becomes null through the as cast
        /// before the search.
        /// </summary>
        protected override int GetIndex(FixtureModelView fmv)
        {
            return ((List<FixtureModelView>)LedFixturesCollection).IndexOf(fmv as LedFixtureModelView);
        }

        /// <summary>
        /// Add new fixture to current project.
        /// </summary>
        /// <param name="obj">parameter.</param>
        private void AddNewLedFixture(object obj)
        {
            // Delegates to the overload that does the work; a fixture that fails validation is
            // reported there and nothing is returned to the command.
            AddNewLedFixture();
        }

        private bool CanDeleteLedFixture(object parameter)
        {
            // True only when a fixture is selected and the command parameter is itself a
            // LedFixtureModelView; the parameter does not have to be the selected fixture.
            return SelectedLedFixtureModelView != null && parameter != null && parameter is LedFixtureModelView;
        }

        #endregion Internal Methods

        #region Command Handlers

        /// <summary>
        /// Entry point for a finished cell edit: it ignores edits without a column identifier,
        /// applies the value, then always refreshes the warning, including after a declined or
        /// failed edit.
        /// </summary>
        private void LedFixturePropertyModified(DataGridCellArgs cellArgs)
        {
            if (string.IsNullOrEmpty(cellArgs.ColumnIdentifier))
                return;

            // An as cast, so a row whose DataContext is not a LedFixtureModelView is passed on as
            // null; a new-item edit replaces it with a freshly created fixture anyway.
            LedFixtureModelView fmv = cellArgs.DataContext as LedFixtureModelView;

            AssignModifiedFixtureProperty(cellArgs.ColumnIdentifier, cellArgs.NewValue, fmv, cellArgs.IsNewItem);

            RefreshWarningMessage();
        }

        #endregion Command Handlers

        #region Private Methods

        /// <summary>
        /// Maps a dimension type to its definition and full value set, then defers to
        /// GetAvailableOptionsForDimension. A type without a case returns the empty dictionary
        /// created here rather than throwing.
        /// </summary>
        private IDictionary<LedFixtureDimension, bool> GetAvailableOptions(LedFixtureDimensionType dimensionType)
        {
            IDictionary<LedFixtureDimension, bool> availableOptions = new Dictionary<LedFixtureDimension, bool>();

            switch (dimensionType)
            {
                case LedFixtureDimensionType.Family:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Family, LedFixtureFamilyType.Values);
                    break;
                case LedFixtureDimensionType.Series:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Series, LedFixtureSeriesType.Values);
                    break;
                case LedFixtureDimensionType.Flange:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Flange, LedFixtureFlangeType.Values);
                    break;
                case LedFixtureDimensionType.Size:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Size, LedFixtureSizeType.Values);
                    break;
                case LedFixtureDimensionType.Aperture:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Aperture, LedFixtureApertureType.Values);
                    break;
                case LedFixtureDimensionType.Housing:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Housing, LedFixtureHousingType.Values);
                    break;
                case LedFixtureDimensionType.ColorTemp:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.ColorTemp, LedFixtureColorTempType.Values);
                    break;
                case LedFixtureDimensionType.Beam:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Beam, LedFixtureBeamType.Values);
                    break;
                case LedFixtureDimensionType.ControlMethod:
                    // The control-method value set is filtered by the project's available
                    // voltages, so the list offered with no selection depends on project settings.
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.ControlMethod, LedFixtureControlMethodType.Values(DomainObjects.Project.Fetch().GetAvailableVoltages()));
                    break;
                case LedFixtureDimensionType.HangingOptions:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.HangingOptions, LedFixtureHangingOptionType.Values);
                    break;
                case LedFixtureDimensionType.CeilingThickness:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.CeilingThickness, LedFixtureCeilingThicknessType.Values);
                    break;
                case LedFixtureDimensionType.Color:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Color, LedFixtureColorType.Values);
                    break;
                case LedFixtureDimensionType.Lens:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Lens, LedFixtureLensType.Values);
                    break;
                case LedFixtureDimensionType.Options:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Options, LedFixtureOptionType.Values);
                    break;
                case LedFixtureDimensionType.Wattage:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Wattage, LedFixtureLampWattageType.Values);
                    break;
                case LedFixtureDimensionType.Voltage:
                    // Voltages are built from the same project voltage list as control methods.
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.Voltage, LedFixtureVoltageType.Values(DomainObjects.Project.Fetch().GetAvailableVoltages()));
                    break;
                case LedFixtureDimensionType.TrimStyle:
                    availableOptions = GetAvailableOptionsForDimension(LedFixtureDimensionDefinition.TrimStyle, LedFixtureTrimStyleType.Values);
                    break;
            }

            return availableOptions;
        }

        /// <summary>
        /// With a selected fixture, the result comes entirely from the fixture's
        /// GetLedFixtureDimensionValue for the given definition, and dimensionValues is not used.
        /// With no selection, every supplied value is returned as available (true). For example,
        /// with no selection and three beam values, the result holds those three beams, each mapped
        /// to true.
        /// </summary>
        private IDictionary<LedFixtureDimension, bool> GetAvailableOptionsForDimension(LedFixtureDimensionDefinition ledFixtureDimensionDefinition, IEnumerable<LedFixtureDimension> dimensionValues)
        {
            IDictionary<LedFixtureDimension, bool> availableOptions = new Dictionary<LedFixtureDimension, bool>();

            if (SelectedLedFixtureModelView != null)
            {
                availableOptions = SelectedLedFixtureModelView.GetLedFixtureDimensionValue(ledFixtureDimensionDefinition);
            }
            else
            {
                foreach (LedFixtureDimension ledFixtureDimension in dimensionValues)
                {
                    // Add throws if dimensionValues yields the same dimension twice, since
                    // dictionary keys must be unique.
                    availableOptions.Add(ledFixtureDimension, true);
                }
            }

            return availableOptions;
        }

        /// <summary>
        /// Applies one cell edit. For a new row, a fixture is created and selected before the value
        /// is assigned. A value that arrives as a dimension-and-availability pair is unwrapped to
        /// the dimension, after asking the user to confirm when it is marked unavailable.
        /// Validation failures from the assignment are caught here, so they never reach the
        /// command.
        /// </summary>
        private void AssignModifiedFixtureProperty(string columnIdentifier, object newValue, LedFixtureModelView ledFixtureModelView, bool isNewItem)
        {
            if (isNewItem)
            {
                // AddNewLedFixture also makes the new fixture the selection, which the
                // compatibility check and warning text below depend on, since they read
                // SelectedLedFixtureModelView and not the parameter.
                ledFixtureModelView = AddNewLedFixture();
                if (ledFixtureModelView == null) return;
            }

            bool isNewValueValid = true;
            if (newValue is KeyValuePair<LedFixtureDimension, bool> pair)
            {
                // Confirmation is asked only when the chosen value is marked false and is not
                // already the fixture's current value. Picking an available value, or re-picking
                // the current one, assigns without a prompt.
                if (!pair.Value && !IsDimensionValueSet(pair.Key))
                {
                    string message = GetWarningMessage(pair.Key);
                    // The title is a localized string looked up by id. Only a Yes answer lets the
                    // value be assigned; any other result leaves isNewValueValid false, so the
                    // property is not set and a change notification is raised instead.
                    isNewValueValid = MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning, languageManager.GetString(18245), true) == CustomDialogResults.Yes;
                }

                // The pair is always unwrapped, whether or not the user confirmed, because
                // UpdatePropertyForLedFixture casts newValue to a concrete dimension type.
                newValue = pair.Key;
            }

            try
            {
                UpdatePropertyForLedFixture(columnIdentifier, ledFixtureModelView, newValue, isNewValueValid);
            }
            catch (Infrastructure.BusinessRuleFramework.PreValidationException ex)
            {
                if (isNewItem)
                {
                    // A fixture created just for this edit is deleted when its first value fails
                    // validation, so the failed edit adds no new fixture to the project.
                    ledFixtureModelView.Delete();
                }

                // Errors whose code is zero stay silent on existing rows; on a new row the message
                // is always shown, since that row has just been removed.
                if (ex.BusinessRulesErrorCodeEnum != 0 || isNewItem)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
        }
        /// <summary>
        /// Dispatches on the column identifier with ordinal, case-sensitive matching. Several
        /// identifiers differ from the property they set: InsulationContact sets Housing,
        /// LedFixtureWattage sets LedFixtureLampWattage, Voltage sets LEDVoltageType, and Finish
        /// sets Color. Renaming a grid column must keep these strings in step. Each cast requires
        /// newValue to be that dimension's type, otherwise it throws InvalidCastException.
        /// </summary>
        private void UpdatePropertyForLedFixture(string columnIdentifier, LedFixtureModelView ledFixtureModelView, object newValue, bool isNewValueValid)
        {
            if (string.Compare(columnIdentifier, nameof(ledFixtureModelView.Family), StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.Family = (LedFixtureFamilyType)newValue;
                }
                else
                {
                    // When a family change is declined, the notification is raised on the fixture
                    // itself and synchronously; the branches below raise the property name on this
                    // view model, queued on the dispatcher at Normal priority.
                    ledFixtureModelView.OnPropertyChanged(nameof(ledFixtureModelView.Family));
                }
            }
            else if (string.Compare(columnIdentifier, nameof(ledFixtureModelView.Size), StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.Size = (LedFixtureSizeType)newValue;
                }
                else
                {
                    // Queued rather than raised inline, so the notification is handled after the
                    // current edit has been processed by the dispatcher.
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.Size), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, nameof(ledFixtureModelView.Beam), StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.Beam = (LedFixtureBeamType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.Beam), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, nameof(ledFixtureModelView.Series), StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.Series = (LedFixtureSeriesType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.Series), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, nameof(ledFixtureModelView.Flange), StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.Flange = (LedFixtureFlangeType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.Flange), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, nameof(ledFixtureModelView.Aperture), StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.Aperture = (LedFixtureApertureType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.Aperture), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, "InsulationContact", StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.Housing = (LedFixtureHousingType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.Housing), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, "LedFixtureWattage", StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.LedFixtureLampWattage = (LedFixtureLampWattageType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.LedFixtureLampWattage), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, nameof(ledFixtureModelView.ColorTemp), StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.ColorTemp = (LedFixtureColorTempType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.ColorTemp), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, nameof(ledFixtureModelView.ControlMethod), StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.ControlMethod = (LedFixtureControlMethodType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.ControlMethod), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, "Voltage", StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.LEDVoltageType = (LedFixtureVoltageType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.LEDVoltageType), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, nameof(ledFixtureModelView.HangingOption), StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.HangingOption = (LedFixtureHangingOptionType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.HangingOption), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, nameof(ledFixtureModelView.CeilingThickness), StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.CeilingThickness = (LedFixtureCeilingThicknessType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.CeilingThickness), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, "Finish", StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.Color = (LedFixtureColorType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.Color), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            // *Options*
            else if (string.Compare(columnIdentifier, "Options", StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.Options = (LedFixtureOptionType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.Options), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, "Lens", StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.Lens = (LedFixtureLensType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.Lens), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else if (string.Compare(columnIdentifier, nameof(ledFixtureModelView.TrimStyle), StringComparison.Ordinal) == 0)
            {
                if (isNewValueValid)
                {
                    ledFixtureModelView.TrimStyle = (LedFixtureTrimStyleType)newValue;
                }
                else
                {
                    RaisePropertyChangedEventAsync(nameof(ledFixtureModelView.TrimStyle), System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            else
            {
                // Any column not matched above, such as general fixture columns, goes to the base
                // class with the raw value, which was not unwrapped unless it arrived as a pair.
                UpdatePropertyForFixture(columnIdentifier, ledFixtureModelView, newValue);
            }

        }

        /// <summary>
        /// Builds the confirmation text for choosing ledFixtureDimension. It asks the selected
        /// fixture which other dimensions would have to change and lists only those whose required
        /// value is not already set. For example, if choosing a family forces Size and Beam and the
        /// fixture already has the required Size, only the Beam line appears. The list is inserted,
        /// with the chosen dimension's type name, into a localized message looked up by id.
        /// </summary>
        private string GetWarningMessage(LedFixtureDimension ledFixtureDimension)
        {
            IDictionary<LedFixtureDimensionType, LedFixtureDimension> ledFixtureDimensionListForModifiedValue = selectedLedFixtureModelView.GetListOfPropertiesNeedToBeChanged(ledFixtureDimension);

            StringBuilder sb = new StringBuilder();
            foreach (var ledFixtureDimensionType in ledFixtureDimensionListForModifiedValue)
            {
                LedFixtureDimension ledFixtureModifiedDimension = ledFixtureDimensionType.Value;
                // Dimensions already at the required value are skipped, since they would not
                // actually change.
                if (!IsDimensionValueSet(ledFixtureModifiedDimension))
                {
                    // Each listed entry is indented four spaces and shows the dimension's type
                    // name and description, one per line.
                    sb.AppendFormat("    {0}: {1}", ledFixtureModifiedDimension.TypeName, ledFixtureModifiedDimension.Description);
                    sb.AppendLine();
                }
            }

            return languageManager.GetString(18184, ledFixtureDimension.TypeName, sb.ToString());
        }

        /// <summary>
        /// Reports whether the selected fixture already holds exactly this dimension value,
        /// comparing with == against the property for the dimension's type. It expects a selected
        /// fixture, and a dimension type without a case gives false.
        /// </summary>
        private bool IsDimensionValueSet(LedFixtureDimension ledFixtureDimension)
        {
            bool isValueSet = false;

            switch (ledFixtureDimension.GetDimensionType())
            {
                case LedFixtureDimensionType.Family:
                    isValueSet = SelectedLedFixtureModelView.Family == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.Series:
                    isValueSet = SelectedLedFixtureModelView.Series == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.Flange:
                    isValueSet = SelectedLedFixtureModelView.Flange == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.Size:
                    isValueSet = SelectedLedFixtureModelView.Size == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.Aperture:
                    isValueSet = SelectedLedFixtureModelView.Aperture == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.Housing:
                    isValueSet = SelectedLedFixtureModelView.Housing == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.ColorTemp:
                    isValueSet = SelectedLedFixtureModelView.ColorTemp == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.Beam:
                    isValueSet = SelectedLedFixtureModelView.Beam == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.ControlMethod:
                    isValueSet = SelectedLedFixtureModelView.ControlMethod == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.HangingOptions:
                    isValueSet = SelectedLedFixtureModelView.HangingOption == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.CeilingThickness:
                    isValueSet = SelectedLedFixtureModelView.CeilingThickness == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.Color:
                    isValueSet = SelectedLedFixtureModelView.Color == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.Lens:
                    isValueSet = SelectedLedFixtureModelView.Lens == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.Options:
                    isValueSet = SelectedLedFixtureModelView.Options == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.Voltage:
                    // The voltage dimension is stored in LEDVoltageType, and the wattage below in
                    // LedFixtureLampWattage, matching the column mapping in
                    // UpdatePropertyForLedFixture.
                    isValueSet = SelectedLedFixtureModelView.LEDVoltageType == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.TrimStyle:
                    isValueSet = SelectedLedFixtureModelView.TrimStyle == ledFixtureDimension;
                    break;
                case LedFixtureDimensionType.Wattage:
                    isValueSet = SelectedLedFixtureModelView.LedFixtureLampWattage == ledFixtureDimension;
                    break;
            }

            return isValueSet;
        }

        /// <summary>
        /// Creates a fixture through the project model view. A validation failure is shown to the
        /// user and returns null rather than propagating, so callers must handle a null result.
        /// </summary>
        private LedFixtureModelView AddNewLedFixture()
        {
            LedFixtureModelView ledFixtureModelView = null;

            try
            {
                ledFixtureModelView = ProjectModelView.GetInstance.AddNewLedFixtureModelView();
            }
            catch (Infrastructure.BusinessRuleFramework.PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }

            if (ledFixtureModelView != null)
            {
                // Selecting the new fixture makes it the source of the option lists and
                // compatibility checks for the edit that follows.
                SelectedLedFixtureModelView = ledFixtureModelView;
                // The zero-based position in the collection plus one is sent, with a 0, as the
                // payload of the scroll-into-view message; a fixture not found would give -1 + 1 =
                // 0.
                int newLedFixtureIndex = ProjectModelView.GetInstance.LedFixtureModelViewCollection.Values.IndexOf(ledFixtureModelView) + 1;
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.BringNewLedFixtureScheduleIntoView, new object[] { newLedFixtureIndex, 0 });
                // Published through the event messenger so the view can bring the new row into
                // view without this view model referring to the grid.
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }

            return ledFixtureModelView;
        }

        /// <summary>
        /// LedFixturesCollection is a computed property, so bindings learn of additions and
        /// removals only through this re-raised notification; the warning is refreshed at the same
        /// time.
        /// </summary>
        private void LedFixtureModelViewCollection_PropertyChanged(PropertyChangeEventArgs e)
        {
            RaisePropertyChangedEvent(nameof(LedFixturesCollection));
            RefreshWarningMessage();
        }

        #endregion Private Methods
    }
}
