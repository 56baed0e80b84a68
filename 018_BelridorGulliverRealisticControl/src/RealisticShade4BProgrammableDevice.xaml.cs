/*
 * Programmable four-button shade keypad display whose button groups are radio buttons sharing one
 * GroupName. A mouse-down checks the pressed button, and the Checked event reaches the group
 * handler. The handler stores the group number read from the Tag and publishes that group's first
 * button number from a fixed table.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticShade4BProgrammableDevice : RealisticProgrammableDevice
    {
        #region Data Members

        // mapping between ButtonGroup # and First Button # in the group
        private Dictionary<uint, uint> buttonGroupToFirstButton;

        #endregion

        #region Public Properties
        public Dictionary<uint, uint> ButtonGroupToFirstButton
        {
            get
            {
                // The table is built once, on first read. Group 1 maps to 10, 2 to 18, 3 to 26, 4
                // to 34 and 5 to 2.
                if (buttonGroupToFirstButton == null)
                {
                    buttonGroupToFirstButton = new Dictionary<uint, uint>();
                    buttonGroupToFirstButton.Add(1, 10);
                    buttonGroupToFirstButton.Add(2, 18);
                    buttonGroupToFirstButton.Add(3, 26);
                    buttonGroupToFirstButton.Add(4, 34);
                    buttonGroupToFirstButton.Add(5, 2);
                }

                return buttonGroupToFirstButton;
            }
        }
        #endregion

        #region CTOR
        public RealisticShade4BProgrammableDevice()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers

        protected new void DeviceButtonGroup_Selected(object sender, RoutedEventArgs e)
        {
            if (((RadioButton)sender).IsChecked.GetValueOrDefault())
            {
                object tag = ((ButtonBase)e.OriginalSource).Tag; // group #
                if (tag != null)
                {
                    string str = tag.ToString();

                    // E.g. Tag "3" sets the group to 3 and publishes "26". A tag outside 1–5 makes
                    // the lookup below throw KeyNotFoundException after the group number is
                    // already stored.
                    SelectedButtonGroupNumber = Convert.ToUInt32(str); // update 

                    // publish the SelectedButton based on the SelectedButtonGroup #
                    base.PublishButtonClickEvent(
                            ButtonGroupToFirstButton[Convert.ToUInt32(str)].ToString());
                }
            }
        }

        /// <summary>
        /// Setting IsChecked raises Checked, which drives the selection handlers, and unchecks the
        /// other buttons in the same GroupName. Pressing a button that is already checked raises
        /// nothing.
        /// </summary>
        private void DeviceButton_MouseDown(object sender, RoutedEventArgs e)
        {
            ((RadioButton)sender).IsChecked = true;
        }
        #endregion
    }
}
