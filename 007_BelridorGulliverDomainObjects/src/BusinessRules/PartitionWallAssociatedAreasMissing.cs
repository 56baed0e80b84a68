/*
 * During audit, warns about any partition wall that lacks a link on either side. The rule is bound
 * to PartitionWall with auditOnly set and Warning severity, and its message shows the wall's full
 * path.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class PartitionWallAssociatedAreasMissing : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// This initialiser runs once for each rule object, fetching the string reader when the
        /// object is built.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        private PartitionWallAssociatedAreasMissing()
            : base(typeof(PartitionWall), true, I18NStringKey.PartitionWallsDoNotHaveLinkages, BusinessRuleSeverity.Warning)
        {
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            PartitionWall wall = target as PartitionWall;
            // One missing side is enough to warn; null is returned only when both sides are set.
            if (wall.AdjacentArea1 == null || wall.AdjacentArea2 == null)
            {
                return new ValidationError(stringManager.GetString(I18NStringKey.ThePartitionWalls0DoesNotHaveLinkages, wall.FullPath), 
                    errorMessage,
                    severity);
            }

            return null;
        }

        public static PartitionWallAssociatedAreasMissing Create()
        {
            return new PartitionWallAssociatedAreasMissing();
        }
    }
}
