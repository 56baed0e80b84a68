/*
 * Attaches the version file and document file names to an agreement type.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class AgreementFileAttribute : Attribute
	{
		public required string VersionFile { get; set; }

		public string DocumentFile { get; set; } = null;
	}
}
