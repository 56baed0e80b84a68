/*
 * Wraps a QS temperature sensor connection for the editing screens, adding only a typed view of
 * the domain object to the shared sensor connection behavior.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    public class QSTemperatureSensorConnectionModelView : SensorConnectionModelViewBase, IParentModelViewType<ThirdPartyDeviceModelView, ThirdPartyDevice>
    {
        #region properties

        /// <summary>
        /// The cast throws if the wrapped object is of another type.
        /// </summary>
        internal QSTemperatureSensorConnection QSTemperatureSensorConnection
        {
            get
            {
                return ( QSTemperatureSensorConnection )DomainObject;
            }
        }

        #endregion
    }
}
