/*
 * Rejects a new value for a colour swatch template property when a colour-change ChromaZone uses
 * that swatch in a preset and the zone's load type rejects the value as a CCT colour. It loads
 * every ChromaZone into the cache, then walks the colour-change zones and their preset
 * assignments. The swatch is matched by Id.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// ValidateColorSwatchTemplateRangeWithAssignedZone
    /// </summary>
    internal class ValidateColorSwatchTemplateRangeWithAssignedZone : PreValidationBusinessRuleBase
    {
        #region Constructors
        /// <summary>
        /// Private; instances come only from Create.
        /// </summary>
        private ValidateColorSwatchTemplateRangeWithAssignedZone(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }
        #endregion

        #region Methods

        #region Create
        /// <summary>
        /// Create a new instance of this business rule.
        /// </summary>
        public static ValidateColorSwatchTemplateRangeWithAssignedZone Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ValidateColorSwatchTemplateRangeWithAssignedZone(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        #region ValidateRule (FOR PROPERTY)

        /// <summary>
        /// Validates ValidateColorSwatchTemplateRange.
        /// </summary>
        /// <param name="target">The target ColorSwatchTemplate object to validate.</param>
        /// <param name="propertyValue">The new value about to be assigned to property.</param>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Loads all ChromaZone objects first, so the cache query below sees the whole project
            // and not only the zones loaded so far.
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.ChromaZone);
            // Only zones with ControlType ColorChange are inspected; other chroma zones never
            // cause a failure.
            foreach (ChromaZone chromaZone in Cache.GetCache().GetAll(ObjectType.ChromaZone).OfType<ChromaZone>().Where(z => z.ControlType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.ColorChange))
            {
                foreach (PresetAssignment presetAssignment in chromaZone.GetAllPresetAssignments())
                {
                    AssignmentCommandParameter parameter = presetAssignment.GetAssignmentCommandParameter(Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ColorSwatch);
                    // The swatch is found by comparing the ColorSwatch parameter's value with the
                    // target's Id. propertyValue is unboxed to int, so it must hold a boxed int.
                    // The first zone that rejects the value ends the search with false; if none
                    // does, the value is accepted.
                    if (parameter != null && parameter.ParameterValue == target.Id && !chromaZone.LoadType.IsCCTColorValid((int)propertyValue))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion
        #endregion
    }
}
