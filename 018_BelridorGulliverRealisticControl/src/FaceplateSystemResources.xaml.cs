/*
 * Code-behind for a resource dictionary whose faceplate templates send their mouse and text events
 * here. Each device slot border, numbered 1 to 7, maps to a zero-based index into the
 * RealisticControlBase controls found under the ListBox that holds the border. A left mouse-up
 * selects that index, and a right mouse-up goes through DisplayContextMenu to select it and open
 * that control's context menu. Hovering builds a tooltip from the control. Engraving text boxes
 * find their control station from the binding source and a gang position from their Tag, then hand
 * the matching engraving data to EngravingHelper for a length check. No state is kept between
 * calls, and every handler walks the visual tree afresh.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for FaceplateSystemResources.xaml
    /// </summary>
    public partial class FaceplateSystemResources : ResourceDictionary
    {
        public FaceplateSystemResources()
        {
            // Loads the XAML for this dictionary and connects the handlers named in it, so the
            // private methods below only receive events once this has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// Handles the Selected event of the faceplate engraving textbox.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void EngravingTextbox_Selected(object sender, RoutedEventArgs e)
        {
            // The sender is passed on with an as-cast, so a sender that is not a TextBox reaches
            // EngravingHelper as null, together with the original event args.
            EngravingHelper.SelectFaceplateEngravingSlot(sender as TextBox, e);
        }

        /// <summary>
        /// Handles the MouseUp event of the Device1SelectionBorder1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device1SelectionBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Slot 1 takes the first RealisticControlBase found under the ListBox rather than
            // indexing a list. This is the one mouse-up handler that does not build the full list
            // of controls.
            var selector = UIHelper.FindVisualParent<ListBox>(sender as Border);
            var control = UIHelper.FindVisualChild<RealisticControlBase>(selector);

            // Selection only happens when a control exists and is enabled, so clicking a disabled
            // slot leaves the current selection and focus as they were.
            if (control != null && control.IsEnabled)
            {
                // Focus is moved to the ListBox before the index is set, so the newly selected
                // item appears in the focused list.
                selector.Focus();
                selector.SelectedIndex = 0;
            }
        }

        private void EngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // The binding expression is the only way this handler finds its model. If Text is not
            // bound, it returns early and skips validation entirely.
            BindingExpression bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
            if (bindingExpression == null)
                return;
            
            // The binding source can be either a whole control station or a single device. A
            // device falls back to its parent station, and any other source leaves controlStation
            // null.
            ModelViews.ControlStationModelView controlStation = bindingExpression.DataItem as ModelViews.ControlStationModelView;
            if (controlStation == null)
            {
                ModelViews.ControlStationDeviceModelView csDevice = bindingExpression.DataItem as ModelViews.ControlStationDeviceModelView;
                if (csDevice != null)
                {
                    controlStation = csDevice.ControlStationModelView;
                }
            }

            // Stays null unless a station, a Tag and a matching key are all present. The
            // validation call below still runs with that null.
            ModelViews.EngravingData masterEngraving = null;
            if (controlStation != null && textBox.Tag != null)
            {
                uint gangPosition;
                // The Tag holds the gang position as text. For example, a Tag of "2" parses to key
                // 2, while a Tag of "abc" or "-1" fails to parse and leaves masterEngraving null.
                if (uint.TryParse(textBox.Tag.ToString(), out gangPosition))
                {
                    // FaceplateEngravings is used whenever it holds any entry, and
                    // FaceplateEngravingsData is consulted only when it is empty. A key missing
                    // from the chosen dictionary is not then looked up in the other one.
                    if (controlStation.FaceplateEngravings.Count > 0)
                    {
                        controlStation.FaceplateEngravings.TryGetValue(gangPosition, out masterEngraving);
                    }
                    else
                    {
                        controlStation.FaceplateEngravingsData.TryGetValue(gangPosition, out masterEngraving);
                    }
                }
            }
            // Runs for every bound text change, whether or not master engraving data was found, so
            // EngravingHelper must cope with a null master.
            EngravingHelper.ValidateEngravingTextLength(textBox, masterEngraving);
        }

        /// <summary>
        /// Displays the context menu for the faceplate slot.
        /// </summary>
        /// <param name="selectionBorder">Faceplate slot selection border</param>
        /// <param name="gangPosition">Faceplate slot gang position that has been clicked</param>
        /// <param name="e">Routed event args</param>
        private void DisplayContextMenu(Border selectionBorder, byte gangPosition, MouseButtonEventArgs e)
        {
            // Finds the ListBox that contains the clicked border and collects its
            // RealisticControlBase descendants. The gang position is then used directly as an
            // index into that list.
            var selector = UIHelper.FindVisualParent<ListBox>(selectionBorder);
            List<RealisticControlBase> controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);

            // The count check keeps the index in range. For example, a right-click on slot 3 (gang
            // position 2) with only two controls found does nothing at all.
            if (controls != null && controls.Count > gangPosition)
            {
                if(controls[gangPosition].IsEnabled)
                {
                    // The slot is selected whenever its control is enabled, even if that control
                    // has no context menu to open.
                    selector.SelectedIndex = gangPosition;
                    if (controls[gangPosition].ContextMenu != null)
                    {
                        controls[gangPosition].ContextMenu.IsOpen = true;
                        controls[gangPosition].ContextMenu.Focus();
                        // The event is marked handled only when a menu is actually opened. In
                        // every other case it keeps routing to other handlers.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the tooltip for slot 1 from the first control found under the ListBox, and does
        /// nothing when there is none.
        /// </summary>
        private void Device1SelectionBorder_MouseOver(object sender, MouseEventArgs e)
        {
            Border b = sender as Border;
            ListBox selector = UIHelper.FindVisualParent<ListBox>(b);
            RealisticControlBase control = UIHelper.FindVisualChild<RealisticControlBase>(selector);
            if (control != null)
            {
                CreateToolTip(b, control);
            }

        }

        /// <summary>
        /// Slot 2 reads index 1 of the control list, so a tooltip appears only when at least two
        /// controls were found.
        /// </summary>
        private void Device2SelectionBorder_MouseOver(object sender, MouseEventArgs e)
        {
            Border b = sender as Border;
            ListBox selector = UIHelper.FindVisualParent<ListBox>(b);
            List<RealisticControlBase> controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);
            if (controls.Count > 1)
            {
                CreateToolTip(b, controls[1]);
            }

        }

        /// <summary>
        /// Slot 3 reads index 2 and needs at least three controls found under the ListBox.
        /// </summary>
        private void Device3SelectionBorder_MouseOver(object sender, MouseEventArgs e)
        {
            Border b = sender as Border;
            ListBox selector = UIHelper.FindVisualParent<ListBox>(b);
            List<RealisticControlBase> controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);
            if (controls.Count > 2)
            {
                CreateToolTip(b, controls[2]);
            }
        }

        /// <summary>
        /// Slot 4 reads index 3 and needs at least four controls.
        /// </summary>
        private void Device4SelectionBorder_MouseOver(object sender, MouseEventArgs e)
        {
            Border b = sender as Border;
            ListBox selector = UIHelper.FindVisualParent<ListBox>(b);
            List<RealisticControlBase> controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);
            if (controls.Count > 3)
            {
                CreateToolTip(b, controls[3]);
            }

        }

        /// <summary>
        /// Slot 5 reads index 4 and needs at least five controls.
        /// </summary>
        private void Device5SelectionBorder_MouseOver(object sender, MouseEventArgs e)
        {
            Border b = sender as Border;
            ListBox selector = UIHelper.FindVisualParent<ListBox>(b);
            List<RealisticControlBase> controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);
            if (controls.Count > 4)
            {
                CreateToolTip(b, controls[4]);
            }

        }

        /// <summary>
        /// Slot 6 reads index 5 and needs at least six controls.
        /// </summary>
        private void Device6SelectionBorder_MouseOver(object sender, MouseEventArgs e)
        {
            Border b = sender as Border;
            ListBox selector = UIHelper.FindVisualParent<ListBox>(b);
            List<RealisticControlBase> controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);
            if (controls.Count > 5)
            {
                CreateToolTip(b, controls[5]);
            }
        }

        /// <summary>
        /// Slot 7 reads index 6 and needs at least seven controls, the most any slot handler here
        /// uses.
        /// </summary>
        private void Device7SelectionBorder_MouseOver(object sender, MouseEventArgs e)
        {
            Border b = sender as Border;
            ListBox selector = UIHelper.FindVisualParent<ListBox>(b);
            List<RealisticControlBase> controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);
            if (controls.Count > 6)
            {
                CreateToolTip(b, controls[6]);
            }
        }

        /// <summary>
        /// Handles the MouseUp event of the Device2SelectionBorder1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device2SelectionBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var selector = UIHelper.FindVisualParent<ListBox>(sender as Border);
            var controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);

            // The null, count and enabled checks run in order, so controls[1] is read only when
            // the list has at least two entries.
            if (controls != null && controls.Count > 1 && controls[1].IsEnabled)
            {
                selector.Focus();
                // Selects index 1 only after focusing the ListBox, matching slot 1's order of
                // steps.
                selector.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Handles the MouseUp event of the Device3SelectionBorder1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device3SelectionBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var selector = UIHelper.FindVisualParent<ListBox>(sender as Border);
            var controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);

            // Slot 3 needs at least three controls, and index 2 enabled, before it selects index
            // 2.
            if (controls != null && controls.Count > 2 && controls[2].IsEnabled)
            {
                selector.Focus();
                selector.SelectedIndex = 2;
            }
        }

        /// <summary>
        /// Handles the MouseUp event of the Device4SelectionBorder1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device4SelectionBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var selector = UIHelper.FindVisualParent<ListBox>(sender as Border);
            var controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);

            // Slot 4 needs at least four controls, and index 3 enabled, before it selects index 3.
            if (controls != null && controls.Count > 3 && controls[3].IsEnabled)
            {
                selector.Focus();
                selector.SelectedIndex = 3;
            }
        }

        /// <summary>
        /// Handles the MouseUp event of the Device5SelectionBorder1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device5SelectionBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var selector = UIHelper.FindVisualParent<ListBox>(sender as Border);
            var controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);

            // Slot 5 needs at least five controls, and index 4 enabled, before it selects index 4.
            if (controls != null && controls.Count > 4 && controls[4].IsEnabled)
            {
                selector.Focus();
                selector.SelectedIndex = 4;
            }
        }

        /// <summary>
        /// Handles the MouseUp event of the Device6SelectionBorder1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device6SelectionBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var selector = UIHelper.FindVisualParent<ListBox>(sender as Border);
            var controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);

            // Slot 6 needs at least six controls, and index 5 enabled, before it selects index 5.
            if (controls != null && controls.Count > 5 && controls[5].IsEnabled)
            {
                selector.Focus();
                selector.SelectedIndex = 5;
            }
        }

        /// <summary>
        /// Handles the MouseUp event of the Device7SelectionBorder1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device7SelectionBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var selector = UIHelper.FindVisualParent<ListBox>(sender as Border);
            var controls = UIHelper.FindVisualChildren<RealisticControlBase>(selector);

            // Slot 7 needs at least seven controls, and index 6 enabled, before it selects index
            // 6.
            if (controls != null && controls.Count > 6 && controls[6].IsEnabled)
            {
                selector.Focus();
                selector.SelectedIndex = 6;
            }
        }
        /// <summary>
        /// Mouse right mouse button up event code for 1st slot faceplate device
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device1SelectionBorder_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Slot 1 passes gang position 0, the zero-based index of its control and list item.
            DisplayContextMenu(sender as Border, 0, e);

        }

        /// <summary>
        /// Mouse right mouse button up event code for 2nd slot faceplate device
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device2SelectionBorder_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Slot 2 passes gang position 1.
            DisplayContextMenu(sender as Border, 1, e);

        }

        /// <summary>
        /// Mouse right mouse button up event code for 3rd slot faceplate device
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device3SelectionBorder_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Slot 3 passes gang position 2.
            DisplayContextMenu(sender as Border, 2, e);
        }

        /// <summary>
        /// Mouse right mouse button up event code for 4th slot faceplate device
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device4SelectionBorder_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Slot 4 passes gang position 3.
            DisplayContextMenu(sender as Border, 3, e);
        }

        /// <summary>
        /// Mouse right mouse button up event code for 5th slot faceplate device
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device5SelectionBorder_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Slot 5 passes gang position 4.
            DisplayContextMenu(sender as Border, 4, e);
        }

        /// <summary>
        /// Mouse right mouse button up event code for 6th slot faceplate device
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device6SelectionBorder_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Slot 6 passes gang position 5.
            DisplayContextMenu(sender as Border, 5, e);
        }

        /// <summary>
        /// Mouse right mouse button up event code for 7th slot faceplate device
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Device7SelectionBorder_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Slot 7 passes gang position 6, the highest index any slot handler uses.
            DisplayContextMenu(sender as Border, 6, e);
        }

        /// <summary>
        /// Shows the control's data in the border's tooltip through the template that the control's
        /// Tag names (an application resource key); without such a template the tooltip stays off.
        /// </summary>
        private static void CreateToolTip(Border border, RealisticControlBase control)
        {
            var template = control.Tag is string key ? Application.Current?.TryFindResource(key) as DataTemplate : null;
            border.SetValue(ToolTipService.IsEnabledProperty, template != null);
            if (template != null)
            {
                border.ToolTip = new ToolTip { ContentTemplate = template, Content = control.DataContext, DataContext = control.DataContext };
            }
        }
    }
}
