/*
 * A string flag, the base of the client's flag classes. Every evaluation runs through the flag's
 * freeze context; inside it, a developer override, where one is set and the evaluation uses
 * overrides, takes the place of the value the core evaluates from the configuration.
 */
using System.Collections.Generic;
using Io.Braledex.Rox.Core.Context;
using Io.Braledex.Rox.Core.Entities;
using Io.Braledex.Rox.Core.Roxx;

namespace Io.Braledex.Rox.Client.Flags
{
    public class RoxString : RoxStringBase, IFreezable, IRoxClientFlag
    {
        private readonly FreezeContext freezeContext;
        private FlagOverrides overrides;

        public RoxString(string defaultValue, IEnumerable<string> variations = null, Freeze? freeze = default)
            : this(defaultValue, RoxFlagType.STRING, variations, freeze)
        { }

        protected RoxString(string defaultValue, RoxFlagType flagType, IEnumerable<string> variations, Freeze? freeze)
            : base(defaultValue, flagType, variations)
        {
            freezeContext = new FreezeContext(freeze);
        }

        public string GetValue(IContext context = null)
        {
            return GetStringValue(context, null, null);
        }

        public virtual string PeekCurrentValue()
        {
            return GetStringValue(null, null, new EvaluationContext(false, false, true));
        }

        public virtual string GetOriginalValue()
        {
            return GetStringValue(null, null, new EvaluationContext(false, false, false));
        }

        protected override string GetStringValue(IContext context, string alternativeDefault, EvaluationContext evaluationContext)
        {
            return freezeContext.GetValue(() =>
                (evaluationContext?.UseOverrides ?? true) && overrides != null && overrides.TryGetOverride(Name, out var overrideValue)
                    ? overrideValue
                    : base.GetStringValue(context, alternativeDefault, evaluationContext),
                evaluationContext);
        }

        public void SetFreezeLevel(Freeze freeze) => freezeContext.SetFreezeLevel(freeze);

        public void Unfreeze(Freeze freeze) => freezeContext.Unfreeze(freeze);

        void IRoxClientFlag.SetOverrides(FlagOverrides flagOverrides) => overrides = flagOverrides;
    }
}
