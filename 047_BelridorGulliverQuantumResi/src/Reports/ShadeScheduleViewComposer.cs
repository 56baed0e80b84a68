/*
 * Wires the shade schedule screen. The base container composer gets the report view model and the
 * report composer, the parameters composer is placed in "ReportParameterRegion", and both the
 * inner report composer and this composer take the name "ShadeScheduleReportView".
 */
namespace Belridor.Gulliver.QuantumResi.Reports;

using System.Windows;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Unity;

public class ShadeScheduleViewComposer : ReportContainerViewComposer
{
    #region Constructors

    public ShadeScheduleViewComposer(
        ShadeScheduleReportViewModel shadeScheduleViewModel,
        ViewComposer<ShadeScheduleReportParametersViewModel, ShadeScheduleReportParametersView> shadeSchedulerReportParametersViewComposer,
        ReportViewComposer reportViewComposer) : base(shadeScheduleViewModel, reportViewComposer)
    {
        base.AddViewComposerToRegion("ReportParameterRegion", [shadeSchedulerReportParametersViewComposer]);
        reportViewComposer.ViewName = "ShadeScheduleReportView";
        this.ViewName = "ShadeScheduleReportView";
    }
    #endregion
}
