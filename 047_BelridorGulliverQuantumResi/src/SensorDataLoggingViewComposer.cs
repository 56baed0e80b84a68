/*
 * Pairs SensorDataLoggingViewModel with SensorDataLoggingView: the base ViewComposer receives the
 * view model, and this class supplies only the view instance.
 */
namespace Belridor.Gulliver.QuantumResi
{
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Composer class for view composition of sensor data logging view model
    /// </summary>
    public class SensorDataLoggingViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SensorDataLoggingViewComposer" /> class.
        /// </summary>
        /// <param name="sensorLoggingViewModel">The SensorDataLoggingViewModel input.</param>
        public SensorDataLoggingViewComposer(SensorDataLoggingViewModel sensorLoggingViewModel)
            : base(sensorLoggingViewModel)
        {
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <returns>IView object.</returns>
        protected override IView CreateView()
        {
            // The view is resolved by type from the service locator, so the UIContext its
            // constructor needs is provided there rather than here.
            return ServiceLocator.GetView(typeof(SensorDataLoggingView));
        }
    }
}
