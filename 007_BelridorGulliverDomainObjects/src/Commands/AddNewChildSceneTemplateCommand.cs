/*
 * Undoable command that has the target SceneController create a scene template with the stored
 * scene number and keeps the returned template. UndoDo deletes that template, so undo is only
 * meaningful after a successful execute has assigned child.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;

class AddNewChildSceneTemplateCommand : CommandBase
{
    private SceneTemplate child;
    private uint sceneNumber;

    internal AddNewChildSceneTemplateCommand(ProjectDomainObjectBase parent, uint sceneNumber)
        : base(parent)
    {
        this.sceneNumber = sceneNumber;
    }

    protected override void ExecuteDo()
    {
        this.child = ((SceneController)Target).AddNewSceneTemplateWithSceneNumberInternal(this.sceneNumber);
    }

    protected override void UndoDo()
    {
        this.child.Delete();
    }

    protected override string GetName()
    {
        return "AddNewChildSceneTemplateCommand";
    }

    public override object[] CommandParameters
    {
        get
        {
            return new object[] { Target, sceneNumber };
        }
    }
}
