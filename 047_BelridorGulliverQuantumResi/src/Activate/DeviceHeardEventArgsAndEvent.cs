/*
 * Wraps a DeviceHeardInfo with the UI context as event arguments and defines the UI event type
 * that carries them; both types only pass their values to their base classes.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate
{

    public class DeviceHeardEventArgs : UIEventArgs
    {
        public DeviceHeardEventArgs(UIContext uiContext, DeviceHeardInfo data) : base(uiContext, data)
        {
        }
    }

    public class DeviceHeardEvent : UIEventBase<DeviceHeardEventArgs>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceHeardEvent"/> class.
        /// </summary>
        /// <param name="EventArgs">The event arguments.</param>
        public DeviceHeardEvent(DeviceHeardEventArgs EventArgs)
            : base(EventArgs)
        {

        }
    }
}
