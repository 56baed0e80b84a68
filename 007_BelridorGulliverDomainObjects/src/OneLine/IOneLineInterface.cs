/*
 * Two read-only input voltage strings, one for each interface.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLineInterface
    {
        string InputVoltageOfFirstInterface { get;}
        string InputVoltageofSecondInterface{get;}
    }
}
