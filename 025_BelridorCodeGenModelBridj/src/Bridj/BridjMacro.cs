/*
 * Represents a macro declared inside a resource. The macro is itself a Macro-level resource, but
 * it takes its root, folder and file scope and its inherited resources from the defining resource.
 * As a record definition it accepts any field name as an untyped value field. As a record builder
 * it builds each instance in its own BridjMacroBuildContext.
 */
using System.Collections.Generic;
using System.Text.Json;
using static Belridor.CodeGen.ModelBridj.Integration.JsonExtra;

namespace Belridor.CodeGen.ModelBridj.Bridj;

public class BridjMacro(BridjResourceBase definingResource, string name, JsonElement value) : BridjResourceBase(BridjResourceLevel.Macro, definingResource.SourcePath, value), IBridjRecordDefinition, IBridjRecordBuilder
{
    public BridjResourceBase DefiningResource { get; } = definingResource;

    /// <summary>
    /// $plural is required, and its string is used without a null check to name instances in
    /// diagnostics and resource prefixes.
    /// </summary>
    public string NamePlural { get; } = value.GetRequiredProperty("$plural").GetString()!;

    public override BridjResourceRoot RootResource => DefiningResource.RootResource;

    public override BridjResourceBase FolderResource => DefiningResource.FolderResource;

    public override BridjResourceBase FileResource => DefiningResource.FileResource;

    public override BridjResourceReference ResourceReference => BridjResourceReference.ContainingMacro(this);

    public override BridjMacro ContainingMacro => this;

    public override IEnumerable<BridjResourceBase> GetInheritedResources()
    {
        return DefiningResource.GetScopeResources();
    }

    /// <summary>
    /// Every name is accepted, and each call creates a new untyped BridjField.
    /// </summary>
    public BridjField GetField(BridjExpressionContext context, string fieldName)
    {
        return BridjField.Create(fieldName);
    }

    public void BuildRecord(BridjBuildContext context, bool isTopLevel, string recordKey, BridjRecordValue recordValue)
    {
        EnsureContentLoadingComplete();
        BridjMacroBuildContext mcontext = new(context, this, recordKey, recordValue);
        context.Output.ReportDiagnosticInfo($"Building {NamePlural} macro instance {recordKey} in {context.ResourcePrefix}");
        mcontext.Build();
    }

    public void BuildFinished(BridjBuilder builder) { }
}
