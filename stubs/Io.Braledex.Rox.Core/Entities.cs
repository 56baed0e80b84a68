/*
 * Stand-in for the feature-flag SDK core: the flag entity that the client's flag classes derive
 * from. A flag evaluates against the configuration of the core that registered it; a flag that no
 * core registered, or that the configuration does not name, gives its default value.
 */
using System.Globalization;
using Io.Braledex.Rox.Core.Context;
using Io.Braledex.Rox.Core.Roxx;

namespace Io.Braledex.Rox.Core.Entities
{
    public enum RoxFlagType
    {
        STRING,
        BOOL,
        NUMBER
    }

    /// <summary>A class whose public flag properties are registered under one namespace.</summary>
    public interface IRoxContainer { }

    public interface IEntitiesProvider
    {
        RoxStringBase CreateFlag(bool defaultValue);
        RoxStringBase CreateInt(int defaultValue, IEnumerable<int> variations);
        RoxStringBase CreateDouble(double defaultValue, IEnumerable<double> variations);
        RoxStringBase CreateVariant(string defaultValue, IEnumerable<string> variations);
    }

    public abstract class RoxStringBase
    {
        public const string FLAG_TRUE_VALUE = "true";
        public const string FLAG_FALSE_VALUE = "false";

        protected RoxStringBase(string defaultValue, RoxFlagType flagType, IEnumerable<string> variations)
        {
            DefaultValue = defaultValue;
            FlagType = flagType;
            Variations = variations?.ToList() ?? new List<string>();
        }

        /// <summary>The full name, namespace and property name joined by a dot; set on registration.</summary>
        public string Name { get; internal set; }
        public string DefaultValue { get; }
        public RoxFlagType FlagType { get; }
        public IReadOnlyList<string> Variations { get; }

        internal Core Core { get; set; }

        /// <summary>
        /// Evaluates the flag. <paramref name="alternativeDefault"/>, when given, replaces the
        /// default for this evaluation.
        /// </summary>
        protected virtual string GetStringValue(IContext context, string alternativeDefault, EvaluationContext evaluationContext)
        {
            var value = Core?.Evaluate(this, context) ?? alternativeDefault ?? DefaultValue;
            if (evaluationContext?.ShouldRaiseImpression ?? true)
            {
                Core?.RaiseImpression(this, value);
            }
            return value;
        }

        protected bool GetBooleanValue(IContext context, string alternativeDefault = null, EvaluationContext evaluationContext = null)
            => GetStringValue(context, alternativeDefault, evaluationContext) == FLAG_TRUE_VALUE;

        protected double GetDoubleValue(IContext context, string alternativeDefault, EvaluationContext evaluationContext)
        {
            var value = GetStringValue(context, alternativeDefault, evaluationContext);
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result)
                ? result
                : double.Parse(DefaultValue, CultureInfo.InvariantCulture);
        }

        public static string BooleanToBraledexBoolean(bool value) => value ? FLAG_TRUE_VALUE : FLAG_FALSE_VALUE;

        public static string DoubleToBraledexDouble(double value) => value.ToString(CultureInfo.InvariantCulture);

        /// <summary>Whether a configured value fits this flag's kind.</summary>
        internal bool Accepts(string value) => FlagType switch
        {
            RoxFlagType.BOOL => value == FLAG_TRUE_VALUE || value == FLAG_FALSE_VALUE,
            RoxFlagType.NUMBER => double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _),
            _ => value != null
        };
    }
}
