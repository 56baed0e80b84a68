/*
 * Written here: the ProcessorSystem class is marked [BelridorLogging] and logs through Log, which no piece
 * declared (the base's Log is private); the logger is the class's own, as 029 writes it.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class ProcessorSystem
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
    }
}
