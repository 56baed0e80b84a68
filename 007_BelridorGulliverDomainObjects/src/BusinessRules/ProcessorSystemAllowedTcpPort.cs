/*
 * Checks the TCP port entered on a processor system. A null or empty value passes, and text that
 * does not parse as an int fails. A parsed port must lie from minPort to maxPort. Targets of any
 * other object type pass without a check.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ProcessorSystemAllowedTcpPort : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Inclusive bounds of the TCP port range, so 0 is excluded.
        /// </summary>
        private const int minPort = 1;
        private const int maxPort = 65535;

        private ProcessorSystemAllowedTcpPort(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        private ProcessorSystemAllowedTcpPort(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
           : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static ProcessorSystemAllowedTcpPort Create( Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey )
        {
            return new ProcessorSystemAllowedTcpPort( domainObjectType, propertyName, errorMessageStringKey );
        }

        protected override bool ValidateRule( IDomainObject target, Object propertyValue )
        {
            switch ( target.ObjectType )
            {
                case ObjectType.ProcessorSystem: 
                    // The value is read as text, so strings and numbers go through the same parse.
                    string portStr = propertyValue != null ? propertyValue.ToString() : null;

                    // A missing value is accepted, so the port may be left blank.
                    if ( !string.IsNullOrEmpty( portStr ) )
                    {
                        int port;

                        bool portIsValid = int.TryParse( portStr, out port );
                        if ( !portIsValid )
                        {
                            return false;
                        }

                        // Example: "8080" passes, "0" and "70000" fail, and "80a" fails to parse.
                        if ( port < minPort || port > maxPort )
                        {
                            return false;
                        }
                    }

                    return true;
            }

            // Reached only for object types other than ProcessorSystem.
            return true;
        }
    }
}
