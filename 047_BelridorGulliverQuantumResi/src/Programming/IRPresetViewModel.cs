/*
 * Keeps track of the sensor whose IR presets the screen shows. When a sensor is selected,
 * OnSelectSensorModelView stores it in SelectedSensor, and the setter raises change notifications
 * on both the sensor and this view model. Selections from other UI contexts, or of objects that
 * are not sensors, never reach the handler.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// IR Preset View Model
    /// </summary>
    public class IRPresetViewModel : ViewModelBase
    {

        #region Properties
        /// <summary>
        /// Get/Set the selectedSensor.
        /// </summary>
        private SensorModelView selectedSensor;

        /// <summary>
        /// Get/Set SelectedSensor
        /// </summary>
        public SensorModelView SelectedSensor
        {
            get { return selectedSensor; }
            set 
            {
                if (selectedSensor != value)
                {
                    selectedSensor = value;
                    // Assumes the new sensor is non-null, which the subscription filter guarantees
                    // for selections. This lets listeners on the newly selected sensor re-read
                    // IsIRSensorConnectionAssignedTo.
                    selectedSensor.OnPropertyChanged("IsIRSensorConnectionAssignedTo");
                    RaisePropertyChangedEvent("SelectedSensor"); 
                }
            }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// ConfigureEventSubscriptions
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter lets through only IRProgramming selections whose Data is a
            // SensorModelView, so the cast in the handler never yields null.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                OnSelectSensorModelView, 
                (args => (args.UIContext == QuantumResiUIContext.IRProgramming) && args.Data is SensorModelView),
                false);
        }
        
        #endregion

        #region Event Handlers

        /// <summary>
        /// Set sensor model view to which presets are attached
        /// </summary>
        /// <param name="args">Event args</param>
        private void OnSelectSensorModelView(UIEventArgs args)
        {
            this.SelectedSensor = args.Data as SensorModelView;
        }
        #endregion
    }
}
