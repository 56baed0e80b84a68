/*
 * Toggles whether a selected area belongs to the request for information chosen in the shared
 * floor-plan view data. Nothing happens when no request is selected. Rule failures are logged and
 * shown to the user.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    [BelridorLogging]
    public static class RFIActionsHandler
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        public static void OnRFIAssignment(ShapeCommandParameters assignmentParameter)
        {
            var selectedRFI = FloorPlanViewCommonData.GetInstance().SelectedRFI;
            if (selectedRFI is null)
            {
                return;
            }

            // Only the first selected shape is used, and its graphical item's domain object is
            // taken as an Area.
            var selectedArea =
                assignmentParameter.SelectedShapes.Select(
                    shape => (shape.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject() as Area)
                    .First();
            try
            {
                // Acting on an area that is already assigned removes it, so the same action both
                // adds and removes.
                if (selectedRFI.AssignedAreas.Contains(selectedArea))
                {
                    selectedRFI.UnassignArea(selectedArea);
                }
                else
                {
                    selectedRFI.AssignArea(selectedArea);
                }
            }
            catch (BusinessRuleException exception)
            {
                Log.LogError(exception, "RFI Assignment aborted");
                ServiceLocator.Instance.GetMessageDialogService().ShowError(exception.Message);
            }
        }
    }
}
