/*
 * Parameters for a custom rectangle control image, 14 wide by 24 high by default, or with bounds
 * the caller gives.
 */
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
    public class ControlRectangleImageParam : ControlCustomImageParamBase
    {
        private ControlRectangleImageParam() : this(string.Empty)
        { }

        public ControlRectangleImageParam(string colorCode)
            : base(colorCode, new Rect(new Size(14, 24)))
        {
        }

        /// <summary>
        /// Caller-given bounds are kept as passed, position included.
        /// </summary>
        public ControlRectangleImageParam(string colorCode, Rect boundsRectangle)
            : base(colorCode, boundsRectangle)
        {
        }

        public override ControlCustomImageType ControlCustomImageType => ControlCustomImageType.Rectangle;
    }
}
