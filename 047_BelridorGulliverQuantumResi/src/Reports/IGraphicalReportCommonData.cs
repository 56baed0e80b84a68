/*
 * The state one graphical report shares between its pieces: the selected page, the pages before
 * and after it in a report package, and the layout mode (GraphicalReportCommonData).
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.ComponentModel;

    using Belridor.Gulliver.DomainObjects;

    /// <summary>
    /// The state shared by the pieces of one graphical report.
    /// </summary>
    public interface IGraphicalReportCommonData : INotifyPropertyChanged
    {
        object SelectedPage { get; set; }

        GraphicalSheet SelectedGraphicalFloorPlan { get; }

        int PagesBefore { get; set; }

        int PagesAfter { get; set; }

        bool IsPartOfReportPackage { get; set; }

        LoopLayoutMode LayoutMode { get; set; }
    }
}
