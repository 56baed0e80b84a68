/*
 * Adds a node for a device under a TLink and then renumbers the devices on that link. Every
 * constructor leads to the five-argument one, with string.Empty for no name and -1 for no index.
 * ExecuteDo picks one of four AddNewChildInternal overloads and casts the result to TLinkNode. It
 * then resets the device's order on the communication link to 0 and passes the new node to
 * DeviceNumberManager for renumbering.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewTLinkNodeCommand : CommandBase
    {
        private const string CommandName = "AddnewTLinkNodeCommand";
        private ObjectType childObjectType;
        private string childName;
        private int index;
        private DomainDeviceBase device;

        internal AddNewTLinkNodeCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, DomainDeviceBase device)
            : this(parent, childObjectType, string.Empty, -1, device)
        {
        }

        internal AddNewTLinkNodeCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string childName, DomainDeviceBase device)
            : this(parent, childObjectType, childName, -1, device)
        {
        }

        internal AddNewTLinkNodeCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, int index, DomainDeviceBase device)
            : this(parent, childObjectType, string.Empty, index, device)
        {
        }

        public AddNewTLinkNodeCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string childName, int index, DomainDeviceBase device)
            : base(parent)
        {
            this.childObjectType = childObjectType;
            this.childName = childName;
            this.device = device;
            this.index = index;
        }

        protected override void ExecuteDo()
        {
            TLink parentLink = Target as TLink;
            // Stays null if the chosen overload returns something other than a TLinkNode, and it
            // is still passed to the renumbering step.
            TLinkNode newNode = null;
            // Example: an empty name with index 4 skips this branch and takes the next one,
            // passing 4 as the position.
            if (string.IsNullOrEmpty(childName) && index == -1)
            {
               newNode= parentLink.AddNewChildInternal(childObjectType, device) as TLinkNode;
            }
            else if (string.IsNullOrEmpty(childName) && index != -1)
            {
                newNode = parentLink.AddNewChildInternal(childObjectType, index, device) as TLinkNode ;
            }
            else if (!string.IsNullOrEmpty(childName) && index == -1)
            {
                newNode = parentLink.AddNewChildInternal(childObjectType, childName, device) as TLinkNode;
            }
            else if (!string.IsNullOrEmpty(childName) && index != -1)
            {
                newNode = parentLink.AddNewChildInternal(childObjectType, index, childName, device) as TLinkNode;
            }

            // The device's order is set to 0 before the renumbering that follows, so the
            // renumbering sees the reset value; a null device skips only the reset.
            if (device != null)
            {
                device.OrderOnCommunicationLink = 0;
            }
            //Reorder and renumber the TLink
            DeviceNumberManager.RecalculateDeviceNumbersAfterAddingTLinkNode(newNode);
        }

        protected override void UndoDo()
        {
            throw new System.NotSupportedException();
        }

        protected override string GetName()
        {
            return CommandName;
        }

        public override object[] CommandParameters
        {
            get
            {
                // The device is reported last, after the -1 and empty-string markers for index and
                // name.
                object[] param = new object[] { Target, childObjectType, childName, index, device };
                return param;
            }
        }
    }
}
