/*
 * Undoable command that asks an integration command set to add a new integration command named
 * from baseName with the next available name. It remembers the created command and deletes it on
 * undo. The parent, passed in as a ProjectDomainObjectBase, must be an IntegrationCommandSet, or
 * the cast in ExecuteDo throws.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;

class AddNewChildIntegrationCommandWithNextavailableNameCommand : CommandBase
{
    private IntegrationCommand child;
    private string baseName;

    internal AddNewChildIntegrationCommandWithNextavailableNameCommand(ProjectDomainObjectBase parent, string baseName)
        : base(parent)
    {
        this.baseName = baseName;
    }

    protected override void ExecuteDo()
    {
        child = ((IntegrationCommandSet)Target).AddNewIntegrationCommandWithNextavailableNameInernal(baseName);
    }

    protected override void UndoDo()
    {
        child.Delete();
    }

    protected override string GetName()
    {
        return "AddNewChildIntegrationCommandWithNextavailableNameCommand";
    }

    public override object[] CommandParameters
    {
        get
        {
            return [Target, baseName];
        }
    }
}
