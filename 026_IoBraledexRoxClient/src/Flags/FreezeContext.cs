/*
 * Caches a flag's evaluated value according to its freeze level and releases it on matching
 * unfreeze requests. A flag created without an explicit level follows the level the freeze manager
 * pushes, while one created with a level keeps that level. GetValue calls the evaluation function
 * only when the value is not frozen.
 */
using System;
using Io.Braledex.Rox.Core.Roxx;

namespace Io.Braledex.Rox.Client.Flags
{
    /// <summary>
    /// Freeze context for flags.
    /// </summary>
    class FreezeContext : IFreezable
    {
        public Freeze FreezeType { get; private set; } = Freeze.None;
        private readonly bool _isUsingDefaultFreeze;

        private bool _isFrozen;
        private string _freezeValue;

        public FreezeContext(Freeze? freeze = default)
        {
            if (freeze.HasValue)
            {
                FreezeType = freeze.Value;
            }
            else
            {
                _isUsingDefaultFreeze = true;
            }
        }

        public void SetFreezeLevel(Freeze freeze)
        {
            if (!_isUsingDefaultFreeze)
                return;

            FreezeType = freeze;
        }

        public void Unfreeze(Freeze freeze)
        {
            // Levels are compared by enum order: a request thaws the value when its level is at or
            // below the flag's own level.
            if (freeze <= FreezeType)
            {
                _isFrozen = false;
            }
        }

        /// <summary>
        /// Evaluates value.
        /// </summary>
        /// <param name="func">The function to evaluate flags value.</param>
        /// <param name="evaluationContext">Evaluation context if present.</param>
        /// <returns>The evaluated flag value.</returns>
        public string GetValue(Func<string> func, EvaluationContext evaluationContext)
        {
            if (FreezeType == Freeze.None)
            {
                return func();
            }

            if (!_isFrozen)
            {
                // With no context the value freezes; a context that declines freezing still stores
                // the fresh value but leaves the flag unfrozen, so the next call evaluates again.
                var shouldFreeze = (evaluationContext?.ShouldFreeze ?? true);

                if (shouldFreeze)
                {
                    _isFrozen = true;
                }

                _freezeValue = func();
            }

            return _freezeValue;
        }
    }
}
