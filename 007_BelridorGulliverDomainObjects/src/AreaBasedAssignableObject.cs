/*
 * Supplies area association events for an assignable object. Subscribers attach through explicit
 * add and remove accessors, which combine handlers into private delegate fields. The owner raises
 * an event by calling the matching On method with the area, and the wrapped object is kept from
 * construction.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    internal class AreaBasedAssignableObject : IAreaBasedAssignableObject
    {
        private IAreaBasedAssignableObject assignableObject;

        #region Events

        /// <summary>
        /// Null until a handler subscribes, and null again once the last handler is removed.
        /// </summary>
        private AreaAssociated areaAssociatedEvent;
        public event AreaAssociated AreaAssociatedEvent
        {
            add
            {
                areaAssociatedEvent += value;
            }
            remove
            {
                areaAssociatedEvent -= value;
            }
        }

        private AreaUnassociated areaUnAssociatedEvent;
        public event AreaUnassociated AreaUnAssociatedEvent
        {
            add
            {
                areaUnAssociatedEvent += value;
            }
            remove
            {
                areaUnAssociatedEvent -= value;
            }
        }

        #endregion

        public AreaBasedAssignableObject(IAreaBasedAssignableObject assignableObject)
        {
            this.assignableObject = assignableObject;
        }

        #region Public Methods

        public void OnAreaAssociated(Area area)
        {
            // Issue 71298 [86] error when adding area to shared group
            if (areaAssociatedEvent != null)
            {
                // Without the null check, raising with no subscribers would throw
                // NullReferenceException.
                areaAssociatedEvent(area);
            }
        }

        public void OnAreaUnAssociated(Area area)
        {
            if (areaUnAssociatedEvent != null)
            {
                areaUnAssociatedEvent(area);
            }
        }

        public ReadOnlyCollection<Area> GetAssociatedAreas()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
