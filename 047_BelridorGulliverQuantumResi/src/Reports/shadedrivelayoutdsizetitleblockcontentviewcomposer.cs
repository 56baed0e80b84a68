/*
 * Assembles the D-size title-block content page from a title-block view model plus child composers
 * placed into named regions. The regular composer sets a view name and fills two regions: the
 * drawing region and the legend region. The export composer fills only the legend region, using
 * the export legend view model.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Handles composition/representation of ShadeDriveLayoutDSizeTitleBlockContentView view
/// </summary>
public class ShadeDriveLayoutDSizeTitleBlockContentViewComposer : CompositeViewComposer<ShadeDriveLayoutDSizeTitleBlockContentView>
{
    /// <summary>
    /// The title-block view model goes to the base composer; the two child composers are then
    /// attached by region name, drawing first and legend second.
    /// </summary>
    public ShadeDriveLayoutDSizeTitleBlockContentViewComposer(ShadeDriveLayoutTitleBlockViewModel titleBlockViewModel, ViewComposer<ShadeDriveLayoutRCPViewModel, ShadeDriveLayoutRCPView> rcpViewComposer, ViewComposer<ShadeDriveLayoutLegendViewModel, ShadeDriveLayoutLegendView> legendViewComposer)
        : base(titleBlockViewModel)
    {
        ViewName = "ShadeDriveLayoutDSizeTitleBlockContentView";
        AddViewComposerToRegion("LoopLayoutRCPRegion", rcpViewComposer);
        AddViewComposerToRegion("LoopLayoutLegendRegion", legendViewComposer);
    }
}

/// <summary>
/// ViewComposer for ShadeDriveLayoutDSizeTitleBlockContentView used specifically for Export project reports
/// </summary>
public class ShadeDriveLayoutDSizeTitleBlockContentViewComposerForExport : CompositeViewComposer<ShadeDriveLayoutDSizeTitleBlockContentView>
{
    /// <summary>
    /// Takes the export variants of the title-block and legend view models, attaches no drawing
    /// composer and sets no ViewName.
    /// </summary>
    public ShadeDriveLayoutDSizeTitleBlockContentViewComposerForExport(ShadeDriveLayoutTitleBlockViewModelForExport titleBlockViewModel, ViewComposer<ShadeDriveLayoutLegendViewModelForExport, ShadeDriveLayoutLegendView> legendViewComposer)
        : base(titleBlockViewModel)
    {
        AddViewComposerToRegion("LoopLayoutLegendRegion", legendViewComposer);
    }
}
