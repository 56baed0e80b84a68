/*
 * Extension helpers on graphical domain objects that branch on the concrete kind of object. The
 * ELCD helpers read or change flags only on fixture assignments and switch leg groups, and
 * GetDrawingData hands off to IGraphicalObject. The link helper collects the
 * GraphicalLinkColorAssociation objects tied to ballast links for fixture assignments, switch leg
 * groups, enclosures and control stations. A kind that is not handled gets false, no change, an
 * exception or an empty list. The ELCD helpers switch on GraphicalItemType and then cast, so they
 * rely on that value matching the object's actual class.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public static class GraphicalDomainObjectExtention
    {
        #region ELCD
        /// <summary>
        /// True only for a fixture assignment or switch leg group flagged as the default; any other
        /// item type gives false.
        /// </summary>
        internal static bool IsDefaultGraphicalObjectForELCD(this GraphicalDomainObjectBase graphicalDomainObject)
        {
            if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
            {
                return ((GraphicalFixtureAssignment)graphicalDomainObject).IsDefaultFAForELCD;
            }
            else if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
            {
                return ((GraphicalSwitchLegGroup)graphicalDomainObject).IsDefaultSWLGForELCD;
            }

            return false;
        }

        /// <summary>
        /// Same dispatch as above, but reads IsSetAsEmergency.
        /// </summary>
        internal static bool IsSetAsEmergengy(this GraphicalDomainObjectBase graphicalDomainObject)
        {
            if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
            {
                return ((GraphicalFixtureAssignment)graphicalDomainObject).IsSetAsEmergency;
            }
            else if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
            {
                return ((GraphicalSwitchLegGroup)graphicalDomainObject).IsSetAsEmergency;
            }

            return false;
        }

        /// <summary>
        /// Clears the default flag on the two supported types; other types are left unchanged.
        /// </summary>
        internal static void ResetDefaultGDOForELCD(this GraphicalDomainObjectBase graphicalDomainObject)
        {
            if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
            {
                ((GraphicalFixtureAssignment)graphicalDomainObject).IsDefaultFAForELCD = false;
            }
            else if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
            {
                ((GraphicalSwitchLegGroup)graphicalDomainObject).IsDefaultSWLGForELCD = false;
            }
        }

        /// <summary>
        /// Passes isNotificationRequired on to the type's own update method; other item types are
        /// ignored.
        /// </summary>
        internal static void UpdateDefaultGDOForELCD(this GraphicalDomainObjectBase graphicalDomainObject, bool isNotificationRequired = false)
        {
            if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
            {
                ((GraphicalFixtureAssignment)graphicalDomainObject).UpdateDefaultFAForELCD(isNotificationRequired);
            }
            else if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
            {
                ((GraphicalSwitchLegGroup)graphicalDomainObject).UpdateDefaultSWLGForELCD(isNotificationRequired);
            }
        }
        #endregion ELCD

        #region Graphical Display Methods

        /// <summary>
        /// Only objects that implement IGraphicalObject can produce drawing data; anything else
        /// throws NotSupportedException instead of returning null.
        /// </summary>
        internal static IDrawingData GetDrawingData(this GraphicalDomainObjectBase graphicalDomainObject)
        {
            if (graphicalDomainObject is IGraphicalObject graphicalObject)
            {
                return graphicalObject.GetDrawingData();
            }

            throw new System.NotSupportedException();
        }

        #endregion Graphical Display Methods

        #region Link Update
        /// <summary>
        /// Pattern matching on the concrete class picks one source of associations. An object that
        /// matches none gets an empty list, never null.
        /// </summary>
        public static List<GraphicalLinkColorAssociation> GetAssociatedGraphicalLinkColorAssociationsForBallastLink(this GraphicalDomainObjectBase graphicalDomainObject)
        {
            List<GraphicalLinkColorAssociation> glcaList = new List<GraphicalLinkColorAssociation>();

            if (graphicalDomainObject is GraphicalFixtureAssignment graphicalFixtureAssignment)
            {
                // The ballast link may be missing; in that case the null-conditional gives null
                // and nothing is added.
                if (graphicalFixtureAssignment.AssociatedDomainObject.AssociatedBallastLink?.AssociatedGraphicalLinkColorAssociation != null)
                {
                    glcaList.Add(graphicalFixtureAssignment.AssociatedDomainObject.AssociatedBallastLink?.AssociatedGraphicalLinkColorAssociation);
                }
            }
            else if (graphicalDomainObject is GraphicalSwitchLegGroup graphicalSwitchLegGroup)
            {
                // Every association the switch leg group returns is added; no ballast filter is
                // applied here.
                foreach (GraphicalLinkColorAssociation glca in graphicalSwitchLegGroup.GetAssociatedGraphicalLinkColorAssociations())
                {
                    glcaList.Add(glca);
                }
            }
            else if (graphicalDomainObject is GraphicalEnclosure graphicalEnclosure)
            {
                // Enclosures and control stations go through their owner link nodes, filtered down
                // to ballast links.
                glcaList.AddRange(GetGlcasAssociatedWithBallastLink(graphicalEnclosure.AssociatedDomainObject.GetOwnerLinkNodes()));
            }
            else if (graphicalDomainObject is GraphicalControlStation graphicalControlStation)
            {
                glcaList.AddRange(GetGlcasAssociatedWithBallastLink(graphicalControlStation.AssociatedDomainObject.GetOwnerLinkNodes()));
            }
            return glcaList;
        }

        private static List<GraphicalLinkColorAssociation> GetGlcasAssociatedWithBallastLink(List<LinkNode> linkNodes)
        {
            List<GraphicalLinkColorAssociation> glcaList = new List<GraphicalLinkColorAssociation>();
            foreach (LinkNode linkNode in linkNodes)
            {
                // Keeps only nodes whose assigned link is a ballast type and has an association;
                // any other node is skipped.
                if (linkNode.LinkAssignedTo.LinkInfo.LinkType.IsLinkTypeBallast() && linkNode.LinkAssignedTo.AssociatedGraphicalLinkColorAssociation != null)
                {
                    glcaList.Add(linkNode.LinkAssignedTo.AssociatedGraphicalLinkColorAssociation);
                }
            }
            return glcaList;
        }
        #endregion Link Update
    }
}
