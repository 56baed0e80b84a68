/*
 * Assigns the areas picked on the drawing to the riser selected in the shared floor-plan view
 * data, dropping shapes that are not areas. If every remaining area already has that riser,
 * nothing happens. If any area belongs to a different, specified riser, a confirmation callout for
 * the areas opens on the selected floor's canvas instead, and no assignment is made here.
 * Otherwise each area not yet on the riser is assigned, one at a time.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Handler for Riser Assignment
    /// </summary>
    public static class RiserAssignmentActionHandler
    {
        /// <summary>
        /// Handles Riser Assignment.
        /// </summary>
        /// <param name="assignmentParameter">Assignemnt parameter</param>
        public static void OnRiserAssignment(ShapeCommandParameters assignmentParameter)
        {
            Riser riser = FloorPlanViewCommonData.Instance.SelectedRiser;
            if (riser == null)
            {
                return;
            }

            var selectedAreas = assignmentParameter.SelectedShapes.Select(shape =>
                    GetGraphicalAreaFromShape(shape)).OfType<GraphicalArea>();

            // When no area shapes are selected, All returns true, so the method returns without
            // doing anything.
            var isAllAreasAssigned = selectedAreas.All(gArea => gArea.AssociatedRiser == riser);

            if (isAllAreasAssigned)
            {
                return;
            }

            // Example: area A is on the unspecified riser, area B is on riser R2, and R1 is
            // selected. B makes this true, so the popup opens for both A and B.
            var showConfirmationMessage = ShowConfirmationMessage(riser, selectedAreas);
            if (showConfirmationMessage)
            {
                OpenConfirmationPopup(selectedAreas);
                return;
            }

            foreach (var area in selectedAreas)
            {
                // Each area has its own try, so one failed validation shows its error and the loop
                // goes on with the next area.
                try
                {
                    if (area.AssociatedRiser != riser)
                    {
                        riser.AssignGraphicalArea(area);
                    }
                }
                catch (PreValidationException ex)
                {
                    ServiceLocator.Instance.GetMessageDialogService().ShowError(ex.Message);
                }
            }
        }

        private static void OpenConfirmationPopup(IEnumerable<GraphicalArea> areas)
        {
            var drawingCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
            var view = ServiceLocator.Instance.Get<ICanvasChildViewProvider>().GetRiserConfirmationView(areas);
            var popupParameters = new CallOutPopupParameters(null, view)
            {
                HandleMouseUp = true
            };

            drawingCanvas.AddCallOutPopupFor(popupParameters);
        }

        private static GraphicalArea GetGraphicalAreaFromShape(IDrawableShape shape)
        {
            if (shape.ParentGraphicalItem != null
                && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
            {
                return shape.ParentGraphicalItem as GraphicalArea;
            }

            return default;
        }

        private static bool ShowConfirmationMessage(Riser riser, IEnumerable<GraphicalArea> selectedAreas)
        {
            return selectedAreas.Any(gArea => IsAreaAssignedToDifferentTemplate(gArea, riser));
        }

        private static bool IsAreaAssignedToDifferentTemplate(GraphicalArea area, Riser riser)
        {
            // An area counts as conflicting only if its current riser is a real one other than the
            // selected riser. Areas on the unspecified riser are taken over without asking.
            return !area.AssociatedRiser.IsUnspecifiedRiser && area.AssociatedRiser != riser;
        }
    }
}
