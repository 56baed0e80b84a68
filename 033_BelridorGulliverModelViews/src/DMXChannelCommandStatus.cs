/*
 * Result of a DMX channel command; Unknown, at value 0, is the default.
 */
namespace Belridor.Gulliver.ModelViews
{
	public enum DMXChannelCommandStatus
	{
		Unknown,
		Succeeded,
		Failed,
		// members named by 047, written here; numbers not in the first commit
		CommandIssuedSucceeded = 3,
		CommandNotIssued = 4,
		Error = 5
	}
}
