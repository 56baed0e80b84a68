/*
 * A control category of the bill of materials with the model numbers under it
 * (BOMReportCategoryItemGroup): the rows the report keeps for it, and its children as they are
 * added, removed and reordered.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.Generic;

    using Belridor.Gulliver.DomainObjects.Reports;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure.Utilities;

    /// <summary>
    /// A control category of the bill of materials.
    /// </summary>
    public interface IBOMReportItemGroup : IBOMReportItem
    {
        ReportControlCategoryTypeOptions Category { get; }

        SortableObservableCollection<IBOMReportItem> ChildReportItems { get; }

        List<T> FilterReportData<T>(List<T> reportItems) where T : IReportItem;

        void AddReportItem(IBOMReportItem reportItem);

        void RemoveReportItem(IBOMReportItem reportItem);

        void CleanUp();
    }
}
