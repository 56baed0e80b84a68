using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.DomainObjects.OneLine;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;
using Xunit;

namespace Belridor.Gulliver.OneLineDrawLibrary.Tests;

public class OneLineDrawTests
{
    /// <summary>
    /// A page as a caller hands it to the export (058's own page model holds WPF points for its line
    /// reduction, so it is not made here): a CAD model with its page number.
    /// </summary>
    private sealed record Page(object Model, int PageNumber, MeasurementUnit DXFDrawingUnit) : IDxfPageModel;

    /// <summary>A model as the composers leave it: a frame block of the given size inserted at the origin, with its title.</summary>
    private static DxfModel Frame(double width, double height, string title)
    {
        DxfModel model = new(DxfVersion.Dxf21);
        model.Header.InsUnits = MeasurementUnit.Imperial.GetDXFDrawingUnit();
        DxfBlock frame = new("Frame");
        frame.Entities.Add(new DxfPolyline2D(new[] { new Point2D(0, 0), new Point2D(width, 0), new Point2D(width, height), new Point2D(0, height) }) { Closed = true });
        model.Blocks.Add(frame);
        model.Entities.Add(new DxfInsert(frame, new Point3D(0, 0, 0)));
        model.Entities.Add(new DxfMText(title, new Point3D(1, height - 1, 0), 0.25));
        return model;
    }

    /// <summary>
    /// The page-by-page DXF export: each page is written to its own file in the folder, named by the caller
    /// for its page number (counted from 1), in inches, with its blocks and entities.
    /// </summary>
    [Fact]
    public void DxfExportWritesEachPageToTheFileNamedForIt()
    {
        string folder = Directory.CreateTempSubdirectory("oneline-tests").FullName;
        IDxfDraw draw = DxfDrawFactory.GetInstance();
        List<IDxfPageModel> pages = new() { new Page(Frame(34, 22, "Riser 1"), 0, MeasurementUnit.Imperial), new Page(Frame(11, 8.5, "Riser 2"), 0, MeasurementUnit.Imperial) };

        draw.ExportDxf(pages, folder, page => $"Riser-{page}");

        DxfModel second = DxfReader.Read(Path.Combine(folder, "Riser-2.dxf"));
        Assert.Equal(DrawingUnits.Inches, second.Header.InsUnits);
        Assert.Equal("Riser 2", second.Entities.OfType<DxfMText>().Single().Text);
        DxfPolyline2D outline = (DxfPolyline2D)second.Entities.OfType<DxfInsert>().Single().Block.Entities.Single();
        Assert.Equal((11.0, 8.5), (outline.Vertices[2].X, outline.Vertices[2].Y));
        Assert.True(File.Exists(Path.Combine(folder, "Riser-1.dxf")));
    }

    /// <summary>A catalog key that the catalog does not hold gives no model and no block names.</summary>
    [Fact]
    public void UnknownCatalogKeyGivesNoModel()
    {
        Assert.Null(((CadLIBDxfDraw)DxfDrawFactory.GetInstance()).ReadModel("Default", "NoSuchCatalog"));
        Assert.Empty(DxfDrawFactory.GetInstance().GetAllBlockNames("Default", "NoSuchCatalog"));
    }
    /// <summary>
    /// The riser report's device labels (as 047's riser data creator sets them from the riser options): each
    /// label layer is drawn only when its option is set, the part number in red, quantity and faceplate never,
    /// and name and location are combined only when both are shown.
    /// </summary>
    [Fact]
    public void RiserOptionsTurnTheDeviceLabelLayersOnAndOff()
    {
        DeviceDecoratorStyle style = DeviceDecoratorStyle.GetStyleForRiserOptions(
            PreferenceEnumerations.RiserReportOptions.ShowDeviceModelNumber | PreferenceEnumerations.RiserReportOptions.ShowDeviceName | PreferenceEnumerations.RiserReportOptions.ShowDeviceFunction);

        Assert.Equal((true, true, false, false, true), (style.ModelNumberStyle.IsEnabled, style.NameStyle.IsEnabled, style.LocationStyle.IsEnabled, style.DescriptionStyle.IsEnabled, style.FunctionStyle.IsEnabled));
        Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 0).ToArgb(), style.ModelNumberStyle.LayerColor.Value.ToArgb());
        Assert.False(style.QuantityStyle.IsEnabled || style.FaceplateStyle.IsEnabled || style.ShouldCombineNameAndLocation);
        Assert.True(DeviceDecoratorStyle.GetStyleForRiserOptions(PreferenceEnumerations.RiserReportOptions.All).ShouldCombineNameAndLocation);
    }

    /// <summary>
    /// The one-line grid that the grid makers fill and the page breakers read: eight fixed rows, and columns grown in
    /// whole steps of 12 to take an item past the end, the earlier items kept; a row past the eighth is no cell and
    /// an item put there is refused.
    /// </summary>
    [Fact]
    public void OneLineGridGrowsItsColumnsAndRefusesANinthRow()
    {
        Grid grid = new(GridType.Fixed8RowInfiniteColumn);
        IOneLineItem key = new OneLineInformationItem(OneLineItemType.SubsystemKey);
        IOneLineItem note = new OneLineInformationItem(OneLineItemType.ContactClosureNote);

        grid.AddItemInCellContent(key, 0, 2);
        grid.AddItemInCellContent(note, 7, 40);

        Assert.Equal((8, 48), (grid.NumberOfRows, grid.NumberOfColums));
        Assert.Same(key, grid.GetFirstOrDefaultOneLineItem(0, 2));
        Assert.Same(note, grid.GetFirstOrDefaultOneLineItem(7, 40));
        Assert.Equal((40, 7), (grid.IndexOfLastUsedColumn, grid.IndexOfLastUsedRow));
        Assert.False(grid.IsCellValid(8, 0));
        Assert.Throws<IndexOutOfRangeException>(() => grid.AddItemInCellContent(note, 8, 0));
    }
}
