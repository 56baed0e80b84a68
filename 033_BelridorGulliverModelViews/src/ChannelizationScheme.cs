/*
 * Channelization schemes: Default has value 0 and Modulas has value 1.
 */
namespace Belridor.Gulliver.ModelViews
{
	public enum ChannelizationScheme
	{
		Default,
		Modulas
	}
}
