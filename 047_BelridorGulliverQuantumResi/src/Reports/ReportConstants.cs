/*
 * Gathers fixed layout numbers, preference keys, fonts and page sizes shared by report code. Most
 * values are compile-time constants. The spec sheet sizes are properties because some of them
 * depend on the product type, which is read from configuration on each access. The page-size
 * methods forward to UI framework constants.
 */
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Class to represent the static values being used in Report Designer
/// </summary>
public static class ReportConstants
{
    /// <summary>
    /// Page margins, the same on all four sides.
    /// </summary>
    public const uint TopMargin = 48;
    public const uint BottomMargin = 48;
    public const uint LeftMargin = 48;
    public const uint RightMargin = 48;

    /// <summary>
    /// Fixed layout heights; RunningHeightAdjustmentForOneRow and OptimizedFooterHeightAdjustment
    /// are the only negative ones.
    /// </summary>
    public const double RunningHeightAdjustmentForOneRow = -29.0;
    public const double HeaderHeight = 66.0;
    public const double OneRowHeight = 36.0;
    /// <summary>
    /// Added base line width of 2.5. Will have 3 lines(top, base, bottom) in total.
    /// </summary>
    public const double LineHeight = 5;
    public const double FontglyphPaddingForWidth = 1.271;
    //the following VisualTreeHelper.MeasureString() methods cause a slight jitter with row height when used to dynamically calculate the row height
    //hence the value below is hard-coded after ensuring no functional impact by setting this value after testing different device counts from 1 to 200.
    //None of the calls to VisualTreeHelper.MeasureString() changed in any tested scenarios. 
    public const double RowHeightMargin = 0.95;
    public const double ReportTitleHeight = 20;
    public const double OptimizedFooterHeightAdjustment = -90.0 ;
    public const double MarginForNotesSubHeader = 16.0;
    /// <summary>
    /// Group and name strings for stored preferences; editing the text changes which stored setting
    /// is looked up.
    /// </summary>
    public const string ReportCenterPreferenceGroup = "ReportCenterUserOptions";
    public const string ShowDescriptionPreferenceName = "ShowDescriptions";
    public const string VisibleReportPreferenceName = "ShowReportOptions";
    public const string VisibleReportPreferenceNameInReportPackage = "ShowReportOptionsInReportPackage";
    public const string PageSizeTypePreferenceName = "PageSizeTypePreferenceName";
    public const string PrintPageNumbersPreferenceGroup = "PrintPageNumbersUserOptions";
    public const string PrintPageNumbersPreferenceName = "PrintPageNumbersOptions";
    public const string StartingSheetNumberPreferenceGroup = "StartingSheetNumberUserOptions";
    public const string StartingSheetNumberPreferenceName = "StartingSheetNumberOptions";

    //property value used in Load Schedule Reports
    public const double ReportRegularFontSize = 12;
    public const double ReportSectionHeaderFontSize = 14;
    public const double FontSizeForXPWithBranchCircuit = 10;

    public const double ShadeScheduleReportAvilableHeightMargin = 30.05;
    public const double SequenceOfOperationsReportAvailableHeightMargin = 60;

    public const double AvailablePageWidthMargin = 18.14;
    public const double ReportAvilableHeightMargin = 30.5;

    public const string LdIdentifierForSpecSheetDownload = "LD+";

    public const double LoadScheduleReportAvilableHeightMargin = 30.5;
    /// <summary>
    /// Column widths for the load schedule, devices and BOM tables; the emergency column has both a
    /// normal and a wide width.
    /// </summary>
    public const double LoadScheduleReportFixedColumnWidth = 70;
    public const double LoadScheduleReportEmergencyColumnWidth = 75;
    public const double LoadScheduleReportEmergencyColumnWideWidth = 125;

    public const double DevicesReportAvilableHeightMargin = 30.5;
    public const double DevicesReportFixedColumnWidth = 70;
    public const double DevicesReportWideColumnWidth = 80;
    public const double PaddingBetweenTwoLines = 5;
    public const double FooterTableHeight = 28.32;
    public const double DisclaimerHeight = 27.8;

    //properties used in BOM 
    public const double BomControlCategoryColumnWith = 60;
    public const double BomUnitPriceColumnWith = 100;
    public const double BomModelNumberColumnWidth = 180;
    public const double BomQuantityColumnWidth = 80;
    public const double BomTotalCostColumnWidth = 125;

    public const double NoteHeight = 27.8;

    //Integration report Constants
    public const double IntegrationReportAvilableHeightMargin = 30.5;

    //font family used in report data page in paginator.
    public static FontFamily ReportRegularFont = new FontFamily("Arial");

    /// <summary>
    /// Each page-size method returns the matching UI framework constant unchanged.
    /// </summary>
    public static System.Windows.Size GetDPageSize()
    {
        return UIFramework.WpfCore.Constants.D_PAGE_SIZE;
    }

    public static System.Windows.Size GetLandscapePageSize()
    {
        return UIFramework.WpfCore.Constants.LANDSCAPE_PAGE_SIZE;
    }

    public static System.Windows.Size GetPotraitPageSize()
    {
        return UIFramework.WpfCore.Constants.PORTRAIT_PAGE_SIZE;
    }

    #region SpecSheets Constants

    /// <summary>
    /// Read from configuration on every access, so the result follows the current product type: 690
    /// when IsQuantumResiOrRadioRa3 holds, otherwise 643.75.
    /// </summary>
    public static double SpecSheetsCoverContentHeight
    {
        get 
        {             
            return Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType
                .IsQuantumResiOrRadioRa3() ? 690 : 643.75;
        }
    }

    /// <summary>
    /// A fixed width that does not depend on the product type.
    /// </summary>
    public static double SpecSheetsCoverContentWidth
    {
        get 
        {
            return 960;
        }
    }

    public static double SpecSheetsControlCategoryHeaderHeight
    {
        get { return 25; }
    }

    /// <summary>
    /// Depends on the product type in the same way as the cover content height: 203 or 189.58.
    /// </summary>
    public static double SpecSheetsCoverItemHeightWithQrCode
    {
        get 
        {             
            return Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType
                .IsQuantumResiOrRadioRa3() ? 203 : 189.58;
        }
    }

    public static double SpecSheetsCoverItemWidthWithQrCode
    {
        get 
        {
            return 239;
        }
    }

    /// <summary>
    /// 146 or 135.9375, depending on the same product check.
    /// </summary>
    public static double SpecSheetsCoverItemHeight
    {
        get 
        {             
            return Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType
                .IsQuantumResiOrRadioRa3() ? 146 : 135.9375;
        }
    }

    public static double SpecSheetsCoverItemWidth
    {
        get { return 191; }
    }

    #endregion
}
