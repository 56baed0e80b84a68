/*
 * Icon choice for a custom dialog, with None as the zero default.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public enum CustomDialogIcons
	{
		None,
		Information,
		Question,
		Exclamation,
		Stop,
		Warning,
		Success,
		// named by 020 (the floor plan), written here; numbers not in the first commit
		Confirmation = 7,
		WarningIcon = 8,
		// members named by 047, written here; numbers not in the first commit
		Error = 9,
		CannotField = 10,
		// named by 047's design and programming screens, written here; numbers not in the first commit
		Alert = 11,
		AttentionNew = 12,
		CheckMark = 13,
		HighlightError = 14,
		QuestionMark = 15,
		QuestionMessage = 16,
		WarningOneButton = 17,
		WarningOrError = 18,
		// members named by 047, written here; numbers not in the first commit
		Caution = 19,
		Saveicon = 20,
		// named by 047's shell (the RA2 upgrade's locked-project message); number not in the first commit
		Lock = 21,
	}
}
