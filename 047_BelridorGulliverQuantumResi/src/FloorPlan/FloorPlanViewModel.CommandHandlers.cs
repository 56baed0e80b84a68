/*
 * Routes floor-plan canvas commands either to action handlers or to local logic that changes
 * rooms, risers, area templates and device power. Commands that act on areas read the menu item's
 * Tag, which may hold an Area or a list of shapes. Otherwise they fall back to the renderer's
 * current canvas selection and map each shape to its parent graphical item and domain object. The
 * shared floorPlanViewCommonData.DomainObjectToExtend is set when a shape is picked for extension
 * and cleared whenever the selection or drawing is cleared. PreValidationException from domain
 * calls is caught and shown to the user, not passed on.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using Unity;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class FloorPlanViewModel : ViewModelBase
    {
        /// <summary>
        /// Localized text is resolved once, when the type is first used, and shared by all
        /// instances.
        /// </summary>
        private static readonly string loadString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QR_Atlas_LoadTemplate_Load);

        private static readonly string fixtureString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QR_Atlas_ProductTemplate_Lighting);

        /// <summary>
        /// Each read goes to the shared BelridorLogging logger for this type, so no logger is stored
        /// per instance.
        /// </summary>
        private static ILogger<FloorPlanViewModel> Log
        {
            get
            {
                return BelridorLogging<FloorPlanViewModel>.Log;
            }
        }

        #region AddRoom

        /// <summary>
        /// The parameter may be the shape itself; otherwise the first selected canvas shape is
        /// used. When there is no shape, the method does nothing and any earlier extend target
        /// stays as it was.
        /// </summary>
        private void AddAdditionalShape(object parameter)
        {
            IDrawableShape shape;
            if (parameter is IDrawableShape)
            {
                shape = parameter as IDrawableShape;

            }
            else
            {
                // With several shapes selected only the first is used, and an empty selection
                // yields null.
                shape = FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas)
                                                    .FirstOrDefault();
            }
            if (shape != null)
            {
                if (SelectedHandlerType != floorPlanViewCommonData.CurrentAreaDrawingTool)
                {
                    //The user changed the drawing tool. Clear the current selections
                    SelectedHandlerType = floorPlanViewCommonData.CurrentAreaDrawingTool;
                    FloorPlanRenderer.Instance.SelectShapes(floorPlanViewCommonData.FloorPlanCanvas, new List<GraphicalObjectBase>() { shape.ParentGraphicalItem });
                }

                //If this shape has an associated domain object, set that domain object to extend
                floorPlanViewCommonData.DomainObjectToExtend = GetDomainObject(shape.ParentGraphicalItem);
            }
        }

        /// <summary>
        /// Only area items map to a domain object; every other item type returns null. The
        /// graphical object must be non-null because its type is read at once.
        /// </summary>
        private ProjectDomainObjectBase GetDomainObject(GraphicalObjectBase graphicalObject)
        {
            ProjectDomainObjectBase thisDomainObject = null;

            if (graphicalObject.GraphicalItemType == GraphicalItemType.Area)
            {
                thisDomainObject = (graphicalObject as GraphicalArea).AssociatedDomainObject;
            }

            return thisDomainObject;
        }
        #endregion AddRoom

        #region Selection

        /// <summary>
        /// Dropping the extend target here means a later drawing action won't extend the room
        /// chosen before the selection was cleared.
        /// </summary>
        private void ClearSelection(ShapeCommandParameters commandParamter)
        {
            floorPlanViewCommonData.DomainObjectToExtend = null;
        }

        #endregion Selection

        #region Drawing

        /// <summary>
        /// Clearing the drawing resets the same shared extend target as clearing the selection.
        /// </summary>
        private void ClearDrawing(ShapeCommandParameters commandParameter)
        {
            floorPlanViewCommonData.DomainObjectToExtend = null;
        }

        #endregion Drawing

        #region LoadSummaryCommand

        /// <summary>
        /// The prepared "LoadDetails" view is shown as a modal dialog titled Load Summary.
        /// </summary>
        private void OnDisplayLoadDetails(object parameter)
        {
            var loadDetails = PrepareDialog("LoadDetails");
            ShowViewAsModalDialog(loadDetails, "Load Summary");
        }

        #endregion LoadSummaryCommand

        #region ZoningCommand

        /// <summary>
        /// This command and the template, riser, wireless and device-association commands below
        /// hold no logic here; each passes its parameters unchanged to its action handler.
        /// </summary>
        private void HandleZoningCommand(ZoningCommandParameters zoningParameter)
        {
            ZoningActionHandler.OnZoning(zoningParameter);
        }

        #endregion ZoningCommand

        #region AreaTemplateAssignmentCommand

        private void HandleAreaTemplateAssignmentCommand(ShapeCommandParameters assignmentParameter)
        {
            AreaTemplateActionHandler.OnAreaTemplateAssignment(assignmentParameter);
        }

        #endregion AreaTemplateAssignmentCommand

        #region RiserAssignmentCommand

        private void HandleRiserAssignmentCommand(ShapeCommandParameters assignmentParameter)
        {
            RiserAssignmentActionHandler.OnRiserAssignment(assignmentParameter);
        }

        #endregion RiserAssignmentCommand

        #region RFIAssignmentCommand

        private void HandleRFIAssignmentCommand(ShapeCommandParameters assignmentParameter)
        {
            RFIActionsHandler.OnRFIAssignment(assignmentParameter);
        }

        #endregion RFIAssignmentCommand

        #region DeviceAssociationCommand

        private void HandleDeviceAssociationCommand(ShapeCommandParameters assignmentParameter)
        {
            DeviceAssocationActionHandler.OnDeviceAssignment(assignmentParameter);
        }

        #endregion DeviceAssociationCommand

        #region DeviceToPowerAssignment

        /// <summary>
        /// Works as a toggle for the chosen power supply. It gathers devices on the supply's
        /// visible T-link node, narrowing them to the enclosure or control station that was
        /// clicked. Each device is mapped to the menu option for its own node. If any device maps
        /// to Power, those devices are assigned to outputs; otherwise devices fed by this supply
        /// are unpowered.
        /// </summary>
        private void HandleAssignPowerToDeviceCommand(DevicePowerAssignmentParameters assignmentParameter)
        {
            try
            {
                // SelectedShapes must hold a shape whenever a T-link node is found, because
                // powerSupply is dereferenced in the switch.
                var powerSupply = assignmentParameter.SelectedShapes.FirstOrDefault();
                var deviceToPowerMappings = new Dictionary<DomainDeviceBase, PowerAssignmentContextMenuOptions>();
                // With no visible node the mapping stays empty, so both branches below find
                // nothing and the command has no effect.
                var tlinkNode = assignmentParameter.PowerSupplyDevice.GetVisibleTLinkNodeForDevice(null);
                if (tlinkNode != null)
                {
                    var devicesWithinTLink = PowerAssignmentManager.GetDevicesWithInLinkThatArePoweredAndCanBePoweredBy(tlinkNode);
                    // Narrowing by intersection: if the link offers A, B and C and the enclosure
                    // holds B, C and D, only B and C remain. Other shape types keep every link
                    // device.
                    switch (powerSupply.ParentGraphicalItem.GraphicalItemType)
                    {
                        case GraphicalItemType.Enclosure:
                            devicesWithinTLink = (powerSupply.ParentGraphicalItem as GraphicalEnclosure).AssociatedDomainObject.ObservableEnclosureDevices.Intersect(devicesWithinTLink).ToList();
                            break;
                        case GraphicalItemType.ControlStation:
                            devicesWithinTLink = (powerSupply.ParentGraphicalItem as GraphicalControlStation).AssociatedDomainObject.ObservableControlStationDevices.Intersect(devicesWithinTLink).ToList();
                            break;
                        default:
                            break;
                    }

                    // Intersect yields distinct devices, so Add meets no duplicate key for
                    // enclosures and control stations.
                    devicesWithinTLink.ForEach((device) =>
                    {
                        deviceToPowerMappings.Add(device, GetPowerAssignmentMenuOptions(TLinkNode.GetTLinkNodeOfDevice(device, null), assignmentParameter.PowerSupplyDevice));
                    });
                }

                // Despite its name, this sequence holds the devices whose option is Power, and
                // those are the ones assigned below.
                var devicesToUnpower = deviceToPowerMappings.Where(powerAssignmentMapping => powerAssignmentMapping.Value == PowerAssignmentContextMenuOptions.Power)
                           .Select(item => item.Key);

                if (devicesToUnpower.Any())
                {
                    foreach (var deviceToPower in devicesToUnpower)
                    {
                        // A supply with no outputs assigns nothing and shows no message.
                        if (assignmentParameter.PowerSupplyDevice.ObservablePowerSupplyOutputs != null && assignmentParameter.PowerSupplyDevice.ObservablePowerSupplyOutputs.Count > 0)
                        {
                            // Devices that draw no power from the link are skipped and stay
                            // without an output.
                            if (deviceToPower.PowerDrawFromLink > 0)
                            {
                                // Outputs are tried in list order, so earlier ones fill first. If
                                // output 1 lacks room for the device and output 2 has it, the
                                // device goes to output 2.
                                var outputWithRemainingPower = assignmentParameter.PowerSupplyDevice.ObservablePowerSupplyOutputs
                                                                                    .FirstOrDefault(pso => pso.IsRemainingPowerAvailableForDevice(deviceToPower));
                                if (outputWithRemainingPower != null)
                                {
                                    outputWithRemainingPower.AssignPowerDrawnDevice(deviceToPower);
                                }
                                else
                                {
                                    // The message is shown for each device that fits no output,
                                    // and the loop goes on with the rest.
                                    ShowMessageOnCanvasForShape(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlanViewModel_HandleAssignPowerToDeviceCommand_UnableToFindPowerSupplyOutputWithRemainingPowerForDevice));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Only devices whose assigned output belongs to this supply are unpowered;
                    // devices fed by other supplies are left alone.
                    foreach (var device in deviceToPowerMappings.Keys)
                    {
                        if (device.PowerSupplyOutputAssignedTo != null && device.PowerSupplyOutputAssignedTo.BelridorParent == assignmentParameter.PowerSupplyDevice)
                        {
                            var tlinkNodeOfDevice = device.GetVisibleTLinkNodeForDevice(null);
                            if (tlinkNodeOfDevice != null)
                            {
                                tlinkNodeOfDevice.UnpowerTLinkNode();
                            }
                        }
                    }
                }
            }
            catch (PreValidationException exception)
            {
                // Nothing in this method undoes assignments made before the exception was thrown.
                ShowMessageOnCanvasForShape(exception.Message);
            }
        }
        #endregion DeviceToPowerAssignment

        #region UnassignRiser

        /// <summary>
        /// Moves the chosen areas off their real riser and onto the project's unspecified riser.
        /// Areas come from the menu item's shape list or from the canvas selection. When the
        /// parameter is not a CanvasMenuItemViewModel, nothing happens.
        /// </summary>
        private void UnassignRiser(object parameter)
        {
            CanvasMenuItemViewModel menuItem = parameter as CanvasMenuItemViewModel;
            IEnumerable<GraphicalArea> graphicalAreasToProcess = null;
            if (menuItem != null)
            {
                if (menuItem.Tag is IList<IDrawableShape>)
                {
                    graphicalAreasToProcess = ((IList<IDrawableShape>)menuItem.Tag)
                                                                        .Where(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
                                                                        .Select(shape => shape.ParentGraphicalItem as GraphicalArea);
                }
                else
                {
                    graphicalAreasToProcess = FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas)
                                                                    .Where(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
                                                                    .Select(shape => shape.ParentGraphicalItem as GraphicalArea);
                }
            }

            if (graphicalAreasToProcess != null)
            {

                // Fetched once before the loop, even when no area turns out to need moving.
                Riser unspecifiedRiser = Project.Fetch().GetUnspecifiedRiser();
                foreach (var graphicalArea in graphicalAreasToProcess)
                {
                    // Areas with no riser or already on the unspecified riser are skipped, so
                    // repeating the command reassigns nothing.
                    if (graphicalArea.AssociatedRiser != null && !graphicalArea.AssociatedRiser.IsUnspecifiedRiser)
                    {
                        // The area joins the unspecified riser only if unassigning succeeded. A
                        // failure shows an error and the loop moves on to the next area.
                        bool moveSelected = false;
                        try
                        {
                            graphicalArea.AssociatedRiser.UnassignGraphicalObject(graphicalArea);
                            moveSelected = true;
                        }
                        catch (PreValidationException ex)
                        {
                            MessageDialogService.ShowError(ex.Message);
                        }
                        if (moveSelected)
                        {
                            unspecifiedRiser.AssignGraphicalArea(graphicalArea);
                        }
                    }
                }
            }
        }

        #endregion UnassignRiser

        private void HandleDaylightCommand(DaylightCommandParameter daylightParameter)
        {
            DaylightActionHandler.OnDaylightAssignment(daylightParameter);
        }

        #region MenuCommands

        /// <summary>
        /// The parameter is ignored. A handler for the current tool is built from the shared data
        /// and told to clean up the canvas, which must be a DrawingCanvas for the cast to succeed.
        /// </summary>
        private void HandleOnMenuSelectedCommand(object param)
        {
            var common = FloorPlanViewCommonData.GetInstance();
            IHandler handler = common.GenerateHandler(common.SelectedHandlerType);
            if (handler != null)
            {
                DrawingCanvas canvas = (DrawingCanvas)common.FloorPlanCanvas;
                handler.CleanUp(canvas);
            }
        }

        #endregion MenuCommands

        #region AreaTemplate related Commands

        private void UnassignAreaTemplate(object parameter)
        {
            CanvasMenuItemViewModel menuItem = parameter as CanvasMenuItemViewModel;
            IList<Area> areasToProcess = null;
            if (menuItem != null)
            {
                if (menuItem.Tag is Area)
                {
                    areasToProcess = new List<Area>() { (Area)menuItem.Tag };
                }
                else if (menuItem.Tag is IList<IDrawableShape>)
                {
                    areasToProcess = ((IList<IDrawableShape>)menuItem.Tag)
                                              .Where(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
                                              .Select(shape => (shape.ParentGraphicalItem as GraphicalArea).AssociatedDomainObject)
                                              .ToList();
                }
                else
                {
                    areasToProcess = FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas)
                                                    .Where(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
                                                    .Select(shape => (shape.ParentGraphicalItem as GraphicalArea).AssociatedDomainObject)
                                                    .ToList();
                }
                if (areasToProcess != null)
                {
                    // Instance areas are skipped and keep their current template.
                    foreach (Area areaToProcess in areasToProcess.Where(area => !area.IsInstanceArea))
                    {
                        areaToProcess.AddNewAreaTemplateAndAutoGenerate();
                    }
                }
            }
        }

        /// <summary>
        /// The menu command to save area template as a shared template.
        /// </summary>
        private void SaveAsAreaTemplate(object paramter)
        {
            // The parameter must be a CanvasMenuItemViewModel; a Tag that isn't an Area makes the
            // method do nothing.
            Area selectedArea = (paramter as CanvasMenuItemViewModel).Tag as Area;
            if (selectedArea != null)
            {
                // The area must already have a template, because its IsTemplateAutoGenerated flag
                // is read below.
                AreaTemplate currentTypical = selectedArea.AssociatedAreaTemplate;
                AreaTemplate newTemplate = Project.Fetch().AddNewAreaTemplate();

                if (currentTypical.IsTemplateAutoGenerated)
                {
                    AreaTemplateGenerator.Generate(newTemplate, selectedArea);
                    newTemplate.Notes = currentTypical.Notes;
                }
                else
                {
                    currentTypical.CopyChildren(newTemplate);
                }

                // Only after the new template is filled is the area switched from its old template
                // to it.
                selectedArea.UnAssignCurrentAndAssignAreaTemplate(newTemplate);
            }
        }
        #endregion
    }
}
