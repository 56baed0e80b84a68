/*
 * A command that passes a feed string to the switch leg it targets by calling
 * UpdateFeedForAllSWLCAssignedToDevice. The switch leg is handed to the base command as its target
 * and read back through SwitchLeg; undoing throws a BelridorException.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
  public class UpdateFeedForDeviceCommand : CommandBase
{
    public UpdateFeedForDeviceCommand(SwitchLeg switchLeg, string feed)
        : base(switchLeg)
    {
        this.feed = feed;
    }

    #region Overrides

    protected override void ExecuteDo()
    {
        SwitchLeg.UpdateFeedForAllSWLCAssignedToDevice(Feed);
    }

    protected override void UndoDo()
    {
        throw new BelridorException(I18NStringKey.NOT_YET_IMPLEMENTED);
    }

    protected override string GetName()
    {
        return "UpdateFeedForDeviceCommand";
    }

    #endregion

    #region Properties


    internal SwitchLeg SwitchLeg
    {
        // Null if the base Target is not a SwitchLeg, since it is read with an as cast.
        get { return Target as SwitchLeg; }
    }

    internal string Feed
    {
        get { return this.feed; }
    }

    #endregion

    #region Data Members

    private string feed;

    #endregion
}
}
