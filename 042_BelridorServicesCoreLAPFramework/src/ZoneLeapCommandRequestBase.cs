/*
 * Base for requests posted to a zone's command processor. Each constructor sets the create
 * communique type, the URL, and a body holding only the command type, which subclasses may replace
 * with a richer command.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
	public abstract class ZoneLeapCommandRequestBase : LeapCommandRequest
	{
		/// <summary>
		/// Sent as the Accept header only by the xid constructor.
		/// </summary>
		private const string AcceptParameter = "endpoint-version=2";

		/// <summary>
		/// Returns the runtime class name, for example "GoToSceneRequest".
		/// </summary>
		public virtual String GetName()
		{
			return GetType().Name;
		}

		protected ZoneLeapCommandRequestBase(uint zoneId, string commandTypes)
		{
			CommuniqueType = LeapCommuniqueType.CreateRequest.ToString();
			Header = new LeapCommandRequestHeader()
			{
				Url = String.Format("/zone/{0}/commandprocessor", zoneId)
			};
			Body = new LeapCommandRequestBody()
			{
				Command = new LeapCommand()
				{
					CommandType = commandTypes
				}
			};
		}

		/// <summary>
		/// Addresses the zone by xid, as in "/zone/xid:{zoneXid}/commandprocessor", and asks for
		/// endpoint version 2. The numeric overload leaves Accept unset.
		/// </summary>
		protected ZoneLeapCommandRequestBase(string zoneXid, string commandTypes)
		{
			CommuniqueType = LeapCommuniqueType.CreateRequest.ToString();
			Header = new LeapCommandRequestHeader()
			{
				Url = String.Format("/zone/xid:{0}/commandprocessor", zoneXid),
				Accept = AcceptParameter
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
