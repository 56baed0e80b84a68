/*
 * Import wizard mode: importing a floor plan or changing one.
 */
namespace Belridor.Gulliver.FloorPlan.Import;

public enum ImportFloorPlanWizardViewMode
{
    Import,
    Change,
    // named by the floor plan's own files; numbers not in the first commit
    ImageDisplay = 2,
}
