/*
 * Drives the sequence list screen by choosing which sequence collection to show (the system-level
 * one or the selected leaf area's) and by keeping one selected area and one selected sequence,
 * publishing select and deselect events as either changes. Setting SelectedSequenceMode saves the
 * current area id, restores an area from ViewStateManager and then selects the first sequence;
 * setting SelectedArea also reselects the first sequence of the new collection. Commands add,
 * edit, update, delete, copy and paste sequences on whichever owner the mode points at, and step
 * through leaf areas. Event handlers save the area id when the user leaves the screen, restore the
 * area when the DefineSequences action becomes active, and refresh paste availability when the
 * clipboard changes.
 */
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SequenceTreeViewModel : ProcessorSystemAwareViewModelBase
    {
        private SequenceModelView selectedSequence;
        private SequenceMode selectedSequenceMode;
        /// <summary>
        /// Last action received by OnProgramActionChanged; SaveSelectedArea stores an area id only
        /// while this equals DefineSequences.
        /// </summary>
        protected ProgramAction selectedProgramAction;
        private AreaModelView selectedArea;

        public SequenceModelView SelectedSequence
        {
            get { return selectedSequence; }
            set
            {
                if (value != selectedSequence)
                {
                    // The outgoing sequence is dropped from Edit back to View before its deselect
                    // event, so a sequence never stays editable after the selection moves away
                    // from it.
                    if (selectedSequence != null)
                    {
                        if (selectedSequence.Mode == ModelViewModes.Edit)
                        {
                            selectedSequence.Mode = ModelViewModes.View;
                        }
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext, selectedSequence));
                    }

                    selectedSequence = value;

                    RaisePropertyChangedEvent("SelectedSequence");
                    // CanOpenWhereProgrammedWindow needs a non-null SelectedSequence, so that
                    // command's state must be re-read after every change.
                    RaiseCanExecuteChanged<object>(OpenWhereProgrammedWindowCommand);

                    if (selectedSequence != null)
                    {
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext,selectedSequence));
                    }
                    // Guards the case where the setter runs before the command has been created.
                    if( PasteSequenceCommand != null)
                    {
                        ((DelegateCommand<object>)PasteSequenceCommand).RaiseCanExecuteChanged();
                    }
                }
            }
        }

        public SequenceModelViewCollection Sequences
        {
            // Null when System mode has no selected root area parent, or when Area mode has no
            // selected area; callers check for null before they use it.
            get 
            {
                if (SelectedSequenceMode == SequenceMode.System)
                {
                    return ApplicationViewModel.Instance.SelectedRootAreaParentModelView?.SequenceModelViewCollection;
                }
                else if (SelectedSequenceMode == SequenceMode.Area && this.SelectedArea != null)
                {
                    return this.SelectedArea.SequenceModelViewCollection;
                }
                return null;
            }
        }

        public AreaModelView SelectedArea
        {
            get { return selectedArea; }
            set
            {
                // Only null or a leaf that is not the root area under a subsystem is accepted; any
                // other value is ignored with no events raised, which is why SelectedAreaChanged
                // maps a parent area to a leaf first.
                if ((value != selectedArea) && (value == null || (value.IsLeaf && !value.IsRootAreaUnderSubsystem)))
                {
                    if (selectedArea != null)
                    {                     
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext,selectedArea));
                        selectedArea.IsSelected[UIContext] = false;
                        // Detaching here stops IsDeleted changes on the old area from moving the
                        // selection.
                        RemoveEventListeners(selectedArea);
                    }
                    selectedArea = value;
                    if (selectedArea != null)
                    {
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext,selectedArea));
                        selectedArea.IsSelected[UIContext] = true;
                        // Removing before adding keeps a single handler even if this area was
                        // already being listened to.
                        RemoveEventListeners(selectedArea);
                        AddEventListeners(selectedArea);
                    }
                    ((DelegateCommand<object>)SelectNextAreaCommand).RaiseCanExecuteChanged();
                    ((DelegateCommand<object>)SelectPreviousAreaCommand).RaiseCanExecuteChanged();
                    RaisePropertyChangedEvent("SelectedArea");
                    RaisePropertyChangedEvent("Sequences");
                    // FirstOrDefault selects the new collection's first sequence, or clears the
                    // selection when the collection is empty.
                    if (Sequences != null)
                    {
                        SelectedSequence = Sequences.FirstOrDefault();
                    }                    
                }
            }
        }

        public SequenceMode SelectedSequenceMode
        {
            get { return selectedSequenceMode; }
            // Runs every step even when the value is unchanged. The id is saved before
            // UpdateSelectedArea so the current area is stored before it may be replaced from the
            // saved id.
            set
            {
                selectedSequenceMode = value;
                RaisePropertyChangedEvent("SelectedSequenceMode");
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext,selectedSequenceMode));
                RaisePropertyChangedEvent("Sequences");

                SaveSelectedArea();
                UpdateSelectedArea();

                if (Sequences != null)
                {
                    this.SelectedSequence = Sequences.FirstOrDefault();
                }
            }
        }

        public System.Windows.Data.CollectionView AreasCollectionView
        {
            get
            {
                // Unlike Sequences, this getter reads SelectedRootAreaParentModelView with no null
                // check.
                return (System.Windows.Data.CollectionView)CollectionViewSource.GetDefaultView(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Quantum or MyRoom products start in Area mode and all others in System mode; this
            // assignment also restores the area and picks the first sequence.
            SelectedSequenceMode = GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() ? SequenceMode.Area : SequenceMode.System;
        }

        public System.Windows.Input.ICommand EditSequenceCommand { get; private set; }
        public System.Windows.Input.ICommand UpdateSequenceCommand { get; private set; }
        public System.Windows.Input.ICommand DeleteSequenceCommand { get; private set; }
        public System.Windows.Input.ICommand AddSequenceCommand { get; private set; }
        public System.Windows.Input.ICommand CopySequenceCommand { get; private set; }
        public System.Windows.Input.ICommand PasteSequenceCommand { get; private set; }
        public System.Windows.Input.ICommand SelectedAreaChangedCommand { get; private set; }

        public System.Windows.Input.ICommand SelectNextAreaCommand { get; private set; }
        public System.Windows.Input.ICommand SelectPreviousAreaCommand { get; private set; }

        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            RaisePropertyChangedEvent("Sequences");
            RaisePropertyChangedEvent("AreasCollectionView");

            // Before initialization only the bindings are refreshed and the selection is left
            // alone.
            if (Initialized)
            {
                SelectFirstSequenceIfExists();
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            AddSequenceCommand = new DelegateCommand<object>(AddSequence);
            EditSequenceCommand = new DelegateCommand<SequenceModelView>(EditSequence);
            UpdateSequenceCommand = new DelegateCommand<SequenceModelView>(UpdateSequence);
            DeleteSequenceCommand = new DelegateCommand<SequenceModelView>(DeleteSequence);
            CopySequenceCommand = new DelegateCommand<object>(CopySequence);
            PasteSequenceCommand = new DelegateCommand<object>(PasteSequence, CanExecutePasteSequence);
            SelectedAreaChangedCommand = new DelegateCommand<object>(SelectedAreaChanged);
            SelectNextAreaCommand = new DelegateCommand<object>(SelectNextArea, CanSelectNextArea);
            SelectPreviousAreaCommand = new DelegateCommand<object>(SelectPreviousArea, CanSelectPreviousArea);
        }

        protected bool CanSelectNextArea(object sender)
        {
            // Enabled only when a later leaf exists; the SelectedArea setter re-queries this after
            // each change.
            return SelectedArea != null && SelectedArea.GetNextLeafNode() != null;
        }

        protected void SelectNextArea(object parameter)
        {
            if (SelectedArea != null)
            {
                AreaModelView nextArea = SelectedArea.GetNextLeafNode();
                if (nextArea != null)
                {
                    SelectedArea = nextArea;
                }
            }
        }

        protected bool CanSelectPreviousArea(object sender)
        {
            return SelectedArea != null && SelectedArea.GetPreviousLeafNode() != null;
        }

        protected void SelectPreviousArea(object parameter)
        {
            if (SelectedArea != null)
            {
                AreaModelView previousArea = SelectedArea.GetPreviousLeafNode();
                if (previousArea != null)
                {
                    SelectedArea = previousArea;
                }
            }
        }

        private void SelectedAreaChanged(object parameter)
        {
            if (parameter == null)
            {
                return;
            }
            AreaModelView areaModelView = parameter as AreaModelView;
            // A non-leaf area is replaced by its next leaf; when no leaf follows it, the current
            // selection is kept.
            if (!areaModelView.IsLeaf)
            {
                AreaModelView nextLeafAreaNode = areaModelView.GetNextLeafNode();
                if (nextLeafAreaNode != null)
                {
                    areaModelView = nextLeafAreaNode;
                    UpdateSelectedArea(areaModelView);
                }
            }
            else
            {
                UpdateSelectedArea(areaModelView);
            }
        }

        protected void UpdateSelectedArea(AreaModelView areaModelView)
        {
            this.SelectedArea = areaModelView;
            // SelectedArea is read back after the assignment, so if the setter rejected the value,
            // the flag is set on the area that stays selected, if there is one.
            if (this.SelectedArea != null)
            {
                this.SelectedArea.IsSelected[UIContext] = true;
            }
        }

        private void UpdateSelectedArea()
        {
            // Restores the area whose id ViewStateManager holds; an id of zero or less means none
            // was saved.
            var savedSelectedArea = SelectedArea;
                       
            if (ViewStateManager.Instance.SelectedAreaId > 0)
            {
                var nextSelectedArea = ModelViewCache.GetModelView(ViewStateManager.Instance.SelectedAreaId, typeof(AreaProxy)) as AreaModelView;
                // Nothing changes when the cached area is already selected or is not in the cache.
                if (nextSelectedArea != null && savedSelectedArea != nextSelectedArea)
                {
                    // Non-leaf, deleted and instance areas cannot be shown, so the next
                    // non-deleted leaf after them is used instead, which may be null.
                    if (!nextSelectedArea.IsLeaf || nextSelectedArea.IsDeleted || nextSelectedArea.IsInstanceArea)
                    {
                        SelectedArea = GetNextLeafArea(nextSelectedArea);
                    }
                    else
                    {
                        SelectedArea = nextSelectedArea;
                    }
                }
            }            
            // If nothing could be restored, the first live leaf is selected.
            if (SelectedArea == null)
            {
                SelectFirstLeafArea();
            }
        }

        protected AreaModelView GetNextLeafArea(AreaModelView areaModelView)
        {
            // Recursion steps past runs of deleted leaves. With leaves A (deleted), B (deleted)
            // and C after a parent, the call returns C; it returns null when it runs past the last
            // leaf.
            var nextLeafNode = areaModelView.GetNextLeafNode();
            if (nextLeafNode != null && nextLeafNode.IsDeleted)
            {
                nextLeafNode = GetNextLeafArea(nextLeafNode);
            }

            return nextLeafNode;
        }

        private void SelectFirstLeafArea()
        {
            // The walk starts at the root area itself, which counts only if it is a live leaf, and
            // it ends with null, clearing the selection, when no live leaf exists.
            var nextArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            while (nextArea != null)
            {
                if (nextArea.IsLeaf && !nextArea.IsDeleted)
                {
                    break;
                }
                nextArea = nextArea.GetNextLeafNode();
            }
            this.SelectedArea = nextArea;
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // A switch of application view and a request to change action both save the area id,
            // so it is restored when the user returns.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectModeChange, (UICommunicationType)QuantumResiUICommunicationType.SwitchApplicationView);
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged);
            // Only requests made in the Programming context for DefineSequences count.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProgramActionChangeRequested, (UICommunicationType)QuantumResiUICommunicationType.ActivateActionChangeRequested,
                    args => args.UIContext == UIContext.Programming && args.Data == ProgramAction.DefineSequences);
            // The clipboard clear is filtered to this view's UI context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardClear, UICommunicationType.ClearClipboard, args => args.UIContext == UIContext);
            SubscribeToEvent<UIStateQueryEvent, UIEventArgs>(OnUIStateQuery);
        }

        private void AddSequence(object parameter)
        {
            SequenceModelView changedSequence = null;
            // System mode adds to the root area parent and Area mode to SelectedArea, which must
            // be non-null here.
            if (SelectedSequenceMode == SequenceMode.System) 
            {
                changedSequence = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AddNewSequence();
                
            }
            else // this.SelectedSequenceMode == SequenceMode.Area
            {
                changedSequence = this.SelectedArea.AddNewSequence();
            }
            // Edit mode is set after the selection changes because the setter only moves the
            // previous sequence back to View, so the new one ends up in Edit.
            this.SelectedSequence = changedSequence;
            // set the mode to edit
            this.SelectedSequence.Mode = ModelViewModes.Edit;
        }

        private void EditSequence(SequenceModelView sequence)
        {
            if (sequence != null)
            {
                this.SelectedSequence = sequence;
                // set the mode to edit
                this.SelectedSequence.Mode = ModelViewModes.Edit;
            }
        }

        private void UpdateSequence(SequenceModelView sequence)
        {
            // A sequence that is not in Edit is left untouched.
            if (sequence != null && sequence.Mode == ModelViewModes.Edit)
            {
                // save the sequence and move the sequence to view mode.
                sequence.Mode = ModelViewModes.View;
            }
        }

        private void DeleteSequence(SequenceModelView sequence)
        {
            if (sequence != null)
            {
                string message = languageManager.GetString(I18NStringKey.ProgrammingView_SequenceTreeViewModel_DeleteSequenceConfirmation, sequence.Name);
                // The sequence is deleted only after a Yes on the confirmation that names it.
                if (MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                {
                    sequence.Delete();
                    // Clears the selection if the list is now empty; a selection that is already
                    // set is kept.
                    this.SelectFirstSequenceIfExists();
                }
            }
        }

        private void CopySequence(object parameter)
        {
            SequenceModelView clipBoardObject = null;
            // A sequence passed as the parameter wins over the current selection.
            if (parameter != null && parameter is SequenceModelView)
            {
                clipBoardObject = parameter as SequenceModelView;
            }
            else
            {
                clipBoardObject = SelectedSequence;
            }
            // Only a sequence in View mode is copied, so one being edited never reaches the
            // clipboard. The clipboard records this UI context, which CanExecutePasteSequence then
            // compares.
            if (clipBoardObject != null && clipBoardObject.Mode == ModelViewModes.View)
            {
                Singleton<Clipboard>.Instance.SetData(clipBoardObject, UIContext);
                ((DelegateCommand<object>)PasteSequenceCommand).RaiseCanExecuteChanged();
            }
        }

        private void PasteSequence(object parameter)
        {
            try
            {
                // The flag stays set for the whole paste and the finally block clears it even if
                // the paste throws.
                ProjectModelView.PasteCommandInProgress = true;
                // The cast yields null if the clipboard holds anything other than a sequence.
                var copiedSequence = Singleton<Clipboard>.Instance.CurrentClipboardObject as SequenceModelView;
                
                if (SelectedSequenceMode == SequenceMode.System)
                {
                    ApplicationViewModel.Instance.SelectedRootAreaParentModelView.PasteSequence(copiedSequence);
                }
                else // this.SelectedSequenceMode = SequenceMode.Area
                {
                    SelectedArea.PasteSequence(copiedSequence);
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }


        protected override bool CanOpenWhereProgrammedWindow(object parameter)
        {
            return SelectedSequence != null && base.CanOpenWhereProgrammedWindow(parameter);
        }

        protected override void OpenWhereProgrammedWindow(object parameter)
        {
            // The command parameter is ignored and the selected sequence is always passed.
            base.OpenWhereProgrammedWindow(SelectedSequence);
        }

        private void AddEventListeners(AreaModelView areaModelView)
        {
            AddPropertyChangeListener(areaModelView, SelectedArea_PropertyChanged);
        }

        private void RemoveEventListeners(AreaModelView areaModelView)
        {
            RemovePropertyChangeListener(areaModelView, SelectedArea_PropertyChanged);
        }

        protected virtual void SelectedArea_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Reacts only when the selected area becomes deleted, and then moves to the first live
            // leaf, but only after initialization.
            if (eventArgs.Value.PropertyName == "IsDeleted" && SelectedArea.IsDeleted)
            {
                SelectFirstLeafAreaIfCurrentViewInitialised();
            }
        }

        private void SelectFirstLeafAreaIfCurrentViewInitialised()
        {
            if (Initialized)
            {
                SelectFirstLeafArea();
            }
        }

        /// <summary>
        /// Checks whether a paste of a sequence can be performed. Paste is enabled only when
        /// the clipboard holds a sequence that was copied within the same UI context.
        /// </summary>
        /// <param name="sender">the command parameter</param>
        /// <returns>true if the clipboard holds a sequence copied in this UI context</returns>
        private bool CanExecutePasteSequence(object sender)
        {
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext && Singleton<Clipboard>.Instance.CurrentClipboardObject is SequenceModelView)
            {
                return true;
            }
            return false;
        }

        private void SelectFirstSequenceIfExists()
        {
            // If a sequence is already selected it stays; otherwise the first sequence's
            // IsSelected flag for this context is set, and SelectedSequence is not assigned
            // directly.
            if (Sequences != null && Sequences.Count > 0)
            {
                if (selectedSequence == null)
                {
                    Sequences[0].IsSelected[UIContext] = true;
                }
            }
            else // Set to null when there are no sequences in this area
            {
                // With no sequences, the selection is cleared through the setter, which publishes
                // a deselect for the old one.
                this.SelectedSequence = null;
            }
        }

        private void OnUIStateQuery(UIEventArgs args)
        {
            // Answers a state query by publishing the current selection again.
            if (this.SelectedSequence != null)
            {
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext, SelectedSequence));
            }
        }

        private void OnProjectModeChange(UICommunicationEventArgs obj)
        {
            this.SaveSelectedArea();
        }
        private void OnProgramActionChangeRequested(UICommunicationEventArgs obj)
        {
            this.SaveSelectedArea();
        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            // Leaving the Program main tab saves the area id before the base handling runs.
            if (eventArguments.UIContext == UIContext.Application && Equals(eventArguments.Data, ApplicationMainTab.Program))
            {
                this.SaveSelectedArea();
            }
            base.OnObjectDeSelected(eventArguments);
        }

        private void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            if (selectedProgramAction != eventArgs.Data)
            {
                selectedProgramAction = eventArgs.Data;
            }
            if (selectedProgramAction == ProgramAction.DefineSequences)
            {
                // Activating DefineSequences restores the area, picks a sequence, clears any
                // grouping on the shared default view of Sequences, refreshes the area view for
                // this and other listeners, and empties the clipboard.
                this.UpdateSelectedArea();
                this.SelectFirstSequenceIfExists();
                System.Windows.Data.CollectionView listCollectionView = CollectionViewSource.GetDefaultView(this.Sequences) as System.Windows.Data.CollectionView;
                if (listCollectionView != null)
                {
                    listCollectionView.GroupDescriptions.Clear();
                }
                RaisePropertyChangedEvent("AreasCollectionView");

                var eventArgument = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.RefreshAreaCollectionView);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgument);

                //Clearing the Clipboard to avoid coping sequence between systems.

                Singleton<Clipboard>.Instance.ClearClipboard();
            }

            
        }

        private void OnClipboardClear(object parameter)
        {
            // After the clipboard is emptied, paste is re-queried, which disables it.
            if (PasteSequenceCommand != null )
            {
                ((DelegateCommand<object>)PasteSequenceCommand).RaiseCanExecuteChanged();
            }
        }

        private void SaveSelectedArea()
        {
            // The id is stored only when the product supports area saving, the Program tab is
            // showing, the action is DefineSequences and an area is selected; otherwise the saved
            // id stays unchanged.
            if (GulliverConfiguration.Instance.ProductType.IsAreaSaveSupported()
                && ApplicationViewModel.Instance.SelectedTab == ApplicationMainTab.Program && Equals(selectedProgramAction, ProgramAction.DefineSequences) && SelectedArea != null)
            {
                ViewStateManager.Instance.SelectedAreaId = SelectedArea.Id;
            }
        }
    }
}
