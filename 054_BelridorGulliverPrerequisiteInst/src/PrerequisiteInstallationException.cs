/*
 * Exception type the installer surfaces for every install failure; BeginInstallation wraps other
 * exceptions in it and keeps the original as the inner exception.
 */
using System;

namespace Belridor.Gulliver.PrerequisiteInstallation
{
    [Serializable]
    public class PrerequisiteInstallationException : Exception
    {
        public PrerequisiteInstallationException(string message)
            : base(message)
        {
        }

        public PrerequisiteInstallationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
