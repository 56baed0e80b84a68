/*
 * Audits a partitioned area after changes for any partition wall whose two sides are the same
 * area. This is the whole-area counterpart of the per-property different-subareas check. It walks
 * the area's walls and reports the first offender as an Error-severity ValidationError that
 * carries the wall and area names; null means the area passes.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class PartitionWallAllowedBetweenDifferentSubareasAuditRule : PostValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Severity is fixed at Error; auditOnly and the message key come from the caller.
        /// </summary>
        private PartitionWallAllowedBetweenDifferentSubareasAuditRule(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, auditOnly, errorMessageStringKey, BusinessRuleSeverity.Error)
        {
        }

        #endregion

        #region Static Factory Methods

        public static PartitionWallAllowedBetweenDifferentSubareasAuditRule Create(Type domainObjectType,
            bool auditOnly,
            I18NStringKey errorMessageStringKey)
        {
            return new PartitionWallAllowedBetweenDifferentSubareasAuditRule(domainObjectType, auditOnly, errorMessageStringKey);
        }

        #endregion

        #region Overridden  Methods

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            Area model = target as Area;
            // Areas that are not partitioned are skipped entirely and return null.
            if (model.IsPartitioned)
            {
                foreach (PartitionWall pw in model.GetPartitionWalls())
                {
                    // A wall with either side unset is not reported here; only a fully linked wall
                    // whose sides match counts.
                    if (pw.AdjacentArea1 != null && pw.AdjacentArea2 != null && pw.AdjacentArea1 == pw.AdjacentArea2)
                    {
                        return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.PartitionWall1IsEnclosingSameAreaAsPartitionWall2, pw.Name, model.Name),
                            errorMessage,
                            severity);
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
