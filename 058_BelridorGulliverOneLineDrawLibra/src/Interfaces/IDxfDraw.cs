/*
 * Declares the drawing service the layout code calls to build pages and get them out as DXF. Page
 * models are created empty or loaded from a block catalog. Components such as blocks, block
 * references, images, tables and custom shapes are fetched, drawn into and inserted at points on a
 * page. Finished pages are exported to DXF files, or turned into WPF canvases and paths or GDI+
 * drawings for display. Pages and components travel as IDxfPageModel and IDxfPageComponent, whose
 * Model and Component are untyped objects, so callers see the CAD model directly only through
 * AddLayerToDXF. The service is disposable, so a caller that creates one should dispose it after
 * its last draw or export.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using WW.Cad.Model;
using WW.Cad.Model.Tables;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Rectangle = System.Drawing.Rectangle;
using Color = System.Drawing.Color;

namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces
{
    /// <summary>
    /// Overloads are grouped by target: an IDxfPageModel argument draws onto a page, an
    /// IDxfPageComponent argument draws into a block. The layer comes from an optional DxfLayerInfo
    /// or layer name.
    /// </summary>
    public interface IDxfDraw : IDisposable
    {
        void Repair(IDxfPageModel pageModel);

        void SetLayerState(IDxfPageModel pageModel, string layerName, bool isEnabled);

        void ExportDxf(IDxfPageModel model, string path);

        void ExportDxf(IDxfPageModel model, string path, Size vPortSize);

        /// <summary>
        /// getFileNameForPage maps a page index to the file name used for that page, so one call
        /// covers every page in the list.
        /// </summary>
        void ExportDxf(IList<IDxfPageModel> model, string path, Func<int, string> getFileNameForPage);

        /// <summary>
        /// Uses the same per-page naming callback plus ExportParameters; progressCallback is
        /// optional and defaults to null.
        /// </summary>
        void ExportMergedDxf(IList<IDxfPageModel> modelList, string path, Func<int, string> getFileNameForPage, ExportParameters exportParameters, Action<ProgressEventArgs> progressCallback = null);

        /// <summary>
        /// The three block hatch helpers fill a shape inside pageComponent with a
        /// System.Drawing.Color, and layerName is optional.
        /// </summary>
        void AddCircleHatchToBlock(IDxfPageModel model, IDxfPageComponent pageComponent, double radius, Point centre, Color color, string layerName = null);

        void AddRectangleHatchToBlock(IDxfPageModel model, IDxfPageComponent pageComponent, double length, double width, double clippingAngle, DxfBlockBasepointPositon originPosition, Point startingPosition, Color color, string layerName = null);

        void AddSectorHatchToBlock(IDxfPageModel model, IDxfPageComponent pageComponent, double radius, double startAngle, double endAngle, Point startingPosition, Color color, string layerName = null);

        /// <summary>
        /// Unlike the block hatches, this takes a System.Windows.Media.Color, so a caller holding a
        /// System.Drawing.Color must convert it first.
        /// </summary>
        void DrawPolygonHatch(IDxfPageModel model, IList<Point> points, System.Windows.Media.Color color, DxfLayerInfo dxfLayerInfo = null);

        /// <summary>
        /// Looks a block up by catalog key and block name, and carries the text placeholders with
        /// it.
        /// </summary>
        IDxfPageComponent GetDxfBlock(string catalogKey, string blockName, IDxfPageModel model, IList<OneLineTextReplacementPlaceHolder> textPlaceholders, DxfLayerInfo dxfLayerInfo = null, IDxfConfigurationProvider dxfConfiguration = null);

        /// <summary>
        /// Does the same lookup driven by a ReportBlockInfo; here dxfLayerInfo has no default and
        /// must be passed, even as null.
        /// </summary>
        IDxfPageComponent GetDxfBlock(ReportBlockInfo blockInfo, IDxfPageModel model, IList<OneLineTextReplacementPlaceHolder> textPlaceholders, DxfLayerInfo dxfLayerInfo = null, IDxfConfigurationProvider dxfConfiguration = null);
        
        /// <summary>
        /// pageNumber and addMultipleModels match the arguments that IPageComposer.ComposePage
        /// takes.
        /// </summary>
        IDxfPageModel GetDxfPageModel(string catalogKey, string pageBlockKey, IList<OneLineTextReplacementPlaceHolder> textPlaceholders, int pageNumber, bool addMultipleModels);

        void InsertComponentInPageModel(IDxfPageComponent componentToInsert, IDxfPageModel pageModel, Point insertionPoint);

        /// <summary>
        /// rotationAngle is nullable, so null means no angle is given, which differs from an
        /// explicit 0.
        /// </summary>
        void InsertComponentInPageModel(IDxfPageComponent componentToInsert, IDxfPageModel pageModel, Point insertionPoint, string layerName = null, double? rotationAngle = null, ScaleFactor scaleFactor = null);

        void InsertComponentInPageModel(IDxfPageComponent componentToInsert, IDxfPageModel pageModel, Point insertionPoint, string layerName, double? rotationAngle, ScaleFactor scaleFactor,IDictionary<string, string> attributeMapping);
        
        /// <summary>
        /// Direction is from sourcePageModel into targetPageModel.
        /// </summary>
        void InsertPageModelEntitiesInPageModel(IDxfPageModel sourcePageModel, IDxfPageModel targetPageModel);
        
        /// <summary>
        /// The parameter named iDictionary is a list of text placeholders, not a dictionary.
        /// </summary>
        void InsertBlock(IDxfPageModel model, string catalogKey, string blockName, Point point, IList<OneLineTextReplacementPlaceHolder> iDictionary);

        void InsertBlock(IDxfPageModel model, string catalogKey, string blockName, Point point, IList<OneLineTextReplacementPlaceHolder> iDictionary, ScaleFactor scaleFactor, DxfLayerInfo dxfLayerInfo = null);
        
        /// <summary>
        /// LineType here is Report.LineType, so only Solid or Dashed.
        /// </summary>
        void DrawLines(ReadOnlyCollection<Point> points, IDxfPageModel pageModel, LineType connectionLineType);
        
        /// <summary>
        /// lineColor is nullable, so a caller can pass null instead of a colour.
        /// </summary>
        void DrawLines(ReadOnlyCollection<Point> points, IDxfPageModel pageModel, DxfLayerInfo dxfLayerInfo, Color? lineColor = null);
        
        void DrawLines(ReadOnlyCollection<Point> points, IDxfPageComponent pageComponent, LineType connectionLineType);

        void DrawLines(ReadOnlyCollection<Point> points, IDxfPageComponent pageComponent, DxfLayerInfo layerInfo);
        
        void DrawRectangle(Rect rectangle, IDxfPageModel pageModel, LineType lineType, DxfLayerInfo dxfLayerInfo = null);

        /// <summary>
        /// params lengths lets callers pass any number of extra doubles after the layer info,
        /// including none.
        /// </summary>
        void DrawRectangle(Rect rectangle, IDxfPageModel pageModel, LineType lineType, DxfLayerInfo dxfLayerInfo, params double[] lengths);

        /// <summary>
        /// The DrawText overloads add options step by step: font only, then attachment point, then
        /// rotation. The height-and-width variants also give the text size explicitly.
        /// </summary>
        void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font);

        void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font, DxfAttachmentPoint attachmentPoint);

        void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font, DxfAttachmentPoint attachmentPoint, double rotationAngle);
        
        void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font, double textHeight, double textWidth = double.NaN);

        void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font, double textHeight, double textWidth, DxfAttachmentPoint attachmentPoint);

        void DrawText(string text, IDxfPageModel pageModel, Point insertionPoint, Font font, double textHeight, double textWidth, DxfAttachmentPoint attachmentPoint, double rotationAngle);
        
        void DrawText(string text, IDxfPageComponent pageComponent, Point insertionPoint, Font font, double textHeight, double textWidth = double.NaN);
        
        void DrawTable(IBelridorTable belridorTable, IDxfPageModel model, Point insertionPoint, double tableWidth, TableStyle tableStyle);

        void DrawTable(IBelridorTable belridorTable, IDxfPageModel model, Point insertionPoint, double tableWidth, TableStyle tableStyle, string layer);

        /// <summary>
        /// tableSize returns the drawn table's size through an out argument; GetBoundsOfDxfTable
        /// takes the same table, width and style for measuring.
        /// </summary>
        void DrawTable(IBelridorTable belridorTable, IDxfPageModel pageModel, Point insertionPoint, double tableWidth, TableStyle tableStyle, string layer, out Size tableSize);

        void DrawAreaTemplateLabelShape(IDxfPageModel pageModel, Point insertionPoint, ControlCustomImageType shapeType, Rect AreaTemplateLabelShapeBounds, string label, string color, Font font, double labelHeight, ScaleFactor scaleFactor = null);

        void InsertComponentInComponent(IDxfPageComponent componentToInsert, IDxfPageComponent baseComponent, Point insertionPoint, ScaleFactor scaleFactor = null);

        IList<Path> CreatePathsFromModel(IDxfPageModel pageModel);

        /// <summary>
        /// Renders a page model onto a WPF Canvas at canvasDPI within the given bounds.
        /// </summary>
        Canvas GetCanvasFromDxfModel(IDxfPageModel dxfPageModel, double canvasDPI, Bounds bounds);
        
        Canvas GetCanvasFromBlock(string catalogKey, string blockName, IList<OneLineTextReplacementPlaceHolder> textPlaceholders, ScaleFactor scaleFactor, double canvasDPI, DxfLayerInfo dxfLayerInfo);

        IList<Path> CreatePathsFromComponent(IDxfPageComponent pageCOmponent);

        /// <summary>
        /// Draws the page with GDI+ into graphics, sized by the client rectangle.
        /// </summary>
        void DrawGdiGraphics(Graphics graphics, IDxfPageModel pageModel, Rectangle clientSize);

        IDxfPageModel CreatePageModel();

        /// <summary>
        /// The parameterless overload leaves the drawing unit to the implementation; this one fixes
        /// it, and IDxfPageModel.DXFDrawingUnit exposes it.
        /// </summary>
        IDxfPageModel CreatePageModel(MeasurementUnit drawingUnit);

        void AddPageComponentToPage(IDxfPageModel page, IDxfPageComponent pageComponent, ScaleFactor scaleFactor = null);

        /// <summary>
        /// Get bounds
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        Bounds GetBoundsOfContentsOfPage(IDxfPageModel page);

        /// <summary>
        /// Get bounds of text
        /// </summary>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        Bounds GetBoundsOfText(string text, Font font);

        /// <summary>
        /// Measures text at an explicit height and width, the same pair the matching DrawText
        /// overloads take.
        /// </summary>
        Bounds GetBoundsOfText(string text, Font font, double textHeight, double textWidth = double.NaN);

        Bounds GetBoundsOfDxfTable(IBelridorTable table, double tableWidth, TableStyle tableStyle);

        IDxfPageComponent GetContainerDxfPageComponent(string blockName, IDxfPageModel pageModel, bool isBlockReference = false);

        /// <summary>
        /// useDummyBlock defaults to true and blockNameInReport to null, so a call with only model
        /// and blockInfo takes both defaults.
        /// </summary>
        IDxfPageComponent GetDxfBlockReference(IDxfPageModel model, ReportBlockInfo blockInfo, string blockNameInReport = null, bool useDummyBlock = true, IDxfConfigurationProvider dxfConfiguration = null);

        Bounds GetBoundsOfDxfBlock(string catalogKey, string blockName, ScaleFactor scaleFactor = null, IDxfConfigurationProvider dxfConfiguration = null);

        Bounds GetBoundsOfDxfBlock(ReportBlockInfo blockInfo, ScaleFactor scaleFactor = null, IDxfConfigurationProvider dxfConfiguration = null);

        Bounds GetBoundsOfDxfBlock(IDxfPageComponent pageComponent, ScaleFactor scaleFactor = null);

        IDxfPageComponent GetDxfImageBlockReference(string imagePath, IDxfPageModel pageModel, string blockName, Size size, Size? defaultPixelSize);

        /// <summary>
        /// Returns points keyed by name; AppendSubComponentPointData takes the same kind of
        /// dictionary to add sub-component points to.
        /// </summary>
        IDictionary<string, Point> ReadBlockPointData(IDxfPageComponent blockComponent);

        void AppendSubComponentPointData(IDxfPageComponent blockComponent, IDictionary<string, Point> attributeData);

        void CleanUp();

        void InsertImageExternalReference(string imagePath, IDxfPageModel pageModel, Size size, Size? defaultPixelSize, string layerName = null);

        /// <summary>
        /// Moves the base point to a named position, which is Unknown by default; the next overload
        /// takes an explicit point instead.
        /// </summary>
        void ChangeBlockBasePoint(IDxfPageComponent pageComponent, DxfBlockBasepointPositon blockBasePosition = DxfBlockBasepointPositon.Unknown);

        void ChangeBlockBasePoint(IDxfPageComponent pageComponent, Point newBasePoint);

        IList<string> GetAllBlockNames(string groupName, string catalogKey);

        string GetCatalogLookupKey(ReportBlockInfo blockInfo);

        /// <summary>
        /// Returns content as text wrapped to fit maxWidth at the given font and text height.
        /// </summary>
        string GenerateWrapText(string content, double maxWidth, Font font, double textHeight);

        IDxfPageComponent GetCustomBlock(List<List<Point>> lines, IDxfPageModel pageModel, ReportBlockInfo blockInfo);

        IDxfPageComponent GetCustomBlock(IDxfPageModel pageModel, IControlCustomImageParam customControlParam, string customBlockName, double customBlockTextHeight, Font font);

        IDxfPageComponent GetBelridorTableBlock(IBelridorTable belridorTable, IDxfPageModel pageModel, double tableWidth, TableStyle tableStyle);

        /// <summary>
        /// Colours are passed as strings, not Color values, and the fill colour of
        /// GetRectangularBlock is passed the same way.
        /// </summary>
        IDxfPageComponent GetTwoConcentricCircleBlock(IDxfPageModel pageModel, double width, string innerCircleFillColor, 
            double borderWidth, string outerCircleFillColor, string shadeDriveBlockName);

        IDxfPageComponent GetRectangularBlock(IDxfPageModel pageModel, Rect couplerRectangle, string fillColor, string shadeCouplerBlockName);

        /// <summary>
        /// This is the only member that takes a CadLib DxfModel directly instead of the untyped
        /// page model wrapper, and it returns a DxfLayer.
        /// </summary>
        DxfLayer AddLayerToDXF(DxfModel targetModel, DxfLayerInfo dxfLayerInfo);
    }
}
