/*
 * Device connection states with localized string ids; Unknown, at value 0, is the default until
 * another state is set.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
	public enum DeviceConnectionStates
	{
		[I18NInformation(14410)] //IDS_MT_STATUS_UNKNOWN = 14410
		Unknown,

		[I18NInformation(3201)] //IDS_MT_STATUS_CONNECTED = 3201
		Connected,

		[I18NInformation(20783)] //IDS_MT_STATUS_DISCONNECTED = 20783
		Disconnected
	}
}
