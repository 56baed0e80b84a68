/*
 * Supplies the preset containers shown as tabs for the programming action chosen in this view
 * model's UI context, and reports which kind of ancestor that action has. An ObjectSelectedEvent
 * carrying a ProgrammingModelView sets SelectedProgrammingModelView. That moves a
 * collection-change listener onto the new action's container list, and the tab list is then
 * rebuilt as a filtered view of that list, with an occupancy group's warning-level container
 * appended. Picking a tab publishes ObjectSelectedEvent with the chosen container. A Reset of the
 * source list rebuilds the filtered view, and disposing the view model disposes it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Specialized;
using System.Linq;
using PresetType = Belridor.Gulliver.ModelViews.PresetType;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class PresetSelectionViewModel:ViewModelBase
    {
        #region Member Variable
        /// <summary>
        /// Filtered view over the selected action's containers; it is disposed here whenever it is
        /// replaced, reset or the view model is disposed.
        /// </summary>
        private ObservableFilteredCollection<PresetContainerModelView> presetContainerModelViewCollection;
        private PresetContainerModelView selectedPresetContainerModelView;
        private ProgrammingModelView selectedProgrammingModelView;
        #endregion
        public PresetSelectionViewModel()
        {

        }
        #region Properties

        public ProgrammingModelView SelectedProgrammingModelView
        {
            get => this.selectedProgrammingModelView;
            set
            {
                // The listener moves from the old collection to the new one, so only the current
                // action's Reset triggers a rebuild and a replaced action no longer calls back
                // into this view model.
                if (this.selectedProgrammingModelView != value)
                {
                    if (this.selectedProgrammingModelView != null && this.selectedProgrammingModelView.PresetContainerModelViewCollection != null)
                        this.RemoveCollectionChangeListener(this.selectedProgrammingModelView.PresetContainerModelViewCollection, new Action<CollectionChangeEventArgs>(this.presetContainerModelView_CollectionChanged));
                    this.selectedProgrammingModelView = value;
                    if (this.selectedProgrammingModelView != null && this.selectedProgrammingModelView.PresetContainerModelViewCollection != null)
                        this.AddCollectionChangeListener(this.selectedProgrammingModelView.PresetContainerModelViewCollection, new Action<CollectionChangeEventArgs>(this.presetContainerModelView_CollectionChanged));
                    this.RaisePropertyChangedEvent("SelectedProgrammingModelView");
                    // The two flags below are computed from the selected action's ancestors, so
                    // they are raised here for bindings to read them again.
                    this.RaisePropertyChangedEvent("IsKeypadButtonAKeySwitch");
                    this.RaisePropertyChangedEvent("IsIntegrationCommandArgumentSelected");
                }
            }
        }
        #endregion

        #region Overridden Methods
        public override void Initialize()
        {
            base.Initialize();
        }
        protected override void ConfigureEventSubscriptions()
        {
            // Only ObjectSelectedEvents raised for this view model's own UI context reach
            // SetPresetTypes; the filter casts the arguments to UIEventArgs<object>.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(new Action<UIEventArgs>(this.SetPresetTypes), (Predicate<UIEventArgs>)(args => (object)((UIEventArgs<object>)args).UIContext == (object)this.UIContext), false);
        }
        private void SetPresetTypes(UIEventArgs args)
        {
            // Selections of any other kind of object are ignored, leaving the current tabs in
            // place.
            if(((UIEventArgs<object>)args).Data!=null && ((UIEventArgs<object>)args).Data is ProgrammingModelView)
            {
                this.SelectedProgrammingModelView = (ProgrammingModelView)((UIEventArgs<object>)args).Data;
                // The property is set first so the rebuild reads the new action's container list.
                this.ReInitializeTabCollection();
            }           
        }
        private void ReInitializeTabCollection()
        {
            if (this.SelectedProgrammingModelView == null)
                return;
            // Assigning through the property disposes the previous filtered view before the new
            // one takes its place.
            this.PresetContainerModelViewCollection = new ObservableFilteredCollection<PresetContainerModelView>(new Predicate<PresetContainerModelView>(this.FilterPresetContainerModelViewCollection), this.SelectedProgrammingModelView.PresetContainerModelViewCollection, Array.Empty<string>());
            // The warning-level container is added only when the parent is an occupancy group
            // whose area has an occupancy control type other than NULL and which has a
            // warning-level action.
            if (this.SelectedProgrammingModelView.ParentModelView is OccupancyGroupModelView parentModelView && parentModelView.GetAssociatedArea().AreaOccupancyControlType != Area.OccupancyControlType.NULL && parentModelView.WarningLevelProgrammingModelView != null)
                this.PresetContainerModelViewCollection.Add(parentModelView.WarningLevelProgrammingModelView.FirstPresetContainer);
            // When the filter leaves no containers and none is added, no tab is selected and the
            // earlier selection is kept.
            if (this.PresetContainerModelViewCollection.Count <= 0)
                return;
            // Selecting the first tab publishes ObjectSelectedEvent through the
            // SelectedPresetContainerModelView setter.
            this.SelectedPresetContainerModelView = this.PresetContainerModelViewCollection[0];
        }
        protected override void OnDispose()
        {
            if (this.presetContainerModelViewCollection != null)
            {
                // The filtered view is disposed and dropped before base cleanup runs.
                this.presetContainerModelViewCollection.Dispose();
                this.presetContainerModelViewCollection = (ObservableFilteredCollection<PresetContainerModelView>)null;
            }
            base.OnDispose();
        }
        #endregion


        #region Public Properties

        public ObservableFilteredCollection<PresetContainerModelView> PresetContainerModelViewCollection
        {
            get 
            {
                // The view is built lazily on first read and stays null while no action is
                // selected.
                if (this.presetContainerModelViewCollection == null && this.SelectedProgrammingModelView != null)
                    this.presetContainerModelViewCollection = new ObservableFilteredCollection<PresetContainerModelView>(new Predicate<PresetContainerModelView>(this.FilterPresetContainerModelViewCollection), this.SelectedProgrammingModelView.PresetContainerModelViewCollection, Array.Empty<string>());
                 return this.presetContainerModelViewCollection; 
            }
            set 
            {
                if (this.presetContainerModelViewCollection != value)
                {
                    ObservableFilteredCollection<PresetContainerModelView> presetContainerModelViewCollection = this.presetContainerModelViewCollection;
                    // The outgoing view is disposed here, so callers must not keep using a
                    // collection they have replaced.
                    presetContainerModelViewCollection?.Dispose();
                    this.presetContainerModelViewCollection = value;
                    this.RaisePropertyChangedEvent("PresetContainerModelViewCollection");
                }
            }
        }

        private bool FilterPresetContainerModelViewCollection(PresetContainerModelView presetContainerModelView)
        {
            bool result = true;
            // Example: with ProductType LightingCentric, a container of PresetType
            // TimeClockSchedule gets false and is hidden; under any other product type every
            // container passes.
            if (GulliverConfiguration.Instance.ProductType == ProductType.LightingCentric && presetContainerModelView.PresetType == PresetType.TimeClockSchedule)
                result = false;
            return result;
        }

        public PresetContainerModelView SelectedPresetContainerModelView
        {
            get { return selectedPresetContainerModelView; }
            set
            {
                if (value != selectedPresetContainerModelView)
                {
                    selectedPresetContainerModelView = value;
                    RaisePropertyChangedEvent("SelectedPresetContainerModelView");
                    // Setting the selection to null publishes nothing; any other new container is
                    // announced with ObjectSelectedEvent in this UI context.
                    if (value != null)
                    {
                        UIEventArgs args = new UIEventArgs(UIContext, value);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                    }
                }
            }
        }

        /// <summary>
        /// Property is used to identify whether to show intensity tab/ Preset button assignment tab /CCI tag
        /// based on the selected keypadbutton switch type
        /// </summary>
        public bool IsKeypadButtonAKeySwitch
        {
            get
            {
                KeypadButtonModelView keypadButtonModelView = null;

                // False when no action is selected or it has no KeypadButton ancestor; otherwise
                // the button's IsKeySwitch decides.
                if (SelectedProgrammingModelView != null)
                    keypadButtonModelView = SelectedProgrammingModelView.GetAncestorObject(ObjectType.Button) as KeypadButtonModelView;

                return keypadButtonModelView != null && keypadButtonModelView.IsKeySwitch;
            }
        }

        public bool IsIntegrationCommandArgumentSelected
        {
            get
            {
                bool presetAssignmentSelectionForCC4 = false;

                // True only when the selected action has an IntegrationCommandArgument ancestor.
                if (SelectedProgrammingModelView != null)
                    presetAssignmentSelectionForCC4 = SelectedProgrammingModelView.GetAncestorObject(ObjectType.IntegrationCommandArgument) != null;

                return presetAssignmentSelectionForCC4;
            }
        }

        #endregion

        #region Event Handlers

        private void presetContainerModelView_CollectionChanged(CollectionChangeEventArgs e)
        {
            // Only a Reset rebuilds the view; any other action returns without change.
            if (!(e.Value.Action == NotifyCollectionChangedAction.Reset))
                return;
            presetContainerModelViewCollection?.Dispose();
            // Clearing the field makes the getter build a fresh filtered view from the current
            // source list.
            this.presetContainerModelViewCollection = null;
            // For an occupancy-group parent the warning-level container is appended again, since
            // the rebuilt view holds only the filtered source items.
            if (this.SelectedProgrammingModelView != null && this.SelectedProgrammingModelView.ParentModelView is OccupancyGroupModelView parentModelView && parentModelView.GetAssociatedArea().AreaOccupancyControlType != Area.OccupancyControlType.NULL && parentModelView.WarningLevelProgrammingModelView != null)
                this.PresetContainerModelViewCollection?.Add(parentModelView.WarningLevelProgrammingModelView.FirstPresetContainer);
            // Bindings are told the collection changed, because the field now holds a new object.
            this.OnPropertyChanged("PresetContainerModelViewCollection");
        }

        #endregion
    }
}
