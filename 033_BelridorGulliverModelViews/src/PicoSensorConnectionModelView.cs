/*
 * Presents a sensor connection, giving typed access to its PicoSensorConnection domain object on
 * top of the base connection view.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public class PicoSensorConnectionModelView : SensorConnectionModelViewBase
    {
        internal PicoSensorConnection PicoSensorConnection
        {
            get { return (PicoSensorConnection)DomainObject; }
        }
    }
}
