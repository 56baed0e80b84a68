/*
 * Model view for a humidity sensor connection that exposes its domain object under its concrete
 * type.
 */
using Belridor.Gulliver.DomainObjects;
namespace Belridor.Gulliver.ModelViews
{
	public class HumiditySensorConnectionModelView : SensorConnectionModelViewBase
	{
        internal HumiditySensorConnection HumiditySensorConnection
        {
            get
            {
                return (HumiditySensorConnection)DomainObject;
            }
        }
	}
}
