/*
 * Parses a certificate Parameter of the form StoreLocation|StoreName|patterns, for example
 * "LocalMachine|Root|*.cer,*.crt".
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Belridor.Gulliver.PrerequisiteInstallation
{
    internal class CertificateParameter
    {
        public StoreLocation StoreLocation { get; private set; }

        public StoreName StoreName { get; private set; }

        public string[] FileExtensions { get; private set; }

        public CertificateParameter(string parameter)
        {
            var parameters = parameter.Split(Installation.ParameterSeparator);
            // Enum.Parse is case-sensitive and throws on unknown names; a string with fewer than
            // three parts throws when indexed.
            StoreLocation = (StoreLocation)Enum.Parse(typeof(StoreLocation), parameters[0]);
            StoreName = (StoreName)Enum.Parse(typeof(StoreName), parameters[1]);
            FileExtensions = parameters[2].Split(InstallCondition.ValueSeparator);
        }
    }
}
