/*
 * Command that has a trigger add a delay action with the given delay time, using the overload
 * without an index when index is -1 and the indexed overload otherwise. The added action is not
 * kept. UndoDo throws a localized exception, so the command cannot be undone.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects.Commands;


class AddNewDelayActionCommand : CommandBase
{
    private int index;
    private uint delayTime;

    #region constructors

    internal AddNewDelayActionCommand(Trigger parentTrigger, uint delayTime)
        : this(parentTrigger, -1, delayTime)
    {

    }

    private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

    public AddNewDelayActionCommand(Trigger parentTrigger, int index, uint delayTime) : base(parentTrigger)
    {
        this.index = index;
        this.delayTime = delayTime;
    }

    protected override void ExecuteDo()
    {
        // -1 is what the two-argument constructor passes, and it selects the overload without an
        // index.
        if (index == -1)
        {
            ((Trigger)Target).AddNewDelayActionInternal(delayTime);
        }
        else
        {
            ((Trigger)Target).AddNewDelayActionInternal(index, delayTime);
        }
    }

    protected override string GetName()
    {
        return "AddNewDelayActionCommand";
    }

    protected override void UndoDo()
    {
        throw new System.Exception(stringManager.GetExceptionString(I18NStringKey.InvalidEvalMethodType, new object[] { "AddNewDelayActionCommand", "UndoDo" }));
    }
    #endregion constructors
}
