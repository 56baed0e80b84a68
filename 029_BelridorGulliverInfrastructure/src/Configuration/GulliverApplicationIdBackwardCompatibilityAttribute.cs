/*
 * Attribute placed on a GulliverApplicationId member to give one fixed id.
 * GetBackwardCompatibleGulliverApplicationId returns that id for every old database version,
 * bypassing the version-specific map.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    /// <summary>
    /// Allowed only on fields, and at most once each, matching the enum members whose fields the
    /// extension methods read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class GulliverApplicationIdBackwardCompatibilityAttribute : Attribute
    {
        #region Properties
        public int BackwardCompatibleGulliverApplicationId { get; private set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="GulliverApplicationIdBackwardCompatibilityAttribute"/> class.
        /// </summary>
        /// <param name="backwardCompatibleGulliverApplicationId">The backward compatible application id.</param>
        public GulliverApplicationIdBackwardCompatibilityAttribute(int backwardCompatibleGulliverApplicationId)
        {
            this.BackwardCompatibleGulliverApplicationId = backwardCompatibleGulliverApplicationId;
        }
        #endregion
    }
}
