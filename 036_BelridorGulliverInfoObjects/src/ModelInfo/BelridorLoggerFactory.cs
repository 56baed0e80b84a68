/*
 * CreateLogger<T>, the form in which ControlTypeCommandTypeParameterTypeReference asks for its logger;
 * it hands out the logger that BelridorLogging<T> keeps. Declared nowhere in the first commit.
 */
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.CoreInfrastructure.Logging
{
    public static class BelridorLoggerFactory
    {
        public static ILogger<T> CreateLogger<T>() => BelridorLogging<T>.Log;
    }
}
