/*
 * Builds the drawable model of one room for the control intent report. It wraps the room item,
 * makes a load schedule decorator and one device decorator per visible control and hidden
 * equipment, and asks AreaBoundsCalculator for the room's size. Setting InsertionPoint places the
 * title and template first, then pushes the load schedule, separator points, hidden equipment text
 * and devices down below them. Title text and similar-area names come from the floor item, looked
 * up by the room's ID. When a room exceeds a given height, the split method moves part of its rows
 * and devices into a new decorator marked as continued.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class AreaControlIntentDecorator : IControlIntentItemDecorator, IControlIntentDecorator
    {
        /// <summary>
        /// Cached result of DrawingRectangle; it is only valid while validateRectangle is false.
        /// </summary>
        private Rect drawingRectangle;
        private List<Point> devicesSeparatorPoints;
        private Point insertionPoint;
        private Point hiddenEquipmentTextInsertionPoint;
        /// <summary>
        /// Raises the hidden equipment text by this many drawing units after it has been placed
        /// below the load schedule and the vertical margin.
        /// </summary>
        private const double HiddenEquipmentPlacementTopDeltaMargin = 0.1;
        /// <summary>
        /// Starts true so the first read of DrawingRectangle builds the rectangle; it is set again
        /// whenever InsertionPoint changes or a split recomputes Bound.
        /// </summary>
        private bool validateRectangle = true;
        /// <summary>
        /// Source of similar-area names and template names for this room's ID; a split copy shares
        /// the same instance.
        /// </summary>
        private FloorControlIntentItem floorControlIntentItem;

        public AreaControlIntentDecorator(AreaControlIntentItem objectToDecorate, FloorControlIntentItem floorControlIntentItem, IEnumerable<NameParameterItemForReport> reportItems)
        {
            this.floorControlIntentItem = floorControlIntentItem;
            ObjectToDecorate = objectToDecorate;
            LoadScheduleControlIntentDecorator = new LoadScheduleControlIntentDecorator(objectToDecorate.ChildZones, false);
            ChildVisibleControls = new List<DeviceControlIntentDecorator>();
            ChildHiddenEquipments = new List<DeviceControlIntentDecorator>();
            // Devices are added before the bounds are calculated, so the computed size includes
            // them; each device decorator measures its own bounds in its constructor.
            PopulateChildDevices(reportItems);
            Bound = new AreaBoundsCalculator().ArrangeChildAndGetBounds(this);
        }

        /// <summary>
        /// Used only by SplitAreaControlIntentDecorator, which fills every member through an object
        /// initializer and then computes Bound itself.
        /// </summary>
        private AreaControlIntentDecorator()
        {
        }

        public IControlIntentItem ObjectToDecorate { get; private set; }

        public Point InsertionPoint
        {
            get
            {
                return insertionPoint;
            }

            set
            {
                // Only a real change resets the cached rectangle and moves the children, so
                // assigning the same point again doesn't shift the separator points or hidden
                // equipment text a second time.
                if (insertionPoint != value)
                {
                    insertionPoint = value;
                    validateRectangle = true;
                    UpdateInsertionPointOfDevices();
                }
            }
        }

        public bool IsAreaTemplateAssignedOnArea
        {
            get
            {
                return ((AreaControlIntentItem)ObjectToDecorate).IsAreaTemplateAssignedOnArea;
            }
        }

        public Bounds Bound { get; private set; }

        public Bounds AreaTitleMinBound { get; internal set; }

        public Bounds AreaTitleMaxBound { get; internal set; }

        public bool PrintAllSimilarAreasWithinAreaBox { get; set; }

        public string TrimmedDisplayName { get; set; }

        public Point AreaTitleInsertionPoint { get; private set; }

        public Point AreaTemplateInsertionPoint { get; private set; }

        /// <summary>
        /// Treats the insertion point as the top-left corner, with Y decreasing downwards:
        /// insertion (10, 100) with a 50 by 30 bound gives a Rect at (10, 70) sized 50 by 30. The
        /// cache is rebuilt after InsertionPoint changes or a split recomputes Bound.
        /// </summary>
        public Rect DrawingRectangle
        {
            get
            {
                if (this.validateRectangle)
                {
                    this.drawingRectangle = new Rect(this.InsertionPoint.X, this.InsertionPoint.Y - this.Bound.Height, this.Bound.Width, this.Bound.Height);
                    this.validateRectangle = false;
                }

                return this.drawingRectangle;
            }
        }

        public ReadOnlyCollection<Point> SeparatorPoints
        {
            get
            {
                // Requires DevicesSeparatorPoints to be set, because AsReadOnly is called on the
                // list directly.
                return this.DevicesSeparatorPoints.AsReadOnly();
            }
        }

        public List<Point> DevicesSeparatorPoints
        {
            get
            {
                return devicesSeparatorPoints;
            }

            set
            {
                if (devicesSeparatorPoints != value)
                {
                    devicesSeparatorPoints = value;
                }
            }
        }

        public Point HiddenEquipmentTextInsertionPoint
        {
            get
            {
                return hiddenEquipmentTextInsertionPoint;
            }

            set
            {
                if (hiddenEquipmentTextInsertionPoint != value)
                {
                    hiddenEquipmentTextInsertionPoint = value;
                }
            }
        }

        public double AreaTemplateHeight
        {
            get
            {
                // Zero when no template is assigned, so layout code can subtract it
                // unconditionally.
                if (!IsAreaTemplateAssignedOnArea)
                {
                    return 0;
                }

                return PageProperties.AreaTemplateDetailsHeight;
            }
        }

        public IList<DeviceControlIntentDecorator> ChildVisibleControls { get; private set; }

        public IList<DeviceControlIntentDecorator> ChildHiddenEquipments { get; private set; }

        public LoadScheduleControlIntentDecorator LoadScheduleControlIntentDecorator { get; private set; }

        public string DisplayName
        {
            get
            {
                string name = ((AreaControlIntentItem)ObjectToDecorate).DisplayName;
                if (IsSplittedAreaDecorator)
                {
                    // A split decorator gets a space and the localized Continued word appended to
                    // the room name.
                    name = string.Format("{0} {1}", name, VisualIdManager.GetManager().GetString(I18NStringKey.Continued));
                }

                return name;
            }
        }

        public string DisplayNameWithSimilarAreas
        {
            get
            {
                AreaDetailInfo detailInfo = floorControlIntentItem.GetSimilarAreasForId(((AreaControlIntentItem)ObjectToDecorate).ID);

                // Empty when the floor item has no similar-area text for this ID;
                // AreAllAreasTypical and the title layout both treat empty as having no title.
                if (!string.IsNullOrEmpty(detailInfo.AreaDisplayName))
                {
                    string name = detailInfo.AreaDisplayName;
                    if (IsSplittedAreaDecorator)
                    {
                        name = string.Format("{0} {1}", name, VisualIdManager.GetManager().GetString(I18NStringKey.Continued));
                    }

                    return name;
                }

                return string.Empty;
            }
        }

        public bool AreAllAreasTypical
        {
            get
            {
                // True exactly when DisplayNameWithSimilarAreas is empty.
                return string.IsNullOrEmpty(DisplayNameWithSimilarAreas);
            }
        }

        public string AreaTemplateName
        {
            get
            {
                // TemplateName must be non-null here, because it is upper-cased with the invariant
                // culture.
                return floorControlIntentItem.GetSimilarAreasForId(((AreaControlIntentItem)ObjectToDecorate).ID).TemplateName.ToUpperInvariant();
            }
        }

        public bool HasSimilarAreas
        {
            get
            {
                // True only when the similar-area text splits into two or more comma-separated
                // entries.
                return SimilarAreas.Count > 1;
            }
        }

        public List<string> SimilarAreas
        {
            get
            {
                List<string> similarAreas = new List<string>();
                if (!string.IsNullOrEmpty(floorControlIntentItem.GetSimilarAreasForId(((AreaControlIntentItem)ObjectToDecorate).ID).AreaDisplayName))
                {
                    // Splits on commas without trimming, so "A, B" gives "A" and " B".
                    similarAreas = (floorControlIntentItem.GetSimilarAreasForId(((AreaControlIntentItem)ObjectToDecorate).ID).AreaDisplayName.Split(',')).ToList();
                }

                return similarAreas;
            }
        }

        public List<string> AreasToIncludeAsAnnotation { get; set; }

        public int AnnotationID { get; set; }

        public bool IsSplittedAreaDecorator { get; private set; }

        private void PopulateChildDevices(IEnumerable<NameParameterItemForReport> reportItems)
        {
            // Each decorator keeps a reference to its domain child, which the split code later
            // compares to move decorators between rooms.
            AreaControlIntentItem areaControlIntent = (AreaControlIntentItem)ObjectToDecorate;
            foreach (var childDevice in areaControlIntent.ChildVisibleControls)
            {
                DeviceDecoratorStyle deviceStyle = GetDeviceItemStyle(childDevice, reportItems);
                this.ChildVisibleControls.Add(new DeviceControlIntentDecorator(childDevice, XMLModelNumberToBlockMapper.Instance, Singleton<ControlIntentDxfConfigurationProvider>.Instance, deviceStyle));
            }

            foreach (var hiddenEquipment in areaControlIntent.ChildHiddenEquipments)
            {
                DeviceDecoratorStyle deviceStyle = GetDeviceItemStyle(hiddenEquipment, reportItems);
                this.ChildHiddenEquipments.Add(new DeviceControlIntentDecorator(hiddenEquipment, XMLModelNumberToBlockMapper.Instance, Singleton<ControlIntentDxfConfigurationProvider>.Instance, deviceStyle));
            }
        }

        /// <summary>
        /// Every layer starts enabled, and this method only decides whether the device name layer
        /// stays on. The name is shown only when report items exist, NameWithParentArea is not
        /// blank, and a check finds an enabled report item. The checks are tried in order: the
        /// device's own model number; for an enclosure, its room processor type or its template's
        /// model number; for a control station, any of its devices' template model numbers;
        /// otherwise the room processor type in its model info.
        /// </summary>
        private static DeviceDecoratorStyle GetDeviceItemStyle(DeviceLocationControlIntentItem deviceLocationControlIntentItem, IEnumerable<NameParameterItemForReport> reportItems)
        {
            var deviceStyle = new DeviceDecoratorStyle();
            bool nameParameterIsEnabled = false;
            ProjectDomainObjectBase projectObject = deviceLocationControlIntentItem.DomainObject;
            if (reportItems != null &&
                !string.IsNullOrWhiteSpace(deviceLocationControlIntentItem.NameWithParentArea))
            {
                if (!string.IsNullOrWhiteSpace(deviceLocationControlIntentItem.ModelNumber))
                {
                    // Controls & Equipment Style
                    nameParameterIsEnabled = reportItems.Any((item) => item.Name == deviceLocationControlIntentItem.ModelNumber && item.IsEnabled.HasValue ? item.IsEnabled.Value : false);
                }

                if (!nameParameterIsEnabled)
                {
                    Enclosure enclosure = projectObject as Enclosure;
                    ControlStation csd = projectObject as ControlStation;
                    if (enclosure != null)
                    {
                        // Enclosure Style
                        nameParameterIsEnabled = CanShowNameForMyRoomProcessor(enclosure.ModelInfo, reportItems) || (enclosure.AssociatedTemplate != null && reportItems.Any((item) => item.Name == enclosure.AssociatedTemplate.ModelNumber && item.IsEnabled.HasValue ? item.IsEnabled.Value : false));
                    }
                    else if (csd != null)
                    {
                        // Control Station Style
                        foreach (ControlStationDevice controlStationDevice in csd.ObservableControlStationDevices)
                        {
                            // The loop stops at the first control station device whose template
                            // matches an enabled item; a device without a template counts as no
                            // match.
                            nameParameterIsEnabled = controlStationDevice.AssociatedTemplate != null && reportItems.Any((item) => item.Name == controlStationDevice.AssociatedTemplate.ModelNumber && item.IsEnabled.HasValue ? item.IsEnabled.Value : false);
                            if (nameParameterIsEnabled)
                                break;
                        }
                    }
                    else if (deviceLocationControlIntentItem.ModelInfo != null)
                    {
                        nameParameterIsEnabled = CanShowNameForMyRoomProcessor(deviceLocationControlIntentItem.ModelInfo, reportItems);
                    }
                }
            }

            if (!nameParameterIsEnabled)
            {
                deviceStyle.NameStyle.IsEnabled = false;
            }

            return deviceStyle;
        }

        /// <summary>
        /// Only the two room processor enclosure types can match; other enclosures, and models
        /// without EnclosureInfo, always return false.
        /// </summary>
        private static bool CanShowNameForMyRoomProcessor(ModelInfo modelInfo, IEnumerable<NameParameterItemForReport> reportItems)
        {
            bool nameParameterIsEnabled = false;
            if (modelInfo.EnclosureInfo != null)
            {
                if (modelInfo.EnclosureInfo.EnclosureType == EnclosureType.MyRoomProcessorWithTouchscreenUI ||
                    modelInfo.EnclosureInfo.EnclosureType == EnclosureType.MyRoomProcessorWithoutTouchscreenUI)
                {
                    // Uses a substring match: an enabled report item qualifies when its name
                    // contains the model number base anywhere.
                    nameParameterIsEnabled = reportItems.Any((item) => item.Name.Contains(modelInfo.BelridorModelNumberBase) && item.IsEnabled.HasValue ? item.IsEnabled.Value : false);
                }
            }

            return nameParameterIsEnabled;
        }

        /// <summary>
        /// Lays out the children from top to bottom starting at the new InsertionPoint. The title
        /// and template come first, then the load schedule, and the visible controls and hidden
        /// equipment are anchored below the load schedule.
        /// </summary>
        private void UpdateInsertionPointOfDevices()
        {
            Point newInsertionPoint = this.GetInsertionPointAfterUpdatingAreaAndTemplate();

            this.LoadScheduleControlIntentDecorator.ResetInsertionPoint(newInsertionPoint);
            // Children are anchored at the room's left edge, one load schedule height below the
            // point left after the title and template; for example, a point at Y 80 and a schedule
            // height of 20 give a child anchor at Y 60.
            Point insertionPointOffsetForChild = new Point(this.InsertionPoint.X, newInsertionPoint.Y - this.LoadScheduleControlIntentDecorator.Bound.Height);
            foreach (var childVisibleControl in this.ChildVisibleControls)
            {
                childVisibleControl.ResetInsertionPoint(insertionPointOffsetForChild);
            }

            // Adds the child anchor to the first two separator points as they stand at the time of
            // the call, so a non-null list must hold at least two points.
            if (this.DevicesSeparatorPoints != null)
            {
                this.DevicesSeparatorPoints[0] = new Point(this.DevicesSeparatorPoints[0].X + insertionPointOffsetForChild.X, this.DevicesSeparatorPoints[0].Y + insertionPointOffsetForChild.Y);
                this.DevicesSeparatorPoints[1] = new Point(this.DevicesSeparatorPoints[1].X + insertionPointOffsetForChild.X, this.DevicesSeparatorPoints[1].Y + insertionPointOffsetForChild.Y);
            }

            if (this.ChildHiddenEquipments.Count > 0)
            {
                // X is the stored text X plus the room's X and a horizontal margin. Y is the child
                // anchor plus the stored text Y, less the vertical margin and the text height,
                // then raised by the 0.1 delta. The result replaces the stored point, so the next
                // change starts from this value.
                double xval = this.HiddenEquipmentTextInsertionPoint.X + this.InsertionPoint.X + PageProperties.HorizontalMarginHiddenEquipmentText;
                double yval = insertionPointOffsetForChild.Y + this.HiddenEquipmentTextInsertionPoint.Y - PageProperties.VerticalMarginOfHiddenEquipmentText;

                this.HiddenEquipmentTextInsertionPoint = new Point(xval, yval - PageProperties.HiddenEquipmentTextHeight + HiddenEquipmentPlacementTopDeltaMargin);
            }

            foreach (var hiddenEquipments in this.ChildHiddenEquipments)
            {
                hiddenEquipments.ResetInsertionPoint(insertionPointOffsetForChild);
            }
        }

        /// <summary>
        /// Returns the point where the load schedule begins, and sets AreaTitleInsertionPoint and
        /// AreaTemplateInsertionPoint along the way.
        /// </summary>
        private Point GetInsertionPointAfterUpdatingAreaAndTemplate()
        {
            Point newInsertionPoint = new Point();
            if (!string.IsNullOrEmpty(this.DisplayNameWithSimilarAreas))
            {
                // The title sits one small margin in from the room's top-left corner. Content
                // starts below it by the full title height when all similar areas are printed in
                // the box, and by the shorter minimum height otherwise.
                this.AreaTitleInsertionPoint = new Point(this.InsertionPoint.X + PageProperties.SmallMarginForReport, this.InsertionPoint.Y - PageProperties.SmallMarginForReport);
                if (this.PrintAllSimilarAreasWithinAreaBox)
                {
                    newInsertionPoint = new Point(this.InsertionPoint.X, this.AreaTitleInsertionPoint.Y - this.AreaTitleMaxBound.Height);
                }
                else
                {
                    newInsertionPoint = new Point(this.InsertionPoint.X, this.AreaTitleInsertionPoint.Y - this.AreaTitleMinBound.Height);
                }

                if (this.IsAreaTemplateAssignedOnArea)
                {
                    // The template goes one margin in from the point below the title, and it
                    // pushes the content down by its height.
                    this.AreaTemplateInsertionPoint = new Point(newInsertionPoint.X + PageProperties.SmallMarginForReport, newInsertionPoint.Y - PageProperties.SmallMarginForReport);
                    newInsertionPoint.Y -= this.AreaTemplateHeight;
                }
            }
            else
            {
                // Without a title, the template box takes the top slot; with no template assigned,
                // AreaTemplateHeight is zero, so content starts just one margin below the top.
                this.AreaTemplateInsertionPoint = new Point(this.InsertionPoint.X + PageProperties.SmallMarginForReport, this.InsertionPoint.Y - PageProperties.SmallMarginForReport);
                newInsertionPoint = new Point(this.InsertionPoint.X, this.AreaTemplateInsertionPoint.Y - this.AreaTemplateHeight);
            }

            return newInsertionPoint;
        }

        public AreaControlIntentDecorator SplitAreaControlIntentDecorator(double availableHeight)
        {
            AreaBoundsCalculator areaRenderer = new AreaBoundsCalculator();
            AreaBoundsTruncateParam boundsTruncateParam = areaRenderer.GetAreaTruncateParam(this, availableHeight);

            // Returns null when the calculator reports nothing trimmed for the given height, and
            // this decorator is left unchanged.
            if (boundsTruncateParam.IsAreaTrimmed())
            {
                AreaControlIntentItem existingAreaControlIntentItemToSplit = (AreaControlIntentItem)ObjectToDecorate;
                // The item's split divides its zone rows, controls and equipment using the counts
                // from the calculator; the returned item holds the part that goes into the new
                // decorator.
                AreaControlIntentItem newAreaControlIntentItem = (AreaControlIntentItem)existingAreaControlIntentItemToSplit.SplitAreaControlIntentItem(boundsTruncateParam.ZoneDataRowsToAccommodate, boundsTruncateParam.ControlsToAccommodate, boundsTruncateParam.EquipmentToAccommodate);
                // Marked as split so that its display names get the Continued suffix; it shares
                // the floor item, and its device lists start empty until the matching decorators
                // are moved in.
                var newAreaControlIntentDecorator = new AreaControlIntentDecorator()
                {
                    IsSplittedAreaDecorator = true,
                    floorControlIntentItem = this.floorControlIntentItem,
                    ObjectToDecorate = newAreaControlIntentItem,
                    LoadScheduleControlIntentDecorator = new LoadScheduleControlIntentDecorator(newAreaControlIntentItem.ChildZones, true),
                    ChildVisibleControls = new List<DeviceControlIntentDecorator>(),
                    ChildHiddenEquipments = new List<DeviceControlIntentDecorator>()
                };

                // The load schedule for this room is rebuilt from the item's zones as they stand
                // after the split, keeping the old schedule's insertion point.
                LoadScheduleControlIntentDecorator newLoadScheduleControlIntentDecorator = new LoadScheduleControlIntentDecorator(existingAreaControlIntentItemToSplit.ChildZones, false);
                newLoadScheduleControlIntentDecorator.InsertionPoint = this.LoadScheduleControlIntentDecorator.InsertionPoint;
                this.LoadScheduleControlIntentDecorator = newLoadScheduleControlIntentDecorator;

                foreach (var item in newAreaControlIntentItem.ChildVisibleControls)
                {
                    // Matching is by reference against the new item's children, so the existing
                    // device decorators are moved with their measured bounds and styles rather
                    // than created again.
                    var matchingDevice = this.ChildVisibleControls.FirstOrDefault((decorator) => decorator.ObjectToDecorate == item);
                    if (matchingDevice != null)
                    {
                        this.ChildVisibleControls.Remove(matchingDevice);
                        newAreaControlIntentDecorator.ChildVisibleControls.Add(matchingDevice);
                    }
                }

                foreach (var item in newAreaControlIntentItem.ChildHiddenEquipments)
                {
                    var matchingItem = this.ChildHiddenEquipments.FirstOrDefault((decorator) => decorator.ObjectToDecorate == item);
                    if (matchingItem != null)
                    {
                        this.ChildHiddenEquipments.Remove(matchingItem);
                        newAreaControlIntentDecorator.ChildHiddenEquipments.Add(matchingItem);
                    }
                }

                // Both bounds are recomputed because the rows and devices are now divided between
                // the two decorators.
                this.Bound = areaRenderer.ArrangeChildAndGetBounds(this);
                this.validateRectangle = true;
                newAreaControlIntentDecorator.Bound = areaRenderer.ArrangeChildAndGetBounds(newAreaControlIntentDecorator);
                return newAreaControlIntentDecorator;
            }

            return null;
        }
    }
}
