/*
 * Chooses the image type to fall back to: CanvasDrawing, Graphic, Material and Overlay all fall
 * back to CanvasDrawing, and every other type falls back to itself.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class ImageTypeExtensions
    {
        public static ImageType GetFallbackImageType( this ImageType imageType )
        {
            switch ( imageType )
            {
                case ImageType.CanvasDrawing:
                case ImageType.Graphic:
                case ImageType.Material:
                case ImageType.Overlay:
                    return ImageType.CanvasDrawing;
            }

            return imageType;
        }
    }
}
