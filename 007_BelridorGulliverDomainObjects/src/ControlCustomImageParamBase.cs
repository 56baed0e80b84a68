/*
 * Shared state for custom control images: a colour code, optional text, and bounds that the shape
 * subclass sets once. The image type is always reported as ControlImageType.Custom.
 */
using System.Linq;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract class ControlCustomImageParamBase : IControlCustomImageParam
    {
        public abstract ControlCustomImageType ControlCustomImageType { get; }

        protected ControlCustomImageParamBase(string colorCode, Rect bounds)
        {
            this.ColorCode = colorCode;
            Bounds = bounds;
        }

        public Rect Bounds { get; private set; }

        public string ColorCode { get; set; }

        public string Text { get; set; }

        public ControlImageType ControlImageType => ControlImageType.Custom;

        /// <summary>
        /// Builds a circle in the colour of the first custom control colour listed by the model
        /// info controller.
        /// </summary>
        public static IControlCustomImageParam GetDefaultControlCustomImageParam()
        {
            var colorCode = ModelInfoController.GetController().Instance.CustomControlColorInfos
                .FirstOrDefault().ModelColor;
            return new ControlCircleImageParam(colorCode);
        }
    }
}
