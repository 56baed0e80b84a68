/*
 * Replaces a floor-plan image's file path, page number, pixel density and sheet size, and can
 * restore the previous values. The old values and both sizes are captured when the command is
 * built, not when it runs. Execute and undo each pass one full set of four values to the image's
 * internal update.
 */
using System;
using System.IO;
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class UpdateFloorPlanImageCommand : CommandBase
    {
        private String pathNew;
        private int pageNumberNew;
        private double pixelPerInchNew;
        /// <summary>
        /// Computed once in the constructor, so executing or redoing does not reread the image
        /// file.
        /// </summary>
        private Size newImageSize;

        private String pathOld;
        private int pageNumberOld;
        private double pixelPerInchOld;
        private Size oldImageSize;

        internal UpdateFloorPlanImageCommand(FloorPlanImage floorPlanImage, string path, int pageNumber, double pixelPerInch)
            : base(floorPlanImage)
        {
            pathNew = path;
            pageNumberNew = pageNumber;
            pixelPerInchNew = pixelPerInch;

            // Old values are taken at construction, so undo restores the state as it was then,
            // even if the image changed before execution.
            pathOld = floorPlanImage.ImagePath;
            pageNumberOld = floorPlanImage.PageNumber;
            pixelPerInchOld = floorPlanImage.PixelPerInch;

            // The image's parent must be a GraphicalSheet, or construction fails; the old size is
            // the sheet's size.
            oldImageSize = (floorPlanImage.BelridorParent as GraphicalSheet).Size;

            // A null or empty path gives a null full path; otherwise it is combined with the
            // configured image directory.
            string imageFullPath = string.IsNullOrEmpty(pathNew) ? null : Path.Combine(GulliverConfiguration.Instance.ImageDirectory, pathNew);
            newImageSize = DocumentSizeProvider.GetSize(imageFullPath, pageNumberNew, pixelPerInchNew);
        }

        protected override void ExecuteDo()
        {
            (Target as FloorPlanImage).UpdateFloorPlanImageInternal(pathNew, pageNumberNew, pixelPerInchNew, newImageSize);
        }

        /// <summary>
        /// Restores the path, page, density and sheet size captured at construction.
        /// </summary>
        protected override void UndoDo()
        {
            (Target as FloorPlanImage).UpdateFloorPlanImageInternal(pathOld, pageNumberOld, pixelPerInchOld, oldImageSize);
        }

        protected override string GetName()
        {
            return "UpdateFloorPlanImageCommand";
        }

        public override object[] CommandParameters => new object[] { Target, pathNew, pageNumberNew, pixelPerInchNew, newImageSize, pixelPerInchOld };
    }
}
