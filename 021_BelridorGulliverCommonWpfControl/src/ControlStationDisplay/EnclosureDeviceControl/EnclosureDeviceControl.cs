/*
 * Base for views of wall-mounted enclosures. Create picks a concrete subclass from the enclosure
 * type, then attaches the info object and the caller's tag. ModelInfo is read through DeviceInfo,
 * so DeviceInfo must be assigned before any layout runs, and Create does this. BuildButtons
 * creates button controls on its first call and only shifts them sideways on later calls. The
 * clicked and unclicked draws switch buttons, LEDs, sensors and background together.
 */
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ButtonControl;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.EnclosureDeviceControl
{
    public abstract class EnclosureDeviceControl : DeviceControlBase
    {
        public abstract void Draw();

        /// <summary>
        /// Throws a NullReferenceException if DeviceInfo has not been assigned yet.
        /// </summary>
        public override ModelInfo ModelInfo
        {
            get { return DeviceInfo.ModelInfo; }
        }

        public EnclosureDeviceInfo DeviceInfo { get; set; }
        protected EnclosureDeviceControl(double height, double width) : base(height, width)
        {
        }

        /// <summary>
        /// Returns null for null info, or for any enclosure type other than the main repeater and
        /// VACRF4R, so callers must check the result.
        /// </summary>
        public static EnclosureDeviceControl Create(EnclosureDeviceInfo deviceInfo, object tagDevice)
        {
            EnclosureDeviceControl deviceControl = null;
            if (deviceInfo != null)
            {
                switch (deviceInfo.EnclosureDeviceType)
                {
                    case EnclosureDeviceType.RadioRA2MainRepeater:
                        deviceControl = new RadioRA2MainRepeaterControl();
                        break;
                    case EnclosureDeviceType.VACRF4R:
                        deviceControl = new VCRX();
                        break;
                }
            }
            if (deviceControl != null)
            {
                deviceControl.DeviceInfo = deviceInfo;
                deviceControl.Tag = tagDevice;
            }
            return deviceControl;
        }
       
        public override void BuildButtons(ModelInfo modelInfo, LogicalButtonTypes buttonTypeToBuild, bool drawFirstButtonAsClicked, object tagDevice)
        {
            // An empty button list marks the first build: controls are created only then, and
            // later calls take the repositioning branch.
            if (buttonControlList.Count == 0)
           {
               for (int i = 0; i < modelInfo.ButtonInfoList.Count; i++)
               {
                   ButtonInfo buttonInfo = modelInfo.ButtonInfoList[i];
                   // Only the first ButtonInfo's positions receive drawFirstButtonAsClicked; every
                   // later one is always created unclicked.
                   if (i == 0)
                   {
                       foreach (ButtonPositionInfo buttonPos in buttonInfo.ButtonPositionInfoList)
                       {
                           // This is a flag test. For example, if buttonTypeToBuild is Visible and
                           // a position carries Visible plus another flag, the AND is nonzero and
                           // that position is built.
                           if ((buttonPos.LogicalButtonTypes & buttonTypeToBuild) != 0)
                           {
                               CreateButtonControl(buttonInfo, buttonPos, null, drawFirstButtonAsClicked);
                           }
                       }
                   }
                   else
                   {
                       foreach (ButtonPositionInfo buttonPos in buttonInfo.ButtonPositionInfoList)
                       {
                           if ((buttonPos.LogicalButtonTypes & buttonTypeToBuild) != 0)
                           {
                               CreateButtonControl(buttonInfo, buttonPos, null, false);
                           }
                       }
                   }
               }
           }
           else
           {
               // The loop stops at Count - 1, so the last ButtonInfo is never repositioned here.
               // Non-physical entries are skipped.
               for (int i = 0; i < modelInfo.ButtonInfoList.Count - 1; i++)
               {
                   if (modelInfo.ButtonInfoList[i].IsPhysicalButton == true)
                   {
                       foreach (ButtonPositionInfo buttonPos in modelInfo.ButtonInfoList[i].ButtonPositionInfoList)
                       {
                           if ((buttonPos.LogicalButtonTypes & LogicalButtonTypes.Visible) != 0)
                           {
                               // The child at index i + 1 is moved, so Children[0] is passed over
                               // and child order must follow ButtonInfoList order. For example,
                               // LeftPosition 1.0 with gangableWidth 0.25 places the child at
                               // CalculateDpiX(0.75).
                               Children[i + 1].SetValue(Canvas.LeftProperty, ScreenDpiInfo.CalculateDpiX(buttonPos.LeftPosition - gangableWidth));
                           }
                       }
                   }
               }
           }
        }

        public override void DrawAsClicked()
        {
            DrawAllButtonsAsClicked();
            DrawAllLedsOn();
            DrawAllSensorsAsClicked();
            // A white-to-cornflower-blue gradient at 30 degrees marks the clicked state, and
            // DrawAsUnclicked restores defaultBackground.
            Background = new LinearGradientBrush(Colors.White, Colors.CornflowerBlue, 30);
        }

        public override void DrawAsUnclicked()
        {
            DrawAllButtonsAsUnclicked();
            DrawAllLedsOff();
            DrawAllSensorsAsUnclicked();
            Background = defaultBackground;
        }
    }
}
