/*
 * Gives out one BACNetIdManager per resolver instance. The manager is created with the resolver,
 * and every ResolveBACNetIdManager call returns that same object, so callers that share the
 * resolver share its state.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class SingletonBACNetIdManagerResolver : IBACNetIdManagerResolver
    {
        readonly BACNetIdManager bacNetIdManager = new BACNetIdManager(); 

        public IBACNetIdManager ResolveBACNetIdManager()
        {
            return bacNetIdManager;
        }

        private static ILogger<SingletonBACNetIdManagerResolver> Log
        {
            get
            {
                return BelridorLogging<SingletonBACNetIdManagerResolver>.Log;
            }
        }
    }
}
