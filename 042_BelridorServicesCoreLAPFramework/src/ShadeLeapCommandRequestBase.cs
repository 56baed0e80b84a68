/*
 * Base for requests posted to a load controller's command processor. For example, shadeId "12"
 * gives "/loadcontroller/12/commandprocessor", and the default body holds only the command type,
 * which is enough for parameterless commands.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
	public abstract class ShadeLeapCommandRequestBase : LeapCommandRequest
	{
		public virtual String GetName()
		{
			return GetType().Name;
		}

		protected ShadeLeapCommandRequestBase(string shadeId, string commandTypes)
		{
			CommuniqueType = LeapCommuniqueType.CreateRequest.ToString();
			Header = new LeapCommandRequestHeader()
			{
				Url = String.Format("/loadcontroller/{0}/commandprocessor", shadeId)
			};
			Body = new LeapCommandRequestBody()
			{
				Command = new LeapCommand()
				{
					CommandType = commandTypes
				}
			};
		}
	}
}
