/*
 * Startup service choices with display text; Unknown, the zero default, has no identifier.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum StartupAndWarrantyType
{
    Unknown = 0,
    [I18NInformation(17354)] NoStartup = 1,
    [I18NInformation(17355)] PhoneStartup = 2,
    [I18NInformation(17356)] OnsiteStartup = 3
}
