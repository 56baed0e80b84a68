/*
 * Supplies an attached boolean property for popups that, when true, closes a level-value combo
 * box's dropdown whenever the popup closes. Setting the property hooks or unhooks the popup's
 * Closed handler, so the behaviour follows whatever value markup assigns.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

  public class AssignableObjectControlBehavior
  {
    #region CloseLevelValueComboOnPopupClose
    public static bool GetCloseLevelValueComboOnPopupClose(Popup popUp)
    {
      return (bool)popUp.GetValue(CloseLevelValueComboOnPopupCloseProperty);
    }

    public static void SetCloseLevelValueComboOnPopupClose(Popup popUp, bool value)
    {
      popUp.SetValue(CloseLevelValueComboOnPopupCloseProperty, value);
    }

    public static readonly DependencyProperty CloseLevelValueComboOnPopupCloseProperty =
      DependencyProperty.RegisterAttached("CloseLevelValueComboOnPopupClose", typeof(bool), typeof(AssignableObjectControlBehavior), new UIPropertyMetadata(false, OnCloseLevelValueComboOnPopupCloseChanged));

    /// <summary>
    /// Runs on every change of the property. It ignores targets that are not popups and values that
    /// are not booleans. On false it removes the handler, so turning the behaviour off leaves no
    /// subscription behind.
    /// </summary>
    private static void OnCloseLevelValueComboOnPopupCloseChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
    {
      Popup popUp = depObj as Popup;

      if (popUp == null)
      {
        return;
      }

      if (!(e.NewValue is bool))
      {
        return;
      }

      if ((bool)e.NewValue)
      {
        popUp.Closed += OnCloseLevelValueComboOnPopupClose;
      }
      else
      {
        popUp.Closed -= OnCloseLevelValueComboOnPopupClose;
      }
    }

    private static void OnCloseLevelValueComboOnPopupClose(object sender, EventArgs e)
    {
      ComboBox levelValueComboBox = UtilityFunctions.FindChild<ComboBox>((((Popup)sender).Child as FrameworkElement), "LevelValueCombo");
      // When no combo box named LevelValueCombo is found, the handler does nothing.
      if (levelValueComboBox != null)
      {
        levelValueComboBox.IsDropDownOpen = false;
      }
    }
    #endregion //CloseLevelValueComboOnPopupClose
  }
}
