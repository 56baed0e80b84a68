/*
 * Brings the shade fixtures of the source project into the target. If the target already has shade
 * fixtures, each source fixture is first matched by name against unclaimed target fixtures of the
 * same shade and communication type, and only unmatched stand-alone ones are added. If the target
 * has none, every source fixture is added. A rejection for an unsupported gateway shade type is
 * then answered by changing the target's shade type and retrying once. Every matched or added pair
 * goes into the shared cache, and that cache also keeps a target fixture from being matched twice.
 */
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.AsBuilt;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class ShadeFixtureResolver : IResolver
    {
        private IQuantumDomainObjectProvider targetProvider;
        private ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;

        private AsBuiltCache cache;
        /// <summary>
        /// The cache is shared with every resolver built on the same source provider Guid.
        /// </summary>
        public ShadeFixtureResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
        {
            this.ldPlusDomainObjectProvider = (ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;
            this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;

            this.cache = Singleton<AsBuiltCacheManager>.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
        }
        public void Resolve(uint sourceParentID)
        {
            // The branch is chosen once, from the target's fixtures before any are added.
            if (targetProvider.GetAllShadeFixtures().Any())
            {
                // Resolve Fixtures
                foreach (ShadeFixtureDTO ldShadeFixture in ldPlusDomainObjectProvider.GetAllShadeFixtures())
                {
                    // The target list is fetched again on each pass. Fixtures added earlier are
                    // therefore included, but the cache filter in CompareShadeFixture excludes
                    // them from matching.
                    if (!CompareShadeFixture(ldShadeFixture, targetProvider.GetAllShadeFixtures()))
                    {
                        if (ldShadeFixture.IsStandAlone)
                        {
                            // A PreValidationException from the add or from setting properties
                            // skips this fixture without a cache entry. No shade type change is
                            // tried in this branch.
                            try
                            {
                                // Add the new Shade Fixture
                                Fixture targetQShadeFixture = targetProvider.AddShadeFixture(ldShadeFixture.ShadeType, ldShadeFixture.ShadeCommunicationType);
                                
                                SetShadeFixtureProperties(ldShadeFixture, (ShadeFixture)targetQShadeFixture);

                                cache.Add(ObjectType.ShadeFixture, ldShadeFixture.Id, targetQShadeFixture.Id);
                            }
                            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
                            {
                                BusinessRulesErrorCodeEnum errorCode = ex.BusinessRulesErrorCodeEnum;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (ShadeFixtureDTO ldShadeFixture in ldPlusDomainObjectProvider.GetAllShadeFixtures())
                {
                    ShadeFixture targetShadeFixture = null;
                    try
                    {
                        targetShadeFixture = targetProvider.AddShadeFixture(ldShadeFixture.ShadeType, ldShadeFixture.ShadeCommunicationType);
                    }
                    catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
                    {
                        // Only the unsupported-shade-type code leads to ChangeShadeType and a
                        // single retry. Any other code leaves targetShadeFixture null, so the
                        // fixture is skipped, and an exception from the retry is not caught here.
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SHADE_FIXTURE_IS_NOT_ADDED_BECAUSE_UNSUPPORTED_SHADE_TYPE_SET_ON_GATEWAY)
                        {
                            targetProvider.ChangeShadeType(ldShadeFixture.ShadeType);
                            targetShadeFixture = targetProvider.AddShadeFixture(ldShadeFixture.ShadeType, ldShadeFixture.ShadeCommunicationType);
                        }
                    }

                    if (targetShadeFixture != null)
                    {
                        SetShadeFixtureProperties(ldShadeFixture, targetShadeFixture);
                        cache.Add(ObjectType.ShadeFixture, ldShadeFixture.Id, targetShadeFixture.Id);
                    }
                }
            }
        }

        private bool CompareShadeFixture(ShadeFixtureDTO ldShadeFixture, List<Fixture> quantumShadeFixtures)
        {
            // Target fixtures whose IDs already appear among the cache's target IDs for their type
            // are excluded. A fixture matched or added earlier therefore cannot be claimed again.
            IEnumerable<ShadeFixture> unmarkedShadeFixtures = quantumShadeFixtures.OfType<ShadeFixture>().Where(sf => !cache.GetAllTargetIds(sf.ObjectType).Contains(sf.Id) 
            && sf.ShadeType == ldShadeFixture.ShadeType && sf.ShadeCommunicationType == ldShadeFixture.ShadeCommunicationType);

            ShadeFixture matchingShadeFixture = AsBuiltUtility.GetMatchedObjectWRTNameForAsbuilt<ShadeFixture>(ldShadeFixture.Name, unmarkedShadeFixtures);

            if (matchingShadeFixture != null)
            {
                cache.Add(ObjectType.ShadeFixture, ldShadeFixture.Id, matchingShadeFixture.Id);
                return true;
            }

            return false;
        }

        private void SetShadeFixtureProperties(ShadeFixtureDTO ldFixture, ShadeFixture addedQShadeFixture)
        {
            // The name is made unique from the source name against the target's current fixtures,
            // which already include the fixture just added. Shade type and communication type are
            // not set here because they were fixed when the fixture was created.
            string name = UniqueNameUtility.GetUniqueName<Fixture>(addedQShadeFixture, targetProvider.GetAllShadeFixtures().AsReadOnly(), targetProvider.GetAllShadeFixtures().AsReadOnly(), ldFixture.Name, 0);
            addedQShadeFixture.Name = name;
            addedQShadeFixture.Fabric = ldFixture.Fabric;
            addedQShadeFixture.FabricModelNumber = ldFixture.FabricModelNumber;
            addedQShadeFixture.TopTreatment = ldFixture.TopTreatment;
            addedQShadeFixture.DrawSide = ldFixture.DrawSide;
            addedQShadeFixture.ClosureType = ldFixture.ClosureType;
        }
    }
}
