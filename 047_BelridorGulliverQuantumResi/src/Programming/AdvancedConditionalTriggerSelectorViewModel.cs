/*
 * Keeps one selected advanced conditional programming model view and derives from it a flat list
 * of its visible triggers plus a single entry standing for its scenes, along with the selected
 * trigger, the selected scene and whether the scenes tab is showing. Selections arrive as
 * messenger events filtered by UI context, and each change of selected trigger or scene is
 * published back as a selected or deselected event. Listeners on the model view's scene and
 * trigger collections keep the delete command and the cached list current, and they move whenever
 * the selected model view changes. A converter below turns enum or domain-object lists into
 * numeric-id and label pairs.
 */
using System.Collections;
using System.Linq;
using System.Windows.Input;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class AdvancedConditionalTriggerSelectorViewModel : ViewModelBase
    {
        AdvancedConditionalProgrammingModelView selectedAdvancedConditionalProgrammingModelView;
        TriggerModelView selectedTrigger;
        PresetModelView selectedPresetModelView;
        /// <summary>
        /// Starts false; it is changed only through IsScenesTabSelected, so clearing the trigger
        /// stays tied to switching to scenes.
        /// </summary>
        bool isScenesTabSelected = false;

        public ICommand AddScenesCommand { get; private set; }
        public ICommand DeleteSceneCommand { get; private set; }

        public AdvancedConditionalProgrammingModelView SelectedAdvancedConditionalProgrammingModelView
        {
            get
            {
                return selectedAdvancedConditionalProgrammingModelView;
            }

            set
            {
                if (selectedAdvancedConditionalProgrammingModelView != value)
                {
                    // Listeners come off the old model view before the field is replaced, so its
                    // collection changes stop reaching this instance.
                    if (selectedAdvancedConditionalProgrammingModelView != null)
                    {
                        RemoveCollectionChangeListener(selectedAdvancedConditionalProgrammingModelView.ChildSceneCollection, ChildScenesCollectionChangeHandler);
                        RemoveCollectionChangeListener(selectedAdvancedConditionalProgrammingModelView.VisibleTriggerModelViewCollection, TriggerCollectionChangeHandler);
                    }
                    // The scene selection is cleared before the switch, so the deselect event for
                    // the old scene goes out while the old model view is still current.
                    SelectedPresetModelView = null;
                    selectedAdvancedConditionalProgrammingModelView = value;
                    if (selectedAdvancedConditionalProgrammingModelView != null)
                    {
                        // Both caches are cleared through their fields, without the setters, so
                        // the list is rebuilt for the new model view and the selection setter
                        // below sees a change even if the same object comes back.
                        triggersAndActions = null;
                        selectedTriggersAndActions = null;
                        RaisePropertyChangedEvent(nameof(TriggersAndActions));
                        AddCollectionChangeListener(selectedAdvancedConditionalProgrammingModelView.ChildSceneCollection, ChildScenesCollectionChangeHandler);
                        AddCollectionChangeListener(selectedAdvancedConditionalProgrammingModelView.VisibleTriggerModelViewCollection, TriggerCollectionChangeHandler);
                        // Assumes the scene collection and the visible trigger collection each
                        // hold at least one item, because the first element of each is selected by
                        // index.
                        SelectedPresetModelView = selectedAdvancedConditionalProgrammingModelView.ChildSceneCollection[0];
                        SelectedTriggersAndActions = selectedAdvancedConditionalProgrammingModelView.VisibleTriggerModelViewCollection[0];
                        // Conditional actions are invalidated after the selections are in place,
                        // so they are evaluated against the newly selected rule.
                        InValidateAllConditionObjects();
                    }
                    else
                    {
                        // Setting null falls through to the last branch of
                        // SelectedTriggersAndActions, which clears the trigger and so turns the
                        // scenes tab on.
                        SelectedTriggersAndActions = null;
                        triggersAndActions = null;
                        RaisePropertyChangedEvent(nameof(TriggersAndActions));
                    }
                    OnPropertyChanged(nameof(SelectedAdvancedConditionalProgrammingModelView));
                }
            }
        }
        public TriggerModelView SelectedTrigger
        {
            get
            {
                return selectedTrigger;
            }
            set
            {
                // The old trigger's deselect event is published before the field changes, and the
                // new trigger's select event after it.
                if (selectedTrigger != value)
                {
                    if (selectedTrigger != null)
                    {
                        UIEventArgs arg = new UIEventArgs(UIContext, selectedTrigger);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(arg);
                    }
                    selectedTrigger = value;
                    // The field is assigned first, so setting IsScenesTabSelected true calls back
                    // into this setter with null, finds no change and stops.
                    IsScenesTabSelected = selectedTrigger == null;
                    if (selectedTrigger != null)
                    {
                        UIEventArgs arg = new UIEventArgs(UIContext, selectedTrigger);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(arg);
                    }
                    OnPropertyChanged(nameof(SelectedTrigger));
                }
            }
        }

        DomainObjectModelViewBase selectedTriggersAndActions;
        public DomainObjectModelViewBase SelectedTriggersAndActions
        {
            get
            {
                return selectedTriggersAndActions;
            }
            set
            {
                if (selectedTriggersAndActions != value)
                {
                    selectedTriggersAndActions = value;
                    // A trigger selects itself as SelectedTrigger, the scenes entry switches to
                    // the scenes tab, and null or any other type clears the trigger, which also
                    // turns the scenes tab on.
                    if (selectedTriggersAndActions is TriggerModelView)
                    {
                        SelectedTrigger = value as TriggerModelView;
                    }
                    else if (selectedTriggersAndActions is PresetModelView)
                    {
                        IsScenesTabSelected = true;
                    }
                    else
                    {
                        SelectedTrigger = null;
                    }
                    OnPropertyChanged(nameof(SelectedTriggersAndActions));
                }
            }
        }
        List<DomainObjectModelViewBase> triggersAndActions = null;
        /// <summary>
        /// The list is built lazily and cached until the selected model view changes or its trigger
        /// collection changes; changes to the scene collection alone do not rebuild it.
        /// </summary>
        public IEnumerable<DomainObjectModelViewBase> TriggersAndActions
        {
            get
            {
                // Returns null while no model view is selected.
                if (triggersAndActions == null && SelectedAdvancedConditionalProgrammingModelView != null)
                {
                    triggersAndActions = new List<DomainObjectModelViewBase>();
                    triggersAndActions.AddRange(SelectedAdvancedConditionalProgrammingModelView.VisibleTriggerModelViewCollection.ToArray());
                    // Only the first scene is added, as one entry representing all scenes; for
                    // triggers T1 and T2 and three scenes, the list is T1, T2, first scene.
                    if (SelectedAdvancedConditionalProgrammingModelView.ChildSceneCollection.Count > 0)
                    {
                        triggersAndActions.Add(SelectedAdvancedConditionalProgrammingModelView.ChildSceneCollection[0]);
                    }

                }
                return triggersAndActions;
            }
        }

        public PresetModelView SelectedPresetModelView
        {
            get { return selectedPresetModelView; }
            set
            {
                // Mirrors SelectedTrigger: the deselect event is published for the old scene, then
                // the select event for the new one.
                if (selectedPresetModelView != value)
                {
                    if (selectedPresetModelView != null)
                    {
                        UIEventArgs arg = new UIEventArgs(UIContext, selectedPresetModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(arg);
                    }
                    selectedPresetModelView = value;
                    if (selectedPresetModelView != null)
                    {
                        UIEventArgs arg = new UIEventArgs(UIContext, selectedPresetModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(arg);
                    }
                    OnPropertyChanged(nameof(SelectedPresetModelView));
                }
            }
        }

        public bool IsScenesTabSelected
        {
            get
            {
                return isScenesTabSelected;
            }
            set
            {
                if (isScenesTabSelected != value)
                {
                    // Turning the tab on clears the selected trigger first; turning it off leaves
                    // the trigger as it is.
                    if (value)
                    {
                        SelectedTrigger = null;
                    }
                    isScenesTabSelected = value;
                    RaisePropertyChangedEvent(nameof(IsScenesTabSelected));
                }
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Selection handlers accept only events from this view's UI context, and are skipped
            // when this instance is an AdvancedConditionalSceneViewModel.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                OnObjectSelected,
                args => args.UIContext == UIContext&&!(this is AdvancedConditionalSceneViewModel));
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
                OnObjectDeselected,
                args => args.UIContext == UIContext && !(this is AdvancedConditionalSceneViewModel));
            // Action changes are matched against UIContext.Programming rather than this view's own
            // context.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(
                OnProgramActionChanged,
                args => args.UIContext == UIContext.Programming && !(this is AdvancedConditionalSceneViewModel));
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPresetSelected,
                (UICommunicationType)QuantumResiUICommunicationType.AdvancedConditionalPresetEdit,
                args => args.UIContext == UIContext);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(PasteDeviceCompleted,
                (UICommunicationType)QuantumResiUICommunicationType.PasteDeviceCompleted,
                args => args.UIContext == UIContext);
        }
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            AddScenesCommand = new DelegateCommand<object>(AddScene);
            // Deletion is gated by CanDeleteScene, which is rechecked whenever the scene
            // collection changes.
            DeleteSceneCommand = new DelegateCommand<PresetModelView>(
                DeleteScene,
                CanDeleteScene);
        }



        public void OnObjectSelected(UIEventArgs<object> args)
        {
            // A programmable item selects its programming model view only when its type is
            // AdvancedConditional; items of other types leave the selection unchanged.
            if (args.Data is IProgrammableItemModelView)
            {
                if (args.Data is IProgrammableItemModelView modelView && modelView.ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel)
                {
                    SelectedAdvancedConditionalProgrammingModelView = modelView.ProgrammingModelView as AdvancedConditionalProgrammingModelView;
                }
            }
            else if (args.Data is ProgrammingModelView)
            {
                // A programming model view that is not an advanced conditional one casts to null
                // and so clears the selection.
                OnProgrammingModelViewSelected(args);
            }
        }

        void OnObjectDeselected(UIEventArgs<object> args)
        {
            // Deselecting any programmable item clears the selection, whatever its programming
            // type.
            if (args.Data is IProgrammableItemModelView)
            {
                OnProgrammableItemDESelected(args);
            }
            else if (args.Data is AdvancedConditionalProgrammingModelView)
            {
                OnProgrammingModelViewDESelected(args);
            }
        }

        public void OnProgrammableItemDESelected(UIEventArgs<object> args)
        {
            SelectedAdvancedConditionalProgrammingModelView = null;
        }

        public void OnProgrammingModelViewSelected(UIEventArgs<object> args)
        {
            SelectedAdvancedConditionalProgrammingModelView = (args.Data as AdvancedConditionalProgrammingModelView);
        }

        public void OnProgrammingModelViewDESelected(UIEventArgs<object> args)
        {
            SelectedAdvancedConditionalProgrammingModelView = null;
        }


        public void OnProgramActionChanged(UIEventArgs<ProgramAction> args)
        {
            InValidateAllConditionObjects();
        }

        private void PasteDeviceCompleted(UIEventArgs args)
        {
            // Only the scene count is checked; the first visible trigger is also taken by index.
            if (SelectedAdvancedConditionalProgrammingModelView != null
                && SelectedAdvancedConditionalProgrammingModelView.ChildSceneCollection.Count > 0)
            {
                SelectedPresetModelView = SelectedAdvancedConditionalProgrammingModelView.ChildSceneCollection[0];
                // The field is cleared directly so the setter always runs and syncs
                // SelectedTrigger, even when the first trigger was already selected.
                selectedTriggersAndActions = null;
                SelectedTriggersAndActions = selectedAdvancedConditionalProgrammingModelView.VisibleTriggerModelViewCollection[0];
            }

        }

        public void OnPresetSelected(UIEventArgs args)
        {
            // The cached list holds at most one scene entry, so this selects it and switches to
            // the scenes tab before the edited preset is selected.
            SelectedTriggersAndActions = TriggersAndActions.LastOrDefault(trigger => trigger is PresetModelView);
            SelectedPresetModelView = args.Data as PresetModelView;
        }

        private void AddScene(object parameter)
        {
            if (SelectedAdvancedConditionalProgrammingModelView != null)
            {
                // The new preset is selected first, because the following lines read it back
                // through SelectedPresetModelView.
                SelectedPresetModelView = SelectedAdvancedConditionalProgrammingModelView.AddNewLocalPreset();
                // The preset's domain grandparent is taken as the occupancy group; anything else
                // casts to null and skips the assignments.
                var parentOccupancyGroup = ((DomainObjectBase)SelectedPresetModelView.Preset).BelridorParent.BelridorParent as OccupancyGroup;
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()
                    && parentOccupancyGroup != null
                    && (SelectedPresetModelView.ParentModelView.ParentModelView as OccupancyGroupModelView).AssociatedOccupancySensorModelView == null)
                {
                    // On these products, when the group's model view has no occupancy sensor, the
                    // new scene is assigned to both the occupied and the unoccupied command of its
                    // group.
                    SelectedPresetModelView.Preset.AddNewPresetAssignment(parentOccupancyGroup, AssignmentCommandType.SetOccupiedLevelAndEvaluate);
                    SelectedPresetModelView.Preset.AddNewPresetAssignment(parentOccupancyGroup, AssignmentCommandType.SetUnoccupiedLevelAndEvaluate);
                }
            }
        }

        private void DeleteScene(PresetModelView presetModelView)
        {
            if (presetModelView != null)
            {
                try
                {
                    // A PreValidationException is shown to the user and not rethrown, so the
                    // selection check below still runs.
                    presetModelView.Delete();
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message, false);
                }
                // If no scene is selected afterwards, the first remaining scene is selected.
                if (SelectedPresetModelView == null)
                {
                    SelectedPresetModelView = SelectedAdvancedConditionalProgrammingModelView.ChildSceneCollection[0];
                }
            }

        }

        private bool CanDeleteScene(PresetModelView presetModelView)
        {
            // Returns false when exactly one scene remains, so the last scene can never be
            // deleted.
            if (SelectedAdvancedConditionalProgrammingModelView.ChildSceneCollection.Count == 1)
            {
                return false;
            }
            return true;
        }

        void InValidateAllConditionObjects()
        {
            if (SelectedAdvancedConditionalProgrammingModelView != null)
            {
                // Walks all triggers, not only visible ones, and invalidates every action whose
                // object type is ConditionalAction.
                foreach (ConditionalActionModelView item in SelectedAdvancedConditionalProgrammingModelView.TriggerModelViewCollection.SelectMany(i => i.ActionModelViewCollection).Where(i => i.ObjectType == ObjectType.ConditionalAction).Select(i => i as ConditionalActionModelView))
                {
                    item.Invalidate();
                }
            }
        }
        private void ChildScenesCollectionChangeHandler(CollectionChangeEventArgs args)
        {
            // Rechecks the delete command, since the count that CanDeleteScene depends on may have
            // changed.
            RaiseCanExecuteChanged<PresetModelView>(DeleteSceneCommand);
        }

        private void TriggerCollectionChangeHandler(CollectionChangeEventArgs args)
        {
            // The cache is dropped, and the reads below rebuild it from the current triggers.
            triggersAndActions = null;
            // If the selected entry is gone, the first entry is selected; removing T2 from T1, T2,
            // scenes leaves T1, scenes and selects T1.
            if (TriggersAndActions.Count() > 0 && !TriggersAndActions.Contains(SelectedTriggersAndActions))
            {
                SelectedTriggersAndActions = TriggersAndActions.ElementAt(0);
            }
            OnPropertyChanged(nameof(TriggersAndActions));
        }
    }
    /// <summary>
    /// One-way converter from a list to uint and label pairs; a value that is not an IList yields
    /// an empty list.
    /// </summary>
    public class ValueListToKeyValuePairConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IList<KeyValuePair<uint, string>> items = new List<KeyValuePair<uint, string>>();
            if (value is IList list)
            {
                string str;
                System.Enum item;
                ConditionType ctype = parameter as ConditionType;
                // For the security mode condition only the first two list items are used, labelled
                // with the localized disabled and enabled strings.
                if (ctype != null && ctype == ConditionType.SecurityMode)
                {
                    var reader = BelridorI18NReader.GetReader().GetInstance();
                    item = (Enum)list[0];
                    str = reader.GetString((I18NStringKey)StringKey.EnumValNameDisabled);
                    items.Add(new KeyValuePair<uint, string>(System.Convert.ToUInt32(item, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), str));
                    item = (Enum)list[1];
                    str = reader.GetString((I18NStringKey)StringKey.TxtEnabled);
                    items.Add(new KeyValuePair<uint, string>(System.Convert.ToUInt32(item, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), str));
                }
                else
                {
                    // Domain objects give their Id and Name; every other item must be an Enum, or
                    // the cast fails.
                    foreach (var listItem in list)
                    {
                        if (listItem is ProjectDomainObjectBase projObj)
                        {
                            items.Add(new KeyValuePair<uint, string>(projObj.Id, projObj.Name));
                        }
                        else
                        {
                            // A TextFlavor parameter selects the flavor of the label; otherwise
                            // the default label is used.
                            item = (Enum)listItem;
                            str = parameter is TextFlavor
                                ? BelridorEnum.GetValueString(item, (TextFlavor)parameter)
                                : BelridorEnum.GetValueString(item);
                            // Convert.ToUInt32 takes the enum's underlying value and throws
                            // OverflowException for a negative value.
                            items.Add(new KeyValuePair<uint, string>(System.Convert.ToUInt32(item, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), str));
                        }
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Throws on any call back from the view.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
