/*
 * Parameters for a custom square control image, with 24 by 24 bounds at the origin.
 */
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
    public class ControlSquareImageParam : ControlCustomImageParamBase
    {
        public ControlSquareImageParam(string colorCode)
            : base(colorCode, new Rect(new Size(24, 24)))
        {
        }

        public override ControlCustomImageType ControlCustomImageType => ControlCustomImageType.Square;
    }
}
