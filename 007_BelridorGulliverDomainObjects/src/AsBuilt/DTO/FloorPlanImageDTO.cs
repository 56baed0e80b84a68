/*
 * Copies a floor-plan image's stored and absolute paths, page number, pixel density and scale
 * settings so a sheet's background can be rebuilt. GraphicalSheetDTO creates one only when the
 * absolute path points to an existing file.
 */
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    [Serializable]
    public class FloorPlanImageDTO : AsBuiltDomainObjectsBaseDTO
    {
        public FloorPlanImageDTO() { }
        public FloorPlanImageDTO(FloorPlanImage floorPlanImage) : base(floorPlanImage.ObjectType, floorPlanImage.Id, floorPlanImage.Name)
        {
            ImagePath = floorPlanImage.ImagePath;
            AbsoluteImagePath = floorPlanImage.AbsoluteImagePath;
            PageNumber = floorPlanImage.PageNumber;
            PixelPerInch = floorPlanImage.PixelPerInch;
            ScaleCanvasValue = floorPlanImage.ScaleCanvasValue;
            FloorPlanScaleUnitType = floorPlanImage.FloorPlanScaleUnitType;
            ScalePhysicalValue = floorPlanImage.ScalePhysicalValue;
        }
        public string ImagePath { get; set; }
        public string AbsoluteImagePath { get; set; }
        /// <summary>
        /// Both scale values are nullable and copied as they are, so an unset value stays null
        /// rather than becoming 0.
        /// </summary>
        public double? ScaleCanvasValue { get; set; }
        public double? ScalePhysicalValue { get; set; }
        public FloorPlanScaleUnitType FloorPlanScaleUnitType { get; set; }
        public int PageNumber { get; set; }
        public double PixelPerInch { get; set; }
    }
}
