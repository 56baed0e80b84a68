/*
 * Drives the advanced conditional programming screen: it tracks the selected trigger, turns the
 * view's command invocations into calls on trigger, conditional-action, condition and
 * execution-action model views, and reorders actions when the drag-drop event for this UI context
 * arrives. OnObjectSelected and OnObjectDeSelected set SelectedTrigger, which raises change
 * notifications for SourceCollection and CurrentSharedSceneParent. OnTriggerModelViewSelected also
 * raises them for the hold-time properties, and all of these are derived from the selected
 * trigger's parent programming model view. ConfigureCommands creates the commands and drag-drop
 * delegates, and Initialize fills the condition and time lists the combo boxes bind to. Node modes
 * follow one pattern: the node being worked on is put in Delete mode, and other nodes fall back to
 * Preview, for instance when the mouse leaves them.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Tree view model whose selection, edit and delete hooks are overridden. Triggers are treated
    /// as context rather than as selectable tree nodes, and conditional actions and default
    /// triggers cannot be deleted.
    /// </summary>
    public class AdvancedConditionalProgrammingViewModel : TreeViewModel
    {
        #region Private Members
        /// <summary>
        /// Backing field for SelectedTrigger; the Scene case in AddAction reads it directly, so a
        /// trigger must be selected before a scene action is added.
        /// </summary>
        private TriggerModelView selectedTrigger;

        #endregion Private Members


        #region Public members
        /// <summary>
        /// <see cref="TreeViewModel.Initialize"/>
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Materialized as a List so that FilterConditionTypes can cast its default collection
            // view to ListCollectionView and attach a filter to it.
            ConditionTypes = ConditionType.GetAllConditions().ToList();
            // Wrapped in an ObservableCollection and exposed through the untyped IList
            // TimeTypeList for binding.
            TimeTypeList = new ObservableCollection<BelridorTime>(BelridorTime.GetAllValues());
        }

        /// <summary>
        /// <see cref="TreeViewModel.ConfigureEventSubscriptions"/>
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only ActionDragDrop events whose drag data carries this screen's UIContext reach
            // OnActionDropped, so drops made in other screens that share the event are ignored.
            SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(
                OnActionDropped,
                DragDropCommunicationType.ActionDragDrop,
                (args) => args.DragDropData.DragDropUIContext == UIContext);

            // When the shared-screen setting changes, CurrentSharedSceneParent is announced again
            // so bindings re-evaluate it against the current area.
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.OnUseCurrentAreaSharedScreenChanged,
                (UICommunicationType)QuantumResiUICommunicationType.UseCurrentAreaSharedScreenChanged);
        }

        /// <summary>
        /// <see cref="TreeViewModel.OnObjectSelected"/>
        /// </summary>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);
            var args = eventArguments as UIEventArgs<object>;
            // Only events for this UIContext are handled, and a selection whose data is not a
            // TriggerModelView leaves SelectedTrigger unchanged.
            if (eventArguments.UIContext == this.UIContext)
            {
                TriggerModelView tview = args.Data as TriggerModelView;
                if (tview != null)
                {
                    OnTriggerModelViewSelected(tview);
                }
            }
        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments);
            var args = eventArguments as UIEventArgs<Object>;
            if (eventArguments.UIContext == this.UIContext)
            {
                // Only trigger deselections in this UIContext clear SelectedTrigger; other node
                // deselections just run the base handling.
                if (args.Data is TriggerModelView)
                {
                    OnTriggerModelViewDESelected(args);
                }
            }
        }

        /// <summary>
        /// <see cref="TreeViewModel.ConfigureCommands" />
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Normal Commands
            base.ConfigureCommands();
            this.MouseLeaveCommand = new DelegateCommand<object>(this.MouseLeave);
            // AddAction, AssignPresetToExecutionAction and AddCondition each take an IList<object>
            // because they need two values, a target and an argument, passed as one command
            // parameter.
            this.AddActionCommand = new DelegateCommand<IList<object>>(this.AddAction);
            this.AddSensorState = new DelegateCommand<object>(this.AddSensorMode);
            this.AssignPresetToExecutionActionCommand = new DelegateCommand<IList<object>>(this.AssignPresetToExecutionAction);
            this.AddFalseTriggerCommand = new DelegateCommand<TriggerModelView>(this.AddFalseTrigger);
            this.AddConditionCommand = new DelegateCommand<IList<object>>(this.AddCondition);
            this.UpdateConditionCommand = new DelegateCommand<Object>(this.UpdateCondition);
            this.AddScenesCommand = new DelegateCommand<Object>(this.AddScene);
            this.EditScenesCommand = new DelegateCommand<Object>(this.EditScenes);
            //Combo Box Commands
            this.ConditionTypeCustomFilterCommand = new DelegateCommand<Object>(this.FilterConditionTypes);
            // Dragdrop Commands
            this.CanDrop = this.CanExecuteDrop;
            this.CanDrag = this.CanExecuteDrag;
        }

        public void OnTriggerModelViewSelected(TriggerModelView trigger)
        {
            // The setter raises notifications for the trigger-derived properties, and the
            // hold-time properties are raised here as well because both are computed from the
            // trigger's ancestors and parent.
            SelectedTrigger = trigger;
            OnPropertyChanged(nameof(SelectedHoldTime));
            OnPropertyChanged(nameof(HoldTimeCollection));
        }

        private void OnUseCurrentAreaSharedScreenChanged(UIEventArgs args)
        {
            // The property name is passed as a string here and must match CurrentSharedSceneParent
            // for the binding to refresh.
            this.RaisePropertyChangedEvent("CurrentSharedSceneParent");
        }

        /// <summary>
        /// Shared Scene Parent object
        /// </summary>
        public ISharedSceneParentModelView CurrentSharedSceneParent
        {
            get 
            {
                // Recomputed on every read from the selected trigger's programming model view, so
                // it is only meaningful while a trigger is selected.
                return SelectedProgrammingModelView == null ? null : ApplicationViewModel.Instance.GetCurrentSharedSceneParent(SelectedProgrammingModelView.AreaModelView, false);
            }
        }

        public void OnTriggerModelViewDESelected(UIEventArgs<object> args)
        {
            // The args are not inspected; any trigger deselection that reaches here clears the
            // selection, not only the currently selected trigger.
            this.SelectedTrigger = null;
        }
        #endregion Public members

        #region Private Members

        private void OnActionDropped(DragDropEventArgs eventArgs)
        {
            try
            {
                // Both items are expected to be action model views, because CanExecuteDrop only
                // accepts execution and delay actions.
                ActionBaseModelView draggedAction = eventArgs.DragDropData.DraggedItem as ActionBaseModelView;
                ActionBaseModelView droppedPosition = eventArgs.DragDropData.DropPosition as ActionBaseModelView;
                // The drop target's parent trigger performs the move, and IsBeforeTargetPosition
                // decides whether the dragged action lands before or after the target action.
                bool IsBeforeTargetPosition = eventArgs.DragDropData.IsBeforeTargetPosition;

                (droppedPosition.ParentModelView as TriggerModelView).MoveActionModelView(draggedAction, droppedPosition, IsBeforeTargetPosition);
            }
            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException exception)
            {
                // A move rejected by business rules surfaces as a PreValidationException, and its
                // message is shown in an error dialog instead of propagating to the event
                // publisher.
                this.MessageDialogService.ShowError(exception.Message);
            }
        }
        #endregion Private Members

        #region DragDrop methods
        /// <summary>
        /// Checks whether the dragged object is an execution or delay action that can be dropped.
        /// </summary>
        /// <param name="draggedObject">The object that is being dragged</param>
        /// <returns>True if the object can be dropped</returns>
        private bool CanExecuteDrop(object draggedObject)
        {
            if ((draggedObject is ExecutionActionModelView) || (draggedObject is DelayActionModelView))
                return true;
            else
                return false;

        }

        private bool CanExecuteDrag(object draggedObject)
        { 
            // Dragging is decided by the selected node, not by the parameter. With no selected
            // node the result is false.
            bool canDrag = false;

            if (this.SelectedNode != null) 
            {
                // An execution or delay action can be dragged only while it is selected in this
                // UIContext.
                if (this.SelectedNode.ObjectType == ObjectType.ExecutionAction || this.SelectedNode.ObjectType == ObjectType.DelayAction )
                    canDrag = this.SelectedNode.IsSelected[UIContext];
            }

            return canDrag;
        }
        #endregion DragDrop methods

        #region Icommands
        /// <summary>
        /// Gets the AddAction command
        /// </summary>
        public ICommand AddActionCommand { get; private set; }
        /// <summary>
        /// Gets the AddSensorState command
        /// </summary>
        public ICommand AddSensorState { get; private set; }
        /// <summary>
        /// Gets the AssignPresetToExecutionActionCommand command
        /// </summary>
        public ICommand AssignPresetToExecutionActionCommand { get; private set; }

        /// <summary>
        /// Gets the AddFalseTrigger command
        /// </summary>
        public ICommand AddFalseTriggerCommand { get; private set; }

        /// <summary>
        /// Gets AddCondition Command
        /// </summary>
        public ICommand AddConditionCommand { get; private set; }

        /// <summary>
        /// Gets UpdateCondition Command
        /// </summary>
        public ICommand UpdateConditionCommand { get; private set; }

        /// <summary>
        /// Gets AddScenes Command
        /// </summary>
        public ICommand AddScenesCommand { get; private set; }

        /// <summary>
        /// Gets EditScenes Command
        /// </summary>
        public ICommand EditScenesCommand { get; private set; }
        /// <summary>
        /// Gets ConditionTypeCustomFilter Command
        /// </summary>
        public ICommand ConditionTypeCustomFilterCommand { get; private set; }
        #endregion

        #region Icommand definitions
        /// <summary>
        /// Adds a Sensor State which is used only for Palm state
        /// </summary>
        /// <param name="parameter">SensorMode object</param>
        public void AddSensorMode(object parameter)
        {
            SensorMode sensorMode = parameter as SensorMode;
            if (sensorMode != null)
            {
                // A sensor mode's parent is a SensorModeManager whose own parent is the sensor,
                // and by default the dialog is aimed at that sensor's model view.
                DomainObjectBase parent = sensorMode.BelridorParent as SensorModeManager;
                SensorBase sensor = parent.BelridorParent as SensorBase;
                DomainObjectBase desiredParentObject = parent.BelridorParent;
                Type modelViewType = null;
                // Modes of the PalmKeypadSensor type are added under the owning control station
                // instead. For MozartFSGSensor the same sensor object is shown through a sensor
                // group model view, and every other sensor uses a sensor model view.
                if (sensor.SensorTypes == SensorTypes.PalmKeypadSensor)
                {
                    desiredParentObject = sensorMode.GetAncestorObject(ObjectType.ControlStation);
                    modelViewType = typeof(ControlStationModelView);
                }
                else if (sensor.SensorTypes == SensorTypes.MozartFSGSensor)
                {
                    modelViewType = typeof(SensorGroupModelView);
                }
                else
                {
                    modelViewType = typeof(SensorModelView);
                }
                // Order matters: the dialog is prepared, the ShowAddSensorModeView event hands it
                // the target parent model view, and only then is it shown modally.
                DialogHandle dialogHandle = this.PrepareDialog("AddSensorModeView");
                DomainObjectModelViewBase desiredParentModelView = ModelViewCache.GetModelView(desiredParentObject, modelViewType);
                UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ShowAddSensorModeView, desiredParentModelView);
                EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                this.ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ID_0843), false);
                // After the dialog, the selected node is returned to Preview mode.
                SelectedNode.Mode = ModelViewModes.Preview;
            }
        }

        /// <summary>
        /// Adds a new Action
        /// </summary>
        /// <param name="parameters">Target object and Action Type</param>
        public void AddAction(IList<object> parameters)
        {
            // parameters[0] is the place where the user asked to add (a trigger, dummy condition
            // row, condition or action), and parameters[1] is the ActionType. A position of 0 puts
            // the new action first.
            var actionType = (ActionType)parameters[1];
            TriggerModelView parent;
            DomainObjectModelViewBase newAction =null;
            int position = 0;
            // A trigger is used as it is. A dummy condition row or a condition maps to the first
            // trigger of its conditional action. Any other object is taken as an action, and the
            // new action goes right after it; for example, adding from the action at index 2 gives
            // position 3.
            if ((parent = parameters[0] as TriggerModelView) == null)
            {
                DummyConditionObject dummyCondition = null;
                ConditionModelView con = null;
                if ((dummyCondition = parameters[0] as DummyConditionObject) != null)
                {
                    parent = dummyCondition.ConditionalActionModelView.TriggerModelViewCollection[0];
                }
                else if ((con = parameters[0] as ConditionModelView) != null)
                {
                    parent = (con.GetAncestorObject(ObjectType.ConditionalAction) as ConditionalActionModelView).TriggerModelViewCollection[0];
                }
                else
                {
                    var action = parameters[0] as ActionBaseModelView;
                    parent = action.ParentModelView as TriggerModelView;
                    position = parent.ActionModelViewCollection.IndexOf(action) + 1;
                }
            }

            switch (actionType)
            {
                case ActionType.Condition:
                    newAction = parent.AddNewConditionalAction(position);
                    break;
                case ActionType.Delay:
                    newAction = parent.AddNewDelayAction(0, position);
                    break;
                case ActionType.Scene:
                        // Scene actions are created as ApplyPreset executions preassigned to the
                        // first entry of ChildSceneCollection on the selected trigger's
                        // programming model view, so that collection needs at least one scene.
                        newAction = parent.AddNewExecutionAction(ExecutionType.ApplyPreset, 
                        (this.selectedTrigger.ParentModelView as AdvancedConditionalProgrammingModelView).ChildSceneCollection[0],position);
                    break;
            }
            // An ActionType without a case leaves newAction null, so the selection is left
            // unchanged.
            if(newAction != null)
            {
                UpdateSelectedNode(newAction);
            }
        }

        /// <summary>
        /// Assigns a preset to Execution Action
        /// </summary>
        /// <param name="parameters">Execution Action and Preset</param>
        public void AssignPresetToExecutionAction(IList<object> parameters)
        {
            // parameters[0] should contain Execution Action
            // parameters[1] should contain Preset
            if (parameters != null && parameters.Count == 2)
            {
                // Both values are matched by type, not position, so their order does not matter. A
                // list with anything other than two entries, or without both types, is ignored.
                ExecutionActionModelView executionActionModelView = parameters.OfType<ExecutionActionModelView>().FirstOrDefault();
                PresetModelView presetModelView = parameters.OfType<PresetModelView>().FirstOrDefault();
                if (presetModelView != null && executionActionModelView != null)
                {
                    executionActionModelView.AssignPreset(presetModelView);
                }
            }
        }

        /// <summary>
        /// Adds a new false trigger
        /// </summary>
        /// <param name="triggerModelView">Trigger the false trigger needs to be attached to</param>
        public void AddFalseTrigger(TriggerModelView triggerModelView)
        {
            if (triggerModelView != null)
            {
                // The false trigger is added to the conditional action that owns the given
                // trigger.
                var cam = triggerModelView.ParentModelView as ConditionalActionModelView;
                cam.AddFalseTrigger();
            }
        }

        /// <summary>
        /// Adds a condition to a Conditional Action
        /// </summary>
        /// <param name="parameters">Conditional Action and ConditionObjectWrapper</param>
        public void AddCondition(IList<object> parameters)
        {
            if (parameters != null && parameters.Count == 2)
            {
                // As in AssignPresetToExecutionAction, both values are found by type, and any list
                // that does not hold exactly two parameters is ignored.
                ConditionalActionModelView conditionalActionModelView = parameters.OfType<ConditionalActionModelView>().FirstOrDefault();
                IConditionObjectWrapper condition = parameters.OfType<IConditionObjectWrapper>().FirstOrDefault();
                if (conditionalActionModelView != null && condition != null)
                {
                    try
                    {
                        conditionalActionModelView.AddNewCondition(condition);
                        // Selection moves to the conditional action only when AddNewCondition did
                        // not throw.
                        UpdateSelectedNode(conditionalActionModelView);
                    }
                    catch (Infrastructure.BusinessRuleFramework.PreValidationException exception)
                    {
                        this.MessageDialogService.ShowError(exception.Message);
                    }
                }
            }
        }

        public void UpdateCondition(Object parameter)
        {
            // The condition being edited comes from SelectedNode, not from the parameter, and the
            // parameter supplies the new condition value. Nothing happens unless the selected node
            // is a condition.
            var conditionMv = this.SelectedNode as ConditionModelView;
            var condition = parameter as ConditionObjectWrapper;
            if (condition != null && conditionMv != null)
            {
                try
                {
                    conditionMv.UpdateCondition(condition);
                }
                catch (Infrastructure.BusinessRuleFramework.PreValidationException exception)
                {
                    this.MessageDialogService.ShowError(exception.Message);
                }
            }
        }

        /// <summary>
        /// Adds a new scene to the selected area
        /// </summary>
        /// <param name="parameter">Not applicable</param>
        public void AddScene(object parameter)
        {
            // The new local preset is created on the selected trigger's programming model view, so
            // a trigger must be selected.
            PresetModelView presetMv = ((AdvancedConditionalProgrammingModelView)SelectedTrigger.ParentModelView).AddNewLocalPreset();
            OccupancyGroup occupancyGroup = presetMv.Preset.BelridorParent.BelridorParent as OccupancyGroup;
            // If the configured product type qualifies and the preset's grandparent is an
            // occupancy group with no associated occupancy sensor, the new scene is assigned to
            // both the occupied and the unoccupied command of its group.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && occupancyGroup != null && (presetMv.ParentModelView.ParentModelView as OccupancyGroupModelView).AssociatedOccupancySensorModelView == null)
            {
                presetMv.Preset.AddNewPresetAssignment(occupancyGroup, AssignmentCommandType.SetOccupiedLevelAndEvaluate);
                presetMv.Preset.AddNewPresetAssignment(occupancyGroup, AssignmentCommandType.SetUnoccupiedLevelAndEvaluate);
            }
        }

        /// <summary>
        /// Edits a scene to the selected area
        /// </summary>
        /// <param name="parameter">Not applicable</param>
        public void EditScenes(object parameter)
        {
            // Shared and local presets are edited on different screens. A shared preset switches
            // the action selector to DefineSharedScene, asks the SharedScene context to select it
            // and returns early, while a local preset is sent to this context for
            // AdvancedConditionalPresetEdit.
            ExecutionActionModelView action = parameter as ExecutionActionModelView;
            //Editing shared scene if it is shared scene
            if(action.AssociatedPreset.IsShared)
            {
                // The selector change is published before the SelectSharedScene message, so the
                // shared-scene screen is switched to before it is asked to select the preset.
                UIEventArgs<ProgramAction> uIEventArgsAction = new UIEventArgs<ProgramAction>(UIContext, ProgramAction.DefineSharedScene);
                this.EventMessenger.PublishEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(uIEventArgsAction);

                UICommunicationEventArgs uiArgs = new UICommunicationEventArgs(QuantumResiUIContext.SharedScene, (UICommunicationType)QuantumResiUICommunicationType.SelectSharedScene, action.AssociatedPreset);
                EventMessenger.PublishUICommunicationEvent(uiArgs);
                return;
            }
            UICommunicationEventArgs uiEventArguments = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.AdvancedConditionalPresetEdit, action.AssociatedPreset);
            EventMessenger.PublishUICommunicationEvent(uiEventArguments);
        }

        /// <summary>
        /// Filters out the Green Mode condition type and condition sources without items
        /// </summary>
        /// <param name="parameter">Not applicable</param>
        private void FilterConditionTypes(object parameter)
        {
            // The default view of ConditionTypes is shared by every control bound to that list, so
            // the filter set here applies to all of them until it is replaced.
            var view = (ListCollectionView)CollectionViewSource.GetDefaultView(this.ConditionTypes);
            view.Filter = delegate (object lazyDataSource)
            {
                var type = lazyDataSource as ConditionType;
                // GreenMode is always hidden.
                if (type != null && type == ConditionType.GreenMode)
                {
                    return false;
                }
                var ld = lazyDataSource as ILazyDataSource;
                // A source that reports HasItems but returns zero next-level items is hidden.
                // Sources that are not ILazyDataSource, or that report no items, stay visible.
                if (ld != null && ld.HasItems && ld.GetNextLevelItems().Count == 0)
                {
                    return false;
                }
                return true;
            };
        }
        #endregion Icommand definitions

        #region Public Properties
        /// <summary>
        /// HoldTime collection
        /// </summary>
        public IList<float> HoldTimeCollection
        {
            get
            {
                ControlStationDeviceModelView parentController = null;
                // Starts from a copy of the standard HOLD_TIMES. A trigger under an HWIKeypad
                // control station device gets GetHWIHoldTimes instead, and with no selected
                // trigger or no such ancestor the standard list is returned.
                IList<float> CSHoldTime = new List<float>(ProgrammingModelView.HOLD_TIMES);
                if (SelectedTrigger != null)
                {
                    parentController = (ControlStationDeviceModelView)SelectedTrigger.GetAncestorObject(ObjectType.ControlStationDevice);
                    if (parentController != null && parentController.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HWIKeyPad)
                    {
                        CSHoldTime = ProgrammingModelView.GetHWIHoldTimes();
                    }
                }
                return CSHoldTime;
            }
        }

        private AdvancedConditionalProgrammingModelView SelectedProgrammingModelView
        {
            get
            {
                // Null when no trigger is selected or when the trigger's parent is not an advanced
                // conditional programming model view.
                if (SelectedTrigger != null && SelectedTrigger.ParentModelView is AdvancedConditionalProgrammingModelView)
                {
                    return SelectedTrigger.ParentModelView as AdvancedConditionalProgrammingModelView;
                }
                return null;
            }
        }
        /// <summary>
        /// HoldTime for selected preset button.
        /// </summary>
        public int SelectedHoldTime
        {
            get
            {
                // Both reading and writing go through the selected programming model view, so they
                // depend on a trigger being selected.
                return SelectedProgrammingModelView.HoldTime;
            }
            set
            {
                if (SelectedProgrammingModelView.HoldTime != value)
                {
                    // A value of -1 never changes the hold time. When the keypad has several
                    // buttons that support hold time, the user must confirm the change first.
                    if (value != -1)
                    {
                        // checks for the speacial case
                        if (SelectedProgrammingModelView.IsHWIKeypadWithMultipleButtonsSupportingHoldTime)
                        {
                            // asks the user for confirmation before changing the hold time
                            if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ID_0845),
                            CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                            {
                                // Declining the confirmation leaves HoldTime unchanged.
                                SelectedProgrammingModelView.HoldTime = value;
                            }
                        }
                        else
                        {
                            SelectedProgrammingModelView.HoldTime = value;
                        }
                    }
                }
                // Raised asynchronously at Render priority on every set, including rejected ones,
                // so a bound selector re-reads the stored hold time and reverts after a declined
                // or -1 choice.
                RaisePropertyChangedEventAsync(nameof(SelectedHoldTime),DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Gets the Condition Types that needs to be displayed
        /// </summary>
        public IList<ConditionType> ConditionTypes { get; private set; }

        /// <summary>
        /// Gets the Time Types that needs to be displayed
        /// </summary>
        public IList TimeTypeList { get; private set; }

        /// <summary>
        /// Gets the selected trigger
        /// </summary>
        public TriggerModelView SelectedTrigger
        {
            get
            {
                return this.selectedTrigger;
            }

            set
            {
                if (this.selectedTrigger != value)
                {
                    // SourceCollection and CurrentSharedSceneParent are derived from the selected
                    // trigger, so they are announced with it. Setting the same trigger again
                    // raises nothing.
                    this.selectedTrigger = value;
                    OnPropertyChanged("SelectedTrigger");
                    OnPropertyChanged(nameof(SourceCollection));
                    OnPropertyChanged(nameof(CurrentSharedSceneParent));
                }
            }
        }
        /// <summary>
        /// Gets the EvaluationOperatorToDisplayStringMap used in the evaluation operator combobox to display Boolean/Mathematical operations
        /// to user
        /// </summary>
        private List<KeyValuePair<EvaluationOperator, string>> evaluationOperatorToDisplayStringMap;
        public IList EvaluationOperatorToDisplayStringMap
        {
            get
            {
                // Built once on first read and then cached. EvaluationOperator.Null is shown with
                // the fixed label "Then", while And and Or use their enum value strings.
                if (this.evaluationOperatorToDisplayStringMap == null)
                {
                    evaluationOperatorToDisplayStringMap = new List<KeyValuePair<EvaluationOperator, string>>
                    {
                        new KeyValuePair<EvaluationOperator, string>(EvaluationOperator.Null, "Then"),
                        new KeyValuePair<EvaluationOperator, string>(EvaluationOperator.And, BelridorEnum.GetValueString(EvaluationOperator.And)),
                        new KeyValuePair<EvaluationOperator, string>(EvaluationOperator.OR, BelridorEnum.GetValueString(EvaluationOperator.OR)),
                    };
                }

                return this.evaluationOperatorToDisplayStringMap;
            }
        }

        /// <summary>
        /// Gets the Delegate for can drop event
        /// </summary>
        public CanDropDelegate CanDrop { get; private set; }

        /// <summary>
        /// Gets the Delegate for can drag event
        /// </summary>
        public CanDragDelegate CanDrag { get; private set; }
        /// <summary>
        /// Computed once per instance and offers every ActionType value in enum order.
        /// </summary>
        private IEnumerable<ActionType> selectionTypes = Enum.GetValues(typeof(ActionType)).Cast<ActionType>();

        /// <summary>
        /// Gets the selection types
        /// </summary>
        public IEnumerable<ActionType> SelectionTypes => selectionTypes;

        /// <summary>
        /// Every ExecutionType value except None. The Where query is lazy, so it is re-evaluated
        /// each time a binding enumerates it.
        /// </summary>
        private IEnumerable<ExecutionType> executionTypes = ((IEnumerable<ExecutionType>)Enum
                                .GetValues(typeof(ExecutionType)))
                                .Where(i => i != ExecutionType.None);

        /// <summary>
        /// Gets the Execution Types
        /// </summary>
        public IEnumerable<ExecutionType> ExecutionTypes => executionTypes;
        #endregion Public Properties
        #region Private Methods

        /// <summary>
        /// Makes a newly created or changed node the selected node, sets it to Preview mode and
        /// marks it selected in this UIContext.
        /// </summary>
        private void UpdateSelectedNode(DomainObjectModelViewBase domainObjectModelViewBase)
        {
            //select to newly created action
            this.SelectedNode = domainObjectModelViewBase;
            this.SelectedNode.Mode = ModelViewModes.Preview;
            this.SelectedNode.IsSelected[this.UIContext] = true;
        }



        /// <summary>
        /// Deletes the specified item unless it is a Conditional Action or a default Trigger.
        /// </summary>
        /// <param name="parameter"></param>
        protected override void Delete(object parameter)
        {
            // Conditional actions and default triggers are never deleted here, and other model
            // views delete themselves.
            var mv = parameter as DomainObjectModelViewBase;
            if (mv != null)
            {
                if (mv.ObjectType != ObjectType.ConditionalAction && !(mv.ObjectType == ObjectType.Trigger && ((TriggerModelView)mv).TriggerType == TriggerType.Default))
                {
                    mv.Delete();
                }
            }
            else
            {
                // Anything that is not a DomainObjectModelViewBase is checked for a
                // DummyConditionObject, which removes the dummy row from its conditional action.
                DummyConditionObject mvd = parameter as DummyConditionObject;
                if (mvd != null)
                {
                    mvd.ConditionalActionModelView.DeleteDummyRow();
                }
            }

        }


        protected override void Edit(object parameter)
        {
            var mv = parameter as ModelViewBase;
            // Nodes that are already in Delete mode are skipped.
            if (mv != null && mv.Mode != ModelViewModes.Delete)
            {
                // The previously selected node goes back to Preview before the new node is
                // selected and put into Delete mode, so through this path at most one node holds
                // Delete mode.
                if (this.SelectedNode != null && this.SelectedNode.Mode != ModelViewModes.Preview)
                {
                    this.SelectedNode.Mode = ModelViewModes.Preview;
                }

                mv.IsSelected[this.UIContext] = true;
                this.SelectedNode = mv as DomainObjectModelViewBase;
                mv.Mode = ModelViewModes.Delete;
            }
        }

        /// <summary>
        /// Gets the Source collection for delete
        /// </summary>
        public override ICollection SourceCollection
        {
            get
            {
                // Delete operations work on the selected trigger's action collection, and with no
                // selected trigger the source is null.
                if (this.SelectedTrigger != null)
                {
                    return this.SelectedTrigger.ActionModelViewCollection;
                }
                return null;
            }
        }

        protected override void SelectedItemChanged(object parameter)
        {
            // Selecting a trigger does not become a tree node selection; triggers are tracked only
            // through SelectedTrigger.
            if (parameter is TriggerModelView)
                return;
            base.SelectedItemChanged(parameter);
        }
        protected override void SelectedNodeChanged()
        {
            base.SelectedNodeChanged();
            if (this.SelectedNode != null)
            {
                // Every newly selected node is switched to Delete mode.
                this.SelectedNode.Mode = ModelViewModes.Delete;
            }
        }
        #endregion Private Methods

        #region Event Handling Methods

        private void MouseLeave(object parameter)
        {
            var mv = parameter as ModelViewBase;
            // Leaving a node returns it to Preview and clears its selection in this UIContext.
            // Nodes already in Preview and dummy condition rows are left as they are.
            if (mv != null && mv.Mode != ModelViewModes.Preview && !(mv is DummyConditionObject))
            {
                mv.Mode = ModelViewModes.Preview;
                mv.IsSelected[this.UIContext] = false;
            }
        }

        #endregion Event Handling Methods
    }
}
