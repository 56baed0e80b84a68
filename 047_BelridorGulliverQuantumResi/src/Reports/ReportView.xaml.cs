/*
 * Hosts a DocumentViewer taken from this control's resources and applies view commands to it: fit
 * to width, actual size, one or two pages across, and stepwise zoom. It remembers the last command
 * and re-applies it whenever the viewer loads or becomes visible. A watcher on the viewer's zoom
 * records where the viewport sits on the page, and the next scroll change uses that record to
 * re-centre the view. Mouse handlers on the viewer's content host turn left-button drags into
 * scrolling and swap open and closed hand cursors. The scroll viewer they all use is looked up
 * when the viewer raises Loaded.
 * The viewer's document holds the pages of the view model's viewer context, each put in at its number as the
 * context hands it over.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
namespace Belridor.Gulliver.QuantumResi.Reports;

public partial class ReportView : UserControl, IView, IUIContextAware
{
    /// <summary>
    /// Backs DynamicViewTemplateResolver; Initialize sets it to GetResource, so callers get this
    /// control's resources by key with the current DataContext applied.
    /// </summary>
    public static readonly DependencyProperty DynamicViewTemplateResolverDependencyProperty =
        DependencyProperty.Register(nameof(DynamicViewTemplateResolver), typeof(Func<string, FrameworkElement>), typeof(ReportView));

    /// <summary>
    /// Bound to the view model's DVDataContext by Initialize, so the viewer follows the report's viewer context as it is
    /// set and replaced (OnDVDataContextChanged).
    /// </summary>
    public static readonly DependencyProperty DVDataContextDependencyProperty =
        DependencyProperty.Register("DVDataContext", typeof(DocumentViewerDataContext), typeof(ReportView), new PropertyMetadata(null, OnDVDataContextChanged));

    private ScrollViewer scrollViewer;
    private DocumentViewer documentViewer;
    private Point? lastDragPoint;
    private Cursor openHandCursor;
    private Cursor closedHandCursor;
    /// <summary>
    /// Set by OnReportZoomChanged and cleared by the next scrollViewer_ScrollChanged, so only the
    /// first scroll change after a zoom is corrected.
    /// </summary>
    private bool zoomValueChanged;
    /// <summary>
    /// X holds the viewport centre in page coordinates, but Y holds the vertical offset as a
    /// fraction of the extent height (0 to 1), not a coordinate.
    /// </summary>
    private Point lastOffsetPoint;
    private PropertyChangeNotifier notifier;
    /// <summary>
    /// None restores the same way as FitToWidth, so a view with no command yet opens fitted to
    /// width.
    /// </summary>
    private DocumentCommand lastDocCommand = DocumentCommand.None;
    /// <summary>
    /// Zoom percent captured after each stepwise zoom, reapplied when the last command was
    /// IncreaseZoom or DecreaseZoom.
    /// </summary>
    private double zoomedValue = 100;

    public Func<string, FrameworkElement> DynamicViewTemplateResolver
    {
        get { return (Func<string, FrameworkElement>)GetValue(DynamicViewTemplateResolverDependencyProperty); }
        set { SetValue(DynamicViewTemplateResolverDependencyProperty, value); }
    }

    #region Constructors

    public ReportView(UIContext uiContext)
    {
        UIContext = uiContext;
        InitializeComponent();
        // FitReportToPage only queues work at Render priority, so it runs after Initialize below
        // has set documentViewer.
        FitReportToPage();
        Initialize();
    }

    #endregion

    #region Class and Instance Members

    private void Initialize()
    {
        // The viewer is declared as a resource, not a named element, so it is fetched with
        // FindResource.
        documentViewer = (DocumentViewer)FindResource("ReportDocumentViewer");
        // Cursors come from resources embedded in the entry assembly; each stream is disposed once
        // its Cursor has been built.
        using (Stream cursorFileStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.OpenHandCursor.cur"))
        {
            openHandCursor = new Cursor(cursorFileStream);
        }
        using (Stream cursorFileStream1 = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CloseHandCursor.cur"))
        {
            closedHandCursor = new Cursor(cursorFileStream1);
        }
        // Every change to ZoomProperty, whether from commands or from a restore, runs
        // OnReportZoomChanged.
        notifier = new PropertyChangeNotifier(documentViewer, DocumentViewer.ZoomProperty);
        notifier.ValueChanged += OnReportZoomChanged;
        // handed on to the view model, which builds its popups' content with it (its DynamicMessageContentResolver)
        SetBinding(DynamicViewTemplateResolverDependencyProperty, new System.Windows.Data.Binding("DynamicMessageContentResolver") { Mode = System.Windows.Data.BindingMode.OneWayToSource });
        DynamicViewTemplateResolver = GetResource;
        SetBinding(DVDataContextDependencyProperty, new System.Windows.Data.Binding("DVDataContext"));
    }

    /// <summary>
    /// The view stops listening to the context that goes and empties the viewer, and listens to the new one (which its
    /// provider has started).
    /// </summary>
    private static void OnDVDataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var view = (ReportView)d;
        if (e.OldValue is DocumentViewerDataContext oldContext)
        {
            oldContext.PaginatorCreatedEvent -= view.OnPaginatorCreated;
            oldContext.FixedPageGeneratedEvent -= view.OnFixedPageGenerated;
        }
        view.documentViewer.Document = null;
        if (e.NewValue is DocumentViewerDataContext newContext)
        {
            newContext.PaginatorCreatedEvent += view.OnPaginatorCreated;
            newContext.FixedPageGeneratedEvent += view.OnFixedPageGenerated;
        }
    }

    /// <summary>
    /// Once the report is paginated, the viewer shows a fixed document of blank pages of the report's display size, one
    /// a page, and the context is asked for every page.
    /// </summary>
    private void OnPaginatorCreated()
    {
        var context = (DocumentViewerDataContext)GetValue(DVDataContextDependencyProperty);
        var document = new FixedDocument();
        for (int i = 0; i < context.PageCount; i++)
        {
            document.Pages.Add(new PageContent { Child = new FixedPage { Width = context.DisplaySize.Width, Height = context.DisplaySize.Height } });
        }
        documentViewer.Document = document;
        context.GetFixedPage(Enumerable.Range(0, context.PageCount).ToList());
    }

    /// <summary>
    /// Each page goes into the blank page at its number as it comes; a cancelled report (page 0 with no page, its pages
    /// closed) empties the viewer.
    /// </summary>
    private void OnFixedPageGenerated(int pageNumber, FixedPage fixedPage, DocumentViewerDataContext sender)
    {
        if (fixedPage is null)
        {
            documentViewer.Document = null;
            return;
        }
        (documentViewer.Document as FixedDocument)?.Pages[pageNumber].Child.Children.Add(new PageVisualHost(fixedPage));
    }

    /// <summary>
    /// Shows a page as its visual child only: a page rebuilt from XPS stays the logical child of its own package's page,
    /// so no other page can take it as a child. The page stays the context's, which closes it when it is disposed.
    /// </summary>
    private sealed class PageVisualHost : FrameworkElement
    {
        private readonly FixedPage page;

        public PageVisualHost(FixedPage page)
        {
            this.page = page;
            AddVisualChild(page);
        }

        protected override int VisualChildrenCount => 1;

        protected override System.Windows.Media.Visual GetVisualChild(int index) => page;

        protected override Size MeasureOverride(Size availableSize)
        {
            page.Measure(availableSize);
            return page.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            page.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }

    private void FitReportToPage()
    {
        // While the viewer is hidden, the restore waits for ReportDocumentViewer_IsVisibleChanged,
        // which calls back here once the viewer shows.
        Dispatcher.BeginInvoke(
        new Action(() =>
        {
            if (!documentViewer.IsVisible)
            {
                // Handling visibility on landing on Report tab after clicking on PPR/LOP link
                documentViewer.IsVisibleChanged -= this.ReportDocumentViewer_IsVisibleChanged;
                documentViewer.IsVisibleChanged += this.ReportDocumentViewer_IsVisibleChanged;
            }
            else
            {
                // restore last state
                RestoreLastCommandState();
            }
        }), DispatcherPriority.Render);
    }

    /// <summary>
    /// Captures the position to keep before the viewer lays out at the new zoom, and skips the
    /// capture while the page or its extent is not yet measured.
    /// </summary>
    private void OnReportZoomChanged(object sender, EventArgs e)
    {
        var fixedPage = UtilityFunctions.FindChild<FixedPage>(scrollViewer, null);
        if (scrollViewer is null || fixedPage is null || scrollViewer.ExtentHeight <= 0 || scrollViewer.ExtentWidth <= 0)
        {
            return;
        }

        zoomValueChanged = true;
        Point viewportCenter = new Point(scrollViewer.ViewportWidth / 2, scrollViewer.ViewportHeight / 2);
        lastOffsetPoint = scrollViewer.TranslatePoint(viewportCenter, fixedPage);
        // Example: a VerticalOffset of 300 on an ExtentHeight of 1200 stores 0.25.
        lastOffsetPoint.Y = scrollViewer.VerticalOffset / scrollViewer.ExtentHeight;
    }

    /// <summary>
    /// Applies the position saved by OnReportZoomChanged once the zoomed layout produces a scroll
    /// change.
    /// </summary>
    private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        var fixedPage = UtilityFunctions.FindChild<FixedPage>(scrollViewer, null);
        if (zoomValueChanged && fixedPage is not null)
        {
            Point viewportCenter = new Point(scrollViewer.ViewportWidth / 2, scrollViewer.ViewportHeight / 2);
            Point currentOffsetPoint = scrollViewer.TranslatePoint(viewportCenter, fixedPage);

            // The shift of the centre point in page units is scaled to extent units. Example: a
            // centre moving from 400 to 380 on an 800-wide page with an extent of 1600 gives (400
            // - 380) * 2 = 40 pixels further right.
            double xoffset = (lastOffsetPoint.X - currentOffsetPoint.X) * (scrollViewer.ExtentWidth / fixedPage.Width);
            // The vertical position is absolute, not relative: the stored fraction times the new
            // extent, so 0.25 * 2400 = 600.
            double yoffset = (lastOffsetPoint.Y) * (scrollViewer.ExtentHeight);

            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + xoffset);
            scrollViewer.ScrollToVerticalOffset(yoffset);

            zoomValueChanged = false;
        }
    }

    /// <summary>
    /// Maps lastDocCommand back onto the viewer; Zoom and any other value leave the current zoom as
    /// it is.
    /// </summary>
    private void RestoreLastCommandState()
    {
        switch (lastDocCommand)
        {
            case DocumentCommand.FitToWidth:
            case DocumentCommand.None:
                documentViewer.FitToWidth();
                break;

            case DocumentCommand.ActualSize:
                documentViewer.Zoom = 100;
                break;

            case DocumentCommand.WholePage:
                documentViewer.FitToMaxPagesAcross(1);
                break;

            case DocumentCommand.TwoPages:
                documentViewer.FitToMaxPagesAcross(2);
                break;

            case DocumentCommand.IncreaseZoom:
            case DocumentCommand.DecreaseZoom:
                // Restores the exact percent captured after the last step instead of repeating the
                // step.
                documentViewer.Zoom = zoomedValue;
                break;

            case DocumentCommand.Zoom:
            default:
                break;
        }
    }

    public FrameworkElement GetResource(string resourceName)
    {
        var resource = Resources[resourceName] as FrameworkElement;
        resource.DataContext = DataContext;
        return resource;
    }

    #endregion

    /// <summary>
    /// Each load re-applies the last view and finds the scroll viewer named PART_ContentHost inside
    /// the viewer's template for the zoom and pan handlers.
    /// </summary>
    private void ReportDocumentViewer_Loaded(object sender, RoutedEventArgs e)
    {
        FitReportToPage();
        scrollViewer = UtilityFunctions.FindChild<ScrollViewer>(documentViewer, "PART_ContentHost");
        scrollViewer.Cursor = openHandCursor;
    }

    private void ReportDocumentViewer_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // One-shot: the handler unsubscribes the first time the viewer becomes visible and then
        // restores the view.
        if ((bool)e.NewValue)
        {
            documentViewer.IsVisibleChanged -= ReportDocumentViewer_IsVisibleChanged;
            FitReportToPage();
        }
    }

    /// <summary>
    /// Disables zoom out once the viewer shows three or more page views, and stops routing so no
    /// other handler can enable it again.
    /// </summary>
    private void DecreaseZoom_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
    {
        if (((DocumentViewer)(e.Source)).PageViews.Count >= 3)
        {
            e.CanExecute = false;
            e.ContinueRouting = false;
            e.Handled = true;
            return;
        }
        e.CanExecute = true;
    }

    #region View Commands

    private void OnNavigationZoom_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        DocumentViewer dv = e.Source as DocumentViewer;

        if (dv is not null && e.Parameter is not null)
        {
            // The parameter is parsed with the current culture's number format. Only 100 is
            // remembered, as ActualSize; other values change the zoom but leave lastDocCommand as
            // it was, so a later restore reapplies the earlier command.
            var nfi = I18NManager.CurrentCulture.NumberFormat;
            var zoomValue = Convert.ToDouble(e.Parameter, nfi);
            if (zoomValue == 100)
            {
                lastDocCommand = DocumentCommand.ActualSize;
            }
            dv.Zoom = zoomValue;
        }
    }

    private void OnIncreaseZoom_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        DocumentViewer dv = e.Source as DocumentViewer;

        if (dv != null)
        {
            dv.IncreaseZoom();
            // The zoom is read after the step so that a restore reproduces the resulting percent.
            lastDocCommand = DocumentCommand.IncreaseZoom;
            zoomedValue = dv.Zoom;
        }
    }

    private void OnDecreaseZoom_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        DocumentViewer dv = e.Source as DocumentViewer;

        if (dv != null)
        {
            dv.DecreaseZoom();
            lastDocCommand = DocumentCommand.DecreaseZoom;
            zoomedValue = dv.Zoom;
        }
    }

    private void FitToMaxPagesAcrossCommand_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        var nfi = I18NManager.CurrentCulture.NumberFormat;
        DocumentViewer dv = e.Source as DocumentViewer;
        if (dv is not null && e.Parameter is not null)
        {
            var pageNumber = Convert.ToInt32(e.Parameter, nfi);

            // Only one or two pages are remembered; other counts still fit the pages but leave
            // lastDocCommand unchanged.
            if (pageNumber == 1)
            {
                lastDocCommand = DocumentCommand.WholePage;
            }
            else if (pageNumber == 2)
            {
                lastDocCommand = DocumentCommand.TwoPages;
            }

            dv.FitToMaxPagesAcross(pageNumber);
        }
    }

    private void OnFitToWidth_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        DocumentViewer dv = e.Source as DocumentViewer;
        if (dv is not null)
        {
            lastDocCommand = DocumentCommand.FitToWidth;
            dv.FitToWidth();
        }
    }

    #endregion

    /// <summary>
    /// Kept in Resources under the key UIContext rather than in a field, so resource lookups can
    /// find it.
    /// </summary>
    public UIContext UIContext
    {
        get { return Resources["UIContext"] as UIContext; }
        private set { Resources["UIContext"] = value; }
    }

    object IView.DataContext { get => DataContext; set => DataContext = value; }

    private void PART_ContentHost_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => ExitPanMode();

    /// <summary>
    /// Pans only while a drag is active; a move with the left button already released ends the drag
    /// instead.
    /// </summary>
    private void PART_ContentHost_MouseMove(object sender, MouseEventArgs e)
    {
        if (lastDragPoint.HasValue)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                ExitPanMode();
                return;
            }

            scrollViewer.Cursor = closedHandCursor;

            // Positions are taken relative to this control, and the view scrolls against the mouse
            // delta: a drag 10 pixels to the right lowers HorizontalOffset by 10, so the content
            // follows the cursor.
            Point posNow = e.GetPosition(this);
            double dX = posNow.X - lastDragPoint.Value.X;
            double dY = posNow.Y - lastDragPoint.Value.Y;

            lastDragPoint = posNow;

            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - dX);
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - dY);

            e.Handled = true;
        }
    }

    /// <summary>
    /// Starts a drag unless the clicked element's parent shows a hand cursor, which leaves such
    /// elements clickable.
    /// </summary>
    private void PART_ContentHost_MouseDown(object sender, MouseButtonEventArgs e)
    {
        FrameworkElement parent = e.OriginalSource is FrameworkElement source ? source.Parent as FrameworkElement : null;
        if ((parent is null) || (parent.Cursor != Cursors.Hand))
        {
            Point posCursor = e.GetPosition(this);
            Point posInHost = e.GetPosition(scrollViewer);
            if (posInHost.X <= scrollViewer.ViewportWidth && posInHost.Y < scrollViewer.ViewportHeight) // make sure we still can use the scrollbars
            {
                lastDragPoint = posCursor;
                // Capture keeps mouse moves and the button release coming to the scroll viewer
                // even after the cursor leaves it.
                Mouse.Capture(scrollViewer);
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// Clearing lastDragPoint is what stops MouseMove from panning.
    /// </summary>
    private void ExitPanMode()
    {
        scrollViewer.Cursor = openHandCursor;
        scrollViewer.ReleaseMouseCapture();
        lastDragPoint = null;
    }
}
