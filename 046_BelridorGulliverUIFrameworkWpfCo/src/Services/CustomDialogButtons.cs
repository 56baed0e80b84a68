/*
 * Button sets a custom dialog can show, each named by its buttons in order.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public enum CustomDialogButtons
	{
		OK,

		IAgreeCancel,

		OKCancel,

		YesNo,

		YesNoCancel,

		RetryCancel,

		ContinueCancel,

		ContinueCancelShowAgain,

		Close,

		DeleteCancel,

		DeleteAllCancel,

		ChangeAllCancel
	}
}
