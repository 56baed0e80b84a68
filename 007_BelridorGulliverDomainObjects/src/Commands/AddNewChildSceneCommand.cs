/*
 * Undoable command that has a scene controller create a scene with the given scene number, keeps
 * the created scene and deletes it on undo. The parent must be a SceneController for the cast in
 * ExecuteDo to succeed.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;

class AddNewChildSceneCommand : CommandBase
{
    private Scene child;
    private uint sceneNumber;

    internal AddNewChildSceneCommand(ProjectDomainObjectBase parent, uint sceneNumber)
        : base(parent)
    {
        this.sceneNumber = sceneNumber;
    }

    protected override void ExecuteDo()
    {
        child = ((SceneController)Target).AddNewSceneWithSceneNumberInternal(sceneNumber);
    }

    protected override void UndoDo()
    {
        child.Delete();
    }

    protected override string GetName()
    {
        return "AddNewChildSceneCommand";
    }

    public override object[] CommandParameters
    {
        get
        {
            return [Target, sceneNumber];
        }
    }
}
