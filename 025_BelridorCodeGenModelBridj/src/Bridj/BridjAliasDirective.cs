/*
 * Handles the alias directive. The argument names the alias, and the JSON content gives one target
 * string or an array of them. The targets are validated, parsed and stored on the resource as one
 * alias definition.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj;

internal class BridjAliasDirective : IBridjDirectiveHandler
{
    public string Directive => "alias";

    public void ApplyDirective(BridjResourceBase resource, string arg, JsonElement content)
    {
        ArgumentNullException.ThrowIfNull(arg, nameof(arg));

        var alias = content switch
            {
                { ValueKind: JsonValueKind.String } => this.CreateAlias(resource, arg, [content.GetString()!]),
                { ValueKind: JsonValueKind.Array } => this.CreateAlias(resource,
                    arg,
                    content.EnumerateArray().Select(v => v.GetString()!).ToList()
                ),
                _ => throw resource.Output.ReportFatalError($"Alias target for {arg} must be a string or array: {content}")
            };

        resource.AddAlias(alias);
    }

    BridjAliasDefinition CreateAlias(
        BridjResourceBase resource,
        string alias,
        List<string> targets
    )
    {
        // An empty JSON array ends up here and is rejected.
        if (targets.Count == 0)
        {
            throw resource.Output.ReportFatalError("Alias target for " + alias + " cannot be empty");
        }

        // Each target must be non-empty and begin with '.' or '/' before it is parsed.
        if (targets.Exists(t => t.Length == 0 || (t[0] != '.' && t[0] != '/')))
        {
            throw resource.Output.ReportFatalError("Alias target for " + alias + " must start with '.' or '/'");
        }

        var parsed = targets.Select(t => BridjResourceReference.ParseWithType(resource, t)).ToList();
        var types = parsed.Select(pt => pt.Expression).Distinct().ToList();

        // Mixed types are fatal: ./a of type X with /b of type Y fails, while two targets of type
        // X give one alias of type X.
        if (types.Count != 1)
        {
            throw resource.Output.ReportFatalError("All targets for " + alias + " must refer to the same record type");
        }

        var refs = parsed.Select(pt => pt.Reference);

        // The array fresh from ToArray is wrapped as an ImmutableArray without a further copy.
        return new BridjAliasDefinition(alias, types.Single(), ImmutableCollectionsMarshal.AsImmutableArray(refs.ToArray()));
    }
}
