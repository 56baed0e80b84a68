/*
 * Adds a child of a given object type under a TLinkNode, passing along the power supply output
 * that feeds it. Every constructor leads to the five-argument one, with string.Empty for no name
 * and -1 for no index. ExecuteDo chooses among four AddNewChildInternal overloads by those two
 * markers. The created child is not kept.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddnewTLinkCommand : CommandBase
    {
        private const string CommandName = "AddnewTLinkCommand";
        private ObjectType childObjectType;
        private string childName;
        private int index;
        private PowerSupplyOutput powerSupplyOutput;

        internal AddnewTLinkCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, PowerSupplyOutput powerSupplyOutput)
            : this(parent, childObjectType, string.Empty, -1, powerSupplyOutput)
        {
        }

        internal AddnewTLinkCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string childName, PowerSupplyOutput powerSupplyOutput)
            : this(parent, childObjectType, childName, -1, powerSupplyOutput)
        {
        }

        internal AddnewTLinkCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, int index, PowerSupplyOutput powerSupplyOutput)
            : this(parent, childObjectType, string.Empty, index, powerSupplyOutput)
        {
        }

        public AddnewTLinkCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string childName, int index, PowerSupplyOutput powerSupplyOutput)
            : base(parent)
        {
            this.childObjectType = childObjectType;
            this.childName = childName;
            this.index = index;
            this.powerSupplyOutput = powerSupplyOutput;
           
        }

        protected override void ExecuteDo()
        {
            // as yields null when the target is not a TLinkNode, and the call below then throws
            // NullReferenceException instead of InvalidCastException.
            TLinkNode parentLink = Target as TLinkNode;

            // Example: (node, type, "A1", 3, output) has both a name and an index, so the last
            // branch runs and passes the index before the name.
            if (string.IsNullOrEmpty(childName) && index == -1)
            {
                parentLink.AddNewChildInternal(childObjectType, powerSupplyOutput);
            }
            else if (string.IsNullOrEmpty(childName) && index != -1)
            {
                parentLink.AddNewChildInternal(childObjectType, index, powerSupplyOutput);
            }
            else if (!string.IsNullOrEmpty(childName) && index == -1)
            {
                parentLink.AddNewChildInternal(childObjectType, childName, powerSupplyOutput);
            }
            else if (!string.IsNullOrEmpty(childName) && index != -1)
            {
                parentLink.AddNewChildInternal(childObjectType, index, childName, powerSupplyOutput);
            }
            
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
                // Values come back in constructor order, including the -1 and empty-string markers
                // when no index or name was given.
                object[] param = new object[] { Target, childObjectType, childName, index, powerSupplyOutput };
                return param;
            }
        }
    }
}
