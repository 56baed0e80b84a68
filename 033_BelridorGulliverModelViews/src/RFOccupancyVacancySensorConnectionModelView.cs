/*
 * Presents an RF occupancy or vacancy sensor connection through the shared sensor connection base,
 * adding only a typed cast of the domain object.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public class RFOccupancyVacancySensorConnectionModelView : SensorConnectionModelViewBase 
    {
        #region properties

        /// <summary>
        /// The cast throws if the domain object is of another type.
        /// </summary>
        internal RFOccupancyVacancySensorConnection RFOccupancyVacancySensorConnection
        {
            get
            {
                return ( RFOccupancyVacancySensorConnection )DomainObject;
            }
        }

       #endregion
    }
}
