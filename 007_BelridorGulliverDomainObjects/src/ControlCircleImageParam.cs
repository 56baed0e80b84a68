/*
 * Parameters for a custom circle control image, with 18 by 18 bounds at the origin and the given
 * colour code.
 */
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
    public class ControlCircleImageParam : ControlCustomImageParamBase
    {
        public ControlCircleImageParam(string colorCode)
            : base(colorCode, new Rect(new Size(18, 18)))
        {
        }

        public override ControlCustomImageType ControlCustomImageType => ControlCustomImageType.Circle;
    }
}
