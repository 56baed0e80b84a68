/*
 * A floor-plan list item for one area template that works out, for the floor currently selected,
 * which assigned areas have an invalid template and whether to show a missing-device or
 * unused-device warning. Initialize computes both once and then listens to the shared
 * FloorPlanViewCommonData singleton for floor changes and to the template's assigned-area
 * collection for removals. A floor-plan validity event for this same template also triggers a
 * recompute. OnDispose detaches those handlers, so Initialize and OnDispose are meant to be called
 * in pairs.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;

    public class AreaTemplateListItemViewModel : ViewModelBase
    {
        /// <summary>
        /// The two warning flags never both hold true, because a missing-device warning takes
        /// precedence.
        /// </summary>
        private bool showMissingDeviceWarning;
        private bool showUnusedDeviceWarning;
        /// <summary>
        /// Areas on the selected floor whose template is invalid, rebuilt as a new list on every
        /// refresh.
        /// </summary>
        private IList<Area> assignedAreasWithWarnings;

        public AreaTemplateListItemViewModel(AreaTemplate areaTemplate)
        {
            this.AreaTemplate = areaTemplate;
        }

        public AreaTemplate AreaTemplate { get; private set; }

        public GraphicalSheet SelectedFloor
        {
            get
            {
                // Read from the shared singleton each time, so every item always uses the same
                // current floor.
                return FloorPlanViewCommonData.GetInstance().SelectedFloor;
            }
        }

        public bool ShowMissingDeviceWarning
        {
            get
            {
                return this.showMissingDeviceWarning;
            }

            set
            {
                if (this.showMissingDeviceWarning != value)
                {
                    this.showMissingDeviceWarning = value;
                    this.OnPropertyChanged("ShowMissingDeviceWarning");
                }
            }
        }

        public bool ShowUnusedDeviceWarning
        {
            get
            {
                return this.showUnusedDeviceWarning;
            }

            set
            {
                if (this.showUnusedDeviceWarning != value)
                {
                    this.showUnusedDeviceWarning = value;
                    this.OnPropertyChanged("ShowUnusedDeviceWarning");
                }
            }
        }

        public IShape FloorPlanCanvas
        {
            get
            {
                return FloorPlanViewCommonData.GetInstance().FloorPlanCanvas;
            }
        }

        public IList<Area> AssignedAreasWithWarnings
        {
            get
            {
                return this.assignedAreasWithWarnings;
            }

            set
            {
                if (this.assignedAreasWithWarnings != value)
                {
                    this.assignedAreasWithWarnings = value;
                    this.OnPropertyChanged("AssignedAreasWithWarnings");
                }
            }
        }

        public uint AssignedAreaCount
        {
            get
            {
                // Computed on every read; because it has no setter, RefreshAssignedAreasCollection
                // raises its change notice by hand.
                return this.AreaTemplate.GetAssignedAreaCount(this.SelectedFloor);
            }
        }

        #region Initialization

        private void FloorPlanCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other shared properties are ignored.
            if (e.PropertyName == "SelectedFloor")
            {
                this.RefreshAssignedAreasCollection();
                this.RefreshAreaTemplateWarnings();
            }
        }

        private void ObservableAssignedAreas_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only removals trigger a recompute; added, replaced or reset areas are not handled
            // here.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                this.RefreshAssignedAreasCollection();
                this.RefreshAreaTemplateWarnings();
            }
        }

        private void RefreshAssignedAreasCollection()
        {
            // An area is kept when it is not a sheet, has at least one graphical object whose
            // default parent floor is the selected floor, and its template is not valid.
            IEnumerable<Area> filteredAssignedAreas = this.AreaTemplate.ObservableAssignedAreas.Where(area => !area.IsSheet() && area.AssignedGraphicalObjectReadOnlyCollection.Any(gdo => gdo.DefaultParentFloor == this.SelectedFloor) && !area.IsAreaTemplateValid);
            // ToList makes a new reference each time, so the setter always sees a change and
            // notifies the view even when the contents are the same.
            this.AssignedAreasWithWarnings = filteredAssignedAreas.ToList();
            this.OnPropertyChanged("AssignedAreaCount");
        }

        private void RefreshAreaTemplateWarnings()
        {
            // Uses the same floor filter as the list but does not check template validity; the
            // query is deferred and is evaluated again by each Any call.
            IEnumerable<Area> areasWithWarnings = this.AreaTemplate.ObservableAssignedAreas.Where(
                area =>
                    !area.IsSheet() &&
                    area.AssignedGraphicalObjectReadOnlyCollection.Any(gdo => gdo.DefaultParentFloor == this.SelectedFloor));
            // For example, if one area lacks devices and another holds unused ones, only the
            // missing-device flag ends up true.
            this.ShowMissingDeviceWarning = areasWithWarnings.Any(area => area.IsAreaMissingDevices);

            if (!this.ShowMissingDeviceWarning)
            {
                this.ShowUnusedDeviceWarning = areasWithWarnings.Any(area => area.IsAreaContainingUnusedDevices);
            }
            else
            {
                this.ShowUnusedDeviceWarning = false;
            }
        }
        #endregion

        #region ViewModelBase overrides

        /// <summary>
        /// This function is called by the framework just before View is made visible. Use this function to do
        /// any additional setup, if required, for the view or model for this viewmodel.
        /// </summary>
        public override void Initialize()
        {
            this.RefreshAssignedAreasCollection();
            this.RefreshAreaTemplateWarnings();

            // Removing before adding keeps exactly one subscription if Initialize runs more than
            // once.
            FloorPlanViewCommonData.GetInstance().PropertyChanged -= this.FloorPlanCommonData_PropertyChanged;
            FloorPlanViewCommonData.GetInstance().PropertyChanged += this.FloorPlanCommonData_PropertyChanged;

            // A new delegate for the same target and method compares equal, so the removal takes
            // off a handler that was added earlier.
            this.AreaTemplate.ObservableAssignedAreas.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.ObservableAssignedAreas_CollectionChanged);
            this.AreaTemplate.ObservableAssignedAreas.CollectionChanged += new NotifyCollectionChangedEventHandler(this.ObservableAssignedAreas_CollectionChanged);
            base.Initialize();
        }

        /// <summary>
        /// Override this method to configure event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only validity changes posted in the floor-plan context reach this item.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.AreaTemplatesValidityChanged, (UICommunicationType)QuantumResiUICommunicationType.AreaTemplateValidityChanged, args => args.UIContext == QuantumResiUIContext.FloorPlan);
        }

        protected void AreaTemplatesValidityChanged(UICommunicationEventArgs obj)
        {
            AreaTemplate changedAreaTemplate = obj.Data as AreaTemplate;
            // Reference comparison: events for other templates are ignored.
            if (changedAreaTemplate != null && changedAreaTemplate == this.AreaTemplate)
            {
                this.RefreshAssignedAreasCollection();
                this.RefreshAreaTemplateWarnings();
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // The singleton outlives each item, so without this it would keep a reference to the
            // disposed item and keep refreshing it.
            FloorPlanViewCommonData.GetInstance().PropertyChanged -= this.FloorPlanCommonData_PropertyChanged;
            if (this.AreaTemplate != null)
            {
                // The template can be null here, so its collection is unhooked only when one
                // exists.
                this.AreaTemplate.ObservableAssignedAreas.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.ObservableAssignedAreas_CollectionChanged);
            }

            this.AssignedAreasWithWarnings = null;
        }

        #endregion

        public override string ToString()
        {
            // Text shown wherever the item is rendered as a string is the template's name.
            return this.AreaTemplate.Name;
        }
    }
}
