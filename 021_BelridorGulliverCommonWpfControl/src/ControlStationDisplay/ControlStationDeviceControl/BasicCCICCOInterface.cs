using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    /// <summary>
    /// Defines a CCI/CCO interface
    /// </summary>
    internal class BasicCCICCOInterface : ControlStationDeviceControl
    {
        /// <summary>
        /// Initializes a new instance of the BasicCCICCOInterface class
        /// </summary>
        public BasicCCICCOInterface() : base(4.0, 3.00)
        {
        }

        /// <summary>
        /// Draws the device's opening (its OpeningType and class give the panel), shifted left by
        /// the gangable width.
        /// </summary>
        public override void Draw(double gangableWidth)
        {
            this.gangableWidth = gangableWidth;
            DrawOpening();
        }
    }
}
