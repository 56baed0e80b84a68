/*
 * Decides whether a device on a floor plan should carry a warning icon, and supplies that icon as
 * one component of the device's composite shape. GetShapes asks HasWarning, which checks the
 * device template's own flag and then a chain of device-specific rules, and returns the icon only
 * when one of them holds, placed by GetContentAlignment. For devices under the wireless hub range
 * rule, the constructor subscribes to property changes on the parent floor's plan images, so a
 * scale change re-runs the range check and adds or removes the icon live; OnDispose removes that
 * subscription. IsValid and the static IsValidForWarning share the same eligibility test, and the
 * static one also limits it to report and floor plan drawings.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    using System.Drawing;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Media;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Belridor.Gulliver.CommonWpfControls;
    using Point = System.Windows.Point;

    /// <summary>
    /// Represents warning shape composite shape component.
    /// </summary>
    internal class WarningShapeComponent : ShapeComponentBase<GraphicalDomainObjectBase>
    {
        /// <summary>
        /// Initializes a new instance of the WarningShapeComponent class.
        /// </summary>
        /// <param name="ownerGraphicalObject">Owner graphical object.</param>
        /// <param name="ownerCompositeShape">Owner composite ahspe.</param>
        /// <param name="isAutoCreated">Tells status of creation of shape.</param>
        public WarningShapeComponent(GraphicalDomainObjectBase ownerGraphicalObject, IContainerShape ownerCompositeShape, bool isAutoCreated)
            : base(ownerGraphicalObject, ownerCompositeShape, isAutoCreated)
        {
            // Runs on construction so scale changes on the floor plan images keep the range
            // warning current; OnDispose must undo it, since a subscribed handler keeps this
            // component reachable from the images.
            this.HookScalePropertyChange(true);
        }

        /// <summary>
        /// Gets the list of drawable shapes.
        /// </summary>
        /// <returns>The list of shapes</returns>
        public override List<IDrawableShape> GetShapes()
        {
            // Stays empty when HasWarning is false, so a device without a warning contributes an
            // empty list rather than null.
            List<IDrawableShape> shapes = new List<IDrawableShape>();
            if (this.HasWarning())
            {
                // The icon is placed with the alignment from GetContentAlignment and is requested
                // under the key MissingDeviceWarning for every kind of warning, not only for
                // missing devices.
                shapes.AddRange(AssignmentAndPowerInformationDrawingShapeProvider.Instance.GetDeviceWarningIcon(this.containerShape as CompositeShape, this.GetContentAlignment(), "MissingDeviceWarning"));
            }

            return shapes;
        }

        /// <summary>
        /// Gets the content alignment for a particular shape component.
        /// </summary>
        /// <returns>The Content alignment.</returns>
        public override ContentAlignment GetContentAlignment()
        {
            // Non-fixture devices keep top-left; fixtures move the icon to top-centre for Hercules
            // fixture assignments and to top-right otherwise, so a plain fixture yields TopRight.
            ContentAlignment contentAlignment = ContentAlignment.TopLeft;
            if (this.parentGraphicalObject.GraphicalItemType.IsFixture())
            {
                if (this.parentGraphicalObject.IsHerculesFixtureAssignment())
                {
                    contentAlignment = ContentAlignment.TopCenter;
                }
                else
                {
                    contentAlignment = ContentAlignment.TopRight;
                }
            }

            return contentAlignment;
        }

        /// <summary>
        /// Handles Dispose operation on the element.
        /// </summary>
        protected override void OnDispose()
        {
            this.HookScalePropertyChange(false);
            base.OnDispose();
        }

        /// <summary>
        /// Tests eligibility, not current state: true when the object has a device template, falls
        /// under the wireless hub range rule or is an LTE modem, whether or not a warning is due
        /// right now. It gives the same answer as IsValidForWarning without the drawing-type
        /// filter.
        /// </summary>
        public override bool IsValid()
        {
            var graphicalDomainObject = this.parentGraphicalObject as IGraphicalDomainObject;
            return graphicalDomainObject != null && (graphicalDomainObject.GetAssociatedTemplate().OfType<DeviceTemplateBase>().Any() || this.parentGraphicalObject.IsValidForWirelessHubRangeWarning() || this.parentGraphicalObject.IsLTEModem());
        }

        /// <summary>
        /// Starts false and can only be set to true. The template's ShowWarning flag is checked on
        /// its own; the else-if chain after it stops at the first rule that matches, so a later
        /// rule is evaluated only when every earlier one failed. An object that is not an
        /// IGraphicalDomainObject always yields false.
        /// </summary>
        private bool HasWarning()
        {
            bool hasWarning = false;
            var graphicalDomainObject = this.parentGraphicalObject as IGraphicalDomainObject;
            if (graphicalDomainObject != null)
            {
                var deviceTemplateBase = graphicalDomainObject.GetAssociatedTemplate().OfType<DeviceTemplateBase>().FirstOrDefault();
                if (deviceTemplateBase != null)
                {
                    // A null ShowWarning is treated the same as false.
                    if (deviceTemplateBase.ShowWarning.HasValue)
                    {
                        if (deviceTemplateBase.ShowWarning.Value)
                        {
                            hasWarning = true;
                        }
                    }
                }

                var graphicalDomainObjectBase = (GraphicalDomainObjectBase)graphicalDomainObject;
                // Only a non-empty range message raises the warning; an in-range hub, with an
                // empty or null message, falls through to the later rules.
                if (graphicalDomainObjectBase.IsValidForWirelessHubRangeWarning() && !string.IsNullOrEmpty(graphicalDomainObjectBase.ValidateIsInWirelessHubRange()))
                {
                    hasWarning = true;
                }
                else if (graphicalDomainObjectBase.IsLTEModem() && (DomainObjectUtilities.RequiredNumberOfLTEModemsInProject() > 0 || Project.Fetch().EnableWarningForLTEModem))
                {
                    hasWarning = true;
                }
                else if (graphicalDomainObjectBase.IsKitKatPowerSupply() && graphicalDomainObjectBase.GetAllConnectedGraphicalObjects().Any(connectedGO => connectedGO.GraphicalItemType == GraphicalItemType.Virtue))
                {
                    hasWarning = true;
                }
                else if (graphicalDomainObjectBase.IsEmergencyPanel() && (graphicalDomainObjectBase.GetDomainObjectForGraphicalItem() as Enclosure)?.IsTelneriaEliAssigned == false)
                {
                    hasWarning = true;
                }
                else if (graphicalDomainObjectBase.GetDomainObjectForGraphicalItem() is Enclosure enclosure1 && enclosure1.HasAWNEmergencyFixture && !enclosure1.IsProcessorConnectedToEmergencyPort)
                {
                    // CCA panels with AWN Emergency Ballast fixtures connected to Emergency port should have a Device status warning.
                    hasWarning = true;
                }
                else if (graphicalDomainObjectBase.ShouldShowMissingRepeaterWarningForCCA())
                {
                    // CCA panels with more than 50 micromorphs (in total) and less than 2 repeaters should have a Device status warning.
                    hasWarning = true;
                }
                else if (Project.IsMultiSystemSupported)
                {
                    // Multi-system projects only: the checks below look for processors or
                    // touch-screen devices that have no ProcessorSystemAssignedTo.
                    if (graphicalDomainObjectBase.GetDomainObjectForGraphicalItem() is Enclosure enclosure)
                    {
                        EnclosureInfo enclosureInfo = enclosure.ModelInfo.EnclosureInfo;
                        ReadOnlyCollection<Processor> childProcessors = enclosure.GetChildProcessors();
                        // Only the first child processor is examined, and enclosureInfo is
                        // null-checked before its EnclosureType is read.
                        if (enclosureInfo != null && enclosureInfo.EnclosureType.IsAthenaProcessor() && childProcessors.Any() && childProcessors[0].ProcessorSystemAssignedTo == null)
                        {
                            // Athena processor does not come with processorSystemAssignedTo by default. This is a result of splitting the migration scripts.
                            // Requirement is to give warning when migrated Athena processors don't have processorSystemAssignedTo.
                            // Therefore, this warning should fire right after migration.
                            hasWarning = true;
                        }
                    }
                    else if (graphicalDomainObjectBase.GetDomainObjectForGraphicalItem() is ControlStation cs)
                    {
                        // A single touch-screen device without an assigned processor system is
                        // enough to raise the warning.
                        if (cs.GetControlStationDevices().Any(device => device.IsTouchScreenDevice && device.ProcessorSystemAssignedTo == null))
                        {
                            hasWarning = true;
                        }
                    }
                }
            }

            return hasWarning;
        }

        /// <summary>
        /// Hook or unhook to scale property change event.
        /// </summary>
        /// <param name="hook">true to hook, false to unhook.</param>
        private void HookScalePropertyChange(bool hook)
        {
            // A device with no parent floor has no plan images to watch, so nothing is hooked or
            // unhooked.
            if (this.parentGraphicalObject.DefaultParentFloor != null)
            {
                this.parentGraphicalObject.DefaultParentFloor.ObservableFloorPlanImages.ForEach(fpi =>
                {
                    // Removing first makes hooking idempotent: calling with true twice leaves one
                    // subscription, and calling with false only unhooks. Only images that exist at
                    // the moment of the call are covered.
                    fpi.PropertyChanged -= this.FloorPlanImage_PropertyChanged;
                    // Only devices under the wireless hub range rule listen; all other devices
                    // stay unhooked even when hook is true.
                    if (hook && this.parentGraphicalObject.IsValidForWirelessHubRangeWarning())
                    {
                        fpi.PropertyChanged += this.FloorPlanImage_PropertyChanged;
                    }
                });
            }
        }

        private void FloorPlanImage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the two scale properties trigger a re-check; other property changes on the
            // image are ignored.
            if ((e.PropertyName == "ScaleCanvasValue") || e.PropertyName == "ScalePhysicalValue")
            {
                if (this.parentGraphicalObject.IsValidForWirelessHubRangeWarning())
                {
                    CompositeShape compositeShape = (CompositeShape)this.containerShape;
                    // The current icon state is read from child shapes on the DeviceWarningIcon
                    // layer instead of re-running HasWarning, so only the range rule drives this
                    // live update.
                    bool hasShape = compositeShape.ChildShapes.Any(s => s.LayerType == LayerType.DeviceWarningIcon);
                    string warningmessage = this.parentGraphicalObject.ValidateIsInWirelessHubRange();

                    // The local is true when the message is empty, meaning the device is in range:
                    // an in-range device that shows an icon loses it, an out-of-range device
                    // without one gains it and a pop-up, and the two steady states do nothing.
                    bool hasWarning = string.IsNullOrEmpty(warningmessage);
                    if (hasShape && hasWarning)
                    {
                        RemoveOldShapesFromLayer(compositeShape, LayerType.DeviceWarningIcon);
                    }
                    else if (!hasShape && !hasWarning)
                    {
                        compositeShape.AddShapeComponent(this);
                        // The pop-up is skipped when there is no current application or main
                        // window; the component is still added.
                        if (Application.Current != null && Application.Current.MainWindow != null)
                        {
                            Point errorPopUpLocation = default;
                            RectangleData bounds = compositeShape.GetBounds();
                            // Converts the bottom-left corner of the shape's bounds from
                            // drawing-canvas coordinates into main-window coordinates, so the
                            // pop-up opens at the device's lower edge.
                            errorPopUpLocation = compositeShape.GetParentDrawingCanvas().TranslatePoint(new Point(bounds.Left, bounds.Bottom), Application.Current.MainWindow);

                            ServiceLocator.Instance.GetMessageDialogService()
                                .ShowMessageBoxOfType(
                                        typeof(ErrorMessagePopupView),
                                        warningmessage,
                                        errorPopUpLocation);
                        }
                    }
                }
            }
        }

        private void RemoveOldShapesFromLayer(CompositeShape compositeShape, LayerType layerType)
        {
            // ToList takes a snapshot first, so removing shapes cannot disturb the enumeration of
            // ChildShapes.
            compositeShape.ChildShapes.Where(childShape => childShape.LayerType == layerType).ToList().ForEach(childShape =>
            {
                {
                    compositeShape.RemoveShape(childShape);

                    // The visual child is removed on its own, and only when it is still present,
                    // before the shape itself is deleted.
                    if (childShape is Visual visuChild && compositeShape.Children.Contains(visuChild))
                    {
                        compositeShape.Children.Remove(visuChild);
                    }

                    childShape.DeleteShape();
                }
            });
        }

        /// <summary>
        /// Validate if device converter shape is shown for graphical item.
        /// </summary>
        /// <param name="parentGraphicalItem">graphical item for which warning needs to be shown</param>
        /// <param name="drawingType">drawing type for which it need to be shown</param>
        /// <returns>retursn true if device converter warning needs to be shown, else false.</returns>
        internal static bool IsValidForWarning(GraphicalDomainObjectBase parentGraphicalItem, DrawingType drawingType)
        {
            // Other drawing types never show the warning; for these two the test is the same one
            // IsValid uses.
            if (drawingType == DrawingType.DrawingForReport || drawingType == DrawingType.DrawingForFloorPlan)
            {
                var graphicalDomainObject = parentGraphicalItem as IGraphicalDomainObject;
                if (graphicalDomainObject != null)
                {
                    return graphicalDomainObject.GetAssociatedTemplate().OfType<DeviceTemplateBase>().Any() || parentGraphicalItem.IsValidForWirelessHubRangeWarning() || parentGraphicalItem.IsLTEModem();
                }
            }

            return false;
        }
    }
}
