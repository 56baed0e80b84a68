/*
 * Parses "ValueName|Kind|Value", for example "Enabled|DWord|1", where Kind is a RegistryValueKind
 * name.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System;
using Microsoft.Win32;

namespace Belridor.Gulliver.PrerequisiteInstallation
{
    internal class RegistrySubKeyParameter
    {
        public string ValueName { get; }

        public RegistryValueKind ValueKind { get; }

        public string Value { get; }

        public RegistrySubKeyParameter(string parameter)
        {
            var parameters = parameter.Split(Installation.ParameterSeparator);
            ValueName = parameters[0];
            ValueKind = (RegistryValueKind)Enum.Parse(typeof(RegistryValueKind), parameters[1]);
            // Parts after the third are ignored, so Value cannot contain a pipe.
            Value = parameters[2];
        }
    }
}
