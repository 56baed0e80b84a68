/*
 * Result of a DMX channel command; Unknown, at value 0, is the default.
 */
namespace Belridor.Gulliver.ModelViews
{
	public enum DMXChannelCommandStatus
	{
		Unknown,
		Succeeded,
		Failed
	}
}
