/*
 * A row of the bill of materials' category tree that the user checks, drags and drops: a model
 * number (BOMReportModelNumberItem) or a category group (BOMReportCategoryItemGroup); Type says
 * which.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.ComponentModel;

    /// <summary>
    /// A row of the bill of materials' category tree.
    /// </summary>
    public interface IBOMReportItem : INotifyPropertyChanged
    {
        bool? IsChecked { get; set; }

        string Name { get; }

        BOMReportType Type { get; }

        bool IsSpecSheetUnavailable { get; }

        bool IsValidProductInOQT { get; }
    }
}
