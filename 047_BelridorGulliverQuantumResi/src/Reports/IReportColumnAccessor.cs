/*
 * A column of a report table: its header, the value and look of each cell, and its width and
 * spans. ReportColumnAccessor holds the defaults; the writers and ReportFlowDocument read columns
 * through this interface.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// A column of a report table.
    /// </summary>
    public interface IReportColumnAccessor
    {
        bool IsWrapText { get; set; }

        string Name { get; }

        string MergedHeaderName { get; }

        bool IsNextColumnMerged { get; }

        string Style { get; }

        double FontSize { get; set; }

        bool HideColumnInCsv { get; }

        object GetValue(object parameter);

        GridLength GetColumnWidth(object parameter = null);

        int GetColumnSpan(object parameter);

        int GetRowSpan(object parameter);

        int GetRowSpan(object parameter, bool firstRow);

        Thickness Margin(object parameter);

        Thickness BorderThickness(object parameter);

        double GetMinimumCellHeight();

        TextAlignment GetTextAlignment();

        bool GetIfColumnHeaderRequired();

        bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy);

        string GetTextColor(object parameter);

        bool IsBoldText(object parameter);
    }
}
