/*
 * Defines the print choices as a type-safe enumeration; the private constructor means values can
 * only be created inside this class, which creates the three shown here.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports;

[BelridorLogging]
public sealed class PrintOption : TypeSafeEnum
{
    public static PrintOption PrintAll = new PrintOption();
    public static PrintOption PrintOneLine = new PrintOption();
    public static PrintOption PrintWithoutOneLine = new PrintOption();

    private PrintOption() { }
}
