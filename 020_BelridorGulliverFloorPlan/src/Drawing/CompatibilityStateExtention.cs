/*
 * Groups the area-to-template compatibility states into yes-or-no tests, which are used to choose
 * opacities and colours for area shapes.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    internal static class CompatibilityStateExtention
    {
        internal static bool IsCompatible(this AreaAndAreaTemplateCompatibiltyState compatibleState)
        {
            // AssignedToSameTemplate and Unknown are neither compatible nor incompatible here.
            return compatibleState == AreaAndAreaTemplateCompatibiltyState.CompatibleAndUnassigned 
                || compatibleState == AreaAndAreaTemplateCompatibiltyState.CompatibleAndAssignedToAnotherTemplate;
        }

        internal static bool IsInCompatible(this AreaAndAreaTemplateCompatibiltyState compatibleState)
        {
            return compatibleState == AreaAndAreaTemplateCompatibiltyState.InCompatibleAndUnassigned 
                || compatibleState == AreaAndAreaTemplateCompatibiltyState.InCompatibleAndAssignedToAnotherTemplate;
        }

        internal static bool IsTemplateAssigned(this AreaAndAreaTemplateCompatibiltyState compatibleState)
        {
            // True for any state in which the area holds some template, including an incompatible
            // one; the unassigned states and Unknown give false.
            switch (compatibleState)
            {
                case AreaAndAreaTemplateCompatibiltyState.AssignedToSameTemplate:
                case AreaAndAreaTemplateCompatibiltyState.CompatibleAndAssignedToAnotherTemplate:
                case AreaAndAreaTemplateCompatibiltyState.InCompatibleAndAssignedToAnotherTemplate:
                    return true;
                default:
                    return false;
            }
        }
    }
}
