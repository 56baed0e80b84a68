/*
 * Marks a property with the WhereUsedScopeType it contributes when the where-used tree of a
 * ProjectPart is worked out. At most one such attribute is allowed per property.
 */
using System;


namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Attribute applied to properties that partcipate in determination of 
    /// where used tree of a ProjectPart
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class WhereUsedScopeTypeAttribute : Attribute
    {
        WhereUsedScopeType scopeType;

        /// <summary>
        /// Constructor intializes scopeType to specified value
        /// </summary>
        /// <param name="scope"></param>
        public WhereUsedScopeTypeAttribute(WhereUsedScopeType scope)
        {
            // The scope is fixed at construction, and ScopeType exposes it read-only, so it cannot
            // change after the attribute is applied.
            scopeType = scope;
        }

        /// <summary>
        /// The scopeType of this attribute
        /// </summary>
        public WhereUsedScopeType ScopeType
        {
            get
            {
                return scopeType;
            }
        }
    }
}
