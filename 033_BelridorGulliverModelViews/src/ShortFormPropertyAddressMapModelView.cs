/*
 * Wraps a short-form property address map owned by a control station device, an enclosure device
 * or a processor. It passes the byte PropertyAddress straight through to the domain object. It
 * exposes the assigned link both as a domain object and as a model view, plus a read-only
 * reference component number taken from the map's info.
 */
using Belridor.Gulliver.ModelViews.ModelViews;

namespace Belridor.Gulliver.ModelViews
{
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    public class ShortFormPropertyAddressMapModelView : DomainObjectModelViewBase,
        IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>,
        IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>,
        IParentModelViewType<ProcessorModelView, Processor>
    {
        #region properties
        /// <summary>
        ///   Gets the domain object that is wrapped by this view model.
        /// </summary>
        internal ShortFormPropertyAddressMap ShortFormPropertyAddressMap
        {
            get { return (ShortFormPropertyAddressMap)DomainObject; }
        }
        #endregion

        public Link LinkAssignedTo
        {
            get { return ShortFormPropertyAddressMap.LinkAssignedTo; }
        }

        public LinkModelView AssignedLinkModelView
        {
            get
            {
                // Null when no link is assigned. Otherwise the model view comes from
                // LinkModelView.GetModelView rather than from ModelViewCache.
                if (LinkAssignedTo != null)
                {
                    return LinkModelView.GetModelView(LinkAssignedTo);
                }

                return null;
            }
        }

        public byte PropertyAddress
        {
            get { return ShortFormPropertyAddressMap.PropertyAddress; }
            // The value is written straight to the domain object, and no notification is raised
            // here.
            set { ShortFormPropertyAddressMap.PropertyAddress = value; }
        }

        public uint ReferenceComponentNumber
        {
            get { return ShortFormPropertyAddressMap.ShortFormPropertyAddressMapInfo.ReferenceComponentNumber; }
        }
    }
}
