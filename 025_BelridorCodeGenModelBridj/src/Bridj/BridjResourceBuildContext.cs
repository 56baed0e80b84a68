/*
 * Build context for a single resource, chained to its parent context. The builder and macro
 * context come from the parent. The folder and file contexts resolve to the nearest context,
 * itself included, whose resource has that level. The resource prefix accumulates dotted names
 * down the chain.
 */


namespace Belridor.CodeGen.ModelBridj.Bridj;

public class BridjResourceBuildContext : BridjBuildContext
{
    private readonly BridjResource resource;

    public BridjResourceBuildContext(BridjBuildContext parentContext, BridjResource resource)
    {
        this.ParentContext = parentContext;
        this.resource = resource;
    }

    public override BridjBuildContext ParentContext { get; }

    public override BridjBuilder Builder => this.ParentContext.Builder;

    public override BridjResource Resource => this.resource;

    /// <summary>
    /// Walks up until a folder-based resource is found.
    /// </summary>
    public override BridjBuildContext FolderContext => this.Resource.IsFolderBase ? this : this.ParentContext.FolderContext;

    public override BridjBuildContext FileContext => this.Resource.IsFileBase ? this : this.ParentContext.FileContext;

    public override BridjMacroBuildContext ContainingMacroContext => this.ParentContext.ContainingMacroContext;

    /// <summary>
    /// Appends this resource's name and a dot; a parent prefix "a." and resource "b" give "a.b.".
    /// </summary>
    public override string ResourcePrefix => this.ParentContext.ResourcePrefix + this.Resource.ResourceName + ".";
}
