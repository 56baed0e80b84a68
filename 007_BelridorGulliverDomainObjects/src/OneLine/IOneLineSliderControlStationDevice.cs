/*
 * Contract for a slider control station device: slider count, take switch presence and gangs used.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
	public interface IOneLineSliderControlStationDevice : IOneLineControlStationDevice
	{
		int NumberOfSliders { get; }
		bool IsTakeSwitchPresent { get; }
		int NumberOfGangsTakenByQSSlider { get; }
	}
}
