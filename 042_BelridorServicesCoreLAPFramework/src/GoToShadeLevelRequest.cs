/*
 * Builds a load-controller request that moves one shade to a level, with an optional delay.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class GoToShadeLevelRequest : ShadeLeapCommandRequestBase
    {
		public GoToShadeLevelRequest(string shadeId, double level)
			: base(shadeId, LeapCommandTypes.GoToShadeLevel)
		{
			// CommandType comes from GoToShadeLevelCommand's constructor, and this form leaves
			// DelayTime unset.
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToShadeLevelCommand()
				{
                    ShadeLevelParameters = new ShadeLevelParameters()
					{
						Level = level,
					}
				}
			};
		}

		/// <summary>
		/// Same as the two-argument form, but passes delayTime through as given, without parsing or
		/// checking it.
		/// </summary>
		public GoToShadeLevelRequest(string shadeId, double level, string delayTime)
			: base(shadeId, LeapCommandTypes.GoToShadeLevel)
		{
			Body = new LeapCommandRequestBody()
			{
				Command = new GoToShadeLevelCommand()
				{
                    ShadeLevelParameters = new ShadeLevelParameters()
					{
						Level = level,
						DelayTime = delayTime
					}
				}
			};
		}
	}
}
