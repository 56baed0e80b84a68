using System.Collections.ObjectModel;
using System.Reflection;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Reports: a template-based report's data comes from the runtime report writers when its function row says RuntimeReport.
/// </summary>
[Collection("Configured")]
public class RuntimeReportSourceTests
{
    /// <summary>A row of the reference table's report functions, as sel_ReportFunctionInfo gives it: a type, a source, no parameters.</summary>
    private sealed class ReportFunctionRow(ReportFunctionType functionType, ReportSourceType sourceType) : ReportFunctionInfo
    {
        public override ReportFunctionType FunctionType => functionType;
        public override ReportSourceType ReportSourceType => sourceType;
        public override ReadOnlyCollection<ReportFunctionParameterInfo> ReportFunctionParameters => new List<ReportFunctionParameterInfo>().AsReadOnly();
    }

    /// <summary>
    /// A template as the project's database read builds it (LoadAllObjectsFromDB): its function row and its
    /// parameter list, held as the ReportFunction setter holds them, without a project to mark dirty.
    /// </summary>
    private static ReportTemplate StoredTemplate(ReportFunctionInfo reportFunction)
    {
        const BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
        var template = (ReportTemplate)Activator.CreateInstance(typeof(ReportTemplate), nonPublic: true)!;
        typeof(ReportTemplate).GetField("reportFunction", field)!.SetValue(template, new ReferenceLazyLoad<uint, ReferenceInfoObjectType, ReportFunctionInfo>(reportFunction));
        typeof(ReportTemplate).GetField("parameterList", field)!.SetValue(template, new ReportTemplateParameterValueList(template, "parameterList"));
        return template;
    }

    /// <summary>
    /// A RuntimeReport row passes the writers' source check (a function no writer builds gives no tables);
    /// a row of another source is refused before any writer runs.
    /// </summary>
    [Fact]
    public void ARuntimeReportRowReachesTheWritersAndAnotherSourceIsRefused()
    {
        var runtimeTemplate = StoredTemplate(new ReportFunctionRow(ReportFunctionType.Unknown, ReportSourceType.RuntimeReport));
        var serverTemplate = StoredTemplate(new ReportFunctionRow(ReportFunctionType.LoadSchedule, ReportSourceType.QuantumServerReport));

        Assert.Null(RuntimeReportManager.GetReport(runtimeTemplate));
        Assert.Throws<BelridorException>(() => RuntimeReportManager.GetReport(serverTemplate));
    }
}
