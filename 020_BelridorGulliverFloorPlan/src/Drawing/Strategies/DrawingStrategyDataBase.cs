/*
 * Shared base for strategy data objects. It holds the parent graphical item supplied by the
 * drawing strategy and decides, from the connections of that item's domain object, whether the
 * unassigned-device icon can be skipped. Subclasses override IsGangedDevice and
 * IsConnectedOnEthernetConnection, which both return false here.
 */
using System.Linq;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    public abstract class DrawingStrategyDataBase : IDrawingStrategyData
    {

        private GraphicalObjectBase parentGraphicalItem;
        internal DrawingType drawingType;
        protected DrawingStrategyDataBase(DrawingType drawingType)
        {
            this.drawingType = drawingType;
        }

        /// <summary>
        /// False when no parent is set or when the parent has been deleted.
        /// </summary>
        internal bool IsParentGraphicalObjectValid
        {
            get
            {
                return this.ParentGraphicalItem != null && !this.ParentGraphicalItem.IsDeleted;
            }
        }

        internal GraphicalObjectBase ParentGraphicalItem 
        {
            get
            {
                return this.parentGraphicalItem;
            }
            private set
            {
                if (this.parentGraphicalItem != value)
                {
                    this.parentGraphicalItem = value;
                }
            }
        }

        protected virtual bool IsGangedDevice()
        {
            return false;
        }

        protected virtual bool IsConnectedOnEthernetConnection()
        {
            return false;
        }

        /// <summary>
        /// Returns true when the icon is not needed and false otherwise, including when the parent
        /// is not an IGraphicalDomainObject or has no connection types. The associated domain
        /// object must be an IConnectableOwner, or the cast throws.
        /// </summary>
        public virtual bool DoNotNeedUnassignedIcon()
        {
            if (this.ParentGraphicalItem is IGraphicalDomainObject)
            {
                var graphicalDomainObject = (IGraphicalDomainObject)this.ParentGraphicalItem;

                var connectables = ((IConnectableOwner)graphicalDomainObject.GetAssociatedDomainObject()).GetConnectables();

                var connectionTypes = graphicalDomainObject.ConnectionInfo.ConnectableConnectionTypes;

                // For ganged devices the parent must be a GraphicalControlStation. The icon is
                // skipped when every station device is an ETP device, has no connectables, or has
                // at least one connected connectable.
                if (this.IsGangedDevice())
                {
                    if (((GraphicalControlStation)graphicalDomainObject).AssociatedDomainObject.ObservableControlStationDevices.All(
                        (csd => csd.ModelInfo.IsETPDevice() || !csd.GetConnectables().Any() || csd.GetConnectables().Any(conn => conn.ConnectedTo().Count() > 0))))
                    {
                        return true;
                    }
                }
                else
                {
                    // PoE devices skip the icon when the project does not apply PoE warnings or
                    // when the device is on an Ethernet connection.
                    if (connectionTypes.Contains(ConnectionType.PowerOverEthernet))
                    {
                        return !Project.Fetch().IsPoEWarningApplicable() || this.IsConnectedOnEthernetConnection();
                    }
                    else
                    {
                        // Returns true at the first connection type for which no matching
                        // connectable is either unconnected or connected only to ends whose types
                        // all require the icon. A type with no matching connectables also counts
                        // as satisfied.
                        foreach (var connType in connectionTypes)
                        {

                            if (!connectables.Where(cnn => cnn.ConnectionTypes.Contains(connType)).Select(cnn => cnn).Any(cnn => cnn.ConnectedTo().Count() == 0 ||
                                cnn.ConnectedTo().All(con => con.ConnectionTypes.All(conType => conType.IsUnassignIconRequired()))))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public virtual void SetParentGraphicalItem(GraphicalObjectBase parentGraphicalItem)
        {
            this.ParentGraphicalItem = parentGraphicalItem;
        }
    }
}
