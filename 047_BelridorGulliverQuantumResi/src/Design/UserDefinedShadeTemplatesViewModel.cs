/*
 * Backs the editable grid of reusable shade templates and turns grid edits, commands and
 * cross-view events into changes on the project's shade fixture model views. Grid edits arrive in
 * ModifyShadeTemplate as a column identifier plus a new value. An edit on the grid's blank row
 * first creates a fixture and then applies the value, and deletes that fixture again if the value
 * is rejected. Changes that would break drawings or assignments, or that need a project-wide
 * controller change, first ask the user to confirm; the project-wide path runs under a busy
 * indicator and turns on the grid's step animation. After an add, duplicate, delete or selection,
 * the target row index is published as a UI message at Loaded priority so the grid can scroll to
 * that row and focus it. The fixture collection view is built lazily and dropped when the popup
 * closes, and the subscription to the shade validation service is undone in OnDispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// The command properties are only assigned in ConfigureCommands, so they stay null until that
    /// override has run; the event subscriptions likewise depend on ConfigureEventSubscriptions.
    /// </summary>
    public class UserDefinedShadeTemplatesViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Lazily filled caches behind TopTreatments and SideChannelTypes; once built, the same
        /// list instance is returned on every get.
        /// </summary>
        private System.Collections.Generic.List<TopTreatment> topTreatments;
        private System.Collections.Generic.List<SideChannelTypes> sideChannelTypes;
        private FixtureModelView selectedModelView;
        /// <summary>
        /// Cell index sent with every bring-into-view message, so the grid focuses the first cell
        /// of the target row.
        /// </summary>
        public const int IndexOfCellForFocusOnRow = 0;
        /// <summary>
        /// Built on first read of ShadeTemplatesCollection and set back to null when the popup
        /// closes, so the next read wraps the re-sorted fixture collection.
        /// </summary>
        private System.Windows.Data.CollectionView shadeFixturesCollectionView;
        /// <summary>
        /// Stays null while no shade type info is found, so FabricTypesForRoller retries the lookup
        /// on every read until it succeeds.
        /// </summary>
        private ReadOnlyCollection<FabricType> fabricTypesForRoller;
        /// <summary>
        /// Created once with its CurrentChanged handler attached; choosing a fabric in it while no
        /// row is selected adds a new template.
        /// </summary>
        private ListCollectionView popularFabricCollection;
        /// <summary>
        /// Set to false at the start of every grid edit and to true after a project-wide shade type
        /// change, so the grid animates only the edit that changed many rows.
        /// </summary>
        private bool _isStepAnimationInExtendedDataGrid;

        #endregion Private Fields

        #region Public Properties

        public ProjectModelView ProjectModelView
        {
            get
            {
                return ProjectModelView.GetInstance;
            }
        }

        public bool IsShadeDrawingModeSupported
        {
            get
            {
                // Read on every get, so it always reflects the current product configuration.
                return GulliverConfiguration.Instance.ProductType.IsShadeDrawingModeSupported();
            }
        }

        public System.Windows.Data.CollectionView ShadeTemplatesCollection
        {
            get
            {
                // The view is created once over the project's shade fixture collection; later
                // additions and deletions show up through that collection's own change
                // notifications, not through a new view.
                if (shadeFixturesCollectionView == null)
                {
                    System.Windows.Data.CollectionViewSource _collectionViewSource = new System.Windows.Data.CollectionViewSource();
                    _collectionViewSource.Source = ProjectModelView.ShadeFixtureModelViewCollection;
                    shadeFixturesCollectionView = (CollectionView)_collectionViewSource.View;
                }

                return shadeFixturesCollectionView;
            }
        }

        public FixtureModelView SelectedModelView
        {
            get { return selectedModelView; }
            set
            {
                // Skipping equal values avoids extra notifications and needless re-querying of the
                // delete and duplicate commands.
                if (selectedModelView != value)
                {
                    selectedModelView = value;

                    RaisePropertyChangedEvent("SelectedModelView");
                    // The delete and duplicate commands re-evaluate their CanExecute here, because
                    // they depend on which row is selected.
                    UpdateCanExecuteForShadeFixtureCommands();
                }
            }
        }

        public ReadOnlyCollection<FabricType> FabricTypesForRoller
        {
            get
            {
                if (fabricTypesForRoller == null)
                {
                    // Fabrics come from the project's default shade type for newly added shades,
                    // limited by the Intersect to the fabrics the product also offers; for example
                    // {A, B, C} against {B, C, D} gives {B, C}.
                    ShadeTypeInfo shadeInfo = ShadeTypeInfo.Fetch((uint)Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                    if (shadeInfo != null)
                    {
                        fabricTypesForRoller = shadeInfo.FabricTypes.Intersect(ProductInfo.Instance.FabricTypes).ToList().AsReadOnly();
                    }
                }
                return fabricTypesForRoller;
            }
        }

        public ReadOnlyCollection<ShadeCommunicationType> ShadeCommunicationTypes
        {
            get
            {
                // Rebuilt on every read so the list follows the current selection: a selected
                // fixture supplies its own supported types, otherwise the distinct types across
                // all known shade details are used.
                List<ShadeCommunicationType> supportedShadeCommunicationTypes = null;

                ShadeFixtureModelView shadeFixtureModelView = SelectedModelView as ShadeFixtureModelView;

                if (shadeFixtureModelView != null)
                {
                    supportedShadeCommunicationTypes = shadeFixtureModelView.ShadeCommunicationTypes.ToList();
                }
                else
                {
                    supportedShadeCommunicationTypes = ShadeTypeCalculator.Instance.ShadeDetailInfos.Select<ShadeDetailInfo, ShadeCommunicationType>(delegate(ShadeDetailInfo shade)
                    {
                        return shade.ShadeCommunicationType;
                    }).Distinct().ToList();
                }

                // Q96 stays in the list only when the project has the QedQ96 feature enabled;
                // Remove does nothing if Q96 was not in the list.
                if (!ProjectModelView.GetInstance.IsQedQ96FeatureEnabled)
                {
                    supportedShadeCommunicationTypes.Remove(ShadeCommunicationType.QedQ96);
                }

                return supportedShadeCommunicationTypes.AsReadOnly();
            }
        }

        public ReadOnlyCollection<ShadeGroupType> ShadeGroupTypes
        {
            get
            {
                // With a selection, the fixture's own group types are returned; without one, the
                // distinct technologies of all known shade details are offered, as for a new row.
                if (SelectedModelView != null)
                {
                    return (SelectedModelView as ShadeFixtureModelView).ShadeGroupTypes;
                }
                else
                {
                    return ShadeTypeCalculator.Instance.ShadeDetailInfos.Select<ShadeDetailInfo, ShadeGroupType>(delegate(ShadeDetailInfo shade)
                    {
                        return shade.Technology;
                    }).Distinct().ToList().AsReadOnly();
                }
            }
        }

        public List<TopTreatment> TopTreatments
        {
            get
            {
                if (null == topTreatments)
                {
                    topTreatments = new List<TopTreatment>();
                    // Filled once from the extension method's supported set; later changes to that
                    // set are not picked up.
                    topTreatments.AddRange(TopTreatmentExtenstionMethods.GetSupportedTopTreatments());
                }
                return topTreatments;
            }
        }

        public List<SideChannelTypes> SideChannelTypes
        {
            get
            {
                if (null == sideChannelTypes)
                {
                    // The order of these Add calls is the order in which the side channel choices
                    // are listed.
                    sideChannelTypes = new List<SideChannelTypes>();
                    sideChannelTypes.Add(Belridor.Gulliver.DomainObjects.SideChannelTypes.Double);
                    sideChannelTypes.Add(Belridor.Gulliver.DomainObjects.SideChannelTypes.Single);
                    sideChannelTypes.Add(Belridor.Gulliver.DomainObjects.SideChannelTypes.NoSideChannel);
                }
                return sideChannelTypes;
            }
        }

        public ListCollectionView PopularFabricCollection
        {
            get
            {
                if (popularFabricCollection == null)
                {
                    // Wraps the validation service's observable list of popular fabrics. The name
                    // passed with it matches the popup name used when closing this view.
                    popularFabricCollection = new ObservableListCollectionView(Belridor.Gulliver.Infrastructure.Services.ShadeValidationServiceManager.Instance.ObservablePopularFabrics, "UserDefinedShadeTemplatesView");
                    // Groups the fabrics by their PopularFabrics property value so the picker
                    // shows them in sections.
                    popularFabricCollection.GroupDescriptions.Add(new PropertyGroupDescription("PopularFabrics"));
                    popularFabricCollection.CurrentChanged += PopularFabricCollection_CurrentChanged;
                }

                return popularFabricCollection;
            }
        }

        #endregion Public Properties

        #region Methods

        void PopularFabricCollection_CurrentChanged(object sender, EventArgs e)
        {
            // Only the blank row adds a template from a fabric pick. When a row is selected,
            // nothing is created; a cleared current item is also ignored.
            if (selectedModelView == null && popularFabricCollection.CurrentItem != null)
            {
                // A new fixture gets the project's default shade type and the picked fabric's
                // model number. The row to bring into view is passed as index plus one, the same
                // way other blank-row additions do it.
                ShadeFixtureModelView shadeFixtureModelView = ProjectModelView.AddNewShadeFixtureModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                shadeFixtureModelView.FabricModelNumber = ((Belridor.Common.DTO.Fabric)popularFabricCollection.CurrentItem).ModelNumber;
                BringNewShadeFixtureIntoView(GetIndex(shadeFixtureModelView) + 1);
            }
        }
        #endregion Methods

        public bool IsStepAnimationInExtendedDataGrid
        {
            get
            {
                return _isStepAnimationInExtendedDataGrid;
            }
            // Raises the change on every set, even when the value is unchanged, so a repeated true
            // still reaches the grid.
            set
            {
                _isStepAnimationInExtendedDataGrid = value;
                this.OnPropertyChanged("IsStepAnimationInExtendedDataGrid");
            }
        }

        public Belridor.Gulliver.Infrastructure.Services.ServiceStatus ServiceStatus
        {
            get
            {
                // Read through to the validation service singleton on every get;
                // ShadeValidationServiceManager_PropertyChanged raises the change notification for
                // it.
                return Belridor.Gulliver.Infrastructure.Services.ShadeValidationServiceManager.Instance.Status;
            }
        }

        #region Commands
        public ICommand AddNewShadeTemplateCommand { get; private set; }

        public ICommand CloseShadeTemplatesViewCommand { get; private set; }

        public ICommand DuplicateShadeTemplateCommand { get; private set; }

        public ICommand DeleteShadeTemplateCommand { get; private set; }

        public ICommand ModifyShadeTemplateCommand { get; private set; }

        public ICommand OpenPerformanceShadingAdvisorCommand { get; private set; }

        public ICommand ValidateFabricCommand { get; private set; }
        #endregion Commands        

        /// <summary>
        /// Sets up the view model's cross-view messages and service notifications; OnDispose must
        /// undo the service subscription.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only selections made in the application context whose data is a ShadeFixture are
            // handled; other selection events are ignored.
            SubscribeToEvent<ObjectSelectedEvent,UIEventArgs>(
                args=>OnShadeFixtureSelected(args),
                args => args.UIContext == UIContext.Application && args.Data is ShadeFixture, true);


            // Every ClearModalDialog message reaches the handler; the handler itself checks
            // whether the message is for this popup.
            SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnCloseShadeTemplatesViewPopup,
                                                                  UICommunicationType.ClearModalDialog);

            // The singleton service holds a reference to this view model through the handler until
            // OnDispose removes it.
            ShadeValidationServiceManager.Instance.PropertyChanged += ShadeValidationServiceManager_PropertyChanged;
        }

        /// <summary>
        /// This method creates new commands that will be used to handle different actions initiated by user.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            AddNewShadeTemplateCommand = new DelegateCommand<object>(AddNewShadeTemplateCommandHandler);
            CloseShadeTemplatesViewCommand = new DelegateCommand<object>(CloseShadeTemplatesViewCommandHandler);

            // Duplicate and delete share a predicate that requires the command parameter to be a
            // fixture model view, so both are disabled for the blank new-row placeholder.
            DuplicateShadeTemplateCommand = new DelegateCommand<object>(DuplciateShadeTemplate,
                                                                        CanExecuteDeleteOrDuplicateShadeTemplate);
            DeleteShadeTemplateCommand = new DelegateCommand<object>(DeleteShadeTemplate,
                                                                     CanExecuteDeleteOrDuplicateShadeTemplate);

            // Receives every committed cell edit of the grid, with the column identifier, the new
            // value and the row's data context.
            ModifyShadeTemplateCommand = new DelegateCommand<DataGridCellArgs>(ModifyShadeTemplate);
            OpenPerformanceShadingAdvisorCommand = new DelegateCommand<object>(OpenPerformanceShadingAdvisor);
            ValidateFabricCommand = new DelegateCommand<object>(ValidateFabric);
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            // Without this removal, the service would keep raising ServiceStatus changes on a
            // disposed view model.
            ShadeValidationServiceManager.Instance.PropertyChanged -= ShadeValidationServiceManager_PropertyChanged;
        }

        private void DuplciateShadeTemplate(object parameter)
        {
            // Any other parameter type leaves the command without effect.
            ShadeFixtureModelView parameterShadeFixtureModelView = parameter as ShadeFixtureModelView;
            ShadeFixtureModelView shadeFixtureModelView;
            int index;

            if (parameterShadeFixtureModelView != null)
            {
                // The duplicated domain fixture is mapped to its cached model view, so its
                // position in the project's collection can be found and the grid scrolled there.
                shadeFixtureModelView = ModelViewCache.GetModelView<ShadeFixtureModelView>(parameterShadeFixtureModelView.DuplicateFixture());
                index = GetIndex(shadeFixtureModelView);
                BringNewShadeFixtureIntoView(index);
            }
        }

        private void DeleteShadeTemplate(object parameter)
        {
            // The direct cast expects a fixture model view; the command's CanExecute predicate
            // checks the same type.
            ShadeFixtureModelView shadeFixtureModelView = (ShadeFixtureModelView)parameter;
            if (MessageDialogService.ShowDeleteAllCancel(
                languageManager.GetString(QuantumResiI18NStringKey.SureToDeleteShadeTemplate, shadeFixtureModelView.Name),
                    CustomDialogProminentButton.Delete) == CustomDialogResults.Delete)
            {
                // The index is taken before deletion, so afterwards it points at the row that has
                // moved up into the deleted row's place.
                int currentIndex = GetIndex(shadeFixtureModelView);
                // Removes the template together with its associated loads from the project, after
                // the user chose Delete in the dialog.
                shadeFixtureModelView.DeleteFixtureAndAssociatedLoadsFromProject();
                BringNewShadeFixtureIntoView(currentIndex);
            }
        }

        private void OpenPerformanceShadingAdvisor(object parameter)
        {
            // Opens a fixed web page through the shared utility; no project data is passed with
            // it.
            QuantumResiUtilities.StartProcessWithURL("http://www.window-guide.example/", null);
        }

        private void ValidateFabric(object parameter)
        {
            // The parameter is a two-element list: element 0 is the row's data context, element 1
            // the entered fabric model number. Any other parameter shape is ignored.
            if (parameter is System.Collections.Generic.List<object>)
            {
                System.Collections.Generic.List<object> parameterList = parameter as System.Collections.Generic.List<object>;
                ShadeFixtureModelView shadeFixtureModelView = parameterList[0] as ShadeFixtureModelView;
                if (shadeFixtureModelView != null)
                {
                    // For an existing row, the model number is validated only when the entered
                    // text differs from the stored one, so confirming an unchanged value causes no
                    // service call.
                    if (shadeFixtureModelView.FabricModelNumber != parameterList[1].ToString())
                    {
                        shadeFixtureModelView.ValidateAndSetFabricModelNumber();
                    }
                }
                else
                {
                    // For the blank row, only non-empty string input creates a new template.
                    if (parameterList[1] is string)
                    {
                        string fabricModelNumber = Convert.ToString(parameterList[1]);
                        if (!string.IsNullOrEmpty(fabricModelNumber))
                        {
                            //Bug 166745: Wounded ShadeFixture causes exceptions when a new Shade is added
                            //Moved Adding of fabric to dispatcher queue to allow the focus to be set on currently selected fixture
                            //before new fixture is added
                            EnqueDispatcherOperation(new Action(() =>
                                                                    {
                                                                        try
                                                                        {
                                                                            // Captures the outer variable, so if the fabric
                                                                            // assignment below throws, the half-built fixture is
                                                                            // the one deleted in the catch; if creation itself
                                                                            // throws, the variable stays null and nothing is
                                                                            // deleted.
                                                                            shadeFixtureModelView = ProjectModelView.AddNewShadeFixtureModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                                                                            shadeFixtureModelView.FabricModelNumber = fabricModelNumber;
                                                                            BringNewShadeFixtureIntoView(GetIndex(shadeFixtureModelView) + 1);
                                                                        }
                                                                        catch (PreValidationException exception)
                                                                        {
                                                                            // A rejected new fixture is shown as an error and
                                                                            // removed, so no empty template remains in the grid.
                                                                            MessageDialogService.ShowError(exception.Message);
                                                                            if (shadeFixtureModelView != null)
                                                                            {
                                                                                shadeFixtureModelView.Delete();
                                                                            }
                                                                        }
                                                                    }), System.Windows.Threading.DispatcherPriority.Render);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies one committed cell edit in two stages: first, for the blank row, a fixture is
        /// created according to the edited column; then the edited value is applied to that fixture
        /// or to the existing row. The later stage uses isNewModelView to delete a just-created
        /// fixture when the value is rejected.
        /// </summary>
        private void ModifyShadeTemplate(DataGridCellArgs parameter)
        {
            string identifier = parameter.ColumnIdentifier;
            object newValue = parameter.NewValue;
            bool isNewModelView = false;

            // Cleared first so that only the project-wide change paths below can turn the step
            // animation on for this edit.
            IsStepAnimationInExtendedDataGrid = false;

            ShadeFixtureModelView shadeFixtureModelView = parameter.DataContext as ShadeFixtureModelView;

            ShadeType shadeType = default(ShadeType); //Some default value to avoid the build error. This value is never used in switch case

            // A null data context means the edit was made on the grid's blank row. An empty column
            // identifier creates nothing.
            if (shadeFixtureModelView == null && !(string.IsNullOrEmpty(identifier)))
            {
                // If user selects value then new fixture will be added and previous one will be used with flag ShowMessage set to false.
                try
                {
                    switch (identifier)
                    {
                        case "ShadeTemplateName":
                            // A name typed into the blank row becomes the new template's name at
                            // creation time; the later stage then sees the same name and leaves
                            // it.
                            shadeFixtureModelView = ProjectModelView.AddNewShadeFixtureModelView(newValue.ToString(),
                                                                                                 Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                            break;
                        case "FabricSelection":
                            shadeFixtureModelView = ProjectModelView.AddNewShadeFixtureModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                            // Fabric is set here for a new row, which is why the later
                            // FabricSelection case applies it only to existing rows.
                            shadeFixtureModelView.Fabric = (FabricType)newValue;
                            break;
                        case "ShadeType":
                            ShadeDetailInfo shadeDetailInfo = (ShadeDetailInfo)newValue;
                            shadeType =
                                ShadeTypeCalculator.Instance.GetDefaultShadeType(
                                    shadeDetailInfo.ShadeTypeString);
                            // AddShadeFixtureModelView returns null when the user cancels the
                            // controller change dialog, in which case the whole edit is abandoned.
                            shadeFixtureModelView = AddShadeFixtureModelView(shadeType);
                            if (shadeFixtureModelView == null)
                            {
                                return;
                            }
                            shadeFixtureModelView.ShadeDetailInfo = shadeDetailInfo;
                            break;
                        case "ShadeGroup":
                            ShadeGroupType shadeGroupType = (ShadeGroupType)newValue;
                            shadeType =
                                ShadeTypeCalculator.Instance.GetDefaultShadeType(
                                    ShadeGroup.DefaultShadeType.GetShadeName(), shadeGroupType);
                            shadeFixtureModelView = AddShadeFixtureModelView(shadeType);
                            break;
                        case "ShadeCommunicationType":
                            ShadeCommunicationType shadeCommunicationType = (ShadeCommunicationType)newValue;
                            shadeType =
                                ShadeTypeCalculator.Instance.GetDefaultShadeType(
                                    ShadeGroup.DefaultShadeType.GetShadeName(), shadeCommunicationType);
                            shadeFixtureModelView = AddShadeFixtureModelView(shadeType, shadeCommunicationType);
                            break;
                        case "FabricModelNumber":
                            // A fabric model number on the blank row creates nothing here; the
                            // fixture stays null, so the later stage is skipped, and new rows from
                            // model numbers come through ValidateFabric instead.
                            break;
                        default:
                            shadeFixtureModelView = ProjectModelView.AddNewShadeFixtureModelView(
                                Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                            break;
                    }
                    // Reached only when no exception was thrown, so a failed creation leaves the
                    // flag false and the fixture normally null.
                    isNewModelView = true;
                }
                catch (PreValidationException exception)
                {
                    // A creation rejected by validation only shows the message; the later stage
                    // then does nothing because no fixture was returned.
                    MessageDialogService.ShowError(exception.Message);
                }
            }


            if (shadeFixtureModelView != null)
            {
                try
                {
                    switch (identifier)
                    {
                        case "FabricModelNumber":
                            // The fixture validates its model number itself; a
                            // PreValidationException from it ends in the catch below.
                            shadeFixtureModelView.ValidateAndSetFabricModelNumber();
                            break;
                        case "ShadeTemplateName":
                            // Assigning only on an actual change avoids a needless name validation
                            // when the cell is left with the same text.
                            if (newValue.ToString() != shadeFixtureModelView.Name)
                            {
                                shadeFixtureModelView.Name = newValue.ToString();
                            }
                            break;
                        case "ShadeType":
                            ShadeDetailInfo shadeDetailInfo = (ShadeDetailInfo)newValue;
                            //EMBED : When changing ShadeType where shade controllers are involved and are calculated
                            // shade type from saved shadedetailinfo is not working since shade controller might have different size.
                            // We need to recalculate shade type with shade detail. eg IQG1S => IQG1 and not IQG2S if window width is between 12 ft and 24 ft.
                            if (shadeDetailInfo.ShadeTypeString != shadeFixtureModelView.ShadeType.GetShadeName())
                            {
                                // Coupler support is recorded before the change so that a loss of
                                // support can be reported after it.
                                bool isShadeCouplerSupported = shadeFixtureModelView.IsShadeCouplerSupported;
                                shadeType = ShadeTypeCalculator.Instance.GetShadeType(shadeDetailInfo.Technology,
                                                                                      shadeDetailInfo.ShadeType,
                                                                                      shadeDetailInfo.ShadeCommunicationType);
                                bool isShadeTypeAffectingDrawState = IsShadeTypeAffectingDrawState(shadeType, shadeFixtureModelView);
                                // The confirmation dialog appears only when the new type would
                                // stop drawing for a fixture that already has assignments;
                                // otherwise the change goes ahead without asking.
                                if (!isShadeTypeAffectingDrawState || ShowMessageDialogBoxForShade())
                                {
                                    if (ChangeShadeType(shadeFixtureModelView, shadeType))
                                    {
                                        shadeFixtureModelView.ShadeDetailInfo = shadeDetailInfo; //When ShadeGroup is changed to sheer, Q96 should be the default.
                                    }
                                }
                                // Runs even when the user declined the change; it publishes
                                // FixtureTypeChanged only if the fixture has actually lost coupler
                                // support.
                                if (isShadeCouplerSupported && !shadeFixtureModelView.IsShadeCouplerSupported)
                                {
                                    UICommunicationEventArgs uiCommunicationArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.FixtureTypeChanged, shadeFixtureModelView.Id, shadeFixtureModelView.ObjectType);
                                    EventMessenger.PublishUICommunicationEvent(uiCommunicationArgs);
                                }
                            }
                            break;
                        case "ShadeGroup":
                            ShadeGroupType shadeGroupType = (ShadeGroupType)newValue;
                            // Picking the group the fixture already has changes nothing.
                            if (shadeFixtureModelView.ShadeGroupType != shadeGroupType)
                            {                                
                                shadeType = ShadeTypeCalculator.Instance.GetShadeTypes(shadeFixtureModelView.ShadeDetailInfo.ShadeTypeString, shadeGroupType).First();
                                ChangeShadeType(shadeFixtureModelView, shadeType);
                            }
                            break;
                        case "ShadeCommunicationType":
                            bool isShadeCouplerSupported1 = shadeFixtureModelView.IsShadeCouplerSupported;
                            ShadeCommunicationType shadeCommunicationType = (ShadeCommunicationType)newValue;
                            if (shadeFixtureModelView.ShadeCommunicationType != shadeCommunicationType)
                            {
                                //For Q96, we have only one message dialog .Hence, passing this input
                                if (!(shadeFixtureModelView.AllFixtureAssignments.Any() && shadeCommunicationType == ShadeCommunicationType.Q96) || ShowMessageDialogBoxForShade())
                                {
                                    // If the calculator gives back the current shade type for the
                                    // new communication type, only the communication type is set;
                                    // otherwise a matching shade type is chosen and the change
                                    // goes through the project-wide path.
                                    if (shadeFixtureModelView.ShadeType == ShadeTypeCalculator.Instance.GetShadeType(shadeFixtureModelView.ShadeGroupType, shadeFixtureModelView.ShadeType, shadeCommunicationType))
                                    {
                                        //EMBED: While changing ShadeCommunication type to Q96 from Q, if controller ShadeType needs to be changed currenctly we are going with first ShadeType.
                                        //In case of More than two controller support in Q96 we might need to change logic here
                                        shadeFixtureModelView.ShadeCommunicationType = shadeCommunicationType;
                                    }
                                    else
                                    {
                                        shadeType = ShadeTypeCalculator.Instance.GetShadeTypes(shadeFixtureModelView.ShadeDetailInfo.ShadeTypeString, shadeCommunicationType).First();
                                        ChangeShadeCommunicationType(shadeFixtureModelView, shadeCommunicationType, shadeType);
                                    }
                                }
                            }
                            // Checked whether or not the communication type changed, so loss of
                            // coupler support is always reported to other views.
                            if (isShadeCouplerSupported1 && !shadeFixtureModelView.IsShadeCouplerSupported)
                            {
                                UICommunicationEventArgs uiCommunicationArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.FixtureTypeChanged, shadeFixtureModelView.Id, shadeFixtureModelView.ObjectType);
                                EventMessenger.PublishUICommunicationEvent(uiCommunicationArgs);
                            }
                            break;
                        case "FabricSelection":
                            // For a new row, the fabric was already set when the fixture was
                            // created.
                            if (!isNewModelView)
                            {
                                shadeFixtureModelView.Fabric = ((KeyValuePair<FabricType, string>)newValue).Key;
                            }
                            break;
                        case "WindowWidth":
                            double windowWidth;
                            // Non-numeric text is rejected: a fixture just created for this edit
                            // is deleted and a validation message is shown, so the blank row stays
                            // empty.
                            if (!double.TryParse(newValue.ToString(), out windowWidth))
                            {
                                if (isNewModelView)
                                {
                                    shadeFixtureModelView.Delete();
                                }
                                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(QuantumResiI18NStringKey.SHADEVALIDATION_0007));
                            }
                            else
                            {
                                // Zero skips the range check and is stored as is; any other width
                                // is checked, and a returned warning key means it is rejected.
                                if (windowWidth != 0)
                                {
                                    I18NStringKey stringKey = DomainObjectUtilities.GetShadeSwitchlegWindowWidthValidationWarningStringKey(windowWidth);
                                    // A rejected width deletes a just-created fixture, shows the
                                    // warning text and leaves the width unchanged; the break skips
                                    // the assignment below.
                                    if (stringKey != null)
                                    {
                                        if (isNewModelView)
                                        {
                                            shadeFixtureModelView.Delete();
                                        }
                                        MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(stringKey));
                                        break;
                                    }
                                }                            
                                shadeFixtureModelView.WindowWidth = windowWidth;
                            }
                            break;
                        case "WindowHeight":
                            double windowHeight;
                            // Same handling as for width, but without a range check: any value
                            // that parses is assigned.
                            if(!double.TryParse(newValue.ToString(), out windowHeight))
                            {
                                if (isNewModelView)
                                {
                                    shadeFixtureModelView.Delete();
                                }
                                MessageDialogService.ShowError(languageManager.GetString(QuantumResiI18NStringKey.SHADEVALIDATION_0008));
                            }
                            else
                            {
                                shadeFixtureModelView.WindowHeight = windowHeight;
                            }
                            break;
                        case "TopTreatment":
                            shadeFixtureModelView.TopTreatment = (TopTreatment)newValue;
                            break;
                        case "SideChannel":
                            shadeFixtureModelView.SideChannels = (SideChannelTypes)newValue;
                            break;
                        case "MountType":
                            shadeFixtureModelView.MountType = newValue.ToString();
                            break;
                        case "WindowCount":
                            int windowCount;
                            // Text that is not an integer leaves the count unchanged and removes a
                            // fixture created for this edit.
                            if(!int.TryParse(newValue.ToString(),out windowCount))
                            {
                                if (isNewModelView)
                                {
                                    shadeFixtureModelView.Delete();
                                }
                            }
                            else
                            {
                                shadeFixtureModelView.WindowCount = windowCount;
                            }
                            break;
                        case "DrawSide":
                            shadeFixtureModelView.DrawSide = (ShadeDrawSide)newValue;
                            break;
                        #region EMBED:To Include control module
                        case "ClosureType":
                            shadeFixtureModelView.ClosureType = (ShadeClosureType)newValue;
                            break;
                            #endregion
                    }

                    // A fixture created from the blank row is brought into view only after its
                    // edited value has been applied.
                    if (isNewModelView)
                    {
                        BringNewShadeFixtureIntoView(GetIndex(shadeFixtureModelView) + 1);
                    }
                }
                catch (PreValidationException exception)
                {
                    // Any rejection during the second stage removes a fixture created for this
                    // edit, so a failed blank-row edit leaves no partial template.
                    if (isNewModelView)
                    {
                        shadeFixtureModelView.Delete();
                    }
                    // The shade-type rule's result (CannotChangeShadeTypeInProject) is not treated as an error,
                    // so no dialog is shown for it.
                    if (exception.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.CannotChangeShadeTypeInProject)
                    {
                        MessageDialogService.ShowError(exception.Message);
                    }                    
                }
            }
        }

        /// <summary>
        /// Returns true only when the user picks Continue in the shade warning dialog; Cancel or
        /// closing it keeps the current setting.
        /// </summary>
        private bool ShowMessageDialogBoxForShade()
        {
            return MessageDialogService.ShowContinueCancel(languageManager.GetString(QuantumResiI18NStringKey.SHADE_HELPER_TEXT), languageManager.GetString(QuantumResiI18NStringKey.WARNING), CustomDialogProminentButton.Continue, CustomDialogIcons.Warning) == CustomDialogResults.Continue;
        }

        private bool IsShadeTypeAffectingDrawState(ShadeType shadeType, ShadeFixtureModelView shadeFixtureModelView)
        {
            // True only when the fixture has assignments, its current type supports drawing and
            // the new type does not.
            if (shadeFixtureModelView.AllFixtureAssignments.Any() && shadeFixtureModelView.ShadeType.IsDrawingSupported() && 
                !shadeType.IsDrawingSupported())
            {
                return true;
            }
            return false;
        }

        #region EMBED: To handle communication type change alone.
        //EMBED: This is applicable only for Shades with support for both Q96 and wireless (IQ). Technology of the shade remains the same (either sheer or sheer bright)
        private void ChangeShadeCommunicationType(ShadeFixtureModelView shadeFixtureModelView, ShadeCommunicationType shadeCommunicationType, ShadeType shadeType)
        {
            // A plain communication type change for this fixture; validation decides whether a
            // project-wide change is needed.
            try
            {
                shadeFixtureModelView.ShadeCommunicationType = shadeCommunicationType;
            }
            catch (PreValidationException e)
            {
                // The shade-type rule's result means the change would affect other shades. Only
                // ChangeAll in the dialog applies the shade type to the whole project; any other
                // validation failure is rethrown to the grid edit handler.
                if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotChangeShadeTypeInProject)
                {
                    if (MessageDialogService.ShowChangeAllCancel(BelridorI18NReader.GetReader().GetInstance().GetString(QuantumResiI18NStringKey.CHANGE_SHADE_CONTROLLER_QUESTION, shadeType.GetShadeGroupTypeForShadeType().GetValueString()), string.Empty, CustomDialogProminentButton.Cancel) == CustomDialogResults.ChangeAll)
                    {
                        BusyAnimationIndicator.BusyText = string.Empty;
                        using (BusyAnimationIndicator.GetInstanceForPopUpWindow())
                        {
                            // Runs inside the busy indicator's using block, so the indicator is
                            // disposed even if the project change throws.
                            Project.Fetch().ChangeShadeType(shadeType);
                            IsStepAnimationInExtendedDataGrid = true;
                        }

                    }
                }
                else
                {
                    throw;
                }
            }            
        }
        #endregion

        /// <summary>
        /// Returns whether the type was applied, either directly or through the project-wide change
        /// the user confirmed; a cancelled dialog leaves the fixture unchanged and returns false.
        /// </summary>
        private bool ChangeShadeType(ShadeFixtureModelView shadeFixtureModelView, ShadeType shadeType)
        {
            bool shadeTypeChanged = false;
            try
            {                
                // The shade-type rule's PreValidationException here means the new type also affects
                // other fixtures and needs the ChangeAll path below.
                shadeFixtureModelView.ShadeType = shadeType;
                shadeTypeChanged = true;
            }
            catch (PreValidationException e)
            {
                if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotChangeShadeTypeInProject)
                {
                    if (MessageDialogService.ShowChangeAllCancel(BelridorI18NReader.GetReader().GetInstance().GetString(QuantumResiI18NStringKey.CHANGE_SHADE_CONTROLLER_QUESTION, shadeType.GetShadeGroupTypeForShadeType().GetValueString()), string.Empty, CustomDialogProminentButton.Cancel) == CustomDialogResults.ChangeAll)
                    {
                        BusyAnimationIndicator.BusyText = string.Empty;
                        using (BusyAnimationIndicator.GetInstanceForPopUpWindow())
                        {
                            Project.Fetch().ChangeShadeType(shadeType);
                            // The shadeType is changed previously and isnt worth checking the validation.
                            //Hence the shadeType is reassinged here. This will set the shade communication type and source information
                            shadeFixtureModelView.ShadeType = shadeType;
                            IsStepAnimationInExtendedDataGrid = true;
                            shadeTypeChanged = true;
                        }

                    }
                }
                else
                {
                    throw;
                }
            }

            return shadeTypeChanged;            
        }

        /// <summary>
        /// Returns null when the user cancels the project-wide controller change; other validation
        /// failures are rethrown to the caller.
        /// </summary>
        private ShadeFixtureModelView AddShadeFixtureModelView(ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
        {
            ShadeFixtureModelView shadeFixtureModelView = null;
            try
            {
                // None means no communication type was chosen, so the fixture is created with the
                // type's own defaults.
                if (shadeCommunicationType == ShadeCommunicationType.None)
                {
                    shadeFixtureModelView = ProjectModelView.AddNewShadeFixtureModelView(shadeType);
                }
                else
                {
                    shadeFixtureModelView = ProjectModelView.AddNewShadeFixtureModelView(shadeType, shadeCommunicationType);
                }
            }
            catch (PreValidationException e)
            {
                if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotChangeShadeTypeInProject)
                {
                    if (MessageDialogService.ShowChangeAllCancel(BelridorI18NReader.GetReader().GetInstance().GetString(QuantumResiI18NStringKey.CHANGE_SHADE_CONTROLLER_QUESTION, shadeType.GetShadeGroupTypeForShadeType().GetValueString()), string.Empty, CustomDialogProminentButton.Cancel) == CustomDialogResults.ChangeAll)
                    {
                        BusyAnimationIndicator.BusyText = string.Empty;
                        using (BusyAnimationIndicator.GetInstanceForPopUpWindow())
                        {
                            // After the project-wide change, the fixture is created without the
                            // chosen communication type, using only the shade type.
                            Project.Fetch().ChangeShadeType(shadeType);
                            shadeFixtureModelView = ProjectModelView.AddNewShadeFixtureModelView(shadeType);
                            IsStepAnimationInExtendedDataGrid = true;
                        }

                    }
                }
                else
                {
                    throw;
                }
            }

            return shadeFixtureModelView;
        }
        /// <summary>
        /// Used by the ShadeType and ShadeGroup columns, where no communication type is chosen.
        /// </summary>
        private ShadeFixtureModelView AddShadeFixtureModelView(ShadeType shadeType)
        {
            return AddShadeFixtureModelView(shadeType, ShadeCommunicationType.None);
        }
        private bool IsAffectingDrawState(ShadeFixtureModelView shadeFixtureModelView, ShadeType shadeType, FabricType fabric)
        {
            // True only for Type5 with a known fabric when at least one assignment's parent switch
            // leg has a nonzero first window width; the parent is read as ShadeSwitchLegModelView.
            if (shadeFixtureModelView.AllFixtureAssignments.Any(f => ((f.ParentModelView as ShadeSwitchLegModelView).WindowWidths[0] != 0d))
                && shadeType == ShadeType.Type5
                && fabric != FabricType.Unknown)
            {
                return true;
            }

            return false;
        }
       
        /// <summary>
        /// False for null and for the blank row's placeholder, so delete and duplicate are
        /// unavailable there.
        /// </summary>
        private bool CanExecuteDeleteOrDuplicateShadeTemplate(object parameter)
        {
            return parameter is ShadeFixtureModelView;
        }

        private void OnCloseShadeTemplatesViewPopup(UICommunicationEventArgs args)
        {
            // Clear-dialog messages are broadcast; the popup name in the message data selects the
            // ones meant for this view.
            if (args.Data != null && args.Data.ToString() == "UserDefinedShadeTemplatesView")
            {
                ModelViews.ProjectModelView.GetInstance.SortFixtures();
                // The sort order is applied by rebuilding the cached view: it is cleared here and
                // recreated on the next read caused by the notification below.
                shadeFixturesCollectionView = null;
                OnPropertyChanged("ShadeTemplatesCollection");

                // The floor plan is told that the templates view has closed, so it can react to
                // template changes.
                UICommunicationEventArgs uiCommunicationArgs = new UICommunicationEventArgs(QuantumResiUIContext.FloorPlan, (UICommunicationType)QuantumResiUICommunicationType.ShadeTemplatesViewClosed);
                EventMessenger.PublishUICommunicationEvent(uiCommunicationArgs);
            }
        }

        /// <summary>
        /// Virtual so a derived view model can close the popup differently; the name must match the
        /// one checked in OnCloseShadeTemplatesViewPopup.
        /// </summary>
        protected virtual void CloseShadeTemplatesViewCommandHandler(object parameter)
        {
            ClosePopupView("UserDefinedShadeTemplatesView");
        }

        private void AddNewShadeTemplateCommandHandler(object parameter)
        {
            try
            {
                // A template added with the button gets the project's default shade type; unlike
                // blank-row additions, its own index is passed without adding one.
                ShadeFixtureModelView newShadeFixtureModelView = ModelViews.ProjectModelView.GetInstance.AddNewShadeFixtureModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                BringNewShadeFixtureIntoView(GetIndex(newShadeFixtureModelView));
            }
            catch (PreValidationException exception)
            {
                MessageDialogService.ShowError(exception.Message);
            }
        }

        private void UpdateCanExecuteForShadeFixtureCommands()
        {
            // Called from the SelectedModelView setter so bound buttons re-query CanExecute after
            // the selection changes.
            RaiseCanExecuteChanged<object>(DuplicateShadeTemplateCommand);
            RaiseCanExecuteChanged<object>(DeleteShadeTemplateCommand);
        }

        private int GetIndex(ShadeFixtureModelView fixtureModelView)
        {
            // Positions refer to the project's fixture collection, the same collection the grid's
            // view wraps.
            return ProjectModelView.ShadeFixtureModelViewCollection.IndexOf(fixtureModelView);
        }

        private void BringNewShadeFixtureIntoView(int index)
        {
            // Posted at Loaded priority so the grid has processed the collection change and
            // created the new row before being asked to scroll and focus it.
            Dispatcher.BeginInvoke(new Action(delegate
            {
                UICommunicationEventArgs uiCommunicationArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.BringNewShadeFixtureIntoView, index, IndexOfCellForFocusOnRow);
                EventMessenger.PublishUICommunicationEvent(uiCommunicationArgs);
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private void OnShadeFixtureSelected(UIEventArgs args)
        {
            // The selected domain fixture is mapped to its cached model view, which then becomes
            // the selection, and the grid scrolls to its row.
            ShadeFixtureModelView shadeFixtureModelView = ModelViewCache.GetModelView<ShadeFixtureModelView>((args.Data as ShadeFixture));
            SelectedModelView = shadeFixtureModelView;
            BringNewShadeFixtureIntoView(GetIndex(shadeFixtureModelView));
        }

        private void ShadeValidationServiceManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Status changes are forwarded, and they are forwarded as ServiceStatus because
            // that is the bound property name here.
            if (e.PropertyName == "Status")
            {
                this.OnPropertyChanged("ServiceStatus");
            }
        }
    }
}
