/*
 * Pairs a user name with the list of agreements that user has been shown.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class UserAcknowledgment
	{
		public string UserName { get; set; }

		public IList<Agreement> Agreements { get; set; }
	}
}
