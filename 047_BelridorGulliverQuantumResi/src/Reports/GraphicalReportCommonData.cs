/*
 * Holds the report's current page selection and layout mode for a singleton subclass and announces
 * changes through PropertyChanged. The selected page can be any page object; when it is a
 * GraphicalSheet it is also exposed as SelectedGraphicalFloorPlan, otherwise that property is
 * null. At construction it asks the layout data for its pages, which builds the page list if
 * needed, and selects the first page.
 */
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Contains models related to the graphical report.
    /// </summary>
    public abstract class GraphicalReportCommonData<T> : Singleton<T>, IGraphicalReportCommonData where T : GraphicalReportCommonData<T>
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets selected page.
        /// </summary>
        public object SelectedPage
        {
            get { return selectedPage; }
            set
            {
                // Assigning the same object does nothing. Otherwise the sheet view of the
                // selection is recomputed and three notifications follow, with
                // ReLoadViewOnFloorChange raised ahead of the two property names.
                if (selectedPage != value)
                {
                    selectedPage = value;
                    // Any page that is not a GraphicalSheet sets this to null.
                    selectedGraphicalFloorPlan = selectedPage as GraphicalSheet;
                    OnPropertyChanged("ReLoadViewOnFloorChange");
                    OnPropertyChanged("SelectedGraphicalFloorPlan");
                    OnPropertyChanged("SelectedPage");
                }
            }
        }

        /// <summary>
        /// Gets SelectedGraphicalFloorPlan.
        /// </summary>
        public GraphicalSheet SelectedGraphicalFloorPlan
        {
            get { return selectedGraphicalFloorPlan; }
        }

        /// <summary>
        /// Gets or sets Pages before.
        /// </summary>
        public virtual int PagesBefore { get; set; }

        /// <summary>
        /// Gets or sets Pages after.
        /// </summary>
        public virtual int PagesAfter { get; set; }

        /// <summary>
        /// Gets whether document is part of ReportPackage.
        /// </summary>
        public bool IsPartOfReportPackage { get; set; }

        /// <summary>
        /// Gets or sets LayoutMode.
        /// </summary>
        public LoopLayoutMode LayoutMode
        {
            get
            {
                return layoutMode;
            }

            set
            {
                // Notifies only on an actual change.
                if (layoutMode != value)
                {
                    layoutMode = value;
                    OnPropertyChanged("LayoutMode");
                }
            }
        }

        #endregion Public Properties

        #region Private Fields

        private GraphicalSheet selectedGraphicalFloorPlan;
        private object selectedPage;
        private LoopLayoutMode layoutMode;

        #endregion Private Fields
        #region Protected Properties

        /// <summary>
        /// Read in the constructor, so a subclass must be able to supply it before its own
        /// constructor body runs.
        /// </summary>
        protected abstract IGraphicalReportLayoutData GraphicalLayoutReportData { get; }

        #endregion Protected Properties

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        protected GraphicalReportCommonData()
        {
            PagesBefore = 0;
            PagesAfter = 0;

            // Reading GraphicalLayoutPages builds the layout data's page list if it does not exist
            // yet; with no pages, nothing is selected.
            if (GraphicalLayoutReportData.GraphicalLayoutPages.Count > 0)
            {
                SelectedPage = GraphicalLayoutReportData.GraphicalLayoutPages[0];
            }
        }

        #endregion Constructor

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise PropertyChanged event from the derived class with the given parameter.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Members

        protected override void OnCleanUp()
        {
            base.OnCleanUp();

            if (PropertyChanged != null)
            {
                // Detaches all listeners so the singleton holds no references to them after
                // cleanup.
                foreach (PropertyChangedEventHandler handler in PropertyChanged.GetInvocationList())
                {
                    PropertyChanged -= handler;
                }
            }
        }
    }
}
