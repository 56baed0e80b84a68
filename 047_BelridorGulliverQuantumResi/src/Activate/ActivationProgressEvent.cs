/*
 * Carries an ActivationProgressData through the UI event system: ActivationProgressEvent wraps
 * ActivationProgressEventArgs, which holds the data object given to its constructor.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// EventArgs for ActivatonProgressEvent.
    /// </summary>
    public class ActivationProgressEventArgs : System.EventArgs
    {
        public ActivationProgressEventArgs( ActivationProgressData activationProgressData )
        {
            // Stores the reference only, so listeners share the same counters object that the
            // sender keeps updating.
            this.ActivationProgressData = activationProgressData;
        }

        public ActivationProgressData ActivationProgressData { get; private set; }
    }

    /// <summary>
    /// UI Event for Activation progress.
    /// </summary>
    public class ActivationProgressEvent : UIEventBase<ActivationProgressEventArgs>
    {
        public ActivationProgressEvent( ActivationProgressEventArgs EventArgs ) : base( EventArgs ) { }
    }
}
