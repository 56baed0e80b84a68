/*
 * Declared nowhere in the first commit; written from their callers. Each collection mirrors one
 * observable domain collection as its cached model views, as ModelViewCollectionBase does for the
 * collections the first commit holds (ActionModelViewCollection and the others).
 */
using Belridor.Gulliver.DomainObjects;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Overrides nothing, so an Add on the lamp source goes through the base handler: with
    /// NewStartingIndex -1, Count 3 and two new lamps, they are inserted at 3 and 4, and the view
    /// at 4 becomes SelectedItem.
    /// </summary>
    public class SmartLampModelViewCollection : ModelViewCollectionBase<SmartLampBase, SmartLampModelView>
    {
        /// <summary>
        /// Passes both arguments straight to the base; the domain collection is the source whose
        /// Remove, Move and Reset events the base handler turns into DeleteItem, Move and
        /// ReloadCollection.
        /// </summary>
        public SmartLampModelViewCollection(BelridorObservableReadOnlyCollection<SmartLampBase> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    /// <summary>
    /// If InstantiateModelView gives null for an association, InsertItemAt throws
    /// NotSupportedException with a localized message naming the object's type, before anything is
    /// inserted for that item.
    /// </summary>
    public class SensorSensorConnectionAssociationModelViewCollection : ModelViewCollectionBase<SensorSensorConnectionAssociation, SensorSensorConnectionAssociationModelView>
    {
        public SensorSensorConnectionAssociationModelViewCollection(BelridorObservableReadOnlyCollection<SensorSensorConnectionAssociation> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    public class EmitterModelViewCollection : ModelViewCollectionBase<Emitter, EmitterModelView>
    {
        public EmitterModelViewCollection(BelridorObservableReadOnlyCollection<Emitter> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    public class WindowTypeModelViewCollection : ModelViewCollectionBase<WindowType, WindowTypeModelView>
    {
        public WindowTypeModelViewCollection(BelridorObservableReadOnlyCollection<WindowType> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    /// <summary>
    /// The base handler numbers inserts from the event's starting index and steps it once per new
    /// item, so a batch of sensor modes keeps its order in the view collection.
    /// </summary>
    public class SensorModeModelViewCollection : ModelViewCollectionBase<SensorMode, SensorModeModelView>
    {
        public SensorModeModelViewCollection(BelridorObservableReadOnlyCollection<SensorMode> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    public class SceneTemplateModelViewCollection : ModelViewCollectionBase<SceneTemplate, SceneTemplateModelView>
    {
        public SceneTemplateModelViewCollection(BelridorObservableReadOnlyCollection<SceneTemplate> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    public class RentableSpaceModelViewCollection : ModelViewCollectionBase<RentableSpace, RentableSpaceModelView>
    {
        public RentableSpaceModelViewCollection(BelridorObservableReadOnlyCollection<RentableSpace> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    /// <summary>
    /// Insert positions are clamped to the range 0 to Count, so an index of 7 on a collection
    /// holding 3 processor views inserts at 3 instead of throwing.
    /// </summary>
    public class ProcessorModelViewCollection : ModelViewCollectionBase<Processor, ProcessorModelView>
    {
        public ProcessorModelViewCollection(BelridorObservableReadOnlyCollection<Processor> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    public class NaturalShowStepModelViewCollection : ModelViewCollectionBase<NaturalShowStep, NaturalShowStepModelView>
    {
        public NaturalShowStepModelViewCollection(BelridorObservableReadOnlyCollection<NaturalShowStep> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    /// <summary>
    /// A Move event passes its old and new starting indexes to Move, so moving one show from 0 to 2
    /// in the source moves its view from 0 to 2 here as well.
    /// </summary>
    public class NaturalShowModelViewCollection : ModelViewCollectionBase<NaturalShow, NaturalShowModelView>
    {
        public NaturalShowModelViewCollection(BelridorObservableReadOnlyCollection<NaturalShow> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    public class NaturalShowCurveGuideModelViewCollection : ModelViewCollectionBase<NaturalShowCurveGuide, NaturalShowCurveGuideModelView>
    {
        public NaturalShowCurveGuideModelViewCollection(BelridorObservableReadOnlyCollection<NaturalShowCurveGuide> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    public class FacingDirectionModelViewCollection : ModelViewCollectionBase<FacingDirection, FacingDirectionModelView>
    {
        public FacingDirectionModelViewCollection(BelridorObservableReadOnlyCollection<FacingDirection> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    /// <summary>
    /// A Reset event does not insert or delete view by view; the base handler calls
    /// ReloadCollection for the whole facade collection.
    /// </summary>
    public class FacadeModelViewCollection : ModelViewCollectionBase<Facade, FacadeModelView>
    {
        public FacadeModelViewCollection(BelridorObservableReadOnlyCollection<Facade> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    public class EmitterControllerModelViewCollection : ModelViewCollectionBase<EmitterController, EmitterControllerModelView>
    {
        public EmitterControllerModelViewCollection(BelridorObservableReadOnlyCollection<EmitterController> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }

    /// <summary>
    /// The base handler's foreach casts each new item to CloudCoverageBucket, so an item of another
    /// type added to the source throws InvalidCastException.
    /// </summary>
    public class CloudCoverageBucketModelViewCollection : ModelViewCollectionBase<CloudCoverageBucket, CloudCoverageBucketModelView>
    {
        public CloudCoverageBucketModelViewCollection(BelridorObservableReadOnlyCollection<CloudCoverageBucket> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }
}
