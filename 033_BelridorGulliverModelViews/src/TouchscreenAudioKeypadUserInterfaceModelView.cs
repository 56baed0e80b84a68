/*
 * Wraps an audio keypad domain object for the view and keeps each row's configuration within the
 * device's button and label limit. On initialization it builds one SelectedRowConfiguration per
 * row, numbered from zero in the order the domain object reports the rows. A row change goes
 * through ChangeSelectedRowConfiguration, which gets the device-wide total and maximum from the
 * ancestor TouchscreenDeviceUserInterfaceModelView. It replaces the row's old component count with
 * the new one and commits only when the projected total stays within the maximum, then resets
 * dynamic keypad engravings. UpdateAudioRowLEDCollection rebuilds the per-row indicator rows from
 * a caller-supplied button dictionary, and the engraving methods hand resetting and change checks
 * to the domain object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    using System.Linq;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Touchscreen audio keypad user interface model view class
    /// </summary>
    public class TouchscreenAudioKeypadUserInterfaceModelView : TouchscreenKeypadUserInterfaceModelView
    {
        /// <summary>
        /// TouchscreenLabelUserInterfaceModelViewCollection
        /// </summary>
        private TouchScreenLabelUserInterfaceModelViewCollection touchscreenLabelUserInterfaceModelViewCollection;

        /// <summary>
        /// indicator graphic collection audioRowLEDCollection
        /// </summary>
        private ObservableCollection<AudioKeypadRowLED> audioRowLEDCollection;

        /// <summary>
        /// list of selected row configuration
        /// </summary>
        private List<SelectedRowConfiguration> selectedRowConfigurationCollection;

        /// <summary>
        /// Initializes object views members
        /// </summary>
        /// <param name="domainObject">audio keypad domain object</param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // The loop below reads the row configurations through DomainObject, so it must run
            // after base initialization.
            base.InitializeMyself(domainObject);
            this.selectedRowConfigurationCollection = new List<SelectedRowConfiguration>();

            // count is the zero-based row index given to each SelectedRowConfiguration;
            // ChangeSelectedRowConfiguration later uses the same index to find the entry in this
            // list.
            uint count = 0;
            foreach (TouchscreenAudioKeypadRowConfigurationType type in this.SelectedRowConfigurations)
            {
                this.selectedRowConfigurationCollection.Add(new SelectedRowConfiguration(type, count, this));
                count++;
            }
        }

        /// <summary>
        /// Gets the SelectedRowConfigurationCollection.
        /// </summary>
        /// <value>The SelectedRowConfigurationCollection.</value>
        public List<SelectedRowConfiguration> SelectedRowConfigurationCollection
        {
            // Returns the list built in InitializeMyself, or null if that has not run yet.
            get { return this.selectedRowConfigurationCollection; }
        }

        /// <summary>
        /// Gets the touchscreen audio keypad user interface.
        /// </summary>
        /// <value>The touchscreen audio keypad user interface.</value>
        internal TouchscreenAudioKeypadUserInterface TouchscreenAudioKeypadUserInterface
        {
            get
            {
                // Every domain-facing member below goes through this cast, which throws
                // InvalidCastException if DomainObject is not an audio keypad user interface.
                return (TouchscreenAudioKeypadUserInterface)this.DomainObject;
            }
        }

        /// <summary>
        /// Gets the AvailableRowConfigurations
        /// </summary>
        public ReadOnlyCollection<TouchscreenAudioKeypadRowConfigurationType> AvailableRowConfigurations
        {
            get
            {
                return this.TouchscreenAudioKeypadUserInterface.AvailableRowConfigurations;
            }
        }

        /// <summary>
        /// Gets the SelectedRowConfigurations
        /// </summary>
        public ReadOnlyCollection<TouchscreenAudioKeypadRowConfigurationType> SelectedRowConfigurations
        {
            get
            {
                return this.TouchscreenAudioKeypadUserInterface.SelectedRowConfigurations;
            }
        }

        /// <summary>
        /// Gets the TouchScreen label user interface model view collection.
        /// </summary>
        /// <value>The TouchScreen label user interface model view collection.</value>
        public TouchScreenLabelUserInterfaceModelViewCollection TouchScreenLabelUserInterfaceModelViewCollection
        {
            get
            {
                // Created on first read around the domain object's observable label list, with
                // this model view as parent, then cached for later reads.
                if (this.touchscreenLabelUserInterfaceModelViewCollection == null)
                {
                    this.touchscreenLabelUserInterfaceModelViewCollection =
                        new TouchScreenLabelUserInterfaceModelViewCollection(
                            this.TouchscreenAudioKeypadUserInterface.ObservableTouchscreenLabelUserInterfaces, this);
                }

                return this.touchscreenLabelUserInterfaceModelViewCollection;
            }
        }

        /// <summary>
        /// Gets or sets the AudioRowLEDCollection
        /// </summary>
        public ObservableCollection<AudioKeypadRowLED> AudioRowLEDCollection
        {
            get
            {
                return this.audioRowLEDCollection;
            }

            set
            {
                // The check compares references, so assigning the same collection raises no
                // notification. A new collection, such as the one UpdateAudioRowLEDCollection
                // always creates, does raise one.
                if (this.audioRowLEDCollection != value)
                {
                    this.audioRowLEDCollection = value;
                    this.OnPropertyChanged("AudioRowLEDCollection");
                }
            }
        }

        /// <summary>
        /// To change the selected row configuration.
        /// </summary>
        /// <param name="rowIndex">selected row index</param>
        /// <param name="type">new configuration type</param>
        /// <returns>true if configuration is changed, else false</returns>
        internal bool ChangeSelectedRowConfiguration(uint rowIndex, TouchscreenAudioKeypadRowConfigurationType type)
        {
            bool result = false;
            // The device model view is found by walking up the ancestors. The cast throws if that
            // ancestor is some other model view type.
            TouchscreenDeviceUserInterfaceModelView deviceInterfaceModelView =
                (TouchscreenDeviceUserInterfaceModelView)this.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface);
            // rowIndex is zero-based and must be below the row count, or the list indexer throws
            // ArgumentOutOfRangeException.
            SelectedRowConfiguration rowConfiguration = this.SelectedRowConfigurationCollection[(int)rowIndex];

            // If the button and label count is within range, then allow configuration
            if (this.GetTotalButtonAndLabelCountForNewConfiguration(rowConfiguration, type) <= deviceInterfaceModelView.MaxNumberOfTouchButtonsAndLabels)
            {
                // Reached only when the projected total fits. Otherwise the domain object is left
                // unchanged and false is returned. Example: with a maximum of 40 and a current
                // total of 40, changing a TwoButtons row to ThreeButtons projects 41 and is
                // refused, while changing it to OneButton projects 39 and is applied.
                this.TouchscreenAudioKeypadUserInterface.ChangeSelectedRowConfiguration(rowIndex, type);

                // Any dynamic section refactoring should take place after this point
                this.ResetDynamicKeypadEngravings();
                result = true;
            }

            return result;
        }

        /// <summary>
        /// To get the total button and label count for the device with the new configuration 
        /// </summary>
        /// <param name="rowConfiguration">SelectedRowConfiguration</param>
        /// <param name="type">TouchscreenAudioKeypadRowConfigurationType</param>
        /// <returns>total button count</returns>
        public int GetTotalButtonAndLabelCountForNewConfiguration(SelectedRowConfiguration rowConfiguration, TouchscreenAudioKeypadRowConfigurationType type)
        {
            // The device total already includes this row's current components, so the old count is
            // taken out before the new one is added. The member access throws
            // NullReferenceException if the ancestor is missing or is not a device model view.
            int totalButtonAndLabelCount = (this.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterfaceModelView).TotalButtonsAndLabelsPlusMaxEnergyKeypadButtons;
            TouchscreenAudioKeypadRowConfigurationType oldType = rowConfiguration.ConfigurationType;
            int newCount = 0;

            // Get the total button and label counts for the new configuration type
            newCount = GetNumberOfComponentsForType(type);

            // Get the total button and label count for the old configuration type and subtract it from the total count
            int oldCount = GetNumberOfComponentsForType(oldType);

            // Example: a device total of 30, an old type of TwoButtonsPlusDynamicLED (2) and a new
            // type of ThreeButtons (3) give 30 - 2 + 3 = 31. A DynamicSection row counts 0, so
            // switching one to OneButton adds 1.
            return totalButtonAndLabelCount - oldCount + newCount;
        }

        /// <summary>
        /// To get the count based on the enumeration
        /// </summary>
        /// <param name="type">TouchscreenAudioKeypadRowConfigurationType</param>
        /// <returns>button count for the given enumeration</returns>
        private static int GetNumberOfComponentsForType(TouchscreenAudioKeypadRowConfigurationType type)
        {
            int count = 0;

            // The plain and PlusDynamicLED variants count the same number of components. Any type
            // not listed, such as DynamicSection, keeps the count of 0.
            switch (type)
            {
                case TouchscreenAudioKeypadRowConfigurationType.OneButton:
                case TouchscreenAudioKeypadRowConfigurationType.OnePlusDynamicLED:
                    count = 1;
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.TwoButton:
                case TouchscreenAudioKeypadRowConfigurationType.TwoButtonsPlusDynamicLED:
                    count = 2;
                    break;
                case TouchscreenAudioKeypadRowConfigurationType.ThreeButton:
                case TouchscreenAudioKeypadRowConfigurationType.ThreeButtonsPlusDynamicLED:
                    count = 3;
                    break;
            }

            return count;
        }

        /// <summary>
        /// Adds new dynamic led.
        /// </summary>
        /// <param name="keypadButton">keypad button model view</param>
        public void AddNewDynamicLed(KeypadButtonModelView keypadButton)
        {
            // The button model view's DomainObject is cast to KeypadButton, so it must wrap a
            // keypad button or the cast throws.
            this.TouchscreenAudioKeypadUserInterface.AddNewDynamicLed((KeypadButton)keypadButton.DomainObject);
        }

        /// <summary>
        /// Deletes the dynamic led.
        /// </summary>
        /// <param name="keypadButton">keypad button model view</param>
        public void DeleteDynamicLed(KeypadButtonModelView keypadButton)
        {
            this.TouchscreenAudioKeypadUserInterface.DeleteDynamicLed((KeypadButton)keypadButton.DomainObject);
        }

        /// <summary>
        /// Update the audio keypad led collection.
        /// </summary>
        /// <param name="keypadButtons">dictionary of buttons</param>
        public void UpdateAudioRowLEDCollection(IDictionary<uint, KeypadButtonModelView> keypadButtons)
        {
            // A null dictionary leaves the existing collection and its bindings untouched, and no
            // notification is raised.
            if (keypadButtons != null)
            {
                // The new collection is assigned before it is filled, so the property notification
                // fires while it is empty. Each Add after that raises its own collection-changed
                // event.
                this.AudioRowLEDCollection = new ObservableCollection<AudioKeypadRowLED>();
                // rowNo counts from 1, unlike the zero-based index in
                // SelectedRowConfigurationCollection. It advances for every row, including dynamic
                // sections.
                int rowNo = 1;
                foreach (TouchscreenAudioKeypadRowConfigurationType type in this.SelectedRowConfigurations)
                {
                    KeypadButtonModelView keypadButton;
                    AudioKeypadRowLED rowLED = new AudioKeypadRowLED();

                    switch (type)
                    {
                        case TouchscreenAudioKeypadRowConfigurationType.DynamicSection:
                            // This case adds the row before filling its slots, while the other
                            // cases add it afterwards; either way the row ends with three null
                            // slots.
                            this.AudioRowLEDCollection.Add(rowLED);

                            // Dynamic section row will not have any LEDs
                            rowLED.AddLEDData(null);       // first
                            rowLED.AddLEDData(null);       // second
                            rowLED.AddLEDData(null);       // third
                            break;
                        case TouchscreenAudioKeypadRowConfigurationType.OnePlusDynamicLED:
                            // The dictionary key equals the 1-based row number; for example, row 4
                            // uses key 4. Single throws InvalidOperationException when no entry
                            // has that key.
                            keypadButton = keypadButtons.Single(p => p.Key == (uint)rowNo).Value;
                            rowLED.AddLEDData(keypadButton);    // first

                            rowLED.AddLEDData(null);            // second
                            rowLED.AddLEDData(null);            // third
                            this.AudioRowLEDCollection.Add(rowLED);
                            break;
                        case TouchscreenAudioKeypadRowConfigurationType.OneButton:
                            rowLED.AddLEDData(null);            // first
                            rowLED.AddLEDData(null);            // second
                            rowLED.AddLEDData(null);            // third
                            this.AudioRowLEDCollection.Add(rowLED);
                            break;
                        case TouchscreenAudioKeypadRowConfigurationType.ThreeButtonsPlusDynamicLED:
                            // The three keys work out to 3 * rowNo + 19, + 20 and + 21. Row 1 uses
                            // keys 22, 23 and 24, and row 2 uses 25, 26 and 27, so consecutive
                            // rows take runs of keys that do not overlap.
                            keypadButton = keypadButtons.Single(p => p.Key == rowNo + (2 * (rowNo - 1)) + 21).Value;
                            rowLED.AddLEDData(keypadButton);    // first

                            keypadButton = keypadButtons.Single(p => p.Key == rowNo + (2 * (rowNo - 1)) + 22).Value;
                            rowLED.AddLEDData(keypadButton);    // second

                            keypadButton = keypadButtons.Single(p => p.Key == rowNo + (2 * (rowNo - 1)) + 23).Value;
                            rowLED.AddLEDData(keypadButton);    // third

                            this.AudioRowLEDCollection.Add(rowLED);
                            break;
                        case TouchscreenAudioKeypadRowConfigurationType.ThreeButton:
                            rowLED.AddLEDData(null);            // first
                            rowLED.AddLEDData(null);            // second
                            rowLED.AddLEDData(null);            // third
                            this.AudioRowLEDCollection.Add(rowLED);
                            break;
                        case TouchscreenAudioKeypadRowConfigurationType.TwoButtonsPlusDynamicLED:
                            // The two keys work out to 2 * rowNo + 6 and 2 * rowNo + 7. Row 1 uses
                            // keys 8 and 9, and row 3 uses 12 and 13.
                            keypadButton = keypadButtons.Single(p => p.Key == rowNo + (rowNo - 1) + 7).Value;
                            rowLED.AddLEDData(keypadButton);    // first

                            keypadButton = keypadButtons.Single(p => p.Key == rowNo + (rowNo - 1) + 8).Value;
                            rowLED.AddLEDData(keypadButton);    // second

                            rowLED.AddLEDData(null);            // third
                            this.AudioRowLEDCollection.Add(rowLED);
                            break;
                        case TouchscreenAudioKeypadRowConfigurationType.TwoButton:
                            // Three slots are added for this type, and all are null because no
                            // button is passed.
                            rowLED.AddLEDData(null);            // first
                            rowLED.AddLEDData(null);            // second
                            rowLED.AddLEDData(null);            // third
                            this.AudioRowLEDCollection.Add(rowLED);
                            break;
                    }

                    // A type that matches no case adds no row but still advances rowNo, so later
                    // rows keep their key arithmetic.
                    rowNo++;
                }
            }
        }

        /// <summary>
        /// To set default icon for the button or label
        /// </summary>
        /// <param name="button">DomainObjectBase</param>
        public void SetDefaultEngravingAndIcon(DomainObjectBase button)
        {
            ((TouchscreenAudioKeypadUserInterface)this.TouchscreenKeypadUserInterface).ResetEngravingAndIcon(button);
        }

        /// <summary>
        /// To reset the engraving.
        /// </summary>
        public override void ResetEngraving()
        {
            // Buttons are reset first, then labels, each through the domain object's
            // ResetEngravingAndIcon.
            foreach (KeypadButtonModelView buttonModelView in this.KeypadButtonModelViewCollection)
            {
                this.SetDefaultEngravingAndIcon(buttonModelView.DomainObject);
            }

            // Reading this property creates the label collection if it does not exist yet.
            foreach (TouchScreenLabelUserInterfaceModelView labelModelView in this.TouchScreenLabelUserInterfaceModelViewCollection)
            {
                this.SetDefaultEngravingAndIcon(labelModelView.DomainObject);
            }
        }

        /// <summary>
        /// Check whether engraving is changed from default value
        /// </summary>
        /// <param name="button">button or label to be checked </param>
        /// <returns>true if engraving is changed from default, false otherwise</returns>
        public bool IsDefaultEngravingAndIconChanged(DomainObjectBase button)
        {
            // The cast throws if TouchscreenKeypadUserInterface is not an audio keypad user
            // interface.
            return ((TouchscreenAudioKeypadUserInterface)this.TouchscreenKeypadUserInterface).IsDefaultEngravingAndIconChanged(button);
        }
    }
}
