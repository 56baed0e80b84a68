/*
 * Tracks report-wide state shared by the PoE report pages: which floors go into the report, how
 * many floors fit on each page, and the numbers that link connections crossing between pages. The
 * page count is derived from the floor filter and FloorsPerPage. Floor-plan changes in the project
 * re-raise change notifications for all three floor-related properties. Reference numbers
 * accumulate through GetConnectionReferenceNumber until ResetCrossPageConnections clears them.
 * Drawing data is forwarded to the DXF drawing-data manager only while IsExportingToDxf is set.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    using CoreInfrastructure;
    using DomainObjects;
    using Belridor.Gulliver.OneLineDrawLibrary;
    using ModelViews;

    public class PoEReportCommonData : Singleton<PoEReportCommonData>, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public const int InvalidPageNumber = -1;

        /// <summary>
        /// Starts at the project's total floor count, so by default every qualifying floor lands on
        /// a single page.
        /// </summary>
        private int floorsPerPage;
        /// <summary>
        /// Maps an owner id to the reference number first handed out for it.
        /// </summary>
        private Dictionary<uint, uint> connectionReferences = new Dictionary<uint, uint>();
        private uint nextReferenceNumber = 1;

        private PoEReportCommonData()
        {            
            floorsPerPage = TotalFloorCount;
            IsExportingToDxf = false;

            Project.Fetch().ObservableGraphicalFloorPlans.CollectionChanged += ObservableGraphicalFloorPlans_CollectionChanged;
        }

        public bool IsExportingToDxf { get; set; }

        /// <summary>
        /// Rounds up: 5 qualifying floors at 2 per page give ceil(2.5) = 3 pages, and no qualifying
        /// floors give 0. FloorsPerPage must be above zero, since decimal division by zero throws.
        /// </summary>
        public int ReportPageCount => (int)Math.Ceiling((decimal)GetFloorsWithPoEConnections().Count() / (decimal)FloorsPerPage);

        public int FloorsPerPage
        {
            get => floorsPerPage;
            set
            {
                floorsPerPage = value;
                OnPropertyChanged(nameof(FloorsPerPage));
            }
        }

        public int TotalFloorCount => Project.Fetch().GetAllFloors().Count;

        /// <summary>
        /// A floor qualifies if any leaf area below it has a PoE switch, or a processor or
        /// control-station device assigned to a PoE port. The result is in the reverse of
        /// GetAllFloors order.
        /// </summary>
        public IEnumerable<Area> GetFloorsWithPoEConnections() => Project.Fetch().GetAllFloors()
            .Where(f => HasPoESwitches(f) || HasPoEConnectedProcessor(f)).Reverse();

        public bool IsPartOfReportPackage { get; set; }

        /// <summary>
        /// Undoes the constructor: restores the default page split, detaches from the floor-plan
        /// collection and clears the reference numbers.
        /// </summary>
        protected override void OnCleanUp()
        {
            floorsPerPage = TotalFloorCount;
            Project.Fetch().ObservableGraphicalFloorPlans.CollectionChanged -= ObservableGraphicalFloorPlans_CollectionChanged;
            ResetCrossPageConnections();
        }

        public void ResetCrossPageConnections()
        {
            connectionReferences.Clear();
            nextReferenceNumber = 1;
        }

        public void RegisterDrawingDataForDxfExport(uint dataId, Func<PoEConnection.PoEDrawingData> drawingDataMethod)
        {
            if (IsExportingToDxf)
            {
                Singleton<PoEPageDrawingDataManager>.Instance.RegisterDrawingData(dataId, drawingDataMethod);
            }
        }

        public int ReportPackageStartPageNumber { get; set; }
        
        /// <summary>
        /// Owners get numbers in the order they are first requested: asking for 7, then 3, then 7
        /// again returns 1, 2, 1.
        /// </summary>
        public uint GetConnectionReferenceNumber(uint ownerId)
        {
            if (!connectionReferences.Keys.Contains(ownerId))
            {
                connectionReferences.Add(ownerId, nextReferenceNumber++);
            }

            return connectionReferences[ownerId];
        }

        private bool HasPoESwitches(Area area)
        {
            // Non-leaf areas recurse into their child areas; only leaf areas are checked for
            // enclosures holding switches.
            if (!area.IsLeaf)
            {
                return area.ObservableAreas.Any(a => HasPoESwitches(a));
            }
           
            return area.ObservableEnclosures.Any(e => e.ObservablePoESwitches.Any());
        }

        private bool HasPoEConnectedProcessor(Area area)
        {
            if (!area.IsLeaf)
            {
                return area.ObservableAreas.Any(a => HasPoEConnectedProcessor(a));
            }

            return area.ObservableEnclosures.Any(e => e.GetChildProcessors().Any(p => p.PoEPortAssignedTo != null)) 
                || area.ObservableControlStations.Any(e => e.GetControlStationDevices().Any(csd => csd.PoEPortAssignedTo != null));
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ObservableGraphicalFloorPlans_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A newly added sheet with no associated domain object yet is watched until one is
            // assigned. Every other collection action raises the notifications at once.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (GraphicalSheet newSheet in e.NewItems.OfType<GraphicalSheet>())
                {
                    if (newSheet.AssociatedDomainObject == null)
                    {
                        //There are modelcollectors that haven't been hooked yet!
                        //Let them be hooked in case we really need those collectors
                        newSheet.PropertyChanged += Sheet_PropertyChanged;
                    }
                    else
                    {
                        RaiseFloorRelatedPropertyChanged();
                    }
                }
            }
            else
            {
                RaiseFloorRelatedPropertyChanged();
            }
        }

        private void Sheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(GraphicalDomainObject<Area, IImageData>.AssociatedDomainObject)))
            {
                GraphicalSheet sheet = sender as GraphicalSheet;
                // Unsubscribing here makes each waiting sheet raise the notifications only once.
                sheet.PropertyChanged -= Sheet_PropertyChanged;
                RaiseFloorRelatedPropertyChanged();
            }
        }

        /// <summary>
        /// All three properties derive from the project's floor list, so they are notified
        /// together.
        /// </summary>
        private void RaiseFloorRelatedPropertyChanged()
        {            
            if (floorsPerPage == 0)
            {
                floorsPerPage = TotalFloorCount;
            }
            OnPropertyChanged(nameof(TotalFloorCount));
            OnPropertyChanged(nameof(FloorsPerPage));
            OnPropertyChanged(nameof(ReportPageCount));
        }
    }
}
