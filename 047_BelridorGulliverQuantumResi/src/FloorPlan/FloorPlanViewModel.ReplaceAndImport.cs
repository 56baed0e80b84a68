/*
 * Handles floor-plan canvas commands: replacing selected devices or fixtures through a modal
 * dialog, starting inline name edits, launching import and blank-canvas flows, and opening the
 * area-height popup and RFI callouts. Most commands first read the current selection for
 * FloorPlanCanvas from the shared FloorPlanRenderer and may adjust it. They then either show a
 * dialog prepared by name with PrepareDialog, or publish a UICommunicationEvent tagged with a
 * QuantumResiUICommunicationType for other views to act on. The two replace commands each have a
 * guard that counts project templates or fixtures to decide whether there is anything to switch
 * to. State that must outlive a single call, such as the template being replaced or the chosen
 * area, goes through the FloorPlanViewCommonData singleton.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autofac;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Providers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Types;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Newtonsoft.Json.Linq;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;

#endregion

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class FloorPlanViewModel : ViewModelBase
    {
        /// <summary>
        /// Recomputes the operator side of every selected composite shape whose parent is a shade
        /// switch leg with an editable operator side. The new value comes from
        /// ShadeDriveSideProvider and is written to the leg's domain object only when it differs
        /// from the stored one. Shapes of any other kind, and non-composite shapes, are filtered
        /// out by the Where and OfType steps.
        /// </summary>
        private void CalculateDriveSideForShape(List<IDrawableShape> targetShapes)
        {
            // The lambda captures this flag, so after the ForEach the method knows whether at
            // least one leg changed, without counting how many.
            bool hasOperatorSideChanged = false;
            // When no target shape belongs to a shade switch leg, the whole pass and the message
            // are skipped.
            if (targetShapes.Any(shape => shape.ParentGraphicalItem is GraphicalShadeSwitchLeg))
            {
                targetShapes.Where(shape => shape.ParentGraphicalItem is GraphicalShadeSwitchLeg &&
                                            ((GraphicalShadeSwitchLeg)shape.ParentGraphicalItem)
                                            .IsOperatorSideEditable)
                            .OfType<CompositeShape>()
                            .ForEach(shape =>
                                     {
                                         GraphicalShadeSwitchLeg targetSwitchLeg = shape.ParentGraphicalItem as GraphicalShadeSwitchLeg;
                                         // The provider is asked once for the comparison and again
                                         // for the value that is assigned, both times with a null
                                         // second argument.
                                         if (Singleton<ShadeDriveSideProvider>.Instance.GetOperatorSideType(shape, null) !=
                                             targetSwitchLeg.AssociatedDomainObject.OperatorSideType)
                                         {
                                             targetSwitchLeg.AssociatedDomainObject.OperatorSideType =
                                                 Singleton<ShadeDriveSideProvider>.Instance.GetOperatorSideType(shape, null);
                                             if (!hasOperatorSideChanged)
                                             {
                                                 hasOperatorSideChanged = true;
                                             }
                                         }
                                     });
                // A single canvas message is shown however many legs changed. For example, three
                // legs flipping sides still produce one popup.
                if (hasOperatorSideChanged)
                {
                    ShowMessageOnCanvasForShape(BelridorI18NReader.GetReader().GetInstance()
                                                          .GetString(I18NStringKey.ShadeOperatorSideChangedMessage));
                }
            }
        }

        /// <summary>
        /// Shows an ErrorMessagePopupView carrying the given text at the current mouse position
        /// relative to the main window. A null or empty message does nothing.
        /// </summary>
        private void ShowMessageOnCanvasForShape(string errorMessage)
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                // A default Point at (0,0) serves as the marker for "no position found".
                Point referencePoint = new Point();
                // Without a running Application or a MainWindow, the point stays at its default,
                // and the check below then suppresses the popup.
                if (Application.Current != null && Application.Current.MainWindow != null)
                {
                    referencePoint = Singleton<ServiceLocator>.Instance
                                                              .GetMouseOperationService()
                                                              .GetPosition(Application.Current.MainWindow);
                }

                // The popup appears only for a non-default point. A cursor exactly at the main
                // window's origin (0,0) therefore also shows nothing.
                if (referencePoint != default(Point))
                {
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService()
                                             .ShowMessageBoxOfType(typeof(ErrorMessagePopupView),
                                                                   errorMessage,
                                                                   referencePoint);
                }
            }
        }

        /// <summary>
        /// Starts inline name editing. The shape comes from the parameter when it is a shape,
        /// otherwise from the first selected shape on FloorPlanCanvas. With neither, nothing
        /// happens.
        /// </summary>
        private void Rename(object parameter)
        {
            IDrawableShape shapeToStartEdit;
            if (parameter is IDrawableShape)
            {
                shapeToStartEdit = parameter as IDrawableShape;
            }
            else
            {
                shapeToStartEdit = FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas).FirstOrDefault();
            }

            if (shapeToStartEdit != null)
            {
                IHandler editNameHandler = null;
                FloorPlanViewCommonData floorPlanViewCommonData = FloorPlanViewCommonData.GetInstance();
                // When Note is already the active tool, the handler is generated through the
                // shared FloorPlanViewCommonData. Otherwise a handler is built through
                // HandlerFactory.
                if (floorPlanViewCommonData.SelectedHandlerType == HandlerType.Note)
                {
                    editNameHandler = floorPlanViewCommonData.GenerateHandler(HandlerType.Note);
                }
                else
                {
                    editNameHandler = HandlerFactory.GenerateHandler(HandlerType.Note);
                }

                editNameHandler.StartEditing(shapeToStartEdit);
            }
        }

        /// <summary>
        /// Enables the device-replace command. With more than one non-obsolete device template it
        /// is always enabled. With exactly one, it is enabled only if some selected device uses an
        /// obsolete template, because that one current template is then a real alternative.
        /// Example: 5 templates with 4 obsolete leaves 1, so the selection decides. 3 templates
        /// with 3 obsolete leaves 0, which gives false.
        /// </summary>
        private bool CanOpenReplaceCanvasChildItemView(object parameter)
        {
            bool result = false;
            // Obsolete templates are subtracted from the total, so only templates a device could
            // be switched to are counted.
            int obsoleteTemplateCount = Project.Fetch().ObservableDeviceTemplates.Count(template => template.ModelInfo.IsObsolete);
            int remainingCount = Project.Fetch().ObservableDeviceTemplates.Count - obsoleteTemplateCount;

            if (remainingCount > 1)
            {
                result = true;
            }
            else if (remainingCount == 1)
            {
                if (FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas).Any(
                        shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType.IsDevice() &&
                                 ((IGraphicalDomainObject)shape.ParentGraphicalItem).GetAssociatedTemplate().Any(
                                     template => ((DeviceTemplateReadOnly)template).ModelInfo.IsObsolete)))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Replaces selected devices that share one template. The method decides which template is
        /// being replaced, rearranges the selection around it, hands the template to the dialog's
        /// shared data and shows the modal dialog. After the dialog returns, it reloads the
        /// affected link connections and leaves PowerAssignment.
        /// </summary>
        private void OpenReplaceCanvasChildItemView(object parameter)
        {
            IList<IDrawableShape> selectedShapes = FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas);
            DialogHandle dialogHandle = PrepareDialog("ReplaceCanvasChildItemView");
            // The connection shapes are collected from the selection before the dialog opens, so
            // the same set can be reloaded after the modal dialog returns.
            IEnumerable<LinkConnectionShapeBase> shapesWhoseRefreshRequired = GetAllShapesWhoseRefreshRequired(selectedShapes);
            CanvasMenuItemViewModel selectedMenu = parameter as CanvasMenuItemViewModel;
            // Find out the template to be replaced
            DeviceTemplateReadOnly templateToBeReplaced = null;
            // A menu item whose Tag is set names the template directly, as a
            // DeviceTemplateReadOnly.
            if (selectedMenu.Tag != null)
            {
                templateToBeReplaced = selectedMenu.Tag as DeviceTemplateReadOnly;
            }
            else
            {
                // Without a tag, the template is the first associated template of the first
                // selected shape that needs a domain object, is a device, and passes
                // CanReplaceEthernetDevice.
                templateToBeReplaced = ((IGraphicalDomainObject)selectedShapes.First(
                                                        shape =>
                                                            !shape.CanExistWithoutDomainObject
                                                         && shape.ParentGraphicalItem.GraphicalItemType.IsDevice()
                                                         && CanReplaceEthernetDevice(shape.ParentGraphicalItem as IGraphicalDomainObject))
                                                    .ParentGraphicalItem).GetAssociatedTemplate().FirstOrDefault() as DeviceTemplateReadOnly;
            }

            // Get a collection of all the shapes not associated with the template to be replaced
            IList<IDrawableShape> selectedDevice =
                selectedShapes.Where(shape => !(shape.ParentGraphicalItem is IGraphicalDomainObject) ||
                                              !((IGraphicalDomainObject)shape.ParentGraphicalItem).GetAssociatedTemplate()
                                                    .Any(t => t == templateToBeReplaced)).ToList();
            // Shapes associated with the template to be replaced
            IEnumerable<IDrawableShape> remainingDevice = selectedShapes.Except(selectedDevice);

            (this.FloorPlanCanvas as DrawingCanvas).UpdateSelection(true, selectedDevice);
            (this.FloorPlanCanvas as DrawingCanvas).UpdateSelection(true, remainingDevice.Except(FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas)).ToList());
           
            // Before this point, the selection is updated in two passes. The first pass uses the
            // shapes not tied to templateToBeReplaced. The second uses the shapes tied to it that
            // are not already selected. The template then travels to the dialog through the shared
            // FloorPlanViewCommonData rather than as a dialog argument.
            floorPlanViewCommonData.TemplateToBeReplaced = templateToBeReplaced;

            ShowViewAsModalDialog(
                dialogHandle,
                VisualIdManager.GetManager().GetI18NManager().GetString(
                    StringResourcesLocalization.ReplaceItemHeaderRD1422)
            );

            // Runs only after the modal dialog has returned, so the connections are reloaded
            // against whatever the replacement produced.
            foreach (LinkConnectionShapeBase shape in shapesWhoseRefreshRequired)
            {
                shape.ReLoadAllConnection();
            }
           
            this.ExitFromPowerAssignmentMode();
        }
        /// <summary>
        /// Switches the tool from PowerAssignment to Connect. Any other active tool is left unchanged.
        /// </summary>
        private void ExitFromPowerAssignmentMode()
        {
            if (SelectedHandlerType == HandlerType.PowerAssignment)
            {
                SelectedHandlerType = HandlerType.Connect;
            }

        }
        /// <summary>
        /// Replaces selected fixtures. The method snapshots the selection, keeps only the
        /// replaceable fixtures, and optionally widens them to every object of their load. It then
        /// reselects exactly that set, publishes OpenReplaceWithPopup with the set as payload, and
        /// shows the replace dialog modally.
        /// </summary>
        private void OpenReplaceFixtureItemView(object parameter)
        {
            DialogHandle dialogHandle = PrepareDialog("ReplaceCanvasChildItemView");
            // ToList copies the selection before ClearSelection empties it, so the loop below
            // still sees the shapes that were picked.
            List<IDrawableShape> shapesToBeReplaced = FloorPlanRenderer.Instance.GetSelectedShape(FloorPlanCanvas).ToList();

            FloorPlanRenderer.Instance.ClearSelection(FloorPlanCanvas);
            List<GraphicalObjectBase> fixtureToReplace = new List<GraphicalObjectBase>();
            foreach (IDrawableShape shape in shapesToBeReplaced)
            {
                // Shapes without a parent item, or whose parent is not a replaceable fixture, are
                // dropped. If nothing remains, the canvas ends with no selection and the event
                // carries an empty list.
                if (shape.ParentGraphicalItem != null &&
                    shape.ParentGraphicalItem.IsReplaceableFixture())
                {
                    fixtureToReplace.Add(shape.ParentGraphicalItem);
                }
            }

            CanvasMenuItemViewModel selectedMenu = parameter as CanvasMenuItemViewModel;
            // When the menu tag equals loadString, each fixture is widened to all graphical
            // objects of its load. Distinct removes repeats when selected fixtures share a load.
            // For example, two fixtures on one load of three objects give three entries, not six.
            if (selectedMenu.Tag != null && selectedMenu.Tag.Equals(loadString))
            {
                fixtureToReplace = fixtureToReplace.SelectMany(item => GetAssociatedGraphicalObjectsForLoad(item)).Distinct<GraphicalObjectBase>().ToList();
            }

            // The reselection makes the canvas highlight exactly the objects that the published
            // list hands to the replace view.
            FloorPlanRenderer.Instance.SelectShapes(FloorPlanCanvas, fixtureToReplace);

            // Open Replace View
            UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.OpenReplaceWithPopup, fixtureToReplace);
            // The event is published before the modal dialog opens, so the list is delivered while
            // the dialog is being shown.
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);

            ShowViewAsModalDialog(
                dialogHandle,
                VisualIdManager.GetManager().GetI18NManager().GetString(StringResourcesLocalization.ReplaceItemHeaderRD1422));
        }
        #region Command Execution

        /// <summary>
        /// Starts floor-plan import. The method prepares FloorCanvasSelectionView, then publishes
        /// ImportFloorPlan. A PreValidationException from either step is shown as an error message
        /// instead of propagating. If preparation throws, no event is published.
        /// </summary>
        private void OnImportFloorPlan(object parameter)
        {
            try
            {
                // The dialog handle returned here is not kept. The import flow is driven by the
                // event published next.
                this.PrepareDialog("FloorCanvasSelectionView");
                // Open Import Floor Plan View
                UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.ImportFloorPlan);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
            }
            catch (PreValidationException ex)
            {
                this.MessageDialogService.ShowError(ex.Message);
            }
        }
 
        /// <summary>
        /// Publishes AddBlankCanvasCreated with no payload. No dialog is prepared here.
        /// </summary>
        private void OnAddNewCanvas(object parameter)
        {
            // Open Add New Canvas View
            UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.AddBlankCanvasCreated);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Forwards a floor change as SelectedFloorPlanChanged, carrying the floor plan object and
        /// the selected object as payload in that order.
        /// </summary>
        private void SelectedFloorChanged(object graphicalFloorPlan, GraphicalDomainObjectBase selectedObject)
        {
            UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.SelectedFloorPlanChanged, graphicalFloorPlan, selectedObject);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        #endregion

        #region Can Execute

        /// <summary>
        /// Enables the fixture-replace command. The count adds the fixture groups to the ungrouped
        /// non-shade fixtures whose load type supports zoning and whose product type supports
        /// replacement. Above one, the command is enabled. At exactly one, it is enabled only when
        /// a selected fixture or smart lamp meets one of the checks below. At zero, it is disabled.
        /// Example: one group and no qualifying ungrouped fixtures gives 1, so the selection
        /// decides.
        /// </summary>
        private bool CanOpenReplaceFixtureItemView(object parameter)
        {
            bool result = false;
            int projectNonShadeFixtures = Project.Fetch().ObservableFixtureGroups.Count + Project.Fetch().GetNonShadeFixtures().Count(fixture => fixture.AssociatedFixtureGroup == null && fixture.LoadType.DoesLoadTypeSupportZoning() && fixture.FixtureProductType.DoesSupportFixtureReplace());
            if (projectNonShadeFixtures > 1)
            {
                result = true;
            }
            else if (projectNonShadeFixtures == 1)
            {
                IList<GraphicalObjectBase> selectedGraphicalItems = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas);
                // The casts depend on FixtureOn items being GraphicalFixtureAssignment and
                // SmartLampLamp items being GraphicalSmartLamp.
                if (selectedGraphicalItems.Any(item => item.GraphicalItemType == GraphicalItemType.FixtureOn &&
                                                       !((GraphicalFixtureAssignment)item).AssociatedFixture.IsUserDefined))
                {
                    result = true;
                }
                else if (selectedGraphicalItems.Any(item => item.GraphicalItemType == GraphicalItemType.FixtureOn &&
                                                            !((GraphicalFixtureAssignment)item).AssociatedFixture.LoadType.DoesLoadTypeSupportZoning()))
                {
                    result = true;
                }
                else if (selectedGraphicalItems.Any(item => item.GraphicalItemType == GraphicalItemType.SmartLamp &&
                                                            !((GraphicalSmartLamp)item).AssociatedFixture.IsUserDefined))
                {
                    result = true;
                }
            }
            return result;
        }
        #endregion
     
        /// <summary>
        /// Opens the area-height popup for the first selected area at the mouse position. With no
        /// area selected, nothing happens.
        /// </summary>
        private void ShowAreaHeightPopup(object parameter)
        {
            GraphicalArea selectedGraphicalArea = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas).OfType<GraphicalArea>().FirstOrDefault();
            if (selectedGraphicalArea != null)
            {
                // The area is recorded in the shared data before the position check, so it stays
                // recorded even when the popup is not shown.
                FloorPlanViewCommonData.GetInstance().SelectedGraphicalArea = selectedGraphicalArea;
                Point referencePoint = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(Application.Current.MainWindow);
                // The popup is prepared and shown only when IsValidReferencePoint accepts the
                // mouse position.
                if (IsValidReferencePoint(referencePoint))
                {
                    DialogHandle dialogHandle = this.PrepareDialog("AreaHeightPopupView");
                    ShowPopup(dialogHandle, referencePoint);
                }
            }
        }

        /// <summary>
        /// Opens an RFI callout for the selected non-instance areas. When none are selected, the
        /// callout covers the selected floor plan's own area. Any open RFI container is closed
        /// first. The new callout is anchored to the first selected area's control bounds when one
        /// exists, and always to the canvas's last clicked point.
        /// </summary>
        private void AddRFI(object paramter)
        {
            // This query is deferred, so Any, Select and FirstOrDefault below each read the
            // current selection again.
            IEnumerable<GraphicalArea> selectedGraphicalAreas = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas).OfType<GraphicalArea>().Where(graphicalArea => !graphicalArea.AssociatedDomainObject.IsInstanceArea);
            // The callout is added to the drawing canvas registered for the selected floor. The
            // area shape, however, is looked up on FloorPlanCanvas.
            DrawingCanvas canvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
            ICanvasChildViewProvider provider = Singleton<ServiceLocator>.Instance.Get<ICanvasChildViewProvider>();
            ICallOutView addRFIPopupView;

            if (!selectedGraphicalAreas.Any())
            {
                List<Area> selectedFloorArea = new List<Area>();
                selectedFloorArea.Add(this.selectedGraphicalFloorPlan.AssociatedDomainObject);
                addRFIPopupView = provider.GetAddRFIPopupView(selectedFloorArea);
            }
            else
            {
                addRFIPopupView = provider.GetAddRFIPopupView(selectedGraphicalAreas.Select(areaGDO => areaGDO.AssociatedDomainObject).ToList());
            }

            // With no non-instance area selected, FirstOrDefault yields null. A null shape means
            // the callout gets no anchor rectangle and relies on MousePosition alone.
            AreaShape selectedAreaShape = (this.FloorPlanCanvas as DrawingCanvas).GetShape<AreaShape>(selectedGraphicalAreas.FirstOrDefault());
            // An RFI container that is already open is closed before the new callout is added.
            this.DialogService.Close("RFIPopupContainerView");

            CallOutPopupParameters callOutPopupParameters = new CallOutPopupParameters((selectedAreaShape == null) ? null : new Rect?(selectedAreaShape.GetBounds(ShapeBoundsTypes.Popup).ToRect()), addRFIPopupView);
            callOutPopupParameters.MousePosition = canvas.LastClickedPoint;
            canvas.AddCallOutPopupFor(callOutPopupParameters);

            // Leaving RFI resets the tool to None. Other tools are left as they are.
            if (this.SelectedHandlerType == HandlerType.RFI)
            {
                this.SelectedHandlerType = HandlerType.NONE;
            }
        }
    }
}
