/*
 * Turns field values from JSON into expression trees and resolves them to data values for one
 * record. A string that does not start with "$" is a literal. Otherwise the character after "$"
 * picks the form: a letter for an alias, "$" to escape a leading dollar, "*" for the record key,
 * "=" for a same-as field, "/", ".", "~." or "@." for a reference, and "@" alone for a macro
 * parameter. Reference and alias keys are parsed again recursively.
 */
using Belridor.CodeGen.ModelBridj.Sql;
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj
{
  public abstract class BridjExpression : BridjExpressionBase<BridjDataValue>
  {
    /// <summary>
    /// Only constant results count as strings: a null raw value becomes the empty string, and a
    /// reference raises a fatal error.
    /// </summary>
    public string ResolveAsString(BridjEvaluationContext context)
    {
      if (Resolve(context) is BridjDataValue.ConstantValue cv)
      {
        return cv.Value.ToRawString() ?? "";
      }
      else
      {
        throw context.Output.ReportFatalError($"Expression component {this} does not resolve to a string");
      }
    }

    /// <summary>
    /// JSON strings go through the expression parser, other kinds must convert to a SQL literal,
    /// and anything else is fatal.
    /// </summary>
    internal static BridjExpression FromJson(BridjExpressionContext context, JsonElement element) =>
      element.ValueKind == JsonValueKind.String ? Parse(context, element.GetString())
      : SqlValue.TryGetFromJson(element, out var jsonLiteral) ? Literal(jsonLiteral)
      : throw context.Output.ReportFatalError($"Invalid json literal {element}");

    internal static BridjExpression Parse(BridjExpressionContext context, string expr)
    {
      if (!expr.StartsWith('$')) return Literal(expr);
      // A bare "$" has no form character and is rejected.
      if (expr.Length == 1) throw InvalidExpression(context, expr);

      // Arms are tried in order, so "$@.X.k" is a reference while "$@p" is macro parameter p.
      // "$$x" becomes the literal "$x", "$=f" copies field f, and "$*" must stand alone.
      var e = expr[1] switch
      {
        >= 'a' and <= 'z' or >= 'A' and <= 'Z' => ParseAlias(context, expr),
        '$' => Literal(expr[1..]),
        '*' when expr.Length == 2 => RecordKey(),
        '=' when expr.Length > 2 => SameAs(expr[2..]),
        '/' when expr.Length > 2 => ParseReference(context, expr),
        '.' when expr.Length > 2 => ParseReference(context, expr),
        '~' when expr.Length > 3 && expr[2] == '.' => ParseReference(context, expr),
        '@' when expr.Length > 3 && expr[2] == '.' => ParseReference(context, expr),
        '@' when expr.Length > 2 => MacroParam(context.ContainingMacro, expr[2..]),
        _ => throw InvalidExpression(context, expr),
      };

      return e;
    }

    internal static BridjExpression ParseReference(BridjExpressionContext context, string expr)
    {
      // The key follows the last dot, so it cannot contain a dot itself: "$/a/Things.$*" gives key
      // expression "$*" and resource text "/a/Things".
      var dotPos = expr.LastIndexOf('.');
      if (dotPos < 0) throw InvalidExpression(context, expr);

      var fieldExpression = Parse(context, expr[(dotPos + 1)..]);

      var (resourceReference, resourceType) = BridjResourceReference.ParseWithType(context, expr[1..dotPos]);

      return Reference(resourceReference, resourceType, fieldExpression);
    }

    internal static BridjExpression ParseAlias(BridjExpressionContext context, string expr)
    {
      var parts = expr[1..].Split('.');
      // Exactly two parts with a non-empty key are required. "$color.red" gives alias color with
      // the literal key red, while "$a.b.c" and "$color." are invalid.
      if (parts is not [var alias, { Length: > 0 } key])
      {
        throw InvalidExpression(context, expr);
      }

      return AliasValue(alias, Parse(context, key));
    }

    /// <summary>
    /// Always throws; the exception return type lets callers use it inside throw expressions.
    /// </summary>
    internal static BridjException InvalidExpression(BridjExpressionContext context, string expr) =>
      throw context.Output.ReportFatalError($"Invalid expression {expr}");

    internal static LiteralExpression Literal(SqlValue val) => new(val);
    internal static RecordKeyExpression RecordKey() => new();
    /// <summary>
    /// Resolves the current record reference in the parent context, which gives a nested record a
    /// link back to the record that contains it.
    /// </summary>
    internal static ContainingRecordRelativeExpression ContainingRecordReference() => new(new CurrentRecordReferenceExpression());
    internal static SameAsExpression SameAs(string field) => new(field);
    internal static ReferenceExpression Reference(BridjResourceReference resourceReference, string recordTypeName, BridjExpression keyExpression) => new(resourceReference, recordTypeName, keyExpression);
    internal static MacroParamExpression MacroParam(BridjMacro macro, string paramName) => new(macro, paramName);
    internal static AliasExpression AliasValue(string enumType, BridjExpression valueExpression) => new(enumType, valueExpression);

    internal class LiteralExpression(SqlValue val) : BridjExpression
    {
      public SqlValue Value { get; } = val;

      public override BridjDataValue Resolve(BridjEvaluationContext context) => BridjDataValue.Constant(Value);
      public override string ToString() => Value.ToString();
    }

    internal class RecordKeyExpression : BridjExpression
    {
      public override BridjDataValue Resolve(BridjEvaluationContext context) => BridjDataValue.Constant(context.RecordKey);
    }

    internal class CurrentRecordReferenceExpression : BridjExpression
    {
      public override BridjDataValue Resolve(BridjEvaluationContext context) => context.CurrentRecordReference;
    }

    internal class ContainingRecordRelativeExpression(
      BridjExpression innerExpression) : BridjExpression
    {
      public BridjExpression InnerExpression { get; } = innerExpression;

      public override BridjDataValue Resolve(BridjEvaluationContext context)
      {
        // Valid only inside a nested evaluation context; any other context fails the cast with
        // InvalidCastException.
        var parentContext = ((BridjNestedEvaluationContext)context).ParentContext;
        return InnerExpression.Resolve(parentContext);
      }
    }

    internal class SameAsExpression(string field) : BridjExpression
    {
      public string Field { get; } = field;

      /// <summary>
      /// The other field's expression is resolved again in this context each time, not read from a
      /// stored result.
      /// </summary>
      public override BridjDataValue Resolve(BridjEvaluationContext context) => context.ResolveField<BridjDataValue>(Field);
    }

    internal class ReferenceExpression(BridjResourceReference resourceReference, string recordTypeName, BridjExpression keyExpression) : BridjExpression
    {
      public BridjResourceReference ResourceReference { get; } = resourceReference;
      public string RecordTypeName { get; } = recordTypeName;
      public BridjExpression KeyExpression { get; } = keyExpression;

      public override BridjDataValue Resolve(BridjEvaluationContext context)
      {
        // The key must resolve to a constant, and the result names a single prefix, so ToSql never
        // finds it ambiguous.
        var resourcePrefix = ResourceReference.ResolvePath(context);
        var recordKey = KeyExpression.ResolveAsString(context);
        return BridjDataValue.Reference(resourcePrefix, RecordTypeName, recordKey);
      }
    }

    internal class MacroParamExpression(BridjMacro macro, string paramName) : BridjExpression
    {
      public BridjMacro Macro { get; } = macro;
      public string ParamName { get; } = paramName;

      /// <summary>
      /// Reads the parameter by name from the containing macro's record; at the root build context
      /// this throws InvalidOperationException.
      /// </summary>
      public override BridjDataValue Resolve(BridjEvaluationContext context) => context.ContainingMacroContext.Record.Get<BridjDataValue>(ParamName);
    }

    internal class AliasExpression(string alias, BridjExpression valueExpression) : BridjExpression
    {
      public string Alias { get; } = alias;
      public BridjExpression ValueExpression { get; } = valueExpression;

      public override BridjDataValue Resolve(BridjEvaluationContext context)
      {
        var aliasDefinition = context.BuildContext.Resource.GetAlias(Alias);
        // The lazy prefix sequence is materialized by AliasReference. Ambiguity among the target
        // resources is only detected later, when the reference is turned into SQL.
        var prefixes = aliasDefinition.TargetResources.Select(r => r.ResolvePath(context));
        var key = ValueExpression.ResolveAsString(context);
        return BridjDataValue.AliasReference(Alias, prefixes, aliasDefinition.RecordTypeName, key);
      }
    }
  }
}
