/*
 * Builds a create request that sets a switch-leg controller's dimmed level, addressed by xid at
 * the switch-leg endpoint.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToDimmedLevelSwitchLegControllerRequest : SwitchLegControllerLeapCommandRequestBase
	{
        public GoToDimmedLevelSwitchLegControllerRequest(string switchLegControllerXid, ushort level)
            : base(LeapCommuniqueType.CreateRequest.ToString(), LeapEndPointProvider.SwitchLegController, switchLegControllerXid)
		{
			// The ushort level widens to the float Level. For example, 75 becomes 75.0. FadeTime
			// and DelayTime stay unset.
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToDimmedLevelLeapCommand()
				{
					CommandType = LeapCommandTypes.GoToDimmedLevel,
					DimmedLevelParameters = new DimmedLevelParameters()
					{
						Level = level,
					}
				}
			};
		}
	}

	public class GoToDimmedLevelLeapCommand : LeapCommand
	{
		public DimmedLevelParameters DimmedLevelParameters { get; set; }
	}
}
