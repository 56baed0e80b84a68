/*
 * Drives the daylighting-sensor programming screen. Selection events from the area tree, the
 * sensor view and the in-fixture sensor table update the chosen area and sensor. They also prompt
 * the view to re-read the list of lights whose daylighting design type is InternalSensor. Entering the
 * daylighting-sensor program action re-checks whether the in-fixture option is shown, and resets
 * the design type to Occupancy when it is hidden. Gain-group cell edits arrive through the
 * command, are packed into a three-item list, and move the light into the chosen gain group before
 * the zone and area refresh their selected-row indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ProgramDaylightingViewModel : ViewModelBase
    {
        private SensorModelView selectedDaylightingSensor;
        private AreaModelView selectedArea;
        /// <summary>
        /// Starts at Occupancy and is set back to Occupancy whenever the in-fixture option turns
        /// out hidden on entering the daylighting action.
        /// </summary>
        DaylightingDesignType selectedDaylightingDesignType = DaylightingDesignType.Occupancy;  // Default Daylighting Strategy for InFixture Sensor.
        public ICommand ProgramSettingsModifiedCommandCommand { get; private set; }

        /// <summary>
        /// True only when the IFSDaylighting feature flag is on and at least one leaf area under
        /// the project root has a nonzero descendant in-fixture daylighting zonable count. It is
        /// computed on each read, so the view only sees a new value after a change notification is
        /// raised for it.
        /// </summary>
        public bool IsInFixtureSensorDaylightingVisible
        {
            get
            {
                if (FeatureFlagType.IFSDaylighting.IsFeatureFlagEnabled())
                {
                    return ProjectModelView.GetInstance.RootAreaModelView.ChildLeafAreaModelViewList.Any(a => a.DescendantInFixtureDaylightingZonableCount > 0);
                }
                else
                {
                    return false;
                }
            }
        }

        public DaylightingDesignType SelectedDaylightingDesignType
        {
            get { return selectedDaylightingDesignType; }
            set
            {
                // A notification is raised only when the value differs, so assigning Occupancy
                // while already Occupancy is silent.
                if (value != selectedDaylightingDesignType)
                {
                    selectedDaylightingDesignType = value;
                    OnPropertyChanged("SelectedDaylightingDesignType");
                }
            }
        }

        public AreaModelView SelectedArea
        {
            get { return selectedArea; }
            private set
            {
                // Changing the area also notifies the load list and the design type, because the
                // load list is filtered from this area on each read.
                if (value != selectedArea)
                {
                    selectedArea = value;
                    OnPropertyChanged("SelectedArea");
                    OnPropertyChanged("DaylightableLoadsAssignedToIFS");
                    OnPropertyChanged("SelectedDaylightingDesignType");
                }
            }
        }

        public SensorModelView SelectedDaylightingSensor
        {
            get { return selectedDaylightingSensor; }
            private set
            {
                if (selectedDaylightingSensor != value)
                {
                    selectedDaylightingSensor = value;
                    RaisePropertyChangedEvent("SelectedDaylightingSensor");
                }
            }
        }

        /// <summary>
        /// Builds a new list on every get instead of caching, so raising a notification for this
        /// property is how the view is made to re-read it.
        /// </summary>
        public ICollection<IDaylightableModelView> DaylightableLoadsAssignedToIFS
        {
            get
            {
                return GetDaylightableLoadsAssignedToIFS();
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ProgramSettingsModifiedCommandCommand = new DelegateCommand<object>(ProgramSettingsModifiedCommand);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
            // The filter passes only the ProgramDaylightingSensors action to the handler.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(
                (args) => OnProgramActionChanged(args), (args) => args.Data == ProgramAction.ProgramDaylightingSensors);
        }
        protected void OnSelectSensorModelView(UIEventArgs<object> args)
        {
            // A non-null payload that is not a sensor leaves the current sensor unchanged, while a
            // null payload clears it.
            if (args.Data != null)
            {
                if (args.Data is SensorModelView sensor)
                {
                    SelectedDaylightingSensor = sensor;
                }
            }
            else
            {
                SelectedDaylightingSensor = null;
            }
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // Area-tree selections are taken only when the payload is an area; the checks run in
            // this order, so the first matching context decides the handler.
            if (args.UIContext == QuantumResiUIContext.ProgramDaylightingAreaTree &&
                (args as UIEventArgs<object>).Data is AreaModelView)
            {
                OnSelectedAreaChanged(args);
            }
            else if (args.UIContext == QuantumResiUIContext.ProgramDaylighting)
            {
                OnSelectSensorModelView(args as UIEventArgs<object>);
            }
            // Called when an InFixtureSensorModelView is selected in the InFixture programming Daylighting table.
            else if (args.UIContext == QuantumResiUIContext.InFixtureSensorProgramming)
            {
                OnSelectInFixtureSensorControl(args as UIEventArgs<object>);
            }
        }

        private void OnSelectedAreaChanged(UIEventArgs args)
        {

            SelectedArea = (args as UIEventArgs<object>).Data as AreaModelView;
        }
        // Raise OnPropertyChanged
        protected void OnSelectInFixtureSensorControl(UIEventArgs<object> args)
        {
            OnPropertyChanged("DaylightableLoadsAssignedToIFS");
        }

        private void OnProgramActionChanged(UIEventArgs<ProgramAction> args)
        {
            RaisePropertyChangedEvent("IsInFixtureSensorDaylightingVisible");
            OnPropertyChanged("DaylightableLoadsAssignedToIFS");

            // The property is read again after the notification, so the reset uses the current
            // flag and area counts.
            if (!IsInFixtureSensorDaylightingVisible)
            {
                SelectedDaylightingDesignType = DaylightingDesignType.Occupancy;
            }
        }

        protected ICollection<IDaylightableModelView> GetDaylightableLoadsAssignedToIFS()
        {
            // Keeps only loads whose design type is InternalSensor. ToList takes a snapshot, so a later
            // change to a load's type shows only after another notification.
            return SelectedArea.GetDaylightableLoads().Where(dl => dl.DaylightingDesignType == DaylightingDesignType.InternalSensor).ToList();
        }

        private void ProgramSettingsModifiedCommand(object parameter)
        {
            // The cell's data context is the edited light and its new value the chosen gain group;
            // a value of another type becomes null and the edit is then dropped downstream.
            DataGridCellArgs cell = (DataGridCellArgs)parameter;
            IDaylightableModelView daylightableModelView = cell.DataContext as IDaylightableModelView;
            GainGroupModelView gainGroupModelView = cell.NewValue as GainGroupModelView;

            List<object> parameters = new List<object>
            {
                gainGroupModelView,
                daylightableModelView,
                ModelViewModes.Edit
            };

            SelectedRowChanged(parameters);
        }

        private void SelectedRowChanged(List<object> parameters)
        {
            // Acts only on a three-item list whose third item is Edit; a null gain group at index
            // 0 also ends it without changes.
            if (parameters != null && parameters.Count == 3 && (ModelViewModes)parameters[2] == ModelViewModes.Edit)
            {
                GainGroupModelView gainGroupModelView = parameters[0] as GainGroupModelView;
                IDaylightableModelView daylightableModelView = parameters[1] as IDaylightableModelView;
                ZoneModelView zoneModelView = (daylightableModelView as IZonableModelView)?.AssociatedZone;
                AreaModelView areaModelView = daylightableModelView.ParentAreaModelView;

                if (gainGroupModelView != null)
                {
                    // The load is reassigned first, so the zone and area recompute their
                    // selected-row indexes from the new assignment.
                    SelectedRowChangedForLoad(daylightableModelView, gainGroupModelView);

                    if (zoneModelView != null)
                        zoneModelView.UpdateSelectedRowIndexForZone();

                    areaModelView.UpdateSelectedRowIndexForAllAreas();
                }
            }
        }
        private void SelectedRowChangedForLoad(IDaylightableModelView load, GainGroupModelView row)
        {
            // Nothing happens when the load has no current gain group or already sits in the
            // target group, for example when the same group is picked again.
            if (load != null && load.GainGroupAssignedTo != null && !load.GainGroupAssignedTo.Equals(row))
            {
                // Get the DaylightRegion ModelView to which the GainGroup has been added.
                DaylightingRegionModelView daylightingRegionModel = (DaylightingRegionModelView)load.GainGroupAssignedTo.ParentModelView;
                // Suppress the change events for ModelView.
                daylightingRegionModel.DescendantDimmedAndSwitchedLoads.SuppressEvent = true;
                // The region was read from the load's gain group before the move, so the flag is
                // set and cleared on the region that held the load, and it is re-enabled right
                // after the single assignment.
                row.AssignDaylightable(load);
                daylightingRegionModel.DescendantDimmedAndSwitchedLoads.SuppressEvent = false;
            }
        }
    }
}
