/*
 * Decides whether a faceplate engraving text box is the one currently editable. It walks up the
 * visual tree from the text box to its station list box and its realistic control, then finds the
 * control's position in the list. True requires that engraving is not in mouse-over mode, that the
 * bound tag matches the box's own Tag, and that the control's index equals the list's selected
 * engraving index.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.RealisticControls
{
    public class FaceplateEngravingSlotConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value[0] != null && value[0] != DependencyProperty.UnsetValue && value[1] != null && value[1] != DependencyProperty.UnsetValue)
            {
                // Hard casts: a slot 0 that is not a ValueRevertingTextBox, or a slot 1 that is
                // not a string, throws instead of returning false.
                ValueRevertingTextBox txtBoxValue = (ValueRevertingTextBox)value[0];
                string txtBoxTag = (string)value[1];

                // Get the ControlStation's Parent ListBox and see what the position is.
                RealisticControlStationListBox csListBox = UIHelper.FindVisualParent<RealisticControlStationListBox>(txtBoxValue);
                RealisticControlBase realisticControlBase = UIHelper.FindVisualParent<RealisticControlBase>(txtBoxValue);
                // Stays 0 when either parent is missing. IndexOf gives -1 if the DataContext is
                // not among the items.
                int indexOfControlStation = 0;

                if (csListBox != null && realisticControlBase != null)
                {
                    indexOfControlStation = csListBox.Items.IndexOf(realisticControlBase.DataContext);
                }

                // If the ListBox is not engraving on mouse over and the tag is the same as our textbox and this is the currently engraved device.
                if (csListBox != null && csListBox.FaceplateEngravingMode != FaceplateEngravingModeType.EngravableOnMouseOver)
                {
                    // Reference-free string comparison, so two equal tag texts match even when
                    // they are different instances.
                    if (txtBoxTag == (string)txtBoxValue.Tag)                     
                    {
                        // If we don't have the realisticControlBase
                        if (realisticControlBase == null || csListBox.IndexOfDeviceSelectedForFaceplateEngraving == indexOfControlStation)
                        {
                            return true;
                        }                        
                    }
                }
            }
            // Missing inputs, a missing list box, mouse-over mode, a tag mismatch or a different
            // selected index all end here.
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
