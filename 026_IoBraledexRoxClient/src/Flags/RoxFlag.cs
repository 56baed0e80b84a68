/*
 * A boolean flag whose only variations are the false and true string values, with helpers that run
 * an action depending on the flag's state.
 */
using System;
using System.Collections.Generic;
using Io.Braledex.Rox.Core.Context;
using Io.Braledex.Rox.Core.Entities;
using Io.Braledex.Rox.Core.Roxx;

namespace Io.Braledex.Rox.Client.Flags
{
    public class RoxFlag : RoxString
    {
        /// <summary>
        /// With no default given, the flag is off.
        /// </summary>
        public RoxFlag(Freeze? freeze = default) : this(false, freeze) { }

        public RoxFlag(bool defaultValue, Freeze? freeze = default)
            : base(BooleanToBraledexBoolean(defaultValue), RoxFlagType.BOOL, new List<string>() { FLAG_FALSE_VALUE, FLAG_TRUE_VALUE }, freeze)
        { }

        public bool IsEnabled(IContext context = null)
        {
            return GetBooleanValue(context);
        }

        /// <summary>
        /// Each call evaluates the flag once, and the action runs synchronously only when the
        /// result matches.
        /// </summary>
        public void Enabled(IContext context, Action action)
        {
            if (IsEnabled(context))
            {
                action();
            }
        }

        public void Disabled(IContext context, Action action)
        {
            if (!IsEnabled(context))
            {
                action();
            }
        }

        public override string PeekCurrentValue()
        {
            // As in RoxDouble, peeking and GetOriginalValue differ only in the third
            // EvaluationContext argument, and the boolean result is turned back into its string
            // form.
            var evaluationContext = new EvaluationContext(false, false, true);
            var value = GetBooleanValue(null, null, evaluationContext);
            return BooleanToBraledexBoolean(value);
        }

        public override string GetOriginalValue()
        {
            var evaluationContext = new EvaluationContext(false, false, false);
            var value = GetBooleanValue(null, null, evaluationContext);
            return BooleanToBraledexBoolean(value);
        }
    }
}
