/*
 * Reply carrying a list of operation statuses, identified as OperationStatusCommandResponse by its
 * ResponseType.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
	public class OperationStatusCommandResponse : LeapCommandResponse
	{
		public override LeapResponseType ResponseType => LeapResponseType.OperationStatusCommandResponse;

		public OperationStatusCommandResponseBody Body { get; set; }
	}

	public class OperationStatusCommandResponseBody : LeapCommandResponseBody
	{
		public List<OperationStatus> OperationStatuses { get; set; }
	}
}
