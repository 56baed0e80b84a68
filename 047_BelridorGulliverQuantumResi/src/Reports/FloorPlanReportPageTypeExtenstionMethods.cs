/*
 * Maps a floor plan report page type to a page size. The one-argument overload only tells AnsiD
 * apart from every other type and ignores orientation. The two-argument overload picks a size per
 * type from UI framework constants, falls back to the portrait size, and swaps width and height
 * for landscape.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

public static class FloorPlanReportPageTypeExtenstionMethods
{
    /// <summary>
    /// AnsiD gets the D page size; every other type, including unlisted ones, gets the landscape
    /// size.
    /// </summary>
    public static Size GetSize(this FloorPlanReportPageType pageType)
    {
        switch (pageType)
        {
            case FloorPlanReportPageType.AnsiD:
                return ReportConstants.GetDPageSize();
            default:
                return ReportConstants.GetLandscapePageSize();
        }
    }

    public static Size GetSize(this FloorPlanReportPageType pageType, DocumentPageOrientation pageOrientation)
    {
        Size pageSize;
        switch (pageType)
        {
            case FloorPlanReportPageType.AnsiE:
                pageSize = UIFramework.WpfCore.Constants.AnsiE_PAGE_SIZE;
                break;
            case FloorPlanReportPageType.ArchD:
                pageSize = UIFramework.WpfCore.Constants.ArchD_PAGE_SIZE;
                break;
            case FloorPlanReportPageType.A3:
                pageSize = UIFramework.WpfCore.Constants.AnsiE_PAGE_SIZE;
                break;
            case FloorPlanReportPageType.AnsiD:
                pageSize = UIFramework.WpfCore.Constants.AnsiD_PAGE_SIZE;
                break;
            case FloorPlanReportPageType.A0:
                pageSize = UIFramework.WpfCore.Constants.A0_PAGE_SIZE;
                break;
            case FloorPlanReportPageType.A1:
                pageSize = UIFramework.WpfCore.Constants.A1_PAGE_SIZE;
                break;
            case FloorPlanReportPageType.A4:
                pageSize = UIFramework.WpfCore.Constants.A4_PAGE_SIZE;
                break;
            case FloorPlanReportPageType.Letter:
                pageSize = UIFramework.WpfCore.Constants.Letter_PAGE_SIZE;
                break;
            // Unlisted types, including any enum value not named above, fall back to the portrait
            // size.
            default:
                pageSize = ReportConstants.GetPotraitPageSize();
                break;
        }

        // Landscape swaps the two sides, so 816 × 1056 becomes 1056 × 816; any other orientation
        // keeps the size as listed.
        if(pageOrientation == DocumentPageOrientation.Landscape)
            pageSize = new System.Windows.Size(pageSize.Height, pageSize.Width);
        
        return pageSize;
    }
}
