/*
 * Continue or Cancel choice combined with the show-again choice.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public enum ContinueCancelShowAgainResult
	{
		ContinueShowAgain,

		ContinueDontShowAgain,

		CancelShowAgain,

		CancelDontShowAgain
	}
}
