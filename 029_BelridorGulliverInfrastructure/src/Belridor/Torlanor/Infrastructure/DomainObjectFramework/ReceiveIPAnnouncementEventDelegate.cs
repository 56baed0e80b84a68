/*
 * Handler signature taking the sender and the IP announcement event arguments.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public delegate void ReceiveIPAnnouncementEventDelegate(object sender, ReceiveIPAnnouncementEventArgs e);
}
