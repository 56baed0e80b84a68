/*
 * Places a resource inside its parent, and most of its context comes from walking up the parent
 * chain. Root, macro and reference lookups reach the root through Parent. The folder and file
 * lookups stop at the nearest ancestor, or this resource itself, that is flagged as a folder or
 * file base. Inherited resources depend on whether this resource is a file base.
 */
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj;

/// <summary>
/// Represents a resource nested within a parent resource.
/// </summary>
public class BridjResource : BridjResourceBase
{
    /// <summary>
    /// The parent resource, can be the root or another BridjResource.  The
    /// reference will run from the RootResource through multiple parents and children
    /// to this instance.
    /// </summary>
    public BridjResourceBase Parent { get; }

    /// <summary>
    /// The name of this resource within its parent.  This should be unique within its own context (parent).
    /// </summary>
    public string ResourceName { get; }
    
    public override BridjResourceRoot RootResource => Parent.RootResource;
    /// <summary>
    /// Resolves to this resource itself when it is flagged as a folder base, and otherwise to the
    /// parent's folder resource.
    /// </summary>
    public override BridjResourceBase FolderResource => (IsFolderBase) ? this : Parent.FolderResource;
    public override BridjResourceBase FileResource => (IsFileBase) ? this : Parent.FileResource;
    public override BridjMacro ContainingMacro => Parent.ContainingMacro;

    /// <summary>
    /// Built from the root down: each level appends its own name with Child. For example, a
    /// resource named b inside a inside the root gives root.Child(a).Child(b).
    /// </summary>
    public override BridjResourceReference ResourceReference => Parent.ResourceReference.Child(ResourceName);

    public override IEnumerable<BridjResourceBase> GetInheritedResources()
    {
        // Implement the 'inherited' visibility mode - a resource inherits from its parent.
        // This is the fallback behavior for non-file resources; file resources restrict
        // this to only contain references which were not marked 'private'.
        if (!IsFileBase)
            return Parent.GetScopeResources();
        else
            return [.. Parent.GetPublishedResources(), .. Parent.GetInheritedResources()];
    }
    

    public BridjResource(BridjResourceBase parent, BridjResourceLevel level, string sourcePath, string resourceName, JsonElement? sourceJson = null) : base(level, sourcePath, sourceJson)
    {
        Parent = parent;
        ResourceName = resourceName;
    }
}
