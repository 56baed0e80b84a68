/*
 * Lets the picture select numbered parts. ToggleButtons in the visual tree whose Tag holds a
 * number string stand for buttons or inputs. The three number properties find the visible toggle
 * whose Tag matches and check it. SelectedComponentNumber first unchecks every other toggle in the
 * enclosing station list, or in this control when there is none, and then stores the match in
 * SelectedComponent. That setter unchecks and rechecks the match, so a Checked notification fires
 * even if it was already checked. DeviceButton_Selected and DeviceInput_Selected turn the Tag of a
 * checked radio button into the Source of a bubbling ButtonClick or InputClick event, and
 * DrawFirstButtonAsClicked later shows or clears the stored component's check.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using RadioButton = System.Windows.Controls.RadioButton;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// This should be the base class for all handheld or wallstation type realistic controls which need to expose custom routed events
    /// </summary>
    public class RealisticProgrammableDevice : RealisticControlBase
    {
        /// <summary>
        /// The last component assigned through SelectedComponent; DrawFirstButtonAsClicked reads it
        /// to set or clear that component's checked look.
        /// </summary>
        private ToggleButton selectedComponent;

        public RealisticProgrammableDevice()
        {
        }

        public RealisticProgrammableDevice(string associatedResourceDictionaryName)
            : base(associatedResourceDictionaryName)
        {
        }

        #region Events

        public event RoutedEventHandler ButtonClick
        {
            add { AddHandler(ButtonClickEvent, value); }
            remove { RemoveHandler(ButtonClickEvent, value); }
        }


        public static readonly RoutedEvent ButtonClickEvent = EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble,
                                                typeof(RoutedEventHandler), typeof(RealisticControlBase));

        /// <summary>
        /// Only the newly checked radio button reports, so the unchecked side of a switch publishes
        /// nothing. The sender must be a RadioButton and e.OriginalSource a ButtonBase, or the
        /// casts throw. For example, a Tag of "3" raises ButtonClick with Source "3".
        /// </summary>
        protected void DeviceButton_Selected(object sender, RoutedEventArgs e)
        {
            if (((RadioButton)sender).IsChecked.GetValueOrDefault())
            {
                var tb = ((ButtonBase)e.OriginalSource).Tag;
                if (tb != null)
                {
                    string routedEventSource = tb.ToString();
                    PublishButtonClickEvent(routedEventSource);
                }
            }
        }

        public event RoutedEventHandler InputClick
        {
            add { AddHandler(InputClickEvent, value); }
            remove { RemoveHandler(InputClickEvent, value); }
        }


        public static readonly RoutedEvent InputClickEvent = EventManager.RegisterRoutedEvent("InputClick", RoutingStrategy.Bubble,
                                                typeof(RoutedEventHandler), typeof(RealisticControlBase));

        /// <summary>
        /// Same check as DeviceButton_Selected, but it raises InputClick, and only when the Tag is
        /// a string; a Tag of any other type, even a number, raises nothing.
        /// </summary>
        protected void DeviceInput_Selected(object sender, RoutedEventArgs e)
        {
            if (((RadioButton)sender).IsChecked.GetValueOrDefault())
            {
                RoutedEventArgs newEventArgs = new RoutedEventArgs();
                newEventArgs.RoutedEvent = InputClickEvent;

                // Check if the user-provided TAG value is set to a non-null value
                if (((ButtonBase)e.OriginalSource).Tag is string userData)
                {
                    newEventArgs.Source = userData;
                    RaiseEvent(newEventArgs);
                }
            }
        }

        /// <summary>
        /// All three number properties default to 0. A callback runs only when the number changes,
        /// so assigning the current number again selects nothing.
        /// </summary>
        public static readonly DependencyProperty SelectedComponentNumberProperty =
            DependencyProperty.Register("SelectedComponentNumber", typeof(uint), typeof(RealisticProgrammableDevice),
                                        new UIPropertyMetadata((uint)0, OnSelectedComponentNumberChange));

        public static readonly DependencyProperty SelectedButtonGroupNumberProperty =
             DependencyProperty.Register("SelectedButtonGroupNumber", typeof(uint), typeof(RealisticProgrammableDevice),
                                         new UIPropertyMetadata((uint)0, OnSelectedButtonGroupNumberChange));

        public static readonly DependencyProperty CustomButtonComponentNumberProperty =
             DependencyProperty.Register("CustomButtonComponentNumber", typeof(uint), typeof(RealisticProgrammableDevice),
                                         new UIPropertyMetadata((uint)0, OnCustomButtonComponentNumberChange));

        /// <summary>
        /// Defaults to true, which matches the checked state that the SelectedComponent setter
        /// leaves behind.
        /// </summary>
        public static readonly DependencyProperty DrawFirstButtonAsClickedProperty =
            DependencyProperty.Register("DrawFirstButtonAsClicked", typeof(bool), typeof(RealisticControlBase),
                                        new UIPropertyMetadata(true, OnDrawFirstButtonAsClickedChange));

        /// <summary>
        /// The getter is private and the setter protected, so derived classes can assign a
        /// component but not read it back. The assigned value must be non-null, because the setter
        /// sets IsChecked on it straight away.
        /// </summary>
        protected ToggleButton SelectedComponent
        {
            private get { return this.selectedComponent; }
            set
            {
                this.selectedComponent = value;

                //When the device number is set by the programmer, we update the keypad button buttons
                //and we dont check whether there was any change or not because it might be possible that the programmer
                //has made a change to the keypad buttons as well
                selectedComponent.IsChecked = false;
                selectedComponent.IsChecked = true;
            }
        }

        public uint SelectedComponentNumber
        {
            set { SetValue(SelectedComponentNumberProperty, value); }
            get { return (uint)GetValue(SelectedComponentNumberProperty); }
        }

        /// <summary>
        /// Takes the first visible ToggleButton in this control's tree whose Tag parses to the new
        /// number. Every visible tagged toggle before the match must hold a numeric string, because
        /// uint.Parse throws otherwise. If the match is not a RadioButton, componentToBeSelected
        /// stays null and nothing changes.
        /// </summary>
        private static void OnSelectedComponentNumberChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            RadioButton componentToBeSelected = null;
            foreach (ToggleButton toggleButton in UtilityFunctions.FindVisualChildren<ToggleButton>(obj))
            {
                if (toggleButton.Visibility == Visibility.Visible && toggleButton.Tag != null
                    && uint.Parse((string)toggleButton.Tag) == (uint)args.NewValue)
                {
                    componentToBeSelected = toggleButton as RadioButton;
                    break;
                }
            }

            if (componentToBeSelected != null)
            {
                //Whenever we are trying to select a new button, it might be one in station or one which is present but not visible in the thumbnail view
                //What we are doing here is to make sure that the ToggleButton without the username button is unchecked and the one which will be
                //available in the thumbnail view is checked, whenever that will be created
                RealisticControlStationListBox thumbnailView = UtilityFunctions.FindParent<RealisticControlStationListBox>(obj);
                // Searches the enclosing RealisticControlStationListBox if there is one, otherwise
                // only this control. Every toggle there except check boxes is unchecked, so no
                // other device in the list keeps a checked button.
                foreach (ToggleButton toggleButton in UtilityFunctions.FindVisualChildren<ToggleButton>(thumbnailView ?? obj))
                {
                    if (!(toggleButton is CheckBox))
                    {
                        //This is very imp. thats why not using an if block where both the conditions are satisfied.
                        //If we dont do this, there might be a
                        //case where both the buttons are selected and it will end up having problems
                        toggleButton.IsChecked = false;
                    }
                }

                //Although this might not be triggred because its already so, but we are doing this everytime from here
                ((RealisticProgrammableDevice)obj).SelectedComponent = componentToBeSelected;
            }
        }

        public uint SelectedButtonGroupNumber
        {
            set { SetValue(SelectedButtonGroupNumberProperty, value); }
            get { return (uint)GetValue(SelectedButtonGroupNumberProperty); }
        }

        /// <summary>
        /// Unlike SelectedComponentNumber, it clears no other toggles and does not store the match
        /// in SelectedComponent; it only unchecks and rechecks the first matching toggle, which
        /// forces a fresh Checked event.
        /// </summary>
        private static void OnSelectedButtonGroupNumberChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            foreach (ToggleButton toggleButton in UtilityFunctions.FindVisualChildren<ToggleButton>(obj))
            {
                if (toggleButton.Visibility == Visibility.Visible && toggleButton.Tag != null
                    && uint.Parse((string)toggleButton.Tag) == (uint)args.NewValue)
                {
                    //This is very imp. thats why not using an if block where both the conditions are satisfied.
                    //If we dont do this, there might be a
                    //case where both the buttons are selected and it will end up having problems
                    toggleButton.IsChecked = false;
                    toggleButton.IsChecked = true;
                    break;
                }
            }
        }

        public uint CustomButtonComponentNumber
        {
            set { SetValue(CustomButtonComponentNumberProperty, value); }
            get { return (uint)GetValue(CustomButtonComponentNumberProperty); }
        }

        /// <summary>
        /// Zero is ignored, so assigning 0 never changes the selection. Any other number makes the
        /// first visible toggle of any ToggleButton type with that Tag the SelectedComponent.
        /// </summary>
        private static void OnCustomButtonComponentNumberChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            uint buttonNumber = (uint)args.NewValue;
            //We dont want to set this for custom buttons wall station which its being set be default for reusing others properties to the wallstation
            if (buttonNumber != 0)
            {
                RealisticProgrammableDevice control = (RealisticProgrammableDevice)obj;
                foreach (ToggleButton toggleButton in UtilityFunctions.FindVisualChildren<ToggleButton>(obj))
                {
                    if (toggleButton.Visibility == Visibility.Visible && toggleButton.Tag != null
                        && uint.Parse((string)toggleButton.Tag) == buttonNumber)
                    {
                        control.SelectedComponent = toggleButton;
                        break;
                    }
                }
            }
        }

        public bool DrawFirstButtonAsClicked
        {
            set { SetValue(DrawFirstButtonAsClickedProperty, value); }
            get { return (bool)GetValue(DrawFirstButtonAsClickedProperty); }
        }

        /// <summary>
        /// Copies the new value onto the stored component's IsChecked: false clears its checked
        /// look and true restores it. Before any component has been stored, it does nothing.
        /// </summary>
        private static void OnDrawFirstButtonAsClickedChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (((RealisticProgrammableDevice)obj).selectedComponent != null)
            {
                ((RealisticProgrammableDevice)obj).selectedComponent.IsChecked = (bool)args.NewValue;
            }
        }

        #endregion

        #region CommonMethod

        /// <summary>
        /// A null componentNumber raises nothing. Otherwise the number string becomes the Source
        /// that ButtonClick handlers read.
        /// </summary>
        protected void PublishButtonClickEvent(string componentNumber)
        {
            var buttonClickEventArgs = new RoutedEventArgs { RoutedEvent = ButtonClickEvent };
            if (componentNumber != null)
            {
                buttonClickEventArgs.Source = componentNumber;
                RaiseEvent(buttonClickEventArgs);
            }
        }

        #endregion
    }
}
