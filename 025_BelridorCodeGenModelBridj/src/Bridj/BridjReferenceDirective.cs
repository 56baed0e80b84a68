/*
 * Handles a section directive by parsing its argument as a resource reference and registering that
 * reference on the resource. The constructor flag sets whether the reference is added as an
 * include.
 */
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj;

/// <summary>
/// A section directive implementation for 'include' and 'reference'.  This adds the specified resource to the dependency set (include) or the used resource set (reference).
/// </summary>
/// <param name="directive">
/// The directive that's being handled; either "include" or "reference".
/// </param>
/// <param name="isInclude">
/// True if the handler applies `include` to import the contents of the scope, or False if the handler applies `use` to apply the contents and group name context of the scope.
/// </param>
public class BridjReferenceDirective(string directive, bool isInclude) : IBridjDirectiveHandler
{
    /// <summary>
    /// Exposes the directive word this handler was created with.
    /// </summary>
    public string Directive { get; } = directive;
    public bool IsInclude { get; } = isInclude;

    public void ApplyDirective(BridjResourceBase resource, string arg, JsonElement content)
    {
        // An empty or null argument throws before any parsing, so no reference is registered.
        ArgumentException.ThrowIfNullOrEmpty(arg);
        var resourceRef = BridjResourceReference.Parse(resource, arg);
        // IsInclude is passed through unchanged, so one class serves both directive kinds.
        resource.AddReference(resourceRef, IsInclude);
    }
}
