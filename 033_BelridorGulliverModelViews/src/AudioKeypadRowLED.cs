/*
 * Holds one row of audio keypad indicator slots for display.
 * TouchscreenAudioKeypadUserInterfaceModelView fills each row through AddLEDData in slot order, so
 * an item's position in RowLEDData is its slot position.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// The AudioKeypadRowLED class encloses all the collection of Audio Keypad RowLED property and commands.
    /// </summary>
    public class AudioKeypadRowLED : ModelViewBase
    {
        #region Constructors
        /// <summary>
        /// Instantiates a new instance of AudioKeypadRowLED class 
        /// </summary>
        public AudioKeypadRowLED()
        {
            // The LED collection is created by its field initializer before this constructor body
            // runs.
            this.InitializeMyself();
        }
        #endregion


        /// <summary>
        /// The AudioRowLEDCollection.
        /// </summary>
        private ObservableCollection<AudioKeypadLED> rowLEDData = new ObservableCollection<AudioKeypadLED>();

        /// <summary>
        /// Gets the LED data collection of the row
        /// </summary>
        public ObservableCollection<AudioKeypadLED> RowLEDData
        {
            get
            {
                return this.rowLEDData;
            }
        }

        /// <summary>
        /// Adds the led data.
        /// </summary>
        /// <param name="keypadButtonModelView">Keypad button model view</param>
        public void AddLEDData(KeypadButtonModelView keypadButtonModelView)
        {
            // A null button is stored as a null slot rather than skipped, which keeps later slots
            // at their positions. A non-null button is wrapped in an AudioKeypadLED that tracks
            // that button's LED.
            if (keypadButtonModelView != null)
            {
                this.RowLEDData.Add(new AudioKeypadLED(keypadButtonModelView));
            }
            else
            {
                this.RowLEDData.Add(null);
            }
        }
    }
}
