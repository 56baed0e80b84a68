/*
 * Turns a static image parameter into a canvas image. The resource key is looked up as a device
 * image in the model info, converted to a WPF image source, and wrapped in a uniformly stretched
 * ImageBrush sized to that source.
 */
using System;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public class PNGIconProvider : IControlImageProvider
    {
        /// <summary>
        /// A null parameter, or a key that yields no image or image source, gives null.
        /// </summary>
        public CanvasImage GetCanvasImage(IControlImageParam shapeImageParam)
        {
            CanvasImage canvasImage = null;
            if (shapeImageParam != null)
            {
                switch (shapeImageParam.ControlImageType)
                {
                    case ControlImageType.Static:
                        ControlStaticImageParam param = shapeImageParam as ControlStaticImageParam;
                        canvasImage = this.GetStaticCanvasImageFromKey(param.ResourceKey);
                        break;
                    case ControlImageType.Custom:
                        throw new NotImplementedException();
                }
            }
            return canvasImage;
        }

        private CanvasImage GetStaticCanvasImageFromKey(string resourceKey)
        {
            CanvasImage canvasImage = null;
            var image = ModelInfo.GetImage(ImageType.Device, resourceKey);
            if (image != null)
            {
                var imageSource = image.ConvertDrawingImageToMediaImage();
                if (imageSource != null)
                {
                    ImageBrush imageBrush = new ImageBrush(imageSource);
                    imageBrush.Stretch = Stretch.Uniform;
                    // The canvas size is the image source's own width and height, and since an
                    // ImageBrush is not a DrawingBrush, no bounding frame is derived.
                    canvasImage = new CanvasImage(imageBrush, imageSource.Width, imageSource.Height);
                }
            }
            return canvasImage;
        }
    }
}
