/*
 * Base for sensor-input terminals drawn as toggle buttons, whose checked state shows the selected
 * input. The constructor converts the size through ScreenDpiInfo and merges three style
 * dictionaries, so each subclass's Draw can find its style key by resource lookup. Create turns a
 * SensorConnectionInfo into one positioned control per position entry and chooses the subclass
 * from the physical connection type. Selection code then marks the controls through DrawAsClicked
 * and DrawAsUnclicked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.SensorConnectionControl;

public abstract class SensorConnectionControl : ToggleButton
{
    #region Private Properties

    public abstract void Draw();

    #endregion

    #region Public Properties

    /// <summary>
    /// Shared by every control made from the same detail info, one control per position entry;
    /// click handlers read it to report which input was chosen.
    /// </summary>
    public SensorConnectionDetailInfo SensorConnectionDetailInfo { get; set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Height comes first, then width; each subclass passes its own fixed size.
    /// </summary>
    public SensorConnectionControl(double height, double width)
    {
        Height = ScreenDpiInfo.CalculateDpiY(height);
        Width = ScreenDpiInfo.CalculateDpiX(width);

        // This will add all the styles from the xaml files to this resource dictionary
        var resourceDictionary = new ResourceDictionary();
        // The dictionaries are merged on each instance so TryFindResource in Draw finds the
        // terminal styles even when no ancestor supplies them.
        resourceDictionary.Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/SensorConnectionControl/BackOfKeypad.xaml", UriKind.Relative);
        Resources.MergedDictionaries.Add(resourceDictionary);
        resourceDictionary = new ResourceDictionary();
        resourceDictionary.Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/SensorConnectionControl/SeeTouchScrewTerminal.xaml", UriKind.Relative);
        Resources.MergedDictionaries.Add(resourceDictionary);
        resourceDictionary = new ResourceDictionary();
        resourceDictionary.Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/SensorConnectionControl/VCRXIOScrewTerminal.xaml", UriKind.Relative);
        Resources.MergedDictionaries.Add(resourceDictionary);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// A null info returns an empty list, and VCRX and VCRX_ASA share the VCRXIO terminal.
    /// </summary>
    public static List<SensorConnectionControl> Create(SensorConnectionInfo sensorConnectionInfo)
    {
        SensorConnectionControl sensorConnectionControl = null;
        List<SensorConnectionControl> sensorConnectionControlList = new List<SensorConnectionControl>();

        if (sensorConnectionInfo != null)
        {
            foreach (SensorConnectionDetailInfo detailInfo in sensorConnectionInfo.SensorConnectionDetailInfoList)
            {
                foreach (SensorConnectionPositionInfo positionInfo in detailInfo.SensorConnectionPositionInfoList)
                {
                    sensorConnectionControl = null;
                    switch (positionInfo.PhysicalSensorConnectionType)
                    {
                        case PhysicalSensorConnectionType.vcrxScrewTerminal:
                        case PhysicalSensorConnectionType.VCRX_ASA:
                            sensorConnectionControl = new VCRXIOScrewTerminalDraw();
                            sensorConnectionControl.SensorConnectionDetailInfo = detailInfo;
                            break;
                        case PhysicalSensorConnectionType.seeTouchScrewTerminal:
                            sensorConnectionControl = new SeeTouchScrewTerminalDraw();
                            sensorConnectionControl.SensorConnectionDetailInfo = detailInfo;
                            break;
                        case PhysicalSensorConnectionType.InternationalseeTouchScrewTerminal:
                            sensorConnectionControl = new InternationalSeeTouchScrewTerminalDraw();
                            sensorConnectionControl.SensorConnectionDetailInfo = detailInfo;
                            break;
                    }

                    if (sensorConnectionControl != null)
                    {
                        sensorConnectionControlList.Add(sensorConnectionControl);
                        // Draw is called after construction, once the merged dictionaries are in
                        // place. Left and Top are attached Canvas properties taken from the
                        // position info and converted the same way as the size.
                        sensorConnectionControl.Draw();
                        sensorConnectionControl.SetValue(Canvas.LeftProperty, ScreenDpiInfo.CalculateDpiX(positionInfo.LeftPosition));
                        sensorConnectionControl.SetValue(Canvas.TopProperty, ScreenDpiInfo.CalculateDpiY(positionInfo.TopPosition));
                    }
                }
            }
        }

        return sensorConnectionControlList;
    }

    /// <summary>
    /// The clicked state is just IsChecked, so a user toggle and these calls change the same value.
    /// </summary>
    public void DrawAsClicked()
    {
        IsChecked = true;
    }

    public void DrawAsUnclicked()
    {
        IsChecked = false;
    }
    #endregion
}
