/*
 * Written for the build: OneLineLink holds the PoE panel it builds for a new QS panel's dummy link under this
 * interface, which the first commit declares nowhere; OneLinePOEPanel implements it, as the other one-line panels
 * implement theirs.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public interface IOneLinePOEPanel : IOneLineItem, IOneLineDevice
    {
    }
}
