/*
 * Checks and then carries out the deletion of shapes selected on the floor-plan canvas.
 * DeleteShapes reads the selection and sends a selection made only of connections to
 * CanRemoveAllConnections. Any other selection goes to CanShapesBeDeleted, which scans enclosures,
 * areas, lamps, control stations and fixture assignments for activated devices. Through error,
 * warning and confirmation dialogs it decides whether to go on and whether domain objects are
 * removed too. DeleteAllShapes then removes link connections first, then the remaining shapes in a
 * computed order through per-type handlers, and finally updates warehouse areas and reloads the
 * connections of affected shapes. ShapesDeleteExecute enters the same removal path straight from a
 * command parameter, without any of the checks.
 */
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using I18nStrKey = Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using System.Windows;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// The View model for the FloorPanViewModel
    /// </summary>
    public partial class FloorPlanViewModel : ViewModelBase
    {
        /// <summary>
        /// Returns two flags. should tells the caller whether to delete at all. isContinue is
        /// passed by DeleteShapes as the deleteDomainObjectAsWell argument of DeleteAllShapes, so
        /// false removes the shapes but keeps their domain objects. The scan stops at the first
        /// shape that sets a blocking flag, and the flags are then resolved in a fixed priority
        /// after the loop.
        /// </summary>
        private (bool should, bool isContinue) CanShapesBeDeleted(IEnumerable<IDrawableShape> shapes)
        {
            bool should = true;
            bool isContinue = true;
            // Set for an activated smart lamp, an activated control-station device with a BLE link
            // node, or an activated CCX controller on a fixture assignment; it leads to a
            // Continue/Cancel warning.
            bool isDisableForceDelete = false;
            // Set for enclosures that carry an activated CCX device; it leads to a separate
            // Continue/Cancel warning with its own text.
            bool isUserChooseDeleteEsnWhileForceDeleteDisabled = false;
            // Set when an activated processor must be deactivated before deletion; it outranks
            // every other flag and turns the result into a plain error showing stringToShow.
            bool isRelinquishLinkedDevicesCoaxMetadataRequired = false;
            // Null means the ESN confirmation popup has not been shown during this call; the
            // HasValue test below limits it to one popup, however many enclosures are selected.
            bool? isESNDeviceAllowedToDelete = null;
            string stringToShow = string.Empty;

            foreach (IDrawableShape shape in shapes)
            {
                if (shape is CompositeShape composite)
                {
                    // Only composite shapes whose parent is an enclosure, smart lamp, control
                    // station or fixture assignment are checked; other composite types pass this
                    // loop without setting any flag.
                    if (composite.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Enclosure)
                    {
                        GraphicalEnclosure graphEnclosure = shape.ParentGraphicalItem as GraphicalEnclosure;

                        // The processor check runs before the CCX and ESN checks, so an enclosure
                        // holding both kinds of device reports only the error.
                        if (graphEnclosure.AssociatedDomainObject.ObservableProcessors.Any(processor => processor.ShouldDeactivateBeforeDeletion()))
                        {
                            isRelinquishLinkedDevicesCoaxMetadataRequired = true;
                            stringToShow = languageManager.GetString(I18nStrKey.DeleteEnclosureOrAreaWithLinkPlacementError_msg);
                            break;
                        }

                        if (graphEnclosure.AssociatedDomainObject.HasActivatedCcxDeviceAssigned())
                        {
                            isUserChooseDeleteEsnWhileForceDeleteDisabled = true;
                            break;
                        }

                        // Below part is to check if the user is trying to delete any ESN device through(the deletion of) enclosure module.
                        if (!isESNDeviceAllowedToDelete.HasValue
                             && GulliverConfiguration.Instance.ProductType.IsQuantumOrHWQSOrRadioRa3()
                             && graphEnclosure.AssociatedDomainObject.ObservableEnclosureDevices?.Count > 0
                             && graphEnclosure.AssociatedDomainObject.ObservableEnclosureDevices.Any(en => en?.EnclosureDeviceType.IsEsnEcoDevice() == true))
                        {
                            // Opening the confirm box to see whether user want to proceed or not
                            DialogHandle deleteModuleConfirmationPopupHandler = this.PrepareDialog("DeleteModuleConfirmationPopupView");

                            // Set the back reference to be updated later after close action get performed on Confirm box.
                            isESNDeviceAllowedToDelete = false;

                            // Opening the DeleteModuleConfirmationPopup UI.
                            UICommunicationEventArgs canDeleteEnclosurePopUIObjCommunicationResponseBackRefArgs =
                                new UICommunicationEventArgs(QuantumResiUIContext.EquipmentLocations, QuantumResiUICommunicationType.OpenDeleteModuleConfirmationPopup,
                                                                             new Action<bool>((canDeleteEnclosure) =>
                                                                             {
                                                                                 // write the back refences
                                                                                 // considered based on the user choice
                                                                                 isESNDeviceAllowedToDelete = canDeleteEnclosure;
                                                                             }));
                            // The callback carried in the event arguments writes the user's answer
                            // back into isESNDeviceAllowedToDelete. Because the value was preset
                            // to false just before, closing the dialog without the callback being
                            // called counts as a refusal.
                            EventMessenger.PublishUICommunicationEvent(canDeleteEnclosurePopUIObjCommunicationResponseBackRefArgs);

                            //Displaying the delete module confirmation popup
                            base.ShowViewAsModalDialog(deleteModuleConfirmationPopupHandler, VisualIdManager.GetManager().GetI18NManager().GetString(I18nStrKey.PCNew_Delete_Module_Confirmation_Header), false);

                            // Stop checking the remaining shapes when the user chose not to delete.
                            if (isESNDeviceAllowedToDelete == false)
                                break;
                        }
                    }

                    // This is a plain if rather than else-if, but an enclosure never matches these
                    // item types, so at most one branch applies to each shape.
                    if (composite.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SmartLamp)
                    {
                        GraphicalSmartLamp graphSmartLamp = shape.ParentGraphicalItem as GraphicalSmartLamp;

                        if (graphSmartLamp.AssociatedDomainObject.SerialNumberState == SerialNumberState.Verified)
                        {
                            isDisableForceDelete = true;
                            break;
                        }
                    }
                    else if (composite.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation)
                    {
                        GraphicalControlStation controlStation = shape.ParentGraphicalItem as GraphicalControlStation;

                        // Only devices that both have a BLE link node and are activated count; an
                        // activated device with no link node does not trigger the warning.
                        if (controlStation.AssociatedDomainObject.GetControlStationDevices().Any(csd => csd.BleapLinkNode != null && csd.SerialNumberState == SerialNumberState.Verified))
                        {
                            isDisableForceDelete = true;
                            break;
                        }
                    }
                    else if (composite.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                    {
                        FixtureAssignment fixtureAssignment = ((GraphicalFixtureAssignment)shape.ParentGraphicalItem).AssociatedDomainObject;
                        if (DeviceUtils.IsCCXControllerActivated(fixtureAssignment))
                        {
                            isDisableForceDelete = true;
                            break;
                        }
                    }
                }
                else if (shape is AreaShape areaShape)
                {
                    // An area shape is judged by the devices its domain object reports through
                    // GetAllProcessors, GetSmartLamps, GetControlStations and GetAllEnclosures,
                    // not by the shapes drawn on the canvas.
                    var area = ((GraphicalArea)areaShape.ParentGraphicalItem).AssociatedDomainObject;
                    // The query is lazy and is evaluated again by Any and by the foreach below;
                    // both filter with the same ShouldDeactivateBeforeDeletion test.
                    var activatedProcessors = area.GetAllProcessors().Where(processor => processor.SerialNumberState == SerialNumberState.Verified);

                    if (activatedProcessors.Any(processor => processor.ShouldDeactivateBeforeDeletion()))
                    {
                        isRelinquishLinkedDevicesCoaxMetadataRequired = true;
                        StringBuilder ledStringBuilder = new StringBuilder();
                        foreach (var ledProcessor in activatedProcessors.Where(processor => processor.ShouldDeactivateBeforeDeletion()))
                        {
                            // Cuts the area's own path and three more characters from each
                            // processor path, leaving only the part below the area. For example,
                            // with area path "Home > Floor" (12 characters) and processor path
                            // "Home > Floor > Rack", Substring(15) gives "Rack".
                            ledStringBuilder.AppendLine(ledProcessor.Path.FullPathWithoutRootAreaWithAngleSeparator.Substring(area.Path.FullPathWithoutRootAreaWithAngleSeparator.Length + 3));
                        }
                        // The area name and the list of relative processor paths, one per line,
                        // are placed into the error text.
                        stringToShow = languageManager.GetString(I18nStrKey.DeleteEnclosureOrAreaWithLinkPlacementErrorWithLedProcessorInfo_msg, area.Name,ledStringBuilder);
                        break;
                    }
                    // Activated lamps or BLE-linked activated control-station devices anywhere in
                    // the area raise the same warning as selecting such a lamp or control station
                    // directly.
                    if (area.GetSmartLamps().Any(lamp => lamp.SerialNumberState == SerialNumberState.Verified) ||
                        area.GetControlStations().Any(cs => cs.GetControlStationDevices().Any(csd => csd.BleapLinkNode != null && csd.SerialNumberState == SerialNumberState.Verified)))
                    {
                        isDisableForceDelete = true;
                        break;
                    }
                    // Reached only when no processor, lamp or control-station condition matched
                    // for this area.
                    if (area.GetAllEnclosures().Any(enc => enc.HasActivatedCcxDeviceAssigned()))
                    {
                        isUserChooseDeleteEsnWhileForceDeleteDisabled = true;
                        break;
                    }
                }
            }

            // Only the first flag set in this chain takes effect. For example, if an earlier
            // enclosure set the ESN answer to true and a later lamp set isDisableForceDelete, the
            // lamp warning is shown.
            if (isRelinquishLinkedDevicesCoaxMetadataRequired)
            {
                // Shows the error only, with no option to proceed; should becomes false and
                // isContinue stays true.
                MessageDialogService.ShowError(stringToShow);
                should = false;
            }
            else if (isDisableForceDelete)
            {
                // Opening the confirm box to see whether user want to proceed or not
                should = MessageDialogService.ShowContinueCancel(
                                                 languageManager.GetString(I18nStrKey.DeleteCommandScanningRequired_msg), // The confirm question
                                                 languageManager.GetString(I18nStrKey.CommissioningDialog_msg_Warning), // The caption of the confirm box
                                                 CustomDialogProminentButton.Cancel,
                                                 CustomDialogIcons.Warning,
                                                 null) == CustomDialogResults.Continue;
            }
            else if (isUserChooseDeleteEsnWhileForceDeleteDisabled)
            {
                // Opening the confirm box to see whether user want to proceed or not
                should = MessageDialogService.ShowContinueCancel(
                                                 languageManager.GetString(I18nStrKey.DeleteCommandScanningRequiredWhenUserTryDeleteEsn_Msg), // The confirm question
                                                 languageManager.GetString(I18nStrKey.CommissioningDialog_msg_Warning), // The caption of the confirm box
                                                 CustomDialogProminentButton.Cancel,
                                                 CustomDialogIcons.Warning,
                                                 null) == CustomDialogResults.Continue;
            }
            else if (isESNDeviceAllowedToDelete == false)
            {
                // If user click on No button from the DeleteModuleConfirmationPopup then set the should back as false.
                should = false;
            }
            else
            {
                // Counted here but used only by the several-items confirmation further down.
                int count = GetVisibleShapesCount(shapes);
                if (!GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
                {
                    // Only products without advanced canvas features ask about area shapes whose
                    // graphical area has no associated area. When this prompt appears, it replaces
                    // the generic confirmation because of the early return below.
                    if (shapes.Any(shape => (shape is AreaShape areaShape) && (areaShape.ParentGraphicalItem is GraphicalArea graphicalArea) && !graphicalArea.HasAssociatedArea))
                    {
                        //let user resolve missing links
                        var deleteAreaWarningPopup = MessageDialogService.ShowDualStateMessageBox(
                            languageManager.GetString(I18nStrKey.PCNew_AreaDeleteWarning_Msg),
                            languageManager.GetString(I18nStrKey.PCNew_Delete_Module_Confirmation_Header),
                            languageManager.GetString(I18nStrKey.PCNew_ProcessorDeletion_Continue),
                            languageManager.GetString(I18nStrKey.PCNew_ProcessorDeletion_Cancel),
                            CustomDialogIcons.Warning,
                            true,
                            null
                            );
                        // The right-hand button cancels the whole deletion.
                        if (deleteAreaWarningPopup == DualStateDialogResult.Button2)
                        {
                            should = false;
                        }
                        else if (deleteAreaWarningPopup == DualStateDialogResult.Button1)
                        {
                            // The left-hand button keeps should true but sets isContinue false, so
                            // DeleteShapes removes the shapes without their domain objects. Any
                            // other result leaves both flags true.
                            isContinue = false;
                        }
                        // Returns here so the several-items confirmation is not shown as well.
                        return (should, isContinue);
                    }
                }
                // A prompt appears for more than one visible shape, or for any area shape even
                // when it is alone; a single visible non-area shape is deleted without a prompt.
                // For example, selecting one area gives count 1, but the prompt is still shown.
                if (count > 1 || shapes.Any(shape => shape is AreaShape))
                {
                    string message = languageManager.GetString(I18nStrKey.CONFIRM_DELETION_OF_SEVRAL_SENSORS);
                    // Only Cancel stops the deletion; any other result leaves should true.
                    if (MessageDialogService.ShowDeleteCancel(message, CustomDialogProminentButton.Delete) == CustomDialogResults.Cancel)
                    {
                        should = false;
                    }
                }

            }
            return (should, isContinue);
        }

        /// <summary>
        /// This command path skips every check in CanShapesBeDeleted and uses the parameter's own
        /// DeleteDomainObjectAsWell. A null parameter does nothing.
        /// </summary>
        private void ShapesDeleteExecute(DeleteShapeCommandParameter deleteCommandParameters)
        {
            if (deleteCommandParameters != null)
            {
                DeleteAllShapes(deleteCommandParameters.ChildParentMap, deleteCommandParameters.DeleteDomainObjectAsWell);
            }
        }

        private void DeleteShapes(object parameter)
        {
            if (FloorPlanCanvas != null)
            {
                IList<IDrawableShape> shapes = FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas);
                bool should = true;
                bool isContinue = true;
                // All selected shapes are connections when the counts match. An empty selection
                // also passes, since 0 equals 0, and goes to CanRemoveAllConnections.
                if (shapes.OfType<ConnectionShape>().Count() == shapes.Count)
                {
                    // isContinue stays true on this path, so connection-only deletions always
                    // remove domain objects as well.
                    should = this.CanRemoveAllConnections(shapes, new List<IConnectable>());
                }
                else
                {
                    (bool should, bool isContinue) deleteShapeIssues = this.CanShapesBeDeleted(shapes);
                    should = deleteShapeIssues.should;
                    isContinue = deleteShapeIssues.isContinue;
                }

                // When should is false nothing is deleted, but power assignment mode is still
                // exited below.
                if (should)
                {
                    // The keys of the map built from the selection are the shapes that
                    // DeleteAllShapes removes.
                    DeleteShapeCommandParameter deleteCommandParameters = ((DrawingCanvas)FloorPlanCanvas).GetDeleteShapeCommandParameters(shapes.ToList());

                    Log.LogInformation(@"({Category}) {DeleteCommandParameters}", "UI Action", deleteCommandParameters.ToString());

                    // isContinue fills the deleteDomainObjectAsWell parameter.
                    this.DeleteAllShapes(deleteCommandParameters.ChildParentMap, isContinue);
                }
                // Runs whether or not anything was deleted.
                this.ExitFromPowerAssignmentMode();
            }
        }

        /// <summary>
        /// Removes every key of childParentMap: link connections first, then the remaining shapes
        /// in delete order, then the area cleanup and connection reloads. deleteDomainObjectAsWell
        /// defaults to true.
        /// </summary>
        private void DeleteAllShapes
                    (Dictionary<IDrawableShape, List<IDrawableShape>> childParentMap, bool deleteDomainObjectAsWell = true)
        {
            // Declared outside the try block so the catch can pass on the shape that was being
            // processed when the exception was thrown.
            IDrawableShape shape = null;
            try
            {
                floorPlanViewCommonData.DomainObjectToExtend = null;
                var deleteShapeFamilyOfList = childParentMap.Keys;

                // return the shapes whose view data is changes because of delete operation done on child/parent shape, so need to reload those refreshrequired shapes again.
                var refreshRequiredShapes = GetAllShapesWhoseRefreshRequired(deleteShapeFamilyOfList);

                // Link connections for the shapes being deleted are collected and removed before
                // any other shape is handled.
                var orderedConnectionsForShape = GetOrderedConnectionShapesForLink(deleteShapeFamilyOfList.ToList());
                ConnectionShapeActionHandler.OnDeleteLinkConnections(orderedConnectionsForShape);
                // Connection shapes that the previous step disposed are dropped from the remaining
                // set so they are not handled twice; connection shapes still alive stay in the
                // set.
                IEnumerable<IDrawableShape> remainingShapes = deleteShapeFamilyOfList.Except(orderedConnectionsForShape.Values.SelectMany(shapes => shapes).Where(shape => shape.IsDisposed));
                // Sorted ascending by GetDeleteOrderForShape; OrderBy is stable, so shapes with
                // equal order keep the map's key order.
                var deleteShapeShapeOrder = remainingShapes.OrderBy(shape => GetDeleteOrderForShape(shape));
                foreach (var toDeleteShape in deleteShapeShapeOrder)
                {
                    // The resolved shape can differ from the key, so the disposal test and
                    // everything after it use the resolved shape.
                    shape = GetActualShapeToDelete(toDeleteShape);

                    // Shapes already disposed, whether earlier in this loop or before, are skipped
                    // rather than deleted a second time.
                    if (shape.IsDisposed)
                        continue;

                    if (shape is ConnectionShape)
                    {
                        ConnectionShapeActionHandler.OnDelete(shape);
                    }
                    else
                    {
                        // Such shapes are removed only from the renderer, with no type handler,
                        // and deleteDomainObjectAsWell has no effect on them.
                        if (shape.CanExistWithoutDomainObject)
                        {
                            FloorPlanRenderer.Instance.DeleteShapes(new List<IDrawableShape>() { shape });
                            continue;
                        }

                        // The handler is chosen by graphical item type; a type with no handler is
                        // left undeleted, and the loop moves on.
                        var deleteHandler = this.GetDeleteShapeHandler(shape.ParentGraphicalItem.GraphicalItemType);
                        if (deleteHandler != null)
                        {
                            // Each handler receives the full childParentMap and the
                            // deleteDomainObjectAsWell flag with its shape.
                            var parameter = GetDeleteShapeCommandParameter(shape, childParentMap, deleteDomainObjectAsWell);
                            deleteHandler(parameter);
                        }
                    }
                }

                // Have to delete the area and area shape (if any) as the last steps.
                DeleteWareHouseAreaIfEmpty(selectedGraphicalFloorPlan);
                selectedGraphicalFloorPlan.UpdateAreaWithoutGraphicalObjectCount(false);
                // since connection lines will change after delete operation, so need to reload connection of those shapes which requires refresh.
                foreach (var refreshRequiredShape in refreshRequiredShapes)
                {
                    // Uses the list gathered before any deletion, since by now the deleted shapes
                    // themselves are gone.
                    refreshRequiredShape.ReLoadAllConnection();
                }
            }
            catch (PreValidationException ex)
            {
                // The enum values are compared as integers. A thrown exception ends the loop, so
                // later shapes in the order, the warehouse area step and the connection reloads
                // are not run. The local dimming zone case goes to
                // HandleDeleteForAreaHavingDimmerLocalZone with the shape being processed; any
                // other code just shows the exception message.
                if ((int)ex.BusinessRulesErrorCodeEnum == (int)BusinessRulesErrorCodeEnum.LOCAL_DIMMING_ZONE_FAIL_WHILE_DELETING_ENLCL_AREA)
                    this.HandleDeleteForAreaHavingDimmerLocalZone(shape, childParentMap, ex);
                else
                    this.MessageDialogService.ShowError(ex.Message);
            }
        }
    }
}
