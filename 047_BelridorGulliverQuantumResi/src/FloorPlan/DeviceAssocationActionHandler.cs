/*
 * Toggles the link between the device picked for area control and a clicked area: an area already
 * among its remote areas is unlinked, any other area is linked. The device comes from the shared
 * floor-plan view data and the area from the selected shape's domain object. If linking turns the
 * device's assignment warning from off to on, the warning layer for the canvas's controller type
 * is set to not applicable. Business-rule failures are logged and shown in an error dialog.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.FloorPlan;

/// <summary>
/// Class to hold the action handlers for Device association.
/// </summary>
[BelridorLogging]
public static partial class DeviceAssocationActionHandler
{
    /// <summary>
    /// Gets the Logger to use for this class (which manages logging with the <see cref="BelridorLoggingAttribute"/> attribute).
    /// </summary>
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    /// <summary>
    /// Method to handle the Device Assignment to Area.
    /// </summary>
    /// <param name="assignmentParameter">The Parameter class contain selected and non-selected area shapes.</param>
    public static void OnDeviceAssignment(ShapeCommandParameters assignmentParameter)
    {
        var selectedAreaDeviceShape = FloorPlanViewCommonData.GetInstance().SelectedAreaFunctionDevice;
        // With no device picked for area control, a click changes nothing.
        if (selectedAreaDeviceShape is null)
        {
            return;
        }

        // Only the first selected shape counts; First throws when none are selected, and this
        // happens outside the try below.
        var areaAssociated = assignmentParameter.SelectedShapes.Select(
            (shape) =>
            {
                return ((shape.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject() as Area);
            }).First();

        try
        {
            // Membership in the device's remote areas decides whether this click unlinks or links.
            if (selectedAreaDeviceShape.GetRemoteAreas().Contains(areaAssociated))
            {
                selectedAreaDeviceShape.UnassignRemoteAreaAssociation(areaAssociated);
            }
            else
            {
                // The warning state is read before assigning so only an off-to-on change touches
                // the layer; a warning that was already on leaves the layer state as it is.
                bool isPreviousWarningEnabled = selectedAreaDeviceShape.IsAssignmentWarningEnabled;
                selectedAreaDeviceShape.AssignRemoteAreaAssociation(areaAssociated);

                // if device association warning check found in this case, If yes, disabling it for the floor.
                if (selectedAreaDeviceShape.IsAssignmentWarningEnabled
                    && !isPreviousWarningEnabled)
                {
                    Singleton<LayerInfoManager>.Instance.GetLayerInfo(
                        ((FloorPlanViewCommonData.GetInstance().FloorPlanCanvas as DrawingCanvas).DrawingLayerController).ControllerType,
                        LayerType.IntegrationIDAssignmentWarning,
                        null).LayerState = LayerState.NotApplicable;
                }
            }
        }
        catch (BusinessRuleException ex)
        {
            // Only BusinessRuleException is caught here; any other exception propagates to the
            // caller.
            Log.LogError(ex, "Device Assignment aborted");
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
        }
    }
}
