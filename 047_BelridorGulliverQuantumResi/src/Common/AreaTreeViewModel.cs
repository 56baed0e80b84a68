/*
 * Drives the area tree on the design screen: it exposes the project's area collection to the tree
 * and turns tree gestures and keyboard shortcuts into area add, rename, sort, move, cut, copy,
 * paste and delete operations. It publishes and reacts to UI communication events, mostly filtered
 * by its own UIContext. Commands are created in ConfigureCommands, and their CanExecute state is
 * re-raised by hand after every change that could alter it. Clipboard contents live in the shared
 * Clipboard singleton and ClipboardContext, and the selected area id survives tab switches through
 * ViewStateManager. A BackgroundWorker created in Initialize counts through the leaf areas to
 * report validation progress.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Text;
using System.Windows.Input;
using System.Collections.Generic;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CanvasAssistant;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.QuantumResi.Common.Utility;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Tree view model whose SelectedNode is expected to be an AreaModelView or null. Most members
    /// read it through an as cast and treat a non-area node like no selection. A few members cast
    /// it directly and so require an area.
    /// </summary>
    [BelridorLogging]
    public class AreaTreeViewModel : TreeViewModel
    {
        #region Fields

        /// <summary>
        /// Backing value for IsTreeViewInExpandedMode. Initialize sets it to true, and afterwards
        /// it follows the bool carried by left-nav expand/collapse events.
        /// </summary>
        private bool isTreeViewInExpandedMode;

        /// <summary>
        /// Current design action. It decides whether leaf-to-leaf navigation is allowed (see
        /// CanNavigateNode) and whether the validation panel shows. A change of action also starts
        /// or cancels validation through OnDesignActionChanged.
        /// </summary>
        private DesignAction designAction;

        /// <summary>
        /// Left navigation expansion state. The IsExpanded setter writes it and also publishes the
        /// change, while ExpandCollapseStateChanged writes it directly so that an incoming event is
        /// not published again.
        /// </summary>
        private bool isExpanded;

        /// <summary>
        /// Top navigation expansion state. It starts as true, so the area combobox stays hidden
        /// until a TopNavExpandCollapseChanged event reports false.
        /// </summary>
        private bool isTopExpanded = true;
        
        /// <summary>
        /// Total number of leaf areas in the current validation run. ValidateAllAreas sets it once
        /// per run from the length of the leaf-area array, and it is held as a double like the
        /// validated count.
        /// </summary>
        private double countOfAreasToBeValidated;

        /// <summary>
        /// Number of areas reported so far in the running validation. It is reset to 0 at the start
        /// of a run and then set from each progress report, which carries index + 1.
        /// </summary>
        private double countOfAreasValidated;

        /// <summary>
        /// Created only when the product supports area functions. ValidateAllAreas and
        /// CancelAreaValidation read IsBusy on it directly, so they require it to exist.
        /// IsValidationInProgress checks it for null first.
        /// </summary>
        private BackgroundWorker areaValidationWorker;

        /// <summary>
        /// Time of the last validation run that finished without cancellation. It stays
        /// DateTime.MinValue until such a run completes.
        /// </summary>
        private DateTime lastValidationCheckTimestamp = DateTime.MinValue;


        /// <summary>
        /// True when the last mouse-down landed on blank tree space, parsed from the MouseDown
        /// parameter. Paste and paste special then target the root area instead of the selected
        /// node, and every selection change resets it to false.
        /// </summary>
        public bool isFocusInBlankSpace;

        /// <summary>
        /// Name picked from the suggestion list. NameArea copies it into the target's
        /// PreviewAreaName, and UpdateArea sets it to null once a rename is committed.
        /// </summary>
        private string selectedAreaName = string.Empty;

        /// <summary>
        /// Load category taken from design-context ObjectSelected events whose data is a
        /// LoadCategory.
        /// </summary>
        private LoadCategory selectedLoadCategory;

        /// <summary>
        /// Multiplier value being edited in the UI, kept apart from the area's real
        /// MultiplierCount. It is committed when focus leaves or another node is selected, and
        /// reset to the real count when a change is cancelled or rejected.
        /// </summary>
        private int selectedAreaMultiplierCount;

        /// <summary>
        /// Name suggestions, filtered from the current preview name and excluding the names already
        /// used by sibling areas.
        /// </summary>
        private List<string> suggestionList;

        /// <summary>
        /// Single-item list holding ProjectModelView.GetInstance. It is built on the first read of
        /// SourceCollectionForSubsystem and reused after that.
        /// </summary>
        private List<ProjectModelView> projectModelViews;
        #endregion Fields

        #region Properties
        /// <summary>
        /// ConfigureCommands creates these commands, and the private setters keep the instances
        /// fixed after that. Many methods cast them to DelegateCommand&lt;object&gt; to re-raise
        /// CanExecuteChanged, so they must exist before any selection or clipboard change arrives.
        /// </summary>
        public ICommand AddTopLevelAreaCommand { get; private set; }
        public ICommand UpdateAreaCommand { get; private set; }
        public ICommand SelectNextAreaCommand { get; private set; }
        public ICommand SelectPreviousAreaCommand { get; private set; }
        public ICommand ShowPasteSpecialAreaPopupCommand { get; private set; }
        public ICommand ExpandCollapseCommand { get; private set; }
        public ICommand ValidateAllAreasCommand { get; private set; }
        public ICommand CancelAreaValidationCommand { get; private set; }
        public ICommand UpdateMultiplierCountOnLostFocusCommand { get; private set; }
        /// <summary>
        /// Enabled only when the rentable space feature flag is on and the room miscellaneous load
        /// flag is off.
        /// </summary>
        public ICommand ToggleUserActivityIndicationCommand { get; private set; }

        /// <summary>
        /// Copies the chosen suggestion into the target area's preview name.
        /// </summary>
        public ICommand NameAreaCommand { get; private set; }

        /// <summary>
        /// Refreshes the suggestion list from the preview name each time a key is released.
        /// </summary>
        public ICommand KeyUpCommand { get; private set; }

        /// <summary>
        /// Sorts child areas by name through the whole subtree of the given area.
        /// </summary>
        public ICommand SortAreaCommand { get; private set; }

        /// <summary>
        /// Label for the toggle: it returns the expand text while collapsed and the collapse text
        /// while expanded. Bindings see a new label only when ExpandCollapseText is raised, which
        /// ToggleExpandCollapseState and ExpandCollapseStateChanged do.
        /// </summary>
        public string ExpandCollapseText 
        {
            get 
            {
                if (IsExpanded == false)
                {
                    return ViewModelBase.languageManager.GetString(I18NStringKey.TitleExpand);
                }
                else
                {
                    return ViewModelBase.languageManager.GetString(I18NStringKey.TitleCollapse);
                }
            }
        }
        /// <summary>
        /// Used for left Nav Expand Collapse State
        /// </summary>
        public bool IsExpanded 
        {
            get
            { 
                return this.isExpanded; 
            }
            // Raises the change and then publishes the new value to other listeners on every set,
            // even when the value is unchanged.
            set
            {
                this.isExpanded = value; 
                this.RaisePropertyChangedEvent("IsExpanded");

                // Publish an event to indicate change in expand collapse state
                var uiComunication = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.LeftNavExpandCollapseStateChanged, value);
                this.EventMessenger.PublishUICommunicationEvent(uiComunication);
            }
        }

        /// <summary>
        /// To hide/unhide areatreeview combobox based on the parent and child tree combination
        /// </summary>
        public bool IsAreaTreeViewComboboxVisible
        {
            // Visible only when both the left and the top navigation are collapsed. For example,
            // IsExpanded false with isTopExpanded true gives !(false || true) = false, so the
            // combobox is hidden.
            get
            {
                return !(this.IsExpanded || this.isTopExpanded);
            }
        }
        /// <summary>
        /// Gets the complete collection of areas which should be dislpayed on tree view.
        /// </summary>
        public override System.Collections.ICollection SourceCollection
        {
            // Every read forces the first entry of the root parent's area collection to expanded
            // for this UIContext before returning the collection. The collection must be non-empty
            // and its first item must be an AreaModelView, otherwise the index or the member
            // access fails.
            get
            {
                //We are expanding the root level each time, so that all areas in a project are in expanded mode. OOB views...We are not sure how root level is collapsed.
                (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection[0] as AreaModelView).IsExpanded[this.UIContext] = true;
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection;
            }
        }

        /// <summary>
        /// Used for left Nav Expand Collapse state.  True when the left nav is expanded.  False when the left nav is collapsed to the left-most state.
        /// </summary>
        public bool IsTreeViewInExpandedMode
        {
            get
            {
                return isTreeViewInExpandedMode;
            }
            set
            {
                // Raises a change only when the value actually differs.
                if (value != isTreeViewInExpandedMode)
                {
                    isTreeViewInExpandedMode = value;
                    RaisePropertyChangedEvent("IsTreeViewInExpandedMode");
                }
            }
        }
        
        /// <summary>
        /// Returns the area full path for the selected area.
        /// This is used to display the full path of the area for the selected area in the control station details area on the design application view.
        /// </summary>
        public string AreaFullPath
        {
            get
            {
                var returnValue = string.Empty;
                // Empty when nothing is selected. SelectedNodeChanged and UpdateArea raise this
                // property so that the path display follows both selection changes and renames.
                if (this.SelectedNode != null)
                {
                    returnValue = (this.SelectedNode as AreaModelView).AreaFullPath;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Gets or sets the current action selected in the Design application view.
        /// This is used to displayed the appropriate information on the area tree.
        /// </summary>
        public DesignAction DesignAction
        {
            get
            {
                return this.designAction;
            }
            // A new action changes what CanNavigateNode allows, so the next and previous commands
            // re-evaluate. The null checks cover sets made before ConfigureCommands has created
            // the commands.
            set
            {
                this.designAction = value;
                this.RaisePropertyChangedEvent("DesignAction");

                // Broadcast command state for area template UI updates
                if (SelectNextAreaCommand != null)
                {
                    (SelectNextAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                }

                if (SelectPreviousAreaCommand != null)
                {
                    (SelectPreviousAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                }

                // ShowAreaValidationPanel is derived from DesignAction alone and has no setter, so
                // it is raised here.
                this.RaisePropertyChangedEvent("ShowAreaValidationPanel");

            }
        }
        public ProcessorSystemModelView SelectedProcessorSystem
        {

            get
            {
                // For one product family the root parent is the processor system itself. Otherwise
                // the root parent is a DomainModelView and its first processor system is used,
                // which requires at least one to exist.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    return ApplicationViewModel.Instance.SelectedRootAreaParentModelView as ProcessorSystemModelView;
                }
                return (ApplicationViewModel.Instance.SelectedRootAreaParentModelView as DomainModelView).ProcessorSystemModelViewCollection[0];
            }
        }

        /// <summary>
        /// Gets the count of areas to be validated in the project.
        /// </summary>
        public double CountOfAreasToBeValidated
        {
            get
            {
                return countOfAreasToBeValidated;
            }
            private set
            {
                countOfAreasToBeValidated = value;
                this.RaisePropertyChangedEvent("CountOfAreasToBeValidated");
            }
        }

        /// <summary>
        /// Gets the count of areas validated in the project.
        /// </summary>
        public double CountOfAreasValidated
        {
            get
            {
                return countOfAreasValidated;
            }
            private set
            {
                countOfAreasValidated = value;
                this.RaisePropertyChangedEvent("CountOfAreasValidated");
            }
        }

        public bool IsValidationInProgress
        {
            get
            {
                // False when the worker was never created. The value is computed rather than
                // stored, so ValidateAllAreas and RunWorkerCompleted raise it explicitly.
                return areaValidationWorker != null && areaValidationWorker.IsBusy;
            }
        }

        public string ValidationTimestampPrefix
        {
            get
            {
                return languageManager.GetString(I18NStringKey.LastValidatedDate);
            }
        }

        public DateTime LastValidationCheckTimestamp
        {
            get
            {
                return lastValidationCheckTimestamp;
            }
            private set
            {
                lastValidationCheckTimestamp = value;
                this.RaisePropertyChangedEvent("LastValidationCheckTimestamp");
            }
        }

        public bool ShowAreaValidationPanel
        {
            get
            {
                // True only for DefineAreaFunctions, the same action that starts validation in
                // OnDesignActionChanged.
                return DesignAction == DesignAction.DefineAreaFunctions;
            }
        }

        public LoadCategory SelectedLoadCategory
        {
            get 
            {
                return selectedLoadCategory;
            }
            set
            {
                if (selectedLoadCategory != value)
                {
                    selectedLoadCategory = value;
                    RaisePropertyChangedEvent("SelectedLoadCategory");
                }
            }
        }

        public AreaModelView SelectedAreaTemplate
        {
            get
            {
                return this.AreaModelView?.SelectedAreaTemplate;
            }

            // Requires a selected area. Assigning a template can change whether the area may be
            // copied, pasted or given sub-areas, so those commands re-evaluate. If the area is the
            // current clipboard object, the clipboard is cleared so that a stale copy can't be
            // pasted. A business-rule rejection is shown as an error instead of reaching the
            // binding.
            set
            {
                try
                {
                    this.AreaModelView.SelectedAreaTemplate = value;
                    if (Singleton<Clipboard>.Instance.CurrentClipboardObject == this.AreaModelView)
                    {
                        Singleton<Clipboard>.Instance.ClearClipboard();
                    }

                    (this.InsertKeyPressedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    (this.CopyCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    (this.ShowPasteSpecialAreaPopupCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    (this.PasteCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                }
                catch (PreValidationException ex)
                {
                    this.MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        public int MultiplierCount
        {
            get
            {
                // Reads 0 when no area is selected.
                return this.AreaModelView?.MultiplierCount ?? 0;
            }

            set
            {
                // Only a differing value goes through SetMulitplierCount, which may ask for
                // confirmation and can leave the count unchanged.
                if (this.AreaModelView.MultiplierCount != value)
                {
                    SetMulitplierCount(this.AreaModelView, value);
                }
            }
        }

        public int SelectedAreaMultiplierCount
        {
            get
            {
                return this.selectedAreaMultiplierCount;
            }

            set
            {
                // Raised only on real changes. SelectedNodeChanged loads this value from the newly
                // selected area.
                if (this.selectedAreaMultiplierCount != value)
                {
                    this.selectedAreaMultiplierCount = value;
                    this.OnPropertyChanged("SelectedAreaMultiplierCount");
                }
            }
        }

        public AreaModelView AreaModelView
        {
            get
            {
                return this.SelectedNode as AreaModelView;
            }
        }

        public RentableSpace SelectedRentableSpace
        {
            get
            {
                RentableSpace rentableSpace = null;
                // With the rentable space flag on, every read makes sure the project's first
                // processor system has a default rentable space and then returns its first child
                // rentable space. The project must contain a processor system, or First throws.
                // With the flag off the result is null.
                if (FeatureFlagType.RentableSpace.IsFeatureFlagEnabled())
                {
                    var processorSystem = Project.Fetch().AllProcessorSystems.First();
                    processorSystem.AddDefaultRentableSpace();
                    rentableSpace = processorSystem.GetChildRentableSpaces().First();
                }

                return rentableSpace;
            }
        }

        public bool IsPresenceDetectionEnabled
        {
            get
            {
                // False whenever there is no rentable space, that is, when the flag is off.
                return this.SelectedRentableSpace?.IsPresenceDetectionEnabled ?? false;
            }
        }

        public string SelectedAreaName
        {
            get
            {
                return this.selectedAreaName;
            }

            set
            {
                this.selectedAreaName = value;
                OnPropertyChanged("SelectedAreaName");
            }
        }

        public List<string> SuggestionList
        {
            get
            {
                return this.suggestionList;
            }

            set
            {
                this.suggestionList = value;
                OnPropertyChanged("SuggestionList");
            }
        }


        public System.Collections.ICollection SourceCollectionForSubsystem
        {
            get
            {
                // The list captures the instance from the first read, and later reads return that
                // same list.
                if(this.projectModelViews == null)
                {
                    this.projectModelViews = new List<ProjectModelView>
                    {
                        ProjectModelView.GetInstance
                    };
                }
                return this.projectModelViews;
            }
        }

        /// <summary>
        /// Logger shared by all instances. It records a failed attempt to enable presence
        /// detection.
        /// </summary>
        private static ILogger<AreaTreeViewModel> Log
        {
            get
            {
                return BelridorLogging<AreaTreeViewModel>.Log;
            }
        }

        #endregion Properties

        #region Override Methods
        /// <summary>
        /// Initialize method of the View model.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The Design application view will always show the tree in expanded mode.
            this.IsExpanded = this.UIContext == UIContext.Design;

            // The Design application view will always show the tree in expanded mode.
            this.IsTreeViewInExpandedMode = true;
            // Setting IsExpanded above also publishes the left-nav state. ReInitializeSettings
            // selects the first top-level area only when no area id has been saved.
            ReInitializeSettings();

            if (GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported() == true)
            {
                // The worker supports cancellation and progress so that CancelAreaValidation and
                // the two counters work. Its handlers run the count, update the progress and close
                // out the run.
                areaValidationWorker = new BackgroundWorker();
                areaValidationWorker.WorkerSupportsCancellation = true;
                areaValidationWorker.WorkerReportsProgress = true;
                areaValidationWorker.DoWork += areaValidationWorker_DoWork;
                areaValidationWorker.ProgressChanged += areaValidationWorker_ProgressChanged;
                areaValidationWorker.RunWorkerCompleted += areaValidationWorker_RunWorkerCompleted;
            }
            else
            {
                // Without area functions the action falls back to DefineControls, which is one of
                // the actions that keep next/previous navigation available.
                DesignAction = DesignAction.DefineControls;
            }
        }

        protected override void SelectedNodeChanged()
        {
            base.SelectedNodeChanged();
            // A fresh selection means focus is on a node rather than blank space, so later pastes
            // target the selection.
            this.isFocusInBlankSpace = false;
            // Every command whose CanExecute reads the selection is re-evaluated here. These casts
            // have no null check, so the commands must already exist.
            RaisePropertyChangedEvent("AreaFullPath");
            (this.ShowPasteSpecialAreaPopupCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.SelectNextAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.SelectPreviousAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.ControlInsertKeysPressedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.InsertKeyPressedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.CopyCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.PasteCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.SortAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            this.RaisePropertyChangedEvent("IsWhereProgrammedCommandAllowed");
            this.RaiseCanExecuteChanged(this.OpenWhereProgrammedWindowCommand);

            // Loads the new area's count into the editing copy so the multiplier box shows it.
            if (this.AreaModelView != null)
            {
                this.SelectedAreaMultiplierCount = this.AreaModelView.MultiplierCount;
            }
        }

        /// <summary>
        /// When another node is clicked while the current one is in inline edit, the pending
        /// multiplier value is committed to the old area before the base class moves the selection.
        /// The parameter is compared because SelectedNode still holds the old node at this point.
        /// </summary>
        protected override void SelectedItemChanged(object parameter)
        {
            //On fluent tree, selected node is not the actually clicked node. So we are using the parameter to do whatever needed with previously selected node.
            if(this.SelectedNode != null && !this.SelectedNode.Equals(parameter) && this.SelectedNode.Mode == ModelViewModes.EditInline)
            {
                UpdateMultiplierCountOnLostFocus(this.AreaModelView, this.SelectedAreaMultiplierCount);
            }
            
            base.SelectedItemChanged(parameter);
        }

        protected override void MouseDown(object parameter)
        {
            // The parameter's string form is parsed as a bool, so it must print as True or False,
            // or bool.Parse throws.
            GotFocusOnAreaTreeBlankSpace(parameter);
        }

        protected override void Edit(object parameter)
        {
            var selectedModelView = parameter as AreaModelView;
            if (selectedModelView != null)
            {
                // For a root area outside stand-alone products, Edit opens the project information
                // dialog instead of renaming.
                if (selectedModelView.IsRoot && !GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
                {
                    DialogHandle newDialogHandle = this.PrepareDialog("ProjectInformationMainView");
                    this.ShowViewAsModalDialog(newDialogHandle, languageManager.GetString(I18NStringKey.Project));
                }
                else
                {
                    // Suggestions are prepared before RenameArea switches the node to inline
                    // editing. RenameArea does nothing unless the node is in Edit mode.
                    this.SuggestionList = NameSuggestionProvider.Instance.FilterAreaNameSuggestions(selectedModelView.PreviewAreaName, selectedModelView.Area.GetExistingSiblingAreaNames());
                    this.RenameArea(selectedModelView);
                }
            }
        }

        protected override bool CanEdit(object parameter)
        {
            // Any non-null parameter enables Edit, and Edit itself ignores parameters that are not
            // areas.
            return CanExecuteEditOptions(parameter);
        }

        protected override void Copy(object parameter)
        {
            CopyArea(parameter);
        }

        protected override bool CanCopy(object parameter)
        {
            // Copy needs an area that is not an instance area, not the root and not tied to a
            // rentable space. A null parameter fails the second check.
            return CanAreaBeCopied(parameter) && CanExecuteOptionsExcludeRootAreaAndRoomArea(parameter as AreaModelView);
        }

        protected override void Cut(object parameter)
        {
            CutArea(parameter);
        }

        protected override bool CanCut(object parameter)
        {
            // Cut uses the same root and rentable-space exclusions as copy, but instance areas may
            // be cut.
            return CanExecuteOptionsExcludeRootAreaAndRoomArea(parameter as AreaModelView);
        }

        protected override void Paste(object parameter)
        {
            PasteArea(parameter);
        }

        protected override bool CanPaste(object parameter)
        {
            return CanExecutePasteArea(parameter);
        }

        protected override bool CanControlInsertKeysPressed(object parameter)
        {
            // Ctrl+Insert adds a sibling. When the parameter is not an area, the selected node is
            // checked instead.
            return CanExecuteOptionsExcludeRootAreaAndRoomArea((parameter as AreaModelView) ?? (this.SelectedNode as AreaModelView));
        }

        protected override void ControlInsertKeysPressed(object parameter)
        {
            AddSiblingArea(parameter);
        }

        protected override bool CanInsertKeyPressed(object parameter)
        {
            // Defaults to true, so Insert is allowed when there is no area at all. AddNewArea then
            // adds a top-level area.
            bool returnValue = true;
            AreaModelView selectedModelView = (parameter as AreaModelView) ?? this.AreaModelView as AreaModelView;
            if (selectedModelView != null)
            {
                // Users can not add subareas to a multi-connected child area or a shared area or an area that has assigned instances or an area that is directly an entry in a rentable space
                if (selectedModelView.IsAreaIsChildOfMultiConnectedArea || selectedModelView.IsInstanceArea || selectedModelView.Area.AssignedInstanceCount > 0 || selectedModelView.Area.ObservableAreas.Any(a => a.IsAssociatedWithRentableSpace))
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }
        protected override void InsertKeyPressed(object parameter)
        {
            AddNewArea(parameter);
        }

        protected override void Delete(object parameter)
        {
            DeleteArea(parameter);
        }

        protected override bool CanExecuteDelete(object parameter)
        {
            return CanExecuteDeleteOptions(parameter);
        }

        protected override EditOption GetEditOptions()
        {
            // Cut, Copy and Delete are always offered. The paste options are added only when their
            // commands can run with a null parameter, so they reflect the clipboard and the
            // selection. For example, with a cut area on the clipboard, Paste is included but
            // paste special is not.
            EditOption editOption = EditOption.Cut | EditOption.Copy | EditOption.Delete;

            if (PasteCommand.CanExecute(null))
            {
                editOption |= EditOption.Paste;
            }

            if (ShowPasteSpecialAreaPopupCommand.CanExecute(null))
            {
                editOption |= EditOption.PasteSpecial;
            }

            return editOption;
        }

        public override bool IsWhereProgrammedCommandAllowed
        {
            get
            {
                AreaModelView selectedModelView = this.SelectedNode as AreaModelView;

                // Where-programmed needs a selected leaf area in addition to whatever the base
                // class requires.
                return selectedModelView != null && selectedModelView.IsLeaf && base.IsWhereProgrammedCommandAllowed;
            }
        }
        #endregion Override Methods

        #region Event Handling


        protected override void ConfigureEventSubscriptions()
        {
            // Most subscriptions accept only events for this view model's UIContext. Validation
            // start, the application view switch and content-view-loaded are taken from any
            // context. Cut, copy, paste and paste special requests raised elsewhere run through
            // the same methods as the tree's own commands.
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.ExpandCollapseStateChanged, QuantumResiUICommunicationType.LeftNavExpandCollapseStateChanged, uiCommunication => uiCommunication.UIContext == this.UIContext);
            // Area-to-area drag-drop is handled only when the drop originated in this tree's
            // context.
            SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(this.OnAreaDropped, DragDropCommunicationType.AreaToAreaDragDrop, args => args.DragDropData.DragDropUIContext == this.UIContext);
            // Design action changes are accepted only from the design context, whatever this
            // tree's own context is.
            SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(this.OnDesignActionChanged, args => args.UIContext == UIContext.Design);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnClipboardClear, UICommunicationType.ClearClipboard, args => args.UIContext == this.UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.PasteSpecialArea, QuantumResiUICommunicationType.PasteSpecialArea, args => args.UIContext == this.UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.ClosePasteSpecialAreaPopup, QuantumResiUICommunicationType.PasteSpecialPopupClosed, args => args.UIContext == this.UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.CutArea, QuantumResiUICommunicationType.CutObject, args => args.UIContext == this.UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.CopyArea, QuantumResiUICommunicationType.CopyObject, args => args.UIContext == this.UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.PasteArea, QuantumResiUICommunicationType.PasteObject, args => args.UIContext == this.UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.ShowPasteSpecialAreaPopup, QuantumResiUICommunicationType.ShowPasteSpecialPopup, args => args.UIContext == this.UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.ToggleTopExpandCollapseState, QuantumResiUICommunicationType.TopNavExpandCollapseChanged, args => args.UIContext == this.UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.ValidateAllAreas, QuantumResiUICommunicationType.StartAreaValidationForAreaTemplate);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnProjectModeChange, QuantumResiUICommunicationType.SwitchApplicationView);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnContentViewLoaded, QuantumResiUICommunicationType.ContentViewLoaded);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }

        /// <summary>
        /// Applies left-nav state published elsewhere. It writes the field directly, so the
        /// IsExpanded setter does not publish again, and then raises every property derived from
        /// that field. The event data must be a boxed bool.
        /// </summary>
        private void ExpandCollapseStateChanged(UICommunicationEventArgs eventArgs)
        {
            OnNavigationExpandCollapseChanged(eventArgs);
            this.isExpanded = (bool)eventArgs.Data;
            RaisePropertyChangedEvent("IsExpanded");
            RaisePropertyChangedEvent("ExpandCollapseText");
            RaisePropertyChangedEvent("IsAreaTreeViewComboboxVisible");
        }

        /// <summary>
        /// The event data must be a bool, and only the combobox visibility depends on the top-nav
        /// state.
        /// </summary>
        private void ToggleTopExpandCollapseState(UICommunicationEventArgs parameter)
        {
            this.isTopExpanded = (bool)parameter.Data;
            RaisePropertyChangedEvent("IsAreaTreeViewComboboxVisible");
        }

        private void OnLoadCategoryTabChanged(UIEventArgs parameter)
        {
            // Called from OnObjectSelected only after that method has checked that the data is a
            // LoadCategory.
            this.SelectedLoadCategory = ( LoadCategory )parameter.Data  ;
        }
        #endregion Event Handling

        #region Command Related

        protected override void ConfigureCommands()
        {
            // Commands built without a CanExecute delegate are always enabled. The others are
            // re-evaluated only through explicit RaiseCanExecuteChanged calls throughout this
            // class.
            base.ConfigureCommands();
            AddTopLevelAreaCommand = new DelegateCommand<object>(AddTopLevelArea);
            UpdateAreaCommand = new DelegateCommand<object>(UpdateArea, CanUpdateArea);
            SelectNextAreaCommand = new DelegateCommand<object>(SelectNextArea, CanSelectNextArea);
            SelectPreviousAreaCommand = new DelegateCommand<object>(SelectPreviousArea, CanSelectPreviousArea);
            ShowPasteSpecialAreaPopupCommand = new DelegateCommand<object>(ShowPasteSpecialAreaPopup, CanExecuteShowPasteSpecialAreaPopup);
            ExpandCollapseCommand = new DelegateCommand<object>(ToggleExpandCollapseState);
            ValidateAllAreasCommand = new DelegateCommand<object>(ValidateAllAreas);
            CancelAreaValidationCommand = new DelegateCommand<object>(CancelAreaValidation);
            UpdateMultiplierCountOnLostFocusCommand = new DelegateCommand<object>(UpdateMultiplierCountOnLostFocus);
            ToggleUserActivityIndicationCommand = new DelegateCommand<object>(ToggleUserActivityIndication, CanExecuteToggleUserActivityIndication);
            NameAreaCommand = new DelegateCommand<object>(this.NameArea);
            KeyUpCommand = new DelegateCommand<object>(HandleKeyUpEvent);
            SortAreaCommand = new DelegateCommand<object>(this.SortAreas, CanSortAreas);
        }

        private void areaValidationWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. It walks the leaf areas in order, checks for cancellation
            // before each one, and reports index + 1 as the progress value with the area as the
            // user state. For 3 areas it reports 1, 2 and 3. A cancel that arrives after the first
            // report stops the loop before the second and marks the run cancelled. The argument
            // must be the AreaModelView array passed by ValidateAllAreas.
            AreaModelView[] areasToValidate = e.Argument as AreaModelView[];
            AreaModelView currentAreaMV = null;
            for (int index = 0; index < areasToValidate.Length; index++)
            {
                if (areaValidationWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                currentAreaMV = areasToValidate[index];
                areaValidationWorker.ReportProgress(index + 1, currentAreaMV);
            }
        }

        private void areaValidationWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The progress value is a count of areas rather than a percentage, so the bound
            // counter climbs from 1 up to CountOfAreasToBeValidated.
            this.CountOfAreasValidated = e.ProgressPercentage;
        }

        private void areaValidationWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only a run that was not cancelled updates the timestamp. The navigation commands
            // were disabled during the run, so they re-evaluate here, and listeners are told that
            // validation has finished.
            if (e.Cancelled == false)
            {
                this.LastValidationCheckTimestamp = DateTime.Now;
            }
            this.RaisePropertyChangedEvent("IsValidationInProgress");
            (this.SelectNextAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.SelectPreviousAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUICommunicationType.AreaValidationForAreaTemplateFinished));
        }

        private void NameArea(object parameter)
        {
            // Nothing happens while no suggestion has been chosen, meaning the name is null or
            // empty.
            if (!string.IsNullOrEmpty(this.selectedAreaName))
            {
                AreaModelView target = parameter as AreaModelView;
                if (target != null)
                {
                    target.PreviewAreaName = SelectedAreaName;
                }
            }
        }

        private void HandleKeyUpEvent(object parameter)
        {
            // Direct cast: the parameter must be an AreaModelView, otherwise this throws.
            AreaModelView selectedModelView = (AreaModelView)parameter;
            SuggestionList = NameSuggestionProvider.Instance.FilterAreaNameSuggestions(selectedModelView.PreviewAreaName, selectedModelView.Area.GetExistingSiblingAreaNames());
        }

        private void SortAreas(object parameter)
        {
            using (BusyAnimationIndicator.Instance)
            {
                var targetAreaMV = parameter as AreaModelView;
                if (targetAreaMV != null)
                {
                    // Sorts the domain children of every non-leaf descendant that has more than
                    // one child, then sorts the target's own model-view children. The busy
                    // indicator covers the whole pass.
                    foreach (var area in targetAreaMV.Area.GetAllNonLeafAreas())
                    {
                        if (area.GetAreas().Count > 1)
                        {
                            area.SortChildAreasByName();
                        }
                    }
                    targetAreaMV.SortChildAreasByName();
                }
            }
        }

        protected bool CanSortAreas(object parameter)
        {
            var targetAreaMV = (parameter as AreaModelView);
            // Disabled for non-area parameters and for subtrees where nothing has two or more
            // children to reorder.
            return targetAreaMV != null && DoesAnyNonLeafAreaHaveMoreThanOneChild(targetAreaMV);
        }

        private bool DoesAnyNonLeafAreaHaveMoreThanOneChild(AreaModelView areaMV)
        {
            // Returns true at once when the area itself has two or more children, and otherwise
            // searches its non-leaf descendants. For example, an area with one child that itself
            // holds three children returns true, so Sort stays enabled.
            if (areaMV.Area.GetAreas().Count <= 1)
            {
                return areaMV.Area.GetAllNonLeafAreas().Exists(area => area.GetAreas().Count > 1);
            }
            return true;
        }

        private void ToggleExpandCollapseState(object args)
        {
            // Goes through the IsExpanded setter so the new state is published, then refreshes the
            // label.
            this.IsExpanded = !this.IsExpanded;
            RaisePropertyChangedEvent("ExpandCollapseText");
        }

        protected virtual void GotFocusOnAreaTreeBlankSpace(object parameter)
        {
            this.isFocusInBlankSpace = bool.Parse(parameter.ToString());
        }

        private void AddTopLevelArea(object parameter)
        {
            AreaModelView subareaModelView = null;
            subareaModelView = parameter as AreaModelView;

            // Commits an area being named; the parameter must be an AreaModelView. An area in Add
            // mode directly under the root calls AddNewArea(null), which starts another new
            // top-level area. Every other area is committed through UpdateArea.
            if (subareaModelView.Mode == ModelViewModes.Add)
            {
                if (subareaModelView.ParentAreaModelView.IsRoot == true)
                {
                    this.AddNewArea(null);
                }
                else
                {
                    this.UpdateArea(subareaModelView);
                }
            }
            else
            {
                UpdateArea(subareaModelView);
            }
        }

        private void AddNewArea(object parameter)
        {
            AreaModelView subareaModelView = null;
            var targetNode = parameter as AreaModelView;

            try
            {
                if (targetNode != null)
                {
                    // Ensure that the parent area node is expanded so that the new area is visible in the UI.
                    targetNode.IsExpanded[this.UIContext] = true;

                    // For products with advanced canvas features, adding under the root creates a
                    // new graphical sheet with its area. The tree then selects that area's parent
                    // floor model view instead of a plain child.
                    if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures() && targetNode.IsRoot)
                    {
                        var parentFloor = ((Project.Fetch().AddNewGraphicalSheetAndAssociatedArea()).AssociatedDomainObject as Area).BelridorParent;
                        subareaModelView = ModelViewCache.GetModelView<AreaModelView>(parentFloor);
                    }
                    else
                    {
                        subareaModelView = targetNode.AddNewArea();
                    }
                    // The target is marked selected here, and the new area takes over the
                    // selection a few steps later.
                    targetNode.IsSelected[this.UIContext] = true;
                }
                else
                {
                    //Adding new area without any sub areas selected, it will be treated as top level area

                    subareaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AddNewArea();

                }

                // Make any previously selected areas unselected.  Without this, more than one area node will show being selected.
                if (this.SelectedNode != null)
                {
                    this.SelectedNode.IsSelected[this.UIContext] = false;
                }
                subareaModelView.IsSelected[this.UIContext] = true;
                // Add mode marks the node as waiting for its name. UpdateArea later moves it to
                // Edit, and CanUpdateArea accepts only nodes that are not already in Edit.
                subareaModelView.Mode = ModelViewModes.Add;
                this.SelectedNode = subareaModelView;
                subareaModelView.IsExpanded[this.UIContext] = true;
                // Also expanded for the engraving report context, so the new area is open there
                // too.
                subareaModelView.IsExpanded[QuantumResiUIContext.EngravingReport] = true;
                (this.SelectNextAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                (this.SelectPreviousAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                (this.DeleteCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                (this.ControlInsertKeysPressedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                (this.InsertKeyPressedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                (this.SortAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                // Seeds the preview with the generated name and offers suggestions that avoid
                // sibling names.
                subareaModelView.PreviewAreaName = subareaModelView.Name;
                this.SuggestionList = NameSuggestionProvider.Instance.FilterAreaNameSuggestions(subareaModelView.PreviewAreaName, subareaModelView.Area.GetExistingSiblingAreaNames());
            }
            catch (PreValidationException ex)
            {
                // A business-rule rejection is shown to the user, and whatever selection changes
                // were already made stay in place.
                this.MessageDialogService.ShowError(ex.Message);
            }
        }

        private void AddSiblingArea(object parameter)
        {
            AreaModelView newSiblingArea = null;
            var targetNode = parameter as AreaModelView;
            // Only an area whose parent is also an area gets a sibling. A node directly under the
            // project is ignored.
            if (targetNode != null && targetNode.ParentModelView is AreaModelView == true)
            {
                var parentArea = targetNode.ParentAreaModelView;
                
                try
                {
                    if (parentArea != null)
                    {
                        // Ensure that the parent area node is expanded so that the new area is visible in the UI.
                        parentArea.IsExpanded[this.UIContext] = true;
                        // Inserts right after the target. For example, a target at index 2 among
                        // its siblings gives a new area at index 3.
                        newSiblingArea = parentArea.AddNewArea(parentArea.AreaModelViewCollection.IndexOf(targetNode) + 1);
                    }
                    else
                    {
                        //Adding new area without any sub areas selected, it will be treated as top level area
                        newSiblingArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AddNewArea();
                    }

                    // Make any previously selected areas unselected.  Without this, more than one area node will show being selected.
                    this.SelectedNode.IsSelected[this.UIContext] = false;
                    newSiblingArea.IsSelected[this.UIContext] = true;
                    newSiblingArea.Mode = ModelViewModes.Add;
                    this.SelectedNode = newSiblingArea;
                    newSiblingArea.IsExpanded[this.UIContext] = true;
                    (this.SelectNextAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    (this.SelectPreviousAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    (this.DeleteCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    (this.ControlInsertKeysPressedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    (this.InsertKeyPressedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    newSiblingArea.PreviewAreaName = newSiblingArea.Name;
                    this.SuggestionList = NameSuggestionProvider.Instance.FilterAreaNameSuggestions(newSiblingArea.PreviewAreaName, newSiblingArea.Area.GetExistingSiblingAreaNames());
                }
                catch (PreValidationException ex)
                {
                    this.MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        protected bool CanUpdateArea(object parameter)
        {
            var areaModelView = parameter as AreaModelView;
            // Committing requires a non-null preview name (an empty one is allowed) and a node
            // that is not in plain Edit mode, that is, one being added or edited inline.
            return areaModelView != null && areaModelView.PreviewAreaName != null && !areaModelView.Mode.Equals(ModelViewModes.Edit);
        }

        private void UpdateArea(object parameter)
        {
            var targetAreaMV = parameter as AreaModelView;
            if (targetAreaMV != null)
            {
                // An empty preview keeps the current name, but the area still leaves edit mode
                // below.
                if (!string.IsNullOrEmpty(targetAreaMV.PreviewAreaName))
                {
                    try
                    {
                        targetAreaMV.Name = targetAreaMV.PreviewAreaName;
                        // The second argument tells the analytics call whether SelectedAreaName
                        // was empty when the name was committed.
                        AreaNameUtility.LogAreaNameAnalytics(targetAreaMV.Name, string.IsNullOrEmpty(this.SelectedAreaName));
                    }
                    catch (PreValidationException)
                    {
                        // On a rejected name, the preview is reset to the stored name before the
                        // exception is rethrown to the caller.
                        targetAreaMV.PreviewAreaName = targetAreaMV.Name;
                        throw;
                    }
                }

                // Returning to Edit ends inline editing. SelectedAreaName and the preview are
                // cleared so that the next rename starts fresh.
                targetAreaMV.Mode = ModelViewModes.Edit;
                RaisePropertyChangedEvent("AreaFullPath");
                this.SelectedAreaName = null;
                targetAreaMV.PreviewAreaName = string.Empty;
            }
        }

        private void SetMulitplierCount(AreaModelView targetArea, int multiplierCount)
        {
            // On a business-rule failure the editing copy is rolled back to the selected area's
            // real count, read through MultiplierCount, and the error is shown.
            try
            {
                SetMyRoomAreaMultiplierCount(targetArea, multiplierCount);
            }
            catch (PreValidationException preValidationException)
            {
                if (this.SelectedAreaMultiplierCount != this.MultiplierCount)
                {
                    this.SelectedAreaMultiplierCount = this.MultiplierCount;
                }
                this.MessageDialogService.ShowError(preValidationException.Message);
            }
        }

        private void UpdateMultiplierCountOnLostFocus(object parameter)
        {
            UpdateMultiplierCountOnLostFocus(this.AreaModelView, this.SelectedAreaMultiplierCount);
        }

        private void UpdateMultiplierCountOnLostFocus(AreaModelView targetArea, int mulitplierCount)
        {
            // Commits only when the edited value differs, and targetArea must not be null. Both
            // properties are raised afterwards because the change may have been applied, cancelled
            // or rolled back.
            if (targetArea.MultiplierCount != mulitplierCount)
            {
                SetMulitplierCount(targetArea, mulitplierCount);
                this.OnPropertyChanged("SelectedAreaMultiplierCount");
                this.OnPropertyChanged("MultiplierCount");
            }
        }

        private void RenameArea(AreaModelView areaModelView)
        {
            // Only an area in Edit mode enters inline editing, with its preview starting from the
            // stored name. Areas still in Add mode are left as they are.
            if (areaModelView.Mode.Equals(ModelViewModes.Edit))
            {
                areaModelView.PreviewAreaName = areaModelView.Name;
                areaModelView.Mode = ModelViewModes.EditInline;
                areaModelView.IsSelected[this.UIContext] = true;
            }
        }

        private void CutArea(object parameter)
        {
            AreaModelView targetAreaMV = null;
            // Uses the parameter when it is an area and the selection otherwise. Only an area in
            // Edit mode can be cut, not one being added or renamed.
            if (parameter != null && parameter is AreaModelView)
            {
                targetAreaMV = parameter as AreaModelView;
            }
            else
            {
                targetAreaMV = this.SelectedNode as AreaModelView;
            }

            if (targetAreaMV != null && targetAreaMV.Mode == ModelViewModes.Edit)
            {                
                // Do not clear entire clipboard while cutting something.  Things like device presets might get cut as well.
                Singleton<Clipboard>.Instance.SetData(targetAreaMV, this.UIContext);
                // Registers areas as the paste type. Unlike CopyArea, this method does not touch
                // the IsCut flag.
                ClipboardContext.Instance.Options.Add(PasteTypes.Area, true);

                (this.PasteCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                // Edit options are republished so that menus reflect the new paste availability.
                EditOption ed = GetEditOptions();
                UIEventArgs args = new UIEventArgs(this.UIContext, ed);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
            }
        }

        private void PasteArea(object parameter)
        {
            try
            {
                // Marks a paste as in progress for the whole operation. The finally block clears
                // the flag on every exit, including the early returns.
                ProjectModelView.PasteCommandInProgress = true;
                var dialogResult = DualStateDialogResult.Close;
                // Nothing happens unless the application-wide paste check passes and the clipboard
                // holds an area.
                if (ApplicationViewModel.Instance.ValidateCanExecutePasteOperation(I18NStringKey.AreaPasteWarningText))
                {
                    AreaModelView pasteAreaModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as AreaModelView;
                    if (pasteAreaModelView != null)
                    {
                        AreaModelView selectedModelView = null;
                        // The target is the root area when focus is on blank space or the
                        // parameter sits directly under the project node. Otherwise it is the
                        // parameter area, and failing that the selected node.
                        if (this.isFocusInBlankSpace || (parameter != null && parameter is AreaModelView && ((AreaModelView)parameter).ParentModelView.ObjectType == ObjectType.Project))
                        {
                            selectedModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                        }
                        else if (parameter != null && parameter is AreaModelView)
                        {
                            selectedModelView = parameter as AreaModelView;
                        }
                        else
                        {
                            selectedModelView = this.SelectedNode as AreaModelView;
                        }

                        // An area with a pedestal that holds 4-gang devices is never pasted this
                        // way; an error is shown instead.
                        if (pasteAreaModelView.Area.IsAreaHavePedestalWith4Gang())
                        {
                            this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.PedestalWith4GangDevicesCustomAreaAssignmentNotAllowed));
                            return;
                        }

                        // Pasting a cut area back into its current parent is rejected with an
                        // error.
                        if (pasteAreaModelView.IsCut[this.UIContext] && pasteAreaModelView.ParentModelView == selectedModelView)
                        {
                            this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.PasteAreaOutsideValidationMessageText));
                            return;
                        }

                        if (selectedModelView != null)
                        {
                            // An area can't be pasted into itself or into any of its descendants.
                            if (selectedModelView.IsDescendantOf(pasteAreaModelView) || selectedModelView.Equals(pasteAreaModelView))
                            {
                                this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.PasteAreaToItselfMessageText));
                                return;
                            }

                            Area areaToBePasted = pasteAreaModelView.Area;
                            Area parentArea = selectedModelView.Area;
                            // Only a cut can change an area's floor, so only a cut can prompt
                            // here, and choosing Cancel (the secondary button) stops the paste. A
                            // copy leaves dialogResult at Cancel, which the check below still lets
                            // through.
                            if (pasteAreaModelView.IsCut[this.UIContext] && IsGraphicalAreaMovingToDifferentFloor(areaToBePasted, parentArea))
                            {
                                dialogResult = this.MessageDialogService.ShowDualStateMessageBox(VisualIdManager.GetManager().GetString(I18NStringKey.GraphicalInformationDeletionWarningMessage, areaToBePasted.Name), VisualIdManager.GetManager().GetString(I18NStringKey.Warning), VisualIdManager.GetManager().GetString(I18NStringKey.Continue), VisualIdManager.GetManager().GetString(I18NStringKey.Cancel), CustomDialogIcons.Warning);
                            }
                            // For a copy (not cut), isCopy is true, so CanMoveArea skips the room
                            // check for presence detection groups.
                            if (dialogResult != DualStateDialogResult.Button2 && CanMoveArea(pasteAreaModelView, selectedModelView, !pasteAreaModelView.IsCut[this.UIContext]))
                            {
                                try
                                {
                                    // BusyText is cleared before the indicator is shown, so no
                                    // earlier message appears with it.
                                    BusyAnimationIndicator.BusyText = string.Empty;
                                    using (var busy = BusyAnimationIndicator.Instance)
                                    {
                                        if (pasteAreaModelView.IsCut[this.UIContext])
                                        {
                                            // For a cut, the area is moved to the end of the
                                            // target's children and becomes selected. For example,
                                            // a target with 3 children receives it at index 3. An
                                            // empty target receives it at 0.
                                            if (selectedModelView.AreaModelViewCollection.Count != 0)
                                            {
                                                // Ensure that the new parent area node is expanded so that the moved area is visible in the UI.
                                                selectedModelView.IsExpanded[this.UIContext] = true;
                                                var targetIndex = selectedModelView.AreaModelViewCollection.Count;
                                                selectedModelView.MoveArea(targetIndex, pasteAreaModelView).IsSelected[this.UIContext] = true;
                                            }
                                            else
                                            {
                                                selectedModelView.MoveArea(0, pasteAreaModelView).IsSelected[this.UIContext] = true;
                                            }
                                        }
                                        else
                                        {
                                            // For a copy, PasteArea duplicates the area, listeners
                                            // are told that the paste completed, and emergency and
                                            // nightlight settings are refreshed on the clipboard
                                            // area's zones.
                                            selectedModelView.PasteArea(pasteAreaModelView);
                                            PublishPasteCompletedEvent();

                                            foreach (ZoneModelView zoneModelView in pasteAreaModelView.ZoneModelViewCollection)
                                            {
                                                zoneModelView.UpdateEmergencyAndNightlight();
                                            }
                                        }

                                        // A cut area is taken off the clipboard after the move, so
                                        // it can be pasted only once; copies stay available.
                                        if (pasteAreaModelView.IsCut[this.UIContext])
                                        {
                                            Singleton<Clipboard>.Instance.ClearClipboard();
                                        }
                                        (this.DeleteCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                                        (this.SortAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                                    }
                                    // Problems collected during the paste are reported together
                                    // after the busy indicator closes. They are then cleared so
                                    // they are not shown again.
                                    if (ClipboardContext.Instance.CopyPasteExceptions.Count > 0)
                                    {
                                        var displayMessage = ClipboardContext.Instance.GetMessageForAllExceptions();
                                        this.MessageDialogService.ShowError(displayMessage);
                                        ClipboardContext.Instance.CopyPasteExceptions.Clear();
                                    }
                                }
                                catch (PreValidationException pve)
                                {
                                    this.MessageDialogService.ShowError(pve.Message);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }            
        }

        private bool IsGraphicalAreaMovingToDifferentFloor(Area areaToBePasted, Area parentArea)
        {
            // Sheets never count. A leaf counts when it is graphical, its default floor differs
            // from the destination's floor, and none of its assigned graphical objects already
            // sits on that floor. A non-leaf counts as soon as any child area counts. For example,
            // a group whose second child is a graphical leaf on floor A, moved under an area on
            // floor B, returns true at that child and stops there.
            bool result = false;
            if (!areaToBePasted.IsSheet())
            {
                if (areaToBePasted.IsLeaf)
                {
                    var newFloor = parentArea.DefaultParentFloor;
                    result = IsGraphicalArea(areaToBePasted) && newFloor != areaToBePasted.DefaultParentFloor && !areaToBePasted.AssignedGraphicalObjectReadOnlyCollection.Any(GDO => GDO.DefaultParentFloor == newFloor);
                }
                else
                {
                    var childAreas = areaToBePasted.GetAllChildAreas(false);
                    foreach (var child in childAreas)
                    {
                        result = IsGraphicalAreaMovingToDifferentFloor(child, parentArea);
                        if (result)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        private static bool IsGraphicalArea(Area area)
        {
            // && binds tighter than ||. An area is graphical when it is a warehouse area with
            // non-area children, or when its default graphical object is a 3D fixture.
            return area.IsWarehouseArea && area.HasNonAreaChildren() || area.DefaultAssignedGraphicalObject != null && area.DefaultAssignedGraphicalObject.GraphicalItemType == GraphicalItemType.Fixture3D;
        }

        private void PublishPasteCompletedEvent()
        {
            // Published after every copy-style paste, carrying an empty object array.
            var args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.PasteAreaCompleted, new object[] { });
            this.EventMessenger.PublishUICommunicationEvent(args);
        }

        private bool CanExecuteEditOptions(object sender)
        {
            return sender != null;
        }

        private bool CanExecuteDeleteOptions(object sender)
        {
            // The rules apply in order. A null or non-area parameter is refused, and so are root
            // and rentable-space areas. The only child of the root is refused. With canvas
            // features, an area whose floors make up all of the project's floor plans is refused.
            // Anything else may be deleted.
            bool canDelete = true;
            if (sender != null)
            {
                var selectedArea = sender as AreaModelView;
                if (!CanExecuteOptionsExcludeRootAreaAndRoomArea(selectedArea))
                {
                    canDelete = false;
                }
                else
                {
                    // Cannot delete the only area in the project.
                    if (selectedArea.ParentAreaModelView.IsRoot && selectedArea.ParentAreaModelView.AreaModelViewCollection.Count == 1)
                    {
                        canDelete = false;
                    }
                    else
                    {
                        canDelete = !IsAllFloorsBeDeleted(selectedArea);
                    }
                }
            }
            else
            {
                canDelete = false;
            }
            return canDelete;
        }

        private static bool IsAllFloorsBeDeleted(AreaModelView selectedArea)
        {           
            // Counts the floor areas under the area, adding one when the area is itself a sheet,
            // and compares the total with the project's graphical floor plans. For example, with 2
            // floor plans and an area holding both floors, 2 == 2 and deletion is refused. An area
            // with no floors (count 0) never blocks.
            if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
            {
                var area = selectedArea.Area;
                int floorCount = area.GetAllChildFloorAreas().Count();
                if (area.IsSheet())
                {
                    floorCount++;
                }

                if (floorCount > 0 && floorCount == Project.Fetch().ObservableGraphicalFloorPlans.Count)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool CanExecuteOptionsExcludeRootAreaAndRoomArea(AreaModelView selectedArea)
        {
            // Null, root and rentable-space areas are excluded. Copy, cut, Ctrl+Insert and delete
            // all use this check.
            bool canCopy = true;
            if (selectedArea != null)
            {
                if (selectedArea.IsRoot || selectedArea.Area.IsAssociatedWithRentableSpace)
                {
                    canCopy = false;
                }
            }
            else
            {
                canCopy = false;
            }
            return canCopy;
        }

        private static bool CanAreaBeCopied(object sender)
        {
            // Only instance areas are refused here. Null or non-area senders pass, and CanCopy's
            // other check rejects them.
            bool canCopy = true;
            if (sender != null)
            {
                var currentAreaMv = sender as AreaModelView;
                
                    if (currentAreaMv != null && currentAreaMv.IsInstanceArea)
                {
                    canCopy = false;
                }
            }

            return canCopy;
        }

        private bool CanExecutePasteArea(object sender)
        {
            // Pasting needs an area on the clipboard that was taken in this tree's context.
            // Template and instance areas can't receive it. With no selection the command stays
            // enabled, because PasteArea can fall back to the root or to its parameter.
            if (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext && Singleton<Clipboard>.Instance.CurrentClipboardObject is AreaModelView)
            {
                // Do not allow paste if the current area is a Template or Instance area
                if (this.AreaModelView != null)
                {
                    if (this.AreaModelView.IsTemplateArea || this.AreaModelView.IsInstanceArea)
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        private void CopyArea(object parameter)
        {
            AreaModelView targetAreaMV = null;
            if (parameter != null && parameter is AreaModelView)
            {
                targetAreaMV = parameter as AreaModelView;
            }
            else
            {
                targetAreaMV = this.SelectedNode as AreaModelView;
            }

            if (targetAreaMV != null && targetAreaMV.Mode == ModelViewModes.Edit)
            {
                Singleton<Clipboard>.Instance.SetData(targetAreaMV, this.UIContext);
                ClipboardContext.Instance.Options.Add(PasteTypes.Area, true);
                // Copy clears the cut flag, so an area that was cut earlier and is now copied
                // pastes as a duplicate rather than as a move.
                targetAreaMV.IsCut[this.UIContext] = false;
                (this.ShowPasteSpecialAreaPopupCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                (this.PasteCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                EditOption ed = GetEditOptions();
                UIEventArgs args = new UIEventArgs(this.UIContext, ed);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
            }
        }

        private bool CanExecuteShowPasteSpecialAreaPopup(object sender)
        {
            // Paste special works only with an area copied (not cut) in this context, and not onto
            // a root, template or instance target.
            if (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext && Singleton<Clipboard>.Instance.CurrentClipboardObject is AreaModelView && !((AreaModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject).IsCut[this.UIContext])
            {
                // Do not allow invoking paste special command if A) current area is a Root/Template/Instance area
                if (this.AreaModelView != null)
                {
                    if (this.AreaModelView.IsRoot || this.AreaModelView.IsTemplateArea || this.AreaModelView.IsInstanceArea)
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }


        public bool CanExecuteToggleUserActivityIndication(object sender)
        {
            // Shares the flag test that decides whether the presence detection checkbox is shown.
            return FeatureFlagType.RentableSpace.IsFeatureFlagEnabled() && !FeatureFlagType.RoomMiscellaneousLoad.IsFeatureFlagEnabled();
        }

        /// <summary>
        /// Gets the value to show/hide the Presence Detection checkbox on the design page
        /// </summary>
        public bool ShowToggleUserActivityIndicationCheckbox
        {
            get
            {
                // Visibility follows the same flags as the command's CanExecute.
                return CanExecuteToggleUserActivityIndication(null);
            }
        }
        private void ShowPasteSpecialAreaPopup(object parameter)
        {
            if (ApplicationViewModel.Instance.ValidateCanExecutePasteOperation(I18NStringKey.AreaPasteWarningText) && Singleton<Clipboard>.Instance.CurrentClipboardObject is AreaModelView)
            {
                AreaModelView selectedModelView = null;
                // The target is the root when focus is on blank space. Otherwise it is the
                // selected node, which must then be an area.
                if (isFocusInBlankSpace)
                {
                    selectedModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                }
                else
                {
                    selectedModelView = this.SelectedNode as AreaModelView;
                }
                DialogHandle newDialogHandle = this.PrepareDialog("PasteSpecialAreaView");
                // The popup is told whether the target is a leaf, and this is published before the
                // modal dialog is shown.
                var args = new UICommunicationEventArgs(this.UIContext,QuantumResiUICommunicationType.PasteSpecialPopupOpened, selectedModelView.IsLeaf);
                this.EventMessenger.PublishUICommunicationEvent(args);
                this.ShowViewAsModalDialog(newDialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.AreaPasteSpecial));
            }
        }

        private void ClosePasteSpecialAreaPopup(object parameter)
        {
            (this.ShowPasteSpecialAreaPopupCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            // Re-evaluates paste special availability, then closes the popup by its view name.
            this.ClosePopupView("PasteSpecialAreaView");
        }

        private void PasteSpecialArea(object parameter)
        {
            try
            {
                // Like PasteArea, this flags a paste in progress, and the finally block clears the
                // flag on every exit.
                ProjectModelView.PasteCommandInProgress = true;
                AreaModelView pastingModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as AreaModelView;
                // Default options are merged into the clipboard options before they are read. Keys
                // already set by the user are kept.
                this.UpdateClipboardWithPreferences();
                this.ClosePopupView("PasteSpecialAreaView");

                if (pastingModelView != null)
                {
                    var selectedPreferenceOptions = ClipboardContext.Instance.Options;
                    // The options are read by key and cast to PasteSpecialOption, so the
                    // auto-assign pedestal and paste-inside entries must be present.
                    if(pastingModelView.Area.IsAreaHavePedestalWith4Gang() && ((PasteSpecialOption)selectedPreferenceOptions[PasteSpecialAreaOptionType.AutoAssignPedestalControlsEnabled]).IsOptionSelected)
                    {
                        this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.PedestalWith4GangDevicesPasteWithPedestalAutoCreateOptionNotAllowed));
                        return;
                    }

                    AreaModelView selectedModelView = null;
                    if (isFocusInBlankSpace)
                    {
                        selectedModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                    }
                    else if (parameter != null && parameter is AreaModelView)
                    {
                        selectedModelView = parameter as AreaModelView;
                    }
                    else
                    {
                        selectedModelView = this.SelectedNode as AreaModelView;
                    }

                    // Pasting into a descendant is always refused. Pasting onto the area itself is
                    // refused only when the paste-inside option is selected.
                    if (selectedModelView.IsDescendantOf(pastingModelView) || (selectedModelView.Equals(pastingModelView) && ((PasteSpecialOption)selectedPreferenceOptions[PasteSpecialAreaOptionType.PerformPasteSpecialInsideArea]).IsOptionSelected))
                    {
                        this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.PasteAreaToItselfMessageText));
                        return;
                    }

                    try
                    {
                        BusyAnimationIndicator.BusyText = string.Empty;
                        using (BusyAnimationIndicator.Instance)
                        {
                            selectedModelView.PasteArea(pastingModelView);
                            PublishPasteCompletedEvent();
                            // A cut source is taken off the clipboard after the paste, so it can't
                            // be pasted twice.
                            if (pastingModelView.IsCut[this.UIContext] == true)
                            {
                                Singleton<Clipboard>.Instance.ClearClipboard();
                            }
                        }
                    }
                    catch (PreValidationException pve)
                    {
                        this.MessageDialogService.ShowError(pve.Message);
                    }

                    // For copies, the paste special options are removed again so the next paste
                    // starts from the defaults.
                    if (!pastingModelView.IsCut[this.UIContext])
                    {
                        this.RemoveClipboardWithPreferences();
                    }
                    if (ClipboardContext.Instance.CopyPasteExceptions.Count > 0)
                    {
                        var displayMessage = ClipboardContext.Instance.GetMessageForAllExceptions();
                        this.MessageDialogService.ShowError(displayMessage);
                        ClipboardContext.Instance.CopyPasteExceptions.Clear();
                    }
                }
                // Closes the paste special popup on the normal path. The early returns above skip
                // this step.
                this.ClosePopupView("PasteSpecialAreaView");
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        private void UpdateClipboardWithPreferences()
        {
            // Adds each default option only when its key is missing, so choices made in the popup
            // win over the defaults.
            var pasteSpecialAreaOptions = PasteSpecialPreferenceFactory.GetPreferenceOptions(PasteTypes.Area);
            foreach (var option in pasteSpecialAreaOptions)
            {
                if (!ClipboardContext.Instance.Options.ContainsKey(option.PasteSpecialItem))
                {
                    ClipboardContext.Instance.Options.Add(option.PasteSpecialItem, option);
                }
            }
        }

        private void RemoveClipboardWithPreferences()
        {
            // Removes every area option key the factory knows about, whether a default or the user
            // set it.
            var pasteSpecialAreaPreferences = PasteSpecialPreferenceFactory.GetPreferenceOptions(PasteTypes.Area);
            foreach (var option in pasteSpecialAreaPreferences)
            {
                if (ClipboardContext.Instance.Options.ContainsKey(option.PasteSpecialItem))
                {
                    ClipboardContext.Instance.Options.Remove(option.PasteSpecialItem);
                }
            }
        }

        private void DeleteArea(object parameter)
        {
            var areaModelView = parameter as AreaModelView;
            // Deletion runs only after CheckIfCanBeDeleted has either shown its refusal or
            // received confirmation.
            if (areaModelView != null && CheckIfCanBeDeleted(areaModelView) == true)
            {
                ProceedToDeleteArea(areaModelView);
            }
        }

        private void ProceedToDeleteArea(AreaModelView areaModelView)
        {
            try
            {
                BusyAnimationIndicator.BusyText = string.Empty;
                using (BusyAnimationIndicator.Instance)
                {
                    // Wired dimmer link addresses are captured before deletion, while the devices
                    // still exist. They are then passed to
                    // UpdateAddressOnLinkForUnassignedDevices.
                    var linkWithAddressOnLinkForWiredDimmer = this.GetLinkWithAddressOnLinkForWiredDimmer(areaModelView);
                    areaModelView.Delete();
                    this.SetAddressOnLinkForWiredDimmer(linkWithAddressOnLinkForWiredDimmer);
                    QuantumResiUtilities.RaiseProcessorLinkUpdateEvent();
                }

            }
            catch (PreValidationException pve)
            {
                // Some rule failures can be recovered from. For the spectrum group case the user
                // may confirm, extra third-party devices are unassigned, and the delete runs. For
                // cross-connected zones the zones can be moved first. For rentable spaces,
                // presence detection can be disabled on the listed spaces. Any other failure is
                // only shown.
                if (pve.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotDeleteOneSpectrumGroup)
                {
                    var proceedDeleteAreaChoice = this.MessageDialogService.ShowYesNo(pve.Message, CustomDialogIcons.Warning);
                    if (proceedDeleteAreaChoice == CustomDialogResults.Yes)
                    {
                        if (UnassignExtraThirdPartyDevicesFromAdjacentProcessor(areaModelView))
                        {
                            areaModelView.Delete();
                        }
                        else
                        {
                            this.MessageDialogService.ShowError(pve.Message);
                        }
                    }
                }
                else if (pve.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotDeleteAreaBecauseItHasConstraintWithEntitiesOutsideOfArea)
                {
                    HandleBusinessRuleCannotDeleteArea(areaModelView, pve.Message);
                }
                else if (pve.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotDeleteAreaBecauseItContainsAZoneAssociatedWithRentableSpace)
                {
                    var rentableSpacesDisableGpd = areaModelView.Area.GetRentableSpacesToDisableGPD();
                    // For example, spaces named A and B append a line break followed by "A, B" to
                    // the message.
                    var rentableSpaceNames = "\n" + string.Join(", ", rentableSpacesDisableGpd.Select(rs => rs.Name));

                    var result = this.MessageDialogService.ShowContinueCancel(pve.Message + rentableSpaceNames, prominentButton: CustomDialogProminentButton.Primary);
                    if (result == CustomDialogResults.Continue)
                    {
                        RentableSpace.DisablePresenceDetectionForAssociatedRentableSpaces(rentableSpacesDisableGpd);
                        var linkWithAddressOnLinkForWiredDimmer = GetLinkWithAddressOnLinkForWiredDimmer(areaModelView);
                        areaModelView.Delete();
                        SetAddressOnLinkForWiredDimmer(linkWithAddressOnLinkForWiredDimmer);
                    }
                }
                else
                {
                    this.MessageDialogService.ShowError(pve.Message);
                }
            }

            // Runs whatever the outcome, so command states refresh even when deletion failed or
            // was cancelled.
            if (this.SourceCollection.Count == 0)
            {
                this.SelectedNode = null;
            }
            (this.SelectNextAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.SelectPreviousAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.DeleteCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.ControlInsertKeysPressedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.InsertKeyPressedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.SortAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
        }

        private void HandleBusinessRuleCannotDeleteArea(AreaModelView areaModelView, string message)
        {
            // Choosing Primary moves the cross-connected zones to their controllers' areas. If
            // some devices can't be resolved, their paths are listed in a warning and the area
            // stays. Otherwise deletion is retried through ProceedToDeleteArea, which may come
            // back here if another rule fails.
            var crossConnectedDevices = LocalZoneCrossConnectionHelper.GetCrossConnectedDevices(areaModelView.Area);

            var dialogResult = this.MessageDialogService.ShowDualStateMessageBox(message, languageManager.GetString(I18NStringKey.Warning),
                languageManager.GetString(I18NStringKey.BusinessRuleOptionMoveUp),
                languageManager.GetString(I18NStringKey.Cancel), CustomDialogIcons.CannotField);

            if (dialogResult == DualStateDialogResult.Button1)
            {
                var unresolvedDevices = areaModelView.Area.MoveZoneToItsControllerArea(crossConnectedDevices);
                if (unresolvedDevices.Any())
                {
                    var deviceLocations = string.Join(Environment.NewLine, unresolvedDevices.Select((device) => device.Path.FullPathWithoutProcessorSystemName));
                    this.MessageDialogService.ShowWarning(languageManager.GetString(I18NStringKey.BusinessRuleZoneWarning, deviceLocations));
                }
                else
                {
                    ProceedToDeleteArea(areaModelView);
                }
            }
        }

        private static bool UnassignExtraThirdPartyDevicesFromAdjacentProcessor(AreaModelView areaModelView)
        {
            // For each first processor inside the area, finds the other processors of its
            // processor system that lie outside the area. The first of those keeps at most 5
            // third-party ethernet devices. The method returns false only when that step raises a
            // business-rule failure, which stops the delete.
            var success = true;
            const uint maxThirdPartyDeviceCountPerProcessor = 5;
            try
            {
                var allProcessor = areaModelView.AllDevices.Where(enclosureDevice => enclosureDevice is ProcessorModelView).Cast<ProcessorModelView>();
                if (allProcessor.Any() == true)
                {
                    ////Unassigning extra third party from First Processor
                    var firstProcessorBeingDeleted = allProcessor.Where(processor => processor.IsFirstProcessor);
                    foreach (var processor in firstProcessorBeingDeleted)
                    {
                        var allProcessorFromProcessorSystem = processor.AssignedProcessorSystemModelView.ProcessorModelViewCollection.ToList();
                        allProcessorFromProcessorSystem = allProcessorFromProcessorSystem.Except(allProcessor).ToList();
                        if (allProcessorFromProcessorSystem.Count > 0)
                        {
                            var firstprocessor = ProcessorSystemModelView.GetFirstProcessor(allProcessorFromProcessorSystem);
                            firstprocessor.UnassignExtraEthernetDevices(maxThirdPartyDeviceCountPerProcessor);
                        }
                    }
                }
            }
            catch (PreValidationException)
            {
                success = false;
            }

            return success;
        }

        private List<WiredDimmerAssignedLinkInfo> GetLinkWithAddressOnLinkForWiredDimmer(AreaModelView areaModelView)
        {
            // Checks the area itself when it is a leaf, otherwise every leaf below it. Each RD2
            // device whose first link node is assigned to a link contributes that link and its
            // address. Only the first link node is inspected, and each info value is filled field
            // by field.
            var wiredDimmerAssignedLinkInfo = new List<WiredDimmerAssignedLinkInfo>();
            List<AreaModelView> leafAreas;
            if (areaModelView.IsLeaf)
            {
                leafAreas = new List<AreaModelView> {areaModelView};
            }
            else
            {
                leafAreas = areaModelView.GetAllLeafAreas(false);
            }

            foreach (var area in leafAreas)
            {
                foreach (var controlStationModelView in area.ControlStationModelViewCollection)
                {
                    foreach (var device in controlStationModelView.DeviceModelViewCollection)
                    {
                        if (device.ControlStationDeviceInfo != null && device.ControlStationDeviceInfo.DeviceType == DeviceType.RD2 && device.LinkNodeModelViewCollection.Count >0 && device.LinkNodeModelViewCollection[0].LinkAssignedTo != null)
                        {
                            WiredDimmerAssignedLinkInfo info = new WiredDimmerAssignedLinkInfo();
                            info.AddressOnLink = device.LinkNodeModelViewCollection[0].AddressOnLink;
                            info.Link = device.LinkNodeModelViewCollection[0].LinkAssignedTo;
                            wiredDimmerAssignedLinkInfo.Add(info);
                        }
                    }
                }
            }
            return wiredDimmerAssignedLinkInfo;
        }

        private void SetAddressOnLinkForWiredDimmer(List<WiredDimmerAssignedLinkInfo> linkWithAddressOnLinks)
        {
            // Entries without an address are skipped, and the address is cast to uint for the
            // update call.
            foreach (var linkWithAddressOnLink in linkWithAddressOnLinks)
            {
                if (linkWithAddressOnLink.AddressOnLink != null)
                {
                    ApplicationViewModel.UpdateAddressOnLinkForUnassignedDevices(linkWithAddressOnLink.Link,
                        (uint)linkWithAddressOnLink.AddressOnLink);
                }
            }
        }

        private bool CheckIfCanBeDeleted(AreaModelView areaModelView)
        {
            // The first match wins. Hard refusals show an error and return false: the root's only
            // child, an area holding all floors, the last HVAC used by a third-party HVAC, and
            // processors that must be deactivated first. Activated devices on a link node, or hub
            // enclosures with activated devices, ask Continue/Cancel. Otherwise the plain
            // confirmation returns true only for Delete.
            bool canDelete = true;
            if ((areaModelView.ParentAreaModelView == ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView && areaModelView.ParentAreaModelView.AreaModelViewCollection.Count == 1) || IsAllFloorsBeDeleted(areaModelView))
            {
                canDelete = false;
                this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.CannotDelete));
            }
            else if (areaModelView.CheckIfAnyHVACIsTheLastAssignedHVACOfAThirdPartyHVAC())
            {
                canDelete = false;
                this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.HVACUsedByThirdPartyHVACError));
            }
            else if (areaModelView.AllProcessors.Any(processor => processor.ShouldDeactivateBeforeDeletion()))
            {
                var processors = new StringBuilder();
                foreach (var processor in areaModelView.AllProcessors.Where(processor =>processor.ShouldDeactivateBeforeDeletion()))
                {
                    // Each processor path is shown relative to the area by dropping the area's
                    // path length plus one separator character. For example, an area path of 5
                    // characters drops the first 6 characters of each processor path.
                    processors.AppendLine(processor.FullPathWithoutAreaWithAngleSeparator.Substring(areaModelView.FullPathWithoutAreaWithAngleSeparator.Length + 1));
                }
                this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.DeleteAreaCausesDistributionSystemToBecomIsolated, areaModelView.Name, processors));
                canDelete = false;
            }
            else if (areaModelView.GetAllLeafAreas().Any(area => area.SmartLampModelViewCollection.Any(lamp => lamp.IsActivated)) 
                || areaModelView.GetAllLeafAreas().Any(area => area.DeviceModelViewCollection.Any(device => device.IsActivated && device.PegasusLinkNode != null)))
            {
                canDelete = this.MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.DeleteAreaOnlineDevicesForOneProcessor), languageManager.GetString(I18NStringKey.DeleteButton), CustomDialogProminentButton.Second, CustomDialogIcons.Warning) == CustomDialogResults.Continue;
            }
            else if (areaModelView.GetAllLeafAreas().Any(area => area.EnclosureModelViewCollection.Any(enclosure => enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsClearConnectTypeXHub() && enclosure.ProcessorModelViewCollection.Any(processor => processor.NumberOfActivatedDevices > 0))))
            {
                canDelete = this.MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.DeleteAreaConnectBridgeDuplicateConnectionType), languageManager.GetString(I18NStringKey.Delete), CustomDialogProminentButton.Second, CustomDialogIcons.Warning) == CustomDialogResults.Continue;
            }
            else
            {
                canDelete = this.MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.AreaDelete, areaModelView.Name), CustomDialogProminentButton.None) == CustomDialogResults.Delete;
            }
            return canDelete;
        }

        /// <summary>
        /// When you are collapsing a parent of the currently selected node, you add the parent to list of collapsed nodes for Undo/Redo. Once 
        /// collapsed, you need to expand the parent to ensure that the selected node is viiible. 
        /// </summary>
        /// <param name="areaModelView"></param>
        private void ExpandParent(AreaModelView areaModelView)
        {
            // Walks up the tree and expands every area on the way. It stops at the root, which is
            // not expanded here. The area passed in must not be null.
            if (areaModelView.IsRoot)
            {
                return;
            }

            areaModelView.IsExpanded[this.UIContext] = true;
            ExpandParent(areaModelView.ParentAreaModelView);
        }

        protected bool CanSelectNextArea(object sender)
        {
            // Disabled while validation runs and when no navigable leaf follows the selection.
            return this.SelectedNode != null && GetNextLeafNode(this.SelectedNode as AreaModelView) != null && !this.IsValidationInProgress;
        }

        /// <summary>
        /// Allows you to move forward through the areas using the Control+SPACE key shortcut.
        /// </summary>
        /// <param name="parameter"></param>
        protected void SelectNextArea(object parameter)
        {
            if (this.SelectedNode != null)
            {
                AreaModelView nextAreaModelView = GetNextLeafNode(this.SelectedNode as AreaModelView);
                if (nextAreaModelView != null)
                {
                    // The selection flags are swapped by hand so that exactly one node shows as
                    // selected.
                    this.SelectedNode.IsSelected[UIContext] = false;
                    nextAreaModelView.IsSelected[UIContext] = true;
                    this.SelectedNode = nextAreaModelView;
                }
            }

            // Expands the chain of parents above the selection so that it is visible.
            ExpandParent((this.SelectedNode as AreaModelView).ParentAreaModelView);
        }

        /// <summary>
        /// Used to find the next area to be selected for recursive purposes.
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <returns></returns>
        private AreaModelView GetNextLeafNode(AreaModelView areaModelView)
        {
            // Steps through successive leaves until one is navigable. Because CanNavigateNode
            // depends only on DesignAction, this returns the next leaf under the listed actions.
            // Under any other action it walks every remaining leaf recursively and returns null.
            AreaModelView nextAreaModelView = areaModelView.GetNextLeafNode();
            if (nextAreaModelView != null && CanNavigateNode(nextAreaModelView))
            {
                return nextAreaModelView;
            }
            else if (nextAreaModelView != null)
            {
                return GetNextLeafNode(nextAreaModelView);
            }
            return null;
        }

        private bool CanNavigateNode(AreaModelView areaModelView)
        {
            // The outcome depends only on the current DesignAction, not on the area passed in.
            // Navigation is allowed for the seven listed actions and for no other action.
            if (this.DesignAction == DesignAction.DefineControls ||
                this.DesignAction == DesignAction.DefineLoads ||
                this.DesignAction == DesignAction.DefineShades ||
                this.DesignAction == DesignAction.DefineLinkAssignment ||
                this.DesignAction == DesignAction.DefineEquipment ||
                this.DesignAction == DesignAction.DefineLineItems ||
                this.DesignAction == DesignAction.DefineAreaFunctions)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected bool CanSelectPreviousArea(object sender)
        {
            // Mirrors CanSelectNextArea, but looks backwards through the leaves.
            return this.SelectedNode != null && GetPrevLeafNode(this.SelectedNode as AreaModelView) != null && !this.IsValidationInProgress;
        }

        /// <summary>
        /// Allows you to move backwards through the areas using the Control+SHIFT+SPACE key shortcut.
        /// </summary>
        /// <param name="parameter"></param>
        protected void SelectPreviousArea(object parameter)
        {
            if (this.SelectedNode != null)
            {
                // Same swap as SelectNextArea, using the previous navigable leaf.
                AreaModelView prevAreaModelView = GetPrevLeafNode(this.SelectedNode as AreaModelView);
                if (prevAreaModelView != null)
                {
                    this.SelectedNode.IsSelected[UIContext] = false;
                    prevAreaModelView.IsSelected[UIContext] = true;
                    this.SelectedNode = prevAreaModelView;
                }
            }

            ExpandParent((this.SelectedNode as AreaModelView).ParentAreaModelView);
        }

        /// <summary>
        /// Used to find the previous area to be selected for recursive purposes.
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <returns></returns>
        private AreaModelView GetPrevLeafNode(AreaModelView areaModelView)
        {
            // Mirror of GetNextLeafNode, walking backwards through the leaves.
            AreaModelView nextAreaModelView = areaModelView.GetPreviousLeafNode();
            if (nextAreaModelView != null && CanNavigateNode(nextAreaModelView))
            {
                return nextAreaModelView;
            }
            else if (nextAreaModelView != null)
            {
                return GetPrevLeafNode(nextAreaModelView);
            }
            return null;
        }

        private void OnClipboardClear(object parameter)
        {
            // When the clipboard is cleared elsewhere, the paste commands re-evaluate. The null
            // checks cover events that arrive before the commands exist.
            if (PasteCommand != null)
            {
                (PasteCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            }

            if (ShowPasteSpecialAreaPopupCommand != null)
            {
                (this.ShowPasteSpecialAreaPopupCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            }
        }

        private void ValidateAllAreas(object parameter)
        {
            // Collects every leaf area under the root. Nothing starts when there are none or when
            // a run is already going, since a busy BackgroundWorker can't be started again. For
            // example, 12 leaves set the total to 12 and the counter to 0 before the worker
            // starts.
            AreaModelView[] allLeafAreasToValidate = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas(false).ToArray();
            if (allLeafAreasToValidate.Length == 0 || areaValidationWorker.IsBusy)
            {
                return;
            }
            this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUICommunicationType.AreaValidationForAreaTemplateStarted));
            this.CountOfAreasToBeValidated = allLeafAreasToValidate.Length;
            this.CountOfAreasValidated = 0d;
            areaValidationWorker.RunWorkerAsync(allLeafAreasToValidate);
            // Raised after the start, so the busy state reads true and the navigation commands
            // disable.
            this.RaisePropertyChangedEvent("IsValidationInProgress");
            (this.SelectNextAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            (this.SelectPreviousAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
        }

        private void CancelAreaValidation(object parameter)
        {
            // Cancellation is cooperative. DoWork stops at its next check, and RunWorkerCompleted
            // then leaves the timestamp alone.
            if (areaValidationWorker.IsBusy)
            {
                areaValidationWorker.CancelAsync();
            }
        }

        private void ToggleUserActivityIndication(object parameter)
        {
            // Flips presence detection on the selected rentable space, which exists only while the
            // flag is on. The command's CanExecute requires that flag.
            if (this.SelectedRentableSpace.IsPresenceDetectionEnabled)
            {
                this.SelectedRentableSpace.DisablePresenceDetectionIndication();
            }
            else
            {
                try
                {
                    this.SelectedRentableSpace.EnablePresenceDetectionIndication();
                }
                catch (PreValidationException ex)
                {
                    // When enabling is rejected, the property is re-raised asynchronously so that
                    // the bound checkbox shows the stored value again.
                    this.RaisePropertyChangedEventAsync("IsPresenceDetectionEnabled");
                    Log.LogInformation("A business rule failed when trying to enable presence detection");
                    this.MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        #endregion Command Related

        #region Other Private Methods

        private void OnNavigationExpandCollapseChanged(UICommunicationEventArgs eventArgs)
        {
            // The event data must be a bool. Re-setting IsSelected on the current node after the
            // layout changes brings the selection back into view.
            this.IsTreeViewInExpandedMode = (bool)eventArgs.Data;
            
            //Once this event got fired, expand to selected node if exists
            if (this.SelectedNode != null)
            {
                this.SelectedNode.IsSelected[this.UIContext] = true;
            }
        }

        /// <summary>
        /// Move the dropped area. The area can't be moved if the new parent is doesn't like the dragged node.
        /// </summary>
        /// <param name="eventArgs"></param>
        private void OnAreaDropped(DragDropEventArgs eventArgs)
        {
            try
            {
                ExtendedListBoxTreeItemData draggedItem = eventArgs.DragDropData.DraggedItem as ExtendedListBoxTreeItemData;
                ExtendedListBoxTreeItemData pastePosition = eventArgs.DragDropData.DropPosition as ExtendedListBoxTreeItemData;

                // Ignores drops that lack either tree item and drops onto the dragged item itself.
                // Both items must carry AreaModelView data.
                if (draggedItem != null && pastePosition != null && draggedItem != pastePosition)
                {
                    AreaModelView draggedNode = draggedItem.Data as AreaModelView;
                    AreaModelView sibling = pastePosition.Data as AreaModelView;
                    bool isBefore = eventArgs.DragDropData.IsBeforeTargetPosition;

                    // Prevent dropping the item on a node that is itself or its descendent
                    if (sibling.IsDescendantOf(draggedNode))
                    {
                        this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.PasteAreaToItselfMessageText));
                        return;
                    }

                    // Do not Allow Dragging around the Root Area
                    if (!sibling.Area.IsRoot)
                    {
                        AreaModelView newParent = null;
                        // Dropping before a node makes the preceding sibling (the highest index
                        // below the target) the candidate parent. Dropping after a node makes the
                        // target itself the candidate. For example, dropping before the node at
                        // index 0 finds no candidate, so the area is only reordered among the
                        // target's siblings.
                        if (isBefore)
                        {
                            newParent = sibling.ParentAreaModelView.AreaModelViewCollection.LastOrDefault(areaMV => areaMV.Index < sibling.Index);
                        }
                        else
                        {
                            newParent = sibling;
                        }

                        // Dropping an area relative to itself as the candidate does nothing.
                        if (newParent != draggedNode)
                        {
                            if (newParent == null)
                            {
                                // A default Cancel from the graphical check counts as permission.
                                // Only an explicit Cancel choice in the floor-change warning stops
                                // the move.
                                if (HandleGraphicalInformationDeletion(draggedNode, sibling) != DualStateDialogResult.Button2 && CanMoveArea(draggedNode, sibling.ParentAreaModelView))
                                {
                                    sibling.ParentAreaModelView.MoveArea(draggedNode, sibling, isBefore);
                                }
                            }
                            else if (!newParent.Area.HasNonAreaChildren())
                            {
                                // When the candidate has no non-area children, the user chooses
                                // between nesting under it (Button1) and placing the area beside
                                // the drop target (Button2). Cancel, or declining the
                                // floor-change warning, leaves the tree unchanged.
                                var choice = this.MessageDialogService.ShowTriStateMessageBox(languageManager.GetString(I18NStringKey.GraphicalInformationDeletionWarningMessage2, newParent.Area.Name),
                                                                                              VisualIdManager.GetManager().GetString(I18NStringKey.Location),
                                                                                              VisualIdManager.GetManager().GetString(I18NStringKey.BasedOnTargetParentArea),
                                                                                              VisualIdManager.GetManager().GetString(I18NStringKey.BasedOnTargetPosition),
                                                                                              VisualIdManager.GetManager().GetString(I18NStringKey.Cancel),
                                                                                              CustomDialogIcons.Question, CustomDialogProminentButton.Primary);
                                if ((choice == TriStateDialogResult.Button1 || choice == TriStateDialogResult.Button2) && HandleGraphicalInformationDeletion(draggedNode, newParent) != DualStateDialogResult.Button2)
                                {
                                    if (choice == TriStateDialogResult.Button1 && CanMoveArea(draggedNode, newParent))
                                    {
                                        newParent.MoveArea(draggedNode);
                                    }
                                    else if (choice == TriStateDialogResult.Button2 && CanMoveArea(draggedNode, sibling.ParentAreaModelView))
                                    {
                                        sibling.ParentAreaModelView.MoveArea(draggedNode, sibling, isBefore);
                                    }
                                }
                            }
                            else
                            {
                                // A candidate that already holds non-area children gets no prompt;
                                // the area is placed beside the drop target.
                                if (HandleGraphicalInformationDeletion(draggedNode, sibling) != DualStateDialogResult.Button2 && CanMoveArea(draggedNode, sibling.ParentAreaModelView))
                                {
                                    sibling.ParentAreaModelView.MoveArea(draggedNode, sibling, isBefore);
                                }
                            }
                        }

                        (this.SelectNextAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                        (this.SelectPreviousAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                        (this.SortAreaCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                    }
                }
            }
            catch (PreValidationException pve)
            {
                // Any business-rule rejection during the move is shown to the user.
                this.MessageDialogService.ShowError(pve.Message);
            }
        }

        private bool CanMoveArea(AreaModelView childAreaMV, AreaModelView destinationAreaMV, bool isCopy = false)
        {
            // These checks apply only when some area is associated with a rentable space. The
            // destination may not contain such an area, and the moved area may not be one. For a
            // move (not a copy) while a presence detection group exists, both must share the same
            // room-level area. Each refusal shows a warning and returns false.
            if (Project.Instance.RentableSpaceAreaAssociationsExist() == true)
            {
                if(destinationAreaMV.Area.GetAllChildAreas(false).Exists(area => area.IsAssociatedWithRentableSpace))
                {
                    this.MessageDialogService.ShowWarning(VisualIdManager.GetManager().GetString(I18NStringKey.MoveAreaFailedDestinationAreaContainsRoomAreas));
                    return false;
                }

                if (childAreaMV.Area.IsAssociatedWithRentableSpace)
                {
                    this.MessageDialogService.ShowWarning(VisualIdManager.GetManager().GetString(I18NStringKey.RoomAreaAssociatedToRentableSpace, childAreaMV.Name));
                    return false;
                }

                if (!isCopy)
                {
                    if (Project.Instance.PresenceDetectionGroupExists() == true)
                    {
                        if (childAreaMV.Area.GetRoomLevelArea()?.Id != destinationAreaMV.Area.GetRoomLevelArea()?.Id)
                        {
                            this.MessageDialogService.ShowWarning(VisualIdManager.GetManager().GetString(I18NStringKey.MoveAreaFailedPresenceDetectionGroupExists, childAreaMV.Area.GetRoomLevelArea().Name));
                            return false;
                        }
                    }

                }
            }

            return true;
        }

        private DualStateDialogResult HandleGraphicalInformationDeletion(AreaModelView draggedNode, AreaModelView sibling)
        {
            // Prompts only when the dragged area has a default graphical object and would change
            // floor. When no prompt is needed it returns Cancel, which callers treat as
            // permission.
            DualStateDialogResult result = DualStateDialogResult.Close;
            if (draggedNode.Area.DefaultAssignedGraphicalObject != null && IsGraphicalAreaMovingToDifferentFloor(draggedNode.Area, sibling.Area))
            {
                result = this.MessageDialogService.ShowDualStateMessageBox(VisualIdManager.GetManager().GetString(I18NStringKey.GraphicalInformationDeletionWarningMessage, draggedNode.Area.Name),
                                                                                         VisualIdManager.GetManager().GetString(I18NStringKey.Warning),
                                                                                         VisualIdManager.GetManager().GetString(I18NStringKey.Continue),
                                                                                         VisualIdManager.GetManager().GetString(I18NStringKey.Cancel),
                                                                                         CustomDialogIcons.Warning);
            }
            return result;
        }

        private void OnDesignActionChanged(UIEventArgs<DesignAction> args)
        {
            // Entering DefineAreaFunctions starts validation. Moving to any other action cancels a
            // run that is in progress.
            if (args.Data != null)
            {
                this.DesignAction = args.Data;

                if (DesignAction == DesignAction.DefineAreaFunctions)
                {
                    ValidateAllAreasCommand.Execute(null);
                }
                else
                {
                    if (IsValidationInProgress)
                    {
                        CancelAreaValidationCommand.Execute(null);
                    }
                }
            }
        }

        private void SelectFirstNodeAfterProcessorModelViewChanged()
        {
            // Selects the root's first child when there is one, otherwise clears the selection.
            // The published edit options always include paste special.
            if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection.Count > 0)
            {
                SelectedNode = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection[0];
                SelectedNode.IsSelected[UIContext] = true;
            }
            else
            {
                SelectedNode = null;
            }

            UIEventArgs args = new UIEventArgs(this.UIContext, GetEditOptions() | EditOption.PasteSpecial);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
        }

        private void DeSelectNodeBeforeProcessorModelViewChanged()
        {
            // Clears the selection flag before the processor system changes, so the old node does
            // not stay highlighted.
            if (SelectedNode != null)
            {
                this.SelectedNode.IsSelected[this.UIContext] = false;
            }
        }

        private void ReInitializeSettings()
        {
            // A saved id of 0 means there is nothing to restore, so the first area is selected.
            // Otherwise the selection is left for UpdateSelectedNode.
            if (ViewStateManager.Instance.SelectedAreaId == 0)
            {
                SelectFirstNodeAfterProcessorModelViewChanged();
            }
        }

        private void OnProjectModeChange(UIEventArgs args)
        {
            // Saves the selection only while the design tab is the current tab.
            if (ApplicationViewModel.Instance.SelectedTab == ApplicationMainTab.Design)
            {
                SaveSelectedArea();
            }
        }

        private void SaveSelectedArea()
        {
            // Stores the selected area's id and clears its selection flag. With no usable
            // selection, a stored id whose model view is no longer cached is reset to 0, so
            // ReInitializeSettings will fall back to the first area.
            if ((this.SelectedNode != null) && ((AreaModelView)this.SelectedNode).Area != null)
            {
                ViewStateManager.Instance.SelectedAreaId = this.SelectedNode.Id;
                this.SelectedNode.IsSelected[this.UIContext] = false;
            }
            else
            {
                AreaModelView areaModelView = (AreaModelView)ModelViewCache.GetModelView(ViewStateManager.Instance.SelectedAreaId, typeof(AreaProxy));
                if (areaModelView == null)
                {
                    ViewStateManager.Instance.SelectedAreaId = 0;
                }
            }
        }

        /// <summary>
        /// Upon channge in application view to MDU/SDU from Quantum-LRF/Radio RA3
        /// after tab change
        /// we need to select the first created level
        /// </summary>
        /// <param name="args"></param>
        private void OnContentViewLoaded(UICommunicationEventArgs args)
        {
            // Only in the multiple dwelling unit view does this switch to the design tab and
            // restore the saved selection.
            if (ApplicationViewModel.Instance.CurrentApplicationView == PreferenceEnumerations.ApplicationView.MultipleDwellingUnit)
            {
                ApplicationViewModel.Instance.SelectedTab = ApplicationMainTab.Design;
                UpdateSelectedNode();
            }
        }

        /// <summary>
        /// Update Selected node
        /// and update isExpended property for the upper level area
        /// </summary>
        private void UpdateSelectedNode()
        {
            // Restores the selection from a positive saved id. An id that is no longer cached
            // leaves SelectedNode null.
            if (ViewStateManager.Instance.SelectedAreaId > 0)
            {
                SelectedNode = ModelViewCache.GetModelView(ViewStateManager.Instance.SelectedAreaId, typeof(AreaProxy));
                if (SelectedNode != null)
                {
                    this.SelectedNode.IsSelected[this.UIContext] = true;
                    SetISExpendedPropertyOfArea(SelectedNode);
                }
            }
        }

        /// <summary>
        /// Update isExpended property for the upper level area
        /// To ensure the selected node expended
        /// </summary>
        /// <param name="areaModelView">DomainObjectModelViewBase Area</param>
        private static void SetISExpendedPropertyOfArea(DomainObjectModelViewBase areaModelView)
        {
            //ParentModelView==Null for the root project area
            while (areaModelView.ParentModelView.ObjectType != ObjectType.Project)
            {
                // Climbs through the parents, expanding each one in the Design context, until it
                // reaches the node whose parent is the project; that last node is not expanded.
                // Every node on the way must have a non-null parent.
                areaModelView.IsExpanded[UIContext.Design] = true;
                areaModelView = areaModelView.ParentModelView;
            }
        }

        protected override void OnProcessorSystemDeSelected(UIEventArgs eventArguments)
        {
            // Clears the selection flag before the tree switches to another processor system.
            this.DeSelectNodeBeforeProcessorModelViewChanged();
        }

        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            // AreasCollectionView is raised so the tree rebinds to the new system's areas. Once
            // initialized, the saved id is cleared and the first area is selected. Before that,
            // Initialize does the selection itself.
            RaisePropertyChangedEvent("AreasCollectionView");
            if (this.Initialized)
            {
                ViewStateManager.Instance.SelectedAreaId = 0;
                ReInitializeSettings();
            }
        }

        /// <summary>
        /// Set Multiplier Count for My Room type area if constraints are not violated
        /// </summary>
        /// <param name="targetArea">Area which needs to be changed</param>
        /// <param name="multiplierCount">Area Count for My Room</param>
        /// <exception cref="PreValidationException">if constraint is violated</exception>
        private void SetMyRoomAreaMultiplierCount(AreaModelView targetArea, int multiplierCount)
        {
            // Asks for confirmation when an instance area is given a count above 1, or when a
            // template area with assigned instances is set back to 1. With OK or no prompt, the
            // count is applied and the commands and AreaTemplates that depend on it refresh.
            // Cancel restores the editing copy. For example, a template with 2 instances set from
            // 3 to 1 prompts first.
            CustomDialogResults selectedMessageBoxOption = CustomDialogResults.OK;
            if (targetArea.IsInstanceArea && multiplierCount > 1)
            {
                selectedMessageBoxOption = this.MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.UnshareAreaMusBeforeChangeMultiplierCount), CustomDialogIcons.Warning);
            }
            else if (targetArea.IsTemplateArea && multiplierCount == 1 && targetArea.AssignedInstanceCount > 0)
            {
                selectedMessageBoxOption = this.MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.UnshareAreasBeforeChangeMultiplierCount), CustomDialogIcons.Warning);
            }

            if (selectedMessageBoxOption == CustomDialogResults.OK)
            {
                targetArea.MultiplierCount = multiplierCount;
                (this.InsertKeyPressedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                (this.ShowPasteSpecialAreaPopupCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                (this.CopyCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                (this.PasteCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
                this.RaisePropertyChangedEvent("AreaTemplates");
            }
            else
            {
                this.SelectedAreaMultiplierCount = this.MultiplierCount;
            }
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Select the first node only in the case of the design view because it is always displayed in this view.
            if (eventArguments.UIContext == UIContext.Application && ((UIEventArgs<object>)eventArguments).Data == ApplicationMainTab.Design && ApplicationViewModel.Instance.CurrentApplicationView == PreferenceEnumerations.ApplicationView.MultipleDwellingUnit)
            {
                UpdateSelectedNode();
            }
            else if (eventArguments.UIContext == UIContext.Design && ((UIEventArgs<object>)eventArguments).Data is LoadCategory)
            {
                this.OnLoadCategoryTabChanged(eventArguments);
            }
            base.OnObjectSelected(eventArguments);
        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments as UIEventArgs);
            // Deselecting the design tab at application level saves the selected area so that it
            // can be restored later.
            if (eventArguments.UIContext == UIContext.Application && ((UIEventArgs<object>)eventArguments).Data == ApplicationMainTab.Design)
            {
                SaveSelectedArea();
            }
        }

        #endregion
    }
}
