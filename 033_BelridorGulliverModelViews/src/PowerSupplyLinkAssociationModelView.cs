/*
 * Wraps a power-supply-to-link association so views can show which link a power supply device
 * feeds. The display name and sort order come straight from the domain object, and the owning
 * device comes through the parent model view. The assigned link is looked up as a LinkModelView on
 * every read, so nothing is cached here and the values always follow the domain object.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Class for Power Supply Link Assciation model view
    /// </summary>
    public class PowerSupplyLinkAssociationModelView : DomainObjectModelViewBase, IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>,
                                                    IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>,
                                                    IParentModelViewType<ProcessorModelView, Processor>
    {

        #region Internal Properties

        /// <summary>
        /// Returns PowerSupplyLinkAssociation domain object 
        /// </summary>
        internal PowerSupplyLinkAssociation PowerSupplyLinkAssociation => (PowerSupplyLinkAssociation)DomainObject;

        /// <summary>
        /// Returns PowerSupplyLinkAssociation CalculatedSortOrder domain object 
        /// </summary>
        internal int CalculatedSortOrder => PowerSupplyLinkAssociation.CalculatedSortOrder;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets parent power supply device model view
        /// </summary>
        public DeviceModelViewBase ParentPowerSupplyDevice
        {
            get
            {
                // The as cast yields null rather than throwing when the parent is not a device
                // model view, so callers must allow for a null result.
                return ParentModelView as DeviceModelViewBase;
            }
        }

        /// <summary>
        /// Link assigned to power
        /// </summary>
        public LinkModelView LinkAssignedTo
        {
            get
            {
                // An association with no link returns null here, which keeps GetModelView from
                // being called with a null domain object.
                if (PowerSupplyLinkAssociation.LinkAssignedTo != null)
                {
                    return LinkModelView.GetModelView(PowerSupplyLinkAssociation.LinkAssignedTo);
                }

                return null;
            }
        }

        /// <summary>
        /// PowerSupplyLinkAssociation display name
        /// </summary>
        public string DisplayName => PowerSupplyLinkAssociation.DisplayName;


        #endregion
    }
}
