/*
 * Drives a fixture schedule grid that shows only fixtures whose load type is a Belridor light, and
 * turns cell edits into changes on the selected fixture model view. A grid edit arrives in
 * AssignModifiedFixtureProperty, which first calls IsValidFixture to resolve or create the target
 * fixture, then sends the value to a per-column editor such as EditFixtureType, EditLength,
 * EditTrim or EditLensStyle. Type changes are checked by CanUpdateFixtureType, ask before
 * deactivating any activated smart lamps, and adjust voltage before the type is set. The Loaded
 * and Unloaded commands subscribe to and unsubscribe from a service monitor's connection events,
 * and the result is exposed as IsConnectedToConfigurationService. Lookup lists are built lazily
 * and cached, and the fixture type list is cleared when the view closes.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.Infrastructure.Debouncer;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CyteMex;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design.Loads.ProductConfiguration;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design;

[BelridorLogging]
public class BelridorLightsFixtureScheduleViewModel : UserDefinedFixtureScheduleViewModel
{
    #region DomainAttributes
    /// <summary>
    /// SortedList is used in this function to reduce loop iteration. This sorting is required if you want to implement a binary search after
    /// the sorting process.Sorting process with SortedList complete with O(n log n) while creation of sortedlist can be considered to
    ///  complete in O(N), therefore if you should use SortedList if you are sorting and iterating    over items    multiple times like what
    /// we are doing here.
    ///  If you are going to use SortedList simply for sorting with so many iterations, like SortedList.ContainsValue, SortedList.Keys,
    ///  SortedList.Values, SortedList.IndexOfKey, SortedList.IndexOfValue, SortedList.GetKeyAtIndex or
    ///  SortedList.GetValueAtIndex, the performance of this method is an O(n). To get high performance from SortedList.GetByIndex mode,
    ///  donot use implictly the enumerator or call the GetEnumerator or GetIDictionaryEnumerator methods.        Implicit calls to the
    ///  enumerator are convenient, but they are O(n).
    ///  But in our case we are not accessing iterator.
    /// </summary>
    private SortedList<string, SmartLampFixtureType> fixtureProductTypeWithDisplayStrings;

    /// <summary>
    /// Collection of available Load types and its display strings
    /// </summary>
    private IEnumerable<KeyValuePair<string, LoadType>> loadTypesWithDisplayString;

    /// <summary>
    /// Backing field for IsConnectedToConfigurationService; the monitor's connection events write
    /// to it through the property setter.
    /// </summary>
    private bool isConnectedToConfigurationService;
    #endregion

    #region constructors

    #endregion

    #region events

    /// <summary>
    /// The Belridor Lights FixtureSchedule Loaded Command
    /// </summary>
    public ICommand BelridorLightsFixtureScheduleLoadedCommand { get; private set; }

    /// <summary>
    /// The Belridor Lights  Fixture Schedule UnLoaded Command
    /// </summary>
    public ICommand BelridorLightsFixtureScheduleUnLoadedCommand { get; private set; }

    /// <summary>
    /// The Select Product Command
    /// </summary>
    public ICommand SelectProductCommand { get; private set; }

    private ProductConfigurationUserRequestHandler productConfigurationUserRequestHandler;
    /// <summary>
    /// Created on first access, which is in ConfigureCommands when SelectProductCommand is bound,
    /// and the same handler instance is reused after that.
    /// </summary>
    private ProductConfigurationUserRequestHandler ProductConfigurationUserRequestHandler => productConfigurationUserRequestHandler ??= new ProductConfigurationUserRequestHandler(this);
    #endregion

    #region properties
    /// <summary>
    /// Built once and cached in the base field. Live filtering on IsBelridorLight re-runs the filter
    /// when that property changes on a fixture, so a row is added or removed without a manual
    /// Refresh.
    /// </summary>
    public override CollectionView FixturesCollectionView
    {
        get
        {
            if (this.fixturesCollectionView == null)
            {
                CollectionViewSource fixturesCollectionViewSource = new();
                fixturesCollectionViewSource.Source = this.ProjectModelView.FixtureModelViewCollection;
                fixturesCollectionViewSource.IsLiveFilteringRequested = true;
                fixturesCollectionViewSource.LiveFilteringProperties.Add(nameof(FixtureModelView.IsBelridorLight));
                this.fixturesCollectionView = fixturesCollectionViewSource.View as CollectionView;
                // The filter casts every item to FixtureModelView, so the source collection must
                // hold only that type.
                this.fixturesCollectionView.Filter += (fixtureModelView) => ((FixtureModelView)fixtureModelView).LoadType.IsBelridorLight();
            }

            return fixturesCollectionView;
        }
    }

    /// <summary>
    /// The cached value is a deferred Where query over the sequence returned once by
    /// GetLoadTypesWithDisplayString, so the IsBelridorLight filter runs again each time it is
    /// enumerated.
    /// </summary>
    public override IEnumerable<KeyValuePair<string, LoadType>> LoadTypesWithDisplayString {
        get
        {
            if (loadTypesWithDisplayString == null)
            {
                loadTypesWithDisplayString = ApplicationViewModel.Instance.GetLoadTypesWithDisplayString()
                                                                           .Where(pair => pair.Value.IsBelridorLight());
            }

            return loadTypesWithDisplayString;
        }
    }

    /// <summary>
    /// Gets the default load type for new fixtures.
    /// </summary>
    protected override LoadType DefaultLoadType
    {
        get
        {
            // The values are copied into a List so that Contains and Find can be used below.
            var loadTypes = LoadTypesWithDisplayString.Select(pair => pair.Value).ToList();
            // Prefers QuorumRegILRS when the current channel allows it, otherwise NonRegILRS; that
            // choice wins only if it is also among the filtered load types.
            var regiLRSLoad = LoadTypeExtensionMethods.IsValidWithCurrentChannel(LoadType.QuorumRegILRS) ? LoadType.QuorumRegILRS : LoadType.NonRegILRS;

            if (loadTypes.Contains(regiLRSLoad))
            {
                return regiLRSLoad;
            }

            // Falls back to the first filtered load type valid for the current channel. List.Find
            // returns the default LoadType value when none matches.
            return loadTypes.Find(load => load.IsValidWithCurrentChannel());
        }
    }

    /// <summary>
    /// Get the fixture types, which are supported, from the available fixture types
    /// </summary>
    public IEnumerable<SmartLampFixtureType> AvailableFixtureTypes
    {
        get
        {
            // Lists every SmartLampFixtureType value and keeps only those for which
            // IsSmartOrOblaniaLinearLamp is true.
            return ((SmartLampFixtureType[])Enum.GetValues(typeof(SmartLampFixtureType))).OfType<SmartLampFixtureType>().Where(fixtureType => fixtureType.IsSmartOrOblaniaLinearLamp());
        }
    }

    /// <summary>
    /// Gets the fixture product type with display strings.
    /// </summary>
    /// <value>
    /// The fixture product type with display strings.
    /// </value>
    public SortedList<string, SmartLampFixtureType> FixtureProductTypeWithDisplayStrings
    {
        get
        {
            if (fixtureProductTypeWithDisplayStrings == null)
            {
                // Keys are the type descriptions, so the list stays ordered by description text,
                // which is the order shown to the user.
                fixtureProductTypeWithDisplayStrings = new SortedList<string, SmartLampFixtureType>();
                foreach (KeyValuePair<string, LoadType> pair in this.LoadTypesWithDisplayString)
                {
                    // Each Belridor light load type can support several fixture types, and the same
                    // type can be returned for more than one load type.
                    var result = pair.Value.GetFixtureTypes(false);
                    foreach (SmartLampFixtureType aType in result)
                    {
                        // Skips a fixture type already added through an earlier load type, so each
                        // type appears once.
                        if (!fixtureProductTypeWithDisplayStrings.ContainsValue(aType))
                        {
                            fixtureProductTypeWithDisplayStrings.Add(aType.GetDescription(), aType);
                        }
                    }
                }
            }

            return fixtureProductTypeWithDisplayStrings;
        }
    }

    /// <summary>
    /// Lets flipping on/off Quantity column from belridor lights fixture schedule
    /// based on product type
    /// </summary>
    public bool CanShowHideLampQuantity
    {
        get
        {
            // The quantity column is hidden for QuantumResi and RadioRa3 product types and shown
            // for every other product type.
            return !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3();
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="BelridorLightsFixtureScheduleViewModel"/> can show color and lens style columns.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance can show color and lens style columns; otherwise, <c>false</c>.
    /// </value>
    public bool CanShowColorAndLensStyleColumns
    {
        get
        {
            // Read from the feature flag on each get, so the result follows the flag's current
            // state.
            return FeatureFlagType.OBLANIA_MDT_SA_CHANGE_LENS_COLOR.IsFeatureFlagEnabled();
        }
    }

    public bool IsConnectedToConfigurationService
    {
        get
        {
            return isConnectedToConfigurationService;
        }

        set
        {
            // The change notification is raised only when the value actually changes, so repeated
            // monitor events with the same status do not refresh bindings.
            if (isConnectedToConfigurationService != value)
            {
                isConnectedToConfigurationService = value;
                OnPropertyChanged(nameof(IsConnectedToConfigurationService));
            }
        }
    }
    #endregion

    #region Methods

    protected override void ConfigureCommands()
    {
        // Base commands are configured first, then the three commands for this screen are added.
        base.ConfigureCommands();

        BelridorLightsFixtureScheduleUnLoadedCommand = new DelegateCommand<object>(BelridorLightsFixtureScheduleUnLoaded);
        BelridorLightsFixtureScheduleLoadedCommand = new DelegateCommand<object>(BelridorLightsFixtureScheduleLoaded);
        SelectProductCommand = new DelegateCommand<object>(ProductConfigurationUserRequestHandler.SelectProduct);
    }

    /// <summary>
    /// Adds the new smart lamp fixture.
    /// </summary>
    /// <param name="obj">The object.</param>
    protected override void AddNewFixture(object obj)
    {
        this.AddNewSmartLampFixture(obj);
    }

    protected override void EditVoltage(object newValue, FixtureModelView selectedFixtureModelView)
    {
        // Looks up the voltage in the project's sorted voltage list by the string form of the grid
        // value.
        selectedFixtureModelView.Voltage = ProjectModelView.AvailableVoltagesSortedList[newValue.ToString()];
    }

    /// <summary>
    /// Determines whether [is zero point one supported].
    /// </summary>
    /// <returns><c>true</c> if [is zero point one supported]; otherwise, <c>false</c>.</returns>
    protected override bool IsZeroPointOneSupported()
    {
        return true;
    }

    protected override LoadType GetDefaultLoadTypeForDimmingRange(DimmingRangeType dimmingRange)
    {
        // The dimming range is ignored, so every range gets the same DefaultLoadType.
        return DefaultLoadType;
    }

    /// <summary>
    /// Assigns the modified fixture property.
    /// </summary>
    /// <param name="columnIdentifier">The column identifier.</param>
    /// <param name="newValue">The new value.</param>
    /// <param name="fixtureModelView"> fixtureModelView</param>
    protected override void AssignModifiedFixtureProperty(string columnIdentifier, object newValue, FixtureModelView fixtureModelView)
    {
        // Recorded before IsValidFixture runs, because that call takes the fixture by ref and can
        // replace it. A null value here means the edit came from the empty new-row line.
        bool isFirstFixture = fixtureModelView is null;
        if (!IsValidFixture(ref fixtureModelView, columnIdentifier, newValue))
        {
            return;
        }

        // Each case edits SelectedFixtureModelView rather than the parameter, because when the row
        // was empty IsValidFixture or AddNewSmartLampFixture set the selection to the fixture it
        // found or created.
        switch (columnIdentifier)
        {
            case "Length":
                {
                    this.EditLength(newValue, SelectedFixtureModelView);
                    break;
                }

            case "Type":
                {
                    this.EditFixtureType(newValue, SelectedFixtureModelView, isFirstFixture);
                    break;
                }

            case "Trim":
                {
                    this.EditTrim(newValue, SelectedFixtureModelView);
                    break;
                }

            case "LensStyle":
                {
                    this.EditLensStyle(newValue, SelectedFixtureModelView);
                    break;
                }

            // Wattage edits are accepted and ignored on this screen. IsValidFixture also rejects
            // them on an empty row, so they never create a fixture.
            case "LampWattage":
                {
                    break;
                }

            default:
                {
                    base.AssignModifiedFixtureProperty(columnIdentifier, newValue, fixtureModelView);
                    break;
                }
        }

        // Cleared after any handled edit, so OnEditFailure deletes a fixture created from the
        // empty row only while that first edit is being handled. The early return above leaves the
        // flag as it is.
        this.isFixtureCreatedThroughEmptyRow = false;
    }

    protected override bool IsValidFixture(ref FixtureModelView fixtureModelView, string columnIdentifier, object currentValue)
    {
        bool isValid = false;

        // A null fixture means the user typed into the empty row. Choosing a Type creates the
        // fixture from the chosen pair; any other column falls back to the base validation, which
        // can supply a fixture through the ref parameter, and that fixture becomes the selection.
        if (fixtureModelView == null)
        {
            if (columnIdentifier.Equals("LampWattage"))
            {
                return isValid;
            }

            if (columnIdentifier.Equals("Type"))
            {
                // currentValue is the selected type pair, which AddNewSmartLampFixture uses to
                // pick the load type. The ref parameter stays null, but the new fixture is now
                // SelectedFixtureModelView.
                isValid = this.AddNewSmartLampFixture(currentValue) != null;
            }
            else
            {
                isValid = base.IsValidFixture(ref fixtureModelView, columnIdentifier, currentValue);
                SelectedFixtureModelView = fixtureModelView;
            }
        }
        else
        {
            // An edit on an existing row is always accepted here; the column editors do their own
            // checks.
            isValid = true;
        }
        return isValid;
    }

    /// <summary>
    /// handles tasks that are needed after fixture schedule is closed
    /// </summary>
    /// <param name="eventArgs"></param>
    protected override void OnFixtureScheduleViewClosed(UICommunicationEventArgs eventArgs)
    {
        base.OnFixtureScheduleViewClosed(eventArgs);
        // Dropping the cache makes the type list rebuild from the current load types the next time
        // the view opens.
        this.fixtureProductTypeWithDisplayStrings = null;
    }

    /// <summary>
    /// Edits the type of the fixture and asks for confirmation to update the task switch load assignments
    /// </summary>
    /// <param name="newValue">The new value of the load type </param>
    /// <param name="selectedFixtureModelView"></param>
    /// <param name="isNew">is first fixture?</param>
    protected virtual void EditFixtureType(object newValue, FixtureModelView selectedFixtureModelView, bool isNew)
    {
        try
        {
            // Values that are not a description-to-type pair are ignored, and so is choosing the
            // type the fixture already has.
            if (newValue is KeyValuePair<string, SmartLampFixtureType> pair)
            {
                SmartLampFixtureType newFixtureType = pair.Value;
                // CanUpdateFixtureType shows its own error dialog when it refuses, so no second
                // message is needed here.
                if (selectedFixtureModelView.FixtureProductType != newFixtureType && CanUpdateFixtureType(selectedFixtureModelView, newFixtureType))
                {
                    var activatedSmartLamps = new List<SmartLampModelView>();
                    // Only activated lamps are collected, turned into their model views, and later
                    // deactivated.
                    selectedFixtureModelView.Fixture.GetSmartLamps().Where(lamp => lamp.IsActivated).ForEach(sl => activatedSmartLamps.Add(ModelViewCache.GetModelView<SmartLampModelView>(sl)));
                    // With no activated lamps the change goes ahead without asking; otherwise it
                    // continues only when the user picks Continue, and Cancel leaves the fixture
                    // unchanged.
                    if (!activatedSmartLamps.Any() || MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.fixtureScheduleConstantsSmartLampFixtureTypeChanged, null)) == CustomDialogResults.Continue)
                    {
                        activatedSmartLamps.ForEach(sm =>
                        {
                            Log.LogInformation("Deactivation for smartLamp: {SmartLampId} performed on changing columnIdentifier fixture product type from edit fixture screen.", sm.Id);
                            sm.DeactivateDevice();
                        });

                        // change voltage based on new fixture product type
                        this.ChangeVoltageIfRequired(newFixtureType, selectedFixtureModelView, isNew);

                        // change fixture type
                        selectedFixtureModelView.FixtureProductType = newFixtureType;
                    }
                }
            }
        }
        catch (PreValidationException ex)
        {
            // A PreValidationException thrown while applying the change ends up here, which can
            // also delete a fixture just created from the empty row.
            this.OnEditFailure(selectedFixtureModelView, ex);
        }
    }

    /// <summary>
    /// Runs after a column edit throws a PreValidationException. A fixture created from the empty
    /// row during this edit is deleted first, so a half-configured fixture does not stay in the
    /// schedule, and then the error message is shown.
    /// </summary>
    protected void OnEditFailure(FixtureModelView selectedFixtureModelView, PreValidationException ex)
    {
        if (this.isFixtureCreatedThroughEmptyRow)
        {
            this.DeleteFixtureOnNewCreation(selectedFixtureModelView);
        }

        // display error.
        MessageDialogService.ShowError(ex.Message);
    }

    private void BelridorLightsFixtureScheduleUnLoaded(object sender)
    {
        // Detaches the same handler that Loaded attached, so the monitor no longer holds this view
        // model after the view unloads.
        BaseSingletonContainer<PolarisProductTranslatorAdapterContainer>.Instance.GetDebouncerServiceMonitor<DesignerConfigureRequest, DesignerConfigureResponse>().OnConnectionStatusChanged -= this.DebouncerServiceMonitor_OnConnectionStatusChanged;
    }

    private void BelridorLightsFixtureScheduleLoaded(object sender)
    {
        IDebouncerServiceMonitor<DesignerConfigureRequest, DesignerConfigureResponse> monitor =
               BaseSingletonContainer<PolarisProductTranslatorAdapterContainer>.Instance.GetDebouncerServiceMonitor<DesignerConfigureRequest, DesignerConfigureResponse>();
        // The status is read first so the screen shows the current state before any event arrives.
        IsConnectedToConfigurationService = monitor.IsConnected;
        // Removing before adding keeps a single subscription when Loaded fires more than once
        // without an Unloaded in between.
        monitor.OnConnectionStatusChanged -= this.DebouncerServiceMonitor_OnConnectionStatusChanged;
        monitor.OnConnectionStatusChanged += this.DebouncerServiceMonitor_OnConnectionStatusChanged;
    }

    private void DebouncerServiceMonitor_OnConnectionStatusChanged(object sender, bool isConnected)
    {
        this.IsConnectedToConfigurationService = isConnected;
    }

    /// <summary>
    /// Adds the new smart lamp fixture.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    private FixtureModelView AddNewSmartLampFixture(object parameter)
    {
        FixtureModelView newFixtureModelView = null;
        try
        {
            if (parameter is KeyValuePair<string, SmartLampFixtureType> pair)
            {
                // A type chosen on the empty row creates the fixture with that type's first
                // supported load type, through ProjectModelView.GetInstance; any other value uses
                // DefaultLoadType.
                newFixtureModelView = ProjectModelView.GetInstance.AddNewFixtureModelView(pair.Value.GetFirstSupportedLoadType());
            }
            else
            {
                newFixtureModelView = ProjectModelView.AddNewFixtureModelView(DefaultLoadType);
            }
        }
        catch (PreValidationException ex)
        {
            // On a validation failure the error is shown and newFixtureModelView stays null, so
            // the method returns early with null.
            MessageDialogService.ShowError(ex.Message);
        }

        if (newFixtureModelView == null)
        {
            return newFixtureModelView;
        }

        // The view is refreshed so the new fixture goes through the filter and has an index in the
        // view before it is selected and scrolled to.
        this.FixturesCollectionView.Refresh();
        this.SelectedFixtureModelView = newFixtureModelView;
        // New fixtures take the project's first compatible smart lamp voltage; First needs that
        // list to hold at least one value.
        this.SelectedFixtureModelView.Voltage = Project.Fetch().CompatibleVoltagesForSmartLamps.First();

        // The index is the fixture's position in the filtered, live view, not in the project
        // collection, which is what the view needs to scroll the new row into sight.
        int index = this.FixturesCollectionView.IndexOf(newFixtureModelView);
        UICommunicationEventArgs eventArgs = new(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, index, 0);
        EventMessenger.PublishUICommunicationEvent(eventArgs);

        return newFixtureModelView;
    }

    private void EditLength(object newValue, FixtureModelView selectedFixtureModelView)
    {
        try
        {
            // The unboxing cast expects the grid to pass a boxed int.
            int newFixtureLength = (int)newValue;
            if (selectedFixtureModelView.FixtureSize != newFixtureLength)
            {
                selectedFixtureModelView.FixtureSize = newFixtureLength;
                // After the size changes, the graphical data of each customized or linked switch
                // leg is validated in turn. The loop stops at the first leg for which
                // ValidateGraphicalData returns true, so later legs are not checked.
                foreach (var switchLeg in selectedFixtureModelView.GetCustomizedOrLinkedSwitchLegs(false))
                {
                    if (CommonActionHandler.ValidateGraphicalData(switchLeg.GraphicalData, true))
                    {
                        break;
                    }
                }
            }
        }
        catch (PreValidationException ex)
        {
            OnEditFailure(selectedFixtureModelView, ex);
        }
    }

    private void EditTrim(object newValue, FixtureModelView selectedFixtureModelView)
    {
        try
        {
            // The cast expects the grid value to be a OblaniaLightBarTrim, and the setter runs
            // only when the trim actually differs.
            OblaniaLightBarTrim newOblaniaLightBarTrim = (OblaniaLightBarTrim)newValue;
            if (selectedFixtureModelView.OblaniaLightBarTrim != newOblaniaLightBarTrim)
            {
                selectedFixtureModelView.OblaniaLightBarTrim = newOblaniaLightBarTrim;
            }
        }
        catch (PreValidationException ex)
        {
            this.OnEditFailure(selectedFixtureModelView, ex);
        }
    }

    private void EditLensStyle(object newValue, FixtureModelView selectedFixtureModelView)
    {
        try
        {
            // Same pattern as EditTrim: the value is cast to the lens style enum and assigned only
            // when it differs.
            OblaniaLightBarLensStyle newOblaniaLensStyle = (OblaniaLightBarLensStyle)newValue;
            if (selectedFixtureModelView.OblaniaLightBarLensStyle != newOblaniaLensStyle)
            {
                selectedFixtureModelView.OblaniaLightBarLensStyle = newOblaniaLensStyle;
            }
        }
        catch (PreValidationException ex)
        {
            this.OnEditFailure(selectedFixtureModelView, ex);
        }
    }

    /// <summary>
    /// Decides whether a fixture may change to newFixtureType and shows the error dialog itself
    /// when it may not. A fixture with associated smart lamps may change only to another smart lamp
    /// type, and DevicePropertiesChangeHandler must also approve it. A fixture with assignments but
    /// no smart lamps needs both the old and new types to support product type updates, and the new
    /// type must not be a smart lamp. A fixture with neither can always change.
    /// </summary>
    public bool CanUpdateFixtureType(FixtureModelView selectedFixtureModelView, SmartLampFixtureType newFixtureType)
    {
        bool canUpdate = true;

        if (selectedFixtureModelView.AssociatedSmartLamps.Any())
        {
            if (newFixtureType.IsSmartLamp())
            {
                canUpdate = DevicePropertiesChangeHandler.CanChangeSmartLampFixtureProperties(selectedFixtureModelView, newFixtureType);
            }
            else
            {
                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VALIDATIONALERT_UTILITIES_FIXTURE_IS_ASSIGNED_DEVICE, null));
                canUpdate = false;
            }
        }
        else if (selectedFixtureModelView.Fixture.GetAllFixtureAssignments().Count != 0)
        {
            canUpdate = selectedFixtureModelView.Fixture.FixtureProductType.DoesSupportProductTypeUpdates() && newFixtureType.DoesSupportProductTypeUpdates() && !newFixtureType.IsSmartLamp();
            if (!canUpdate)
            {
                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VALIDATIONALERT_UTILITIES_FIXTURE_IS_ASSIGNED_DEVICE, null));
            }
        }

        return canUpdate;
    }

    private void ChangeVoltageIfRequired(SmartLampFixtureType newFixtureType, FixtureModelView selectedFixtureModelView, bool isNew)
    {
        // Voltage is rechecked only for a fixture just created from the empty row, or when the old
        // or new type is LightBarSlim; every other type change keeps the current voltage. This
        // runs before the type is assigned, so Fixture.FixtureProductType still holds the old type
        // here.
        if (!(isNew ||
            newFixtureType == SmartLampFixtureType.LightBarSlim ||
            selectedFixtureModelView.Fixture.FixtureProductType == SmartLampFixtureType.LightBarSlim))
            return;
        // A voltage the new type already supports is kept as it is.
        if (!CyteMex.SmartLampDataProvider.GetFixtureVoltageTypes(newFixtureType).ToList().Contains(selectedFixtureModelView.Voltage))
        {
            var deviceVoltages = CyteMex.SmartLampDataProvider.GetFixtureVoltageTypes(newFixtureType);
            var projectVoltage = deviceVoltages.Intersect(Project.Fetch().CompatibleVoltagesForSmartLamps)
                                .FirstOrDefault();
            // V120 takes priority over the project-compatible match. A fixture at a voltage the
            // new type lacks moves to V120 whenever the new type lists V120, even if the project's
            // compatible list does not include it.
            if (deviceVoltages.Contains(VoltageTypes.OneHundredTwentyVolts))
            {
                selectedFixtureModelView.Voltage = VoltageTypes.OneHundredTwentyVolts;
                return;
            }

            // Otherwise the first voltage that is in both the new type's list and the project's
            // compatible list is used. When that value is VoltageTypes.None the voltage is left
            // unchanged.
            if (projectVoltage != VoltageTypes.None)
            {
                selectedFixtureModelView.Voltage = projectVoltage;
            }
        }
    }

    /// <summary>
    /// The log.
    /// </summary>
    private static ILogger<BelridorLightsFixtureScheduleViewModel> Log => BelridorLogging<BelridorLightsFixtureScheduleViewModel>.Log;

    #endregion
}
