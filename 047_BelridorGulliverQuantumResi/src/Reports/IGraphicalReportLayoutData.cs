/*
 * The pages of a graphical report (loop layout, shade drive layout, area templates) and the page
 * type chosen for them, as GraphicalReportLayoutData keeps them for one report; the view models,
 * documents and export providers read them through this interface.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    using Belridor.Gulliver.FloorPlan.Drawing.Layers;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;

    /// <summary>
    /// The pages of a graphical report.
    /// </summary>
    public interface IGraphicalReportLayoutData : INotifyPropertyChanged
    {
        ObservableCollection<object> GraphicalLayoutPages { get; }

        FloorPlanReportPageInfo SelectedFloorPlanReportPageInfo { get; }

        ReadOnlyCollection<FloorPlanReportPageInfoItem> FloorPlanReportPageInfoItemList { get; }

        FloorPlanReportPageType SelectedFloorPlanReportPageType { get; set; }

        bool ShowDefaultGraphicsNotice { get; set; }

        void UpdateReportPages();

        void UpdateLayerStateFromPreferences(LayerControlerType layerControlerType);

        void ClearData();
    }
}
