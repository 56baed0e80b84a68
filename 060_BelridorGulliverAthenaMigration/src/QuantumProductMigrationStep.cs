/*
 * Selects links for the shared migration in MigrateNonAthenaProductToAthenaStepBase: the undeleted
 * links in every domain whose owning processor has a Quantum enclosure type. Only
 * GetApplicableLinks is overridden, and the base class decides what happens to the selected links.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.AthenaMigration
{
    /// <summary>
    /// Selects the links owned by Quantum processors for migration
    /// </summary>
    internal class QuantumProductMigrationStep : MigrateNonAthenaProductToAthenaStepBase
    {
        protected override IEnumerable<Link> GetApplicableLinks(Project project)
        {
            // Links are gathered from all domains, and deleted links are skipped before the
            // ownership check.
            return project.GetDomains()
                .SelectMany(d => d.GetLinks()
                .Where(l => !l.IsDeleted && IsQuantumLink(l)));
        }


        /// <summary>
        /// Finds quantum links
        /// A link is a quantum link when the parent of its owner link node is a processor with a Quantum enclosure type.
        /// </summary>
        /// <param name="link">link to check</param>
        /// <returns>true if the link is owned by a Quantum processor</returns>
        private bool IsQuantumLink(Link link)
        {
            // The result defaults to false, so a link with no owner link node, or whose node's
            // parent is not a Processor, is not treated as a Quantum link.
            bool isQuantumLink = false;
            LinkNode linkNode = link.GetOwnerLinkNode();
            if (linkNode != null)
            {
                Processor ownerNode = linkNode.BelridorParent as Processor;
                if (ownerNode != null)
                {
                    isQuantumLink = ownerNode.EnclosureType.IsQuantumProcessor();
                }
            }

            return isQuantumLink;
        }
    }
}
