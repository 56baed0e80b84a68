/*
 * Pairs one target-project floor with the source-project floors chosen for it, and notifies
 * bindings when that choice or the preview flag changes. The selection lives in an
 * ObservableCollection whose every add, remove or reset raises PropertyChanged for
 * SelectedBelridorDesignerFloorInfos, so views bound to the property refresh without the collection
 * being replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Class for Matched floor info.
    /// </summary>
    public class MatchedFloorInfo : INotifyPropertyChanged
    {
        private ObservableCollection<FloorDisplayInfo> selectedBelridorDesignerFloorInfos;
        private bool previewFloorPlan;

        /// <summary>
        /// Intializes a new instance of MatchedFloorInfo.
        /// </summary>
        /// <param name="qDesignFloorInfo">Represents the instance of FloorDisplayInfo.</param>
        /// <param name="selectedBelridorDesignerFloors">Represents the list of selected LD floors.</param>
        public MatchedFloorInfo(FloorDisplayInfo qDesignFloorInfo, IEnumerable<FloorDisplayInfo> selectedBelridorDesignerFloors)
        {
            QDesignFloorInfo = qDesignFloorInfo;
            selectedBelridorDesignerFloorInfos = new ObservableCollection<FloorDisplayInfo>();
            // Subscribed before the initial floors are added, so the handler is in place for every
            // change; during construction no PropertyChanged listener can exist yet, so those
            // first adds notify nobody.
            selectedBelridorDesignerFloorInfos.CollectionChanged += SelectedBelridorDesignerFloorInfos_CollectionChanged;

            // A null list leaves the selection empty rather than failing.
            if (selectedBelridorDesignerFloors != null)
            {
                foreach (FloorDisplayInfo floor in selectedBelridorDesignerFloors)
                {
                    selectedBelridorDesignerFloorInfos.Add(floor);
                }
            }
            // New entries start as existing-floor matches; the add-floor path sets IsNewFloor to
            // true afterwards through an object initializer.
            IsNewFloor = false;
        }
        #region Public Properties

        /// <summary>
        /// Gets the Project File floors currently avaialble.
        /// </summary>
        public FloorDisplayInfo QDesignFloorInfo
        {
            get;
            // Set only in the constructor, so an entry always keeps the same target floor.
            private set;
        }

        /// <summary>
        /// Gets or sets whether the floor was newly added.
        /// </summary>
        public bool IsNewFloor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the Belridor Designer floors already selected
        /// </summary>
        public ObservableCollection<FloorDisplayInfo> SelectedBelridorDesignerFloorInfos
        {
            get
            {
                // Callers change the selection through this collection itself; there is no setter
                // to replace it.
                return selectedBelridorDesignerFloorInfos;
            }
        }

        #endregion
        /// <summary>
        /// Event handler for tracking FloorDisplayInfos collection.
        /// </summary>
        /// <param name="sender">Object that generated the event.</param>
        /// <param name="e"><see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance that provides data for event.</param>
        private void SelectedBelridorDesignerFloorInfos_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(SelectedBelridorDesignerFloorInfos));
        }

        /// <summary>
        /// Gets or sets whether the floor plan is previewed.
        /// </summary>
        public bool PreviewFloorPlan
        {
            get
            {
                return previewFloorPlan;
            }
            set
            {
                // Unlike the guarded setter in the view model, this notifies even when the value
                // is unchanged.
                previewFloorPlan = value;
                OnPropertyChanged(nameof(PreviewFloorPlan));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] String propertyName = null)
        {
            // CallerMemberName fills in the name when it is omitted; the null check skips raising
            // the event when nobody is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
