/*
 * Backs a fixture schedule screen. For each fixture attribute it exposes a dictionary of options,
 * each with an availability flag; an overridable per-dimension hook fills it, and it is then
 * sorted by description or by ID. Commands set up in ConfigureCommands drive several flows: import
 * (file picker, validation, project import, warning refresh), export, duplication, closing, and
 * opening the LED guidance page. Derived classes use the delete-confirmation, conflict-warning and
 * ballast-interface helpers. Selection events and duplications both end in OnFixtureSelected,
 * which finds the fixture's model view and, at Loaded dispatcher priority, asks the view to scroll
 * to the row that GetIndex reports. Base hooks return neutral values (no warning, index 0,
 * unsupported options), and derived screens override them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Composite;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// This is the base view model used for Fixtures Schedule.
    /// </summary>
    public class FixtureScheduleViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Import lists both .csv and .lfx files, while export writes only .lfx; these filter
        /// strings go straight to the open and save dialogs.
        /// </summary>
        private const string ImportFileFilter = "Belridor Fixtures Files|*.csv;*.lfx";
        private const string ExportFileFilter = "Belridor Fixtures Files|*.lfx";
        private const string exportFixtureFileExtension = ".lfx";
        /// <summary>
        /// Semicolon-separated list passed to UtilityFunctions.ValidateFileName during import; it
        /// must name the same extensions as ImportFileFilter, or files offered by the picker would
        /// be rejected.
        /// </summary>
        private const string validImportFixtureFileExtensions = ".csv;.lfx";
        /// <summary>
        /// Default file name offered by the export save dialog.
        /// </summary>
        public const string defaultFixturesFilename = "Belridor Project Fixtures";
        public const int IndexOfCellForFocusOnRow = 0;
        /// <summary>
        /// Display text for the empty entry that GetBallastInterfaces puts first for non-smart
        /// loads; that entry pairs this text with a null model.
        /// </summary>
        internal const string NullValueDisplayString = "None";

        /// <summary>
        /// Available family options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableFamilyOptions => GetAvailableOptions(FixtureDimensionType.Family);

        /// <summary>
        /// Available fixture type options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableFixtureTypeOptions => GetAvailableOptions(FixtureDimensionType.FixtureType);

        /// <summary>
        /// Available fixture size options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableFixtureSizeOptions => GetAvailableOptions(FixtureDimensionType.FixtureSize);

        /// <summary>
        /// Available shield options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableShieldOptions => GetAvailableOptions(FixtureDimensionType.Shield);

        /// <summary>
        /// Available lamp type options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableLampTypeOptions => GetAvailableOptions(FixtureDimensionType.LampType);

        /// <summary>
        /// Available wattage options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableWattageOptions => GetAvailableOptions(FixtureDimensionType.Wattage);

        /// <summary>
        /// Available lamp quantity options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableLampQuantityOptions => GetAvailableOptions(FixtureDimensionType.LampQuantity);

        /// <summary>
        /// Available default controls options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableDefaultControlsOptions => GetAvailableOptions(FixtureDimensionType.DefaultControls);

        /// <summary>
        /// Available mounting type options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableMountingTypeOptions => GetAvailableOptions(FixtureDimensionType.MountingType);

        /// <summary>
        /// Available fixture options options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableFixtureOptionsOptions => GetAvailableOptions(FixtureDimensionType.FixtureOption);

        /// <summary>
        /// Available load type options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableLoadTypeOptions => GetAvailableOptions(FixtureDimensionType.LoadType);

        /// <summary>
        /// Available color temperature options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableColorTemperatureOptions => GetAvailableOptions(FixtureDimensionType.ColorTemperature);

        /// <summary>
        /// Available lumen output options in the current context
        /// </summary>
        public IDictionary<FixtureDimension, bool> AvailableLumenOutputOptions => GetAvailableOptions(FixtureDimensionType.LumenOutput);

        /// <summary>
        /// Indicates if the fixture schedule warning is shown
        /// </summary>
        public virtual bool IsWarningShown
        {
            // The base screen never shows the warning. RefreshWarningMessage raises the change
            // notice so bindings re-read whatever a derived class returns here.
            get { return false; }
        }

        /// <summary>
        /// Address of the led center of excellence
        /// </summary>
        public string LedCenterOfExcellenceAddress
        {
            // Read through the I18N manager on every get, so it follows the current language;
            // NavigateToCenterOfExcellence passes it to the process starter.
            get { return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ViewModelBase_LedCenterOfExcellenceAddress); }
        }

        /// <summary>
        /// Indicates if integrated control is supported
        /// </summary>
        public virtual bool IsIntegratedControlSupported
        {
            get
            {
                // True when the controller calculator reports at least one integrated controller;
                // recomputed on each read, never cached.
                return FixtureControllerCalculator.GetCalculator().GetFixtureControllers(FixtureControllerType.Integrated).Any();
            }
        }

        #region Command Properties

        /// <summary>
        /// Command to close the Fixture Schedule view
        /// </summary>
        public ICommand CloseFixtureScheduleCommand { get; private set; }

        /// <summary>
        /// Command to Import FixtureSchedule
        /// </summary>
        public ICommand ImportFixtureScheduleCommand { get; private set; }

        /// <summary>
        /// Command to Export FixtureSchedule
        /// </summary>
        public ICommand ExportFixtureScheduleCommand { get; private set; }

        /// <summary>
        /// Command to duplicate existing fixture
        /// </summary>
        public ICommand DuplicateFixtureCommand { get; private set; }

        /// <summary>
        /// Command to navigate member to center of excellence webpage
        /// </summary>
        public ICommand NavigateToLedCenterExcellenceCommand { get; private set; }

        #endregion Command Properties

        #region Initialization

        /// <summary>
        /// Adds commands to CommandMap
        /// <remarks>The Command Properties are mapped to original logic code here for readability purposes anywhere else</remarks>
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Base commands are configured first, then this screen's commands are added.
            base.ConfigureCommands();

            // Command execution is mapped
            this.CloseFixtureScheduleCommand = new DelegateCommand<object>(CloseFixtureSchedule);
            this.ExportFixtureScheduleCommand = new DelegateCommand<object>(ExportFixtureSchedule);
            // The import command opens a file picker first; ImportFixtureSchedule runs only after
            // a file is chosen.
            this.ImportFixtureScheduleCommand = new DelegateCommand<object>(OpenImportSettingsPage);
            // Duplicate is enabled only when the command parameter is a FixtureModelView, which
            // DuplicateFixture relies on for its direct cast.
            this.DuplicateFixtureCommand = new DelegateCommand<object>(DuplicateFixture, CanDuplicateFixture);
            this.NavigateToLedCenterExcellenceCommand = new DelegateCommand<object>(NavigateToCenterOfExcellence);
        }
        /// <summary>
        /// Subscribes for UICommunication/OnEvents
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only close notices raised from the floor-plan context reach
            // OnFixtureScheduleViewClosed, which does nothing in the base class.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFixtureScheduleViewClosed,
                QuantumResiUICommunicationType.FixtureScheduleViewClosed, args => (args.UIContext == QuantumResiUIContext.FloorPlan));
            // Accepts selection events only when the data is a Fixture or FixtureGroup and the
            // context is the application context.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnFixtureSelected, 
                args => ((args.Data is Fixture || args.Data is FixtureGroup) && args.UIContext == UIContext.Application), true);
        }

        #endregion Initialization

        protected virtual void CloseFixtureSchedule(object parameter)
        {
           // Closes the popup registered under this name; derived classes may override to add
           // cleanup.
           this.ClosePopupView("FixtureSchedule");
        }

        /// <summary>
        /// Lets the user pick a fixture schedule file to import
        /// </summary>
        private void OpenImportSettingsPage(object parameter)
        {
            // The open-file service comes from the service locator singleton, and its filter is
            // set before ShowDialog so only .csv and .lfx files are listed.
            IOpenFileService openFileService = Singleton<ServiceLocator>.Instance.GetOpenFileService();
            openFileService.Filter = ImportFileFilter;
            var result = openFileService.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true leads to import, so both
            // false and null end the command with no effect.
            if (result == true)
            {
                ImportFixtureSchedule(openFileService.FileName);
            }

        }

        private void ExportFixtureSchedule(object parameter)
        {
            // Asks for a save path using the .lfx filter, default name and extension. A null or
            // empty result means the user cancelled, and nothing is written.
            string fileName = UtilityFunctions.GetFileNameFromFileService(ExportFileFilter, defaultFixturesFilename, doCustomFileNameValidation: true, exportFixtureFileExtension);

            if (!string.IsNullOrEmpty(fileName))
            {
                // Write access is checked before any work. On failure the returned message is
                // shown and export stops before the wait cursor is set.
                var chkResult = UtilityFunctions.HasWriteAccessToFolder(fileName, false);

                if (!chkResult.Result)
                {
                    this.MessageDialogService.ShowError(chkResult.Message, false);
                   
                    return;
                }

                // The wait cursor covers only the export call and is reset right after it.
                UtilityFunctions.SetWaitCursor();
                ProjectModelView.GetInstance.ExportFixtureToCSV(fileName);
                UtilityFunctions.SetDefaultCursor();
            }
        }
      
        /// <summary>
        /// Delete fixture.
        /// </summary>
        /// <param name="parameter">fixture object</param>      
        protected virtual void DeleteFixture(object parameter)
        {
            // The index is read before deletion and published afterwards, so the schedule scrolls
            // to where the removed row used to be.
            var fmv = parameter as FixtureModelView;
            int index = GetIndex(fmv);
            if (GetDeleteConfirmation(fmv))
            {
                try
                {
                    // In test mode the busy animation is skipped. Otherwise deletion runs inside
                    // the busy indicator, which is disposed when the using block ends.
                    if (!UtilityFunctions.IsInTestMode)
                    {
                        using (BusyAnimationIndicator.Instance)
                        {
                            fmv.DeleteFixtureAndAssociatedLoadsFromProject();
                        }
                    }
                    else
                    {
                        fmv.DeleteFixtureAndAssociatedLoadsFromProject();
                    }
                }
                catch (PreValidationException ex)
                {
                    // A PreValidationException is shown as an error, and the bring-into-view event
                    // below is still published.
                    this.MessageDialogService.ShowError(ex.Message, false);
                }

                // Updating the Fixture Schedule
                var eventArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, new object[] { index, 0 });
                // Published for every confirmed delete, whether or not it succeeded, with the
                // pre-deletion index and 0 as its payload.
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }
        }

        /// <summary>
        /// Asks the user to confirm the deletion of the fixture or fixture group
        /// </summary>
        /// <param name="fixtureToBeDelete">the fixture or fixture group to be deleted</param>
        /// <returns> bool</returns>
        protected bool GetDeleteConfirmation<T>(T fixtureToBeDelete)
        {
           
            // Starts false, so a null object, an unnamed object or a type other than the two model
            // views is never confirmed for deletion.
            bool continueDelete = false;
            string name = string.Empty;
            bool isFromAssociatedSmartLamp = false;
            // Fixture groups get the plain delete/cancel dialog, worded with the group name.
            if (fixtureToBeDelete is FixtureGroupModelView)
            {
                name = (fixtureToBeDelete as FixtureGroupModelView).Name;
            }
            else if (fixtureToBeDelete is FixtureModelView)
            {
                var fmv = fixtureToBeDelete as FixtureModelView;
                name = fmv.Name;
                // A fixture whose associated smart lamp is activated, or with any associated
                // assignment whose CCX controller is activated, gets a continue/cancel warning
                // instead; only Continue confirms.
                if(DeviceUtils.IsAssociatedSmartLampActivated(fmv.Fixture) || fmv.Fixture.ObservableAssociatedFixtureAssignments.Any(fa => DeviceUtils.IsCCXControllerActivated(fa)))
                {
                    continueDelete = this.MessageDialogService.ShowContinueCancel(string.Format(languageManager.GetString(I18NStringKey.FixtureScheduleViewModel_DeleteAssociatedFixture_Warning), name), languageManager.GetString(I18NStringKey.SmartLamp_DeleteWarningTitle)) == CustomDialogResults.Continue;
                    // Set whatever the user answered, so the plain delete dialog below is not
                    // shown a second time.
                    isFromAssociatedSmartLamp = true;
                }
            }
            // The plain dialog needs a non-empty name; an object with an empty name returns false
            // without asking.
            if (!isFromAssociatedSmartLamp && fixtureToBeDelete != null && !string.IsNullOrEmpty(name))
            {
                string deleteMessages = string.Format(languageManager.GetString(I18NStringKey.FixtureScheduleViewModel_DeleteConfirmation_Warning), name);
                // Only the Delete button confirms; any other result leaves continueDelete false.
                continueDelete = this.MessageDialogService.ShowDeleteCancel(deleteMessages, CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete;
            }
            return continueDelete;
        }

        /// <summary>
        /// Returns Warning String based on fixture selection
        /// </summary>
        /// <param name="belridorFixtureDimension">the dimension</param>
        /// <param name="fixture">the fixture</param>
        /// <returns>warning string</returns>
        protected string GetWarningMessage(FixtureDimension belridorFixtureDimension, FixtureModelView fixture)
        {

                // Keyed by runtime type, so only the first dependent dimension of each type is
                // listed. For example, items of types X, X, Y produce two lines: the first X item
                // and the Y item.
                IDictionary<Type, FixtureDimension> uniqueRestrictions = new Dictionary<Type, FixtureDimension>();
                

                // The fixture reports which other dimensions would have to change if this
                // dimension value were chosen.
                IEnumerable<FixtureDimension> dependentDimensionsThatNeedChange = fixture.GetDependentDimensionsThatNeedChange(belridorFixtureDimension);

                foreach (FixtureDimension item in dependentDimensionsThatNeedChange)
                {
                    Type t = item.GetType();
                    if (!uniqueRestrictions.Keys.Contains(t))
                        uniqueRestrictions.Add(t, item);
                }

                // Turns the kept restrictions into one indented line each, in the order they were
                // first met.
                StringBuilder errorList = GetErrorStringForRestrictions(uniqueRestrictions);
            
                // The chosen dimension's TypeName and the multi-line restriction list fill the
                // localized generic warning template.
                return languageManager.GetString(I18NStringKey.FixtureScheduleViewModel_WarningMessage_GenericDimension, ((TypeSafeEnum)belridorFixtureDimension).TypeName, errorList.ToString());
            
        }
        /// <summary>
        /// ON closing of Fixture Schedule view
        /// </summary>
        /// <param name="eventArgs"></param>
        protected virtual void OnFixtureScheduleViewClosed(UICommunicationEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Dictionary of list of dimensions and their availbility status
        /// </summary>
        /// <param name="fixtureDimension"></param>
        /// <returns></returns>
        protected virtual IDictionary<Belridor.Gulliver.InfoObjects.ModelInfo.FixtureDimension, bool> GetAvailableOptionsForDimension(Belridor.Gulliver.InfoObjects.ModelInfo.FixtureDimensionType fixtureDimension)
        {
            // The base class has no source of options. On a class that does not override this,
            // reading any Available...Options property throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Dictionary of list of dimensions and their availbility status
        /// </summary>
        /// <param name="fixtureDimension"></param>
        /// <returns></returns>
        protected IDictionary<Belridor.Gulliver.InfoObjects.ModelInfo.FixtureDimension, bool> GetAvailableOptionsForDimension(FixtureModelView fixture, Belridor.Gulliver.InfoObjects.ModelInfo.FixtureDimensionType fixtureDimension, IEnumerable<Belridor.Gulliver.InfoObjects.ModelInfo.FixtureFamily> availableFamilies)
        {
           
            var result = new List<KeyValuePair<FixtureDimension, bool>>();

            // With a fixture, the fixture decides which values are offered and how each is
            // flagged, measured against the given families.
            if (fixture != null)
            {
                result = fixture.DimensionValues(fixtureDimension, availableFamilies.ToArray());
            }
            else
            {
                // Without a fixture, every family is offered and marked available.
                if (fixtureDimension == FixtureDimensionType.Family)
                {
                    foreach (var family in availableFamilies)
                    {
                        result.Add(new KeyValuePair<FixtureDimension, bool>(family, true));
                    }
                }
                else
                {
                    // For other dimensions without a fixture, the values of all families are
                    // gathered and all marked available, so a value shared by several families is
                    // added more than once.
                    foreach (var family in availableFamilies)
                    {
                        foreach (var item in fixtureDimension.GetFixtureDimensionValues(family))
                        {
                            result.Add(new KeyValuePair<FixtureDimension, bool>(item, true));
                        }
                    }
                }
            }
            // Distinct compares whole key/value pairs. A value added several times with the same
            // flag collapses to one entry before ToDictionary builds the result.
            return result.Distinct().ToDictionary(listKey => listKey.Key, listValue => listValue.Value);
        }

        /// <summary>
        /// Refresh the Warning Messages for the Fixture Schedule
        /// </summary>
        protected virtual void RefreshWarningMessage()
        {
           // Raises the change notice so bound views re-read IsWarningShown, which derived classes
           // may override.
           RaisePropertyChangedEvent("IsWarningShown");
        }

        /// <summary>
        /// Gets the ballast interfaces that can be selected for the fixture
        /// </summary>
        /// <param name="fixtureModelView">the fixture model view</param>
        /// <returns>list of display names and ballast interfaces</returns>
        internal virtual List<KeyValuePair<string, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>> GetBallastInterfaces(FixtureModelView fixtureModelView)
        {
            var ballastInterfaces = new List<KeyValuePair<string, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>>();
            // A smart load needs three things at once: the load type is a smart type, the fixture
            // is a smart-load fixture, and the load type supports ballast interfaces.
            bool isSmartLoad = fixtureModelView.LoadType.IsSmartLoadType() && fixtureModelView.IsSmartLoadFixture && fixtureModelView.LoadType.SupportsBallastInterfaces();

            // Smart loads are offered every filtered interface; all other loads only those of the
            // Standard interface type.
            List<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> filteredInterfaces = isSmartLoad
                ? fixtureModelView.GetFilteredBallastInterfaces().ToList()
                : fixtureModelView.GetFilteredBallastInterfaces(InterfaceType.Standard).ToList();

            // The result stays empty when no interface passes the filter or the load type does not
            // support ballast interfaces.
            if (filteredInterfaces.Count > 0 && fixtureModelView.LoadType.SupportsBallastInterfaces())
            {
                if (!isSmartLoad)
                {
                    // Non-smart loads get a leading "None" entry with a null model, so the
                    // interface can be cleared; smart loads get no such entry.
                    ballastInterfaces.Add(new KeyValuePair<string, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>(NullValueDisplayString, null));
                }

                foreach (var ballastInterface in filteredInterfaces)
                {
                    // Each interface is listed under its BelridorModelNumberBase as display text.
                    ballastInterfaces.Add(new KeyValuePair<string, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo>(ballastInterface.BelridorModelNumberBase, ballastInterface));
                }
            }
            return ballastInterfaces;
        }

        /// <summary>
        /// Import the FixtureSchedule for the selectedFilePath
        /// </summary>
        /// <param name="selectedFilePath">FilePath for Import</param>
        private void ImportFixtureSchedule(string selectedFilePath)
        {
            // Both the extension check and read access must pass; if either fails, the import does
            // nothing and shows nothing.
            if (UtilityFunctions.ValidateFileName(selectedFilePath, true, validImportFixtureFileExtensions) && UtilityFunctions.HasReadAccessToFolder(selectedFilePath))
            {
                UtilityFunctions.SetWaitCursor();
                // The result code decides which error, if any, is shown: NoImport and
                // InsufficientMatch each have their own message.
                ImportErrorCodeType importCSVResult = ProjectModelView.GetInstance.ImportFixtureFromCSV(selectedFilePath);

                if (importCSVResult == ImportErrorCodeType.NoImport)
                    this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ImporFixtures_NoFixturesFound), false);
                else if (importCSVResult == ImportErrorCodeType.InsufficientMatch)
                    this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ImportFixtures_InsufficientMatch), false);
                // The cursor is reset only after any error dialog has been closed.
                UtilityFunctions.SetDefaultCursor();

                // Warnings are refreshed after a full or partial (InsufficientMatch) import; after
                // NoImport they are left unchanged.
                if (importCSVResult == ImportErrorCodeType.NoError || importCSVResult == ImportErrorCodeType.InsufficientMatch)
                {
                    this.RefreshWarningMessage();
                }

                // Runs for every import attempt that passed validation, whatever its result code.
                ProjectModelView.GetInstance.WhiteTunableFixtureGroupModelViewCollection.RefreshValues();
            }
        }

        /// <summary>
        /// Call DuplicateFixture method on the fixture model view
        /// </summary>
        /// <param name="parameter">the fixture model view to be duplicated</param>
        private void DuplicateFixture(object parameter)
        {
            // Direct cast; CanDuplicateFixture keeps the command disabled for other parameter
            // types, but a direct call with another type throws InvalidCastException.
            FixtureModelView sourceFixtureModelView = (FixtureModelView)parameter;

            UIEventArgs eventArgs = null;
            // A fixture in a group duplicates the whole group, and the new group becomes the
            // selection. Otherwise only the fixture is copied and the warnings are refreshed.
            if (sourceFixtureModelView.AssociatedFixtureGroup != null)
            {
                FixtureGroup fixtureGroup = sourceFixtureModelView.AssociatedFixtureGroup.DuplicateFixtureGroup();
               eventArgs = new UIEventArgs(this.UIContext, fixtureGroup);
            }
            else
            {
                Fixture duplicatedFixture = sourceFixtureModelView.DuplicateFixture();
                this.RefreshWarningMessage();
                eventArgs = new UIEventArgs(this.UIContext, duplicatedFixture);
            }
            
            // Calls the selection handler directly rather than publishing an event, so the
            // schedule scrolls to the new copy.
            this.OnFixtureSelected(eventArgs);

        }

        private bool CanDuplicateFixture(object parameter)
        {
            // Gate for the Duplicate command: true only for a FixtureModelView parameter.
            return parameter is FixtureModelView;
        }

        /// <summary>
        /// gets the available options for the given dimension from FixtureDimension Selection calculator
        /// </summary>
        /// <param name="dimensionType">type to be fetched</param>
        /// <returns>dictionary containing the all related dimension and its flag value</returns>
        private IDictionary<FixtureDimension, bool> GetAvailableOptions(FixtureDimensionType dimensionType)
        {
            // Starts empty, so any dimension type not listed below skips the hook and returns an
            // empty dictionary.
            IDictionary<FixtureDimension, bool> result = new Dictionary<FixtureDimension, bool>();

            switch(dimensionType)
            {
                case FixtureDimensionType.Family:
                case FixtureDimensionType.FixtureType:
                case FixtureDimensionType.FixtureSize:
                case FixtureDimensionType.LampType:
                case FixtureDimensionType.LumenOutput:
                case FixtureDimensionType.ColorTemperature:
                case FixtureDimensionType.Lens:
                case FixtureDimensionType.Wattage:
                case FixtureDimensionType.LampQuantity:
                case FixtureDimensionType.MountingType:
                case FixtureDimensionType.DefaultControls:
                case FixtureDimensionType.FixtureOption:
                case FixtureDimensionType.LoadType:
                case FixtureDimensionType.Shield:
                    // Calls the overridable parameterless hook; in the base class this throws
                    // NotSupportedException.
                    result = GetAvailableOptionsForDimension(dimensionType);
                    break;
                default:
                    break;
            }
            // Every result goes through SortedDictionary, which sets its display order.
            return SortedDictionary(result, dimensionType);
        }

        /// <summary>
        /// Sorts based  on type of dimension
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="dimensionType"></param>
        /// <returns></returns>
        private IDictionary<FixtureDimension, bool> SortedDictionary(IDictionary<FixtureDimension, bool> dictionary, FixtureDimensionType dimensionType)
        {
            // Text-like dimensions are ordered by Description and numeric-like ones by ID. The
            // order survives only because a new Dictionary with no removals enumerates in
            // insertion order.
            switch (dimensionType)
            {
                case FixtureDimensionType.Family:
                case FixtureDimensionType.FixtureType:
                case FixtureDimensionType.FixtureSize:
                case FixtureDimensionType.LampType:
                case FixtureDimensionType.Lens:
                case FixtureDimensionType.MountingType:
                case FixtureDimensionType.DefaultControls:
                case FixtureDimensionType.FixtureOption:
                case FixtureDimensionType.LoadType:
                    return dictionary.OrderBy(p => p.Key.Description).ToDictionary(listKey => listKey.Key, listValue => listValue.Value);
                case FixtureDimensionType.LampQuantity:
                case FixtureDimensionType.Wattage:
                case FixtureDimensionType.ColorTemperature:
                case FixtureDimensionType.LumenOutput:
                    return dictionary.OrderBy(p => p.Key.ID).ToDictionary(listKey => listKey.Key, listValue => listValue.Value);
                // Shield, and any type not listed, keeps the order the hook returned.
                default:
                    return dictionary;
            }
        }

        /// <summary>
        /// Returns if the dimension is ID based or not.
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public static bool IsIdBased(FixtureDimension dimension)
        {
            // These four types must match the ID-ordered group in SortedDictionary and the cases
            // in GetErrorStringForRestrictions.
            FixtureDimensionType dimensionType = dimension.GetDimensionType();

            if (dimensionType == FixtureDimensionType.Wattage || dimensionType == FixtureDimensionType.ColorTemperature || dimensionType == FixtureDimensionType.LumenOutput
                || dimensionType == FixtureDimensionType.LampQuantity)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives the specific string to be display for the fixture restrictions
        /// </summary>
        /// <param name="uniqueRestrictions">all the unique restrictions on the fixture</param>
        /// <returns>the string containing all the details</returns>
        private StringBuilder GetErrorStringForRestrictions(IDictionary<Type, FixtureDimension> uniqueRestrictions)
        {
            // Each restriction becomes a line indented by four spaces: type name, colon, then its
            // value.
            StringBuilder builder = new StringBuilder();
            foreach (var item in uniqueRestrictions)
            {
                FixtureDimension itemValue = item.Value;
                if (IsIdBased(itemValue))
                {
                    switch (itemValue.GetDimensionType())
                    {
                        case FixtureDimensionType.LumenOutput:
                            // Lumen output shows its ID followed by the localized per-lamp suffix.
                            builder.AppendFormat("    {0}: {1}{2}", itemValue.TypeName, itemValue.ID, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FixtureColumns_LumensPerLamp));
                            break;
                        case FixtureDimensionType.Wattage:
                        case FixtureDimensionType.ColorTemperature:
                        case FixtureDimensionType.LampQuantity:
                            // The other ID-based types show their Code rather than their ID.
                            builder.AppendFormat("    {0}: {1}", itemValue.TypeName, itemValue.Code);
                            break;
                        default:
                            // Reached only if IsIdBased accepts a type not handled above; it then
                            // shows the ID.
                            builder.AppendFormat("    {0}: {1}", itemValue.TypeName, itemValue.ID);
                            break; 
                    }
                }
                else
                {
                    // Non-ID dimensions show their Description.
                    builder.AppendFormat("    {0}: {1}", itemValue.TypeName, itemValue.Description);
                }
                builder.AppendLine();
            }
            return builder;
        }

        private void OnFixtureSelected(UIEventArgs args)
        {
            // An event with null data is ignored before any model view lookup.
            if (args.Data == null)
            {
                return;
            }

            FixtureModelView fixtureMV = null;
            var fixture = args.Data as Fixture;
            if (fixture != null)
            {
                // The model view type is chosen by exact runtime class name. A class with any
                // other name falls to default, leaving fixtureMV null, so no scrolling happens.
                switch (fixture.GetType().Name)
                {
                    case "BelridorFixture":
                        fixtureMV = ModelViewCache.GetModelView<BelridorFixtureModelView>(fixture as IDomainObject);
                        break;
                    case "LedFixture":
                        fixtureMV = ModelViewCache.GetModelView<LedFixtureModelView>(fixture as IDomainObject);
                        break;
                    case "EcosystemEmbeddedFixture":
                        fixtureMV = ModelViewCache.GetModelView<EcosystemEmbeddedFixtureModelView>(fixture as IDomainObject);
                        break;
                    case "LedClassicFixture":
                        fixtureMV = ModelViewCache.GetModelView<LedClassicFixtureModelView>(fixture as IDomainObject);
                        break;
                    case "LSIFixture":
                        fixtureMV = ModelViewCache.GetModelView<LSIFixtureModelView>(fixture as IDomainObject);
                        break;
                    case "LimelightFixture":
                        fixtureMV = ModelViewCache.GetModelView<LimelightFixtureModelView>(fixture as IDomainObject);
                        break;
                    case "Fixture":
                        fixtureMV = ModelViewCache.GetModelView<FixtureModelView>(fixture as IDomainObject);
                        break;
                    default:
                        break;
                }
            }
            else if (args.Data is FixtureGroup)
            {
                FixtureGroup fixtureGroup = (FixtureGroup)args.Data;
                // Group selection resolves through the group's cached model view.
                FixtureGroupModelView fixtureGroupMV = ModelViewCache.GetModelView<FixtureGroupModelView>(fixtureGroup as IDomainObject);

                // White-tunable groups scroll to their first associated fixture; other groups to
                // the fixture with the highest GetIndex. Both indexing and First throw when the
                // group has no associated fixtures.
                if (fixtureGroup.IsWhiteTunableFixtureGroup)
                {
                    fixtureMV = fixtureGroupMV.AssociatedFixtureModelViewCollection[0];
                }
                else
                {
                    // Find the fixture model view with the highest index.  This will be the last fixture in the group with respect to the Fixture Schedule sort order.
                    fixtureMV = fixtureGroupMV.AssociatedFixtureModelViewCollection.OrderByDescending(fmv => GetIndex(fmv)).First();
                }
            }

            // Deferred to Loaded priority, so the index is computed after the schedule has caught
            // up, for example after adding a duplicate. A null model view or an index of -1
            // publishes nothing.
            base.Dispatcher.BeginInvoke((DispatcherOperationCallback)
                                      delegate(object param)
                                      {
                                          var fmv = param as FixtureModelView;
                                          if (fmv != null)
                                          {
                                              int index = GetIndex(fmv);
                                              if (index != -1)
                                              {
                                                  // The event type comes from an overridable method,
                                                  // so derived screens can target their own view.
                                                  var eventArgs = new UICommunicationEventArgs(this.UIContext, GetBringIntoViewCommunicationType(), new object[] {index, 0});
                                                  EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
                                              }
                                          }
                                          return null;
                                      }, DispatcherPriority.Loaded, fixtureMV);
        }

        /// <summary>
        /// Gets the UICommunication to be bring into focus
        /// </summary>
        protected virtual UICommunicationType GetBringIntoViewCommunicationType()
        {
            // The base uses the same event that DeleteFixture publishes.
            return QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView;
        }

        /// <summary>
        /// Update the property for values
        /// </summary>
        /// <param name="columnIdentifier">column Identifier</param>
        /// <param name="fixtureModelView">fixture to be updated</param>
        /// <param name="newValue">new value</param>
        protected void UpdatePropertyForFixture(string columnIdentifier, FixtureModelView fixtureModelView, object newValue)
        {
            // Unknown column identifiers are ignored. Text columns call ToString, so a null
            // newValue throws NullReferenceException; Voltage unboxes a KeyValuePair<string,
            // VoltageTypes> and throws InvalidCastException for any other value.
            switch (columnIdentifier)
            {
                case "Fixture":
                    fixtureModelView.Name = newValue.ToString();
                    break;
                case "Description":
                    fixtureModelView.FixtureDescription = newValue.ToString();
                    break;
                case "Notes":
                    fixtureModelView.Notes = newValue.ToString();
                    break;
                case "Voltage":
                    fixtureModelView.Voltage = ((KeyValuePair<string, VoltageTypes>)newValue).Value;
                    break;
            }
        }

        /// <summary>
        /// Is object the default selection for different solution providers
        /// </summary>
        /// <returns>bool representing the status</returns>
        protected bool IsDefaultLoadLedZeroToTenVolt()
        {
            // True only when the project's country supports the LED zero-to-ten-volt default load
            // type and the configured product type passes IsQuantumOrStandAloneQS.
            return Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsDefaultLoadTypeLEDZeroToTenVSupported() && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS();
        }

        // To get the index of the object/model. 
        // It is useful in context of bringing the object/model into focus.
        protected virtual int GetIndex(FixtureModelView fmv)
        {
            // The base returns 0 for every fixture, so bring-into-view targets the first row, and
            // the highest-index search in OnFixtureSelected picks the group's first fixture.
            return 0;
        }

        protected void NavigateToCenterOfExcellence(object parameter)
        {
            // Opens the localized address through QuantumResiUtilities, passing null as the second
            // argument.
            QuantumResiUtilities.StartProcessWithURL(this.LedCenterOfExcellenceAddress, null);
        }
    }
}
