/*
 * Builds a bordered legend panel with general notes docked at the top and a project information
 * block docked at the bottom. Each block is composed as a DXF page component, measured on a
 * throwaway page model, then composed again and shifted so its minimum corner sits at the origin
 * before being turned into a WPF canvas. The view registers a callback under id 1 so DXF export
 * can ask where the legend sits on the report page. The parent page must be known before the
 * content is built, because the project block uses its page number.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection;

public class PoELegendView : ContentControl, IPoEView
{
    /// <summary>
    /// Holds both blocks; OnRender frames this panel, so CreateContent must assign it before the
    /// first render.
    /// </summary>
    private DockPanel innerPanel;
    private IPoEPageData parent;

    /// <summary>
    /// Initializes a new instance of the <see cref="PoELegendView"/> class.
    /// Constructor.
    /// </summary>
    /// <param name="legendData">The legend Data.</param>
    public PoELegendView(IPoELegendData legendData)
    {
        DataContext = legendData;
        // Stored before CreateContent runs, because GetProjectInformation reads parent.PageNumber.
        parent = legendData.ParentPage;
        CreateContent();
        // The callback measures ActualWidth and ActualHeight, so the data it returns only means
        // something once layout has run.
        Singleton<PoEReportCommonData>.Instance.RegisterDrawingDataForDxfExport(1u, GetDrawingData);
    }

    /// <summary>
    /// Calculates the bounds.
    /// </summary>
    /// <param name="composer">The composer.</param>
    /// <returns>The Bounds.</returns>
    public Bounds CalculateBounds(Func<DxfNoteArgs, IDxfPageComponent> composer)
    {
        // Composes the note onto a throwaway page model only to measure it; the bounds come back
        // in model units and that model is not used again.
        IDxfDraw dxfDraw = DxfDrawFactory.GetInstance();
        IDxfPageModel tmpPageModel = dxfDraw.CreatePageModel();
        dxfDraw.AddPageComponentToPage(tmpPageModel, composer(new DxfNoteArgs(tmpPageModel, PoEConstants.NoteHeader)));
        return dxfDraw.GetBoundsOfContentsOfPage(tmpPageModel);
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        // A frozen pen cannot be modified, and WPF can then share it freely while rendering.
        Pen borderPen = new Pen(new SolidColorBrush(Colors.Black), 1);
        borderPen.Freeze();
        // The frame follows innerPanel's offset and size inside this control rather than the
        // control's own edges.
        drawingContext.DrawRectangle(null, borderPen, new Rect(innerPanel.TranslatePoint(new Point(0, 0), this), new Size(innerPanel.ActualWidth, innerPanel.ActualHeight)));
        base.OnRender(drawingContext);
    }

    private PoEDrawingData GetDrawingData()
    {
        UIElement reportPageView = UtilityFunctions.FindParent<Reports.PoEConnection.PoEReportView.PoEReportPageView>(this);
        // Gives the legend's rectangle in the coordinates of the enclosing PoEReportPageView.
        return new PoEDrawingData(new Rect(UtilityFunctions.TranslatedPoint(this, new Point(), reportPageView), new Size(ActualWidth, ActualHeight)));
    }

    private void CreateContent()
    {
        innerPanel = new DockPanel();
        var generalNotes = GetGeneralNotes();
        DockPanel.SetDock(generalNotes, Dock.Top);
        innerPanel.Children.Add(generalNotes);
        var projectInfo = GetProjectInformation();
        // The project block is the last child, so DockPanel's default fill gives it the leftover
        // height; Bottom alignment pins its drawing to the lower edge.
        projectInfo.VerticalAlignment = VerticalAlignment.Bottom;
        DockPanel.SetDock(projectInfo, Dock.Bottom);
        innerPanel.Children.Add(projectInfo);
        Content = innerPanel;
    }

    private FrameworkElement GetGeneralNotes()
    {
        PoEGeneralNotesComposer poeGeneralNotesComposer = new PoEGeneralNotesComposer();
        return GetContent(poeGeneralNotesComposer.ComposeComponent);
    }

    private FrameworkElement GetProjectInformation()
    {
        ProjectInformationComposer projectInformationComposer = new ProjectInformationComposer();
        IDxfDraw dxfDraw = DxfDrawFactory.GetInstance();
        // Inside a report package, the package start number is added to the page's own number: a
        // start of 10 and page 3 give 13.
        int pageNumber = Singleton<PoEReportCommonData>.Instance.IsPartOfReportPackage
                            ? Singleton<PoEReportCommonData>.Instance.ReportPackageStartPageNumber + parent.PageNumber
                            : parent.PageNumber;
        bool isPartOfReportPackage = Singleton<PoEReportCommonData>.Instance.IsPartOfReportPackage;
        IDxfPageModel tmpPageModel = dxfDraw.CreatePageModel();
        dxfDraw.AddPageComponentToPage(tmpPageModel,
            projectInformationComposer.ComposeComponent(tmpPageModel, pageNumber, Singleton<PoEReportCommonData>.Instance.ReportPageCount, isPartOfReportPackage));

        Bounds tmpPageModelBounds = dxfDraw.GetBoundsOfContentsOfPage(tmpPageModel);
        // The negated minimum corner is the shift that moves the drawing to the origin: MinX 4 and
        // MinY -2 give an insertion point of (-4, 2).
        Point relativePoint = new Point(-tmpPageModelBounds.MinX, -tmpPageModelBounds.MinY);
        // A new page model and a freshly composed component receive the shifted insertion, and the
        // canvas is cut to the first pass's bounds.
        tmpPageModel = dxfDraw.CreatePageModel();
        IDxfPageComponent component =
            projectInformationComposer.ComposeComponent(tmpPageModel, pageNumber, Singleton<PoEReportCommonData>.Instance.ReportPageCount, isPartOfReportPackage);

        dxfDraw.InsertComponentInPageModel(component, tmpPageModel, relativePoint);
        return dxfDraw.GetCanvasFromDxfModel(tmpPageModel, 96, tmpPageModelBounds);
    }

    private FrameworkElement GetContent(Func<DxfNoteArgs, IDxfPageComponent> compositionFunction)
    {
        Bounds bounds = CalculateBounds(compositionFunction);

        // Follows the same two-pass pattern as the project block: measure first, then insert a new
        // component shifted by the negated minimum corner.
        Point relativePoint = new Point(-bounds.MinX, -bounds.MinY);
        IDxfPageModel pageModel = DxfDrawFactory.GetInstance().CreatePageModel();
        IDxfPageComponent pageComponent = compositionFunction(new DxfNoteArgs(pageModel, PoEConstants.NoteHeader));

        DxfDrawFactory.GetInstance().InsertComponentInPageModel(pageComponent, pageModel, relativePoint);
        return DxfDrawFactory.GetInstance().GetCanvasFromDxfModel(pageModel, 96, bounds);
    }
}
