/*
 * Sizes each device's cell by its gang count instead of a fixed item width, reading the devices
 * from the parent list box's items rather than from the panel's children. Measuring replaces the
 * available width with the total gang width. Arranging places the cells left to right, with
 * DeviceOffset between them.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System;
    using System.Linq;
    using System.Windows;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;

    public class RealisticPalladiomDualColumnGangedDevicePanel : RealisticDesignerDevicePanel
    {
        /// <summary>
        /// Width of one gang's cell, in device-independent units.
        /// </summary>
        private const double WIDTH_PER_BUTTONKIT = 117;

        protected override Size MeasureOverride(Size constraint)
        {
            var sprealisticListBox = UIHelper.FindVisualParent<RealisticControlStationListBox>(this);
            var devices = sprealisticListBox?.Items?.OfType<ControlStationDeviceModelView>().ToList();

            if (devices is { Count: > 0 })
            {
                // For devices with 2 and 1 gangs the width becomes 3 × 117 = 351. The DeviceOffset
                // gaps are not included in this width.
                var totalWidth = devices.Sum(d => d.NumberOfGangs) * WIDTH_PER_BUTTONKIT;
                constraint = new Size(totalWidth, constraint.Height);
            }

            return base.MeasureOverride(constraint);
        }

        protected override Rect[] CalculateRects(Size panelSize)
        {
            var sprealisticListBox = UIHelper.FindVisualParent<RealisticControlStationListBox>(this);
            var devices = sprealisticListBox?.Items?.OfType<ControlStationDeviceModelView>().ToList();

            // With no list box parent or no device items, no rectangles are produced.
            if (devices is null or { Count: 0 })
            {
                return Array.Empty<Rect>();
            }

            var rect = new Rect[devices.Count];
            double xPos = 0;
            for (var i = 0; i < devices.Count; i++)
            {
                // For 2 and 1 gangs with the default offset of 61, the first cell is x = 0, width
                // 234 and the second is x = 295, width 117.
                var width = devices[i].NumberOfGangs * WIDTH_PER_BUTTONKIT;
                rect[i] = new Rect(xPos, 0, width, this.ItemHeight);
                xPos += width + this.DeviceOffset;
            }

            return rect;
        }
    }
}
