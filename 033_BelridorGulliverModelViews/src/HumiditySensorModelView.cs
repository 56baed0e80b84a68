/*
 * Model view for a humidity sensor that only adds typed access to its domain object.
 */
using Belridor.Gulliver.DomainObjects;
namespace Belridor.Gulliver.ModelViews
{
	public class HumiditySensorModelView : SensorModelView
	{

        internal HumiditySensor HumiditySensor
        {
            get
            {
                return (HumiditySensor)DomainObject;
            }
        }
	}
}
