/*
 * Contract for driving a load to a level with fade and delay, plus optional color and CCT values.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public interface IGotoLoadRuntimeDomainObject
    {
        void GoToLoadState(ushort? level, ushort fadeTime, ushort delay, double? chromaticityX, double? chromaticityY, byte? vibrancy, int? warmDimCurveId, ushort? cct);
    }
}
