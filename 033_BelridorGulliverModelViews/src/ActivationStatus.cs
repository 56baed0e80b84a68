/*
 * Outcome of device activation: the heard device type was correct, incorrect, or none.
 */
namespace Belridor.Gulliver.ModelViews
{
	public enum ActivationStatus
	{
		CorrectDeviceTypeHeard,
		IncorrectDeviceTypeHeard,
		None
	}
}
