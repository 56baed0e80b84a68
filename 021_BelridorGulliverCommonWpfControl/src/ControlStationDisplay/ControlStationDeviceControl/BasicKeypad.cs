/*
 * Draws a keypad view whose width shrinks by the gangable width it is given. For the internal
 * Stanza device, the first button position's physical type decides what is drawn. A slider type
 * draws a grey strip rectangle, and a dimmer type draws a vertical slider, both placed on a canvas
 * in inches converted by DPI. All other devices draw their opening instead. An IR window is then
 * added for certain device and class pairs. Focusing the Stanza slider draws every button
 * unclicked.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DeviceType = Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    /// <summary>
    /// Defines a keypad control
    /// </summary>
    internal class BasicKeypad : ControlStationDeviceControl
    {
        /// <summary>
        /// The opening type / model number.
        /// </summary>
        private OpeningType openingType;

        /// <summary>
        /// Initializes a new instance of the BasicKeypad class
        /// </summary>
        /// <param name="openingType">The opening type.</param>
        public BasicKeypad(OpeningType openingType) : base(4.50, 2.625)
        {
            this.openingType = openingType;
        }

        public override void Draw(double gangableWidth)
        {
            // Stores the width in the inherited field, which button repositioning also subtracts
            // from left positions.
            this.gangableWidth = gangableWidth;
            // For example, gangableWidth 0.25 gives CalculateDpiX(2.375). The Stanza branch below
            // overrides this with 3.00 minus the gangable width.
            Width = ScreenDpiInfo.CalculateDpiX(2.625 - gangableWidth);
            if (DeviceInfo.ModelInfo.ControlStationDeviceInfo.DeviceType == InfoObjects.ModelInfo.DeviceType.RF_STANZA_1_INTERNAL)
            {
                Rectangle deviceDisplay = new Rectangle();
                Slider stanzaSlider = new Slider();
                Width = ScreenDpiInfo.CalculateDpiX(3.00 - gangableWidth);
                Height = ScreenDpiInfo.CalculateDpiX(4.6875);
                // No children means this is the first draw. Only then are the strip or the slider
                // created and added, and the focus handler attached.
                if (Children.Count == 0)
                {
                    // Indexing [0][0] assumes at least one ButtonInfo with at least one position,
                    // and throws otherwise.
                    if (DeviceInfo.ModelInfo.ButtonInfoList[0].ButtonPositionInfoList[0].PhysicalButtonType == PhysicalButtonType.Stanza1InternalSlider)
                    {

                        deviceDisplay.Height = ScreenDpiInfo.CalculateDpiY(2.4375);
                        deviceDisplay.Width = ScreenDpiInfo.CalculateDpiX(0.0625);
                        deviceDisplay.Stretch = Stretch.Fill;
                        // BrushConverter parses the hex ARGB string into an opaque light-grey
                        // brush.
                        deviceDisplay.Fill = (Brush)(new BrushConverter()).ConvertFromString("#FFCFCECE");
                        Canvas.SetLeft(deviceDisplay, ScreenDpiInfo.CalculateDpiX(2.14 - gangableWidth));
                        Canvas.SetTop(deviceDisplay, ScreenDpiInfo.CalculateDpiY(1.0625));
                        Children.Add(deviceDisplay);
                    }
                    else if (DeviceInfo.ModelInfo.ButtonInfoList[0].ButtonPositionInfoList[0].PhysicalButtonType == PhysicalButtonType.Stanza1InternalDimmer)
                    {
                        stanzaSlider.Style = TryFindResource("Slider") as Style;
                        stanzaSlider.Height = ScreenDpiInfo.CalculateDpiY(2.4375);
                        stanzaSlider.Width = ScreenDpiInfo.CalculateDpiX(.2);
                        stanzaSlider.GotFocus += new RoutedEventHandler(stanzaSlider_GotFocus);
                        stanzaSlider.Orientation = Orientation.Vertical;
                        // A Z-index of 10 keeps the slider above the other children, so it
                        // receives input over any overlapping button.
                        Panel.SetZIndex(stanzaSlider, 10);
                        // The slider is 0.2 inch wide and sits 0.07 inch left of where the strip
                        // would go.
                        Canvas.SetLeft(stanzaSlider, ScreenDpiInfo.CalculateDpiX(2.07 - gangableWidth));
                        Canvas.SetTop(stanzaSlider, ScreenDpiInfo.CalculateDpiY(1.0625));
                        Children.Add(stanzaSlider);
                    }
                }
                else
                {
                    // The strip or slider was the first child added; the focus outline, also a
                    // Rectangle, comes later.
                    deviceDisplay = Children.OfType<Rectangle>().FirstOrDefault() ?? deviceDisplay;
                    stanzaSlider = Children.OfType<Slider>().FirstOrDefault() ?? stanzaSlider;
                    if (DeviceInfo.ModelInfo.ButtonInfoList[0].ButtonPositionInfoList[0].PhysicalButtonType == PhysicalButtonType.Stanza1InternalSlider)
                    {
                        Canvas.SetLeft(deviceDisplay, ScreenDpiInfo.CalculateDpiX(2.14 - gangableWidth));
                        Canvas.SetTop(deviceDisplay, ScreenDpiInfo.CalculateDpiY(1.0625));
                    }
                    else if (DeviceInfo.ModelInfo.ButtonInfoList[0].ButtonPositionInfoList[0].PhysicalButtonType == PhysicalButtonType.Stanza1InternalDimmer)
                    {
                        Canvas.SetLeft(stanzaSlider, ScreenDpiInfo.CalculateDpiX(2.07 - gangableWidth));
                        Canvas.SetTop(stanzaSlider, ScreenDpiInfo.CalculateDpiY(1.0625));
                    }
                }
            }
            else
            {
                DrawOpening();

            }
            DeviceType deviceType = DeviceInfo.ModelInfo.ControlStationDeviceInfo.DeviceType;
            DeviceClass deviceClassType = DeviceInfo.ModelInfo.ControlStationDeviceInfo.DeviceClassType;
            if (DeviceInfo.ModelInfo.HasIRButton)
            {
                // Because && binds tighter than ||, this reads: a SeeTouch or hybrid SeeTouch
                // keypad of class SEETOUCH_4, or an RF_SIDE_REPEATED device of class
                // RADIO_POWR_SAVR_7.
                if (((deviceType == DeviceType.RF_SEETOUCH_KEYPAD ||
                     deviceType == DeviceType.RF_HYBRID_SEETOUCH_KEYPAD) &&
                    deviceClassType == DeviceClass.SEETOUCH_4) ||
                    deviceType == DeviceType.RF_SIDE_REPEATED &&
                     deviceClassType == DeviceClass.RADIO_POWR_SAVR_7)
                {
                    IRWindow(2.76, 1);
                }

            }
        }

        private void stanzaSlider_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus returns true once the slider holds focus. Every button control is then drawn
            // unclicked, so touching the slider clears any button highlight.
            if ((sender as Slider).Focus())
            {
                foreach (Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ButtonControl.ButtonControl control in buttonControlList)
                {
                    control.DrawAsUnclicked();
                }
            }
        }
    }
}
