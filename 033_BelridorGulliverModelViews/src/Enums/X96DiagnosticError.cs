/*
 * Reasons an X96 diagnostic can fail, each with a text id; LinkNotAvailable is the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews.Enums
{
	public enum X96DiagnosticError
	{
		[I18NInformation(37291)]
		LinkNotAvailable,
		[I18NInformation(37292)]
		NeedsFirmwareUpdate,
		[I18NInformation(37305)]
		DeviceNotReachable,
		[I18NInformation(37307)]
		UnknownError
	}
}
