/*
 * Exposes the time-clock mode tied to a scheduled clock event as its cached model view, or null
 * when no mode is tied to it.
 */
namespace Belridor.Gulliver.ModelViews
{
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Represents the model view for a time clock event mode association
    /// </summary>
    public class TimeClockEventModeAssociationModelView : DomainObjectModelViewBase,
        IParentModelViewType<TimeClockEventModelView, TimeClockEvent>
    {
        /// <summary>
        /// Gets the underlying domain object for this time clock event mode association model view
        /// </summary>
        internal TimeClockEventModeAssociation TimeClockEventModeAssociation =>
            (TimeClockEventModeAssociation)this.DomainObject;

        /// <summary>
        /// Gets the associated TimeClockMode model view.
        /// </summary>
        public TimeClockModeModelView AssociatedTimeClockMode
        {
            get
            {
                // Returns the model view from ModelViewCache, so bindings share one view per mode
                // rather than a new one on each read. Returns null when no mode is associated.
                return this.TimeClockEventModeAssociation.AssociatedTimeClockMode != null
                    ? ModelViewCache.GetModelView<TimeClockModeModelView>(this.TimeClockEventModeAssociation.AssociatedTimeClockMode)
                    : null;
            }
        }
    }
}
