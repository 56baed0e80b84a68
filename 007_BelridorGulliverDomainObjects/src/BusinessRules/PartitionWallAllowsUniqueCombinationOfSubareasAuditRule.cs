/*
 * Audits a partitioned area after changes for two partition walls that link the same pair of
 * sub-areas, in either order. Every fully linked wall is compared with every other fully linked
 * sibling. The first duplicate found is reported as an Error-severity ValidationError that names
 * the sibling wall and the area. A null result means either no duplicate pairing exists or the
 * area is not partitioned.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class PartitionWallAllowsUniqueCombinationOfSubareasAuditRule : PostValidationBusinessRuleBase
    {
        #region Constructors

        private PartitionWallAllowsUniqueCombinationOfSubareasAuditRule(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, auditOnly, errorMessageStringKey, BusinessRuleSeverity.Error)
        {
        }
        #endregion

        #region Static Factory Methods
        public static PartitionWallAllowsUniqueCombinationOfSubareasAuditRule Create(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
        {
            return new PartitionWallAllowsUniqueCombinationOfSubareasAuditRule(domainObjectType, auditOnly, errorMessageStringKey);
        }
        #endregion

        #region Overridden  Methods
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            Area model = target as Area;
            if (model.IsPartitioned)
            {
                foreach (PartitionWall pw in model.GetPartitionWalls())
                {
                    // Walls with an unset side are ignored, both as the wall under test and as the
                    // sibling.
                    if (pw.AdjacentArea1 != null && pw.AdjacentArea2 != null)
                    {
                        foreach (PartitionWall siblingPw in model.GetPartitionWalls())
                        {
                            // The Id check keeps a wall from matching itself. Each duplicate pair
                            // is met twice by the nested loops, but the first hit returns.
                            if (siblingPw.Id != pw.Id && siblingPw.AdjacentArea1 != null && siblingPw.AdjacentArea2 != null)
                            {
                                // Example: walls W1 (A, B) and W2 (B, A) match on the second
                                // clause, so the error names W2 when W1 is the outer wall.
                                if ((siblingPw.AdjacentArea1 == pw.AdjacentArea1 && siblingPw.AdjacentArea2 == pw.AdjacentArea2) ||
                                    (siblingPw.AdjacentArea1 == pw.AdjacentArea2 && siblingPw.AdjacentArea2 == pw.AdjacentArea1))
                                {
                                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.CombinationOfPartitionWalls0AndPartitionWalls1IsNotAllowed, siblingPw.Name, model.Name),
                                       errorMessage,
                                       severity);
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
