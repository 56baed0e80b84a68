/*
 * Presents the project's RFI list as a grouped, custom-sorted view and keeps derived UI state
 * (whether any RFI exists, the total spelling-error count, whether the dialog is enabled) in step
 * with it. Changes arrive three ways: collection-change notifications from the project's
 * observable RFI list, property changes on the selected RFI, and messenger events for category
 * updates, drag-drop, dialog closing and project saving. Commands bound to the view add, delete,
 * reassign, export and report on RFIs, mostly by calling into the project and then refreshing the
 * view. When the RFI report's inputs change, that report option is flagged for refresh and a
 * report-params-changed message is published. Subscriptions made during configuration are undone
 * in OnDispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using myBelridorService = Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
    public class RFIViewModel : ViewModelBase
    {
        /// <summary>
        /// Built once by the AllRFI getter and null until that getter is first read.
        /// </summary>
        private ICollectionView allRFI;
        private RFI selectedRFI;
        private const string ExportFileFilter = "Belridor RFI Files|*.csv";
        private const string exportRFIFileExtension = ".csv";
        private IList<Area> selectedAreas;
        /// <summary>
        /// Starts true; turned off while the project is saving and back on when the modal dialog is
        /// cleared.
        /// </summary>
        private bool isEnabled = true;

        #region Properties

        public SpellChecker SpellChecker
        {
            get { return SpellChecker.Instance; }
        }

        public bool DoesProjectContainsAnyRFI
        {
            // Computed on every read; the collection-change handler raises this property so
            // bindings re-read it after adds, removes and moves.
            get { return Project.Fetch().ObservableRFIs.Any(); }
        }

        public IList<Area> SelectedAreas
        {
            get { return selectedAreas; }
            set
            {
                selectedAreas = value;
                this.OnPropertyChanged("SelectedAreas");
            }
        }


        public ICollectionView AllRFI
        {
            get
            {
                // On first access, wraps the project's RFI list in its default collection view,
                // which every binding to that list shares. The view groups by RFIType and orders
                // with RFISort. Live grouping and sorting re-place an item when its type or sort
                // key changes.
                if (allRFI == null)
                {

                    allRFI = CollectionViewSource.GetDefaultView(Project.Fetch().ObservableRFIs);
                    allRFI.GroupDescriptions.Clear();
                    allRFI.GroupDescriptions.Add(new PropertyGroupDescription("RFIType"));
                    // Sort descriptions are cleared so that only the RFISort comparer decides the
                    // order.
                    allRFI.SortDescriptions.Clear();
                    ((ListCollectionView)allRFI).CustomSort = new RFISort();
                    ((ListCollectionView)allRFI).IsLiveGrouping = true;
                    ((ListCollectionView)allRFI).IsLiveSorting = true;
                    // The listener is registered only together with the view's creation, so the
                    // collection handler is attached at most once per instance.
                    AddCollectionChangeListener(Project.Fetch().ObservableRFIs, OnObservableRFIsCollectionChanged);
                }
                return allRFI;
            }
        }

        public RFI SelectedRFI
        {
            get { return selectedRFI; }
            set
            {
                // Moves the PropertyChanged subscription from the old RFI to the new one, so only
                // the current selection is watched; the equality check avoids reattaching to the
                // same RFI.
                if (selectedRFI != value)
                {
                    if (selectedRFI != null)
                    {
                        selectedRFI.PropertyChanged -= new PropertyChangedEventHandler(SelectedRFI_PropertyChanged);
                    }
                    selectedRFI = value;
                    if (selectedRFI != null)
                    {
                        selectedRFI.PropertyChanged += new PropertyChangedEventHandler(SelectedRFI_PropertyChanged);
                    }
                    this.OnPropertyChanged("SelectedRFI");
                }
            }
        }

        /// <summary>
        /// Total Spelling Errors Count in RFI details
        /// </summary>
        public int TotalSpellingErrorsCount
        {
            get
            {
                // Sums the spelling errors in every RFI's Details, e.g. three RFIs with 2, 0 and 1
                // errors give 3; recomputed on each read.
                return Project.Fetch().ObservableRFIs.Select(rFI => SpellChecker.Instance.GetAllSpellingErrors(rFI.Details).Count()).Sum();
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }

            // Changed only by the save and clear-dialog handlers.
            private set
            {
                isEnabled = value;
                this.OnPropertyChanged("IsEnabled");
            }
        }

        #endregion

        #region Commands

        public ICommand ExportRFICommand { get; set; }
        public ICommand EditRFIContextCommand { get; set; }
        public ICommand DeleteRFICommand { get; set; }
        public ICommand CopyDetailsFromDescriptionCommand { get; set; }
        public ICommand ChangeRFICategoryCommand { get; set; }
        public ICommand DoneEditingCommand { get; set; }
        public ICommand AddNewRFICommand { get; set; }
        public ICommand ShowRFIReportCommand { get; set; }
        #endregion

        #region ViewModelBase Overrides

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // A category change only needs a view refresh, so the item is regrouped under its new
            // type.
            SubscribeToUICommunicationEvent(ChangeRFICategory, QuantumResiUICommunicationType.RFICategoryUpdated);
            SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(OnRFIDropped, DragDropCommunicationType.RFIDragDrop);
            // The filter passes only closing messages whose data reads "RFIView", so closing other
            // modeless dialogs does not trigger the empty-RFI check.
            SubscribeToUICommunicationEvent(OnClosingRFIView, UICommunicationType.ClosingModelessDialog,
                                            args => args.Data != null && args.Data.ToString() == "RFIView");
            SubscribeToUICommunicationEvent(OnTotalSpellingErrorsCountChanged, QuantumResiUICommunicationType.RFITotalSpellingErrorCountUpdated);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(DisableDIalogWhileSaving, UICommunicationType.ProjectSaving);
            SubscribeToUICommunicationEvent<ModalDialogOpenClose>(ClearModalDialog, UICommunicationType.ClearModalDialog);
            // The handler on the singleton is removed in OnDispose; while attached, the spell
            // checker holds a reference to this view model.
            SpellChecker.Instance.PropertyChanged += new PropertyChangedEventHandler(Instance_PropertyChanged);


        }


        /// <summary>
        /// Uses to raise property change for total spelling errors in RFI
        /// </summary>
        /// <param name="obj"></param>
        private void OnTotalSpellingErrorsCountChanged(UICommunicationEventArgs obj)
        {
            this.RaisePropertyChangedEvent("TotalSpellingErrorsCount");
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            EditRFIContextCommand = new DelegateCommand<object>(EditRFIContext);
            DeleteRFICommand = new DelegateCommand<object>(DeleteRFI);
            CopyDetailsFromDescriptionCommand = new DelegateCommand<object>(CopyDetailsFromDescription);
            DoneEditingCommand = new DelegateCommand<object>(DoneEditing);
            ChangeRFICategoryCommand = new DelegateCommand<object>(ChangeRFICategory);
            ExportRFICommand = new DelegateCommand<object>(ExportRFI);
            AddNewRFICommand = new DelegateCommand<object>(AddNewRFI);
            ShowRFIReportCommand = new DelegateCommand<object>(OnShowRFIReport);
        }

        protected override void OnDispose()
        {
            // Reverses the spell-checker, RFI-list and messenger subscriptions set up in
            // ConfigureEventSubscriptions and the AllRFI getter.
            SpellChecker.Instance.PropertyChanged -= new PropertyChangedEventHandler(Instance_PropertyChanged);
            if (selectedRFI != null)
            {
                selectedRFI.PropertyChanged -= new PropertyChangedEventHandler(SelectedRFI_PropertyChanged);
            }
            base.OnDispose();
            RemoveCollectionChangeListener(Project.Fetch().ObservableRFIs, OnObservableRFIsCollectionChanged);
            EventMessenger.UnsubscribeAll(this);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Selected RFI's property change functionality
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedRFI_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A Details edit changes both the spelling-error total and the report content; a
            // status edit affects only the report.
            switch (e.PropertyName)
            {
                case "Details":
                    this.OnPropertyChanged("TotalSpellingErrorsCount");
                    PublishRFIReportParamsChangeIfRequired();
                    break;
                case "RFIStatus":
                    PublishRFIReportParamsChangeIfRequired();
                    break;
                default:
                    break;
            }
        }

        //This method is used to raise property change for Total Spell Check count. 
        void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Acts only when the spell checker reports a change under the ISpellCheckable type
            // name. Each RFI re-raises its Details change so bound text is checked again, and then
            // the total is recomputed.
            if (e.PropertyName == typeof(ISpellCheckable).ToString())
            {
                Project.Fetch().ObservableRFIs.ForEach(rfi=>
                {
                    rfi.RaiseDetailsPropertyChange();
                });
                this.OnPropertyChanged("TotalSpellingErrorsCount");
            }
        }
        private void OnRFIDropped(DragDropEventArgs dragDropEventArgs)
        {
            RFI draggedRFI = dragDropEventArgs.DragDropData.DraggedItem as RFI;
            RFI dropPositionRFI = dragDropEventArgs.DragDropData.DropPosition as RFI;

            // Dropping an RFI onto itself does nothing.
            if (draggedRFI == dropPositionRFI)
            {
                return;
            }
            bool isBeforeDropPosition = dragDropEventArgs.DragDropData.IsBeforeTargetPosition;
            using (BusyAnimationIndicator.Instance)
            {
                // The dragged RFI first takes the target's category and is then moved before or
                // after it, so a drop into another group both reassigns and reorders.
                draggedRFI.RFIType = dropPositionRFI.RFIType;
                //Move RFI 
                Project.Fetch().MoveRFI(draggedRFI, dropPositionRFI, isBeforeDropPosition);
            }

            // The refresh applies the new order produced by MoveRFI.
            allRFI.Refresh();

        }

        private void OnClosingRFIView(UICommunicationEventArgs e)
        {
            // True means closing may go ahead: it stays true when no RFI has empty descriptions,
            // and otherwise becomes true only if the user picks Continue, which also deletes those
            // RFIs. Cancel publishes CancelClosingDialog so the dialog stays open.
            bool isMessageBoxCanceled = true;
            // Materialised before the prompt, so exactly the RFIs found here are deleted.
            List<RFI> emptyRFIs = Project.Fetch().ObservableRFIs.Where(rfi => rfi.HasEmptyDescriptions).ToList();
            if (emptyRFIs.Any())
            {
                isMessageBoxCanceled = (MessageDialogService.ShowContinueCancel(
                    languageManager.GetString(I18NStringKey.EmptyRFIWarning), null,
                    CustomDialogProminentButton.Continue,
                    CustomDialogIcons.Warning) == CustomDialogResults.Continue);
                if (isMessageBoxCanceled)
                {
                    foreach (RFI rfi in emptyRFIs)
                    {
                        rfi.Delete();
                    }
                }
            }
            if (!isMessageBoxCanceled)
            {
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.CancelClosingDialog));
            }
        }

        private void AddNewRFI(object args)
        {
            myBelridorService.User currentUser = myBelridorService.UserManager.Instance.GetCurrentUser();
            // The new RFI is attached to the root area of the first domain and becomes the
            // selection.
            SelectedRFI = Project.Fetch().AddNewRFIForArea(Project.Fetch().GetDomains()[0].RootArea, GetRFICommandParameter(currentUser));
        }

        private void OnShowRFIReport(object args)
        {
            //Prepare view model for relevant view
            DialogHandle showInDialogHandle = this.PrepareDialog("ReportCenterWindow");
            //Before showing the dialog, publish an event, so that Report VM(s) can initialize relevant properties
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter, QuantumResiUICommunicationType.ShowReport, ReportType.RFIReport));
            // The ShowReport message tells report-center view models which report to show, so it
            // is published after PrepareDialog and before the dialog is shown.
            this.ShowViewAsModelessDialog(showInDialogHandle, languageManager.GetString(I18NStringKey.RFIReportCenter));
        }

        private void EditRFIContext(object paramter)
        {
            DialogHandle showInDialogHandle = this.PrepareDialog("RFIAreaTreeView");
            // The parameter is cast to RFI and handed to the area-tree view models through the
            // RFIAreaTree message before the modal dialog opens.
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.RFIAreaTree, (RFI)paramter);
            //Before showing the dialog, publish an event, so that the area tree VM(s) can initialize relevant properties                                                                               
            EventMessenger.PublishUICommunicationEvent(eventArgs);
            this.ShowViewAsModalDialog(showInDialogHandle, title: languageManager.GetString(I18NStringKey.RFIAssignment));
        }

        private void DeleteRFI(object paramter)
        {
            bool Deleteconfirm = MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.DeleteMsgConfirmation), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete;
            if (Deleteconfirm)
            {
                RFI rfi = (RFI)paramter;
                FloorPlanViewCommonData floorPlanViewCommonData = FloorPlanViewCommonData.GetInstance();
                // The floor plan's shared selection is cleared if it points at this RFI, before
                // the RFI is deleted.
                if (floorPlanViewCommonData.SelectedRFI == rfi)
                {
                    floorPlanViewCommonData.SelectedRFI = null;
                }
                rfi.Delete();
                // The deleted RFI's errors no longer count, so the total is raised again.
                this.OnPropertyChanged("TotalSpellingErrorsCount");
            }
        }

        private void CopyDetailsFromDescription(object paramter)
        {
            RFI rfi = (RFI)paramter;
            // Empty Details are overwritten without asking; non-empty Details that differ from
            // Description are replaced only after OK; identical text is left as is with no prompt.
            if (string.IsNullOrEmpty(rfi.Details))
            {
                rfi.Details = rfi.Description;
                return;
            }
            if (!rfi.Details.Equals(rfi.Description) && this.MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReplaceDetailsWithDescription), CustomDialogIcons.Warning) == CustomDialogResults.OK)
            {
                rfi.Details = rfi.Description;
            }
        }

        private void DoneEditing(object obj)
        {
            bool Deleteconfirm = true;
            // Here an RFI counts as empty only when both Description and Details are null or
            // whitespace. Continue deletes those RFIs and closes the popup; Cancel leaves
            // everything open.
            if (Project.Fetch().ObservableRFIs.Any(rfi => string.IsNullOrWhiteSpace(rfi.Description) && string.IsNullOrWhiteSpace(rfi.Details)))
            {
                Deleteconfirm = (MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.EmptyRFIWarning)) == CustomDialogResults.Continue);
                if (Deleteconfirm)
                {
                    // Materialised with ToList before any deletion starts.
                    foreach (RFI rfi in Project.Fetch().ObservableRFIs.Where(rfi => string.IsNullOrWhiteSpace(rfi.Description) && string.IsNullOrWhiteSpace(rfi.Details)).ToList())
                    {
                        rfi.Delete();
                    }
                }
            }
            if (Deleteconfirm)
            {
                this.ClosePopupView("RFIView");
            }
        }

        private void ChangeRFICategory(object parameter)
        {
            AllRFI.Refresh();
        }

        private RFICommandParameters GetRFICommandParameter(myBelridorService.User user)
        {
            // Every new RFI starts as RFIType.New with an empty string and the user's first and
            // last names.
            return new RFICommandParameters("", user.FirstName, user.LastName, RFIType.New);
        }

        private void ExportRFI(object parameter)
        {
            // The suggested name is "<project name> RFIs"; an empty file name from the file
            // service means nothing is written.
            string filename = string.Format("{0} RFIs", Project.Fetch().Name);
            string fileName = UtilityFunctions.GetFileNameFromFileService(ExportFileFilter, filename, true, exportRFIFileExtension);
            if (!string.IsNullOrEmpty(fileName))
            {
                // Write access is checked before the wait cursor appears, and a failure shows the
                // returned message instead of exporting.
                ActionResult<bool> hasAccessrslt = UtilityFunctions.HasWriteAccessToFolder(fileName);
                if (!hasAccessrslt.Result)
                {
                    MessageDialogService.ShowError(hasAccessrslt.Message,false);
                    return;
                }

                UtilityFunctions.SetWaitCursor();
                ProjectModelView.GetInstance.ExportRFIToCSV(fileName);
                UtilityFunctions.SetDefaultCursor();
            }
        }

        private void SelectRFI(UICommunicationEventArgs args)
        {
            SelectedRFI = null;
            SelectedRFI = args.Data as RFI;
            allRFI.Refresh();
        }

        private void OnObservableRFIsCollectionChanged(Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs e)
        {
            // Add and Remove refresh the view and the any-RFI flag. The report is flagged only on
            // the switch between empty and non-empty: a count of 1 after an add means the list was
            // empty before, and a count of 0 after a remove means the last RFI went. Move only
            // changes order; other actions are ignored.
            switch (e.Value.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    AllRFI.Refresh();
                    this.OnPropertyChanged("DoesProjectContainsAnyRFI");
                    if (Project.Fetch().ObservableRFIs.Count == 1)
                    {
                        PublishRFIReportParamsChangeIfRequired();
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    AllRFI.Refresh();
                    this.OnPropertyChanged("DoesProjectContainsAnyRFI");
                    // Removed RFIs no longer add to the spelling-error total.
                    this.OnPropertyChanged("TotalSpellingErrorsCount");
                    if (Project.Fetch().ObservableRFIs.Count == 0)
                    {
                        PublishRFIReportParamsChangeIfRequired();
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    AllRFI.Refresh();
                    this.OnPropertyChanged("DoesProjectContainsAnyRFI");
                    break;
            }

        }

        private void PublishRFIReportParamsChangeIfRequired()
        {
            // Looks up the RFI report among all options fetched with false, flags it for refresh
            // and tells the report center its parameters changed; when no such option exists,
            // nothing is published.
            ReportOption rfiReportOption = ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.RFIReport).FirstOrDefault();
            if (rfiReportOption != null)
            {
                rfiReportOption.IsReportRefreshRequired = true;
                var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ReportCenter, QuantumResiUICommunicationType.ReportParamsChanged);
                EventMessenger.PublishUICommunicationEvent(eventArgs);    
            }
        }

        private void DisableDIalogWhileSaving(UICommunicationEventArgs eventArgs)
        {
            // Disables the bound dialog until ClearModalDialog enables it again.
            IsEnabled = false;
        }

        private void ClearModalDialog(UICommunicationEventArgs eventArgs)
        {
            IsEnabled = true;
        }

        #endregion
    }
}
