/*
 * Assembles the letter-size floor-plan content page from a title-block view model and child
 * composers placed into named regions. The regular composer sets a view name and fills two
 * regions: the drawing region and the legend region. The export composer fills only the legend
 * region, using the export title-block and legend view models.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Handles composition/representation of ShadeDriveLayoutLetterSizeFloorPlanContentView view
/// </summary>
public class ShadeDriveLayoutLetterSizeFloorPlanContentViewComposer : CompositeViewComposer<ShadeDriveLayoutLetterSizeFloorPlanContentView>
{
    /// <summary>
    /// The title-block view model goes to the base composer; the drawing and legend composers are
    /// then attached by region name, in that order.
    /// </summary>
    public ShadeDriveLayoutLetterSizeFloorPlanContentViewComposer(ShadeDriveLayoutTitleBlockViewModel titleBlockViewModel, ViewComposer<ShadeDriveLayoutRCPViewModel, ShadeDriveLayoutRCPView> rcpViewComposer, ViewComposer<ShadeDriveLayoutLegendViewModel, ShadeDriveLayoutLegendView> legendViewComposer)
        : base(titleBlockViewModel)
    {
        ViewName = "ShadeDriveLayoutLetterSizeFloorPlanContentView";
        AddViewComposerToRegion("LoopLayoutRCPRegion", rcpViewComposer);
        AddViewComposerToRegion("LoopLayoutLegendRegion", legendViewComposer);
    }
}

/// <summary>
/// ViewComposer for ShadeDriveLayoutLetterSizeFloorPlanContentView used specifically for Export project reports
/// </summary>
public class ShadeDriveLayoutLetterSizeFloorPlanContentViewComposerForExport : CompositeViewComposer<ShadeDriveLayoutLetterSizeFloorPlanContentView>
{
    /// <summary>
    /// Attaches no drawing composer and sets no ViewName, so only the legend region is filled for
    /// export.
    /// </summary>
    public ShadeDriveLayoutLetterSizeFloorPlanContentViewComposerForExport(ShadeDriveLayoutTitleBlockViewModelForExport titleBlockViewModel, ViewComposer<ShadeDriveLayoutLegendViewModelForExport, ShadeDriveLayoutLegendView> legendViewComposer)
        : base(titleBlockViewModel)
    {
        AddViewComposerToRegion("LoopLayoutLegendRegion", legendViewComposer);
    }
}
