/*
 * Backs the grid of user-defined fixtures. It builds a filtered live view of the project's
 * fixtures, supplies the choice lists for the drop-down cells, and turns each committed cell edit
 * into a property change on a fixture view model. Every edit enters through
 * FixturePropertyModified and AssignModifiedFixtureProperty, which first let IsValidFixture create
 * a fixture when the edit came from the empty row, then dispatch on the column identifier to one
 * Edit method. The isFixtureCreatedThroughEmptyRow flag is shared along that path: it is set when
 * a fixture is created for the edit, makes a failed edit delete that fixture again, and is cleared
 * when the edit finishes. Load-type changes go through EditLoadType and ChangeLoadTypeOfFixture,
 * which ask the user before touching group members, daylight, zone or controller assignments, and
 * which retry after freeing devices that hit a limit. Changes that alter what kind of fixture a
 * row is are announced to other views through FixtureTypeChanged events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Handles the User defined tab in the Fixture Schedule view
    /// </summary>
    public class UserDefinedFixtureScheduleViewModel : FixtureScheduleViewModelBase
    {
        #region Constants
        /// <summary>
        /// Bounds quoted, as text, in the error message for an unparsable physical high or low end;
        /// they are not used to check the value itself.
        /// </summary>
        private const string MinAllowablePhysicalLowEnd = "1400";
        private const string MaxAllowablePhysicalHighEnd = "10000";
        #endregion

        #region Member Variables
        /// <summary>
        /// Lamp types whose family includes FixtureFamily.None, filled by InitializeLampType. It
        /// stays null until Initialize runs, so LampTypesCollection cannot be read before then.
        /// </summary>
        private List<Enum> lampTypesCollection;
        /// <summary>
        /// Contains a list of display values to DimmingRangeType enum
        /// </summary>
        private SortedList<string, DimmingRangeType> dimmingRangeWihDisplayString;
        /// <summary>
        /// True while the current edit runs against a fixture that IsValidFixture has just created
        /// for the empty row; set there and reset at the end of AssignModifiedFixtureProperty.
        /// While it is set, an invalid value deletes the new fixture instead of leaving a
        /// half-filled row, and some edits first give the fixture a load type that suits the
        /// column.
        /// </summary>
        protected bool isFixtureCreatedThroughEmptyRow = false;
        protected const int FixtureNameColumn = 0;
        /// <summary>
        /// Choice lists for the drop-down cells; each is built by its property on first read and
        /// then reused.
        /// </summary>
        private IList<float> jogTimeValues = null;
        private IList<float> timeToOffValues = null;
        private IList<InterlockDelay> interlockDelayValues = null;
        private SortedList<string, JogToLatchTime> jogToLatchTimeValues = null;
        private IList<KeyValuePair<bool, string>> voltageCompensationValues = null;

        /// <summary>
        /// Built on first read of CustomizeColumnFixturesPreferences and kept for the life of the
        /// view model.
        /// </summary>
        protected Dictionary<PreferenceInfoType, GlobalPreferenceModelView> customizeColumnFixturesPreferences = null;
        #endregion

        #region Commands
        /// <summary>
        /// Each command is created in ConfigureCommands, so these are null until that method has
        /// run.
        /// </summary>
        public ICommand FixturePropertyModifiedCommand { private set;get;}
        public ICommand AddNewFixtureCommand { private set; get; }
        public ICommand AddFixtureToFixtureGroupCommand { private set; get; }
        public ICommand DeleteFixtureCommand { private set; get; }
        public ICommand DeleteFixtureGroupCommand { private set; get; }
        public ICommand VisibleObsoleteBallastCommand { private set; get; }

        public ICommand UpdateBallastDriverCommand { private set; get; }

        #endregion

        #region Public properties

        /// <summary>
        /// Load type given to fixtures made through AddNewFixture: the 0-10 V LED type when
        /// IsDefaultLoadLedZeroToTenVolt holds, otherwise the generic low-voltage incandescent
        /// type.
        /// </summary>
        protected virtual LoadType DefaultLoadType
        {
            get
            {
                return !IsDefaultLoadLedZeroToTenVolt() ? LoadType.GenericLowVoltageIncandescent : LoadType.LED0to10V;
            }
        }

        public DimmingRangeType DefaultValueOfDimmingRange
        {
            get { return DimmingRangeType.NONE; }
        }

        public LampType DefaultValueOfLampType
        {
            get { return LampType.None; }
        }

        protected CollectionView fixturesCollectionView;
        /// <summary>
        /// Built lazily over the project's fixture collection and reused until
        /// OnFixtureScheduleViewClosed clears it. Live filtering is requested on the three listed
        /// properties, so a fixture whose value for one of them changes is run through
        /// FilterUserDefinedFixtures again and enters or leaves the grid without a rebuild. Changes
        /// to any other property do not re-filter. GetIndex reads row positions from this filtered
        /// view.
        /// </summary>
        public virtual CollectionView FixturesCollectionView
        {
            get
            {
                if (fixturesCollectionView == null)
                {
                    CollectionViewSource collectionViewSource = new CollectionViewSource();
                    collectionViewSource.Source = ProjectModelView.FixtureModelViewCollection;
                    collectionViewSource.IsLiveFilteringRequested = true;
                    collectionViewSource.LiveFilteringProperties.Add("IsWhiteTunableFixture");
                    collectionViewSource.LiveFilteringProperties.Add("IsBelridorLight");
                    collectionViewSource.LiveFilteringProperties.Add("IsLumarisWhiteTuneFixture");
                        
                    fixturesCollectionView = (CollectionView)collectionViewSource.View;
                    fixturesCollectionView.Filter = fixtureModelView => ProjectModelView.FilterUserDefinedFixtures(fixtureModelView as FixtureModelView);
                }

                return fixturesCollectionView; 
            }
        }
        
        /// <summary>
        /// This property is used to get the selected fixtureModelView from fixture schedule
        /// </summary>
        public FixtureModelView SelectedFixtureModelView { get; set; }

        /// <summary>
        /// This property is used to get the Fixture Group ModelView in which selected Fixture is present 
        /// </summary>
        public FixtureGroupModelView SelectedFixtureGroupModelView
        {
            // Null when nothing is selected or when the selected fixture belongs to no group.
            get 
            {
                if (SelectedFixtureModelView == null)
                {
                    return null;
                }
                return SelectedFixtureModelView.AssociatedFixtureGroup;
            }
        }

        /// <summary>
        /// Returns a new array copy of the lamp type list on every read; the list itself is filled
        /// by Initialize.
        /// </summary>
        public System.Array LampTypesCollection
        {
            get { return lampTypesCollection.ToArray(); }
        }

        /// <summary>
        /// Load types offered in the load type cell. One family of load types is always removed;
        /// for product types matched by IsQuantumOrStandAloneQS, DALI type 8 types are removed as
        /// well. GetDefaultLoadTypeForDimmingRange searches this same list, so a type missing here
        /// cannot be picked that way either.
        /// </summary>
        public virtual IEnumerable<KeyValuePair<string, LoadType>> LoadTypesWithDisplayString
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS()
                    ? ApplicationViewModel.Instance.
                    GetIntensityLoadTypesWithDisplayString().Where(load => !load.Value.IsBelridorLight() && !load.Value.IsDALIType8()).ToList()
                    : ApplicationViewModel.Instance.GetIntensityLoadTypesWithDisplayString().Where(load => !load.Value.IsBelridorLight()).ToList();
                    
            }
        }
        /// <summary>
        /// Gets the list of DimmingRanegType to display in the Dimming Range cell editor
        /// </summary>
        public SortedList<string, DimmingRangeType> DimmingRangeWithDisplayString
        {
            get { return dimmingRangeWihDisplayString; }
        }

        /// <summary>
        /// Recomputed from the selected fixture on every read. ChangeLoadTypeOfFixture raises a
        /// change for this name, so the ballast choices are queried again after the load type
        /// changes.
        /// </summary>
        public ModelInterfaceInfoPair[] ModelInterfaceInfoPairArray
        {
            get
            {
                return (ModelInterfaceInfoPair[])ApplicationViewModel.FillBallastCombo(SelectedFixtureModelView);
            }
        }

        /// <summary>
        /// Like the other selection-based lists, this reads SelectedFixtureModelView at the moment
        /// of the get, so it follows whichever fixture AssignModifiedFixtureProperty selected last.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ModelInfo> BallastList
        {
            get
            {
                return ApplicationViewModel.GetDistictBallast(SelectedFixtureModelView);
            }
        }

        public List<KeyValuePair<string, ModelInfo>> SelectedFixtureSupportedBallastInterfaces
        {
            get { return GetBallastInterfaces(SelectedFixtureModelView); }
        }

        /// <summary>
        /// Every read goes to the shared GetInstance.
        /// </summary>
        public ProjectModelView ProjectModelView
        {
            get { return ProjectModelView.GetInstance; }
        }

        /// <summary>
        /// Column capability flags. They return fixed defaults for this tab; because they are
        /// virtual, a derived view model can turn columns on or off.
        /// </summary>
        public virtual bool IsLoadTypeCustomizable
        {
            get { return true; }
        }

        public virtual bool IsLampWattageCustomizable
        {
            get { return true; }
        }

        public virtual bool IsLampQuantityCustomizable
        {
            get { return true; }
        }

        public virtual bool IsHighEndSupported
        {
            get { return true; }
        }

        public virtual bool IsLowEndSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Dimming range, lamp type, ballast and case size are off by default here, while the other
        /// columns are on.
        /// </summary>
        public virtual bool IsDimmingRangeSupported
        {
            get { return false; }
        }

        public virtual bool IsLampTypeSupported
        {
            get { return false; }
        }

        public virtual bool IsBallastSupported
        {
            get { return false; }
        }

        public virtual bool IsCaseSizeSupported
        {
            get { return false; }
        }
       
        public virtual bool IsMfgNameSupported
        {
            get { return true; }
        }

        public virtual bool IsMfgModelSupported
        {
            get { return true; }
        }

        public virtual bool IsJogTimeSupported
        {
            get { return true; }
        }

        public virtual bool IsTimeToOffSupported
        {
            get { return true; }
        }

        public virtual bool IsInterlockSupported
        {
            get { return true; }
        }

        public virtual bool IsJogToLatchTimeSupported
        {
            get { return true; }
        }

        public virtual bool IsPhaseControlSupported
        {
            get { return true; }
        }

        public virtual bool IsVoltageCompensationSupported
        {
            get { return true; }
        }
        /// <summary>
        /// Jog time choices, built once. Step i from 1 to 44 gives i × 80 / 1000, so the list runs
        /// 0.08, 0.16 … 3.52 in steps of 0.08. The product is formed as an int before the float
        /// division, so each entry is an exact multiple of the step, up to float rounding.
        /// </summary>
        public IList<float> JogTimeValues
        {
            get
            {
                if (jogTimeValues == null)
                {
                    jogTimeValues = new List<float>();
                    for (int i = 1; i <= 44; i++)
                    {
                        int time = (i * 80);
                        jogTimeValues.Add(time / 1000f);
                    }
                }

                return jogTimeValues;
            }
        }

        /// <summary>
        /// Time-to-off choices, built once. Step i from 1 to 44 gives i × 1024 / 100, so the list
        /// runs 10.24, 20.48 … 450.56. EditTimeToOff casts the chosen cell value straight to float,
        /// so the cell must hand back one of these boxed floats.
        /// </summary>
        public IList<float> TimeToOffValues
        {
            get
            {
                if (timeToOffValues == null)
                {
                    timeToOffValues = new List<float>();
                    for (int i = 1; i <= 44; i++)
                    {
                        int time = (i * 1024);
                        timeToOffValues.Add(time / 100f);
                    }
                }

                return timeToOffValues;
            }
        }

        /// <summary>
        /// Every InterlockDelay value except Deactivated, in the order Enum.GetValues returns them
        /// (ascending underlying value).
        /// </summary>
        public IList<InterlockDelay> InterlockDelayValues
        {
            get
            {
                if (interlockDelayValues == null)
                {
                    interlockDelayValues = new List<InterlockDelay>();
                    foreach (InterlockDelay interlockDelay in Enum.GetValues(typeof(InterlockDelay)))
                    {
                        if (interlockDelay != InterlockDelay.Deactivated)
                        {
                            interlockDelayValues.Add(interlockDelay);
                        }
                    }
                }

                return interlockDelayValues;
            }
        }

        /// <summary>
        /// Built once by GetJogToLatchTimeWithDisplayString and then reused.
        /// </summary>
        public SortedList<string, JogToLatchTime> JogToLatchTimeValues
        {
            get
            {
                if (jogToLatchTimeValues == null)
                {
                    jogToLatchTimeValues = GetJogToLatchTimeWithDisplayString();
                }

                return jogToLatchTimeValues;
            }
        }

        /// <summary>
        /// Returns false for phase-control choices that conflict with the selected fixture's load
        /// type: Forward for GenericFluorescentDaliDimming, and Reverse or ReverseCurtain for the
        /// second load type tested. Every other pair is kept. With no selection, the
        /// null-conditional comparisons are false, so every choice passes.
        /// </summary>
        private bool FilterPhaseControl(KeyValuePair<string, PhaseControl> phaseControl)
        {
            bool value = true;

            if (((SelectedFixtureModelView?.LoadType == LoadType.GenericFluorescentDaliDimming) && (phaseControl.Value == DomainObjects.PhaseControl.Forward))
                || ((SelectedFixtureModelView?.LoadType == LoadType.AqaraWiredRelay) && ((phaseControl.Value == DomainObjects.PhaseControl.Reverse) || phaseControl.Value == DomainObjects.PhaseControl.ReverseCurtain)))
            {
                value = false;
            }

            return value;
        }

        /// <summary>
        /// Two fixed entries. The bool key is what EditVoltageComp stores in
        /// VoltageCompensationAlgorithm; the string is the localized label shown in the cell. The
        /// list is built once, so the labels keep the language that was active at first read.
        /// </summary>
        public IList<KeyValuePair<bool, string>> VoltageCompensationValues
        {
            get
            {
                if (voltageCompensationValues == null)
                {
                    voltageCompensationValues = new List<KeyValuePair<bool, string>>();
                    voltageCompensationValues.Add(new KeyValuePair<bool, string>(false, languageManager.GetString(I18NStringKey.OFF)));
                    voltageCompensationValues.Add(new KeyValuePair<bool, string>(true, languageManager.GetString(I18NStringKey.ON)));
                }

                return voltageCompensationValues;
            }
        }

        /// <summary>
        /// Maps each global preference in the customize-columns group to its model view, keyed by
        /// the preference Id converted through int to PreferenceInfoType. Two preferences with the
        /// same Id would make Dictionary.Add throw. The map is not rebuilt if the group changes
        /// later.
        /// </summary>
        public virtual Dictionary<PreferenceInfoType, GlobalPreferenceModelView> CustomizeColumnFixturesPreferences
        {
            get
            {
                if (customizeColumnFixturesPreferences == null)
                {
                    customizeColumnFixturesPreferences = new Dictionary<PreferenceInfoType, GlobalPreferenceModelView>();

                    PreferenceGroup customizeColumnFixturesPrefGroup = PreferenceGroup.Fetch(PreferenceEnumerations.PreferenceGroupType.CustomizeColumnFixtures.Code);

                    foreach (GlobalPreference globalPref in customizeColumnFixturesPrefGroup.ChildGlobalPreference)
                    {
                        GlobalPreferenceModelView globalPrefModelView = ModelViewCache.GetModelView<GlobalPreferenceModelView>(globalPref);
                        customizeColumnFixturesPreferences.Add((PreferenceInfoType)(int)globalPrefModelView.Id, globalPrefModelView);
                    }
                }

                return customizeColumnFixturesPreferences;
            }
        }
        #endregion

        #region Initializations

        /// <summary>
        /// Order matters. The base setup runs first, then the lamp type and dimming range lists
        /// that LampTypesCollection and DimmingRangeWithDisplayString return, and last the listener
        /// that keeps the grid view and warnings in step with the user-defined fixture collection.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            InitializeLampType();
            IntializeDimmingRangesWithDisplayString();
            base.AddPropertyChangeListener(ProjectModelView.GetInstance.UserDefinedFixturesModelViewCollection, UserDefinedFixturesModelViewCollection_PropertyChanged);

        }

        /// <summary>
        /// Both delete commands are enabled only when the command parameter is a FixtureModelView;
        /// the other commands accept any parameter and check it themselves.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            //Set commands
            AddNewFixtureCommand = new DelegateCommand<object>(AddNewFixture);

            DeleteFixtureCommand = new DelegateCommand<object>(DeleteFixture, CanDeleteFixture);
            FixturePropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(FixturePropertyModified);
            VisibleObsoleteBallastCommand = new DelegateCommand<object>(VisibleObsoleteBallast);
            AddFixtureToFixtureGroupCommand = new DelegateCommand<object>(AddFixtureToFixtureGroup);
            DeleteFixtureGroupCommand = new DelegateCommand<object>(DeleteFixtureGroup, CanDeleteFixtureGroup);
            UpdateBallastDriverCommand = new DelegateCommand<object>(UpdateBallastDriver);
        }
        #endregion

        #region Command handlers
        /// <summary>
        /// Adds new fixture to the fixture model view collection
        /// </summary>
        /// <param name="parameter"></param>
        /// <remarks>Also opens the inline edit context for name cell of the newly added fixture</remarks>
        protected virtual void AddNewFixture(object parameter)
        {
            // The command path always brings the new row into view; the bool overload lets callers
            // create a fixture without that.
            AddNewFixture(true);
        }

        /// <summary>
        /// This method used to create new FixtureModelView. 
        /// If new flag is true it will bring new FixtureMV into view
        ///  
        /// </summary>
        /// <param name="IsNewAdded"></param>
        /// <returns></returns>
        protected virtual FixtureModelView AddNewFixture(bool IsNewAdded)
        {
            // The new fixture starts with DefaultLoadType and takes the most common voltage of the
            // selected location. If the project rejects the addition with a
            // PreValidationException, the message is shown and null is returned to the caller.
            FixtureModelView fixtureModelView = null;
            try
            {
                fixtureModelView = ProjectModelView.Instance.AddNewFixtureModelView(DefaultLoadType);
                if (fixtureModelView != null)
                {
                    fixtureModelView.Voltage = ProjectModelView.SelectedLocationMostCommonVoltage;                   
                    if (IsNewAdded)
                    {
                        //to bring Fixture's ScheduleView into view
                        int index = ProjectModelView.Instance.UserDefinedFixturesModelViewCollection.Values.IndexOf(fixtureModelView) + 1;
                        // The event carries the fixture's index in the user-defined collection
                        // plus one, followed by 0; for example, a fixture at index 4 is sent as 5.
                        UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(base.UIContext, (UICommunicationType)QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, new object[] { index, 0 });
                        EventMessenger.PublishUICommunicationEvent(eventArgs);
                    }
                    
                }
               
            }
            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
            return fixtureModelView;
        }


        /// <summary>
        /// Expects a List&lt;object&gt; holding the last fixture and a bool addNew; any other
        /// parameter is ignored. With addNew false, the new fixture also copies the last fixture's
        /// lighting properties, so this command both adds and duplicates a group member.
        /// </summary>
        private void AddFixtureToFixtureGroup(object parameters)
        {
            if (parameters is List<object>)
            {
                List<object> parameterList = parameters as List<object>;
                FixtureModelView lastFixtureModelView = parameterList[0] as FixtureModelView;
                if (lastFixtureModelView != null)
                {
                    bool addNew = (bool)parameterList[1];
                    FixtureModelView addedFixtureModelView = null;
                    try
                    {
                        // A fixture already in a group gets a sibling inserted at its index. An
                        // ungrouped fixture is first turned into a new group holding itself and a
                        // new fixture, and the new fixture is found as the member that is not the
                        // original.
                        if (lastFixtureModelView.AssociatedFixtureGroup != null)
                        {
                            addedFixtureModelView = ProjectModelView.AddNewFixtureModelView(ObjectType.Fixture, lastFixtureModelView.Index, lastFixtureModelView.AssociatedFixtureGroup);
                        }
                        else
                        {
                            FixtureGroupModelView fixtureGroupModelView = ProjectModelView.AddNewFixtureGroupAndAssignFixture(lastFixtureModelView);
                            addedFixtureModelView = fixtureGroupModelView.AssociatedFixtureModelViewCollection.First(fixture => !fixture.Equals(lastFixtureModelView));

                            // Tells listeners that a group with this Id and object type now stands
                            // where the single fixture was.
                            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(base.UIContext, (UICommunicationType)QuantumResiUICommunicationType.FixtureTypeChanged, new object[] { fixtureGroupModelView.Id, fixtureGroupModelView.ObjectType });
                            EventMessenger.PublishUICommunicationEvent(eventArgs);
                        }
                        if (!addNew)
                        {
                            CopyFixturePropertiesToNewFixture(lastFixtureModelView, addedFixtureModelView);
                        }
                    }
                    catch (PreValidationException preValidationException)
                    {
                        MessageDialogService.ShowError(preValidationException.Message);
                    }
                    //to bring Fixture's ScheduleView into view
                    int index = ProjectModelView.Instance.UserDefinedFixturesModelViewCollection.Values.IndexOf(addedFixtureModelView);
                    // Unlike in AddNewFixture, the index here is not shifted by one.
                    UICommunicationEventArgs uiCommunicationEventArg = new UICommunicationEventArgs(base.UIContext, (UICommunicationType)QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, new object[] { index, 0 });
                    EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArg);
                }
            }
        }

        /// <summary>
        /// Copies only when the new fixture's current load type properties are lighting ones. The
        /// seven assignments run inside a block that suspends validations, so no rule is checked
        /// between one assignment and the next.
        /// </summary>
        private static void CopyFixturePropertiesToNewFixture(FixtureModelView lastFixtureModelView, FixtureModelView newFixtureModelView)
        {
            if (newFixtureModelView.CurrentLoadTypePropertiesType.IsLighting())
            {
                using (Singleton<BusinessRuleManager>.Instance.SuspendValidationsBlock())
                {
                    newFixtureModelView.LampQuantity = lastFixtureModelView.LampQuantity;
                    newFixtureModelView.LampWattage = lastFixtureModelView.LampWattage;
                    newFixtureModelView.LowEnd = lastFixtureModelView.LowEnd;
                    newFixtureModelView.DimmingRange = lastFixtureModelView.DimmingRange;
                    newFixtureModelView.FixtureLampType = lastFixtureModelView.FixtureLampType;
                    newFixtureModelView.BallastInfo = lastFixtureModelView.BallastInfo;
                    newFixtureModelView.BallastInterface = lastFixtureModelView.BallastInterface;
                }
            }
        }




        private bool CanDeleteFixture(object arg)
        {
            return (arg != null) && (arg is FixtureModelView);
        }

        /// <summary>
        /// Toggles the flag on the shared project model view rather than on any one fixture.
        /// </summary>
        private void VisibleObsoleteBallast(object parameter)
        {
            ProjectModelView.ShowObsoleteBallast = !ProjectModelView.ShowObsoleteBallast;
        }

        private bool CanDeleteFixtureGroup(object parameter)
        {
            return (parameter != null) && (parameter is FixtureModelView);
        }

        /// <summary>
        /// Runs only after GetDeleteConfirmation agrees. Outside test mode the delete runs while
        /// the busy indicator is held by the using block; in test mode it runs without it. A
        /// PreValidationException from either path is shown, and nothing more is done.
        /// </summary>
        private void DeleteFixtureGroup(object parameter)
        {
            FixtureModelView fixtureModelView = (FixtureModelView)parameter;
            if (GetDeleteConfirmation(fixtureModelView))
            {
                try
                {
                    if (!UtilityFunctions.IsInTestMode)
                    {
                        using (BusyAnimationIndicator.Instance)
                        {
                            DeleteFixtureGroupInternal(fixtureModelView);
                        }
                    }
                    else
                    {
                        DeleteFixtureGroupInternal(fixtureModelView);
                    }
                }
                catch (PreValidationException preValidationException)
                {
                    MessageDialogService.ShowError(preValidationException.Message);
                }
            }
        }

        /// <summary>
        /// A grouped fixture removes its whole group and all the group's loads; an ungrouped
        /// fixture removes only itself and its loads.
        /// </summary>
        private void DeleteFixtureGroupInternal(FixtureModelView fixture)
        {
            if (fixture.AssociatedFixtureGroup != null)
            {
                fixture.AssociatedFixtureGroup.DeleteFixtureGroupAndAssociatedLoadsFromProject();
            }
            else
            {
                fixture.DeleteFixtureAndAssociatedLoadsFromProject();
            }
        }

        private void UpdateBallastDriver(object parameter)
        {
            UpdateBallastDriverInternal(parameter, SelectedFixtureModelView);
        }

        /// <summary>
        /// Does nothing unless a fixture is given and the parameter is a ModelInfo. After the
        /// ballast is set, the warning text is refreshed and FixtureTypeChanged is published for
        /// the fixture; a rejected change shows its message and skips both.
        /// </summary>
        protected void UpdateBallastDriverInternal(object parameter, FixtureModelView selectedFixtureModelView)
        {
            if (selectedFixtureModelView != null && parameter is ModelInfo)
            {
                try
                {
                    ModelInfo modelInfo = (ModelInfo)parameter;
                    selectedFixtureModelView.SelectedBallast = modelInfo;
                    RefreshWarningMessage();
                    UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(base.UIContext, (UICommunicationType)QuantumResiUICommunicationType.FixtureTypeChanged, new object[] { selectedFixtureModelView.Fixture.Id, selectedFixtureModelView.Fixture.ObjectType });
                    EventMessenger.PublishUICommunicationEvent(eventArgs);
                }
                catch (PreValidationException preValidationException)
                {
                    MessageDialogService.ShowError(preValidationException.Message);
                }
            }
        }

        /// <summary>
        /// Called when the cell in fixture schedule view is modified
        /// </summary>
        /// <param name="fixturePropertyModifiedArgs"></param>
        private void FixturePropertyModified(DataGridCellArgs fixturePropertyModifiedArgs)
        {
            // DataContext is null when the edit was made in the empty row; the null is passed on,
            // and IsValidFixture then creates the fixture. An edit without a column identifier is
            // dropped.
            FixtureModelView fixtureModelView = fixturePropertyModifiedArgs.DataContext as FixtureModelView;
            if (!string.IsNullOrEmpty(fixturePropertyModifiedArgs.ColumnIdentifier))
            {
                AssignModifiedFixtureProperty(fixturePropertyModifiedArgs.ColumnIdentifier, fixturePropertyModifiedArgs.NewValue, fixtureModelView);
            }
        }

        /// <summary>
        /// For a fixture created from the empty row, the load type is first switched to the default
        /// for the chosen range: ZeroPointOne can give the white-tune type found by
        /// GetDefaultLoadTypeForDimmingRange, and other ranges give Fluorescent. Only the
        /// sync-system-limit and smart non-hybrid errors are shown here. Any other
        /// PreValidationException is rethrown to AssignModifiedFixtureProperty, which deletes an
        /// empty-row fixture and reports the error.
        /// </summary>
        protected void EditDimmingRange(object newValue, FixtureModelView selectedFixtureModelView)
        {
            // Change the laod type if the fixture is created through empty row
            if (isFixtureCreatedThroughEmptyRow && newValue != null)
            {
                DimmingRangeType dimmingRangeSelected = (((KeyValuePair<string, DimmingRangeType>)newValue).Value);
                selectedFixtureModelView.LoadType = GetDefaultLoadTypeForDimmingRange(dimmingRangeSelected);
                RaisePropertyChangedEvent("DimmingRangeWithDisplayString");
            }
            try
            {
                selectedFixtureModelView.DimmingRange = (((KeyValuePair<string, DimmingRangeType>)newValue).Value);
            }
            catch (PreValidationException preValidationException)
            {
                if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SyncSystemLimitErrorCode || preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.InvalidModelSelectionForSmartNonHybrid)
                {
                    MessageDialogService.ShowError(preValidationException.Message);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Changes the load type only when it differs. Before anything changes, the user can cancel
        /// at two points: when the new type is controllable and an assignment lies in an excluded
        /// area, and when a switch leg's controller has a compatible interface for the new type. A
        /// change that forces a single fixture on a fixture used with several goes straight to
        /// ChangeLoadTypeOfFixture; any other change needs CanChangeSmartLampFixtureProperties to
        /// agree. Rule errors are turned into messages or, for device limits, resolved by freeing
        /// devices and calling this method again.
        /// </summary>
        protected virtual void EditLoadType(object parameter, FixtureModelView fixtureModelView)
        {
            try
            {
                LoadType loadType = ((KeyValuePair<string, LoadType>)parameter).Value;
                if (fixtureModelView.LoadType != loadType)
                {
                    if (ExcludedAreaFromVueHelper.IsLoadTypeControllable(loadType) && AnyLoadInExcludedArea(fixtureModelView))
                    {
                        if (!ExcludedAreaFromVueHelper.GetUserResponse())
                        {
                            return;
                        }
                    }

                    if (!AskForUserConfirmationWhenChangingLoadToTVMCompatibleLoad(loadType, fixtureModelView))
                    {
                        return;
                    }

                    // Example: a fixture that allows several fixtures per load and is used with a
                    // quantity above one, moving to a type that allows only one. This path skips
                    // the smart-lamp check.
                    if (IsLoadTypeChangingToSingleFixtureQty(loadType, fixtureModelView) && fixtureModelView.IsFixtureUsedWithMultipleFixtureQty())
                    {
                        // Change the load type of fixture
                        ChangeLoadTypeOfFixture(loadType, fixtureModelView);
                    }
                    else 
                    {
                        if (DevicePropertiesChangeHandler.CanChangeSmartLampFixtureProperties(fixtureModelView))
                        {
                            // Change the load type of fixture
                            ChangeLoadTypeOfFixture(loadType, fixtureModelView);

                            // After the change, a lighting fixture loses its ballast interface
                            // unless that interface is fixture-mounted or the new load type passes
                            // the eco-system test.
                            if (fixtureModelView.CurrentLoadTypePropertiesType.IsLighting() && (fixtureModelView.BallastInterface != null) &&
                               !fixtureModelView.BallastInterface.EnclosureDeviceInfo.IsFixtureMount && !LoadTypeExtensionMethods.IsEcoSystemLoadForQSGEco(fixtureModelView.LoadType))
                            {
                                fixtureModelView.BallastInterface = null;
                            }
                        }
                    }
                }
                

            }
            catch (PreValidationException preValidationException)
            {
                // The first two codes are replaced by fixed localized messages instead of the
                // exception's own text.
                if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LoadTypeCountLimitErrorCode)
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.MaxDaliOccupancyGR));
                }
                else if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.EmitterFixtureLoadTypeGrafikLoadTypeMismatchErrorCode)
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.MaxLightingGroupGR));
                }
                else if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.AlgexStationLimitExceeded || preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.AlgexCompatibleRemoteMaestroLimitExceeded)
                {
                    // Distinct zones reached through the parent switch legs of all the fixture's
                    // assignments.
                    List<ZoneModelView> zones = (from p in fixtureModelView.AllFixtureAssignments
                                                 where (p.ParentModelView as SwitchLegModelView).AssociatedZone != null
                                                 select (p.ParentModelView as SwitchLegModelView).AssociatedZone).Distinct().ToList();
                    // For each zone, the remote devices matching the error code are unassigned and
                    // their model number is changed, so the limit is no longer reached when the
                    // load type change is retried.
                    Dictionary<ZoneModelView, List<ControlStationDeviceModelView>> devicesToUnassign = new Dictionary<ZoneModelView, List<ControlStationDeviceModelView>>();
                    
                    foreach (var zone in zones)
                    {
                        devicesToUnassign.Add(zone, zone.GetRemoteDimmerOrSwitches(preValidationException.BusinessRulesErrorCodeEnum));
                        foreach (var device in devicesToUnassign[zone])
                        {
                            // Entry 0 of each device's zone control list is the one unassigned
                            // here and assigned again after the retry.
                            device.ZoneControlUIModelViewCollection[0].UnassignZone(false);
                            device.ChangeRemoteMaestroModelNumber(preValidationException.BusinessRulesErrorCodeEnum);

                        }
                    }

                    // This counts freed devices across all zones, so it is true only when at least
                    // one device was freed. The retry re-enters this method with the same value; if it fails the
                    // same way again, the same handling runs again. Afterwards each freed device
                    // is assigned back to its zone, and its control station's placeholders are
                    // rebuilt.
                    if (devicesToUnassign.Values.Sum(devices => devices.Count) > 0)
                    {
                        EditLoadType(parameter, fixtureModelView);
                        foreach (var zone in devicesToUnassign.Keys)
                        {
                            foreach (var device in devicesToUnassign[zone])
                            {
                                device.ZoneControlUIModelViewCollection[0].AssignZone(zone);
                                (device.ParentModelView as ControlStationModelView).UpdateAllDevicesZoneControlUIPlaceHolderCollection();
                            }
                        }
                    }
                    else
                    {
                        MessageDialogService.ShowError(preValidationException.Message);
                    }
                }
                else if ((preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.EmitterDeviceLogicalLimitReached)
                    && !SelectedFixtureModelView.LoadType.SupportsEmitter())
                {
                    // Taken only when the emitter limit is reached and the selected fixture's
                    // current load type has no emitter support. Every switch leg of the fixture is
                    // unassigned from its zone, and each zone is remembered once. In the normal
                    // path SelectedFixtureModelView is the same fixture, set by
                    // AssignModifiedFixtureProperty.
                    List<SwitchLegModelView> switchLegModelViews = SelectedFixtureModelView.AllFixtureAssignments.Select(p => p.ParentModelView as SwitchLegModelView).Distinct().ToList();
                    List<ZoneModelView> zoneModelViewList = new List<ZoneModelView>();
                    switchLegModelViews.ForEach(sw =>
                    {
                        if (sw.AssociatedZone != null)
                        {
                            if (!zoneModelViewList.Contains(sw.AssociatedZone))
                            {
                                zoneModelViewList.Add(sw.AssociatedZone);
                            }
                            sw.AssociatedZone.UnassignSwitchLeg(sw);
                        }
                    }
                    );
                    // The retry comes before DeleteZone, so a zone is judged empty only after the
                    // change has gone through.
                    EditLoadType(parameter, fixtureModelView);
                    zoneModelViewList.ForEach(z => DeleteZone(z));
                }
                else
                {
                    MessageDialogService.ShowError(preValidationException.Message);
                }
            }
        }

        /// <summary>
        /// Deletes a zone only when no zonable is left on it, so zones that still hold other loads
        /// remain; null is ignored.
        /// </summary>
        private static void DeleteZone(ZoneModelView zoneModelView)
        {
            if (zoneModelView != null && zoneModelView.AssociatedZonableModelViewCollection.Count == 0)
            {
                zoneModelView.Delete();
            }
        }

        /// <summary>
        /// Records whether the fixture was a smart-load fixture and whether its load type supported
        /// emitters, so the state after the change can be compared at the end. The whole change is
        /// skipped when ShowMessageForExtraTenVoltModule returns false or the daylight confirmation
        /// fails. The warning refresh and the comparison still run then, and since nothing changed,
        /// no event is published.
        /// </summary>
        private void ChangeLoadTypeOfFixture(LoadType changedLoadType, FixtureModelView fixtureModelView)
        {
            bool isTunable = fixtureModelView.Fixture.IsSmartLoadFixture;
            bool oldFixtureEmitterFlag = fixtureModelView.Fixture.LoadType.SupportsEmitter();
            // Switch legs that hold this fixture's assignments; only those on enclosures that
            // support the ten-volt module are passed to the message check.
            List<SwitchLegModelView> switchLegModelViews = fixtureModelView.AllFixtureAssignments.Select(fa => fa.ParentModelView).OfType<SwitchLegModelView>().ToList();
            if (DevicePropertiesChangeHandler.ShowMessageForExtraTenVoltModule(switchLegModelViews.Where(swl => swl.IsAssignedToTenVoltModuleSupportedEnclosure).ToList(), changedLoadType))
            {
                if (ConfirmToChangeLoadtypeForDaylight(changedLoadType, fixtureModelView))
                {
                    // A grouped fixture that isn't white-tunable changes its whole group, and only
                    // after the user picks Change All; Cancel leaves every member as it was.
                    if (fixtureModelView.AssociatedFixtureGroup != null)
                    {
                        if (!fixtureModelView.IsWhiteTunableFixture)
                        {
                            if (MessageDialogService.ShowChangeAllCancel(languageManager.GetString(I18NStringKey.ValidateChangeLoadTypeInCaseFixtureGroupMembersHaveDifferentProperties), string.Empty, CustomDialogProminentButton.Cancel) == CustomDialogResults.ChangeAll)
                            {
                                // Set on the domain group itself, so every member changes at once.
                                fixtureModelView.Fixture.AssociatedFixtureGroup.SetProperty(DomainObjectPropertyId.LoadType.ToString(), changedLoadType);
                                RaisePropertyChangedEvent("ModelInterfaceInfoPairArray");
                            }
                        }
                        //case for white tune where load type when changing from gallery for white tune manual load type and for automatic load type
                        else
                        {
                            // A white-tunable group member first tries the change on itself. If
                            // the rules reject it for a mismatch with other devices and
                            // ConfirmToChangeLoadTypeForWhiteTuningLoadIfNeeded agrees, the whole
                            // group is changed. A lighting load count error is shown, and any
                            // other error is rethrown to EditLoadType.
                            try
                            {
                                fixtureModelView.LoadType = changedLoadType;
                            }
                            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException preValidationException)
                            {
                                if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.FixtureLoadTypeandOtherDeviceMismatchError && ConfirmToChangeLoadTypeForWhiteTuningLoadIfNeeded(changedLoadType, fixtureModelView))
                                {
                                    fixtureModelView.Fixture.AssociatedFixtureGroup.SetProperty(DomainObjectPropertyId.LoadType.ToString(), changedLoadType);
                                }
                                else if ((int)preValidationException.BusinessRulesErrorCodeEnum == (int)BusinessRulesErrorCodeEnum.LightingLoadCountLimit)
                                {
                                    MessageDialogService.ShowError(preValidationException.Message);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                            RaisePropertyChangedEvent("ModelInterfaceInfoPairArray");
                        }
                    }
                    else
                    {
                        // Ungrouped fixture. When emitter support differs between the old and new
                        // type, the zone type is changed through ChangeZoneType, after a
                        // confirmation if some assignment's parent load is activated. Otherwise
                        // the load type is set directly.
                        if (fixtureModelView.LoadType.SupportsEmitter() != changedLoadType.SupportsEmitter())
                        {
                            if (ConfirmToChangeLoadTypeForLoadIfNeeded(fixtureModelView))
                            {
                                fixtureModelView.ChangeZoneType(changedLoadType);
                            }
                        }
                        else
                        {
                            fixtureModelView.LoadType = changedLoadType;
                        }
                        RaisePropertyChangedEvent("ModelInterfaceInfoPairArray");

                    }
                }

            }

            RefreshWarningMessage();
            
            // The state after the change, read from the domain fixture, whether or not any change
            // was made.
            bool currentFixtureEmitterFlag = fixtureModelView.Fixture.LoadType.SupportsEmitter();
            bool currentIsTunableFixture = fixtureModelView.Fixture.IsSmartLoadFixture;

            // Publish an event, if the fixture became tunable or its emitter support changed after changing the load type
            // Gallery icon changes have to be updated
            if (((!isTunable) && currentIsTunableFixture) || (oldFixtureEmitterFlag ^ currentFixtureEmitterFlag))
            {
                Fixture changedFixture = fixtureModelView.Fixture;
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(base.UIContext, (UICommunicationType)QuantumResiUICommunicationType.FixtureTypeChanged, new object[] { changedFixture.Id, changedFixture.ObjectType });
                EventMessenger.PublishUICommunicationEvent(eventArgs);
            }
        }

        /// <summary>
        /// Asks only when at least one assignment's parent load is activated. With none, or with no
        /// assignments at all, the change goes ahead without a dialog.
        /// </summary>
        private bool ConfirmToChangeLoadTypeForLoadIfNeeded(FixtureModelView fixtureModelView)
        {
            if (fixtureModelView.AllFixtureAssignments.Any(fa => fa.IsParentLoadActivated))
            {               
                return MessageDialogService.ShowContinueCancel(
                    Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.ValidateChangeLoadType)) == CustomDialogResults.Continue;
            }
            return true;
        }

        /// <summary>
        /// Empty-row fixtures are never asked. Otherwise the dialog appears only when the new or
        /// the old type has a dependent load type other than None, and only Change All counts as
        /// consent.
        /// </summary>
        private bool ConfirmToChangeLoadTypeForWhiteTuningLoadIfNeeded(LoadType newLoadType, FixtureModelView fixtureModelView)
        {
            bool validLoadTypeChange = true;

            if (!isFixtureCreatedThroughEmptyRow)
            {
                if (newLoadType.GetDependentLoadType() != LoadType.None || fixtureModelView.LoadType.GetDependentLoadType() != LoadType.None)
                {
                    validLoadTypeChange = MessageDialogService.ShowChangeAllCancel(languageManager.GetString(I18NStringKey.ValidateChangeLoadTypeInCaseFixtureGroupMembersHaveDifferentProperties), string.Empty, CustomDialogProminentButton.Cancel) == CustomDialogResults.ChangeAll;
                }
            }

            return validLoadTypeChange;
        }

        /// <summary>
        /// True unless some switch leg of the fixture cannot keep its daylight assignment under the
        /// new type and ShowMessageOnUpdateLoadTypeForDaylight returns false.
        /// </summary>
        private bool ConfirmToChangeLoadtypeForDaylight(LoadType changedLoadType, FixtureModelView fixtureModelView)
        {
            bool returnValue = true;

            var daylights = fixtureModelView.AllFixtureAssignments.Select(fa => fa.ParentModelView).OfType<SwitchLegModelView>().Any(swl => !swl.CanRetainDaylightAssignmentOnLoadChange(changedLoadType));
            if (daylights && !DevicePropertiesChangeHandler.ShowMessageOnUpdateLoadTypeForDaylight())
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Looks for the first switch-leg assignment whose controller sits in an enclosure device
        /// at the position tested, inside an enclosure with a TVM kit device, and whose controller
        /// info has a compatible TVM interface listing the new load type as controllable. The
        /// &amp;&amp; operator short-circuits, so the OK/Cancel warning is shown only when such a
        /// switch leg is found. Cancel returns false; OK or no match returns true.
        /// </summary>
        private bool AskForUserConfirmationWhenChangingLoadToTVMCompatibleLoad(LoadType loadType, FixtureModelView fixtureModelView)
        {
            bool returnValue = true;

            if (fixtureModelView.Fixture.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>().Select(fA => (SwitchLeg)fA.BelridorParent).FirstOrDefault
                 (swl => swl.SwitchLegControllerAssignedTo != null && swl.SwitchLegControllerAssignedTo.BelridorParent is EnclosureDevice && ((EnclosureDevice)swl.SwitchLegControllerAssignedTo.BelridorParent).Position == 7
                 && ((Enclosure)swl.SwitchLegControllerAssignedTo.BelridorParent.BelridorParent).ObservableEnclosureDevices.Any(ed => ed.IsTVMKit) && swl.SwitchLegControllerAssignedTo.SwitchLegControllerInfo.GetCompatibleTVMInterface() != null ? swl.SwitchLegControllerAssignedTo.SwitchLegControllerInfo.GetCompatibleTVMInterface().LoadInterfaceInfo.ControllableLoadTypeList.Contains(loadType) : false) != null && MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ValidateChangeLoadTypeIfTunableWhiteLight), CustomDialogIcons.Warning, Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(I18NStringKey.OK_BUTTON)) == CustomDialogResults.Cancel)
            {
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Stops at the first assignment whose Area ancestor is excluded; assignments without an
        /// Area ancestor are skipped because the is test fails.
        /// </summary>
        private bool AnyLoadInExcludedArea(FixtureModelView fixtureModelView)
        {
            bool anyLoadInExcludedArea = false;
            foreach (FixtureAssignment switchFixtureAssignment in fixtureModelView.Fixture.GetAllFixtureAssignments())
            {
                DomainObjectBase area = switchFixtureAssignment.GetAncestorObject(ObjectType.Area);
                if (area is Area && ((Area)area).IsAreaExcludedFromVue())
                {
                    anyLoadInExcludedArea = true;
                    break;
                }
            }
            return anyLoadInExcludedArea;
        }

        /// <summary>
        /// Edits the lamp wattage through xaml text box
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="fixtureModelView"></param>
        protected void EditLampWattage(object parameter, FixtureModelView fixtureModelView)
        {
            // Wattage must parse as uint: "60" is stored, while "-5", "6.5" or "abc" fail. On
            // failure an empty-row fixture is deleted before the error is shown; a rule rejection
            // of a parsed value only shows its message.
            try
            {
                uint result;
                if (uint.TryParse(parameter as string, out result))
                {
                    fixtureModelView.LampWattage = result;
                }
                else
                {
                    if (isFixtureCreatedThroughEmptyRow)
                    {
                        DeleteFixtureOnNewCreation(fixtureModelView);
                    }
                    MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.INVALID_WATTAGEGR));
                }
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
        }


        /// <summary>
        /// Edits the lamp quantity through xaml text box
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="fixtureModelView"></param>
        protected void EditLampQuantity(object parameter, FixtureModelView fixtureModelView)
        {
            // uint.Parse is used so each failure raises its own exception. A null or non-string
            // parameter gives ArgumentNullException, text such as "two" gives FormatException, and
            // a number outside uint's range, such as "5000000000", gives OverflowException with
            // its own out-of-range message. The finally block reports every case in one place,
            // deleting an empty-row fixture first. An exception not caught here still passes
            // through finally, but isValueInValid is then false, so nothing is shown.
            uint result;
            bool isValueInValid = false;
            string errorMessage = string.Empty;
            try
            {
                result = uint.Parse(parameter as string);
                fixtureModelView.LampQuantity = result;
            }
            catch (PreValidationException ex)
            {
                isValueInValid = true;
                errorMessage = ex.Message;
            }
            catch (System.ArgumentNullException)
            {
                isValueInValid = true;
                errorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.INVALID_WATTAGEGR);
            }
            catch (FormatException)
            {
                isValueInValid = true;
                errorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.INVALID_WATTAGEGR);
            }
            catch (OverflowException)
            {
                isValueInValid = true;
                errorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.LAMP_QTY_OUT_OF_RANGE);
            }
            finally
            {
                if (isValueInValid)
                {
                    if (isFixtureCreatedThroughEmptyRow)
                    {
                        DeleteFixtureOnNewCreation(fixtureModelView);
                    }
                    MessageDialogService.ShowError(errorMessage);
                }
            }
        }


        /// <summary>
        /// Edits the name of the fixture through xaml text box
        /// </summary>
        /// <param name="parameter"></param>
        private void EditFixtureName(object parameter)
        {
            // The name is rejected when it equals the localized missing-information text, ignoring
            // case. A grouped fixture renames its group rather than itself.
            string fixtureName = (string)parameter;
            if (!string.Equals(fixtureName.ToLower(), ViewModelBase.languageManager.GetString(I18NStringKey.MissingInformation).ToLower()))
            {
                if (SelectedFixtureModelView.AssociatedFixtureGroup != null)
                {
                    SelectedFixtureModelView.AssociatedFixtureGroup.Name = fixtureName;
                }
                else
                {
                    SelectedFixtureModelView.Name = fixtureName;
                }
            }
            else
            {
                if (isFixtureCreatedThroughEmptyRow)
                {
                    SelectedFixtureModelView.Delete();
                }
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.InvalidFixtureName));
            }
        }

        private void EditBallastFactor(object parameter)
        {
            // Accepts any text that float.TryParse accepts in the current culture; on failure an
            // empty-row fixture is deleted and an error is shown.
            float result;
            if (float.TryParse(parameter as string, out result))
            {
                SelectedFixtureModelView.BallastFactor = result;
            }
            else
            {
                if (isFixtureCreatedThroughEmptyRow)
                {
                    SelectedFixtureModelView.Delete();
                }
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.CHAR_ONLYGR, VisualIdManager.GetManager().GetString(I18NStringKey.NON_ZERO_POSITIVE_INTEGERSGR)));
            }
        }
        /// <summary>
        /// Edits Low end property
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="selectedFixtureModelView"></param>
        protected void EditLowEnd(object parameter, FixtureModelView selectedFixtureModelView)
        {
            // The value must fit a ushort (0 to 65535), so "70000" fails. For a DALI type 8
            // fixture the linked emitters get the same value; otherwise the customized or linked
            // switch legs do. The list is taken before the fixture changes, so it holds the links
            // as they stood before the edit. Range checks beyond ushort are left to the fixture's
            // rules, whose PreValidationException goes up to AssignModifiedFixtureProperty.
            ushort result;
            if (ushort.TryParse(parameter as string, out result))
            {
                if (selectedFixtureModelView.Fixture.LoadType.IsDALIType8())
                {
                    List<EmitterModelView> emitterModelView = selectedFixtureModelView.GetLinkedEmitters();
                    selectedFixtureModelView.LowEnd = result;
                    UpdateEmitterProperties("LowEnd", parameter, emitterModelView);
                }
                else
                {
                    List<SwitchLegModelView> linkedSwitchLegs = selectedFixtureModelView.GetCustomizedOrLinkedSwitchLegs(false);
                    selectedFixtureModelView.LowEnd = result;
                    UpdateSwitchLegProperties("LowEnd", parameter, linkedSwitchLegs);
                }
            }
            else
            {
                // The load type is read before the fixture may be deleted, because the error
                // message quotes that type's allowed low-end range.
                LoadType loadType = selectedFixtureModelView.LoadType;
                if (isFixtureCreatedThroughEmptyRow)
                {
                    DeleteFixtureOnNewCreation(selectedFixtureModelView);
                }
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.LOW_END_MIN_MAX_RANGEGR, LoadTypeDefaultValues.GetMinAllowableLowEnd(loadType), LoadTypeDefaultValues.GetMaxAllowableLowEnd(loadType)));
            }
        }

        /// <summary>
        /// Edits the high end if passed value is valid
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="selectedFixtureModelView"></param>
        protected void EditHighEnd(object parameter, FixtureModelView selectedFixtureModelView)
        {
            // Same flow as EditLowEnd for the high end, including taking the linked emitters or
            // switch legs before the change.
            ushort result;
            if (ushort.TryParse(parameter as string, out result))
            {
                if (selectedFixtureModelView.Fixture.LoadType.IsDALIType8())
                {
                    List<EmitterModelView> emitterModelView = selectedFixtureModelView.GetLinkedEmitters();
                    selectedFixtureModelView.HighEnd = result;
                    UpdateEmitterProperties("HighEnd", parameter, emitterModelView);
                }
                else
                {
                    List<SwitchLegModelView> linkedSwitchLegs = selectedFixtureModelView.GetCustomizedOrLinkedSwitchLegs(false);
                    selectedFixtureModelView.HighEnd = result;
                    UpdateSwitchLegProperties("HighEnd", parameter, linkedSwitchLegs);  
                }
            }
            else
            {
                // Read before a possible deletion, for the same reason as in EditLowEnd.
                LoadType loadType = selectedFixtureModelView.LoadType;
                if (isFixtureCreatedThroughEmptyRow)
                {
                    DeleteFixtureOnNewCreation(selectedFixtureModelView);
                }
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.HIGH_END_MIN_MAX_RANGEGR, LoadTypeDefaultValues.GetMinAllowableHighEnd(loadType), LoadTypeDefaultValues.GetMaxAllowableHighEnd(loadType)));
            }
        }

        /// <summary>
        /// Physical ends are always pushed to the linked emitters, whatever the load type. A value
        /// that is not a ushort shows the message with the fixed bounds from the constants.
        /// </summary>
        private void EditPhysicalHighEnd(object parameter, FixtureModelView selectedFixtureModelView)
        {
            ushort result;
            if (ushort.TryParse(parameter as string, out result))
            {
                List<EmitterModelView> emitterModelView = selectedFixtureModelView.GetLinkedEmitters();
                selectedFixtureModelView.PhysicalHighEnd = result;
                UpdateEmitterProperties("PhysicalHighEnd", parameter, emitterModelView);
            }
            else
            {
                if (isFixtureCreatedThroughEmptyRow)
                {
                    DeleteFixtureOnNewCreation(selectedFixtureModelView);
                }
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.HIGH_END_MIN_MAX_RANGEGR, MinAllowablePhysicalLowEnd, MaxAllowablePhysicalHighEnd));
            }
        }

        /// <summary>
        /// Mirror of EditPhysicalHighEnd for the physical low end.
        /// </summary>
        private void EditPhysicaLowEnd(object parameter, FixtureModelView selectedFixtureModelView)
        {
            ushort result;
            if (ushort.TryParse(parameter as string, out result))
            {
                List<EmitterModelView> emitterModelView = selectedFixtureModelView.GetLinkedEmitters();
                selectedFixtureModelView.PhysicalLowEnd = result;
                UpdateEmitterProperties("PhysicalLowEnd", parameter, emitterModelView);
            }
            else
            {
                if (isFixtureCreatedThroughEmptyRow)
                {
                    DeleteFixtureOnNewCreation(selectedFixtureModelView);
                }
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.HIGH_END_MIN_MAX_RANGEGR, MinAllowablePhysicalLowEnd, MaxAllowablePhysicalHighEnd));
            }
        }

        /// <summary>
        /// Needs a byte, so 0 to 255; "300" or "-1" fail. The message then quotes the minimum and
        /// maximum for the load type, which is read before the fixture may be deleted.
        /// </summary>
        private void EditAbsoluteMinimumLevel(object parameter)
        {
            byte result;
            if (byte.TryParse(parameter as string, out result))
            {
                SelectedFixtureModelView.AbsoluteMinimumLevel = result;
            }
            else
            {
                LoadType loadType = SelectedFixtureModelView.LoadType;
                if (isFixtureCreatedThroughEmptyRow)
                {
                    SelectedFixtureModelView.Delete();
                }
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.ABSOLUTE_MIN_LEVEL_OUT_RANGEGR, LoadTypeDefaultValues.GetMinAllowableAbsoluteMinimumLevel(loadType), LoadTypeDefaultValues.GetMaxAllowableAbsoluteMinimumLevel(loadType)));
            }
        }

        /// <summary>
        /// Change voltage from drop down combo box
        /// </summary>
        /// <param name="newValue"></param>
        protected virtual void EditVoltage(object newValue, FixtureModelView selectedFixtureModelView)
        {
            // The cell passes a KeyValuePair<string, VoltageTypes>. Any other value makes the cast
            // throw, and the general catch in AssignModifiedFixtureProperty reports it.
            selectedFixtureModelView.Voltage = (((KeyValuePair<string, VoltageTypes>)newValue).Value);
        }

        /// <summary>
        /// Change phase control from drop down combo box
        /// </summary>
        /// <param name="newValue"></param>
        protected void EditPhaseControl(object newValue, FixtureModelView selectedFixtureModelView)
        {
            // Set only when the value differs, so choosing the current value again leaves the
            // fixture untouched.
            PhaseControl phaseControl = ((KeyValuePair<string, PhaseControl>)newValue).Value;
            if (selectedFixtureModelView.PhaseControl != phaseControl)
            {
                selectedFixtureModelView.PhaseControl = phaseControl;
            }
        }

        /// <summary>
        /// Change voltage compensation from drop down combo box
        /// </summary>
        /// <param name="newValue"></param>
        protected virtual void EditVoltageComp(object newValue, FixtureModelView selectedFixtureModelView)
        {
            // The pair's bool key is the value stored; its string is only the label from
            // VoltageCompensationValues.
            bool isVoltageCompChecked = ((KeyValuePair<bool, string>)newValue).Key;
            if (selectedFixtureModelView.VoltageCompensationAlgorithm != isVoltageCompChecked)
            {
                selectedFixtureModelView.VoltageCompensationAlgorithm = isVoltageCompChecked;
            }
        }

        /// <summary>
        /// Ignores anything but a KeyValuePair&lt;string, ModelInfo&gt;. After the interface
        /// changes, each distinct switch leg group on the fixture's assignments updates its default
        /// graphical object when that object is a GraphicalSwitchLegGroup, and FixtureTypeChanged
        /// is published.
        /// </summary>
        protected void EditInterface(object newValue, FixtureModelView selectedFixtureModelView)
        {
            try
            {
                if (newValue is KeyValuePair<string, ModelInfo>)
                {
                    selectedFixtureModelView.SelectedBallastInterface = (((KeyValuePair<string, ModelInfo>)newValue).Value);

                    foreach (SwitchLegGroupModelView graphicalObjectMV in selectedFixtureModelView.AllFixtureAssignments.SelectMany(faMV => faMV.AssociatedSwitchLegGroupModelViews).Distinct())
                    {
                        GraphicalDomainObjectBase graphicalObject = graphicalObjectMV.AssignedGraphicalObject;
                        if (graphicalObject != null && graphicalObject is GraphicalSwitchLegGroup)
                        {
                            ((GraphicalSwitchLegGroup)graphicalObject).UpdateDefaultGraphicalObject();
                        }
                    }
                    UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(base.UIContext, (UICommunicationType)QuantumResiUICommunicationType.FixtureTypeChanged, new object[] { selectedFixtureModelView.Fixture.Id, selectedFixtureModelView.Fixture.ObjectType });
                    EventMessenger.PublishUICommunicationEvent(eventArgs);
                }
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
        }

       
        /// <summary>
        /// Entry point for every cell edit. IsValidFixture may replace a null fixture with a new
        /// one (hence ref) or stop the edit, for example for the Ballast column on the empty row.
        /// The fixture is then made the selection, because several Edit methods read
        /// SelectedFixtureModelView instead of taking a parameter.
        /// </summary>
        protected virtual void AssignModifiedFixtureProperty(string columnIdentifier, object newValue, FixtureModelView fixtureModelView)
        {
            if (!IsValidFixture(ref fixtureModelView, columnIdentifier, newValue))
            {
                return;
            }

            SelectedFixtureModelView = fixtureModelView;
            try
            {
                // Column identifiers are literal strings matched exactly; an identifier with no
                // case does nothing. HighEndCCT and LowEndCCT map to the physical ends, and
                // ChicagoSetting maps to the absolute minimum level.
                switch (columnIdentifier)
                {
                    case "FixtureName":
                        EditFixtureName(newValue);
                        break;

                    case "LoadType":
                        EditLoadType(newValue, SelectedFixtureModelView);
                        break;

                    case "LampWattage":
                        EditLampWattage(newValue, SelectedFixtureModelView);
                        break;

                    case "DimmingRange":
                        EditDimmingRange(newValue, SelectedFixtureModelView);
                        break;

                    case "LampQty":
                        EditLampQuantity(newValue, SelectedFixtureModelView);
                        break;

                    case "LampType":
                        EditLampType(newValue, SelectedFixtureModelView);
                        break;

                    case "BallastFactor":
                        EditBallastFactor(newValue);
                        break;

                    // Free-text columns are stored through ToString; a null value throws here and
                    // is reported by the general catch.
                    case "MfgName":
                        SelectedFixtureModelView.ManufacturerName = newValue.ToString();
                        break;

                    case "MfgModel":
                        SelectedFixtureModelView.ManufacturerModel = newValue.ToString();
                        break;

                    case "Notes":
                        SelectedFixtureModelView.Notes = newValue.ToString();
                        break;

                    case "HighEnd":
                        EditHighEnd(newValue, SelectedFixtureModelView);
                        break;

                    case "LowEnd":
                        EditLowEnd(newValue, SelectedFixtureModelView);
                        break;
                    case "HighEndCCT":
                        EditPhysicalHighEnd(newValue, SelectedFixtureModelView);
                        break;

                    case "LowEndCCT":
                        EditPhysicaLowEnd(newValue, SelectedFixtureModelView);
                        break;

                    case "ChicagoSetting":
                        EditAbsoluteMinimumLevel(newValue);
                        break;

                    case "Voltage":
                        EditVoltage(newValue, SelectedFixtureModelView);
                        break;

                    // Cast rather than ToString, so a null description is stored as null.
                    case "FixtureDescription":
                        SelectedFixtureModelView.FixtureDescription = (string)newValue;
                        break;

                    case "JogTime":
                        EditJogTime(newValue);
                        break;

                    case "TimeToOff":
                        EditTimeToOff(newValue);
                        break;

                    case "Interlock":
                        EditInterlock(newValue);
                        break;

                    case "JogToLatchTime":
                        EditJogToLatchTime(newValue);
                        break;

                    case "PhaseControl":
                        EditPhaseControl(newValue, SelectedFixtureModelView);
                        break;

                    case "VoltageCompensation":
                        EditVoltageComp(newValue, SelectedFixtureModelView);
                        break;
                    case "Interface":
                        EditInterface(newValue, SelectedFixtureModelView);
                        break;
                    // Asks only when some assignment has its controller device activated. After
                    // consent the controller model changes and those devices are deactivated. The
                    // Where is deferred, so the foreach checks IsControllerDeviceActivated again
                    // after the new controller is set, and deactivates only the assignments still
                    // activated at that point.
                    case "IntegratedControl":
                        KeyValuePair<ModelInfo, string> kvp = (KeyValuePair<ModelInfo, string>)newValue;
                        IEnumerable<FixtureAssignmentModelView> associatedFixtureAssignments = SelectedFixtureModelView.AllFixtureAssignments.Where(p => p.IsControllerDeviceActivated);

                        if (AskConfirmationBeforeChangingController(associatedFixtureAssignments.Any()))
                        {
                            SelectedFixtureModelView.FixtureControllerModelInfo = kvp.Key;
                            
                            foreach (FixtureAssignmentModelView item in associatedFixtureAssignments)
                            {
                                item.AutoAssociatedControllerDevice.DeactivateDevice();
                            }
                        }
                        break;
                }
            }
            catch (PreValidationException preValidationException)
            {
                // A rejected edit on an empty-row fixture removes that fixture and clears the
                // selection. The message is shown when the error carries a code other than None or
                // when the fixture came from the empty row; a rejection coded None on an existing
                // fixture stays silent.
                if (isFixtureCreatedThroughEmptyRow)
                {
                    SelectedFixtureModelView.Delete();
                    SelectedFixtureModelView = null;
                }
                if (preValidationException.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.None || isFixtureCreatedThroughEmptyRow)
                {
                    MessageDialogService.ShowError(preValidationException.Message);
                }

            }
            catch (Exception ex)
            {
                // Any other exception, such as an InvalidCastException from an unexpected cell
                // value, is handled the same way but always shown.
                if (isFixtureCreatedThroughEmptyRow)
                {
                    SelectedFixtureModelView.Delete();
                    SelectedFixtureModelView = null;
                }
                MessageDialogService.ShowError(ex.Message);
            }

            // Cleared once the edit has been handled, so the flag covers only the edit that
            // created the fixture.
            isFixtureCreatedThroughEmptyRow = false;
        }

        /// <summary>
        /// Static, so it reaches the dialog service through the service locator instead of the
        /// instance's MessageDialogService. With false it returns true without a dialog.
        /// </summary>
        public static bool AskConfirmationBeforeChangingController(bool askConfirmation)
        {
            if (askConfirmation)
            {
                return Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowContinueCancel
                    (Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(I18NStringKey.EquipmentConfigurationIncompatible)) == CustomDialogResults.Continue;
            }

            return true;
        }
        /// <summary>
        /// Edits the lamp type 
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="selectedFixtureModelView"></param>
        protected void EditLampType(object newValue, FixtureModelView selectedFixtureModelView)
        {
            // Change the laod type if the fixture is created through empty row
            if (isFixtureCreatedThroughEmptyRow)
            {
                selectedFixtureModelView.LoadType = GetDefaultLoadTypeForLampType();
            }

            // newValue must be a boxed LampType, not a key-value pair. Only a sync-system-limit
            // rejection is shown here; other rejections go up to AssignModifiedFixtureProperty.
            try
            {
                selectedFixtureModelView.FixtureLampType = (LampType)newValue;
            }
            catch (PreValidationException preValidationException)
            {
                if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SyncSystemLimitErrorCode)
                {
                    MessageDialogService.ShowError(preValidationException.Message);
                }
                else
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// Checks whether the fixture is valid
        /// </summary>
        /// <param name="fixtureModelView"></param>
        /// <returns></returns>
        protected virtual bool IsValidFixture(ref FixtureModelView fixtureModelView, string columnIdentifier, object newValue)
        {
            // Returns false for an empty-row edit of the Ballast column, which creates nothing,
            // and when the fixture can't be created. Any other empty-row edit creates the fixture
            // before the edit is applied and sets isFixtureCreatedThroughEmptyRow. In the product
            // types checked, a LoadType edit creates the fixture with the chosen type; other
            // columns use AddNewFixture with DefaultLoadType.
            bool isValid = false;

            if (fixtureModelView == null)
            {
                //Ballast cell is editable
                if (columnIdentifier != "Ballast")
                {
                    if (columnIdentifier.Equals("LoadType") && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        //Load type is set before addition to avoid Min Low end validation error
                        LoadType loadType = ((KeyValuePair<string, LoadType>)newValue).Value;
                        fixtureModelView = ProjectModelView.GetInstance.AddNewFixtureModelView(loadType);
                        fixtureModelView.Voltage = ProjectModelView.SelectedLocationMostCommonVoltage;
                    }
                    else
                    {
                        fixtureModelView = AddNewFixture(true);
                    }
                    isValid = fixtureModelView != null;
                    isFixtureCreatedThroughEmptyRow = isValid;
                }
            }
            else
            {
                isValid = true;
            }

            return isValid;
        }


        /// <summary>
        /// Parses the value again as a ushort and writes it to every emitter for the four range
        /// properties; an unparsable value or an unknown name leaves the emitters unchanged. When
        /// the list has at least one emitter and the name is one of the four, each emitter raises
        /// IsCustomized and its parent area raises HasCustomizedLoads, even when parsing failed.
        /// The list must not be null.
        /// </summary>
        protected void UpdateEmitterProperties(string propertyName, object value, List<EmitterModelView> emitterModelView)
        {
            switch (propertyName)
            {
                case "HighEnd":
                    ushort updatedHighEnd = 0;
                    if (ushort.TryParse(Convert.ToString(value), out updatedHighEnd))
                    {
                        foreach (var emitter in emitterModelView)
                        {
                            emitter.HighEnd = updatedHighEnd;
                        }
                    }
                    break;
                case "LowEnd":
                    ushort updatedLowEnd = 0;
                    if (ushort.TryParse(Convert.ToString(value), out updatedLowEnd))
                    {
                        foreach (var emitter in emitterModelView)
                        {
                            emitter.LowEnd = updatedLowEnd;
                        }
                    }
                    break;
                case "PhysicalHighEnd":
                    ushort updatedPhysicalHighEnd = 0;
                    if (ushort.TryParse(Convert.ToString(value), out updatedPhysicalHighEnd))
                    {
                        foreach (var emitter in emitterModelView)
                        {
                            emitter.PhysicalHighEnd = updatedPhysicalHighEnd;
                        }
                    }
                    break;
                case "PhysicalLowEnd":
                    ushort updatedPhysicalLowEnd = 0;
                    if (ushort.TryParse(Convert.ToString(value), out updatedPhysicalLowEnd))
                    {
                        foreach (var emitter in emitterModelView)
                        {
                            emitter.PhysicalLowEnd = updatedPhysicalLowEnd;
                        }
                    }
                    break;
                default:
                    break;
            }
            if (emitterModelView.FirstOrDefault() != null)
            {
                if (propertyName == "LowEnd" || propertyName == "HighEnd" || propertyName == "PhysicalHighEnd" || propertyName == "PhysicalLowEnd")
                {
                    emitterModelView.ForEach(p => { p.OnPropertyChanged("IsCustomized"); p.ParentAreaModelView.OnPropertyChanged("HasCustomizedLoads"); });
                }
            }
        }

        /// <summary>
        /// Switch-leg counterpart of UpdateEmitterProperties, for HighEnd and LowEnd only; no
        /// change notifications are raised here.
        /// </summary>
        protected void UpdateSwitchLegProperties(string propertyName, object value, List<SwitchLegModelView> linkedSwitchLegs)
        {
            switch (propertyName)
            {
                case "HighEnd":
                    ushort updatedHighEnd = 0;
                    if (ushort.TryParse(Convert.ToString(value), out updatedHighEnd))
                    {
                        foreach (var switchLeg in linkedSwitchLegs)
                        {
                            switchLeg.HighEnd = updatedHighEnd;
                        }
                    }
                    break;
                case "LowEnd":
                    ushort updatedLowEnd = 0;
                    if (ushort.TryParse(Convert.ToString(value), out updatedLowEnd))
                    {
                        foreach (var switchLeg in linkedSwitchLegs)
                        {
                            switchLeg.LowEnd = updatedLowEnd;
                        }
                    }
                    break;
                 default:
                    break;
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Keeps the lamp types whose family list contains FixtureFamily.None, in enum order.
        /// </summary>
        private void InitializeLampType()
        {
            lampTypesCollection = new List<Enum>(); 
            foreach (LampType lampType in Enum.GetValues(typeof(LampType)).OfType<LampType>().Where(lampType => lampType.GetFamily().Contains(FixtureFamily.None)))
            {
                lampTypesCollection.Add(lampType);
            }
           
            
        }

        /// <summary>
        /// True when the fixture can currently hold more than one fixture and the new type cannot.
        /// The new type is judged with its default ballast interface, or with none if the
        /// calculator has no default. EditLoadType uses this result to bypass the smart-lamp
        /// property check.
        /// </summary>
        private bool IsLoadTypeChangingToSingleFixtureQty(LoadType newLoadType, FixtureModelView selectedFixtureModelView)
        {
            bool isChangedLoadTypeAllowingFixtureQtyGreaterThanOne = !selectedFixtureModelView.CanHaveSingleFixtureOnly;
            ModelInterfaceInfoPair typicalInterfaceForSelectedLoadType = BallastCalculator.GetDefaultBallastForLoadType(newLoadType);
            bool isNewLoadTypeOverridingFixtureQty = !FixtureModelView.CanAllowMultipleFixtures(newLoadType, typicalInterfaceForSelectedLoadType != null ? typicalInterfaceForSelectedLoadType.InterfaceModelInfo : null);

            return (isChangedLoadTypeAllowingFixtureQtyGreaterThanOne && isNewLoadTypeOverridingFixtureQty);
        }

        /// <summary>
        /// Keys are display strings sorted with AlphaNumericStringComparer. Two DimmingRangeType
        /// values with the same display string would make SortedList.Add throw an
        /// ArgumentException.
        /// </summary>
        private void IntializeDimmingRangesWithDisplayString()
        {
            dimmingRangeWihDisplayString = new SortedList<string, DimmingRangeType>(new AlphaNumericStringComparer());
            foreach (DimmingRangeType dimmingRangeType in Enum.GetValues(typeof(DimmingRangeType)).OfType<DimmingRangeType>())
            {
                dimmingRangeWihDisplayString.Add(dimmingRangeType.GetString(), dimmingRangeType);
            }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Any change to the user-defined collection makes the grid read FixturesCollectionView
        /// again and refreshes the warning text.
        /// </summary>
        private void UserDefinedFixturesModelViewCollection_PropertyChanged(PropertyChangeEventArgs e)
        {
            RaisePropertyChangedEvent("FixturesCollectionView");
            RefreshWarningMessage();
        }

        private void EditJogTime(object newValue)
        {
            // newValue must be a boxed float taken from JogTimeValues.
            float jogTime = (float)newValue;
            if (isFixtureCreatedThroughEmptyRow)
            {
                //Load type is set and isFixtureCreatedThroughEmptyRow flag is kept true to avoid processing the other things en New Fixture bring up
                //eg: multiple fixture qty creation and message dialog 
                SelectedFixtureModelView.LoadType = LoadType.QuickDALIDimming;
            }
            // The value is written only when it differs from the current one.
            if (SelectedFixtureModelView.JogTime != jogTime)
            {
                SelectedFixtureModelView.JogTime = jogTime;
            }
        }

        /// <summary>
        /// Same pattern as EditJogTime: an empty-row fixture first gets QuickDALIDimming, then the
        /// time is set only if it changed.
        /// </summary>
        private void EditTimeToOff(object newValue)
        {
            float timeToOff = (float)newValue;
            if (isFixtureCreatedThroughEmptyRow)
            {
                SelectedFixtureModelView.LoadType = LoadType.QuickDALIDimming;
            }
            if (SelectedFixtureModelView.TimeToOff != timeToOff)
            {
                SelectedFixtureModelView.TimeToOff = timeToOff;
            }
        }

        /// <summary>
        /// newValue is the InterlockDelay itself, unlike JogToLatchTime, which arrives as a
        /// display-string pair.
        /// </summary>
        private void EditInterlock(object newValue)
        {
            InterlockDelay interlock = (InterlockDelay)newValue;
            if (isFixtureCreatedThroughEmptyRow)
            {
                SelectedFixtureModelView.LoadType = LoadType.QuickDALIDimming;
            }
            if (SelectedFixtureModelView.InterlockDelay != interlock)
            {
                SelectedFixtureModelView.InterlockDelay = interlock;
            }
        }

        private void EditJogToLatchTime(object newValue)
        {
            JogToLatchTime jogToLatchTime = (((KeyValuePair<string, JogToLatchTime>)newValue).Value);
            if (isFixtureCreatedThroughEmptyRow)
            {
                SelectedFixtureModelView.LoadType = LoadType.QuickDALIDimming;
            }
            if (SelectedFixtureModelView.JogToLatchTime != jogToLatchTime)
            {
                SelectedFixtureModelView.JogToLatchTime = jogToLatchTime;
            }
        }

        /// <summary>
        /// Every JogToLatchTime except Deactivated, keyed by its localized display string from the
        /// I18NInformationAttribute and sorted alphanumerically; a repeated display string would
        /// make Add throw.
        /// </summary>
        private SortedList<string, JogToLatchTime> GetJogToLatchTimeWithDisplayString()
        {
            SortedList<string, JogToLatchTime> jogToLatchTimeWithDisplayString = new SortedList<string, JogToLatchTime>(new AlphaNumericStringComparer());
            foreach (JogToLatchTime jogToLatchTime in Enum.GetValues(typeof(JogToLatchTime)))
            {
                if (jogToLatchTime != JogToLatchTime.Deactivated)
                {
                    jogToLatchTimeWithDisplayString.Add(BelridorEnum.GetValueString(jogToLatchTime, typeof(I18NInformationAttribute)), jogToLatchTime);
                }
            }

            return jogToLatchTimeWithDisplayString;
        }


        #endregion

        #region Overridden methods of FixtureScheduleViewModelBase

        /// <summary>
        /// Drops the cached view so the next read builds a fresh one, and raises the change so
        /// bindings read it again.
        /// </summary>
        protected override void OnFixtureScheduleViewClosed(UICommunicationEventArgs eventArgs)
        {
            base.OnFixtureScheduleViewClosed(eventArgs);
            fixturesCollectionView = null;
            RaisePropertyChangedEvent("FixturesCollectionView");
        }

        /// <summary>
        /// Index within the filtered view, so hidden fixtures don't count; -1 when fmv is not in
        /// the view.
        /// </summary>
        protected override int GetIndex(FixtureModelView fmv)
        {
            return FixturesCollectionView.IndexOf(fmv);
        }

        /// <summary>
        /// True with no selection. Otherwise true only when the fixture has ballast info with an
        /// inner BallastInfo, and BallastCalculator reports ZeroPointOne dimming as supported for that
        /// load type and ballast Id.
        /// </summary>
        protected virtual bool IsZeroPointOneSupported()
        {
            return (SelectedFixtureModelView == null || ((SelectedFixtureModelView.BallastInfo != null)
                && (SelectedFixtureModelView.BallastInfo.BallastInfo != null)
                && BallastCalculator.IsDimmingRangeSupported(SelectedFixtureModelView.LoadType, SelectedFixtureModelView.BallastInfo.BallastInfo.Id, DimmingRangeType.ZeroPointOne)));
        }

        /// <summary>
        /// Removes a fixture that an empty-row edit created but couldn't fill; here it is a plain
        /// Delete, and being virtual it can be replaced.
        /// </summary>
        protected virtual void DeleteFixtureOnNewCreation(FixtureModelView fixtureModelView)
        {
            fixtureModelView.Delete();
        }

        /// <summary>
        /// Load type given to an empty-row fixture before its lamp type is set.
        /// </summary>
        protected virtual LoadType GetDefaultLoadTypeForLampType()
        {
            return LoadType.Fluorescent;
        }

        /// <summary>
        /// Fluorescent unless the range is ZeroPointOne and LoadTypesWithDisplayString offers the
        /// white-tune type searched for. FirstOrDefault returns the default pair when that type is
        /// absent, and the Equals check treats the default pair as not found. So ZeroPointOne with that
        /// type listed gives it, and ZeroPointOne without it gives Fluorescent.
        /// </summary>
        protected virtual LoadType GetDefaultLoadTypeForDimmingRange(DimmingRangeType dimmingRange)
        {
            LoadType loadType = LoadType.Fluorescent;
            if (dimmingRange == DimmingRangeType.ZeroPointOne)
            {
                KeyValuePair<string, LoadType> loadTypeKV = LoadTypesWithDisplayString.FirstOrDefault<KeyValuePair<string, LoadType>>(kv => kv.Value == LoadType.LumarisWhiteTune);
                if (!loadTypeKV.Equals(default(KeyValuePair<string, LoadType>)))
                {
                    loadType = loadTypeKV.Value;
                }
            }
            return loadType;
        }

        #endregion
    }
}
