/*
 * Presents an RF daylighting sensor connection by reusing the daylighting sensor connection view
 * and adding only a typed cast of the wrapped domain object.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.ModelViews
{
    public class RFDaylightingSensorConnectionModelView : DaylightingSensorConnectionModelView
    {
        #region properties

        /// <summary>
        /// The cast throws if the domain object is of another type.
        /// </summary>
        internal RFDaylightingSensorConnection RFDaylightingSensorConnection
        {
            get
            {
                return ( RFDaylightingSensorConnection )DomainObject;
            }
        }

        #endregion
    }
}
