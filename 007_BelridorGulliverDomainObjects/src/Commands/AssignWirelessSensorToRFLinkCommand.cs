/*
 * Assigns a wireless sensor's link node to an RF link, then makes sure the owning control station
 * device's sensor is attached to one of that device's sensor connections. The constructor rejects
 * non-RF links, ExecuteDo does the link assignment and then the sensor attachment, and undo is not
 * supported.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class AssignWirelessSensorToRFLinkCommand :
        CommandBase
    {
        #region Constructor

        internal AssignWirelessSensorToRFLinkCommand(LinkNode linkNode, Link targetLink, uint? addressOnLink)
            : base(linkNode)    
        {
            // The check runs at construction, so a command holding a non-RF link is never built
            // and ExecuteDo can rely on the link kind.
            if (!targetLink.IsRFLink)
            {
                throw new ArgumentException(string.Format("{0}, is not RF Link", targetLink), nameof(targetLink));
            }
            this.targetLink = targetLink;
            this.addressOnLink = addressOnLink;
        }
        #endregion

        protected override void ExecuteDo()
        {
            LinkNode rfLinkNode = this.Target as LinkNode;
            rfLinkNode.AssignToLinkInternal(addressOnLink, targetLink);
            // Target must be a LinkNode whose parent is a ControlStationDevice; both casts use as,
            // so any other shape ends in a null reference below.
            ControlStationDevice controlDevice = rfLinkNode.BelridorParent as ControlStationDevice;
            if (controlDevice.ChildSensorConnections.Any())
            {
                Sensor sensor = controlDevice.Sensor;
                // The sensor is attached to the device's first child connection only when none of
                // its associated connections has the sensor's own parent as its parent.
                if (sensor.ObservableChildSensorSensorConnectionAssociation.FirstOrDefault(ssc => ssc.AssociatedSensorConnection.BelridorParent.Equals(sensor.BelridorParent)) == null)
                {
                    controlDevice.AssignSensor(controlDevice.ChildSensorConnections[0], sensor);
                }
            }
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.UndoOperationNotSupported);
        }

        protected override string GetName()
        {
            return "AssignWirelessSensorToRFLinkCommand";
        }

        private readonly Link targetLink;
        public override object[] CommandParameters
        {
            // Order is the target link node, then the link, then the address, which may be null.
            get { return new object[] { Target, targetLink, addressOnLink }; }
        }

        private readonly uint? addressOnLink;
    }
}
