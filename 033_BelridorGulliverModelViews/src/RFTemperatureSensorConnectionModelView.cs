/*
 * Presents an RF temperature sensor connection through the shared sensor connection base. Its one
 * typed property is named TemperatureSensorConnection but casts to RFTemperatureSensorConnection.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq.Expressions;

namespace Belridor.Gulliver.ModelViews
{
    public class RFTemperatureSensorConnectionModelView : SensorConnectionModelViewBase
    {
        #region properties

        /// <summary>
        /// The cast throws if the domain object is of another type.
        /// </summary>
        internal RFTemperatureSensorConnection TemperatureSensorConnection
        {
            get
            {
                return ( RFTemperatureSensorConnection )DomainObject;
            }
        }

        #endregion
    }
}
