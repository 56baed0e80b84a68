/*
 * Handler signature for an activity value raised by any sender.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public delegate void ActivityRaisedEventHandler(object sender, ActivityValue activityValue);
}
