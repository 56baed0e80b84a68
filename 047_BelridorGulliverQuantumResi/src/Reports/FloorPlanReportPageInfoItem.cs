/*
 * Wraps one floor plan report page type for a selection list. For ordinary types the page info is
 * fetched once by type. For Recommended it is the narrowest stored page whose limits hold the
 * widest and tallest floor plan in the project, and it is recalculated when plans are added, removed
 * or change Size. Each change of page info raises PropertyChanged for both the info and DisplayName,
 * so a bound list refreshes its label.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.DomainObjects;

    /// <summary>
    /// Wrapper class for the FloorPlanReportPageInfo to account for the added "Recommended Page Formatting" item.
    /// </summary>
    public class FloorPlanReportPageInfoItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Replaced only through the property setter, so change notifications always accompany a
        /// new value.
        /// </summary>
        FloorPlanReportPageInfo floorPlanReportPageInfo;

        /// <summary>
        /// Gets the FLoorPlanReportPageType.
        /// </summary>
        public FloorPlanReportPageType FloorPlanReportPageType { get; private set; }

        /// <summary>
        /// Gets the FloorPlanReportPageInfo.
        /// </summary>
        public FloorPlanReportPageInfo FloorPlanReportPageInfo
        {
            get
            {
                return this.floorPlanReportPageInfo;
            }

            private set
            {
                // Skipped when the value is equal, so a recalculation that picks the same page
                // raises no events.
                if (this.floorPlanReportPageInfo != value)
                {
                    this.floorPlanReportPageInfo = value;
                    this.OnPropertyChanged(nameof(this.FloorPlanReportPageInfo));
                    this.OnPropertyChanged(nameof(this.DisplayName));
                }
            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string name = FloorPlanReportPageType.GetValueString();

                // For any Recommended type, the display name is suffixed with the actual floor plan report page name in brackets
                if (this.FloorPlanReportPageInfo != null && this.FloorPlanReportPageType != this.FloorPlanReportPageInfo.FloorPlanReportPageType)
                {
                    // The localized pattern receives the type's own name and then the resolved
                    // page's name.
                    name = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RecommendedFloorPlanReportPageNameWithSuffix, new object[] { name, FloorPlanReportPageInfo.FloorPlanReportPageType.GetValueString() });
                }

                return name;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FloorPlanReportPageInfoItem" /> class.
        /// </summary>
        /// <param name="floorPlanReportPageType">
        /// The floor plan report page type.
        /// </param>
        public FloorPlanReportPageInfoItem(FloorPlanReportPageType floorPlanReportPageType)
        {
            this.FloorPlanReportPageType = floorPlanReportPageType;
            // Fetched by the numeric value of the type; for Recommended it is replaced straight
            // away below.
            this.FloorPlanReportPageInfo = FloorPlanReportPageInfo.Fetch((uint)floorPlanReportPageType);

            if (floorPlanReportPageType == FloorPlanReportPageType.Recommended)
            {
                this.RecalculateFloorPlanReportPageInfo();
                var project = Project.Fetch();
                // Detaching before attaching keeps a handler from being registered twice on the
                // same collection or plan.
                project.ObservableGraphicalFloorPlans.CollectionChanged -= this.ObservableGraphicalFloorPlans_CollectionChanged;
                project.ObservableGraphicalFloorPlans.CollectionChanged += this.ObservableGraphicalFloorPlans_CollectionChanged;

                foreach (GraphicalSheet floorPlan in project.ObservableGraphicalFloorPlans)
                {
                    floorPlan.PropertyChanged -= this.GraphicalFloorPlan_PropertyChanged;
                    floorPlan.PropertyChanged += this.GraphicalFloorPlan_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Handles the CollectionChanged event on the ObservableGraphicalFloorPlans in the current project.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Information about the event.</param>
        private void ObservableGraphicalFloorPlans_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Added plans get the Size handler and the page is recalculated. Removed plans are
            // detached and the page is recalculated. Other
            // actions, such as Replace or Reset, are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (GraphicalSheet floorPlan in e.NewItems)
                    {
                        floorPlan.PropertyChanged -= this.GraphicalFloorPlan_PropertyChanged;
                        floorPlan.PropertyChanged += this.GraphicalFloorPlan_PropertyChanged;
                    }

                    this.RecalculateFloorPlanReportPageInfo();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (GraphicalSheet floorPlan in e.OldItems)
                    {
                        floorPlan.PropertyChanged -= this.GraphicalFloorPlan_PropertyChanged;
                    }

                    this.RecalculateFloorPlanReportPageInfo();
                    break;
            }
        }

        /// <summary>
        /// Handles the GraphicalFloorPlan's properties changed event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The PropertyChangedEventArgs instance containing the event data.</param>
        private void GraphicalFloorPlan_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to Size can move the recommendation.
            if (e.PropertyName == nameof(GraphicalSheet.Size))
            {
                this.RecalculateFloorPlanReportPageInfo();
            }
        }

        /// <summary>
        /// Recalculates the FloorPlanReportPageInfo based on the floor plan sizes.
        /// </summary>
        private void RecalculateFloorPlanReportPageInfo()
        {
            // Width and height maxima are taken independently and may come from different plans;
            // with no plans both stay 0 and the narrowest page is chosen.
            double maxFloorPlanWidth = 0;
            double maxFloorPlanHeight = 0;
            foreach (GraphicalSheet floorPlan in Project.Fetch().ObservableGraphicalFloorPlans)
            {
                if (floorPlan.Size.Width > maxFloorPlanWidth)
                {
                    maxFloorPlanWidth = floorPlan.Size.Width;
                }

                if (floorPlan.Size.Height > maxFloorPlanHeight)
                {
                    maxFloorPlanHeight = floorPlan.Size.Height;
                }
            }

            // Pages are tried from the narrowest MaxFloorPlanWidth up, and the first whose width
            // and height limits both hold the maxima wins. For example, maxima of 30 × 20 against
            // pages 24, 36 and 48 wide pick the 36-wide page if its height limit is at least 20,
            // else the 48. If none fits, the info becomes null and DisplayName shows only the type
            // name.
            this.FloorPlanReportPageInfo = FloorPlanReportPageInfo.FetchAll()
                .OrderBy(item => item.MaxFloorPlanWidth)
                .FirstOrDefault(item => maxFloorPlanWidth <= item.MaxFloorPlanWidth && maxFloorPlanHeight <= item.MaxFloorPlanHeight);
        }

        /// <summary>
        /// Event raised when a property on this class has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this class' <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when there are no subscribers.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
