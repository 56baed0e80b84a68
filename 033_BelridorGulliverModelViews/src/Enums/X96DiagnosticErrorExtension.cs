/*
 * Maps a subscription error code to a diagnostic error: 1 and 2 each have their own value, and any
 * other code becomes UnknownError.
 */
namespace Belridor.Gulliver.ModelViews.Enums
{
	public static class X96DiagnosticErrorExtension
	{
		public static X96DiagnosticError FromSubScriptionErrorCode(int errorCode)
		{
			return (errorCode) switch
			{
				1 => X96DiagnosticError.DeviceNotReachable,
				2 => X96DiagnosticError.NeedsFirmwareUpdate,
				_ => X96DiagnosticError.UnknownError,
			};
		}
	}
}
