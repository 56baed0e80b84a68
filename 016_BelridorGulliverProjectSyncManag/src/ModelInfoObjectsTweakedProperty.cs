/*
 * A tweaked property whose value is the id of a model info object of type T. It carries a lookup
 * function, and IsTweakedPropertyValid uses that function to check that an updated id still
 * resolves to an object.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Tweak property for the model info objects
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [BelridorLogging]
    public class ModelInfoObjectsTweakedProperty<T> : TweakedProperty
        where T : ModelInfoObjectBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Member Variables 
        /// <summary>
        /// Function to Fetch the ModelInfoObject
        /// </summary>
        private Func<uint, T> Fetch;    
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of <see cref="ModelInfoObjectsTweakedProperty{T}"/> class.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="tweakType">Type of the tweak.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public ModelInfoObjectsTweakedProperty(Func<uint, T> function, TweakType tweakType, object oldValue, object newValue): base(tweakType, oldValue, newValue)
        {
            this.Fetch = function;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelInfoObjectsTweakedProperty{T}"/> class.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="tweakType">Type of the tweak.</param>
        protected ModelInfoObjectsTweakedProperty(Func<uint, T> function, TweakType tweakType) : base(tweakType)
        {
            this.Fetch = function;
        }
        #endregion
        #region Mock Object Tweaks validation
        /// <summary>
        /// Determines whether [is tweaked property valid].
        /// </summary>
        /// <returns></returns>
        internal bool IsTweakedPropertyValid()
        {
            // Only updated properties are checked; a property in any other state counts as valid.
            var isValid = false;
            if (this.IsUpdated)
            {
                // NewValue is converted with Convert.ToUInt32, so a value of 12 or "12" looks up
                // id 12, while a negative or non-numeric value throws instead of returning false.
                // A null NewValue, or a lookup that finds nothing, makes the property invalid.
                if (this.NewValue != null && Fetch(Convert.ToUInt32(this.NewValue)) != null)
                {
                    isValid = true;
                }
                else
                {
                    // The log entry names the model info type and the rejected value, so the
                    // invalid tweak can be traced.
                    Log.LogInformation("{TypeName} invalid {Value}", typeof(T).Name, this.NewValue);
                }
            }
            else
            {
                isValid = true;
            }

            return isValid;
        }
        #endregion
    }
}
