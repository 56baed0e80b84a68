/*
 * Declares the sender-and-arguments handler signature for floorplan publish progress events.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public delegate void FloorplanPublishProgressEventHandler(object sender, FloorplanPublishProgressEventArgs e);
}
