/*
 * Wraps a switch leg group domain object for the view layer, turning its fixture group, switch
 * legs and zone links into model views taken from ModelViewCache. Assign, unassign and delete
 * calls go straight to the domain object. TotalFixtureQuantity goes from the group to its first
 * switch leg, then to that leg's zone, then to the zone's groups.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public class SwitchLegGroupModelView : DomainObjectModelViewBase, IParentModelViewType<AreaModelView, Area>
    {
        #region Internal Properties

        internal SwitchLegGroup SwitchLegGroup
        {
            // The cast fails if the base was initialized with any other domain object type.
            get { return (SwitchLegGroup)DomainObject; }
        }

        #endregion

        #region constructor for modelview

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }

        #endregion

        #region Public Properties
        public FixtureGroupModelView AssociatedFixtureGroup
        {
            get
            {
                // A missing fixture group yields null rather than a cache lookup.
                return SwitchLegGroup.AssociatedFixtureGroup == null ? null : ModelViewCache.GetModelView<FixtureGroupModelView>(SwitchLegGroup.AssociatedFixtureGroup);
            }
        }

        /// <summary>
        /// Number of switch leg groups in the first switch leg's zone that share this group's fixture group
        /// </summary>
        public uint TotalFixtureQuantity
        {
            get
            {
                var counter = 0U;

                // A group with no switch legs has no zone, so the count stays zero.
                var area = this.AssociatedSwitchLegModelViews.Select(swl => swl.AssociatedZone).FirstOrDefault();
                if (area != null)
                    counter += Convert.ToUInt32(area.AssociatedSwitchLegGroupModelViews.Count(swlg => swlg.AssociatedFixtureGroup == this.AssociatedFixtureGroup));

                return counter;
            }
        }

        public void AssignFixtureGroup(DomainObjectModelViewBase modelView)
        {
            // A fixture group model view passes its fixture group, while a fixture model view
            // passes the fixture itself. Any other object type changes nothing.
            if (modelView.ObjectType == ObjectType.FixtureGroup)
            {
                SwitchLegGroup.AssignFixtureGroup(((FixtureGroupModelView) modelView).FixtureGroup);
                return;
            }

            if (modelView.ObjectType == ObjectType.Fixture)
            {
                SwitchLegGroup.AssignFixtureGroup(((FixtureModelView) modelView).Fixture);
            }

        }

        public void UnassignFixtureGroup()
        {
            SwitchLegGroup.UnassignFixtureGroup();
        }
        public ReadOnlyCollection<SwitchLegModelView> AssociatedSwitchLegModelViews
        {
            // Builds a new read-only snapshot on each call, so later changes to the switch legs
            // are not reflected in it.
            get { return SwitchLegGroup.GetAssociatedSwitchLegs().Select(swl => ModelViewCache.GetModelView<SwitchLegModelView>(swl)).ToList().AsReadOnly(); }
        }

        public void DeleteSwitchLegGroupAndAssociatedSwitchLegs()
        {
            SwitchLegGroup.DeleteSwitchLegGroupAndAssociatedSwitchLegs();
        }
        
        public GraphicalDomainObjectBase AssignedGraphicalObject
        {
            get { return SwitchLegGroup.GetAssignedGraphicalObject(); }
        }
        #endregion
    }
}
