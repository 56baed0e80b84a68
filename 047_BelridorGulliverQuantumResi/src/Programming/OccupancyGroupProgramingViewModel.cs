/*
 * Tracks which area or occupancy sensor is selected on the occupancy programming screen and
 * announces the matching occupancy group and its programming model to the rest of the UI through
 * the event messenger. Selection events in the define-program context set either SelectedArea or
 * SelectedSensor, clearing the other first so that at most one is set; deselection events clear
 * them. Whenever a group becomes current, its programming model is created if missing and
 * published as selected. Selection events in the programming context instead drive
 * HidePresetDetailsViews.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using OccupancyControlType = Belridor.Gulliver.DomainObjects.Area.OccupancyControlType;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class OccupancyGroupProgramingViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Only one of selectedArea and selectedSensor is set at a time, and
        /// SelectedOccupancyGroupModelView reads whichever one is present.
        /// </summary>
        private AreaModelView selectedArea;
        private bool hidePresetDetailsViews;
        private OccupancySensorModelView selectedSensor;
        #endregion

        #region Constructors
        public OccupancyGroupProgramingViewModel()
        {
            this.HidePresetDetailsViews = false;
        }
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnObjectSelected);
            // Selection events are filtered by context inside OnObjectSelected, while deselection
            // events are limited here to the define-program context.
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(this.OnObjectDeselected, args => args.UIContext == QuantumResiUIContext.DefineProgramOccupancy);
        }
        #endregion

        #region Public Properties
        public AreaModelView SelectedArea
        {
            get
            {
                return this.selectedArea;
            }
            // Publishes a deselect for the old area's occupancy group and moves the property
            // listener to the new area. The group update and property-changed notifications run
            // even when the same area is set again, so reselecting an area republishes its group.
            private set
            {
                UIEventArgs args = null;
                if (this.selectedArea != value)
                {
                    if (this.selectedArea != null)
                    {
                        args = new UIEventArgs(this.UIContext, this.selectedArea.OccupancyGroupModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);

                        // Dropping the listener stops a replaced area from triggering group
                        // updates.
                        RemovePropertyChangeListener(this.selectedArea, this.selectedArea_PropertyChanged);
                    }
                    this.selectedArea = value;
                    if (this.selectedArea != null)
                    {
                        AddPropertyChangeListener(this.selectedArea, this.selectedArea_PropertyChanged);
                    }
                }
                if (this.selectedArea != null && this.selectedArea.OccupancyGroupModelView != null)
                {
                    UpdateProgrammingModelOfOccupancyGroup(this.SelectedArea.OccupancyGroupModelView);
                }
                RaisePropertyChangedEvent("SelectedArea");
                RaisePropertyChangedEvent("SelectedOccupancyGroupModelView");

            }
        }

        public OccupancySensorModelView SelectedSensor
        {
            get
            {
                return this.selectedSensor;
            }
            // Unlike the area setter, this does nothing when the value is unchanged and attaches
            // no property listener, so a sensor's group is announced only when the selection
            // changes.
            private set
            {
                if (this.selectedSensor != value)
                {
                    if (this.selectedSensor != null)
                    {
                        UIEventArgs args = new UIEventArgs(this.UIContext, this.selectedSensor.OccupancyGroupModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);
                    }
                    this.selectedSensor = value;
                    if (this.selectedSensor != null)
                    {
                        UpdateProgrammingModelOfOccupancyGroup(this.selectedSensor.OccupancyGroupModelView);
                    }
                    RaisePropertyChangedEvent("SelectedSensor");
                    RaisePropertyChangedEvent("SelectedOccupancyGroupModelView");
                }
            }
        }
        /// <summary>
        /// An area takes precedence over a sensor, and the result is null when neither is selected.
        /// </summary>
        public OccupancyGroupModelView? SelectedOccupancyGroupModelView
        {
            get
            {
                if (SelectedArea != null)
                {
                    return SelectedArea.OccupancyGroupModelView;
                }
                else if(SelectedSensor != null)
                {
                    return SelectedSensor.OccupancyGroupModelView;
                }
                return null;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Re-announces the area's group when the area's occupancy group is replaced, as long as
        /// the new group is not null.
        /// </summary>
        private void selectedArea_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == ModelPropertyNames.OccupancyGroupModelView)
            {
                if (this.SelectedArea.OccupancyGroupModelView != null)
                {
                    UpdateProgrammingModelOfOccupancyGroup(this.SelectedArea.OccupancyGroupModelView);
                }
            }
        }
        /// <summary>
        /// Defaults a group that has no programming model to preset programming and, for RadioRa3,
        /// adds a warning level programming model if it is missing. It then publishes the
        /// programming model as selected, unless it is the conditional programming model, and
        /// always publishes the group last.
        /// </summary>
        void UpdateProgrammingModelOfOccupancyGroup(OccupancyGroupModelView occupancyGroupModelView)
        {

            if (occupancyGroupModelView.ProgrammingModelView == null)
            {
                occupancyGroupModelView.SetProgrammingModel(ProgrammingModelType.Preset);
            }
            if (GulliverConfiguration.Instance.ProductType == Belridor.Gulliver.Infrastructure.Configuration.ProductType.RadioRA2 && occupancyGroupModelView.WarningLevelProgrammingModelView == null)
            {
                occupancyGroupModelView.SetWarningLevelProgrammingModel();
            }
            UIEventArgs args;
            if (occupancyGroupModelView.ProgrammingModelView.ObjectType != ObjectType.MV_CONDITIONAL_PROGRAMMING_MODEL)
            {
                args = new UIEventArgs(UIContext, occupancyGroupModelView.ProgrammingModelView);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
            }
            args = new UIEventArgs(UIContext, occupancyGroupModelView);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
        }
        /// <summary>
        /// Always false for Quantum Resi or RadioRa3 products, whatever was last stored; for other
        /// products it returns the value set by the selection handlers.
        /// </summary>
        public bool HidePresetDetailsViews
        {
            get
            {
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    return false;

                return hidePresetDetailsViews;
            }
            private set
            {
                hidePresetDetailsViews = value;
            }
        }
        void OnObjectSelected(UIEventArgs args)
        {
            if (args.UIContext == QuantumResiUIContext.ProgrammingOccupancy)
            {
                // Matches when Data holds an OccupancyProgrammingType value; other data types in
                // this context are ignored.
                if (args.Data is OccupancyProgrammingType? && ((OccupancyProgrammingType?)args.Data).HasValue)
                {
                    this.OnOccupancyProgrammingTypeChanged(args);
                }
                else if (args.Data is OccupancyControlType? && ((OccupancyControlType?)args.Data).HasValue)
                {
                    this.OnOccupancyControlTypeChanged(args);
                }
            }
            else if (args.UIContext == QuantumResiUIContext.DefineProgramOccupancy)
            {
                if (args.Data is OccupancySensorModelView)
                {
                    this.OnSelectedSensorChanged(args);
                }
                else if (args.Data is AreaModelView)
                {
                    this.OnSelectedAreaChanged(args);
                }
            }
        }

        private void OnSelectedAreaChanged(UIEventArgs args)
        {
            // The sensor is cleared before the area is set, so the old sensor's group deselect is
            // published before the new area's group is announced.
            this.SelectedSensor = null;
            this.SelectedArea = (AreaModelView)args.Data;
        }
        private void OnSelectedSensorChanged(UIEventArgs args)
        {
            this.SelectedArea = null;
            this.SelectedSensor = (OccupancySensorModelView)args.Data;
        }
        void OnObjectDeselected(UIEventArgs args)
        {
            if (args.Data is AreaModelView)
                OnAreaDeSelected(args);
            else if (args.Data is OccupancySensorModelView)
                OnSensorDeSelected(args);
        }
        void OnAreaDeSelected(UIEventArgs args)
        {
            this.SelectedArea = null;
        }
        void OnSensorDeSelected(UIEventArgs args)
        {
            this.SelectedSensor = null;
        }
        void OnOccupancyControlTypeChanged(UIEventArgs args)
        {
            // Example: the LowProfile control type gives false and shows the preset details, while
            // any other control type gives true and hides them.
            this.HidePresetDetailsViews = ((OccupancyControlType?)args.Data).Value != OccupancyControlType.LowProfile;
            RaisePropertyChangedEvent("HidePresetDetailsViews");
        }


        void OnOccupancyProgrammingTypeChanged(UIEventArgs args)
        {
            // Changing the programming type always shows the preset details again.
            this.HidePresetDetailsViews = false;
            RaisePropertyChangedEvent("HidePresetDetailsViews");
        }

        #endregion
    }
}
