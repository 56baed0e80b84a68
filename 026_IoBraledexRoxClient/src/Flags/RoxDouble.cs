/*
 * A numeric flag that stores its default and variations as strings and converts each evaluation
 * back to a double.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Io.Braledex.Rox.Core.Context;
using Io.Braledex.Rox.Core.Entities;

namespace Io.Braledex.Rox.Client.Flags
{
    public class RoxDouble : RoxString
    {
        public RoxDouble(double defaultValue, Freeze? freeze = default)
            : this(defaultValue, null, freeze) { }

        /// <summary>
        /// Variations are converted one at a time; null variations stay null.
        /// </summary>
        public RoxDouble(double defaultValue, IEnumerable<double> variations, Freeze? freeze = default)
            : base(DoubleToBraledexDouble(defaultValue), RoxFlagType.NUMBER,
                variations?.Select(i => DoubleToBraledexDouble(i)), freeze)
        { }

        public override string PeekCurrentValue()
        {
            // Peeking and GetOriginalValue differ only in the third EvaluationContext argument;
            // both pass no context and convert the double back to its string form for the override
            // views.
            var evaluationContext = new Core.Roxx.EvaluationContext(false, false, true);
            var value = GetDoubleValue(null, null, evaluationContext);
            return DoubleToBraledexDouble(value);
        }

        public override string GetOriginalValue()
        {
            var evaluationContext = new Core.Roxx.EvaluationContext(false, false, false);
            var value = GetDoubleValue(null, null, evaluationContext);
            return DoubleToBraledexDouble(value);
        }

        public double GetValue(IContext context = null)
        {
            return GetDoubleValue(context, null, null);
        }
    }
}
