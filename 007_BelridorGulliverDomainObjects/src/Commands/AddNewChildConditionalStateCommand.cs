/*
 * Wraps the creation of a conditional state under a simple conditional programming model as an
 * undoable command. ExecuteDo asks the target model to create the state from the stored variable
 * state and object type, and keeps the returned child. UndoDo deletes that child, so undo depends
 * on ExecuteDo having run first, because child is only assigned there.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;

class AddNewChildConditionalStateCommand : CommandBase
{
    private ConditionalState child;
    private VariableState variableState;
    private ObjectType programmingModelObjectType;

    internal AddNewChildConditionalStateCommand(SimpleConditionalProgrammingModel parentSimpleConditionalProgrammingModel, VariableState variableState, ObjectType programmingModelObjectType)
        : base((IDomainObject)parentSimpleConditionalProgrammingModel)
    {
        this.programmingModelObjectType = programmingModelObjectType;
        this.variableState = variableState;
    }

    protected override void ExecuteDo()
    {
        this.child = ((SimpleConditionalProgrammingModel)Target).AddNewConditionalStateInternal(this.variableState, programmingModelObjectType);
    }

    protected override void UndoDo()
    {
        this.child.Delete();
    }

    protected override string GetName()
    {
        return "AddNewChildConditionalStateCommand";
    }

    public override object[] CommandParameters
    {
        get
        {
            return new object[] { Target, variableState, programmingModelObjectType };
        }
    }
}
