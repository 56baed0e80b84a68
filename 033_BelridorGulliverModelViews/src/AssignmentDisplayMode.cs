/*
 * Display filters for assignments; values start at 1, so the default 0 matches no member.
 */
namespace Belridor.Gulliver.ModelViews
{
	public enum AssignmentDisplayMode
	{
		UnassignedCompatible = 1,
		UnassignedCompatibleAndIncompatible,
		UnassignedAndAssignedCompatible,
		All,
		// named by 033 (ModelViews), written here; numbers not in the first commit
		AByC = 5,
		AByCEdit = 6,
		AllowLowerOnly = 7,
		AllowRaiseLowerExceptFavoritePosition = 8,
		AllowRaiseLowerOnly = 9,
		AllowRaiseOnly = 10,
		AlreadyAssignedToZoneInCurrentDevice = 11,
		AlreadyAssignedToZoneInCurrentSystem = 12,
		Assign = 13,
		CByA = 14,
		CByAEdit = 15,
		NotAssignedToZoneInCurrentDevice = 16,
		NotAssignedToZoneInCurrentSystem = 17,
		Review = 18,
		ReviewAll = 19,
		UnAssign = 20,
		UnassignedAndAssignedCompatibleAndIncompatible = 21,
		UnassignedCompatibleAndAssigned = 22,
		UnassignedCompatibleAndIncompatibleAndAssigned = 23,
		// members named by 047, written here; numbers not in the first commit
		AdvancedDisplay = 24,
		ByArea = 27
	}
}
