/*
 * Import wizard mode: importing a floor plan or changing one.
 */
namespace Belridor.Gulliver.FloorPlan.Import;

public enum ImportFloorPlanWizardViewMode
{
    Import,
    Change
}
