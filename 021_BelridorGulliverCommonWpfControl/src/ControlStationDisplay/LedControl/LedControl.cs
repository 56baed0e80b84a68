/*
 * Abstract base for a button's LED, a Canvas whose subclasses draw it on or off. The constructor
 * that takes a LedInfo stores it and merges the LedsStyle dictionary; the parameterless one does
 * neither. Create picks the subclass from the button's physical type and passes it the button's
 * LedInfo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.LedControl;

internal abstract class LedControl : Canvas
{
    #region Private Properties
    
    /// <summary>
    /// Set by the LedInfo constructor or through LedInfoSetter; it stays null after the
    /// parameterless constructor.
    /// </summary>
    private LedInfo ledInfo;
    
    #endregion

    #region Protected Methods

    public abstract void DrawLedOff();

    public abstract void DrawLedOn();

    #endregion

    #region Constructors

    protected LedControl(LedInfo ledInfo)
    {
        this.ledInfo = ledInfo;
        
        // This will add all the styles from the xaml files to this resource dictionary
        var resourceDictionary = new ResourceDictionary();
        resourceDictionary.Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/LedControl/LedsStyle.xaml", UriKind.Relative);
        Resources.MergedDictionaries.Add(resourceDictionary);
    }

    protected LedControl()
    {
    }
    #endregion

    /// <summary>
    /// Builds a SeeTouchLED with no LedInfo given.
    /// </summary>
    public static LedControl Create()
    {
        return new SeeTouchLED();
    }

    #region Public Methods
    /// <summary>
    /// Physical types without a case return null, so callers must check the result before using it.
    /// </summary>
    public static LedControl Create(ButtonInfo buttonInfo, ButtonPositionInfo buttonPositionInfo)
    {
        switch(buttonPositionInfo.PhysicalButtonType)
        {
            case PhysicalButtonType.SEETOUCH_1_COLUMN:
            case PhysicalButtonType.SEETOUCH_2_COLUMN_LEFT:
            case PhysicalButtonType.SEETOUCH_2_COLUMN_RIGHT:
                return new SeeTouchLED(buttonInfo.LedInfo);
            case PhysicalButtonType.SLIM_LED:
            case PhysicalButtonType.SLIM_SEETOUCH:
                return new SlimLED(buttonInfo.LedInfo);
            case PhysicalButtonType.STANZA:
                return new StanzaLED(buttonInfo.LedInfo);
        }
        return null;
    }
    #endregion

    #region Public Properties

    public LedInfo LedInfoSetter { get => ledInfo; set => ledInfo = value; }

    #endregion
}
