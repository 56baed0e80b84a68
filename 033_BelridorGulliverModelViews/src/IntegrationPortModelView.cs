/*
 * Presents an integration port to the UI. The multi-area setting and each monitoring and reply
 * flag read through to the IntegrationPort domain object, and write back only when the value
 * changes. When a domain object is initialized, a collection of link view-models is built over the
 * port's observable links. Adding a link first creates it on the domain object, then marks the
 * area as having an integration ID inside a manager edit, and finally returns the link's
 * view-model from that collection.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Windows;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Implements a way to view <see cref="IntegrationPort"/> domain objects.
    /// </summary>
    public class IntegrationPortModelView : DomainObjectModelViewBase, IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>,
                                                                       IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>,
                                                                       IParentModelViewType<ProcessorModelView, Processor> 
    {
        /// <summary>
        /// Throws InvalidCastException if the attached domain object is not an IntegrationPort, and
        /// every property below depends on this cast.
        /// </summary>
        internal IntegrationPort IntegrationPort => (IntegrationPort)DomainObject;

        /// <summary>
        /// Assigned only in InitializeMyself, so a new collection replaces the old one each time a
        /// domain object is initialized.
        /// </summary>
        public IntegrationPortAreaAssociationModelViewCollection IntegrationPortAreaAssociationModelViewCollection
        {
            get;
            private set;
        }

        public MultiAreaIntegration MultiAreaIntegration
        {
            get { return IntegrationPort.MultiAreaIntegration; }
            set
            {
                // The comparison skips the write when the value is unchanged, and the boolean
                // flags below follow the same pattern.
                if (IntegrationPort.MultiAreaIntegration != value)
                {
                    IntegrationPort.MultiAreaIntegration = value;
                }
            }
        }

        public bool IsButtonMonitoringOn
        {
            get { return IntegrationPort.IsButtonMonitoringOn; }
            set
            {
                if (IntegrationPort.IsButtonMonitoringOn != value)
                {
                    IntegrationPort.IsButtonMonitoringOn = value;
                }
            }
        }

        public bool IsLEDMonitoringOn
        {
            get { return IntegrationPort.IsLEDMonitoringOn; }
            set
            {
                if (IntegrationPort.IsLEDMonitoringOn != value)
                {
                    IntegrationPort.IsLEDMonitoringOn = value;
                }
            }
        }

        public bool IsOccupancyMonitoringOn
        {
            get { return IntegrationPort.IsOccupancyMonitoringOn; }
            set
            {
                if (IntegrationPort.IsOccupancyMonitoringOn != value)
                {
                    IntegrationPort.IsOccupancyMonitoringOn = value;
                }
            }
        }

        public bool IsSceneMonitoringOn
        {
            get { return IntegrationPort.IsSceneMonitoringOn; }
            set
            {
                if (IntegrationPort.IsSceneMonitoringOn != value)
                {
                    IntegrationPort.IsSceneMonitoringOn = value;
                }
            }
        }

        public bool IsZoneMonitoringOn
        {
            get { return IntegrationPort.IsZoneMonitoringOn; }
            set
            {
                if (IntegrationPort.IsZoneMonitoringOn != value)
                {
                    IntegrationPort.IsZoneMonitoringOn = value;
                }
            }
        }

        public bool IsSystemPromptOn
        {
            get { return IntegrationPort.IsSystemPromptOn; }
            set
            {
                if (IntegrationPort.IsSystemPromptOn != value)
                {
                    IntegrationPort.IsSystemPromptOn = value;
                }
            }
        }

        public bool IsSystemReplyOn
        {
            get { return IntegrationPort.IsSystemReplyOn; }
            set
            {
                if (IntegrationPort.IsSystemReplyOn != value)
                {
                    IntegrationPort.IsSystemReplyOn = value;
                }
            }
        }

        public IntegrationPortModelView()
        {
            InitializeMyself();
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);

            // Built over the port's ObservableChildIntegrationPortAreaAssociations with this view
            // passed in, replacing any earlier collection.
            IntegrationPortAreaAssociationModelViewCollection = new IntegrationPortAreaAssociationModelViewCollection(IntegrationPort.ObservableChildIntegrationPortAreaAssociations, this);
        }

        public IntegrationPortAreaAssociationModelView AddNewIntegrationPortAreaAssociation(AreaModelView area)
        {
            // The link is created on the domain object before the area's ID is checked. A null
            // area throws here, before anything changes.
            IntegrationPortAreaAssociation newIntegrationPortAreaAssociation = IntegrationPort.AddNewIntegrationPortAreaAssociation(area.Area);

            // Areas that already have an integration ID skip the manager edit entirely.
            if (!area.Area.HasIntegrationId)
            {
                SetIntegrationIdForAssociatedArea(area);
            }
            // The returned view is taken from the port's collection by the new domain link rather
            // than built here.
            return IntegrationPortAreaAssociationModelViewCollection.GetModelView(newIntegrationPortAreaAssociation);
        }

        private static void SetIntegrationIdForAssociatedArea(AreaModelView areaModelView)
        {
            // BeginEdit opens the edit before the flag changes, and the finally block calls
            // EndEdit even if setting the flag throws, so the edit is closed on failure too.
            try
            {
                IntegrationIdManager.GetManager().BeginEdit();
                areaModelView.Area.HasIntegrationId = true;
            }
            finally
            {
                IntegrationIdManager.GetManager().EndEdit();
            }
        }
    }
}
