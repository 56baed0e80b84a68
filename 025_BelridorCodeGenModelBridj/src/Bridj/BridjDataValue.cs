/*
 * Holds the resolved results of field expressions, which are either a constant SQL value or a
 * reference to a record by type name and key. A reference may sit under several resource prefixes.
 * ToSql returns a constant directly, while a reference asks the processor to resolve it under each
 * prefix and requires exactly one hit.
 */
using System.Collections.Immutable;

namespace Belridor.CodeGen.ModelBridj.Bridj
{
  public abstract record BridjDataValue
  {
    public record ConstantValue(Sql.SqlValue Value) : BridjDataValue
    {
      public override Sql.SqlValue ToSql(IBridjDataValueProcessor context) => Value;
    }

    public record ReferenceDataValue(ImmutableArray<string> Prefixes, string TypeName, string Key, string AliasName = null) : BridjDataValue
    {
      public override Sql.SqlValue ToSql(IBridjDataValueProcessor context)
      {
        List<(string prefix, Sql.SqlValue value)> values = [];

        // For an alias with prefixes A and B where only B holds the key, the list gets one entry
        // and B's value is returned; hits under both prefixes are reported as ambiguous.
        foreach (var prefix in Prefixes)
        {
          if (context.TryResolveReference(prefix, TypeName, Key, out var r))
          {
            values.Add((prefix, r));
          }
        }

        return values.Count switch
        {
          0 => throw context.Output.ReportFatalError($"Could not resolve {this}"),
          1 => values[0].Item2,
          _ => throw context.Output.ReportFatalError($"Could not resolve ${AliasName}.{Key}: ambiguous between {String.Join(", ", values.Select(r => "(" + r.prefix + TypeName + ")"))}"),
        };
      }

      public override string ToString()
      {
        // With the single prefix "/x.", type Things, key k and no alias, this yields
        // "$/x.Things.k".
        if (Prefixes is [var p])
        {
          return AliasName is null ? $"${p}{TypeName}.{Key}" : $"${AliasName}.{Key} in {p}{TypeName}";
        }
        else
        {
          return $"${AliasName}.{Key} in [{String.Join(", ", Prefixes.Select(p => "\"" + p.TrimEnd('.') + "\""))}].{TypeName}";
        }
      }
    }

    public static ConstantValue Constant(Sql.SqlValue value) => new(value);
    public static ReferenceDataValue Reference(string prefix, string typeName, string key) => new([prefix], typeName, key);
    public static ReferenceDataValue AliasReference(string aliasName, IEnumerable<string> prefixes, string typeName, string key) => new([.. prefixes], typeName, key, aliasName);

    public abstract Sql.SqlValue ToSql(IBridjDataValueProcessor context);
  }
}
