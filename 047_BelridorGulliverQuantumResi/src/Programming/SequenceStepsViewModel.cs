/*
 * Keeps the step editor in step with one selected lighting sequence, ignoring simple lighting
 * sequences. Sequence selection and deselection events from the DefineSequences context set
 * Sequence, and setting Sequence selects that sequence's first step. When the selected step or the
 * terminate-step flag changes, deselect and select events are published for the step and for its
 * preset, so other panels follow. Commands pass user actions to the sequence or step objects. The
 * shared clipboard singleton carries a copied step or terminate preset from copy to paste and to
 * the checks that enable paste, and a selected step and a selected terminate step always clear
 * each other.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;

    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;

    /// <summary>
    /// View model class for SequenceSteps User control.
    /// </summary>
    public class SequenceStepsViewModel : ProcessorSystemAwareViewModelBase
    {
        /// <summary>
        /// The sequence being edited; it is null when no sequence is selected or after its
        /// deselection event.
        /// </summary>
        private SequenceModelView sequence;
        /// <summary>
        /// The step whose preset other views show; it is null while the terminate step is selected
        /// or when the sequence has no steps.
        /// </summary>
        private SequenceStepModelView selectedSequenceStep;
        /// <summary>
        /// True when the terminate step is selected instead of an ordinary step; each selection's
        /// setter clears the other.
        /// </summary>
        private bool isTerminateSequenceSelected;
        private ObservableCollection<SequenceType> sequenceTypes;
        private ObservableCollection<LedState> ledStateTypes;
        private bool isTrackingInformationPopupVisible;

        /// <summary>
        /// Selection events are taken only from the DefineSequences context, and the clipboard
        /// clear message only from this view model's own context.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                this.OnSelectedSequenceChanged, args => args.UIContext == QuantumResiUIContext.DefineSequences);

            this.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
                this.OnDeSelectedSequenceChanged, args => args.UIContext == QuantumResiUIContext.DefineSequences);

            // When the clipboard is cleared in this context, both paste commands are re-evaluated
            // so they disable.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.OnClipboardClear, UICommunicationType.ClearClipboard, args => args.UIContext == this.UIContext);
        }

        /// <inheritdoc />
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.AddNewSequenceStepCommand = new DelegateCommand<object>(this.AddNewSequenceStep);
            this.DeleteSequenceStepCommand = new DelegateCommand<SequenceStepModelView>(this.DeleteSequenceStep);
            this.EditSequenceStepCommand = new DelegateCommand<SequenceStepModelView>(this.EditSequenceStep);
            // Update gets a can-execute check, and the SelectedSequenceStep setter raises its
            // CanExecuteChanged whenever the selection changes.
            this.UpdateSequenceStepCommand = new DelegateCommand<bool>(this.UpdateSequenceStep, this.CanExecuteUpdateSequenceStep);
            this.SelectTerminateSequenceStepCommand = new DelegateCommand<object>(this.SelectTerminateSequenceStep);
            this.SelectedSequenceTypeChangedCommand = new DelegateCommand<object>(this.SelectedSequenceTypeChanged);
            this.CopySequenceStepCommand = new DelegateCommand<object>(this.CopySequenceStep);
            // Both paste commands share one can-execute check, which reads the clipboard;
            // CopySequenceStep and OnClipboardClear raise CanExecuteChanged on both after the
            // clipboard changes.
            this.PasteSequenceStepCommand = new DelegateCommand<object>(this.PasteSequenceStep, this.CanExecutePasteSequenceStep);
            this.PasteInExistingSequenceStepCommand = new DelegateCommand<object>(this.PasteInExistingSequenceStep, this.CanExecutePasteSequenceStep);
            this.ClearSequenceStepProgrammingCommand = new DelegateCommand<object>(this.ClearSequenceStep);
            this.ShowTrackingInformationPopUpCommand = new DelegateCommand<object>(this.ShowTrackingInformationPopUp);
            this.InsertNewSequenceStepCommand = new DelegateCommand<SequenceStepModelView>(this.InsertNewSequenceStep);
            this.MoveSequenceStepToRightCommand = new DelegateCommand<SequenceStepModelView>(this.MoveSequenceStepToRight);
            this.MoveSequenceStepToLeftCommand = new DelegateCommand<SequenceStepModelView>(this.MoveSequenceStepToLeft);
        }

        /// <summary>
        /// New collections are assigned through the setters, so each raises its change notification
        /// before being filled.
        /// </summary>
        public override void Initialize()
        {
            this.SequenceTypes = new ObservableCollection<SequenceType>();
            this.LedStateTypes = new ObservableCollection<LedState>();
            this.InitializeSequenceTypeCollection();
            this.InitializeLedStateTypeCollection();
            base.Initialize();
        }

        public bool IsTrackingInformationPopupVisible
        {
            get
            {
                return this.isTrackingInformationPopupVisible;
            }

            set
            {
                if (this.isTrackingInformationPopupVisible != value)
                {
                    this.isTrackingInformationPopupVisible = value;
                    this.RaisePropertyChangedEvent(nameof(this.IsTrackingInformationPopupVisible));
                }
            }
        }

        /// <summary>
        /// Setting the same sequence again does nothing; a new value changes the step selection as
        /// well.
        /// </summary>
        public SequenceModelView Sequence
        {
            get
            {
                return this.sequence;
            }

            private set
            {
                if (value != this.sequence)
                {
                    this.sequence = value;
                    this.OnPropertyChanged("Sequence");
                    if (this.sequence != null)
                    {
                        // A sequence with three steps makes the step at position 0 selected; an
                        // empty sequence selects no step, and the previous step still gets its
                        // deselect events through SelectedSequenceStep.
                        this.SelectedSequenceStep = this.sequence.SequenceStepModelViewCollection.Count > 0 ? this.sequence.SequenceStepModelViewCollection[0] : null;
                    }
                    else
                    {
                        this.SelectedSequenceStep = null;
                    }
                }
            }
        }

        /// <summary>
        /// Changing the step clears any terminate selection and publishes ObjectDeSelectedEvent for
        /// the old step and its StepPreset. It then stores the new value and publishes
        /// ObjectSelectedEvent for the new step and its StepPreset; assigning the current step
        /// again does nothing.
        /// </summary>
        public SequenceStepModelView SelectedSequenceStep
        {
            get
            {
                return this.selectedSequenceStep;
            }

            set
            {
                if (this.selectedSequenceStep != value)
                {
                    // Clearing the flag publishes the terminate preset's deselect event before any
                    // step event is sent.
                    if (this.IsTerminateSequenceSelected)
                    {
                        this.IsTerminateSequenceSelected = false;
                    }

                    UIEventArgs args = null;
                    if (this.selectedSequenceStep != null)
                    {
                        args = new UIEventArgs(this.UIContext, this.selectedSequenceStep);
                        this.EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);

                        args = new UIEventArgs(this.UIContext, this.selectedSequenceStep.StepPreset);
                        this.EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);
                        // Leaving a step ends any edit in progress on it.
                        this.selectedSequenceStep.Mode = ModelViewModes.View;
                    }

                    this.selectedSequenceStep = value;
                    // The Update command only runs with a step selected, so its enabled state is
                    // refreshed as soon as the field changes.
                    this.OnPropertyChanged("SelectedSequenceStep");

                    (this.UpdateSequenceStepCommand as DelegateCommand<bool>)?.RaiseCanExecuteChanged();

                    if (this.selectedSequenceStep != null)
                    {
                        args = new UIEventArgs(this.UIContext, this.selectedSequenceStep);
                        this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);

                        args = new UIEventArgs(this.UIContext, this.selectedSequenceStep.StepPreset);
                        this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                        // A newly selected step always starts in View mode; EditSequenceStep is
                        // the only way this class puts it into Edit mode.
                        this.selectedSequenceStep.Mode = ModelViewModes.View;
                    }
                }
            }
        }

        /// <summary>
        /// Has no change notification of its own; the insert, move and delete handlers raise its
        /// change by name after they alter the step collection.
        /// </summary>
        public int ChildSequenceStepCountInSelectedSequence
        {
            get
            {
                return this.Sequence.SequenceStepModelViewCollection.Count;
            }
        }

        /// <summary>
        /// Only this class sets it; SelectTerminateSequenceStep turns it on, and selecting a step
        /// turns it off.
        /// </summary>
        public bool IsTerminateSequenceSelected
        {
            get
            {
                return this.isTerminateSequenceSelected;
            }

            private set
            {
                if (this.isTerminateSequenceSelected != value)
                {
                    UIEventArgs args = null;
                    if (value)
                    {
                        // The step selection must be cleared before the flag is set. If the flag
                        // were already true, the SelectedSequenceStep setter would reset it and
                        // publish a terminate deselect.
                        this.SelectedSequenceStep = null;
                        this.isTerminateSequenceSelected = value;
                        args = new UIEventArgs(this.UIContext, this.Sequence.TerminatePreset);
                        this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);

                        // Besides the preset's select event, a SequenceTerminateStepSelected
                        // communication event carries the whole sequence to listeners.
                        var args1 = new UICommunicationEventArgs(this.UIContext, UICommunicationType.SequenceTerminateStepSelected, this.Sequence);
                        this.EventMessenger.PublishUICommunicationEvent(args1);
                    }
                    else
                    {
                        this.isTerminateSequenceSelected = value;

                        args = new UIEventArgs(this.UIContext, this.Sequence.TerminatePreset);
                        this.EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);
                    }

                    // The notification is raised once after either branch, and only when the value
                    // actually changed.
                    this.OnPropertyChanged("IsTerminateSequenceSelected");
                }
            }
        }

        /// <summary>
        /// Sequence types offered for choice; InitializeSequenceTypeCollection fills it.
        /// </summary>
        public ObservableCollection<SequenceType> SequenceTypes
        {
            get
            {
                return this.sequenceTypes;
            }

            set
            {
                if (this.sequenceTypes != value)
                {
                    this.sequenceTypes = value;
                    this.RaisePropertyChangedEvent(nameof(this.SequenceTypes));
                }
            }
        }

        /// <summary>
        /// Indicator light states offered for choice; InitializeLedStateTypeCollection fills it in
        /// a fixed order.
        /// </summary>
        public ObservableCollection<LedState> LedStateTypes
        {
            get
            {
                return this.ledStateTypes;
            }

            set
            {
                if (this.ledStateTypes != value)
                {
                    this.ledStateTypes = value;
                    this.RaisePropertyChangedEvent(nameof(this.LedStateTypes));
                }
            }
        }

        public ICommand ShowTrackingInformationPopUpCommand { get; private set; }

        public ICommand EditSequenceStepCommand { get; private set; }

        public ICommand UpdateSequenceStepCommand { get; private set; }

        public ICommand DeleteSequenceStepCommand { get; private set; }

        public ICommand MoveSequenceStepToRightCommand { get; private set; }

        public ICommand MoveSequenceStepToLeftCommand { get; private set; }

        public ICommand AddNewSequenceStepCommand { get; private set; }

        public ICommand InsertNewSequenceStepCommand { get; private set; }

        public ICommand SelectTerminateSequenceStepCommand { get; private set; }

        public ICommand SelectedSequenceTypeChangedCommand { get; private set; }

        public ICommand CopySequenceStepCommand { get; private set; }

        public ICommand PasteSequenceStepCommand { get; private set; }

        public ICommand PasteInExistingSequenceStepCommand { get; private set; }

        public ICommand ClearSequenceStepProgrammingCommand { get; private set; }

        /// <summary>
        /// The sequence appends and returns the new step; selecting it publishes that step's select
        /// events.
        /// </summary>
        private void AddNewSequenceStep(object parameter)
        {
            SequenceStepModelView newSequenceStep = this.Sequence.AddNewSequenceStep();
            this.SelectedSequenceStep = newSequenceStep;
        }

        /// <summary>
        /// Passes the clicked step's Index to the sequence and selects the returned step, then
        /// refreshes the step count.
        /// </summary>
        private void InsertNewSequenceStep(SequenceStepModelView sequenceStep)
        {
            SequenceStepModelView newSequenceStep = this.Sequence.InsertNewSequenceStep(sequenceStep.Index);
            this.SelectedSequenceStep = newSequenceStep;
            this.OnPropertyChanged("ChildSequenceStepCountInSelectedSequence");
        }

        /// <summary>
        /// The sequence moves the step at Index and returns the step to select; selecting it makes
        /// the select events follow the moved step.
        /// </summary>
        private void MoveSequenceStepToRight(SequenceStepModelView sequenceStep)
        {
            SequenceStepModelView newSequenceStep = this.Sequence.MoveSequenceStepToRight(sequenceStep.Index);
            this.SelectedSequenceStep = newSequenceStep;
            this.OnPropertyChanged("ChildSequenceStepCountInSelectedSequence");
        }

        /// <summary>
        /// Works like the move to the right, but in the other direction, using the same Index and
        /// the same reselection.
        /// </summary>
        private void MoveSequenceStepToLeft(SequenceStepModelView sequenceStep)
        {
            SequenceStepModelView newSequenceStep = this.Sequence.MoveSequenceStepToLeft(sequenceStep.Index);
            this.SelectedSequenceStep = newSequenceStep;
            this.OnPropertyChanged("ChildSequenceStepCountInSelectedSequence");
        }

        /// <summary>
        /// Only the step that is already selected can enter Edit mode; a command for any other step
        /// is ignored.
        /// </summary>
        private void EditSequenceStep(SequenceStepModelView sequenceStep)
        {
            if (sequenceStep == this.SelectedSequenceStep)
            {
                this.SelectedSequenceStep.Mode = ModelViewModes.Edit;
            }
        }

        /// <summary>
        /// The step leaves Edit mode only when keyboard focus has gone. For example, true keeps
        /// editing and false returns the step to View.
        /// </summary>
        private void UpdateSequenceStep(bool isKeyBoardFocused)
        {
            if (!isKeyBoardFocused)
            {
                this.SelectedSequenceStep.Mode = ModelViewModes.View;
            }
        }

        /// <summary>
        /// A step in Edit mode is never deleted. Confirmation is asked only when the step's preset
        /// has assignments; a step without assignments is deleted at once. A PreValidationException
        /// from Delete is shown as an error, and the step count is refreshed on every path.
        /// </summary>
        private void DeleteSequenceStep(SequenceStepModelView sequenceStep)
        {
            if (sequenceStep.Mode != ModelViewModes.Edit)
            {
                string message = ViewModelBase.languageManager.GetString(I18NStringKey.FS25, sequenceStep.Name);
                // Starts as Yes so that a step without assignments skips the dialog and goes
                // straight to deletion.
                CustomDialogResults result = CustomDialogResults.Yes;
                if (sequenceStep.StepPreset.PresetAssignmentModelViewCollection.Count != 0)
                {
                    result = this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question);
                }

                if (result == CustomDialogResults.Yes)
                {
                    try
                    {
                        sequenceStep.Delete();
                    }
                    catch (PreValidationException ex)
                    {
                        this.MessageDialogService.ShowError(ex.Message);
                    }
                }
            }

            this.OnPropertyChanged("ChildSequenceStepCountInSelectedSequence");
        }

        private void SelectTerminateSequenceStep(object parameter)
        {
            this.IsTerminateSequenceSelected = true;
        }

        /// <summary>
        /// For a manual sequence, selects the first step; this needs the sequence to hold at least
        /// one step.
        /// </summary>
        private void SelectedSequenceTypeChanged(object parameter)
        {
            if ((this.Sequence != null) && (this.Sequence.SequenceType == SequenceType.ManualSequence))
            {
                this.SelectedSequenceStep = this.Sequence.SequenceStepModelViewCollection[0];
            }
        }

        /// <summary>
        /// A step in View mode given as the parameter is copied. A null parameter while the
        /// terminate step is selected copies the terminate preset, and any other case leaves the
        /// clipboard as it was. The clipboard stores this UIContext with the data, which
        /// CanExecutePasteSequenceStep compares before enabling paste.
        /// </summary>
        private void CopySequenceStep(object parameter)
        {
            SequenceStepModelView selectedSequenceStep = parameter as SequenceStepModelView;
            if ((selectedSequenceStep != null) && (selectedSequenceStep.Mode == ModelViewModes.View))
            {
                Singleton<Clipboard>.Instance.SetData(selectedSequenceStep, this.UIContext);
            }
            else if ((parameter == null) && this.IsTerminateSequenceSelected)
            {
                Singleton<Clipboard>.Instance.SetData(this.Sequence.TerminatePreset, this.UIContext);
            }

            ((DelegateCommand<object>)this.PasteSequenceStepCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.PasteInExistingSequenceStepCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Copies the clipboard's step into the target step. A preset on the clipboard is not
        /// pasted, but the paste-completed event is still published whenever the clipboard holds
        /// anything.
        /// </summary>
        private void PasteInExistingSequenceStep(object parameter)
        {
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null)
            {
                SequenceStepModelView target = parameter as SequenceStepModelView;
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is SequenceStepModelView)
                {
                    SequenceStepModelView source = (SequenceStepModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject;
                    target.PasteSequenceStep(source);
                }

                this.PublishPasteCompletedEvent();
            }
        }

        /// <summary>
        /// Hands a copied step to the sequence; a copied preset is ignored here, and no
        /// paste-completed event is published.
        /// </summary>
        private void PasteSequenceStep(object parameter)
        {
            if ((Singleton<Clipboard>.Instance.CurrentClipboardObject != null) && (Singleton<Clipboard>.Instance.CurrentClipboardObject is SequenceStepModelView))
            {
                SequenceStepModelView source = (SequenceStepModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject;
                this.Sequence.PasteSequenceStep(source);
            }
        }

        /// <summary>
        /// Clears either the selected step's preset or, when the terminate step is selected, the
        /// terminate preset. In the terminate case, loop-count and time termination are also
        /// switched off; with neither selected, nothing happens.
        /// </summary>
        private void ClearSequenceStep(object parameter)
        {
            PresetModelView presetModelView = null;
            if (this.SelectedSequenceStep != null)
            {
                presetModelView = this.SelectedSequenceStep.StepPreset;
            }
            else if (this.isTerminateSequenceSelected)
            {
                presetModelView = this.Sequence.TerminatePreset;

                this.Sequence.TerminateBasedOnLoopCount = false;
                this.Sequence.TerminateBasedOnTime = false;
            }

            if (presetModelView != null)
            {
                presetModelView.DeleteAllPresetAssignments();
                // After the assignments are removed, every cached AreaModelView resets its
                // descendant values, not only the areas the preset used.
                foreach (AreaModelView area in ModelViewCache.GetAllModelViewsByType(typeof(AreaModelView)))
                {
                    area.ResetAllDescendantValues();
                }
            }
        }

        private void ShowTrackingInformationPopUp(object parameter)
        {
            this.IsTrackingInformationPopupVisible = true;
        }

        /// <summary>
        /// The QuantumResi communication type is cast to the shared UICommunicationType so the
        /// common messenger can carry it.
        /// </summary>
        private void PublishPasteCompletedEvent()
        {
            var args = new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.PasteDeviceCompleted);
            this.EventMessenger.PublishUICommunicationEvent(args);
        }

        private bool CanExecuteUpdateSequenceStep(bool isKeyboardFocused)
        {
            return this.SelectedSequenceStep != null;
        }

        /// <summary>
        /// Paste is enabled only when the clipboard was filled in this UIContext. A copied step
        /// enables paste unless the target is that same step; a null target is allowed, which
        /// enables the sequence-level paste. A copied terminate preset enables paste only with a
        /// target step, so the sequence-level paste stays disabled for it.
        /// </summary>
        private bool CanExecutePasteSequenceStep(object sender)
        {
            bool result = false;
            SequenceStepModelView target = sender as SequenceStepModelView;
            if (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext)
            {
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is SequenceStepModelView)
                {
                    // Pasting a step onto itself is refused: when the target is the very object on
                    // the clipboard, the result is false.
                    if (target == Singleton<Clipboard>.Instance.CurrentClipboardObject)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else if ((Singleton<Clipboard>.Instance.CurrentClipboardObject is PresetModelView) && (target != null))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Simple lighting sequences are ignored; any other selected sequence becomes Sequence,
        /// which selects its first step.
        /// </summary>
        private void OnSelectedSequenceChanged(UIEventArgs args)
        {
            SequenceModelView sequence = args.Data as SequenceModelView;
            if ((sequence != null) && (sequence.ObjectType != ObjectType.SimpleLightingSequence))
            {
                this.Sequence = sequence;
            }
        }

        /// <summary>
        /// Deselecting any non-simple sequence clears Sequence, even when it is not the sequence
        /// being shown.
        /// </summary>
        private void OnDeSelectedSequenceChanged(UIEventArgs args)
        {
            SequenceModelView sequence = args.Data as SequenceModelView;
            if ((sequence != null) && (sequence.ObjectType != ObjectType.SimpleLightingSequence))
            {
                this.Sequence = null;
            }
        }

        /// <summary>
        /// Only ManualSequence and AutomaticSequence are offered, added in the order the enum declares them.
        /// </summary>
        private void InitializeSequenceTypeCollection()
        {
            this.SequenceTypes.Clear();
            foreach (SequenceType sequenceType in Enum.GetValues(typeof(SequenceType)))
            {
                switch (sequenceType)
                {
                    case SequenceType.ManualSequence:
                    case SequenceType.AutomaticSequence:
                        this.SequenceTypes.Add(sequenceType);
                        break;
                }
            }
        }

        private void InitializeLedStateTypeCollection()
        {
            // Clears first so the fixed list is never duplicated if this runs again.
            this.LedStateTypes.Clear();

            this.LedStateTypes.Add(LedState.FlashFast);
            this.LedStateTypes.Add(LedState.FlashSlow);
            this.LedStateTypes.Add(LedState.Pulsing);
            this.LedStateTypes.Add(LedState.On);
        }

        /// <summary>
        /// Skips the refresh while the commands have not yet been created by ConfigureCommands.
        /// </summary>
        private void OnClipboardClear(object parameter)
        {
            if (this.PasteSequenceStepCommand != null)
            {
                ((DelegateCommand<object>)this.PasteInExistingSequenceStepCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)this.PasteSequenceStepCommand).RaiseCanExecuteChanged();
            }
        }
    }
}
