/*
 * Drives the per-room occupancy timeout screen for installers, who step through leaf areas only.
 * Selection can change through Next and Previous, a tree click or the initial pick, and each
 * change lands on a leaf area. When the selection changes, rollback is switched on for sensorless
 * areas, and both timeout properties are re-raised. While an area is selected, changes to its
 * occupancy settings are forwarded so the timeout text fields stay current. Initialize fills the
 * 0–300 choices for the timeout picker.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HWQSDefineOccupancyViewModel : DefaultDefineProgramViewModel
    {
        #region Fields

        /// <summary>
        /// Filled once by Initialize, and read-only to callers through SensorTimeoutCollection.
        /// </summary>
        private ObservableCollection<int> sensorTimeoutCollection = new ObservableCollection<int>();
        private bool isSensorTimeoutPopupVisible;
        /// <summary>
        /// Starts null and is filled lazily by the OccupancyProgrammingTypes getter.
        /// </summary>
        public List<OccupancyProgrammingType> sensorTypes;

        #endregion

        #region Properties

        public ICommand ShowSensorTimeoutPopUpCommand { get; private set; }

        public ICommand CloseSensorTimeoutPopUpCommand { get; private set; }

        /// <summary>
        /// Reads the value from the selected area's occupancy settings, so a selected area is
        /// required. Writes pass the raw text to the settings for validation. The UI then updates
        /// through AreaOccupancySettings_PropertyChanged.
        /// </summary>
        public string TotalTimeout
        {
            get
            {
                return this.SelectedArea.AreaOccupancySettings.TotalTimeout.Value.ToString();
            }
            set
            {
                this.SelectedArea.AreaOccupancySettings.ValidateAndSetTotalTimeout(value);
            }
        }
        /// <summary>
        /// Works like TotalTimeout, but the setter goes through the minutes-based validator of the
        /// settings.
        /// </summary>
        public string WarningLevelTimeout
        {
            get
            {
                return this.SelectedArea.AreaOccupancySettings.WarningLevelTimeout.Value.ToString();
            }
            set
            {
                this.SelectedArea.AreaOccupancySettings.ValidateAndSetWarningLevelTimeoutInMinutes(value);
            }
        }

        public ObservableCollection<int> SensorTimeoutCollection
        {
            get { return this.sensorTimeoutCollection; }
        }

        public bool IsSensorTimeoutPopupVisible
        {
            get
            {
                return this.isSensorTimeoutPopupVisible;
            }
            set
            {
                // The event is raised only on a real change, so setting the same value twice
                // notifies once.
                if (this.isSensorTimeoutPopupVisible != value)
                {
                    this.isSensorTimeoutPopupVisible = value;
                    this.RaisePropertyChangedEvent("IsSensorTimeoutPopupVisible");
                }
            }
        }

        /// <summary>
        /// Built on first read and then cached. It holds every OccupancyProgrammingType value, in
        /// the order Enum.GetValues returns them.
        /// </summary>
        public List<OccupancyProgrammingType> OccupancyProgrammingTypes
        {
            get
            {
                if (this.sensorTypes == null)
                {
                    this.sensorTypes = new List<OccupancyProgrammingType>();
                    foreach (OccupancyProgrammingType type in Enum.GetValues(typeof(OccupancyProgrammingType)))
                    {
                        this.sensorTypes.Add(type);
                    }
                }
                return this.sensorTypes;
            }
        }

        #endregion

        /// <summary>
        /// Rollback is set before the refresh, so bindings re-read both timeouts from the newly
        /// selected area in its final state.
        /// </summary>
        protected override void OnSelectedAreaChanged()
        {
            base.OnSelectedAreaChanged();
            SetRollbackEnable();
            this.RefreshRollbackProperties();
        }

        /// <summary>
        /// Detaches the handler added by AddOtherListenersForArea. It does nothing when there is no
        /// area or the area has no occupancy settings.
        /// </summary>
        protected override void RemoveOtherListenersForArea()
        {
            base.RemoveOtherListenersForArea();
            if (this.SelectedArea != null && this.SelectedArea.AreaOccupancySettings != null)
            {
                RemovePropertyChangeListener(this.SelectedArea.AreaOccupancySettings, AreaOccupancySettings_PropertyChanged);
            }
        }

        ///<inheritdoc/>
        protected override void AddOtherListenersForArea()
        {
            // Attaches the settings handler that forwards timeout changes. It is skipped under the
            // same null conditions as the removal.
            base.AddOtherListenersForArea();
            if (this.SelectedArea != null && this.SelectedArea.AreaOccupancySettings != null)
            {
                AddPropertyChangeListener(this.SelectedArea.AreaOccupancySettings, AreaOccupancySettings_PropertyChanged);
            }
        }

        ///<inheritdoc/>
        public override void Initialize()
        {
            // Marks this screen as occupancy programming and loads the picker values after the
            // base has set up.
            base.Initialize();
            this.currentProgramAction = ProgramAction.ProgramOccupancy;
            this.FillSensorTimeoutCollection();
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Both commands are built without a can-execute check and ignore their parameter. They
            // only toggle IsSensorTimeoutPopupVisible.
            this.ShowSensorTimeoutPopUpCommand = new DelegateCommand<object>(ShowSensorTimeoutPopup);
            this.CloseSensorTimeoutPopUpCommand = new DelegateCommand<object>(CloseSensorTimeoutPopup);
        }

        /// <summary>
        /// A leaf that is already selected is kept. Otherwise the selection jumps to the next leaf
        /// of the selected root area.
        /// </summary>
        protected override void SelectFirstLeafArea()
        {
            if (this.SelectedArea == null || (this.SelectedArea != null && !this.SelectedArea.IsLeaf))
            {
                AreaModelView rootArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                this.SelectedArea = rootArea.GetNextLeafNode();
            }
        }

        private void ShowSensorTimeoutPopup(object parameter)
        {
            this.IsSensorTimeoutPopupVisible = true;
        }

        private void CloseSensorTimeoutPopup(object parameter)
        {
            this.IsSensorTimeoutPopupVisible = false;
        }

        #region Area selection
        /// <summary>
        /// Disables Next on the last leaf, because GetNextLeafNode then returns null.
        /// </summary>
        protected override bool CanSelectNextArea(object sender)
        {
            return this.SelectedArea != null && this.SelectedArea.GetNextLeafNode() != null;
        }

        /// <summary>
        /// Re-checks for a next leaf, so an invoke with no next leaf leaves the selection
        /// unchanged.
        /// </summary>
        protected override void SelectNextArea(object parameter)
        {
            if (this.SelectedArea != null)
            {
                AreaModelView nextArea = this.SelectedArea.GetNextLeafNode();
                if (nextArea != null)
                {
                    this.SelectedArea = nextArea;
                }
            }
        }

        /// <summary>
        /// Disables Previous on the first leaf.
        /// </summary>
        protected override bool CanSelectPreviousArea(object sender)
        {
            return this.SelectedArea != null && this.SelectedArea.GetPreviousLeafNode() != null;
        }

        protected override void SelectPreviousArea(object parameter)
        {
            if (this.SelectedArea != null)
            {
                AreaModelView previousArea = this.SelectedArea.GetPreviousLeafNode();
                if (previousArea != null)
                {
                    this.SelectedArea = previousArea;
                }
            }
        }

        /// <summary>
        /// A tree click on a group area selects that group's next leaf instead. If no leaf follows,
        /// the current selection stays. A null parameter is ignored.
        /// </summary>
        protected override void SelectedItemChanged(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            AreaModelView selectedItem = parameter as AreaModelView;
            if (!selectedItem.IsLeaf)
            {
                selectedItem = selectedItem.GetNextLeafNode();
            }

            if (selectedItem != null)
            {
                UpdateSelectedArea(selectedItem);
            }
        }

        #endregion

        /// <summary>
        /// Only the two timeout changes are passed on, under their own names, so the string
        /// properties of the same names refresh. Other setting changes are dropped here.
        /// </summary>
        private void AreaOccupancySettings_PropertyChanged(PropertyChangeEventArgs e)
        {
            string propertyName = e.Value.PropertyName;
            if (propertyName == "TotalTimeout" || propertyName == "WarningLevelTimeout")
            {
                this.OnPropertyChanged(e.Value.PropertyName);
            }
        }

        // return the area which has the occupancy sensor
        private AreaModelView GetPreviousLeafAreaWithOccupancySensor(AreaModelView areaModelView)
        {
            AreaModelView areaWithOccupancySensor = areaModelView.GetPreviousLeafNode();
            if (areaWithOccupancySensor != null && areaWithOccupancySensor.DescendantSensorObjectCount == 0)
            {
                areaWithOccupancySensor = GetPreviousLeafAreaWithOccupancySensor(areaWithOccupancySensor);
            }

            return areaWithOccupancySensor;
        }

        /// <summary>
        /// Raises change notifications for both timeout strings so the bound fields read them
        /// again.
        /// </summary>
        private void RefreshRollbackProperties()
        {
            this.OnPropertyChanged("TotalTimeout");
            this.OnPropertyChanged("WarningLevelTimeout");
        }

        /// <summary>
        /// Rollback is only ever switched on here, never off. For example, an area with 0
        /// participating occupancy sensors and 0 vacancy sensors gets rollback enabled. An area
        /// with one vacancy sensor is left as it is.
        /// </summary>
        private void SetRollbackEnable()
        {
            // Enable rollback when there is no occupancy or vacancy sensor in the area
            if (this.SelectedArea != null && this.SelectedArea.AreaOccupancySettings != null)
            {
                if ((this.SelectedArea.OccupancySensorParticipatingInAreaOccupancyCount == 0)
                    && (this.SelectedArea.VacancySensorCount == 0)
                    && !this.SelectedArea.AreaOccupancySettings.IsRollbackFeatureEnabled)
                {
                    this.SelectedArea.AreaOccupancySettings.IsRollbackFeatureEnabled = true;
                }
            }
        }

        // Fill sensor timeout collection from 0 to 300
        private void FillSensorTimeoutCollection()
        {
            // The inclusive bound gives 301 entries.
            for (int i = 0; i <= 300; i++)
            {
                sensorTimeoutCollection.Add(i);
            }
        }

    }
}
