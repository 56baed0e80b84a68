/*
 * Holds the configuration type chosen for one numbered row of a touchscreen audio keypad. A change
 * is applied only after the parent keypad accepts it for that row, and a refused change leaves the
 * old type in place with no notification.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public class SelectedRowConfiguration : ModelViewBase
    {
        private TouchscreenAudioKeypadRowConfigurationType configurationType;
        private uint rowNumber;
        private TouchscreenAudioKeypadUserInterfaceModelView parentKeypad;

        public SelectedRowConfiguration(TouchscreenAudioKeypadRowConfigurationType configurationType, uint rowNumber, TouchscreenAudioKeypadUserInterfaceModelView parentKeypad) 
        {
            // Base initialisation runs before the fields are set.
            InitializeMyself();
            this.configurationType = configurationType;
            this.rowNumber = rowNumber;
            this.parentKeypad = parentKeypad;
        }

        public TouchscreenAudioKeypadRowConfigurationType ConfigurationType
        {
            get { return this.configurationType; }
            set 
            {
                // Unchanged values are not sent to the keypad, and if
                // ChangeSelectedRowConfiguration returns false the stored type stays as it was.
                if (this.configurationType != value && this.parentKeypad.ChangeSelectedRowConfiguration(this.rowNumber, value))
                {
                    this.configurationType = value;
                    this.OnPropertyChanged("ConfigurationType");
                }
            }
        }
    }
}
