/*
 * Mirrors one keypad button's indicator state as a bindable flag and pushes edits back to the
 * domain. Setting HasLED adds or deletes the button's dynamic LED through the parent audio keypad
 * model view. A CorrespondingLed change on the button refreshes the flag from its HasLed value.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System.ComponentModel;

    /// <summary>
    /// The AudioKeypadLED class encloses the Audio Keypad LED properties.
    /// </summary>
    public class AudioKeypadLED : ModelViewBase
    {
        /// <summary>
        /// Parent keypad user interface 
        /// </summary>
        private TouchscreenAudioKeypadUserInterfaceModelView parentKeypad;

        /// <summary>
        /// whether the audio keypad button has an LED
        /// </summary>
        private bool hasLED;

        private KeypadButtonModelView keypadButtonModelView;

        #region Constructors
        /// <summary>
        /// Instantiates a new instance of AudioKeypadLED class 
        /// </summary>
        /// <param name="keypadButtonModelView">Keypad button model view</param>
        public AudioKeypadLED(KeypadButtonModelView keypadButtonModelView)
        {
            this.InitializeMyself();
            this.keypadButtonModelView = keypadButtonModelView;
            // HasLed is read with .Value, which throws InvalidOperationException when it holds no
            // value. The button's parent must be an audio keypad model view, or the cast below
            // throws.
            this.hasLED = this.keypadButtonModelView.HasLed.Value;
            this.parentKeypad = (TouchscreenAudioKeypadUserInterfaceModelView)this.keypadButtonModelView.ParentModelView;
            // The button's event now holds a reference to this object, which keeps it reachable
            // for as long as the button is.
            this.keypadButtonModelView.PropertyChanged += this.KeypadButtonModelView_PropertyChanged;
        }

        /// <summary>
        ///  Keypad button model view property chaned event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Property changed event args</param>
        private void KeypadButtonModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CorrespondingLed")
            {
                // The field is updated directly, bypassing the setter, so refreshing from the
                // button never calls AddNewDynamicLed or DeleteDynamicLed.
                this.hasLED = this.keypadButtonModelView.HasLed.Value;
                this.OnPropertyChanged("HasLED");
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Has led property of the audio keypad
        /// </summary>
        public bool HasLED
        {
            get
            {
                return hasLED;
            }

            set
            {
                if (this.hasLED != value)
                {
                    this.hasLED = value;

                    // False deletes and true adds the dynamic LED on the domain button. If that
                    // change raises CorrespondingLed on the button, the handler above re-reads
                    // HasLed.
                    if (!this.hasLED)
                    {
                        this.parentKeypad.DeleteDynamicLed(this.keypadButtonModelView);
                    }
                    else
                    {
                        this.parentKeypad.AddNewDynamicLed(this.keypadButtonModelView);
                    }

                    this.OnPropertyChanged("HasLED");
                }
            }
        }
        #endregion                      
    }
}
