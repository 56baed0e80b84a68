/*
 * Port command processor kinds as uint, Unknown 0 then General 1 through Tweaker 6.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum PortCommandProcessors : uint
    {
        Unknown = 0,

        General,

        Integration,

        Engineering,

        EOL,

        Diagnostic,

        Tweaker
    }
}
