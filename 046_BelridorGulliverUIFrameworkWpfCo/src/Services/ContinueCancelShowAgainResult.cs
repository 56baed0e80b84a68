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

		CancelDontShowAgain,
		// members named by 047, written here; numbers not in the first commit
		Cancel = 4,
		Continue = 10,
		ContinueDoNotShowAgain = 14,
		None = 22,
	}
}
