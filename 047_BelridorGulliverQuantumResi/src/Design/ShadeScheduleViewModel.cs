/*
 * Drives the shade schedule grid for the area picked in the design tree. It holds the selected
 * area and shade group, exposes the commands the view binds to, and turns grid cell edits into
 * changes on ShadeGroupModelView objects. An edit on the empty new row first creates a group, then
 * applies the typed value, and deletes that group again if the value fails validation. When the
 * product supports auto assignment, adds, pastes and new-row creation run through
 * QuantumResiUtilities.AddDeviceToNextProcessor, and validation errors are rethrown rather than
 * shown. Cut, copy, paste and duplicate share the singleton Clipboard keyed by UIContext, and most
 * changes publish UI communication events so the link and remote-assign screens refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Data;

using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Denotes the view model part of the Shade schedule view.
    /// </summary>
    public class ShadeScheduleViewModel : ShadeViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        #region Fields

        
        /// <summary>
        /// Set only from OnSelectedAreaChanged, through the private property setter. Every add,
        /// paste, duplicate and new-row creation works on this area, and PasteShadeGroup does
        /// nothing while it is null.
        /// </summary>
        private ModelViews.AreaModelView selectedAreaModelView;
        private const int IndexOfCellForFocusOnRowAdded = 2;

        /// <summary>
        /// Backing field for SelectedModelView. While it is non-null, this instance listens to its
        /// AssociatedZoneModelViewCollection, so any replacement must go through the property
        /// setter, which moves that listener.
        /// </summary>
        private ShadeGroupModelView selectedModelView;
        /// <summary>
        /// Mirrors the zone count of the selected group. It is refreshed by the collection
        /// listener, by the ShadeQuantity edit, by adds and by the toggle event, so it can briefly
        /// hold a requested count before the real one is known.
        /// </summary>
        private int selectedShadeGroupShadeCount;
        /// <summary>
        /// Lazily built by the SideChannelTypes property and then kept, so every binding sees the
        /// same list instance.
        /// </summary>
        private List<SideChannelTypes> sideChannelTypes;
        /// <summary>
        /// Lazily filled by the TopTreatments property from the supported treatments and reused
        /// afterwards.
        /// </summary>
        private List<TopTreatment> topTreatments;
        private bool isLeaf;
        private bool showWarning;
        /// <summary>
        /// Built on first read of CustomizeColumnDefineShadeGroupsPreferences and never rebuilt for
        /// the life of this instance.
        /// </summary>
        private Dictionary<PreferenceInfoType, GlobalPreferenceModelView> customizeColumnDefineShadeGroupsPreferences;
        private const ushort DefaultShadesCount = 1;
        /// <summary>
        /// Starts at 1 so that the add command can run before the user types a count. Null means
        /// the count box holds no valid number, which disables adding and shows a validation
        /// message.
        /// </summary>
        private Nullable<ushort> shadesCount = 1;

        #endregion Fields

        #region Constructors

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// The command properties stay null until ConfigureCommands assigns them, which is why
        /// several call sites check for null before use. Those cast to
        /// DelegateCommand&lt;object&gt; rely on ConfigureCommands creating them with that type.
        /// </summary>
        public ICommand AddNewShadeGroupCommand
        {
            get;
            private set;
        }
        
        public ICommand DeleteShadeGroupCommand
        {
            get;
            private set;
        }

        public ICommand ModifyShadeGroupCommand
        {
            get;
            private set;
        }

        public ICommand CutShadeGroupCommand
        {
            get;
            private set;
        }

        public ICommand CopyShadeGroupCommand
        {
            get;
            private set;
        }

        public ICommand PasteShadeGroupCommand
        {
            get;
            private set;
        }

        public ICommand DuplicateShadeGroupCommand
        {
            get;
            private set;
        }

        public ICommand CustomSortingCommand
        {
            get;
            private set;
        }

        public ICommand AutoAssignPowerSupplyToShadeCommand
        {
            get;
            private set;
        }

        public ICommand ToggleShadeViewsCommand
        {
            get;
            private set;
        }

        public ICommand UpdateWindowWidthsCommand
        {
            get;
            private set;
        }

        public ICommand ShowWarningMessageCommand
        {
            get;
            private set;
        }

        public ICommand HideWarningMessageCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the domain model view.
        /// </summary>
        /// <value>The domain model view.</value>
        public DomainModelView DomainModelView => ProjectModelView.GetInstance.DomainModelView;

        /// <summary>
        /// Gets the facing directions for shades.
        /// </summary>
        public FacadeModelViewCollection ShadeFacingDirectionTypes => DomainModelView.FacadeModelViewCollection;

        /// <summary>
        /// Exposed separately from SelectedModelView so the view can show a shade count that
        /// follows zone additions and removals without rebinding to the group. It raises a change
        /// only when the value actually differs.
        /// </summary>
        public int SelectedShadeGroupShadeCount
        {
            get
            {
                return this.selectedShadeGroupShadeCount; 
            }

            set
            {
                if (selectedShadeGroupShadeCount != value)
                {
                    this.selectedShadeGroupShadeCount = value;
                    RaisePropertyChangedEvent("SelectedShadeGroupShadeCount");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected model view.
        /// </summary>
        /// <value>The selected model view.</value>
        public ShadeGroupModelView SelectedModelView
        {
            get
            {
                return this.selectedModelView;
            }

            // The order matters here. The listener on the old group's zone collection is removed
            // before the field changes, command states are refreshed once the new selection is
            // visible, the count is taken, and only then is the listener attached to the new
            // group. Setting the same instance again does nothing.
            set
            {
                if (selectedModelView != value)
                {
                    //Unsubcribe for event like big as a "House"...
                    if (selectedModelView != null)
                    {
                        RemoveCollectionChangeListener(selectedModelView.AssociatedZoneModelViewCollection, AssociatedZoneModelViewCollection_CollectionChanged);
                    }

                    selectedModelView = value;
                    RaisePropertyChangedEvent("SelectedModelView");

                    ((DelegateCommand<object>)CutShadeGroupCommand).RaiseCanExecuteChanged();
                    ((DelegateCommand<object>)DeleteShadeGroupCommand).RaiseCanExecuteChanged();
                    RaiseCanExecuteChanged<object>(CopyShadeGroupCommand);
                    RaiseCanExecuteChanged<object>(OpenWhereProgrammedWindowCommand);

                    // The edit-options command is executed only when it exists, so that the edit
                    // menu can recompute from GetEditOptions for the new selection.
                    if (ChangeEditOptionsCommand != null)
                    {
                        ((DelegateCommand<object>)ChangeEditOptionsCommand).Execute(null);
                    }

                    // A null selection resets the count to 0 and leaves no collection listener
                    // attached.
                    if (selectedModelView != null)
                    {
                        this.SelectedShadeGroupShadeCount = this.SelectedModelView.AssociatedZoneModelViewCollection.Count;
                        AddCollectionChangeListener(selectedModelView.AssociatedZoneModelViewCollection, AssociatedZoneModelViewCollection_CollectionChanged);
                    }

                    else
                    {
                        this.SelectedShadeGroupShadeCount = 0;
                    }
                }
            }
        }

        public Nullable<ushort> ShadesCount
        {
            get
            {
                return shadesCount;
            }

            // Each change re-queries AddNewShadeGroupCommand, because CanExecuteAddNewShade
            // depends only on whether this value is null. Clearing the count box therefore
            // disables the add button at once.
            set
            {
                if ((shadesCount != value))
                {
                    shadesCount = value;
                    OnPropertyChanged("ShadesCount");
                    RaiseCanExecuteChanged(AddNewShadeGroupCommand);
                }
            }
        }

        public int MaxShadesPerShadeGroup => 99;

        /// <summary>
        /// With a group selected, its own list of allowed group types is used. Otherwise the list
        /// is the distinct Technology values over every ShadeDetailInfo known to the
        /// ShadeTypeCalculator, rebuilt on each read.
        /// </summary>
        public ReadOnlyCollection<ShadeGroupType> ShadeGroupTypes => SelectedModelView != null ?
                        SelectedModelView.ShadeGroupTypes : new List<ShadeGroupType>(Singleton<ShadeTypeCalculator>.Instance.ShadeDetailInfos.Select(shade => shade.Technology).Distinct()).AsReadOnly();

        /// <summary>
        /// Gets the Project model view.
        /// </summary>
        public ProjectModelView ProjectModelView
        {
            get
            {
                return ModelViews.ProjectModelView.GetInstance;
            }
        }

        /// <summary>
        /// Gets or sets the selected area model view.
        /// </summary>
        /// <value>The selected area model view.</value>
        public AreaModelView SelectedAreaModelView
        {
            get
            {
                return this.selectedAreaModelView;
            }
            
            // Private, so that only the area-selection event handler can change the area this
            // screen edits.
            private set
            {
                if (selectedAreaModelView != value)
                {
                    selectedAreaModelView = value;
                    RaisePropertyChangedEvent("SelectedAreaModelView");
                }
            }
        }
        /// <summary>
        /// Created on first access and cached. Later changes to the supported treatments are not
        /// picked up by this instance.
        /// </summary>
        public List<TopTreatment> TopTreatments
        {
            get
            {
                if (topTreatments == null)
                {
                    topTreatments = new List<TopTreatment>();
                    topTreatments.AddRange(TopTreatmentExtenstionMethods.GetSupportedTopTreatments());
                }

                return topTreatments;
            }
        }

        /// <summary>
        /// Offers the three side-channel choices in a fixed order: Exists, NotExists, Default. The
        /// list is built once.
        /// </summary>
        public List<SideChannelTypes> SideChannelTypes
        {
            get
            {
                if (sideChannelTypes == null)
                {
                    sideChannelTypes = new List<SideChannelTypes>();
                    this.sideChannelTypes.Add(Belridor.Gulliver.DomainObjects.SideChannelTypes.Exists);
                    this.sideChannelTypes.Add(Belridor.Gulliver.DomainObjects.SideChannelTypes.NotExists);
                    this.sideChannelTypes.Add(Belridor.Gulliver.DomainObjects.SideChannelTypes.Default);
                }

                return sideChannelTypes;
            }
        }

        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Quantum, ProductType.AthenaMover, ProductType.AthenaInverted })]
        public bool ShowPowerSupplyComponents => true;

        /// <summary>
        /// Copied from the selected area in OnSelectedAreaChanged.
        /// </summary>
        public bool IsLeaf
        {
            get
            {
                return this.isLeaf;
            }

            set
            {
                if (this.isLeaf != value)
                {
                    this.isLeaf = value;
                    RaisePropertyChangedEvent("IsLeaf");
                }
            }
        }

        /// <summary>
        /// Capability flags that the grid can bind to. These are the defaults here, and subclasses
        /// may override them per product.
        /// </summary>
        public virtual bool IsShadeGroupNumberCustomizable => true;

        public virtual bool IsShadeNameSupported => false;

        public virtual bool IsPowerTypeSupported => false;

        public virtual bool IsCommunicationTypeCustomizable => false;

        public virtual bool IsFabricSelectionSupported => false;

        public virtual bool IsTopTreatmentSupported => false;

        public virtual bool IsSideChannelSupported => true;

        public virtual bool IsPowerSupplySupported => false;

        private ShadeType selectedShadeStyleType;
        /// <summary>
        /// Plain field-backed property with no change notification. Initialize sets it, and
        /// GetShadeType reads it when AddNewShadeInternal picks the type for a new group.
        /// </summary>
        public ShadeType SelectedShadeStyleType
        {
            get { return selectedShadeStyleType; }
            set { selectedShadeStyleType = value; }
        }

        public virtual bool IsMountTypeSupported => true;

        /// <summary>
        /// Maps each child preference of the CustomizeColumnDefineShadeGroups preference group to
        /// its cached GlobalPreferenceModelView. The key is the model view's Id cast through int to
        /// PreferenceInfoType. A repeated Id would make Dictionary.Add throw while the map is being
        /// built.
        /// </summary>
        public virtual Dictionary<PreferenceInfoType, GlobalPreferenceModelView> CustomizeColumnDefineShadeGroupsPreferences
        {
            get
            {
                if (customizeColumnDefineShadeGroupsPreferences == null)
                {
                    customizeColumnDefineShadeGroupsPreferences = new Dictionary<PreferenceInfoType, GlobalPreferenceModelView>();
                    PreferenceGroup customizeColumnDefineShadeGroupsPreferenceGroup = PreferenceGroup.Fetch(PreferenceEnumerations.PreferenceGroupType.CustomizeColumnDefineShadeGroups.Code);
                    foreach (GlobalPreference gPreference in customizeColumnDefineShadeGroupsPreferenceGroup.ChildGlobalPreference)
                    {
                        GlobalPreferenceModelView gPreferenceMV = ModelViewCache.GetModelView<GlobalPreferenceModelView>(gPreference);
                        customizeColumnDefineShadeGroupsPreferences.Add((PreferenceInfoType)(int)gPreferenceMV.Id, gPreferenceMV);
                    }
                }

                return customizeColumnDefineShadeGroupsPreferences;
            }
        }

        public bool ShowWarning
        {
            get
            {
                return this.showWarning;
            }

            set
            {
                if (this.showWarning != value)
                {
                    this.showWarning = value;
                    RaisePropertyChangedEvent("ShowWarning");
                }
            }
        }
        
        /// <summary>
        /// Calls Project.Fetch on every read instead of caching the flag.
        /// </summary>
        public bool IsShadeDrawingSupported => Project.Fetch().IsShadeDrawingModeSupported;

        /// <summary>
        /// Returns a fresh predicate each time. It checks only the first zone of the selected
        /// group, so it assumes a selected group has at least one zone.
        /// </summary>
        public Func<bool> CanShowPopup
        {
            get
            {
                return () =>
                {
                    return selectedModelView != null && selectedModelView.AssociatedZoneModelViewCollection[0].AssociatedShadeSwitchLeg.IsShadeDrawable;
                };
            }
        }
       #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// IDataErrorInfo member. Returning null reports no object-level error, so only the
        /// per-property indexer drives validation.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// IDataErrorInfo indexer that WPF binding queries by property name. An empty string means
        /// valid. Only ShadesCount is checked: a null count returns the localized placeholder
        /// message, and every other name is always valid.
        /// </summary>
        public string this[string textBoxName]
        {
            get
            {
                if (textBoxName == "ShadesCount")
                {
                    return ShadesCount.HasValue ? string.Empty : languageManager.GetString(I18NStringKey.RemoteModifier_PlaceHolder_ShadeCount, CultureInfo.CurrentCulture);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Initialize.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Removes the spaces from the default shade type's display name and parses the result
            // as a ShadeType member name. If parsing fails, Enum.TryParse writes the enum's
            // default value into the field.
            Enum.TryParse(ShadeGroup.DefaultShadeType.GetShadeName().Replace(" ", string.Empty), out selectedShadeStyleType);
        }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base commands are configured first, so base commands such as
            // OpenWhereProgrammedWindowCommand exist before this class's commands are created.
            base.ConfigureCommands();
            AddNewShadeGroupCommand = new DelegateCommand<object>(AddNewShade, CanExecuteAddNewShade);
            DeleteShadeGroupCommand = new DelegateCommand<object>(DeleteShadeGroup, this.CanExecuteDeleteShadeGroup);
            ModifyShadeGroupCommand = new DelegateCommand<DataGridCellArgs>(ModifyShadeGroup);
            // Cut, copy and duplicate share a single can-execute predicate, so all three turn on
            // and off together.
            CutShadeGroupCommand = new DelegateCommand<object>(CutShadeGroup, this.CanExecuteCutCopyDuplicateShadeGroup);
            PasteShadeGroupCommand = new DelegateCommand<object>(PasteShadeGroup, this.CanExecutePasteShadeGroup);
            CustomSortingCommand = new DelegateCommand<DataGridCustomSortCellArgs>(CustomSort);
            AutoAssignPowerSupplyToShadeCommand = new DelegateCommand<object>(AutoAssignPowerSupplyToShade);
            ToggleShadeViewsCommand = new DelegateCommand<object>(ToggleShadeViews);
            CopyShadeGroupCommand = new DelegateCommand<object>(CopyShadeGroup, this.CanExecuteCutCopyDuplicateShadeGroup);
            DuplicateShadeGroupCommand = new DelegateCommand<object>(DuplciateShadeGroup, this.CanExecuteCutCopyDuplicateShadeGroup);
            UpdateWindowWidthsCommand = new DelegateCommand<object>(UpdateWindowWidths);
            ShowWarningMessageCommand = new DelegateCommand<object>(ShowWarningMessage);
            HideWarningMessageCommand = new DelegateCommand<object>(HideWarningMessage);
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Area selection is taken only from the Design context and only when the payload is an
            // AreaModelView. Clipboard clear, cut, copy and paste are accepted only for this view
            // model's own UIContext. The toggle subscription has no filter, so it also receives
            // the ToggleShadeView event this class publishes itself.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSelectedAreaChanged, args => args.UIContext == UIContext.Design && args.Data is AreaModelView, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardClear, UICommunicationType.ClearClipboard, args => args.UIContext == this.UIContext, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnShadeScheduleViewActive, QuantumResiUICommunicationType.ToggleShadeView, null, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCutShadeGroup, QuantumResiUICommunicationType.CutObject, args => args.UIContext == this.UIContext, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCopyShadeGroup, QuantumResiUICommunicationType.CopyObject, args => args.UIContext == this.UIContext, false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPasteShadeGroup, QuantumResiUICommunicationType.PasteObject, args => args.UIContext == this.UIContext, false);
        }

        /// <summary>
        /// Builds the edit menu flags: Cut and Copy need a selected group, while Paste and
        /// Duplicate follow their commands' CanExecute. For example, with no selection but a copied
        /// group on this context's clipboard, the result is Paste only.
        /// </summary>
        protected override EditOption GetEditOptions()
        {
            var editOptions = EditOption.None;

            if (SelectedModelView != null)
            {
                editOptions = EditOption.Cut | EditOption.Copy;
            }

            if (PasteShadeGroupCommand.CanExecute(null))
            {
                editOptions = editOptions | EditOption.Paste;
            }

            if (DuplicateShadeGroupCommand.CanExecute(null))
            {
                editOptions = editOptions | EditOption.Duplicate;
            }

            return editOptions;
        }

        #endregion Protected Methods

        #region Private Methods
        /// <summary>
        /// Hides the warning message.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void HideWarningMessage(object obj)
        {
        }

        /// <summary>
        /// Shows the warning message.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ShowWarningMessage(object parameter)
        {
        }

        /// <summary>
        /// Decides whether a fixture change should be confirmed first. This applies only when the
        /// group's first switch leg is drawable and its first window width is nonzero. It then
        /// returns true if the new value is text, if the new fixture is not drawable, or if the
        /// current fixture is hardwired and the new one uses GHOST communication.
        /// </summary>
        private bool IsShadeTemplateAffectingDrawState(DataGridCellArgs parameter)
        {
            ShadeGroupModelView selectedShadeGroupModelView = parameter.DataContext as ShadeGroupModelView;
            if (selectedShadeGroupModelView != null
                && selectedShadeGroupModelView.AssociatedZoneModelViewCollection[0].AssociatedShadeSwitchLeg.WindowWidths[0] != 0
                && selectedShadeGroupModelView.AssociatedZoneModelViewCollection[0].AssociatedShadeSwitchLeg.IsShadeDrawable)
            {
                ShadeFixtureModelView newShadeFixture = parameter.NewValue as ShadeFixtureModelView;
                ShadeFixtureModelView assignedShadeFixture = selectedShadeGroupModelView.AssignedFixtureModelView as ShadeFixtureModelView;

                if (parameter.NewValue is string
                    || !newShadeFixture.IsShadeDrawable
                    || (assignedShadeFixture.ShadeCommunicationType == ShadeCommunicationType.HardWired && newShadeFixture.ShadeCommunicationType == ShadeCommunicationType.GHOST))
                {
                    return true;
                }
            }

            return false;
        }

       /// <summary>
       /// Determines whether this instance [can open where programmed window].
       /// </summary>
       /// <param name="parameter">The parameter.</param>
       /// <returns>
       ///   <c>true</c> if this instance [can open where programmed window]; otherwise, <c>false</c>.
       /// </returns>
        protected override bool CanOpenWhereProgrammedWindow(object parameter)
        {
            // Requires a selected group on top of the base rule, because OpenWhereProgrammedWindow
            // passes that group on instead of the command parameter.
            return base.CanOpenWhereProgrammedWindow(parameter) && this.SelectedModelView != null;
        }

        /// <summary>
        /// Opens the where programmed window.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected override void OpenWhereProgrammedWindow(object parameter)
        {
            base.OpenWhereProgrammedWindow(this.SelectedModelView);
        }

        /// <summary>
        /// With auto assignment, the whole add is handed to AddDeviceToNextProcessor as a callback.
        /// Any PreValidationException that AddNewShadeInternal rethrows in that mode then reaches
        /// that wrapper, not the user.
        /// </summary>
        private void AddNewShade(object parameter)
        {
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
            {
                QuantumResiUtilities.AddDeviceToNextProcessor(new Action(AddNewShadeInternal));
                return;
            }

            AddNewShadeInternal();
        }

        /// <summary>
        /// Adds the new shade.
        /// </summary>
        private void AddNewShadeInternal()
        {
            try
            {
                if (SelectedAreaModelView != null)
                {
                    // When the area is flagged as excluded, the user is asked to confirm, and
                    // declining aborts the add before anything is created.
                    if (SelectedAreaModelView.IsAreaExcludedFromVue())
                    {
                        if (!ExcludedAreaFromVueHelper.GetUserResponse())
                        {
                            return;
                        }
                    }

                    ShadeType shadeType = GetShadeType();

                    // Checks link capacity for the full requested count before the group is
                    // created, so a full link stops the add with no partly built group. It reads
                    // ShadesCount.Value, which relies on the add command being disabled while the
                    // count is null.
                    if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                    {
                        QuantumResiUtilities.ValidateLinkAvailabilityForShades(SelectedAreaModelView, ShadesCount.Value, shadeType, Singleton<ShadeTypeCalculator>.Instance.GetShadeCommunicationTypes(shadeType.GetShadeName()).FirstOrDefault());
                    }

                    // Wood blinds are always created with wood fabric. Every other type gets the
                    // default fabric of AddNewShadeGroupModelView.
                    ShadeGroupModelView selectedShadeGroup = shadeType == ShadeType.WoodBlind
                        ? SelectedAreaModelView.AddNewShadeGroupModelView(shadeType, FabricType.Wood_Slats)
                        : SelectedAreaModelView.AddNewShadeGroupModelView(shadeType);

                    // Calls AddNewShadeAndAssign once per requested shade. For example,
                    // ShadesCount = 3 runs it with i = 1, 2, 3. The lifted comparison with a null
                    // count is false, so no shade is added then.
                    int i = 1;
                    while (i <= ShadesCount)
                    {
                        selectedShadeGroup.AddNewShadeAndAssign();
                        i += 1;
                    }

                    // The new shades change values the grid derives from the group, such as
                    // fabric, drive and controlling processor. These notifications make the cells
                    // re-read them.
                    selectedShadeGroup.OnPropertyChanged(DomainConstants.GetPropertyName<ShadeGroupModelView>(view => view.SortedFabricTypes));
                    selectedShadeGroup.OnPropertyChanged(DomainConstants.GetPropertyName<ShadeGroupModelView>(view => view.Fabric));
                    selectedShadeGroup.OnPropertyChanged(DomainConstants.GetPropertyName<ShadeGroupModelView>(view => view.DriveTypes));
                    selectedShadeGroup.OnPropertyChanged(DomainConstants.GetPropertyName<ShadeGroupModelView>(view => view.DriveType));
                    selectedShadeGroup.OnPropertyChanged(DomainConstants.GetPropertyName<ShadeGroupModelView>(view => view.ControllingProcessor));

                    // Products using power supply devices: notify the AssociatedZone of the power supply output to update the Remote Assign Screen values.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() &&
                        selectedShadeGroup.AssociatedZoneModelViewCollection[0].AssociatedShadeSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView.PowerSupplyOutputAssignedTo != null)
                    {
                        selectedShadeGroup.AssociatedZoneModelViewCollection[0].AssociatedShadeSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView.PowerSupplyOutputAssignedTo.OnPropertyChanged(DomainConstants.GetPropertyName<SwitchLegModelView>(view => view.AssociatedZone));
                    }
                    // The count is taken from the collection instead of ShadesCount, so the
                    // display shows what was actually created.
                    SelectedShadeGroupShadeCount = selectedShadeGroup.AssociatedZoneModelViewCollection.Count;
                    // Informs the link-assignment screen of the new shades, then this context that
                    // processor links may have changed.
                    RaiseNewShadeAddedEvent();
                    RaiseProcessorLinkUpdateEvent();

                    // Delete, cut and copy availability is re-queried because the grid contents
                    // have just changed.
                    if (DeleteShadeGroupCommand != null)
                    {
                        ((DelegateCommand<object>)DeleteShadeGroupCommand).RaiseCanExecuteChanged();
                    }

                    if (CutShadeGroupCommand != null)
                    {
                        ((DelegateCommand<object>)CutShadeGroupCommand).RaiseCanExecuteChanged();
                    }

                    RaiseCanExecuteChanged<object>(CopyShadeGroupCommand);
                }
            }
            catch (PreValidationException preException)
            {
                //Ghost supressing errors if Link filled/Full. Auto link.
                if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                {
                    throw;
                }

                // Reached only when auto assignment is off, so the validation message is shown to
                // the user directly.
                MessageDialogService.ShowError(preException.Message);
            }
        }

        /// <summary>
        /// Deletes the shade group.
        /// </summary>
        /// <param name="deletedShadeGroupModelView">The deleted shade group.</param>
        private void DeleteShadeGroup(object deletedShadeGroupModelView)
        {
            ShadeGroupModelView deletedShadeGroup = deletedShadeGroupModelView as ShadeGroupModelView;
            // Nothing happens unless the argument is a ShadeGroupModelView and the user confirms
            // the delete prompt.
            if ((deletedShadeGroup != null) && this.CheckIfShadeCanBeDeleted(deletedShadeGroup))
            {
                try
                {
                    // The activated state is read before Delete so that it reflects the group as
                    // it was before removal. The ActivatedShadeStateChanged event is published
                    // only when a deleted group was activated.
                    bool isActivated = false;

                    if (deletedShadeGroup.IsActivated)
                    {
                        isActivated = true;
                    }

                    deletedShadeGroup.Delete();
                    // Published after a successful Delete only. A PreValidationException from
                    // Delete skips both events and shows its message instead.
                    RaiseProcessorLinkUpdateEvent();

                    if (isActivated)
                    {
                        UICommunicationEventArgs activatedShadeEventArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.ActivatedShadeStateChanged);
                        EventMessenger.PublishUICommunicationEvent(activatedShadeEventArgs);
                    }
                }
                catch (PreValidationException preException)
                {
                    MessageDialogService.ShowError(preException.Message);
                }
            }
        }

        /// <summary>
        /// Checks if shade can be deleted.
        /// </summary>
        /// <param name="deletedShadeGroupModelView">The deleted shade group model view.</param>
        /// <returns>Whether shade can be deleted.</returns>
        private bool CheckIfShadeCanBeDeleted(ShadeGroupModelView deletedShadeGroupModelView)
        {
            // Shows a Delete/Cancel prompt with the group's name. Only the Delete result counts as
            // consent, so closing or cancelling the dialog returns false.
            return (MessageDialogService.ShowDeleteCancel(
                        languageManager.GetString(I18NStringKey.RemoteModifier_DeleteShadeGroupMessage, deletedShadeGroupModelView.Name),
                        CustomDialogProminentButton.Delete)
                    == CustomDialogResults.Delete);
        }

        /// <summary>
        /// Updates the window widths.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void UpdateWindowWidths(object parameter)
        {
            // The parameter is expected to be a three-item list: [0] the typed width text, [1] the
            // switch-leg index as text, and [2] the owning ShadeGroupModelView. Any other argument
            // is ignored.
            if ((parameter != null) && (parameter is List<object>))
            {
                List<object> cellArgsValueList = parameter as List<object>;
                double windowWidthValue = -1;

                try
                {
                    // Fixes SG_00027475
                    if (string.IsNullOrWhiteSpace(cellArgsValueList[0].ToString()))
                    {
                        windowWidthValue = 0;
                    }
                    else
                    {
                        if (!double.TryParse(cellArgsValueList[0].ToString(), out windowWidthValue))
                        {
                            throw new PreValidationException(I18NStringKey.SwitchLeg_InvalidWindowWidth);
                        }

                        if (windowWidthValue != 0)
                        {
                            I18NStringKey windowWidthStringKey = DomainObjectUtilities.GetShadeSwitchlegWindowWidthValidationWarningStringKey(windowWidthValue); // SG_00027475

                            if (windowWidthStringKey != null)
                            {
                                throw new PreValidationException(windowWidthStringKey);
                            }
                        }
                    }

                    // The index is parsed with int.Parse, so it must be integer text.
                    int switchLegIndex = int.Parse(cellArgsValueList[1].ToString());
                    ShadeGroupModelView mv = cellArgsValueList[2] as ShadeGroupModelView;

                    if (mv != null)
                    {
                        // Fixes SG_00027475
                        if (!string.IsNullOrWhiteSpace(cellArgsValueList[0].ToString()) || mv.WindowWidths[switchLegIndex].HasValue)
                        {
                            mv.UpdateWindowWidths(switchLegIndex, windowWidthValue);
                        }
                    }
                }
                catch (PreValidationException preException)
                {
                    MessageDialogService.ShowError(preException.Message);
                }
            }
        }

        /// <summary>
        /// Modifies the shade group.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ModifyShadeGroup(DataGridCellArgs parameter)
        {
            // Starts false and becomes true only when this edit created the group from the grid's
            // empty row. Every validation failure below deletes the group again when it is true,
            // so that a rejected first entry leaves no stray group.
            bool isNewShadeCreatedThroughEmptyRow = false;
            ShadeGroupModelView shadeGroup = parameter.DataContext as ShadeGroupModelView;
            string propertyPath = parameter.ColumnIdentifier;
            object propertyNewValue = parameter.NewValue;

            //Logic to add new shade from empty row.
            if (shadeGroup == null)
            {
                if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                {
                    Tuple<ShadeGroupModelView, bool> metaData = QuantumResiUtilities.AddDeviceToNextProcessor<Tuple<ShadeGroupModelView, bool>>(new Func<string, object, bool, Tuple<ShadeGroupModelView, bool>>(ModifyShadeGroupInternal), propertyPath, propertyNewValue, isNewShadeCreatedThroughEmptyRow);
                    shadeGroup = metaData?.Item1;
                    // A null tuple, such as after the user declines the excluded-area prompt,
                    // leaves shadeGroup null and skips the rest of the method.
                    isNewShadeCreatedThroughEmptyRow = metaData?.Item2 ?? default;
                }
                else
                {                    
                    Tuple<ShadeGroupModelView, bool> metaData = ModifyShadeGroupInternal(parameter.ColumnIdentifier, parameter.NewValue, isNewShadeCreatedThroughEmptyRow: isNewShadeCreatedThroughEmptyRow);
                    shadeGroup = metaData?.Item1;
                    isNewShadeCreatedThroughEmptyRow = metaData?.Item2 ?? default;
                }
            }

            if (shadeGroup != null)
            {
                // Zone count taken before any change. The finally block compares against it to
                // publish ProcessorLinkUpdated only when the shade count really changed, including
                // after errors.
                int? zoneCountBeforeExceptionOccurs = shadeGroup.AssociatedZoneModelViewCollection?.Count;
                try
                {
                    ShadeType shadeType = ShadeType.Default;
                    switch (propertyPath)
                    {
                        case "ShadeGroupNumber":
                            uint newShadeGroupNumber;
                            // Negative or non-numeric text fails uint.TryParse, so the user sees
                            // the minimum-group-number message and a just-created group is
                            // removed.
                            if (!uint.TryParse(propertyNewValue.ToString(), out  newShadeGroupNumber))
                            {
                                if (isNewShadeCreatedThroughEmptyRow)
                                {
                                    shadeGroup.Delete();
                                }
                                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.RemoteModifier_ValidationError_MinimumGroupNumberText));
                                return;
                            }
                            shadeGroup.ShadeGroupNumber = newShadeGroupNumber;
                            break;
                        case "ShadeGroupName":
                            shadeGroup.Name = propertyNewValue.ToString();
                            break;
                        case "ShadeType":
                            ShadeDetailInfo newShadeDetails = (ShadeDetailInfo)propertyNewValue;
                            // The type changes only when the picked detail names a different
                            // shade. The ShadeType is resolved from the detail's technology, type
                            // and communication type before ChangeShadeTypeForGroup applies it,
                            // which may first ask to convert the whole project.
                            if (newShadeDetails.ShadeTypeString != shadeGroup.ShadeType.GetShadeName())
                            {
                                shadeType = Singleton<ShadeTypeCalculator>.Instance.GetShadeType(newShadeDetails.Technology, newShadeDetails.ShadeType, newShadeDetails.ShadeCommunicationType);
                                if (ChangeShadeTypeForGroup(shadeGroup, shadeType))
                                {
                                    shadeGroup.ShadeDetailInfo = newShadeDetails;
                                }
                            }
                            break;
                        case "ShadeGroup": // Shade group/technology
                            ShadeGroupType newShadeGroupType = (ShadeGroupType)propertyNewValue;
                            // Changing technology keeps the fixture's current shade name and takes
                            // the first ShadeType the calculator lists for that name under the new
                            // group type.
                            if (shadeGroup.ShadeType.GetShadeGroupTypeForShadeType() != newShadeGroupType)
                            {
                                shadeType = Singleton<ShadeTypeCalculator>.Instance.GetShadeTypes(((ShadeFixtureModelView)shadeGroup.AssignedFixtureModelView).ShadeDetailInfo.ShadeTypeString, newShadeGroupType).First();
                                ChangeShadeTypeForGroup(shadeGroup, shadeType);
                            }
                            break;
                        case "ShadeQuantity":
                            //Unsubcribe it to get performact gain
                            if (selectedModelView != null)
                            {
                                RemoveCollectionChangeListener(selectedModelView.AssociatedZoneModelViewCollection, AssociatedZoneModelViewCollection_CollectionChanged);
                            }

                            uint quantity;
                            //Verifing for any Input Errors for Shade Quantity in EditView DataGrid.
                            if (!UInt32.TryParse(propertyNewValue.ToString(), out quantity) || quantity == 0)
                            {
                                if (isNewShadeCreatedThroughEmptyRow)
                                {
                                    shadeGroup.Delete();
                                }
                                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ShadeGroup_WarningMessageForShadeQuantity, languageManager.GetString(I18NStringKey.GeneralConstructs_ShadeLower).ToLower()));
                                if (selectedModelView != null)
                                {
                                    AddCollectionChangeListener(selectedModelView.AssociatedZoneModelViewCollection, AssociatedZoneModelViewCollection_CollectionChanged);
                                }
                                return;
                            }

                            // Reducing the count asks first. For example, a group with 5 shades
                            // edited to 3 shows the excess-shades Yes/No prompt, and any answer
                            // other than Yes leaves the group unchanged.
                            if (shadeGroup.AssociatedZoneModelViewCollection.Count > quantity)
                            {
                                var result = MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ExcessShadesMessage), CustomDialogIcons.Question);
                                if (result != CustomDialogResults.Yes)
                                {
                                    if (selectedModelView != null)
                                    {
                                        AddCollectionChangeListener(selectedModelView.AssociatedZoneModelViewCollection, AssociatedZoneModelViewCollection_CollectionChanged);
                                    }
                                    return;
                                }
                            }

                            // The requested count is shown right away, then replaced by the actual
                            // collection count once UpdateShadeCount has run, since the two may
                            // differ.
                            SelectedShadeGroupShadeCount = (int)quantity;
                            shadeGroup.UpdateShadeCount(quantity);
                            SelectedShadeGroupShadeCount = shadeGroup.AssociatedZoneModelViewCollection.Count;
                            if (selectedModelView != null)
                            {
                                AddCollectionChangeListener(selectedModelView.AssociatedZoneModelViewCollection, AssociatedZoneModelViewCollection_CollectionChanged);
                            }

                            RaiseNewShadeAddedEvent();

                            break;
                        case "ShadeCommunicationType":
                            // A bool value is ignored and ends the edit without changes.
                            if (parameter.NewValue is bool)
                            {
                                return;
                            }
                            else
                            {
                                if ((ShadeCommunicationType)propertyNewValue != shadeGroup.ShadeCommunicationType)
                                {
                                    ShadeCommunicationType shadeCommunicationType = (ShadeCommunicationType)propertyNewValue;

                                    // The controllers are collected before the change, because
                                    // changing the communication type can change which devices the
                                    // zones are assigned to.
                                    List<DeviceModelViewBase> controllersToUpdate = new List<DeviceModelViewBase>();
                                    foreach (ShadeZoneModelView zoneModelView in shadeGroup.AssociatedZoneModelViewCollection)
                                    {
                                        controllersToUpdate.Add(zoneModelView.AssociatedShadeSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView);
                                    }

                                    ShadeFixtureModelView shadeFixtureModelView = (ShadeFixtureModelView)shadeGroup.AssignedFixtureModelView;
                                    // If the calculator maps the fixture's group and shade type
                                    // under the new communication type back to the same ShadeType,
                                    // only the communication type is set. Otherwise the first
                                    // ShadeType listed for the fixture's shade name under that
                                    // communication type is passed to
                                    // ChangeShadeCommunicationType, which handles the invalid-type
                                    // prompt.
                                    if (shadeFixtureModelView.ShadeType == (Singleton<ShadeTypeCalculator>.Instance.GetShadeType(shadeFixtureModelView.ShadeGroupType, shadeFixtureModelView.ShadeType, shadeCommunicationType)))
                                    {
                                        shadeGroup.ShadeCommunicationType = shadeCommunicationType;
                                    }
                                    else
                                    {
                                        //Setting default shade combination
                                        shadeType = Singleton<ShadeTypeCalculator>.Instance.GetShadeTypes(shadeFixtureModelView.ShadeDetailInfo.ShadeTypeString, shadeCommunicationType).First();
                                        ChangeShadeCommunicationType(shadeGroup, shadeCommunicationType, shadeType);                                       
                                    }

                                    // Controllers that are not on a link get a ModelInfo change
                                    // notification, so their displayed model can refresh.
                                    foreach (var controller in controllersToUpdate)
                                        if (!controller.IsAssignedToLink)
                                            controller.OnPropertyChanged(DomainConstants.GetPropertyName<DeviceModelViewBase>(mv => mv.ModelInfo));
                                }
                                // Raised for every non-bool communication-type edit, including one
                                // that picks the current value.
                                SelectedAreaModelView.OnPropertyChanged("EnclosureModelViewCollection");

                                break;
                            }
                        case "PowerType":
                            if ((PowerType)propertyNewValue != shadeGroup.PowerType)
                            {
                                shadeGroup.PowerType = (PowerType)propertyNewValue;
                            }
                            break;
                        case "FabricSelection":
                            var selectedFabric = (KeyValuePair<FabricType, string>)propertyNewValue;
                            if (selectedFabric.Key != shadeGroup.Fabric)
                            {
                                shadeGroup.Fabric = selectedFabric.Key;
                            }
                            break;
                        case "ShadeTemplate":
                            // The fixture is compared with the first zone's current assignment. A
                            // text value counts as a change only when the current fixture is
                            // user-defined. A text value also casts to null in the assignments
                            // below.
                            if (IsShadeFixtureValueChanged(((ShadeZoneModelView)shadeGroup.AssociatedZoneModelViewCollection[0]).AssociatedShadeSwitchLeg.FixtureAssignmentModelView, propertyNewValue))
                            {
                                // A change that would affect drawing needs Continue in the warning
                                // dialog. Any other answer keeps the current fixture.
                                if (IsShadeTemplateAffectingDrawState(parameter))
                                {
                                    if (MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.ChangeShadeDrawabilityMessageTitle), languageManager.GetString(I18NStringKey.ChangeShadeDrawabilityMessageText), CustomDialogProminentButton.Continue, CustomDialogIcons.Warning) == CustomDialogResults.Continue)
                                    {
                                        shadeGroup.AssignedFixtureModelView = propertyNewValue as FixtureModelView;                                      
                                    }
                                }
                                else
                                {
                                    shadeGroup.AssignedFixtureModelView = propertyNewValue as FixtureModelView;
                                }
                            }
                            break;
                        case "FabricType":
                            // FabricType and TopTreatment are applied here only for existing rows.
                            // For a new row, TopTreatment is set by the second switch instead.
                            if (!isNewShadeCreatedThroughEmptyRow)
                            {
                                var newFabric = (KeyValuePair<FabricType, string>)propertyNewValue;
                                if (newFabric.Key != shadeGroup.Fabric)
                                {
                                    shadeGroup.Fabric = newFabric.Key;
                                }
                            }
                            break;
                        case "TopTreatment":
                            if (!isNewShadeCreatedThroughEmptyRow)
                            {
                                TopTreatment newTopTreatment = (TopTreatment)propertyNewValue;
                                if (newTopTreatment != shadeGroup.TopTreatment)
                                {
                                    shadeGroup.TopTreatment = newTopTreatment;
                                }
                            }
                            break;
                        case "ShadeFacingDirection":
                            // The new value's text is compared with the current facade's
                            // description. A group with no facade always takes the new value. If
                            // no facing direction has that description, FirstOrDefault assigns
                            // null.
                            string oldFacingDirectionDescription = propertyNewValue.ToString();
                            //Get the shade facing direction value from an edit, null reference exception fix 
                            if (shadeGroup.FacadeAssignedTo == null || oldFacingDirectionDescription != shadeGroup.FacadeAssignedTo.Description)
                            {
                                FacadeModelView shadefaceDirection = ShadeFacingDirectionTypes.FirstOrDefault(Shadefacade => Shadefacade.Description == parameter.NewValue.ToString());
                                shadeGroup.FacadeAssignedTo = shadefaceDirection;
                                shadeGroup.OnPropertyChanged(DomainConstants.GetPropertyName<ShadeGroupModelView>(view => view.FacadeDirection));
                                // Published so other screens can react to the group's new facing
                                // direction. The group is passed as the event data.
                                UICommunicationEventArgs eventargs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ShadeFacingDirectionChanged, shadeGroup);
                                EventMessenger.PublishUICommunicationEvent(eventargs);
                            }
                            break;
                    }

                    // These columns are applied only on a row just created from the empty row. A
                    // value that fails to parse deletes that group before the error is shown.
                    if (isNewShadeCreatedThroughEmptyRow)
                    {
                        switch (propertyPath)
                        {
                            case "WindowHeight":
                                double windowHeight;
                                if (!double.TryParse(propertyNewValue.ToString(), out windowHeight))
                                {
                                    shadeGroup.Delete();
                                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ShadeGroup_WarningMessageForShadeWindowHeight));
                                    return;
                                }
                                shadeGroup.WindowHeight = windowHeight;
                                break;
                            case "WindowWidth":
                                double windowWidth;
                                if (!double.TryParse(propertyNewValue.ToString(), out windowWidth))
                                {
                                    shadeGroup.Delete();
                                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ShadeGroup_WarningMessageForShadeWindowWidth));
                                    return;
                                }
                                shadeGroup.WindowWidth = windowWidth;
                                break;
                            case "WindowWidth1":
                                // Fixes SG_00027475
                                double windowWidth1 = 0;
                                if (!double.TryParse(propertyNewValue.ToString(), out windowWidth1))
                                {
                                    shadeGroup.Delete();
                                    MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SwitchLeg_InvalidWindowWidth, null));
                                    return;
                                }

                                if (windowWidth1 != 0)
                                {
                                    I18NStringKey windowWidthStringKey = DomainObjectUtilities.GetShadeSwitchlegWindowWidthValidationWarningStringKey(windowWidth1); // SG_00027475
                                    if (windowWidthStringKey != null)
                                    {
                                        shadeGroup.Delete();
                                        MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(windowWidthStringKey, null));
                                        return;
                                    }
                                }
                                shadeGroup.UpdateWindowWidths(0, windowWidth1);
                                break;
                            case "TopTreatment":
                                shadeGroup.TopTreatment = (TopTreatment)propertyNewValue;
                                break;
                            case "SideChannel":
                                // A value that is not a SideChannelTypes deletes the new group
                                // without any message.
                                if (propertyNewValue is SideChannelTypes)
                                {
                                    shadeGroup.SideChannels = (SideChannelTypes)propertyNewValue;
                                }
                                else
                                {
                                    shadeGroup.Delete();
                                }
                                break;
                            case "MountType":
                                shadeGroup.MountType = propertyNewValue.ToString();
                                break;
                            case "OtherShadeDetails":
                                shadeGroup.OtherShadeDetails = propertyNewValue.ToString();
                                break;
                        }
                        // Published for every edit that arrives on a newly created row, whichever
                        // column it was.
                        RaiseNewShadeAddedEvent();
                    }
                }
                catch (PreValidationException preException)
                {
                    // A business-rule failure on a new row also removes the group, so the empty
                    // row returns to empty.
                    if (isNewShadeCreatedThroughEmptyRow)
                    {
                        shadeGroup.Delete();
                    }
                    MessageDialogService.ShowError(preException.Message);
                }
                finally
                {
                    //Refresh the processor links when the shade count has changed.
                    if (shadeGroup.AssociatedZoneModelViewCollection?.Count != zoneCountBeforeExceptionOccurs)
                    {
                        RaiseProcessorLinkUpdateEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Creates a group for an edit typed into the empty row. It returns null when the user
        /// declines the excluded-area prompt. It returns (null, false) for an empty column name. It
        /// returns the new group with true once creation succeeds. The column decides how:
        /// ShadeType and ShadeGroup use the calculator's default type, ShadeCommunicationType also
        /// passes that communication type, and any other column uses the project default type with
        /// one shade assigned.
        /// </summary>
        private Tuple<ShadeGroupModelView, bool> ModifyShadeGroupInternal(string propertyPath, object propertyNewValue, bool isNewShadeCreatedThroughEmptyRow)
        {
            ShadeGroupModelView shadeGroup = null;

            if (!string.IsNullOrEmpty(propertyPath))
            {
                ShadeZoneModelView defaultShadeModelView = null;

                if (SelectedAreaModelView.IsAreaExcludedFromVue())
                {
                    if (!ExcludedAreaFromVueHelper.GetUserResponse())
                    {
                        return null;
                    }
                }

                try
                {
                    ShadeType shadeType = ShadeType.Default;

                    if (propertyPath == "ShadeType")
                    {
                        ShadeDetailInfo newShadeDetails = (ShadeDetailInfo)propertyNewValue;
                        shadeType = Singleton<ShadeTypeCalculator>.Instance.GetDefaultShadeType(newShadeDetails.ShadeTypeString);
                        AddNewShadeGroupWithType(ref shadeGroup, ref defaultShadeModelView, shadeType);
                        if (shadeGroup != null)
                        {
                            shadeGroup.ShadeDetailInfo = newShadeDetails;
                        }
                    }
                    else if (propertyPath == "ShadeGroup")
                    {
                        ShadeGroupType newShadeGroupType = (ShadeGroupType)propertyNewValue;

                        shadeType =
                            Singleton<ShadeTypeCalculator>.Instance.GetDefaultShadeType(
                                ShadeGroup.DefaultShadeType.GetShadeName(), newShadeGroupType);
                        AddNewShadeGroupWithType(ref shadeGroup, ref defaultShadeModelView, shadeType);
                    }

                    else if (propertyPath == "ShadeCommunicationType")
                    {
                        ShadeCommunicationType newCommunicationType = (ShadeCommunicationType)propertyNewValue;
                        shadeType =
                            Singleton<ShadeTypeCalculator>.Instance.GetDefaultShadeType(
                                ShadeGroup.DefaultShadeType.GetShadeName(), newCommunicationType);

                        AddNewShadeGroupWithType(ref shadeGroup, ref defaultShadeModelView, shadeType, newCommunicationType);
                    }
                    else
                    {
                        shadeGroup = SelectedAreaModelView.AddNewShadeGroupModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                        shadeGroup.AddNewShadeAndAssign();
                    }
                    // Set only after creation completes without an exception, so a failed creation
                    // reports false to ModifyShadeGroup.
                    isNewShadeCreatedThroughEmptyRow = true;
                }
                catch (PreValidationException preException)
                {
                    // In auto-assignment mode the error reaches AddDeviceToNextProcessor.
                    // Otherwise it is shown, and the method returns whatever group exists,
                    // possibly null.
                    if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                    {
                        throw;
                    }
                    MessageDialogService.ShowError(preException.Message);
                }
            }
            return Tuple.Create(shadeGroup, isNewShadeCreatedThroughEmptyRow);
        }

        /// <summary>
        /// Overload for callers with no communication type. ShadeCommunicationType.Unknown is used
        /// as the "not specified" marker that the full overload tests for.
        /// </summary>
        private void AddNewShadeGroupWithType(ref ShadeGroupModelView shadeGroupModelView, ref ShadeZoneModelView shadeModelview, ShadeType shadeType)
        {
            AddNewShadeGroupWithType(ref shadeGroupModelView, ref shadeModelview, shadeType, ShadeCommunicationType.Unknown);
        }

        /// <summary>
        /// Adds the new shade group with type.
        /// </summary>
        /// <param name="shadeGroupModelView">The shade group model view.</param>
        /// <param name="shadeModelview">The default shade model view.</param>
        /// <param name="shadeType">Type of the shade.</param>
        /// <param name="shadeCommunicationType">Shade in communication</param>
        private void AddNewShadeGroupWithType(ref ShadeGroupModelView shadeGroupModelView, ref ShadeZoneModelView shadeModelview, ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
        {
            try
            {
                // An explicit communication type takes priority. Without one, wood blinds get wood
                // fabric, as in AddNewShadeInternal.
                if (shadeCommunicationType != ShadeCommunicationType.Unknown)
                {
                    shadeModelview = SelectedAreaModelView.AddNewShadeModelView(shadeType, shadeCommunicationType);
                }
                else
                {
                    shadeModelview = shadeType == ShadeType.WoodBlind
                        ? SelectedAreaModelView.AddNewShadeModelView(shadeType, FabricType.Wood_Slats)
                        : SelectedAreaModelView.AddNewShadeModelView(shadeType);
                }
            }
            catch (PreValidationException preException)
            {
                // Only an invalid-shade-type error is handled here: the user is offered to change
                // every shade in the project to this type's group. After Change All, the project
                // is converted and the add is retried once. Cancelling leaves shadeModelview
                // unchanged. Every other error is rethrown.
                if ((preException.BusinessRulesErrorCodeEnum)==BusinessRulesErrorCodeEnum.CannotChangeShadeTypeInProject)
                {
                    string changeAllMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ChangeShadeTypeForAllShadesMessage, BelridorEnum.GetValueString(shadeType.GetShadeGroupTypeForShadeType(), null));
                    if (MessageDialogService.ShowChangeAllCancel(changeAllMessage, string.Empty, CustomDialogProminentButton.ChangeAll) == CustomDialogResults.ChangeAll)
                    {
                        // The busy indicator text is cleared before the indicator's scope starts,
                        // and the using block ends that scope after the project-wide change and
                        // retry.
                        BusyAnimationIndicator.BusyText = string.Empty;
                        using (BusyAnimationIndicator.Instance)
                        {
                            Project.Fetch().ChangeShadeType(shadeType);
                            shadeModelview = SelectedAreaModelView.AddNewShadeModelView(shadeType);
                        }
                    }
                }
                else
                {
                    throw;
                }
            }
            //Previously it uses AreaModelView as parent to get ShadeGroup, but to create second ShadeGroup (in else cond), we need to get ProjectModelview as parent. 
            //This code is workaround, appears to work across product types.
            if (shadeModelview != null)
            {
                shadeGroupModelView = shadeModelview.ShadeGroupAssignedTo;
            }
        }


        /// <summary>
        /// Sets the group's communication type. If that is rejected as an invalid shade type, the
        /// user may convert the whole project to shadetype, which is used only for the prompt text
        /// and that conversion. Other errors propagate.
        /// </summary>
        private void ChangeShadeCommunicationType(ShadeGroupModelView shadeGroupModelView, ShadeCommunicationType shadeCommunicationType, ShadeType shadetype)
        {
            try
            {
                shadeGroupModelView.ShadeCommunicationType = shadeCommunicationType;
            }
            catch (PreValidationException preException)
            {
                if ((preException.BusinessRulesErrorCodeEnum)==BusinessRulesErrorCodeEnum.CannotChangeShadeTypeInProject)
                {
                    string changeAllMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ChangeShadeTypeForAllShadesMessage, BelridorEnum.GetValueString(shadetype.GetShadeGroupTypeForShadeType(), null));
                    if (MessageDialogService.ShowChangeAllCancel(changeAllMessage, string.Empty, CustomDialogProminentButton.ChangeAll) == CustomDialogResults.ChangeAll)
                    {
                        BusyAnimationIndicator.BusyText = string.Empty;
                        // Uses the pop-up window form of the busy indicator, unlike the other
                        // project-wide changes in this class.
                        using (BusyAnimationIndicator.GetInstanceForPopUpWindow())
                        {
                            Project.Fetch().ChangeShadeType(shadetype);
                        }
                    }
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns true when the group ends up with the new type, either directly or after the user
        /// accepts the project-wide Change All. Cancelling that prompt returns false. Any other
        /// business-rule error restores the previous type before rethrowing.
        /// </summary>
        private bool ChangeShadeTypeForGroup(ShadeGroupModelView shadeGroupModelView, ShadeType shadeType)
        {
            bool shadeTypeChangedSuccessfully = false;
            // Saved before the setter runs so the non-shade-type error path can put it back.
            ShadeType oldShadeType = shadeGroupModelView.ShadeType;
            try
            {
                shadeGroupModelView.ShadeType = shadeType;
                shadeTypeChangedSuccessfully = true;
            }
            catch (PreValidationException preException)
            {
                if ((preException.BusinessRulesErrorCodeEnum)==BusinessRulesErrorCodeEnum.CannotChangeShadeTypeInProject)
                {
                    string changeAllMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ChangeShadeTypeForAllShadesMessage, BelridorEnum.GetValueString(shadeType.GetShadeGroupTypeForShadeType(), null));
                    if (MessageDialogService.ShowChangeAllCancel(changeAllMessage, string.Empty, CustomDialogProminentButton.ChangeAll) == CustomDialogResults.ChangeAll)
                    {
                        BusyAnimationIndicator.BusyText = string.Empty;
                        using (BusyAnimationIndicator.Instance)
                        {
                            Project.Fetch().ChangeShadeType(shadeType);
                            shadeGroupModelView.ShadeType = shadeType;
                            shadeTypeChangedSuccessfully = true;
                        }
                    }
                }
                else
                {
                    //Revert to the old ShadeType, to keep UI consitant.
                    shadeGroupModelView.ShadeType = oldShadeType;
                    throw;
                }
            }

            return shadeTypeChangedSuccessfully;
        }

        /// <summary>
        /// Determines whether [is shade fixture value changed] [the specified fixture assignment model view].
        /// </summary>
        /// <param name="fixtureAssignmentModelView">The fixture assignment model view.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if [is shade fixture value changed] [the specified fixture assignment model view]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsShadeFixtureValueChanged(FixtureAssignmentModelView fixtureAssignmentModelView, object parameter)
        {
            bool isDifferent = false;
            if (parameter is string)
            {
                isDifferent = fixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined;
            }
            else if (parameter is FixtureModelView)
            {
                FixtureModelView newFixture = parameter as FixtureModelView;

                isDifferent = fixtureAssignmentModelView.AssignedFixtureModelView != newFixture;
            }

            return isDifferent;
        }

        /// <summary>
        /// Raises the new shade added event.
        /// </summary>
        private void RaiseNewShadeAddedEvent()
        {
            // Always addressed to the LinkAssignment context rather than this view's context, with
            // an empty data array.
            UICommunicationEventArgs eventargs = new UICommunicationEventArgs(QuantumResiUIContext.LinkAssignment, QuantumResiUICommunicationType.ShadeAdded, new object[0]);
            EventMessenger.PublishUICommunicationEvent(eventargs);
        }

        private void RaiseProcessorLinkUpdateEvent()
        {
            // Addressed to this view's own UIContext, unlike RaiseNewShadeAddedEvent.
            UICommunicationEventArgs eventargs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.ProcessorLinkUpdated, new object[0]);
            EventMessenger.PublishUICommunicationEvent(eventargs);
        }

        /// <summary>
        /// Event method indicating Area Tree Node Selected
        /// </summary>
        /// <param name="args">The <see cref="UIEventArgs" /> instance containing the event data.</param>
        private void OnSelectedAreaChanged(UIEventArgs args)
        {
            // The subscription filter admits only AreaModelView data from the Design context, so
            // this cast cannot fail. IsLeaf is read through the field that the property setter has
            // just assigned.
            SelectedAreaModelView = (AreaModelView)args.Data;
            IsLeaf = selectedAreaModelView.IsLeaf;
        }

        private void AssociatedZoneModelViewCollection_CollectionChanged(CollectionChangeEventArgs e)
        {
            // The sender is the collection that raised the change, which is the selected group's
            // zone collection, since only that one is listened to.
            SelectedShadeGroupShadeCount = ((ShadeZoneModelViewCollection)e.Sender).Count;
        }

        private void OnShadeScheduleViewActive(UICommunicationEventArgs eventArgs)
        {
            // The payload is cast to bool and discarded, so an event without a bool payload throws
            // here. The handler only refreshes the shown count from the selected group.
            _ = (bool)eventArgs.Data;
            if (SelectedModelView != null)
            {
                SelectedShadeGroupShadeCount = SelectedModelView.AssociatedZoneModelViewCollection.Count;
            }
        }

        private void CustomSort(DataGridCustomSortCellArgs cellArgs)
        {
        }

        /// <summary>
        /// Handles the AutoAssign command for Shades. This will assign power supplies to Shades. This will update the Remote Assign Screen values.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        private void AutoAssignPowerSupplyToShade(object parameter)
        {
            try
            {
                // Errors from the auto assignment are shown, but DeviceCollectionsOnLinkChanged is
                // still published afterwards for the products that use it.
                SelectedAreaModelView.AutoAssignPowerSupplyToShades();
            }
            catch (PreValidationException pex)
            {
                MessageDialogService.ShowError(pex.Message);
            }

            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                UICommunicationEventArgs eventargs = new UICommunicationEventArgs(QuantumResiUICommunicationType.DeviceCollectionsOnLinkChanged);
                EventMessenger.PublishUICommunicationEvent(eventargs);
            }
        }
        private void ToggleShadeViews(object parameter)
        {
            // This view model subscribes to ToggleShadeView without a filter, so publishing it
            // here also runs OnShadeScheduleViewActive on this instance.
            UICommunicationEventArgs eventargs = new UICommunicationEventArgs(QuantumResiUICommunicationType.ToggleShadeView, false);
            EventMessenger.PublishUICommunicationEvent(eventargs);
        }

        /// <summary>
        /// Uses the chosen style unless it differs from the project's default type while sharing
        /// that default's shade name. In that case the project default is used, so a style that
        /// only names the same shade picks up the project's variant of it.
        /// </summary>
        private ShadeType GetShadeType()
        {
            var shadeType = this.SelectedShadeStyleType;
            if (shadeType != Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject())
            {
                if (shadeType.GetShadeName() == Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject().GetShadeName())
                {
                    shadeType = Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject();
                }

            }
            return shadeType;
        }
        #endregion Private Methods

        /// <summary>
        /// Cut, copy and paste requests from other screens arrive through these handlers. Cut and
        /// copy act only when the payload is a ShadeGroupModelView. Paste ignores the payload and
        /// reads the clipboard.
        /// </summary>
        private void OnCutShadeGroup(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is ShadeGroupModelView)
            {
                CutShadeGroup(eventArgs.Data);
            }
        }

        private void OnCopyShadeGroup(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is ShadeGroupModelView)
            {
                CopyShadeGroup(eventArgs.Data);
            }
        }

        private void OnPasteShadeGroup(UICommunicationEventArgs eventArgs)
        {
            PasteShadeGroup(eventArgs.Data);
        }

        private void CutShadeGroup(object parameter)
        {
            SetShadeGroupAsClipBoardData(parameter as ShadeGroupModelView, true);
        }

        private void CopyShadeGroup(object parameter)
        {
            SetShadeGroupAsClipBoardData(parameter as ShadeGroupModelView, false);
        }

        /// <summary>
        /// Puts the group on the clipboard under this context and records a ShadeGroup paste
        /// option. It marks the group as cut or copied for this context only, then republishes the
        /// edit options so menus can enable Paste.
        /// </summary>
        private void SetShadeGroupAsClipBoardData(ShadeGroupModelView shadeGroupData, bool isCutOperation)
        {
            if (shadeGroupData != null)
            {
                Singleton<Clipboard>.Instance.SetData(shadeGroupData, UIContext);
                ClipboardContext.Instance.Options.Add(PasteTypes.ShadeGroup, true);

                // IsCut is kept per UIContext, so the same group can be cut here while other
                // contexts see their own flag.
                shadeGroupData.IsCut[UIContext] = isCutOperation;
                RaiseCanExecuteChanged<object>(PasteShadeGroupCommand);
                UIEventArgs eventargs = new UIEventArgs(this.UIContext, GetEditOptions());
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventargs);
            }
        }

        private void DuplciateShadeGroup(object parameter)
        {
            if (parameter != null && parameter is ShadeGroupModelView)
            {
                if (SelectedAreaModelView.IsAreaExcludedFromVue())
                {
                    if (!ExcludedAreaFromVueHelper.GetUserResponse())
                    {
                        return;
                    }
                }

                // The dialog is prepared before the group is copied. The QuickEntry DuplicateLoad
                // event is then published before the modal dialog opens, so the quick-entry view
                // can load the copied group.
                DialogHandle windowToPop = this.PrepareDialog(nameof(QuickEntryView));

                CopyShadeGroup(parameter);
                UICommunicationEventArgs eventargs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.QuickEntry, QuickActionType.DuplicateLoad, PasteTypes.ShadeGroup);
                EventMessenger.PublishUICommunicationEvent(eventargs);
                ShowViewAsModalDialog(windowToPop, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.RemoteModifier_Duplicate, null));

                // After the modal dialog returns, the clipboard and its cache are cleared, so a
                // duplicate never leaves a group behind for a later paste.
                Singleton<Clipboard>.Instance.ClearClipboard();
                ClipboardContext.Instance.Cache.Clear();
            }
        }

        /// <summary>
        /// Only re-queries the paste command. The cleared clipboard then makes
        /// CanExecutePasteShadeGroup false.
        /// </summary>
        private void OnClipboardClear(object parameter)
        {
            if (PasteShadeGroupCommand != null)
            {
                ((DelegateCommand<object>)PasteShadeGroupCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The parameter is not used: the group always comes from the clipboard.
        /// PasteCommandInProgress is set for the whole operation and reset in finally, including
        /// when the user declines the excluded-area prompt.
        /// </summary>
        private void PasteShadeGroup(object shadeGroupModelView)
        {
            try
            {
                ProjectModelView.PasteCommandInProgress = true;
                ShadeGroupModelView shadeGroupMVToPaste = Singleton<Clipboard>.Instance.CurrentClipboardObject as ShadeGroupModelView;

                if (shadeGroupMVToPaste != null && selectedAreaModelView != null)
                {
                    if (SelectedAreaModelView.IsAreaExcludedFromVue())
                    {
                        if (!ExcludedAreaFromVueHelper.GetUserResponse())
                        {
                            return;
                        }
                    }

                    if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                    {
                        QuantumResiUtilities.AddDeviceToNextProcessor(new Action<ShadeGroupModelView>(PasteShadeGroupInternal), shadeGroupMVToPaste);
                    }
                    else
                    {
                        PasteShadeGroupInternal(shadeGroupMVToPaste);
                    }
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }
        private void PasteShadeGroupInternal(ShadeGroupModelView cutShadeGroupModelView)
        {
            try
            {
                // A cut group is moved only when it came from another area, and the clipboard is
                // cleared either way, so a cut can be pasted once. A copy is pasted as a new
                // group, and the ShadeGroup option is restored if missing so the same copy can be
                // pasted again.
                if (cutShadeGroupModelView.IsCut[UIContext])
                {
                    if (cutShadeGroupModelView.ParentModelView != SelectedAreaModelView)
                    {
                        selectedAreaModelView.MoveShadeGroup(cutShadeGroupModelView);
                    }

                    Singleton<Clipboard>.Instance.ClearClipboard();
                }
                else
                {
                    if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                    {
                        // In auto-assignment mode, link capacity is checked for the copied group's
                        // shade count, type and communication type before anything is pasted.
                        QuantumResiUtilities.ValidateLinkAvailabilityForShades(selectedAreaModelView, cutShadeGroupModelView.AssociatedZoneModelViewCollection.Count, cutShadeGroupModelView.ShadeType, cutShadeGroupModelView.ShadeCommunicationType);
                    }

                    selectedAreaModelView.PasteShadeGroup(cutShadeGroupModelView);
                    if (!ClipboardContext.Instance.Options.Keys.Contains(PasteTypes.ShadeGroup))
                    {
                        ClipboardContext.Instance.Options.Add(PasteTypes.ShadeGroup, true);
                    }
                }

                RaiseProcessorLinkUpdateEvent();
            }
            catch (PreValidationException preException)
            {
                //Ghost supressing errors if Link filled/Full. Auto link.
                if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                {
                    throw;
                }

                MessageDialogService.ShowError(preException.Message);
            }
        }

        /// <summary>
        /// Paste is allowed only for a ShadeGroupModelView placed on the clipboard from this
        /// context, and a cut group must come from an area other than the selected one. For
        /// example, a group cut in area A cannot be pasted while area A is selected, but a copied
        /// one can.
        /// </summary>
        private bool CanExecutePasteShadeGroup(object sender)
        {
            if (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext && Singleton<Clipboard>.Instance.CurrentClipboardObject is ShadeGroupModelView)
            {
                ShadeGroupModelView shadeGroupMVToPaste = Singleton<Clipboard>.Instance.CurrentClipboardObject as ShadeGroupModelView;

                if (!shadeGroupMVToPaste.IsCut[this.UIContext] || (SelectedAreaModelView != shadeGroupMVToPaste.ParentModelView))
                {
                    return true;
                }
            }

            return false;
        }

        private bool CanExecuteDeleteShadeGroup(object sender)
        {
            // Also true for the grid's NewItemPlaceholder, the WPF marker for the empty new row,
            // even with no group selected.
            if (SelectedModelView != null || (sender != null && sender.Equals(CollectionView.NewItemPlaceholder)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether this instance [can execute add new shade] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute add new shade] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteAddNewShade(object parameter)
        {
            // Adding needs only a parsed shade count. The count's range is not checked here.
            return ShadesCount != null;
        }

        private bool CanExecuteCutCopyDuplicateShadeGroup(object sender)
        {
            // Same rule as delete: a selected group or the grid's NewItemPlaceholder row enables
            // cut, copy and duplicate.
            if (SelectedModelView != null || (sender != null && sender.Equals(CollectionView.NewItemPlaceholder)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
