/*
 * Finds the first placement point of a single sensor or enclosure on a floor plan, and turns
 * bounding-rectangle drawing data back into a centre point. The size of the device's canvas image,
 * found through GetDeviceTemplateUser, sets the footprint that the base class fits into the parent
 * graphical area. The returned point is the centre of that footprint.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalDeviceShapeDataProvider : GraphicalShapeDataProvider
    {
        private readonly ProjectDomainObjectBase device;

        public GraphicalDeviceShapeDataProvider(ProjectDomainObjectBase device)
        {
            this.device = device;
        }

        /// <summary>
        /// With no device, or when the ancestor area's default graphical object is not a
        /// GraphicalArea, the result is an empty SinglePointData.
        /// </summary>
        internal IShapeData GetDefaultShapeData()
        {
            SinglePointData defaultData = new SinglePointData();
            if (device != null)
            {
                var parentArea = device.GetAncestorObject(ObjectType.Area) as Area;
                if (parentArea.DefaultAssignedGraphicalObject is GraphicalArea parentGraphicalArea)
                {
                    defaultData = (SinglePointData)GetDefaultShapeData(parentGraphicalArea);
                }
            }

            return defaultData;
        }

        internal override IShapeData GetDefaultShapeData(GraphicalArea parentGraphicalArea)
        {
            SinglePointData defaultData = new SinglePointData();
            if (parentGraphicalArea != null)
            {
                CanvasImage canvasImage = GetDeviceTemplateUser().GetCanvasImage();
                defaultData = GetDefaultSinglePointData(parentGraphicalArea, canvasImage.Width, canvasImage.Height);
            }
            return defaultData;
        }

        /// <summary>
        /// Composite drawing data is reduced to the centre of its inner RectangleData; any other
        /// shape data is returned unchanged.
        /// </summary>
        internal IShapeData UpdateDrawingDataToSinglePointData(IShapeData drawingData)
        {
            if (drawingData is CompositeShapeData)
            {
                RectangleData boundingRectData = ((CompositeShapeData)drawingData).ShapeData as RectangleData;
                return GetSinglePointData(boundingRectData);
            }

            return drawingData;
        }

        /// <summary>
        /// The three sensor object types all map to SensorBase and Enclosure maps to Enclosure; any
        /// other object type gives null.
        /// </summary>
        private IDeviceTemplateUser GetDeviceTemplateUser()
        {
            IDeviceTemplateUser deviceTemplateUser = null;
            switch(device.ObjectType)
            {
                case ObjectType.Sensor:
                case ObjectType.KeypadOccupant:
                case ObjectType.WallStationSensor:
                    deviceTemplateUser = (SensorBase)device;
                    break;
                case ObjectType.Enclosure:
                    deviceTemplateUser = (Enclosure)device;
                    break;
            }
            return deviceTemplateUser;
        }
    }
}
