/*
 * Brings project-level data from the as-built source into the target project during resolution.
 * Resolve first carries over the project RFIs, then deletes every ownerless link already in the
 * target project. For Quantum versions below 3.4, it then copies the ELCD preference from the
 * source project record. The constructor casts both providers to their specific interfaces and
 * fetches the as-built cache keyed by the source provider's Guid.
 */
using System.Linq;
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DomainObjects.AsBuilt
{
    public class ProjectResolver : IResolver
    {
        IQuantumDomainObjectProvider targetProvider;
        ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;
        AsBuiltCache cache;

        /// <summary>
        /// The casts throw InvalidCastException unless the providers are an
        /// ILDPlusDomainObjectProvider and an IQuantumDomainObjectProvider respectively.
        /// </summary>
        public ProjectResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
        {
            this.ldPlusDomainObjectProvider = (ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;
            this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;
            cache = Singleton<AsBuiltCacheManager>.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
        }
        public void Resolve(uint sourceParentID)
        {
            AsBuiltUtility.PreserveRFIs(ldPlusDomainObjectProvider, targetProvider, Project.Fetch().GetRootArea(), ldPlusDomainObjectProvider.GetProjectRFIs());
            RemoveNonProcessorLinksFromQuantumDB();
            if(AsBuiltUtility.IsQuantumVersionLessThan3_4())
            {
                // The project record is fetched with ID 1 and cast to ProjectInfoDTO. The
                // preference is copied only when it is non-null, so an unset source value leaves
                // the target's setting unchanged.
                var dto  =(ProjectInfoDTO) ldPlusDomainObjectProvider.FetchDomainObjectDTO(ObjectType.Project, 1);
                if (dto.AreELCDsAllowedInProjectPreference!=null)
                {
                    targetProvider.GetProject().AreELCDsAllowedInProjectPreference = dto.AreELCDsAllowedInProjectPreference;
                }
            }

        }

        private void RemoveNonProcessorLinksFromQuantumDB()
        {
            var project = targetProvider.GetProject();
            var projectRootAreaParent = project.GetRootAreaParent();
            var projectLinks = projectRootAreaParent.GetLinks();
            // Iterates over a copied list, so the loop does not depend on whether Delete changes
            // the parent's link collection.
            var existingLinks = projectLinks.ToList();
            foreach (var existingLink in existingLinks)
            {
                if (existingLink.LinkInfo.LinkType.IsOwnerLess())
                {
                    existingLink.Delete();
                }
            }
        }


    }
}
