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
		All
	}
}
