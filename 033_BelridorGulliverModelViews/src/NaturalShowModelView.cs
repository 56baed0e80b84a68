/*
 * Presents a natural show to the view by wrapping its curve guides and steps in model view
 * collections, which are built on first access and then reused. Two filtered views sit on top of
 * those collections. One drops the project-wide curve guide so only overrides remain, and one
 * drops mid steps so only basic steps remain. The four ramp step properties resolve the show's
 * domain steps to their model views through the step collection. A static day type chosen here is
 * read by every step when it turns sunrise and sunset events into times.
 */
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents the NaturalShow View
    /// </summary>
    public class NaturalShowModelView : DomainObjectModelViewBase, IParentModelViewType<ProjectModelView, Project>
    {
        /// <summary>
        /// These fields start null and are filled by their property getters. The filtered
        /// collections are built on the base collections, so reading a filtered one first also
        /// creates its source.
        /// </summary>
        private NaturalShowStepModelViewCollection naturalShowStepModelViewCollection;
        private NaturalShowCurveGuideModelViewCollection naturalShowCurveGuideModelViewCollection;
        private FilteredCollection<NaturalShowStepModelView> basicNaturalShowStepModelViewCollection;
        private FilteredCollection<NaturalShowCurveGuideModelView> overriddenNaturalShowCurveGuideCollection;

        #region Properties

        internal NaturalShow NaturalShow => (NaturalShow)DomainObject;
        public bool DoesAffectIntensity
        {
            get => NaturalShow.DoesAffectIntensity;
            // Passes straight to the domain object without an equality check.
            set => NaturalShow.DoesAffectIntensity = value;
        }
        public uint? NaturalShowTemplateID => NaturalShow.NaturalShowTemplateID;

        /// <summary>
        /// Gets the NaturalShowCurveGuideModelView collection.
        /// </summary>
        /// <value>The NaturalShowCurveGuideModelView collection.</value>
        public NaturalShowCurveGuideModelViewCollection NaturalShowCurveGuideModelViewCollection
        {
            get
            {
                if (naturalShowCurveGuideModelViewCollection == null)
                {
                    // Wraps the domain show's observable curve guide list, with this model view as
                    // the parent.
                    naturalShowCurveGuideModelViewCollection = new NaturalShowCurveGuideModelViewCollection(NaturalShow.ObservableNaturalShowCurveGuides, this);
                }

                return naturalShowCurveGuideModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the OverriddenNaturalShowCurveGuide collection.
        /// </summary>
        /// <value>The OverriddenNaturalShowCurveGuide collection.</value>
        public FilteredCollection<NaturalShowCurveGuideModelView> OverriddenNaturalShowCurveGuideCollection
        {
            get
            {
                if (overriddenNaturalShowCurveGuideCollection == null)
                {
                    // Keeps every guide except the one on the root area, using the same test as
                    // IsCurveGuideForProject. A guide on a chroma zone or a non-root area passes,
                    // while the project-wide guide is left out.
                    overriddenNaturalShowCurveGuideCollection = new FilteredCollection<NaturalShowCurveGuideModelView>(naturalShowCurveGuideModelView => naturalShowCurveGuideModelView.AssignableObjectModelView.ObjectType != ObjectType.Area || !((AreaModelView)(naturalShowCurveGuideModelView.AssignableObjectModelView)).IsRoot, NaturalShowCurveGuideModelViewCollection);
                }

                return overriddenNaturalShowCurveGuideCollection;
            }
        }

        /// <summary>
        /// Gets the NaturalShowStepModelView collection.
        /// </summary>
        /// <value>The NaturalShowStepModelView collection.</value>
        public NaturalShowStepModelViewCollection NaturalShowStepModelViewCollection
        {
            get
            {
                if (naturalShowStepModelViewCollection == null)
                {
                    naturalShowStepModelViewCollection = new NaturalShowStepModelViewCollection(NaturalShow.ObservableNaturalShowSteps, this);
                }

                return naturalShowStepModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the Filtered Basic NatualShowStep model view collection,
        /// where in it does not contain mid steps.
        /// </summary>
        /// <value>The Basic NaturalShowStep model view collection.</value>
        public FilteredCollection<NaturalShowStepModelView> BasicNatualShowStepModelViewCollection
        {
            get
            {
                if (basicNaturalShowStepModelViewCollection == null)
                {
                    // Each step number is compared with MidStep cast to uint, so every step that
                    // is not MidStep is kept.
                    basicNaturalShowStepModelViewCollection = new FilteredCollection<NaturalShowStepModelView>((step) => { return step.StepNumber != (uint)BasicNaturalShowStepNumber.MidStep; }, NaturalShowStepModelViewCollection);
                }

                return basicNaturalShowStepModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the Ramp Up Start Step.
        /// </summary>
        /// <value>The Ramp Up Start Step.</value>
        public NaturalShowStepModelView RampUpStartStep { get { return NaturalShowStepModelViewCollection.GetModelView(NaturalShow.RampUpStartStep); } }

        /// <summary>
        /// Gets the Ramp Up Stop Step.
        /// </summary>
        /// <value>The Ramp Up Stop Step.</value>
        public NaturalShowStepModelView RampUpStopStep { get { return NaturalShowStepModelViewCollection.GetModelView(NaturalShow.RampUpStopStep); } }

        /// <summary>
        /// Gets the Ramp Down Start Step.
        /// </summary>
        /// <value>The Ramp Down Start Step.</value>
        public NaturalShowStepModelView RampDownStartStep { get { return NaturalShowStepModelViewCollection.GetModelView(NaturalShow.RampDownStartStep); } }

        /// <summary>
        /// Gets the Ramp Down Stop Step.
        /// </summary>
        /// <value>The Ramp Down Stop Step</value>
        public NaturalShowStepModelView RampDownStopStep { get { return NaturalShowStepModelViewCollection.GetModelView(NaturalShow.RampDownStopStep); } }

        /// <summary>
        /// Static, so one selection is shared by every natural show and step model view;
        /// NaturalShowStepModelView.TimeInMinutes reads it for sunrise and sunset times. It starts
        /// at Today.
        /// </summary>
        private static AstronomicDaysType selectedAstronomicProperties = AstronomicDaysType.Today;

        /// <summary>
        /// Gets or sets the SelectedAstronomicDayType.
        /// </summary>
        /// <value>The type of the selected astronomic day.</value>
        public static AstronomicDaysType SelectedAstronomicDayType
        {
            get
            {
                return selectedAstronomicProperties;
            }
            set
            {
                // Only a different value is stored, and no change notification is raised.
                if (selectedAstronomicProperties != value)
                {
                    selectedAstronomicProperties = value;
                }
            }
        }

        /// <summary>
        /// Gets the NaturalShow Max CCT.
        /// </summary>
        public int NaturalShowMaxCCT
        {
            // Reads the first curve guide in collection order and casts its uint MaxCCT to int;
            // NaturalShowMinCCT does the same with MinCCT.
            get { return (int)this.NaturalShowCurveGuideModelViewCollection.FirstOrDefault().MaxCCT; }
        }

        /// <summary>
        /// Gets the NaturalShow Min CCT.
        /// </summary>
        public int NaturalShowMinCCT
        {
            get { return (int)this.NaturalShowCurveGuideModelViewCollection.FirstOrDefault().MinCCT; }
        }

        #endregion

        #region Methods

        #region CURD
        /// <summary>
        /// Creates a new NaturalShowCurveGuideModelView,adds it into the collection and returns the modelview of it.
        /// </summary>
        /// <param name="assignableObject">The AssignableObjectModelViewBase.</param>
        /// <returns>NaturalShowCurveGuideModelView</returns>
        public NaturalShowCurveGuideModelView AddNewNaturalShowCurveGuide(AssignableObjectModelViewBase assignableObject)
        {
            // The domain show creates and adds the guide first. GetModelView then returns the
            // model view that the collection holds for that new domain object.
            return NaturalShowCurveGuideModelViewCollection.GetModelView(NaturalShow.AddNewNaturalShowCurveGuide((AssignableObjectBase)assignableObject.AssignableObject));
        }

        #endregion
        #endregion
    }
}
