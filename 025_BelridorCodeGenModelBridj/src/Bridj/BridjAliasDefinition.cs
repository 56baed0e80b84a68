/*
 * Holds an alias name, its single record type and its target resources.
 */
using System.Collections.Immutable;

namespace Belridor.CodeGen.ModelBridj.Bridj;

public record BridjAliasDefinition(string Alias, string RecordTypeName, ImmutableArray<BridjResourceReference> TargetResources);
