/*
 * Hosts one report page: a Viewbox-scaled content grid that callers fill with views by row and
 * column, with a legend and a version footer below it. The constructor registers the page's
 * full-size rectangle for export and subscribes to a one-time event. When that event fires, the
 * page asks the connection manager for wire paths, stretches each path across the whole grid, and
 * then clears the shared connection state. Rows, columns and views must be in place before that
 * event, because the paths span RowCount and ColumnCount as they stand at that moment.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportView
{
    /// <summary>
    /// Interaction logic for PoEReportPageView.xaml
    /// </summary>
    public  partial class PoEReportPageView : UserControl, IPoEView
    {
        public PoEReportPageView(IPoEPageData poePageData)
        {
            DataContext = poePageData;
            InitializeComponent();
            Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration config = PoEReportConfigurationData.PageFooterFontConfiguration;
            // The footer shows the text from ReportUtility, styled with the page footer font
            // configuration.
            FooterTextBlock.Text = ReportUtility.GetVersionText();
            FooterTextBlock.FontFamily = config.FontFamily;
            FooterTextBlock.FontSize = config.FontSize;
            FooterTextBlock.FontWeight = config.FontWeight;            
            Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCreateConnectionsInPoEReport, (UICommunicationType)QuantumResiUICommunicationType.CreateConnectionsInPoEReport);
            // The page uses key 0 in the export registry, alongside the device, port and floor Ids
            // used by the other views.
            Singleton<PoEReportCommonData>.Instance.RegisterDrawingDataForDxfExport(0, GetDrawingData);
        }

        private PoEDrawingData GetDrawingData()
        {
            // Measured in the page's own coordinates, so the rectangle always starts at (0,0) and
            // has the page's rendered size.
            return new PoEDrawingData(new Rect(new Point(0, 0), new Point(this.ActualWidth, this.ActualHeight)));
        }

        /// <summary>
        /// The handler unsubscribes first, so each page builds its paths only once.
        /// </summary>
        private void OnCreateConnectionsInPoEReport(UICommunicationEventArgs args)
        {
            Singleton<ServiceLocator>.Instance.GetEventMessenger().UnsubscribeToUICommunicationEvent<UICommunicationEvent>(this, (UICommunicationType)QuantumResiUICommunicationType.CreateConnectionsInPoEReport);
            var paths = Singleton<PoEPageConnectionManager>.Instance.CreateConnectionPaths();
            // BeginInit and EndInit bracket the additions so the grid receives all paths as one
            // batch.
            PageContentGrid.BeginInit();
            foreach (var path in paths)
            {                
                // Each path starts at cell (0,0) and spans every row and column, so it overlays
                // the whole grid in the coordinates its connection points were transformed into.
                path.SetValue(Grid.ColumnProperty, 0);
                path.SetValue(Grid.RowProperty, 0);
                path.SetValue(Grid.ColumnSpanProperty, ColumnCount);
                path.SetValue(Grid.RowSpanProperty, RowCount);
                PageContentGrid.Children.Add(path);
            }
            PageContentGrid.EndInit();
            // Resets both connection singletons once this page's paths exist.
            Singleton<PoEPageConnectionManager>.Instance.Clear();
            Singleton<PoEPageConnectionLineCreater>.Instance.Clear();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Recomputed on every size change and stored on the shared renderer.
            Singleton<PoEReportRenderer>.Instance.PoEPageContentScaleFactor = PoEDXFHelper.GetScaleFactor(this);
        }

        public FrameworkElement AddViewToPage(IPoEViewData viewData , int row, int column)
        {
            // Lets the shared generator pick the view type for the data, then places it using the
            // overload below.
            var view = Singleton<PoEViewGenerator>.Instance.CreateView(viewData) as FrameworkElement; 
            AddViewToPage(view, row, column);
            return view;
        }

        public void AddViewToPage(FrameworkElement view, int row, int column)
        {
            view.SetValue(Grid.ColumnProperty, column);
            view.SetValue(Grid.RowProperty, row);
            PageContentGrid.Children.Add(view);
        }

        /// <summary>
        /// Adds auto-height rows; RowCount grows by rowCount.
        /// </summary>
        public void AddRows(int rowCount)
        {
            for (var i = 0; i < rowCount; i++)
            {
                PageContentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            }
        }

        public void AddColumns(int columnCount)
        {
            for (var i = 0; i < columnCount; i++)
            {
                PageContentGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            }
        }

        /// <summary>
        /// Reflects only the rows added so far.
        /// </summary>
        public int RowCount
        {
            get
            { 
                return PageContentGrid.RowDefinitions.Count;    
            }
        }

        public int ColumnCount
        {
            get
            {
                return PageContentGrid.ColumnDefinitions.Count;
            }
        }
    }
}
