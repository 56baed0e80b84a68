/*
 * Presents every area association of every integration port on DeviceModelView as one flat,
 * editable list, followed by one blank association that serves as the new-entry row. The list is
 * built lazily on first read of IntegrationPortAreaAssociationModelViewCollection. The
 * collection-changed handler rebuilds it in place whenever items are added or removed, and
 * re-raises the property change so bound views refresh. AssignedAreaCount is captured before the
 * blank row is appended, so it counts only real associations.
 */
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.ModelViews
{
    #region NetwotkPortAccessor

    /// <summary>
    /// Accessor class for Network Port.
    /// </summary>
    public class NetworkInterfaceAccessor : InputOutputAccessor
    {
        #region Fields

        /// <summary>
        /// Count of real associations from the last rebuild; the trailing blank row is never
        /// included.
        /// </summary>
        private int assignedAreaCount;

        private ObservableCollection<IntegrationPortAreaAssociationModelView> integrationPortAreaAssociationModelViewCollection;

        #endregion
        #region Properties
        
        /// <summary>
        /// Gets the integration port area association model view collection.
        /// </summary>
        public ObservableCollection<IntegrationPortAreaAssociationModelView> IntegrationPortAreaAssociationModelViewCollection
        {
            get
            {
                // Built once on first read; later rebuilds reuse the same collection instance, so
                // existing bindings stay attached.
                if (integrationPortAreaAssociationModelViewCollection == null)
                {
                    PopulateIntegrationPortAreaAssociationModelView();
                }
                return this.integrationPortAreaAssociationModelViewCollection;
            }
        }

        /// <summary>
        /// Gets or sets the count of integration port area association model views which has valid IntegrationPortArea.
        /// </summary>
        public int AssignedAreaCount
        {
            get { return assignedAreaCount; }
            private set
            {
                assignedAreaCount = value;
                OnPropertyChanged("AssignedAreaCount");
            }
        }

        /// <summary>
        /// gets the device model view.
        /// </summary>
        public DeviceModelViewBase DeviceModelView { get; private set; }

        #endregion
        #region Methods

        /// <summary>
        /// The monitored areas of the gateway device of an enclosure; an area added to or removed from one of
        /// the device's integration ports rebuilds the list.
        /// </summary>
        public NetworkInterfaceAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType, DeviceModelViewBase deviceModelView)
            : base(optionType)
        {
            Data = enclosure;
            DeviceModelView = deviceModelView;
            foreach (IntegrationPortModelView integrationPort in deviceModelView.IntegrationPortModelViewCollection)
            {
                integrationPort.IntegrationPortAreaAssociationModelViewCollection.CollectionChanged += IntegrationPortAreaAssociationModelViewCollection_CollectionChanged;
            }
        }

        /// <summary>
        /// Default InitializeInputOutputOptions that will initialize supported options
        /// based on type of inputOutput.
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
        }
        public override object Data { get; protected set; }

        /// <summary>
        /// Only Add and Remove trigger a rebuild; Replace, Move and Reset leave the list as it is.
        /// </summary>
        void IntegrationPortAreaAssociationModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Add:
                    PopulateIntegrationPortAreaAssociationModelView();
                    OnPropertyChanged("IntegrationPortAreaAssociationModelViewCollection");
                    break;
            }
        }

        void PopulateIntegrationPortAreaAssociationModelView()
        {
            if (integrationPortAreaAssociationModelViewCollection == null)
            {
                integrationPortAreaAssociationModelViewCollection = new ObservableCollection<IntegrationPortAreaAssociationModelView>();
            }
            // Clearing and refilling, rather than creating a new collection, keeps the instance
            // already handed out by the property getter.
            integrationPortAreaAssociationModelViewCollection.Clear();
            foreach (IntegrationPortModelView integrationPort in DeviceModelView.IntegrationPortModelViewCollection)
            {
                foreach (IntegrationPortAreaAssociationModelView item in integrationPort.IntegrationPortAreaAssociationModelViewCollection)
                {
                    integrationPortAreaAssociationModelViewCollection.Add(item);
                }
            }

            // Taken before AddEmptyRow. For example, with two ports holding 2 and 3 associations
            // the count is 5 while the list holds 6 items.
            AssignedAreaCount = integrationPortAreaAssociationModelViewCollection.Count;
            AddEmptyRow();
        }

        /// <summary>
        /// Each rebuild appends exactly one blank association, which the editor uses as its
        /// new-entry row.
        /// </summary>
        void AddEmptyRow()
        {
            IntegrationPortAreaAssociationModelView addNewRow = new IntegrationPortAreaAssociationModelView();
            integrationPortAreaAssociationModelViewCollection.Add(addNewRow);
        }

        #endregion
    }
    #endregion
}
