/*
 * Wraps a read-only observable collection of daylight-responsive domain objects in matching model
 * views, choosing each model view type from the object's ObjectType.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents the collection model view for Daylightable domain objects
    /// </summary>
    public class DaylightableModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<IDaylightable, IDaylightableModelView>
    {
        /// <summary>
        /// Loads the collection at once by passing true for loadCollection.
        /// </summary>
        public DaylightableModelViewCollection(BelridorObservableReadOnlyCollection<IDaylightable> daylightableCollection, DomainObjectModelViewBase ownerModelView)
            :
                this(daylightableCollection, ownerModelView, true)
        {
        }

        /// <summary>
        /// Instantiates a new instance of <see cref="DaylightableModelViewCollection"/>
        /// </summary>
        public DaylightableModelViewCollection(BelridorObservableReadOnlyCollection<IDaylightable> daylightableCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
            :
                base(daylightableCollection, ownerModelView, loadCollection)
        {
        }

        /// <summary>
        /// ShadeSwitchLeg, NonDimSwitchLeg and FanSwitchLeg all share ShadeSwitchLegModelView,
        /// while SwitchLeg and D2xEmitter each get their own model view. Any other ObjectType
        /// leaves ModelView null, and that null is returned.
        /// </summary>
        protected override IDaylightableModelView InstantiateModelView(IDaylightable domainObject)
        {
            IDaylightableModelView ModelView = null;
            // The cast throws InvalidCastException if the object does not implement the identifier
            // interface.
            switch (((IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>)domainObject).ObjectType)
            {
                case ObjectType.ShadeSwitchLeg:
                case ObjectType.NonDimSwitchLeg:
                case ObjectType.FanSwitchLeg:
                    ModelView = GetModelView<ShadeSwitchLegModelView>(domainObject);
                    break;
                case ObjectType.SwitchLeg:
                    ModelView = GetModelView<SwitchLegModelView>(domainObject);
                    break;
                case ObjectType.Emitter:
                    ModelView = GetModelView<EmitterModelView>(domainObject);
                    break;
            }

            return ModelView;
        }
    }
}
