/*
 * Plain data holders for floor-plan migration: a FloorPlanInfo owns a list of ShapeInfo, and each
 * ShapeInfo owns a list of PointData; none of the classes has logic.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure
{
    ///<Summary>
    ///This class stores floor plan information and is used during migration process
    /// to migrate floor plans from previous gulliver release data to current gulliver version data.
    ///</Summary>

    public class FloorPlanInfo
    {
        public int Id { get; set; }
        public int Index { get; set; } 
        public int AssociatedObjectId { get; set; } 
        public double ImageWidth { get; set; }
        public double ImageHeight { get; set; }
        public double ImageLeft { get; set; }
        public double ImageTop { get; set; }
        public double MeasurementLength { get; set; }
        /// <summary>
        /// Stored as a double, like MeasurementLength.
        /// </summary>
        public double MeasurementUnit { get; set; }
        public string Name { get; set; } 
        public string BackgroundImage { get; set; }
        /// <summary>
        /// Not initialized, so it is null until a caller assigns a list.
        /// </summary>
        public List<ShapeInfo> Shapes { get; set; }
    }

    public class PointData
    {
        public int X { get; set; }
        public int Y { get; set; } 
    }

    ///<Summary>
    ///This class stores shape information and used during migration process
    /// to migrate floor plans from previous gulliver release data to current gulliver version data.
    ///</Summary>
    public class ShapeInfo
    {
        public int Id { get; set; }
        public int AssociatedObjectId { get; set; }
        public int LineWidth { get; set; }
        public int LineLeft { get; set; }
        public int LineTop { get; set; }
        public int LineBottom { get; set; }
        public int LineRight { get; set; }
        public string Type { get; set; }
        public string LineColor { get; set; }
        public string AssociatedObjectType { get; set; }
        /// <summary>
        /// Also null until assigned; PointData holds integer coordinates, unlike the double image
        /// values of FloorPlanInfo.
        /// </summary>
        public List<PointData> Points { get; set; }
    }
}
