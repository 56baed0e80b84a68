/*
 * Wraps a FixtureGroup domain object for the view layer and exposes its assigned fixtures as a
 * FixtureModelViewCollection that is built once. From that collection it derives the
 * colour-temperature fixture, the intensity fixture and a grouping of fixtures by control type.
 * Delete, duplicate, clone-check and white-tuning calls are passed straight to the underlying
 * FixtureGroup. Available white-tuning options come from a shared WhiteTuningFixtureCalculator
 * singleton instead. The parent relation to ProjectModelView is declared through
 * IParentModelViewType.
 */
#region

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;


using System.Collections.Generic;
using System.Linq;

#endregion

namespace Belridor.Gulliver.ModelViews
{
    public class FixtureGroupModelView : DomainObjectModelViewBase, IParentModelViewType<ProjectModelView, Project>
    {
        #region Fields

        /// <summary>
        /// Stays null until AssociatedFixtureModelViewCollection is first read, then holds the
        /// collection reused on every later read.
        /// </summary>
        private FixtureModelViewCollection fixtureModelViewCollection;

        internal FixtureGroup FixtureGroup
        {
            get
            {
                // The cast assumes this model view was initialized with a FixtureGroup; any other
                // non-null domain object makes it throw InvalidCastException.
                return (FixtureGroup)DomainObject;
            }
        }

        #endregion

        #region API's

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // Adds nothing beyond the base initialization.
            base.InitializeMyself(domainObject);
        }

        public bool IsWhiteTunableFixtureGroup
        {
            get
            {
                return FixtureGroup.IsWhiteTunableFixtureGroup;
            }
        }

        public FixtureModelView ColorTemperatureFixtureModelView
        {
            get
            {
                // The first fixture flagged as colour temperature wins; the result is null when
                // the group is empty or has no such fixture.
                return AssociatedFixtureModelViewCollection.FirstOrDefault(fixtureMV => fixtureMV.IsColorTempFixture);
            }
        }

        public FixtureModelView IntensityFixtureModelView
        {
            get
            {
                // Any fixture not flagged as colour temperature counts as intensity; only the
                // first is returned, or null if there is none.
                return AssociatedFixtureModelViewCollection.FirstOrDefault(fixture => !fixture.IsColorTempFixture);
            }
        }

        public FixtureModelViewCollection AssociatedFixtureModelViewCollection
        {
            get
            {
                if (fixtureModelViewCollection == null)
                {
                    // Wraps the group's observable fixture list and passes this model view as
                    // owner; since it is created only once, all callers share the same instance.
                    fixtureModelViewCollection = new FixtureModelViewCollection(FixtureGroup.ObservableAssignedFixtures, this);
                }
                return fixtureModelViewCollection;
            }
        }

        public Dictionary<ControlType, List<FixtureModelView>> ControlTypeToFixtureListMap
        {
            get
            {
                // The map is rebuilt on every read. Each fixture's load type is mapped to a
                // control type, and fixtures with the same control type are collected in
                // collection order. For example, three fixtures whose load types map to A, B, A
                // give A with the first and third fixtures and B with the second. An empty group
                // gives an empty dictionary.
                return AssociatedFixtureModelViewCollection.GroupBy(f => InfoObjects.ReferenceInfo.LoadTypeReference.Instance.GetControlTypeForGivenLoadType(f.LoadType)).ToDictionary(f => f.Key, f => f.ToList());
            }
        }

        /// <summary>
        /// Delete Fixture group and the assigned fixtures.
        /// </summary>
        public void DeleteFixtureGroupAndAssignedFixtures()
        {
            FixtureGroup.DeleteFixtureGroupAndAssignedFixtures();
        }

        /// <summary>
        /// Delete Fixture group and associated loads
        /// </summary>
        public void DeleteFixtureGroupAndAssociatedLoadsFromProject()
        {
            FixtureGroup.DeleteFixtureGroupAndAssociatedLoadsFromProject();
        }

        /// <summary>
        /// Duplicates the fixture group into its parent.
        /// </summary>
        public FixtureGroup DuplicateFixtureGroup()
        {
            // Pastes a copy into the group's own parent and returns it; the as-cast yields null if
            // the pasted object is not a FixtureGroup.
            return FixtureGroup.PasteObjectIn( FixtureGroup.BelridorParent) as FixtureGroup;
        }


        /// <summary>
        /// Checks whether this fixture group is a clone of the given fixture group.
        /// </summary>
        public bool IsDuplicateOf(FixtureGroupModelView duplicateFixtureGroup)
        {
            // Compares the underlying domain objects; a null argument throws
            // NullReferenceException when its FixtureGroup is read.
            return this.FixtureGroup.IsCloneOf(duplicateFixtureGroup.FixtureGroup);
        }

        /// <summary>
        /// Get available options for selected dimension.
        /// </summary>
        /// <param name="dimensionType">Dimension type.</param>
        /// <returns>
        /// Available options for dimension.
        /// </returns>
        public static WhiteTuningFixtureDimension[] GetAvailableOptions(WhiteTuningFixtureDimensionType dimensionType)
        {
            // The method is static, so no group instance is needed; the shared calculator
            // singleton supplies the options.
            return Singleton<WhiteTuningFixtureCalculator>.Instance.GetAvailableOptions(dimensionType);
        }

        /// <summary>
        /// Gets the matching fixture group data based on the specified manufacture model number.
        /// </summary>
        /// <param name="manufactureModelNumber">The manufacture model number.</param>
        /// <returns>Matching fixture group if found.</returns>
        public WhiteTuningFixtureGroupData GetMatchingWhiteTuningFixtureGroupData(WhiteTuningFixtureDimension manufactureModelNumber)
        {
            return FixtureGroup.GetMatchingWhiteTuningFixtureGroupData(manufactureModelNumber);
        }

        /// <summary>
        /// Updates the white tuning fixture group data.
        /// </summary>
        /// <param name="groupData">The group data.</param>
        public void UpdateWhiteTuningFixtureGroupData(WhiteTuningFixtureGroupData groupData)
        {
            // Passes the data to the domain group; this model view keeps no copy of it.
            FixtureGroup.UpdateWhiteTuningFixtureGroupData(groupData);
        }
        #endregion
    }
}
