/*
 * Records which version of one agreement type a user accepted, and derives the accepted state from
 * it.
 */
using System;
using Newtonsoft.Json;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class Agreement
	{
		public Version VersionAccepted { get; set; }
		public AgreementType Type { get; set; }
		[JsonIgnore]
		public bool IsAccepted
		{
			// The version file is read again on every get, so a newer version file turns a stored
			// acceptance back to false.
			get => Type.GetCurrentVersion() == VersionAccepted;
			set
			{
				if (value)
				{
					VersionAccepted = Type.GetCurrentVersion();
				}
				else
				{
					VersionAccepted = null;
				}
			}
		}
	}
}
