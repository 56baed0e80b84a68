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
		CancelAction = 5,
		CancelAndDoNotShowAgainAction = 6,
		CancelChecked = 7,
		CancelDoNotShowAgain = 8,
		CancelNoShow = 9,
		Continue = 10,
		ContinueAction = 11,
		ContinueAndDoNotShowAgainAction = 12,
		ContinueChecked = 13,
		ContinueDoNotShowAgain = 14,
		ContinueNoShow = 15,
		ContinueWithWarning = 18,
		DontShowMessageAgain = 19,
		GoBack = 20,
		LearnMore = 21,
		None = 22,
		StopWarnings = 23
	}
}
