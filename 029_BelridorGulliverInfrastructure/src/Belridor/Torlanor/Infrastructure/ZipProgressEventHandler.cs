/*
 * Event-handler delegate shape that carries ZipProgressEventArgs alongside the sender.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public delegate void ZipProgressHandler(object sender, ZipProgressEventArgs e);
}
